using System;
using System.Windows.Forms;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// WinForms counterpart: notifications are marshalled onto the thread that owns the control
    /// before being raised.
    /// </summary>
    public class ManualTuneInputEventHandlerWinForm:ManualTuneInputEventHandler
    {
        public readonly System.Windows.Forms.Control Control;

        public ManualTuneInputEventHandlerWinForm(
            PerfTuneClient client,
            Intel.PerfTune.Public.IManualTuneInput manual_tune_input,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IManualTuneInput, DirtyFlags> dirty_flags_callback,
            System.Windows.Forms.Control control
            )
            : base(client, manual_tune_input, dirty_flags_callback)
        {
            // Every notification goes through this control's BeginInvoke, so a null control is
            // rejected here.
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
        }

        public delegate void DelegateDirtyFlagsChanged(ManualTuneInputEventHandlerWinForm sender, DirtyFlags new_value);

        public event DelegateDirtyFlagsChanged OnDirtyFlagsChanged;

        public override void ManualTune_OnDirtyFlagsChanged(Intel.PerfTune.Public.IManualTuneInput sender, DirtyFlags new_value)
        {
            // The order must match the delegate's parameters (sender, then new_value), because
            // BeginInvoke passes them positionally.
            object[] p = { sender, new_value };

            try
            {
                // Posts to the control's thread and returns at once. Control.BeginInvoke can throw
                // when the control has no window handle, for example after disposal.
                Control.BeginInvoke(
                new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IManualTuneInput, DirtyFlags>(ContextSwitch_OnDirtyFlagsChanged),
                p);
            }
            catch
            {
                //Do not log this exception since this call is from PTS and can cause log to grow exponentially
                //e.g. If we are not able to call back into GUI there may be an exception (assembly bind exception)
                //and the system might get into a loop.
            }
        }

        /// <summary>
        /// Runs on the control's thread. The base callback gets the original sender, and the event
        /// gets this handler.
        /// </summary>
        protected void ContextSwitch_OnDirtyFlagsChanged(Intel.PerfTune.Public.IManualTuneInput sender, DirtyFlags new_value)
        {
            if (DelegateOnDirtyFlagsChanged != null)
            {
                DelegateOnDirtyFlagsChanged.Invoke(sender, new_value);
            }
            if (OnDirtyFlagsChanged != null)
            {
                OnDirtyFlagsChanged.Invoke(this, new_value);
            }
        }
    }
}
