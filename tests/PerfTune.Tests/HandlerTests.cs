/*
 * Builds the manual tuning and hardware monitor handlers once per test class over virtual devices
 * on a simulated machine. The tests then check four things: that init reads values from the
 * machine, that meters follow edits to its XML readings, that out-of-range proposals are refused,
 * and that an apply followed by a commit reaches the low byte of a model-specific register. The
 * fixture runs the manual tuning init on its own thread and waits for it before building the
 * summary and the hardware monitor. The auto-tune test builds its own handler without devices. It
 * checks which stages the engine generates from two configuration switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ChipsetAccessLib;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.CmdHandler;
using Intel.PerfTune.Config;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Implementation;
using Intel.PerfTune.Public;
using Intel.PerfTune.VirtualDevices;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The command handlers as the server builds them: the tuning objects, the virtual devices on
    /// the stand-in machine and the manual tuning handler, initialised once for the class.
    /// </summary>
    public class HandlerFixture : IDisposable
    {
        /// <summary>
        /// Handed to the device processor and, through its ManualTune section, to the manual tuning
        /// handler, so the switch set in the constructor has to come before either of them is
        /// built.
        /// </summary>
        public readonly PerfTuneConfig Config = new PerfTuneConfig();
        public readonly IPerfTune PerfTune = PerfTuneFactory.CreatePerfTune();
        public readonly VirtualDeviceCommandProcessor Devices;
        public readonly ManualTuningHandler ManualTuning;
        public readonly HwMonitorHandler HardwareMonitor;
        /// <summary>
        /// Set only by the OnInitialized handler, so it stays false if init did not raise the event
        /// before the join timed out.
        /// </summary>
        public bool Initialized;
        /// <summary>
        /// One entry per OnInitialized raise, holding whether THERMAL_QST_AUTO was already enabled
        /// at that moment; a single true entry shows the event fired exactly once and after the QST
        /// items existed.
        /// </summary>
        public readonly List<bool> InitializedWithQst = new List<bool>();

        public HandlerFixture()
        {
            // SystemInformation.PowerStatus needs a display under Mono; the tests run without one.
            Config.ManualTune.EnablePowerEventSwitching = false;
            // The same processor is passed to both handlers, so both talk to one set of virtual
            // devices.
            Devices = new VirtualDeviceCommandProcessor(Config);
            ManualTuning = new ManualTuningHandler(PerfTune.ManualTune, PerfTune.HardwareMonitor, Devices, Config.ManualTune, null);
            // Both handlers are attached before the init thread starts, so a raise during init
            // cannot be missed.
            ManualTuning.OnInitialized += sender => Initialized = true;
            ManualTuning.OnInitialized += sender => InitializedWithQst.Add(PerfTune.ManualTune.IsEnabled(ManualTuneFeatures.THERMAL_QST_AUTO));
            // The join is limited to three minutes; if the limit passes the constructor carries on
            // regardless, and the tests that check Initialized fail instead of hanging.
            Thread init = new Thread(ManualTuning.InitManualTuningHandler);
            init.Start();
            init.Join(TimeSpan.FromMinutes(3));
            ManualTuning.InitSummary();
            // Built after manual tuning init over the same ManualTune and HardwareMonitor objects,
            // so its meters land in the model the tests read.
            HardwareMonitor = new HwMonitorHandler(PerfTune.ManualTune, PerfTune.HardwareMonitor, Devices, null);
            HardwareMonitor.InitHardwareMonitoringHandler();
        }

        public void Dispose()
        {
            // The monitor is disposed before the devices it was built over are shut down.
            HardwareMonitor.Dispose();
            Devices.Shutdown();
        }
    }

    /// <summary>
    /// The handlers keep the thread pool busy for a while during their init; they run apart from
    /// the other tests of the stand-in machine.
    /// </summary>
    [CollectionDefinition("Handlers", DisableParallelization = true)]
    public class HandlerCollection
    {
    }

    /// <summary>
    /// Shares the "Handlers" collection with AutoTuneScriptTests, so the two classes never run at
    /// the same time.
    /// </summary>
    [Collection("Handlers")]
    public class HandlerTests : IClassFixture<HandlerFixture>
    {
        private readonly HandlerFixture m_Handlers;

        public HandlerTests(HandlerFixture handlers)
        {
            m_Handlers = handlers;
        }

        [Fact]
        public void ManualTuningInitialisesTheStandInMachine()
        {
            IManualTune manualTune = m_Handlers.PerfTune.ManualTune;
            Assert.True(m_Handlers.Initialized);
            Assert.True(manualTune.IsEnabled(ManualTuneFeatures.OneCoreMaxTurboRatio));
            Assert.True(manualTune.IsEnabled(ManualTuneFeatures.EISTEnable));   // a BIOS setting (type 41)
            // Only the low 8 bits of the register hold the ratio; for example, a raw value of
            // 0x1F2A gives an expected ratio of 0x2A, which is 42.
            Assert.Equal(OneCoreTurboRatioMsr() & 0xFF, manualTune.Processor.OneCoreMaxTurboRatio.Value);
            Assert.NotEmpty(manualTune.Thermals.QstAuto.FanControllers);
        }

        [Fact]
        public void ManualTuningReportsInitialisedOnceItsDeferredItemsAreBuilt()
        {
            // The last item pending has no hardware on the stand-in machine; the hardware
            // monitor's missing items come after.
            Assert.Equal(new[] { true }, m_Handlers.InitializedWithQst);
        }

        [Fact]
        public void MetersFollowTheStandInsReadings()
        {
            XElement qst = SimulatedMachine.Machine.Section("Thermal").Element("Qst");
            // Single throws unless exactly one Temperature element has usage "1"; some temperature
            // meter must report that element's value.
            XElement cpuCore = qst.Elements("Temperature").Single(t => (string)t.Attribute("usage") == "1");
            Assert.Contains(m_Handlers.PerfTune.HardwareMonitor.Temperatures, t => t.Value == SimulatedMachine.Values.Float(cpuCore, "value"));
            XElement fan = qst.Elements("Fan").First();
            // The first fan meter is matched against the first Fan element in document order.
            IMeter<int> meter = m_Handlers.PerfTune.HardwareMonitor.FanSpeeds[0];
            Assert.Equal((int)SimulatedMachine.Values.Number(fan, "value"), meter.Value);

            meter.OnMeterStateChanged += (sender, state) => { }; // a watched meter is polled
            // Editing the XML attribute changes what the simulated machine reports; the loop polls
            // up to 100 times at 100 ms, about ten seconds, for the meter to pick it up.
            fan.SetAttributeValue("value", "1234");
            for (int i = 0; i < 100 && meter.Value != 1234; i++)
                Thread.Sleep(100);
            Assert.Equal(1234, meter.Value);
        }

        [Fact]
        public void VoltageOutsideTheStandInsRangeIsRefused()
        {
            IParameter<float> voltage = m_Handlers.PerfTune.ManualTune.Processor.CpuVoltage;
            float before = voltage.ProposedValue;
            // Any ArgumentException or subclass passes, and the unchanged ProposedValue afterwards
            // shows a refused set leaves nothing behind.
            Assert.ThrowsAny<ArgumentException>(() => voltage.ProposedValue = 2.0f);
            Assert.Equal(before, voltage.ProposedValue);
        }

        [Fact]
        public void ProposedTurboRatioIsAppliedAndCommittedToTheStandIn()
        {
            IParameter<float> ratio = m_Handlers.PerfTune.ManualTune.Processor.OneCoreMaxTurboRatio;
            IApplyCommitTransaction done = null;
            ManualResetEvent complete = new ManualResetEvent(false);
            // The same handler serves both the apply and the commit waits, overwriting done each
            // time.
            m_Handlers.ManualTuning.OnTransactionComplete += (sender, transaction) => { done = transaction; complete.Set(); };

            // One step above the current ratio, for example 42 becomes 43.
            float target = ratio.Value + 1;
            ratio.ProposedValue = target;
            // The returned transaction id must equal the one raised with OnTransactionComplete.
            long apply = m_Handlers.ManualTuning.OnManualTuneApply();
            Assert.True(complete.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.Equal(apply, done.TransactionID);
            Assert.Empty(done.FailedValues);
            Assert.Equal(target, ratio.Value);

            // Without this reset the commit wait would return at once on the apply's earlier
            // signal.
            complete.Reset();
            long commit = m_Handlers.ManualTuning.OnManualTuneCommit();
            Assert.True(complete.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.Equal(commit, done.TransactionID);
            Assert.False(done.IsApply);
            // After the commit, the register's low byte must equal the target, cast from float to
            // ulong for the comparison.
            Assert.Equal((ulong)target, OneCoreTurboRatioMsr() & 0xFF);
        }

        private static ulong OneCoreTurboRatioMsr()
        {
            // Starts from zero and is filled by MsrRead through the ref argument.
            ulong msr = 0;
            new MsrControlClass().MsrRead(3, ref msr);
            return msr;
        }
    }
}

namespace PerfTune.Tests
{
    /// <summary>
    /// The auto-tune script as the server builds it in simulator mode, where the handlers have no
    /// virtual devices and so no tunable items.
    /// </summary>
    [Collection("Handlers")]
    public class AutoTuneScriptTests
    {
        /// <summary>
        /// Every auto-tune feature is enabled, yet the handler has no device processor and so no
        /// tunable items. With both switches on, only a restore-to-defaults stage and a reboot
        /// stage appear, in that order. With both off, no stage appears.
        /// </summary>
        [Fact]
        public void ScriptFollowsTheAutoTuneConfiguration()
        {
            PerfTuneConfig config = new PerfTuneConfig();
            config.ManualTune.EnablePowerEventSwitching = false;
            IPerfTune perfTune = PerfTuneFactory.CreatePerfTune();
            foreach (AutoTuneFeatures feature in Enum.GetValues(typeof(AutoTuneFeatures)))
                perfTune.AutoTune.EnableFeature(feature, true);
            ManualTuningHandler tuning = new ManualTuningHandler(perfTune.ManualTune, perfTune.HardwareMonitor, null, config.ManualTune, null);
            tuning.InitManualTuningHandler();

            config.AutoTune.PerformInitialRestoreToDefaults = true;
            config.AutoTune.PerformSystemRebootOnATCompletion = true;
            Assert.Equal(new[] { typeof(TuningStageRestoreSystemDefaults), typeof(TuningStageReboot) }, Script(tuning, perfTune, config));

            config.AutoTune.PerformInitialRestoreToDefaults = false;
            config.AutoTune.PerformSystemRebootOnATCompletion = false;
            Assert.Empty(Script(tuning, perfTune, config));
        }

        private static Type[] Script(ManualTuningHandler tuning, IPerfTune perfTune, PerfTuneConfig config)
        {
            // A new engine per call, so each call sees the configuration as it stands at that
            // moment.
            AutoTuneEngine engine = new AutoTuneEngine(tuning, perfTune, config.AutoTune);
            engine.ConfigureAutoTuneInput(perfTune.AutoTune, null);
            IParameter<TimeSpan> time = perfTune.AutoTune.TuningTime.TuningTime;
            // The cast throws if the tuning time is not a discrete parameter; the time is set to
            // the first supported value before generating.
            time.Value = ((IParameterDiscrete<TimeSpan>)time).SupportedValues[0];
            // Returns the stage types in the order the engine generated them.
            return engine.Generate(perfTune.AutoTune).Select(stage => stage.GetType()).ToArray();
        }
    }
}
