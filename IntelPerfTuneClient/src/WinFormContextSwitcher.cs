using System;

namespace Intel.PerfTune.Client
{
    /// <summary>
    ///  Helper class for WinForm to call arbitrary EventHandler via context switch.</summary>
    ///  Usage example:  SomeClass.onchanged += new EventHandler(myWinForm.ContextSwitch_OnChanged);
    /// Sample impl: void ContextSwitch_OnChanged(object sender, EventArgs e) {WinFormContextSwitcher<Type1, Type2> swt = new WinFormContextSwitcher<Type1,Type2>(this,myWinForm.OnChanged);
    public class WinFormContextSwitcher<ST, DT>:System.MarshalByRefObject , IDisposable
    {

        
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<ST, DT> m_EventHandler;
        private System.Windows.Forms.Control m_Control;
        /// <summary>
        /// Constructs a context switcher. Control must be the WinForm that has the desired context while
        /// event_handler is the instance method that you want to call.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="event_handler"></param>
        public WinFormContextSwitcher(System.Windows.Forms.Control control, Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<ST, DT> event_handler)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            m_EventHandler = event_handler;
            m_Control = control;
        }

        public void OnEventFired(ST sender, DT data)
        {
            object[] p = { sender, data };

            try
            {
                m_Control.BeginInvoke(new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<ST, DT>(_OnContextSwitch), p);
            }
            catch (System.Exception e)
            {
                System.Diagnostics.EventLogEntryType type = System.Diagnostics.EventLogEntryType.Warning;
                string message = string.Format("Failed context switch for event({0}, {1})", sender.ToString(), data.ToString());
                System.Exception ex = e;
                Intel.Utilities.ExceptionHandling.Log(type, message, ex);
            }
        }

        private void _OnContextSwitch(ST sender, DT new_value)
        {
            if (m_EventHandler != null)
            {
                m_EventHandler(sender, new_value);
            }
            else
            {
                System.Diagnostics.EventLogEntryType type = System.Diagnostics.EventLogEntryType.Warning;
                string message = string.Format("No event handler for event({0}, {1})", sender.ToString(), new_value.ToString());
                Intel.Utilities.ExceptionHandling.Log(type, message, null);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            m_Control = null;
            m_EventHandler = null;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion
    }
}
