/*
 * Runs an auto-tuning script: an ordered list of stages, executed one at a time against a
 * serializable state object that outlives reboots. Start compares the values the system booted
 * with against what the state expected. It then realigns the values or restarts the script, and
 * loops over the stages from CurrentStage. It checks the post-conditions of each finished stage
 * and stops for a reboot request, the end of the script or a stop. Each stage callback rebuilds a
 * progress snapshot and pushes it to the reporting interface and OnStageUpdate subscribers. After
 * deserialization, RestorePostDeserialize must reattach the unserialized tuning functions and
 * reporting interface before Start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Intel.PerfTune.Public;
using Intel.PerfTune.Profile;
using System.Diagnostics;
using System.Reflection;
using Intel.PerfTune.CommonDefs;
using Intel.GenericParameters.Input;
using Intel.Utilities;
using Intel.PerfTune.Config;
using Intel.PerfTune.ServerUtilities;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// Base for script engines. Subclasses supply Generate and GetAvailableTuningTimes. Callers set
    /// Script and State through their properties before Start, which throws
    /// InvalidOperationException if either is null.
    /// </summary>
    [Serializable]
    public abstract class AbstractAutoTuneEngine : IAutoTuneScriptEngine, IDisposable, ISerializable
    {
        /// <summary>
        /// Carries everything a tuning run needs across a reboot: the input profile, the stage
        /// index, stage arguments and custom data, three value maps keyed by ItemId, attempt
        /// counters, timing, stop flags and the run log. Each field that must survive has to be
        /// written in GetObjectData and read back in the serialization constructor under the same
        /// key name; a field missing from either is lost on resume.
        /// </summary>
        [Serializable]
        public class StateObject : IAutoTuneState, ISerializable
        {
            // ------- Also update protected members if you add any below! -----
            protected int m_AttemptsRemaining;
            /// <summary>
            /// Assigned only by InitStateObject. Reset leaves it alone, so the input profile
            /// survives a script restart.
            /// </summary>
            protected AutoTuneProfile m_AutoTuneInput;
            /// <summary>
            /// Reset replaces this with an empty dictionary; nothing in this file adds entries.
            /// </summary>
            protected SerializableDictionary<ConstraintTypes, IComparable> m_Constraints;
            /// <summary>
            /// Index into the engine's script of the stage to run next. Start raises it under Lock
            /// once a stage is done, and treats any value at or beyond the script length as a
            /// finished script.
            /// </summary>
            protected int m_CurrentStage;
            protected SerializableDictionary<string, object> m_CustomData;
            /// <summary>
            /// Set by Start when realigning the working values needs a reboot, and cleared when a
            /// later boot matches the expected values. While the engine is in its aligned phase,
            /// RebootRequested reports only this flag.
            /// </summary>
            protected bool m_RestoreRebootRequested;
            protected List<object[]> m_StageArguments;
            /// <summary>
            /// Fixed at construction. m_AttemptsRemaining starts at the same number and is
            /// decremented by each Reset, including the one the constructor makes.
            /// </summary>
            protected int m_TotalAllowedAttempts;
            /// <summary>
            /// Filled once by the constructor through CopyWorkingValues. Reset replaces it with an
            /// empty map and does not refill it.
            /// </summary>
            protected SerializableDictionary<ItemId, System.IComparable> m_OriginalValues;
            /// <summary>
            /// Values Start writes back through RestoreExpectedValues when the system boots with
            /// settings other than those expected. A script restart refills it from the live
            /// system.
            /// </summary>
            protected SerializableDictionary<ItemId, System.IComparable> m_WorkingValues;
            /// <summary>
            /// For each writable item, the value expected after the next boot: the last committed
            /// value, or the current value when nothing was committed. BootingWithExpected checks
            /// it against the live system at each Start.
            /// </summary>
            protected SerializableDictionary<ItemId, System.IComparable> m_ExpectedValuesOnReboot;
            private DateTime m_TimeStarted;
            /// <summary>
            /// Set by the engine's Stop. The stage loop then refuses to begin a stage that has not
            /// started yet and quits after the current pass. StopRequestedDone is set by Start once
            /// it has finished with a stopped run.
            /// </summary>
            private bool m_StopRequested;
            private bool m_StopRequestedDone;
            /// <summary>
            /// Used only by Lock and UnLock, as an exclusive writer lock around changes such as
            /// CurrentStage. It is not part of the serialized data.
            /// </summary>
            [NonSerialized]
            protected ReaderWriterLock m_Lock = new ReaderWriterLock();
            // ---------------------------------------------------------------

            // Debug
            private bool m_CriticalErrorStopped;
            /// <summary>
            /// Manual-tuning profile that _RestoreStateAtStart copies back when a run is stopped
            /// and the configuration asks for the starting state to be restored.
            /// </summary>
            private ManualTuneProfile m_StateAtStart;
            /// <summary>
            /// Start sets SnapshotAtStart only while it is null, so a null value marks a first
            /// start and a non-null value marks a resume. SnapshotAtEnd is taken when all stages
            /// have run, and the summary of changes compares the two.
            /// </summary>
            private SerializableDictionary<string, System.IComparable> m_SnapshotAtStart;
            private SerializableDictionary<string, System.IComparable> m_SnapshotAtEnd;

            public SerializableDictionary<string, System.IComparable> SnapshotAtStart
            {
                get { return m_SnapshotAtStart; }
                set { m_SnapshotAtStart = value; }
            }

            public SerializableDictionary<string, System.IComparable> SnapshotAtEnd
            {
                get { return m_SnapshotAtEnd; }
                set { m_SnapshotAtEnd = value; }
            }

            public ManualTuneProfile StateAtStart
            {
                get { return m_StateAtStart; }
                set { m_StateAtStart = value; }
            }

            public bool CriticalErrorStopped
            {
                get { return m_CriticalErrorStopped; }
                set { m_CriticalErrorStopped = value; }
            }

            /// <summary>
            /// Null while the run is in progress. Start sets it once the run has a final true or
            /// false answer, and the progress InProgress flag is derived from whether it has a
            /// value.
            /// </summary>
            private DateTime? m_TimeDone = null;

            public DateTime? TimeScriptCompleted
            {
                get { return m_TimeDone; }
                set { m_TimeDone = value; }
            }

            public bool StopRequested
            {
                get { return m_StopRequested; }
                set { m_StopRequested = value; }
            }

            public bool StopRequestedDone
            {
                get { return m_StopRequestedDone; }
                set { m_StopRequestedDone = value; }
            }

            public DateTime TimeStarted
            {
                get { return m_TimeStarted; }
                set { m_TimeStarted = value; }
            }

            public AutoTuneProfile AutoTuneInput
            {
                get { return m_AutoTuneInput; }
            }

            /// <summary>
            /// Exposed as a mutable list so stages can store their own arguments in it. Reset swaps
            /// in a new empty list, so references taken before a restart no longer see the state's
            /// list.
            /// </summary>
            public IList<object[]> StageArguments
            {
                get { return m_StageArguments; }
            }

            public int CurrentStage
            {
                get { return m_CurrentStage; }
                set { m_CurrentStage = value; }
            }

            public IDictionary<ConstraintTypes, IComparable> Constraints
            {
                get { return m_Constraints; }
            }

            public IDictionary<ItemId, System.IComparable> OriginalValues
            {
                get { return m_OriginalValues; }
            }

            public IDictionary<ItemId, System.IComparable> WorkingValues
            {
                get { return m_WorkingValues; }
            }

            public IDictionary<ItemId, System.IComparable> ExpectedValuesOnReboot
            {
                get { return m_ExpectedValuesOnReboot; }
            }

            /// <summary>
            /// Overridable by the code generating script. Will be serialized with the engine. E.g. for holding custom channel data
            /// for stages that use channels.
            /// </summary>
            public IDictionary<string,object> CustomData
            {
                get { return m_CustomData; }
            }

            public bool RestoreRebootRequested
            {
                get { return m_RestoreRebootRequested; }
                set { m_RestoreRebootRequested = value; }
            }

            public int TotalAllowedAttempts
            {
                get { return m_TotalAllowedAttempts; }
            }

            public int AttemptsRemaining
            {
                get { return m_AttemptsRemaining; }
            }

            // Elapsed time
            private TimeSpan m_TotalElapsedDelays = TimeSpan.FromTicks(0);

            /// <summary>
            /// Total extra downtime noticed across resumes, beyond the expected reboot time. Start
            /// adds to it when a reboot took unusually long, and progress reports it.
            /// </summary>
            public TimeSpan TotalElapsedDelays
            {
                get { return m_TotalElapsedDelays; }
                set { m_TotalElapsedDelays = value; }
            }

            /// <summary>
            /// Clears per-run data while keeping the input profile, log, start time, starting
            /// snapshot, stop flags and TotalAllowedAttempts. It also takes one attempt away. The
            /// constructor calls it through InitStateObject, so a state built with 2 allowed
            /// attempts reports 1 remaining. The first restart in Start brings that to 0 and the
            /// second to -1, and Start gives up once the count is below zero.
            /// </summary>
            public virtual void Reset()
            {
                m_Constraints = new SerializableDictionary<ConstraintTypes, IComparable>();
                m_CurrentStage = 0;
                m_CustomData = new SerializableDictionary<string, object>();
                m_StageArguments = new List<object[]>();
                m_OriginalValues = new SerializableDictionary<ItemId, IComparable>();
                m_WorkingValues = new SerializableDictionary<ItemId, IComparable>();
                m_ExpectedValuesOnReboot = new SerializableDictionary<ItemId, IComparable>();
                m_RestoreRebootRequested = false;
                m_AttemptsRemaining--;
                m_SnapshotAtEnd = null;
            }

            /// <summary>
            /// Waits up to int.MaxValue milliseconds for the writer lock. The lock is owned by the
            /// calling thread, so UnLock must be called from the same thread.
            /// </summary>
            public void Lock()
            {
                m_Lock.AcquireWriterLock(int.MaxValue);
            }

            public void UnLock()
            {
                m_Lock.ReleaseWriterLock();
            }

            // Logging
            protected List<AutoTuningLogEntry> m_AutoTuningLog = new List<AutoTuningLogEntry>();

            public List<AutoTuningLogEntry> AutoTuningLog
            {
                get { return m_AutoTuningLog; }
            }

            /// <param name="author_id">Generally an item from ID array in stage class</param>
            public void AddLogEntry(ICollection<uint> author_id, AutoTuneLogEntryTypes entry_type, string text)
            {
                AutoTuningLogEntry entry = new AutoTuningLogEntry();
                entry.AuthorID = (new List<uint>(author_id)).AsReadOnly();
                entry.EntryType = entry_type;
                entry.TimeStamp = System.DateTime.Now;
                entry.Text = text;

                m_AutoTuningLog.Add(entry);
            }

            /// <summary>
            /// Reads back each key that GetObjectData writes. The typed getters throw
            /// SerializationException when a key is absent, so every key listed here must have been
            /// saved. m_CriticalErrorStopped is not among the keys, so it is false after loading.
            /// </summary>
            protected StateObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            {
                m_AttemptsRemaining = info.GetInt32("m_AttemptsRemaining");
                m_AutoTuneInput     = (AutoTuneProfile)info.GetValue("m_AutoTuneInput", typeof(AutoTuneProfile));
                m_Constraints       = (SerializableDictionary<ConstraintTypes, IComparable>)info.GetValue("m_Constraints", typeof(SerializableDictionary<ConstraintTypes, IComparable>));
                m_CurrentStage      = (int)info.GetValue("m_CurrentStage", typeof(int));
                m_CustomData        = (SerializableDictionary<string, object>)info.GetValue("m_CustomData", typeof(SerializableDictionary<string, object>));
                m_RestoreRebootRequested = info.GetBoolean("m_RestoreRebootRequested");
                m_StageArguments = (List<object[]>)info.GetValue("m_StageArguments", typeof(List<object[]>));
                m_TotalAllowedAttempts = info.GetInt32("m_TotalAllowedAttempts");
                m_OriginalValues = (SerializableDictionary<ItemId, System.IComparable>)info.GetValue("m_OriginalValues", typeof(SerializableDictionary<ItemId, System.IComparable>));
                m_WorkingValues = (SerializableDictionary<ItemId, System.IComparable>)info.GetValue("m_WorkingValues", typeof(SerializableDictionary<ItemId, System.IComparable>));
                m_ExpectedValuesOnReboot = (SerializableDictionary<ItemId, System.IComparable>)info.GetValue("m_ExpectedValuesOnReboot", typeof(SerializableDictionary<ItemId, System.IComparable>));
                m_AutoTuningLog    = (List<AutoTuningLogEntry>)info.GetValue("m_AutoTuningLog", typeof(List<AutoTuningLogEntry>));
                m_TimeStarted = (DateTime)info.GetValue("m_TimeStarted", typeof(DateTime));
                m_TimeDone         = (DateTime?)info.GetValue("m_TimeDone", typeof(DateTime?));
                m_StateAtStart     = (ManualTuneProfile)info.GetValue("m_StateAtStart", typeof(ManualTuneProfile));
                m_StopRequested    = info.GetBoolean("m_StopRequested");
                m_StopRequestedDone = info.GetBoolean("m_StopRequestedDone");

                m_SnapshotAtStart  = (SerializableDictionary<string, System.IComparable>)info.GetValue("m_SnapshotAtStart", typeof(SerializableDictionary<string, System.IComparable>));
                m_SnapshotAtEnd    = (SerializableDictionary<string, System.IComparable>)info.GetValue("m_SnapshotAtEnd", typeof(SerializableDictionary<string, System.IComparable>));
                m_TotalElapsedDelays = (TimeSpan)info.GetValue("m_TotalElapsedDelays", typeof(TimeSpan));
            }

            /// <summary>
            /// Virtual so a derived state can add its own keys after calling this method; its
            /// serialization constructor must then read them back.
            /// </summary>
            public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("m_AttemptsRemaining", m_AttemptsRemaining);
                info.AddValue("m_AutoTuneInput", m_AutoTuneInput);
                info.AddValue("m_Constraints", m_Constraints);
                info.AddValue("m_CurrentStage", m_CurrentStage);
                info.AddValue("m_CustomData", m_CustomData);
                info.AddValue("m_RestoreRebootRequested", m_RestoreRebootRequested);
                info.AddValue("m_StageArguments", m_StageArguments);
                info.AddValue("m_TotalAllowedAttempts", m_TotalAllowedAttempts);
                info.AddValue("m_OriginalValues", m_OriginalValues);
                info.AddValue("m_WorkingValues", m_WorkingValues);
                info.AddValue("m_ExpectedValuesOnReboot", m_ExpectedValuesOnReboot);
                info.AddValue("m_AutoTuningLog", m_AutoTuningLog);
                info.AddValue("m_TimeStarted", m_TimeStarted);
                info.AddValue("m_TimeDone", m_TimeDone);
                info.AddValue("m_StateAtStart", m_StateAtStart);
                info.AddValue("m_StopRequested", m_StopRequested);
                info.AddValue("m_StopRequestedDone", m_StopRequestedDone);

                info.AddValue("m_SnapshotAtStart", m_SnapshotAtStart);
                info.AddValue("m_SnapshotAtEnd", m_SnapshotAtEnd);
                info.AddValue("m_TotalElapsedDelays", m_TotalElapsedDelays);
            }

            /// <summary>
            /// Called from the base constructor. An override therefore runs before the body of a
            /// derived constructor, and must not depend on fields that the derived constructor body
            /// assigns.
            /// </summary>
            protected virtual void InitStateObject(AutoTuneProfile profile)
            {
                m_AutoTuneInput = profile;

                this.Reset();
            }

            /// <summary>
            /// The order matters. The attempt counters are set before Reset decrements them, and
            /// the three value maps are filled only after Reset has created them, because Reset
            /// replaces them with empty dictionaries.
            /// </summary>
            public StateObject(AutoTuneProfile profile, ITuningFunctions tuning_functions, int total_attempts_allowed)
            {
                this.m_TotalAllowedAttempts = this.m_AttemptsRemaining = total_attempts_allowed;

                InitStateObject(profile);

                AbstractAutoTuneEngine.CopyWorkingValues(this.OriginalValues, tuning_functions);
                AbstractAutoTuneEngine.CopyWorkingValues(this.WorkingValues, tuning_functions);
                AbstractAutoTuneEngine.CopyExpectedValuesOnReboot(this.ExpectedValuesOnReboot, tuning_functions);
            }
        }

        /// <summary>
        /// Sets event to signaled in its functions tuning task is done
        /// </summary>
        /// <param name="set_to_signaled"></param>
        protected void _OnTuningFunctionDone(object set_to_signaled)
        {
            // Takes object so the method fits a callback that passes one untyped argument.
            // Anything other than a ManualResetEvent throws InvalidCastException at the cast.
            ManualResetEvent evt = (ManualResetEvent)set_to_signaled;
            evt.Set();
        }

        /// <summary>
        /// Builds a new progress snapshot from the state and the current stage. Errors inside the
        /// inner try are logged, and the partly filled object is still returned. The finally block
        /// sets InProgress, Cancelled and the log copy in every case, including when filling the
        /// details throws.
        /// </summary>
        protected AutoTuningProgress _GetAutoTuningProgress()
        {
            AutoTuningProgress progress = new AutoTuningProgress();
            
            try
            {
                try
                {
                    progress.TimeConstructed = DateTime.Now;

                    // Fill in data
                    progress.StateAtAutoTuneStart = m_State.StateAtStart;
                    progress.TimeScriptStarted = m_State.TimeStarted;

                    progress.CurrentStageIndex = m_State.CurrentStage;
                    // One description per stage, in script order, including stages already done.
                    List<string> descs = new List<string>(m_Script.Count);
                    foreach (IAutoTuneStage stage in m_Script)
                    {
                        descs.Add(stage.Message);
                    }
                    progress.StageDescriptions = descs.AsReadOnly();

                    progress.TotalElapsedDelays = m_State.TotalElapsedDelays;

                    // A CurrentStage equal to the script length means every stage has run. In that
                    // case the task index becomes -1 and the task list is empty, with a count of
                    // zero.
                    if (m_State.CurrentStage < m_Script.Count)
                    {
                        progress.CurrentTaskIndexOfStage = m_Script[m_State.CurrentStage].TaskIndex;
                        progress.KnownTaskDescriptions = m_Script[m_State.CurrentStage].KnownTaskDescriptions;
                        progress.EstimatedTotalTaskCount = m_Script[m_State.CurrentStage].EstimatedTotalTaskCount;
                        // Consistency checks between the stage's own numbers. Throwing lands in
                        // the catch below, so the remaining fields stay unset. For example, 5
                        // known task descriptions with an estimated total of 4 throws here.
                        if (progress.KnownTaskDescriptions.Count > progress.EstimatedTotalTaskCount)
                        {
                            throw new ApplicationException(
                                "progress.KnownTaskDescriptions.Count must be <= progress.EstimatedTotalTaskCount");
                        }
                        if (progress.CurrentTaskIndexOfStage > progress.KnownTaskDescriptions.Count)
                        {
                            throw new ApplicationException("progress.CurrentTaskIndexOfStage must be <= progress.KnownTaskDescriptions.Count");
                        }
                    }
                    else
                    {
                        progress.CurrentTaskIndexOfStage = -1;
                        progress.KnownTaskDescriptions = (new List<string>()).AsReadOnly();
                        progress.EstimatedTotalTaskCount = progress.KnownTaskDescriptions.Count;
                    }

                    // Includes the current stage's remaining time plus the full estimates of later
                    // stages; see CalculateEstimatedScriptTuningTime.
                    progress.EstimatedScriptTimeRemaining = 
                        CalculateEstimatedScriptTuningTime(m_State.CurrentStage, m_Script);

                    // Zero when there is no current stage or the stage has no remaining-time
                    // estimate, rather than leaving the field unset.
                    progress.EstimatedStageTimeRemaining =
                        ((m_State.CurrentStage < m_Script.Count) &&
                        (m_State.CurrentStage >= 0) &&
                        m_Script[m_State.CurrentStage].EstimatedTimeRemaining.HasValue) ?
                        m_Script[m_State.CurrentStage].EstimatedTimeRemaining.Value : new TimeSpan(0);

                    progress.TimeStageStarted =
                        ((m_State.CurrentStage < m_Script.Count) &&
                        (m_State.CurrentStage >= 0)) ?
                        m_Script[m_State.CurrentStage].TimeStarted : null;

                    // ---- Scripting Progress Details -----
                    if ((m_State.CurrentStage < m_Script.Count) &&
                        (m_State.CurrentStage >= 0))
                    {
                        IAutoTuneStage stage = m_Script[m_State.CurrentStage];
                        progress.TimeStageStarted = stage.TimeStarted;
                        progress.TimeTaskStarted = stage.GetTaskTimeStarted(stage.TaskIndex);
                        // Fills the elapsed and total time of the innermost task of the current
                        // stage that is not yet done, written straight into the progress fields
                        // through out parameters.
                        m_Script[m_State.CurrentStage].GetCompletionInfoMostInnerUnCompletedTask(
                            out progress.TimeElapsedMostInnerNonCompletedTask,
                            out progress.TimeTotalMostInnerNonCompletedTask);
                    }
                    else
                    {
                        progress.TimeStageStarted = null;
                        progress.TimeTaskStarted = null;
                        progress.TimeElapsedMostInnerNonCompletedTask = progress.TimeTotalMostInnerNonCompletedTask = TimeSpan.FromTicks(0);
                    }
                    // Time left after the current stage finishes: the stages from CurrentStage + 1
                    // on. For index 2 in a 4-stage script, only stage 3 is counted.
                    progress.EstimatedScriptTimeRemainingAtStageComplete =
                        CalculateEstimatedScriptTuningTime(m_State.CurrentStage + 1, m_Script);
                    progress.EstimatedStageTimeRemainingAtTaskComplete = new TimeSpan(0);

                    if ((m_State.CurrentStage < m_Script.Count) &&
                        (m_State.CurrentStage >= 0))
                    {
                        IAutoTuneStage stage = m_Script[m_State.CurrentStage];

                        // Sums GetTaskTime for the tasks after the current one. With TaskIndex 1
                        // and 4 known tasks, tasks 2 and 3 are added. A TaskIndex outside the
                        // known range leaves the value at zero.
                        if ((stage.TaskIndex >= 0) &&
                            (stage.TaskIndex < stage.KnownTaskDescriptions.Count))
                        {
                            for (int i = stage.TaskIndex + 1; i < stage.KnownTaskDescriptions.Count; i++)
                            {
                                progress.EstimatedStageTimeRemainingAtTaskComplete =
                                    progress.EstimatedStageTimeRemainingAtTaskComplete.Add(stage.GetTaskTime(i));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The failure is written to the run log and the event log, and is not
                    // rethrown, so a progress update never stops the script.
                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuningException_UnableToUpdateProgress);
                    Intel.Utilities.ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuningException_UnableToUpdateProgress, ex, Intel.Utilities.ExceptionHandling.DefaultAppName);
                }                
                // -------------------------------------
            }
            finally
            {
                progress.InProgress = !m_State.TimeScriptCompleted.HasValue;
                progress.Cancelled = m_State.StopRequested;

                // Log
                progress.AutoTuningLog = new List<AutoTuningLogEntry>(m_State.AutoTuningLog).AsReadOnly();
            }

            return progress;
        }

        /// <summary>
        /// Guards the engine flags m_Quit, m_Started and m_StateWasAligned, the stored tuning input
        /// and the stop request. The same lock is exposed through AcquireReaderLock and
        /// AcquireWriterLock, so an outside holder of the writer lock blocks Start, Stop and
        /// RebootRequested.
        /// </summary>
        [NonSerialized]
        protected ReaderWriterLock m_Lock = new ReaderWriterLock();

        [NonSerialized]
        protected bool m_Disposed = false;
        /// <summary>
        /// Set by _RestoreStateAtStart when the restored profile was committed. RebootRequested
        /// then reports true unless the script is null or finished.
        /// </summary>
        [NonSerialized]
        protected bool m_StopRestoreRebootRequested = false;

        // Index of the log entry written before the system went down for a reboot; used on resume to work out
        // how much time has passed since then.
        private int m_LastLogEntryBeforeResume = -1;
        /// <summary>
        /// Index into the state's log of the entry written before the system went down. Start
        /// treats values above zero as set; the -1 default and 0 both mean no resume timing.
        /// </summary>
        public int LastLogEntryBeforeResume
        {
            get { return m_LastLogEntryBeforeResume; }
            set { m_LastLogEntryBeforeResume = value; }
        }

        /// <summary>
        /// Serialized with the engine. The Script setter stores a copy of the caller's list.
        /// </summary>
        protected List<IAutoTuneStage> m_Script;
        protected IAutoTuneState m_State;
        /// <summary>
        /// Exit flag for the stage loop. Start clears it on entry, so a value restored by
        /// deserialization has no effect.
        /// </summary>
        protected bool m_Quit = false;
        /// <summary>
        /// True only while Start is running. Dispose polls it to wait for a running script to
        /// finish.
        /// </summary>
        [NonSerialized]
        protected bool m_Started = false;
        /// <summary>
        /// True from realignment of the working values until the script loop begins. During that
        /// window RebootRequested ignores the current stage's own request and reports only the
        /// state's RestoreRebootRequested.
        /// </summary>
        [NonSerialized]
        protected bool m_StateWasAligned = false;

        /// <summary>
        /// All three arguments are required and throw ArgumentNullException when null. The script
        /// and state are set later through the Script and State properties.
        /// </summary>
        public AbstractAutoTuneEngine(ITuningFunctions functions, Intel.PerfTune.FullControl.IPerfTune for_reporting_auto_tune_progress, AutoTuneConfig config)
        {
            if (functions == null)
            {
                throw new ArgumentNullException("functions");
            }
            if (for_reporting_auto_tune_progress == null)
            {
                throw new ArgumentNullException("for_reporting_auto_tune_progress");
            }
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            m_TuningFunctions = functions;
            m_PerfTune = for_reporting_auto_tune_progress;
            m_Config = config;
        }

        [NonSerialized]
        protected ITuningFunctions m_TuningFunctions;
        [NonSerialized]
        protected Intel.PerfTune.FullControl.IPerfTune m_PerfTune;

        /// <summary>
        /// Default parameter values 
        /// </summary>
        /// <param name="working_values"></param>
        /// <param name="tuning_functions"></param>
        public static void CopyWorkingValues(IDictionary<ItemId, System.IComparable> working_values, ITuningFunctions tuning_functions)
        {
            // Clears the map, then records each writable supported item at the value it will
            // actually have. That is ValueOnBoot when a reboot is required for the setting,
            // otherwise the current Value. Read-only items are left out, so later restores and
            // checks skip them. Dictionary.Add throws if GetSupportedItemIds reports an id twice.
            if (working_values == null)
            {
                throw new ArgumentNullException("working_values");
            }
            
            working_values.Clear();

            IList<ItemId> supported_ids = tuning_functions.GetSupportedItemIds();
            IInitializedSetting setting;
            foreach (ItemId id in supported_ids)
            {
                setting = tuning_functions.RetrieveParameter(id);              
                if (setting.IsValueWritable)
                {
                    if (setting.IsRebootRequired)
                    {
                        working_values.Add(id, setting.ValueOnBoot);
                    } else
                    {
                        working_values.Add(id, setting.Value);
                    }
                }
            }
        }
        
        /// <summary>
        /// Committed or default parameter values 
        /// </summary>
        /// <param name="expected_values"></param>
        /// <param name="tuning_functions"></param>
        public static void CopyExpectedValuesOnReboot(IDictionary<ItemId, System.IComparable> expected_values, ITuningFunctions tuning_functions)
        {
            if (expected_values == null)
            {
                throw new ArgumentNullException("working_values");
            }

            // Prefers the last committed value over the current one, so an item committed but not
            // yet active is expected at its committed value. For example, current 100 and
            // committed 120 gives 120. Items without a committed value fall back to the current
            // value, and read-only items are skipped.
            expected_values.Clear();

            IList<ItemId> supported_ids = tuning_functions.GetSupportedItemIds();
            IInitializedSetting setting;
            IComparable committed_value, value_to_add;
            foreach (ItemId id in supported_ids)
            {
                setting = tuning_functions.RetrieveParameter(id);
                if (setting.IsValueWritable)
                {
                    committed_value = tuning_functions.GetLastCommittedValue(id);
                    value_to_add = committed_value != null ? committed_value : setting.Value;

                    expected_values.Add(id, value_to_add);
                }
            }
        }

        /// <summary>
        /// Fill dictionary with default values for all the discrete inputs in input
        /// </summary>
        /// <param name="default_values"></param>
        /// <param name="tuning_functions"></param>
        public static void CopyDefaultValues(IDictionary<ItemId, System.IComparable> default_values, ITuningFunctions tuning_functions)
        {
            if (default_values == null)
            {
                throw new ArgumentNullException("default_values");
            }
            // Unlike the two copies above, this includes read-only items and records each item's
            // SystemDefaultValue, not a live or committed value.
            default_values.Clear();

            IList<ItemId> supported_ids = tuning_functions.GetSupportedItemIds();
            IInitializedSetting setting;
            foreach (ItemId id in supported_ids)
            {
                setting = tuning_functions.RetrieveParameter(id);
                default_values.Add(id, setting.SystemDefaultValue);
            }
        }

        /// <summary>
        /// Returns false if the given values do not match the current state of system setting values.  
        /// Assumes all items with matching ItemIDs are IInitializedDiscreteSetting settings.  
        /// Makes no attempt to bring values into compliance.  
        /// </summary>
        /// <param name="tuning_functions">not null</param>
        /// <param name="values">not null</param>
        /// <returns></returns>
        public static bool CheckValues(ITuningFunctions tuning_functions, IDictionary<ItemId, System.IComparable> values)
        {
            // Go through each value, and compare it to the current system value.
            StringBuilder sb = new StringBuilder();

            // Stops at the first mismatch and returns false. It throws AutoTuneException on the
            // first setting that is not discrete, if one is reached before any mismatch, so key
            // order decides which of the two happens. An empty map returns true. Values are
            // compared through CompareNumericIComparable using the setting's DataType, not through
            // CompareTo.
            foreach (ItemId id in values.Keys)
            {
                IInitializedDiscreteSetting dis = tuning_functions.RetrieveParameter(id) as IInitializedDiscreteSetting;
                if (dis != null)
                {
                    if (TypeHelperFunctions.CompareNumericIComparable(dis.DataType, dis.Value, values[id]) != 0)
                    {
                        return false;
                    }
                } else
                {
                    sb.AppendFormat("Cannot check the state for {0} because it does not implement IInitializedDiscreteSetting.", id);
                    throw new AutoTuneException(sb.ToString());
                }
            }

            // If we get here, it must match everything.
            return true;
        }

        /// <summary>
        /// Returns true if the expected values for the item ids on ExpectedValuesOnReboot match those retrieved from tuning_functions.
        /// Will log using local helper if state is non-null, otherwise doesn't log (useful for diagnostics).
        /// Settings in expected_values that are not IInitializedDiscreteSetting are not checked.
        /// </summary>
        /// <param name="author_id"></param>
        /// <param name="tuning_functions"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static bool BootingWithExpected(ICollection<uint> author_id, ITuningFunctions tuning_functions, IDictionary<ItemId, System.IComparable> expected_values, IAutoTuneState state)
        {
            // With a null state the loop stops at the first mismatch. With a state it keeps going
            // and logs every differing item, so the log lists them all. Settings that are not
            // discrete are skipped without comment, and an empty map returns true.
            bool answer = true;

            // Go through each value, and compare it to the current system value, if and only if they're IInitializedDiscreteSetting.  
            foreach (ItemId id in expected_values.Keys)
            {
                IInitializedDiscreteSetting dis = tuning_functions.RetrieveParameter(id) as IInitializedDiscreteSetting;
                if (dis != null)
                {
                    if (TypeHelperFunctions.CompareNumericIComparable(dis.DataType, dis.Value, expected_values[id]) != 0)
                    {
                        answer = false;
                        if (state == null)
                        {
                            break;
                        }
                        else
                        {
                            state.AddLogEntry(author_id, AutoTuneLogEntryTypes.DebugProcedure, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ExpectedDifferentValueOnReboot, expected_values[id], dis.Value, ItemIdUtil.GetLocalizedItemIdString(id)));
                        }
                    }
                }
            }

            return answer;
        }

        /// <summary>
        /// Returns true if changes were made to the system state that still require a reboot (usually applies and commits) to take effect, false 
        /// otherwise. Will log to local helper if state_to_log is non-null. Will not log if state_to_log is null (useful for diagnostics).
        /// </summary>
        /// <param name="author_id"></param>
        /// <param name="tuning_functions"></param>
        /// <param name="restore_values"></param>
        /// <param name="state"></param>
        /// <param name="update_delegate"></param>
        /// <returns></returns>
        public static bool RestoreExpectedValues(ICollection<uint> author_id, ITuningFunctions tuning_functions, IDictionary<ItemId,System.IComparable> restore_values, IAutoTuneState state, DelegateTaskProgressUpdate update_delegate)
        {
            bool reboot_needed_to_align = false;

            // For each discrete, writable item whose live value differs from the target, the
            // target is converted to the setting's DataType and located in SupportedValues. That
            // index is applied, when apply is supported, and then committed. A failure or a target
            // missing from the supported list throws, leaving items handled earlier already
            // changed.
            foreach (ItemId id in restore_values.Keys)
            {
                IInitializedDiscreteSetting dis = tuning_functions.RetrieveParameter(id) as IInitializedDiscreteSetting;
                if (dis != null)
                {
                    if (dis.IsValueWritable && (TypeHelperFunctions.CompareNumericIComparable(dis.DataType, dis.Value, restore_values[id]) != 0))
                    {
                        if (dis.CommitSupported)
                        {
                            int index = dis.SupportedValues.IndexOf(TypeHelperFunctions.ConvertNumericIComparable(dis.DataType, restore_values[id]));
                            if (index >= 0)
                            {
                                ApplyCommitResult stage;
                                bool success;
                                string message;

                                // Apply
                                if (dis.ApplySupported)
                                {
                                    // Apply sets the value now. The commit below is made for every
                                    // commit-capable item, whether or not it was applied.
                                    stage = TuningStageSet.ApplyOrCommitAndWait(tuning_functions, id, true, SetOperations.Absolute, index, TuningStageSet.DefaultWaitTime);
                                    success = stage.Success;
                                    if (!success)
                                    {
                                        throw new AutoTuneException(String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_RestoreApplyValueFailure,
                                            restore_values[id], ItemIdUtil.GetLocalizedItemIdString(id)));
                                    }
                                    message = String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_RestoreApplyValueSuccess, restore_values[id], ItemIdUtil.GetLocalizedItemIdString(id));
                                    Intel.Utilities.ExceptionHandling.Log(EventLogEntryType.Information, message, null);
                                    if (state != null)
                                    {
                                        state.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, message);
                                    }
                                }

                                // Commit
                                stage = TuningStageSet.ApplyOrCommitAndWait(tuning_functions, id, false, SetOperations.Absolute, index, TuningStageSet.DefaultWaitTime);
                                success = stage.Success;
                                if (!success)
                                {
                                    throw new AutoTuneException(String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_RestoreCommitValueFailure,
                                        restore_values[id], ItemIdUtil.GetLocalizedItemIdString(id)));
                                }
                               
                                message = String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_RestoreCommitValueSuccess, restore_values[id], ItemIdUtil.GetLocalizedItemIdString(id));
                                Intel.Utilities.ExceptionHandling.Log(EventLogEntryType.Information, message, null);
                                if (state != null)
                                {
                                    state.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, message);
                                    if (update_delegate != null)
                                    {
                                        // Tells the caller one item was committed, with no stage
                                        // and safe_to_save false; Start passes
                                        // _HandleOnProgressUpdated here.
                                        update_delegate(null, AutoTuningHandler.TopLevelId, false);
                                    }
                                }
                            } else
                            {                                
                                throw new AutoTuneException(String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_RestoreUnableToFindValue, restore_values[id], id));
                            }

                        }
                        // A differing item that can be committed but not applied needs a reboot to
                        // take the new value. Items without commit support are left as they are
                        // and do not set this flag.
                        reboot_needed_to_align = reboot_needed_to_align ||
                            (dis.CommitSupported && !dis.ApplySupported);
                    }
                }
            }

            // Useful to signal for user screens
            Intel.Utilities.ExceptionHandling.Log(EventLogEntryType.Information, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_AligningValues, null);

            return reboot_needed_to_align;
        }

        #region IAutoTuneScriptEngine Members

        /// <summary>
        /// The getter returns the internal list itself. The setter copies the given list, so later
        /// changes to the caller's list do not reach the engine.
        /// </summary>
        public IList<IAutoTuneStage> Script
        {
            get 
            {
                return m_Script;
            }
            set
            {
                // Protect the list from being modified afterwards if you don't want it to be
                m_Script = new List<IAutoTuneStage>(value);
            }
        }

        public IAutoTuneState State
        {
            get
            {
                return m_State;
            }
            set
            {
                m_State = value;
            }
        }

        /// <summary>
        /// The last progress snapshot built by _HandleOnProgressUpdated. It is serialized with the
        /// engine.
        /// </summary>
        protected AutoTuningProgress m_ATP;

        public AutoTuningProgress ProgressInfo
        {
            get
            {
                return m_ATP;
            }
        }

        /// <summary>
        /// Serialized with the engine. It supplies the reboot and resume delays Start uses to judge
        /// resume timing, and whether a stop restores the starting state.
        /// </summary>
        protected AutoTuneConfig m_Config;

        [NonSerialized]
        protected IAutoTuneInput m_AutoTuneInput;
        /// <summary>
        /// Stores the data from configure_this in a field on the engine.
        /// </summary>
        /// <param name="configure_this"></param>
        /// <param name="input"></param>
        public virtual void ConfigureAutoTuneInput(Intel.PerfTune.FullControl.IAutoTune configure_this, AutoTuneProfile input)
        {
            m_Lock.AcquireWriterLock(int.MaxValue);
            try
            {                
                // Only configure_this is kept. Start logs it through _AddLogEntryTuningInputs on a
                // first start, and if it was never configured it stays null and that entry is
                // skipped.
                m_AutoTuneInput = configure_this;
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        public virtual TimeSpan CalculateEstimatedScriptTuningTime(int start_index, IList<IAutoTuneStage> script)
        {
            // Sums from start_index to the end. A started stage adds its EstimatedTimeRemaining; a
            // stage not yet started adds its EstimatedTotalTime when it has one. A started stage
            // with no remaining estimate throws from .Value; that is logged and the stage adds
            // nothing. Example: a started stage with 5 minutes left and an unstarted stage of 10
            // minutes give 15 minutes. A start_index at or past the end gives zero.
            TimeSpan time = new TimeSpan(0);

            for (int i = start_index; i < script.Count; i++)
            {
                if (script[i] != null)
                {
                    if (script[i].TimeStarted.HasValue)
                    {
                        try
                        {
                            time = time.Add(script[i].EstimatedTimeRemaining.Value);
                        }
                        catch (Exception ex)
                        {
                            ExceptionHandling.Log(EventLogEntryType.Error,
                                String.Format("AutoTune: Calculate Time Remaining : error acquiring remaining time for script StageIndex={0} TimeRemaining={1} [{2}].", 
                                    i, script[i].EstimatedTimeRemaining.HasValue ? script[i].EstimatedTimeRemaining.Value.ToString() : "null", 
                                    script[i].Message), ex);
                        }
                    } else
                    {
                        if (script[i].EstimatedTotalTime != null)
                        {
                            try
                            {
                                time = time.Add(script[i].EstimatedTotalTime.Value);
                            }
                            catch (Exception ex)
                            {
                                ExceptionHandling.Log(EventLogEntryType.Error,
                                    String.Format("AutoTune: Calculate Time Remaining : error acquiring total time for script StageIndex={0} TotalTime={1} [{2}].",
                                        i, script[i].EstimatedTotalTime.HasValue ? script[i].EstimatedTotalTime.Value.ToString() : "null",
                                        script[i].Message), ex);
                            }
                        }
                    }
                } else
                {
                    ExceptionHandling.Log(EventLogEntryType.Error, String.Format("AutoTune: Calculate Time Remaining : null script stage {0}.", i), null);
                }
            }

            return time;
        }

        protected void _AddLogEntryTuningInputs(IAutoTuneInput ati)
        {
            // With a null input nothing is logged. Otherwise a single DebugTitle entry describes
            // the voltage limits, the chosen tuning time, the reboot choice and the targets.
            if (ati != null)
            {
                StringBuilder sb = new StringBuilder();

                int voltcount = 0;
                voltcount = 0;

                sb.AppendFormat(Intel.PerfTune.CmdHandler.Properties.Resources.TuningInput_VoltageInfoBegin, ati.VoltageLimits.SpecLimit.Value);

                foreach (ConfigurableVoltages voltage_type in Enum.GetValues(typeof(ConfigurableVoltages)))
                {
                    string normal_text, max_text;
                    // Each dictionary lookup may throw for a voltage type that has no entry, so
                    // each is read separately and treated as null. Pairs with both values are
                    // written, separated by spaces. A pair with only one value goes to the event
                    // log as a warning and is left out of the entry.
                    try
                    {
                        normal_text = ati.VoltageLimits.NormalVoltages[voltage_type].Value.ToString();
                    }
                    catch { normal_text = null; }
                    try
                    {
                        max_text = ati.VoltageLimits.MaxVoltages[voltage_type].Value.ToString();
                    }
                    catch { max_text = null; }

                    if (normal_text != null && max_text != null)
                    {
                        if (voltcount > 0)
                        {
                            sb.Append(" ");
                        }
                        sb.AppendFormat(
                            Intel.PerfTune.CmdHandler.Properties.Resources.TuningInput_VoltageNormalMax,
                            voltage_type, normal_text, max_text);

                        voltcount++;
                    } else if (normal_text != null || max_text != null)
                    {
                        ExceptionHandling.Log(EventLogEntryType.Warning, 
                            String.Format("Tuning inputs - something is null. voltagetype={0} normal={1} maximum={2}", 
                                voltage_type, normal_text != null ? normal_text : "null", max_text != null ? max_text : "null"));
                    }
                }

                sb.AppendFormat(Intel.PerfTune.CmdHandler.Properties.Resources.TuningInput_End);

                // The tuning time is shown both as its position in SupportedValues and as a value,
                // followed by the stage count, so m_Script must already be set.
                sb.AppendFormat(Intel.PerfTune.CmdHandler.Properties.Resources.TuningInput_TimeInfo,
                    ati.TuningTime.TuningTime.SupportedValues.IndexOf(ati.TuningTime.TuningTime.Value),
                    ati.TuningTime.TuningTime.Value, m_Script.Count);

                sb.AppendFormat(Intel.PerfTune.CmdHandler.Properties.Resources.TuningInput_ReduceReboots, ati.AllowReboots.Value);

                // A target that is not present is shown as a backslash, not left empty.
                sb.AppendFormat(
                    Intel.PerfTune.CmdHandler.Properties.Resources.TuningInput_TargetInfo,
                    ati.TuningTarget.ApplicationTarget != null ? ati.TuningTarget.ApplicationTarget.Value.ToString() : "\\",
                    ati.TuningTarget.OptimizeCPU != null ? ati.TuningTarget.OptimizeCPU.Value.ToString() : "\\",
                    ati.TuningTarget.OptimizeMemory != null ? ati.TuningTarget.OptimizeMemory.Value.ToString() : "\\",
                    ati.TuningTarget.OptimizePCIE != null ? ati.TuningTarget.OptimizePCIE.Value.ToString() : "\\");

                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugTitle, sb.ToString());
            }
        }

        protected void _AddLogEntrySystemSnapshot(SerializableDictionary<string,IComparable> snapshot, bool snapshot_on_next_boot)
        {
            // Strings
            if (snapshot != null && snapshot.Count > 0)
            {
                string descript = GetSystemStateDictionaryString(snapshot, snapshot_on_next_boot);

                if (snapshot_on_next_boot)
                {
                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugValueReference, descript);
                }
                else
                {
                    // Current values
                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugValues, descript);
                }
            }
        }

        protected void _AddLogEntryWhatChanged(IDictionary<string, IComparable> start, IDictionary<string, IComparable> end)
        {
            if (start == null)
            {
                throw new ArgumentNullException("start", "dictionary cannot be null");
            }
            if (end == null)
            {
                throw new ArgumentNullException("end", "dictionary cannot be null");
            }

            // Guards against two ItemId members that map to the same localized string, so each
            // appears once in the summary.
            List<string> already_added = new List<string>(start.Count);

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} [", Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_SummaryOfChanges);
            int already_logged_something = 0;
            // This loop tries to iterate in defined item id ordering
            foreach (ItemId id in Enum.GetValues(typeof(ItemId)))
            {
                ItemType type = ItemType.Category;   // Invalid ids are skipped like categories
                try
                {
                    type = ItemIdUtil.GetItemType(id);
                } catch (ArgumentException) {
                    // We want the behavior below.
                }
                if (type == ItemType.Category)
                {
                    continue;  // Don't care about these values.
                }

                string loc_id_str = ItemIdUtil.GetLocalizedItemIdString(id);
                System.IComparable start_val = null;
                System.IComparable end_val = null;
                if (start.ContainsKey(loc_id_str))
                {
                    start_val = start[loc_id_str];
                }
                if (end.ContainsKey(loc_id_str))
                {
                    end_val = end[loc_id_str];
                }

                if (!already_added.Contains(loc_id_str))
                {
                    already_added.Add(loc_id_str);
                    if (start_val != null && end_val != null)
                    {
                        // Get default value
                        IComparable default_val = m_TuningFunctions.GetDefaultValue(id);
                        if (default_val != null)
                        {
                            sb.AppendFormat("{0}\"{1}\" ({2}={3}): {4} => {5}",
                                (already_logged_something > 0) ? ", " : "",
                                loc_id_str, Intel.PerfTune.CmdHandler.Properties.Resources.DefaultValue, default_val.ToString(), start_val.ToString(), end_val.ToString());
                            ++already_logged_something;
                        } else
                        {
                            ExceptionHandling.Log(EventLogEntryType.Error, String.Format("Summary of changes error - default is null for \"{0}\".", loc_id_str));
                        }
                    } else if (start_val != null || end_val != null)
                    {
                        ExceptionHandling.Log(EventLogEntryType.Error, 
                            String.Format("Summary of changes error - something is null for \"{0}\". start_val={1} end_val={2}", 
                                loc_id_str, start_val != null ? start_val.ToString() : "null", end_val != null ? end_val.ToString() : "null"));
                    }
                }
            }

            sb.AppendFormat("]");
            m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugSummary, sb.ToString());
        }

        /// <summary>
        /// Returns when running script is completed. 
        /// </summary>
        public virtual bool? Start()
        {
            // Runs in phases: measure reboot delay on resume, log the start or resume, check the
            // boot values and realign or restart, run the stage loop, and decide the outcome.
            // Returns true or false once the run has ended through success, failure, stop,
            // critical error or running out of attempts. Returns null when the run pauses for a
            // reboot, in which case the completion time stays unset and the app mutex is kept.
            if (m_Script == null)
            {
                throw new InvalidOperationException("Script must be non-null");
            }
            if (m_State == null)
            {
                throw new InvalidOperationException("State must be non-null");
            }

            SerializableDictionary<string, IComparable> snapshot = null;

            // Calculate a time penalty amount to pass to the current stage, if resuming from a delay
            TimeSpan actual_elapsed = TimeSpan.Zero;
            TimeSpan delay_beyond_accounted_for = TimeSpan.Zero;
            // Config values are read as seconds. Example: reboot 120 and resume 30 give a normal
            // wait of 150 and a tolerance of 210. At 300 seconds elapsed, 150 is added to
            // TotalElapsedDelays and passed to stages. At 180 seconds the stages get just the
            // 30-second resume delay. Under 30 seconds nothing is added.
            if (LastLogEntryBeforeResume > 0)
            {
                // Expected time for a normal reboot and resume.
                double init_reboot_wait = m_Config.DefaultRebootTime + m_Config.AutoTuneResumeDelay;
                // This would be the acceptable delay if the computer was set to reboot a little longer than normal.
                double wait_even_longer_than_usual = m_Config.DefaultRebootTime * 1.5 + m_Config.AutoTuneResumeDelay;

                actual_elapsed = DateTime.Now - m_State.AutoTuningLog[LastLogEntryBeforeResume].TimeStamp;
                if (actual_elapsed > TimeSpan.FromSeconds(wait_even_longer_than_usual))
                {
                    delay_beyond_accounted_for = actual_elapsed - TimeSpan.FromSeconds(init_reboot_wait);
                    m_State.TotalElapsedDelays = m_State.TotalElapsedDelays + delay_beyond_accounted_for;
                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId,AutoTuneLogEntryTypes.Debug, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_LongDelay, actual_elapsed.TotalMinutes)); 
                } else if (actual_elapsed >= TimeSpan.FromSeconds(m_Config.AutoTuneResumeDelay))
                {
                    delay_beyond_accounted_for = TimeSpan.FromSeconds(m_Config.AutoTuneResumeDelay);
                }
            }

            // -----------------------------
            m_Lock.AcquireWriterLock(int.MaxValue);
            m_Quit = false;
            m_Started = true;
            m_StateWasAligned = false;
            m_Lock.ReleaseWriterLock();
            // -----------------------------

            // We don't want the snapshot to accidentaly be included in the progress while doing this
            snapshot = m_TuningFunctions.GetSystemStateSnapshot(false);
            if (m_State.SnapshotAtStart == null)
            {
                m_State.SnapshotAtStart = snapshot;
                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ScriptingEngineStarted,
                    Assembly.GetEntryAssembly().GetName().Version.ToString()));
                string cpu_brand = Intel.PerfTune.CmdHandler.Properties.Resources.Unknown;
                try
                {
                    // Any failure reading the CPU brand string, including a missing key, falls
                    // back to the Unknown text.
                    cpu_brand = (string)(m_PerfTune.ManualTune.Properties)["CPUBrandString"];
                }
                catch { cpu_brand = Intel.PerfTune.CmdHandler.Properties.Resources.Unknown; }
                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugTitle, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_CpuBrandString, cpu_brand));
                _AddLogEntryTuningInputs(m_AutoTuneInput);

                // Time for reading CPU brand string, etc.
                ForceProgressUpdate(true);
                System.Threading.Thread.Sleep(3000);
            }
            else
            {
                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ScriptingEngineResumed);
            }
            _AddLogEntrySystemSnapshot(snapshot, false);
            snapshot = null;


            // ------- Restoring previous settings -----------
            bool? answer = new bool?();
            bool no_more_attempts = false;
            bool values_restored = false;

            // Read before the boot check. If a realignment reboot was already requested and the
            // system still does not match, the script is restarted, not realigned again.
            bool restore_action = m_State.RestoreRebootRequested;

            m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_CheckingBootConfiguration));
            ForceProgressUpdate(false);
            bool booted_with_expected = BootingWithExpected(AutoTuningHandler.TopLevelId, m_TuningFunctions, m_State.ExpectedValuesOnReboot, m_State);
            if (!booted_with_expected)
            {
                // START: restore settings Working Section ---------------------------------------------

                if (!restore_action)
                {
                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_RestoringWorkingValues);
                    ForceProgressUpdate(false);
                    bool reboot_needed_to_align = false;
                    try
                    {
                        // Writes the working values back, passing _HandleOnProgressUpdated so each
                        // commit pushes fresh progress.
                        reboot_needed_to_align = RestoreExpectedValues(AutoTuningHandler.TopLevelId, m_TuningFunctions, m_State.WorkingValues, m_State, _HandleOnProgressUpdated);
                    }
                    catch (Exception ex)
                    {
                        // A failed realignment ends the run: it is marked as a critical error,
                        // answer becomes false and no_more_attempts keeps the script loop from
                        // running.
                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_Exception, m_State.CurrentStage + 1) + String.Format(" ({0})", ex.ToString()));
                        m_State.CriticalErrorStopped = true;
                        // Don't want it to change later; the script is not run.
                        answer = false;
                        no_more_attempts = true;
                    }

                    // Refreshes the expected values after realignment, even when it threw, so the
                    // next boot is compared against what was actually committed.
                    CopyExpectedValuesOnReboot(m_State.ExpectedValuesOnReboot, m_TuningFunctions);

                    if (reboot_needed_to_align)
                    {
                        m_State.RestoreRebootRequested = true;
                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugTitle, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_AligningRequiresReboot);
                    }
                    else
                    {
                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugTitle, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_AligningNoReboot);
                        values_restored = true;
                    }

                    // Marks the aligned phase, so RebootRequested reports only the realignment
                    // reboot until the loop starts.
                    m_Lock.AcquireWriterLock(int.MaxValue);
                    m_StateWasAligned = true;
                    m_Lock.ReleaseWriterLock();
                }
                else
                {
                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugTitle, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_Restart);
                    // Restart current script 

                    ForceProgressUpdate(false);

                    m_State.Reset();
                    // Make sure we only update this after we have decremented!
                    no_more_attempts = m_State.AttemptsRemaining < 0;
                    if (!no_more_attempts)
                    {
                        // The restart begins from the system's present values: working and
                        // expected values are read again, and every stage is reset against the
                        // refreshed state.
                        CopyWorkingValues(m_State.WorkingValues, m_TuningFunctions);
                        CopyExpectedValuesOnReboot(m_State.ExpectedValuesOnReboot, m_TuningFunctions);
                        foreach (IAutoTuneStage stage in m_Script)
                        {
                            stage.Reset(m_State);
                        }
                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_RestartDone);
                        values_restored = true;
                    }
                    else
                    {
                        // Don't want it to change later
                        answer = false;
                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_NoMoreAttempts);
                    }
                }
            }
            else
            {
                // The boot matches what was expected, so any pending realignment request is
                // cleared and the script continues where it was.
                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_SystemBootedWithExpected);
                m_State.RestoreRebootRequested = false;
                values_restored = true;
            }

            ForceProgressUpdate(true);
            // ----------------------------------------

            #region script ... end-
            if (!no_more_attempts)
            {
                // The loop runs when no reboot is pending or the values are already in place. If
                // realignment needed a reboot, values_restored is false and RebootRequested
                // reports the state's flag, so the loop is skipped and Start returns null.
                if (!RebootRequested || values_restored)
                {
                    m_Lock.AcquireWriterLock(int.MaxValue);
                    m_StateWasAligned = false; // Start executing the script.
                    m_Lock.ReleaseWriterLock();

                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ContinueTuning);
                    ForceProgressUpdate(true);

                    try
                    {
                        // Each pass runs the current stage's Method once. A stage that returns
                        // neither done nor asking for a reboot is run again on the next pass,
                        // until it is done, asks for a reboot, or a stop is requested.
                        while (!m_Quit)
                        {
                            m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ContinueScript);
                            if (m_State.CurrentStage >= m_Script.Count)
                            {
                                m_Quit = true;
                                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ScriptComplete);
                            }
                            if (!m_Quit)
                            {
                                IAutoTuneStage stage = m_Script[m_State.CurrentStage];

                                // A stop skips a stage that has not started yet; the stop check
                                // after this block then ends the loop.
                                if (!stage.TimeStarted.HasValue && m_State.StopRequested)
                                {
                                    // Do not _start_ a stage if we've requested to _stop_ the stage.
                                }
                                else
                                {
                                    // Stage ids are the index plus one. They are assigned only to
                                    // stages not yet started, so a stage resumed after a reboot
                                    // keeps its id.
                                    uint unique_stage_id = ((uint)(m_State.CurrentStage + 1));
                                    if (!stage.TimeStarted.HasValue)
                                    {
                                        stage.AssignID(AutoTuningHandler.TopLevelId, unique_stage_id);
                                    }
                                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_TuningStageLoaded, unique_stage_id));
                                    try
                                    {
                                        // Subscribes for the duration of Method so the stage's own
                                        // progress reports reach the progress snapshot and
                                        // OnStageUpdate.
                                        stage.OnTaskInfoUpdated += new DelegateTaskProgressUpdate(_HandleOnProgressUpdated);
                                        if (delay_beyond_accounted_for > TimeSpan.Zero)
                                        {
                                            stage.IncreaseTimeRemaining(delay_beyond_accounted_for);
                                        }
                                        stage.Method(m_State);
                                        stage.OnTaskInfoUpdated -= new DelegateTaskProgressUpdate(_HandleOnProgressUpdated);
                                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_TuningStageUnloaded, unique_stage_id, stage.IsStageDone));
                                    }
                                    catch (Exception ex)
                                    {
                                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_Exception, unique_stage_id));

                                        m_State.CriticalErrorStopped = true;
                                        // Wrapped and rethrown to the outer catch, which logs it
                                        // and marks a critical error. Start then returns false
                                        // instead of throwing.
                                        throw new AutoTuneException(String.Format("Unhandled exception while running Stage {0} (stage_index={1}).",
                                            AutoTuningLogEntry.FormatAuthorID(stage.ID), m_State.CurrentStage), ex);
                                    }
                                    // Post-Condition Checks
                                    if (stage.IsStageDone)
                                    {
                                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_CheckingPostConditionErrors, m_State.CurrentStage));
                                        // When stage is done, require these checks to pass

                                        // a) RebootRequested is false
                                        if (stage.RebootRequested)
                                        {
                                            m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_PostConditionError4);
                                            throw new AutoTuneException("Stage cannot request a reboot if it is done.");
                                        }

                                        // b) If stage implements IAutoTuneStageSet, then 
                                        IAutoTuneStageSet stageset = stage as IAutoTuneStageSet;
                                        // For a stage that sets one item, it compares the
                                        // original, requested, last stable and live values.
                                        // Example: original 100, requested 110. Success requires
                                        // last stable 110 and failure requires 100; either way the
                                        // live value must equal last stable. When requested equals
                                        // original, the first two checks pass.
                                        if (stageset != null)
                                        {
                                            IInitializedSetting setting = m_TuningFunctions.RetrieveParameter(stageset.ItemId);
                                            if (stageset.IsSuccessful)
                                            {
                                                // i) if succeeded, either no change, or change to the state desired by stage
                                                if (stageset.RequestedValue.CompareTo(stageset.OriginalValue) != 0 &&
                                                    stageset.LastStableValue.CompareTo(stageset.RequestedValue) != 0)
                                                {
                                                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_PostConditionError1);
                                                    throw new AutoTuneException("Stage cannot be successful if LastStableValue != RequestedValue");
                                                }
                                            } else
                                            {
                                                // ii) if not succeeded, no change.
                                                if (stageset.RequestedValue.CompareTo(stageset.OriginalValue) != 0 &&
                                                    stageset.LastStableValue.CompareTo(stageset.OriginalValue) != 0)
                                                {
                                                    m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_PostConditionError2);
                                                    throw new AutoTuneException("Stage cannot be unsuccessful if something changed");
                                                }
                                            }

                                            // iii) LastStableValue is current value.
                                            if (stageset.LastStableValue.CompareTo(setting.Value) != 0)
                                            {
                                                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugProcedure, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_PostConditionError3);
                                                throw new AutoTuneException("Stage cannot be done if LastStableValue is not the same as the current setting's value.");
                                            }
                                        }

                                        // Call delegate
                                        if (m_OnStageUpdate != null)
                                        {
                                            try
                                            {
                                                m_OnStageUpdate(this, null, AutoTuningHandler.TopLevelId, true);
                                            }
                                            catch (Exception ex)
                                            {
                                                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, String.Format(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_Exception, AutoTuningLogEntry.FormatAuthorID(stage.ID)));
                                                throw new AutoTuneException(String.Format("Unhandled exception while calling OnStageUpdate during Stage {0}.", AutoTuningLogEntry.FormatAuthorID(stage.ID)), ex);
                                            }
                                        }
                                        // The stage index moves under the state lock.
                                        m_State.Lock();
                                        m_State.CurrentStage++;
                                        m_State.UnLock();
                                    }
                                    else if (stage.RebootRequested)
                                    {
                                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.DebugTitle, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_RebootRequested);
                                        // Ends the loop with answer unset and the stage not past
                                        // the end, so the outcome section is skipped and Start
                                        // returns null for the reboot.
                                        m_Quit = true;
                                    }
                                }
                            }
                            // Checked after every pass, including one that skipped starting a
                            // stage. The starting state is restored only when the configuration
                            // asks for it.
                            if (m_State.StopRequested)
                            {
                                m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ScriptStopped);
                                m_Quit = true;

                                if (m_Config.RestoreStateAtStartOnATStop)
                                {
                                    _RestoreStateAtStart();
                                } // End if restoring
                            }
                            // Progress is pushed after every pass with safe_to_save true.
                            ForceProgressUpdate(true);
                        }

                    }
                    catch (Exception ex)
                    {

                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_Exception, m_State.CurrentStage + 1);
                        sb.AppendFormat(" ({0})", ex.ToString());

                        m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, sb.ToString());

                        // Errors from stages, post-condition checks or OnStageUpdate all end here.
                        // The run is marked as a critical error, which turns the answer into false
                        // below.
                        m_State.CriticalErrorStopped = true;
                    }
                    #endregion

                    #region ending script

                    // The outcome is decided only when all stages have run and no earlier phase
                    // fixed the answer. The run succeeds unless some stage that is not optional
                    // was unsuccessful. An end snapshot and a summary of changes are logged.
                    if (m_State.CurrentStage >= m_Script.Count && !answer.HasValue)
                    {
                        // Determine Success or Not
                        bool continue_as_is = false;
                        foreach (IAutoTuneStage stage in m_Script)
                        {
                            if (!stage.IsSuccessful && !stage.IsOptional)
                            {
                                continue_as_is = true;
                                break;
                            }
                        }
                        answer = new bool?(!continue_as_is);

                        snapshot = m_TuningFunctions.GetSystemStateSnapshot(false);
                        m_State.SnapshotAtEnd = snapshot;
                        _AddLogEntrySystemSnapshot(snapshot, false);
                        _AddLogEntryWhatChanged(m_State.SnapshotAtStart, m_State.SnapshotAtEnd);

                        if (answer.Value)
                        {
                            m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ScriptSuccess);
                        }
                        else
                        {
                            m_State.AddLogEntry(AutoTuningHandler.TopLevelId, AutoTuneLogEntryTypes.Debug, Intel.PerfTune.CmdHandler.Properties.Resources.AutoTuning_ScriptFailed);
                        }
                    }

                    // A stop or a critical error forces false, even after a success was computed
                    // above.
                    if (m_State.StopRequested)
                    {
                        answer = new bool?(false);
                        m_State.StopRequestedDone = true;
                    }
                    if (m_State.CriticalErrorStopped)
                    {
                        answer = new bool?(false);
                    }

                    // A null snapshot means the outcome section did not run, for example on a
                    // stop, a reboot or an error. Both current and next-boot values are then
                    // logged, so the log shows what the next boot is expected to bring.
                    if (snapshot == null)
                    {
                        snapshot = m_TuningFunctions.GetSystemStateSnapshot(false);
                        _AddLogEntrySystemSnapshot(snapshot, false);
                        snapshot = m_TuningFunctions.GetSystemStateSnapshot(true);
                        _AddLogEntrySystemSnapshot(snapshot, true);
                    }
                    #endregion
                }
            }

            // Only a decided run records its completion time and releases the app mutex. A run
            // paused for a reboot keeps holding it.
            if (answer.HasValue)
            {
                m_State.TimeScriptCompleted = DateTime.Now;
                PerfTuneAppMutex.ReleaseLock();
            }

            ForceProgressUpdate(true);

            // Cleared last, under the engine lock; Dispose is polling this flag and waits for it.
            m_Lock.AcquireWriterLock(int.MaxValue);
            try
            {
                m_Started = false;
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }

            return answer;
        }

        protected virtual void _RestoreStateAtStart()
        {
            // Copies the starting profile into manual tuning. With the Single flag set, the
            // profile is committed, RebootRequested will report true, and nothing is applied.
            // Otherwise, with the Multiple flag set, it is applied. With neither flag set, nothing
            // is sent.
            m_PerfTune.ManualTune.CopyInputFrom(m_State.StateAtStart, false);
            if ((m_PerfTune.ManualTune.DirtyFlags & DirtyFlags.Single) == DirtyFlags.Single)
            {
                m_PerfTune.CommitManualTune();
                m_StopRestoreRebootRequested = true;
                return;
            }
            if ((m_PerfTune.ManualTune.DirtyFlags & DirtyFlags.Multiple) == DirtyFlags.Multiple)
            {
                m_PerfTune.ApplyManualTune();
            }
        }

        protected void _HandleOnProgressUpdated(IAutoTuneStage sender_stage, ICollection<uint> sender_id, bool safe_to_save)
        {
            // Serializes progress rebuilding, so stage callbacks and ForceProgressUpdate from
            // different threads do not interleave. Subscribers run inside the lock, and a null
            // sender id is replaced by the top-level id.
            lock (m_LockUpdater)
            {
                m_ATP = _GetAutoTuningProgress();
                m_PerfTune.UpdateAutoTuningProgress(m_ATP);

                if (m_OnStageUpdate != null)
                {
                    if (sender_id != null)
                    {
                        m_OnStageUpdate(this, sender_stage, sender_id, safe_to_save);
                    }
                    else
                    {
                        m_OnStageUpdate(this, sender_stage, AutoTuningHandler.TopLevelId, safe_to_save);
                    }
                }
            }
        }

        // LockUpdater
        [NonSerialized]
        protected object m_LockUpdater = new object();

        /// <summary>
        /// Pushes a progress update as if it came from the engine itself; safe_to_save is passed on
        /// to OnStageUpdate subscribers.
        /// </summary>
        public void ForceProgressUpdate(bool safe_to_save)
        {
            _HandleOnProgressUpdated(null, AutoTuningHandler.TopLevelId, safe_to_save);
        }

        /// <summary>
        /// Only sets the stop flag. The running loop acts on it after its current pass. A progress
        /// update is pushed only on the first call, while no stop was pending.
        /// </summary>
        public virtual void Stop()
        {
            bool trigger_progress_update = false;

            // -----------------------------
            m_Lock.AcquireWriterLock(int.MaxValue);
            try
            {

                if (m_State != null && !m_State.StopRequested)
                {
                    m_State.StopRequested = true;
                    trigger_progress_update = true;
                }
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
            // -----------------------------

            if (trigger_progress_update)
            {
                ForceProgressUpdate(true);
            }
        }

        public bool RebootRequested
        {
            get
            {
                // The order of checks decides the result. No script or a finished script gives
                // false, a committed start-state restore gives true, and a null stage gives false.
                // In the aligned phase only the realignment flag counts; otherwise the stage's
                // request or the realignment flag does.
                m_Lock.AcquireReaderLock(int.MaxValue);
                try
                {
                    if (m_Script == null)
                    {
                        return false;
                    }
                    else if (m_State.CurrentStage >= m_Script.Count)
                    {
                        return false;
                    }
                    else if (m_StopRestoreRebootRequested)
                    {
                        return true;
                    }
                    else if (m_Script[m_State.CurrentStage] == null)
                    {
                        return false;
                    }
                    else
                    {
                        if (m_StateWasAligned)
                        {
                            return m_State.RestoreRebootRequested;
                        }
                        else
                        {
                            return m_Script[m_State.CurrentStage].RebootRequested || m_State.RestoreRebootRequested;
                        }
                    }
                }
                finally
                {
                    m_Lock.ReleaseReaderLock();
                }
            }
        }

        public ITuningFunctions TuningFunctions
        {
            get
            {
                return m_TuningFunctions;
            }
        }

        /// <summary>
        /// The tuning functions and reporting interface are not serialized, so this must be called
        /// after loading and before Start. Stages that implement the restorable interface get the
        /// tuning functions back as well.
        /// </summary>
        public void RestorePostDeserialize(ITuningFunctions tuning_functions, Intel.PerfTune.FullControl.IPerfTune for_auto_tune_progress)
        {
            m_TuningFunctions = tuning_functions;
            m_PerfTune = for_auto_tune_progress;
            
            int count = m_Script.Count;
            for (int i = 0; i < count; i++)
            {
                IAutoTuneStageRestorable stage = m_Script[i] as IAutoTuneStageRestorable;
                if (stage != null)
                {
                    stage.RestoreState(tuning_functions);
                }
            }
        }

        /// <summary>
        /// Invoked from _HandleOnProgressUpdated on every progress update and by Start after each
        /// finished stage.
        /// </summary>
        private DelegateStage m_OnStageUpdate;

        public event DelegateStage OnStageUpdate
        {
            // Synchronized accessors lock on the engine instance, so adding and removing handlers
            // from several threads do not lose updates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnStageUpdate += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnStageUpdate -= value;
            }
        }

        #endregion

        #region ILockableResource Members

        /// <summary>
        /// These use the same lock that Start, Stop, Dispose and RebootRequested take internally,
        /// so an outside holder of the writer lock blocks them.
        /// </summary>
        public virtual void AcquireReaderLock(int millisecond_timeout)
        {
            m_Lock.AcquireReaderLock(millisecond_timeout);
        }

        public virtual void ReleaseReaderLock()
        {
            m_Lock.ReleaseReaderLock();
        }

        public virtual void AcquireWriterLock(int millisecond_timeout)
        {
            m_Lock.AcquireWriterLock(millisecond_timeout);
        }

        public virtual void ReleaseWriterLock()
        {
            m_Lock.ReleaseWriterLock();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// If a script is running, it requests a stop, then releases the lock so Start can clear
        /// m_Started under it. It polls every 500 ms, takes the lock back, and drops the script and
        /// state. The wait has no timeout, so it lasts as long as Start keeps running.
        /// </summary>
        public virtual void Dispose()
        {
            m_Lock.AcquireWriterLock(int.MaxValue);
            try
            {
                if (!m_Disposed)
                {
                    if (m_Started)
                    {
                        this.Stop();
                        m_Lock.ReleaseWriterLock();

                        while (m_Started)
                        {
                            Thread.Sleep(500);
                        }

                        m_Lock.AcquireWriterLock(int.MaxValue);
                    }

                    // DestroyManagedResources
                    m_Script = null;
                    m_State = null;

                    m_Disposed = true;
                }
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The state is read using the runtime type recorded beside it, and the typeof(object)
        /// marker means it was null. Fields marked NonSerialized get their initializers; the tuning
        /// functions and reporting interface stay null until RestorePostDeserialize.
        /// LastLogEntryBeforeResume is not among the keys and starts at -1.
        /// </summary>
        protected AbstractAutoTuneEngine(SerializationInfo info, StreamingContext context) 
        {
            m_Quit = (bool)info.GetValue("m_Quit", typeof(bool));
            m_ATP = (AutoTuningProgress)info.GetValue("m_ATP", typeof(AutoTuningProgress));
            m_Script = (List<IAutoTuneStage>)info.GetValue("m_Script", typeof(List<IAutoTuneStage>));
            m_Config = (AutoTuneConfig)info.GetValue("m_Config",typeof(AutoTuneConfig));

            Type state_type = (Type)info.GetValue("m_State.Type", typeof(Type));
            if (state_type != typeof(object))
            {
                m_State = (IAutoTuneState)info.GetValue("m_State", state_type);
            }
        }

        /// <summary>
        /// The state's concrete type is stored separately so the deserialization constructor can
        /// ask for that exact type.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_Quit", m_Quit);
            info.AddValue("m_ATP", m_ATP);
            info.AddValue("m_Script", m_Script);
            info.AddValue("m_Config", m_Config);
            if (m_State == null)
            {
                info.AddValue("m_State.Type", typeof(object));
            }
            else
            {
                info.AddValue("m_State.Type", m_State.GetType());
                info.AddValue("m_State", m_State);
            }
        }

        #endregion

        #region Static Helper Functions

        /// <summary>
        /// Items known to ItemId come first, in enum order; any other keys follow in dictionary
        /// order. Output takes the form "Label [a = 1, b = 2]", with null values printed as null.
        /// An empty dictionary gives just the label and empty brackets.
        /// </summary>
        public static string GetSystemStateDictionaryString(IDictionary<string, IComparable> dictionary, bool snapshot_on_next_boot)
        {
            StringBuilder sb = new StringBuilder();

            List<string> already_added = new List<string>(dictionary.Count);
            string lid;
            foreach (ItemId id in Enum.GetValues(typeof(ItemId)))
            {
                // Uses the two-argument overload, which may yield different strings from the
                // one-argument form used in the change summary; keys must match this form to be
                // placed in enum order.
                lid = ItemIdUtil.GetLocalizedItemIdString(id, false);
                if (dictionary.ContainsKey(lid) && !already_added.Contains(lid))
                {
                    already_added.Add(lid);
                }
            }
            if (already_added.Count < dictionary.Count)  // Make sure nothing's missing...
            {
                foreach (string id_str in dictionary.Keys)
                {
                    if (!already_added.Contains(id_str))
                    {
                        already_added.Add(id_str);
                    }
                }
            }

            int counter = 0;
            if (snapshot_on_next_boot)
            {
                sb.AppendFormat("{0} [", Intel.PerfTune.CmdHandler.Properties.Resources.ExpectedtSystemStateOnNextBoot);
            }
            else
            {
                sb.AppendFormat("{0} [", Intel.PerfTune.CmdHandler.Properties.Resources.CurrentSystemState);
            }
            IComparable val;
            foreach (string key_str in already_added)
            {
                val = dictionary[key_str];
                sb.AppendFormat("{0}{1} = {2}", counter == 0 ? "" : ", ", key_str, val != null ? val.ToString() : "null");
                ++counter;
            }

            sb.Append("]");

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Replaces the configuration without taking a lock; later reads, such as stop handling or
        /// the next resume timing, use the new values.
        /// </summary>
        public virtual void UpdateConfig(AutoTuneConfig config)
        {
            m_Config = config;
        }

        #region IAutoTuneScriptEngine Members

        /// <summary>
        /// Lists the tuning-time choices a subclass offers for the given input.
        /// </summary>
        public abstract ReadOnlyCollection<TimeSpan> GetAvailableTuningTimes(Intel.PerfTune.FullControl.IAutoTune input);

        /// <summary>
        /// Builds the stage list for the given input; the result is meant to be assigned to Script
        /// before Start.
        /// </summary>
        public abstract IList<IAutoTuneStage> Generate(IAutoTuneInput input);

        #endregion
    }
}
