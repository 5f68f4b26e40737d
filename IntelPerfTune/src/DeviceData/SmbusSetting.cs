using System;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// One read-modify-write step on an SMBus register: the bits selected by andMask take the
    /// matching bits of orMask. With ignoreOnRead set, the step is still written but skipped when
    /// data read back is matched to a setting.
    /// </summary>
    public class SmbusSetting<T>
    {
        public Byte smbusCommand;
        public T andMask;
        public T orMask;
        public Boolean ignoreOnRead;

        public SmbusSetting()
        {
            smbusCommand = 0;
            andMask = default(T);
            orMask = default(T);
            ignoreOnRead = false;
        }

        public SmbusSetting(Byte localCommand, T localAndMask, T localOrMask)
        {
            smbusCommand = localCommand;
            andMask = localAndMask;
            orMask = localOrMask;
            ignoreOnRead = false;
        }

        public SmbusSetting(Byte localCommand, T localAndMask, T localOrMask, Boolean localIgnoreOnRead)
        {
            smbusCommand = localCommand;
            andMask = localAndMask;
            orMask = localOrMask;
            ignoreOnRead = localIgnoreOnRead;
        }

        /// <summary>
        /// The hash is the XOR of the same four fields Equals compares, so equal settings always
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int result;
            result = this.smbusCommand.GetHashCode();
            result ^= this.andMask.GetHashCode();
            result ^= this.orMask.GetHashCode();
            result ^= this.ignoreOnRead.GetHashCode();
            return result;
        }

        public override bool Equals(object obj)
        {
            // The cast through object keeps the null test from calling the overloaded == operator,
            // which would call Equals again.
            SmbusSetting<T> temp = obj as SmbusSetting<T>;
            if ((object)temp == null)
            {
                return false;
            }
            if (this.smbusCommand.Equals(temp.smbusCommand)
                && this.andMask.Equals(temp.andMask)
                && this.orMask.Equals(temp.orMask)
                && this.ignoreOnRead.Equals(temp.ignoreOnRead))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the SmbusSetting<T> objects are equal.
        /// </summary>
        /// <param name="a">First SmbusSetting<T> object to compare.</param>
        /// <param name="b">Second SmbusSetting<T> object to compare.</param>
        /// <returns>Value if true if the two are equal.</returns>
        public static bool operator ==(SmbusSetting<T> a, SmbusSetting<T> b)
        {
            // A null left operand is equal only to another null.
            if ((object)a == null)
            {
                return (object)b == null;
            }
            return a.Equals(b);
        }

        /// <summary>
        /// Determines whether the two SmbusSetting<T> objects are not equal.
        /// </summary>
        /// <param name="a">First SmbusSetting<T> object to compare.</param>
        /// <param name="b">Second SmbusSetting<T> object to compare.</param>
        /// <returns>Value if true if the two are not equal</returns>
        public static bool operator !=(SmbusSetting<T> a, SmbusSetting<T> b)
        {
            return !(a == b);
        }
    }

}
