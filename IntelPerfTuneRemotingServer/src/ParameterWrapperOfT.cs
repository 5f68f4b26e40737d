/*
 * Wraps one typed parameter for a remoting client and relays each kind of change under both its
 * typed and its boxed interface, so subscribers of either view receive it. The constructors
 * subscribe only to the capabilities the wrapped reader has: continuous bounds, discrete values,
 * meter state and, for input, writability. Dispose removes every one of these subscriptions, and
 * until it runs the parameter's events hold delegates to the wrapper. Minimum, Maximum,
 * SupportedValues and the meter members require the wrapped parameter to have that capability,
 * since they dereference the capability cast directly.
 */
using System;
using System.Collections.ObjectModel;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.RemotingServer
{
    /// <summary>
    /// One client's view of one parameter. Reads go to the parameter; a client's Value write goes
    /// to the parameter's input view, where it becomes the proposed value, and only through a
    /// wrapper made for input. Changes of the parameter reach the client's handlers with this
    /// wrapper as sender, delivered asynchronously per event group (the boxed event with its
    /// typed twin).
    /// </summary>
    internal class ParameterWrapper<DT> : ParameterWrapper,
        IParameterInputDiscrete<DT>, IParameterInputContinuousNumeric<DT>, IMeterReader<DT>, IDisposable
        where DT : IComparable
    {
        /// <summary>
        /// m_Reader is always set; m_Input is set only by the input constructor, and its absence is
        /// what makes a wrapper read-only.
        /// </summary>
        readonly IParameterReader<DT> m_Reader;
        readonly IParameterInput<DT> m_Input;

        /// <summary>
        /// Boxed subscribers are kept in these fields because the non-generic events are
        /// implemented explicitly with their own add and remove; each change handler raises both
        /// the typed event and the matching field.
        /// </summary>
        DelegatePropertyChanged<IParameterReader, IComparable> m_OnValueChangedBoxed;
        DelegatePropertyChanged<IParameterReader, IComparable> m_OnProposedValueChangedBoxed;
        DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> m_OnMinimumChangedBoxed;
        DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> m_OnMaximumChangedBoxed;
        DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> m_OnSupportedValuesChangedBoxed;

        public event DelegatePropertyChanged<IParameterReader<DT>, DT> OnValueChanged;
        public event DelegatePropertyChanged<IParameterReader<DT>, DT> OnProposedValueChanged;
        public event DelegatePropertyChanged<IParameterInput, bool> OnIsValueWritableChanged;
        public event DelegatePropertyChanged<IParameterReaderContinuousNumeric<DT>, DT> OnMinimumChanged;
        public event DelegatePropertyChanged<IParameterReaderContinuousNumeric<DT>, DT> OnMaximumChanged;
        public event DelegatePropertyChanged<IParameterReaderDiscrete<DT>, ReadOnlyCollection<DT>> OnSupportedValuesChanged;
        public event DelegatePropertyChanged<IMeterReader<DT>, MeterState<DT>> OnMeterStateChanged;

        /// <summary>
        /// The cast selects the reader constructor overload; without it this constructor would
        /// chain to itself. The reader subscriptions are therefore in place before writability is
        /// hooked.
        /// </summary>
        public ParameterWrapper(IParameterInput<DT> parameter)
            : this((IParameterReader<DT>)parameter)
        {
            m_Input = parameter;
            m_Input.OnIsValueWritableChanged += _OnIsValueWritableChanged;
        }

        /// <summary>
        /// A read-only view; a meter passed here also passes on its readings.
        /// </summary>
        public ParameterWrapper(IParameterReader<DT> parameter)
        {
            m_Reader = parameter;
            m_Reader.OnValueChanged += _OnValueChanged;
            m_Reader.OnProposedValueChanged += _OnProposedValueChanged;
            // Continuous, Discrete and Meter are casts of m_Reader evaluated on each use, so one
            // parameter can match several of them, and each match gets its own subscription.
            if (Continuous != null)
            {
                Continuous.OnMinimumChanged += _OnMinimumChanged;
                Continuous.OnMaximumChanged += _OnMaximumChanged;
            }
            if (Discrete != null)
                Discrete.OnSupportedValuesChanged += _OnSupportedValuesChanged;
            if (Meter != null)
                Meter.OnMeterStateChanged += _OnMeterStateChanged;
        }

        IParameterReaderContinuousNumeric<DT> Continuous { get { return m_Reader as IParameterReaderContinuousNumeric<DT>; } }
        IParameterReaderDiscrete<DT> Discrete { get { return m_Reader as IParameterReaderDiscrete<DT>; } }
        IMeterReader<DT> Meter { get { return m_Reader as IMeterReader<DT>; } }

        /// <summary>
        /// Every write path goes through this property, so on a wrapper built from a reader a
        /// client's write throws here instead of reaching the parameter.
        /// </summary>
        IParameterInput<DT> Input
        {
            get
            {
                if (m_Input == null)
                    throw new InvalidOperationException("Caller does not have access to call this method or property.");
                return m_Input;
            }
        }

        /// <summary>
        /// Uses the same capability casts as the constructors, which give the same answers on the
        /// same object, so exactly the handlers added there are removed.
        /// </summary>
        public void Dispose()
        {
            m_Reader.OnValueChanged -= _OnValueChanged;
            m_Reader.OnProposedValueChanged -= _OnProposedValueChanged;
            if (Continuous != null)
            {
                Continuous.OnMinimumChanged -= _OnMinimumChanged;
                Continuous.OnMaximumChanged -= _OnMaximumChanged;
            }
            if (Discrete != null)
                Discrete.OnSupportedValuesChanged -= _OnSupportedValuesChanged;
            if (Meter != null)
                Meter.OnMeterStateChanged -= _OnMeterStateChanged;
            if (m_Input != null)
                m_Input.OnIsValueWritableChanged -= _OnIsValueWritableChanged;
        }

        #region Changes of the parameter, passed on to the client
        /// <summary>
        /// Typed and boxed raises of one change pass the same EventGroups token.
        /// </summary>
        void _Raise<TS, TV>(object event_token, MulticastDelegate handlers, TS sender, TV value)
        {
            _ExecuteMulticastDelegates<TS, TV, object>(event_token, handlers, sender, this, value, null, null);
        }

        void _OnValueChanged(IParameterReader<DT> sender, DT new_value)
        {
            _Raise<IParameterReader<DT>, DT>(EventGroups.OnValueChanged, OnValueChanged, this, new_value);
            // new_value is boxed to IComparable through the DT : IComparable constraint; a float
            // 1.5, for example, is handed to boxed subscribers as a boxed float.
            _Raise<IParameterReader, IComparable>(EventGroups.OnValueChanged, m_OnValueChangedBoxed, this, new_value);
        }

        void _OnProposedValueChanged(IParameterReader<DT> sender, DT new_value)
        {
            _Raise<IParameterReader<DT>, DT>(EventGroups.OnProposedValueChanged, OnProposedValueChanged, this, new_value);
            _Raise<IParameterReader, IComparable>(EventGroups.OnProposedValueChanged, m_OnProposedValueChangedBoxed, this, new_value);
        }

        /// <summary>
        /// Writability has only a typed event, so there is a single raise.
        /// </summary>
        void _OnIsValueWritableChanged(IParameterInput sender, bool new_value)
        {
            _Raise<IParameterInput, bool>(EventGroups.OnIsValueWritableChanged, OnIsValueWritableChanged, this, new_value);
        }

        void _OnMinimumChanged(IParameterReaderContinuousNumeric<DT> sender, DT new_value)
        {
            _Raise<IParameterReaderContinuousNumeric<DT>, DT>(EventGroups.OnMinimumChanged, OnMinimumChanged, this, new_value);
            _Raise<IParameterReaderContinuousNumeric, IComparable>(EventGroups.OnMinimumChanged, m_OnMinimumChangedBoxed, this, new_value);
        }

        void _OnMaximumChanged(IParameterReaderContinuousNumeric<DT> sender, DT new_value)
        {
            _Raise<IParameterReaderContinuousNumeric<DT>, DT>(EventGroups.OnMaximumChanged, OnMaximumChanged, this, new_value);
            _Raise<IParameterReaderContinuousNumeric, IComparable>(EventGroups.OnMaximumChanged, m_OnMaximumChangedBoxed, this, new_value);
        }

        void _OnSupportedValuesChanged(IParameterReaderDiscrete<DT> sender, ReadOnlyCollection<DT> new_value)
        {
            _Raise<IParameterReaderDiscrete<DT>, ReadOnlyCollection<DT>>(EventGroups.OnSupportedValuesChanged, OnSupportedValuesChanged, this, new_value);
            // The boxed list is read from the parameter's non-generic SupportedValues rather than
            // converted from new_value, so boxed subscribers get the parameter's own element
            // objects.
            _Raise<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>>(EventGroups.OnSupportedValuesChanged, m_OnSupportedValuesChangedBoxed, this, ((IParameterReaderDiscrete)Discrete).SupportedValues);
        }

        void _OnMeterStateChanged(IMeterReader<DT> sender, MeterState<DT> new_value)
        {
            // Meter changes go out under the OnRawValueChanged group, and there is no boxed meter
            // event to raise.
            _Raise<IMeterReader<DT>, MeterState<DT>>(EventGroups.OnRawValueChanged, OnMeterStateChanged, this, new_value);
        }
        #endregion

        #region Reader
        public Type DataType { get { return m_Reader.DataType; } }
        public ParameterConstraintTypes ConstraintType { get { return m_Reader.ConstraintType; } }
        public DT ProposedValue { get { return m_Reader.ProposedValue; } }
        public DT Minimum { get { return Continuous.Minimum; } }
        public DT Maximum { get { return Continuous.Maximum; } }
        public ReadOnlyCollection<DT> SupportedValues { get { return Discrete.SupportedValues; } }

        public DT Value
        {
            get { return m_Reader.Value; }
            // Reading stays on m_Reader, while setting goes through Input, so a read-only wrapper
            // throws InvalidOperationException on assignment.
            set { Input.Value = value; }
        }

        // The boxed values are the parameter's own (a whole number stored as float boxes a float).
        IComparable IParameterReader.Value { get { return ((IParameterReader)m_Reader).Value; } }
        IComparable IParameterReader.ProposedValue { get { return ((IParameterReader)m_Reader).ProposedValue; } }
        /// <summary>
        /// Unlike the boxed Value, these box the typed Minimum and Maximum of this wrapper, so
        /// their runtime type is DT.
        /// </summary>
        IComparable IParameterReaderContinuousNumeric.Minimum { get { return Minimum; } }
        IComparable IParameterReaderContinuousNumeric.Maximum { get { return Maximum; } }
        ReadOnlyCollection<IComparable> IParameterReaderDiscrete.SupportedValues { get { return ((IParameterReaderDiscrete)Discrete).SupportedValues; } }

        /// <summary>
        /// These explicit event implementations route non-generic subscriptions into the boxed
        /// fields, which the change handlers above raise.
        /// </summary>
        event DelegatePropertyChanged<IParameterReader, IComparable> IParameterReader.OnValueChanged
        {
            add { m_OnValueChangedBoxed += value; }
            remove { m_OnValueChangedBoxed -= value; }
        }
        event DelegatePropertyChanged<IParameterReader, IComparable> IParameterReader.OnProposedValueChanged
        {
            add { m_OnProposedValueChangedBoxed += value; }
            remove { m_OnProposedValueChangedBoxed -= value; }
        }
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> IParameterReaderContinuousNumeric.OnMinimumChanged
        {
            add { m_OnMinimumChangedBoxed += value; }
            remove { m_OnMinimumChangedBoxed -= value; }
        }
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> IParameterReaderContinuousNumeric.OnMaximumChanged
        {
            add { m_OnMaximumChangedBoxed += value; }
            remove { m_OnMaximumChangedBoxed -= value; }
        }
        event DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> IParameterReaderDiscrete.OnSupportedValuesChanged
        {
            add { m_OnSupportedValuesChangedBoxed += value; }
            remove { m_OnSupportedValuesChangedBoxed -= value; }
        }
        #endregion

        #region Input
        /// <summary>
        /// A read-only wrapper reports false here rather than throwing, so clients can check before
        /// writing.
        /// </summary>
        public bool IsValueWritable { get { return m_Input != null && m_Input.IsValueWritable; } }

        IComparable IParameterInput.Value
        {
            get { return Value; }
            // The boxed setter also goes through Input, so the same read-only guard applies.
            set { ((IParameterInput)Input).Value = value; }
        }
        #endregion

        #region Meter
        /// <summary>
        /// These read through the Meter cast and need a wrapped meter. MeterState is read on
        /// demand, while changes arrive through OnMeterStateChanged.
        /// </summary>
        public MeterTypes MeterType { get { return Meter.MeterType; } }
        public bool IsFanSpeed { get { return Meter.IsFanSpeed; } }
        public bool IsTemperature { get { return Meter.IsTemperature; } }
        public bool IsVoltage { get { return Meter.IsVoltage; } }
        public DT RawValue { get { return Meter.RawValue; } }
        public DT NormalMin { get { return Meter.NormalMin; } }
        public DT NormalMax { get { return Meter.NormalMax; } }
        public DT ThresholdWarningDangerLow { get { return Meter.ThresholdWarningDangerLow; } }
        public DT ThresholdWarningDangerHigh { get { return Meter.ThresholdWarningDangerHigh; } }
        public MeterState<DT> MeterState { get { return Meter.MeterState; } }
        #endregion
    }
}
