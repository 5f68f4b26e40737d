/*
 * Exercises server jobs that depend on the simulated machine, end to end. The fixture edits a copy
 * of the machine description, lets the simulated watchdog fire, and starts the server in a
 * separate application domain. Tests reach that server over IPC through the public factory, as a
 * client would. JobsHost runs inside that domain and opens server internals the factory does not
 * expose: auto-tune stop, auto-tune configuration and a stress-test stage. It does so through
 * JobsServer, which only widens protected members of PerfTuneServer. All tests of the class share
 * the fixture, so what one test applies carries over to later ones; the power-line test puts its
 * line and profiles back in its finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ChipsetAccessLib;
using Intel.PerfTune.CmdHandler;
using Intel.PerfTune.Config;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Implementation;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;
using Intel.PerfTune.Server;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The server on the stand-ins in a domain of its own (as in ServerTests), started after the
    /// stand-in's watchdog fired (the machine "rebooted" by it); reached through the factory as
    /// the client reaches it. The described machine runs as a laptop on mains: a battery, and no
    /// BIOS start/stop notices (either would turn power-event switching off).
    /// </summary>
    public sealed class ServerJobsFixture : IDisposable
    {
        /// <summary>
        /// Proxy to the JobsHost in the server's domain; each call crosses the domain boundary by
        /// remoting.
        /// </summary>
        public readonly JobsHost Host;
        /// <summary>
        /// Remote factory at the IPC port the server publishes, used exactly as a client would use
        /// it.
        /// </summary>
        public readonly IPerfTunePublicFactory Factory;
        /// <summary>
        /// File where the server's reboot request is recorded; JobsHost.Start hands its path to the
        /// server's domain through PERFTUNE_REBOOT_FILE.
        /// </summary>
        public readonly string RebootFile = Path.Combine(Path.GetTempPath(), "PerfTune.ServerJobsTests.reboot.log");
        /// <summary>
        /// Edited copy of the machine description; PERFTUNE_MACHINE points at it, and SetPowerLine
        /// rewrites it while the server runs.
        /// </summary>
        public readonly string Machine = Path.Combine(Path.GetTempPath(), "PerfTune.ServerJobsTests.machine.xml");

        public ServerJobsFixture()
        {
            // Removes any record left by an earlier run, so the reboot test can only see a file
            // this run wrote.
            File.Delete(RebootFile);
            string bin = Path.GetDirectoryName(typeof(ServerJobsFixture).Assembly.Location);
            // The shipped SimulatedMachine.xml is only read; all edits go to the copy at Machine.
            XElement machine = XElement.Load(Path.Combine(bin, "SimulatedMachine.xml"));
            // A battery plus initNotice 0 keep power-event switching available, which the
            // power-line test needs.
            machine.Element("Power").SetAttributeValue("battery", "High");
            machine.Element("Bios").SetAttributeValue("initNotice", "0");
            machine.Save(Machine);
            // The environment is process-wide, so the server domain created next sees this path as
            // well.
            Environment.SetEnvironmentVariable("PERFTUNE_MACHINE", Machine);
            // ApplicationBase set to the output folder lets the new domain resolve the same
            // assemblies as the tests.
            AppDomain domain = AppDomain.CreateDomain("PerfTuneServerJobs", null, new AppDomainSetup { ApplicationBase = bin });
            // Gives the domain an entry assembly, for the same reason as in ServerFixture.
            domain.ExecuteAssembly(Path.Combine(bin, "PlatformCheckExample.exe"));
            Host = (JobsHost)domain.CreateInstanceAndUnwrap(typeof(JobsHost).Assembly.FullName, typeof(JobsHost).FullName);
            // Start lets the watchdog fire before the server comes up, so the server starts as on
            // a machine the watchdog rebooted.
            Assert.True(Host.Start(RebootFile));
            Factory = (IPerfTunePublicFactory)Activator.GetObject(typeof(IPerfTunePublicFactory), "ipc://PerfTuneDaemonPort_0/" + typeof(IPerfTunePublicFactory));
        }

        /// <summary>Plugs the machine in (Online) or unplugs it (Offline), as its description says.</summary>
        public void SetPowerLine(string line)
        {
            // Reloads the saved copy so the battery and BIOS edits made by the constructor are
            // kept; tests poll afterwards because the server notices the change on a later read.
            XElement machine = XElement.Load(Machine);
            machine.Element("Power").SetAttributeValue("line", line);
            machine.Save(Machine);
        }

        public void Dispose()
        {
            Host.Stop();
        }
    }

    /// <summary>The server's domain: the server, its auto-tune end (which asks for the reboot), the stand-in's watchdog.</summary>
    public class JobsHost : MarshalByRefObject
    {
        /// <summary>
        /// Set by Start; every other member assumes Start has already run.
        /// </summary>
        JobsServer m_Server;

        public bool Start(string reboot_file)
        {
            Environment.SetEnvironmentVariable("PERFTUNE_REBOOT_FILE", reboot_file);
            // Starts the simulated watchdog with timeout 1000 and sleeps 1200 ms without pinging
            // it, so it fires before the server starts; the WDTRecover test depends on this.
            new ChipsetWDTControlClass().WdtStart(1000, 0);
            Thread.Sleep(1200);
            string config = Path.Combine(Path.GetTempPath(), "PerfTune.ServerJobsTests.config.xml");
            // An empty root element, so this test supplies no settings of its own.
            File.WriteAllText(config, "<PerfTuneConfig/>");
            m_Server = new JobsServer(config);
            // Sessions opened with a PreferredClient may take write access from the current
            // writer.
            return m_Server.Start(typeof(PreferredClient));
        }

        public void Stop()
        {
            m_Server.Stop();
        }

        public uint WatchdogTimeout()
        {
            // Fed by WdtIsRunning's out parameters; the method returns the timeout only while
            // running is nonzero, otherwise 0.
            int running;
            uint timeout, pings;
            new ChipsetWDTControlClass().WdtIsRunning(out running, out timeout, out pings);
            return running == 0 ? 0 : timeout;
        }

        public void AutoTuneStopped(bool reboot)
        {
            // Calls the server's protected stop handler as if auto-tuning had ended, asking for a
            // reboot when reboot is true.
            m_Server.AutoTuneStopped(reboot);
        }

        /// <summary>The auto-tune configuration with AllowReboots off, applied by the server to a new platform object: whether it offers AllowReboots and the tuning target.</summary>
        public bool[] AutoTuneOffersWithRebootsOff()
        {
            PerfTuneConfig config = new PerfTuneConfig();
            // Only AllowReboots is turned off, so TuningTarget staying non-null shows each feature
            // follows its own flag.
            config.AutoTune.EnabledParameters[InputParameters.AutoTune.AllowReboots] = false;
            IAutoTuneInput auto_tune = m_Server.ApplyAutoTuneConfiguration(config.AutoTune);
            // Index 0 says whether AllowReboots is offered, index 1 whether TuningTarget is; the
            // test expects { false, true }.
            return new[] { auto_tune.AllowReboots != null, auto_tune.TuningTarget != null };
        }

        /// <summary>A stress-test stage of the auto-tune engine with the server's tuning functions; throttled: the MSR reports throttling meanwhile.</summary>
        public bool StressTestPasses(TestingModes mode, bool throttled)
        {
            MsrControlClass msr = new MsrControlClass();
            // Sets bit 0 of MSR 16 when throttled and clears it otherwise; the finally block
            // clears it again so later runs start unthrottled.
            msr.MsrReadModifyWrite(16, ~1UL, throttled ? 1UL : 0UL);
            try
            {
                ManualTuningHandler tuning = m_Server.ManualTuningHandler;
                // A stage with a 3-second duration in the given mode, driven by the server's own
                // manual tuning handler.
                TuningStageStressTest stage = new TuningStageStressTest(false, new NormativeTaskTimes(), tuning, TimeSpan.FromSeconds(3), mode, 0);
                // Gives the stage ID 1 with an empty ID list before it runs.
                stage.AssignID(new uint[0], 1);
                AbstractAutoTuneEngine.StateObject state = new AbstractAutoTuneEngine.StateObject(new AutoTuneProfile(), tuning, 1);
                // Runs the stage on this thread, so its flags and the log are final when the next
                // line reads them.
                stage.Method(state);
                // Passing needs all three: stage done, at least one log entry, and success; with
                // throttling set the test expects false.
                return stage.IsStageDone && state.AutoTuningLog.Count > 0 && stage.IsSuccessful;
            }
            finally
            {
                msr.MsrReadModifyWrite(16, ~1UL, 0);
            }
        }
    }

    public class JobsServer : PerfTuneServer
    {
        public JobsServer(string config) : base(false, config)
        {
        }

        public void AutoTuneStopped(bool reboot)
        {
            // Exposes the protected handler; the second argument is always false here.
            _OnAutoTuneStopped(reboot, false);
        }

        public IAutoTune ApplyAutoTuneConfiguration(AutoTuneConfig config)
        {
            // A new platform object from the factory receives the configuration, so the result
            // reflects only what _ApplyAutoTuneConfiguration set on it.
            IAutoTune auto_tune = PerfTuneFactory.CreatePerfTune().AutoTune;
            _ApplyAutoTuneConfiguration(auto_tune, config);
            return auto_tune;
        }
    }

    /// <summary>
    /// xUnit runs tests of one collection one at a time, so these never overlap the other
    /// IPC-channel tests.
    /// </summary>
    [Collection("IPC channels")]
    public class ServerJobsTests : IClassFixture<ServerJobsFixture>
    {
        readonly ServerJobsFixture m_Server;

        public ServerJobsTests(ServerJobsFixture server)
        {
            m_Server = server;
        }

        /// <summary>
        /// Applies the session's proposals and blocks until this call's own transaction is
        /// reported, failing the test after 20 s.
        /// </summary>
        static void Apply(IPerfTuneInput input)
        {
            Listener listener = new Listener();
            input.OnApplyCommitTransactionComplete += listener.OnTransactionComplete;
            long id = input.ApplyManualTune();
            // Another transaction (a power-state profile still being applied) may complete first.
            Assert.True(SpinWait.SpinUntil(() => listener.Told.WaitOne(100) && listener.Transaction.TransactionID == id, 20000));
            // Unsubscribes so later applies do not call into this listener.
            input.OnApplyCommitTransactionComplete -= listener.OnTransactionComplete;
        }

        [Fact]
        public void WatchdogRunsForTheWriterAndItsFiringIsReported()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            try
            {
                // The server came up after a watchdog firing, so the recovery flag starts set;
                // clearing it shows up in Properties at once.
                Assert.Equal(true, input.ManualTune.Properties["WDTRecover"]);
                // The watchdog is expected to run with timeout 30000 once a writer session is
                // open.
                Assert.Equal(30000u, m_Server.Host.WatchdogTimeout());
                input.ManualTune.ClearWDTRecoveryFlag();
                Assert.Equal(false, input.ManualTune.Properties["WDTRecover"]);
            }
            finally
            {
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void ProfileSavedFromTheCurrentStateIsLoadedBackAndApplied()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            string file = Path.Combine(Path.GetTempPath(), "PerfTune.ServerJobsTests.profile.xml");
            try
            {
                var ratio = input.ManualTune.Processor.Multiplier;
                float saved = ratio.Value;
                // Saves the applied state, not the proposals, so the file holds the value kept in
                // saved.
                new ManualTuneProfile(input.ManualTune, ProfileSource.ActiveState).SaveProfile(file);
                // Any supported value other than the saved one, so reloading has something to
                // undo.
                ratio.Value = ratio.SupportedValues.First(v => v != saved);
                Apply(input);
                Assert.NotEqual(saved, ratio.Value);

                ManualTuneProfile loaded = new ManualTuneProfile();
                loaded.LoadProfile(file);
                // Copies the loaded profile into the writer's proposals; the next Apply makes them
                // current.
                input.ManualTune.CopyInputFrom(loaded, false);
                Apply(input);
                // Read through a read-only session, which shows the applied value rather than the
                // writer's proposal.
                Assert.Equal(saved, m_Server.Factory.GetPerfTuneReadOnly().ManualTune.Processor.Multiplier.Value);
            }
            finally
            {
                m_Server.Factory.ReleasePerfTuneInput(input);
                File.Delete(file);
            }
        }

        [Fact]
        public void DefaultsAndLastKnownGoodSettingsAreRestored()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            try
            {
                var ratio = input.ManualTune.Processor.Multiplier;
                float standard = (float)input.ManualTune.GetDefaultValue(ratio);
                ratio.Value = ratio.SupportedValues.First(v => v != standard);
                Apply(input);
                // Resets only the proposal; the applied value follows at the next Apply.
                input.ManualTune.ResetProposedValue(ResetOperations.ToDefaultValue);
                Assert.Equal(standard, ratio.ProposedValue);
                Apply(input);
                Assert.Equal(standard, ratio.Value);

                ratio.Value = ratio.SupportedValues.First(v => v != standard);
                Apply(input);
                // The restore is expected to need no reboot and to bring back the default applied
                // before the change; it lands asynchronously, hence the poll.
                Assert.False(input.ManualTune.DoesRestoreLKGSRequireReboot());
                input.ManualTune.RestoreLastKnownGoodSettings();
                Assert.True(SpinWait.SpinUntil(() => ratio.Value == standard, 10000));
            }
            finally
            {
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void PowerStateProfilesAreSwitchedWhenThePowerLineChanges()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            IManualTuneInputPowerEvents events = input.ManualTune.PowerEventSwitching;
            try
            {
                var ratio = input.ManualTune.Processor.Multiplier;
                // The value now applied becomes the AC profile.
                float mains = ratio.Value;
                events.SaveAsPowerStateProfile(PowerState.AC);
                // A different value is applied and saved as the battery profile, so both states
                // now have one, which ValidProfileSetPresent confirms.
                float battery = ratio.Value = ratio.SupportedValues.First(v => v != mains);
                Apply(input);
                events.SaveAsPowerStateProfile(PowerState.Battery);
                Assert.Equal(true, events.ValidProfileSetPresent.Value);

                // The machine starts on mains, so aligning applies the AC profile.
                events.AlignToCurrentState();
                Assert.True(SpinWait.SpinUntil(() => ratio.Value == mains, 10000));
                // The server reads the line from the machine file, switches to the battery state
                // and applies its profile.
                m_Server.SetPowerLine("Offline");
                Assert.True(SpinWait.SpinUntil(() => ratio.Value == battery, 10000));
                Assert.Equal(PowerState.Battery, events.CurrentState.Value);
                m_Server.SetPowerLine("Online");
                Assert.True(SpinWait.SpinUntil(() => ratio.Value == mains, 10000));

                // With switching off the state still follows the line, so aligning again applies
                // the profile of the state the machine is in.
                events.DisablePowerEventProfileSwitching();
                m_Server.SetPowerLine("Offline");
                Assert.True(SpinWait.SpinUntil(() => events.CurrentState.Value == PowerState.Battery, 10000));
                // With switching off, the state follows the line but the applied ratio stays at
                // the mains value.
                Assert.Equal(mains, ratio.Value);
                events.AlignToCurrentState();
                Assert.True(SpinWait.SpinUntil(() => ratio.Value == battery, 10000));
            }
            finally
            {
                // Back on mains with no profiles, so later tests of the shared fixture start as
                // this one did.
                m_Server.SetPowerLine("Online");
                events.ClearPowerStateProfiles();
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void XmpProfileOfTheSimulatedSpdIsSelectedAndApplied()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            try
            {
                IXmpInput xmp = input.ManualTune.XmpSupport;
                // Checks only the Success bit of the status flags.
                Assert.Equal(XmpStatus.Success, xmp.XmpSupportStatus & XmpStatus.Success);
                xmp.SelectedProfile.Value = XmpSelection.A;
                // The voltage proposed once profile A is selected; after Apply, the applied
                // voltage must equal it.
                float voltage = input.ManualTune.MemoryBasics.MemoryVoltage.ProposedValue;
                Apply(input);
                IManualTuneReader state = m_Server.Factory.GetPerfTuneReadOnly().ManualTune;
                Assert.Equal(XmpSelection.A, state.XmpSupport.SelectedProfile.Value);
                Assert.Equal(voltage, state.MemoryBasics.MemoryVoltage.Value);
            }
            finally
            {
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void StressTestsOfTheEnginePassUnlessTheProcessorThrottles()
        {
            Assert.True(m_Server.Host.StressTestPasses(TestingModes.Cpu, false));
            Assert.True(m_Server.Host.StressTestPasses(TestingModes.CpuMemory, false));
            // The same CPU stage that passes above fails once the MSR reports throttling.
            Assert.False(m_Server.Host.StressTestPasses(TestingModes.Cpu, true));
        }

        [Fact]
        public void EachAutoTuneFeatureIsOfferedByItsOwnConfigurationFlag()
        {
            Assert.Equal(new[] { false, true }, m_Server.Host.AutoTuneOffersWithRebootsOff());
        }

        [Fact]
        public void RebootRequestedAtTheEndOfAutoTuningIsRecordedNotCarriedOut()
        {
            IPerfTuneReader reader = m_Server.Factory.GetPerfTuneReadOnly();
            // The reboot request is recorded asynchronously, so the next line waits up to 15 s for
            // the file.
            m_Server.Host.AutoTuneStopped(true);
            Assert.True(SpinWait.SpinUntil(() => File.Exists(m_Server.RebootFile), 15000));
            // Only the recorded call and its flags are checked; the machine does not reboot.
            Assert.Contains("ExitWindowsEx flags=0x12", File.ReadAllText(m_Server.RebootFile));
        }
    }
}

