// Stand-in for the BIOS device tables of the BIOS access COM library (BiosTableAccess,
// BiosTableAccessClass and the devices it hands out: SmbusClockDevice, SmbusVoltageDevice,
// GpioVoltageDevice, BiosSettingDevice, QstThermalDevice, HecetaThermalDevice). The tables come from the
// <Bios> section of the simulated machine (devices by implementation type) and, for the thermal
// devices, from its <Thermal> section. A device the machine does not describe is handed out as null.
using System;
using System.Linq;
using System.Xml.Linq;
using SimulatedMachine;

namespace BiosAccessLib
{
    public interface BiosTableAccess
    {
        void GetSmbusClockDevice(byte implementationType, out SmbusClockDevice device);
        void GetBiosSettingDevice(byte implementationType, out BiosSettingDevice device);
        void GetSmbusVoltageDevice(byte implementationType, out SmbusVoltageDevice device);
        void GetGpioVoltageDevice(byte implementationType, out GpioVoltageDevice device);
        void GetQstThermalDevice(byte index, out QstThermalDevice device);
        void GetHecetaThermalDevice(byte index, out HecetaThermalDevice device);
    }

    public interface SmbusClockDevice
    {
        ushort SettingsEntryCount { get; }
        byte SmbusAddress { get; }
        bool PciDerivedClock { get; }
        float PciClockRatio { get; }
        void GetInitByteCountData(out byte blockSize, out byte command, out byte pointer);
        void GetSettingEntryEx(ushort entry, ref float frequency, ref ushort flags, ref Array indexes, ref Array andMasks, ref Array orMasks, ref Array ignoreOnRead);
        void GetAutoModeInfoEx(ref float frequency, ref Array indexes, ref Array andMasks, ref Array orMasks, ref Array ignoreOnRead);
    }

    public interface SmbusVoltageDevice
    {
        byte SmbusAddress { get; }
        uint SettingsEntryCount { get; }
        void GetByteSettingEntryEx(uint entry, ref float setting, ref Array commands, ref Array andMasks, ref Array orMasks, ref Array ignoreOnRead);
    }

    public interface GpioVoltageDevice
    {
        ushort SettingEntryCount { get; }
        void GetGpioVoltageData(ref uint ioAddress, ref byte ioType, ref bool isLegacyPortBased, ref uint legacyPortIndex, ref byte readStep);
        void GetSettingEntry(ushort entry, ref float setting, ref ushort valueCount);
        void GetValueEntry(ushort entry, byte value, ref uint index, ref uint data, ref uint portAddress);
    }

    public interface BiosSettingDevice
    {
        ushort SettingEntryCount { get; }
        ushort DefaultSetting { get; }
        void GetSettingEntry(ushort entry, out float setting, out byte dataType);
    }

    public interface QstThermalDevice
    {
        bool DevicePresent { get; }
    }

    public interface HecetaThermalDevice
    {
        void GetSmbusAddress(out byte address);
        void GetTempUsage(byte zone, out int associatedFanCount, out byte tempUsage);
        void GetPwmInfo(byte fanController, out int associatedFanCount, out Array associatedFans);
        void GetFanTachUsage(byte fanUsage, out byte fanIndex);
        void GetTControlTemp(out float temperature);
    }

    public class BiosTableAccessClass : BiosTableAccess
    {
        public void GetSmbusClockDevice(byte implementationType, out SmbusClockDevice device)
        {
            XElement e = Values.Find(Machine.Section("Bios"), "SmbusClock", "type", implementationType);
            device = e == null ? null : new TableDevice(e);
        }

        public void GetBiosSettingDevice(byte implementationType, out BiosSettingDevice device)
        {
            XElement e = Values.Find(Machine.Section("Bios"), "Setting", "type", implementationType);
            device = e == null ? null : new TableDevice(e);
        }

        public void GetSmbusVoltageDevice(byte implementationType, out SmbusVoltageDevice device)
        {
            XElement e = Values.Find(Machine.Section("Bios"), "SmbusVoltage", "type", implementationType);
            device = e == null ? null : new TableDevice(e);
        }

        public void GetGpioVoltageDevice(byte implementationType, out GpioVoltageDevice device)
        {
            XElement e = Values.Find(Machine.Section("Bios"), "GpioVoltage", "type", implementationType);
            device = e == null ? null : new TableDevice(e);
        }

        public void GetQstThermalDevice(byte index, out QstThermalDevice device)
        {
            XElement e = Machine.Section("Thermal").Elements("Qst").ElementAtOrDefault(index);
            device = e == null ? null : new TableDevice(e);
        }

        public void GetHecetaThermalDevice(byte index, out HecetaThermalDevice device)
        {
            XElement e = Machine.Section("Thermal").Elements("Heceta").ElementAtOrDefault(index);
            device = e == null ? null : new TableDevice(e);
        }
    }

    /// <summary>One device table of the description; each interface reads the attributes and entries of its kind.</summary>
    internal class TableDevice : SmbusClockDevice, SmbusVoltageDevice, GpioVoltageDevice, BiosSettingDevice, QstThermalDevice, HecetaThermalDevice
    {
        private readonly XElement m_Table;

        public TableDevice(XElement table)
        {
            m_Table = table;
        }

        private XElement Entry(uint entry)
        {
            XElement e = m_Table.Elements("Entry").ElementAtOrDefault((int)entry);
            if (e == null)
                throw new ArgumentOutOfRangeException("entry", entry, "No such entry in the BIOS table.");
            return e;
        }

