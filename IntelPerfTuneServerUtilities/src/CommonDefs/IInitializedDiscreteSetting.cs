using System;
using System.Collections.ObjectModel;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// An interface for a setting with a closed set of valid values, eg: Enabled, Disabled.
    /// </summary>
    public interface IInitializedDiscreteSetting : IInitializedSetting
    {
        /// <summary>
        /// Gets a read only collection of allowed values supported by this parameter.
        /// </summary>
        /// <value>The supported values.</value>
        ReadOnlyCollection<IComparable> SupportedValues { get; }

        /// <summary>
        /// Union the given value set with the current <see cref="SupportedValues"/>.
        /// 
        /// This is useful if there is a need to represent several machines with different
        /// available values.
        /// </summary>
        /// <param name="values">
        /// A read-only collection of values which will be joined
        /// with the current <see cref="SupportedValues"/>.
        /// </param>
        void UnionSupportedValues(ReadOnlyCollection<IComparable> values);
    }

    /// <summary>
    /// An interface for a setting with a closed set of valid values, eg: Enabled, Disabled.
    /// 
    /// Implements the <see cref="IInitializedDiscreteSetting"/> interface with the <see cref="IParameterInputDiscrete&lt;T&gt;"/> interface.
    /// </summary>
    /// <typeparam name="T">The type of the setting's value.</typeparam>
    public interface IInitializedDiscreteSetting<T> : IParameterInputDiscrete<T>, IParameterReaderDiscrete<T>, IParameterReaderDiscrete, IInitializedSetting<T>, IInitializedDiscreteSetting where T : IComparable
    {
        /// <summary>
        /// Gets a read only collection of allowed values supported by this parameter.
        /// </summary>
        /// <value>The supported values.</value>
        new ReadOnlyCollection<T> SupportedValues { get; }
    }
}
