using System;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Implementation
{
    /// <summary>
    /// What the tuning object learns while it runs: whether the last automatic tuning run
    /// finished for the processor and for memory, and when a start found that the previous run
    /// had ended improperly (the watchdog recovery flag set).
    /// </summary>
    class PerfTuneStatistics : IPerfTuneStatistics
    {
        internal readonly IParameter<bool> IsCpuTuned = ParameterFactory.CreateSimple<bool>();
        internal readonly IParameter<bool> IsMemoryTuned = ParameterFactory.CreateSimple<bool>();
        internal readonly IParameter<DateTime> LastImproperShutdown = ParameterFactory.CreateSimple<DateTime>();

        /// <summary>
        /// A run that was stopped counts as not tuned; a finished run counts for the components
        /// it was set to optimize.
        /// </summary>
        internal void AutoTuningFinished(AutoTuningProgress progress, IAutoTuneTarget target)
        {
            IsCpuTuned.Value = !progress.Cancelled && target != null && target.OptimizeCPU.Value;
            IsMemoryTuned.Value = !progress.Cancelled && target != null && target.OptimizeMemory.Value;
        }

        IParameterReader<bool> IPerfTuneReaderStatistics.IsCpuTuned { get { return IsCpuTuned; } }
        IParameterReader<bool> IPerfTuneReaderStatistics.IsMemoryTuned { get { return IsMemoryTuned; } }
        IParameterReader<DateTime> IPerfTuneReaderStatistics.LastImproperShutdown { get { return LastImproperShutdown; } }
    }
}
