/*
 * Composite test stage that runs an ordered list of child test stages and reports their combined
 * time and progress as its own. _StageMethod runs the children from m_TaskIndex onward and stops
 * at the first failure or when the state requests a stop. The collection succeeds only if the last
 * child it ran passed. Time estimates are sums of the children's estimates, and progress events
 * from children are forwarded upward. Reset, Clone and RestoreState are passed down to the
 * children. m_TaskIndex and the child list are serialized, so a restored collection continues from
 * m_TaskIndex unless Reset is called.
 */
namespace Intel.PerfTune.CmdHandler
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Intel.PerfTune.Public;
    using System.Runtime.Serialization;
    #endregion


    [Serializable]
    public class TuningStageTestCollection : AbstractAutoTuneStage, IAutoTuneStageTest
    {

        /// <summary>
        /// Index of the next child to run; it equals the child count once every child has run, and
        /// it is the value TaskIndex reports.
        /// </summary>
        int m_TaskIndex = 0;

        List<IAutoTuneStageTest> m_Tests = new List<IAutoTuneStageTest>();



        /// <summary>
        /// Protected deserialization constructor, so derived types can chain to it.
        /// </summary>
        protected TuningStageTestCollection(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.m_TaskIndex = info.GetInt32("m_TaskIndex");
            this.m_Tests = (List<IAutoTuneStageTest>)info.GetValue("m_Tests", typeof(List<IAutoTuneStageTest>));
        }
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("m_TaskIndex", this.m_TaskIndex);
            info.AddValue("m_Tests", this.m_Tests);
        }



        #region Creation
        public TuningStageTestCollection(bool is_critical, NormativeTaskTimes task_times)
            : base(is_critical, task_times, Properties.Resources.ScriptLineMessage_TestCollection, false)
        {
            this.Reset(null);
        }
        #endregion


        #region Properties

        public override int TaskIndex { get { return this.m_TaskIndex; } }

        public override ReadOnlyCollection<string> KnownTaskDescriptions {
            get {
                // One description per child, taken from its Message, in run order.
                List<string> lst = new List<string>(this.m_Tests.Count);
                foreach (IAutoTuneStage stage in this.m_Tests)
                    lst.Add(stage.Message);
                return lst.AsReadOnly();
            }
        }

        /// <summary>
        /// Compute the estimated total time of running. It's better to call this function again each time we do the estimation
        /// , because, some test stage could require multiple time to run.
        /// </summary>
        public override TimeSpan? EstimatedTotalTime
        {
            get
            {
                // Create a timespan from 0 seconds, in other words, timespan.zero.
                this.m_TotalRequiredTime = TimeSpan.FromTicks(0L);;
                // Sums the estimates of non-null children and stores the result in
                // m_TotalRequiredTime. For example, children of 30 s, null and 45 s give 75 s; a
                // child with no estimate adds nothing.
                foreach (IAutoTuneStage test_stage in this.m_Tests) {
                    if (test_stage != null) {
                        TimeSpan? child_total_time = test_stage.EstimatedTotalTime;
                        if (child_total_time != null) {
                            this.m_TotalRequiredTime = this.m_TotalRequiredTime.Value + test_stage.EstimatedTotalTime.Value;
                        }
                    }
                }

                return this.m_TotalRequiredTime;
            }
        }


        /// <summary>
        /// Computer the estimateTimeRemaining directly from the EstimatedTotalTime and the current time.
        /// </summary>
        public override TimeSpan? EstimatedTimeRemaining
        {
            get
            {
                TimeSpan? estimatedTotalTime;
                TimeSpan  timeRunningSoFar;
                TimeSpan? estimatedTimeRemaining = null;

                estimatedTotalTime = this.EstimatedTotalTime;
                // Time since m_TimeStarted, or zero if the collection has not started.
                timeRunningSoFar = this.m_TimeStarted != null ? DateTime.Now - this.m_TimeStarted.Value : new TimeSpan();
                
                if (estimatedTotalTime != null) {
                    TimeSpan tsTmp = estimatedTotalTime.Value - timeRunningSoFar;
                    // Clamped at zero; for example, a 75-second total after 90 seconds of running
                    // gives zero. A null total gives null.
                    estimatedTimeRemaining = tsTmp.Ticks >= 0 ? tsTmp : new TimeSpan(0L);
                }

                return estimatedTimeRemaining;
            }
        }


        public override TimeSpan GetTaskTime(int task_index)
        {
            // An index past the end, or a child with no estimate, yields zero.
            if (task_index < this.m_Tests.Count)
            { 
                var estimatedTotalTime = this.m_Tests[task_index].EstimatedTotalTime;
                if (estimatedTotalTime != null) {
                    return this.m_Tests[task_index].EstimatedTotalTime.Value;
                }
            }
            return TimeSpan.FromTicks(0L);
        }


        public override DateTime? GetTaskTimeStarted(int task_index)
        {
            // Null for an index past the end; otherwise the child's own start time, which is null
            // if that child has not run.
            if (task_index >= this.m_Tests.Count)
            {
                return null;
            }
            return this.m_Tests[task_index].TimeStarted;
        }


        /// <summary>
        /// This call is call recursively to check most deeper inner task.
        /// </summary>
        /// <param name="elapsed"></param>
        /// <param name="total"></param>
        public override void GetCompletionInfoMostInnerUnCompletedTask(out TimeSpan elapsed, out TimeSpan total)
        {
            // Stays at zero when every child has already run.
            elapsed = total = TimeSpan.FromTicks(0L);

            if (m_TaskIndex < this.m_Tests.Count)
            { 
                this.m_Tests[m_TaskIndex].GetCompletionInfoMostInnerUnCompletedTask(out elapsed, out total);    
            }
            // Raises total to elapsed so callers never see elapsed beyond total; for example, a
            // child reporting 50 s elapsed of 40 s gives 50 s for both.
            if (elapsed.Ticks > total.Ticks)
            {
                total = elapsed;
            }
        }
        #endregion


        #region Overrides

        #region Methods

        /// <summary>
        /// Run all sub test 
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        protected override bool _StageMethod(IAutoTuneState state)
        {                    
            bool run_subtask = base._StageMethod(state);

            // The start entry, with the child count, is logged even when the base method returns
            // false.
            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.TestCollection, string.Format(Properties.Resources.TuningStage_TC_START, m_Tests.Count));

            if (run_subtask)
            {
                this.m_TimeStarted = DateTime.Now;

                this._FireOnTaskInfoUpdated(this.ID, true);

                // Starts true, so an empty list, or a stop request before the first child, ends
                // with the collection marked successful.
                bool pass_currenttest = true;
                while (this.m_TaskIndex < m_Tests.Count && !state.StopRequested && pass_currenttest != false) 
                {    
                    /* We rely on Id assigned here and not Id that's specified when creating tests */
                    /* This allows us to easily add tests for easier debugging                      */
                    m_Tests[m_TaskIndex].AssignID(ID, (uint)(m_TaskIndex + 1));

                    // The handler is attached only while this child runs, so only the running
                    // child's updates are forwarded. Removing it with a new delegate works because
                    // delegates are compared by target and method.
                    m_Tests[m_TaskIndex].OnTaskInfoUpdated += new DelegateTaskProgressUpdate(_TuningStageTestCollection_OnTaskInfoUpdated);
                    m_Tests[m_TaskIndex].Method(state);
                    m_Tests[m_TaskIndex].OnTaskInfoUpdated -= new DelegateTaskProgressUpdate(_TuningStageTestCollection_OnTaskInfoUpdated);
                    pass_currenttest = m_Tests[m_TaskIndex].IsSuccessful;
                    // The index advances even after a failure, so a resumed run does not repeat
                    // that child.
                    ++this.m_TaskIndex;
                }
                // The collection is marked done even when the loop ends early because of a stop
                // request or a failure.
                m_IsStageDone = true;
                m_IsSuccessful = pass_currenttest;
            }
            else
            {
                // Moves the index past every child, so the collection reports all tasks as passed
                // over, and marks itself done and failed.
                this.m_TaskIndex = this.KnownTaskDescriptions.Count;
                m_IsStageDone = true;
                m_IsSuccessful = false;
            }

            if (m_IsSuccessful)
            {
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.TestCollection, Properties.Resources.TuningStage_TC_PASS);
            }
            else
            {
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.TestCollection, Properties.Resources.TuningStage_TC_FAIL);
            }

            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.TestCollection, Properties.Resources.TuningStage_TC_EXIT);

            // Returns the base method's result; the test outcome is reported through
            // m_IsSuccessful.
            return run_subtask;
        }




        /// <summary>
        /// We simply forward the event
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="sender_id"></param>
        /// <param name="safe_to_save"></param>
        void _TuningStageTestCollection_OnTaskInfoUpdated(IAutoTuneStage stage, ICollection<uint> sender_id, bool safe_to_save)
        {
            // A null sender ID falls back to this collection's own ID.
            if (sender_id != null) {
                this._FireOnTaskInfoUpdated(sender_id, safe_to_save);
            } else {
                this._FireOnTaskInfoUpdated(this.ID, safe_to_save);
            }
        }




        /// <summary>
        /// Reset all the sub test, clear all the running information of sub test. So next time we ran the test, we should start from sketch.
        /// </summary>
        /// <param name="state"></param>
        public override void Reset(IAutoTuneState state)
        {
            //Reset base
            base.Reset(state);

            //Reset self
            this.m_TaskIndex       = 0;
            this.m_IsSuccessful    = false;
            this.m_IsStageDone     = false;
            this.m_TimeStarted     = null;

            // Each child is reset with the same state, so the next run starts again from the first
            // child with its results cleared.
            foreach(IAutoTuneStageTest test_stage in this.m_Tests)
            {
                test_stage.Reset(state);
            }
        }


        public override bool RebootRequested
        {
            get
            {
                // The collection itself never asks for a reboot.
                return false;
            }
        }

        #endregion

        #endregion




        #region IAutoTuneStageTest Members

        public object Clone()
        {
            // Built through the public constructor, so the clone's index and results start out
            // reset; only the children are copied, each by its own Clone.
            TuningStageTestCollection clone_collection = new TuningStageTestCollection(this.IsCritical, this.m_NormativeTaskTimes);

            foreach (IAutoTuneStageTest this_child in this.m_Tests)
            {
                clone_collection.m_Tests.Add((IAutoTuneStageTest)this_child.Clone());
            }
            return clone_collection;
        }

        public IAutoTuneStageTest Clone(TimeSpan test_time)
        {
            // Scaling factor applied to each child. For example, a 100-second total and a
            // requested 50 seconds give 0.5, so a 30-second child is cloned with 15 seconds.
            double new_timing_factor = (double)test_time.TotalSeconds / this.EstimatedTotalTime.Value.TotalSeconds;
            TuningStageTestCollection childTestCollection = new TuningStageTestCollection(this.IsCritical, this.m_NormativeTaskTimes);

            foreach (IAutoTuneStageTest child in m_Tests)
            {
                TimeSpan? child_total_time = child.EstimatedTotalTime;
                if (child_total_time != null) {
                    childTestCollection.m_Tests.Add(child.Clone(TimeSpan.FromSeconds((double)(child_total_time.Value.TotalSeconds * new_timing_factor))));
                } else {
                    // A child with no estimate is cloned without scaling.
                    childTestCollection.m_Tests.Add((IAutoTuneStageTest)child.Clone());
                }
            }

            return childTestCollection;
        }

        public void RestoreState(ITuningFunctions tuning_functions)
        {
            // Null children are skipped; each of the others receives the same tuning functions.
            foreach (var child in this.m_Tests) {
                if (child != null) {
                    child.RestoreState(tuning_functions);
                }
            }
        }

        #endregion


        #region IAutoTuneStageTest Members


        public List<IAutoTuneStageTest> Tests
        {
            // Returns the live list, so changes a caller makes to it alter which children run.
            get { return  m_Tests; }
        }

        #endregion
    }
}
