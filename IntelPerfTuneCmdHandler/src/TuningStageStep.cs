using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Runtime.Serialization;

using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.CmdHandler
{

    
    /// <summary>
    /// Stage which steps a value in the system.  This stage converges
    /// on a value which produces stable results (or the max/min supported
    /// value if applicable) using the algorithm defined by StepSetting.
    /// </summary>
    /// <remarks>
    /// The MaxStepSize is the maximum step size jump that is permitted for
    /// stepping.  A value of 0 is considered illegal.
    /// </remarks>
    [Serializable]
    public sealed class TuningStageStep : AbstractTuningStageSetting, IAutoTuneStageStep
    {
        /// <summary>
        /// Gets the task index.
        /// </summary>
        /// <value>The task index.</value>
        public override int TaskIndex
        {
            get
            {
                if (m_CurrentSetStage != null)
                {
                    return m_CompletedTasks.Count + m_CurrentSetStage.TaskIndex;
                }
                else
                {
                    return m_CompletedTasks.Count;
                }
            }
        }

        /// <summary>
        /// Gets the task names.  This is identical to the
        /// StepStage but with whatever stage is in CurrentSetStage
        /// appended to the list
        /// </summary>
        /// <value>The task names.</value>
        public override ReadOnlyCollection<string> KnownTaskDescriptions
        {
            get
            {
                List<string> task_names;

                if (m_CurrentSetStage != null)
                {
                    task_names = new List<string>(m_CompletedTasks.Count + m_CurrentSetStage.KnownTaskDescriptions.Count);

                    task_names.AddRange(m_CompletedTasks);
                    task_names.AddRange(m_CurrentSetStage.KnownTaskDescriptions);
                }
                else
                {
                    // The completed list itself is wrapped and not a copy. The read-only view
                    // reflects later additions.
                    task_names = m_CompletedTasks;
                }

                return task_names.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the size of the max step.
        /// </summary>
        /// <value>The size of the max step.</value>
        public int MaxStepSize
        {
            get { return m_MaxStepSizeApplySupported; }
        }

        /// <summary>
        /// Gets the final min max.
        /// </summary>
        /// <value>The final min max.</value>
        public IComparable FinalMinMax
        {
            get { return m_FinalMinMax; }
        }


        /// <summary>
        /// Gets the estimated total task count.  Either there is at least one initial step,
        /// or there are two initial steps to test the minimum and maximum values.
        /// However, there could be more steps later, depending on the results.
        /// </summary>
        /// <value>The estimated total task count.</value>
        public override int EstimatedTotalTaskCount
        {
            get
            {
                if (m_CurrentSetStage == null)
                {
                    return m_CompletedTasks.Count;
                }
                else
                {
                    // The larger of the two is reported, so the shown total does not drop below
                    // the first forecast while inner stages remain.
                    if (m_InitialPredictionRemainingTasks > m_CurrentSetStage.EstimatedTotalTaskCount)
                    {
                        return m_CompletedTasks.Count + m_InitialPredictionRemainingTasks;
                    }
                    else
                    {
                        return m_CompletedTasks.Count + m_CurrentSetStage.EstimatedTotalTaskCount;
                    }
                }
            }
        }
        private int m_MaxStepSizeApplySupported;
        private int m_MaxStepSizeApplyUnsupported;
        private int m_NumberValuesRequireReboot;

        /// <summary>
        /// The Highest value from which we will stop testing
        /// </summary>
        private IComparable m_OriginalBound;

        private IComparable m_ExtremeStartValue;

        /// <summary>
        /// This is the upper bound for the next value we test.
        /// </summary>
        private IComparable m_UpperBound;
        /// <summary>
        /// This is the lower bound for the next value we test.
        /// </summary>
        private IComparable m_LowerBound;

        /// <summary>
        /// The resultant minimum that can acceptably be used.
        /// </summary>
        private IComparable m_FinalMinMax;
        private IComparable m_ValueAtStageStart;

        /// <summary>
        /// Current stage we are running to test a certain value
        /// </summary>
        private TuningStageSet m_CurrentSetStage;
        private int m_InitialPredictionRemainingTasks;
        private TimeSpan m_EstimatedTimePerInnerStage;
        private bool m_SkipApply;
        private int m_NumStagesCreated;
        private TimeSpan m_QuitAfter = new TimeSpan(Int64.MaxValue);
        private List<string> m_CompletedTasks = new List<string>();

        /// <summary>
        /// Serialize the structure passed (with reflection)
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("m_MaxStepSizeApplySupported", m_MaxStepSizeApplySupported);
            info.AddValue("m_MaxStepSizeApplyUnsupported", m_MaxStepSizeApplyUnsupported);
            info.AddValue("m_NumberValuesRequireReboot", m_NumberValuesRequireReboot);
            info.AddValue("m_QuitAfter", m_QuitAfter);

            // A null field is written as only a type entry of Object. The constructor below uses
            // that marker to skip reading the value, so both sides must keep the same key names
            // and the same sentinel.
            if (m_OriginalBound == null)
            {
                info.AddValue("m_OriginalBound.Type", typeof(Object));
            }
            else
            {
                info.AddValue("m_OriginalBound.Type", m_OriginalBound.GetType());
                info.AddValue("m_OriginalBound", m_OriginalBound);
            }

            if (m_ExtremeStartValue == null)
            {
                info.AddValue("m_ExtremeStartValue.Type", typeof(Object));
            }
            else
            {
                info.AddValue("m_ExtremeStartValue.Type", m_ExtremeStartValue.GetType());
                info.AddValue("m_ExtremeStartValue", m_ExtremeStartValue);
            }

            // The bounds are written with no null check. They must be set before serialization, as
            // the init method does through its bound selection.
            info.AddValue("m_UpperBound.Type", m_UpperBound.GetType());
            info.AddValue("m_UpperBound", m_UpperBound);
            info.AddValue("m_LowerBound.Type", m_LowerBound.GetType());
            info.AddValue("m_LowerBound", m_LowerBound);


            if (m_FinalMinMax == null)
            {
                info.AddValue("m_FinalMinMax.Type", typeof(Object));
            }
            else
            {
                info.AddValue("m_FinalMinMax.Type", m_FinalMinMax.GetType());
                info.AddValue("m_FinalMinMax", m_FinalMinMax);
            }

            if (m_ValueAtStageStart == null)
            {
                info.AddValue("m_ValueAtStageStart.Type", typeof(Object));
            }
            else
            {
                info.AddValue("m_ValueAtStageStart.Type", m_ValueAtStageStart.GetType());
                info.AddValue("m_ValueAtStageStart", m_ValueAtStageStart);
            }

            info.AddValue("m_CurrentSetStage", m_CurrentSetStage);
            info.AddValue("m_CompletedTasks", m_CompletedTasks);
            info.AddValue("m_InitialPredictionRemainingTasks", m_InitialPredictionRemainingTasks);
            info.AddValue("m_EstimatedTimePerInnerStage", m_EstimatedTimePerInnerStage);
            info.AddValue("m_SkipApply", m_SkipApply);
            info.AddValue("m_NumStagesCreated", m_NumStagesCreated);
        }

        /// <summary>
        /// needed for deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private TuningStageStep(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            m_MaxStepSizeApplySupported = info.GetInt32("m_MaxStepSizeApplySupported");
            m_MaxStepSizeApplyUnsupported = info.GetInt32("m_MaxStepSizeApplyUnsupported");
            m_NumberValuesRequireReboot = info.GetInt32("m_NumberValuesRequireReboot");
            m_QuitAfter = (TimeSpan)info.GetValue("m_QuitAfter", typeof(TimeSpan));

            // The stored runtime type is read first so each IComparable field comes back as its
            // original boxed type and not as an untyped object.
            Type t = (Type)info.GetValue("m_OriginalBound.Type", typeof(Type));

            if (t != typeof(Object))
            {
                m_OriginalBound = (IComparable)info.GetValue("m_OriginalBound", t);
            }


            t = (Type)info.GetValue("m_ExtremeStartValue.Type", typeof(Type));

            if (t != typeof(Object))
            {
                m_ExtremeStartValue = (IComparable)info.GetValue("m_ExtremeStartValue", t);
            }

            t = (Type)info.GetValue("m_UpperBound.Type", typeof(Type));
            m_UpperBound = (IComparable)info.GetValue("m_UpperBound", t);
            t = (Type)info.GetValue("m_LowerBound.Type", typeof(Type));
            m_LowerBound = (IComparable)info.GetValue("m_LowerBound", t);

            t = (Type)info.GetValue("m_FinalMinMax.Type", typeof(Type));

            if (t != typeof(Object))
            {
                m_FinalMinMax = (IComparable)info.GetValue("m_FinalMinMax", t);
            }

            t = (Type)info.GetValue("m_ValueAtStageStart.Type", typeof(Type));
            if (t != typeof(Object))
            {
                m_ValueAtStageStart = (IComparable)info.GetValue("m_ValueAtStageStart", t);
            }

            m_CurrentSetStage = (TuningStageSet)info.GetValue("m_CurrentSetStage", typeof(TuningStageSet));
            m_CompletedTasks = (List<string>)info.GetValue("m_CompletedTasks", typeof(List<string>));
            m_InitialPredictionRemainingTasks = (int)info.GetValue("m_InitialPredictionRemainingTasks", typeof(int));
            m_EstimatedTimePerInnerStage = (TimeSpan)info.GetValue("m_EstimatedTimePerInnerStage", typeof(TimeSpan));
            m_SkipApply = info.GetBoolean("m_SkipApply");
            m_NumStagesCreated = info.GetInt32("m_NumStagesCreated");
        }

        /// <summary>
        /// Basic function to init the stage
        /// </summary>
        /// <param name="apply_supported_max_step"></param>
        /// <param name="apply_unsupported_max_step"></param>
        /// <param name="num_values_that_require_reboot"></param>
        /// <param name="extreme_start_value"></param>
        /// <param name="bound"></param>
        /// <param name="quit_after"></param>
        private void _InitTuningStageStep
        (
            int apply_supported_max_step
            , int apply_unsupported_max_step
            , int num_values_that_require_reboot
            , IComparable extreme_start_value
            , IComparable bound
            , TimeSpan quit_after
            , bool skip_apply
        )
        {
            m_SkipApply = skip_apply;
            m_OriginalBound = bound;
            m_ExtremeStartValue = extreme_start_value;

            // The sign of the supported step picks the direction. A positive step searches upward
            // from the start value toward the bound or the highest supported value. A negative
            // step searches downward toward the lowest supported value.
            if (apply_supported_max_step > 0)
            {
                m_LowerBound = m_ExtremeStartValue != null ? m_ExtremeStartValue : m_Setting.Value;
                m_UpperBound = m_OriginalBound != null ? m_OriginalBound : m_Setting.SupportedValues[m_Setting.SupportedValues.Count - 1];
            }
            else if (apply_supported_max_step < 0)
            {
                m_LowerBound = m_OriginalBound != null ? m_OriginalBound : m_Setting.SupportedValues[0];
                m_UpperBound = m_ExtremeStartValue != null ? m_ExtremeStartValue : m_Setting.Value;
            }
            else if (apply_supported_max_step == 0)
            {
                throw new ArgumentException("max_step must be nonzero");
            }


            // Both step sizes must share a sign, so that a switch between the two maxima in
            // _GetNextTuningStage never reverses direction.
            if (apply_supported_max_step > 0 && apply_unsupported_max_step <= 0)
            {
                throw new ArgumentException("If (apply_supported_max_step > 0) then apply_unsupported_max_step must be greater than 0.");
            }

            if (apply_supported_max_step < 0 && apply_unsupported_max_step >= 0)
            {
                throw new ArgumentException("If (apply_supported_max_step < 0) then apply_unsupported_max_step must be less than 0."); 
            }
            
            //Force index margin to be aligned with max step size sign
            if (apply_supported_max_step > 0)
            {
                if (m_StressTestMarginByIndex != null)
                {
                    //Concretely assign value since function argument is Nullable by value
                    m_StressTestMarginByIndex = Math.Abs(m_StressTestMarginByIndex.Value);
                }
                if (m_StressTestMarginByPercentage != null)
                {
                    //Concretely assign value since function argument is Nullable by value
                    m_StressTestMarginByPercentage = Math.Abs(m_StressTestMarginByPercentage.Value);
                }
            }
            else if (apply_supported_max_step < 0)
            {
                if (m_StressTestMarginByIndex != null)
                {
                    //Concretely assign value since function argument is Nullable by value
                    m_StressTestMarginByIndex = Math.Abs(m_StressTestMarginByIndex.Value) * -1;
                }
                if (m_StressTestMarginByPercentage != null)
                {
                    //Concretely assign value since function argument is Nullable by value
                    m_StressTestMarginByPercentage = Math.Abs(m_StressTestMarginByPercentage.Value) * -1;
                }
            }
            else
            {
                throw new ArgumentException("apply_supported_max_step must be non-zero");
            }

            m_MaxStepSizeApplySupported = apply_supported_max_step;
            m_MaxStepSizeApplyUnsupported = apply_unsupported_max_step;
            m_NumberValuesRequireReboot = num_values_that_require_reboot;
            // A zero or negative time limit means no limit.
            m_QuitAfter = quit_after.Ticks <= 0 ? new TimeSpan(Int64.MaxValue) : quit_after;

            // This stage is built only to size the estimates below and carries no time limit.
            // _StageMethod replaces it on its first pass, once the current hardware value and
            // remaining time are known.
            m_CurrentSetStage =
                _GetNextTuningStage
                (
                    new TimeSpan(Int64.MaxValue) // not timed.  
                    , m_UpperBound
                    , m_LowerBound
                    , m_ExtremeStartValue != null ? m_ExtremeStartValue : m_Setting.Value
                    , m_MaxStepSizeApplySupported
                    , m_MaxStepSizeApplyUnsupported
                    , null // not statefull
                );


            StringBuilder sb = new StringBuilder();

            string max_or_min = apply_supported_max_step > 0 ? Properties.Resources.ScriptLineMessage_Maximum : Properties.Resources.ScriptLineMessage_Minimum;

            sb.AppendFormat(Properties.Resources.ScriptLineMessage_StepValue, max_or_min, Intel.PerfTune.CommonDefs.ItemIdUtil.GetLocalizedItemIdString(ItemId));

            m_Message = sb.ToString();

            //Initial values
            m_TotalRequiredTime = new TimeSpan(0);
            m_InitialPredictionRemainingTasks = 0;
            m_EstimatedTimePerInnerStage = new TimeSpan(0);

            ReadOnlyCollection<IComparable> supported_values = this.UnderlyingSetting.SupportedValues;

            int default_value_index = supported_values.IndexOf(this.UnderlyingSetting.SystemDefaultValue);

            if (m_CurrentSetStage != null)
            {
                m_EstimatedTimePerInnerStage = m_CurrentSetStage.EstimatedTotalTime.Value;

                // The base count divides the reboot value count by the unsupported step size,
                // which has the same sign as the supported step as checked above, so the result is
                // not negative. Integer division truncates it.
                int num_stages = _GetNumStages
                (
                    default_value_index
                    , supported_values
                    , _TimeRemaining
                    , m_CurrentSetStage.EstimatedTotalTime.Value
                    , m_NumberValuesRequireReboot / m_MaxStepSizeApplyUnsupported
                    , m_MaxStepSizeApplySupported
                    , m_MaxStepSizeApplyUnsupported
                );

                // One reboot time is added once on top of the inner stage estimates, not once per
                // stage.
                m_TotalRequiredTime = 
                    m_TotalRequiredTime.Value.Add
                    (
                        new TimeSpan(num_stages * m_CurrentSetStage.EstimatedTotalTime.Value.Ticks + TimeSpan.FromSeconds(m_NormativeTaskTimes.RebootTime).Ticks)
                    );

                
                m_InitialPredictionRemainingTasks += num_stages * m_CurrentSetStage.KnownTaskDescriptions.Count;
            }
        }

        /// <summary>
        /// Creates a new tuning step stage set.  The in-memory structure is
        /// "primed" from the start, and if the number of tuning steps allows,
        /// some parts of stage completion are reused if the computer needs to
        /// reboot between steps.
        /// </summary>
        /// <param name="task_times"></param>
        /// <param name="item_id"></param>
        /// <param name="tuning_functions"></param>
        /// <param name="apply_supported_max_step"></param>
        /// <param name="apply_unsupported_max_step"></param>
        /// <param name="num_values_that_require_reboot"></param>
        /// <param name="test_stage"></param>
        /// <param name="optional"></param>
        public TuningStageStep
        (
            bool is_critical
            , NormativeTaskTimes task_times
            , ItemId item_id
            , ITuningFunctions tuning_functions
            , int apply_supported_max_step
            , int apply_unsupported_max_step
            , int num_values_that_require_reboot
            , int? stress_test_margin_by_index
            , float? stress_test_margin_by_percentage
            , IAutoTuneStageTest test_stage
            , TimeSpan quit_after_time
            , bool optional
        ) : this(is_critical, task_times, item_id, tuning_functions, apply_supported_max_step, apply_unsupported_max_step, num_values_that_require_reboot, stress_test_margin_by_index, stress_test_margin_by_percentage, test_stage, quit_after_time, optional, false)
        {
            this.Reset(null);
        }
        /// <summary>
        /// Creates a new tuning step stage set.  The in-memory structure is
        /// "primed" from the start, and if the number of tuning steps allows,
        /// some parts of stage completion are reused if the computer needs to
        /// reboot between steps.
        /// </summary>
        /// <param name="item_id"></param>
        /// <param name="tuning_functions"></param>
        /// <param name="apply_supported_max_step"></param>
        /// <param name="apply_unsupported_max_step"></param>
        /// <param name="num_values_that_require_reboot"></param>
        /// <param name="test_stage"></param>
        /// <param name="quit_after_time"></param>
        public TuningStageStep
        (
            bool is_critical
            , NormativeTaskTimes task_times
            , ItemId item_id
            , ITuningFunctions tuning_functions
            , int apply_supported_max_step
            , int apply_unsupported_max_step
            , int num_values_that_require_reboot
            , int? stress_test_margin_by_index
            , float? stress_test_margin_by_percentage
            , IAutoTuneStageTest test_stage
            , TimeSpan quit_after_time
            , bool optional
            , bool skip_apply
        ) : base(is_critical, task_times, item_id, tuning_functions, stress_test_margin_by_index, stress_test_margin_by_percentage, test_stage, optional)
        {
            _InitTuningStageStep
            (
                apply_supported_max_step
                , apply_unsupported_max_step
                , num_values_that_require_reboot
                , null
                , null
                , quit_after_time
                , skip_apply
            );

            this.Reset(null);
        }

        /// <summary>
        /// Creates a new tuning step stage set.  The in-memory structure is
        /// "primed" from the start, and if the number of tuning steps allows,
        /// some parts of stage completion are reused if the computer needs to
        /// reboot between steps.
        /// </summary>
        /// <param name="item_id"></param>
        /// <param name="tuning_functions"></param>
        /// <param name="apply_supported_max_step"></param>
        /// <param name="apply_unsupported_max_step"></param>
        /// <param name="num_values_that_require_reboot"></param>
        /// <param name="extreme_start_value"></param>
        /// <param name="bound"></param>
        /// <param name="test_stage"></param>
        /// <param name="quit_after_time"></param>
        public TuningStageStep
        (
            bool is_critical
            , NormativeTaskTimes task_times
            , ItemId item_id
            , ITuningFunctions tuning_functions
            , int apply_supported_max_step
            , int apply_unsupported_max_step
            , int num_values_that_require_reboot
            , IComparable extreme_start_value
            , IComparable bound
            , int? stress_test_margin_by_index
            , float? stress_test_margin_by_percentage
            , IAutoTuneStageTest test_stage
            , TimeSpan quit_after_time
        ) : base(is_critical, task_times, item_id, tuning_functions, stress_test_margin_by_index, stress_test_margin_by_percentage, test_stage, false)
        {
            _InitTuningStageStep
            (
                apply_supported_max_step
                , apply_unsupported_max_step
                , num_values_that_require_reboot
                , extreme_start_value
                , bound
                , quit_after_time
                , false
            );

            this.Reset(null);
        }


        /// <summary>
        /// Calculate the number of stages remaining pending the supplied parameters
        /// </summary>
        /// <param name="current_index">The position in the supported values
        /// at which we are currently running StageInner</param>
        /// <param name="supported_values">The possible values this setting
        /// supports</param>
        /// <param name="time_remaining">The amount of time remaining</param>
        /// <param name="time_per_stage">An prediction of the amount of time the 
        /// inner stage is likely to need</param>
        /// <param name="base_num_stages">Number of stages added to the computed estimate</param>
        /// <returns></returns>
        private static int _GetNumStages
        (
            int current_index
            , ReadOnlyCollection<IComparable> supported_values
            , TimeSpan time_remaining
            , TimeSpan time_per_stage
            , int base_num_stages
            , int max_step_size_applysupported
            , int max_step_size_applyunsupported
        )
        {
            int retval = 0;
            int abs_mss_a = Math.Abs(max_step_size_applysupported);
            
            // Checked after Math.Abs is taken but before the logarithm, because Math.Log of 0
            // gives negative infinity and the cast to int would then be meaningless.
            if (max_step_size_applysupported == 0)
            {
                throw new AutoTuneException("Cannot have a step size of 0");
            }

            //since the supported value array list is
            //always even (this is an assertion on my part),
            //the first half should be equal to the
            //second half.  I'm not willing to discriminate
            //because there are actually so few values
            int num_stages_count = ((int)Math.Log(abs_mss_a, 2) + (int)Math.Log(supported_values.Count / 2, 2)) / 2 + base_num_stages;

            // A stage is counted only if time is still left after subtracting it, so a stage that
            // would use up the last of the time exactly is not counted.
            for (int i = 1; i <= num_stages_count && time_remaining.Ticks > 0; i++)
            {
                time_remaining -= time_per_stage;

                if (time_remaining.Ticks > 0)
                {
                    retval = i;
                }
            }

            return retval;
        }

        /// <summary>
        /// Figure out the next index step size for stepping operation
        /// </summary>
        /// <param name="values">All supported values</param>
        /// <param name="ubv">Upper bound value</param>
        /// <param name="lbv">Lower bound value</param>
        /// <param name="cv">Current value</param>
        /// <param name="maxstepsize">Maximum step size</param>
        /// <returns></returns>
        private static int _CalculateNextStepSize(ReadOnlyCollection<IComparable> values, IComparable ubv, IComparable lbv, IComparable cv, int maxstepsize)
        {
            int retval;
            int ubv_i = values.IndexOf(ubv);


            int lbv_i = values.IndexOf(lbv);
            int cv_i = values.IndexOf(cv);

            // All indexes come from IndexOf. A bound or current value that is not among the
            // supported values gives -1 and moves every comparison below.
            int ii = cv_i + maxstepsize;

            if (maxstepsize > 0)
            {
                //Upward step
                if (ii > ubv_i)
                {
                    //We tried to step past the upper bound
                    retval = ubv_i - cv_i;

                    // Near the bound the jump is halved once the gap exceeds 3 indexes, so the
                    // search closes in like a bisection instead of landing on the untested bound
                    // at once. Example: current index 2 and upper bound index 10 give a gap of 8,
                    // so the step is 4.
                    if (retval > 3)
                    {
                        retval = retval / 2;
                    }
                }
                else
                {
                    //The current index plus max step size
                    //does not overrun the upper bound index
                    retval = maxstepsize;
                }
            }
            else
            {
                //Downward step
                if (ii < lbv_i)
                {
                    //We tried to step past the lower bound
                    retval = lbv_i - cv_i;

                    // Mirror of the upward case. Integer division truncates toward zero, so a gap
                    // of -7 becomes a step of -3.
                    if (retval < -3)
                    {
                        retval = retval / 2;
                    }
                }
                else
                {
                    //The current index plus max step size
                    //does not overrun the lower bound index
                    retval = maxstepsize;
                }
            }

            return retval;
        }

        /// <summary>
        /// This is the intelligent tuning stage portion of the step stage.
        /// This method will generate an appropriate AutoTuneStageSet for
        /// the tuning stage to run until it converges on a value which is:  The highest
        /// value for which it is safe to step, or the min supported, as
        /// appropriate.
        /// </summary>
        /// <param name="time_remaining"></param>
        /// <param name="lbv"></param>
        /// <param name="ubv"></param>
        /// <param name="cv"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        private TuningStageSet _GetNextTuningStage
        (
            TimeSpan time_remaining
            , IComparable ubv
            , IComparable lbv
            , IComparable cv
            , int applysupported_max_step_size
            , int applyunsupported_max_step_size
            , IAutoTuneState state
        )
        {
            if (state != null)
            {
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_GetNextStage, time_remaining.TotalSeconds));
                ReadOnlyCollection<IComparable> supported_values_for_log_only = this.UnderlyingSetting.SupportedValues;
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < supported_values_for_log_only.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.AppendFormat(", {0}", supported_values_for_log_only[i]);
                    }
                    else
                    {
                        sb.Append(supported_values_for_log_only[i]);
                    }
                }
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_GetNextStage_SupportedValues, sb.ToString()));

                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_GetNextStage_Values, ubv, lbv, cv, applysupported_max_step_size, applyunsupported_max_step_size));
            }

            TuningStageSet retval = null;

            // Callers must keep the lower bound at or below the upper bound. The bound updates
            // after each inner stage must preserve this.
            if (ubv.CompareTo(lbv) < 0)
            {
                throw new ArgumentException("ubv must be >= lbv");
            }

            //params
            ReadOnlyCollection<IComparable> all_values = this.UnderlyingSetting.SupportedValues;
            // Which maximum step applies depends on whether the underlying setting can be applied
            // without a reboot.
            int max_step_size = this.UnderlyingSetting.ApplySupported ? applysupported_max_step_size : applyunsupported_max_step_size;
            int next_step_size = _CalculateNextStepSize(all_values, ubv, lbv, cv, max_step_size);

            if (state != null)
            {
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_GetNextStage_NSS, next_step_size));

            }

            // The computed step must have the same sign as the maximum and must not exceed it in
            // size. Zero is allowed and means the bounds have closed on the current value, so no
            // further stage is made.
            if
            (
                    max_step_size < 0 && (next_step_size > 0 || next_step_size < max_step_size)
                    || max_step_size > 0 && (next_step_size < 0 || next_step_size > max_step_size)
            )
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("One or more arguments caused an invalid return value: retval={0} ubv={1} lbv={2} cv={3} mss={4}"
                    , retval, ubv, lbv, cv, max_step_size);

                throw new ArgumentException(sb.ToString());
            }
            else if (next_step_size != 0)
            {
                int current_index = all_values.IndexOf(cv);
                current_index += next_step_size;

                if (current_index < 0)
                {
                    current_index = 0;
                }

                // The clamp also fires when the index lands exactly on the last element, which
                // leaves it unchanged in that case.
                if (current_index >= all_values.Count - 1)
                {
                    current_index = all_values.Count - 1;
                }

                TuningStageSet candidate =
                    new TuningStageSet
                    (
                        false
                        , false
                        , m_NormativeTaskTimes
                        , this.ItemId
                        , m_TuningFunctions
                        , SetOperations.Absolute
                        , current_index
                        , m_StressTestMarginByIndex
                        , m_StressTestMarginByPercentage
                        , (IAutoTuneStageTest)TestStage.Clone()
                        , true
                        , m_SkipApply
                    )
                    ;

                if (state != null)
                {
                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_GetNextStage_TimeRemaining, candidate.EstimatedTotalTime.Value.TotalSeconds));
                }

                // A candidate that cannot finish inside the remaining time is dropped, and a null
                // return ends the stepping. The constructor passes an unlimited time so the first
                // stage is always created for estimates.
                if (candidate.EstimatedTotalTime.Value <= time_remaining)
                {
                    retval = candidate;
                }
            }

            if (state != null)
            {
                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_GetNextStage_DONE));
            }

            return retval;
        }

        /// <summary>
        /// Restore complex setting objects after deserialization
        /// </summary>
        /// <param name="tuning_functions"></param>
        public override void RestoreState(ITuningFunctions tuning_functions)
        {
            base.RestoreState(tuning_functions);

            if (m_CurrentSetStage != null)
            {
                m_CurrentSetStage.RestoreState(tuning_functions);
            }
        }

        /// <summary>
        /// Time elapsed since the stage started.
        /// </summary>
        /// <returns></returns>
        private TimeSpan _ElapsedTime
        {
            get
            {
                if (m_TimeStarted.HasValue == true)
                {
                    DateTime now = DateTime.Now;
                    // This uses local wall-clock time, so a clock change during tuning also shifts
                    // the time remaining.
                    return TimeSpan.FromTicks(now.Ticks - m_TimeStarted.Value.Ticks);
                }
                else
                {
                    return TimeSpan.FromSeconds(0);
                }
            }
        }

        /// <summary>
        /// Time left before the stage has to quit.
        /// </summary>
        private TimeSpan _TimeRemaining
        {
            get
            {
                return m_QuitAfter - this._ElapsedTime;
            }
        }

        /// <summary>
        /// Run the TuningStageStep
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        protected override bool _StageMethod(IAutoTuneState state)
        {
            bool firsttime = base._StageMethod(state);

            bool explain_local_shadow = firsttime;

            bool firsttime_local_shadow = firsttime;

            ReadOnlyCollection<IComparable> supported_values = m_Setting.SupportedValues;


            bool while_loop_continue_flag = true;

            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.PerfLevel, string.Format(Properties.Resources.TuningStage_STEP_GOAL, Intel.PerfTune.CommonDefs.ItemIdUtil.GetLocalizedItemIdString(this.ItemId), MaxStepSize < 0 ? Properties.Resources.TuningStage_STEP_MIN : Properties.Resources.TuningStage_STEP_MAX, this.OriginalValue));

            while (firsttime_local_shadow || (m_CurrentSetStage != null && while_loop_continue_flag != false))
            {
                firsttime_local_shadow = false;

                state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_WHILE, (this.m_TimeStarted.HasValue ? this.m_TimeStarted.Value.ToLongTimeString() : Properties.Resources.TuningStage_STEP_WHILE_NST), (m_CurrentSetStage == null ? Properties.Resources.TuningStage_STEP_WHILE_NONE : Properties.Resources.TuningStage_STEP_WHILE_ASSIGNED), (while_loop_continue_flag ? Properties.Resources.TuningStage_TRUE : Properties.Resources.TuningStage_FALSE)));

                // Runs only on the first pass after a fresh start, not after a resume from saved
                // state. The bounds are widened to include the live hardware value, because the
                // value may differ from the one used when the stage was built.
                if (explain_local_shadow == true)
                {
                    explain_local_shadow = false;
                    m_ValueAtStageStart = this.UnderlyingSetting.Value;

                    if (m_UpperBound.CompareTo(this.UnderlyingSetting.Value) < 0)
                    {
                        m_UpperBound = this.UnderlyingSetting.Value;
                    }

                    if (m_LowerBound.CompareTo(this.UnderlyingSetting.Value) > 0)
                    {
                        m_LowerBound = this.UnderlyingSetting.Value;
                    }

                    m_CurrentSetStage = _GetNextTuningStage(this._TimeRemaining, m_UpperBound, m_LowerBound, this.UnderlyingSetting.Value, this.m_MaxStepSizeApplySupported, this.m_MaxStepSizeApplyUnsupported, state);

                    if (m_CurrentSetStage == null)
                    {
                        m_FinalMinMax = this.UnderlyingSetting.Value;
                        m_IsStageDone = true;
                    }
                    else
                    {
                        m_NumStagesCreated++;
                        m_CurrentSetStage.AssignID(this.ID, (uint)m_NumStagesCreated);
                    }

                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_FIRST_TIME, m_CurrentSetStage == null ? Properties.Resources.TuningStage_STEP_WHILE_NONE : Properties.Resources.TuningStage_STEP_WHILE_ASSIGNED));

                    _FireOnTaskInfoUpdated(this.ID, true);
                }

                // When the first pass finds nothing to test, the current set stage is null here.
                // The loop condition lets the first pass in regardless of that.
                if (m_CurrentSetStage == null)
                {
                    // Nothing to run; the stage was already marked done above.
                }
                else if (m_CurrentSetStage.IsStageDone == true)
                {
                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_STAGE_DONE, this.m_InitialPredictionRemainingTasks, m_CurrentSetStage.KnownTaskDescriptions.Count));
                    
                    m_InitialPredictionRemainingTasks -= m_CurrentSetStage.KnownTaskDescriptions.Count;
                    if (m_InitialPredictionRemainingTasks < 0)
                    {
                        m_InitialPredictionRemainingTasks = 0;
                    }
                    // After the inner stage ends, the hardware must already hold its last stable
                    // value. A mismatch means the system and the recorded progress disagree, so
                    // the run is aborted instead of going on from a wrong base.
                    if (m_CurrentSetStage.LastStableValue.CompareTo(this.UnderlyingSetting.Value) != 0)
                    {
                        throw new AutoTuneException
                            (
                                String.Format("Stepping for {0} should not encounter LastStableValue ({1}) that is not equal to the current hardware value ({2})."
                                    , m_CurrentSetStage.ItemId
                                    , m_CurrentSetStage.LastStableValue
                                    , this.UnderlyingSetting.Value
                                )
                            );
                    }
                    m_LastStableValue = m_CurrentSetStage.LastStableValue;

                    int lsv_i = supported_values.IndexOf(m_LastStableValue);
                    int rv_i = supported_values.IndexOf(m_CurrentSetStage.RequestedValue);

                    // The shared working value is kept equal to the last stable value, so stages
                    // that follow see the value this search has confirmed.
                    if (state.WorkingValues[this.ItemId].CompareTo(this.LastStableValue) != 0)
                    {
                        state.WorkingValues[this.ItemId] = this.LastStableValue;
                        state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Major, string.Format(Properties.Resources.TuningStage_STEP_UpdateLSV, this.LastStableValue, CommonDefs.ItemIdUtil.GetLocalizedItemIdString(this.ItemId)));
                    }

                    if (m_CurrentSetStage.IsSuccessful)
                    {
                        if (m_CurrentSetStage.RequestedValue.CompareTo(this.UnderlyingSetting.Value) != 0)
                        {
                            throw new AutoTuneException
                                (
                                    String.Format("Stepping for {0} should not encounter RequestedValue ({1}) that is not equal to the current hardware value ({2})."
                                        , m_CurrentSetStage.ItemId
                                        , m_CurrentSetStage.RequestedValue
                                        , this.UnderlyingSetting.Value
                                    )
                                );
                        }

                        // A pass moves the bound on the search side up to the tested value, so
                        // later steps start from it.
                        if (m_MaxStepSizeApplySupported > 0)
                        {
                            m_LowerBound = supported_values[lsv_i];
                        }
                        else
                        {
                            m_UpperBound = supported_values[lsv_i];
                        }
                    }
                    else
                    {
                        if (m_CurrentSetStage.OriginalValue.CompareTo(this.UnderlyingSetting.Value) != 0)
                        {
                            throw new AutoTuneException
                                (
                                    String.Format("Stepping for {0} should not encounter OriginalValue ({1}) that is not equal to the current hardware value ({2})."
                                        , m_CurrentSetStage.ItemId
                                        , m_CurrentSetStage.OriginalValue
                                        , this.UnderlyingSetting.Value
                                    )
                                );
                        }
                        
                        // A failure excludes the requested value and everything beyond it. The
                        // bound becomes the next index toward the start. This assumes the
                        // requested value is among the supported values and is not at the very
                        // first or last index.
                        if (m_MaxStepSizeApplySupported > 0)
                        {
                            m_UpperBound = supported_values[rv_i - 1];
                        }
                        else
                        {
                            m_LowerBound = supported_values[rv_i + 1];
                        }
                    }

                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_UpdateBounds, CommonDefs.ItemIdUtil.GetLocalizedItemIdString(this.ItemId), m_UpperBound, m_LowerBound));

                    // Descriptions move to the completed list before the stage is replaced, so
                    // TaskIndex and KnownTaskDescriptions keep counting the finished work.
                    m_CompletedTasks.AddRange(m_CurrentSetStage.KnownTaskDescriptions);

                    // Cleared because any reboot expectation belonged to the inner stage that has
                    // just finished.
                    m_ExpectedValueOnReboot = null;

                    m_CurrentSetStage = _GetNextTuningStage(_TimeRemaining, m_UpperBound, m_LowerBound, this.UnderlyingSetting.Value, this.m_MaxStepSizeApplySupported, this.m_MaxStepSizeApplyUnsupported, state);
                    
                    if (m_CurrentSetStage == null)
                    {
                        m_FinalMinMax = this.UnderlyingSetting.Value;
                        m_IsStageDone = true;

                        state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_FinalComparison, Intel.PerfTune.CommonDefs.ItemIdUtil.GetLocalizedItemIdString(this.ItemId), m_FinalMinMax != null ? m_FinalMinMax.ToString() : Properties.Resources.NULL_STRING, m_ValueAtStageStart != null ? m_ValueAtStageStart.ToString() : Properties.Resources.NULL_STRING));

                        // Success means the final value moved past the starting value in the
                        // search direction. A search that ends where it began counts as not
                        // successful.
                        if (m_FinalMinMax != null && m_ValueAtStageStart != null)
                        {
                            if (m_MaxStepSizeApplySupported < 0)
                            {
                                if (Intel.Utilities.TypeHelperFunctions.CompareNumericIComparable(this.UnderlyingSetting.DataType, m_FinalMinMax, m_ValueAtStageStart) < 0)
                                {
                                    m_IsSuccessful = true;
                                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Major, string.Format(Properties.Resources.TuningStage_STEP_Success));
                                }
                                else
                                {
                                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Major, string.Format(Properties.Resources.TuningStage_STEP_FailExpectedLower));
                                }
                            }
                            else
                            {
                                if (Intel.Utilities.TypeHelperFunctions.CompareNumericIComparable(this.UnderlyingSetting.DataType, m_FinalMinMax, m_ValueAtStageStart) > 0)
                                {
                                    m_IsSuccessful = true;
                                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Major, string.Format(Properties.Resources.TuningStage_STEP_Success));
                                }
                                else
                                {
                                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Major, string.Format(Properties.Resources.TuningStage_STEP_FailExpectedGreater));   
                                }
                            }
                        }
                        else
                        {
                            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_ErrorFinalComparison, Intel.PerfTune.CommonDefs.ItemIdUtil.GetLocalizedItemIdString(this.ItemId), m_FinalMinMax != null ? m_FinalMinMax.ToString() : Properties.Resources.NULL_STRING, m_ValueAtStageStart != null ? m_ValueAtStageStart.ToString() : Properties.Resources.NULL_STRING));
                        }
                        state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_DONE));
                    }
                    else
                    {
                        m_NumStagesCreated++;
                        m_CurrentSetStage.AssignID(this.ID, (uint)m_NumStagesCreated);
                    }
                }
                else
                {
                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.PerfLevel, string.Format(Properties.Resources.TuningStage_STEP_RunInnerStage));

                    // The handler is attached only while the inner stage runs, so a saved or later
                    // stage does not keep a reference to this object.
                    m_CurrentSetStage.OnTaskInfoUpdated += new DelegateTaskProgressUpdate(_CurrentSetStage_OnTaskInfoUpdated);
                    m_CurrentSetStage.Method(state);
                    m_CurrentSetStage.OnTaskInfoUpdated -= new DelegateTaskProgressUpdate(_CurrentSetStage_OnTaskInfoUpdated);

                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.PerfLevel, string.Format(Properties.Resources.TuningStage_STEP_AfterInnerStage, m_CurrentSetStage.RebootRequested ? Properties.Resources.TuningStage_TRUE : Properties.Resources.TuningStage_FALSE));

                    // After a return the inner stage must be done, or it must have asked for a
                    // reboot, or a stop must have been requested. Any other exit means the
                    // protocol between the stages was broken.
                    if (m_CurrentSetStage.IsStageDone == false && !state.StopRequested)
                    {
                        if (m_CurrentSetStage.IsStageDone == false && m_CurrentSetStage.RebootRequested == false)
                        {
                            throw new AutoTuneException
                                (
                                    string.Format
                                    (
                                        "Stepping inner stage for {0} is not permitted to exit unless the inner stage is done ({1}), a reboot was requested ({2}), or a stop was requested ({3})."
                                        , this.ItemId
                                        , m_CurrentSetStage.IsStageDone
                                        , m_CurrentSetStage.RebootRequested
                                        , state.StopRequested
                                    )
                                )
                            ;
                        }
                    }

                    if (m_CurrentSetStage.RebootRequested)
                    {
                        string value_string;

                        if (m_CurrentSetStage.ExpectedValueOnReboot != null)
                        {
                            m_ExpectedValueOnReboot = m_CurrentSetStage.ExpectedValueOnReboot.Value;

                            switch (m_ExpectedValueOnReboot.Value)
                            {
                                case ExpectedValueOnRebootTypes.Original:
                                    value_string = Properties.Resources.TuningStage_SET_RebootOriginal;
                                    break;
                                case ExpectedValueOnRebootTypes.RequestedTested:
                                    value_string = Properties.Resources.TuningStage_SET_RebootStressTested;
                                    break;
                                case ExpectedValueOnRebootTypes.Untested:
                                    value_string = Properties.Resources.TuningStage_SET_RebootUntested;
                                    break;
                                default:
                                    value_string = null;
                                    break;
                            }
                        }
                        else
                        {
                            throw new AutoTuneException(String.Format("Stage requested a reboot but ExpectedValueOnReboot is null."));
                        }

                        // On a reboot the loop exits without replacing the inner stage. The saved
                        // state then resumes in the same inner stage after the restart.
                        while_loop_continue_flag = false;

                        state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, string.Format(Properties.Resources.TuningStage_STEP_ExpectedValue, CommonDefs.ItemIdUtil.GetLocalizedItemIdString(ItemId), value_string, this.UnderlyingSetting.Value));
                    }
                }

                if (state.StopRequested)
                {
                    state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Major, string.Format(Properties.Resources.TuningStage_STEP_STOP));
                    while_loop_continue_flag = false;
                }

                _FireOnTaskInfoUpdated(this.ID, true);
            }


            state.AddLogEntry(m_ID, AutoTuneLogEntryTypes.Debug, Properties.Resources.TuningStage_STEP_EXIT);

            return firsttime;
        }

        void _CurrentSetStage_OnTaskInfoUpdated(IAutoTuneStage stage, ICollection<uint> sender_id, bool safe_to_save)
        {
            if (sender_id != null)
            {
                _FireOnTaskInfoUpdated(sender_id, safe_to_save);
            }
            else
            {
                _FireOnTaskInfoUpdated(this.ID, safe_to_save);
            }
        }

        /// <summary>
        /// Reset to the beginning state.
        /// </summary>
        public override void Reset(IAutoTuneState state)
        {
            base.Reset(state);

            // The init method is run again with the stored parameters. This rebuilds the bounds
            // and estimates from the current setting value and undoes any narrowing from earlier
            // runs.
            _InitTuningStageStep(m_MaxStepSizeApplySupported, m_MaxStepSizeApplyUnsupported, m_NumberValuesRequireReboot, m_ExtremeStartValue, m_OriginalBound, m_QuitAfter, m_SkipApply);
        }

        /// <summary>
        /// This function is an estimate of the latest the AutoTuneStageSet will finish.
        /// </summary>
        /// <value></value>
        /// <remarks>
        /// Since some stages are unpredictable, e.g. Step, the time is at best an estimate.
        /// 
        /// In the tuning algorithms defined so far, EstimatedTotalTime only changes if
        /// extending time is required in some way because a test requires more time than
        /// was promised.
        /// 
        /// This is why some of the documentation says that EstimatedTotalTime is used to
        /// get a prediction of the /latest/ time the tuning will complete.
        /// </remarks>
        public override TimeSpan? EstimatedTimeRemaining
        {
            get
            {
                TimeSpan? retval = null;

                TimeSpan? estimated_total_time = this.EstimatedTotalTime;
                TimeSpan elapsed = this._ElapsedTime;

                if (estimated_total_time != null)
                {
                    // The result is clamped at zero, so running past the estimate shows no time
                    // left instead of a negative value.
                    TimeSpan time_rem = estimated_total_time.Value + this.m_IncreaseTimeRemaining - elapsed;
                    retval = time_rem.Ticks >= 0 ? time_rem : new TimeSpan(0);
                }

                return retval;
            }
        }

        /// <summary>
        /// Get the total amount of time allocated/expected for a task
        /// in seconds.
        /// </summary>
        /// <param name="task_index"></param>
        /// <returns>The estimated time of the task.</returns>
        public override TimeSpan GetTaskTime(int task_index)
        {
            return m_EstimatedTimePerInnerStage;
        }

        /// <summary>
        /// Get the time started of the task at task_index
        /// </summary>
        /// <param name="task_index"></param>
        /// <returns></returns>
        public override DateTime? GetTaskTimeStarted(int task_index)
        {
            DateTime? retval = null;

            if (m_CurrentSetStage != null)
            {
                retval = m_CurrentSetStage.TimeStarted;
            }
            return retval;
        }

        /// <summary>
        /// Get the elapsed time and total estimated time of the bottom most uncompleted task.  If all
        /// tasks are completed and this stage is part of AT runtime, this will return
        /// (0,0).
        /// </summary>
        /// <param name="elapsed"></param>
        /// <param name="total"></param>
        public override void GetCompletionInfoMostInnerUnCompletedTask(out TimeSpan elapsed, out TimeSpan total)
        {
            elapsed = total = TimeSpan.FromTicks(0);
            if (m_CurrentSetStage != null)
            {
                m_CurrentSetStage.GetCompletionInfoMostInnerUnCompletedTask(out elapsed, out total);
            }

            // The total is raised to the elapsed time when a task overruns, so progress never
            // passes 100 percent.
            if(elapsed.Ticks>total.Ticks)
            {
                total = elapsed;
            }
        }
    }
}
