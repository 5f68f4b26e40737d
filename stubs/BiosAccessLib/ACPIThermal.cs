// Stand-in for the ACPI thermal devices of the BIOS access COM library (ACPIThermalDevice,
// ACPIThermalDeviceClass, ACPIThermalControlClass). The sensors come from <Thermal><Acpi> of the
// simulated machine: <Temperature|Voltage|Fan usage= id= value=/>; the device data of a usage is the
// ids of its sensors, and a reading is the sensor's value in the description.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using SimulatedMachine;

namespace BiosAccessLib
{
    public interface ACPIThermalDevice
    {
        void GetTemperatureDeviceData(uint usage, ref Array deviceIds);
        void GetVoltageDeviceData(uint usage, ref Array deviceIds);
        void GetFanDeviceData(uint usage, ref Array deviceIds);
    }

    public class ACPIThermalDeviceClass : ACPIThermalDevice
    {
        private static Array Ids(string kind, uint usage)
        {
            return Machine.Section("Thermal").Element("Acpi") == null ? new uint[0] :
                Machine.Section("Thermal").Element("Acpi").Elements(kind)
                    .Where(e => Values.Number(e, "usage") == usage)
                    .Select(e => (uint)Values.Number(e, "id")).ToArray();
        }

        public void GetTemperatureDeviceData(uint usage, ref Array deviceIds) { deviceIds = Ids("Temperature", usage); }
        public void GetVoltageDeviceData(uint usage, ref Array deviceIds) { deviceIds = Ids("Voltage", usage); }
        public void GetFanDeviceData(uint usage, ref Array deviceIds) { deviceIds = Ids("Fan", usage); }
    }

    public class ACPIThermalControlClass
    {
        private static float Reading(string kind, uint deviceId)
        {
            XElement acpi = Machine.Section("Thermal").Element("Acpi");
            XElement e = acpi == null ? null : Values.Find(acpi, kind, "id", deviceId);
            if (e == null)
                throw new COMException(string.Format("No ACPI {0} device with id {1}.", kind.ToLowerInvariant(), deviceId));
            return Values.Float(e, "value");
        }

        public void GetTemperature(uint deviceId, ref float value) { value = Reading("Temperature", deviceId); }
        public void GetVoltage(uint deviceId, ref float value) { value = Reading("Voltage", deviceId); }
        public void GetFanSpeed(uint deviceId, ref uint rpm) { rpm = (uint)Reading("Fan", deviceId); }
    }
}
