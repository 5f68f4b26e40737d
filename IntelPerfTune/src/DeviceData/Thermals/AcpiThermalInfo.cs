/*
 * Builds monitoring ranges for the fans, temperature sensors and voltage rails that an ACPI
 * thermal device reports, along with a fixed table that links RANx codes 0 to 15 to temperature
 * range values. One instance is created through GetAcpiThermalInfo. Its private constructor stores
 * the device in a static field, picks the given or a default configuration and runs _RefreshInfo.
 * Under the lock, _RefreshInfo clears the inherited range tables and then fills the fan,
 * temperature and voltage entries in that order. Each pass walks usage ids from 1 up to its bound,
 * asks _IsDevicePresent about the device, and adds a MonitorRange keyed by an ItemId offset. Range
 * values come from the configuration's per-usage lists when an entry is set, and otherwise from
 * computed defaults. Static helpers convert register bytes to temperatures and to duty-cycle
 * percentages.
 */
#region Using directives

using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using BiosAccessLib;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Config;
using Intel.PerfTune.Public;
using Intel.Utilities;

#endregion // Using directives

namespace Intel.PerfTune.DeviceData.Thermals
{
    internal class AcpiThermalInfo : BaseThermalInfo
    {
        // ACPI device enumeration types
        public enum AcpiThermalDeviceEnumeration : byte
        {
            /// <summary>
            /// Each value selects one case in _IsDevicePresent, which calls the matching device
            /// query (temperature, voltage or fan); any other byte value falls to the default case
            /// and reports no device.
            /// </summary>
            ENUM_ACPI_THERMAL_TEMPERATURE_DEVICES = 0,
            ENUM_ACPI_THERMAL_VOLTAGE_DEVICES = 1,
            ENUM_ACPI_THERMAL_FAN_DEVICES = 2,
        }

        #region Constants

        // In AcpiThermalInfo only
        public const int NumMicrosecondsPerSecond = 60000000;
        public const double FanTachPeriod = 11.111; // Milliseconds
        public const int FanTachPulses = 2;

        // Arbitrary upper bounds
        private const byte MAX_TEMEPARTURE_USAGES = 35;
        /// <summary>
        /// These bounds set the 1..N loops in _SetTempInfo, _SetVoltageInfo and _SetFanSpeedInfo.
        /// In debug builds they are checked against the number of names in TempUsages,
        /// VoltageUsages and FanUsages, so adding an enum member without raising the bound trips an
        /// assert.
        /// </summary>
        private const byte MAX_VOLTAGE_USAGES = 20;
        private const byte MAX_FAN_USAGES = 20;

        /// <summary>
        /// Several members share a value, for example RegisterAddressConfiguration and
        /// RegisterConfiguration are both 0x40, and PwmAutoControlledByZone1 and
        /// VoltageMonitorOffset_2_5V are both 0. Because of this, ToString or Enum.GetName on such
        /// a value may return either name, so compare the numeric values, not their names.
        /// </summary>
        public enum Constants : byte
        {
            // const values:
            // Main monitors
            MaxHecetaPwmCount = 3,
            MaxHecetaZones = 4,
            MaxPwmZoneAssociations = 3,
            MaxFanTachometerCount = 4,

            // Monitor index locations
            MaxVoltageMonitors = 5,
            VoltageMonitorOffset_2_5V = 0,
            VoltageMonitorOffset_Vccp = 1,
            VoltageMonitorOffset_3_3V = 2,
            VoltageMonitorOffset_5_0V = 3,
            VoltageMonitorOffset_12_V = 4,

            // Register addresses
            RegisterAddressPwmConfiguration = 0x5C,             // Heceta_EX2_PWM_Configuration

            RegisterAddressLowHighVoltage = 0x44,               // Heceta_EX2_Low_High_Voltage
            RegisterAddressZone1LowHighTemp = 0x4E,             // Heceta_EX2_Zone_1_Low_High_Temp
            RegisterAddressZone4LowHighTemp = 0x34,             // Heceta_EX2_Zone_4_Low_High_Temp
            RegisterAddressZone4TempLimit = 0x3B,               // Heceta_EX2_Zone_4_Temp_Limit
            RegisterAddressZone4AbsTempLimit = 0x3d,            // Heceta_EX2_Zone_4_Abs_Temp_Limit
            RegisterAddressConfiguration = 0x40,                // Heceta_EX2_Configuration

            RegisterAddressPwm1CurrentDutyCycle = 0x30,         // Heceta_EX2_PWM_1_Current_Duty_Cycle
            // only have Pwm1 stuff here:
            RegisterAddressPwm1MinDutyCycle = 0x64,             // Heceta_EX2_PWM_x_Custom_Min_Duty_Cycle
            RegisterAddressPwm1MaxDutyCycle = 0x38,             // Heceta_EX2_PWM_x_Full_On_Duty_Cycle
            RegisterAddressZone1MinTemp = 0x67,                 // Heceta_EX2_Zone_x_Min_Temp
            RegisterAddressZone1AbsTemp = 0x6A,                 // Heceta_EX2_Zone_x_Abs_Max_Temp
            RegisterAddressZone1TempRange = 0x5F,               // Heceta_EX2_Zone_x_Temp_Range

            RegisterAddressFanTach1Lsb = 0x28,                  // Heceta_EX2_Fan_Tachometer_x_LSB_Read_First

