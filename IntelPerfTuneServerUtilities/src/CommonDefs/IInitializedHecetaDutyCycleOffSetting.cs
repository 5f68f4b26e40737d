using System;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Interface for a fan control setting that controls whether the Heceta system has duty cycle on or off.
    /// </summary>
    public interface IInitializedHecetaDutyCycleOffSetting : IInitializedDiscreteSetting<Boolean>
    {
        /// <summary>
        /// The temperature sources from which we take the temperature in Heceta calculation.
        /// normalized via power 2 (to be used later in fan speed calculation, once acquired)
        /// </summary>
        Byte TempUsage { get; }
    }
}
