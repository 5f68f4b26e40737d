/*
 * Shows the time elapsed since construction and advances a progress bar one step per timer tick,
 * closing with an OK result once the bar reaches its maximum. The constructor records the start
 * time and starts the timer, while Connect only stores the client and its PerfTune input.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    public partial class IPTGPopupStressTestProgress : IPTGPopup6
    {
        public IPTGPopupStressTestProgress()
        {
            InitializeComponent();

            m_StartDateTime = DateTime.Now;
            labelTimeElapsed.Text = "";

            iptgButtonStop.Select();
            timerElapsed.Enabled = true;
        }

        public void Connect(PerfTuneClient client)
        {
            m_Client = client;

            if (client != null)
                m_PerfTune = client.PerfTune;
        }

        public void Apply()
        {
        }

        private void timerElapsed_Tick(object sender, EventArgs e)
        {
            TimeSpan elapsedTimeSpan = new TimeSpan(DateTime.Now.Ticks - m_StartDateTime.Ticks);
            // Rebuilding from hours, minutes and seconds drops the fractional part, so 1:02:03.75
            // displays as 01:02:03.
            elapsedTimeSpan = new TimeSpan(elapsedTimeSpan.Hours, elapsedTimeSpan.Minutes, elapsedTimeSpan.Seconds);

            labelTimeElapsed.Text = elapsedTimeSpan.ToString();

            iptgProgressBarProgress.Value += 1;

            // With the designer's Maximum of 100 and Value starting at 0, this closes the popup on
            // the hundredth tick.
            if (iptgProgressBarProgress.Value >= iptgProgressBarProgress.Maximum)
            {
                timerElapsed.Enabled = false;

                this.DialogResult = DialogResult.OK;

                Close();
            }
        }
    }
}
