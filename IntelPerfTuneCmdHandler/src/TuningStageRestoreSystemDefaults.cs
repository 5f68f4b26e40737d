/*
 * Auto-tune stage that returns every tunable item to its default value through an ITuningFunctions
 * instance and reports whether a reboot is needed to finish. When the base stage method returns
 * true, _StageMethod calls RestoreSystemDefaults, records the values expected after a reboot into
 * the state, and finishes at once if no reboot is required. When the base method returns false,
 * the stage is simply marked done and successful. Once the stage is done, the state's working
 * values are overwritten with the defaults. The tuning functions and the reboot flag are not
 * serialized. After deserialization, RestoreState must supply the functions before the stage can
 * restore anything or report restore values.
 */
namespace Intel.PerfTune.CmdHandler
{
    #region Using directives
    using System;
    using Intel.PerfTune.Config;
    using System.Collections.Generic;
    using Intel.PerfTune.CommonDefs;
    using Intel.PerfTune.Public;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    #endregion


    [Serializable]
    public sealed class TuningStageRestoreSystemDefaults : AbstractAutoTuneStage, IAutoTuneStageRestore
    {

        int m_TaskIndex = 0;

        List<string> m_Tasks = new List<string>();



        TuningStageRestoreSystemDefaults(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.m_TaskIndex = info.GetInt32("m_TaskIndex");

            this.m_Tasks = (List<string>)info.GetValue("m_Tasks", typeof(List<string>));
        }
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("m_TaskIndex", this.m_TaskIndex);

            info.AddValue("m_Tasks", this.m_Tasks);
        }



        #region Members

        /// <summary>
        /// Not serialized, so it reads false after deserialization until the stage method runs
        /// again.
        /// </summary>
        [NonSerialized]
        bool m_RequireReboot = false;

        /// <summary>
        /// Set by the constructor or by RestoreState; it is null after deserialization until
        /// RestoreState runs.
        /// </summary>
        [NonSerialized]
        ITuningFunctions m_TuningFunctions;
        #endregion


        #region Creation
        public TuningStageRestoreSystemDefaults(bool isCritical, NormativeTaskTimes ntt, ITuningFunctions tuning_functions)
            : base(isCritical, ntt, Properties.Resources.ScriptLineMessage_RestoreSystemDefaults, true)
        {
            if (tuning_functions == null)
            {
                throw new ArgumentNullException("tuning_functions");
            }
            

            this.m_TuningFunctions = tuning_functions;
            

            // Three apply/commit periods plus one reboot; for example, an ApplyCommitTime of 10
            // and a RebootTime of 60 give 90 seconds.
            this.m_TotalRequiredTime = TimeSpan.FromSeconds(ntt.ApplyCommitTime * 3 + ntt.RebootTime);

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
        public override bool RebootRequested
        {
            get
            {
                return this.m_RequireReboot;
            }
        }




        public override void Reset(IAutoTuneState state)
        {
            base.Reset(state);
            this.m_TaskIndex = 0;
        }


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
                    estimatedTimeRemaining = tsTmp.Ticks >= 0 ? tsTmp : TimeSpan.Zero;
                }

                return estimatedTimeRemaining;
            }
        }
        #endregion


        #region IAutoTuneStageRestore Members




        /// <summary>
        /// Returns null when there are no tuning functions. Otherwise it maps each supported item
        /// to its default and leaves out items whose default is null.
        /// </summary>
        IDictionary<ItemId, IComparable> IAutoTuneStageRestore.RestoreValues {
            get {
                Dictionary<ItemId, IComparable> restoreValues = null;
                if (this.m_TuningFunctions != null) {
                    restoreValues = new Dictionary<ItemId, IComparable>();
                    foreach (var itemId in this.m_TuningFunctions.GetSupportedItemIds()) {
                        IComparable value = this.m_TuningFunctions.GetDefaultValue(itemId);
                        if (value != null) {
                            restoreValues.Add(itemId, value);
                        }
                    }
                }
                return restoreValues;
            }
        }


        /// <summary>
        /// No test stage is tied to this restore.
        /// </summary>
        IAutoTuneStageTest IAutoTuneStageRestore.TestStage
        {
            get { return null; }
        }

        #endregion


        #region IAutoTuneStageRestorable Members

        /// <summary>
        /// Reattaches the non-serialized tuning functions after the stage has been deserialized.
        /// </summary>
        void IAutoTuneStageRestorable.RestoreState(ITuningFunctions tuning_functions)
        {
            this.m_TuningFunctions = tuning_functions;
        }

        #endregion


        #region Methods

        protected override bool _StageMethod(IAutoTuneState state)
        {
            //First call the function in base class
            bool run_subtask = base._StageMethod(state);

            if (run_subtask)
            {
                this.m_TimeStarted = DateTime.Now;
                this.m_IsSuccessful = false;

                state.AddLogEntry(
                    this.m_ID,
                    AutoTuneLogEntryTypes.TestCollection,
                    Properties.Resources.ScriptLineMessage_Restoring
                );

                this._FireOnTaskInfoUpdated(this.ID, false);

                // Without tuning functions the stage stays not done and not successful.
                if (this.m_TuningFunctions != null) {

                    // This result decides whether the stage waits for a reboot. True leaves the
                    // stage not done, and RebootRequested then reports true.
                    this.m_RequireReboot = this.m_TuningFunctions.RestoreSystemDefaults();

                    // Stores the values expected after a reboot into the state, whether or not a
                    // reboot is required.
                    AbstractAutoTuneEngine.CopyExpectedValuesOnReboot(state.ExpectedValuesOnReboot, this.m_TuningFunctions);

                    if (this.m_RequireReboot == false) {
                        this.m_IsSuccessful = true;
                        this.m_IsStageDone = true;
                    }
                }
            }
            else
            {
                // A false base result counts as completion, for example when the stage method runs
                // again after the reboot.
                this.m_IsSuccessful = true;
                this.m_IsStageDone = true;
            }


            //After we restored values to defaults, go ahead and adjust working values also
            if (this.m_IsStageDone && this.m_TuningFunctions != null) {
                // The keys are copied first so that assigning values does not change the
                // collection being enumerated. Items without a default keep their working value.
                List<ItemId> workingItemIds = new List<ItemId>(state.WorkingValues.Keys);
                foreach (var itemId in workingItemIds) {
                    IComparable defaultValue = this.m_TuningFunctions.GetDefaultValue(itemId);
                    if (defaultValue != null) {
                        state.WorkingValues[itemId] = defaultValue;
                    }
                }
            }

            return run_subtask;
        }
        #endregion
    }
}
