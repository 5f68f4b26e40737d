/*
 * Interprets an SMBIOS type 0 structure, the BIOS information record. It reads its fields at fixed
 * offsets once in the constructor and exposes them through read-only properties.
 */
using System;

namespace Intel.Utilities.Smbios
{
    public class SmbiosType0 : SmbiosTypeData, ISmbiosTypeData
    {
        // Index fields of data returned
        private enum Index : int
        {
            /// <summary>
            /// Offsets into the structure's bytes, counted from the type byte at 0.
            /// </summary>
            VENDOR = 0x04,
            BIOS_VERSION = 0x05,
            BIOS_STARTING_ADDRESS_SEGMENT = 0x06,
            BIOS_RELEASE_DATE = 0x08,
            BIOS_ROM_SIZE = 0x09,
            BIOS_CHARACTERISTICS = 0x0A,
            BIOS_CHARACTERISTICS_EXT = 0x12,  // 2.3
            BIOS_MAJOR_RELEASE = 0x14,        // 2.4
            BIOS_MINOR_RELEASE = 0x15,        // 2.4
            EMBEDDED_CONTROLLER_FIRMWARE_MAJOR_RELEASE = 0x16,        // 2.4
            EMBEDDED_CONTROLLER_FIRMWARE_MINOR_RELEASE = 0x17        // 2.4
        }

        private string m_BiosVendor;
        public string BiosVendor
        {
            get
            {
                return m_BiosVendor;
            }
        }

        private string m_BiosVersion;
        public string BiosVersion
        {
            get
            {
                return m_BiosVersion;
            }
        }

        private UInt16 m_StartingAddressSegment;
        public UInt16 StartingAddressSegment
        {
            get
            {
                return m_StartingAddressSegment;
            }
        }

        private string m_BiosReleaseDate;
        public string BiosReleaseDate
        {
            get
            {
                return m_BiosReleaseDate;
            }
        }

        private UInt32 m_Size;
        public UInt32 Size
        {
            get
            {
                return m_Size;
            }
        }


        /// <summary>
        /// Fields are read only after the base constructor has stored the raw bytes and the
        /// formatted length, which _GetDataString needs. The ROM size byte at offset 9 encodes n +
        /// 1 blocks of 64, so a stored 0x0F gives 16 * 64 = 1024.
        /// </summary>
        public SmbiosType0(byte type, byte length, UInt16 handle, byte[] smbiosStructureData) :
            base (type, length, handle, smbiosStructureData)
        {
            // The vendor, version and release date offsets hold string numbers, not text.
            // _GetDataString resolves them against the string set after the formatted area and
            // yields an empty string for number 0 or for a missing string.
            m_BiosVendor = _GetDataString((int)Index.VENDOR);
            m_BiosVersion = _GetDataString((int)Index.BIOS_VERSION);

            // The starting address segment is the two bytes at offsets 6 and 7.
            m_StartingAddressSegment = BitConverter.ToUInt16(m_smbiosStructureInfo, (int)Index.BIOS_STARTING_ADDRESS_SEGMENT);
            m_BiosReleaseDate = _GetDataString((int)Index.BIOS_RELEASE_DATE);

            // N * 64 kb
            m_Size = ((uint)m_smbiosStructureInfo[(int)Index.BIOS_ROM_SIZE] + 1) * 64;
            
        }
              
    }
}
