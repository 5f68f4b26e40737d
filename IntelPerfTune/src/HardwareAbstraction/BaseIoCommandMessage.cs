namespace Intel.PerfTune.HardwareAbstraction
{
    /// <summary>
    /// Abstraction layer for messaging port, index/data port and memory-mapped IO commands.
    /// </summary>
    public abstract class BaseIoCommandMessage : BaseHardwareCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected ChipsetAccessLib.IoControlClass m_Io;

        /// <summary>
        /// Width of one access in bytes (1, 2 or 4).
        /// </summary>
        protected uint? m_DataWidthInBytes = null;

        public override Intel.PerfTune.CommonDefs.EventId Id
        {
            set { base.Id = value; _CheckAndSetMemberInitialization(); }
        }

        public override HardwareCommandResponse ResponseHandler
        {
            set { base.ResponseHandler = value; _CheckAndSetMemberInitialization(); }
        }

        public BaseIoCommandMessage(uint dataWidthInBytes, HardwareCommandResponse cmdResponse, object exceptionContext)
            : base(exceptionContext)
        {
            m_Io = new ChipsetAccessLib.IoControlClass();
            m_DataWidthInBytes = dataWidthInBytes;
            m_MessageId = Intel.PerfTune.CommonDefs.EventIdGenerator.GenerateEventId();
            m_ResponseMethod = cmdResponse;
            m_DeviceReady = true; // addresses and values are handled in derived classes
        }

        // Check that we have both an ID and a response, which is required.
        protected virtual bool _CheckAndSetMemberInitialization()
        {
            m_DeviceReady = (m_ResponseMethod != null) && (m_MessageId != null) && (m_Io != null);
            return m_DeviceReady;
        }
    }
}
