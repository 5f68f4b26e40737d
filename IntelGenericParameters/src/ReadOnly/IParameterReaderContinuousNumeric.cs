/*
 * Declares a reader for a bounded numeric parameter in two layers. The untyped interface gives the
 * bounds and their change events as IComparable. The generic one hides these with typed members,
 * so an implementer supplies both forms.
 */
using System;

namespace Intel.GenericParameters.ReadOnly
{
    /// <summary>
    /// A parameter that takes any value from Minimum to Maximum, both included.
    /// </summary>
    public interface IParameterReaderContinuousNumeric : IParameterReader
    {
        IComparable Minimum { get; }
        IComparable Maximum { get; }
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> OnMinimumChanged;
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> OnMaximumChanged;
    }

    public interface IParameterReaderContinuousNumeric<T> : IParameterReader<T>, IParameterReaderContinuousNumeric
    {
        new T Minimum { get; }
        new T Maximum { get; }
        new event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> OnMinimumChanged;
        new event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> OnMaximumChanged;
    }
}
