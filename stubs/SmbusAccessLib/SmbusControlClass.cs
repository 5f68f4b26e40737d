// Stand-in for the SMBus access COM library (SmbusControlClass). The devices on the bus come from the
// <Smbus> section of the simulated machine: <Device address= (7-bit) bytes= (from offset 0)/>, optionally
// with countRegister= (the register holding the length of a block read). An address with no device
// throws, as a transfer nobody acknowledges; registers not listed read 0. Values written are kept in
// memory and read back. A word is the register and the next one, low byte first. A read-modify-write
// replaces the bits set in the AND mask by the OR mask. Block offsets count from the command.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using SimulatedMachine;

namespace SmbusAccessLib
{
    public class SmbusControlClass
    {
        private class Device
        {
            public readonly byte[] Registers = new byte[256];
            public int CountRegister = -1;
        }

        private static readonly object s_lock = new object();
        private static XElement s_root;
        private static Dictionary<byte, Device> s_devices;

        private static Device Find(byte address)
        {
            if (s_root != Machine.Root)
            {
                s_root = Machine.Root;
                s_devices = new Dictionary<byte, Device>();
                foreach (XElement e in Machine.Section("Smbus").Elements("Device"))
                {
                    Device device = new Device();
                    Values.HexBytes(e, "bytes").CopyTo(device.Registers, 0);
                    if (e.Attribute("countRegister") != null)
                        device.CountRegister = (int)Values.Number(e, "countRegister");
                    s_devices[(byte)Values.Number(e, "address")] = device;
                }
            }
            Device found;
            if (!s_devices.TryGetValue(address, out found))
                throw new COMException(string.Format("No SMBus device answers at address 0x{0:X2}.", address));
            return found;
        }

        public void ByteRead(byte address, byte command, out byte value)
        {
            lock (s_lock)
                value = Find(address).Registers[command];
        }

        public void ByteReadModifyWrite(byte address, byte command, byte andMask, byte orMask)
        {
            lock (s_lock)
            {
                byte[] registers = Find(address).Registers;
                registers[command] = (byte)((registers[command] & ~andMask) | orMask);
            }
        }

        public void WordRead(byte address, byte command, out ushort value)
        {
            lock (s_lock)
            {
                byte[] registers = Find(address).Registers;
                value = (ushort)(registers[command] | (registers[(byte)(command + 1)] << 8));
            }
        }

        public void WordReadModifyWrite(byte address, byte command, ushort andMask, ushort orMask)
        {
            lock (s_lock)
            {
                ByteReadModifyWrite(address, command, (byte)andMask, (byte)orMask);
                ByteReadModifyWrite(address, (byte)(command + 1), (byte)(andMask >> 8), (byte)(orMask >> 8));
            }
        }

        public void BlockRead(byte address, byte command, out byte count, out Array data)
        {
            lock (s_lock)
            {
                Device device = Find(address);
                if (device.CountRegister < 0)
                    throw new COMException(string.Format("The SMBus device at 0x{0:X2} has no block transfers.", address));
                count = device.Registers[device.CountRegister];
                byte[] block = new byte[count];
                for (int i = 0; i < count; i++)
                    block[i] = device.Registers[(byte)(command + i)];
                data = block;
            }
        }

        public void BlockReadModifyWrite(byte address, byte command, Array indexes, Array andMasks, Array orMasks)
        {
            lock (s_lock)
            {
                byte[] registers = Find(address).Registers;
                for (int i = 0; i < indexes.Length; i++)
                {
                    byte register = (byte)(command + (byte)indexes.GetValue(i));
                    registers[register] = (byte)((registers[register] & ~(byte)andMasks.GetValue(i)) | (byte)orMasks.GetValue(i));
                }
            }
        }
    }
}
