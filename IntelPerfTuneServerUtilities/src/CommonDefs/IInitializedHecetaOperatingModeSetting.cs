using Intel.PerfTune.Public;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Interface for the setting that selects the operating mode of the Heceta thermal control.
    /// </summary>
    public interface IInitializedHecetaOperatingModeSetting : IInitializedDiscreteSetting<ThermalControlMode>
    {
    }
}
