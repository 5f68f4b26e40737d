/*
 * Decodes an SMBIOS Memory Device (type 17) record into read-only properties, all filled in the
 * constructor after the base class stores the raw bytes in m_smbiosStructureInfo. Byte fields are
 * cast straight into their enums. 16-bit fields are read with BitConverter at the offsets in
 * Index, and string fields are fetched by passing their offset to the base class's _GetDataString.
 * The two type-detail bytes are expanded bit by bit into a MemoryTypeDetail.
 */
using System;
using System.Collections;

namespace Intel.Utilities.Smbios
{
    public class SmbiosType17 : SmbiosTypeData, ISmbiosTypeData 
    {
        private const byte NUMBER_OF_DIGITS_IN_WORD = 16;

        // Private Members
        private UInt16 m_PhysicalMemoryArrayHandle;
        private UInt16 m_MemoryErrorInfoHandle;
        private UInt16 m_TotalWidth;
        private UInt16 m_DataWidth;
        private UInt16 m_Size;
        private MemoryFormFactor m_FormFactor;
        private byte m_DeviceSet;
        private String m_DeviceLocator;
        private String m_BankLocator;
        private MemoryDeviceType m_MemoryType;
        private MemoryTypeDetail m_TypeDetail;
        private UInt16 m_Speed;
        private String m_Manufacturer;
        private String m_SerialNumber;
        private String m_AssetTag;
        private String m_PartNumber;
        private byte m_Attributes;

        /// <summary>
        /// Offsets match the SMBIOS type 17 layout, where bytes 0–3 are the header. TYPE_DETAIL
        /// covers bytes 19–20 and SPEED covers 21–22.
        /// </summary>
        private enum Index : int
        {
            PHYSICAL_MEMORY_ARRAY_HANDLE = 4,
            MEMORY_ERROR_INFO_HANDLE = 6,
            TOTAL_WIDTH = 8,
            DATA_WIDTH = 10,
            SIZE = 12,
            FORM_FACTOR = 14,
            DEVICE_SET = 15,
            DEVICE_LOCATOR = 16,
            BANK_LOCATOR = 17,
            MEMORY_TYPE = 18,
            TYPE_DETAIL = 19,
            SPEED = 21,
            MANUFACTURER =  23,
            SERIALNUMBER =  24,
            ASSET_TAG = 25,
            PART_NUMBER = 26,
            ATTRIBUTES = 27,
        }

        public UInt16 PhysicalMemoryArrayHandle
        {
            get { return m_PhysicalMemoryArrayHandle; }
        }

        public UInt16 MemoryErrorInfoHandle
        {
            get { return m_MemoryErrorInfoHandle; }
        }

        public UInt16 TotalWidth
        {
            get { return m_TotalWidth; }
        }

        public UInt16 DataWidth
        {
            get { return m_DataWidth; }
        }

        /// <summary>
        /// Raw size word, with 0xFFFF mapped to 0. In SMBIOS, 0 means no device and 0xFFFF means
        /// unknown, so both read 0 here. The unit bit (15) is left undecoded.
        /// </summary>
        public UInt16 Size
        {
            get { return m_Size; }
        }

        public MemoryFormFactor FormFactor
        {
            get { return m_FormFactor; }
        }

        public byte DeviceSet
        {
            get { return m_DeviceSet; }
        }

        public String DeviceLocator
        {
            get { return m_DeviceLocator; }
        }

        public String BankLocator
        {
            get { return m_BankLocator; }
        }

        public MemoryDeviceType MemoryType
        {
            get { return m_MemoryType; }
        }

        public MemoryTypeDetail TypeDetail
        {
            get { return m_TypeDetail; }
        }

        public UInt16 Speed
        {
            get { return m_Speed; }
        }

        public String Manufacturer
        {
            get { return m_Manufacturer; }
        }

        public String SerialNumber
        {
            get { return m_SerialNumber; }
        }

        public String AssetTag
        {
            get { return m_AssetTag; }
        }

        public String PartNumber
        {
            get { return m_PartNumber; }
        }

        public byte Attributes
        {
            get { return m_Attributes; }
        }

