/*
 * Tunes one writable, discrete-valued setting found by its ItemId, recording the value it had
 * before tuning and its last stable value, with an optional test stage attached. The tuning
 * functions and the live setting are not serialized, so after deserialization RestoreState has to
 * be called once to look the setting up again and check it. The normal constructor calls
 * RestoreState itself. Reset captures the current value as both original and last stable, and a
 * successful _StageMethod refreshes the original. _GetStressTestMargin turns an index or
 * percentage margin into an index offset from a target value.
 */
using System;
using System.Runtime.Serialization;

using Intel.Utilities;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.VirtualDevices;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.FullControl;

namespace Intel.PerfTune.CmdHandler
{
    public abstract class AbstractTuningStageSetting : AbstractAutoTuneStage, IAutoTuneStageSetting
    {
        #region Private Members

        private ItemId m_ItemId;
        /// <summary>
        /// Read from the live setting by Reset and after each successful stage; serialized together
        /// with its runtime type.
        /// </summary>
        private IComparable m_OriginalValue;
        protected IComparable m_LastStableValue;

        private IAutoTuneStageTest m_TestStage;

        #endregion

        #region Public Properties

        public ItemId ItemId { get { return m_ItemId; } }

        #endregion

        #region [Non]Serialized Members

        [NonSerialized]
        protected ITuningFunctions m_TuningFunctions;
        [NonSerialized]
        protected IInitializedDiscreteSetting m_Setting;
        /// <summary>
        /// Static, so it is shared by every instance; each RestoreState call passes its tuning
        /// functions to PerformInitialization.
        /// </summary>
        [NonSerialized]
        protected static AutoTuneDependencies m_Dependencies = new AutoTuneDependencies();

        public IInitializedDiscreteSetting UnderlyingSetting { get { return m_Setting; } }
        public IComparable OriginalValue { get { return m_OriginalValue; } }
        public IComparable LastStableValue { get { return m_LastStableValue; } }
        public IAutoTuneStageTest TestStage { get { return m_TestStage; } }

        #endregion  // Serialized Members

        #region RestoreState And Constructor Fuctions

        /// <summary>
        /// A second call on the same object throws, because m_TuningFunctions is assigned before
        /// the setting checks run. The setting must be a writable discrete set in discrete mode.
        /// The test stage, if any, is restored with the same functions.
        /// </summary>
        public virtual void RestoreState(ITuningFunctions tuning_functions)
        {
            if (m_TuningFunctions != null)
                throw new InvalidOperationException(String.Format("Underlying member has already been assigned for {0}.", m_ItemId));
            if (tuning_functions == null)
                throw new ArgumentNullException("tuning_functions");

            m_Dependencies.PerformInitialization(tuning_functions);

            m_TuningFunctions = tuning_functions;

            // This cast throws if the parameter is some other kind. A null result passes the cast
            // and is then rejected by the next check.
            m_Setting = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(m_ItemId);

            if (m_Setting == null)
                throw new ArgumentException(String.Format("tuning_functions(ItemId={0}) must return non-null", m_ItemId));
            if (m_Setting.ConstraintType != ParameterConstraintTypes.DiscreteSet)
                throw new ArgumentException(String.Format("tuning_functions(ItemId={0}).ConstraintType must be equal to ParameterConstraintTypes.DiscreteSet", m_ItemId));
            if (!m_Setting.IsValueWritable)
                throw new ArgumentException(String.Format("tuning_functions(ItemId={0}).IsValueWritable must be true.", m_ItemId));
            if (m_Setting.Mode != SettingModes.Discrete)
                throw new ArgumentException(String.Format("tuning_functions(ItemId={0}).Mode must be equal to SettingModes.Discrete", m_ItemId));

            if (m_TestStage != null)
                m_TestStage.RestoreState(tuning_functions);
        }

        protected AbstractTuningStageSetting(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_ItemId = (ItemId)info.GetValue("m_ItemId", typeof(ItemId));

            // Each value is stored next to its runtime Type so that GetValue can rebuild it as
            // that type rather than as IComparable.
            Type type = (Type)info.GetValue("m_OriginalValue.Type", typeof(Type));
            m_OriginalValue = (IComparable)info.GetValue("m_OriginalValue", type);

            type = (Type)info.GetValue("m_LastStableValue.Type", typeof(Type));
            m_LastStableValue = (IComparable)info.GetValue("m_LastStableValue", type);

            type = (Type)info.GetValue("m_TestStage.Type", typeof(Type));
            // GetObjectData writes typeof(object) as the type when there is no test stage, and
            // this check maps it back to null.
            if (type != typeof(object))
                m_TestStage = (IAutoTuneStageTest)info.GetValue("m_TestStage", type);
            else
                m_TestStage = null;

            m_ExpectedValueOnReboot = (ExpectedValueOnRebootTypes?)info.GetValue("m_ExpectedValueOnReboot", typeof(ExpectedValueOnRebootTypes?));

            m_StressTestMarginByIndex = (int?)info.GetValue("m_StressTestMarginByIndex", typeof(int?));
            m_StressTestMarginByPercentage = (float?)info.GetValue("m_StressTestMarginByPercentage", typeof(float?));
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("m_ItemId", m_ItemId);
            // GetType is called on both values, so they must be non-null here; Reset or
            // deserialization fills them.
            info.AddValue("m_OriginalValue.Type", m_OriginalValue.GetType());
            info.AddValue("m_OriginalValue", m_OriginalValue);
            info.AddValue("m_LastStableValue.Type", m_LastStableValue.GetType());
            info.AddValue("m_LastStableValue", m_LastStableValue);
            if (m_TestStage != null)
            {
                info.AddValue("m_TestStage.Type", m_TestStage.GetType());
                info.AddValue("m_TestStage", m_TestStage);
            }
            else
                info.AddValue("m_TestStage.Type", typeof(object));

            info.AddValue("m_ExpectedValueOnReboot", m_ExpectedValueOnReboot);

            // The Nullable type is given explicitly so that a null margin is written and read back
            // as null.
            info.AddValue("m_StressTestMarginByIndex", m_StressTestMarginByIndex, typeof(Nullable<Int32>));
            info.AddValue("m_StressTestMarginByPercentage", m_StressTestMarginByPercentage, typeof(Nullable<Single>));
        }

