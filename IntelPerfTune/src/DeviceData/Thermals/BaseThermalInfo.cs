/*
 * Builds per-item limit tables for thermal and fan-control settings, which other code fills in and
 * reads. The Byte overload of _EnableFanController merges the configured duty-cycle limits for one
 * fan controller into a single range and clamps it. It then registers that range, as writable and
 * needing no reboot, for each setting id shifted by the controller index, and the ItemId overload
 * does the range check and registration. _GetTempDefaults picks three ascending warning thresholds
 * for a sensor from its offset. _GetTempLimits turns such thresholds plus a nominal value into
 * normal, range and hardware-warning bounds, and m_Config must be set before the fan-controller
 * overload is called.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.Public;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Config;

namespace Intel.PerfTune.DeviceData.Thermals
{
    class BaseThermalInfo
    {
        protected enum _Thresholds { NormalMax, NormalMin, RangeMax, RangeMinLWarning, HWarning, Nominal }

        /// <summary>
        /// Keyed by fan-controller index, each value lists the fan indices driven by that
        /// controller; a missing key or an empty array makes _EnableFanController fall back to the
        /// configured default duty-cycle limits.
        /// </summary>
        public readonly IDictionary<Byte, Byte[]> MappingFanControllerToFans = new Dictionary<Byte, Byte[]>();
        /// <summary>
        /// Ranges, IsWritable and RebootRequired are filled together by the ItemId overload of
        /// _EnableFanController, so each fan-controller id registered there gets an entry in all
        /// three.
        /// </summary>
        public readonly IDictionary<ItemId, IRange> Ranges = new Dictionary<ItemId, IRange>();
        public readonly IDictionary<ItemId, Boolean> IsWritable = new Dictionary<ItemId, Boolean>();
        public readonly IDictionary<ItemId, Boolean> RebootRequired = new Dictionary<ItemId, Boolean>();
        public readonly IDictionary<ItemId, bool> IsRelativeTemp = new Dictionary<ItemId, bool>();
        public readonly Dictionary<TempUsagesSensors, Single> NormalMaxTemps = new Dictionary<TempUsagesSensors, float>();

        /// <summary>
        /// Read by the Byte overload of _EnableFanController for both defaults and per-controller
        /// limits; it is dereferenced without a null check, so it has to be assigned before that
        /// call.
        /// </summary>
        protected ManualTuneConfig m_Config;
        /// <summary>
        /// Ids outside the inclusive [min_id, max_id] span are rejected with ArgumentException
        /// before Ranges is touched; Dictionary.Add also throws ArgumentException for an id already
        /// present, so each id can be added only once.
        /// </summary>
        protected void _AddRange(ItemId id, IRange range, ItemId min_id, ItemId max_id)
        {
            if (id < min_id) throw new ArgumentException("id must be within [min_id,max_id]");
            if (id > max_id) throw new ArgumentException("id must be within [min_id,max_id]");
            this.Ranges.Add(id, range);
        }
        /// <summary>
        /// _AddRange runs first, so an out-of-span or already-registered id throws before
        /// IsWritable or RebootRequired gain an entry for it.
        /// </summary>
        protected void _EnableFanController(ItemId id, MonitorRange<Single> range)
        {
            // Any maps & functions below must be alligned to this:
            _AddRange(id, range, ItemId.FanControllersMin, ItemId.FanControllersMax);
            this.IsWritable.Add(id, true);
            this.RebootRequired.Add(id, false);
        }
        /// <summary>
        /// i is used both as the key for limit lookups and as an offset on every id in
        /// fan_controller_settings; for example, a setting id with value 500 and i = 2 registers id
        /// 502.
        /// </summary>
        protected void _EnableFanController(Byte i, IEnumerable<ItemId> fan_controller_settings)
        {
            // Both start at 0 and only grow in the loop, so each ends as the largest value seen
            // and never below 0 on the configured path.
            Single min = 0;
            Single max = 0;

            if (!this.MappingFanControllerToFans.ContainsKey(i) || this.MappingFanControllerToFans[i].Length == 0)
            {
                min = m_Config.DefaultFanControllerDutyCycleMin;
                max = m_Config.DefaultFanControllerDutyCycleMax;
            }
            else
            {
                // The lookup is repeated for each fan on controller i; limits are read from
                // FanControllerLimits[i], keyed by the controller, and the larger of the running
                // value and the looked-up value is kept.
                foreach (Byte j in this.MappingFanControllerToFans[i])
                {
                    Nullable<Single> _min, _max;
                    if(!m_Config.FanControllerLimits.ContainsKey(i)) {
                        _min = m_Config.DefaultFanControllerDutyCycleMin;
                        _max = m_Config.DefaultFanControllerDutyCycleMax;
                    }
                    else {
                        IDictionary<HardwareConfiguration.Limits, Nullable<Single>> limits = m_Config.FanControllerLimits[i];
                        // A key that is present but mapped to null falls back to the configured
                        // default, as a missing key does.
                        _min = limits.ContainsKey(HardwareConfiguration.Limits.Min) ? (m_Config.FanControllerLimits[i][HardwareConfiguration.Limits.Min] ?? m_Config.DefaultFanControllerDutyCycleMin) : m_Config.DefaultFanControllerDutyCycleMin;
                        _max = limits.ContainsKey(HardwareConfiguration.Limits.Max) ? (m_Config.FanControllerLimits[i][HardwareConfiguration.Limits.Max] ?? m_Config.DefaultFanControllerDutyCycleMax) : m_Config.DefaultFanControllerDutyCycleMax;
                    }

                    // Example: defaults Min 10 and Max 90 with controller limits Min 25 and Max
                    // mapped to null give _min 25 and _max 90, so min becomes 25 and max becomes
                    // 90.
                    min = (_min.Value > min) ? _min.Value : min;
                    max = (_max.Value > max) ? _max.Value : max;
                }
            }

            // Just some verification of *very* outrageous values if non-configured (or poorly configured)...
            if (min < 0) min = 0;
            // Only the low side of min and the high side of max are clamped: a default Min of -5
            // becomes 0 and a Max of 120 becomes 100.
            if (max > 100) max = 100;

            // An empty fan_controller_settings registers nothing, though the range is still
            // computed.
            MonitorRange<Single> tmp = new MonitorRange<Single>(min, max);
            foreach (ItemId i_settings in fan_controller_settings)
            {
                // The setting id is shifted by the controller index through Int32 arithmetic, so
                // controller 0 uses the setting ids unchanged.
                _EnableFanController((ItemId)((Int32)i_settings + i), tmp);
            }
        }

        /// <summary>
        /// The switch value is ProcessorThermSensorTemperature shifted by tempusage. Every listed
        /// case sets noncrit &lt; crit &lt; nre in steps of 10 or 5, and any offset that lands on
        /// no listed ItemId throws a plain Exception.
        /// </summary>
        protected void _GetTempDefaults(byte tempusage, out Single noncrit, out Single crit, out Single nre)
        {
            switch (ItemId.ProcessorThermSensorTemperature + tempusage)
            {
                case ItemId.VrThermSensorTemperature:
                case ItemId.DimmThermSensorTemperature:
                case ItemId.HostDefWarnThermSensorTemperature:
                case ItemId.DimmMidThermSensorTemperature:
                    noncrit = 85;
                    crit = 95;
                    nre = 105;
                    break;
                case ItemId.FanThermSensorTemperature:
                    noncrit = 85;
                    crit = 95;
                    nre = 105;
                    break;
                case ItemId.OsTempSensorTemperature:
                    noncrit = 100;
                    crit = 110;
                    nre = 120;
                    break;
                case ItemId.PchTempSenorTemperature:
                    noncrit = 80;
                    crit = 90;
                    nre = 100;
                    break;
                case ItemId.BmcTempSensorTemperature:
                    noncrit = 85;
                    crit = 95;
                    nre = 105;
                    break;
                case ItemId.AmbientTempSensorTemperature:
                case ItemId.OutletTempSensorTemperature:
                case ItemId.DimmCDefTempSensorTemperature:
                case ItemId.DimmAbTempSensorTemperature:
                case ItemId.DimmABDefTempSensorTemperature:
                case ItemId.DimmEfTempSensorTemperature:
                case ItemId.DimmGhTempSensorTemperature:
                case ItemId.DimmGhIJDefTempSensorTemperature:
                    noncrit = 65;
                    crit = 75;
                    nre = 85;
                    break;
                case ItemId.PsocThermSensorTemperature:
                    noncrit = 80;
                    crit = 90;
                    nre = 100;
                    break;
                case ItemId.LmDef2TempSensorTemperature:
                case ItemId.LmTemp1TempSensorTemperature:
                case ItemId.LmDef1TempSensorTemperature:
                case ItemId.LmTemp2TempSensorTemperature:
                    noncrit = 65;
                    crit = 75;
                    nre = 85;
                    break;
                case ItemId.SeaTempSensorTemperature:
                    noncrit = 65;
                    crit = 75;
                    nre = 85;
                    break;
                case ItemId.NpSocHotspotTempSensorTemperature:
                    noncrit = 50;
                    crit = 55;
                    nre = 60;
                    break;
                case ItemId.HhDefTempSensorTemperature:
                    noncrit = 80;
                    crit = 85;
                    nre = 90;
                    break;
                case ItemId.HhhotTempSensorTemperature:
                    noncrit = 50;
                    crit = 55;
                    nre = 60;
                    break;
                case ItemId.HhdiaTempSensorTemperature:
                    noncrit = 50;
                    crit = 55;
                    nre = 60;
                    break;
                case ItemId.LmTemp3TempSensorTemperature:
                    noncrit = 70;
                    crit = 80;
                    nre = 90;
                    break;
                case ItemId.LmDef3TempSensorTemperature:
                    noncrit = 70;
                    crit = 80;
                    nre = 90;
                    break;
                case ItemId.EhhabTempSensorTemperature:
                    noncrit = 85;
                    crit = 95;
                    nre = 105;
                    break;
                case ItemId.NdplitTempSensorTemperature:
                    noncrit = 50;
                    crit = 55;
                    nre = 60;
                    break;
                case ItemId.NdpThermSensorTemperature:
                    noncrit = 70;
                    crit = 80;
                    nre = 90;
                    break;
                case ItemId.NdpDefThermSensorTemperature:
                    noncrit = 70;
                    crit = 80;
                    nre = 90;
                    break;
                case ItemId.NdpIntDefTempSensorTemperature:
                    noncrit = 100;
                    crit = 110;
                    nre = 120;
                    break;
                case ItemId.VccioTempSensorTemperature:
                    noncrit = 65;
                    crit = 75;
                    nre = 85;
                    break;
                default:
                    throw new Exception("Invalid ItemId. Can't process temperature defaults");
            }
        }
        /// <summary>
        /// nmin is the smallest of normal_min (when it has a value), noncrit and nominal; nmax is
        /// the larger of noncrit and nominal; and hwt is the smaller of crit and nre.
        /// </summary>
        protected void _GetTempLimits(byte temp_usage, Nullable<Single> normal_min, Boolean relative, Single nominal, Single noncrit, Single crit, Single nre, out Single rmin, out Single rmax, out Single nmin, out Single nmax, out Single hwt, out Single final_nominal)
        {
            // The range runs from -128 to 127 for absolute temperatures, and from -128 to 0 when
            // relative is true.
            rmin = -128;
            nmin = normal_min.HasValue ? Math.Min(Math.Min(normal_min.Value, noncrit), nominal) : Math.Min(noncrit, nominal);
            nmax = Math.Max(noncrit, nominal);
            hwt = Math.Min(crit, nre);
            rmax = relative ? 0 : 127;

            // A nominal in the middle third of [nmin, nmax] is kept, otherwise the midpoint is
            // used: nominal 60 and noncrit 85 give nmin 60, nmax 85 and third 8.33, and since 60 <
            // 68.33 the result is 72.5; with normal_min 40 and nominal 70, third is 15 and 70 lies
            // in [55, 70], so it stays 70.
            Single third = (nmax - nmin) / 3;
            final_nominal = ((nominal >= nmin + third) && (nominal <= nmax - third)) ? nominal : (nmin + nmax) / 2;
        }

        protected Object m_Lock = new Object();
    }
}
