/*
 * Builds the monitoring ranges, writability and reboot flags for a Quiet System Technology (QST)
 * device, reading fan controllers, temperature monitors, fans and voltage monitors through a QST
 * access library object. A single shared instance is created lazily by GetQstInfo. The constructor
 * creates the access object, chooses a config, then calls _RefreshInfo. _RefreshInfo clears the
 * inherited dictionaries under the base lock and refills them in a fixed order: fan controllers
 * first (configured temperature weights are pushed to the device, then fan and weight mappings are
 * read back), then temperatures, fan speeds and voltages.
 */
using System;
using System.Collections.Generic;
using Intel.Utilities;

using CommonDefs = Intel.PerfTune.CommonDefs;
using PublicDefs = Intel.PerfTune.Public;


namespace Intel.PerfTune.DeviceData.Thermals
{
    /// <summary>
    /// Implementing IThermalInfo for Quiet System Technology (QST).
    /// This device monitors fan speeds, temperatures and voltage monitors.
    /// </summary>
    /// <remarks>
    /// Singleton class
    /// </remarks>
    internal class QstInfo : BaseThermalInfo
    {
        /// <summary>
        /// Pairs a temperature response unit with the weight it has for one fan controller; arrays
        /// of these hold either what the device reports or what the config asks for.
        /// </summary>
        public struct Weight
        {
            public byte TempResponseUnit;
            public byte TempWeight;
        }
        /// <summary>
        /// Keyed by 0-based fan controller index, each value holding one Weight per response unit
        /// the device reported; it is cleared and rebuilt on every refresh.
        /// </summary>
        public readonly IDictionary<byte, Weight[]> MappingFanControllerToWeights = new Dictionary<byte, Weight[]>();
        /// <summary>
        /// Assigned only at the very end of the constructor, so a construction that throws leaves
        /// it null.
        /// </summary>
        public static QstInfo TheQst = null;


        /// <summary>
        /// Any exception from the constructor, including the device-not-present case, is swallowed
        /// and null is returned; because TheQst stays null, a later call tries construction again.
        /// </summary>
        public static QstInfo GetQstInfo(Config.ManualTuneConfig config)
        {
            if (TheQst == null)
            {
                try
                {
                    TheQst = new QstInfo(config);
                }
                catch
                {
                    TheQst = null;
                }
            }
            return TheQst;
        }

        /// <summary>
        /// The constructor throws when this cannot be created, so every constructed instance has a
        /// non-null access object.
        /// </summary>
        private QstAccessLib.IQuietSystemTechnology m_Methods = null;
        public byte VoltageMonitorCount { get { return m_VoltageMonitorCount; } }
        /// <summary>
        /// Filled from the device by the _Set methods, these counts bound their loops.
        /// </summary>
        private byte m_FanControllerCount, m_TempUsageCount, m_FanCount, m_VoltageMonitorCount;

        public byte FanCount { get { return m_FanCount; } }
        public byte TempUsageCount { get { return m_TempUsageCount; } }
        public byte FanControllerCount { get { return m_FanControllerCount; } }
        public QstAccessLib.IQuietSystemTechnology Methods { get { return m_Methods; } }

        private QstInfo(Config.ManualTuneConfig config)
        {
            // Guards against a second instance even though the constructor is private.
            if (TheQst != null)
            {
                throw new InvalidOperationException("Cannot instantiate multiple instance of QstInfo.");
            }
            // A failed creation of the access object is turned into null here and then reported as
            // DeviceNotPresentException below.
            try
            {
                m_Methods = new QstAccessLib.QuietSystemTechnologyClass();
            }
            catch
            {
                m_Methods = null;
            }
            if (m_Methods == null)
            {
                throw new CommonDefs.DeviceNotPresentException("QST is not available");
            }

            // A null config falls back to a ManualTuneConfig built with false.
            if (config == null)
            {
                m_Config = new PerfTune.Config.ManualTuneConfig(false);
            }
            else
            {
                m_Config = config;
            }

            // Must follow the config assignment, because the refresh reads the configured weights,
            // maximum fan speeds and target limit policy.
            _RefreshInfo();

            TheQst = this;
        }

        /// <summary>
        /// Update internal data structures
        /// </summary>
        private void _RefreshInfo()
        {
            // Clearing first matters because the _Set methods fill the dictionaries with Add,
            // which would throw on keys left from an earlier refresh.
            lock (m_Lock)
            {
                Ranges.Clear();
                MappingFanControllerToFans.Clear();
                MappingFanControllerToWeights.Clear();
                IsWritable.Clear();
                RebootRequired.Clear();

                _SetFanControllerInfo();
                _SetTempInfo();
                _SetFanSpeedInfo();
                _SetVoltageInfo();
            }
        }

