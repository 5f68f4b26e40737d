/*
 * Drives one setting change through a fixed task list and resumes it across runs, reboots and
 * hangs. Reset builds the list: an apply-then-commit path when the setting supports apply,
 * otherwise a commit-then-reboot path. _StageMethod runs the task at m_CurrentTask, picks a
 * scenario from that task's saved status, and dispatches to a per-task method. On failure it skips
 * the remaining tasks and appends the failed task's recovery path. The ISerializable members
 * persist the task list, index, values and boundaries. ApplyOrCommitAndWait is the synchronous
 * hardware write that every apply and commit goes through.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Intel.GenericParameters.Input;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Public;
using Intel.Utilities;

namespace Intel.PerfTune.CmdHandler
{
    #region Class TuningStageSet
    ///<summary>
    /// Performs an application of a value, monitors OS stability, and reboot if necessary.
    ///</summary>
    ///<exception cref="ArgumentException"><c>min_bound</c> or <c>max_bound</c> are not in the <see cref="IDiscreteValueDescription.SupportedValues"/>.</exception>
    [Serializable]
    public sealed class TuningStageSet : AbstractTuningStageSetting, IAutoTuneStageSet, ISerializable
    {
        /// <summary>Estimated time for a round trip communication to a value put or get.
        /// Effectively time that attempts to communicate should never timeout.</summary>
        public static TimeSpan DefaultWaitTime = TimeSpan.FromSeconds(10);
        /// <summary>The amount of time to wait subsequenlty wait before assuming that hardware is stable.</summary>
        public static TimeSpan DefaultHwStabilityTime = TimeSpan.FromSeconds(10);

        #region Inner class _TaskInfo
        /// <summary>
        /// Provides a mechanism for a recovery stage to get all the task information from its parent.
        /// </summary>
        /// <remarks>The ID for each task is calculated inside TuningStageSet and thus the tasks must 
        /// remain static for each whole lifecycle of the set.
        /// For the tasks to work with serialization, this inner class is also required to support serialization.</remarks>
        [Serializable]
        private class _TaskInfo : IScriptOperation
        {
            /// <summary>
            /// Fixed at construction; the kind decides which handler _StageMethod dispatches to and
            /// which time estimate GetTaskTime uses.
            /// </summary>
            public readonly Tasks Task;
            /// <summary>
            /// Moves from NotAttempted to Attempted, then to Success or Failed; it becomes Skipped
            /// when an earlier task fails. The saved value is what lets a later run tell a resumed
            /// task from a new one.
            /// </summary>
            public TaskStatus Status;
            /// <summary>
            /// Tasks appended to the end of m_Tasks when this task fails. It is null only for a
            /// StageLogicError task, which _StageMethod always throws on before this path would be
            /// read.
            /// </summary>
            public _TaskInfo[] RecoveryPath;
            /// <summary>
            /// Holds int.MaxValue (2147483647) until AssignID sets it to the task's 1-based
            /// position in its parent's list.
            /// </summary>
            public uint Number = int.MaxValue;
            /// <summary>
            /// Null until _AddTaskLogEntry first logs the task. Once set, GetTaskTime and
            /// GetCompletionInfoMostInnerUnCompletedTask measure elapsed time from it.
            /// </summary>
            public DateTime? TimeStarted = null;

            /// <summary>
            /// Empty until AssignID runs, so a task's ID is only meaningful after it has been added
            /// through _AddTask or renumbered.
            /// </summary>
            private List<UInt32> m_ID = new List<UInt32>();

            /// <summary>
            /// A plain task gets a one-step recovery path of StageLogicError, so an unplanned
            /// failure ends in that task's exception. A call such as _TaskInfo(Tasks.TaskSuccess)
            /// binds here, because C# prefers the non-params overload for a single argument.
            /// </summary>
            public _TaskInfo(Tasks task)
            {
                Task = task;
                Status = TaskStatus.NotAttempted;

                // Without this guard, building the StageLogicError fallback would construct
                // another fallback, and so on, recursing until the stack overflows.
                if (Task != Tasks.StageLogicError)
                {
                    RecoveryPath = new _TaskInfo[]
                                       {
                                           new _TaskInfo(Tasks.StageLogicError)
                                       };
                }
            }

            /// <summary>
            /// Builds an explicit recovery path. Each step comes from the single-argument
            /// constructor, so each recovery task has its own StageLogicError fallback if it fails
            /// too.
            /// </summary>
            public _TaskInfo(Tasks task, params Tasks[] recovery_path)
            {
                Task = task;
                Status = TaskStatus.NotAttempted;

                // An empty params list gives an empty, non-null array; on failure such a task then
                // appends nothing.
                RecoveryPath = new _TaskInfo[recovery_path.Length];
                for (int i = 0; i < recovery_path.Length; ++i)
                {
                    RecoveryPath[i] = new _TaskInfo(recovery_path[i]);
                }
            }

            #region IScriptOperation Members

            /// <summary>
            /// Wraps the current list. AssignID replaces m_ID rather than editing it, so a view
            /// taken before renumbering still shows the old ID.
            /// </summary>
            public ReadOnlyCollection<uint> ID
            {
                get { return m_ID.AsReadOnly(); }
            }

            /// <summary>
            /// The ID is the parent's ID with this task's order appended. For example, parent [3,1]
            /// and order 2 give [3,1,2], with Number set to 2.
            /// </summary>
            public void AssignID(ICollection<uint> parent_id, uint order_within_parent)
            {
                Number = order_within_parent;
                m_ID = new List<UInt32>(parent_id.Count + 1);
                m_ID.AddRange(parent_id);
                m_ID.Add(Number);
            }

            #endregion
        }
        #endregion
        #region Enumerations
        /// <summary>
        /// Steps a set can schedule. Apply and Commit kinds touch hardware through
        /// _AttemptApplyOrCommit. TestChange runs the optional test stage, and Reboot asks for and
        /// verifies a reboot. TaskSuccess and TaskFailed must be the last task, and StageLogicError
        /// always throws.
        /// </summary>
        private enum Tasks : uint
        {
            ApplyUnTestedChange = 0,
            ApplyStressTestedChange,
            ApplyOriginal,
            TestChange,
            CommitStressTestedChange,
            CommitUnTestedChange,
            CommitOriginal,
            Reboot,
            TaskSuccess,
            TaskFailed,
            StageLogicError
        }

        /// <summary>
        /// Only NotAttempted and Attempted are accepted for the task at m_CurrentTask when
        /// _StageMethod starts it; the other states mark tasks already passed.
        /// </summary>
        private enum TaskStatus
        {
            NotAttempted = 0,
            Attempted = 1,
            Skipped = 2,
            Failed = 3,
            Success = 4
        }

        /// <summary>
        /// Derived in _StageMethod: NotAttempted gives FirstTime. An Attempted Reboot gives
        /// AfterIntentionalReboot, and any other Attempted task gives AfterSystemHang. The values
        /// are compared as whole cases, never combined as flags.
        /// </summary>
        private enum StageMethodStartScenarios
        {
            FirstTime = 0,
            AfterSystemHang = 0x1,
            AfterIntentionalReboot = 0x2
        }
        #endregion

        /// <summary>
        /// Chooses how the constructor, or _StageMethod for deferred kinds, turns m_Offset into
        /// m_RequestedValue.
        /// </summary>
        private SetOperations m_Operation;
        /// <summary>
        /// Meaning depends on m_Operation: an index into SupportedValues for Absolute, a step from
        /// the boot or current index for RelativeToBoot and Relative, and an ItemId cast to int for
        /// the FromItemID kinds. The constructor requires it to be null for Min, Max, ValueOnBoot
        /// and Default.
        /// </summary>
        private int? m_Offset;
        /// <summary>
        /// Null after construction only for Relative, FromItemID and FromItemIDPlus1Index.
        /// _StageMethod fills it in on the first run, and because it is serialized, resumed runs
        /// keep that first choice. It may then be clamped to the boundaries.
        /// </summary>
        private IComparable m_RequestedValue;
        /// <summary>
        /// The value applied or committed first: the requested index shifted by the stress margin
        /// and clamped to the list ends. It is set by the untested apply or commit task, and
        /// TestChange, ApplyStressTestedChange, CommitStressTestedChange and _Reboot all check the
        /// hardware against it.
        /// </summary>
        private IComparable m_StressTestValue;
        /// <summary>
        /// Index of the next task to run; it equals m_Tasks.Count once the stage is done. It is
        /// serialized so a resumed run continues where the last one stopped.
        /// </summary>
        private int m_CurrentTask;
        /// <summary>
        /// When true, Reset builds the commit-and-reboot path even if the setting supports apply.
        /// </summary>
        private bool m_SkipApply;
        /// <summary>
        /// Not serialized, so it is null until _StageMethod stores the state it was given; the log
        /// calls that use it check for null first.
        /// </summary>
        [NonSerialized]
        private IAutoTuneState m_State;
        /// <summary>
        /// Optional clamp limits. The constructor checks that they are in SupportedValues and that
        /// min does not compare above max.
        /// </summary>
        private IComparable m_MinBoundary;
        private IComparable m_MaxBoundary;

        /// <summary>
        /// Ordered task list; recovery steps are appended to it after a failure. Additions and
        /// renumbering lock on it, so the 1-based numbers stay matched to positions.
        /// </summary>
        private List<_TaskInfo> m_Tasks = new List<_TaskInfo>();
        /// <summary>
        /// When true, each loop pass in _StageMethod copies LastStableValue into the shared
        /// state.WorkingValues entry for this item.
        /// </summary>
        private bool m_UpdateLSV = true;
        /// <summary>
        /// True only on the commit path. It stops _Reboot from skipping a reboot just because the
        /// setting reports none is needed; the skip is still allowed when the boot value already
        /// matches.
        /// </summary>
        private bool m_EnforceRebootRequired;

        public override int TaskIndex
        {
            get { return m_CurrentTask; }
        }

        /// <summary>
        /// One description per task currently in the list, including any recovery tasks appended
        /// after a failure, in run order.
        /// </summary>
        public override ReadOnlyCollection<string> KnownTaskDescriptions
        {
            get
            {
                List<string> descriptions = new List<string>(m_Tasks.Count);
                foreach (_TaskInfo taskinfo in m_Tasks)
                {
                    descriptions.Add(_GetTaskString(taskinfo.Task));
                }

                return descriptions.AsReadOnly();
            }
        }

        /// <summary>
        /// The new task's ID number is its 1-based position after the add. For example, the first
        /// task added to an empty list gets 1. This matches the i + 1 numbering in AssignID.
        /// </summary>
        private void _AddTask(_TaskInfo add_this)
        {
            lock (m_Tasks)
            {
                m_Tasks.Add(add_this);
                add_this.AssignID(ID, (uint) m_Tasks.Count);
            }
        }


        /// <summary>
        /// Rebuilds the task list from scratch and rewinds to the first task, so any progress,
        /// statuses and appended recovery tasks are discarded.
        /// </summary>
        public override void Reset(IAutoTuneState state)
        {
            base.Reset(state);

            m_CurrentTask = 0;
            m_Tasks.Clear();

            // Checked after the list has been cleared, so this exception leaves the set with no
            // tasks.
            if (!m_Setting.CommitSupported)
            {
                throw new AutoTuneException(
                    String.Format("Cannot auto tune {0} because the changes cannot be permanently applied.", ItemId));
            }

            // Apply path: apply the stress value, test it, apply the requested value, commit, then
            // succeed. A failure in the first three reverts with ApplyOriginal and ends in
            // TaskFailed. A failed commit falls to StageLogicError.
            if (m_Setting.ApplySupported && !m_SkipApply)
            {
                _AddTask(new _TaskInfo(Tasks.ApplyUnTestedChange, Tasks.ApplyOriginal, Tasks.TaskFailed));
                _AddTask(new _TaskInfo(Tasks.TestChange, Tasks.ApplyOriginal, Tasks.TaskFailed));
                _AddTask(new _TaskInfo(Tasks.ApplyStressTestedChange, Tasks.ApplyOriginal, Tasks.TaskFailed));

                _AddTask(new _TaskInfo(Tasks.CommitStressTestedChange, Tasks.StageLogicError));
                _AddTask(new _TaskInfo(Tasks.TaskSuccess));

                m_EnforceRebootRequired = false;
            }
            else
            {
                // Commit-only path: commit the stress value, reboot into it, test it, commit the
                // requested value, reboot again, then succeed. Each early failure commits the
                // original, reboots and ends in TaskFailed.
                _AddTask(new _TaskInfo(Tasks.CommitUnTestedChange, Tasks.CommitOriginal, Tasks.Reboot, Tasks.TaskFailed));
                _AddTask(new _TaskInfo(Tasks.Reboot, Tasks.CommitOriginal, Tasks.Reboot, Tasks.TaskFailed));
                _AddTask(new _TaskInfo(Tasks.TestChange, Tasks.CommitOriginal, Tasks.Reboot, Tasks.TaskFailed));

                _AddTask(new _TaskInfo(Tasks.CommitStressTestedChange, Tasks.StageLogicError));
                _AddTask(new _TaskInfo(Tasks.Reboot, Tasks.StageLogicError));
                _AddTask(new _TaskInfo(Tasks.TaskSuccess));

                m_EnforceRebootRequired = true;
            }

            // Reset has rewound m_CurrentTask to 0, so this sums every task in the new list.
            m_TotalRequiredTime = _CalculateRemainingTime();
        }


        /// <summary>
        /// Sums GetTaskTime from m_CurrentTask to the end and returns zero once the stage is done.
        /// For example, with apply/commit time 5 s, reboot 60 s and a test estimate of 120 s, a
        /// fresh commit path gives 5+60+120+5+60+0 = 250 s; TaskSuccess adds nothing.
        /// </summary>
        private TimeSpan _CalculateRemainingTime()
        {
            TimeSpan remaining = new TimeSpan(0);
            IList<_TaskInfo> tasks = m_Tasks;

            for (int i = m_CurrentTask; i < tasks.Count; ++i)
            {
                TimeSpan each_task = GetTaskTime(i);
                remaining = remaining.Add(each_task);
            }

            return remaining;
        }

        #region Task time estimation methods
        ///<summary>
        /// Calculates the remaining time of all the tasks that have yet to complete.
        ///</summary>
        ///<remarks>
        /// If the automatic tuning scripting framework utilizes a 'Test Stage',
        ///<see cref="IAutoTuneStage.EstimatedTotalTime"/> and <see cref="IAutoTuneStage.EstimatedTimeRemaining"/>
        ///will not return a non-null values until the test stage executes. The test stage will 
        ///notify of its current status by firing the <see cref="IAutoTuneStage.OnTaskInfoUpdated"/> event.
        ///</remarks>
        public override TimeSpan? EstimatedTimeRemaining
        {
            // Never null in practice, because the sum is a plain TimeSpan wrapped in the nullable
            // type.
            get
            {
                TimeSpan? remaining = _CalculateRemainingTime();
                return remaining;
            }
        }

        /// <summary>
        /// Estimates one task in two passes: a base figure by kind, then, for non-test tasks
        /// already started, the part still left. The index is not range-checked, so an index
        /// outside m_Tasks throws from the list indexer. TaskSuccess, TaskFailed and
        /// StageLogicError estimate zero.
        /// </summary>
        public override TimeSpan GetTaskTime(int task_index)
        {
            TimeSpan remaining = new TimeSpan(0);
            IList<_TaskInfo> tasks = m_Tasks;


            TimeSpan task_time = new TimeSpan(0);

            int i = task_index;

            switch (tasks[i].Task)
            {
                case Tasks.ApplyUnTestedChange:
                case Tasks.ApplyStressTestedChange:
                case Tasks.ApplyOriginal:
                {
                    task_time = TimeSpan.FromSeconds(m_NormativeTaskTimes.ApplyCommitTime);
                    break;
                }
                case Tasks.CommitStressTestedChange:
                case Tasks.CommitUnTestedChange:
                case Tasks.CommitOriginal:
                {
                    task_time = TimeSpan.FromSeconds(m_NormativeTaskTimes.ApplyCommitTime);
                    break;
                }
                case Tasks.Reboot:
                {
                    task_time = TimeSpan.FromSeconds(m_NormativeTaskTimes.RebootTime);
                    break;
                }
                // A test task defers to the test stage: its total before the task starts, and its
                // remaining time after. The estimate is zero when there is no test stage or it
                // returns null.
                case Tasks.TestChange:
                {
                    if (!tasks[i].TimeStarted.HasValue)
                    {
                        if (TestStage != null)
                        {
                            if (TestStage.EstimatedTotalTime != null)
                            {
                                task_time = TestStage.EstimatedTotalTime.Value;
                            }
                        }
                    }
                    else
                    {
                        if (TestStage != null)
                        {
                            if (TestStage.EstimatedTimeRemaining != null)
                            {
                                task_time = TestStage.EstimatedTimeRemaining.Value;
                            }
                        }
                    }

                    break;
                }
            }

            // Subtracts elapsed time from a started task's estimate and floors the result at zero.
            // For example, a 90 s reboot started 30 s ago leaves 60 s, and one started 120 s ago
            // leaves 0.
            switch (tasks[i].Task)
            {
                case Tasks.ApplyUnTestedChange:
                case Tasks.ApplyStressTestedChange:
                case Tasks.ApplyOriginal:
                case Tasks.CommitStressTestedChange:
                case Tasks.CommitUnTestedChange:
                case Tasks.CommitOriginal:
                case Tasks.Reboot:
                {
                    if (tasks[i].TimeStarted.HasValue)
                    {
                        DateTime now = DateTime.Now;
                        TimeSpan started_time = new TimeSpan(now.Ticks - tasks[i].TimeStarted.Value.Ticks);
                        TimeSpan original_estimate = new TimeSpan(task_time.Ticks - started_time.Ticks);
                        task_time = original_estimate.Ticks >= 0 ? original_estimate : new TimeSpan(0);
                    }

                    break;
                }
            }

            remaining = remaining.Add(task_time);

            return remaining;
        }

        /// <summary>
        /// Returns null both for an index outside the list and for a task that has not yet been
        /// logged as started.
        /// </summary>
        public override DateTime? GetTaskTimeStarted(int task_index)
        {
            DateTime? ret_val = null;
            if (task_index >= 0 && task_index < m_Tasks.Count)
            {
                ret_val = m_Tasks[task_index].TimeStarted;
            }

            return ret_val;
        }
        #endregion

        /// <summary>
        /// Reports progress for the current task. A test task delegates to the test stage. Any
        /// other task pairs the time since it started with the GetTaskTime figure, which for a
        /// started task is already the remaining time. Past the end, or when the figure is zero,
        /// both outputs are zero.
        /// </summary>
        public override void GetCompletionInfoMostInnerUnCompletedTask(out TimeSpan elapsed, out TimeSpan total)
        {
            if (TaskIndex < m_Tasks.Count)
            {
                // Only the test stage knows its own nested progress, so its figures are passed
                // through unchanged.
                if (m_Tasks[TaskIndex].Task == Tasks.TestChange)
                {
                    if (TestStage != null)
                    {
                        TestStage.GetCompletionInfoMostInnerUnCompletedTask(out elapsed, out total);
                    }
                    else
                    {
                        elapsed = total = TimeSpan.FromTicks(0);
                    }
                }
                else
                {
                    // For example, a 60 s task started 40 s ago yields 20 s here with elapsed 40
                    // s, and the check at the end then raises total to 40 s.
                    TimeSpan time = GetTaskTime(TaskIndex);
                    if (time.Ticks > 0)
                    {
                        if (m_Tasks[TaskIndex].TimeStarted.HasValue)
                        {
                            elapsed = TimeSpan.FromTicks(DateTime.Now.Ticks - m_Tasks[TaskIndex].TimeStarted.Value.Ticks);
                        }
                        else
                        {
                            elapsed = TimeSpan.FromTicks(0);
                        }

                        total = time;
                    }
                    else
                    {
                        elapsed = total = time;
                    }
                }
            }
            else
            {
                elapsed = total = TimeSpan.FromTicks(0);
            }

            // Keeps elapsed from exceeding total, for all three branches above.
            if (elapsed.Ticks > total.Ticks)
            {
                total = elapsed;
            }
        }


        #region Public properties
        ///<summary>
        /// Gets the operation that should be applied for the BootTo and StressTest settings.
        ///</summary>
        public SetOperations Operation
        {
            get { return m_Operation; }
        }

        ///<summary>
        /// This is only used if the <see cref="Operation"/> is not equal to the <see cref="SetOperations.Relative"/>.
        ///</summary>
        public int? Offset
        {
            // Null for Min, Max, ValueOnBoot and Default; non-null for every other operation,
            // because the constructor enforces both rules.
            get { return m_Offset; }
        }

        ///<summary>
        /// Value that the tuning stage set will attempt to apply.
        ///</summary>
        public IComparable RequestedValue
        {
            get { return m_RequestedValue; }
        }

        ///<summary>
        /// Gets the stress test value.
        ///</summary>
        public IComparable StressTestValue
        {
            get { return m_StressTestValue; }
        }

        ///<summary>
        /// Gets the expected value.
        /// The property will only be not-null if the system is <see cref="AutoTuningStates.RebootPending"/> 
        /// or will be set to null if the state transitions to the <see cref="AutoTuningStates.Running"/>.
        ///</summary>
        public ExpectedValueOnRebootTypes? ExpectedValueOnReboot
        {
            // Set by _Reboot when a reboot is actually required. It is cleared when _Reboot finds
            // none needed or verifies the value after the reboot.
            get { return m_ExpectedValueOnReboot; }
        }
        #endregion

        #region Serializer support

        ///<summary>Serializer constructor</summary>
        ///<exception cref="AutoTuneException">The data stored is for an earlier version of the tool.</exception>
        TuningStageSet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads each entry by the name GetObjectData wrote, so the key strings in both methods
            // must stay identical.
            m_Operation = (SetOperations) info.GetValue("m_Operation", typeof (SetOperations));
            m_Offset = (int?) info.GetValue("m_Offset", typeof (int?));

            // Each IComparable field is stored with its runtime Type so it can be read back as
            // that type. The marker typeof(object) stands for a null value.
            Type item_type = (Type) info.GetValue("m_RequestedValue.Type", typeof (Type));
            if (item_type != typeof (object))
            {
                m_RequestedValue = (IComparable) info.GetValue("m_RequestedValue", item_type);
            }
            else
            {
                m_RequestedValue = null;
            }

            item_type = (Type) info.GetValue("m_StressTestValue.Type", typeof (Type));
            if (item_type != typeof (object))
            {
                m_StressTestValue = (IComparable) info.GetValue("m_StressTestValue", item_type);
            }
            else
            {
                m_StressTestValue = null;
            }

            // Restores statuses, IDs, start times and appended recovery tasks, so _StageMethod
            // continues at m_CurrentTask with the same scenario logic. m_State is not restored; it
            // is set again when _StageMethod runs.
            m_Tasks = (List<_TaskInfo>) info.GetValue("m_Tasks", typeof (List<_TaskInfo>));
            m_CurrentTask = info.GetInt32("m_CurrentTask");
            m_SkipApply = info.GetBoolean("m_SkipApply");

            item_type = (Type) info.GetValue("m_MinBoundary.Type", typeof (Type));
            if (item_type != typeof (object))
            {
                m_MinBoundary = (IComparable) info.GetValue("m_MinBoundary", item_type);
            }
            else
            {
                m_MinBoundary = null;
            }

            item_type = (Type) info.GetValue("m_MaxBoundary.Type", typeof (Type));
            if (item_type != typeof (object))
            {
                m_MaxBoundary = (IComparable) info.GetValue("m_MaxBoundary", item_type);
            }
            else
            {
                m_MaxBoundary = null;
            }

            m_EnforceRebootRequired = info.GetBoolean("m_EnforceRebootRequired");
            m_UpdateLSV = info.GetBoolean("m_UpdateLSV");
        }

        ///<summary>Serializer</summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Use the AddValue method to specify serialized values.

            base.GetObjectData(info, context);

            // Every key written here is read back by the serialization constructor; a key added on
            // one side only breaks the round trip.
            info.AddValue("m_Operation", m_Operation);
            info.AddValue("m_Offset", m_Offset);

            // Writes the concrete type first so the constructor can call GetValue with it; a null
            // value is written with the typeof(object) marker.
            if (m_RequestedValue != null)
            {
                info.AddValue("m_RequestedValue.Type", m_RequestedValue.GetType());
            }
            else
            {
                info.AddValue("m_RequestedValue.Type", typeof (object));
            }
            info.AddValue("m_RequestedValue", m_RequestedValue);

            if (m_StressTestValue != null)
            {
                info.AddValue("m_StressTestValue.Type", m_StressTestValue.GetType());
            }
            else
            {
                info.AddValue("m_StressTestValue.Type", typeof (object));
            }
            info.AddValue("m_StressTestValue", m_StressTestValue);

            info.AddValue("m_Tasks", m_Tasks);
            info.AddValue("m_CurrentTask", m_CurrentTask);
            info.AddValue("m_SkipApply", m_SkipApply);

            if (m_MinBoundary != null)
            {
                info.AddValue("m_MinBoundary.Type", m_MinBoundary.GetType());
            }
            else
            {
                info.AddValue("m_MinBoundary.Type", typeof (object));
            }
            info.AddValue("m_MinBoundary", m_MinBoundary);

            if (m_MaxBoundary != null)
            {
                info.AddValue("m_MaxBoundary.Type", m_MaxBoundary.GetType());
            }
            else
            {
                info.AddValue("m_MaxBoundary.Type", typeof (object));
            }
            info.AddValue("m_MaxBoundary", m_MaxBoundary);

            info.AddValue("m_EnforceRebootRequired", m_EnforceRebootRequired);
            info.AddValue("m_UpdateLSV", m_UpdateLSV);
        }
        #endregion


        ///<summary>
        /// Constructor for providing initial setup of over/under clocking or voltages.
        ///</summary>
        /// <param name="is_critical">
        /// If set to <see langword="true"/> and a reboot is required, exit early
        /// since this step should be applied before similar scaling tuning steps.</param>
        /// <param name="task_times">
        /// Provides an estimate of how long each subtask should take. If null, an estimate will be chosen on behalf of the user.
        /// </param>
        /// <exception cref="ArgumentNullException">If <c>setting_constructor</c> is null.</exception>
        /// <exception cref="ArgumentException"><c>min_bound</c> or <c>max_bound</c> are not in the <see cref="IDiscreteValueDescription.SupportedValues"/>.</exception>
        public TuningStageSet(bool update_lsv, bool is_critical, NormativeTaskTimes task_times,
                              ItemId item_id, ITuningFunctions tuning_functions,
                              SetOperations operation, int? offset,
                              int? stress_test_margin_by_index, float? stress_test_margin_by_percentage,
                              IAutoTuneStageTest test_stage, bool optional)
            : this(update_lsv, is_critical, task_times, item_id, tuning_functions, operation, offset,
                   stress_test_margin_by_index, stress_test_margin_by_percentage, test_stage, optional, false)
        {
            // The chained constructor also ends with Reset(null). Reset clears the list before
            // rebuilding it, so this second call yields the same tasks.
            Reset(null);
        }

        ///<summary>
        /// Constructor for providing initialization, execution, and halting that 
        ///is not necessarily customized to over/under clocking or voltages.
        ///</summary>
        /// 
        /// <param name="is_critical">
        /// If set to <see langword="true"/> and a reboot is required, exit early
        /// since this step should be applied before similar scaling tuning steps.</param>
        /// <param name="task_times">
        /// Provides an estimate of how long each subtask should take. If null, an estimate will be chosen on behalf of the user.
        /// </param>
        /// <exception cref="ArgumentNullException">If <c>setting_constructor</c> is null.</exception>
        public TuningStageSet(bool update_lsv, bool is_critical, NormativeTaskTimes task_times,
                              ItemId item_id, ITuningFunctions tuning_functions,
                              SetOperations operation, int? offset,
                              int? stress_test_margin_by_index, float? stress_test_margin_by_percentage,
                              IAutoTuneStageTest test_stage, bool optional,
                              bool skip_apply)
            : this(update_lsv, is_critical, task_times, item_id, tuning_functions, operation, offset,
                   stress_test_margin_by_index, stress_test_margin_by_percentage, test_stage, optional, skip_apply, null, null)
        {
        }

        ///<summary>
        /// Constructor for providing initialization, execution, and halting that 
        ///is not necessarily customized to over/under clocking or voltages.
        ///</summary>
        /// 
        /// <param name="is_critical">
        /// If set to <see langword="true"/> and a reboot is required, exit early
        /// since this step should be applied before similar scaling tuning steps.</param>
        /// <param name="task_times">
        /// Provides an estimate of how long each subtask should take. If null, an estimate will be chosen on behalf of the user.
        /// </param>
        /// <exception cref="ArgumentNullException">If <c>setting_constructor</c> is null.</exception>
        public TuningStageSet(bool update_lsv, bool is_critical, NormativeTaskTimes task_times,
                              ItemId item_id, ITuningFunctions tuning_functions,
                              SetOperations operation, int? offset,
                              int? stress_test_margin_by_index, float? stress_test_margin_by_percentage,
                              IAutoTuneStageTest test_stage, bool optional,
                              bool skip_apply, IComparable min_bound, IComparable max_bound)
            : base(is_critical, task_times, item_id, tuning_functions,
                   stress_test_margin_by_index, stress_test_margin_by_percentage, test_stage, optional)
        {
            // These fields are assigned before the boundary checks, so they are already set when a
            // bound is rejected.
            m_Operation = operation;
            m_Offset = offset;
            m_SkipApply = skip_apply;
            m_UpdateLSV = update_lsv;

            // A null bound disables that side of the clamp, and the order check only runs when
            // both bounds are given.
            if (min_bound != null && max_bound != null && min_bound.CompareTo(max_bound) > 0)
            {
                throw new ArgumentException("min_bound can not be larger than max_bound");
            }

            // Bounds must be exact members of SupportedValues, not just values between its ends.
            if (min_bound != null && !m_Setting.SupportedValues.Contains(min_bound))
            {
                throw new ArgumentException("min_bound must be a valid supported value");
            }

            if (max_bound != null && !m_Setting.SupportedValues.Contains(max_bound))
            {
                throw new ArgumentException("max_bound must be a valid supported value");
            }

            m_MinBoundary = min_bound;
            m_MaxBoundary = max_bound;

            // Resolves what can be known now. For example, with SupportedValues
            // [800,900,1000,1100], Max gives 1100 and Absolute with offset 0 gives 800.
            // RelativeToBoot with boot 900 and offset +2 gives index 1+2=3, that is 1100. An index
            // outside the list throws ArgumentOutOfRangeException from the collection.
            switch (Operation)
            {
                case SetOperations.Max:
                {
                    if (offset != null)
                    {
                        throw new ArgumentException("offset must be null if operation==Min|Max|ValueOnBoot|Default");
                    }
                    m_RequestedValue = m_Setting.SupportedValues[m_Setting.SupportedValues.Count - 1];
                    break;
                }
                case SetOperations.Min:
                {
                    if (offset != null)
                    {
                        throw new ArgumentException("offset must be null if operation==Min|Max|ValueOnBoot|Default");
                    }
                    m_RequestedValue = m_Setting.SupportedValues[0];
                    break;
                }
                case SetOperations.ValueOnBoot:
                {
                    if (offset != null)
                    {
                        throw new ArgumentException("offset must be null if operation==Min|Max|ValueOnBoot|Default");
                    }
                    m_RequestedValue = m_Setting.ValueOnBoot;
                    break;
                }
                case SetOperations.Default:
                {
                    if (offset != null)
                    {
                        throw new ArgumentException("offset must be null if operation==Min|Max|ValueOnBoot|Default");
                    }
                    m_RequestedValue = m_Setting.SystemDefaultValue;
                    break;
                }

                case SetOperations.Absolute:
                {
                    if (offset == null)
                    {
                        throw new ArgumentException("offset must be non-null if operation==Absolute|Relative|RelativeToDefault");
                    }
                    m_RequestedValue = m_Setting.SupportedValues[offset.Value];
                    break;
                }

                case SetOperations.Relative:
                {
                    if (offset == null)
                    {
                        throw new ArgumentException("offset must be non-null if operation==Absolute|Relative|RelativeToDefault");
                    }
                    // Left null because the base index depends on the current or boot value at run
                    // time; _StageMethod resolves it.
                    m_RequestedValue = null;
                    break;
                }

                case SetOperations.FromItemID:
                {
                    if (offset == null)
                    {
                        throw new ArgumentException("offset must be non-null if operation==FromItemID");
                    }
                    // Left null because the value comes from another item, read when _StageMethod
                    // runs.
                    m_RequestedValue = null;
                    break;
                }

                case SetOperations.FromItemIDPlus1Index:
                {
                    if (offset == null)
                    {
                        throw new ArgumentException("offset must be non-null if operation==FromItemIDPlus1Index");
                    }
                    m_RequestedValue = null;
                    break;
                }

                case SetOperations.RelativeToBoot:
                {
                    if (offset == null)
                    {
                        throw new ArgumentException("offset must be non-null if operation==Absolute|Relative|RelativeToDefault");
                    }

                    // If ValueOnBoot is not in the list, IndexOf returns -1, so an offset of +1
                    // would select index 0.
                    int boot_index = m_Setting.SupportedValues.IndexOf(m_Setting.ValueOnBoot);
                    boot_index += offset.Value;
                    m_RequestedValue = m_Setting.SupportedValues[boot_index];
                    break;
                }

                default:
                {
                    throw new Exception("Unhanded operation");
                }
            }

            // The stage message shows the concrete value when it is known; otherwise it describes
            // the relative step or the source item.
            StringBuilder sb = new StringBuilder();


            if (m_RequestedValue != null)
            {
                sb.AppendFormat(Properties.Resources.ScriptLineMessage_SetValue,
                                m_RequestedValue.ToString(), ItemIdUtil.GetLocalizedItemIdString(ItemId));
            }
            else if (operation == SetOperations.Relative)
            {
                sb.AppendFormat(Properties.Resources.ScriptLineMessage_SetValueRelative,
                    ItemIdUtil.GetLocalizedItemIdString(ItemId), m_Offset.Value);
            }
            else if (operation == SetOperations.FromItemIDPlus1Index)
            {
                sb.AppendFormat(Properties.Resources.ScriptLineMessage_SetValueItemIDPlus1,
                    ItemIdUtil.GetLocalizedItemIdString(((ItemId)offset)), ItemIdUtil.GetLocalizedItemIdString(ItemId));
            }
            else if (operation == SetOperations.FromItemID)
            {
                sb.AppendFormat(Properties.Resources.ScriptLineMessage_SetValueItemID,
                    ItemIdUtil.GetLocalizedItemIdString(((ItemId)offset)), ItemIdUtil.GetLocalizedItemIdString(ItemId));
            }
            else
            {
                // Reached when RequestedValue is null for any other operation, for example when
                // ValueOnBoot or SystemDefaultValue is null.
                throw new AutoTuneException(
                    String.Format("If m_RequestedValue is null then operation must be {0}, {1}, or {2}. (operation={3})",
                                  SetOperations.Relative, SetOperations.FromItemID, SetOperations.FromItemIDPlus1Index, operation));
            }

            m_Message = sb.ToString();

            // Builds the initial task list, which needs m_Setting and m_SkipApply to be set
            // already.
            Reset(null);
        }

        #region Apply or Commit static method
        /// <summary>
        /// Completion callback passed to SetValue; it signals the event that ApplyOrCommitAndWait
        /// is blocked on in WaitAll.
        /// </summary>
        private static void _OnSetValueComplete(object state)
        {
            SetValueContext context = (SetValueContext)state;
            context.Signal.Set();
        }

        ///<summary>
        /// Synchronously sets a value and waits for the action to complete.
        ///</summary>
        /// <param name="tuning_functions">Object that can find objects.</param>
        public static ApplyCommitResult ApplyOrCommitAndWait(ITuningFunctions tuning_functions, ItemId item_id, bool apply,
                                                             SetOperations operation, int? offset, TimeSpan timeout)
        {
            // Expands the request into this item and its dependencies, issues one asynchronous
            // SetValue per entry, and waits for every signal within the timeout. Success is true
            // only when all entries finished in time and each reported ReturnValue true. On
            // timeout or an empty dependency list, Success is left unset.
            ApplyCommitResult retval = new ApplyCommitResult();

            bool timed_out = false;
            bool success = false;

            ExceptionHandling.Log(EventLogEntryType.Information,
                                  String.Format("{0} {1} {2}/{3} : ENTER", apply ? "Applying" : "Committing", item_id,
                                                operation, offset.HasValue ? offset.Value.ToString() : "null"), null,
                                  null, ExceptionHandling.DefaultFileName);

            // The EXIT log sits in the finally block, so it is written even when an exception
            // leaves this method.
            try
            {
                if (tuning_functions == null)
                {
                    throw new ArgumentNullException("tuning_functions");
                }

                // The caller's operation and offset are used only for this lookup; each resulting
                // entry carries its own setting and target index.
                List<DependencyApplyCommitContext> dependency_list =
                    m_Dependencies.GetApplyCommitWithDependencies(tuning_functions, item_id, operation, offset, apply);

                // An empty list means nothing was written; the error is logged and the default
                // result is returned.
                if (dependency_list.Count > 0)
                {
                    // One event slot per dependency entry; signal_index advances only for entries
                    // whose setting could be retrieved.
                    ManualResetEvent[] signals = new ManualResetEvent[dependency_list.Count];
                    int signal_index = 0;
                    foreach (DependencyApplyCommitContext waitin in dependency_list)
                    {
                        IInitializedDiscreteSetting setting =
                            (IInitializedDiscreteSetting)tuning_functions.RetrieveParameter(waitin.Setting);

                        if (setting != null)
                        {
                            if (waitin.Setting != item_id)
                            {
                                ExceptionHandling.Log(EventLogEntryType.Information,
                                    String.Format("Item {0} causing dependency {1} to change.", item_id.ToString(), waitin.Setting.ToString()));
                            }

                            signals[signal_index] = waitin.Context.Signal;
                            // Every write uses Absolute with the entry's own index, whatever
                            // operation the caller passed in.
                            tuning_functions.SetValue(waitin.Setting, apply, SetOperations.Absolute, waitin.ValueOffset,
                                                  _OnSetValueComplete, waitin.Context);
                            // Records each change so commit callers can copy it into the
                            // expected-on-boot table.
                            retval.AddDependencyChange(waitin.Setting, setting.SupportedValues[waitin.ValueOffset]);
                            ++signal_index;
                        }
                    }

                    // The confusing part about WaitHandle.WaitAll() is that 
                    // success is only indicated if the return value is true.
                    timed_out = WaitHandle.WaitAll(signals, timeout, true);

                    if (timed_out)
                    {
                        // Ok; at this point all the WaitHandles have finished without timing out.
                        if (apply)
                        {
                            // Bug DPTF-895: doing a write then read too quickly often gives incorrect results.
                            // HW signals needs to change from write -> stabilize -> read.
                            Thread.Sleep(TuningStageSet.DefaultHwStabilityTime);
                        }

                        // Starts true and is ANDed with each entry's ReturnValue, so one failed
                        // write makes the whole result fail.
                        success = true;

                        // Determine if all the return values were successful.
                        foreach (DependencyApplyCommitContext done in dependency_list)
                        {
                            success &= done.Context.ReturnValue;
                        }

                        retval.Success = success;
                    }
                    else
                    {
                        // On timeout the result's Success stays unset, and the caller's Success
                        // check treats the call as failed.
                        ExceptionHandling.Log(EventLogEntryType.Error, String.Format("Timed out waiting for " +
                                                     "SetValue(item_id={0}, apply={1}, operation={2}, offset={3}).",
                                                     item_id, apply, operation, offset == null ? "(null)" : offset.ToString()));
                    }
                }
                else
                {
                    ExceptionHandling.Log(EventLogEntryType.Error,
                                          String.Format(
                                              "Could not properly process the dependency information for the ItemID {0}",
                                              item_id));
                }
            }
            finally
            {
                // Logs the final result and whether the wait completed, for both success and
                // failure.
                ExceptionHandling.Log(EventLogEntryType.Information,
                                      String.Format("{0} {1} {2}/{3} : EXIT (retval={4}, signaled={5})",
                                                    apply ? "Applying" : "Committing", item_id, operation,
                                                    offset.HasValue ? offset.Value.ToString() : "null", retval, timed_out), null,
                                      null, ExceptionHandling.DefaultFileName);
            }

            return retval;
        }
        #endregion

        #region Aquire tasks
        /// <summary>
        /// Maps a task to its localized description. Value-bearing kinds include RequestedValue or
        /// OriginalValue, and untested kinds also include the stress margin. An unknown kind
        /// throws.
        /// </summary>
        private string _GetTaskString(Tasks task)
        {
            // Computed for every call, though only the untested apply and commit descriptions use
            // the margin.
            int stress_test_margin = _GetStressTestMargin(m_Setting.SupportedValues.IndexOf(RequestedValue));


            StringBuilder sb = new StringBuilder();
            switch (task)
            {
                case Tasks.ApplyUnTestedChange:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskApplyUntestedChange,
                                    RequestedValue, stress_test_margin, ItemIdUtil.GetLocalizedItemIdString(ItemId));
                    break;
                }
                case Tasks.ApplyStressTestedChange:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskApplyTestedChange,
                                    RequestedValue, ItemIdUtil.GetLocalizedItemIdString(ItemId));
                    break;
                }
                case Tasks.ApplyOriginal:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskApplyOriginal,
                                    OriginalValue, ItemIdUtil.GetLocalizedItemIdString(ItemId));
                    break;
                }

                case Tasks.CommitUnTestedChange:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskCommitUntestedChange,
                                    RequestedValue, stress_test_margin, ItemIdUtil.GetLocalizedItemIdString(ItemId));
                    break;
                }
                case Tasks.CommitStressTestedChange:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskCommitTestedChange,
                                    RequestedValue, ItemIdUtil.GetLocalizedItemIdString(ItemId));
                    break;
                }
                case Tasks.CommitOriginal:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskCommitOriginal,
                                    OriginalValue, ItemIdUtil.GetLocalizedItemIdString(ItemId));
                    break;
                }
                case Tasks.Reboot:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskReboot);
                    break;
                }
                case Tasks.StageLogicError:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskLogicError);
                    break;
                }
                case Tasks.TaskFailed:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskFailed);
                    break;
                }
                case Tasks.TaskSuccess:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TaskSuccess);
                    break;
                }
                case Tasks.TestChange:
                {
                    sb.AppendFormat(Properties.Resources.ScriptLineMessage_TestChanges);
                    break;
                }

                default:
                {
                    throw new AutoTuneException(String.Format("Cannot acquire string for unknown auto tuning task: {0}",
                                                              task));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Predicate for List.Find. Each initial path has one TestChange task and no recovery path
        /// adds another, so Find returns that task.
        /// </summary>
        private bool _IsStressTestTask(_TaskInfo taskinfo)
        {
            return taskinfo.Task == Tasks.TestChange;
        }

        /// <summary>
        /// Runs the current apply or commit task exactly once. It guards the kind and status, marks
        /// the task Attempted, and picks a target index and mode from the kind. It checks the
        /// hardware is in the expected starting value and calls ApplyOrCommitAndWait. On success it
        /// marks the task Success; otherwise it marks it Failed and throws.
        /// </summary>
        private ApplyCommitResult _AttemptApplyOrCommit()
        {
            _TaskInfo taskinfo = m_Tasks[m_CurrentTask];
            ApplyCommitResult result;

            // Rejects a second attempt of the same task and any non-hardware task before anything
            // is changed.
            switch (taskinfo.Task)
            {
                case Tasks.ApplyUnTestedChange:
                case Tasks.ApplyStressTestedChange:
                case Tasks.ApplyOriginal:
                case Tasks.CommitStressTestedChange:
                case Tasks.CommitUnTestedChange:
                case Tasks.CommitOriginal:
                {
                    if (taskinfo.Status != TaskStatus.NotAttempted)
                    {
                        throw new AutoTuneException(String.Format("Stage is attempting to perform task {0} ({1}) when it has already been attempted (status={2}).",
                                                                  AutoTuningLogEntry.FormatAuthorID(taskinfo.ID), taskinfo.Task, taskinfo.Status));
                    }
                    break;
                }
                default:
                {
                    throw new AutoTuneException(
                        String.Format(
                            "Stage is not permitted to attempt an APPLY or COMMIT when for task {0} because of its purpose ({1}).",
                            AutoTuningLogEntry.FormatAuthorID(taskinfo.ID), taskinfo.Task));
                }
            }

            // Marked Attempted before the hardware write. A set persisted in this state and
            // resumed after a hang starts this task as AfterSystemHang instead of writing again.
            taskinfo.Status = TaskStatus.Attempted;
            _FireOnTaskInfoUpdated(taskinfo.ID, m_Setting.Value.CompareTo(OriginalValue) == 0);

            // current_value_index locates OriginalValue and is the revert target; value_index
            // locates the requested value.
            ReadOnlyCollection<IComparable> setting_values = m_Setting.SupportedValues;
            int current_value_index = setting_values.IndexOf(OriginalValue);
            int value_index = setting_values.IndexOf(RequestedValue);

            // Changed only by the untested branch; in every other branch it equals value_index.
            int value_index_stresstested = value_index;

            switch (taskinfo.Task)
            {
                case Tasks.ApplyUnTestedChange:
                case Tasks.CommitUnTestedChange:
                {
                    bool apply = taskinfo.Task == Tasks.ApplyUnTestedChange;
                    // An untested change may only start from the original value. For example, with
                    // 10 values, requested index 6 and margin +2, the target is index 8. A margin
                    // of +5 gives 11, clamped to 9, and -8 gives -2, clamped to 0. A margin of 0
                    // targets the requested value itself.
                    if (m_Setting.Value.CompareTo(OriginalValue) == 0)
                    {
                        int stress_test_margin = _GetStressTestMargin(value_index);
                        if (stress_test_margin != 0)
                        {
                            int margin = value_index + stress_test_margin;
                            if (margin < 0)
                            {
                                value_index_stresstested = 0;
                            }
                            else if (margin >= setting_values.Count)
                            {
                                value_index_stresstested = setting_values.Count - 1;
                            }
                            else
                            {
                                value_index_stresstested = margin;
                            }
                        }

                        // Stored, and serialized, because the test, the later apply or commit, and
                        // the reboot checks all compare the hardware against this value.
                        m_StressTestValue = setting_values[value_index_stresstested];

                        if (m_State != null)
                        {
                            m_State.AddLogEntry(taskinfo.ID, AutoTuneLogEntryTypes.OperationDetail,
                                                String.Format(apply ? Properties.Resources.TuningStage_Set_ApplyStressTest : Properties.Resources.TuningStage_Set_CommitStressTest,
                                                              m_StressTestValue, ItemIdUtil.GetLocalizedItemIdString(ItemId),
                                                              RequestedValue, value_index, stress_test_margin, OriginalValue));
                        }

                        // Untested changes are written by index as Absolute, so the stress value
                        // is what the hardware receives.
                        result = ApplyOrCommitAndWait(m_TuningFunctions, ItemId, apply, SetOperations.Absolute,
                                                      value_index_stresstested, DefaultWaitTime);
                    }
                    else
                    {
                        throw new AutoTuneException(String.Format(
                            "Attempting to {0}/{1} untested value of {2} for {3} but the current state is {4} when it should be {5}.",
                            apply ? "APPLY" : "COMMIT", taskinfo.Task, RequestedValue, ItemId, m_Setting.Value,
                            OriginalValue));
                    }
                    break;
                }
                case Tasks.ApplyStressTestedChange:
                {

                    // Requires the hardware to hold the stress value. If that already equals the
                    // requested value, as with a zero margin, the task succeeds without a write.
                    if (m_Setting.Value.CompareTo(m_StressTestValue) == 0)
                    {
                        if (m_Setting.Value.CompareTo(RequestedValue) != 0)
                        {
                            if (m_State != null)
                            {
                                m_State.AddLogEntry(taskinfo.ID, AutoTuneLogEntryTypes.OperationDetail,
                                                    String.Format(Properties.Resources.TuningStage_Set_ApplyRequested,
                                                                  m_RequestedValue,
                                                                  ItemIdUtil.GetLocalizedItemIdString(ItemId),
                                                                  OriginalValue));
                            }
                            // value_index_stresstested equals value_index in this branch, so this
                            // writes the requested value.
                            result = ApplyOrCommitAndWait(m_TuningFunctions, ItemId, true, SetOperations.Absolute,
                                                          value_index_stresstested, DefaultWaitTime);
                        }
                        else
                        {
                            result = new ApplyCommitResult();
                            result.Success = true;
                        }
                    }
                    else
                    {
                        throw new AutoTuneException(String.Format(
                            "Attempting to APPLY/{0} tested value of {1} for {2} but the current state is {3} when it should be {4}.",
                            taskinfo.Task, RequestedValue, ItemId, m_Setting.Value, m_StressTestValue));
                    }
                    break;
                }
                case Tasks.ApplyOriginal:
                {
                    // Already at the original value: succeeds without a write, as on a repeated or
                    // redundant revert.
                    if (m_Setting.Value.CompareTo(OriginalValue) == 0)
                    {
                        result = new ApplyCommitResult();
                        result.Success = true;
                    }
                    else
                    {
                        if (m_State != null)
                        {
                            m_State.AddLogEntry(taskinfo.ID, AutoTuneLogEntryTypes.OperationDetail,
                                                String.Format(Properties.Resources.TuningStage_Set_ApplyOriginal,
                                                              OriginalValue, ItemIdUtil.GetLocalizedItemIdString(ItemId)));
                        }
                        result = ApplyOrCommitAndWait(m_TuningFunctions, ItemId, true, SetOperations.Absolute,
                                                      current_value_index, DefaultWaitTime);
                    }
                    break;
                }
                case Tasks.CommitStressTestedChange:
                {
                    IComparable value_to_commit;
                    // When the setting needs a reboot, an applied value is not expected to show
                    // yet, so the hardware should still read the committed stress value. Otherwise
                    // _CommitChange has already applied the requested value. Either way the commit
                    // writes the requested index.
                    if (m_Setting.IsRebootRequired)
                    {
                        value_to_commit = m_StressTestValue;
                    }
                    else
                    {
                        value_to_commit = RequestedValue;
                    }

                    // Committing from any other hardware value is refused with an exception rather
                    // than written.
                    if (m_Setting.Value.CompareTo(value_to_commit) == 0)
                    {
                        if (m_State != null)
                        {
                            m_State.AddLogEntry(taskinfo.ID, AutoTuneLogEntryTypes.OperationDetail,
                                                String.Format(Properties.Resources.TuningStage_Set_CommitRequested,
                                                              RequestedValue, ItemIdUtil.GetLocalizedItemIdString(ItemId)));
                        }
                        result = ApplyOrCommitAndWait(m_TuningFunctions, ItemId, false, SetOperations.Absolute,
                                                      value_index, DefaultWaitTime);
                    }
                    else
                    {
                        throw new AutoTuneException(String.Format(
                            "Attempting to COMMIT/{0} change value of {1} for {2} but the current state is {3} when it should be {4} because rebootrequired={5}.",
                            taskinfo.Task, RequestedValue, ItemId, m_Setting.Value, value_to_commit,
                            m_Setting.IsRebootRequired));
                    }
                    break;
                }
                case Tasks.CommitOriginal:
                {
                    // Commits the original only when the hardware differs from it; otherwise it
                    // succeeds without a write.
                    if (m_Setting.Value.CompareTo(OriginalValue) != 0)
                    {
                        if (m_State != null)
                        {
                            m_State.AddLogEntry(taskinfo.ID, AutoTuneLogEntryTypes.OperationDetail,
                                                String.Format(Properties.Resources.TuningStage_Set_CommitOriginal,
                                                              OriginalValue, ItemIdUtil.GetLocalizedItemIdString(ItemId)));
                        }
                        result = ApplyOrCommitAndWait(m_TuningFunctions, ItemId, false, SetOperations.Absolute,
                                                      current_value_index, DefaultWaitTime);
                    }
                    else
                    {
                        result = new ApplyCommitResult();
                        result.Success = true;
                    }
                    break;
                }
                default:
                {
                    throw new AutoTuneException(
                        String.Format("_AttemptApplyOrCommit() has a logic error in its precondition tests."));
                }
            }

            // A null result is replaced by a fresh result object, which then goes through the same
            // Success check.
            if (result == null)
            {
                result = new ApplyCommitResult();
            }

            // The callers do not catch this exception, so a failed write leaves _StageMethod
            // without following the task's recovery path.
            if (!result.Success)
            {
                taskinfo.Status = TaskStatus.Failed;

                throw new AutoTuneException(
                    String.Format("Apply/commit failure: task={0} taskid={1} taskindex={2}",
                    taskinfo.Task, AutoTuningLogEntry.FormatAuthorID(taskinfo.ID), m_CurrentTask));
            }

            taskinfo.Status = TaskStatus.Success;
            return result;
        }

        /// <summary>
        /// First run attempts the write. A resume after a hang marks the task Failed without
        /// writing, which sends _StageMethod to the ApplyOriginal and TaskFailed recovery steps. A
        /// resume after an intentional reboot is not valid here and throws.
        /// </summary>
        private void _ApplyChange(StageMethodStartScenarios scenario, _TaskInfo current_task)
        {
            switch (scenario)
            {
                case StageMethodStartScenarios.FirstTime:
                {
                    _AttemptApplyOrCommit();
                    break;
                }

                case StageMethodStartScenarios.AfterSystemHang:
                {
                    current_task.Status = TaskStatus.Failed;
                    break;
                }

                default:
                {
                    throw new AutoTuneException(
                        String.Format("This stage was run with an unexpected context : _ApplyChange({0}).", scenario));
                }
            }
        }

        /// <summary>
        /// First run reverts through _AttemptApplyOrCommit. After a hang, the reboot is expected to
        /// have restored the original value, because an applied value does not persist; if it did
        /// not, the task fails and throws.
        /// </summary>
        private void _ApplyOriginal(StageMethodStartScenarios scenario, _TaskInfo current_task)
        {
            switch (scenario)
            {
                case StageMethodStartScenarios.FirstTime:
                {
                    _AttemptApplyOrCommit();
                    break;
                }

                case StageMethodStartScenarios.AfterSystemHang:
                {
                    if (OriginalValue.CompareTo(m_Setting.Value) != 0)
                    {
                        current_task.Status = TaskStatus.Failed;
                        throw new AutoTuneException(String.Format("System should have booted with {0} set to {1}.",
                                                                  ItemId, OriginalValue));
                    }

                    current_task.Status = TaskStatus.Success;
                    break;
                }

                default:
                {
                    throw new AutoTuneException(
                        String.Format("This stage was run with an unexpected context : _ApplyOriginal({0}).", scenario));
                }
            }
        }

        /// <summary>
        /// Commits the stress value or the requested value. A CommitStressTestedChange first
        /// requires that the test succeeded and that the hardware holds the expected value. After a
        /// successful write, any dependency changes go into expected_values so later reboot checks
        /// expect them.
        /// </summary>
        private void _CommitChange(StageMethodStartScenarios scenario, _TaskInfo current_task,
                                   IDictionary<ItemId, IComparable> expected_values)
        {
            switch (scenario)
            {
                case StageMethodStartScenarios.FirstTime:
                {
                    if (current_task.Task == Tasks.CommitStressTestedChange)
                    {
                        // Find returns null when there is no TestChange task, and the Status read
                        // below then throws.
                        _TaskInfo test_task = m_Tasks.Find(_IsStressTestTask);
                        if (test_task.Status == TaskStatus.Success)
                        {
                            // For a reboot-required setting, the hardware should still read the
                            // committed stress value before the requested one is committed.
                            if (m_Setting.IsRebootRequired)
                            {
                                if (m_StressTestValue.CompareTo(m_Setting.Value) != 0)
                                {
                                    throw new AutoTuneException(String.Format("Cannot commit stress-tested " +
                                                                              "RequestedValue={0} for {1} if it doesn't match the " +
                                                                              "CurrentValue={2}.",
                                                                              m_RequestedValue,
                                                                              ItemId,
                                                                              m_Setting.Value));
                                }
                            }
                            else
                            {
                                // The hardware still holds a stress value that differs from the
                                // request, so the requested value is applied first; the commit
                                // below then finds the hardware already at that value.
                                if ((StressTestValue.CompareTo(m_Setting.Value) == 0) &&
                                    (StressTestValue.CompareTo(RequestedValue) != 0))
                                {
                                    int value_index = m_Setting.SupportedValues.IndexOf(RequestedValue);
                                    if (value_index >= 0)
                                    {
                                        bool success =
                                            ApplyOrCommitAndWait(m_TuningFunctions, ItemId, true, SetOperations.Absolute,
                                                                 value_index, DefaultWaitTime).Success;
                                        if (!success)
                                        {
                                            throw new AutoTuneException(String.Format("Unable to apply stress-tested " +
                                                                                      "RequestedValue={0} for {1}. Request timed out after {2} seconds.",
                                                                                      RequestedValue, ItemId,
                                                                                      DefaultWaitTime.TotalSeconds));
                                        }
                                    }
                                    else
                                    {
                                        throw new AutoTuneException(String.Format("Unable to apply stress-tested " +
                                                                                  "RequestedValue={0} for {1} because index={2}.",
                                                                                  RequestedValue,
                                                                                  ItemId,
                                                                                  value_index));
                                    }
                                }

                                if (RequestedValue.CompareTo(m_Setting.Value) != 0)
                                {
                                    throw new AutoTuneException(String.Format("Cannot commit stress-tested " +
                                                                              "RequestedValue={0} for {1} if it doesn't match the " +
                                                                              "CurrentValue={2}.",
                                                                              RequestedValue,
                                                                              ItemId,
                                                                              m_Setting.Value));
                                }
                            }
                        }
                        else
                        {
                            throw new AutoTuneException(String.Format("Cannot commit stress-tested " +
                                                                      "RequestedValue={0} for {1} if StressTestStatus={2} " +
                                                                      "because that is not a success.",
                                                                      m_RequestedValue,
                                                                      ItemId,
                                                                      test_task.Status));
                        }
                    }

                    // Shared with CommitUnTestedChange, which skips the checks above and relies on
                    // the starting-value guard inside _AttemptApplyOrCommit.
                    ApplyCommitResult result = _AttemptApplyOrCommit();
                    if (result.Success)
                    {
                        switch (current_task.Task)
                        {
                            case Tasks.CommitStressTestedChange:
                            case Tasks.CommitUnTestedChange:
                            {
                                // Each dependency changed by the commit is recorded so _Reboot's
                                // cross-check and later stages expect it after boot.
                                if (result.DependenciesUpdated != null)
                                {
                                    foreach (KeyValuePair<ItemId, IComparable> changed in result.DependenciesUpdated)
                                    {
                                        expected_values[changed.Key] = changed.Value;
                                    }
                                }
                                break;
                            }
                            default:
                            {
                                throw new AutoTuneException(String.Format("Wrong method called. Do not use _CommitChange() when the task is {0}.",
                                                                          current_task.Task));
                            }
                        }
                    }
                    break;
                }
                default:
                {
                    throw new AutoTuneException(
                        String.Format("This stage was run with an unexpected context : _CommitChange({0}).", scenario));
                }
            }
        }

        /// <summary>
        /// Only a first run is valid. The revert commit's dependency changes are copied into
        /// expected_values just as for a forward commit.
        /// </summary>
        private void _CommitOriginal(StageMethodStartScenarios scenario, IDictionary<ItemId, IComparable> expected_values)
        {
            switch (scenario)
            {
                case StageMethodStartScenarios.FirstTime:
                {
                    ApplyCommitResult result = _AttemptApplyOrCommit();
                    if (result.Success)
                    {
                        if (result.DependenciesUpdated != null)
                        {
                            foreach (KeyValuePair<ItemId, IComparable> changed in result.DependenciesUpdated)
                            {
                                expected_values[changed.Key] = changed.Value;
                            }
                        }
                    }
                    break;
                }
                default:
                {
                    throw new AutoTuneException(
                        String.Format("This stage was run with an unexpected context : _CommitOriginal({0}).", scenario));
                }
            }
        }

        /// <summary>
        /// First run decides which value should come up after boot. If a reboot is unnecessary it
        /// succeeds at once; otherwise it records the expected kind and leaves the task Attempted.
        /// The next run, after the reboot, resumes as AfterIntentionalReboot and checks the
        /// hardware against that kind.
        /// </summary>
        private void _Reboot(StageMethodStartScenarios scenario, _TaskInfo current_task, IAutoTuneState state)
        {
            switch (scenario)
            {
                case StageMethodStartScenarios.FirstTime:
                {
                    // A reboot can only be requested once per task; a resumed Attempted reboot
                    // takes the other case instead.
                    if (current_task.Status != TaskStatus.NotAttempted)
                    {
                        throw new AutoTuneException(String.Format("A reboot for {0} can only be requested when the scenario ({1}) " +
                                                                  "and the task's status ({2}) is equal to ({3}).",
                                                                  ItemId, scenario, current_task.Status, TaskStatus.NotAttempted));
                    }
                    current_task.Status = TaskStatus.Attempted;

                    // Scans back to the nearest commit task. For example, on the commit path at
                    // index 1 it finds CommitUnTestedChange, so the stress value is expected. At
                    // index 4 it finds CommitStressTestedChange, so the requested value is
                    // expected. In a recovery path it finds CommitOriginal, so the original is
                    // expected.
                    int task_index = m_CurrentTask - 1;
                    ExpectedValueOnRebootTypes? state_type = null;
                    while (task_index >= 0 && state_type == null)
                    {
                        switch (m_Tasks[task_index].Task)
                        {
                            case Tasks.CommitStressTestedChange:
                            {
                                state_type = ExpectedValueOnRebootTypes.RequestedTested;
                                break;
                            }
                            case Tasks.CommitUnTestedChange:
                            {
                                state_type = ExpectedValueOnRebootTypes.Untested;
                                break;
                            }
                            case Tasks.CommitOriginal:
                            {
                                state_type = ExpectedValueOnRebootTypes.Original;
                                break;
                            }
                        }
                        --task_index;
                    }

                    // Without an earlier commit, the kind is inferred from the current value,
                    // checked in the order stress, requested, original. With a zero margin, stress
                    // and requested are equal, so Untested wins.
                    if (state_type == null)
                    {
                        if (StressTestValue.CompareTo(m_Setting.Value) == 0)
                        {
                            state_type = ExpectedValueOnRebootTypes.Untested;
                        }
                        else if (RequestedValue.CompareTo(m_Setting.Value) == 0)
                        {
                            state_type = ExpectedValueOnRebootTypes.RequestedTested;
                        }
                        else if (OriginalValue.CompareTo(m_Setting.Value) == 0)
                        {
                            state_type = ExpectedValueOnRebootTypes.Original;
                        }
                        else
                        {
                            throw new AutoTuneException(String.Format("Cannot determine whether system will " +
                                                                      "reboot with the original ({0}) or proposed change ({1}) for {2} " +
                                                                      "because current value is {3}.",
                                                                      OriginalValue, m_RequestedValue, ItemId,
                                                                      m_Setting.Value));
                        }
                    }

                    // Translates the kind into the concrete value the hardware should report after
                    // boot.
                    IComparable expected_on_boot = null;
                    switch (state_type.Value)
                    {
                        case ExpectedValueOnRebootTypes.Original:
                        {
                            expected_on_boot = OriginalValue;
                            break;
                        }
                        case ExpectedValueOnRebootTypes.RequestedTested:
                        {
                            expected_on_boot = RequestedValue;
                            break;
                        }
                        case ExpectedValueOnRebootTypes.Untested:
                        {
                            expected_on_boot = StressTestValue;
                            break;
                        }
                    }

                    // Cross-checks against the shared expected-on-boot table that the commit tasks
                    // fill; a mismatch throws instead of rebooting.
                    if (expected_on_boot.CompareTo(state.ExpectedValuesOnReboot[ItemId]) != 0)
                    {
                        throw new AutoTuneException(String.Format("TuningStageSet._Reboot() is " +
                                                                  "expecting to boot with {0} but ExpectedValuesOnReboot is expecting " +
                                                                  "{1} for {2}.",
                                                                  expected_on_boot,
                                                                  state.ExpectedValuesOnReboot[ItemId],
                                                                  ItemId));
                    }

                    // No reboot when both the value set to load at boot and the current value
                    // already match the target.
                    if ((m_Setting.ValueOnBoot.CompareTo(expected_on_boot) == 0) &&
                        (m_Setting.Value.CompareTo(expected_on_boot) == 0))
                    {
                        state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                          String.Format(Properties.Resources.TuningStage_SET_NoRebootNeeded2,
                                                        ItemIdUtil.GetLocalizedItemIdString(ItemId),
                                                        expected_on_boot));
                        current_task.Status = TaskStatus.Success;
                        m_ExpectedValueOnReboot = null;
                    }
                    else if ((!m_EnforceRebootRequired && !m_Setting.IsRebootRequired) &&
                            (m_Setting.Value.CompareTo(expected_on_boot) == 0))
                    {
                        // Also skipped when neither this stage nor the setting requires a reboot
                        // and the current value already matches.
                        state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                          String.Format(Properties.Resources.TuningStage_SET_NoRebootNeeded,
                                                        ItemIdUtil.GetLocalizedItemIdString(ItemId),
                                                        expected_on_boot));
                        current_task.Status = TaskStatus.Success;
                        m_ExpectedValueOnReboot = null;
                    }
                    else
                    {
                        // The task stays Attempted and the expected kind is kept for the check
                        // after reboot; _StageMethod sees the pending reboot and leaves the loop.
                        m_ExpectedValueOnReboot = state_type;
                    }

                    break;
                }
                // Runs on the first pass after the reboot; it needs the Attempted status and
                // expected kind recorded on the pass that requested the reboot.
                case StageMethodStartScenarios.AfterIntentionalReboot:
                {
                    if (current_task.Status != TaskStatus.Attempted)
                    {
                        throw new AutoTuneException(String.Format("Completing a reboot for {0} can only happen if the task status ({1}) " +
                                                                  "is equal to {2}.",
                                                                  ItemId, current_task.Status, TaskStatus.Attempted));
                    }

                    // Without a recorded kind there is nothing to compare against, so this throws
                    // rather than guessing.
                    if (m_ExpectedValueOnReboot == null)
                    {
                        throw new AutoTuneException(String.Format("Completing a reboot for {0} can only happen if the a reboot " +
                                                                  "was requested.",
                                                                  ItemId));
                    }

                    // Success when the hardware matches the recorded kind's value; otherwise
                    // Failed, which makes _StageMethod run the recovery path.
                    switch (m_ExpectedValueOnReboot.Value)
                    {
                        case ExpectedValueOnRebootTypes.Original:
                        {
                            current_task.Status = m_Setting.Value.CompareTo(OriginalValue) == 0
                                                      ? TaskStatus.Success
                                                      : TaskStatus.Failed;
                            if (state != null && current_task.Status == TaskStatus.Failed)
                            {
                                state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                                  String.Format(Properties.Resources.TuningStage_SET_RebootFailed,
                                                                ItemIdUtil.GetLocalizedItemIdString(ItemId),
                                                                m_Setting.Value,
                                                                Properties.Resources.TuningStage_SET_RebootOriginal,
                                                                OriginalValue));
                            }
                            break;
                        }
                        case ExpectedValueOnRebootTypes.RequestedTested:
                        {
                            current_task.Status = m_Setting.Value.CompareTo(RequestedValue) == 0
                                                      ? TaskStatus.Success
                                                      : TaskStatus.Failed;
                            if (state != null && current_task.Status == TaskStatus.Failed)
                            {
                                state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                                  String.Format(Properties.Resources.TuningStage_SET_RebootFailed,
                                                                ItemIdUtil.GetLocalizedItemIdString(ItemId),
                                                                m_Setting.Value,
                                                                Properties.Resources.TuningStage_SET_RebootStressTested,
                                                                RequestedValue));
                            }
                            break;
                        }
                        case ExpectedValueOnRebootTypes.Untested:
                        {
                            current_task.Status = m_Setting.Value.CompareTo(StressTestValue) == 0
                                                      ? TaskStatus.Success
                                                      : TaskStatus.Failed;
                            if (state != null && current_task.Status == TaskStatus.Failed)
                            {
                                state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                                  String.Format(Properties.Resources.TuningStage_SET_RebootFailed,
                                                                ItemIdUtil.GetLocalizedItemIdString(ItemId),
                                                                m_Setting.Value,
                                                                Properties.Resources.TuningStage_SET_RebootUntested,
                                                                StressTestValue));
                            }
                            break;
                        }
                        default:
                        {
                            throw new AutoTuneException(
                                String.Format("Unexpected expected value on reboot: {0}", m_ExpectedValueOnReboot.Value));
                        }
                    }

                    // Cleared in both outcomes so a later reboot task starts without a stale
                    // expectation.
                    m_ExpectedValueOnReboot = null;

                    break;
                }
                default:
                {
                    throw new AutoTuneException(
                        String.Format("This stage was run with an unexpected context : _Reboot({0}).", scenario));
                }
            }
        }

        /// <summary>
        /// Requires the hardware to hold the stress value; otherwise the task fails without
        /// testing. On a first run it runs the test stage synchronously and takes its IsSuccessful
        /// result. Without a test stage the task passes. A resume after a hang counts as a failed
        /// test.
        /// </summary>
        private void _TestChange(StageMethodStartScenarios scenario, _TaskInfo current_task, IAutoTuneState state)
        {
            if (m_Setting.Value.CompareTo(m_StressTestValue) != 0)
            {
                if (m_State != null)
                {
                    m_State.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                        String.Format(Properties.Resources.TuningStage_Set_FailTestWrongState,
                                                      m_Setting.Value, ItemId,
                                                      m_StressTestValue));
                }
                current_task.Status = TaskStatus.Failed;
            }
            else
            {
                switch (scenario)
                {
                    case StageMethodStartScenarios.FirstTime:
                    {
                        if (TestStage != null)
                        {
                            // Nests the test stage's ID under this task, with order 1, so its log
                            // entries group beneath it.
                            TestStage.AssignID(current_task.ID, 1);
                            if (current_task.Status != TaskStatus.NotAttempted)
                            {
                                throw new AutoTuneException(String.Format("If a stress test stage is specified for {0}, then the task status ({1}) " +
                                                                          "must be ({2}).",
                                                                          ItemId, current_task.Status, TaskStatus.NotAttempted));
                            }
                            current_task.Status = TaskStatus.Attempted;

                            _FireOnTaskInfoUpdated(current_task.ID, false);

                            // Forwards the test stage's progress events only while Method runs.
                            TestStage.OnTaskInfoUpdated += _TestStage_OnTaskInfoUpdated;
                            TestStage.Method(state);
                            TestStage.OnTaskInfoUpdated -= _TestStage_OnTaskInfoUpdated;
                            // Status comes only from IsSuccessful, and the done and reboot checks
                            // below can still throw afterwards.
                            current_task.Status = (TestStage.IsSuccessful) ? TaskStatus.Success : TaskStatus.Failed;

                            if (m_State != null)
                            {
                                m_State.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                                  String.Format(Properties.Resources.TuningStage_Set_TestComplete,
                                                                m_StressTestValue, ItemId, TestStage.IsSuccessful));
                            }

                            // The test must finish within this call; a test that needs a reboot
                            // cannot be resumed inside this task.
                            if (!TestStage.IsStageDone)
                            {
                                throw new AutoTuneException(String.Format("If a stress test stage is specified for {0}, " +
                                                                          "then it IsStageDone must be true upon return.",
                                                                          ItemId));
                            }
                            if (TestStage.RebootRequested)
                            {
                                throw new AutoTuneException(String.Format("If a stress test stage is specified for {0}, " +
                                                                          "then it must not request a reboot.", ItemId));
                            }
                        }
                        else
                        {
                            if (m_State != null)
                            {
                                m_State.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                                  String.Format(Properties.Resources.TuningStage_Set_NoStressTest,
                                                                m_StressTestValue, ItemId));
                            }
                            current_task.Status = TaskStatus.Success;
                        }

                        break;
                    }
                    // A hang while the stress value was being tested is treated as a failed test.
                    case StageMethodStartScenarios.AfterSystemHang:
                    {
                        if (m_State != null)
                        {
                            m_State.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.ImportantInformation,
                                              String.Format(Properties.Resources.TuningStage_Set_FailTestSystemHang,
                                                            m_StressTestValue, ItemId));
                        }
                        current_task.Status = TaskStatus.Failed;
                        break;
                    }
                    default:
                    {
                        throw new AutoTuneException(
                            String.Format("This stage was run with an unexpected context : _Reboot({0}).", scenario));
                    }
                }
            }
        }

        /// <summary>
        /// Relays nested updates, using the sender's ID when given and this set's ID otherwise.
        /// </summary>
        private void _TestStage_OnTaskInfoUpdated(IAutoTuneStage stage, ICollection<uint> sender_id, bool safe_to_save)
        {
            if (sender_id != null)
            {
                _FireOnTaskInfoUpdated(sender_id, safe_to_save);
            }
            else
            {
                _FireOnTaskInfoUpdated(ID, safe_to_save);
            }
        }

        /// <summary>
        /// Logs a task's start, resume, pause or completion from its status and is_begin. Skipped
        /// tasks produce no entry. It is called before and after each task in the _StageMethod
        /// loop.
        /// </summary>
        private void _AddTaskLogEntry(IAutoTuneState state, _TaskInfo task_info, bool is_begin)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            if (task_info == null)
            {
                throw new ArgumentNullException("task_info");
            }

            string task = _GetTaskString(task_info.Task);
            if (task == null)
            {
                throw new ArgumentException(
                    String.Format("{0} is unable to provide a task description for task_info.Task={1}", GetType().FullName,
                                  task_info.Task), "task_info");
            }

            // Stamped only once, so a task resumed after a reboot or hang keeps its first start
            // time for the time estimates.
            if (task_info.TimeStarted == null)
            {
                task_info.TimeStarted = DateTime.Now;
            }

            // NotAttempted logs a start. Attempted logs a resume at the beginning of a pass and a
            // pause at the end, as for a pending reboot. Failed and Success log completion.
            switch (task_info.Status)
            {
                case TaskStatus.NotAttempted:
                {
                    state.AddLogEntry(task_info.ID, AutoTuneLogEntryTypes.OperationInformation,
                                                      String.Format(Properties.Resources.ScriptLine_OperationStart, AutoTuningLogEntry.FormatAuthorID(task_info.ID), task));
                    break;
                }
                case TaskStatus.Attempted:
                {
                    if (is_begin)
                    {
                        state.AddLogEntry(task_info.ID, AutoTuneLogEntryTypes.OperationResume,
                                          String.Format(Properties.Resources.ScriptLine_OperationResume, AutoTuningLogEntry.FormatAuthorID(task_info.ID), task));
                    }
                    else
                    {
                        state.AddLogEntry(task_info.ID, AutoTuneLogEntryTypes.OperationPause,
                                    String.Format(Properties.Resources.ScriptLine_OperationExit, AutoTuningLogEntry.FormatAuthorID(task_info.ID), task));
                    }
                    break;
                }
                case TaskStatus.Failed:
                {
                    state.AddLogEntry(task_info.ID, AutoTuneLogEntryTypes.OperationDone,
                                    String.Format(Properties.Resources.ScriptLine_OperationDone, Properties.Resources.FAIL, AutoTuningLogEntry.FormatAuthorID(task_info.ID), task));
                    break;
                }
                case TaskStatus.Success:
                {
                    state.AddLogEntry(task_info.ID, AutoTuneLogEntryTypes.OperationDone,
                                    String.Format(Properties.Resources.ScriptLine_OperationDone, Properties.Resources.SUCCESS, AutoTuningLogEntry.FormatAuthorID(task_info.ID), task));
                    break;
                }
            }
        }

        ///<summary>
        /// Executes all of the required tasks to complete the ApplyComitAndTest task.
        ///</summary>
        protected override bool _StageMethod(IAutoTuneState state)
        {
            // Resolves any deferred requested value, logs the goal, and clamps the value to the
            // boundaries. It then runs tasks one per loop pass until a reboot is requested, the
            // stage is done, a stop is requested or no tasks remain. It returns the base method's
            // safe_to_save flag.
            StringBuilder sb;

            bool safe_to_save = base._StageMethod(state);

            bool continue_in_loop = true;
            // Replaces any previous state because m_State is not serialized.
            m_State = state;

            // Deferred operations are resolved only while the value is still null; the serialized
            // value keeps a resumed run on its first choice.
            if (m_RequestedValue == null)
            {
                switch (m_Operation)
                {
                    case SetOperations.Relative:
                    {
                        // Relative counts from the boot value when a reboot is required, otherwise
                        // from the current value. For example, with values [a,b,c,d], current c at
                        // index 2 and offset -1, it gives b. An index outside the list throws from
                        // the collection.
                        int operation_index = (m_Setting.IsRebootRequired) ? m_Setting.SupportedValues.IndexOf(m_Setting.ValueOnBoot) : m_Setting.SupportedValues.IndexOf(m_Setting.Value);
                        operation_index += m_Offset.Value;
                        m_RequestedValue = m_Setting.SupportedValues[operation_index];
                        break;
                    }
                    case SetOperations.FromItemID:
                    {
                        IInitializedDiscreteSetting source_item = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter((ItemId)m_Offset.Value);
                        if (source_item == null)
                        {
                            throw new AutoTuneException(String.Format("Specified 'from' ItemID does not coresspond to an active parameter. ItemID: {0}",
                                                                      m_Offset.Value));
                        }

                        if (!m_Setting.SupportedValues.Contains(source_item.Value))
                        {
                            throw new AutoTuneException(String.Format("Cannot assign value {0} to current setting {1}.", source_item.Value, ItemId));
                        }

                        m_RequestedValue = source_item.Value;
                        break;
                    }
                    case SetOperations.FromItemIDPlus1Index:
                    {
                        // The source item must exist and its value must be one this setting
                        // supports, or this throws.
                        IInitializedDiscreteSetting source_item = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter((ItemId)m_Offset.Value);
                        if (source_item == null)
                        {
                            throw new AutoTuneException(String.Format("Specified 'from' ItemID does not coresspond to an active parameter. ItemID: {0}",
                                                                      m_Offset.Value));
                        }

                        if (!m_Setting.SupportedValues.Contains(source_item.Value))
                        {
                            throw new AutoTuneException(String.Format("Cannot assign value {0} to current setting {1}.", source_item.Value, ItemId));
                        }

                        // Moves one step up from the source's index. For example, source at index
                        // 2 of 4 gives index 3; source at the last index 3 would give 4, so the
                        // source value itself is used.
                        int source_index = m_Setting.SupportedValues.IndexOf(source_item.Value);
                        int source_index_plusone = source_index + 1;
                        if (source_index_plusone >= 0 &&
                            source_index_plusone < m_Setting.SupportedValues.Count)
                        {
                            m_RequestedValue = m_Setting.SupportedValues[source_index_plusone];
                        }
                        else
                        {
                            m_RequestedValue = source_item.Value;
                        }

                        break;
                    }
                    default:
                    {
                        throw new AutoTuneException(String.Format("RequestedValue should already be assigned because operation is :{0}",
                                                                  m_Operation));
                    }
                }
            }

            // A percentage margin takes precedence over an index margin; the text shows "0" when
            // neither is set.
            string stress_margin;
            if (m_StressTestMarginByPercentage != null)
            {
                stress_margin = String.Format("{0}%", m_StressTestMarginByPercentage.Value);
            }
            else if (m_StressTestMarginByIndex != null)
            {
                int index = m_StressTestMarginByIndex.Value;
                stress_margin = index.ToString();
            }
            else
            {
                stress_margin = 0.ToString();
            }

            // Logged before clamping, so the goal shows the unclamped value when a boundary then
            // applies.
            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.ImportantInformation,
                    String.Format(Properties.Resources.TuningStage_Set_GOAL,
                                    ItemIdUtil.GetLocalizedItemIdString(ItemId), RequestedValue,
                                    OriginalValue, stress_margin));

            // Since min never exceeds max, at most one clamp applies. For example, min 900 with a
            // requested 800 gives 900.
            if ((m_MinBoundary != null) && (m_RequestedValue.CompareTo(m_MinBoundary) < 0))
            {
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.ImportantInformation,
                                  String.Format(Properties.Resources.TuningStage_SET_BoundMin,
                                                m_RequestedValue,
                                                m_MinBoundary));
                m_RequestedValue = m_MinBoundary;
            }
            else if ((m_MaxBoundary != null) && (m_RequestedValue.CompareTo(m_MaxBoundary) > 0))
            {
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.ImportantInformation,
                                  String.Format(Properties.Resources.TuningStage_SET_BoundMax,
                                                m_RequestedValue,
                                                m_MaxBoundary));
                m_RequestedValue = m_MaxBoundary;
            }

            _FireOnTaskInfoUpdated(ID, true);

            // Each pass runs exactly one task and then checks post-conditions, so progress is
            // saved between tasks.
            while (continue_in_loop)
            {
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                  String.Format(Properties.Resources.TuningStage_SET_TasksRemaining,
                                                m_Tasks.Count - m_CurrentTask));

                // Stop requests are honored only between tasks, never during one.
                if ((m_CurrentTask < m_Tasks.Count) && (!state.StopRequested))
                {
                    int previous_task = m_CurrentTask;
                    _TaskInfo current_task = m_Tasks[m_CurrentTask];
                    if (current_task == null)
                    {
                        throw new AutoTuneException(String.Format(
                            "Unexpected null task at index {0} (task#={1}, task_id={2}).",
                            m_CurrentTask, current_task.Number, AutoTuningLogEntry.FormatAuthorID(current_task.ID)));
                    }

                    _AddTaskLogEntry(state, current_task, true);

                    StageMethodStartScenarios scenario;
                    // Any other status at the current index throws, because finished tasks are
                    // always passed by advancing m_CurrentTask.
                    switch (current_task.Status)
                    {
                        case TaskStatus.NotAttempted:
                        {
                            scenario = StageMethodStartScenarios.FirstTime;
                            break;
                        }
                        case TaskStatus.Attempted:
                        {
                            scenario = current_task.Task == Tasks.Reboot
                                           ? StageMethodStartScenarios.AfterIntentionalReboot
                                           : StageMethodStartScenarios.AfterSystemHang;
                            break;
                        }
                        default:
                        {
                            throw new AutoTuneException(
                                String.Format("The stage method is being started from an unexpected state: {0}",
                                              current_task.Status));
                        }
                    }

                    sb = new StringBuilder();
                    switch (scenario)
                    {
                        case StageMethodStartScenarios.AfterIntentionalReboot:
                        {
                            sb.AppendFormat(Properties.Resources.TuningStage_SET_ScenarioAfterIntentionalReboot, AutoTuningLogEntry.FormatAuthorID(current_task.ID));
                            break;
                        }
                        case StageMethodStartScenarios.AfterSystemHang:
                        {
                            sb.AppendFormat(Properties.Resources.TuningStage_SET_ScenarioAfterSystemHang, AutoTuningLogEntry.FormatAuthorID(current_task.ID));
                            break;
                        }
                        case StageMethodStartScenarios.FirstTime:
                        {
                            sb.AppendFormat(Properties.Resources.TuningStage_SET_ScenarioFirstTime, AutoTuningLogEntry.FormatAuthorID(current_task.ID));
                            break;
                        }
                    }
                    state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening, sb.ToString());

                    sb = new StringBuilder();
                    // Each handler sets the task's status or leaves it Attempted for a pending
                    // reboot; the code after this switch advances or recovers based on that
                    // status.
                    switch (current_task.Task)
                    {
                        case Tasks.ApplyStressTestedChange:
                        case Tasks.ApplyUnTestedChange:
                        {
                            _ApplyChange(scenario, current_task);
                            break;
                        }
                        case Tasks.ApplyOriginal:
                        {
                            _ApplyOriginal(scenario, current_task);
                            break;
                        }
                        case Tasks.CommitStressTestedChange:
                        case Tasks.CommitUnTestedChange:
                        {
                            _CommitChange(scenario, current_task, state.ExpectedValuesOnReboot);
                            break;
                        }
                        case Tasks.CommitOriginal:
                        {
                            _CommitOriginal(scenario, state.ExpectedValuesOnReboot);
                            break;
                        }
                        case Tasks.Reboot:
                        {
                            _Reboot(scenario, current_task, state);
                            break;
                        }
                        case Tasks.TestChange:
                        {
                            _TestChange(scenario, current_task, state);
                            break;
                        }
                        // A terminal task must be last in the list; on success, the hardware must
                        // hold the requested value, which becomes LastStableValue.
                        case Tasks.TaskSuccess:
                        case Tasks.TaskFailed:
                        {
                            if (m_CurrentTask != (m_Tasks.Count - 1))
                            {
                                sb.AppendFormat("Stage cannot complete unless all tasks have completed. remaining tasks = ");
                                for (int t = (m_CurrentTask + 1); t < m_Tasks.Count; ++t)
                                {
                                    sb.AppendFormat("[{0}={1}] ", m_Tasks[t].Task, m_Tasks[t].Status);
                                }
                                throw new AutoTuneException(sb.ToString());
                            }
                            // The terminal task itself always completes as Success; whether the
                            // stage succeeded is recorded separately in m_IsSuccessful.
                            current_task.Status = TaskStatus.Success;
                            m_IsSuccessful = (current_task.Task == Tasks.TaskSuccess);

                            if (m_IsSuccessful)
                            {
                                if (m_Setting.Value.CompareTo(RequestedValue) == 0)
                                {
                                    m_LastStableValue = m_Setting.Value;
                                }
                                else
                                {
                                    throw new AutoTuneException(String.Format(
                                        "SET cannot be successful if CurrentValue={0} is different than RequestValue={1}.",
                                        m_Setting.Value, RequestedValue));
                                }
                            }

                            break;
                        }
                        // Reached only when a commit fails or a plain task fails without an
                        // explicit recovery path; it dumps every task and status.
                        case Tasks.StageLogicError:
                        {
                            sb.AppendFormat("No recovery path specified from this point: task path = ");

                            foreach (_TaskInfo attempt in m_Tasks)
                            {
                                sb.AppendFormat("[{0}={1}] ", attempt.Task, attempt.Status);
                            }
                            throw new AutoTuneException(sb.ToString());
                        }
                        default:
                        {
                            throw new AutoTuneException(
                                String.Format("Unexpected auto tuning scripting task: {0}", current_task.Task));
                        }
                    }

                    // A pending reboot ends the loop after this pass; the reboot task stays
                    // current so the next run resumes it.
                    if (RebootRequested)
                    {
                        continue_in_loop = false;
                        state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                          Properties.Resources.TuningStage_SET_RebootRequest);
                    }

                    // Success advances by exactly one task.
                    if (current_task.Status == TaskStatus.Success)
                    {
                        state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                          String.Format(Properties.Resources.TuningStage_SET_TaskSuccess,
                                          AutoTuningLogEntry.FormatAuthorID(current_task.ID), _GetTaskString(current_task.Task)));
                        ++m_CurrentTask;
                    }
                    else if (current_task.Status == TaskStatus.Failed)
                    {
                        // On failure, the remaining tasks are skipped and the recovery path is
                        // appended after them. For example, a commit path failing at TestChange
                        // (index 2 of 6) marks indexes 3 to 5 Skipped and sets the index to 6. It
                        // then appends CommitOriginal, Reboot and TaskFailed at indexes 6 to 8,
                        // numbered 7 to 9.
                        state.AddLogEntry(current_task.ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                          String.Format(Properties.Resources.TuningStage_SET_TaskFail,
                                          AutoTuningLogEntry.FormatAuthorID(current_task.ID), _GetTaskString(current_task.Task)));

                        for (int i = (m_CurrentTask + 1); i < m_Tasks.Count; ++i)
                        {
                            m_Tasks[i].Status = TaskStatus.Skipped;
                        }

                        // Jumping to the old count makes the first appended recovery task the next
                        // one to run.
                        m_CurrentTask = m_Tasks.Count;

                        foreach (_TaskInfo recovery in current_task.RecoveryPath)
                        {
                            _AddTask(recovery);
                        }
                    }

                    _AddTaskLogEntry(state, current_task, false);

                    // Done only when the index reaches the end, which normally means the terminal
                    // task has just succeeded.
                    if (m_Tasks.Count == m_CurrentTask)
                    {
                        sb = new StringBuilder();
                        if (IsSuccessful)
                        {
                            sb.AppendFormat(Properties.Resources.TuningStage_SET_DoneSuccess);
                        }
                        else
                        {
                            sb.AppendFormat(Properties.Resources.TuningStage_SET_DoneFail);
                        }

                        state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.WhatIsHappening, sb.ToString());
                        m_IsStageDone = true;
                    }

                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                      Properties.Resources.TuningStage_SET_StartPostConditionChecks);

                    // Perform checks ...
                    if (IsStageDone)
                    {
                        // When done, the stage must have no tasks left, LastStableValue must match
                        // the hardware, and a failed stage must end at the original value; a
                        // violation throws.
                        continue_in_loop = false;

                        if (m_CurrentTask != m_Tasks.Count)
                        {
                            string err_m = string.Format("There should be zero tasks remaining if stage {0} is marked done. ({1} - {2} = {3})",
                                            AutoTuningLogEntry.FormatAuthorID(this.ID), m_Tasks.Count, m_CurrentTask, m_Tasks.Count - m_CurrentTask);

                            throw new AutoTuneException(err_m);
                        }

                        if (LastStableValue.CompareTo(m_Setting.Value) != 0)
                        {
                            string err_m = string.Format("Stage {0} cannot be marked done if the LastStableValue ({1}) for {2} is not synchronized with the underlying hardware value of {3}. [Stage description = {4}]",
                                            AutoTuningLogEntry.FormatAuthorID(this.ID), LastStableValue, ItemId, m_Setting.Value, this.Message);

                            throw new AutoTuneException(err_m);
                        }

                        if (m_IsSuccessful)
                        {
                            if (object.ReferenceEquals(LastStableValue, OriginalValue))
                            {
                                throw new AutoTuneException(String.Format("If applying a change to {0} has succeeded, then LastStableValue({1}) must not equal OriginalValue({2}).",
                                                                          ItemId, LastStableValue, OriginalValue));
                            }
                        }
                        else
                        {
                            if (LastStableValue.CompareTo(OriginalValue) != 0)
                            {
                                throw new AutoTuneException(String.Format("If applying a change to {0} has failed, then LastStableValue({1}) must equal OriginalValue({2}).",
                                                                          ItemId, LastStableValue, OriginalValue));
                            }
                        }
                    }
                    else
                    {
                        // When not done, the index must have moved unless a reboot is pending;
                        // otherwise a task that left its status unchanged would repeat forever.
                        if ((previous_task == m_CurrentTask) && (!RebootRequested))
                        {
                            throw new AutoTuneException(String.Format("Current task index {0} (task#={1}, task_id={2}) for {3} has not changed.",
                                                                      m_CurrentTask, current_task.Number, AutoTuningLogEntry.FormatAuthorID(current_task.ID), ItemId));
                        }
                    }

                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.WhatIsHappening,
                                      Properties.Resources.TuningStage_SET_DonePostConditionChecks);

                    // Runs on every pass, not only at the end, so the shared working value follows
                    // each change of LastStableValue.
                    if (m_UpdateLSV)
                    {
                        if (state.WorkingValues[ItemId].CompareTo(LastStableValue) != 0)
                        {
                            state.WorkingValues[ItemId] = LastStableValue;
                            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.WarningMessage,
                                              String.Format(Properties.Resources.TuningStage_SET_UpdateLSV,
                                                            LastStableValue,
                                                            ItemIdUtil.GetLocalizedItemIdString(ItemId)));
                        }
                    }

                    _FireOnTaskInfoUpdated(ID, m_IsSuccessful); //notify listeners of successful state change
                }
                else
                {
                    // Also reached when the loop starts with no tasks left, so an already finished
                    // stage exits at once.
                    if (state.StopRequested)
                    {
                        state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.WarningMessage,
                            String.Format(Properties.Resources.TuningStage_SET_STOP));
                    }

                    continue_in_loop = false;
                }
            }

            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.WhatIsHappening,
                              String.Format(Properties.Resources.TuningStage_SET_EXIT, ItemIdUtil.GetLocalizedItemIdString(ItemId)));

            // The value from the base method; the loop does not change it.
            return safe_to_save;
        }
        #endregion

        /// <summary>
        /// Renumbers every task under this set's new ID with 1-based positions, the same numbering
        /// _AddTask uses, so task IDs follow the set when it is placed elsewhere.
        /// </summary>
        public override void AssignID(ICollection<uint> parent_id, uint order_within_parent)
        {
            base.AssignID(parent_id, order_within_parent);

            // Holds the same lock as _AddTask so renumbering cannot interleave with an append.
            lock (m_Tasks)
            {
                for (int i = 0; i < m_Tasks.Count; ++i)
                {
                    m_Tasks[i].AssignID(ID, (uint) (i + 1));
                }
            }
        }
    }
    #endregion
}
