using System;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Interface for a fan control setting that controls the REFERENCE temperature source's fan speed to a certain %.
    /// </summary>
    public interface IInitializedAllOnTempSetting :IInitializedContinuousSetting<Single>
    {
        /// <summary>
        /// The temperature source from which we take the temperature
        /// normalized via power 2 (to be used later in fan speed calculation, once acquired)
        /// </summary>
        byte TempUsage { get; }
    }
}