        /// <summary>
        /// Enable i'th fan controller for default fans
        /// </summary>
        /// <param name="i">0-based index of fan controller</param>
        private void _EnableFanController(byte i)
        {
            // The four default fan usages (backup, CPU, chassis, graphics) handed to the base
            // class overload for controller i.
            List<CommonDefs.ItemId> fanItems = new List<CommonDefs.ItemId>(4);
            fanItems.Add(CommonDefs.ItemId.FanControlBackup);
            fanItems.Add(CommonDefs.ItemId.FanControlCpu);
            fanItems.Add(CommonDefs.ItemId.FanControlChassis);
            fanItems.Add(CommonDefs.ItemId.FanControlGfx);

            _EnableFanController(i, fanItems);
            // The off mode is the controller's fifth setting, marked as the Heceta sibling marks its control mode.
            IsWritable.Add(CommonDefs.ItemId.FanOffModeMin + i, true);
            // Uses Add, so it relies on the clearing in _RefreshInfo; a second call for the same
            // controller within one refresh would throw.
            RebootRequired.Add(CommonDefs.ItemId.FanOffModeMin + i, false);
        }

        /// <summary>
        /// Reads which fans controller i drives and stores them as a byte array, replacing any
        /// earlier entry. The controller is enabled even when the device returns no usage list; the
        /// raw array, possibly null, is returned.
        /// </summary>
        private Array _UpdateMappingFanControllerToFans(byte i)
        {
            Array fanControllers = null;
            Methods.GetFanControllerUsages(i, out fanControllers);
            if (fanControllers != null)
            {
                byte[] fanControllerArray = new byte[fanControllers.Length];
                fanControllers.CopyTo(fanControllerArray, 0);

                if (!MappingFanControllerToFans.ContainsKey(i))
                {
                    MappingFanControllerToFans.Add(i, fanControllerArray);
                }
                else
                {
                    MappingFanControllerToFans[i] = fanControllerArray;
                }
            }

            _EnableFanController(i);

            return fanControllers;
        }

        /// <summary>
        /// Reads the response units and weights for controller i. A Weight array is stored only
        /// when both arrays are non-null and of equal length; otherwise the controller gets no
        /// entry. The raw weight array is returned.
        /// </summary>
        private Array _UpdateMappingFanControllerToWeights(byte i)
        {
            Array tempResponseUnits = null;
            Array tempWeights = null;
            Methods.GetTempUsageAndWeights(i, out tempResponseUnits, out tempWeights);
            if (tempResponseUnits != null && tempWeights != null && tempResponseUnits.Length == tempWeights.Length)
            {
                Weight[] weightArray = new Weight[tempResponseUnits.Length];
                for(byte k = 0; k < tempResponseUnits.Length; k++)
                {
                    // The unboxing casts require the device arrays to hold byte elements.
                    weightArray[k].TempResponseUnit = (byte)tempResponseUnits.GetValue(k);
                    weightArray[k].TempWeight = (byte)tempWeights.GetValue(k);
                }

                if (!MappingFanControllerToWeights.ContainsKey(i))
                {
                    MappingFanControllerToWeights.Add(i, weightArray);
                }
                else
                {
                    MappingFanControllerToWeights[i] = weightArray;
                }
            }

            return tempWeights;
        }

