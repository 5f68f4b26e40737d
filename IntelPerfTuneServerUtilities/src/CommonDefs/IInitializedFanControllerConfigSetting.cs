using System;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Interface for a fan control setting type.
    /// </summary>
    public interface IInitializedFanControllerConfigSetting : IInitializedContinuousSetting<Single>
    {
        /// <summary>
        /// The controlled fan's indexes
        /// </summary>
        Byte[] FanUsages { get; }
    }
}
