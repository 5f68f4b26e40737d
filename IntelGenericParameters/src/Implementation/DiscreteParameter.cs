/*
 * Restricts values to a list. The base runs _CheckConstraint before each write of Value or
 * ProposedValue, and a value the list doesn't contain throws there. Replacing the list raises a
 * typed event and an IComparable event, the latter with a freshly built copy of the list. The
 * untyped views convert items with _Convert in each direction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.GenericParameters.Implementation
{
    /// <summary>
    /// A parameter that accepts only the values in SupportedValues, as made by
    /// ParameterFactory.CreateDiscrete. A null list sets no limit.
    /// </summary>
    internal class DiscreteParameter<T> : Parameter<T>, IParameterDiscrete<T>
        where T : IComparable
    {
        ReadOnlyCollection<T> m_SupportedValues;
        DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> m_OnSupportedValuesChangedBoxed;

        internal DiscreteParameter(T initial_value, ReadOnlyCollection<T> supported_values)
            : base(initial_value)
        {
            m_SupportedValues = supported_values;
        }

        public event DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>> OnSupportedValuesChanged;

        public override ParameterConstraintTypes ConstraintType { get { return ParameterConstraintTypes.Discrete; } }

        /// <summary>
        /// A new list raises the change events unless it holds the same values in the same order.
        /// The current and proposed values are not checked against it.
        /// </summary>
        public ReadOnlyCollection<T> SupportedValues
        {
            get { return m_SupportedValues; }
            set
            {
                // The same reference, or the same items in the same order, counts as unchanged.
                // Going from null to a list or back always raises the events, even when the list
                // is empty.
                if (value == m_SupportedValues ||
                        (value != null && m_SupportedValues != null && value.SequenceEqual(m_SupportedValues)))
                    return;
                m_SupportedValues = value;
                _RaiseSupportedValuesChanged();
            }
        }

        protected override void _CheckConstraint(T value)
        {
            // Contains uses the items' default equality. An empty list refuses every value, unlike
            // a null list.
            if (m_SupportedValues != null && !m_SupportedValues.Contains(value))
                throw new ArgumentOutOfRangeException("value", value, "The value is not one of the supported values.");
        }

        protected virtual void _RaiseSupportedValuesChanged()
        {
            if (OnSupportedValuesChanged != null)
                OnSupportedValuesChanged(this, m_SupportedValues);
            if (m_OnSupportedValuesChangedBoxed != null)
                m_OnSupportedValuesChangedBoxed(this, ((IParameterReaderDiscrete)this).SupportedValues);
        }

        protected override void _DetachHandlers()
        {
            base._DetachHandlers();
            OnSupportedValuesChanged = null;
            m_OnSupportedValuesChangedBoxed = null;
        }

        #region Explicit interface implementation
        T IParameterInputDiscrete<T>.Value
        {
            get { return Value; }
            set { _Propose(value); }
        }

        ReadOnlyCollection<IComparable> IParameterReaderDiscrete.SupportedValues
        {
            // Each read builds a new list of boxed items, so two reads return different objects
            // with equal contents.
            get { return m_SupportedValues == null ? null : m_SupportedValues.Select(v => (IComparable)v).ToList().AsReadOnly(); }
        }
        ReadOnlyCollection<IComparable> IParameterDiscrete.SupportedValues
        {
            get { return ((IParameterReaderDiscrete)this).SupportedValues; }
            // Each item is converted to T before the typed setter compares with the old list. For
            // example, ints 1 and 2 written to a double parameter become 1.0 and 2.0.
            set { SupportedValues = value == null ? null : value.Select(v => _Convert(v)).ToList().AsReadOnly(); }
        }
        event DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> IParameterReaderDiscrete.OnSupportedValuesChanged
        {
            add { m_OnSupportedValuesChangedBoxed += value; }
            remove { m_OnSupportedValuesChangedBoxed -= value; }
        }
        #endregion
    }
}
