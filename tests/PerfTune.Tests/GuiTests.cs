using System;
using System.Diagnostics;
using System.Windows.Forms;

using Intel.PerfTune.Client;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.PerfTune.RemotingServer;
using Microsoft.Win32;
using PerfTuneGui;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The remoting server published in this process with a processor speed in its summary.
    /// </summary>
    public sealed class GuiServerFixture : IPerfTuneInitializer, IDisposable
    {
        public readonly PerfTuneRemotingServer Server = new PerfTuneRemotingServer(typeof(PreferredClient));

        public GuiServerFixture()
        {
            Server.Start(this);
        }

        public void InitRemotingBoundary(IManualTune manual_tune, IHardwareMonitor hardware_monitor, IAutoTune auto_tune)
        {
            manual_tune.EnableFeature(SummaryFeatures.CpuSpeed, true);
            manual_tune.Summary.CpuSpeed.Value = 2666.67f;
        }

        public void RegisterProfileChange(IManualTune manualTune)
        {
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// The GUI's side of a session with the server started in this process: the manual tuning
    /// page on a WinForms client connected as the GUI connects. WinForms needs an X display (the
    /// tests run under xvfb-run).
    /// </summary>
    public class GuiTests : IClassFixture<GuiServerFixture>
    {
        readonly GuiServerFixture m_Server;

        public GuiTests(GuiServerFixture server)
        {
            m_Server = server;
            // What the server console sets, so the client connects without the Windows service.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Intel\XTUservice").SetValue("IsConsole", "yes");
        }

        [Fact]
        public void SummaryShowsTheServersProcessorSpeedAndTheStopNoticeReachesTheClient()
        {
            ManualTune page = new ManualTune(null);
            IntPtr handle = page.Handle;
            PerfTuneClientWinForm client = new PerfTuneClientWinForm(page);
            DisconnectFlags? told = null;
            client.OnDisconnect += (sender, flags) => told = flags;
            Assert.True(client.Connect(true, new PreferredClient()));
            try
            {
                page.Connect(client);
                IPTGSummaryLine line = (IPTGSummaryLine)page.Controls.Find("m_LineCpuSpeed", true)[0];
                Assert.StartsWith("2666.67", line.TextLabels[1]);

                m_Server.Server.PerfTune.NotifyAllofShutdown(DisconnectFlags.ServerStopping);
                Stopwatch waited = Stopwatch.StartNew();
                while (told == null && waited.ElapsedMilliseconds < 10000)
                    Application.DoEvents();
                Assert.Equal(DisconnectFlags.ServerStopping, told);
                Assert.False(client.IsConnected);
            }
            finally
            {
                client.Disconnect();
            }
        }
    }
}
