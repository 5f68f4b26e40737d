/*
 * Wraps one WinForms Button that fills the user control and passes its click and mouse events,
 * text, tooltip, alignment, dialog result and focus through to that inner button, so callers can
 * use the control as an IButtonControl. Connect binds a boolean parameter input through a
 * ButtonParameterDelegation kept in one field, and Disconnect releases it. The Paint handler
 * chooses the image key and text color from the Enabled, Checked and Hover state and from whether
 * focus is inside the control. The mouse enter and leave handlers keep Hover current.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;

namespace PerfTuneGui
{
    [System.ComponentModel.DefaultEvent("OnClick")]
    public partial class IPTGButton : PerfTuneGui.IPTGUserControl, System.Windows.Forms.IButtonControl
    {
        /// <summary>
        /// Holds the current binding; there is at most one, because Connect disposes the previous
        /// one before storing a new one.
        /// </summary>
        private IDisposable m_ButtonParameterDelegation;
        public event System.EventHandler Click
        {
            add { this.m_button.Click += value; }
            remove { this.m_button.Click -= value; }
        }
        public event MouseEventHandler MouseUp
        {
            add { this.Button.MouseUp += value; }
            remove { this.Button.MouseUp -= value; }
        }
        public event MouseEventHandler MouseDown
        {
            add { this.Button.MouseDown += value; }
            remove { this.Button.MouseDown -= value; }
        }

        public string LabelText
        {
            get { return this.m_button.Text; }
            set { this.m_button.Text = value; }
        }
        public string ToolTipText
        {
            get { return toolTips.GetToolTip(m_button); }
            set { toolTips.SetToolTip(m_button, value); }
        }
        public Button Button
        {
            get { return this.m_button; }
        }
        public ContentAlignment TextAlign
        {
            get { return this.m_button.TextAlign; }
            set { m_button.TextAlign = value; }
        }
        /// <summary>
        /// The setter also stores the list in m_imageListButtons, which Paint checks and Connect
        /// falls back to, then repaints so the new images appear at once.
        /// </summary>
        public ImageList imageListButtons
        {
            get
            {
                return this.m_button.ImageList;
            }
            set
            {
                m_imageListButtons = value;
                m_button.ImageList = value;
                this.Refresh();
            }
        }
        public DialogResult DialogResult
        {
            get { return m_button.DialogResult; }
            set { m_button.DialogResult = value; }
        }

        public IPTGButton()
        {
            this.InitializeComponent();
        }
        public IPTGButton(IContainer container)
        {
            container.Add(this);

            this.InitializeComponent();
        }

        /// <summary>
        /// Hover changes only here and in the leave handler; Paint reads it to pick the hover
        /// images.
        /// </summary>
        void m_button_MouseEnter(object sender, EventArgs e)
        {
            this.Hover = true;
        }

        void m_button_MouseLeave(object sender, EventArgs e)
        {
            this.Hover = false;
        }

        #region IButtonControl Members

        /// <summary>
        /// Focuses the inner button; ContainsFocus counts child controls, so Paint then shows the
        /// Focus or HoverAndFocus image.
        /// </summary>
        public bool Focus()
        {
            return Button.Focus();
        }


        /// <summary>
        /// Connects without alternate representations.
        /// </summary>
        public bool Connect<U>(PerfTuneClient client, string OffLabel, string OnLabel, U input)
            where U : IParameterInput<bool>
        {
            return Connect<U>(client, OffLabel, OnLabel, input, null);
        }

        /// <summary>
        /// Returns true only for non-null input; null input just shows OffLabel and keeps any
        /// existing binding. The shorter overload passes a null alternate-representation callback.
        /// </summary>
        public bool Connect<U>(PerfTuneClient client, string OffLabel, string OnLabel, U input, ParameterDelegation<bool>.DelegateGetAlternateRepresentations get_alternate_reps_method)
            where U : IParameterInput<bool>
        {
            if (input != null)
            {
                if (m_button.ImageList == null)
                {
                    // must be that the image list has not been set yet.
                    m_button.ImageList = m_imageListButtons;
                }
                if (m_ButtonParameterDelegation != null)
                {
                    m_ButtonParameterDelegation.Dispose();
                    m_ButtonParameterDelegation = null;
                }
                m_ButtonParameterDelegation = new ButtonParameterDelegation<IParameterInput<bool>>(client, OffLabel, OnLabel, input, this, get_alternate_reps_method);
                return true;
            }
            LabelText = OffLabel;
            return false;
        }

        public override void Disconnect()
        {
 	         base.Disconnect();

             if (m_ButtonParameterDelegation != null)
             {
                 m_ButtonParameterDelegation.Dispose();
                 m_ButtonParameterDelegation = null;
             }
        }

        #endregion

        /// <summary>
        /// Checks are made in priority order: disabled, then Checked, then Hover. Example: an
        /// enabled, unchecked button under the mouse whose inner button has focus gets white text
        /// and HoverAndFocus; with the mouse away it gets black text and Focus. Without an image
        /// list nothing changes.
        /// </summary>
        private void m_button_Paint(object sender, PaintEventArgs e)
        {
            if (m_imageListButtons == null)
            {
                return;
            }
            if (Enabled == false)
            {
                Button.ForeColor = Color.Black;
                Button.ImageKey = "Disabled";
                return;
            }
            if (Checked)
            {
                Button.ForeColor = Color.White;
                Button.ImageKey = "Depressed";
                return;
            }
            if (Hover)
            {
                Button.ForeColor = Color.White;
                    Button.ImageKey = this.ContainsFocus ? "HoverAndFocus" : "Hover";
            }
            else
            {
               Button.ForeColor = Color.Black;
               Button.ImageKey = this.ContainsFocus ? "Focus" : "Default";
            }

        }

        #region IButtonControl Members


        /// <summary>
        /// Forwarded so that default-button outlines and programmatic clicks act on the inner
        /// button and raise the Click handlers attached above.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            Button.NotifyDefault(value);
        }

        public void PerformClick()
        {
            Button.PerformClick();
        }

        #endregion

    }
}
