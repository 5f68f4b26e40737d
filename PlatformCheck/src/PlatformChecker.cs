/*
 * Scans the Plug and Play devices reported by WMI for a PCI device whose vendor and device IDs are
 * both in a fixed approved set. PlatformCheck first collects every entity's DeviceID string, then
 * parses the PCI ones into PlatformDevice records, then returns on the first record that matches.
 * The ID table and the vendor constant are static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

namespace PlatformCheck
{
    [ComVisible(true)]
    public class PlatformChecker
    {
        private static ushort[] m_DeviceIdArray = {
            0x29C0,
            0x29D0,
            0x29e0,
            0x2A40,
            0x2E20,
            0x3400,
            0x3401,
            0x3402,
            0x3403,
            0x3404,
            0x3405,
            0x3406,
            0x3407,
            0x3408,
            0x3409,
            0x340A,
            0x340B,
            0x340C,
            0x340D,
            0x340E,
            0x340F,
            0xD130,
            0xD131,
            0xD132,
            0xD133,
            0xD134,
            0xD135,
            0xD136,
            0xD137,
            0xD138,
            0xD139,
            0xD13A,
            0xD13B,
            0xD13C,
            0xD13D,
            0xD13E,
            0xD13F
            };

        /// <summary>
        /// Numeric fields parsed from one PCI identifier string; only DeviceId and VendorId are
        /// used when matching.
        /// </summary>
        private class PlatformDevice
        {
            public UInt16 DeviceId; 
            public UInt16 VendorId; 
            public UInt32 SubsystemId; 
            public byte Revision;
        }

        /// <summary>
        /// Built once from m_DeviceIdArray; Contains on it is a linear search.
        /// </summary>
        private static List<ushort> m_ApprovedDeviceIdList = new List<ushort>(m_DeviceIdArray);

        private const string WMI_NAMESPACE = @"\root\cimv2";
        private const string WQL_QUERY = "Select * from Win32_PnPEntity";
        private const string WMI_DEVICE_ID_PROPERTY = "DeviceID";
        private const UInt16 m_ApprovedVendorId = 0x8086;

        /// <summary>
        /// Returns true with the matched IDs as lowercase four-digit hex; otherwise returns false
        /// and leaves both outputs at their defaults.
        /// </summary>
        public bool PlatformCheck(out string locatedDeviceId, out string locatedVendorId)
        {
            List<Object> deviceIdStringList = new List<Object>();
            List<PlatformDevice> systemDeviceList = new List<PlatformDevice>();

            // Defaults reported when nothing matches, in upper case unlike a real match.
            locatedDeviceId = "FFFF";
            locatedVendorId = "FFFF";
            PlatformDevice platformDevice;
            ConnectionOptions myConnection = new ConnectionOptions();
            ManagementScope myManagementScope = new ManagementScope(WMI_NAMESPACE, myConnection);
            ObjectQuery myQuery = new ObjectQuery(WQL_QUERY);
            ManagementObjectSearcher manageObjectSearcher = new ManagementObjectSearcher(myManagementScope, myQuery);
            ManagementObjectCollection manageObjectCollection = manageObjectSearcher.Get();

            // The raw property values are gathered first; they may be null.
            foreach (ManagementObject manageObject in manageObjectCollection)
            {
                deviceIdStringList.Add(manageObject[WMI_DEVICE_ID_PROPERTY]);
            }


            foreach (object objectDeviceId in deviceIdStringList)
            {
                // Any entry that throws is skipped, including a null DeviceID, a string with too
                // few fields, or a value that is not valid hex.
                try
                {
                    string deviceIdString = objectDeviceId.ToString();
                    List<string> fieldsList = new List<string>();
                    List<string> subFieldsList = new List<string>();

                    // For example "PCI\VEN_ABCD&DEV_1234&SUBSYS_00000000&REV_01\x" splits into
                    // "PCI", "VEN_ABCD&DEV_1234&SUBSYS_00000000&REV_01" and "x".
                    fieldsList.AddRange(deviceIdString.Split('\\'));

                    if (fieldsList[0] == "PCI")
                    {
                        subFieldsList.AddRange(fieldsList[1].Split('&'));

                        platformDevice = new PlatformDevice();
                        // Each '&' subfield is read by position and the text after its first '_'
                        // is parsed as hex, so "VEN_ABCD" gives 0xABCD.
                        platformDevice.VendorId = Convert.ToUInt16(subFieldsList[0].Split('_')[1], 16);
                        platformDevice.DeviceId = Convert.ToUInt16(subFieldsList[1].Split('_')[1], 16);
                        platformDevice.SubsystemId = Convert.ToUInt32(subFieldsList[2].Split('_')[1], 16);
                        platformDevice.Revision = Convert.ToByte(subFieldsList[3].Split('_')[1], 16);
                        systemDeviceList.Add(platformDevice);
                    }
                }
                catch
                {
                }
            }

            foreach (PlatformDevice systemDevice in systemDeviceList)
            {
                // Both IDs must match, and the first match in list order wins.
                if ((m_ApprovedDeviceIdList.Contains(systemDevice.DeviceId)) && (m_ApprovedVendorId == systemDevice.VendorId))
                {
                    locatedDeviceId = systemDevice.DeviceId.ToString("x4");
                    locatedVendorId = systemDevice.VendorId.ToString("x4");
                    return true;
                }
            }

            return false;
        }
    }
}
