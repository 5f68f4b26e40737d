/*
 * Defines a result holder for a value-setting call and an abstract base for auto-tune stages.
 * SetValueContext carries a boolean result, a list of collected exceptions and a wait handle that
 * is not serialized. AbstractAutoTuneStage keeps a stage's hierarchical ID, message, done and
 * success flags and timing, and serializes them by name. Its Method delegate runs _StageMethod,
 * then _StageExit, then raises OnTaskInfoUpdated. AssignID must be called before a stage runs,
 * because _StageMethod throws while the ID is empty. Subclasses supply the reboot flag, the task
 * index, the task descriptions and the time estimates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Intel.PerfTune.Public;
using Intel.PerfTune.CommonDefs;
using Intel.Utilities;
using System.Threading;
using Intel.PerfTune.CmdHandler.Properties;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// The exception list and Signal are created by field initializers. Signal is marked
    /// NonSerialized, so a deserialized copy does not carry over the event's state.
    /// </summary>
    [Serializable]
    public class SetValueContext : IReturnValue<bool>, IReturnExceptions
    {
        #region IReturnValue<bool> Members

        private bool m_ReturnValue = false;
        public bool ReturnValue
        {
            get { return m_ReturnValue; }
            set { m_ReturnValue = value; }
        }

        #endregion

        #region IReturnExceptions Members

        public IList<Exception> Exceptions
        {
            get { return m_Exceptions; }
        }

        private List<Exception> m_Exceptions = new List<Exception>();

        #endregion

        /// <summary>
        /// Starts unsignalled, so a thread that waits on it blocks until Set is called.
        /// </summary>
        [NonSerialized]
        public ManualResetEvent Signal = new ManualResetEvent(false);
    }

    /// <summary>
    /// Because the class implements ISerializable, only the fields written in GetObjectData survive
    /// a round trip. The Method delegate and any OnTaskInfoUpdated subscribers are not among them.
    /// </summary>
    [Serializable]
    public abstract class AbstractAutoTuneStage : IAutoTuneStage, ISerializable, IScriptOperation
    {
        #region IAutoTuneStage Members

        protected TimeSpan? m_TotalRequiredTime = null;
        protected DateTime? m_TimeStarted = null;
        /// <summary>
        /// Extra time added through IncreaseTimeRemaining. It adds up across calls and is set back
        /// to zero by Reset.
        /// </summary>
        protected TimeSpan m_IncreaseTimeRemaining = TimeSpan.FromTicks(0);
        /// <summary>
        /// Path of this stage in the stage tree: the parent's ID followed by this stage's position
        /// within its parent.
        /// </summary>
        protected List<uint> m_ID = new List<uint>();


        public abstract bool RebootRequested
        {
            get;
        }

        public abstract int TaskIndex
        {
            get;
        }

        public abstract ReadOnlyCollection<string> KnownTaskDescriptions
        {
            get;
        }


        public abstract TimeSpan? EstimatedTimeRemaining
        {
            get;
        }

        public abstract TimeSpan GetTaskTime(int task_index);
        public abstract DateTime? GetTaskTimeStarted(int task_index);

        public ReadOnlyCollection<uint> ID
        {
            get { return m_ID.AsReadOnly(); }
        }

        /// <summary>
        /// Builds a new list instead of editing the old one, so a read-only view taken earlier from
        /// ID keeps showing the old path. Example: parent [1, 3] with order 2 gives [1, 3, 2]. A
        /// null parent gives just [order].
        /// </summary>
        public virtual void AssignID(ICollection<uint> parent_id, uint order_within_parent)
        {
            if (parent_id == null)
                parent_id = new List<uint>();
            m_ID = new List<uint>(parent_id.Count + 1);
            m_ID.AddRange(parent_id);
            m_ID.Add(order_within_parent);
        }

        /// <summary>
        /// A delegate is not serialized, so both constructors bind it to RunStageMethodAndExit.
        /// </summary>
        [NonSerialized]
        private AutoTuneStageMethod m_Method;
        public AutoTuneStageMethod Method
        {
            get { return m_Method; }
        }

        protected string m_Message;
        public string Message
        {
            get { return m_Message; }
        }

        protected bool m_IsStageDone;
        public bool IsStageDone
        {
            get { return m_IsStageDone; }
        }

        protected bool m_IsSuccessful;
        public bool IsSuccessful
        {
            get { return m_IsSuccessful; }
        }

        protected bool m_IsOptional;
        public bool IsOptional
        {
            get { return m_IsOptional; }
        }

        protected bool m_IsCritical;
        public bool IsCritical
        {
            get { return m_IsCritical; }
        }

        protected NormativeTaskTimes m_NormativeTaskTimes;

        /// <summary>
        /// By default, one task is counted for each known task description.
        /// </summary>
        public virtual int EstimatedTotalTaskCount
        {
            get { return KnownTaskDescriptions.Count; }
        }

        public virtual TimeSpan? EstimatedTotalTime
        {
            get { return m_TotalRequiredTime; }
        }

        public DateTime? TimeStarted
        {
            get { return m_TimeStarted; }
        }

        public event DelegateTaskProgressUpdate OnTaskInfoUpdated;
        
        /// <summary>
        /// Elapsed is measured from TimeStarted to now, or is zero if the stage has not started.
        /// Total is elapsed plus the remaining estimate when there is one. Example: started 30 s
        /// ago with 90 s remaining gives a total of 120 s. Otherwise the total is
        /// EstimatedTotalTime. If neither exists, total equals elapsed and a warning is logged.
        /// </summary>
        public virtual void GetCompletionInfoMostInnerUnCompletedTask(out TimeSpan elapsed, out TimeSpan total)
        {
            elapsed = (this.TimeStarted != null ?
                TimeSpan.FromTicks(DateTime.Now.Ticks - this.TimeStarted.Value.Ticks) :
                TimeSpan.FromTicks(0));

            if (this.EstimatedTimeRemaining != null)
                total = TimeSpan.FromTicks(elapsed.Ticks + this.EstimatedTimeRemaining.Value.Ticks);
            else if (this.EstimatedTotalTime != null)
                total = this.EstimatedTotalTime.Value;
            else
            {
                total = elapsed;
                Intel.Utilities.ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                    "IAutoTuneStage.EstimatedTotalTime has not been assigned", null, null);
            }
        }

        #endregion

        /// <summary>
        /// Deserialization constructor. Its keys and types must match those written in
        /// GetObjectData, or GetValue throws. Event subscribers are not restored and must be
        /// attached again.
        /// </summary>
        protected AbstractAutoTuneStage(SerializationInfo info, StreamingContext context)
        {
            m_Method = RunStageMethodAndExit;
            m_Message = info.GetString("m_Message");
            m_IsStageDone = info.GetBoolean("m_IsStageDone");
            m_IsSuccessful = info.GetBoolean("m_IsSuccessful");
            m_IsOptional = info.GetBoolean("m_IsOptional");
            m_IsCritical = info.GetBoolean("m_IsCritical");
            m_TotalRequiredTime = (TimeSpan?)info.GetValue("m_TotalRequiredTime", typeof(TimeSpan?));
            m_NormativeTaskTimes = (NormativeTaskTimes)info.GetValue("m_NormativeTaskTimes", typeof(NormativeTaskTimes));
            m_TimeStarted = (DateTime?)info.GetValue("m_TimeStarted", typeof(DateTime?));
            m_IncreaseTimeRemaining = (TimeSpan)info.GetValue("m_IncreaseTimeRemaining", typeof(TimeSpan));
            m_ID = (List<uint>)info.GetValue("m_ID", typeof(List<uint>));
        }

        #region ISerializable Members

        /// <summary>
        /// A subclass that overrides this should call the base method, so that every key the
        /// constructor reads is present.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_Message", m_Message);
            info.AddValue("m_IsStageDone", m_IsStageDone);
            info.AddValue("m_IsSuccessful", m_IsSuccessful);
            info.AddValue("m_IsOptional", m_IsOptional);
            info.AddValue("m_IsCritical", m_IsCritical);
            info.AddValue("m_TotalRequiredTime", m_TotalRequiredTime);
            info.AddValue("m_NormativeTaskTimes", m_NormativeTaskTimes);
            info.AddValue("m_TimeStarted", m_TimeStarted);
            info.AddValue("m_IncreaseTimeRemaining", m_IncreaseTimeRemaining);
            info.AddValue("m_ID", m_ID);
        }

        #endregion

        /// <summary>
        /// The message is required. The ID stays empty and TimeStarted stays null until AssignID is
        /// called and the stage first runs.
        /// </summary>
        public AbstractAutoTuneStage(bool is_critical, NormativeTaskTimes task_times, string message, bool optional)
        {
            if (message == null)
                throw new ArgumentNullException("message");
            m_NormativeTaskTimes = task_times;
            m_IsCritical = is_critical;
            m_Message = message;
            m_Method = RunStageMethodAndExit;
            m_IsOptional = optional;
        }

        /// <summary>
        /// sender_id parameter =null indicates this stage sent a notification
        /// </summary>
        /// <param name="sender_id"></param>
        protected void _FireOnTaskInfoUpdated(ICollection<uint> sender_id, bool safe_to_save)
        {
            // With no subscribers, the event field is null and the call is skipped.
            if (this.OnTaskInfoUpdated != null)
                this.OnTaskInfoUpdated(this, sender_id, safe_to_save);
        }

        /// <summary>
        /// The order matters. The work runs first, then exit logging reads the flags the work set,
        /// and only then are listeners told, with a null sender meaning this stage itself. The
        /// first-run result of _StageMethod is ignored here.
        /// </summary>
        private void RunStageMethodAndExit(IAutoTuneState state)
        {
            this._StageMethod(state);
            this._StageExit(state);
            this._FireOnTaskInfoUpdated(null, true);
        }

        /// <summary>
        /// Clearing the start time makes the next _StageMethod call count as a first run and log
        /// OperationStart again. A null state only skips the log entry. The ID, message, optional
        /// flag and critical flag are kept.
        /// </summary>
        public virtual void Reset(IAutoTuneState state)
        {
            if (state != null)
                state.AddLogEntry(this.ID, AutoTuneLogEntryTypes.Info,
                    string.Format(Resources.ScriptLineMessage_StageReset, this.Message));

            m_IsStageDone = false;
            m_IsSuccessful = false;
            m_TimeStarted = null;
            m_IncreaseTimeRemaining = TimeSpan.FromTicks(0);
        }

        public virtual void IncreaseTimeRemaining(TimeSpan time_increase)
        {
            m_IncreaseTimeRemaining += time_increase;
        }

        /// <summary>
        /// Checks the preconditions and then logs either a start or a resume. Only on the first
        /// run, when no start time is set yet, is the start time recorded and true returned. On a
        /// resume the original start time is kept, so elapsed time spans the whole stage.
        /// </summary>
        protected virtual bool _StageMethod(IAutoTuneState state)
        {
            if (state == null)
                throw new ArgumentNullException("state");
            if (this.ID.Count <= 0)
                throw new AutoTuneException("Stage cannot be run until the ID is assigned.");

            bool first_run = !this.m_TimeStarted.HasValue;

            if (first_run)
            {
                state.AddLogEntry(this.m_ID, AutoTuneLogEntryTypes.OperationStart,
                        string.Format(Resources.ScriptLine_OperationStart,
                            AutoTuningLogEntry.FormatAuthorID(m_ID), this.Message));

                this.m_TimeStarted = DateTime.Now;
            }
            else
            {
                state.AddLogEntry(this.m_ID, AutoTuneLogEntryTypes.OperationResume,
                    string.Format(Resources.ScriptLine_OperationResume,
                    AutoTuningLogEntry.FormatAuthorID(m_ID), this.Message));
            }

            return first_run;
        }

        /// <summary>
        /// A finished stage logs OperationDone with SUCCESS or FAIL. An unfinished stage, for
        /// example one paused for a reboot, logs OperationExit with the RebootRequested value
        /// instead.
        /// </summary>
        protected virtual void _StageExit(IAutoTuneState state)
        {
            if (state == null)
                throw new ArgumentNullException("state");

            if (this.IsStageDone)
            {
                state.AddLogEntry(
                    this.m_ID, AutoTuneLogEntryTypes.OperationDone,
                    string.Format(Resources.ScriptLine_OperationDone,
                        this.IsSuccessful ? Resources.SUCCESS : Resources.FAIL,
                        AutoTuningLogEntry.FormatAuthorID(m_ID),
                        this.Message));
            }
            else
            {
                state.AddLogEntry(
                    this.m_ID, AutoTuneLogEntryTypes.OperationExit,
                    string.Format(Resources.ScriptLine_OperationExit,
                        this.RebootRequested, AutoTuningLogEntry.FormatAuthorID(m_ID)));
            }
        }
    }
}
