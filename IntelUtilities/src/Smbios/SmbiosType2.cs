/*
 * Decodes an SMBIOS baseboard (type 2) record. The constructor passes each string field's offset,
 * 4 through 8, to the base class's _GetDataString and keeps the results as read-only properties.
 * PlatformDetection uses Product from the first such record as the motherboard name.
 */
using System;

namespace Intel.Utilities.Smbios
{
    public class SmbiosType2 : SmbiosTypeData, ISmbiosTypeData 
    {
        private string m_Manufacturer;
        private string m_Product;
        private string m_Version;
        private string m_SerialNumber;
        private string m_AssetTag;

        private enum Index : int 
        {
            BB_MANUFACTURER = 4,
            BB_PRODUCT = 5,
            BB_VERSION = 6,
            BB_SERIALNUM = 7,
            BB_ASSET = 8,
        }

        public String Manufacturer
        {
            get { return m_Manufacturer; }
        }

        public String Product
        {
            get { return m_Product; }
        }

        public String Version
        {
            get { return m_Version; }
        }

        public String SerialNumber
        {
            get { return m_SerialNumber; }
        }

        public String AssetTag
        {
            get { return m_AssetTag; }
        }

        /// <summary>
        /// The literal offsets 4 to 8 are the same values as BB_MANUFACTURER through BB_ASSET.
        /// </summary>
        public SmbiosType2(byte type, byte length, UInt16 handle, byte[] smbiosStructureData) : base(type, length, handle, smbiosStructureData)
        {
            m_Manufacturer = _GetDataString( 4 );
            
            m_Product = _GetDataString( 5 );

            m_Version = _GetDataString( 6 );

            m_SerialNumber = _GetDataString( 7 );

            m_AssetTag = _GetDataString( 8 );

        }
    }
}
