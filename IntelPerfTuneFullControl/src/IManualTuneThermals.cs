/*
 * Declares the server's thermal section and its three controller families. QST fan controllers
 * weight temperature response units, Heceta fan controllers take a set of temperature zones, and
 * manual controllers set one duty cycle each. The top-level interface picks a family through Mode
 * and exposes sensor and fan-speed meters keyed by usage, plus a processor throttle meter. Each
 * family has Add methods that take ranges and starting values and return the new controller, zone
 * or unit. Those controllers, zones and units also implement IManualTuneProperty, so each can be
 * made read-only as a whole.
 */
using System.Collections.Generic;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// Fan and thermal control: the control mode and its three kinds of controllers (QST, Heceta,
    /// manual duty cycle), with the temperature and fan-speed meters.
    /// </summary>
    public interface IManualTuneThermals : IManualTuneInputThermals
    {
        new IParameterDiscrete<ThermalControlMode> Mode { get; }
        new IManualTuneThermalsQst QstAuto { get; }
        new IManualTuneThermalsHeceta HecetaAuto { get; }
        new IManualTuneThermalsManualDutyCycle ManualThermalControl { get; }
        new IDictionary<TempUsagesSensors, IMeter<float>> Sensors { get; }
        new IDictionary<FanUsages, IMeter<int>> FanSpeeds { get; }
        new IParameterDiscrete<bool> ProcessorThermalThrottling { get; }
        new IMeter<float> ProcessorThermalThrottleMonitor { get; }
        /// <summary>
        /// Only the normal maximum and the high danger limit are passed; no other threshold of the
        /// meter is set here.
        /// </summary>
        void InitializeProcThrottleMeter(float normalMax, float dangerHigh);
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
        void AcquireWriterLock(int millisecond_timeout);
        void ReleaseWriterLock();
        new void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneThermalsHeceta : IManualTuneThermalsInputHeceta
    {
        new IList<IManualTuneThermalsHecetaFanController> FanControllers { get; }
        new IDictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> Zones { get; }
        /// <summary>
        /// Ranges come as min, max and initial-value triples. The discrete TempRange takes its
        /// choices from allowed_temp_ranges and starts at temp_range_init.
        /// </summary>
        IManualTuneThermalsHecetaZone AddZone(float mt_range_min, float mt_range_max, float mt_range_init, float af_range_min, float af_range_max, float af_range_init, IEnumerable<float> allowed_temp_ranges, float temp_range_init, TempUsagesSensors temp_usage);
        /// <summary>
        /// Zones are passed as zone objects, and AddZone is the only shown way to make them, so
        /// zones are added first.
        /// </summary>
        IManualTuneThermalsHecetaFanController AddFanController(IEnumerable<FanUsages> fan_usages, float mindc_min, float mindc_max, float mindc_init, float maxdc_min, float maxdc_max, float maxdc_init, IEnumerable<IManualTuneThermalsHecetaZone> zones);
        new void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneThermalsHecetaFanController : IManualTuneThermalsInputHecetaFanController, IManualTuneProperty
    {
        new IParameterContinuousNumeric<float> MinDutyCycleAtMinTemp { get; }
        new IParameterContinuousNumeric<float> MaxDutyCycle { get; }
        new IParameterDiscrete<bool> MinDutyCycleOff { get; }
        new IDictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> Zones { get; }
        void EnableMinDutyCycleOff(bool true_is_enabled);
    }

    public interface IManualTuneThermalsHecetaZone : IManualTuneThermalsInputHecetaZone, IManualTuneProperty
    {
        new IParameterContinuousNumeric<float> MinTemp { get; }
        new IParameterDiscrete<float> TempRange { get; }
        new IParameterContinuousNumeric<float> AllFansOnFullTemp { get; }
    }

    public interface IManualTuneThermalsManualDutyCycle : IManualTuneThermalsInputManualDutyCycle
    {
        new IList<IManualTuneThermalsManualDutyCycleFanController> FanControllers { get; }
        /// <summary>
        /// The initial duty cycle comes first and min and max follow, unlike the Heceta Add
        /// methods, which put min and max before the initial value.
        /// </summary>
        IManualTuneThermalsManualDutyCycleFanController AddFanController(float init_duty_cycle, float min_duty_cycle, float max_duty_cycle, IList<FanUsages> fan_usages);
        new void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneThermalsManualDutyCycleFanController : IManualTuneThermalsInputManualDutyCycleFanController, IManualTuneProperty
    {
        new IParameterContinuousNumeric<float> DutyCycle { get; }
    }

    public interface IManualTuneThermalsQst : IManualTuneThermalsInputQst
    {
        new IList<IManualTuneThermalsQstFanController> FanControllers { get; }
        new IList<IManualTuneThermalsQstTempResponseUnit> TempResponseUnits { get; }
        /// <summary>
        /// Weights are bytes keyed by response unit objects, so AddTemperatureResponseUnit has to
        /// run first. TempResponseUnitWeights then holds one byte parameter per unit.
        /// </summary>
        IManualTuneThermalsQstFanController AddFanController(float duty_cycle_range_min, float duty_cycle_range_max, float init_min_duty_cycle, float init_max_duty_cycle, IList<FanUsages> fan_usages, IDictionary<IManualTuneThermalsQstTempResponseUnit, byte> temp_usage_weights, bool modifiable_weights, bool off_mode, float on_dutycycle);
        /// <summary>
        /// all_on_temp is nullable, so a unit can be made without an all-on temperature. Here the
        /// target comes before its range, unlike the triples in the Heceta methods.
        /// </summary>
        IManualTuneThermalsQstTempResponseUnit AddTemperatureResponseUnit(TempUsagesSensors temp_usage, float temp_target, float temp_range_min, float temp_range_max, float? all_on_temp);
        new void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneThermalsQstFanController : IManualTuneThermalsInputQstFanController, IManualTuneProperty
    {
        new IParameterContinuousNumeric<float> MinDutyCycle { get; }
        new IParameterContinuousNumeric<float> MaxDutyCycle { get; }
        new IParameter<bool> OffMode { get; }
        new IParameterContinuousNumeric<float> OnDutyCycle { get; }
        new IDictionary<IManualTuneThermalsQstTempResponseUnit, IParameterContinuousNumeric<byte>> TempResponseUnitWeights { get; }
    }

    public interface IManualTuneThermalsQstTempResponseUnit : IManualTuneThermalsInputQstTempResponseUnit, IManualTuneProperty
    {
        new IParameter<TempUsagesSensors> Usage { get; }
        new IParameterContinuousNumeric<float> TargetTemp { get; }
        new IParameterContinuousNumeric<float> AllOnTemp { get; }
        new void ResetProposedValue(ResetOperations reset_op);
    }
}
