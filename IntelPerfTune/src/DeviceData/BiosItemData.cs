/*
 * Maps the values of a BIOS setting to BIOS entry numbers through the inherited settings table.
 * The loaders record the data and implementation types and pick the default and boot values by
 * entry. A read sends one read message and decodes the entry number it gets back, and a commit
 * sends the entry number of the requested value. The table has to be filled before
 * LoadDefaultSetting, LoadValueAtBoot or decoding, since each of them looks entries up in it.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// A BIOS setting: a discrete table of (BIOS entry number, value) pairs. The setting takes
    /// effect at the next boot, so it is committed and not applied.
    /// </summary>
    public class BiosItemData<T> : GenericSettingItemData<ushort, T>, ISettingItemData<T> where T : struct, IComparable
    {
        protected BiosDataType m_BiosDataType;
        protected BiosImplementationType m_BiosImplementationType;

        public BiosItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired)
            : base(idOfItem, valueWritable, rebootRequired, SettingModes.Discrete)
        {
            // Only commit is enabled; ApplySupported stays false from the base, though
            // GetApplyMessage still yields a commit message.
            m_CommitSupported = valueWritable;
        }

        public void LoadBiosDataType(BiosDataType dataType)
        {
            m_BiosDataType = dataType;
        }

        public void LoadBiosImplementationType(BiosImplementationType implementationType)
        {
            m_BiosImplementationType = implementationType;
        }

        /// <summary>
        /// The system default is the value of the given table entry.
        /// </summary>
        public void LoadDefaultSetting(ushort entry)
        {
            // Throws DeviceNotPresentException when entry is not in the table, and the default is
            // then left unchanged.
            m_SystemDefaultValue = _GetValueOfEntry(entry);
        }

        public void LoadValueAtBoot(ushort entry)
        {
            m_ValueOnBoot = _GetValueOfEntry(entry);
        }

        private T _GetValueOfEntry(ushort entry)
        {
            // Linear scan under m_Lock; when entry numbers repeat, the first pair in table order
            // wins.
            lock (m_Lock)
            {
                foreach (GenericValueDataPair pair in m_Settings)
                {
                    if (pair.GenericSettingHardwareData == entry)
                        return pair.Value;
                }
            }
            // Reached only when no pair matched, after the lock has been released.
            throw new DeviceNotPresentException("BIOS entry " + entry + " is not in the settings table of " + m_BiosImplementationType);
        }

        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return new List<IHardwareCommandMessage>();
        }

        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // The implementation type, narrowed to a byte, is the only setting input the read
            // message gets.
            return new List<IHardwareCommandMessage> { new BiosSettingReadCommandMessage((byte)m_BiosImplementationType, hwResponse, exceptionContext) };
        }

        public override List<IHardwareCommandMessage> GetApplyMessage(T appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetCommitMessage(appliedSetting, hwResponse, exceptionContext);
        }

        public override List<IHardwareCommandMessage> GetCommitMessage(T commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // GetInstance supplies the table pair for the value, and the write message carries
            // that pair's entry number, not the value itself.
            ushort entry = GetInstance(commitSetting).GenericSettingHardwareData;
            return new List<IHardwareCommandMessage> { new BiosSettingWriteCommandMessage((byte)m_BiosImplementationType, entry, hwResponse, exceptionContext) };
        }

        /// <summary>
        /// The read reply is the entry number (UInt16).
        /// </summary>
        public override T GetValueFromData(object hardwareData)
        {
            // Unboxes to ushort, so the reply must be a boxed UInt16, which is then mapped back
            // through the table; for example, entry 2 paired with value 1 yields 1.
            return _GetValueOfEntry((ushort)hardwareData);
        }

        public override object Clone()
        {
            BiosItemData<T> clone = new BiosItemData<T>(IdOfItem, IsValueWritable, IsRebootRequired);
            lock (m_Lock)
            {
                foreach (GenericValueDataPair pair in m_Settings)
                    clone.m_Settings.Add(new GenericValueDataPair(pair.GenericSettingHardwareData, pair.Value));
            }
            // The current value is not copied, so the clone holds default(T) until it is read.
            clone.m_BiosDataType = m_BiosDataType;
            clone.m_BiosImplementationType = m_BiosImplementationType;
            clone.m_SystemDefaultValue = m_SystemDefaultValue;
            clone.m_ValueOnBoot = m_ValueOnBoot;
            return clone;
        }
    }
}
