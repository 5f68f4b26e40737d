/*
 * Monitors ACPI fan-speed, temperature and voltage items by turning each read request into one
 * hardware command message aimed at a device handle from the BIOS access library. The generic base
 * accepts only item ids inside three enum ranges, and GetReadMessage uses the same ranges to
 * choose how to look up the handle. Fan and voltage ids use their offset from the first id of
 * their range and take element 0 of the returned array; temperature ids go through a table of
 * usage ids and element indexes. The UInt16 subclass decodes fan readings, and the Single subclass
 * decodes temperature and voltage readings.
 */
using System;
using System.Collections.Generic;

using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.DeviceData.Thermals;
using Intel.Utilities;
using Intel.PerfTune.HardwareAbstraction;

namespace Intel.PerfTune.DeviceData
{
    #region ACPI Thermal/Voltage data

    /// <summary>
    /// Base for both value types; it leaves GetValueFromData and Clone to subclasses, and its own
    /// versions only throw.
    /// </summary>
    abstract class AcpiThermalDataMonitor<T> : MonitorItemData<T> where T : struct, IComparable
    {
        public AcpiThermalDataMonitor(ItemId item_id, T range_min, T range_max)
            : base(item_id, range_min, range_max)
        {
            // The base constructor has already run when this check happens; an id outside the
            // temperature, voltage and fan ranges is rejected with ArgumentException.
            if (item_id < ItemId.TemperatureCpuDts || item_id > ItemId.TemperatureBoardVrApera)
            {
                if (item_id < ItemId.VoltageCpuVccp0 || item_id > ItemId.VoltageCpuDimmvrVcc3)
                {
                    if (item_id < ItemId.FanSpeedFansw10 || item_id > ItemId.FanSpeedRfanx03)
                        throw new ArgumentException("item_id is not valid for this class: " + item_id.ToString(), "item_id");
                }
            }
        }

        /// <summary>
        /// Same range check as the three-limit constructor, used when normal and warning thresholds
        /// are also supplied.
        /// </summary>
        public AcpiThermalDataMonitor(ItemId item_id, T range_min, T range_max, T normal_min, T normal_max, T warning_danger_low, T warning_danger_high)
            : base(item_id, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high)
        {
            if (item_id < ItemId.TemperatureCpuDts || item_id > ItemId.TemperatureBoardVrApera)
            {
                if (item_id < ItemId.VoltageCpuVccp0 || item_id > ItemId.VoltageCpuDimmvrVcc3)
                {
                    if (item_id < ItemId.FanSpeedFansw10 || item_id > ItemId.FanSpeedRfanx03)
                        throw new ArgumentException("item_id is not valid for this class: " + item_id.ToString(), "item_id");
                }
            }
        }