        /// <summary>
        /// Fields are read at fixed byte offsets, so the structure data must be long enough to
        /// cover offset 27 (Attributes); a shorter record makes the indexing or BitConverter throw.
        /// </summary>
        public SmbiosType17(byte type, byte length, UInt16 handle, byte[] smbiosStructureData) : base(type, length, handle, smbiosStructureData)
        {
            // retrieve formfactor
            m_FormFactor = (MemoryFormFactor)m_smbiosStructureInfo[(int)Index.FORM_FACTOR];

            // retrieve type
            m_MemoryType = (MemoryDeviceType)m_smbiosStructureInfo[(int)Index.MEMORY_TYPE];

            // BitConverter uses the machine's byte order; SMBIOS words are little-endian.
            m_PhysicalMemoryArrayHandle =BitConverter.ToUInt16(m_smbiosStructureInfo, (int)Index.PHYSICAL_MEMORY_ARRAY_HANDLE);

            m_MemoryErrorInfoHandle = BitConverter.ToUInt16(m_smbiosStructureInfo, (int)Index.MEMORY_ERROR_INFO_HANDLE);

            m_TotalWidth = BitConverter.ToUInt16(m_smbiosStructureInfo, (int)Index.TOTAL_WIDTH);

            m_DataWidth = BitConverter.ToUInt16(m_smbiosStructureInfo, (int)Index.DATA_WIDTH);

            m_Size = BitConverter.ToUInt16(m_smbiosStructureInfo, (int)Index.SIZE);
            // For example, bytes 0xFF 0xFF at offsets 12–13 give 0xFFFF, which is stored as 0,
            // while 0x00 0x08 gives 0x0800.
            if (m_Size == 0xFFFF)
            {
                m_Size = 0;
            }

            m_Speed = BitConverter.ToUInt16(m_smbiosStructureInfo, (int)Index.SPEED);

            m_DeviceSet = m_smbiosStructureInfo[(int)Index.DEVICE_SET];

            // Must run after the base constructor, since it reads m_smbiosStructureInfo at offsets
            // 19 and 20.
            m_TypeDetail = _GetMemoryTypeDetail();

            m_Attributes = m_smbiosStructureInfo[(int)Index.ATTRIBUTES];
            m_DeviceLocator = _GetDataString( (int)Index.DEVICE_LOCATOR );
            m_BankLocator = _GetDataString( (int)Index.BANK_LOCATOR );
            m_Manufacturer = _GetDataString( (int)Index.MANUFACTURER );
            m_SerialNumber = _GetDataString( (int)Index.SERIALNUMBER );
            m_AssetTag     =  _GetDataString( (int)Index.ASSET_TAG );
            m_PartNumber   =  _GetDataString( (int)Index.PART_NUMBER );
        }

        /// <summary>
        /// BitArray takes bits 0–7 from byte 19 and bits 8–15 from byte 20, each least significant
        /// first. Byte 19 = 0x80 sets bit 7 (Synchronous), and byte 20 = 0x02 sets bit 9 (EDO).
        /// </summary>
        protected MemoryTypeDetail _GetMemoryTypeDetail()
        {
            MemoryTypeDetail memTypeDetail = new MemoryTypeDetail();
            Byte[] theByteArray = new Byte[2] { m_smbiosStructureInfo[(int)Index.TYPE_DETAIL], m_smbiosStructureInfo[(int)Index.TYPE_DETAIL + 1] };
            BitArray ByteArray = new BitArray(theByteArray);

            // Every flag starts false, so only bits set in the word turn flags on.
            memTypeDetail.Reserved = false;
            memTypeDetail.Other = false;
            memTypeDetail.Unknown = false;
            memTypeDetail.FastPaged = false;
            memTypeDetail.StaticColumn = false;
            memTypeDetail.PseudoStatic = false;
            memTypeDetail.RAMBUS = false;
            memTypeDetail.Synchronous = false;
            memTypeDetail.CMOS = false;
            memTypeDetail.EDO = false;
            memTypeDetail.WindowDRAM = false;
            memTypeDetail.CacheDRAM = false;
            memTypeDetail.NonVolatile = false;

            for (int bitIndex = 0; bitIndex < ByteArray.Length; bitIndex++)
            {
                if (ByteArray[bitIndex])
                {
                    switch (bitIndex)
                    {
                        // Bits 0, 13, 14 and 15 all fold into the single Reserved flag.
                        case 0:
                        case 13:
                        case 14:
                        case 15:
                            memTypeDetail.Reserved = true;
                            break;
                        case 1:
                            memTypeDetail.Other = true;
                            break;
                        case 2:
                            memTypeDetail.Unknown = true;
                            break;
                        case 3:
                            memTypeDetail.FastPaged = true;
                            break;
                        case 4:
                            memTypeDetail.StaticColumn = true;
                            break;
                        case 5:
                            memTypeDetail.PseudoStatic = true;
                            break;
                        case 6:
                            memTypeDetail.RAMBUS = true;
                            break;
                        case 7:
                            memTypeDetail.Synchronous = true;
                            break;
                        case 8:
                            memTypeDetail.CMOS = true;
                            break;
                        case 9:
                            memTypeDetail.EDO = true;
                            break;
                        case 10:
                            memTypeDetail.WindowDRAM = true;
                            break;
                        case 11:
                            memTypeDetail.CacheDRAM = true;
                            break;
                        case 12:
                            memTypeDetail.NonVolatile = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            return memTypeDetail;
        }
    }
}