            RegisterAddressZone1CurrentTemp = 0x25,             // Heceta_EX2_Zone_x_Current_Temp
            NumTempMonitorsFromRegisterAddressZone1CurrentTemp = 3,
            // only have Zone1 stuff here:
            RegisterAddressZone4CurrentTemp = 0x33,             // Heceta_EX2_Zone_4_Current_Temp
            // Voltages
            RegisterAddressVoltage_2_5 = 0x20,             // Heceta_EX2_Voltage_2.5
            RegisterAddressVoltage_Vccp = 0x21,             // Heceta_EX2_Voltage_Vccp
            RegisterAddressVoltage_3_3 = 0x22,             // Heceta_EX2_Voltage_3.3
            RegisterAddressVoltage_5_0 = 0x23,             // Heceta_EX2_Voltage_5.0
            RegisterAddressVoltage_12 = 0x24,             // Heceta_EX2_Voltage_12

            // Read-Only Register Versions
            RegisterVersionStepping = 0x3F,                     // Heceta_EX2_Version_Step
            RegisterConfiguration = 0x40,                       // Heceta_EX2_Configuration
            RegisterMinOffMode = 0x62,                          // Heceta_EX2_Min_Off_Mode

            // Masks for eSIO_Heceta_EX2_PWM1_Config_Register (0x5C)
            MaskPwmConfiguration = 0xE0,
            PwmConfigurationZone0 = 0x20,
            PwmConfigurationZone1 = 0x40,
            PwmConfigurationZone2 = 0x80,

            // Masks for RANx (0-15)
            MaskZoneRANx = 0xF0,
            MaskReplaceEntireByte = 0x00,
            MaskReplaceUpperNibble = 0x0F,
            MaskReplaceLowerNibble = 0xF0,

            // Byte measured maximum
            VoltageByteMaximum = 0xFF,                          // 255D
            VoltageByteNominal = 0xC0,                          // 192D

            // PWM 1/2/3 Configuration
            MaskPwmConfigZoneAlt = 0xE8,
            PwmAutoControlledByZone1 = 0x00,
            PwmAutoControlledByZone2 = 0x20,
            PwmAutoControlledByZone3 = 0x40,
            PwmOutputOnFull = 0x60,
            PwmOff = 0x80,
            PwmAutoControlledByZones23 = 0xA0,
            PwmAutoControlledByZones123 = 0xC0,
            PwmManualControl = 0xE0,
            PwmAutoControlledByZone4 = 0x08,
            PwmAutoControlledByZones1234 = 0x28,
            PwmAltFull1 = 0x48,
            PwmAltFull2 = 0x68,

            // PWM 1/2/3 Min Off Modes
            Pwm1MinMode = (1 << 5),
            /// <summary>
            /// Each PWM channel has one bit in the min/off mode byte: bit 5 for PWM1, bit 6 for
            /// PWM2 and bit 7 for PWM3. The Min value sets that bit and the Off value is zero. The
            /// mask clears only that bit and keeps the rest, for example 0xFF &amp; ~(1 &lt;&lt; 5)
            /// = 0xDF for PWM1, 0xBF for PWM2 and 0x7F for PWM3.
            /// </summary>
            Pwm1OffMode = (0 << 5),
            Pwm1MinOffModeMask = 0xFF & ~(1 << 5),
            Pwm2MinMode = (1 << 6),
            Pwm2OffMode = (0 << 6),
            Pwm2MinOffModeMask = 0xFF & ~(1 << 6),
            Pwm3MinMode = (1 << 7),
            Pwm3OffMode = (0 << 7),
            Pwm3MinOffModeMask = 0xFF & ~(1 << 7),

            CpuZone = 0x01,
        }

        #endregion Constants

        public readonly IDictionary<byte, byte[]> MappingFanControllerToTempUsages = new Dictionary<byte, byte[]>();
        public readonly IDictionary<byte, byte> MappingFanControllerToAutoModeSetting = new Dictionary<byte, byte>();
        public readonly IDictionary<byte, byte> MappingFanUsageToFanIndex = new Dictionary<byte, byte>();

        /// <summary>
        /// RanxToRange and RangeToRanx are filled together by _AddRanxMapping, so each is the
        /// inverse of the other. Lookups in RangeToRanx use exact float keys, so a caller must pass
        /// the same literal, such as 3.33f, not a computed value that is merely close.
        /// </summary>
        public readonly IDictionary<byte, float> RanxToRange = new Dictionary<byte, float>();
        public readonly IDictionary<float, byte> RangeToRanx = new Dictionary<float, byte>();
        /// <summary>
        /// Keyed and valued by the same range number. Being a SortedList, it keeps the allowed
        /// values in ascending order whatever order they were added in.
        /// </summary>
        public readonly SortedList<float, float> AllowedTempRanges = new SortedList<float, float>();

        public readonly SortedList<float, ThermalControlMode> AllowedOperatingModes = new SortedList<float, ThermalControlMode>();
        public readonly SortedList<ItemId, List<bool> > AllowedOffModes = new SortedList<ItemId, List<bool> >();

        public readonly IDictionary<byte, byte> MappingTempUsageToZoneIndex = new Dictionary<byte, byte>();
        public readonly IDictionary<byte, byte> MappingZoneIndexToTempUsage = new Dictionary<byte, byte>();

