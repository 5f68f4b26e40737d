using System;
using System.Collections.Generic;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Interface for a fan control setting that controls the QST's fan speed to a certain %.
    /// </summary>
    public interface IInitializedQstAutoFanControllerConfigSetting : IInitializedFanControllerConfigSetting
    {
        /// <summary>
        /// The temperature sources from which we take the temperature in QST calculation,
        /// and their weights. (normalized via power 2 when needed)
        /// </summary>
        IDictionary<Byte, Byte> TempUsageToWeights { get; }

        /// <summary>
        /// Whether it is possible to change the temperature weights.
        /// </summary>
        Boolean ModifiableWeights { get; }
    }
}
