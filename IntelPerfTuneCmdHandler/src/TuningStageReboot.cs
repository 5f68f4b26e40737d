/*
 * Auto-tune stage that represents a system reboot as a single task, timed by the configured reboot
 * time. Its _StageMethod acts on the result of the base stage method. A true result starts timing
 * and clears m_Rebooted, which makes RebootRequested true. A false result marks the reboot as
 * complete, successful and done. The task index, m_Rebooted and the task list are serialized, so
 * this progress is kept when the stage object is saved and restored.
 */
namespace Intel.PerfTune.CmdHandler
{
    #region Using directives
    using System;
    using Intel.PerfTune.ServerUtilities.ProcessorDetails;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Intel.PerfTune.Public;
    using Intel.PerfTune.Config;
    using Intel.Utilities;
    using Intel.PerfTune.CommonDefs;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    #endregion


    [Serializable]
    public sealed class TuningStageReboot : AbstractAutoTuneStage
    {

        int m_TaskIndex = 0;

        List<string> m_Tasks = new List<string>();

        /// <summary>
        /// Starts true, so a new stage does not request a reboot until its stage method has run
        /// with a true base result.
        /// </summary>
        bool m_Rebooted = true;



        /// <summary>
        /// Deserialization constructor; its keys must match those written in GetObjectData.
        /// </summary>
        TuningStageReboot(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.m_TaskIndex = info.GetInt32("m_TaskIndex");
            this.m_Rebooted = info.GetBoolean("m_Rebooted");

            this.m_Tasks = (List<string>)info.GetValue("m_Tasks", typeof(List<string>));
        }
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("m_TaskIndex", this.m_TaskIndex);
            info.AddValue("m_Rebooted", this.m_Rebooted);

            info.AddValue("m_Tasks", this.m_Tasks);
        }



        #region Creation
        public TuningStageReboot(bool isCritical, NormativeTaskTimes ntt)
            : base(isCritical, ntt, Properties.Resources.ScriptLineMessage_Reboot, false)
        {
            // For example, a RebootTime of 90 gives a 90-second estimate.
            this.m_TotalRequiredTime = TimeSpan.FromSeconds(ntt.RebootTime);
            this.Reset(null);
        }

        #endregion


        #region Properties

        public override int TaskIndex { get { return this.m_TaskIndex; } }


        public override ReadOnlyCollection<string> KnownTaskDescriptions
        {
            get
            {
                return this.m_Tasks.AsReadOnly();
            }
        }


        /// <summary>
        /// Every index gets the whole stage estimate, because the stage has only one task.
        /// </summary>
        public override TimeSpan GetTaskTime(int task_index)
        {
            return this.EstimatedTotalTime.Value;
        }


        public override DateTime? GetTaskTimeStarted(int task_index)
        {
            return this.TimeStarted;
        }

        #endregion


        #region Methods

        public override void Reset(IAutoTuneState state)
        {
            base.Reset(state);
            // m_Rebooted is left unchanged here, so a pending reboot request is still reported
            // after a reset.
            this.m_TaskIndex = 0;
        }

        public override bool RebootRequested { get { 
            return this.m_Rebooted == false; 
        } }

        /// <summary>
        /// Time since m_TimeStarted, or zero before the stage has started.
        /// </summary>
        private TimeSpan _ElapsedTime
        {
            get
            {
                if (m_TimeStarted != null)
                {
                    DateTime currentTime = DateTime.Now;
                    return TimeSpan.FromTicks(currentTime.Ticks - m_TimeStarted.Value.Ticks);
                }
                return TimeSpan.FromSeconds(0);
            }
        }

        public override TimeSpan? EstimatedTimeRemaining
        {
            get
            {
                TimeSpan? estimatedTotalTime;
                TimeSpan? estimatedTimeRemaining = null;
                TimeSpan timeNow;

                estimatedTotalTime = this.EstimatedTotalTime;
                timeNow            = _ElapsedTime;
            
                if (estimatedTotalTime != null)
                { 
                    TimeSpan tsTmp = estimatedTotalTime.Value - timeNow;
                    // Clamped at zero; for example, a 120-second total after 150 seconds elapsed
                    // gives zero instead of -30 seconds. A null total gives null.
                    estimatedTimeRemaining = tsTmp.Ticks >= 0 ? tsTmp : TimeSpan.Zero;
                }

                return estimatedTimeRemaining;
            }
        }


        protected override bool _StageMethod(IAutoTuneState state)
        {
            bool ret = base._StageMethod(state);

            if (ret)
            {
                this.m_TimeStarted = DateTime.Now;
                this.m_IsSuccessful = false;
                // Makes RebootRequested true, while the stage stays unsuccessful until the next
                // call finds the base result false.
                this.m_Rebooted = false;

                state.AddLogEntry(
                    this.m_ID,
                    AutoTuneLogEntryTypes.Info,
                    Properties.Resources.ScriptLineMessage_Rebooting
                );
            }
            else
            {
                // The reboot is treated as finished: RebootRequested turns false and the stage is
                // done.
                this.m_Rebooted = true;
                this.m_IsSuccessful = true;
                this.m_IsStageDone = true;

                state.AddLogEntry(
                    this.m_ID,
                    AutoTuneLogEntryTypes.Info,
                    Properties.Resources.ScriptLineMessage_RebootComplete
                );
            }
            return ret;
        }
        #endregion
    }
}
