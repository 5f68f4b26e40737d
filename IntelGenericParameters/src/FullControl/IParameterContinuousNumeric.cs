/*
 * Owner's view of a parameter limited to a numeric range. The bounds a reader sees become writable
 * here, once as IComparable for callers that don't know the type and once as T.
 */
using System;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.GenericParameters.FullControl
{
    public interface IParameterContinuousNumeric : IParameter, IParameterReaderContinuousNumeric
    {
        new IComparable Minimum { get; set; }
        new IComparable Maximum { get; set; }
    }

    public interface IParameterContinuousNumeric<T> : IParameter<T>, IParameterInputContinuousNumeric<T>, IParameterContinuousNumeric
    {
        new T Value { get; set; }
        new T Minimum { get; set; }
        new T Maximum { get; set; }
    }
}
