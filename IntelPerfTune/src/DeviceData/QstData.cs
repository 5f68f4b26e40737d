/*
 * Holds numeric range settings for QST hardware items and turns an item id into the hardware
 * messages that read or write it. NumericRangeData keeps a minimum and maximum, changes them under
 * m_Lock, and raises change events after the lock is released. QstData maps each item id range to
 * a read message carrying a zero-based channel index, and reads an item's value by unboxing the
 * message's ReturnValue. QstDataSettingFloat adds the matching apply messages for float items,
 * while its commit always throws. The fan controller subclasses check item ids, fan usages and
 * temperature usage weights in their constructors, and every Clone rebuilds through a constructor,
 * so each copy passes the same checks again.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.CommonDefs;

using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// Adds a lower and upper bound to a BaseItemData item, always with the NumericRange constraint
    /// type. Bound changes are published through two typed public events and two non-generic
    /// interface events.
    /// </summary>
    internal abstract class NumericRangeData<T> : BaseItemData<T>, IInitializedContinuousSetting<T>
        where T : struct, IComparable
    {
        /// <summary>
        /// Keep this member protected for faster access from derived classes.
        /// </summary>
        protected T m_Minimum;

        /// <summary>
        /// Keep this member protected for faster access from derived classes.
        /// </summary>
        protected T m_Maximum;
        
        #region Ctor
        /// <summary>
        /// Stores the bounds as given; min is not compared with max here.
        /// </summary>
        public NumericRangeData(T min, T max, ItemId item_id, bool value_writable, bool reboot_required, SettingModes mode)
            : base(item_id, value_writable, reboot_required, mode, ParameterConstraintTypes.NumericRange)
        {
            m_Minimum = min;
            m_Maximum = max;
        }
        /// <summary>
        /// Leaves m_Minimum and m_Maximum at default(T), which is zero for the numeric types, until
        /// a derived class or the setters assign them.
        /// </summary>
        protected NumericRangeData(ItemId item_id, bool value_writable, bool reboot_required, SettingModes mode)
            : base(item_id, value_writable, reboot_required, mode, ParameterConstraintTypes.NumericRange)
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Minimum value of the setting item.
        /// (a DataView may reduce the values further)
        /// </summary>
        public T Minimum
        {
            get
            {
                return m_Minimum; // guaranteed to be an atomic operation - no lock needed
            }
            set
            {
                // Records whether the bound changed, so that the events can be raised after the
                // lock is released and no handler runs while m_Lock is held.
                bool value_copied = false;
                // keep lock only on this instruction
                lock (m_Lock)
                {
                    // Uses CompareTo, since T is only known to be IComparable. An equal value
                    // returns without storing anything or raising events. Example: with Minimum at
                    // 10, setting 10 does nothing, while setting 20 stores 20 and raises both
                    // events with 20.
                    if (value.CompareTo(m_Minimum) != 0)
                    {
                        m_Minimum = value;
                        value_copied = true;
                    }
                }
                // The typed public event fires first, then the non-generic interface event with
                // the same value boxed as IComparable.
                if (value_copied && OnMinimumChanged != null) { OnMinimumChanged(this, value); }
                if (value_copied && m_EventOnMinimumChanged != null) { m_EventOnMinimumChanged(this, value); }
            }
        }

        /// <summary>
        /// Maximum value of the setting item.
        /// (a DataView may reduce the values further)
        /// </summary>
        public T Maximum
        {
            get
            {
                return m_Maximum; // guaranteed to be an atomic operation - no lock needed
            }
            set
            {
                bool value_copied = false;
                // keep lock only on this instruction
                lock (m_Lock)
                {
                    // Same rule as Minimum: only a value that compares unequal to the stored
                    // maximum is stored and announced.
                    if (value.CompareTo(m_Maximum) != 0)
                    {
                        m_Maximum = value;
                        value_copied = true;
                    }
                }
                if (value_copied && OnMaximumChanged != null) { OnMaximumChanged(this, value); }
                if (value_copied && m_EventOnMaximumChanged != null) { m_EventOnMaximumChanged(this, value); }
            }
        }

        /// <summary>
        /// Reads the field directly and boxes it. The IParameterReaderContinuousNumeric versions
        /// below go through the public properties, which return the same field.
        /// </summary>
        IComparable IInitializedContinuousSetting.Minimum
        {
            get { return m_Minimum; }
        }

        IComparable IInitializedContinuousSetting.Maximum
        {
            get { return m_Maximum; }
        }

        IComparable IParameterReaderContinuousNumeric.Minimum
        {
            get { return Minimum; }
        }

        IComparable IParameterReaderContinuousNumeric.Maximum
        {
            get { return Maximum; }
        }
        /// <summary>
        /// Backs the non-generic OnMinimumChanged of IParameterReaderContinuousNumeric. The
        /// explicit add and remove forward to this field, so the Minimum setter can raise it
        /// alongside the typed public event.
        /// </summary>
        private event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> m_EventOnMinimumChanged;
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> IParameterReaderContinuousNumeric.OnMinimumChanged
        {
            add { m_EventOnMinimumChanged += value; }
            remove { m_EventOnMinimumChanged -= value; }
        }
        private event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> m_EventOnMaximumChanged;
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> IParameterReaderContinuousNumeric.OnMaximumChanged
        {
            add { m_EventOnMaximumChanged += value; }
            remove { m_EventOnMaximumChanged -= value; }
        }
        /// <summary>
        /// Typed events raised by the setters with the new bound after it is stored. Handlers of
        /// these and of the interface events run synchronously on the thread that set the value.
        /// </summary>
        public event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> OnMinimumChanged;
        public event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> OnMaximumChanged;
        #endregion
    }

    /// <summary>
    /// Numeric range item for QST hardware that always uses SettingModes.ByDefinition. Its read
    /// message depends on which fan or temperature id range IdOfItem falls in.
    /// </summary>
    internal class QstData<T> : NumericRangeData<T>, IInitializedSettingDeferred
        where T : struct, IComparable
    {
        #region Ctor
        public QstData(T min, T max, ItemId item_id, bool value_writable, bool reboot_required)
            : base(min, max, item_id, value_writable, reboot_required, global::Intel.PerfTune.CommonDefs.SettingModes.ByDefinition)
        { }
        #endregion

        #region IDevice Methods
        /// <summary>
        /// Get the properties for the only initialization message
        /// </summary>
        /// <param name="exceptionContext">BootConfig</param>
        /// <returns>List with all the read messages specific for the item</returns>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // Every id gets an empty list here, so QST items have no initialization messages.
            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();

            return messages;
        }
        #endregion

        #region IBootConfigDevice Methods
        /// <summary>
        /// Get the properties for the only read message.
        /// </summary>
        /// <param name="exceptionContext">BootConfig</param>
        /// <returns>List with all the read messages specific for the item</returns>
        /// <exception cref="Exception">Unhandled Id.</exception>
        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();

            // Manual FAN Monitors
            if(IdOfItem >= ItemId.MAN_FAN_MONITOR_1 && IdOfItem <= ItemId.MAN_FAN_MONITOR_8)
            {
                // The channel index is the offset of IdOfItem from the first id of its range, cast
                // to byte; for example, the id one above MAN_FAN_MONITOR_1 gives index 1. The
                // range tests rely on each range's enum values being ordered from its _1 member to
                // its last member.
                messages.Add(new QstManualFanControllerDutyCycleMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.MAN_FAN_MONITOR_1)));
            }
            else if (IdOfItem >= ItemId.FAN_CONTROLLER_MIN_DUTY_CYCLE_1 && IdOfItem <= ItemId.FAN_CONTROLLER_MIN_DUTY_CYCLE_8)
            {
                // The three fan controller duty cycle ranges share one message type and differ
                // only in the PropertyTypes value passed to it.
                messages.Add(new QstFanControllerSettingMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.FAN_CONTROLLER_MIN_DUTY_CYCLE_1), QstFanControllerSettingMessage.PropertyTypes.MinDutyCycle));
            }
            else if (IdOfItem >= ItemId.FAN_CONTROLLER_MAX_DUTY_CYCLE_1 && IdOfItem <= ItemId.FAN_CONTROLLER_MAX_DUTY_CYCLE_8)
            {
                messages.Add(new QstFanControllerSettingMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.FAN_CONTROLLER_MAX_DUTY_CYCLE_1), QstFanControllerSettingMessage.PropertyTypes.MaxDutyCycle));
            }
            else if (IdOfItem >= ItemId.FAN_CONTROLLER_ON_DUTY_CYCLE_1 && IdOfItem <= ItemId.FAN_CONTROLLER_ON_DUTY_CYCLE_8)
            {
                messages.Add(new QstFanControllerSettingMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.FAN_CONTROLLER_ON_DUTY_CYCLE_1), QstFanControllerSettingMessage.PropertyTypes.OnDutyCycle));
            }

            // FAN min temp
            else if (IdOfItem >= ItemId.AUTO_FAN_MIN_TEMP_1 && IdOfItem <= ItemId.AUTO_FAN_MIN_TEMP_17)
            {
                // Auto fan min temp ids and temp high range ids both use
                // QstTempResponseUnitCommandMessage over ids _1 to _17. They differ only in the
                // boolean passed: true here, false for the high range.
                messages.Add(new QstTempResponseUnitCommandMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.AUTO_FAN_MIN_TEMP_1), true));
            }
            // Temp HIGH range
            else if (IdOfItem >= ItemId.TEMP_HIGH_RANGE_MIN_1 && IdOfItem <= ItemId.TEMP_HIGH_RANGE_MIN_17)
            {
                messages.Add(new QstTempResponseUnitCommandMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.TEMP_HIGH_RANGE_MIN_1), false));
            }

            else
            {
                // Any id outside the six ranges throws instead of returning an empty list. A new
                // QST id therefore needs a branch both here and in GetApplyMessage.
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }
            return messages;
        }

        /// <summary>
        /// Extract value from hardware data.
        /// </summary>
        /// <param name="hardwareData">The hardware response.</param>
        /// <returns>The value</returns>
        public override T GetValueFromData(object hardwareData)
        {
            // hardwareData must be a BaseQstCommandMessage, and its ReturnValue must box exactly
            // T. Unboxing to a different numeric type throws InvalidCastException even where a
            // numeric conversion exists.
            return (T)((BaseQstCommandMessage)hardwareData).ReturnValue;
        }
        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            // Copies the current bounds, id and flags through the constructor; the new instance
            // starts with no event subscribers.
            QstData<T> res = new QstData<T>(m_Minimum, m_Maximum, IdOfItem, IsValueWritable, IsRebootRequired);
            return res;
        }
        #endregion
    }

    /// <summary>
    /// Float QST item that can also be written: it pairs the inherited read mapping with an apply
    /// mapping over the same six id ranges, so both mappings must stay in step.
    /// </summary>
    internal class QstDataSettingFloat : QstData<float>, ISettingItemData<float>
    {
        #region Ctor
        public QstDataSettingFloat(float min, float max,
                        ItemId item_id,
                        bool value_writable,
                        bool reboot_required)
            : base(min, max, item_id, value_writable, reboot_required)
        { }
        #endregion

        #region ISettingItemData<float> Members

        public List<IHardwareCommandMessage> GetApplyMessage(float appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();

            if (IdOfItem >= ItemId.MAN_FAN_MONITOR_1 && IdOfItem <= ItemId.MAN_FAN_MONITOR_8)
            {
                // Writing a manual fan monitor uses the same message type as reading it, with
                // appliedSetting passed as the extra value.
                messages.Add(new QstManualFanControllerDutyCycleMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.MAN_FAN_MONITOR_1), appliedSetting));
            }
            else if (IdOfItem >= ItemId.FAN_CONTROLLER_MIN_DUTY_CYCLE_1 && IdOfItem <= ItemId.FAN_CONTROLLER_MIN_DUTY_CYCLE_8)
            {
                // QstFanControllerSettingMessage takes four nullable values, and only the slot for
                // this id's property is filled. Min duty cycle goes in the first slot, max in the
                // second and on duty cycle in the fourth; the third slot is null in every branch.
                messages.Add(new QstFanControllerSettingMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.FAN_CONTROLLER_MIN_DUTY_CYCLE_1), appliedSetting, null, null, null));
            }
            else if (IdOfItem >= ItemId.FAN_CONTROLLER_MAX_DUTY_CYCLE_1 && IdOfItem <= ItemId.FAN_CONTROLLER_MAX_DUTY_CYCLE_8)
            {
                messages.Add(new QstFanControllerSettingMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.FAN_CONTROLLER_MAX_DUTY_CYCLE_1), null, appliedSetting, null, null));
            }
            else if (IdOfItem >= ItemId.FAN_CONTROLLER_ON_DUTY_CYCLE_1 && IdOfItem <= ItemId.FAN_CONTROLLER_ON_DUTY_CYCLE_8)
            {
                messages.Add(new QstFanControllerSettingMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.FAN_CONTROLLER_ON_DUTY_CYCLE_1), null, null, null, appliedSetting));
            }

            // FAN min temp
            else if (IdOfItem >= ItemId.AUTO_FAN_MIN_TEMP_1 && IdOfItem <= ItemId.AUTO_FAN_MIN_TEMP_17)
            {
                // The temperature message takes two nullable values: min temp items fill the first
                // and high range items fill the second.
                messages.Add(new QstTempResponseUnitCommandMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.AUTO_FAN_MIN_TEMP_1), appliedSetting, null));
            }
            // Temp HIGH range
            else if (IdOfItem >= ItemId.TEMP_HIGH_RANGE_MIN_1 && IdOfItem <= ItemId.TEMP_HIGH_RANGE_MIN_17)
            {
                messages.Add(new QstTempResponseUnitCommandMessage(hwResponse, exceptionContext, (byte)(IdOfItem - ItemId.TEMP_HIGH_RANGE_MIN_1), null, appliedSetting));
            }
            else
            {
                // As in GetReadMessage, an id outside the six ranges throws instead of producing
                // no messages.
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }
            return messages;

        }

        /// <summary>
        /// QST does not support commit messages; always throws.
        /// </summary>
        /// <param name="commitSetting">The setting to commit.</param>
        /// <param name="hwResponse">HardwareCommand Response</param>
        /// <param name="exceptionContext">Boot config</param>
        /// <exception cref="Exception">Always.</exception>
        public List<IHardwareCommandMessage> GetCommitMessage(float commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            throw new Exception("QST does not support COMMIT messages.");
        }

        #endregion

        #region IDataItem<float> Members
        public List<IHardwareCommandMessage> GetCommitMessage(
            object commitSetting,
            HardwareCommandResponse hwResponse,
            object exceptionContext)
        {
            // Unboxes commitSetting to float before delegating. A null argument throws
            // NullReferenceException and a boxed non-float throws InvalidCastException; otherwise
            // the float overload throws its own exception.
            return GetCommitMessage((float)commitSetting, hwResponse, exceptionContext);
        }

        public List<IHardwareCommandMessage> GetApplyMessage(object appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // appliedSetting must be a boxed float; for example, a boxed double 50.0 throws
            // InvalidCastException rather than being converted.
            return GetApplyMessage((float)appliedSetting, hwResponse, exceptionContext);
        }
        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            // Rebuilds as QstDataSettingFloat, so the copy keeps the apply and commit members
            // instead of being a plain QstData<float>.
            QstDataSettingFloat res = new QstDataSettingFloat(m_Minimum, m_Maximum, IdOfItem, IsValueWritable, IsRebootRequired);
            return res;
        }
        #endregion
    }

    /// <summary>
    /// Float setting for temperature items. It reads, applies and clones like QstDataSettingFloat,
    /// but its copies keep this type.
    /// </summary>
    internal class QstDataSettingTemperature : QstDataSettingFloat
    {
      #region Ctor
        public QstDataSettingTemperature(float min, float max,
                        ItemId item_id,
                        bool value_writable,
                        bool reboot_required)
            : base(min, max, item_id, value_writable, reboot_required)
        { }
        #endregion

        public override float GetValueFromData(object hardwareData)
        {
            // Returns the base result unchanged: the message's ReturnValue unboxed as float.
            return base.GetValueFromData(hardwareData);
        }

        #region ICloneable Members
        public override object Clone()
        {
            QstDataSettingTemperature res = new QstDataSettingTemperature(m_Minimum, m_Maximum, IdOfItem, IsValueWritable, IsRebootRequired);
            return res;
        }
        #endregion
    }

    /// <summary>
    /// Class for fan controller configuration parameters
    /// </summary>
    internal class QstDataManualFanControllerConfigSetting : QstDataSettingFloat, IInitializedFanControllerConfigSetting
    {
        #region Members
        /// <summary>
        /// A byte array containing all the definitions of the FanUsage for the Fan Controller Instance.
        /// </summary>
        byte[] m_FanUsages;
        #endregion

        #region Ctor
        public QstDataManualFanControllerConfigSetting(float min, float max,
                        ItemId item_id,
                        bool value_writable,
                        bool reboot_required,
                        byte[] fan_usages)
            : base(min, max, item_id, value_writable, reboot_required)
        {
            // Only the manual fan monitor ids 1..8 are accepted when this exact class is built (as
            // in HecetaFanControllerSetting); the auto subclass checks its own ids. Any other id
            // throws before the fan usages are checked.
            if (this.GetType() == typeof(QstDataManualFanControllerConfigSetting) &&
                (item_id < ItemId.MAN_FAN_MONITOR_1 || item_id > ItemId.MAN_FAN_MONITOR_8)) { 
                throw new ArgumentException("item_id is not valid for this class: " + item_id, "item_id");
            }

            // Each fan usage must lie in 0 to 13 inclusive. An empty array is accepted, and a null
            // array throws NullReferenceException from the foreach.
            const byte FAN_USAGE_LOWER = 0;
            const byte FAN_USAGE_UPPER = 13;
            foreach (byte fan_usage in fan_usages)
            {
                if (fan_usage < FAN_USAGE_LOWER || fan_usage > FAN_USAGE_UPPER)
                {
                    throw new ArgumentException("fan_usages contains an invalid fan usage: " + fan_usage, "fan_usages");
                }
            }
            // Stores the caller's array itself, not a copy, so later changes to that array show
            // through FanUsages.
            m_FanUsages = fan_usages;
        }
        #endregion


        /// <summary>
        /// Gets the FAN_USAGEs associated to the Fan Controller.
        /// 
        /// FostUnits: none
        /// </summary>
        public byte[] FanUsages
        {
            get { return m_FanUsages; }
        }

        #region ICloneable Members
        public override object Clone()
        {
            // Passes FanUsages back in, so the clone shares the same array and passes the id and
            // fan usage checks again.
            QstDataManualFanControllerConfigSetting res = new QstDataManualFanControllerConfigSetting(m_Minimum, m_Maximum, IdOfItem, IsValueWritable, IsRebootRequired, FanUsages);
            return res;
        }
        #endregion
    }

    /// <summary>
    /// Class for auto fan controller configuration parameters
    /// </summary>
    internal class QstDataAutoFanControllerConfigSetting : QstDataManualFanControllerConfigSetting, IInitializedQstAutoFanControllerConfigSetting
    {
        #region Members
        /// <summary>
        /// Maps each temperature usage key to its weight byte; the constructor limits keys to 0
        /// through 16.
        /// </summary>
        private IDictionary<byte, byte> m_TempUsageToWeights;

        /// <summary>
        /// A boolean for telling if the weight array change during the runtime.The reason of
        /// having this boolean is some setting parameters will not change their Weight arrays.
        /// </summary>
        private bool m_ModifiableWeights;
        #endregion

        #region Ctor
        /// <summary>
        /// For this type the base constructor skips the manual fan monitor id check, because
        /// GetType is not the manual class, but it still runs its fan usage check.
        /// </summary>
        public QstDataAutoFanControllerConfigSetting(float min, float max,
                        ItemId item_id,
                        bool value_writable,
                        bool reboot_required,
                        byte[] fan_usages,
                        IDictionary<byte, byte> weights,
                        bool modifiable_weights)
            : base(min, max, item_id, value_writable, reboot_required, fan_usages)
        {
            // An id is rejected only when it lies outside all three duty cycle ranges; for
            // example, a manual fan monitor id fails every range test and throws.
            if (
                (item_id < ItemId.FAN_CONTROLLER_MAX_DUTY_CYCLE_1 || item_id > ItemId.FAN_CONTROLLER_MAX_DUTY_CYCLE_8) &&
                (item_id < ItemId.FAN_CONTROLLER_MIN_DUTY_CYCLE_1 || item_id > ItemId.FAN_CONTROLLER_MIN_DUTY_CYCLE_8) &&
                (item_id < ItemId.FAN_CONTROLLER_ON_DUTY_CYCLE_1 || item_id > ItemId.FAN_CONTROLLER_ON_DUTY_CYCLE_8))
            {
                throw new ArgumentException("item_id is not valid for this class: " + item_id, "item_id");
            }

            const byte FAN_USAGE_LOWER = 0;
            const byte FAN_USAGE_UPPER = 13;
            foreach (byte fan_usage in fan_usages)
            {
                if (fan_usage < FAN_USAGE_LOWER || fan_usage > FAN_USAGE_UPPER)
                {
                    throw new ArgumentException("fan_usages contains an invalid fan usage: " + fan_usage, "fan_usages");
                }
            }
            // Weight keys are temperature usages and must be 0 to 16 inclusive; weight values are
            // not range checked. A null dictionary throws NullReferenceException at weights.Keys.
            const byte TEMP_USAGE_LOWER = 0;
            const byte TEMP_USAGE_UPPER = 16;
            foreach (byte temp_usage in weights.Keys)
            {
                if (temp_usage < TEMP_USAGE_LOWER || temp_usage > TEMP_USAGE_UPPER)
                {
                    throw new ArgumentException("weights contains an invalid temperature usage: " + temp_usage, "weights");
                }
            }
            // Keeps the caller's dictionary instance, not a copy, along with the flag as given.
            m_TempUsageToWeights = weights;
            m_ModifiableWeights = modifiable_weights;
        }
        #endregion

        #region IDataItemAutoFanConfig Members
        /// <summary>
        /// Gets the TEMP_USAGEs and their Weights associated to the Fan Controller.
        /// 
        /// FostUnits: none
        /// </summary>
        public IDictionary<byte, byte> TempUsageToWeights
        {
            get { return m_TempUsageToWeights; }
        }
        #endregion

        #region IModifiableWeightsFanControllerConfigSetting Members

        public bool ModifiableWeights
        {
            get { return m_ModifiableWeights; }
        }

        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            // Passes the same fan usage array and weight dictionary, so the original and the clone
            // share them, and every constructor check runs again on the copy.
            QstDataAutoFanControllerConfigSetting res = new QstDataAutoFanControllerConfigSetting(
                m_Minimum,
                m_Maximum,
                IdOfItem,
                IsValueWritable,
                IsRebootRequired,
                FanUsages,
                TempUsageToWeights,
                ModifiableWeights);
            
            return res;
        }
        #endregion
    }
}
