/*
 * Owner's view of a parameter limited to a list of values. The list a reader sees becomes writable
 * here, untyped with IComparable items or typed with T items.
 */
using System;
using System.Collections.ObjectModel;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.GenericParameters.FullControl
{
    public interface IParameterDiscrete : IParameter, IParameterReaderDiscrete
    {
        new ReadOnlyCollection<IComparable> SupportedValues { get; set; }
    }

    public interface IParameterDiscrete<T> : IParameter<T>, IParameterInputDiscrete<T>, IParameterDiscrete
    {
        new T Value { get; set; }
        new ReadOnlyCollection<T> SupportedValues { get; set; }
    }
}
