using System;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Interface for a fan control setting that controls the HECETA's fan speed to a certain %.
    /// </summary>
    public interface IInitializedHecetaAutoFanControllerConfigSetting : IInitializedFanControllerConfigSetting
    {
        /// <summary>
        /// The temperature sources from which we take the temperature in Heceta calculation.
        /// normalized via power 2 (to be used later in fan speed calculation, once acquired)
        /// </summary>
        Byte[] TempUsages { get; }
    }
}
