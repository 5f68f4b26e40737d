/*
 * Holds one device setting: its current value, id, writability, reboot flag and mode, plus, in
 * discrete mode, a lock-guarded list that pairs hardware data of type S with a value of type T.
 * The loader methods fill or replace list entries and then raise the supported-values event
 * outside the lock. SupportedValues and its IComparable views copy the list into new read-only
 * snapshots. Most explicit interface events, and both ProposedValue properties, throw when used;
 * only the value-changed and supported-values events have private delegates behind them. Derived
 * classes supply hardware-data parsing and the command-message lists, while the object-typed
 * interface members cast to T and forward.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Config;
using Intel.PerfTune.HardwareAbstraction;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.Utilities;

namespace Intel.PerfTune.DeviceData
{
    #region GenericSettingItemData<S, T>
    /// <summary>
    /// T must be a value type that implements IComparable, so values can be compared with CompareTo
    /// and boxed to IComparable for the non-generic interfaces.
    /// </summary>
    public abstract class GenericSettingItemData<S, T> : ISettingItemData<T>, IInitializedContinuousSetting<T>, IInitializedDiscreteSetting<T>
                                                                where T : struct, IComparable
    {
        #region GenericValueDataPair Class
        /// <summary>
        /// Pairs one hardware-specific payload S with the value it stands for; in discrete mode
        /// each entry of m_Settings is one selectable option.
        /// </summary>
        protected class GenericValueDataPair
        {
            public S GenericSettingHardwareData;
            public T Value;

            public GenericValueDataPair(S setting, T value)
            {
                GenericSettingHardwareData = setting;
                Value = value;
            }
        }
        #endregion

        #region Protected Variables
        protected T m_CurrentValue;
        protected ItemId m_IdOfItem;
        protected bool m_ValueWritable;
        protected bool m_RebootRequired;
        protected SettingModes m_Mode;

        /// <summary>
        /// Set only by LoadAutoModeData, and only when its value already appears in m_Settings.
        /// </summary>
        protected GenericValueDataPair m_AutoModeSetting = null;
        protected bool m_DeviceReady = false;
        /// <summary>
        /// Guarded by m_Lock; UnionSupportedValues replaces this reference with a new list instead
        /// of editing the existing one.
        /// </summary>
        protected List<GenericValueDataPair> m_Settings = new List<GenericValueDataPair>();
        protected int m_CurrentIndex;
        protected T m_Min;
        protected T m_Max;
        protected T? m_SystemDefaultValue = null; //Nullable type added to mark if a value is not set
        protected T? m_ValueOnBoot = null;  //Nullable type added to mark if a value is not set
        protected bool m_CommitSupported = false;
        protected bool m_ApplySupported = false;
        /// <summary>
        /// Guards m_Settings in the loaders, GetInstance, SupportedValues and UnionSupportedValues;
        /// Value, the flags and the min/max fields are read and written without it.
        /// </summary>
        protected object m_Lock = new object();
        #endregion

        #region Constructor
        public GenericSettingItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired, SettingModes mode)
        {
            m_IdOfItem = idOfItem;
            m_ValueWritable = valueWritable;
            m_RebootRequired = rebootRequired;
            m_Mode = mode;
        }
        #endregion

        #region Public Member Functions
        /// <summary>
        /// Appends with no duplicate check, so loading the value 2 twice gives two entries, and
        /// GetInstance(2) returns the first one.
        /// </summary>
        public virtual void LoadNewSettingValuePair(S setting, T value)
        {
            GenericValueDataPair genericSettingValuePair = null;

            lock (m_Lock)
            { 
                // The mode is checked inside the lock, so a wrong mode throws before the list is
                // touched and before any event is raised.
                if (m_Mode != SettingModes.Discrete)
                {
                    throw new InvalidOperationException("LoadNewSettingValuePair() is not valid if m_Mode != SettingsMode.Discrete");
                }
                
                genericSettingValuePair = new GenericValueDataPair(setting, value);

                m_Settings.Add(genericSettingValuePair);
            }

            //After the lock has been released. Because this is discrete raise property changed event.
            if (m_EventOnSupportedValuesChanged != null)
                m_EventOnSupportedValuesChanged(this, ((IParameterReaderDiscrete)this).SupportedValues);
        }

        /// <summary>
        /// The value must already have been loaded, and the match uses Equals: after loading 3,
        /// LoadAutoModeData(s, 3) stores a new pair that holds the s passed here, not the S of the
        /// list entry.
        /// </summary>
        public virtual void LoadAutoModeData(S setting, T value)
        {
            lock (m_Lock)
            {
                if (m_Mode != SettingModes.Discrete)
                {
                    throw new InvalidOperationException("LoadAutoModeData() is not valid if m_Mode != SettingsMode.Discrete");
                }

                //Double check that m_Setting already contains the value
                GenericValueDataPair pair = new GenericValueDataPair(setting, value);
                foreach (GenericValueDataPair genericSettingValuePair in m_Settings)
                {
                    if (genericSettingValuePair.Value.Equals(value))
                    {
                        m_AutoModeSetting = new GenericValueDataPair(setting, value);
                        return;
                    }
                }
            }
            // Reached only when no entry matched; it throws after the lock has been released.
            throw new InvalidOperationException("LoadAutoModeData() is not valid if no GenericValueDataPair exists in the setting list with the same value.");
        }

        /// <summary>
        /// Overwrites the entry at index and never grows the list, so index must be in 0..Count-1
        /// (filled earlier by LoadNewSettingValuePair); otherwise the List indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual void LoadSettingValuePair(S setting, T value, int index)
        {
            GenericValueDataPair genericSettingValuePair = null;

            lock (m_Lock)
            {
                if (m_Mode != SettingModes.Discrete)
                {
                    throw new InvalidOperationException("LoadSettingValuePair() is not valid if m_Mode != SettingsMode.Discrete");
                }

                genericSettingValuePair = new GenericValueDataPair(setting, value);

                m_Settings[index] = genericSettingValuePair;
            }

            //After the lock has been released. Because this is discrete raise property changed event.
            if (m_EventOnSupportedValuesChanged != null)
                m_EventOnSupportedValuesChanged(this, ((IParameterReaderDiscrete)this).SupportedValues);
        }
        #endregion

        #region Protected Member Functions
        /// <summary>
        /// Scans linearly for CompareTo == 0 and returns the first matching pair itself, not a
        /// copy. With values 1, 2, 3, a lookup of 2 yields the second pair, and a lookup of 4
        /// throws. AutoIsSetting mode always throws, and any other mode throws
        /// InvalidOperationException.
        /// </summary>
        protected GenericValueDataPair GetInstance(T localValue)
        {
            switch (m_Mode)
            {
                case SettingModes.Discrete:
                    lock (m_Lock)
                    {
                        foreach (GenericValueDataPair genericValueDataPair in m_Settings)
                        {
                            if (genericValueDataPair.Value.CompareTo(localValue) == 0)
                            {
                                return genericValueDataPair;
                            }
                        }
                    }
                    throw new Exception("Value not found in Settings List.");

                case SettingModes.AutoIsSetting:
                    throw new Exception("Value not found in Settings List.");
                default:
                    throw new InvalidOperationException("Unhandled SettingsMode");
            }
        }

        #endregion

        #region Implementation of IParameterInput and IParameterReader

        #region IParameterInput Members

        IComparable IParameterInput.Value
        {
            get { return Value; }
            // The cast unboxes, so an IComparable that boxes a type other than T throws
            // InvalidCastException before the Value setter runs.
            set { Value = (T)value;/*I hope someone doesn't pass in a null value*/ }
        }

        #endregion

        #region IParameterReader Members

        Type IParameterReader.DataType
        {
            get { return typeof(T); }
        }

        IComparable IParameterReader.Value
        {
            get { return Value; }
        }

        event DelegatePropertyChanged<IParameterInput, bool> IParameterInput.OnIsValueWritableChanged
        {
            // Subscribing or unsubscribing throws; value notifications are only available through
            // the non-generic IParameterReader.OnValueChanged.
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }

        #region IParameterReaderContinuousNumeric<T> Members

        event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> IParameterReaderContinuousNumeric<T>.OnMinimumChanged
        {
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }

        event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> IParameterReaderContinuousNumeric<T>.OnMaximumChanged
        {
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }

        #endregion

        #region IParameterReader<T> Members

        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnValueChanged
        {
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }

        #region IParameterReaderDiscrete<T> Members

        event DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>> IParameterReaderDiscrete<T>.OnSupportedValuesChanged
        {
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }

        #endregion

        #endregion

        #region Event-Dispatcher

        /// <summary>
        /// The only store of value-change subscribers; it is invoked from the Value setter.
        /// </summary>
        private DelegatePropertyChanged<IParameterReader, IComparable> m_EventOnValueChanged;

        event DelegatePropertyChanged<IParameterReader, IComparable> IParameterReader.OnValueChanged
        {
            add { m_EventOnValueChanged += value; }
            remove { m_EventOnValueChanged -= value; }
        }
        #endregion

        #endregion
        #endregion

        #region Implementation of ISettingItemData
        #region Public Property Accessors
        public ItemId IdOfItem
        {
            get { return m_IdOfItem; }
        }

        public bool IsValueWritable
        {
            get { return m_ValueWritable; }
        }

        public bool IsRebootRequired
        {
            get { return m_RebootRequired; }
        }

        public SettingModes Mode
        {
            get { return m_Mode; }
        }

        /// <summary>
        /// AutoIsSetting is reported as ContinuousNumeric; every mode except Discrete and
        /// AutoIsSetting maps to None.
        /// </summary>
        public ParameterConstraintTypes ConstraintType
        {
            get
            {
                if (m_Mode == SettingModes.Discrete)
                    return ParameterConstraintTypes.Discrete;
                else if (m_Mode == SettingModes.AutoIsSetting)
                    return ParameterConstraintTypes.ContinuousNumeric;
                else
                    return ParameterConstraintTypes.None;
            }
        }
        #endregion

        #region Value
        public T Value
        {
            get
            {
                return m_CurrentValue;
            }

            // Not locked. The event fires only on a real change: if the current value is 5,
            // setting 5 does nothing, while setting 7 stores 7 and invokes subscribers with 7,
            // synchronously on the caller's thread.
            set
            {
                bool valueChanged = false;
                if (value.CompareTo(m_CurrentValue) != 0)
                {
                    m_CurrentValue = value;
                    valueChanged = true;
                }
                if (valueChanged && m_EventOnValueChanged != null)
                {
                    m_EventOnValueChanged(this, value);
                }
            }
        }

        #endregion

        #region Implementation of IItemData
        /// <summary>
        /// T is constrained to IComparable, so the value is handed on as it is.
        /// </summary>
        IComparable IItemData.GetValueFromData(object hardwareData)
        {
            return GetValueFromData(hardwareData);
        }

        /// <summary>
        /// Unboxing needs the exact type, so a boxed int passed when T is byte throws
        /// InvalidCastException.
        /// </summary>
        List<IHardwareCommandMessage> ISettingItemData.GetApplyMessage(object appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetApplyMessage((T)appliedSetting, hwResponse, exceptionContext);
        }

        List<IHardwareCommandMessage> ISettingItemData.GetCommitMessage(object commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetCommitMessage((T)commitSetting, hwResponse, exceptionContext);
        }

        /// <summary>
        /// Derived classes supply cloning, hardware-data parsing and the command lists for
        /// initialization, read, apply and commit.
        /// </summary>
        public abstract object Clone();

        public abstract T GetValueFromData(object hardwareData);

        public abstract List<IHardwareCommandMessage> GetApplyMessage(T appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext);

        public abstract List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext);
        public abstract List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext);
        public abstract List<IHardwareCommandMessage> GetCommitMessage(T commitSetting, HardwareCommandResponse hwResponse, object exceptionContext);
        #endregion
        #endregion

        #region Implementation of IInitializedContinuousSetting<T>


        public T Minimum
        {
            get { return m_Min; }
        }

        public T Maximum
        {
            get { return m_Max; }
        }

        /// <summary>
        /// Boxes m_Min for callers that use the non-generic interface.
        /// </summary>
        IComparable IInitializedContinuousSetting.Minimum
        {
            get { return m_Min; }
        }

        IComparable IInitializedContinuousSetting.Maximum
        {
            get { return m_Max; }
        }

        #endregion

        #region Implementation of IInitializedSetting<T>
        #region IInitializedDiscreteSetting<T> Members

        #region IParameterReaderDiscrete Members

        /// <summary>
        /// Forwards to IInitializedDiscreteSetting.SupportedValues, so both non-generic views are
        /// built by the same locked copy.
        /// </summary>
        ReadOnlyCollection<IComparable> IParameterReaderDiscrete.SupportedValues
        {
            get { return ((IInitializedDiscreteSetting)this).SupportedValues; }
        }

        #region Event-Dispatcher

        /// <summary>
        /// Invoked after each load, replace and union, always with a new snapshot of the supported
        /// values.
        /// </summary>
        private DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> m_EventOnSupportedValuesChanged;

        event DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> IParameterReaderDiscrete.OnSupportedValuesChanged
        {
            add { m_EventOnSupportedValuesChanged += value; }
            remove { m_EventOnSupportedValuesChanged -= value; }
        }
        #endregion

        #endregion
        
        /// <summary>
        /// Get the supported values for this setting item.
        /// </summary>
        public ReadOnlyCollection<T> SupportedValues
        {
            // Copies the values under the lock into a new list, so the returned collection does
            // not follow later loads or unions; an empty m_Settings gives an empty collection.
            get
            {
                lock (m_Lock)
                {
                    List<T> result = new List<T>(m_Settings.Count);
                    foreach (var pair in m_Settings)
                    {
                        result.Add(pair.Value);
                    }
                    return result.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Keeps only the entries whose value also occurs in values, in the existing order; a null
        /// or empty argument throws ArgumentException. Example: values 1, 2, 3 with {2, 3, 4} leave
        /// 2, 3. Contains compares boxed objects with Equals, so a boxed long 2 does not match an
        /// int 2.
        /// </summary>
        void IInitializedDiscreteSetting.UnionSupportedValues(ReadOnlyCollection<IComparable> values)
        {
            lock (m_Lock)
            {
                if (values == null || values.Count <= 0)
                {
                    throw new ArgumentException("UnionSupportedValues values list is empty or null.");
                }

                List<GenericValueDataPair> unionValues = new List<GenericValueDataPair>();

                //Only save the values that are common between the two
                foreach (var valuePair in m_Settings)
                {
                    if (values.Contains(valuePair.Value))
                    {
                        // The new pair reuses the same S reference; only the pair object is new.
                        unionValues.Add(new GenericValueDataPair(valuePair.GenericSettingHardwareData, valuePair.Value));
                    }
                }

                m_Settings = unionValues;
            }

            //After the lock has been released. Because this is discrete raise property changed event.
            if (m_EventOnSupportedValuesChanged != null)
                m_EventOnSupportedValuesChanged(this, ((IParameterReaderDiscrete)this).SupportedValues);
        }

        /// <summary>
        /// Get the supported values for this setting item.
        /// </summary>
        ReadOnlyCollection<IComparable> IInitializedDiscreteSetting.SupportedValues
        {
            get
            {
                lock (m_Lock)
                {
                    List<IComparable> result = new List<IComparable>(m_Settings.Count);
                    foreach (var pair in m_Settings)
                    {
                        result.Add(pair.Value);
                    }
                    return result.AsReadOnly();
                }
            }
        }
        #endregion

        /// <summary>
        /// If no default is set, a read-only item reports its current value and a writable one
        /// reports null. Example: read-only, no default, current value 4 gives 4.
        /// </summary>
        IComparable IInitializedSetting.SystemDefaultValue
        {
            get 
            {
                if (m_SystemDefaultValue.HasValue)
                    return m_SystemDefaultValue.Value;
                else if (!m_ValueWritable)
                    return Value;
                else
                    return null;
            }
            set
            {
                // The helper converts the incoming value for type T, and the cast then unboxes
                // that result to T.
                m_SystemDefaultValue = (T)Utilities.TypeHelperFunctions.ConvertNumericIComparable(typeof(T), value);
            }
        }

        IComparable IInitializedSetting.ValueOnBoot
        {
            get
            {
                if (m_ValueOnBoot.HasValue)
                    return m_ValueOnBoot.Value;
                else if (!m_ValueWritable)
                    return Value;
                else
                    return null;
            }
            set
            {
                m_ValueOnBoot = (T)Utilities.TypeHelperFunctions.ConvertNumericIComparable(typeof(T), value);
            }
        }

        
        /// <summary>
        /// A plain flag with no lock and no change event.
        /// </summary>
        public bool CommitSupported
        {
            get
            {
                return m_CommitSupported;
            }
            set
            {
                m_CommitSupported = value;
            }
        }
        public bool ApplySupported
        {
            get
            {
                return m_ApplySupported;
            }
            set
            {
                m_ApplySupported = value;
            }
        }
        #endregion

        #region Implementation of IParameterReaderContinuousNumeric
        #region IParameterReader Members

        /// <summary>
        /// Boxes the typed Minimum for the non-generic continuous reader.
        /// </summary>
        IComparable IParameterReaderContinuousNumeric.Minimum
        {
            get { return Minimum; }
        }

        IComparable IParameterReaderContinuousNumeric.Maximum
        {
            get { return Maximum; }
        }

        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> IParameterReaderContinuousNumeric.OnMinimumChanged
        {
            // Subscribing or unsubscribing throws.
            add { throw new Exception("This event is intentionally not implemented. Minimum cannot change"); }
            remove { throw new Exception("This event is intentionally not implemented. Minimum cannot change"); }
        }

        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> IParameterReaderContinuousNumeric.OnMaximumChanged
        {
            add { throw new Exception("This event is intentionally not implemented. Maximum cannot change"); }
            remove { throw new Exception("This event is intentionally not implemented. Maximum cannot change"); }
        }

        #region IParameterReader Members

        /// <summary>
        /// Two-phase commits are not supported for these settings.
        /// </summary>
        IComparable IParameterReader.ProposedValue
        {
            // Any read throws, so callers must not ask for a proposed value.
            get { throw new Exception("This property is intentionally not implemented."); }
        }

        /// <summary>
        /// Two-phase commits are not supported for these settings.
        /// </summary>
        event DelegatePropertyChanged<IParameterReader, IComparable> IParameterReader.OnProposedValueChanged
        {
            add { throw new Exception("This event is intentionally not implemented."); }
            remove { throw new Exception("This event is intentionally not implemented."); }
        }

        #endregion

        #endregion

        #region IParameterReader<T> Members

        /// <summary>
        /// Two-phase commits are not supported for these settings.
        /// </summary>
        T IParameterReader<T>.ProposedValue
        {
            // Any read throws, just like the non-generic ProposedValue.
            get { throw new Exception("This property is intentionally not implemented."); }
        }

        /// <summary>
        /// Two-phase commits are not supported for these settings.
        /// </summary>
        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnProposedValueChanged
        {
            add { throw new Exception("This event is intentionally not implemented."); }
            remove { throw new Exception("This event is intentionally not implemented."); }
        }

        #endregion

        #endregion
    }
    #endregion
}