        /// <summary>
        /// Holds the single cached instance. It stays null until a construction through
        /// GetAcpiThermalInfo succeeds, and it is reset to null if construction throws.
        /// </summary>
        public static AcpiThermalInfo TheAcpiThermalInfo = null;
        /// <summary>
        /// Static, so the static _IsDevicePresent can query it. It is assigned only by the
        /// constructor; before that it is null, and any presence query throws inside the try and
        /// reports false.
        /// </summary>
        private static ACPIThermalDevice TheAcpiThermalDevice;

        #region Construction

        /// <summary>
        /// Asks the device for the data array of one usage id and category. The device counts as
        /// present when that array is non-null and has more than deviceindex elements. For example,
        /// a temperature array of length 2 makes indexes 0 and 1 present and index 2 absent. Any
        /// exception from the device call is swallowed and reported as not present.
        /// </summary>
        public static bool _IsDevicePresent(uint usageid, AcpiThermalInfo.AcpiThermalDeviceEnumeration EnumerationType, int deviceindex)
        {
            bool ret = false;
            try
            {
                switch (EnumerationType)
                { 
                    case AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_TEMPERATURE_DEVICES:
                        Array TemperatureData = null;
                        TheAcpiThermalDevice.GetTemperatureDeviceData(usageid, ref TemperatureData);
                        // For temperatures, one usage id can carry several sensors, and
                        // deviceindex picks which element of the returned array must exist.
                        if(TemperatureData != null && TemperatureData.Length > deviceindex)
                        {
                            ret = true;
                        } 
                        else if(usageid == 6/*CPU*/)
                        {
                            ret = false; 
                        }
                        break;
                    case AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_VOLTAGE_DEVICES:
                        Array VoltageData = null;
                        TheAcpiThermalDevice.GetVoltageDeviceData(usageid, ref VoltageData);
                        if (VoltageData != null && VoltageData.Length > deviceindex)
                        {
                            ret = true;
                        }
                        break;
                    case AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_FAN_DEVICES:
                        Array FanData = null;
                            TheAcpiThermalDevice.GetFanDeviceData(usageid, ref FanData);
                        if (FanData != null && FanData.Length > deviceindex)
                        {
                            ret = true;
                        }
                        break;
                    default:
                        break;
                }
             }
             catch
             {
                // Absorbs failures from the device calls, including a null device field, so
                // callers only ever see true or false.
                ret = false;
             }
            return ret;
        }

