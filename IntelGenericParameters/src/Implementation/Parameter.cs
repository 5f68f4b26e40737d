using System;
using System.Globalization;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.GenericParameters.Implementation
{
    /// <summary>
    /// A parameter with no constraint, as made by ParameterFactory.CreateSimple. It holds the
    /// current value and the proposed value apart: the owner (IParameter) writes either one, a
    /// client (IParameterInput) writing Value only proposes, and only while IsValueWritable.
    /// Every property raises its change events once per change, generic event first, and not at
    /// all when the written value equals the old one.
    /// </summary>
    public class Parameter<T> : IParameter<T>, IParameterProposedValue
        where T : IComparable
    {
        #region Private members
        T m_Value;
        T m_ProposedValue;
        bool m_IsValueWritable;
        DelegatePropertyChanged<IParameterReader, IComparable> m_OnValueChangedBoxed;
        DelegatePropertyChanged<IParameterReader, IComparable> m_OnProposedValueChangedBoxed;
        #endregion

        /// <summary>
        /// Value and ProposedValue both start at initial_value; IsValueWritable starts false, so
        /// the owner has to open a parameter for input.
        /// </summary>
        protected internal Parameter(T initial_value)
        {
            m_Value = initial_value;
            m_ProposedValue = initial_value;
        }

        #region Public members (the owner's view)
        public event DelegatePropertyChanged<IParameterReader<T>, T> OnValueChanged;
        public event DelegatePropertyChanged<IParameterReader<T>, T> OnProposedValueChanged;
        public event DelegatePropertyChanged<IParameterInput, bool> OnIsValueWritableChanged;

        public Type DataType { get { return typeof(T); } }
        public virtual ParameterConstraintTypes ConstraintType { get { return ParameterConstraintTypes.None; } }
        public object FullControlUserObject { get; set; }
        public string ItemIdString { get; set; }

        /// <summary>
        /// The current value. A value the constraint refuses throws ArgumentOutOfRangeException and
        /// changes nothing.
        /// </summary>
        public T Value
        {
            get { return m_Value; }
            set
            {
                _CheckConstraint(value);
                if (Equals(m_Value, value))
                    return;
                m_Value = value;
                _RaiseValueChanged();
            }
        }

        /// <summary>
        /// The value proposed for the parameter, checked like Value.
        /// </summary>
        public T ProposedValue
        {
            get { return m_ProposedValue; }
            set
            {
                _CheckConstraint(value);
                if (Equals(m_ProposedValue, value))
                    return;
                m_ProposedValue = value;
                _RaiseProposedValueChanged();
            }
        }

        public bool IsValueWritable
        {
            get { return m_IsValueWritable; }
            set
            {
                if (m_IsValueWritable == value)
                    return;
                m_IsValueWritable = value;
                if (OnIsValueWritableChanged != null)
                    OnIsValueWritableChanged(this, value);
            }
        }

        /// <summary>
        /// Parses the text (enum names, TimeSpan and numbers in the invariant culture) and sets
        /// both the value and the proposed value to the result.
        /// </summary>
        public void AssignValue(string value)
        {
            T v;
            if (typeof(T).IsEnum)
                v = (T)Enum.Parse(typeof(T), value, true);
            else if (typeof(T) == typeof(TimeSpan))
                v = (T)(object)TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            else
                v = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            Value = v;
            ProposedValue = v;
        }

        /// <summary>
        /// Copies the values, constraint, flags, FullControlUserObject and ItemIdString; the copy
        /// starts with no event handlers.
        /// </summary>
        public virtual object Clone()
        {
            Parameter<T> clone = (Parameter<T>)MemberwiseClone();
            clone._DetachHandlers();
            return clone;
        }
        #endregion

        #region Protected members
        /// <summary>
        /// The client's write: refused while the parameter is not writable, else it proposes.
        /// </summary>
        protected void _Propose(T value)
        {
            if (!m_IsValueWritable)
                throw new InvalidOperationException("The parameter " + (ItemIdString ?? typeof(T).Name) + " is not writable.");
            ProposedValue = value;
        }

        protected virtual void _CheckConstraint(T value)
        {
        }

        protected virtual void _RaiseValueChanged()
        {
            if (OnValueChanged != null)
                OnValueChanged(this, m_Value);
            if (m_OnValueChangedBoxed != null)
                m_OnValueChangedBoxed(this, m_Value);
        }

        protected virtual void _RaiseProposedValueChanged()
        {
            if (OnProposedValueChanged != null)
                OnProposedValueChanged(this, m_ProposedValue);
            if (m_OnProposedValueChangedBoxed != null)
                m_OnProposedValueChangedBoxed(this, m_ProposedValue);
        }

        protected virtual void _DetachHandlers()
        {
            OnValueChanged = null;
            OnProposedValueChanged = null;
            OnIsValueWritableChanged = null;
            m_OnValueChangedBoxed = null;
            m_OnProposedValueChangedBoxed = null;
        }

        /// <summary>
        /// Converts a value written through a non-generic view to T: numbers of another type are
        /// converted, integers become enum members.
        /// </summary>
        protected static T _Convert(IComparable value)
        {
            if (value == null || value is T)
                return (T)(object)value;
            if (typeof(T).IsEnum)
                return (T)Enum.ToObject(typeof(T), value);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
        #endregion

        #region Explicit interface implementation
        IComparable IParameterReader.Value { get { return m_Value; } }
        IComparable IParameterReader.ProposedValue { get { return m_ProposedValue; } }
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

        IComparable IParameterInput.Value
        {
            get { return m_Value; }
            set { _Propose(_Convert(value)); }
        }
        T IParameterInput<T>.Value
        {
            get { return m_Value; }
            set { _Propose(value); }
        }

        IComparable IParameter.Value
        {
            get { return m_Value; }
            set { Value = _Convert(value); }
        }
        IComparable IParameter.ProposedValue
        {
            get { return m_ProposedValue; }
            set { ProposedValue = _Convert(value); }
        }
        IComparable IParameterProposedValue.Value
        {
            get { return m_ProposedValue; }
            set { ProposedValue = _Convert(value); }
        }
        #endregion
    }
}
