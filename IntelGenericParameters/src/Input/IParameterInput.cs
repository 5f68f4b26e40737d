using System;

using Intel.GenericParameters.ReadOnly;

namespace Intel.GenericParameters.Input
{
    /// <summary>
    /// What a client may change: writing Value proposes a new value (it becomes ProposedValue;
    /// the owner of the parameter decides when it becomes the current value), and only while
    /// IsValueWritable is true. Reading Value gives the current value.
    /// </summary>
    public interface IParameterInput : IParameterReader
    {
        new IComparable Value { get; set; }
        bool IsValueWritable { get; }
        event DelegatePropertyChanged<IParameterInput, bool> OnIsValueWritableChanged;
    }

    public interface IParameterInput<T> : IParameterReader<T>, IParameterInput
    {
        new T Value { get; set; }
    }

    public interface IParameterInputDiscrete<T> : IParameterInput<T>, IParameterReaderDiscrete<T>
    {
        new T Value { get; set; }
    }

    public interface IParameterInputContinuousNumeric<T> : IParameterInput<T>, IParameterReaderContinuousNumeric<T>
    {
        new T Value { get; set; }
    }
}
