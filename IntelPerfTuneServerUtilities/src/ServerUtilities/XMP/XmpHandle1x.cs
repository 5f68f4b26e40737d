/*
 * Reads one XMP memory profile for module revisions 1.0 to 1.2 from a memory stick over SMBus and
 * turns the raw bytes into an XmpProfile. ReadProfile first sets the medium timebase dividend and
 * divisor, then reads each timing byte or word at a fixed base offset shifted by the profile's
 * offset and scales it by that timebase. GetProfileRevision and GetModuleVoltage decode the packed
 * revision and voltage bytes. Some timings are split across a shared upper-nibble byte and a low
 * byte, so those reads are combined before scaling.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;

using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;

namespace Intel.PerfTune.ServerUtilities.XMP
{
    /// <summary>
    /// XMP Handler for module revision 1.0, 1.1 and 1.2
    /// </summary>
    internal class XmpHandle1x : AbstractXmpHandle
    {
        #region Constants
        /// <summary>
        /// Revision bytes hold the major version in the high nibble and the minor version in the
        /// low nibble; ReadProfile compares the raw byte against these to pick the timebase layout
        /// and to decide whether to read the controller voltage.
        /// </summary>
        public const byte REVISION_BYTE_1_0 = 0x10;
        public const byte REVISION_BYTE_1_1 = 0x11;
        public const byte REVISION_BYTE_1_2 = 0x12;

        /// <summary>
        /// Base offsets of the timebase pair; each profile has its own pair two bytes apart, so
        /// profile 1 reads 0xB6 and 0xB7 unless it falls back to profile 0's pair.
        /// </summary>
        private const byte OFFSET_MTB_DIVIDEND = 0xB4;
        private const byte OFFSET_MTB_DIVISOR = 0xB5;

        private const byte OFFSET_VDD_VOLTAGE = 0xB9;

        private const byte OFFSET_MINTCK = 0xBA;

        private const byte OFFSET_MINTAA = 0xBB;

        private const byte OFFSET_SUPPORTEDCAS = 0xBC;

        private const byte OFFSET_MINTCWL = 0xBE;

        private const byte OFFSET_MINTRP = 0xBF;

        private const byte OFFSET_MINTRCD = 0xC0;

        private const byte OFFSET_MINTWR = 0xC1;

        private const byte OFFSET_UNIBBLE_TRAS_TRC = 0xC2;

        private const byte OFFSET_MINTRAS = 0xC3;

        private const byte OFFSET_MINTRC = 0xC4;

        private const byte OFFSET_MAXTREFI = 0xC5;

        private const byte OFFSET_MINTRFC = 0xC7;

        private const byte OFFSET_MINTRTP = 0xC9;

        private const byte OFFSET_MINTRRD = 0xCA;

        private const byte OFFSET_MINTFAW_UN = 0xCB;

        private const byte OFFSET_MINTFAW = 0xCC;

        private const byte OFFSET_MINTWTR = 0xCD;

        private const byte OFFSET_PULLIN_WRRW = 0xCE;

        private const byte OFFSET_PULLIN_BTB = 0xCF;

        private const byte OFFSET_CMDRATE = 0xD0;

        private const byte OFFSET_MEMCTRL_VOLTAGE = 0xD2;
        #endregion

        #region Private Methods
        /// <summary>
        /// Splits the byte into nibbles and builds a decimal from them, e.g. 0x12 gives 1 plus ".2"
        /// parsed as 0.2, so 1.2; the invariant culture keeps "." as the decimal separator on any
        /// locale.
        /// </summary>
        private float GetProfileRevision(byte input)
        {
            //get integer part - 4 bits - 0 up to 15
            float profile_revision = (input & 0xf0) >> 4;

            //add floating point part - last 4 bits - double of 0 up to double of 15
            profile_revision += Convert.ToSingle(Convert.ToDouble("." + Convert.ToString(input & 0x0f), CultureInfo.InvariantCulture));

            //return profile revision
            return profile_revision;
        }        
        /// <summary>
        /// Gets SPD module voltage
        /// </summary>
        /// <param name="input">Value of module voltage from SPD</param>
        /// <returns>Module voltage</returns>
        private float GetModuleVoltage(byte input)
        {
            //get integer part - bits 6 and 5
            float module_voltage = (input & 0x60) >> 5;

            //add float part
            module_voltage += (float)(0.05 * (input & 0x1F));

            //return module voltage
            return module_voltage;
        }

        #endregion

        #region AbstractXmpHandle Methods (Override & Imlementation)

        /// <summary>
        /// Reads with profileNum as a 0-based index; every per-profile offset is the base constant
        /// plus profileNum times 35, e.g. 0 for profile 0 and 35 for profile 1.
        /// </summary>
        protected override XmpProfile ReadProfile(SmbusAccessLib.SmbusControlClass smb, byte profileNum, byte revision, byte memoryStick)
        {
            XmpProfile profile = new XmpProfile();
            byte temp_byte;
            byte temp_nibble;
            UInt16 temp_ushort;

            float mtb;

            //profile byte size - always 35 (calc once)
            byte profile_size = 35;
            byte profile_offset = (byte)(profileNum * profile_size);

            //Sets raw revision
            profile.RawRevision = revision;

            //Sets profile revision
            profile.SetProfileValue<float>(XmpProfileSettings.XMPVERSION, GetProfileRevision(revision));

            //We have to read the timebase in 1 byte at a time.
            //(the .NET Framework doesn't recognize endian-ness, so it'll mix up the bytes)
            if (profileNum == 0 || revision > REVISION_BYTE_1_0)
            {
                // For profile 0, or any revision above 1.0, each profile has its own timebase
                // pair; otherwise, for a non-zero profile on revision 1.0, the else branch reuses
                // profile 0's pair.
                smb.ByteRead(memoryStick, (byte)(OFFSET_MTB_DIVIDEND + profileNum * 2), out temp_byte);
                profile.MediumTimebaseDividend = temp_byte;
                smb.ByteRead(memoryStick, (byte)(OFFSET_MTB_DIVISOR + profileNum * 2), out temp_byte);
                profile.MediumTimebaseDivisor = temp_byte;
            }
            else
            {
                smb.ByteRead(memoryStick, OFFSET_MTB_DIVIDEND, out temp_byte);
                profile.MediumTimebaseDividend = temp_byte;
                smb.ByteRead(memoryStick, OFFSET_MTB_DIVISOR, out temp_byte);
                profile.MediumTimebaseDivisor = temp_byte;
            }

            //read mtb
            mtb = profile.MediumTimebase;

            // Everything read from here on is offset by profile_offset; the timebase must already
            // be set, because every timing below is multiplied by mtb.
            smb.ByteRead(memoryStick, (byte)(OFFSET_VDD_VOLTAGE + profile_offset), out temp_byte);

            // Module voltage uses bits 6 and 5 as volts and bits 4 to 0 in 0.05 V steps, e.g. 0x2A
            // gives 1 + 10 × 0.05 = 1.5.
            profile.SetProfileValue<float>(XmpProfileSettings.MODULE_VOLTAGE, GetModuleVoltage(temp_byte));

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTCK + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TCK, temp_byte * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTAA + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TAA, temp_byte * mtb);

            // The supported CAS latencies are a 16-bit mask read as one word and cast straight to
            // the flags type.
            smb.WordRead(memoryStick, (byte)(OFFSET_SUPPORTEDCAS + profile_offset), out temp_ushort);
            profile.SupportedCL = (XmpCasSupported)temp_ushort;

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTCWL + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TCWL, temp_byte * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTRP + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TRP, temp_byte * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTRCD + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TRCD, temp_byte * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTWR + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TWR, temp_byte * mtb);

            // This byte holds the upper four bits of two 12-bit values: its low nibble belongs to
            // tRAS and its high nibble to tRC, so it is read before both low bytes.
            smb.ByteRead(memoryStick, (byte)(OFFSET_UNIBBLE_TRAS_TRC + profile_offset), out temp_nibble);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTRAS + profile_offset), out temp_byte);
            // Example: nibble 0x21 and low byte 0x18 give tRAS = 0x118 = 280 timebase units.
            temp_ushort = (ushort)(((temp_nibble & 0x0f) << 8) | temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TRAS, temp_ushort * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTRC + profile_offset), out temp_byte);
            // The high nibble is shifted left by 4 rather than 8 because it already sits in bits 7
            // to 4, which places it in bits 11 to 8; nibble 0x21 with low byte 0x40 gives 0x240.
            temp_ushort = (ushort)(((temp_nibble & 0xf0) << 4) | temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TRC, temp_ushort * mtb);

            smb.WordRead(memoryStick, (byte)(OFFSET_MAXTREFI + profile_offset), out temp_ushort);
            profile.SetProfileValue<float>(XmpProfileSettings.TREF, temp_ushort * mtb);

            smb.WordRead(memoryStick, (byte)(OFFSET_MINTRFC + profile_offset), out temp_ushort);
            profile.SetProfileValue<float>(XmpProfileSettings.TRFC1, temp_ushort * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTRTP + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TRTP, temp_byte * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTRRD + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TRRD, temp_byte * mtb);

            // tFAW is also 12 bits; only the low nibble of this byte is used.
            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTFAW_UN + profile_offset), out temp_nibble);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTFAW + profile_offset), out temp_byte);
            temp_ushort = (ushort)(((temp_nibble & 0x0f) << 8) | temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TFAW, temp_ushort * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_MINTWTR + profile_offset), out temp_byte);
            profile.SetProfileValue<float>(XmpProfileSettings.TWTR, temp_byte * mtb);

            smb.ByteRead(memoryStick, (byte)(OFFSET_PULLIN_WRRW + profile_offset), out temp_byte);
            // One byte carries two 4-bit optimization codes: the high nibble for RWTR1 and the low
            // nibble for RWTR2.
            profile.SetProfileValue<XmpReadWriteOptimizations>(XmpProfileSettings.RWTR1, (XmpReadWriteOptimizations)((byte)((temp_byte & 0xf0) >> 4)));
            profile.SetProfileValue<XmpReadWriteOptimizations>(XmpProfileSettings.RWTR2, (XmpReadWriteOptimizations)((byte)(temp_byte & 0x0f)));

            smb.ByteRead(memoryStick, (byte)(OFFSET_PULLIN_BTB + profile_offset), out temp_byte);
            // Only the low nibble of this byte is decoded.
            profile.SetProfileValue<XmpReadWriteOptimizations>(XmpProfileSettings.WTRTR, (XmpReadWriteOptimizations)((byte)(temp_byte & 0x0f)));

            smb.ByteRead(memoryStick, (byte)(OFFSET_CMDRATE + profile_offset), out temp_byte);
            // The command rate is scaled by the timebase like the timings, but the cast to byte
            // drops any fraction.
            profile.SetProfileValue<byte>(XmpProfileSettings.COMMAND_RATE, (byte)(temp_byte * mtb));

            // Only revision 1.2 and later carry a memory controller voltage; older profiles leave
            // it unset.
            if (revision >= REVISION_BYTE_1_2)
            {
                // Decoded with the same bit layout as the module voltage.
                smb.ByteRead(memoryStick, (byte)(OFFSET_MEMCTRL_VOLTAGE + profile_offset), out temp_byte);
                profile.SetProfileValue<float>(XmpProfileSettings.MEMCTRL_VOLTAGE, GetModuleVoltage(temp_byte));
            }

            return profile;
        }

        #endregion
    }
}
