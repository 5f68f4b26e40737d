/*
 * Runs the auto-tune jobs of a real server end to end. The fixture creates a separate application
 * domain, runs PlatformCheckExample.exe in it, starts a PerfTuneServer there through AutoTuneHost
 * with a config of short test times, and then reaches the server through an IPC remoting proxy.
 * Each test takes an input from the factory, drives auto tuning, polls its state and releases the
 * input in finally. A reboot the server asks for shows up as the file RebootFile, whose path the
 * host passes through PERFTUNE_REBOOT_FILE. Restart then replaces the server but keeps the saved
 * engine states, so the new server can resume the run.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Intel.PerfTune.CmdHandler;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;
using Intel.PerfTune.Server;
using Microsoft.Win32;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The server on the stand-ins in a domain of its own (as in ServerJobsTests), configured for a
    /// short auto-tune time frame. Restart stops it and starts a new server in a new domain: the
    /// stand-in machine comes back as described, as after the reboot the stand-in records.
    /// </summary>
    public sealed class AutoTuneJobsFixture : IDisposable
    {
        /// <summary>
        /// Fixed path, deleted before the first server starts, so its presence later can only come
        /// from a reboot requested in this run.
        /// </summary>
        public readonly string RebootFile = Path.Combine(Path.GetTempPath(), "PerfTune.AutoTuneJobsTests.reboot.log");
        public AutoTuneHost Host;
        public IPerfTunePublicFactory Factory;
        /// <summary>
        /// The test assembly's directory. It is the base of the server's domain, so that domain
        /// loads the same assemblies, and it is where saved engine states are searched for and
        /// removed.
        /// </summary>
        readonly string m_Bin = Path.GetDirectoryName(typeof(AutoTuneJobsFixture).Assembly.Location);

        public AutoTuneJobsFixture()
        {
            File.Delete(RebootFile);
            // Without this, the first server could find a state left by an earlier run and resume
            // it instead of starting idle.
            _DeleteSavedStates();
            _Start();
        }

        void _Start()
        {
            // A fresh domain on each start gives the server a fresh set of static state, which is
            // what makes Restart behave like a restart of the machine.
            AppDomain domain = AppDomain.CreateDomain("PerfTuneAutoTuneJobs", null, new AppDomainSetup { ApplicationBase = m_Bin });
            domain.ExecuteAssembly(Path.Combine(m_Bin, "PlatformCheckExample.exe"));
            // AutoTuneHost derives from MarshalByRefObject, so this returns a proxy and the host's
            // methods run inside the new domain.
            Host = (AutoTuneHost)domain.CreateInstanceAndUnwrap(typeof(AutoTuneHost).Assembly.FullName, typeof(AutoTuneHost).FullName);
            Assert.True(Host.Start(RebootFile));
            // Activator.GetObject only builds a proxy; the first call made through Factory is what
            // goes over the IPC channel to the server.
            Factory = (IPerfTunePublicFactory)Activator.GetObject(typeof(IPerfTunePublicFactory), "ipc://PerfTuneDaemonPort_0/" + typeof(IPerfTunePublicFactory));
        }

        /// <summary>
        /// The old server is stopped before a new one starts. Unlike the constructor and Dispose,
        /// this deletes no saved states, so the new server can pick up the state the old one left.
        /// </summary>
        public void Restart()
        {
            Host.Stop();
            _Start();
        }

        void _DeleteSavedStates()
        {
            foreach (string state in Directory.GetFiles(m_Bin, "*.AutoTuneState"))
                File.Delete(state);
        }

        /// <summary>
        /// Removes saved states again so that a later run of the tests starts without one.
        /// </summary>
        public void Dispose()
        {
            Host.Stop();
            _DeleteSavedStates();
        }
    }

    /// <summary>The server's domain: the server with a short auto-tune configuration.</summary>
    public class AutoTuneHost : MarshalByRefObject
    {
        PerfTuneServer m_Server;

        public bool Start(string reboot_file)
        {
            // Environment variables belong to the process, so every domain in it sees this value,
            // the tests' own domain included.
            Environment.SetEnvironmentVariable("PERFTUNE_REBOOT_FILE", reboot_file);
            // The stand-ins take a value at once; the engine need not wait for the hardware to settle.
            TuningStageSet.DefaultHwStabilityTime = TimeSpan.FromSeconds(1);
            // Rewritten on each Start with the short times the tests rely on. AutoTuneResumeDelay
            // is 60 here, while the resume test waits at most 90 after calling
            // ResetAutoTuneResumeDelay.
            string config = Path.Combine(Path.GetTempPath(), "PerfTune.AutoTuneJobsTests.config.xml");
            File.WriteAllText(config, "<PerfTuneConfig><AutoTune><DefaultRebootTime>10</DefaultRebootTime><DefaultCpuTestTime>3</DefaultCpuTestTime>" +
                "<DefaultMemoryTestTime>3</DefaultMemoryTestTime><DefaultTestTime>3</DefaultTestTime><AutoTuneResumeDelay>60</AutoTuneResumeDelay>" +
                "<ThrottleCoolDownTime>1</ThrottleCoolDownTime><HcfTuneTimeShort>1</HcfTuneTimeShort></AutoTune></PerfTuneConfig>");
            m_Server = new PerfTuneServer(false, config);
            return m_Server.Start(typeof(PreferredClient));
        }

        public void Stop()
        {
            m_Server.Stop();
        }

        /// <summary>The engine's CPU stress-test stage with the server's tuning functions, while the registry names a custom test (a shell writing the run time it is given into marker).</summary>
        public bool CustomStressTestPasses(string marker)
        {
            const string key = @"SOFTWARE\Intel\XTUservice\CustStressTest_CPU";
            // CreateSubKey also opens the key if it already exists; the finally block removes the
            // whole key, so it does not outlive this call even when the stage throws.
            RegistryKey custom = Registry.LocalMachine.CreateSubKey(key);
            try
            {
                custom.SetValue("FilePath", "/bin/sh");
                // @@RUNTIME_SEC@@ is left for the stage to fill in. With the 2-second run time
                // given below, the shell writes 2 into marker and sleeps 2 seconds, which is what
                // the test checks.
                custom.SetValue("Arguments", "-c \"echo @@RUNTIME_SEC@@ > " + marker + "; sleep @@RUNTIME_SEC@@\"");
                ManualTuningHandler tuning = m_Server.ManualTuningHandler;
                TuningStageStressTest stage = new TuningStageStressTest(false, new NormativeTaskTimes(), tuning, TimeSpan.FromSeconds(2), TestingModes.Cpu, 0);
                stage.AssignID(new uint[0], 1);
                // IsSuccessful is read as soon as Method returns, so the outcome has to be known
                // by then.
                stage.Method(new AbstractAutoTuneEngine.StateObject(new AutoTuneProfile(), tuning, 1));
                return stage.IsSuccessful;
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }
    }

    /// <summary>Receives the auto-tune progress in the tests' domain.</summary>
    public class ProgressListener : MarshalByRefObject
    {
        /// <summary>
        /// Set by the first progress report that carries log entries and never reset, so a wait
        /// begun after that report still returns at once.
        /// </summary>
        public readonly ManualResetEvent Logged = new ManualResetEvent(false);

        public void OnProgress(IPerfTuneReader sender, AutoTuningProgress progress)
        {
            // Reports with a null or empty log are ignored.
            if (progress.AutoTuningLog != null && progress.AutoTuningLog.Count > 0)
                Logged.Set();
        }
    }

    /// <summary>
    /// xUnit runs the test classes of one collection one after another, so this class never runs
    /// alongside the other classes in the IPC channels collection.
    /// </summary>
    [Collection("IPC channels")]
    public class AutoTuneJobsTests : IClassFixture<AutoTuneJobsFixture>
    {
        /// <summary>
        /// One fixture serves every test of the class, so a server setting changed by one test is
        /// still there for the next; the finally blocks restore what a test changes.
        /// </summary>
        readonly AutoTuneJobsFixture m_Server;

        public AutoTuneJobsTests(AutoTuneJobsFixture server)
        {
            m_Server = server;
        }

        /// <summary>Starts auto tuning in the first (shortest) time frame offered; its progress goes to listener.</summary>
        static void StartShortest(IPerfTuneInput input, ProgressListener listener)
        {
            input.OnAutoTuningProgress += listener.OnProgress;
            var time = input.AutoTune.TuningTime.TuningTime;
            time.Value = time.SupportedValues[0];
            // The same call stops a running auto tune, which is what the tests' second call does.
            input.AutoTuneStartStop();
        }

        [Fact]
        public void AutoTuningStartedByTheWriterReportsProgressAndStopsWhenAskedAgain()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            try
            {
                Assert.NotNull(input.AutoTune);
                ProgressListener listener = new ProgressListener();
                StartShortest(input, listener);
                // Allows up to 30 seconds for the first progress report that has a log.
                Assert.True(listener.Logged.WaitOne(30000));
                // Polled rather than read once, allowing up to 10 seconds for the flag to turn
                // true.
                Assert.True(SpinWait.SpinUntil(() => input.AutoTuningInProgress, 10000));
                input.AutoTuneStartStop();
                // Cancelled tells a stopped run from a finished one; the resume test asserts the
                // opposite after a run completes.
                Assert.True(SpinWait.SpinUntil(() => !input.AutoTuningInProgress, 60000));
                Assert.True(input.AutoTuneProgress.Cancelled);
            }
            finally
            {
                // Released in finally so the server frees the input even when an assertion throws.
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void AStartAfterTheOfferedTimeFramesChangedRunsInAnOfferedOne()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            var hcf = input.ManualTune.Processor.HostClockFrequency;
            // Saved so the finally block can put the host clock back for the other tests that
            // share this server.
            float before = hcf.Value;
            try
            {
                var time = input.AutoTune.TuningTime.TuningTime;
                time.Value = time.SupportedValues[0];
                TimeSpan chosen = time.Value;
                // The host clock moved to the other end of its range (a finished run leaves it at its maximum): the times are rebuilt without the chosen one.
                hcf.Value = before == hcf.SupportedValues.Last() ? hcf.SupportedValues[0] : hcf.SupportedValues.Last();
                // Example: if before is the last supported value, the first one is set, otherwise
                // the last one is. ApplyManualTune commits the change, and the offered times are
                // then polled until chosen is gone.
                input.ApplyManualTune();
                Assert.True(SpinWait.SpinUntil(() => !time.SupportedValues.Contains(chosen), 10000));
                input.AutoTuneStartStop();
                Assert.True(SpinWait.SpinUntil(() => input.AutoTuningInProgress, 10000));
                // Starting replaced the choice that is no longer offered with the first of the new
                // offer.
                Assert.Equal(time.SupportedValues[0], time.Value);
                input.AutoTuneStartStop();
                Assert.True(SpinWait.SpinUntil(() => !input.AutoTuningInProgress, 60000));
            }
            finally
            {
                // Restores and commits the clock before the input is released, even if an
                // assertion failed.
                hcf.Value = before;
                input.ApplyManualTune();
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void SavedEngineStateResumesAfterTheRequestedRebootAndFinishes()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            // Declared outside the try so they survive the release of the first input and the
            // restart.
            DateTime started;
            float tuned;
            try
            {
                StartShortest(input, new ProgressListener());
                // Allows up to 120 seconds for the server to write the reboot file, the sign that
                // the run asked for a reboot.
                Assert.True(SpinWait.SpinUntil(() => File.Exists(m_Server.RebootFile), 120000));
                // Captured before the restart: the resumed run must report the same start time and
                // end with the same host clock.
                started = input.AutoTuneProgress.TimeScriptStarted;
                tuned = input.ManualTune.Processor.HostClockFrequency.Value;
            }
            finally
            {
                m_Server.Factory.ReleasePerfTuneInput(input);
            }

            // The new server starts in a new domain with the saved state files left in place.
            m_Server.Restart();
            IPerfTuneInput resumed = m_Server.Factory.GetPerfTuneInput(new Client());
            try
            {
                // Read once without polling: the new server is expected to be resuming already
                // when it hands out an input.
                Assert.True(resumed.AutoTuningInProgress);
                // The same start time shows that the run was continued rather than started anew.
                Assert.Equal(started, resumed.AutoTuneProgress.TimeScriptStarted);
                resumed.ResetAutoTuneResumeDelay();
                // Allows up to 90 seconds for the rest of the run to finish.
                Assert.True(SpinWait.SpinUntil(() => !resumed.AutoTuningInProgress, 90000));
                Assert.False(resumed.AutoTuneProgress.Cancelled);
                // The committed value the stand-in lost at the restart is set again.
                Assert.Equal(tuned, resumed.ManualTune.Processor.HostClockFrequency.Value);
            }
            finally
            {
                m_Server.Factory.ReleasePerfTuneInput(resumed);
            }
        }

        [Fact]
        public void CustomStressTestNamedInTheRegistryRunsInsteadOfTheBuiltInOne()
        {
            string marker = Path.Combine(Path.GetTempPath(), "PerfTune.AutoTuneJobsTests.custom");
            // A marker left by an earlier run is removed first, so the read below only sees this
            // run's output.
            File.Delete(marker);
            Assert.True(m_Server.Host.CustomStressTestPasses(marker));
            // 2 is the stage's run time of TimeSpan.FromSeconds(2), put in place of
            // @@RUNTIME_SEC@@ and echoed by the shell.
            Assert.Equal("2", File.ReadAllText(marker).Trim());
        }
    }
}
