// Stand-in for the BIOS setting control of the BIOS access COM library (BiosSettingControl,
// BiosSettingControlClass): the setting active at boot for each implementation type (the boot= entry of
// its <Setting> table in the <Bios> section, else its default), the setting requested for the next
// boot (kept in memory; this machine never reboots), and the service start/stop notices the BIOS asks
// for (<Bios initNotice=>).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using SimulatedMachine;

namespace BiosAccessLib
{
    public interface BiosSettingControl
    {
        void ReadSettingActiveAtBoot(byte implementationType, out ushort entry);
        void ReadSetting(byte implementationType, out ushort entry);
        void WriteSetting(byte implementationType, ushort entry);
        void InitNoticeRequired(ref byte required);
        void NotifyServiceInitialization();
        void NotifyServiceShutdown();
    }

    public class BiosSettingControlClass : BiosSettingControl
    {
        private static readonly object s_lock = new object();
        private static XElement s_root;
        private static Dictionary<byte, ushort> s_requested;

        private static bool s_serviceRunning; // between the service's start and stop notices

        private static XElement Table(byte implementationType)
        {
            XElement e = Values.Find(Machine.Section("Bios"), "Setting", "type", implementationType);
            if (e == null)
                throw new COMException(string.Format("The BIOS has no setting of implementation type {0}.", implementationType));
            return e;
        }

        public void ReadSettingActiveAtBoot(byte implementationType, out ushort entry)
        {
            XElement e = Table(implementationType);
            entry = (ushort)Values.Number(e, "boot", Values.Number(e, "default"));
        }

        /// <summary>The entry that will be active at the next boot: the last one written, else the one active now.</summary>
        public void ReadSetting(byte implementationType, out ushort entry)
        {
            lock (s_lock)
            {
                if (s_root != Machine.Root)
                {
                    s_root = Machine.Root;
                    s_requested = new Dictionary<byte, ushort>();
                }
                if (!s_requested.TryGetValue(implementationType, out entry))
                    ReadSettingActiveAtBoot(implementationType, out entry);
            }
        }

        public void WriteSetting(byte implementationType, ushort entry)
        {
            lock (s_lock)
            {
                ushort current;
                ReadSetting(implementationType, out current);
                if (entry >= new TableDevice(Table(implementationType)).SettingEntryCount)
                    throw new COMException(string.Format("Entry {0} is out of range for BIOS setting {1}.", entry, implementationType));
                s_requested[implementationType] = entry;
            }
        }

        public void InitNoticeRequired(ref byte required)
        {
            required = (byte)Values.Number(Machine.Section("Bios"), "initNotice");
        }

        public void NotifyServiceInitialization()
        {
            s_serviceRunning = true;
        }

        public void NotifyServiceShutdown()
        {
            s_serviceRunning = false;
        }
    }
}
