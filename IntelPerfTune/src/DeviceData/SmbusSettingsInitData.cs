using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// Completely describes the single byte read-modify-write messages (base on index) required of an SMBus Block operation
    /// </summary>
    public class SmbusBlockSettingsInitData
    {
        public List<SmbusBlockSetting> settings;
        public Byte m_SmbusCommand;

        public SmbusBlockSettingsInitData()
        {
            settings = new List<SmbusBlockSetting>();
        }

        /// <summary>
        /// The collection has to be a List&lt;SmbusBlockSetting&gt; or the cast throws. The list is
        /// shared with the caller, not copied.
        /// </summary>
        public SmbusBlockSettingsInitData(ICollection<SmbusBlockSetting> initSettings)
            : this()
        {
            settings = (List<SmbusBlockSetting>)initSettings;
        }

        /// <summary>
        /// The three arrays are read in parallel, and IndexArray sets the count. If either mask
        /// array is shorter, the loop throws IndexOutOfRangeException. CopyTo throws if an element
        /// does not fit in a Byte.
        /// </summary>
        public SmbusBlockSettingsInitData(Array IndexArray, Array AndMasks, Array OrMasks)
            : this()
        {
            Byte[] index = new Byte[IndexArray.Length];
            Byte[] andMask = new Byte[AndMasks.Length];
            Byte[] orMask = new Byte[OrMasks.Length];
            IndexArray.CopyTo(index, 0);
            AndMasks.CopyTo(andMask, 0);
            OrMasks.CopyTo(orMask, 0);

            for (int i = 0; i < IndexArray.Length; i++)
            { settings.Add(new SmbusBlockSetting(index[i], andMask[i], orMask[i])); } //End For
        }

        /// <summary>
        /// Any nonzero element of IgnoreOnReadArray marks that setting as ignored on read. This
        /// array also has to be at least as long as IndexArray.
        /// </summary>
        public SmbusBlockSettingsInitData(Array IndexArray, Array AndMasks, Array OrMasks, Array IgnoreOnReadArray) : this() {
            Byte[] index = new Byte[IndexArray.Length];
            Byte[] andMask = new Byte[AndMasks.Length];
            Byte[] orMask = new Byte[OrMasks.Length];
            int[] ignoreIndex = new int[IgnoreOnReadArray.Length];

            IndexArray.CopyTo(index, 0);
            AndMasks.CopyTo(andMask, 0);
            OrMasks.CopyTo(orMask, 0);
            IgnoreOnReadArray.CopyTo(ignoreIndex, 0);

            for (int i = 0; i < IndexArray.Length; i++) {
                settings.Add(new SmbusBlockSetting(index[i], andMask[i], orMask[i], System.Convert.ToBoolean(ignoreIndex[i])));
            }
        }

        /// <summary>
        /// Each getter builds a new array on every call, so writing into the result never changes
        /// the settings.
        /// </summary>
        public Byte[] Indexes
        {
            get
            {
                Byte[] value = new Byte[settings.Count];
                for (int i = 0; i < settings.Count; i++)
                {
                    value[i] = settings[i].index;
                }
                return value;
            }
        }

        public Byte[] AndMasks
        {
            get
            {
                Byte[] value = new Byte[settings.Count];
                for (int i = 0; i < settings.Count; i++)
                {
                    value[i] = settings[i].andMask;
                }
                return value;
            }
        }

        public Byte[] OrMasks
        {
            get
            {
                Byte[] value = new Byte[settings.Count];
                for (int i = 0; i < settings.Count; i++)
                {
                    value[i] = settings[i].orMask;
                }
                return value;
            }
        }

        /// <summary>
        /// The hash uses the setting count and m_SmbusCommand, both of which Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            int result;
            result = settings.Count;
            result ^= m_SmbusCommand.GetHashCode();
            return result;
        }

        /// <summary>
        /// Settings are compared one by one in order. The same settings in a different order are
        /// not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            SmbusBlockSettingsInitData temp = obj as SmbusBlockSettingsInitData;
            if ((object)temp == null)
            {
                return false;
            }
            if (this.m_SmbusCommand != temp.m_SmbusCommand)
            {
                return false;
            }
            if (this.settings.Count == temp.settings.Count)
            {
                for (int i = 0; i < this.settings.Count; i++)
                {
                    if (this.settings[i] != temp.settings[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the SmbusBlockSettingsInitData objects are equal.
        /// </summary>
        /// <param name="a">First SmbusBlockSettingsInitData object to compare.</param>
        /// <param name="b">Second SmbusBlockSettingsInitData object to compare.</param>
        /// <returns>Value if true if the two are equal.</returns>
        public static bool operator ==(SmbusBlockSettingsInitData a, SmbusBlockSettingsInitData b)
        {
            return object.Equals(a, b);
        }

        /// <summary>
        /// Determines whether the two SmbusBlockSettingsInitData objects are not equal.
        /// </summary>
        /// <param name="a">First SmbusBlockSettingsInitData object to compare.</param>
        /// <param name="b">Second SmbusBlockSettingsInitData object to compare.</param>
        /// <returns>Value if true if the two are not equal</returns>
        public static bool operator !=(SmbusBlockSettingsInitData a, SmbusBlockSettingsInitData b)
        {
            return !object.Equals(a, b);
        }
    }

    /// <summary>
    /// Completely describes the read-modify-write messages required by the SMBus Byte and SMBus Word operations.
    /// Typically there are multiple commands required for a setting, which helps to describe why the underlying type is a List.
    /// </summary>
    /// <typeparam name="T">Either Byte or Ushort Type</typeparam>
    public class SmbusSettingsInitData<T>
    {
        public List<SmbusSetting<T>> settings;

        public SmbusSettingsInitData()
        {
            settings = new List<SmbusSetting<T>>();
        }

        /// <summary>
        /// The collection has to be a List&lt;SmbusSetting&lt;T&gt;&gt; or the cast throws. The
        /// list is shared, not copied.
        /// </summary>
        public SmbusSettingsInitData(ICollection<SmbusSetting<T>> initSettings)
            : this()
        {
            settings = (List<SmbusSetting<T>>)initSettings;
        }

        public List<Byte> SmbusCommand
        {
            get
            {
                List<Byte> value = new List<Byte>();
                for (int i = 0; i < settings.Count; i++)
                {
                    value.Add(settings[i].smbusCommand);
                } //End For (int i = 0
                return value;
            }
        }
        public List<T> AndMask
        {
            get
            {
                List<T> value = new List<T>();
                for (int i = 0; i < settings.Count; i++)
                {
                    value.Add(settings[i].andMask);
                } //End For (int i = 0
                return value;
            }
        }

        public List<T> OrMask
        {
            get
            {
                List<T> value = new List<T>();
                for (int i = 0; i < settings.Count; i++)
                {
                    value.Add(settings[i].orMask);
                } //End For (int i = 0
                return value;
            }
        }

        /// <summary>
        /// Hashes the setting count, which Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return settings.Count;
        }     

        /// <summary>
        /// Settings are compared one by one in order, as SmbusBlockSettingsInitData compares them.
        /// </summary>
        public override bool Equals(object obj)
        {
            SmbusSettingsInitData<T> temp = obj as SmbusSettingsInitData<T>;
            return (object)temp != null && this.settings.SequenceEqual(temp.settings);
        }

        /// <summary>
        /// Determines whether the SmbusSettingsInitData<T> objects are equal.
        /// </summary>
        /// <param name="a">First SmbusSettingsInitData<T> object to compare.</param>
        /// <param name="b">Second SmbusSettingsInitData<T> object to compare.</param>
        /// <returns>Value if true if the two are equal.</returns>
        public static bool operator ==(SmbusSettingsInitData<T> a, SmbusSettingsInitData<T> b)
        {
            return object.Equals(a, b);
        }

        /// <summary>
        /// Determines whether the two SmbusSettingsInitData<T> objects are not equal.
        /// </summary>
        /// <param name="a">First SmbusSettingsInitData<T> object to compare.</param>
        /// <param name="b">Second SmbusSettingsInitData<T> object to compare.</param>
        /// <returns>Value if true if the two are not equal</returns>
        public static bool operator !=(SmbusSettingsInitData<T> a, SmbusSettingsInitData<T> b)
        {
            return !object.Equals(a, b);
        }


    }
}
