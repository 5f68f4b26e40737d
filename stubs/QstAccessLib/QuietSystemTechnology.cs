// Stand-in for the QST access COM library (IQuietSystemTechnology, QuietSystemTechnologyClass). The
// subsystem comes from <Thermal><Qst> of the simulated machine: <FanController index= fans= (fan usages)
// tempUnits= weights= minDuty= maxDuty= off= onDuty= manualDuty= (duty cycles in %)/>, and monitors by
// usage, <Fan usage= value= (rpm) start= max= runThreshold= stopThreshold=/>, <Temperature usage= value=
// limitConfig= critical= capacity= max= min= autoFanMinTemp= highRangeMin=/>, <Voltage usage= value=
// default= min= max= critical= capacity= unused= nominal=/>. Readings are the monitors' values in the
// description; temperature weights, fan controller settings and temperature limits written are kept in
// memory and read back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using SimulatedMachine;

namespace QstAccessLib
{
    public interface IQuietSystemTechnology
    {
        void GetFanControllerCount(out byte count);
        void GetFanControllerUsages(byte fanController, out Array fanUsages);
        void GetTempUsageAndWeights(byte fanController, out Array tempResponseUnits, out Array weights);
        void SetTempUsageAndWeights(byte fanController, byte[] tempResponseUnits, byte[] weights);
        void GetFanCount(out byte count);
        void GetFanUsage(byte fan, out byte usage);
        void GetFanSpeedThresholds(byte usage, out ushort start, out ushort max, out ushort runThreshold, out ushort stopThreshold);
        void GetTemperatureMonitorCount(out byte count);
        void GetTemperatureMonitorUsage(byte monitor, out byte usage);
        void GetTempThresholds(byte usage, out int limitConfig, out float critical, out float capacity, out float max, out float min);
        void GetVoltageMonitorCount(out byte count);
        void GetVoltageMonitorUsage(byte monitor, out byte usage);
        void GetVoltageThresholds(byte usage, out float defaultValue, out float min, out float max, out float critical, out float capacity, out float unused, out float nominal);
        void ReadFanMonitor(byte usage, out ushort rpm);
        void ReadTemperatureMonitor(byte usage, out float degrees);
        void ReadVoltageMonitor(byte usage, out float volts);
        void GetFanControllerSettings(byte fanController, out float minDutyCycle, out float maxDutyCycle, out bool offMode, out float onDutyCycle);
        void SetFanControllerSettings(byte fanController, float minDutyCycle, float maxDutyCycle, bool offMode, float onDutyCycle);
        void GetManualDutyCycle(byte fanController, out float dutyCycle);
        void SetManualDutyCycle(byte fanController, float dutyCycle);
        void GetTempResponseUnitLimits(byte usage, out float autoFanMinTemp, out float highRangeMin);
        void SetTempResponseUnitLimits(byte usage, float autoFanMinTemp, float highRangeMin);
    }

    public class QuietSystemTechnologyClass : IQuietSystemTechnology
    {
        private static readonly object s_lock = new object();
        private static XElement s_root;
        private static Dictionary<byte, byte[][]> s_weights;
        private static Dictionary<string, float[]> s_settings;

        private readonly XElement m_Qst;

        public QuietSystemTechnologyClass()
        {
            m_Qst = Machine.Section("Thermal").Element("Qst");
            if (m_Qst == null || !Values.Flag(m_Qst, "present"))
                throw new COMException("QST is not present on this machine.");
        }

        private XElement Find(string kind, string attribute, byte number)
        {
            XElement e = Values.Find(m_Qst, kind, attribute, number);
            if (e == null)
                throw new COMException(string.Format("No QST {0} with {1} {2}.", kind, attribute, number));
            return e;
        }

        private XElement Nth(string kind, byte index)
        {
            XElement e = m_Qst.Elements(kind).ElementAtOrDefault(index);
            if (e == null)
                throw new COMException(string.Format("No QST {0} number {1}.", kind, index));
            return e;
        }

        public void GetFanControllerCount(out byte count) { count = (byte)m_Qst.Elements("FanController").Count(); }

        public void GetFanControllerUsages(byte fanController, out Array fanUsages)
        {
            fanUsages = Values.Bytes(Find("FanController", "index", fanController), "fans");
        }

        /// <summary>The weights last set for the controller, else those of the description.</summary>
        public void GetTempUsageAndWeights(byte fanController, out Array tempResponseUnits, out Array weights)
        {
            lock (s_lock)
            {
                _ResetOnNewMachine();
                byte[][] set;
                if (!s_weights.TryGetValue(fanController, out set))
                {
                    XElement e = Find("FanController", "index", fanController);
                    set = new[] { Values.Bytes(e, "tempUnits"), Values.Bytes(e, "weights") };
                }
                tempResponseUnits = (byte[])set[0].Clone();
                weights = (byte[])set[1].Clone();
            }
        }

        public void SetTempUsageAndWeights(byte fanController, byte[] tempResponseUnits, byte[] weights)
        {
            lock (s_lock)
            {
                Array units, current;
                GetTempUsageAndWeights(fanController, out units, out current);
                if (tempResponseUnits.Length != weights.Length || weights.Any(w => w > 100))
                    throw new COMException("Temperature weights must pair with the response units and lie in 0..100.");
                s_weights[fanController] = new[] { (byte[])tempResponseUnits.Clone(), (byte[])weights.Clone() };
            }
        }

        public void GetFanCount(out byte count) { count = (byte)m_Qst.Elements("Fan").Count(); }
        public void GetFanUsage(byte fan, out byte usage) { usage = (byte)Values.Number(Nth("Fan", fan), "usage"); }

