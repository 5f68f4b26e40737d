using System;
using System.Collections.Generic;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// The server's side of the hardware monitor: it creates the meters and keeps them up to date.
    /// </summary>
    public interface IHardwareMonitor : IHardwareMonitorReader
    {
        new IList<IMeter<int>> FanSpeeds { get; }
        new IList<IMeter<float>> Temperatures { get; }
        new IList<IMeter<float>> Voltages { get; }
        new IList<IMeter> CustomMeters { get; }
        IMeter<T> CreateMeter<T>(MeterTypes meter_type, T value, T min, T max, T normal_min, T normal_max, T threshold_warning_danger_low, T threshold_warning_danger_high) where T : IComparable;
        IMeter<T> CreateMeter<T>(string meter_type, T value, T min, T max, T normal_min, T normal_max, T threshold_warning_danger_low, T threshold_warning_danger_high) where T : IComparable;
    }

    public interface IMeter : IMeterReader, IParameter
    {
        /// <summary>
        /// True while someone watches the meter, so the server keeps polling its hardware.
        /// </summary>
        bool KeepUpdated { get; }
    }

    public interface IMeter<T> : IMeter, IMeterReader<T>, IParameterContinuousNumeric<T> where T : IComparable
    {
    }
}
