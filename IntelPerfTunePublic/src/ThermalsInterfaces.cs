/*
 * Declares the thermal tuning surface as pairs of interfaces. Each reader exposes read-only
 * parameters and meters, and its input twin derives from it and re-declares those members with
 * writable parameter types through new, so one object can be handed out under either view. The top
 * level joins a mode selector, one block per control scheme (Qst, Heceta, manual duty cycle) and
 * the sensor and fan meters. Each block nests fan controllers, then zones or temperature response
 * units. Every input level, down to the innermost, pairs ResetProposedValue with a CopyInputFrom
 * that takes the matching reader.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;

namespace Intel.PerfTune.Public
{
    public interface IManualTuneReaderThermals
    {
        /// <summary>
        /// A discrete parameter over ThermalControlMode values; the interface exposes all three
        /// scheme blocks below at the same time.
        /// </summary>
        IParameterReaderDiscrete<ThermalControlMode> Mode { get; }
        IManualTuneThermalsReaderQst QstAuto { get; }
        IManualTuneThermalsReaderHeceta HecetaAuto { get; }
        IManualTuneThermalsReaderManualDutyCycle ManualThermalControl { get; }
        /// <summary>
        /// Temperature meters are keyed by sensor usage and read as float; fan-speed meters are
        /// keyed by fan usage and read as int. Being dictionaries, they hold at most one meter per
        /// usage.
        /// </summary>
        IDictionary<TempUsagesSensors, IMeterReader<float>> Sensors { get; }
        IDictionary<FanUsages, IMeterReader<int>> FanSpeeds { get; }
        IParameterReaderDiscrete<bool> ProcessorThermalThrottling { get; }
        IMeterReader<float> ProcessorThermalThrottleMonitor { get; }
    }

    public interface IManualTuneInputThermals : IManualTuneReaderThermals
    {
        /// <summary>
        /// The re-declared members hide the reader's with new, so code holding this interface gets
        /// the writable parameter types while code holding only the reader still sees the read-only
        /// ones. Sensors, FanSpeeds and the throttling members are not re-declared, so they stay
        /// read-only.
        /// </summary>
        void ResetProposedValue(ResetOperations reset_op);
        new IParameterInputDiscrete<ThermalControlMode> Mode { get; }
        new IManualTuneThermalsInputQst QstAuto { get; }
        new IManualTuneThermalsInputHeceta HecetaAuto { get; }
        new IManualTuneThermalsInputManualDutyCycle ManualThermalControl { get; }
        /// <summary>
        /// The source is typed as the reader, so any reader of the same shape can be copied from,
        /// not only another input.
        /// </summary>
        void CopyInputFrom(IManualTuneReaderThermals settings, bool require_writable);
    }

    public interface IManualTuneThermalsReaderHeceta
    {
        /// <summary>
        /// Controllers form an ordered read-only list, and zones a dictionary keyed by temperature
        /// sensor usage, so each usage maps to at most one zone.
        /// </summary>
        ReadOnlyCollection<IManualTuneThermalsReaderHecetaFanController> FanControllers { get; }
        IDictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone> Zones { get; }
    }

    public interface IManualTuneThermalsInputHeceta : IManualTuneThermalsReaderHeceta
    {
        void ResetProposedValue(ResetOperations reset_op);
        /// <summary>
        /// ReadOnlyCollection keeps membership fixed on the input side too: callers can change a
        /// controller's parameters but cannot add or remove controllers through this list.
        /// </summary>
        new ReadOnlyCollection<IManualTuneThermalsInputHecetaFanController> FanControllers { get; }
        new IDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone> Zones { get; }
        void CopyInputFrom(IManualTuneThermalsReaderHeceta settings, bool require_writable);
    }

    public interface IManualTuneThermalsReaderHecetaFanController
    {
        /// <summary>
        /// Each controller carries its own zone dictionary, with the same key and zone type as the
        /// block-level one, next to the fan usages tied to it.
        /// </summary>
        ReadOnlyCollection<FanUsages> FanUsages { get; }
        IParameterReaderContinuousNumeric<float> MinDutyCycleAtMinTemp { get; }
        IDictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone> Zones { get; }
        IParameterReaderDiscrete<bool> MinDutyCycleOff { get; }
        IParameterReaderContinuousNumeric<float> MaxDutyCycle { get; }
    }

    /// <summary>
    /// FanUsages is not re-declared, so it stays the reader's plain list of enum values with
    /// nothing to write.
    /// </summary>
    public interface IManualTuneThermalsInputHecetaFanController : IManualTuneThermalsReaderHecetaFanController
    {
        new IParameterInputContinuousNumeric<float> MinDutyCycleAtMinTemp { get; }
        new IDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone> Zones { get; }
        new IParameterInputDiscrete<bool> MinDutyCycleOff { get; }
        new IParameterInputContinuousNumeric<float> MaxDutyCycle { get; }
        void CopyInputFrom(IManualTuneThermalsReaderHecetaFanController settings, bool require_writable);
        void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneThermalsReaderHecetaZone
    {
        IParameterReaderContinuousNumeric<float> MinTemp { get; }
        /// <summary>
        /// TempRange is discrete, chosen from supported values, while MinTemp and AllFansOnFullTemp
        /// are continuous between a minimum and a maximum. TempUsage is a plain value rather than a
        /// parameter, and the input twin leaves it read-only.
        /// </summary>
        IParameterReaderDiscrete<float> TempRange { get; }
        TempUsagesSensors TempUsage { get; }
        IParameterReaderContinuousNumeric<float> AllFansOnFullTemp { get; }
    }

    public interface IManualTuneThermalsInputHecetaZone : IManualTuneThermalsReaderHecetaZone
    {
        new IParameterInputContinuousNumeric<float> MinTemp { get; }
        new IParameterInputDiscrete<float> TempRange { get; }
        new IParameterInputContinuousNumeric<float> AllFansOnFullTemp { get; }
        void CopyInputFrom(IManualTuneThermalsReaderHecetaZone settings, bool require_writable);
        void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneThermalsReaderManualDutyCycle
    {
        ReadOnlyCollection<IManualTuneThermalsReaderManualDutyCycleFanController> FanControllers { get; }
        /// <summary>
        /// Takes a controller from another manual duty cycle block and returns the one here that it
        /// matches.
        /// </summary>
        IManualTuneThermalsReaderManualDutyCycleFanController GetMatchingFanController(IManualTuneThermalsReaderManualDutyCycleFanController fan_controller);
    }

    public interface IManualTuneThermalsInputManualDutyCycle : IManualTuneThermalsReaderManualDutyCycle
    {
        void ResetProposedValue(ResetOperations reset_op);
        new ReadOnlyCollection<IManualTuneThermalsInputManualDutyCycleFanController> FanControllers { get; }
        void CopyInputFrom(IManualTuneThermalsReaderManualDutyCycle settings, bool require_writable);
    }

    public interface IManualTuneThermalsReaderManualDutyCycleFanController
    {
        IParameterReaderContinuousNumeric<float> DutyCycle { get; }
        ReadOnlyCollection<FanUsages> FanUsages { get; }
    }

    public interface IManualTuneThermalsInputManualDutyCycleFanController : IManualTuneThermalsReaderManualDutyCycleFanController
    {
        void ResetProposedValue(ResetOperations reset_op);
        new IParameterInputContinuousNumeric<float> DutyCycle { get; }
        void CopyInputFrom(IManualTuneThermalsReaderManualDutyCycleFanController settings, bool require_writable);
    }

    public interface IManualTuneThermalsReaderQst
    {
        ReadOnlyCollection<IManualTuneThermalsReaderQstFanController> FanControllers { get; }
        ReadOnlyCollection<IManualTuneThermalsReaderQstTempResponseUnit> TempResponseUnits { get; }
        /// <summary>
        /// Controller matching is narrowed by two flags named for fan usages and temperature
        /// usages; response units are instead looked up by a single sensor usage.
        /// </summary>
        IManualTuneThermalsReaderQstFanController GetMatchingFanController(IManualTuneThermalsReaderQstFanController fan_controller, bool match_fan_usages, bool match_temp_usages);
        IManualTuneThermalsReaderQstTempResponseUnit GetMatchingTemperatureResponseUnit(TempUsagesSensors temp_usage);
    }

    public interface IManualTuneThermalsInputQst : IManualTuneThermalsReaderQst
    {
        void ResetProposedValue(ResetOperations reset_op);
        new ReadOnlyCollection<IManualTuneThermalsInputQstFanController> FanControllers { get; }
        new ReadOnlyCollection<IManualTuneThermalsInputQstTempResponseUnit> TempResponseUnits { get; }
        void CopyInputFrom(IManualTuneThermalsReaderQst settings, bool require_writable);
    }

    public interface IManualTuneThermalsReaderQstFanController
    {
        ReadOnlyCollection<FanUsages> FanUsages { get; }
        IParameterReaderContinuousNumeric<float> MinDutyCycle { get; }
        IParameterReaderContinuousNumeric<float> MaxDutyCycle { get; }
        /// <summary>
        /// OffMode is a plain reader, neither discrete nor continuous, so it offers no supported
        /// list or bounds; OnDutyCycle is a separate continuous value.
        /// </summary>
        IParameterReader<bool> OffMode { get; }
        IParameterReaderContinuousNumeric<float> OnDutyCycle { get; }
        /// <summary>
        /// Weights are byte parameters keyed by the response unit objects themselves, so a lookup
        /// relies on the units' own equality; TemperatureResponseUnits reaches the units by sensor
        /// usage instead.
        /// </summary>
        IDictionary<IManualTuneThermalsReaderQstTempResponseUnit, IParameterReaderContinuousNumeric<byte>> TempResponseUnitWeights { get; }
        IDictionary<TempUsagesSensors, IManualTuneThermalsReaderQstTempResponseUnit> TemperatureResponseUnits { get; }
    }

    public interface IManualTuneThermalsInputQstFanController : IManualTuneThermalsReaderQstFanController
    {
        void ResetProposedValue(ResetOperations reset_op);
        new IParameterInputContinuousNumeric<float> MinDutyCycle { get; }
        new IParameterInputContinuousNumeric<float> MaxDutyCycle { get; }
        new IParameterInput<bool> OffMode { get; }
        new IParameterInputContinuousNumeric<float> OnDutyCycle { get; }
        /// <summary>
        /// The input dictionary is keyed by input units, so a weight is looked up with a unit taken
        /// from this same input tree, not with a reader unit.
        /// </summary>
        new IDictionary<IManualTuneThermalsInputQstTempResponseUnit, IParameterInputContinuousNumeric<byte>> TempResponseUnitWeights { get; }
        new IDictionary<TempUsagesSensors, IManualTuneThermalsInputQstTempResponseUnit> TemperatureResponseUnits { get; }
        void CopyInputFrom(IManualTuneThermalsReaderQstFanController settings, bool require_writable);
    }

    public interface IManualTuneThermalsReaderQstTempResponseUnit
    {
        /// <summary>
        /// Usage is itself a parameter here, unlike the Heceta zone's plain TempUsage, and the
        /// input twin re-declares it as writable.
        /// </summary>
        IParameterReader<TempUsagesSensors> Usage { get; }
        IParameterReaderContinuousNumeric<float> TargetTemp { get; }
        IParameterReaderContinuousNumeric<float> AllOnTemp { get; }
    }

    public interface IManualTuneThermalsInputQstTempResponseUnit : IManualTuneThermalsReaderQstTempResponseUnit
    {
        new IParameterInput<TempUsagesSensors> Usage { get; }
        new IParameterInputContinuousNumeric<float> TargetTemp { get; }
        new IParameterInputContinuousNumeric<float> AllOnTemp { get; }
        void CopyInputFrom(IManualTuneThermalsReaderQstTempResponseUnit settings, bool require_writable);
        void ResetProposedValue(ResetOperations reset_op);
    }
}
