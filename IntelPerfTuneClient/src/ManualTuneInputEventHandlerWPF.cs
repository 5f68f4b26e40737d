/*
 * Passes dirty-flag change notifications from a manual tune input onto the WPF control's
 * dispatcher thread and raises them there. ManualTune_OnDirtyFlagsChanged queues
 * ContextSwitch_OnDirtyFlagsChanged through Control.Dispatcher.BeginInvoke at Normal priority, so
 * the notifying thread returns without waiting for the UI. On the dispatcher thread,
 * DelegateOnDirtyFlagsChanged gets the original input as sender, then OnDirtyFlagsChanged
 * subscribers get this handler.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Client
{
    public class ManualTuneInputEventHandlerWPF : ManualTuneInputEventHandler
    {
        public readonly System.Windows.Controls.Control Control;

        public ManualTuneInputEventHandlerWPF(PerfTuneClient ptc, IManualTuneInput input, Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IManualTuneInput, DirtyFlags> dirty_flags_callback, System.Windows.Controls.Control control)
            : base(ptc, input, dirty_flags_callback)
        {
            // Control is used by every notification, so a null control is rejected here rather
            // than failing later inside the swallowed try block.
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
        }

        public delegate void DelegateDirtyFlagsChanged(ManualTuneInputEventHandlerWPF sender, DirtyFlags new_value);

        public event DelegateDirtyFlagsChanged OnDirtyFlagsChanged;

        protected void ContextSwitch_OnDirtyFlagsChanged(Intel.PerfTune.Public.IManualTuneInput sender, DirtyFlags new_value)
        {
            // The delegate runs before the typed event, so its subscribers see each change first.
            if (DelegateOnDirtyFlagsChanged != null)
            {
                DelegateOnDirtyFlagsChanged.Invoke(sender, new_value);
            }
            if (OnDirtyFlagsChanged != null)
            {
                OnDirtyFlagsChanged.Invoke(this, new_value);
            }
        }

        public override void ManualTune_OnDirtyFlagsChanged(Intel.PerfTune.Public.IManualTuneInput sender, DirtyFlags new_value)
        {
            // Any exception from queuing is discarded, so that notification is dropped without
            // reaching the caller.
            try
            {
                Control.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IManualTuneInput, DirtyFlags>(ContextSwitch_OnDirtyFlagsChanged), sender, new_value);
            }
            catch
            {
            }
        }
    }
}
