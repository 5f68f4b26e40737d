using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    /// <summary>
    /// The auto-tune time frame page: the tuning times the server offers, each shown with the
    /// minutes it should take.
    /// </summary>
    public class IPTGAutoTasks : IPTGUserControl
    {
        private IPTGListBox iptgListBoxTuningTime;

        public IPTGAutoTasks()
            : base()
        {
            iptgListBoxTuningTime = new IPTGListBox();
            iptgListBoxTuningTime.Dock = DockStyle.Fill;
            iptgListBoxTuningTime.Name = "iptgListBoxTuningTime";
            new ToolTip().SetToolTip(iptgListBoxTuningTime, Properties.Resources.TooltipAutoTuneTasks);
            Controls.Add(iptgListBoxTuningTime);
        }

        /// <summary>
        /// Binds the list to the client's auto-tune time frame; false when the client has none.
        /// </summary>
        public bool Connect(PerfTuneClient client)
        {
            if (client == null || client.PerfTune == null || client.PerfTune.AutoTune == null ||
                client.PerfTune.AutoTune.TuningTime == null)
            {
                return false;
            }
            try
            {
                return iptgListBoxTuningTime.Connect<TimeSpan, IParameterInputDiscrete<TimeSpan>>(client,
                    client.PerfTune.AutoTune.TuningTime.TuningTime, TimeFrames);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(Properties.Resources.ErrorAutoTuneTimeframeConnection, Name), e);
            }
        }

        private static IDictionary<TimeSpan, Object> TimeFrames(ReadOnlyCollection<TimeSpan> values)
        {
            IDictionary<TimeSpan, Object> texts = new Dictionary<TimeSpan, Object>(values.Count);
            foreach (TimeSpan t in values)
            {
                texts[t] = string.Format(Properties.Resources.TuningTimeRange, (int)t.TotalMinutes);
            }
            return texts;
        }

        public override void Disconnect()
        {
            try
            {
                base.Disconnect();
                iptgListBoxTuningTime.Disconnect();
            }
            catch (Exception e)
            {
                IPTGPopupMessageBox popup = new IPTGPopupMessageBox(string.Format(Properties.Resources.ErrorAutoTuneTimeframeDisconnection, Name), e);
                popup.ShowDialog();
            }
        }
    }
}
