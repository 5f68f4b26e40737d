using System;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Interface for a setting of the info from ITP that is relevant to Heceta's Minimal Temperature value (which is defined by the user).
    /// </summary>
    public interface IInitializedHecetaMinTempSetting : IInitializedContinuousSetting<Single>
    {
        /// <summary>
        /// The temperature source from which we take the temperature for Heceta.
        /// normalized via power 2 (to be used later in fan speed calculation, once acquired)
        /// </summary>
        Byte TempUsage { get; }
    }
}
