using System;
using Intel.PerfTune.CommonDefs;
using SmbusAccessLib;

namespace Intel.PerfTune.DeviceData.Thermals
{
    /// <summary>
    /// Singleton that probes the eight DIMM temperature sensors on SMBus once (7-bit addresses
    /// 0x18 to 0x1F, register 5, as DimmTemperatureFloatMonitor reads them) and keeps which answer.
    /// </summary>
    internal class ThermalSensorInfo
    {
        private const byte FirstSensorAddress = 0x18;
        private const byte TemperatureRegister = 5;
        private static readonly object TheLock = new object();
        private static ThermalSensorInfo TheSensorInfo = null;
        private readonly bool[] m_Present = new bool[8];

        private ThermalSensorInfo()
        {
            SmbusControlClass smbus = new SmbusControlClass();
            for (byte i = 0; i < m_Present.Length; i++)
            {
                try
                {
                    ushort reading;
                    smbus.WordRead((byte)(FirstSensorAddress + i), TemperatureRegister, out reading);
                    m_Present[i] = true;
                }
                catch
                {
                    m_Present[i] = false;
                }
            }
        }

        public static ThermalSensorInfo GetThermalSensorInfo()
        {
            lock (TheLock)
            {
                if (TheSensorInfo == null)
                    TheSensorInfo = new ThermalSensorInfo();
                return TheSensorInfo;
            }
        }

        /// <summary>
        /// True when the sensor of the item's DIMM slot answered the probe.
        /// </summary>
        public bool _IsDevicePresent(ItemId item)
        {
            if (item < ItemId.DimmTemperature_Bank1_Slot1 || item > ItemId.DimmTemperature_Bank4_Slot2)
                return false;
            return m_Present[item - ItemId.DimmTemperature_Bank1_Slot1];
        }
    }
}