        /// <summary>
        /// Works in two phases: it first turns the config's per-controller sensor weights into
        /// Weight arrays, then, for each controller the device reports, pushes the configured
        /// weights before reading back the controller's fans and weights.
        /// </summary>
        private void _SetFanControllerInfo()
        {
            Methods.GetFanControllerCount(out m_FanControllerCount);
            IDictionary<byte, Weight[]> config_EmbeddedWeights = new Dictionary<byte, Weight[]>();
            foreach (byte fanController in m_Config.QstTempUsageWeights.Keys)
            {
                IDictionary<PublicDefs.TempUsagesSensors, byte> dict = m_Config.QstTempUsageWeights[fanController];
                List<Weight> weights = new List<Weight>(dict.Keys.Count);
                foreach (PublicDefs.TempUsagesSensors tempResponseUnit in dict.Keys)
                {
                    Weight weight = new Weight();
                    weight.TempResponseUnit = (byte)tempResponseUnit;
                    weight.TempWeight = dict[tempResponseUnit];
                    // Weights are capped at 100; for example, a configured 130 becomes 100.
                    if (weight.TempWeight > 100)
                    {
                        weight.TempWeight = 100;
                    }
                    if (weight.TempWeight < 0)
                    {
                        weight.TempWeight = 0;
                    }
                    weights.Add(weight);
                }
                config_EmbeddedWeights.Add(fanController, weights.ToArray());
            }

            for (byte m = 0; m < m_FanControllerCount; m++)
            {
                // Weights are pushed only when the config covers every TempUsagesSensors member
                // for this controller; a partial config, such as two sensors out of a larger set,
                // is skipped and the device keeps its weights.
                if (config_EmbeddedWeights.ContainsKey(m) &&
                    config_EmbeddedWeights[m].Length == Enum.GetValues(typeof(PublicDefs.TempUsagesSensors)).Length)
                {
                    List<byte> tempResponseUnitList = new List<byte>(config_EmbeddedWeights[m].Length);
                    List<byte> tempWeightList = new List<byte>(config_EmbeddedWeights[m].Length);
                    foreach (Weight weight in config_EmbeddedWeights[m])
                    {
                        tempResponseUnitList.Add(weight.TempResponseUnit);
                        tempWeightList.Add(weight.TempWeight);
                    }

                    // A failed push is ignored, and the readback below then reflects whatever the
                    // device holds.
                    try
                    {
                        Methods.SetTempUsageAndWeights(m,
                            tempResponseUnitList.ToArray(), tempWeightList.ToArray());
                    }
                    catch { }
                }

                // The mappings are read after the push so they match the device's state, not the
                // config.
                _UpdateMappingFanControllerToFans(m);
                _UpdateMappingFanControllerToWeights(m);
            }
        }

        private void _SetFanSpeedInfo()
        {
            Methods.GetFanCount(out m_FanCount);
            for (byte k = 0; k < m_FanCount; k++)
            {
                byte fanUsage;
                Methods.GetFanUsage(k, out fanUsage);
                // The usage byte both selects the config override and offsets the item id from
                // FanSpeedBackup.
                PublicDefs.FanUsages usage = (PublicDefs.FanUsages)fanUsage;

                // A per-usage config maximum is used only when present and set; otherwise
                // DefaultFanSpeedMax applies.
                ushort maxSpeed = m_Config.MaxFanSpeeds.ContainsKey(usage) && (m_Config.MaxFanSpeeds[usage].HasValue) ?
                    m_Config.MaxFanSpeeds[usage].Value :
                    m_Config.DefaultFanSpeedMax;

                ushort maxStart, maxMax, maxRunThresh, maxStopThresh;
                // Of the four thresholds, only the run and stop thresholds feed the range.
                Methods.GetFanSpeedThresholds(fanUsage, out maxStart, out maxMax, out maxRunThresh, out maxStopThresh);

                // Following the argument order used for temperatures, the range runs from 0 to
                // maxSpeed, is nominal from the run threshold to maxSpeed, takes the stop
                // threshold as its lower bound and warns at maxSpeed.
                _AddRange(CommonDefs.ItemId.FanSpeedBackup + fanUsage,
                          new MonitorRange<ushort>(0, maxSpeed, maxRunThresh, maxSpeed, maxStopThresh, maxSpeed),
                          CommonDefs.ItemId.FanSpeedBackup, CommonDefs.ItemId.FanSpeedGfx);
            }
        }

