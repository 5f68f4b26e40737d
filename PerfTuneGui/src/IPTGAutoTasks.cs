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
    /// minutes it should take, and the tasks (tuning stages) the server plans for the chosen time.
    /// </summary>
    public partial class IPTGAutoTasks : IPTGUserControl
    {
        private IAutoTuneInputTime m_TuningTime;
        private WinFormContextSwitcher<IAutoTuneInputTime, ReadOnlyCollection<TuningStageInfo>> m_OnTuningStagesChangedSwitcher;

        public IPTGAutoTasks()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the time list to the client's auto-tune time frame and lists the stages the server
        /// plans; false when the client has no time frame.
        /// </summary>
        public bool Connect(PerfTuneClient client)
        {
            if (null == client || null == client.PerfTune || null == client.PerfTune.AutoTune ||
                null == client.PerfTune.AutoTune.TuningTime)
            {
                return false;
            }
            try
            {
                m_TuningTime = client.PerfTune.AutoTune.TuningTime;
                if (!iptgListBoxTuningTime.Connect<TimeSpan, IParameterInputDiscrete<TimeSpan>>(client, m_TuningTime.TuningTime, TimeFrames))
                {
                    return false;
                }

                // The server rebuilds the stages for each time chosen and tells its clients.
                m_OnTuningStagesChangedSwitcher = new WinFormContextSwitcher<IAutoTuneInputTime, ReadOnlyCollection<TuningStageInfo>>(this, TuningTime_OnTuningStagesChanged);
                m_TuningTime.OnTuningStagesChanged += new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IAutoTuneInputTime, ReadOnlyCollection<TuningStageInfo>>(m_OnTuningStagesChangedSwitcher.OnEventFired);
                TuningTime_OnTuningStagesChanged(m_TuningTime, m_TuningTime.TuningStages);
                return true;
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

        private void TuningTime_OnTuningStagesChanged(IAutoTuneInputTime sender, ReadOnlyCollection<TuningStageInfo> new_value)
        {
            try
            {
                listBoxTasks.BeginUpdate();
                listBoxTasks.Items.Clear();
                if (null != new_value)
                {
                    foreach (TuningStageInfo stage in new_value)
                    {
                        listBoxTasks.Items.Add(stage.Description);
                    }
                }
                listBoxTasks.EndUpdate();
            }
            catch (Exception e)
            {
                IPTGPopupMessageBox popup = new IPTGPopupMessageBox(string.Format(Properties.Resources.ErrorAutoTuneTimeframeTaskList, Name), e);
                popup.ShowDialog();
            }
        }

        public override void Disconnect()
        {
            try
            {
                base.Disconnect();
                if (null != m_OnTuningStagesChangedSwitcher)
                {
                    // The server may have gone (the GUI ends after it stops); as in AutoTune.Disconnect,
                    // a failed unsubscription is passed over.
                    try
                    {
                        m_TuningTime.OnTuningStagesChanged -= new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IAutoTuneInputTime, ReadOnlyCollection<TuningStageInfo>>(m_OnTuningStagesChangedSwitcher.OnEventFired);
                    }
                    catch { }
                    m_OnTuningStagesChangedSwitcher.Dispose();
                    m_OnTuningStagesChangedSwitcher = null;
                }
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