        /// <summary>
        /// Only one margin form may be given; if both are null, _GetStressTestMargin returns 0.
        /// RestoreState runs last, so m_ItemId and m_TestStage are already set when it looks up the
        /// setting and restores the test stage.
        /// </summary>
        public AbstractTuningStageSetting(bool is_critical, NormativeTaskTimes task_times, ItemId item_id, ITuningFunctions tuning_functions, Nullable<int> stress_test_margin_by_index, Nullable<float> stress_test_margin_by_percentage, IAutoTuneStageTest test_stage, bool optional)
            : base(is_critical, task_times, "Unspecified message", optional)
        {
            if (tuning_functions == null)
                throw new ArgumentNullException("tuning_functions");
            if (stress_test_margin_by_index != null && stress_test_margin_by_percentage != null)
                throw new ArgumentException("stress_test_margin_by_index and stress_test_margin_by_percentage cannot both be non-null");

            m_ItemId = item_id;

            m_TestStage = test_stage;

            m_StressTestMarginByIndex = stress_test_margin_by_index;
            m_StressTestMarginByPercentage = stress_test_margin_by_percentage;

            RestoreState(tuning_functions);
        }

        #endregion

        #region AutoTune/IAutoTuneStage-Related

        public override void Reset(IAutoTuneState state)
        {
            base.Reset(state);

            // The original value and the last stable value both start as the setting's current
            // value.
            m_LastStableValue = m_OriginalValue = m_Setting.Value;

            m_ExpectedValueOnReboot = null;
        }

        /// <summary>
        /// Stays true until Reset clears m_ExpectedValueOnReboot.
        /// </summary>
        public override bool RebootRequested { get { return m_ExpectedValueOnReboot != null; } }

        protected override bool _StageMethod(IAutoTuneState state)
        {
            bool retval = base._StageMethod(state);

            // The original value is recaptured only when the base stage reports success.
            if (retval)
                m_OriginalValue = m_Setting.Value;

            return retval;
        }

        #endregion

        #region ExpectedValueOnReboot/StressTest-Related

        protected ExpectedValueOnRebootTypes? m_ExpectedValueOnReboot = null;

        protected int? m_StressTestMarginByIndex = null;
        protected float? m_StressTestMarginByPercentage = null;
        /// <summary>
        /// With an index margin of 2, the result is 2 whatever the target index. With a percentage
        /// margin, the helper picks the index in SupportedValues closest to that percentage change
        /// from the target. For example, target index 5 with a returned index 7 gives a margin of
        /// 2.
        /// </summary>
        public virtual int _GetStressTestMargin(int index_target_value)
        {
            int retval = 0;

            int test_index = 0;

            if (m_StressTestMarginByIndex != null)
                retval = m_StressTestMarginByIndex.Value;
            else if (m_StressTestMarginByPercentage != null)
            {
                test_index = TypeHelperFunctions.GetClosestIndexPercentageChange(m_Setting.SupportedValues, index_target_value, (double)m_StressTestMarginByPercentage.Value);
                retval = test_index - index_target_value;

                // A positive percentage must give a margin of zero or more, and a negative one
                // zero or less; a zero percentage is not checked.
                if (m_StressTestMarginByPercentage.Value > 0 && retval < 0)
                    throw new AutoTuneException(String.Format("A stress test percentage margin of {0} should not result in a negative stress test index margin of {1} for {2}.", m_StressTestMarginByPercentage.Value, retval, ItemId));
                if (m_StressTestMarginByPercentage.Value < 0 && retval > 0)
                    throw new AutoTuneException(String.Format("A stress test percentage margin of {0} should not result in a positive stress test index margin of {1} for {2}.", m_StressTestMarginByPercentage.Value, retval, ItemId));
            }

            return retval;
        }

        #endregion
    }// class AbstractTuningStageSetting
}// Namespace Intel.PerfTune.CmdHandler