        private void _SetTempInfo()
        {
            Methods.GetTemperatureMonitorCount(out m_TempUsageCount);
            byte tempUsage = 0;
            for (byte i = 0; i < m_TempUsageCount; i++)
            {
                int tempLimitConfigValue;
                bool isRelative = false;
                float tempCritThresh = 0, tempCapaThresh = 0, tempMaxThresh = 0, tempMinThresh = 0;

                // The monitor index maps to a usage byte, which keys the thresholds and offsets
                // every item id below.
                Methods.GetTemperatureMonitorUsage(i, out tempUsage);
                Methods.GetTempThresholds(
                    tempUsage,
                    out tempLimitConfigValue,
                    out tempCritThresh,
                    out tempCapaThresh,
                    out tempMaxThresh,
                    out tempMinThresh);
                // A nonzero limit config value marks the thresholds as relative.
                isRelative = (tempLimitConfigValue == 0) ? false : true;

                float rangeMin, rangeMax, nominalMin, nominalMax, highWarningThreshold, nominal, halfOpenLowerBound;
                _GetTempLimits(tempUsage, null, isRelative, tempCritThresh, tempCapaThresh,
                            tempMaxThresh, tempMinThresh,
                            out rangeMin, out rangeMax, out nominalMin, out nominalMax, out highWarningThreshold, out nominal);
                // The half-open lower bound is the same as rangeMin.
                halfOpenLowerBound = rangeMin;

                // Records per temperature item whether its limits are relative.
                IsRelativeTemp.Add(CommonDefs.ItemId.TempAmbient + tempUsage, isRelative);
                _AddRange(CommonDefs.ItemId.TempAmbient + tempUsage, // temp
                          new MonitorRange<float>(rangeMin, rangeMax, nominalMin, nominalMax, halfOpenLowerBound, highWarningThreshold),
                          CommonDefs.ItemId.TempAmbient, CommonDefs.ItemId.FanCurveAmbientMargin);
                MonitorRange<float> adjustableRange;
                // The configured policy chooses which pair of computed limits bounds the
                // adjustable target temperature. Critical runs from nominalMin to nominalMax, and Min
                // runs from rangeMin to highWarningThreshold.
                switch (m_Config.ThermalInputLimits)
                {
                    case PerfTune.Config.ManualTuneConfig.QstTargetTemperatureLimitType.Critical:
                        adjustableRange = new MonitorRange<float>(nominalMin, nominalMax);
                        break;
                    // Capacity bounds the target from nominalMin to nominal, and Max bounds it
                    // from nominal to nominalMax.
                    case PerfTune.Config.ManualTuneConfig.QstTargetTemperatureLimitType.Capacity:
                        adjustableRange = new MonitorRange<float>(nominalMin, nominal);
                        break;
                    case PerfTune.Config.ManualTuneConfig.QstTargetTemperatureLimitType.Max:
                        adjustableRange = new MonitorRange<float>(nominal, nominalMax);
                        break;
                    case PerfTune.Config.ManualTuneConfig.QstTargetTemperatureLimitType.Min:
                        adjustableRange = new MonitorRange<float>(halfOpenLowerBound, highWarningThreshold);
                        break;
                    // NoLimit leaves the full computed range, rangeMin to rangeMax.
                    case PerfTune.Config.ManualTuneConfig.QstTargetTemperatureLimitType.NoLimit:
                        adjustableRange = new MonitorRange<float>(rangeMin, rangeMax);
                        break;
                    default:
                        // Any other policy value aborts the refresh; during construction this
                        // means no instance is created.
                        throw new Exception("Unexpected default in switch statement");
                }
                // The target temperature item for this unit is FanCurveTargetTemp offset by the
                // usage byte.
                _AddRange(CommonDefs.ItemId.FanCurveTargetTemp + tempUsage,  // target temp
                          adjustableRange,
                          CommonDefs.ItemId.FanCurveTargetTemp, CommonDefs.ItemId.StrategyFansHysteresis);
                // The target temperature is a setting: writable, effective without a reboot.
                IsWritable.Add(CommonDefs.ItemId.FanCurveTargetTemp + tempUsage, true);
                RebootRequired.Add(CommonDefs.ItemId.FanCurveTargetTemp + tempUsage, false);
                // The all-on temperature (high range minimum) is the unit's other setting, on the same range.
                _AddRange(CommonDefs.ItemId.TEMP_HIGH_RANGE_MIN_1 + tempUsage, adjustableRange,
                          CommonDefs.ItemId.TEMP_HIGH_RANGE_MIN_1, CommonDefs.ItemId.TEMP_HIGH_RANGE_MIN_17);
                // As with the target temperature, this setting is marked writable and needs no
                // reboot.
                IsWritable.Add(CommonDefs.ItemId.TEMP_HIGH_RANGE_MIN_1 + tempUsage, true);
                RebootRequired.Add(CommonDefs.ItemId.TEMP_HIGH_RANGE_MIN_1 + tempUsage, false);
            }
        }

        private void _SetVoltageInfo()
        {
            Methods.GetVoltageMonitorCount(out m_VoltageMonitorCount);
            byte voltMonitorUsage = 0;
            for (byte i = 0; i < m_VoltageMonitorCount; i++)
            {
                Methods.GetVoltageMonitorUsage(i, out voltMonitorUsage);

                // The usage byte offsets the item id from Voltage_Rail_3_3.
                CommonDefs.ItemId id = CommonDefs.ItemId.Voltage_Rail_3_3 + voltMonitorUsage;

                float defVal, min, max, crit, capa, unused, defVolt;
                Methods.GetVoltageThresholds(voltMonitorUsage, out defVal, out min, out max, out crit, out capa, out unused, out defVolt);
                // The range runs from 0 to 110% of the default voltage (for example, 12.0 V gives
                // 13.2 V). Following the same argument order, it is nominal from min to max, with
                // crit as the lower bound and capa as the warning threshold.
                _AddRange(id, new MonitorRange<float>(0, defVolt * 1.1f, min, max, crit, capa),
                    CommonDefs.ItemId.Voltage_Rail_3_3, CommonDefs.ItemId.FanCurveMaxFanChange);
            }
        }
    }
}
