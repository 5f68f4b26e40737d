using System;
using System.Collections.ObjectModel;

namespace Intel.GenericParameters.ReadOnly
{
    /// <summary>
    /// A parameter that takes only the values listed in SupportedValues; a null list means no
    /// list is set.
    /// </summary>
    public interface IParameterReaderDiscrete : IParameterReader
    {
        ReadOnlyCollection<IComparable> SupportedValues { get; }
        event DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> OnSupportedValuesChanged;
    }

    public interface IParameterReaderDiscrete<T> : IParameterReader<T>, IParameterReaderDiscrete
    {
        new ReadOnlyCollection<T> SupportedValues { get; }
        new event DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>> OnSupportedValuesChanged;
    }
}
