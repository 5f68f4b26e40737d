/*
 * Command messages that read or write one item's Current slot in the disk store through
 * DiskStoreDevice. Each message gets an event id, a response callback and an item id at
 * construction. When processed, it reports through
 * HardwareCommandProcessor.RespondWithContextSwitch with an error code, a value and any exception.
 * A read reports the stored value, which is null when none is stored; a write reports a Boolean
 * success flag.
 */
using System;

using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.HardwareAbstraction.Properties;

namespace Intel.PerfTune.HardwareAbstraction
{
    /// <summary>
    /// Shared construction for the disk store read and write messages; the item id chooses which
    /// stored slot key is used.
    /// </summary>
    public abstract class DiskStoreCommandMessage : BaseHardwareCommandMessage
    {
        protected ItemId m_ItemId;
        
        public DiskStoreCommandMessage(ItemId itemId, HardwareCommandResponse cmdResponse, object exception_context)
            : base(exception_context)
        {
            this.m_MessageId = EventIdGenerator.GenerateEventId();
            this.m_ResponseMethod = cmdResponse;
            this.m_ItemId = itemId;
            // The ready flag is set true here, so the not-ready branches below run only if the
            // flag is changed after construction.
            this.m_DeviceReady = true;
        }
    }

    public class DiskStoreReadCommandMessage<T> : DiskStoreCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor where T : IComparable
    {
        public DiskStoreReadCommandMessage(ItemId item_id, HardwareCommandResponse cmdResponse, object exceptionContext)
            : base(item_id, cmdResponse, exceptionContext) { }

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes error = ErrorTypes.ErrorNone;
            IComparable value = null;
            Exception exception = null;


            if (m_DeviceReady)
            {
                try
                {
                    // Returns null when the item has no Current value stored; that null goes back
                    // to the caller with ErrorNone.
                    value = DiskStoreDevice.ReadCurrentValue(m_ItemId);
                }
                catch (Exception ex)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.AppendFormat(Resources.FAIL_LoadTableFromDisk, DiskStoreDevice.DiskStoreFileName);
                    error = ErrorTypes.ErrorDeviceUnavailable;
                    // Any store failure, including the HardwareException DiskStoreDevice raises
                    // itself, is wrapped again and reported as ErrorDeviceUnavailable.
                    exception = new HardwareException(sb.ToString(), ex);
                }
            }
            else
            {
                error = ErrorTypes.ErrorComponent;
                exception = new HardwareException("Disk device is not ready");
            }

		    // A response is sent on every path, so each processed message produces exactly one
		    // callback.
		    HardwareCommandProcessor.RespondWithContextSwitch
			(
                m_ResponseMethod,
				this,
				m_MessageId.Value,
				error,
				value,
				exception
		    );
	    }
    }

    public class DiskStoreWriteCommandMessage<T> : DiskStoreCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor where T : IComparable
    {
        /// <summary>
        /// The value to persist, held from construction until the message is processed.
        /// </summary>
        protected T m_Value;
        public DiskStoreWriteCommandMessage(ItemId item_id, T value, HardwareCommandResponse cmdResponse, object exceptionContext)
            : base(item_id, cmdResponse, exceptionContext)
        {
            m_Value = value;
        }
        
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes error = ErrorTypes.ErrorNone;
            IComparable value = null;
            Exception exception = null;


            if (m_DeviceReady)
            {
                try
                {
                    // A null value leaves the file untouched and still counts as success.
                    DiskStoreDevice.StoreCurrentValue(m_ItemId, m_Value);
                }
                catch (Exception ex)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.AppendFormat(Resources.FAIL_LoadTableFromDisk, DiskStoreDevice.DiskStoreFileName);
                    error = ErrorTypes.ErrorDeviceUnavailable;
                    exception = new HardwareException(sb.ToString(), ex);
                }
            }
            else
            {
                error = ErrorTypes.ErrorComponent;
                exception = new HardwareException("Disk device is not ready");
            }
            // The reported value is a boxed Boolean: true when the store raised no error,
            // otherwise false.
            value = (error==ErrorTypes.ErrorNone);
            HardwareCommandProcessor.RespondWithContextSwitch
            (
                m_ResponseMethod,
                this,
                m_MessageId.Value,
                error,
                value,
                exception
            );
        }
    }
}
