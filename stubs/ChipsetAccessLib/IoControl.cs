// Stand-in for the port, index/data port and memory-mapped I/O part of the chipset access COM library
// (IoControl, IoControlClass; the name is this stand-in's, the callers only hold it in a field).
// Initial contents come from the <Io> section of the simulated machine (<Port address= value=/>,
// <Indexed port= index= value=/>, <Mmio address= value=/>); unlisted locations read 0. Values written
// are kept in memory and read back, cut to the access width (bits). A read-modify-write replaces the
// bits set in the AND mask by the OR mask.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using SimulatedMachine;

namespace ChipsetAccessLib
{
    public interface IoControl
    {
        void PortIoRead(uint port, uint width, ref uint data);
        void PortIoWrite(uint port, uint data, uint width);
        void PortIoReadModifyWrite(uint port, uint andMask, uint orMask, uint width);
        void PortIndexIoRead(uint indexPort, uint index, uint dataPort, uint width, ref uint data);
        void PortIndexIoWrite(uint indexPort, uint index, uint dataPort, uint data, uint width);
        void PortIndexIoReadModifyWrite(uint indexPort, uint index, uint dataPort, uint andMask, uint orMask, uint width);
        void MemoryMappedIoRead(uint address, uint width, ref uint data);
        void MemoryMappedIoWrite(uint address, uint data, uint width);
        void MemoryMappedIoReadModifyWrite(uint address, uint andMask, uint orMask, uint width);
    }

    public class IoControlClass : IoControl
    {
        private static readonly object s_lock = new object();
        private static XElement s_root;
        private static Dictionary<string, uint> s_space;

        private static string PortKey(uint port) { return "port:" + port; }
        private static string IndexKey(uint indexPort, uint index) { return "index:" + indexPort + ":" + index; }
        private static string MmioKey(uint address) { return "mmio:" + address; }

        private static Dictionary<string, uint> Space
        {
            get
            {
                if (s_root != Machine.Root)
                {
                    s_root = Machine.Root;
                    s_space = new Dictionary<string, uint>();
                    XElement io = Machine.Section("Io");
                    foreach (XElement e in io.Elements("Port"))
                        s_space[PortKey((uint)Values.Number(e, "address"))] = (uint)Values.Number(e, "value");
                    foreach (XElement e in io.Elements("Indexed"))
                        s_space[IndexKey((uint)Values.Number(e, "port"), (uint)Values.Number(e, "index"))] = (uint)Values.Number(e, "value");
                    foreach (XElement e in io.Elements("Mmio"))
                        s_space[MmioKey((uint)Values.Number(e, "address"))] = (uint)Values.Number(e, "value");
                }
                return s_space;
            }
        }

        private static uint Mask(uint width)
        {
            switch (width)
            {
                case 8: return 0xFF;
                case 16: return 0xFFFF;
                case 32: return 0xFFFFFFFF;
                default: throw new COMException(string.Format("I/O width of {0} bits is not supported.", width));
            }
        }

        private static uint Read(string key, uint width)
        {
            lock (s_lock)
            {
                uint value;
                Space.TryGetValue(key, out value);
                return value & Mask(width);
            }
        }

        private static void Write(string key, uint data, uint width)
        {
            lock (s_lock)
                Space[key] = data & Mask(width);
        }

        private static void ReadModifyWrite(string key, uint andMask, uint orMask, uint width)
        {
            lock (s_lock)
                Write(key, (Read(key, width) & ~andMask) | orMask, width);
        }

        public void PortIoRead(uint port, uint width, ref uint data) { data = Read(PortKey(port), width); }
        public void PortIoWrite(uint port, uint data, uint width) { Write(PortKey(port), data, width); }
        public void PortIoReadModifyWrite(uint port, uint andMask, uint orMask, uint width) { ReadModifyWrite(PortKey(port), andMask, orMask, width); }

        // The data port is where the indexed register shows; the register is named by its index port and index.
        public void PortIndexIoRead(uint indexPort, uint index, uint dataPort, uint width, ref uint data) { data = Read(IndexKey(indexPort, index), width); }
        public void PortIndexIoWrite(uint indexPort, uint index, uint dataPort, uint data, uint width) { Write(IndexKey(indexPort, index), data, width); }
        public void PortIndexIoReadModifyWrite(uint indexPort, uint index, uint dataPort, uint andMask, uint orMask, uint width) { ReadModifyWrite(IndexKey(indexPort, index), andMask, orMask, width); }

        public void MemoryMappedIoRead(uint address, uint width, ref uint data) { data = Read(MmioKey(address), width); }
        public void MemoryMappedIoWrite(uint address, uint data, uint width) { Write(MmioKey(address), data, width); }
        public void MemoryMappedIoReadModifyWrite(uint address, uint andMask, uint orMask, uint width) { ReadModifyWrite(MmioKey(address), andMask, orMask, width); }
    }
}
