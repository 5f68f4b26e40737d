using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
    /// <summary>
    /// Shared setup for the BIOS setting messages: the setting is named by its implementation type
    /// and its value by the entry number of the BIOS table.
    /// </summary>
    public abstract class BaseBiosSettingCommandMessage : BaseHardwareCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected BiosAccessLib.BiosSettingControlClass m_BiosSettingControl;
        protected byte m_ImplementationType;

        public BaseBiosSettingCommandMessage(byte implementationType, HardwareCommandResponse cmdResponse, object exceptionContext)
            : base(exceptionContext)
        {
            m_BiosSettingControl = new BiosAccessLib.BiosSettingControlClass();
            m_ImplementationType = implementationType;
            m_MessageId = EventIdGenerator.GenerateEventId();
            m_ResponseMethod = cmdResponse;
            m_DeviceReady = true;
        }

        /// <summary>
        /// Reads or writes the setting; returns the reply value.
        /// </summary>
        protected abstract IComparable _AccessBios();

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;
            if (!m_DeviceReady)
            {
                errorType = ErrorTypes.DeviceNotReady;
                responseException = new HardwareException("Device not ready for BIOS setting access");
            }
            else
            {
                try
                {
                    responseData = _AccessBios();
                }
                catch (Exception e)
                {
                    errorType = ErrorTypes.HardwareException;
                    responseException = new HardwareException("Unable to perform the requested operation - " + GetType().Name, e);
                }
            }
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
    }

    /// <summary>
    /// Reads the entry of the setting that is active at the next boot; the reply is a UInt16.
    /// </summary>
    public class BiosSettingReadCommandMessage : BaseBiosSettingCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        public BiosSettingReadCommandMessage(byte implementationType, HardwareCommandResponse cmdResponse, object exceptionContext)
            : base(implementationType, cmdResponse, exceptionContext)
        { }

        protected override IComparable _AccessBios()
        {
            ushort entry;
            m_BiosSettingControl.ReadSetting(m_ImplementationType, out entry);
            return entry;
        }
    }

    /// <summary>
    /// Requests an entry of the setting for the next boot; the reply is true.
    /// </summary>
    public class BiosSettingWriteCommandMessage : BaseBiosSettingCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected ushort m_Entry;

        public BiosSettingWriteCommandMessage(byte implementationType, ushort entry, HardwareCommandResponse cmdResponse, object exceptionContext)
            : base(implementationType, cmdResponse, exceptionContext)
        {
            m_Entry = entry;
        }

        protected override IComparable _AccessBios()
        {
            m_BiosSettingControl.WriteSetting(m_ImplementationType, m_Entry);
            return true;
        }
    }
}
