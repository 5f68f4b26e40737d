/*
 * Abstract base for hardware command messages that stores a device-ready flag, the response
 * callback, an optional message id and a context object handed to the exception handler when
 * processing fails. Its own ProcessHardwareCommand always throws, only changing the message text
 * by m_DeviceReady, so a message that does not re-implement it fails whenever it is processed.
 */
using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
    public abstract class BaseHardwareCommandMessage : IHardwareCommandMessage, IHardwareCommandProcessor
    {

        protected bool m_DeviceReady;
        protected HardwareCommandResponse m_ResponseMethod = null;
        protected EventId? m_MessageId = null;
        protected object m_ExceptionContext;

        internal BaseHardwareCommandMessage(object exceptionContext)
        {
            m_ExceptionContext = exceptionContext;
        }

        /// <summary>
        /// Reading Id before any assignment throws InvalidOperationException, because the nullable
        /// has no value.
        /// </summary>
        public virtual EventId Id { get { return m_MessageId.Value; } set { m_MessageId = value; } }
        public virtual HardwareCommandResponse ResponseHandler { set { m_ResponseMethod = value; } }

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            if (m_DeviceReady)
                throw new Exception("ProcessHardwareCommand must be implemented for this CommandMessage");
            else
                throw new Exception("Device not ready.  Regardless, ProcessHardwareCommand must be implemented for this CommandMessage");
        }

        public bool DeviceReady { get { return m_DeviceReady; } }
        public object ExceptionContext { get { return m_ExceptionContext; } }
    }
}
