using System;
using Intel.PerfTune.Public;
using Intel.Utilities;

namespace Intel.PerfTune.Config
{
    /// <summary>
    /// this class stores the manual tuning settings of the config file: the defaults and limits the
    /// thermal, voltage and watchdog code start from, and the processor throttle monitor settings
    /// </summary>
    [Serializable]
    public class ManualTuneConfig
    {
        /// <summary>
        /// Which pair of the QST limits bounds the adjustable target temperature
        /// </summary>
        public enum QstTargetTemperatureLimitType
        {
            Critical,
            Capacity,
            Max,
            Min,
            NoLimit
        }

        // fan controllers: duty cycle in percent, speeds in RPM
        public float DefaultFanControllerDutyCycleMin = 0.0f;
        public float DefaultFanControllerDutyCycleMax = 100.0f;
        public ushort DefaultFanSpeedMax = 5000;
        public SerializableDictionary<byte, SerializableDictionaryNullableValue<HardwareConfiguration.Limits, float>> FanControllerLimits = new SerializableDictionary<byte, SerializableDictionaryNullableValue<HardwareConfiguration.Limits, float>>(); // per fan controller, Min and Max duty cycle
        public SerializableDictionaryNullableValue<FanUsages, ushort> MaxFanSpeeds = new SerializableDictionaryNullableValue<FanUsages, ushort>();
        public SerializableDictionary<byte, SerializableDictionary<TempUsagesSensors, byte>> QstTempUsageWeights = new SerializableDictionary<byte, SerializableDictionary<TempUsagesSensors, byte>>(); // per QST fan controller, the weight of each temperature
        public QstTargetTemperatureLimitType ThermalInputLimits = QstTargetTemperatureLimitType.Critical;

        // ranges by usage (index = usage id - 1) and by zone (index = zone - 1); an entry of zeros is not used
        public UsageRangeData[] ConfigUsageTemperatureRangeList = new UsageRangeData[0];
        public UsageRangeData[] ConfigUsageVoltageRangeList = new UsageRangeData[0];
        public ZoneTemperatureRangeData[] ConfigZoneTemperatureRangeList = new ZoneTemperatureRangeData[0];

        // limits of the configured temperature ranges in degrees C, relative to the Heceta limit or absolute
        public float DefaultTempMonitorRelativeHecetaRangeMin = -127.0f;
        public float DefaultTempMonitorRelativeHecetaRangeMax = 127.0f;
        public float DefaultTempMonitorAbsoluteHecetaRangeMin = 0.0f;
        public float DefaultTempMonitorAbsoluteHecetaRangeMax = 127.0f;

        // voltage monitor margins, fractions of the target voltage: 0.05 means 5%
        public float DefaultVoltageWarningMargin = 0.05f;
        public float DefaultVoltageCriticalMargin = 0.05f;
        public float DefaultSiliconHighSideMargin = 0.1f;
        public float DefaultUncoreVoltageWarningMargin = 0.05f;
        public float DefaultUncoreVoltageCriticalMargin = 0.05f;

        public uint DefaultWdtBootTimeout = 240; // seconds the watchdog allows for a reboot
        public bool EnablePowerEventSwitching = true; // switch profiles on AC/battery changes

        // processor throttle monitor: samples per second, flag threshold and meter limits in percent
        public bool ProcThrottleDetectionEnable = true;
        public int ProcThrottleSampleSize = 10;
        public float ProcThrottleFlagThreshold = 50.0f;
        public float ProcThrottleMeterNormalMax = 20.0f;
        public float ProcThrottleMeterDangerHigh = 50.0f;

        public ManualTuneConfig() : this(true)
        {
        }

        /// <summary>
        /// The thermal infos build their own config with doManualInit false so as not to be asked for
        /// hardware limits while they are being built. The limits here are the defaults above and
        /// what the config file holds; none come from the hardware, so both forms start the same.
        /// </summary>
        public ManualTuneConfig(bool doManualInit)
        {
        }
    }
}
