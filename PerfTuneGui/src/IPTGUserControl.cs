/*
 * Base user control holding shared visual state (hover, checked, depressed) plus an optional
 * proposed-parameter delegation. Setting any of the three state flags repaints the control at
 * once, and changing Checked also notifies OnCheckedChange subscribers, but only when the value
 * really differs. Dispose runs base disposal and then, at most once, Disconnect, which derived
 * classes may override to release their own parameters; ResetControl forwards to the delegation
 * when one exists.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Client;


namespace PerfTuneGui
{
    public class IPTGUserControl : UserControl, IDisposable
    {
        #region Class Members
        bool m_Hover;
        bool m_Checked;
        bool m_Depressed;
        bool m_Disposed;
        PerfTuneClient m_Client;
        private Delegate<bool> onCheckedChange;
        #endregion


        #region Class Properties
        public PerfTuneClient Client
        {
            get
            {
                return m_Client;
            }
            set
            {
                m_Client = value;
            }
        }


        public bool Hover
        {
            get
            {
                return m_Hover;
            }
            set
            {
                m_Hover = value;
                this.Refresh();
            }
        }


        public bool Checked
        {
            get
            {
                return m_Checked;
            }
            set
            {
                bool old = m_Checked;
                m_Checked = value;
                // Subscribers fire only on a real change, so setting true twice raises one
                // notification, while the repaint below happens on every assignment.
                if ((onCheckedChange != null) && (old != m_Checked))
                {
                    onCheckedChange(this,m_Checked);
                }
                this.Refresh();
            }
        }

        public delegate void Delegate<T>(IPTGUserControl sender, T new_value);

        /// <summary>
        /// Selects which value ResetControl restores; it is passed unchanged to the delegation.
        /// </summary>
        public enum ResetControlOperations
        {
            CurrentValue = 0,
            ProposedValue = 1
        };




        // subscribe to this event to be notified when Checked changes
        public event Delegate<bool> OnCheckedChange
        {
            // Handlers are stored in the private field so the Checked setter can invoke them
            // directly.
            add { lock (this) { onCheckedChange += value; } }
            remove { lock (this) { onCheckedChange -= value; } }
        }





        public bool Depressed
        {
            get
            {
                return m_Depressed;
            }
            set
            {
                m_Depressed = value;
                this.Refresh();
            }
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // _UserControl
            //
            this.BackColor = Color.Transparent;
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.Name = "_UserControl";
            this.ResumeLayout(false);
        }


        #endregion

        public IPTGUserControl()
        {
        }

        #region Debug Trace
        protected void DebugTrace(string Format, params object[] TraceParameters)
        {
        }
        #endregion

        #region IDisposable Members

        private object m_Lock = new object();

        /// <summary>
        /// Base disposal runs on every call, but the flag tested under m_Lock lets only the first
        /// call reach Disconnect, so a second Dispose does not disconnect again.
        /// </summary>
        public void Dispose()
        {
            base.Dispose();

            lock (m_Lock)
            {
                if (m_Disposed)
                    return;
                m_Disposed = true;
            }

            Disconnect();
        }

        #endregion

        protected ParameterDelegation m_Proposed_StandardSettingParameter;
        public IParameterInput m_InParameter;
        public IParameterReader m_ROParameter;

        #region IDisposable Members

        /// <summary>
        /// Disconnects and disposes the delegation, then clears the field so repeated calls do
        /// nothing and ResetControl skips it.
        /// </summary>
        public virtual void Disconnect()
        {
            if (m_Proposed_StandardSettingParameter != null)
            {
                m_Proposed_StandardSettingParameter.Disconnect();
                m_Proposed_StandardSettingParameter.Dispose();
                m_Proposed_StandardSettingParameter = null;
            }
        }
        #endregion

        /// <summary>
        /// Base class always assume a 'proposed' member and DB value that are the same as parameter's.
        /// The client (the derrived class) is responsible for overide for different behavior
        /// </summary>
        public virtual void ResetControl(ResetControlOperations operation)
        {
            // Without a delegation the reset does nothing; derived controls override this to
            // handle other cases.
            if (m_Proposed_StandardSettingParameter != null)
                m_Proposed_StandardSettingParameter.ResetControl(operation);
        }
    }
}
