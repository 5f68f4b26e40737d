using System;

namespace Intel.PerfTune.Public
{    
    /// <summary>
    /// The meter index is split into fixed bands: temperatures 0 to 50, fans 51 to 76, voltages 77
    /// to 102.
    /// </summary>
    public static class MeterTypeConversion
    {
        private const int FirstTemp = 0;
        private const int LastTemp = 50;
        private const int FirstFan = 51;
        private const int LastFan = 76;
        private const int FirstVoltage = 77;
        private const int LastVoltage = 102;

        /// <summary>
        /// Converts a temperature sensor to a MeterType.
        /// </summary>
        /// <param name="temp_usage_sensor">The temperature sensor to convert.</param>
        /// <returns>The corresponding meter type</returns>
        public static MeterTypes FromTempUsage(TempUsagesSensors temp_usage_sensor)
        {
            // Temperatures start at 0, so the sensor number is used as the meter index with no
            // offset.
            return (MeterTypes)temp_usage_sensor;
        }

        /// <summary>
        /// Converts a fan usage to a MeterType.
        /// </summary>
        /// <param name="fan_usage">The fan usage to convert.</param>
        /// <returns>The corresponding meter type</returns>
        public static MeterTypes FromFanUsage(FanUsages fan_usage)
        {
            // Fan number 2 becomes meter index 53; fan numbers above 25 leave the fan band
            // unchecked.
            return (MeterTypes)(FirstFan + (int)fan_usage);
        }

        /// <summary>
        /// Converts a voltage usage to a MeterType.
        /// </summary>
        /// <param name="voltage_usage">The voltage usage to convert.</param>
        /// <returns>The corresponding meter type</returns>
        public static MeterTypes FromVoltageUsage(VoltageUsages voltage_usage)
        {
            // Voltage number 3 becomes meter index 80; there is no range check on the input.
            return (MeterTypes)(FirstVoltage + (int)voltage_usage);
        }

        /// <summary>
        /// Converts a MeterType to Temperature Sensor.
        /// </summary>
        /// <param name="meter_type">The meter type to convert</param>
        /// <returns>The corresponding temperature sensor</returns>
        public static TempUsagesSensors ToTempUsage(MeterTypes meter_type)
        {
            // Indexes outside 0 to 50 are rejected so fan or voltage meters are never read as
            // temperatures.
            if ((int)meter_type < FirstTemp || (int)meter_type > LastTemp)
            {
                throw new ArgumentException("meter_type must begin with Temp_");
            }
            return (TempUsagesSensors)meter_type;
        }

        /// <summary>
        /// Converts a MeterType to Fan Usage.
        /// </summary>
        /// <param name="meter_type">The meter type to convert</param>
        /// <returns>The corresponding fan usage</returns>
        public static FanUsages ToFanUsage(MeterTypes meter_type)
        {
            if ((int)meter_type < FirstFan || (int)meter_type > LastFan)
            {
                throw new ArgumentException("meter_type must begin with Fan_");
            }
            // Meter index 53 gives fan number 2, the inverse of FromFanUsage.
            return (FanUsages)((int)meter_type - FirstFan);
        }

        /// <summary>
        /// Converts a MeterType to Voltage Usage.
        /// </summary>
        /// <param name="meter_type">The meter type to convert</param>
        /// <returns>The corresponding voltage usage</returns>
        public static VoltageUsages ToVoltageUsage(MeterTypes meter_type)
        {
            if ((int)meter_type < FirstVoltage || (int)meter_type > LastVoltage)
            {
                throw new ArgumentException("meter_type must begin with Voltage_");
            }
            // Meter index 80 gives voltage number 3, the inverse of FromVoltageUsage.
            return (VoltageUsages)((int)meter_type - FirstVoltage);
        }
    }
}
