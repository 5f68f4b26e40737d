/*
 * Read-only access to the meters. Fan speeds come typed as int and temperatures and voltages as
 * float, while All, CustomMeters and GetMeter return the untyped IMeterReader.
 */
using System;
using System.Collections.ObjectModel;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.Public
{
    public interface IHardwareMonitorReader
    {
        ReadOnlyCollection<IMeterReader<int>> FanSpeeds { get; }
        ReadOnlyCollection<IMeterReader> All { get; }
        ReadOnlyCollection<IMeterReader<float>> Temperatures { get; }
        ReadOnlyCollection<IMeterReader<float>> Voltages { get; }
        ReadOnlyCollection<IMeterReader> CustomMeters { get; }
        IMeterReader GetMeter(MeterTypes meter);
    }

    public interface IMeterReader : IParameterReader
    {
        MeterTypes MeterType { get; }
        bool IsFanSpeed { get; }
        bool IsTemperature { get; }
        bool IsVoltage { get; }
    }

    /// <summary>
    /// Adds the raw reading, the normal band and the two danger thresholds in T, with MeterState
    /// combining the reading and its state in one value.
    /// </summary>
    public interface IMeterReader<T> : IMeterReader, IParameterReaderContinuousNumeric<T> where T : IComparable
    {
        T RawValue { get; }
        T NormalMin { get; }
        T NormalMax { get; }
        T ThresholdWarningDangerLow { get; }
        T ThresholdWarningDangerHigh { get; }
        MeterState<T> MeterState { get; }
        /// <summary>
        /// Raised with the reading and its state together each time the meter is updated.
        /// </summary>
        event DelegatePropertyChanged<IMeterReader<T>, MeterState<T>> OnMeterStateChanged;
    }
}
