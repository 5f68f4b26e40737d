using System;
using System.Collections.Generic;
using Intel.Utilities;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// One I/O location of a setting: the bits of mask at location hold value. The generic
    /// counterpart of MsrDataEntry.
    /// </summary>
    public class IoDataEntry<S> where S : struct, IComparable
    {
        public uint location;
        public S value;
        public S mask;

        public IoDataEntry(uint localLocation, S localValue, S localMask)
        {
            location = localLocation;
            value = localValue;
            mask = localMask;
        }

        /// <summary>
        /// True when the masked bits of the read data equal the masked value.
        /// </summary>
        public bool CheckMatch(S testData)
        {
            ulong localMask = Convert.ToUInt64(mask);
            return (Convert.ToUInt64(testData) & localMask) == (Convert.ToUInt64(value) & localMask);
        }

        public override bool Equals(object obj)
        {
            IoDataEntry<S> other = obj as IoDataEntry<S>;
            return !ReferenceEquals(other, null) && location == other.location
                && value.CompareTo(other.value) == 0 && mask.CompareTo(other.mask) == 0;
        }

        public override int GetHashCode()
        {
            return location.GetHashCode() ^ value.GetHashCode() ^ mask.GetHashCode();
        }
    }

    /// <summary>
    /// The I/O data of one setting value (the generic counterpart of MsrSettingsInitData): the
    /// locations to write, each with its AND mask (the setting's bits) and OR mask (their value).
    /// </summary>
    public class IoSettingsInitData<S> where S : struct, IComparable
    {
        public List<IoDataEntry<S>> hwValueEntries = new List<IoDataEntry<S>>();

        public uint[] Locations
        {
            get { return hwValueEntries.ConvertAll(e => e.location).ToArray(); }
        }

        public S[] AndMasks
        {
            get { return hwValueEntries.ConvertAll(e => e.mask).ToArray(); }
        }

        public S[] OrMasks
        {
            get { return hwValueEntries.ConvertAll(e => (S)TypeHelperFunctions.ConvertNumericIComparable(typeof(S), Convert.ToUInt64(e.value) & Convert.ToUInt64(e.mask))).ToArray(); }
        }

        /// <summary>
        /// Equal when both hold equal entries in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            IoSettingsInitData<S> other = obj as IoSettingsInitData<S>;
            if (other == null || other.hwValueEntries.Count != hwValueEntries.Count)
                return false;
            for (int i = 0; i < hwValueEntries.Count; i++)
            {
                if (!hwValueEntries[i].Equals(other.hwValueEntries[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 0;
            foreach (IoDataEntry<S> entry in hwValueEntries)
                hash ^= entry.GetHashCode();
            return hash;
        }
    }
}
