namespace Intel.PerfTune.HardwareAbstraction
{
    /// <summary>
    /// Abstraction layer for messaging MSR Read/Write commands.
    /// </summary>
    public abstract class BaseMsrCommandMessage: BaseHardwareCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected ChipsetAccessLib.MsrControlClass m_Msr;

        public override Intel.PerfTune.CommonDefs.EventId Id
        {
            set { base.Id = value; _CheckAndSetMemberInitialization(); }
        }

        public override HardwareCommandResponse ResponseHandler
        {
            set { base.ResponseHandler = value; _CheckAndSetMemberInitialization(); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmdResponse"></param>
        /// <param name="exceptionContext"></param>
        public BaseMsrCommandMessage(HardwareCommandResponse cmdResponse, object exceptionContext): base (exceptionContext)
        {
            m_Msr = new ChipsetAccessLib.MsrControlClass();
            m_MessageId = Intel.PerfTune.CommonDefs.EventIdGenerator.GenerateEventId();
            m_ResponseMethod = cmdResponse; // Ignore setting a default response if none is provided
            // This starts out ready even when cmdResponse is null. Only setting Id or
            // ResponseHandler later runs the full check.
            m_DeviceReady = true; // Msr object, address, and values are handled in derived classes
        }

        // Check that we have both an ID and a response, which is required.
        protected virtual bool _CheckAndSetMemberInitialization() {
            if ((m_ResponseMethod != null) && (m_MessageId != null) && (m_Msr != null))
            {
                m_DeviceReady = true;
            }
            else
            {
                m_DeviceReady = false;
            } 

            return m_DeviceReady;
        }
      
    }// End class BaseMsrCommandMessage

}
