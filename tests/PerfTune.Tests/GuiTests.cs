using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using Microsoft.Win32;
using PerfTuneGui;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// One server per process: the remoting service's URI can be registered once.
    /// </summary>
    [CollectionDefinition("Remoting server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// The GUI's side of a session with the server started in this process: the manual tuning
    /// page on a WinForms client connected as the GUI connects. WinForms needs an X display (the
    /// tests run under xvfb-run).
    /// </summary>
    [Collection("Remoting server")]
    public class GuiTests
    {
        readonly ServerFixture m_Server;

        public GuiTests(ServerFixture server)
        {
            m_Server = server;
            // What the server console sets, so the client connects without the Windows service.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Intel\XTUservice").SetValue("IsConsole", "yes");
        }

        [Fact]
        public void MainWindowShowsTheServersProcessorSpeedAndMetersAsTheyUpdate()
        {
            MainForm form = new MainForm();
            PerfTuneClientWinForm client = new PerfTuneClientWinForm(form);
            Assert.True(client.Connect(true, new Client()));
            IPerfTuneInput input = client.PerfTune;
            try
            {
                form.Connect(client);
                // Ratio times host clock (20 x 133.33 MHz here), active and proposed alike.
                IManualTuneInputProcessor processor = input.ManualTune.Processor;
                string speed = (processor.Multiplier.Value * processor.HostClockFrequency.Value) + " MHz";
                IPTGSummaryLine line = (IPTGSummaryLine)form.Controls.Find("m_LineCpuSpeed", true)[0];
                Assert.Equal(new[] { speed, speed }, new[] { line.TextLabels[1], line.TextLabels[2] });
                // The ratio on its own row.
                string ratio = " " + processor.Multiplier.Value + " x";
                line = (IPTGSummaryLine)form.Controls.Find("m_LineCpuMultiplier", true)[0];
                Assert.Equal(new[] { ratio, ratio }, new[] { line.TextLabels[1], line.TextLabels[2] });
                // The processor voltage the server holds on its voltage row.
                string volts = processor.CpuVoltage.Value + " V";
                line = (IPTGSummaryLine)form.Controls.Find("m_LineVoltageCpu", true)[0];
                Assert.Equal(new[] { volts, volts }, new[] { line.TextLabels[1], line.TextLabels[2] });
                // The memory frequency: multiplier times host clock over the reference frequency (8 x 133.33 / 1 here).
                IManualTuneInputMemoryBasics memory = input.ManualTune.MemoryBasics;
                string memorySpeed = (memory.MemoryMultiplier.Value * (processor.HostClockFrequency.Value / memory.ReferenceFrequencyMhz.Value)) + " MHz";
                line = (IPTGSummaryLine)form.Controls.Find("m_LineMemoryBus", true)[0];
                Assert.Equal(new[] { memorySpeed, memorySpeed }, new[] { line.TextLabels[1], line.TextLabels[2] });
                // The last tuning's result, taken in Connect, still shows once the window has loaded.
                form.Show();
                Application.DoEvents();
                Assert.StartsWith("Last AutoTuning was", ((Label)form.Controls.Find("labelLastTuning", true)[0]).Text);

                // The first meter (the stand-in's CPU fan) under its name, refilled by the updates
                // the server pushes each second.
                IMeterReader meter = input.HardwareMonitor.All[0];
                IPTGSelectableMeter shown = (IPTGSelectableMeter)form.Controls.Find("meter0", true)[0];
                Assert.Equal("Processor Fan", shown.ComboBox.SelectedItem);
                Label value = (Label)shown.Controls.Find("labelValue", true)[0];
                value.Text = "";
                Stopwatch waited = Stopwatch.StartNew();
                while (value.Text == "" && waited.ElapsedMilliseconds < 10000)
                    Application.DoEvents();
                Assert.Equal(meter.Value.ToString(), value.Text);
            }
            finally
            {
                form.Dispose();
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void StopNoticeReachesTheClient()
        {
            ManualTune page = new ManualTune(null);
            IntPtr handle = page.Handle;
            PerfTuneClientWinForm client = new PerfTuneClientWinForm(page);
            DisconnectFlags? told = null;
            client.OnDisconnect += (sender, flags) => told = flags;
            Assert.True(client.Connect(true, new Client()));
            IPerfTuneInput input = client.PerfTune;
            try
            {
                m_Server.Host.NotifyAllofShutdown(DisconnectFlags.ServerStopping);
                Stopwatch waited = Stopwatch.StartNew();
                while (told == null && waited.ElapsedMilliseconds < 10000)
                    Application.DoEvents();
                Assert.Equal(DisconnectFlags.ServerStopping, told);
                Assert.False(client.IsConnected);
            }
            finally
            {
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }
    }

    /// <summary>
    /// Closes each error popup the GUI opens, from a timer that ticks in the popup's own message
    /// loop, and keeps its title and message; made in the GUI's domain where the GUI runs in one.
    /// </summary>
    public class PopupWatch : MarshalByRefObject, IDisposable
    {
        readonly List<string> m_Messages = new List<string>();
        readonly Timer m_Timer = new Timer { Interval = 100 };

        public PopupWatch()
        {
            m_Timer.Tick += (sender, e) =>
            {
                IPTGPopupMessageBox popup = Application.OpenForms.OfType<IPTGPopupMessageBox>().FirstOrDefault(f => f.Visible);
                if (popup == null)
                    return;
                m_Messages.Add(popup.labelProfileName.Text + ": " + popup.labelMessage.Text);
                popup.Close();
            };
            m_Timer.Start();
        }

        public string[] Messages { get { return m_Messages.ToArray(); } }

        /// <summary>Whether the main form the GUI's start built is disposed.</summary>
        public bool MainFormDisposed()
        {
            FieldInfo form = typeof(MainForm).Assembly.GetType("PerfTuneGui.Program").GetField("TheMainForm", BindingFlags.NonPublic | BindingFlags.Static);
            return ((Form)form.GetValue(null)).IsDisposed;
        }

        public void Dispose()
        {
            m_Timer.Dispose();
        }
    }

    /// <summary>
    /// The two ends of the GUI without a server: the one it comes to when its server stops, and a
    /// start with none running.
    /// </summary>
    public class GuiEndTests
    {
        /// <summary>
        /// Application.Exit after the disconnect notice disposes the main form and its pages; a
        /// popup opened there holds the exit, and the GUI never ends. The server console or the
        /// simulator (whose Heceta chip adds the cooling page; a key begins its simulation, the
        /// next stops it, the last quits) runs in a process of its own (on a terminal, script's,
        /// where keys reach it), as the GUI finds it.
        /// </summary>
        [Theory]
        [InlineData("config={0} console", "x")]
        [InlineData("simulator", "xxx")]
        public void MainFormIsDisposedWithoutAPopupOnceTheServerHasStopped(string arguments, string keys)
        {
            string config = Path.Combine(Path.GetTempPath(), "PerfTune.GuiEndTests.config.xml");
            File.Delete(config);
            Process server = Process.Start(new ProcessStartInfo("script", "-qfc \"mono PerfTuneServerConsole.exe " + string.Format(arguments, config) + "\" /dev/null")
            {
                WorkingDirectory = Path.GetDirectoryName(typeof(MainForm).Assembly.Location),
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            System.Threading.ManualResetEvent started = new System.Threading.ManualResetEvent(false);
            server.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.Contains("Server started")) started.Set(); };
            server.BeginOutputReadLine();
            MainForm form = new MainForm();
            try
            {
                Assert.True(started.WaitOne(60000));
                form.Show();
                PerfTuneClientWinForm client = new PerfTuneClientWinForm(form);
                Assert.True(client.Connect(true, new Client()));
                using (PopupWatch watch = new PopupWatch())
                {
                    form.Connect(client);
                    server.StandardInput.Write(keys);
                    server.StandardInput.Flush();
                    Assert.True(server.WaitForExit(30000));
                    Stopwatch waited = Stopwatch.StartNew();
                    while (client.IsConnected && waited.ElapsedMilliseconds < 10000)
                        Application.DoEvents();
                    Assert.False(client.IsConnected);
                    form.Dispose();
                    Assert.Empty(watch.Messages);
                }
            }
            finally
            {
                if (!server.HasExited)
                    server.Kill();
            }
        }

        [Fact]
        public void StartWithNoServerShowsTheMessageAndDisposesItsMainForm()
        {
            AppDomain gui = AppDomain.CreateDomain("gui", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                PopupWatch watch = (PopupWatch)gui.CreateInstanceAndUnwrap(typeof(PopupWatch).Assembly.FullName, typeof(PopupWatch).FullName);
                gui.ExecuteAssembly(typeof(MainForm).Assembly.Location);
                Assert.Equal(new[] { "Failed to start or connect to the service: The service could not be started." }, watch.Messages);
                // Left to the finalizer, its pages would be disposed off the GUI's thread (a fatal
                // exception under Mono).
                Assert.True(watch.MainFormDisposed());
            }
            finally
            {
                AppDomain.Unload(gui);
            }
        }
    }
}
