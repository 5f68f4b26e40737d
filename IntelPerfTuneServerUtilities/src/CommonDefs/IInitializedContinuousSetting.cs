using System;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// An interface for a setting with an optional unbounded range of values (continuous).
    /// </summary>
    public interface IInitializedContinuousSetting : IInitializedSetting
    {
        /// <summary>
        /// Get the minimum valid value of the parameter, null if unbounded.
        /// </summary>
        IComparable Minimum { get; }

        /// <summary>
        /// Get the maximum valid value of the parameter, null if unbounded.
        /// </summary>
        IComparable Maximum { get; }
    }

    /// <summary>
    /// An interface for a setting with an optional unbounded range of values (continuous).
    /// 
    /// Implements the <see cref="IInitializedContinuousSetting"/> interface with the <see cref="IParameterInputContinuousNumeric&lt;T&gt;"/> interface.
    /// </summary>
    /// <typeparam name="T">The type of the setting's value.</typeparam>
    public interface IInitializedContinuousSetting<T> : IParameterInputContinuousNumeric<T>, IParameterReaderContinuousNumeric<T>, IParameterReaderContinuousNumeric, IInitializedSetting<T>, IInitializedContinuousSetting where T : IComparable
    {
        /// <summary>
        /// Typed Minimum and Maximum hide the IComparable ones from the non-generic interface, so
        /// an implementation has to serve both.
        /// </summary>
        new T Minimum { get; }
        /// <summary>
        /// For a value type T such as Single these cannot be null, so "unbounded" can only be shown
        /// through the non-generic members.
        /// </summary>
        new T Maximum { get; }
    }
}
