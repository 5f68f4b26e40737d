/*
 * Keeps one float value and exposes it a second time as an int parameter. Every int read rounds
 * the float with Math.Round. Each float event hook (value, proposed value, supported values) is
 * overridden to raise the int event after the float ones. Int writes widen to float and go through
 * the same float setters, so the constraint check, the writable check and change detection all
 * happen on the float.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.GenericParameters.Implementation
{
    /// <summary>
    /// A discrete parameter holding whole numbers, as made by ParameterFactory.CreateFloatingInt:
    /// it stores a float and is seen both as IParameterDiscrete&lt;float&gt; and as
    /// IParameterDiscrete&lt;int&gt; (the int view rounds to the nearest whole number). Its data type
    /// is int, the type its owner adds it as (a reader wraps it by that type).
    /// </summary>
    internal class FloatingIntParameter : DiscreteParameter<float>, IParameterDiscrete<int>
    {
        DelegatePropertyChanged<IParameterReader<int>, int> m_OnIntValueChanged;
        DelegatePropertyChanged<IParameterReader<int>, int> m_OnIntProposedValueChanged;
        DelegatePropertyChanged<IParameterReaderDiscrete<int>, ReadOnlyCollection<int>> m_OnIntSupportedValuesChanged;

        internal FloatingIntParameter(float initial_value, ReadOnlyCollection<float> supported_values)
            : base(initial_value, supported_values)
        {
        }

        /// <summary>
        /// Math.Round sends halves to the even number: 2.5 gives 2, 3.5 gives 4, and 2.6 gives 3.
        /// </summary>
        static int _ToInt(float value) { return (int)Math.Round(value); }

        ReadOnlyCollection<int> _IntSupportedValues
        {
            // Rounded again on each read, so every read returns a new list. Floats that round
            // alike, such as 1.2 and 0.8, both show as 1.
            get { return SupportedValues == null ? null : SupportedValues.Select(_ToInt).ToList().AsReadOnly(); }
        }

        protected override void _RaiseValueChanged()
        {
            base._RaiseValueChanged();
            // Fires whenever the float changes, even when the rounded int does not. A change from
            // 2.2 to 2.4 raises this event with 2 both times.
            if (m_OnIntValueChanged != null)
                m_OnIntValueChanged(this, _ToInt(Value));
        }

        protected override void _RaiseProposedValueChanged()
        {
            base._RaiseProposedValueChanged();
            if (m_OnIntProposedValueChanged != null)
                m_OnIntProposedValueChanged(this, _ToInt(ProposedValue));
        }

        protected override void _RaiseSupportedValuesChanged()
        {
            base._RaiseSupportedValuesChanged();
            if (m_OnIntSupportedValuesChanged != null)
                m_OnIntSupportedValuesChanged(this, _IntSupportedValues);
        }

        protected override void _DetachHandlers()
        {
            base._DetachHandlers();
            m_OnIntValueChanged = null;
            m_OnIntProposedValueChanged = null;
            m_OnIntSupportedValuesChanged = null;
        }

        #region The int view
        /// <summary>
        /// Reported as int only through IParameterReader. The public DataType inherited from
        /// Parameter&lt;float&gt; still returns float.
        /// </summary>
        Type IParameterReader.DataType { get { return typeof(int); } }
        int IParameterReader<int>.Value { get { return _ToInt(Value); } }
        int IParameterReader<int>.ProposedValue { get { return _ToInt(ProposedValue); } }
        event DelegatePropertyChanged<IParameterReader<int>, int> IParameterReader<int>.OnValueChanged
        {
            add { m_OnIntValueChanged += value; }
            remove { m_OnIntValueChanged -= value; }
        }
        event DelegatePropertyChanged<IParameterReader<int>, int> IParameterReader<int>.OnProposedValueChanged
        {
            add { m_OnIntProposedValueChanged += value; }
            remove { m_OnIntProposedValueChanged -= value; }
        }
        ReadOnlyCollection<int> IParameterReaderDiscrete<int>.SupportedValues { get { return _IntSupportedValues; } }
        event DelegatePropertyChanged<IParameterReaderDiscrete<int>, ReadOnlyCollection<int>> IParameterReaderDiscrete<int>.OnSupportedValuesChanged
        {
            add { m_OnIntSupportedValuesChanged += value; }
            remove { m_OnIntSupportedValuesChanged -= value; }
        }

        int IParameterInput<int>.Value
        {
            get { return _ToInt(Value); }
            // The int widens to float and goes through _Propose, so the write needs
            // IsValueWritable and sets only ProposedValue.
            set { _Propose(value); }
        }
        int IParameterInputDiscrete<int>.Value
        {
            get { return _ToInt(Value); }
            set { _Propose(value); }
        }

        int IParameter<int>.Value
        {
            get { return _ToInt(Value); }
            // Assigns the float Value, which checks the int, as a float, against the supported
            // values.
            set { Value = value; }
        }
        int IParameterDiscrete<int>.Value
        {
            get { return _ToInt(Value); }
            set { Value = value; }
        }
        int IParameter<int>.ProposedValue
        {
            get { return _ToInt(ProposedValue); }
            set { ProposedValue = value; }
        }
        ReadOnlyCollection<int> IParameterDiscrete<int>.SupportedValues
        {
            get { return _IntSupportedValues; }
            // Each int becomes a float, so 3 becomes 3.0, before the float setter compares with
            // the current list.
            set { SupportedValues = value == null ? null : value.Select(v => (float)v).ToList().AsReadOnly(); }
        }
        #endregion
    }
}