        private static void Masks(XElement e, ref Array indexes, ref Array andMasks, ref Array orMasks, ref Array ignoreOnRead)
        {
            indexes = Values.Bytes(e, "indexes");
            andMasks = Values.Bytes(e, "andMasks");
            orMasks = Values.Bytes(e, "orMasks");
            ignoreOnRead = Values.List(e, "ignoreOnRead").Select(v => (int)v).ToArray();
        }

        ushort SmbusClockDevice.SettingsEntryCount { get { return (ushort)m_Table.Elements("Entry").Count(); } }
        uint SmbusVoltageDevice.SettingsEntryCount { get { return (uint)m_Table.Elements("Entry").Count(); } }
        public ushort SettingEntryCount { get { return (ushort)m_Table.Elements("Entry").Count(); } }
        public byte SmbusAddress { get { return (byte)Values.Number(m_Table, "address"); } }
        public bool PciDerivedClock { get { return Values.Flag(m_Table, "pciDerived"); } }
        public float PciClockRatio { get { return Values.Float(m_Table, "pciRatio"); } }
        public ushort DefaultSetting { get { return (ushort)Values.Number(m_Table, "default"); } }
        public bool DevicePresent { get { return Values.Flag(m_Table, "present"); } }

        public void GetInitByteCountData(out byte blockSize, out byte command, out byte pointer)
        {
            blockSize = (byte)Values.Number(m_Table, "initBlockSize");
            command = (byte)Values.Number(m_Table, "initCommand");
            pointer = (byte)Values.Number(m_Table, "initPointer");
        }

        public void GetSettingEntryEx(ushort entry, ref float frequency, ref ushort flags, ref Array indexes, ref Array andMasks, ref Array orMasks, ref Array ignoreOnRead)
        {
            XElement e = Entry(entry);
            frequency = Values.Float(e, "setting");
            flags = (ushort)Values.Number(e, "flags");
            Masks(e, ref indexes, ref andMasks, ref orMasks, ref ignoreOnRead);
        }

        public void GetAutoModeInfoEx(ref float frequency, ref Array indexes, ref Array andMasks, ref Array orMasks, ref Array ignoreOnRead)
        {
            XElement e = m_Table.Element("Auto");
            frequency = Values.Float(e, "setting");
            Masks(e, ref indexes, ref andMasks, ref orMasks, ref ignoreOnRead);
        }

        public void GetByteSettingEntryEx(uint entry, ref float setting, ref Array commands, ref Array andMasks, ref Array orMasks, ref Array ignoreOnRead)
        {
            XElement e = Entry(entry);
            setting = Values.Float(e, "setting");
            Masks(e, ref commands, ref andMasks, ref orMasks, ref ignoreOnRead);
        }

        public void GetGpioVoltageData(ref uint ioAddress, ref byte ioType, ref bool isLegacyPortBased, ref uint legacyPortIndex, ref byte readStep)
        {
            ioAddress = (uint)Values.Number(m_Table, "ioAddress");
            ioType = (byte)Values.Number(m_Table, "ioType");
            isLegacyPortBased = Values.Flag(m_Table, "legacyPortBased");
            legacyPortIndex = (uint)Values.Number(m_Table, "legacyPortIndex");
            readStep = (byte)Values.Number(m_Table, "readStep");
        }

        public void GetSettingEntry(ushort entry, ref float setting, ref ushort valueCount)
        {
            XElement e = Entry(entry);
            setting = Values.Float(e, "setting");
            valueCount = (ushort)e.Elements("Value").Count();
        }

        public void GetValueEntry(ushort entry, byte value, ref uint index, ref uint data, ref uint portAddress)
        {
            XElement e = Entry(entry).Elements("Value").ElementAt(value);
            index = (uint)Values.Number(e, "index");
            data = (uint)Values.Number(e, "value");
            portAddress = (uint)Values.Number(e, "port");
        }

        public void GetSettingEntry(ushort entry, out float setting, out byte dataType)
        {
            XElement e = Entry(entry);
            setting = Values.Float(e, "setting");
            dataType = (byte)Values.Number(e, "dataType");
        }

        public void GetSmbusAddress(out byte address)
        {
            address = SmbusAddress;
        }

        public void GetTempUsage(byte zone, out int associatedFanCount, out byte tempUsage)
        {
            XElement e = Values.Find(m_Table, "Zone", "index", zone);
            if (e == null)
                throw new ArgumentOutOfRangeException("zone", zone, "No such temperature zone.");
            associatedFanCount = Values.List(e, "fans").Length;
            tempUsage = (byte)Values.Number(e, "usage");
        }

        public void GetPwmInfo(byte fanController, out int associatedFanCount, out Array associatedFans)
        {
            XElement e = Values.Find(m_Table, "Pwm", "index", fanController);
            if (e == null)
                throw new ArgumentOutOfRangeException("fanController", fanController, "No such fan controller.");
            byte[] fans = Values.Bytes(e, "fans");
            associatedFanCount = fans.Length;
            associatedFans = fans;
        }

        public void GetFanTachUsage(byte fanUsage, out byte fanIndex)
        {
            XElement e = Values.Find(m_Table, "Tach", "usage", fanUsage);
            if (e == null)
                throw new ArgumentOutOfRangeException("fanUsage", fanUsage, "No fan tachometer of that usage.");
            fanIndex = (byte)Values.Number(e, "index");
        }

        public void GetTControlTemp(out float temperature)
        {
            temperature = Values.Float(m_Table, "tControl");
        }
    }
}
