/*
 * A radio-button style control that wraps a flat, docked Button and binds it to a parameter input.
 * Connect checks that the value this button stands for is allowed, then creates a
 * RadioButtonParameterDelegation that holds the binding. That binding is replaced on every
 * reconnect and released by Disconnect. The mouse handlers set Hover and Depressed, a click sets
 * Checked, and Paint turns those flags plus Enabled into one of eight image keys.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Intel.PerfTune.Client;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace PerfTuneGui
{
    [System.ComponentModel.DefaultEvent("OnClick")]
    public partial class IPTGRadioButton : IPTGUserControl
    {
        /// <summary>
        /// The active parameter binding, or null when none exists; at most one is held at a time.
        /// </summary>
        private IDisposable parameter_delegation;
        /// <summary>
        /// Text for RadioButton's label
        /// </summary>
        public string LabelText
        {
            get
            {
                return m_Button.Text;
            }
            set
            {
                m_Button.Text = value;
            }
        }

        /// <summary>
        /// Access for the Button underneath
        /// There are various places where we want to piggyback on this object (such as for tooltip purposes),
        /// so it's useful to have access
        /// </summary>
        public Button Button
        {
            get
            {
                return m_Button;
            }
        }

        public string ToolTipText
        {
            get
            {
                // The tooltip is attached to the inner button, not this control, because the
                // button fills the whole control and is what the mouse is over.
                return toolTips.GetToolTip(m_Button);
            }
            set
            {
                toolTips.SetToolTip(m_Button, value);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public IPTGRadioButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public IPTGRadioButton(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Connect to a parameter without alternate representations
        /// </summary>
        public bool Connect<T, U>(PerfTuneClient client, T CheckValue, U input)
            where U : IParameterInput<T>
            where T : IComparable
        {
            // Passing null means the delegation gets no alternate-representation method.
            return Connect<T, U>(client, CheckValue, input, null);
        }

        /// <summary>
        /// Connect to a parameter
        /// </summary>
        public bool Connect<T, U>(PerfTuneClient client, T CheckValue, U input, ParameterDelegation<T>.DelegateGetAlternateRepresentations get_alternate_reps_method)
            where U : IParameterInput<T>
            where T : IComparable
        {
            // A null input returns false before anything is disposed, so an existing binding stays
            // in place.
            if (input == null)
            {
                return false;
            }

            // The old binding is disposed before the value check, so a failed reconnect leaves the
            // control unbound rather than still tied to the previous input.
            if (parameter_delegation != null)
            {
                parameter_delegation.Dispose();
                parameter_delegation = null;
            }

            // Ensure that our CheckValue is a supported value for the parameter
            bool supported_value = false;
            if (input is IParameterInputDiscrete<T>)
            {
                // For example, with supported values {1, 2, 4} and CheckValue 3, this is false, no
                // delegation is created and Connect returns false.
                supported_value = (input as IParameterInputDiscrete<T>).SupportedValues.Contains(CheckValue);
            }
            else
            {
                // Non-discrete inputs give no list to check against, so any value is accepted.
                supported_value = true;
            }

            // Create the parameter interface for the radio button
            if (supported_value)
            {
                parameter_delegation = new RadioButtonParameterDelegation<T, IParameterInput<T>>(client, input, CheckValue, this, get_alternate_reps_method);
            }

            return supported_value;
        }

        /// <summary>
        /// Break connection to parameter
        /// </summary>
        public override void Disconnect()
        {
            // The base class disconnects first, then this control releases its own binding.
            base.Disconnect();

            if (parameter_delegation != null)
            {
                parameter_delegation.Dispose();
                parameter_delegation = null;
            }
        }

        private void m_Button_Click(object sender, EventArgs e)
        {
            // Click subscribers run before Checked is set to true.
            OnClick(e);

            // Set ourselves as checked
            Checked = true;
        }

        private void m_Button_MouseEnter(object sender, EventArgs e)
        {
            Hover = true;
        }

        private void m_Button_MouseLeave(object sender, EventArgs e)
        {
            Hover = false;
        }

        private void m_Button_MouseDown(object sender, MouseEventArgs e)
        {
            Depressed = true;
        }

        private void m_Button_MouseUp(object sender, MouseEventArgs e)
        {
            Depressed = false;
        }

        /// <summary>
        /// The checks run in order: disabled first, then hover (pressed or not), then pressed
        /// without hover, then the resting state.
        /// </summary>
        private void m_Button_Paint(object sender, PaintEventArgs e)
        {
            // Set image by state
            if (!Enabled)
            {
                m_Button.ImageKey = Checked ? "OnDisabled" : "OffDisabled";
            }
            else if (Hover)
            {
                if (Depressed)
                {
                    m_Button.ImageKey = Checked ? "OnDepressed" : "OffDepressed";
                }
                else
                {
                    m_Button.ImageKey = Checked ? "OnHover" : "OffHover";
                }
            }
            else if (Depressed)
            {
                // This branch is reached when the mouse is pressed and then leaves the button. The
                // key comes from the inner button's Enabled, not from Checked.
                m_Button.ImageKey = m_Button.Enabled ? "OffDepressed" : "OffDisabled";
            }
            else
            {
                m_Button.ImageKey = Checked ? "OnDefault" : "OffDefault";
            }
        }
    }
}
