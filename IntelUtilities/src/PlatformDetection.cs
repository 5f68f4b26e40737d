/*
 * Identifies the machine's chipset and gathers hardware description strings once per process, then
 * serves them from static fields. Every public getter calls CachePlatformDetection, which runs the
 * steps in order under a lock. First comes the WMI scan of PnP devices for a listed PCI device ID.
 * Then the platform and processor mappings, which both read the ID that scan stored. Last come the
 * motherboard string (SMBIOS baseboard), the CPU string and the memory string (WMI). _Cached is
 * set even when a step throws, so detection is not retried.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Intel.Utilities.Smbios;

namespace Intel.Utilities
{
    public static class PlatformDetection
    {
        /// <summary>
        /// Integer form of the base clock; the float below keeps the fractional 133⅓.
        /// </summary>
        public const UInt16 BloomFieldDefaultBClk = 133;
        public const Single BloomFieldDefaultBClkFloat = 133.33333333333333333333333333f;
        
        /// <summary>
        /// Some names share a value: IntelCore_Bloomfield equals Nehalem, Unsupported equals
        /// Unknown, and Lynnfield equals IntelCore_Lynnfield. Comparisons treat them alike, and
        /// ToString may return either name.
        /// </summary>
        public enum Platform
        {
            BearLake,
            EagleLake,
            Montevina,
            Nehalem,
            Unknown,
            // Names used by the server, client and tools. Bloomfield and Lynnfield/Clarksfield chipsets
            // are detected (see CachePlatformType); the others are never reported by this detection.
            IntelCore_Bloomfield = Nehalem,
            Unsupported = Unknown,
            IntelCore_Lynnfield,
            Lynnfield = IntelCore_Lynnfield,
            IntelCore_Clarksdale,
            IntelCore_SandyBridge,
            MeroM53,
            Kryptonite,
            QpiHost,
            DesktopPlatform,
            Laptop,
            BAYTRAIL,
            DifferentPlatform
        }

        /// <summary>
        /// Detection here sets only Bloomfield, LynnfieldClarkfield or Other; Unknown remains when
        /// no listed ID is found.
        /// </summary>
        public enum ProcessorType
        {
            Bloomfield,
            LynnfieldClarkfield,
            Other,
            Unknown,
            Server
        }

        /// <summary>
        /// PCI device IDs per chipset family. AllDevIDs joins them for the scan, and the mapping
        /// methods test the families in this order.
        /// </summary>
        private static UInt16[]  _Dev_BearLake = { 0x29C0, 0x29D0, 0x29E0 };
        private static UInt16[] _Dev_Montevina = { 0x2A40 };
        private static UInt16[] _Dev_EagleLake = { 0x2E20 };
        /// <summary>
        /// Sixteen consecutive IDs, 0x3400 through 0x340F.
        /// </summary>
        private static UInt16[] _Dev_Bloomfield = {
            0x3400, 0x3401, 0x3402, 0x3403,
            0x3404, 0x3405, 0x3406, 0x3407,
            0x3408, 0x3409, 0x340A, 0x340B,
            0x340C, 0x340D, 0x340E, 0x340F,
        };
        private static UInt16[] _Dev_LynnfieldClarksfield = {
            0xD130, 0xD131, 0xD132, 0xD133,
            0xD134, 0xD135, 0xD136, 0xD137,
            0xD138, 0xD139, 0xD13A, 0xD13B,
            0xD13C, 0xD13D, 0xD13E, 0xD13F
        }; // pci.vendor==8086&&pci.dev>=0xD130&&pci.dev<=0xD13F;

        private static Platform _Platform = Platform.Unknown;
        private static ProcessorType _Processor = ProcessorType.Unknown;

        private static bool _Cached = false;
        /// <summary>
        /// 0 means no listed device was found; GetPlatformString turns it into "Unknown".
        /// </summary>
        private static UInt16 _PlatformID = 0;

        private static Object _CacheLock = new Object();
        private static string _MbString = "Unknown";
        private static string _CpuString = "Unknown";
        private static string _MemString = "Unknown";

        /// <summary>
        /// Builds a new list on every read; the scan reads it once per detection.
        /// </summary>
        private static List<UInt16> AllDevIDs
        {
            get
            {
                List<UInt16> theIDs = new List<UInt16>();
                theIDs.AddRange(_Dev_BearLake);
                theIDs.AddRange(_Dev_EagleLake);
                theIDs.AddRange(_Dev_Montevina);
                theIDs.AddRange(_Dev_Bloomfield);
                theIDs.AddRange(_Dev_LynnfieldClarksfield);
                return theIDs;
            }
        }


        // detect the platform type
        private static void CachePlatformDetection()
        {
            // Concurrent first callers wait here until one detection run has finished and filled
            // the fields.
            lock (_CacheLock)
            {
                if (!_Cached)
                {
                    try
                    {
                        // use WMI to search for the DeviceID for this machine
                        CachePlatformID();
                        CachePlatformType();
                        CacheProcessorType();

                        CacheMotherboardString();
                        CacheCPUString();
                        CacheMemString();

                    }
                    catch
                    {
                        // Resets the strings and the ID but not _Platform or _Processor, which
                        // keep whatever the mapping steps set before the throw.
                        _MbString = "Unknown";
                        _MemString = "Unknown";
                        _CpuString = "Unknown";
                        _PlatformID = 0;
                    }
                    // flag as cached
                    _Cached = true;
                }
            }
        }

        /// <summary>
        /// Adds one segment per Win32_PhysicalMemory instance: BankLabel, DeviceLocator, Capacity
        /// and "w" plus DataWidth, joined by ':' and ended by '|'. For example, "BANK 0", "DIMM1",
        /// 2147483648 and 64 give "BANK 0:DIMM1:2147483648:w64|". With no BankLabel the segment
        /// starts with ':'.
        /// </summary>
        private static void CacheMemString()
        {
            ManagementClass c = new ManagementClass("Win32_PhysicalMemory");

            string theMemData = null;
            string theAddition = null;
            object o = null;

            foreach (ManagementObject moc in c.GetInstances())
            {
                try
                {
                    // Reset per module. A throw midway skips the append below, so a failing module
                    // adds nothing.
                    theAddition = null;
                    o = moc["BankLabel"];
                    if (o != null)
                    {
                        theAddition += Convert.ToString(o);
                    }
                    o = moc["DeviceLocator"];
                    if (o != null)
                    {
                        theAddition += ":" + Convert.ToString(o);
                    }
                    o = moc["Capacity"];
                    if (o != null)
                    {
                        theAddition += ":" + Convert.ToString(o);
                    }

                    o = moc["DataWidth"];
                    if (o != null)
                    {
                        theAddition += ":w" + Convert.ToString(o);
                    }
                    if (theAddition != null)
                    {
                        theMemData += theAddition + "|";
                    }
                }
                catch
                {
                }
            }
            
            // With no module contributing, _MemString stays "Unknown".
            if (theMemData != null)
            {
                _MemString = theMemData;
            }
        }

        /// <summary>
        /// Groups identical "Name Caption" strings and counts them. Two matching processors give
        /// "Name Caption x2", and distinct groups are joined by "; ". With no instances the result
        /// is an empty string, not "Unknown".
        /// </summary>
        private static void CacheCPUString()
        {
            List<string> t_Cpu = new List<string>();
            List<int> t_CpuCount = new List<int>();

            string theString;

            ManagementClass c = new ManagementClass("Win32_Processor");

            foreach (ManagementObject moc in c.GetInstances())
            {
                // A missing Name or Caption throws here, which ends detection in
                // CachePlatformDetection's catch.
                string theName = moc["Name"].ToString();
                string theCaption = moc["Caption"].ToString();

                bool found = false;
                theString = theName.ToString() + " " + theCaption.ToString();
                // t_Cpu and t_CpuCount stay parallel, so index i in one matches index i in the
                // other.
                for (int i = 0; i < t_Cpu.Count; i++)
                {
                    if (t_Cpu[i].Equals(theString))
                    {
                        found = true;
                        t_CpuCount[i]++;
                    }

                }

                if (!found)
                {
                    t_Cpu.Add(theString);
                    t_CpuCount.Add(1);
                }

            }
            theString = "";
            for (int i = 0; i < t_Cpu.Count; i++)
            {
                if (i != 0)
                {
                    theString += "; ";
                }
                theString += t_Cpu[i];
                theString += " x";
                theString += t_CpuCount[i];
            }

            _CpuString = theString;
        }

        /// <summary>
        /// Scans every PnP entity for a PCI device ID in AllDevIDs. The first match ends the scan;
        /// no match stores 0.
        /// </summary>
        private static void CachePlatformID()
        {
            // get all valid IDs
            List<UInt16> theIDs = AllDevIDs;

            ConnectionOptions theOptions = new ConnectionOptions();
            ManagementScope theScope = new ManagementScope(@"\root\cimv2", theOptions);

            //query system for PnP device information
            ObjectQuery theQuery = new ObjectQuery("Select * from Win32_PnPEntity");
            ManagementObjectSearcher theSearcher = new ManagementObjectSearcher(theScope, theQuery);
            ManagementObjectCollection theEntities = theSearcher.Get();

            UInt16 theDeviceID = 0;

            foreach (ManagementObject theObj in theEntities)
            {
                // get the device id string
                String theDeviceString = (String)theObj["DeviceID"];

                // split the entity description
                string[] separator = new String[1];
                separator[0] = @"\";
                // For "PCI\VEN_8086&DEV_3405&SUBSYS_...\..." this gives "PCI", then the
                // "VEN_8086&DEV_3405&..." part, then the instance part.
                string[] theStringArr = theDeviceString.Split(separator, StringSplitOptions.None);

                // using split to extract the deviceID
                // extract deviceID
                string[] theSeparator2 = null;

                UInt16 currentDeviceID = 0;
                // Only PCI entities are parsed; every other bus is skipped.
                if ((theStringArr.Length > 0) && (theStringArr[0] == "PCI"))
                {
                    separator[0] = "&";
                    theSeparator2 = theStringArr[1].Split(separator, StringSplitOptions.None);

                    if (theSeparator2.Length >= 2)
                    {
                        separator[0] = "_";
                        // "DEV_3405" splits into "DEV" and "3405", and base-16 parsing then yields
                        // 0x3405, a Bloomfield ID.
                        string[] temp = theSeparator2[1].Split(separator, StringSplitOptions.None);
                        // Text that is not hex throws a FormatException, which ends detection in
                        // the caller's catch.
                        currentDeviceID = Convert.ToUInt16(temp[1], 16);

                        if (theIDs.Contains(currentDeviceID))
                        {
                            // found dev id
                            theDeviceID = currentDeviceID;
                            // When several listed devices are present, WMI enumeration order
                            // decides which one is kept.
                            break;
                        }
                    }
                }
            }

            _PlatformID = theDeviceID;
        }

        // detect the platform type
        private static void CachePlatformType()
        {
            // An ID of 0 leaves _Platform as Unknown. Bloomfield IDs map to Nehalem, Lynnfield/Clarksfield
            // IDs to Lynnfield, the name the auto-tune voltage limits are kept under.
            UInt16 theDevID = _PlatformID;
            // don't cache detection.  Detection uses cache anyways.
            if (theDevID != 0)
            {
                // Each test copies a table into a new list only to call Contains.
                if ((new List<UInt16>(_Dev_BearLake)).Contains(theDevID))
                {
                    _Platform = Platform.BearLake;
                    return;
                }
                else if ((new List<UInt16>(_Dev_EagleLake)).Contains(theDevID))
                {
                    _Platform = Platform.EagleLake;
                    return;
                }
                else if ((new List<UInt16>(_Dev_Montevina)).Contains(theDevID))
                {
                    _Platform = Platform.Montevina;
                    return;
                }
                else if ((new List<UInt16>(_Dev_Bloomfield)).Contains(theDevID))
                {
                    _Platform = Platform.Nehalem;
                    return;
                }
                else if ((new List<UInt16>(_Dev_LynnfieldClarksfield)).Contains(theDevID))
                {
                    _Platform = Platform.Lynnfield;
                }
            }
        }

        /// <summary>
        /// Tests the families in the same order as CachePlatformType; BearLake, EagleLake and
        /// Montevina IDs all map to Other.
        /// </summary>
        private static void CacheProcessorType()
        {
            UInt16 theDevID = _PlatformID;
            // don't cache detection.  Detection uses cache anyways.
            if (theDevID != 0)
            {
                if ((new List<UInt16>(_Dev_BearLake)).Contains(theDevID))
                {
                    _Processor = ProcessorType.Other;
                    return;
                }
                else if ((new List<UInt16>(_Dev_EagleLake)).Contains(theDevID))
                {
                    _Processor = ProcessorType.Other;
                    return;
                }
                else if ((new List<UInt16>(_Dev_Montevina)).Contains(theDevID))
                {
                    _Processor = ProcessorType.Other;
                    return;
                }
                else if ((new List<UInt16>(_Dev_Bloomfield)).Contains(theDevID))
                {
                    _Processor = ProcessorType.Bloomfield;
                    return;
                }
                else if ((new List<UInt16>(_Dev_LynnfieldClarksfield)).Contains(theDevID))
                {
                    _Processor = ProcessorType.LynnfieldClarkfield;
                }
            }
        }

        /// <summary>
        /// Reads Product from the first SMBIOS type 2 record. Any failure, including an empty list,
        /// keeps "Unknown".
        /// </summary>
        private static void CacheMotherboardString()
        {
            String motherboard = "Unknown";
            try
            {
                // read in data
                SmbiosData theData = new SmbiosData();
                List<SmbiosTypeData> theList = new List<SmbiosTypeData>();
                theList = theData.GetStructureList((byte)SmbiosTypes.BaseboardInformation);

                if (theList.Count > 0)
                {
                    // The cast expects GetStructureList to return SmbiosType2 objects for this
                    // type; anything else throws and is caught below.
                    SmbiosType2 theType = (SmbiosType2)theList[0];
                    motherboard = theType.Product;
                }
            }
            catch
            {
            }
            _MbString = motherboard;

        }

        public static Platform GetPlatformType()
        {
            // The first call of any getter runs the full detection; later calls return the cached
            // field.
            CachePlatformDetection();
            return _Platform;
        }

        public static ProcessorType GetProcessorType()
        {
            CachePlatformDetection();
            return _Processor;
        }

        public static string GetMemoryString()
        {
            CachePlatformDetection();
            return _MemString;
        }

        public static string GetPlatformString()
        {
            string theStr = "Unknown";

            CachePlatformDetection();

            if (_PlatformID != 0)
            {
                // Lowercase hex with no prefix: 0xD13A becomes "d13a".
                theStr = Convert.ToString(_PlatformID, 16);
            }
            return theStr;
        }

        public static string GetMotherboardString()
        {
            CachePlatformDetection();
            return _MbString;
        }

        public static string GetCpuString()
        {
            CachePlatformDetection();
            return _CpuString;
        }
    }
}
