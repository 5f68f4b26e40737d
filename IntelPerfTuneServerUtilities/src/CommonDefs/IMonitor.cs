using System;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// An interface for a monitor.
    /// </summary>
    public interface IMonitor : IInitializedContinuousSetting
    {
        #region Properties

        /// <summary>
        /// The low warning threshold.
        /// </summary>
        IComparable LowWarningThreshold { get; }

        /// <summary>
        /// The normal range's minimum limit.
        /// </summary>
        IComparable NormalMin { get; }

        /// <summary>
        /// The normal range's maximum limit.
        /// </summary>
        IComparable NormalMax { get; }

        /// <summary>
        /// The high warning threshold.
        /// </summary>
        IComparable HighWarningThreshold { get; }
        #endregion
    }


    /// <summary>
    /// An interface for a monitor.
    /// 
    /// Implements the <see cref="IMonitor"/> interface with the <see cref="IParameterInputContinuousNumeric&lt;T&gt;"/> interface.
    /// </summary>
    /// <typeparam name="T">The type of the monitor's value.</typeparam>
    public interface IMonitor<T> : IInitializedContinuousSetting<T>, IMonitor where T : IComparable
    {
        #region Properties
        /// <summary>
        /// The low warning threshold.
        /// </summary>
        new T LowWarningThreshold { get; }

        /// <summary>
        /// The normal range's minimum limit.
        /// </summary>
        new T NormalMin { get; }

        /// <summary>
        /// The normal range's maximum limit.
        /// </summary>
        new T NormalMax { get; }

        /// <summary>
        /// The high warning threshold.
        /// </summary>
        new T HighWarningThreshold { get; }
        #endregion
    }
}
