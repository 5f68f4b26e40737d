/*
 * Holds one SMBus block entry as a value: a byte index, an AND mask, an OR mask and a flag. Two
 * separate instances with the same four fields compare equal through Equals, == and !=, and they
 * hash alike.
 */
using System;

namespace Intel.PerfTune.DeviceData
{
    public class SmbusBlockSetting
    {
        public Byte index;
        public Byte andMask;
        public Byte orMask;
        /// <summary>
        /// Only the four-argument constructor sets this flag; the other two constructors leave it
        /// false.
        /// </summary>
        public bool ignoreOnRead;

        public SmbusBlockSetting()
        {
            index = 0;
            andMask = 0;
            orMask = 0;
            ignoreOnRead = false;
        }
        public SmbusBlockSetting(Byte localIndex, Byte localAndMask, Byte localOrMask)
        {
            index = localIndex;
            andMask = localAndMask;
            orMask = localOrMask;
            ignoreOnRead = false;
        }
        public SmbusBlockSetting(Byte localIndex, Byte localAndMask, Byte localOrMask, bool localIgnoreOnRead)
        {
            index = localIndex;
            andMask = localAndMask;
            orMask = localOrMask;
            ignoreOnRead = localIgnoreOnRead;
        }
        // override object.GetHashCode
        public override int GetHashCode()
        {
            // Combines all four fields with XOR, so equal settings always hash equally. Because
            // index, andMask and orMask share one type, swapping values among them gives the same
            // hash, and Equals still tells such settings apart.
            return index.GetHashCode() ^ andMask.GetHashCode() ^ orMask.GetHashCode() ^ ignoreOnRead.GetHashCode();
        }

        // override object.Equals
        public override bool Equals(object obj)
        {
            SmbusBlockSetting setting = obj as SmbusBlockSetting;
            // The `as` cast gives null both for a null argument and for an object of another type,
            // so either case returns false. Casting to object makes this a reference test, so the
            // overloaded == is not called and does not recurse.
            if ((object)setting == null)
            {
                return false;
            }

            if ((index != setting.index) ||
                (andMask != setting.andMask) ||
                (orMask != setting.orMask) ||
                (ignoreOnRead != setting.ignoreOnRead))
            {
                return false;
            }

            return true;
        }

        public static bool operator ==(SmbusBlockSetting LeftHandSide, SmbusBlockSetting RightHandSide)
        {
            // The object casts stop this operator from calling itself. Two nulls are equal, and a
            // null left side never equals a non-null right side.
            if ((object)LeftHandSide == null)
            {
                return (object)RightHandSide == null;
            }
            return LeftHandSide.Equals(RightHandSide);
        }

        public static bool operator !=(SmbusBlockSetting LeftHandSide, SmbusBlockSetting RightHandSide)
        {
            // Defined through == so the two operators can never disagree.
            return !(LeftHandSide == RightHandSide);
        }
    };
}
