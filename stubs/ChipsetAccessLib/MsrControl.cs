// Stand-in for the MSR/CPUID part of the chipset access COM library (MsrControl, MsrControlClass).
// Registers and CPUID leaves come from the <Cpu> section of the simulated machine; callers name a
// register by its address code (MsrAddressCodeEnum), and codes listed on one <Msr> share that register.
// Values written are kept in memory for the process and read back.
// A read-modify-write replaces the bits set in the AND mask by the OR mask: v = (v & ~and) | or.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using SimulatedMachine;

namespace ChipsetAccessLib
{
    public interface MsrControl
    {
        void MsrRead(uint addressCode, ref ulong value);
        void MsrWrite(uint addressCode, ulong value);
        void MsrReadModifyWrite(uint addressCode, ulong andMask, ulong orMask);
        void ReadCpuInfo(uint leaf, ref Array registers);
    }

    public class MsrControlClass : MsrControl
    {
        private class Register
        {
            public ulong Value;
        }

        private static readonly object s_lock = new object();
        private static XElement s_root;
        private static Dictionary<uint, Register> s_registers;

        /// <summary>The registers by address code, built again when the machine description changes.</summary>
        private static Dictionary<uint, Register> Registers
        {
            get
            {
                if (s_root != Machine.Root)
                {
                    s_root = Machine.Root;
                    s_registers = new Dictionary<uint, Register>();
                    foreach (XElement msr in Machine.Section("Cpu").Elements("Msr"))
                    {
                        Register register = new Register { Value = Values.Number(msr, "value") };
                        foreach (ulong code in Values.List(msr, "codes"))
                            s_registers[(uint)code] = register;
                    }
                }
                return s_registers;
            }
        }

        private static Register Find(uint addressCode)
        {
            Register register;
            if (!Registers.TryGetValue(addressCode, out register))
                throw new COMException(string.Format("MSR address code {0} is not supported on this processor.", addressCode));
            return register;
        }

        public void MsrRead(uint addressCode, ref ulong value)
        {
            lock (s_lock)
                value = Find(addressCode).Value;
        }

        public void MsrWrite(uint addressCode, ulong value)
        {
            lock (s_lock)
                Find(addressCode).Value = value;
        }

        public void MsrReadModifyWrite(uint addressCode, ulong andMask, ulong orMask)
        {
            lock (s_lock)
            {
                Register register = Find(addressCode);
                register.Value = (register.Value & ~andMask) | orMask;
            }
        }

        /// <summary>EAX, EBX, ECX, EDX of the leaf; the brand string leaves come from the brand attribute.</summary>
        public void ReadCpuInfo(uint leaf, ref Array registers)
        {
            XElement cpu = Machine.Section("Cpu");
            uint[] result = new uint[4];
            if (leaf >= 0x80000002 && leaf <= 0x80000004 && cpu.Attribute("brand") != null)
            {
                byte[] brand = new byte[48];
                Encoding.ASCII.GetBytes(cpu.Attribute("brand").Value, 0, Math.Min(47, cpu.Attribute("brand").Value.Length), brand, 0);
                for (int i = 0; i < 4; i++)
                    result[i] = BitConverter.ToUInt32(brand, (int)(leaf - 0x80000002) * 16 + i * 4);
            }
            else
            {
                XElement entry = Values.Find(cpu, "Cpuid", "leaf", leaf);
                if (entry == null)
                    throw new COMException(string.Format("CPUID leaf 0x{0:X} is not supported on this processor.", leaf));
                string[] names = { "eax", "ebx", "ecx", "edx" };
                for (int i = 0; i < 4; i++)
                    result[i] = (uint)Values.Number(entry, names[i]);
            }
            registers = result;
        }
    }
}