        public override List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // Note that this device does not need initialization so simply return an empty List.
            return new List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage>();
        }
        /// <summary>
        /// Returns a list holding one read message, or an empty list for a temperature id whose
        /// index is past the end of the device array; any lookup failure is rethrown as a plain
        /// Exception.
        /// </summary>
        public override List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> GetReadMessage(
            Intel.PerfTune.HardwareAbstraction.HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> list = new List<IHardwareCommandMessage>();

            if (this.IdOfItem >= ItemId.FanSpeedFansw10 && this.IdOfItem <= ItemId.FanSpeedRfanx03) // Acpi fans
            {
                // A new BIOS access object is created on every call, so nothing is cached between
                // reads.
                BiosAccessLib.ACPIThermalDeviceClass objDevice = new BiosAccessLib.ACPIThermalDeviceClass();
                Array device = null;
                uint usageId = 0;
                try
                {
                    // The usage id is the distance from the first fan id: a fan id whose value is
                    // FanSpeedFansw10 + 2 asks for usage 2.
                    usageId = (uint)this.IdOfItem - (uint)ItemId.FanSpeedFansw10;
                    objDevice.GetFanDeviceData(usageId, ref device);
                    if (device == null || device.Length == 0)
                        throw new Exception("No ACPI Thermal Fan devices (FSDD) found for usageid: " + usageId);

                    // The array element is unboxed as UInt32, so an element of any other type
                    // throws InvalidCastException, which the catch below turns into the generic
                    // message.
                    list.Add(new AcpiFanspeedReadCommandMessage((UInt32)device.GetValue(0), hwResponse, exceptionContext));
                }
                catch
                {
                    // This catch also replaces the "no devices" exception thrown just above; the
                    // message keeps only the usage id, and the inner exception is not attached.
                    throw new Exception("Unable to retrieve ACPI Thermal Fan devices (FSDD) information for usageid: " + usageId);
                }
            }
            else if (this.IdOfItem >= ItemId.TemperatureCpuDts && this.IdOfItem <= ItemId.TemperatureBoardVrApera) // Acpi temperature
            {
                BiosAccessLib.ACPIThermalDeviceClass objDevice = new BiosAccessLib.ACPIThermalDeviceClass();
                Array device = null;
                uint usageId = 0;
                uint index = 0;
                try
                {
                    // Ids not listed in the switch keep this offset with index 0; for example, an
                    // unlisted id whose value is TemperatureCpuDts + 3 asks for usage 3, element
                    // 0.
                    usageId = (uint)this.IdOfItem - (uint)ItemId.TemperatureCpuDts; // not true but we only care about the offset (we use the index var when rolling them out)
                    // Listed ids share a usage and differ by index: usage 1 with indexes 0 to 3,
                    // usage 8 with indexes 0 to 3, and usage 6 with indexes 0 to 7.
                    switch (this.IdOfItem)
                    {
                        case ItemId.TemperatureCpuDimm0: 
                            usageId = 1; index = 0; break;
                        case ItemId.TemperatureCpuDimm1: 
                            usageId = 1; index = 1; break;
                        case ItemId.TemperatureCpuDimm2: 
                            usageId = 1; index = 2; break;
                        case ItemId.TemperatureCpuDimm3:
                            usageId = 1; index = 3; break;

                        case ItemId.TemperatureChipsetPch: 
                            usageId = 8; index = 0; break;
                        case ItemId.TemperatureChipsetCLK: 
                            usageId = 8; index = 1; break;
                        case ItemId.TemperatureChipsetVrg: 
                            usageId = 8; index = 2; break;
                        case ItemId.TemperatureBoardVrApera: 
                            usageId = 8; index = 3; break;

                        case ItemId.TemperatureBoardVrVretn: 
                            usageId = 6; index = 0; break;
                        case ItemId.TemperatureBoardVcc: 
                            usageId = 6; index = 1; break;
                        case ItemId.TemperatureBoardDimm0: 
                            usageId = 6; index = 2; break;
                        case ItemId.TemperatureBoardDimm1: 
                            usageId = 6; index = 3; break;
                        case ItemId.TemperatureBoardDimm2: 
                            usageId = 6; index = 4; break;
                        case ItemId.TemperatureBoardDimm3: 
                            usageId = 6; index = 5; break;
                        case ItemId.VoltageCpuDimmvrVcc0: 
                            usageId = 6; index = 6; break;
                        case ItemId.VoltageCpuDimmvrVcc1: 
                            usageId = 6; index = 7; break;

                        default: index = 0; break;
                    }

                    objDevice.GetTemperatureDeviceData(usageId, ref device);
                    if (device == null || device.Length == 0)
                        throw new Exception("No ACPI Thermal Temperature devices (TSDD) found for usageid: " + usageId);

                    // If the array is too short, for example 3 elements for TemperatureBoardDimm1
                    // at index 3, no message is added and no error is raised.
                    if (device.Length > index)
                        list.Add(new AcpiTemperatureReadCommandMessage((UInt32)device.GetValue(index), hwResponse, exceptionContext));
                }
                catch
                {
                    throw new Exception("Unable to retrieve ACPI Thermal Temperature devices (TSDD) information for usageid: " + usageId);
                }
            }
            else if (this.IdOfItem >= ItemId.VoltageCpuVccp0 && this.IdOfItem <= ItemId.VoltageCpuDimmvrVcc3)
            {
                BiosAccessLib.ACPIThermalDeviceClass objDevice = new BiosAccessLib.ACPIThermalDeviceClass();
                Array device = null;
                uint usageId = 0;
                try
                {
                    // Voltage ids use their offset from VoltageCpuVccp0 as the usage id and always
                    // read element 0.
                    usageId = (uint)this.IdOfItem - (uint)ItemId.VoltageCpuVccp0;
                    objDevice.GetVoltageDeviceData(usageId, ref device);
                    if (device == null || device.Length == 0)
                        throw new Exception("No ACPI Thermal Voltages devices (VSDD) found for usageid: " + usageId);

                    list.Add(new AcpiVoltageReadCommandMessage((UInt32)device.GetValue(0), hwResponse, exceptionContext));
                }
                catch
                {
                    // Unlike the other two branches, this message names the item id rather than
                    // the usage id.
                    throw new Exception("No devices found with ItemId: " + this.IdOfItem.ToString());
                }
            }
            else
                throw new Exception("Unhandled ItemId: " + this.IdOfItem.ToString());

            return list;
        }
        public override T GetValueFromData(object hardwareData)
        {
            throw new Exception("GetValueFromData() must be overridden");
        }
        public override object Clone()
        {
            throw new Exception("Clone() must be overridden");
        }
    }

    /// <summary>
    /// Fan-only monitor; it passes the base range check for temperature or voltage ids, but then
    /// GetValueFromData throws for them.
    /// </summary>
    class AcpiThermalIntegerMonitor : AcpiThermalDataMonitor<UInt16>
    {
        public AcpiThermalIntegerMonitor(ItemId item_id, UInt16 range_min, UInt16 range_max)
            : base(item_id, range_min, range_max) { }
        public AcpiThermalIntegerMonitor(ItemId item_id, UInt16 range_min, UInt16 range_max, UInt16 normal_min, UInt16 normal_max, UInt16 warning_danger_low, UInt16 warning_danger_high)
            : base(item_id, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high) { }

        public override UInt16 GetValueFromData(object hardwareData)
        {
            // The hardware data must be a boxed UInt32; Convert.ToUInt16 throws OverflowException
            // for values above 65535, such as 70000.
            if (this.IdOfItem >= ItemId.FanSpeedFansw10 && this.IdOfItem <= ItemId.FanSpeedRfanx03)
                return Convert.ToUInt16((UInt32)hardwareData);
            else
                throw new Exception("Unhandled ItemId: " + this.IdOfItem.ToString());
        }

        public override object Clone()
        {
            // Rebuilds the monitor through the seven-limit constructor, so the item id is
            // range-checked again.
            return new AcpiThermalIntegerMonitor(this.IdOfItem, this.Minimum, this.Maximum, this.NormalMin, this.NormalMax, this.LowWarningThreshold, this.HighWarningThreshold);
        }
    }

    /// <summary>
    /// Monitor for temperature and voltage ids that reports readings as Single.
    /// </summary>
    class AcpiThermalFloatMonitor : AcpiThermalDataMonitor<Single>
    {
        public AcpiThermalFloatMonitor(ItemId item_id, Single range_min, Single range_max)
            : base(item_id, range_min, range_max) { }
        public AcpiThermalFloatMonitor(ItemId item_id, Single range_min, Single range_max, Single normal_min, Single normal_max, Single warning_danger_low, Single warning_danger_high)
            : base(item_id, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high) { }

        public override Single GetValueFromData(object hardwareData)
        {
            // The unboxing cast needs a boxed Single exactly; a boxed Double would throw
            // InvalidCastException.
            if ((this.IdOfItem >= ItemId.TemperatureCpuDts && this.IdOfItem <= ItemId.TemperatureBoardVrApera) ||
                (this.IdOfItem >= ItemId.VoltageCpuVccp0 && this.IdOfItem <= ItemId.VoltageCpuDimmvrVcc3))
                return (Single)hardwareData;
            else
                throw new Exception("Unhandled ItemId: " + this.IdOfItem.ToString());
        }

        public override object Clone()
        {
            return new AcpiThermalFloatMonitor(this.IdOfItem, this.Minimum, this.Maximum, this.NormalMin, this.NormalMax, this.LowWarningThreshold, this.HighWarningThreshold);
        }
    }
    #endregion
}
