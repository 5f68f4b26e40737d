using System;

using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;

namespace PerfTuneGui
{
    // Write a base class for forming delegate relationships between 
    // Platform Tuning Parameters and related controls. The main aim is to
    // have consistent initialization and HRESULT Event handling, as well as
    // reentrancy, so the derived classes can be leaner.
    public abstract class ParameterDelegation : IDisposable
    {
        /// <summary>
        /// Shared by derived classes to guard m_Disposed.
        /// </summary>
        protected object m_Lock = new object();
        /// <summary>
        /// Written under m_Lock by the derived Dispose overrides.
        /// </summary>
        protected bool m_Disposed = false;

        public abstract void
            ResetControl(IPTGUserControl.ResetControlOperations operation);

        // Default implementation just disconnects but could be overridden to provide
        // any behavior deemed necessary.
        public virtual void Dispose()
        {
            // Virtual dispatch, so a derived class's Disconnect runs here even when called from
            // its own Dispose override.
            this.Disconnect();
        }

        // Default implementation does nothing but could be overridden to provide
        // any behavior deemed necessary.
        public virtual void Disconnect()
        { }

        /// <summary>
        /// The body is empty, so nothing is traced, but callers still pay for building the
        /// arguments.
        /// </summary>
        protected void DebugTrace(String Format, params object[] TraceParameters)
        {
        }
    }
}
