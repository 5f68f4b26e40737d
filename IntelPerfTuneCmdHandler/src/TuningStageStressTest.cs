/*
 * Runs a CPU or memory stress test as one auto-tune stage for a set time and records whether it
 * passed. The test object is a custom one loaded from a registry path if one loads, and a built-in
 * default otherwise. _StageMethod logs a start message, subscribes to processor thermal throttle
 * events, starts the test and blocks on Join. A throttle event sets a flag and stops the test; the
 * run then fails and sleeps for a cool-down. The tuning functions are not serialized, so
 * RestoreState must supply them before _StageMethod runs, or it throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Threading;
using Intel.PerfTune.Public;
using Intel.PerfTune.CmdHandler.Properties;
using StressTestWrapper;
using System.Runtime.Serialization;


namespace Intel.PerfTune.CmdHandler
{
    [Serializable()]
    public sealed class TuningStageStressTest : AbstractAutoTuneStage, IAutoTuneStageTest, ISerializable
    {
        /// <summary>
        /// The CpuMemory mode looks up a custom test under the memory path; every other mode, Disk
        /// included, uses the CPU path below.
        /// </summary>
        const string REG_PATH_CUST_CPU = @"SOFTWARE\Intel\XTUservice\CustStressTest_CPU";
        const string REG_PATH_CUST_MEM = @"SOFTWARE\Intel\XTUservice\CustStressTest_Memory";

        /// <summary>
        /// Reset sets this to 0; when the base stage method fails it is set to the task count,
        /// marking the stage as past its last task.
        /// </summary>
        int m_TaskIndex;
        private List<string> m_Tasks = new List<string>();
        StressTestWrapper.IStressTest m_Test;
        TestingModes m_Mode;
        Thread m_MonitorThread;
        IAutoTuneState m_State;
        /// <summary>
        /// Set by the throttle handler while the test runs, and read only after Join returns, so it
        /// counts as a failure of the run just finished.
        /// </summary>
        bool m_ThrottleFailure = false;
        /// <summary>
        /// Cool-down in seconds; the constructors replace this default.
        /// </summary>
        int m_ThrottleCoolDownTime = 120;

        /// <summary>
        /// Not written to the stream; after deserialization it stays null until RestoreState is
        /// called.
        /// </summary>
        [NonSerialized]
        ITuningFunctions m_TuningFunctions = null;

        /************************** Serializing stuff - BEGIN *******************************/
        /******************** your code must be within these markers ************************/
        private TuningStageStressTest(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Each key read here must match a key written in GetObjectData.
            m_TaskIndex = info.GetInt32("m_TaskIndex");
            m_Tasks     = (List<string>) info.GetValue("m_Tasks",typeof(List<string>));
            m_Mode      = (TestingModes) info.GetValue("m_Mode", typeof(TestingModes));
            // m_ThrottleFailure is carried across serialization, and it is cleared by Reset.
            m_ThrottleFailure = info.GetBoolean("m_ThrottleFailure");
            m_ThrottleCoolDownTime = info.GetInt32("m_ThrottleCoolDownTime");
            // The test object is rebuilt from m_Mode, so m_Mode must already be read above.
            StressTestInit();
            //event handler for throttling not serialized. Must be restored after deserialization
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            
            info.AddValue("m_TaskIndex", m_TaskIndex);
            info.AddValue("m_Tasks", m_Tasks);
            info.AddValue("m_Mode", m_Mode);
            info.AddValue("m_ThrottleFailure", m_ThrottleFailure);
            info.AddValue("m_ThrottleCoolDownTime", m_ThrottleCoolDownTime);

            // Rebuilds the stress test object because it is not written to the stream; this runs
            // on the serializing side, and the deserializing constructor builds the copy's own.
            StressTestInit();
             
        }

        /***************************** Serializing stuff - END ******************************/

        public TuningStageStressTest( bool isCritical ,  NormativeTaskTimes taskTimes, ITuningFunctions tuningFunctions, TimeSpan testTime, TestingModes mode, int throttleCoolDown) :
            base(isCritical,taskTimes, Resources.ScriptLineMessage_StressTest, false)
        {
            m_Mode     = mode;
            // The test duration passed to Start and shown in the start message; both cast it to
            // TimeSpan, so it must hold a value.
            m_TotalRequiredTime = testTime;
            m_ThrottleCoolDownTime = throttleCoolDown;
            m_TuningFunctions = tuningFunctions;

            StressTestInit();

            // Starts the stage with task index 0 and the throttle flag cleared.
            Reset(null);
        }


        /// <summary>
        /// Picks the test object from m_Mode. A null result from the custom loader falls back to
        /// the default test for that mode. Modes not listed share the CPU branch.
        /// </summary>
        private void StressTestInit()
        {
            // check if a custom stress test is provided from registry and try to load it
            switch (m_Mode)
            {
                case TestingModes.CpuMemory:
                    m_Test = StressTestCustom.LoadCustomStressTest(REG_PATH_CUST_MEM);
                    if (m_Test == null)
                    {
                        // if not just instatiate the default stress test
                        m_Test = new StressTestMemory();
                    }
                    
                    break;

                case TestingModes.Cpu:
                case TestingModes.Disk:
                default:
                    m_Test = StressTestCustom.LoadCustomStressTest(REG_PATH_CUST_CPU);
                    if (m_Test == null)
                    {
                        m_Test = new StressTestCpu();
                    }
                    break;
            }
        }

        public override int TaskIndex
        {
            get { return m_TaskIndex; }
        }

        public override ReadOnlyCollection<string> KnownTaskDescriptions
        {
            get { return m_Tasks.AsReadOnly(); }
        }

        /// <summary>
        /// Zero until m_TimeStarted is set; otherwise the local-clock time since the start,
        /// measured in ticks.
        /// </summary>
        private TimeSpan _ElapsedTime
        {
            get 
            {
                TimeSpan elapsed = TimeSpan.FromSeconds(0);
                if (m_TimeStarted.HasValue)
                {
                    DateTime now    = DateTime.Now;
                    elapsed         = TimeSpan.FromTicks(now.Ticks - m_TimeStarted.Value.Ticks);
                }

                return elapsed;
            }
        }        

        /// <summary>
        /// Null when there is no estimated total. A negative remainder is clamped, so a 10-minute
        /// estimate with 12 minutes elapsed reports zero rather than minus 2 minutes.
        /// </summary>
        public override TimeSpan? EstimatedTimeRemaining
        {
            get 
            {
                TimeSpan? remaining     = null;
                TimeSpan? testDuration  = EstimatedTotalTime;
                TimeSpan elapsed        = _ElapsedTime;

                if (testDuration.HasValue)
                {
                    TimeSpan rem = testDuration.Value - elapsed;
                    remaining = rem.Ticks < 0 ? TimeSpan.Zero : rem;
                }

                return remaining;
            }
        }

        /// <summary>
        /// Every task index gets the whole estimated time. Casting a null estimate throws
        /// InvalidOperationException.
        /// </summary>
        public override TimeSpan GetTaskTime(int task_index)
        {
            return (TimeSpan)EstimatedTotalTime;
        }

        public override DateTime? GetTaskTimeStarted(int task_index)
        {
            return TimeStarted;
        }

        public override void Reset(IAutoTuneState state)
        {
            base.Reset(state);
            m_TaskIndex = 0;
            m_ThrottleFailure = false;
        }

        public override bool RebootRequested
        {
            get { return false; }
        }

        #region ICloneable Members

        /// <summary>
        /// Builds a fresh stage through the public constructor, so the copy starts reset and gets
        /// its own test object. It shares this stage's tuning functions reference.
        /// </summary>
        public object Clone()
        {
            return new TuningStageStressTest(m_IsCritical, this.m_NormativeTaskTimes,
                m_TuningFunctions,(TimeSpan) this.EstimatedTotalTime, this.m_Mode, this.m_ThrottleCoolDownTime);
        }

        /// <summary>
        /// Same as Clone, but with a caller-chosen test duration.
        /// </summary>
        public IAutoTuneStageTest Clone(TimeSpan testTime)
        {
            return new TuningStageStressTest(m_IsCritical, this.m_NormativeTaskTimes, 
                m_TuningFunctions, testTime, this.m_Mode, this.m_ThrottleCoolDownTime);
        }

        #endregion

        /// <summary>
        /// Restore the vital functions for the stage operation, which may have been lost after, for example,
        /// a serialize/deserialize operation.
        /// </summary>
        /// <param name="tuning_functions"></param>
        public void RestoreState(ITuningFunctions tuning_functions)
        {
            m_TuningFunctions = tuning_functions;
        }

        private string _GetStartMessage()
        {
            StringBuilder startMessage = new StringBuilder();
                
            // Disk mode reuses the CPU wording. Any mode not listed throws here, even though
            // StressTestInit accepts it.
            switch (m_Mode)
            {
                case TestingModes.Cpu:
                case TestingModes.Disk:
                    startMessage.Append(
                    string.Format(Resources.TuningStage_StressTestCpuStart,
                    ((TimeSpan)m_TotalRequiredTime).ToString()));
                    break;
                case TestingModes.CpuMemory:
                    startMessage.Append(
                        string.Format(Resources.TuningStage_StressTestMemStart,
                        ((TimeSpan)m_TotalRequiredTime).ToString()));
                    break;
                default:
                    throw (new Exception("Unhandled test mode: " + m_Mode));
            }

            return startMessage.ToString();
        }

        private string _GetStopMessage()
        {            
            string msgStop = "";
            switch (m_Mode)
            {
                case TestingModes.Cpu:
                case TestingModes.Disk:
                    msgStop = Resources.TuningStage_StressTestCpuCompleted;
                    break;
                case TestingModes.CpuMemory:
                    msgStop = Resources.TuningStage_StressTestMemCompleted;
                    break;
                default:
                    throw (new Exception("Unhandled test mode: " + m_Mode));
            }

            return msgStop;
        }

        #region Throttle events
        /// <summary>
        /// Raised from the tuning functions while the test runs. The flag is set before Stop, so
        /// the code after Join sees it. Events that arrive when no test object exists are ignored.
        /// </summary>
        private void _OnProcThermalThrottle(ITuningFunctions sender)
        {
            if (m_Test != null)
            {
                m_ThrottleFailure = true;
                m_Test.Stop();
            }
        }

        private void _SubscribeToThrottleEvents()
        {
            // Needs m_TuningFunctions to be non-null, which _StageMethod checks before this is
            // reached.
            m_TuningFunctions.OnProcessorThermalThrottle += _OnProcThermalThrottle;
        }

        private void _UnsubscribeFromThrottleEvents()
        {
            m_TuningFunctions.OnProcessorThermalThrottle -= _OnProcThermalThrottle;
        }
        #endregion

        protected override bool _StageMethod(IAutoTuneState state)
        {
            // Guards against a deserialized stage whose tuning functions were never passed back
            // through RestoreState.
            if (m_TuningFunctions == null)
                throw new InvalidOperationException("Tuning functions interface not correctly restored.");

            bool retVal = base._StageMethod(state);
                        
            // Logged before the base result is checked, so the start message appears even when the
            // stage is skipped.
            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Instruction, _GetStartMessage());
            m_State = state;
            if (retVal)
            {
                m_TimeStarted = DateTime.Now; // this is used to show the time elapsed on the status progress bar
                // so it must be updated as soon as possible
                m_IsSuccessful = false;
                // Reports the task as not yet successful while the test runs.
                _FireOnTaskInfoUpdated(this.ID, m_IsSuccessful);

                // start the stress test
                _SubscribeToThrottleEvents();

                // stopping the test is now handled there
                m_Test.Start((TimeSpan)m_TotalRequiredTime);

                // wait for the stress test to end - 
                m_Test.Join();
                // Detached once the test has ended, so later throttle events no longer touch this
                // stage.
                _UnsubscribeFromThrottleEvents();

                // if thermal throttle failure,
                // fail, and sleep for [m_ThrottleCoolDownTime] seconds
                if (m_ThrottleFailure == true)
                {
                    // The message includes the cool-down in seconds.
                    state.AddLogEntry(this.m_ID, AutoTuneLogEntryTypes.Debug, String.Format(Resources.TuningStage_StressTestThrottleFailure, m_ThrottleCoolDownTime.ToString()));
                    this._FireOnTaskInfoUpdated(this.ID, this.m_IsSuccessful);
                    // Blocks the stage thread for the whole cool-down, for example 120 seconds
                    // with the default.
                    Thread.Sleep(TimeSpan.FromSeconds(m_ThrottleCoolDownTime));
                }

                // A throttle forces failure whatever the test itself reported.
                m_IsSuccessful = (m_ThrottleFailure == true) ? false : m_Test.TestSuccess;

                m_IsStageDone = true;
            }
            else
            {
                // When the base stage method fails, the test never runs and the stage is marked
                // done and failed.
                m_TaskIndex = KnownTaskDescriptions.Count;
                m_IsStageDone = true;
                m_IsSuccessful = false;
            }

            if (m_IsSuccessful)
            {
                state.AddLogEntry(this.m_ID, AutoTuneLogEntryTypes.Debug, Resources.TuningStage_StressTestEnd_Pass);
            }
            else
            {
                state.AddLogEntry(this.m_ID, AutoTuneLogEntryTypes.Debug, Resources.TuningStage_StressTestEnd_Fail);
            }

            // The stop message is logged on both paths, as an EnergyStats entry.
            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.EnergyStats, _GetStopMessage());

            // Returns the base stage result, not the test outcome; the pass or fail result is held
            // in m_IsSuccessful.
            return retVal;
        }        
    }
}
