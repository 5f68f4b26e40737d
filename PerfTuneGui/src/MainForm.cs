namespace PerfTuneGui
{
    using System;
    using System.Windows.Forms;
    using Microsoft.Win32;

    using Intel.PerfTune.Client;
    using Intel.PerfTune.Public;
    using PerfTuneGui.Properties;

    /// <summary>
    /// The GUI's main window: the processor card and the hardware monitor meters beside the
    /// manual tuning and auto tuning pages, one page shown at a time.
    /// </summary>
    public partial class MainForm : Form
    {
        private PerfTuneClient m_Client;
        private bool m_AutoTuning;

        /// <summary>
        /// Created before the client connects, so it can marshal the server's callbacks onto this
        /// thread.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            // Forces the window handle now; the client's callbacks are posted to it with
            // BeginInvoke before the form is shown.
            IntPtr handle = Handle;
        }

        /// <summary>
        /// Connects every page, card and meter to the client. The pages wrap their failures in an
        /// exception with a message, which is passed on to the caller.
        /// </summary>
        public void Connect(PerfTuneClient client)
        {
            bool show_auto_tuning_progress;
            m_Client = client;
            manualTune.Connect(client);
            // The server offers auto tuning only where it can tune the machine.
            m_AutoTuning = autoTune.Connect(client, out show_auto_tuning_progress);
            cpuType.Connect(client);

            IHardwareMonitorReader monitor = client.PerfTuneReadOnly.HardwareMonitor;
            int count = (null == monitor) ? 0 : monitor.All.Count;
            for (int i = 0; i < meters.Length; i++)
            {
                meters[i].Visible = i < count;
                if (i < count)
                {
                    meters[i].Connect(client, monitor, monitor.All[i].MeterType);
                }
            }
            panelMonitor.Visible = 0 < count;
            ShowPage(show_auto_tuning_progress ? autoTune : manualTune);
        }

        /// <summary>
        /// Shows or hides the hardware monitor meters.
        /// </summary>
        public void MonitorHardware()
        {
            panelMonitor.Visible = !panelMonitor.Visible;
        }

        /// <summary>
        /// From here on, closing the window or ending the session disconnects from the server.
        /// </summary>
        public void SubscribeOnEnding()
        {
            FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
            SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Ending();
        }

        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            Ending();
        }

        /// <summary>
        /// Runs once; after the server has gone, only the client is released.
        /// </summary>
        private void Ending()
        {
            FormClosing -= new FormClosingEventHandler(MainForm_FormClosing);
            SystemEvents.SessionEnding -= new SessionEndingEventHandler(SystemEvents_SessionEnding);
            if (m_Client.IsConnected)
            {
                foreach (IPTGSelectableMeter meter in meters)
                {
                    meter.Disconnect();
                }
                autoTune.Disconnect();
                manualTune.Disconnect();
            }
            m_Client.Disconnect();
        }

        private void ShowPage(Control page)
        {
            manualTune.Visible = (page == manualTune);
            autoTune.Visible = (page == autoTune);
            buttonManualTuning.Enabled = !manualTune.Visible;
            buttonAutoTuning.Enabled = m_AutoTuning && !autoTune.Visible;
        }

        private void buttonManualTuning_Click(object sender, EventArgs e)
        {
            ShowPage(manualTune);
        }

        private void buttonAutoTuning_Click(object sender, EventArgs e)
        {
            ShowPage(autoTune);
        }

        private void buttonAbout_Click(object sender, EventArgs e)
        {
            IPTGPopupAbout about = new IPTGPopupAbout();
            about.ShowDialog(this);
        }

        /// <summary>
        /// The stress test: its warning, then its progress window until that closes by itself
        /// (complete) or is stopped.
        /// </summary>
        private void buttonStressTest_Click(object sender, EventArgs e)
        {
            IPTGPopupStressTestWarning warning = new IPTGPopupStressTestWarning();
            if (DialogResult.OK != warning.ShowDialog(this))
            {
                return;
            }
            IPTGPopupStressTestProgress progress = new IPTGPopupStressTestProgress();
            progress.Connect(m_Client);
            progress.Apply();
            progress.FormClosing += new FormClosingEventHandler(StressTestProgress_FormClosing);
            if (DialogResult.OK == progress.ShowDialog(this))
            {
                IPTGPopupStressTestComplete complete = new IPTGPopupStressTestComplete();
                complete.labelTimeElapsed.Text = progress.labelTimeElapsed.Text;
                complete.ShowDialog(this);
            }
        }

        /// <summary>
        /// The progress window's stop button closes it; the stop warning asks first, and No keeps
        /// the test running.
        /// </summary>
        private void StressTestProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            Form progress = (Form)sender;
            if (DialogResult.Cancel == progress.DialogResult)
            {
                IPTGPopupStressTestStopWarning warning = new IPTGPopupStressTestStopWarning();
                e.Cancel = (DialogResult.Yes != warning.ShowDialog(progress));
            }
        }
    }
}
