/*
 * Wraps a flat WinForms Button in a user control that acts as a radio button for one cooling type,
 * showing its state by swapping images from an image list. Connect links the control to a client
 * and a cooling-type parameter through a delegation object, which the control holds until a later
 * Connect or Disconnect disposes it. Mouse events on the inner button set hover and pressed flags
 * on the base control. The Paint handler reads those flags together with Checked and Enabled to
 * pick one of the eight image keys set up in InitializeComponent. LabelText, ToolTipText and
 * TextAlign pass straight through to the inner button and its tooltip.
 */
using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PerfTuneGui
{
    [DefaultEvent("OnClick")]
    public class IPTGCoolingRadioButton : IPTGUserControl
    {
        /// <summary>
        /// Created by Connect; null before the first Connect and again after Disconnect.
        /// </summary>
        private CoolingRadioButtonParameterDelegation<CoolingTypes, IParameterInput<CoolingTypes>> m_ParameterDelegation = null;

        public IPTGCoolingRadioButton()
        {
            this.InitializeComponent();
        }

        public IPTGCoolingRadioButton(IContainer container)
        {
            // Adding to the container first lets the container dispose this control along with its
            // other components.
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// Connects the button to its cooling type parameter. Any parameter delegation the control
        /// already holds is disposed of and replaced with a new one.
        /// </summary>
        public void Connect(PerfTuneClient client,
                            CoolableComponents CoolableComponent,
                            CoolingTypes CoolingType,
                            IParameterInput<CoolingTypes> input,
                            ParameterDelegation<CoolingTypes>.DelegateGetAlternateRepresentations get_alternate_reps_method)
        {
            // A null client means reuse the one the base control already holds, so a reconnect can
            // change only the parameter; a non-null client replaces the stored one.
            if (client == null)
            {
                client = base.Client;
            }
            else
            {
                base.Client = client;
            }

            // The previous delegation is disposed before the new one is built, so the control is
            // bound to only one delegation at a time.
            if (m_ParameterDelegation != null)
            {
                // This is a provisional operation in the event this switch were to change in the future
                m_ParameterDelegation.Dispose();
                m_ParameterDelegation = null;
            }

            // The same cooling type fills two arguments, and the control itself is handed to the
            // delegation as well.
            m_ParameterDelegation = new CoolingRadioButtonParameterDelegation<CoolingTypes,IParameterInput<CoolingTypes>>(client, 
                                                                                                                          input,
                                                                                                                          CoolableComponent,
                                                                                                                          CoolingType,
                                                                                                                          CoolingType,
                                                                                                                          this,
                                                                                                                          get_alternate_reps_method);
            // Repaints so the Paint handler picks the image for the newly connected state.
            Refresh();
        }

        public override void Disconnect()
        {
            // The base disconnect runs first; the delegation is then disposed and cleared so a
            // later Connect starts from null.
            base.Disconnect();

            if (m_ParameterDelegation != null)
            {
                m_ParameterDelegation.Dispose();
                m_ParameterDelegation = null;
            }
        }

        public string LabelText
        {
            get { return this.m_Button.Text; }
            set { this.m_Button.Text = value; }
        }

        public string ToolTipText
        {
            get { return this.toolTips.GetToolTip(this.m_Button); }
            set { this.toolTips.SetToolTip(this.m_Button, value); }
        }

        public System.Drawing.ContentAlignment TextAlign
        {
            get { return this.m_Button.TextAlign; }
            set { this.m_Button.TextAlign = value; }
        }

        #region Original

        private void m_Button_MouseEnter(object sender, EventArgs e)
        {
            this.Hover = true;
        }

        private void m_Button_MouseLeave(object sender, EventArgs e)
        {
            this.Hover = false;
        }

        private void m_Button_MouseDown(object sender, MouseEventArgs e)
        {
            this.Depressed = true;
        }

        private void m_Button_MouseUp(object sender, MouseEventArgs e)
        {
            this.Depressed = false;
        }

        /// <summary>
        /// Picks the image key each time the inner button paints. Disabled takes precedence, then
        /// hover, then pressed, and Checked chooses the On or Off image. For example, a checked,
        /// enabled button under the pointer but not pressed shows OnHover.
        /// </summary>
        private void m_Button_Paint(object sender, PaintEventArgs e)
        {
            if (!this.Enabled)
            {
                this.m_Button.ImageKey = this.Checked ? "OnDisabled" : "OffDisabled";
                return;
            }

            if (Hover)
            {
                if (Depressed)
                {
                    this.m_Button.ImageKey = this.Checked ? "OnDepressed" : "OffDepressed";
                    return;
                }
                else
                {
                    this.m_Button.ImageKey = this.Checked ? "OnHover" : "OffHover";
                    return;
                }
            }
            else
            {
                if (this.Depressed)
                {
                    this.m_Button.ImageKey = this.m_Button.Enabled ? "OffDepressed" : "OffDisabled";
                    return;
                }
                else
                {
                    this.m_Button.ImageKey = this.Checked ? "OnDefault" : "OffDefault";
                    return;
                }
            }
        }
        #endregion Original

        /// <summary>
        /// toolTips and imageListRadioButton were created inside components, so disposing it
        /// releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tooltip and image list inside the components container. Loads the eight
        /// images from resources and names them with the keys the Paint handler uses, then hooks
        /// the inner button's mouse and paint events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGCoolingRadioButton));
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.imageListRadioButton = new System.Windows.Forms.ImageList(this.components);
            this.m_Button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // imageListRadioButton
            // 
            this.imageListRadioButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListRadioButton.ImageStream")));
            this.imageListRadioButton.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListRadioButton.Images.SetKeyName(0, "OnDepressed");
            this.imageListRadioButton.Images.SetKeyName(1, "OffDisabled");
            this.imageListRadioButton.Images.SetKeyName(2, "OffHover");
            this.imageListRadioButton.Images.SetKeyName(3, "OffDefault");
            this.imageListRadioButton.Images.SetKeyName(4, "OffDepressed");
            this.imageListRadioButton.Images.SetKeyName(5, "OnDisabled");
            this.imageListRadioButton.Images.SetKeyName(6, "OnHover");
            this.imageListRadioButton.Images.SetKeyName(7, "OnDefault");
            // 
            // m_Button
            // 
            this.m_Button.FlatAppearance.BorderSize = 0;
            this.m_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_Button.ImageKey = "OnDefault";
            this.m_Button.ImageList = this.imageListRadioButton;
            this.m_Button.Location = new System.Drawing.Point(0, 2);
            this.m_Button.Name = "m_Button";
            this.m_Button.Size = new System.Drawing.Size(17, 18);
            this.m_Button.TabIndex = 6;
            this.m_Button.UseVisualStyleBackColor = true;
            this.m_Button.MouseLeave += new System.EventHandler(this.m_Button_MouseLeave);
            this.m_Button.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Button_MouseDown);
            this.m_Button.MouseEnter += new System.EventHandler(this.m_Button_MouseEnter);
            this.m_Button.Paint += new System.Windows.Forms.PaintEventHandler(this.m_Button_Paint);
            this.m_Button.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_Button_MouseUp);
            // 
            // IPTGCoolingRadioButton
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_Button);
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.Name = "IPTGCoolingRadioButton";
            this.Size = new System.Drawing.Size(23, 23);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.ImageList imageListRadioButton;
        private System.Windows.Forms.Button m_Button;
    }
}