        public void GetFanSpeedThresholds(byte usage, out ushort start, out ushort max, out ushort runThreshold, out ushort stopThreshold)
        {
            XElement e = Find("Fan", "usage", usage);
            start = (ushort)Values.Number(e, "start");
            max = (ushort)Values.Number(e, "max");
            runThreshold = (ushort)Values.Number(e, "runThreshold");
            stopThreshold = (ushort)Values.Number(e, "stopThreshold");
        }

        public void GetTemperatureMonitorCount(out byte count) { count = (byte)m_Qst.Elements("Temperature").Count(); }
        public void GetTemperatureMonitorUsage(byte monitor, out byte usage) { usage = (byte)Values.Number(Nth("Temperature", monitor), "usage"); }

        public void GetTempThresholds(byte usage, out int limitConfig, out float critical, out float capacity, out float max, out float min)
        {
            XElement e = Find("Temperature", "usage", usage);
            limitConfig = (int)Values.Number(e, "limitConfig");
            critical = Values.Float(e, "critical");
            capacity = Values.Float(e, "capacity");
            max = Values.Float(e, "max");
            min = Values.Float(e, "min");
        }

        public void GetVoltageMonitorCount(out byte count) { count = (byte)m_Qst.Elements("Voltage").Count(); }
        public void GetVoltageMonitorUsage(byte monitor, out byte usage) { usage = (byte)Values.Number(Nth("Voltage", monitor), "usage"); }

        public void GetVoltageThresholds(byte usage, out float defaultValue, out float min, out float max, out float critical, out float capacity, out float unused, out float nominal)
        {
            XElement e = Find("Voltage", "usage", usage);
            defaultValue = Values.Float(e, "default");
            min = Values.Float(e, "min");
            max = Values.Float(e, "max");
            critical = Values.Float(e, "critical");
            capacity = Values.Float(e, "capacity");
            unused = Values.Float(e, "unused");
            nominal = Values.Float(e, "nominal");
        }

        public void ReadFanMonitor(byte usage, out ushort rpm) { rpm = (ushort)Values.Number(Find("Fan", "usage", usage), "value"); }
        public void ReadTemperatureMonitor(byte usage, out float degrees) { degrees = Values.Float(Find("Temperature", "usage", usage), "value"); }
        public void ReadVoltageMonitor(byte usage, out float volts) { volts = Values.Float(Find("Voltage", "usage", usage), "value"); }
    
        private static void _ResetOnNewMachine()
        {
            if (s_root != Machine.Root)
            {
                s_root = Machine.Root;
                s_weights = new Dictionary<byte, byte[][]>();
                s_settings = new Dictionary<string, float[]>();
            }
        }

        /// <summary>The values last set under the key, else the attributes of the element in the description.</summary>
        private float[] Settings(string kind, string attribute, byte number, params string[] names)
        {
            lock (s_lock)
            {
                _ResetOnNewMachine();
                string key = kind + number + names[0];
                float[] values;
                if (!s_settings.TryGetValue(key, out values))
                {
                    XElement e = Find(kind, attribute, number);
                    values = names.Select(n => Values.Float(e, n)).ToArray();
                    s_settings[key] = values;
                }
                return values;
            }
        }

        private void Store(float[] values, params float[] newValues)
        {
            lock (s_lock)
                newValues.CopyTo(values, 0);
        }

        public void GetFanControllerSettings(byte fanController, out float minDutyCycle, out float maxDutyCycle, out bool offMode, out float onDutyCycle)
        {
            float[] v = Settings("FanController", "index", fanController, "minDuty", "maxDuty", "off", "onDuty");
            lock (s_lock)
            {
                minDutyCycle = v[0];
                maxDutyCycle = v[1];
                offMode = v[2] != 0;
                onDutyCycle = v[3];
            }
        }

        public void SetFanControllerSettings(byte fanController, float minDutyCycle, float maxDutyCycle, bool offMode, float onDutyCycle)
        {
            if (minDutyCycle < 0 || minDutyCycle > maxDutyCycle || maxDutyCycle > 100 || onDutyCycle < 0 || onDutyCycle > 100)
                throw new COMException("Fan controller duty cycles must lie in 0..100 with the minimum not above the maximum.");
            Store(Settings("FanController", "index", fanController, "minDuty", "maxDuty", "off", "onDuty"), minDutyCycle, maxDutyCycle, offMode ? 1 : 0, onDutyCycle);
        }

        public void GetManualDutyCycle(byte fanController, out float dutyCycle)
        {
            float[] v = Settings("FanController", "index", fanController, "manualDuty");
            lock (s_lock)
                dutyCycle = v[0];
        }

        public void SetManualDutyCycle(byte fanController, float dutyCycle)
        {
            if (dutyCycle < 0 || dutyCycle > 100)
                throw new COMException("A duty cycle must lie in 0..100.");
            Store(Settings("FanController", "index", fanController, "manualDuty"), dutyCycle);
        }

        public void GetTempResponseUnitLimits(byte usage, out float autoFanMinTemp, out float highRangeMin)
        {
            float[] v = Settings("Temperature", "usage", usage, "autoFanMinTemp", "highRangeMin");
            lock (s_lock)
            {
                autoFanMinTemp = v[0];
                highRangeMin = v[1];
            }
        }

        public void SetTempResponseUnitLimits(byte usage, float autoFanMinTemp, float highRangeMin)
        {
            if (autoFanMinTemp > highRangeMin)
                throw new COMException("The auto fan minimum temperature must not lie above the high range minimum.");
            Store(Settings("Temperature", "usage", usage, "autoFanMinTemp", "highRangeMin"), autoFanMinTemp, highRangeMin);
        }
    }
}