        /// <summary>
        /// Lazily creates the shared instance on the first call. Once an instance exists, later
        /// calls return it unchanged and ignore both arguments, so a different config or device
        /// takes effect only if the cached instance is null. The second parameter shadows the
        /// static field of the same name.
        /// </summary>
        public static AcpiThermalInfo GetAcpiThermalInfo(ManualTuneConfig config, ACPIThermalDevice TheAcpiThermalDevice)
        {
            if (TheAcpiThermalInfo == null)
            {
                try
                {
                    TheAcpiThermalInfo = new AcpiThermalInfo(config, TheAcpiThermalDevice);
                }
                catch (Exception ex)
                {
                    ExceptionHandling.Log(EventLogEntryType.Error, "Issues detected during AcpiThermalInfo Initialization", ex, 
                        ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                    // A failed construction is logged and leaves the cache null. The method
                    // returns null in that case, and the next call tries construction again.
                    TheAcpiThermalInfo = null;
                }
            }

            return TheAcpiThermalInfo;
        }

        /// <summary>
        /// Private, so instances are made only through GetAcpiThermalInfo. The device must be
        /// stored before _RefreshInfo runs, because every presence check reads the static field;
        /// reversing the order would make all the checks see null.
        /// </summary>
        private AcpiThermalInfo(ManualTuneConfig config, ACPIThermalDevice AcpiThermalDevice)
        {
            TheAcpiThermalDevice = AcpiThermalDevice;
            // use default config if one not provided
            if (config == null)
            {
                // No configuration was supplied, so a new ManualTuneConfig(false) supplies the
                // limits, margins and per-usage lists that the range builders read.
                m_Config = new ManualTuneConfig(false);
            }
            else
            {
                m_Config = config;
            }

            _RefreshInfo();
        }

        /// <summary>
        /// Reset the thermal info state and rebuild the fan, temperature and voltage ranges
        /// </summary>
        private void _RefreshInfo()
        {
            // Holding m_Lock for the whole rebuild means the inherited tables are never seen half
            // cleared or half filled by code that takes the same lock.
            lock (m_Lock)
            {
                // Only the inherited tables are cleared. RanxToRange, RangeToRanx and
                // AllowedTempRanges are not, and _AddRanxMapping uses Add, which throws on an
                // existing key, so a second run on the same instance would fail in _SetTempInfo.
                // As shown, this runs only from the constructor.
                Ranges.Clear();
                IsWritable.Clear();
                RebootRequired.Clear();

                // Fans, temperatures and voltages each write their own block of ItemIds. Any
                // exception thrown here, for example from _GetVoltageRanges, escapes the
                // constructor and ends in the catch of GetAcpiThermalInfo.
                _SetFanSpeedInfo();
                _SetTempInfo();
                _SetVoltageInfo();
            }
        }

        /// <summary>
        /// This function sets up the fan speed ranges of the present fans
        ///  FanSpeed = MonitorRange<ushort>(0, MaxFanSpeed)
        /// </summary>
        private void _SetFanSpeedInfo()
        {
            // The fan usage ids 1..MAX_FAN_USAGES are cast straight to FanUsages, so the enum is
            // expected to have exactly one name per id.
            Debug.Assert(Enum.GetNames(typeof(FanUsages)).Length == MAX_FAN_USAGES);

            for (byte i = 1; i <= MAX_FAN_USAGES; ++i)
            {
                bool fOk = true;
                try
                {
                        // Only index 0 is checked, so a fan usage counts as present when the
                        // device returns at least one element for it.
                        fOk = _IsDevicePresent(i, AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_FAN_DEVICES, 0);
                    }
                    catch
                    {
                        fOk = false;
                    }

                if (fOk)
                {
                    FanUsages fu = (FanUsages)i;
                    // Uses the per-fan maximum when the config dictionary has the key and its
                    // nullable value is set; otherwise it uses DefaultFanSpeedMax. The range then
                    // runs from 0 to that maximum, and its ItemId is FAN1_MIN_SPEED_OR_OFF offset
                    // by the usage id.
                    ushort maxSpeedValue = (m_Config.MaxFanSpeeds.ContainsKey(fu)) && (m_Config.MaxFanSpeeds[fu] != null) ?
                                                                     m_Config.MaxFanSpeeds[fu].Value : m_Config.DefaultFanSpeedMax;

                    // process the fan speed MonitorRange<ushort>(MinimumValue, MaximumValue)
                    _AddRange(ItemId.FAN1_MIN_SPEED_OR_OFF + i, new MonitorRange<ushort>(0, maxSpeedValue), ItemId.FAN1_MIN_SPEED_OR_OFF, ItemId.FAN4_MIN_SPEED_OR_OFF);
                }
            }
        }

        /// <summary>
        /// This function sets up the temperature ranges and the RANx mapping
        ///  Temp = MonitorRange<float>(Zone1TempRangeMin, Zone1TempRangeMax);
        /// </summary>
        private void _SetTempInfo()
        {
            // Each i in 1..35 produces the ItemId CPU_TEMP + i, and the switch below converts it
            // into the ACPI usage id to query plus the element index in that usage's array.
            Debug.Assert(Enum.GetNames(typeof(TempUsages)).Length == MAX_TEMEPARTURE_USAGES);

            // Do this for system, regardless of ACPI Metadata.
            for (byte i = 1; i <= MAX_TEMEPARTURE_USAGES; ++i)
            {
                byte ThermalDeviceUsageId = i;
                bool fOk;
                byte TemperatureDeviceIndex = 0;
                // Several ItemIds share one ACPI usage and differ by array index. For example, i =
                // 22 (EXTERNAL_SENSOR1) queries usage 1 at index 1, and i = 28 (battery segment 4)
                // queries usage 6 at index 4.
                switch (ItemId.CPU_TEMP + i)
                {
                    case ItemId.CPU/*i=1*/:
                        ThermalDeviceUsageId = 1;
                        TemperatureDeviceIndex = 0;
                        break;
                    case ItemId.EXTERNAL_SENSOR1/*i=22*/:
                        ThermalDeviceUsageId = 1;
                        TemperatureDeviceIndex = 1;
                        break;
                    case ItemId.EXTERNAL_SENSOR2/*i=23*/:
                        ThermalDeviceUsageId = 1;
                        TemperatureDeviceIndex = 2;
                        break;
                    case ItemId.EXTERNAL_SENSOR3/*i=24*/:
                        ThermalDeviceUsageId = 1;
                        TemperatureDeviceIndex = 3;
                        break;
                    case ItemId.CHIPSET/*i=8*/:
                        ThermalDeviceUsageId = 8;
                        TemperatureDeviceIndex = 0;
                        break;
                    case ItemId.CHIPSET_SENSOR0/*i=32*/:
                        ThermalDeviceUsageId = 8;
                        TemperatureDeviceIndex = 1;
                        break;
                    case ItemId.CHIPSET_SENSOR1/*i=33*/:
                        ThermalDeviceUsageId = 8;
                        TemperatureDeviceIndex = 2;
                        break;
                    case ItemId.CHIPSET_SENSOR2/*i=34*/:
                        ThermalDeviceUsageId = 8;
                        TemperatureDeviceIndex = 3;
                        break;
                    case ItemId.BATTERY/*i=6*/:
                        ThermalDeviceUsageId = 6;
                        TemperatureDeviceIndex = 0;
                        break;
                    case ItemId.EXTERNAL_SENSOR_BATTERY_SEGMENT_1/*i=25*/:
                        ThermalDeviceUsageId = 6;
                        TemperatureDeviceIndex = 1;
                        break;
                    case ItemId.EXTERNAL_SENSOR_BATTERY_SEGMENT_2/*i=26*/:
                        ThermalDeviceUsageId = 6;
                        TemperatureDeviceIndex = 2;
                        break;
                    case ItemId.EXTERNAL_SENSOR_BATTERY_SEGMENT_3/*i=27*/:
                        ThermalDeviceUsageId = 6;
                        TemperatureDeviceIndex = 3;
                        break;
                    case ItemId.EXTERNAL_SENSOR_BATTERY_SEGMENT_4/*i=28*/:
                        ThermalDeviceUsageId = 6;
                        TemperatureDeviceIndex = 4;
                        break;
                    case ItemId.EXTERNAL_SENSOR_BATTERY_SEGMENT_5/*i=29*/:
                        ThermalDeviceUsageId = 6;
                        TemperatureDeviceIndex = 5;
                        break;
                    case ItemId.EXTERNAL_SENSOR_BATTERY_SEGMENT_6/*i=30*/:
                        ThermalDeviceUsageId = 6;
                        TemperatureDeviceIndex = 6;
                        break;
                    case ItemId.EXTERNAL_SENSOR_BATTERY_SEGMENT_7/*i=31*/:
                        ThermalDeviceUsageId = 6;
                        TemperatureDeviceIndex = 7;
                        break;
                   default:
                        // Any ItemId not listed keeps ThermalDeviceUsageId equal to i and reads
                        // index 0.
                        TemperatureDeviceIndex = 0;
                        break;
                }
                // Process
                fOk = _IsDevicePresent(ThermalDeviceUsageId, AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_TEMPERATURE_DEVICES, TemperatureDeviceIndex);
                fOk = true;

                if (fOk && (174 + i) <= (int)ItemId.BATTERY_SEGMENT_7_TEMP)
                {
                    // get user input range and ranges limitation
                    bool relative = false;

                    float nominalMin, nominalMax;
                    float rangeMin, rangeMax;
                    float highWarningThreshold;
                    float maxWorkingTemperature;
                    string statusString = "";

                    UsageRangeData rangeData = new UsageRangeData();
                    bool rangeDataIsValid = false;

                    // The configuration list is zero-based while usage ids start at 1, so usage id
                    // 8 reads entry 7. A usage id beyond the list length skips the lookup and
                    // falls to the defaults.
                    if (ThermalDeviceUsageId <= m_Config.ConfigUsageTemperatureRangeList.Length)
                    {
                        rangeData = m_Config.ConfigUsageTemperatureRangeList[ThermalDeviceUsageId - 1];
                        // A configured entry is used only if it has at least one non-zero field
                        // and also passes the absolute-limit and ordering checks, because relative
                        // is false here.
                        if  (UsageRangeDataIsDefined(rangeData) &&
                            (TemperatureRangeDataIsValid(rangeData, relative, ref statusString)))
                        {
                            rangeDataIsValid = true;
                        }
                        else
                        {
                            Debug.Assert(false);
                        }
                    }
                    
                    // Configured values are copied as they are. In both paths the range is then
                    // added with rangeMin repeated in the fifth argument, which is the slot where
                    // _SetVoltageInfo passes its low warning value.
                    if (rangeDataIsValid)
                    {
                        rangeMin = rangeData.RangeMin;
                        rangeMax = rangeData.RangeMax;
                        nominalMin = rangeData.NominalMin;
                        nominalMax = rangeData.NominalMax;
                        highWarningThreshold = rangeData.HighWarningThreshold;
                    }
                    else // use the default values
                    {
                        Debug.Assert(false);

                        // The values 85, 95 and 105 given to the locals are replaced, because they
                        // are passed as out arguments and _GetTempDefaults must assign them before
                        // _GetTempLimits reads them.
                        float criticalThreshold = 0;
                                         float rangeTypicalMinTemperature = 85;
                        float rangeThrottleThreshold = 95;
                        float rangeHighWarningThreshold = 105;
                        float rangeMaxWorkingTemperature = 0;

                        #region Defaults and limits
                        _GetTempDefaults(ThermalDeviceUsageId, out rangeTypicalMinTemperature, out rangeThrottleThreshold, out rangeHighWarningThreshold);
                        _GetTempLimits(ThermalDeviceUsageId,
                       rangeMaxWorkingTemperature,
                       relative, criticalThreshold, rangeTypicalMinTemperature, rangeThrottleThreshold, rangeHighWarningThreshold,
                       out rangeMin, out rangeMax, out nominalMin, out nominalMax, out highWarningThreshold, out maxWorkingTemperature);
                        #endregion // Defaults and limits

                        UsageRangeData tempRangeData = new UsageRangeData();

                        tempRangeData.RangeMin = rangeMin;
                        tempRangeData.RangeMax = rangeMax;
                        tempRangeData.NominalMin = nominalMin;
                        tempRangeData.NominalMax = nominalMax;
                        tempRangeData.HighWarningThreshold = highWarningThreshold;

                        statusString = "";
                        // The default values are checked once more, but a failure is only logged
                        // with the usage index and the collected messages. The range is still
                        // added below with those values.
                        if (!TemperatureRangeDataIsValid(tempRangeData, relative, ref statusString))
                        {
                            string debugMessageString = String.Format("Error determining valid temperature range values for zone {0} - {1}", (i).ToString(), statusString);
                            Exception innerException = new Exception(statusString);
                            ExceptionHandling.Log(EventLogEntryType.Error, debugMessageString, innerException, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                        }
                    }
                    // process the thermal zone Temperature MonitorRange<float>(RegisterAddressZone1TempRangeMin, RegisterAddressZone1TempRangeMax);
                    _AddRange(ItemId.CPU_TEMP + i, new MonitorRange<float>(rangeMin, rangeMax, nominalMin, nominalMax, rangeMin, highWarningThreshold), ItemId.CPU_TEMP, ItemId.BATTERY_SEGMENT_7_TEMP);
                }
            }

            // Sixteen codes, 0 to 15, each mapped to a range value. The values strictly increase,
            // so no key repeats in either dictionary or in the SortedList; a repeated value would
            // make Add throw.
            _AddRanxMapping(0, (float)2.0);
            _AddRanxMapping(1, (float)2.5);
            _AddRanxMapping(2, (float)3.33);
            _AddRanxMapping(3, (float)4.0);
            _AddRanxMapping(4, (float)5.0);
            _AddRanxMapping(5, (float)6.67);
            _AddRanxMapping(6, (float)8.0);
            _AddRanxMapping(7, (float)10.0);
            _AddRanxMapping(8, (float)13.33);
            _AddRanxMapping(9, (float)16.0);
            _AddRanxMapping(10, (float)20.0);
            _AddRanxMapping(11, (float)26.67);
            _AddRanxMapping(12, (float)32.0);
            _AddRanxMapping(13, (float)40.0);
            _AddRanxMapping(14, (float)53.33);
            _AddRanxMapping(15, (float)80.0);
        }

        /// <summary>
        /// A range is valid when, in the chosen absolute or relative mode, RangeMin is not below
        /// the configured lower limit and RangeMax is not above the upper limit. It must also
        /// satisfy RangeMin ≤ NominalMin ≤ NominalMax ≤ RangeMax and NominalMax ≤
        /// HighWarningThreshold ≤ RangeMax, with the checks run in that order.
        /// </summary>
        private bool TemperatureRangeDataIsValid(UsageRangeData rangeData, bool relative, ref string messageString)
        {
            bool rangeDataIsValid = true;

            // The limit checks append their messages with +=, so both a min and a max violation
            // are reported together.
            if (relative)
            {
                if ( rangeData.RangeMin < m_Config.DefaultTempMonitorRelativeHecetaRangeMin)
                {
                    rangeDataIsValid = false;
                    messageString += String.Format("Range min ({0}) is less than range min limit ({1})", (rangeData.RangeMin).ToString(), (m_Config.DefaultTempMonitorRelativeHecetaRangeMin).ToString());
                }
                if (rangeData.RangeMax > m_Config.DefaultTempMonitorRelativeHecetaRangeMax)
                {
                    rangeDataIsValid = false;
                    messageString += String.Format("Range max ({0}) is greater than range max limit ({1})", (rangeData.RangeMax).ToString(), (m_Config.DefaultTempMonitorRelativeHecetaRangeMax).ToString());
                }
            }
            else 
            {
                if (rangeData.RangeMin < m_Config.DefaultTempMonitorAbsoluteHecetaRangeMin)
                {
                    rangeDataIsValid = false;
                    messageString += String.Format("Range min ({0}) is less than range min limit ({1})", (rangeData.RangeMin).ToString(), (m_Config.DefaultTempMonitorAbsoluteHecetaRangeMin).ToString());
                }
                if (rangeData.RangeMax > m_Config.DefaultTempMonitorAbsoluteHecetaRangeMax)
                {
                    rangeDataIsValid = false;
                    messageString += String.Format("Range max ({0}) is greater than range max limit ({1})", (rangeData.RangeMax).ToString(), (m_Config.DefaultTempMonitorAbsoluteHecetaRangeMax).ToString());
                }
            }
            // The ordering checks form an else-if chain and assign with =, so only the first
            // failing check is reported, and its message replaces any limit text collected above.
            // For example, RangeMin 10, NominalMin 20 and NominalMax 15 pass the first test and
            // report the nominal min/max message.
            if  (rangeData.RangeMin > rangeData.RangeMax  ||
                rangeData.RangeMin > rangeData.NominalMin)
            {
                rangeDataIsValid = false;
                messageString = String.Format("Range min ({0}) not less than range max ({1}) and less than nominal min ({2})", (rangeData.RangeMin).ToString(), (rangeData.RangeMax).ToString(), (rangeData.NominalMin).ToString());
            }
            else if (rangeData.NominalMin > rangeData.NominalMax)
            {
                rangeDataIsValid = false;
                messageString = String.Format("Range nominal min ({0}) not less than nominal max ({1})", (rangeData.NominalMin).ToString(), (rangeData.NominalMax).ToString());
            }
            else if (rangeData.NominalMax > rangeData.RangeMax)
            {
                rangeDataIsValid = false;
                messageString = String.Format("Range nominal max ({0}) not less than range max ({1})", (rangeData.NominalMax).ToString(), (rangeData.RangeMax).ToString());
            }
            else if (rangeData.HighWarningThreshold < rangeData.NominalMax ||
                    rangeData.HighWarningThreshold > rangeData.RangeMax)
            {
                rangeDataIsValid = false;
                messageString = String.Format("Range high warning ({0}) not greater than nominal max ({1}) and less than range max ({2})", (rangeData.HighWarningThreshold).ToString(), (rangeData.NominalMax).ToString(), (rangeData.RangeMax).ToString());
            }
            return rangeDataIsValid;
        }

        /// <summary>
        /// An entry whose five fields are all zero counts as unset. Because -0f.Equals(0f) is true
        /// and NaN.Equals(0f) is false, negative zero counts as unset and NaN counts as set.
        /// </summary>
        private bool UsageRangeDataIsDefined(UsageRangeData rangeData)
        {
            bool usageRangeDataIsDefined = false;
            if (!rangeData.RangeMin.Equals(0f))
            {
                usageRangeDataIsDefined = true;
            }
            else if (!rangeData.RangeMax.Equals(0f))
            {
                usageRangeDataIsDefined = true;
            }
            else if (!rangeData.NominalMin.Equals(0f))
            {
                usageRangeDataIsDefined = true;
            }
            else if (!rangeData.NominalMax.Equals(0f))
            {
                usageRangeDataIsDefined = true;
            }
            else if (!rangeData.HighWarningThreshold.Equals(0f))
            {
                usageRangeDataIsDefined = true;
            }
            return usageRangeDataIsDefined;
        }

        private void _AddRanxMapping(byte ranx, float range)
        {
            // Dictionary.Add throws ArgumentException on a key that already exists, in either
            // direction, so each code and each range value can be registered only once per
            // instance.
            RanxToRange.Add(ranx, range);
            RangeToRanx.Add(range, ranx);

            AllowedTempRanges.Add(range, range);
        }

        #region _SetVoltageInfone

        /// <summary>
        /// Returns the signed nominal voltage for each rail ItemId; positive and negative targets
        /// select different default branches in _GetVoltageRanges. Any ItemId not listed throws,
        /// including one that lies inside the id bounds that _GetVoltageRanges checks first.
        /// </summary>
        private static float _GetFloatTargetVoltage(ItemId id)
        {
            switch (id)
            {
                case ItemId.VOLTAGE_PSU_12V:
                    return +12f;
                case ItemId.VOLTAGE_PSU_MINUS12V:
                    return -12f;
                case ItemId.VOLTAGE_PSU_5V:
                    return 5f;
                case ItemId.VOLTAGE_MB_5V_STANDBY:
                    return 5f;
                case ItemId.VOLTAGE_PSU_MINUS5V:
                    return -5f;
                case ItemId.VOLTAGE_CPU_DISPLAY_3_3V:
                    return 3.3f;
                case ItemId.VOLTAGE_MB_2_5V_DDR_VTT:
                    return 2.5f;
                case ItemId.VOLTAGE_MB_1_5V_DDR:
                    return 1.5f;
                case ItemId.VOLTAGE_MB_CPU_EDRAM_1_05V:
                case ItemId.VOLTAGE_MB_CHIPSET_1_05V:
                case ItemId.VOLTAGE_MB_CPU_VDDQ_1_1V:
                case ItemId.VOLTAGE_MB_DDR_REF_1_1V:
                    return 1.1f;
                case ItemId.VOLTAGE_MB_5V_STANDBY_12V_AUX:
                    return 12f;
                case ItemId.VOLTAGE_MB_CPU_EDRAM_1_05V_VCCSA:
                    return 1.05f;
                case ItemId.VOLTAGE_MB_CPU_VDDQ_1_05V:
                    return 3.3f;
                case ItemId.VOLTAGE_MB_CPU_VDDQ_1_05V_TRACK:
                    return 1.5f;
                default:
                    throw new Exception("Invalid ItemId. Can't process Voltage defaults");
            }
        }

        /// <summary>
        /// A straight widening of the byte, one degree per count, so the reading ranges from 0 to
        /// 255 with no offset or scaling.
        /// </summary>
        public static float ConvertTemperatureByteToFloat(byte temperature)
        {
            return temperature;
        }

        /// <summary>
        /// Scales a 0..255 duty-cycle byte to a whole percentage rounded to even. For example, 128
        /// / 255 × 100 = 50.196 gives 50, and 255 gives 100.
        /// </summary>
        public static float ConvertByteToFloat(byte dutyCycle)
        {
            float FanSpeedPercentage =  (float)Math.Round((dutyCycle / ((double)(255))) * 100);
            return FanSpeedPercentage;
        }

        public static byte ConvertFloatToByte(float dutyCycle)
        {
            // The cast truncates instead of rounding, so 50% gives 127.5 and then 127. A round
            // trip from 128 therefore comes back as 127. Inputs are expected within 0 to 100 so
            // that the product fits in a byte.
            byte FanSpeedByteValue = (byte)((((float)(dutyCycle)) / 100) * 255);
            return FanSpeedByteValue;
        }

        /// <summary>
        /// Produces the six bounds for voltage usage i: the range min and max, the nominal min and
        /// max, and the low and high warnings. The ItemId is PSU_12V + i and must lie between
        /// VOLTAGE_PSU_12V and VOLTAGE_MB_CPU_VDDQ_1_05V_TRACK; otherwise it throws before any
        /// configuration is read.
        /// </summary>
        private void _GetVoltageRanges(byte i, out float rmin, out float rmax, out float nmin, out float nmax, out float wlow, out float whigh)
        {
            ItemId id = ItemId.PSU_12V + i;
            if (id < ItemId.VOLTAGE_PSU_12V || id > ItemId.VOLTAGE_MB_CPU_VDDQ_1_05V_TRACK)
                throw new ArgumentException("Unhandled voltage type");

            float target = _GetFloatTargetVoltage(id);

            UsageRangeData rangeData = new UsageRangeData();
            bool rangeDataIsValid = false;
            // Unlike temperatures, a configured voltage entry is used as soon as any field is
            // non-zero, with no limit or ordering check. As with temperatures, usage id i reads
            // the zero-based entry i - 1.
            if (i <= m_Config.ConfigUsageVoltageRangeList.Length)
            {
                rangeData = m_Config.ConfigUsageVoltageRangeList[i - 1];
                if (UsageRangeDataIsDefined(rangeData))
                {
                    rangeDataIsValid = true;
                }
            }

            if (rangeDataIsValid)
            {
                rmin = rangeData.RangeMin;
                rmax = rangeData.RangeMax;
                nmin = rangeData.NominalMin;
                nmax = rangeData.NominalMax;
                whigh = rangeData.HighWarningThreshold;
                // The configuration has no low-warning field, so the low warning reuses the range
                // minimum.
                wlow = rangeData.RangeMin;
            }
            else if (target > 0)
            {
                if ((id == ItemId.VOLTAGE_MB_CPU_EDRAM_1_05V) ||
                    (id == ItemId.VOLTAGE_MB_CHIPSET_1_05V) ||
                    (id == ItemId.VOLTAGE_MB_CPU_VDDQ_1_1V) ||
                    (id == ItemId.VOLTAGE_MB_DDR_REF_1_1V) ||
                    (id == ItemId.VOLTAGE_MB_CPU_EDRAM_1_05V_VCCSA))
                {
                    // For the five low-voltage rails, the bounds come from config margins applied
                    // as fractions of the target. For example, with target 1.1, a warning margin
                    // of 0.05 and a critical margin of 0.05: wlow = 1.1 − 0.11 = 0.99, nmin =
                    // 1.045 and nmax = 1.155.
                    wlow = target - (target * (m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin));
                    nmin = target - (target * m_Config.DefaultVoltageWarningMargin);
                    nmax = target + (target * m_Config.DefaultVoltageWarningMargin);
                    whigh = target + (target * m_Config.DefaultSiliconHighSideMargin);
                    // The range widens by a further 0.2 below and 0.5 above the margins, rounded
                    // to one decimal. In the same example, rmin = round(1.1 − 1.1 × 0.3 = 0.77) =
                    // 0.8 and rmax = round(1.1 + 1.1 × 0.6 = 1.76) = 1.8.
                    rmin = (float)Math.Round(target - (target * (0.2f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)), 1, MidpointRounding.ToEven);
                    rmax = (float)Math.Round(target + (target * (0.5f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)), 1, MidpointRounding.ToEven);
                }
                else if (id == ItemId.VOLTAGE_MB_CPU_VDDQ_1_05V_TRACK)
                {
                    rmin = 1.4f;
                    nmin = wlow = 1.45f;
                    nmax = 1.7f;
                    whigh = 1.8f;
                    rmax = 1.9f;
                }
                else
                {
                    // Every other positive rail gets a plain ±5% band with range, nominal and
                    // warning bounds all equal. For example, target 12 gives 11.4 to 12.6, and
                    // target 3.3 gives 3.135 to 3.465.
                    rmin = wlow = nmin = target - (target * 0.05f);
                    rmax = whigh = nmax = target + (target * 0.05f);
                }
            }
            else
            {
                if ((id == ItemId.VOLTAGE_MB_CPU_EDRAM_1_05V) ||
                    (id == ItemId.VOLTAGE_MB_CHIPSET_1_05V) ||
                    (id == ItemId.VOLTAGE_MB_CPU_VDDQ_1_1V) ||
                    (id == ItemId.VOLTAGE_MB_DDR_REF_1_1V) ||
                    (id == ItemId.VOLTAGE_MB_CPU_EDRAM_1_05V_VCCSA))
                {
                    wlow = target + (target * (m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin));
                    nmin = target + (target * m_Config.DefaultVoltageWarningMargin);
                    nmax = target - (target * m_Config.DefaultVoltageWarningMargin);
                    whigh = target - (target * m_Config.DefaultSiliconHighSideMargin);
                    rmin = (float)Math.Round(target + (target * (0.2f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)), 1, MidpointRounding.ToEven);
                    rmax = (float)Math.Round(target - (target * (0.5f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)), 1, MidpointRounding.ToEven);
                }
                else
                {
                    // For negative targets the signs are flipped, so the minimum is still the more
                    // negative value. For example, −12 gives rmin = −12 + (−0.6) = −12.6 and rmax
                    // = −11.4.
                    rmin = wlow = nmin = target + (target * 0.05f);
                    rmax = whigh = nmax = target - (target * 0.05f);
                }
            }
        }

        /// <summary>
        /// Walks voltage usage ids 1..MAX_VOLTAGE_USAGES and adds a range at ItemId PSU_12V + i for
        /// each usage the device reports. The debug assert requires the ItemId enum to have at
        /// least as many names as the numeric value of DRAM_VREFD_EVEN_R2.
        /// </summary>
        private void _SetVoltageInfo()
        {
            Debug.Assert(Enum.GetNames(typeof(VoltageUsages)).Length == MAX_VOLTAGE_USAGES);
            Debug.Assert(Enum.GetNames(typeof(ItemId)).Length >= ((int)ItemId.DRAM_VREFD_EVEN_R2));

            for (byte i = 1; i <= MAX_VOLTAGE_USAGES; ++i)
            {
                float rmin, rmax, nmin, nmax, wlow, whigh;
                
                // Only index 0 is checked, so a voltage usage is present when the device returns
                // at least one element for it.
                bool fOk = _IsDevicePresent(i, AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_VOLTAGE_DEVICES, 0);

                if (fOk)
                {
                    // This throws for a present usage whose ItemId falls outside the handled range
                    // or has no target voltage. The exception aborts the whole refresh, so no
                    // later voltage usage is added.
                    _GetVoltageRanges(i, out rmin, out rmax, out nmin, out nmax, out wlow, out whigh);

                    // process the voltage range
                    _AddRange(ItemId.PSU_12V + i, new MonitorRange<float>(rmin, rmax, nmin, nmax, wlow, whigh), ItemId.PSU_12V, ItemId.DRAM_VREFD_EVEN_R2);
                }
            }
        }
        #endregion _SetVoltageInfone
        #endregion Construction
    }
}
