/*
 * Adds an inclusive range check to the base parameter. The base runs _CheckConstraint before every
 * write of Value or ProposedValue, so a value below Minimum or above Maximum throws there. Each
 * bound has its own change event, raised in a typed form and in an IComparable form. Untyped
 * writes are converted to T with _Convert before they reach the typed setters.
 */
using System;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.GenericParameters.Implementation
{
    /// <summary>
    /// A parameter that accepts values from Minimum to Maximum, both included, as made by
    /// ParameterFactory.CreateContinuousNumeric.
    /// </summary>
    public class ContinuousNumericParameter<T> : Parameter<T>, IParameterContinuousNumeric<T>
        where T : IComparable
    {
        T m_Minimum;
        T m_Maximum;
        /// <summary>
        /// Handlers added through the IComparable form of the bound events. They are kept apart
        /// from the typed events and cleared together with them by _DetachHandlers.
        /// </summary>
        DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> m_OnMinimumChangedBoxed;
        DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> m_OnMaximumChangedBoxed;

        protected internal ContinuousNumericParameter(T initial_value, T minimum, T maximum)
            : base(initial_value)
        {
            m_Minimum = minimum;
            m_Maximum = maximum;
        }

        public event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> OnMinimumChanged;
        public event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> OnMaximumChanged;

        public override ParameterConstraintTypes ConstraintType { get { return ParameterConstraintTypes.ContinuousNumeric; } }

        /// <summary>
        /// Moving a bound does not check the current or proposed value against it.
        /// </summary>
        public T Minimum
        {
            get { return m_Minimum; }
            set
            {
                // Equals compares the boxed values, so writing the same bound again raises no
                // event.
                if (Equals(m_Minimum, value))
                    return;
                m_Minimum = value;
                if (OnMinimumChanged != null)
                    OnMinimumChanged(this, value);
                if (m_OnMinimumChangedBoxed != null)
                    m_OnMinimumChangedBoxed(this, value);
            }
        }

        public T Maximum
        {
            get { return m_Maximum; }
            set
            {
                if (Equals(m_Maximum, value))
                    return;
                m_Maximum = value;
                if (OnMaximumChanged != null)
                    OnMaximumChanged(this, value);
                if (m_OnMaximumChangedBoxed != null)
                    m_OnMaximumChangedBoxed(this, value);
            }
        }

        protected override void _CheckConstraint(T value)
        {
            // Both ends pass. With bounds 0 and 10, both 0 and 10 are accepted, while -1 or 10.5
            // throws and the stored value stays as it was.
            if (value.CompareTo(m_Minimum) < 0 || value.CompareTo(m_Maximum) > 0)
                throw new ArgumentOutOfRangeException("value", value, "The value is outside " + m_Minimum + " to " + m_Maximum + ".");
        }

        /// <summary>
        /// Runs on a clone, so the copy does not share the original's bound handlers.
        /// </summary>
        protected override void _DetachHandlers()
        {
            base._DetachHandlers();
            OnMinimumChanged = null;
            OnMaximumChanged = null;
            m_OnMinimumChangedBoxed = null;
            m_OnMaximumChangedBoxed = null;
        }

        #region Explicit interface implementation
        /// <summary>
        /// A client's write through this view only proposes. It throws InvalidOperationException
        /// while IsValueWritable is false and otherwise sets ProposedValue.
        /// </summary>
        T IParameterInputContinuousNumeric<T>.Value
        {
            get { return Value; }
            set { _Propose(value); }
        }

        IComparable IParameterReaderContinuousNumeric.Minimum { get { return m_Minimum; } }
        IComparable IParameterReaderContinuousNumeric.Maximum { get { return m_Maximum; } }
        IComparable IParameterContinuousNumeric.Minimum
        {
            get { return m_Minimum; }
            // The IComparable is converted to T first, so an int 5 written to a double parameter
            // becomes 5.0. The typed setter then compares it with the old bound and raises the
            // events.
            set { Minimum = _Convert(value); }
        }
        IComparable IParameterContinuousNumeric.Maximum
        {
            get { return m_Maximum; }
            set { Maximum = _Convert(value); }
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
        #endregion
    }
}
