using System;

namespace Intel.Utilities.Smbios
{
    /// <summary>
    /// Header fields every SMBIOS structure has.
    /// </summary>
    public interface ISmbiosTypeData
    {
        byte Type { get; }
        UInt16 Handle { get; }
    }

    /// <summary>
    /// SMBIOS structure type numbers, as passed to SmbiosData.GetStructureList.
    /// </summary>
    public enum SmbiosTypes : byte
    {
        BaseboardInformation = 2,
        MemoryDevice = 17
    }

    /// <summary>
    /// Form Factor byte of a memory device structure (type 17, offset 14), SMBIOS codes.
    /// </summary>
    public enum MemoryFormFactor : byte
    {
        SoDimm = 0x0D
    }

    /// <summary>
    /// Memory Type byte of a memory device structure (type 17, offset 18), SMBIOS codes.
    /// </summary>
    public enum MemoryDeviceType : byte
    {
        Other = 0x01,
        Dram = 0x03,
        Sgram = 0x10,
        Ddr = 0x12,
        Ddr2 = 0x13,
        Ddr3 = 0x18
    }

    /// <summary>
    /// Type Detail bit field of a memory device structure (type 17, offsets 19 and 20), one flag
    /// per bit as SmbiosType17 decodes it.
    /// </summary>
    public class MemoryTypeDetail
    {
        public bool Reserved;
        public bool Other;
        public bool Unknown;
        public bool FastPaged;
        public bool StaticColumn;
        public bool PseudoStatic;
        public bool RAMBUS;
        public bool Synchronous;
        public bool CMOS;
        public bool EDO;
        public bool WindowDRAM;
        public bool CacheDRAM;
        public bool NonVolatile;
    }
}
