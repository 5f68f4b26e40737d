using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Intel.PerfTune.Client;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;
using Microsoft.Win32;
using PerfTuneGui;
using PerfTuneServerFullTestApp;
using TaskScheduler;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The simulator in a domain of its own (the server console offers no auto tuning on the
    /// described machine; the simulator offers every auto-tune option), reached over IPC.
    /// </summary>
    public sealed class AutoTuneSimulatorFixture : IDisposable
    {
        public readonly AutoTuneSimulatorHost Host;
        readonly AppDomain m_Domain;

        public AutoTuneSimulatorFixture()
        {
            m_Domain = AppDomain.CreateDomain("simulator", null, AppDomain.CurrentDomain.SetupInformation);
            Host = (AutoTuneSimulatorHost)m_Domain.CreateInstanceAndUnwrap(typeof(AutoTuneSimulatorHost).Assembly.FullName, typeof(AutoTuneSimulatorHost).FullName);
            Host.Start();
            // What the server console sets, so the client connects without the Windows service
            // (written out at once: the GUI's own domain reads it too).
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Intel\XTUservice");
            key.SetValue("IsConsole", "yes");
            key.Flush();
        }

        public void Dispose()
        {
            Host.Stop();
            AppDomain.Unload(m_Domain);
        }
    }

    /// <summary>The simulator's domain: its auto-tune input as the server holds it, and its progress notices.</summary>
    public class AutoTuneSimulatorHost : MarshalByRefObject
    {
        Simulator m_Simulator;

        public void Start()
        {
            // The server logs the entry assembly's version; see ServerFixture.
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(Path.GetDirectoryName(typeof(Simulator).Assembly.Location), "PlatformCheckExample.exe"));
            m_Simulator = new Simulator(Simulator.SimulatorMode.Smackover, 0, null);
            Assert.True(m_Simulator.Start(null));
        }

        public void Stop()
        {
            m_Simulator.Stop();
        }

        public object[] AutoTuneInput()
        {
            var at = m_Simulator.PerfTune.AutoTune;
            return new object[] { at.TuningTime.TuningTime.Value, at.VoltageLimits.SpecLimit.Value, at.TuningTarget.ApplicationTarget.Value };
        }

        public bool AllowReboots
        {
            get { return m_Simulator.PerfTune.AutoTune.AllowReboots.Value; }
            set { m_Simulator.PerfTune.AutoTune.AllowReboots.Value = value; }
        }

        /// <summary>A progress notice as the auto-tune engine hands it to the server, with one log entry.</summary>
        public void SendProgress(string log_text, bool in_progress, int minutes_remaining = 5)
        {
            AutoTuningProgress progress = new AutoTuningProgress();
            progress.TimeConstructed = progress.TimeScriptStarted = DateTime.Now;
            progress.InProgress = in_progress;
            progress.EstimatedScriptTimeRemaining = TimeSpan.FromMinutes(minutes_remaining);
            progress.StateAtAutoTuneStart = new ManualTuneProfile(m_Simulator.PerfTune.ManualTune, ProfileSource.ActiveState);
            progress.AutoTuningLog = new ReadOnlyCollection<AutoTuningLogEntry>(new[] { new AutoTuningLogEntry {
                TimeStamp = DateTime.Now, AuthorID = new ReadOnlyCollection<uint>(new uint[] { 1 }), EntryType = AutoTuneLogEntryTypes.StageStarting, Text = log_text } });
            m_Simulator.PerfTune.UpdateAutoTuningProgress(progress);
        }
    }

    /// <summary>
    /// The auto-tune page of the GUI in a window, connected as the GUI connects, driven through
    /// its controls. WinForms needs an X display (the tests run under xvfb-run).
    /// </summary>
    public class AutoTuneWindow : MarshalByRefObject, IDisposable
    {
        readonly Form m_Window = new Form();
        public readonly AutoTune Page = new AutoTune();
        public readonly PerfTuneClientWinForm Client;

        public AutoTuneWindow()
        {
            Page.Dock = DockStyle.Fill;
            m_Window.Controls.Add(Page);
            m_Window.Show();
            Client = new PerfTuneClientWinForm(m_Window);
            Assert.True(Client.Connect(true, new Client()));
            bool show_progress;
            Assert.True(Page.Connect(Client, out show_progress));
        }

        public void Dispose()
        {
            Page.Disconnect();
            Client.Disconnect();
            m_Window.Close();
        }

        public T Find<T>(string name) where T : Control
        {
            return (T)Page.Controls.Find(name, true).Single();
        }

        /// <summary>Next until the last page of the wizard (the time frame), which has the start button.</summary>
        public void ToLastPage()
        {
            while (Find<IPTGButton>("iptgButtonNext").Visible)
                Find<IPTGButton>("iptgButtonNext").PerformClick();
        }

        /// <summary>Start on the last page, answering the start warning as the user answers it.</summary>
        public void Start()
        {
            ToLastPage();
            Timer answer = new Timer { Interval = 200 };
            answer.Tick += (sender, e) =>
            {
                Form warning = Application.OpenForms.OfType<IPTGPopupAutoTuneWarning>().FirstOrDefault();
                if (warning != null)
                    ((IPTGButton)warning.Controls.Find("iptgButtonYes", true)[0]).PerformClick();
            };
            answer.Start();
            Find<IPTGButton>("iptgButtonStart").PerformClick();
            answer.Stop();
        }
    }

    public class GuiAutoTuneTests : IClassFixture<AutoTuneSimulatorFixture>
    {
        readonly AutoTuneSimulatorFixture m_Simulator;

        public GuiAutoTuneTests(AutoTuneSimulatorFixture simulator)
        {
            m_Simulator = simulator;
        }

        static void WaitFor(Func<bool> done)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (!done() && waited.ElapsedMilliseconds < 15000)
                Application.DoEvents();
        }

        [Fact]
        public void WizardChoicesReachTheServersAutoTuneInput()
        {
            using (AutoTuneWindow window = new AutoTuneWindow())
            {
                window.Find<IPTGRadioButton>("iptgRadioButtonGaming").Button.PerformClick();
                window.Find<IPTGButton>("iptgButtonNext").PerformClick();
                window.Find<IPTGRadioButton>("iptgRadioButtonBeyondManufacturersLimits").Button.PerformClick();
                window.ToLastPage();
                ListBox times = window.Find<IPTGListBox>("iptgListBoxTuningTime").ListBox;
                times.SelectedIndex = 2;

                object[] expected = { TimeSpan.FromMinutes(30), SpecLimits.BeyondSpec, ApplicationTargets.Gaming };
                WaitFor(() => expected.SequenceEqual(m_Simulator.Host.AutoTuneInput()));
                Assert.Equal(expected, m_Simulator.Host.AutoTuneInput());
                Assert.Equal("This time frame should take 30 minute(s) to complete.", times.SelectedItem);
            }
        }

        /// <summary>
        /// The restarts box shows the server's AllowReboots and does not write back a change the
        /// server reports (each write comes back as one, and the two flipped each other for as
        /// long as the page was open). A click still writes it.
        /// </summary>
        [Fact]
        public void RestartsBoxWritesAllowRebootsOnAClickOnly()
        {
            using (AutoTuneWindow window = new AutoTuneWindow())
            {
                IPTGCheckBox box = window.Find<IPTGCheckBox>("iptgCheckBoxAllowReboots");
                bool set = !m_Simulator.Host.AllowReboots;
                m_Simulator.Host.AllowReboots = set;
                WaitFor(() => box.Checked == set);
                Stopwatch waited = Stopwatch.StartNew();
                while (m_Simulator.Host.AllowReboots == set && waited.ElapsedMilliseconds < 2000)
                    Application.DoEvents();
                Assert.Equal(set, m_Simulator.Host.AllowReboots);

                box.Button.PerformClick();
                WaitFor(() => m_Simulator.Host.AllowReboots != set);
                Assert.NotEqual(set, m_Simulator.Host.AllowReboots);
            }
        }

        [Fact]
        public void LimitsPageShowsTheServersMaximumVoltages()
        {
            using (AutoTuneWindow window = new AutoTuneWindow())
            {
                // Each value is a label; one only as tall as its font shows nothing under Mono.
                Label[] values = window.Find<IPTGLineDisplay>("iptgLineDisplayVoltages").Controls.OfType<Label>().Where(l => l.Text.EndsWith(" V")).ToArray();
                Assert.NotEmpty(values);
                Assert.All(values, l => Assert.True(l.Height >= l.PreferredHeight, l.Text + " cut off"));
            }
        }

        [Fact]
        public void ProgressPageShowsTheLogEntryTheServerSends()
        {
            Form window = new Form();
            IPTGAutoTuningProgress progress = new IPTGAutoTuningProgress();
            window.Controls.Add(progress);
            window.Show();
            PerfTuneClientWinForm client = new PerfTuneClientWinForm(window);
            Assert.True(client.Connect(true, new Client()));
            try
            {
                // A run that takes longer than estimated (no time left, still in progress); the
                // page is connected to it as the auto-tune page connects it to a run.
                m_Simulator.Host.SendProgress("Stage 1: processor ratio", true, 0);
                Assert.True(progress.Connect(client));
                WaitFor(() => progress.listBoxLog.Items.Count > 0);
                Assert.EndsWith("Stage 1: processor ratio", (string)progress.listBoxLog.Items.Cast<object>().Last());

                // Stop still asks whether to stop the run (answered No) and the page stays.
                bool asked = false;
                Timer answer = new Timer { Interval = 200 };
                answer.Tick += (sender, e) =>
                {
                    Form verify = Application.OpenForms.OfType<IPTGPopupAutoTuneStopVerification>().FirstOrDefault();
                    asked |= verify != null;
                    if (verify != null)
                        ((IPTGButton)verify.Controls.Find("iptgButtonNo", true)[0]).PerformClick();
                };
                answer.Start();
                ((IPTGButton)progress.Controls.Find("iptgButtonStop", true)[0]).PerformClick();
                answer.Stop();
                Assert.True(asked);
                Assert.True(progress.Visible);
            }
            finally
            {
                // The end of the run; the page forgets the saved progress.
                m_Simulator.Host.SendProgress("done", false);
                WaitFor(() => AutoTune.ShowCompletedAutoTuningProgress() == false);
                progress.Disconnect();
                client.Disconnect();
                window.Close();
            }
        }

        [Fact]
        public void LogonTaskRegisteredAtAutoTuneStartIsRemovedByTheStartupLaunch()
        {
            Environment.SetEnvironmentVariable(TaskSchedulerClass.FolderVariable, Path.Combine(Path.GetTempPath(), "GuiAutoTuneTests.tasks"));
            TaskSchedulerClass scheduler = new TaskSchedulerClass();
            scheduler.Connect(null, null, null, null);
            Func<string[]> tasks = () => scheduler.GetFolder(@"\").GetTasks(0).Cast<IRegisteredTask>().Select(t => t.Name).ToArray();

            // The GUI's own domain: launched from the task at logon with nothing to finish, it ends.
            AppDomain gui = AppDomain.CreateDomain("gui", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // A start reason another test's manual apply left would have the launch open the
                // GUI; the main form's load clears it the same way.
                ManualTune.GetManualTuningStartReason(true);
                _AssertNothingToFinish();
                gui.ExecuteAssembly(typeof(AutoTune).Assembly.Location, new[] { "LaunchFromStartup" });
                AutoTuneWindow window = (AutoTuneWindow)gui.CreateInstanceAndUnwrap(typeof(AutoTuneWindow).Assembly.FullName, typeof(AutoTuneWindow).FullName);
                window.Start();
                window.Dispose();
                Assert.Equal(new[] { "XtuGui" }, tasks());

                // The next launch from the task, with the auto tuning not in progress, removes it.
                _AssertNothingToFinish();
                gui.ExecuteAssembly(typeof(AutoTune).Assembly.Location, new[] { "LaunchFromStartup" });
                Assert.Empty(tasks());
            }
            finally
            {
                AppDomain.Unload(gui);
            }
        }

        /// <summary>
        /// What a launch from the task reads: with no saved auto-tune progress and no manual-tuning
        /// start reason it ends; otherwise it opens the GUI, which would wait for the user here.
        /// </summary>
        static void _AssertNothingToFinish()
        {
            Assert.False(AutoTune.ShowCompletedAutoTuningProgress(), "saved auto-tune progress");
            Assert.Equal(ManualTune.ManualTuningStartReasons.Ignored, ManualTune.GetManualTuningStartReason(false));
        }
    }
}
