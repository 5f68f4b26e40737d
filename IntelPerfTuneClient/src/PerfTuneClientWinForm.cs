using System;

using System.Windows.Forms;

using Intel.PerfTune.Public;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// Specialized PerfTuneClient for WinForms applications
    /// </summary>
    /// <para>
    /// Context Switching (marshaling callbacks into the WinForms message-loop): the WinForms control's
    /// Control.BeginInvoke() is what is required from specialized classes.
    /// </para> 
    public class PerfTuneClientWinForm : PerfTuneClient
    {
        public readonly Control Control;

        /// <summary>
        /// The control must be non-null. Its thread receives every marshalled tuning-progress and
        /// disconnect notification.
        /// </summary>
        public PerfTuneClientWinForm(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.Control = control;
        }

        /// <summary>
        /// Called on the service's thread. The work is posted to the control's message loop and
        /// this method returns without waiting.
        /// </summary>
        public override void HandleOnAutoTuningProgress(IPerfTuneReader sender, AutoTuningProgress new_value)
        {
            // BeginInvoke takes the arguments as an object array. Their order must match the
            // delegate's parameters: sender, then value.
            object[] _objects = new object[] { sender, new_value };

            //Context swith to the GUI thread of the Control
            try
            {
                // Control.BeginInvoke throws if the control has no window handle yet or has been
                // disposed. The catch then drops the progress update.
                this.Control.BeginInvoke(
                    new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                    IPerfTuneReader,
                    AutoTuningProgress
                    >(_ContextSwitch_HandleOnAutoTuningProgress),
                    _objects
                    );
            }
            catch
            {
                //catch it, if application process is closing
            }
        }

        /// <summary>
        /// The disconnect notice is marshalled like progress. If posting fails, the base handler
        /// never sees the disconnect.
        /// </summary>
        public override void HandleOnServerDisconnect(IPerfTuneReader sender, DisconnectFlags disconnect_flags)
        {
            object[] _objects = new object[] { sender, disconnect_flags };

            //Context swith to the GUI thread of the Control
            try
            {
                this.Control.BeginInvoke(
                    new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged
                    <
                    IPerfTuneReader,
                    DisconnectFlags
                    >(_ContextSwitch_HandleOnServerDisconnect),
                    _objects
                    );
            }
            catch
            {
                //catch it, if application process is closing
            }
        }


        #region Context-Switching "wrappers"
        /// <summary>
        /// Runs on the control's thread, so the base handling and anything it raises execute there.
        /// </summary>
        protected void _ContextSwitch_HandleOnAutoTuningProgress(
            IPerfTuneReader sender, AutoTuningProgress new_value)
        {
            base.HandleOnAutoTuningProgress(sender, new_value);
        }

        protected void _ContextSwitch_HandleOnServerDisconnect(
            IPerfTuneReader sender, DisconnectFlags disconnect_flags)
        {
            base.HandleOnServerDisconnect(sender, disconnect_flags);
        }
        #endregion 

    }
}
