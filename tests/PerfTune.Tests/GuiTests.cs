using System;
using System.Diagnostics;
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
}
