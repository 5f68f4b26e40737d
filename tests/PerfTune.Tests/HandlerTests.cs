using System;
using System.Threading;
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
        public readonly PerfTuneConfig Config = new PerfTuneConfig();
        public readonly IPerfTune PerfTune = PerfTuneFactory.CreatePerfTune();
        public readonly VirtualDeviceCommandProcessor Devices;
        public readonly ManualTuningHandler ManualTuning;
        public bool Initialized;

        public HandlerFixture()
        {
            // SystemInformation.PowerStatus needs a display under Mono; the tests run without one.
            Config.ManualTune.EnablePowerEventSwitching = false;
            Devices = new VirtualDeviceCommandProcessor(Config);
            ManualTuning = new ManualTuningHandler(PerfTune.ManualTune, PerfTune.HardwareMonitor, Devices, Config.ManualTune, null);
            ManualTuning.OnInitialized += sender => Initialized = true;
            Thread init = new Thread(ManualTuning.InitManualTuningHandler);
            init.Start();
            init.Join(TimeSpan.FromMinutes(3));
        }

        public void Dispose()
        {
            Devices.Shutdown();
        }
    }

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
            Assert.Equal(22f, manualTune.Processor.OneCoreMaxTurboRatio.Value);
        }

        [Fact]
        public void VoltageOutsideTheStandInsRangeIsRefused()
        {
            IParameter<float> voltage = m_Handlers.PerfTune.ManualTune.Processor.CpuVoltage;
            Assert.Equal(1.2f, voltage.Value);
            Assert.ThrowsAny<ArgumentException>(() => voltage.ProposedValue = 2.0f);
            Assert.Equal(1.2f, voltage.ProposedValue);
        }

        [Fact]
        public void ProposedTurboRatioIsAppliedAndCommittedToTheStandIn()
        {
            IParameter<float> ratio = m_Handlers.PerfTune.ManualTune.Processor.OneCoreMaxTurboRatio;
            IApplyCommitTransaction done = null;
            ManualResetEvent complete = new ManualResetEvent(false);
            m_Handlers.ManualTuning.OnTransactionComplete += (sender, transaction) => { done = transaction; complete.Set(); };

            ratio.ProposedValue = 24f;
            long apply = m_Handlers.ManualTuning.OnManualTuneApply();
            Assert.True(complete.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.Equal(apply, done.TransactionID);
            Assert.Empty(done.FailedValues);
            Assert.Equal(24f, ratio.Value);

            complete.Reset();
            long commit = m_Handlers.ManualTuning.OnManualTuneCommit();
            Assert.True(complete.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.Equal(commit, done.TransactionID);
            Assert.False(done.IsApply);
            ulong msr = 0;
            new MsrControlClass().MsrRead(3, ref msr);
            Assert.Equal(24ul, msr & 0xFF);
        }
    }
}
