using System;

namespace Intel.GenericParameters.ReadOnly
{
    /// <summary>
    /// Read-only view of a parameter without knowing its data type: the current value, the value
    /// proposed for it, and the kind of constraint it applies.
    /// </summary>
    public interface IParameterReader
    {
        Type DataType { get; }
        IComparable Value { get; }
        event DelegatePropertyChanged<IParameterReader, IComparable> OnValueChanged;
        IComparable ProposedValue { get; }
        event DelegatePropertyChanged<IParameterReader, IComparable> OnProposedValueChanged;
        ParameterConstraintTypes ConstraintType { get; }
    }

    public interface IParameterReader<T> : IParameterReader
    {
        new T Value { get; }
        new event DelegatePropertyChanged<IParameterReader<T>, T> OnValueChanged;
        new T ProposedValue { get; }
        new event DelegatePropertyChanged<IParameterReader<T>, T> OnProposedValueChanged;
    }
}
