using System;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// Listens to the dirty flags of a remote IManualTuneInput and hands each change to the
    /// callback. Deriving from MarshalByRefObject lets the service call back into this instance;
    /// the WinForms and WPF subclasses move the call onto their UI thread.
    /// </summary>
    public class ManualTuneInputEventHandler : MarshalByRefObject, IDisposable
    {
        protected readonly PerfTuneClient m_Client;

        protected IManualTuneInput m_ManualTuneInput;

        protected Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IManualTuneInput, DirtyFlags> DelegateOnDirtyFlagsChanged;

        public ManualTuneInputEventHandler(PerfTuneClient client, IManualTuneInput manual_tune_input, Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IManualTuneInput, DirtyFlags> dirty_flags_callback)
        {
            m_Client = client;
            m_ManualTuneInput = manual_tune_input;
            DelegateOnDirtyFlagsChanged = dirty_flags_callback;
            m_ManualTuneInput.OnDirtyFlagsChanged += new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IManualTuneInput, DirtyFlags>(ManualTune_OnDirtyFlagsChanged);
        }

        public virtual void ManualTune_OnDirtyFlagsChanged(IManualTuneInput sender, DirtyFlags new_value)
        {
            if (DelegateOnDirtyFlagsChanged != null)
            {
                DelegateOnDirtyFlagsChanged(sender, new_value);
            }
        }

        /// <summary>
        /// Unsubscribes while the client is still connected; a lost server needs no unsubscribing.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_ManualTuneInput != null && m_Client != null && m_Client.IsConnected)
            {
                try
                {
                    m_ManualTuneInput.OnDirtyFlagsChanged -= new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IManualTuneInput, DirtyFlags>(ManualTune_OnDirtyFlagsChanged);
                }
                catch { }
            }
            m_ManualTuneInput = null;
            DelegateOnDirtyFlagsChanged = null;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
