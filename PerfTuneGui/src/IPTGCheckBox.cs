namespace PerfTuneGui
{
    using Intel.GenericParameters.Input;
    using Intel.PerfTune.Client;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using PaintEventArgs = System.Windows.Forms.PaintEventArgs;

    /// <summary>
    /// A checkbox control that can be connected to a GenericParameters parameter.
    /// </summary>
    [DefaultEvent("OnClick")]
    public partial class IPTGCheckBox : IPTGUserControl
    {
        private System.IDisposable m_parameterDelegation;
        /// <summary>
        /// Gets or sets the text on the checkbox
        /// </summary>
        public string LabelText
        {
            get { return Button.Text; }
            set { Button.Text = value; }
        }

        /// <summary>
        /// Property to get the Button.
        /// </summary>
        public Button Button { get { return m_Button; } }

        /// <summary>
        /// Gets or sets the text to be displayed in a tooltip
        /// </summary>
        public string ToolTipText
        {
            get { return toolTips.GetToolTip(m_Button); }
            set { toolTips.SetToolTip(m_Button, value); }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public IPTGCheckBox()
            : base()
        {
            InitializeComponent();
            // Repaints so m_Button_Paint replaces the designer's "OnDefault" image with one that
            // matches the current state.
            Refresh();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">A different container for this control</param>
        public IPTGCheckBox(IContainer container)
            : base()
        {
            container.Add(this);
            InitializeComponent();
            Refresh();
        }

        /// <summary>
        /// Connect this control to GenericParameters.
        /// </summary>
        /// <typeparam name="U">the type of parameter the control is connecting to</typeparam>
        /// <param name="client">PerfTune client</param>
        /// <param name="input">PerfTune GenericParameter input interface for a certain group of parameters. Typically defines Perftune.Tuning, PerfTune.Monitoring or PerfTune.AutoTune</param>
        /// <returns>true if success</returns>
        public Boolean Connect<U>(PerfTuneClient client, U input)
            where U : IParameterInput<Boolean>
        {
            // A null input returns false and keeps any existing connection.
            if (input == null) return false;
            // Reconnecting disposes the old delegation first, so only one parameter drives the
            // button.
            if (m_parameterDelegation != null) { m_parameterDelegation.Dispose(); m_parameterDelegation = null; }
            // No alternate-representation method is passed for boolean parameters.
            m_parameterDelegation = new CheckBoxParameterDelegation<IParameterInput<Boolean>>(client, input, this, null);
            return true;
        }

        /// <summary>
        /// Disconnect the parameter from this control.
        /// </summary>
        public override void Disconnect()
        {
            base.Disconnect();
            if (m_parameterDelegation != null) { m_parameterDelegation.Dispose(); m_parameterDelegation = null; }
        }

        private void m_button_Click(object sender, EventArgs e)
        {
            // A click flips Checked, then raises this control's Click, which the parameter binding
            // listens to; the image follows on the next paint.
            this.Checked = !this.Checked;
            OnClick(e);
        }

        private void m_button_MouseEnter(object sender, EventArgs e)
        {
            this.Hover = true;
        }

        private void m_button_MouseLeave(object sender, EventArgs e)
        {
            this.Hover = false;
        }

        /// <summary>
        /// Depressed is cleared on MouseUp and Hover on MouseLeave. Pressing and dragging off the
        /// button leaves Depressed set with Hover false until release.
        /// </summary>
        private void m_Button_MouseDown(object sender, MouseEventArgs e)
        {
            this.Depressed = true;
        }


        private void m_Button_MouseUp(object sender, MouseEventArgs e)
        {
            this.Depressed = false;
        }

        /// <summary>
        /// Picks the image from the control's state on every paint. A disabled control takes
        /// priority over hover and press. Each key must match a name set on imageListCheckBox.
        /// </summary>
        private void m_Button_Paint(object sender, PaintEventArgs e)
        {
            if (!this.Enabled)
            {
                m_Button.ImageKey = (this.Checked) ? "OnDisabled" : "OffDisabled";
            }
            else if (this.Hover)
            {
                if (this.Depressed)
                {
                    m_Button.ImageKey = (this.Checked) ? "OnDepressed" : "OffDepressed";
                }
                else
                {
                    m_Button.ImageKey = (this.Checked) ? "OnHover" : "OffHover";
                }
            }
            else
            {
                if (this.Depressed)
                {
                    m_Button.ImageKey = (m_Button.Enabled) ? "OffDepressed" : "OffDisabled";
                }
                else
                {
                    m_Button.ImageKey = (this.Checked) ? "OnDefault" : "OffDefault";
                }
            }
        }
    }
}
