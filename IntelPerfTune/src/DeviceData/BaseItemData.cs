/*
 * Holds the state shared by items whose value needs no hardware table: identity, writability, mode
 * and constraint, the current value, and optional default and boot values. Subclasses set the
 * apply and commit flags and supply the messages and the decoding. The Value setter is the one
 * place that raises the value-changed events, and the explicit interface members send both
 * IComparable and typed callers through it. The proposed-value members throw, so callers must not
 * use them on these items.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.Utilities;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// Abstract base for an item of value type T that has no table of hardware values (monitors,
    /// ranges and fixed lists). Subclasses build the hardware messages and decode the replies.
    /// </summary>
    public abstract class BaseItemData<T> : IItemData<T> where T : struct, IComparable
    {
        #region Protected Variables
        /// <summary>
        /// Lock for subclasses; this class never takes it itself. BiosItemData holds it while it
        /// scans or copies its settings table.
        /// </summary>
        protected object m_Lock = new object();
        /// <summary>
        /// Starts at default(T), for example 0 for int, so assigning default(T) before any other
        /// value raises no event.
        /// </summary>
        protected T m_CurrentValue;
        /// <summary>
        /// Null until a subclass or the IInitializedSetting setters load a value; until then the
        /// getters fall back to the rule below.
        /// </summary>
        protected T? m_SystemDefaultValue = null;
        protected T? m_ValueOnBoot = null;
        /// <summary>
        /// Both flags start false; subclass constructors set them, mostly from valueWritable, and
        /// the public setters can change them later.
        /// </summary>
        protected bool m_ApplySupported = false;
        protected bool m_CommitSupported = false;
        private readonly ItemId m_IdOfItem;
        private readonly bool m_ValueWritable;
        private readonly bool m_RebootRequired;
        private readonly SettingModes m_Mode;
        private readonly ParameterConstraintTypes m_ConstraintType;
        #endregion

        #region Constructor
        public BaseItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired, SettingModes mode, ParameterConstraintTypes constraintType)
        {
            m_IdOfItem = idOfItem;
            m_ValueWritable = valueWritable;
            m_RebootRequired = rebootRequired;
            m_Mode = mode;
            m_ConstraintType = constraintType;
        }
        #endregion

        #region Public Properties
        public ItemId IdOfItem { get { return m_IdOfItem; } }
        public bool IsValueWritable { get { return m_ValueWritable; } }
        public bool IsRebootRequired { get { return m_RebootRequired; } }
        public SettingModes Mode { get { return m_Mode; } }
        public ParameterConstraintTypes ConstraintType { get { return m_ConstraintType; } }
        public bool ApplySupported { get { return m_ApplySupported; } set { m_ApplySupported = value; } }
        public bool CommitSupported { get { return m_CommitSupported; } set { m_CommitSupported = value; } }

        /// <summary>
        /// Raises both value-changed events when CompareTo reports a different value.
        /// </summary>
        public virtual T Value
        {
            get { return m_CurrentValue; }
            set
            {
                // Equal values are dropped here, so listeners see only real changes; for example,
                // setting 5 while 5 is held does nothing.
                if (value.CompareTo(m_CurrentValue) == 0)
                    return;
                m_CurrentValue = value;
                // The untyped subscribers are called before the typed ones, and both get the same
                // sender and value.
                if (m_EventOnValueChanged != null)
                    m_EventOnValueChanged(this, value);
                if (m_EventOnValueChangedT != null)
                    m_EventOnValueChangedT(this, value);
            }
        }
        #endregion

        #region Abstract Members
        public abstract List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext);
        public abstract List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext);
        public abstract T GetValueFromData(object hardwareData);
        public abstract object Clone();
        #endregion

        #region Implementation of IItemData and IInitializedSetting
        /// <summary>
        /// Boxes the typed result so IItemData callers receive an IComparable.
        /// </summary>
        IComparable IItemData.GetValueFromData(object hardwareData)
        {
            return GetValueFromData(hardwareData);
        }

        /// <summary>
        /// Without a default, a read-only item reports its current value and a writable one null
        /// (the rule of GenericSettingItemData).
        /// </summary>
        IComparable IInitializedSetting.SystemDefaultValue
        {
            get
            {
                if (m_SystemDefaultValue.HasValue)
                    return m_SystemDefaultValue.Value;
                // Example: a read-only item whose current value is 3 reports 3, and a writable one
                // reports null.
                return m_ValueWritable ? null : Value;
            }
            // The incoming value goes through TypeHelperFunctions.ConvertNumericIComparable for
            // typeof(T) before the unboxing cast.
            set { m_SystemDefaultValue = (T)TypeHelperFunctions.ConvertNumericIComparable(typeof(T), value); }
        }

        IComparable IInitializedSetting.ValueOnBoot
        {
            get
            {
                if (m_ValueOnBoot.HasValue)
                    return m_ValueOnBoot.Value;
                // Same fallback as SystemDefaultValue: the loaded boot value if there is one,
                // otherwise the current value for read-only items and null for writable ones.
                return m_ValueWritable ? null : Value;
            }
            set { m_ValueOnBoot = (T)TypeHelperFunctions.ConvertNumericIComparable(typeof(T), value); }
        }
        #endregion

        #region Implementation of IParameterInput and IParameterReader
        Type IParameterReader.DataType { get { return typeof(T); } }

        IComparable IParameterReader.Value { get { return Value; } }

        IComparable IParameterInput.Value
        {
            get { return Value; }
            // Unlike the default and boot setters, this unboxes directly, so value must be a boxed
            // T or the cast throws InvalidCastException. The value then goes through the Value
            // setter, which raises the events.
            set { Value = (T)value; }
        }

        /// <summary>
        /// Two-phase commits are not supported for these items.
        /// </summary>
        IComparable IParameterReader.ProposedValue
        {
            get { throw new Exception("This property is intentionally not implemented."); }
        }

        T IParameterReader<T>.ProposedValue
        {
            get { throw new Exception("This property is intentionally not implemented."); }
        }

        /// <summary>
        /// Private backing field for the explicit untyped event, so that the Value setter can raise
        /// it.
        /// </summary>
        private DelegatePropertyChanged<IParameterReader, IComparable> m_EventOnValueChanged;
        event DelegatePropertyChanged<IParameterReader, IComparable> IParameterReader.OnValueChanged
        {
            add { m_EventOnValueChanged += value; }
            remove { m_EventOnValueChanged -= value; }
        }

        /// <summary>
        /// Typed counterpart, raised after m_EventOnValueChanged.
        /// </summary>
        private DelegatePropertyChanged<IParameterReader<T>, T> m_EventOnValueChangedT;
        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnValueChanged
        {
            add { m_EventOnValueChangedT += value; }
            remove { m_EventOnValueChangedT -= value; }
        }

        event DelegatePropertyChanged<IParameterReader, IComparable> IParameterReader.OnProposedValueChanged
        {
            // Subscribing or unsubscribing throws, so a caller that attaches to every
            // IParameterReader event has to skip these items.
            add { throw new Exception("This event is intentionally not implemented."); }
            remove { throw new Exception("This event is intentionally not implemented."); }
        }

        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnProposedValueChanged
        {
            add { throw new Exception("This event is intentionally not implemented."); }
            remove { throw new Exception("This event is intentionally not implemented."); }
        }

        /// <summary>
        /// Writability is fixed at construction.
        /// </summary>
        event DelegatePropertyChanged<IParameterInput, bool> IParameterInput.OnIsValueWritableChanged
        {
            add { throw new Exception("This event is intentionally not implemented."); }
            remove { throw new Exception("This event is intentionally not implemented."); }
        }
        #endregion
    }
}
