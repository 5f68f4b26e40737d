/*
 * Backs an item by the disk store. The constructor loads the stored default and boot values, a
 * read sends one disk store read message, and apply and commit both send the same write message
 * with the new value. The typed methods do the work, and the ISettingItemData members cast and
 * forward to them.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.GenericParameters.ReadOnly;
using Intel.Utilities;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// An item kept in the disk store (DiskStore.bin): read, applied and committed through the
    /// disk store messages; default and boot values are those the store holds.
    /// </summary>
    public class DiskItemData<T> : BaseItemData<T>, ISettingItemData<T> where T : struct, IComparable
    {
        public DiskItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired)
            : base(idOfItem, valueWritable, rebootRequired, SettingModes.None, ParameterConstraintTypes.None)
        {
            // Apply and commit are both allowed exactly when the item is writable.
            m_ApplySupported = valueWritable;
            m_CommitSupported = valueWritable;
            // A null result leaves the default unset, so the base getters fall back to the current
            // value or to null.
            IComparable stored = DiskStoreDevice.ReadDefaultValue(idOfItem);
            if (stored != null)
                m_SystemDefaultValue = (T)TypeHelperFunctions.ConvertNumericIComparable(typeof(T), stored);
            stored = DiskStoreDevice.ReadValueAtBoot(idOfItem);
            if (stored != null)
                m_ValueOnBoot = (T)TypeHelperFunctions.ConvertNumericIComparable(typeof(T), stored);
        }

        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return new List<IHardwareCommandMessage>();
        }

        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // Only the item id is sent; GetValueFromData decodes the reply.
            return new List<IHardwareCommandMessage> { new DiskStoreReadCommandMessage<T>(IdOfItem, hwResponse, exceptionContext) };
        }

        public List<IHardwareCommandMessage> GetApplyMessage(T appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return new List<IHardwareCommandMessage> { new DiskStoreWriteCommandMessage<T>(IdOfItem, appliedSetting, hwResponse, exceptionContext) };
        }

        public List<IHardwareCommandMessage> GetCommitMessage(T commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // Commit and apply are the same write, so a committed value is written once.
            return GetApplyMessage(commitSetting, hwResponse, exceptionContext);
        }

        List<IHardwareCommandMessage> ISettingItemData.GetApplyMessage(object appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // The unboxing cast needs a boxed T; any other boxed type throws InvalidCastException.
            return GetApplyMessage((T)appliedSetting, hwResponse, exceptionContext);
        }

        List<IHardwareCommandMessage> ISettingItemData.GetCommitMessage(object commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetCommitMessage((T)commitSetting, hwResponse, exceptionContext);
        }

        /// <summary>
        /// The stored value converted to T; nothing stored yet reads as the default of T.
        /// </summary>
        public override T GetValueFromData(object hardwareData)
        {
            if (hardwareData == null)
                return default(T);
            // Non-null data is cast to IComparable and passed through ConvertNumericIComparable
            // for typeof(T) before unboxing.
            return (T)TypeHelperFunctions.ConvertNumericIComparable(typeof(T), (IComparable)hardwareData);
        }

        public override object Clone()
        {
            // Builds a fresh item, so the default and boot values are read again from the store
            // and the current value starts at default(T).
            return new DiskItemData<T>(IdOfItem, IsValueWritable, IsRebootRequired);
        }
    }
}
