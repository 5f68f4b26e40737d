using System;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// A setting whose value has the type T.
    /// </summary>
    /// <typeparam name="T">The type of the setting's value.</typeparam>
    public interface IInitializedSetting<T> : IParameterInput<T>, IParameterReader<T>, IInitializedSetting where T : IComparable
    {
    }
}
