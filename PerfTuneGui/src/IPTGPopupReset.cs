/*
 * Shows a popup where the user picks one of two reset operations, manufacturer defaults or boot
 * configuration, and closes it with OK or Cancel through the buttons' DialogResult values. The
 * field m_Operation holds the choice. Both radio-button click handlers and the ResetOperation
 * setter write it first, then call iptgRadioButton_Click, which redraws both buttons from it. A
 * caller can preset the choice through ResetOperation and read it back later.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    public class IPTGPopupReset : IPTGPopup4
    {
        #region Member Fields

        /// <summary>
        /// Single record of the chosen operation; the radio buttons are set from this field, never
        /// read back into it.
        /// </summary>
        private ResetOperations m_Operation;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageListSmallButtons;
        public IPTGButton iptgButtonNo;
        public IPTGButton iptgButtonYes;
        private IPTGRadioButton iptgRadioButton_ManufacturerDefaults;
        private IPTGRadioButton iptgRadioButton_BootConfiguration;
        private System.Windows.Forms.Label labelHowWillYouBeUsingThisPC;

        #endregion

        #region Constructors

        public IPTGPopupReset()
        {
            InitializeComponent();

            //
            // Assign image list for buttons
            //
            iptgButtonNo.imageListButtons = imageListSmallButtons;
            iptgButtonYes.imageListButtons = imageListSmallButtons;

            iptgRadioButton_ManufacturerDefaults.Checked = true;
        }

        #endregion
        
        #region Event Handlers

        /// <summary>
        /// Makes exactly one radio button checked to match m_Operation; any value other than
        /// UseManufacturerDefaults checks the boot-configuration button. Sender and e are unused,
        /// so null is fine.
        /// </summary>
        private void iptgRadioButton_Click(object sender, EventArgs e)
        {
            if (ResetOperations.UseManufacturerDefaults == m_Operation)
            {
                iptgRadioButton_ManufacturerDefaults.Checked = true;
                iptgRadioButton_BootConfiguration.Checked = false;
            }
            else
            {
                iptgRadioButton_ManufacturerDefaults.Checked = false;
                iptgRadioButton_BootConfiguration.Checked = true;
            }
        }

        #endregion

        #region Public Properties

        public ResetOperations ResetOperation
        {
            get
            {
                return m_Operation;
            }
            set
            {
                // Any value other than these two throws before m_Operation changes, so the
                // previous choice and radio state stay as they were.
                switch (value)
                {
                    case ResetOperations.UseManufacturerDefaults:
                    case ResetOperations.UseBootConfiguration:
                        m_Operation = value;
                        iptgRadioButton_Click(null, null);
                        break;
                    default:
                        throw new ArgumentException("Cannot specify this value");
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The field is set before syncing because iptgRadioButton_Click reads it.
        /// </summary>
        private void iptgRadioButton_BootConfiguration_Click(object sender, EventArgs e)
        {
            m_Operation = ResetOperations.UseBootConfiguration;
            iptgRadioButton_Click(sender, e);
        }

        private void iptgRadioButton_ManufacturerDefaults_Click(object sender, EventArgs e)
        {
            m_Operation = ResetOperations.UseManufacturerDefaults;
            iptgRadioButton_Click(sender, e);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The components container owns the image list, buttons and radio buttons created in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupReset));
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonNo = new IPTGButton(this.components);
            this.iptgButtonYes = new IPTGButton(this.components);
            this.iptgRadioButton_ManufacturerDefaults = new IPTGRadioButton(this.components);
            this.iptgRadioButton_BootConfiguration = new IPTGRadioButton(this.components);
            this.labelHowWillYouBeUsingThisPC = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // imageListSmallButtons
            // 
            this.imageListSmallButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmallButtons.ImageStream")));
            this.imageListSmallButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSmallButtons.Images.SetKeyName(0, "Default");
            this.imageListSmallButtons.Images.SetKeyName(1, "Depressed");
            this.imageListSmallButtons.Images.SetKeyName(2, "Disabled");
            this.imageListSmallButtons.Images.SetKeyName(3, "Hover");
            this.imageListSmallButtons.Images.SetKeyName(4, "HoverAndFocus");
            this.imageListSmallButtons.Images.SetKeyName(5, "Focus");
            // 
            // iptgButtonNo
            // 
            this.iptgButtonNo.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonNo.Checked = false;
            this.iptgButtonNo.Client = null;
            this.iptgButtonNo.Depressed = false;
            this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.iptgButtonNo, "iptgButtonNo");
            this.iptgButtonNo.Hover = false;
            this.iptgButtonNo.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonNo.LabelText = global::PerfTuneGui.Properties.Resources.Button_Cancel;
            this.iptgButtonNo.Name = "iptgButtonNo";
            this.iptgButtonNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonNo.ToolTipText = "";
            // 
            // iptgButtonYes
            // 
            this.iptgButtonYes.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonYes.Checked = false;
            this.iptgButtonYes.Client = null;
            this.iptgButtonYes.Depressed = false;
            this.iptgButtonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.iptgButtonYes, "iptgButtonYes");
            this.iptgButtonYes.Hover = false;
            this.iptgButtonYes.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonYes.LabelText = global::PerfTuneGui.Properties.Resources.Button_OK;
            this.iptgButtonYes.Name = "iptgButtonYes";
            this.iptgButtonYes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonYes.ToolTipText = "";
            // 
            // iptgRadioButton_ManufacturerDefaults
            // 
            this.iptgRadioButton_ManufacturerDefaults.BackColor = System.Drawing.Color.White;
            this.iptgRadioButton_ManufacturerDefaults.Checked = false;
            this.iptgRadioButton_ManufacturerDefaults.Client = null;
            this.iptgRadioButton_ManufacturerDefaults.Depressed = false;
            resources.ApplyResources(this.iptgRadioButton_ManufacturerDefaults, "iptgRadioButton_ManufacturerDefaults");
            this.iptgRadioButton_ManufacturerDefaults.Hover = false;
            this.iptgRadioButton_ManufacturerDefaults.LabelText = global::PerfTuneGui.Properties.Resources.UseManufacturerDefaults;
            this.iptgRadioButton_ManufacturerDefaults.Name = "iptgRadioButton_ManufacturerDefaults";
            this.iptgRadioButton_ManufacturerDefaults.ToolTipText = "";
            this.iptgRadioButton_ManufacturerDefaults.Click += new System.EventHandler(this.iptgRadioButton_ManufacturerDefaults_Click);
            // 
            // iptgRadioButton_BootConfiguration
            // 
            this.iptgRadioButton_BootConfiguration.BackColor = System.Drawing.Color.White;
            this.iptgRadioButton_BootConfiguration.Checked = false;
            this.iptgRadioButton_BootConfiguration.Client = null;
            this.iptgRadioButton_BootConfiguration.Depressed = false;
            resources.ApplyResources(this.iptgRadioButton_BootConfiguration, "iptgRadioButton_BootConfiguration");
            this.iptgRadioButton_BootConfiguration.Hover = false;
            this.iptgRadioButton_BootConfiguration.LabelText = global::PerfTuneGui.Properties.Resources.UseBootConfiguration;
            this.iptgRadioButton_BootConfiguration.Name = "iptgRadioButton_BootConfiguration";
            this.iptgRadioButton_BootConfiguration.ToolTipText = "";
            this.iptgRadioButton_BootConfiguration.Click += new System.EventHandler(this.iptgRadioButton_BootConfiguration_Click);
            // 
            // labelHowWillYouBeUsingThisPC
            // 
            resources.ApplyResources(this.labelHowWillYouBeUsingThisPC, "labelHowWillYouBeUsingThisPC");
            this.labelHowWillYouBeUsingThisPC.Name = "labelHowWillYouBeUsingThisPC";
            // 
            // IPTGPopupReset
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelHowWillYouBeUsingThisPC);
            this.Controls.Add(this.iptgRadioButton_BootConfiguration);
            this.Controls.Add(this.iptgRadioButton_ManufacturerDefaults);
            this.Controls.Add(this.iptgButtonNo);
            this.Controls.Add(this.iptgButtonYes);
            this.Name = "IPTGPopupReset";
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.iptgButtonYes, 0);
            this.Controls.SetChildIndex(this.iptgButtonNo, 0);
            this.Controls.SetChildIndex(this.iptgRadioButton_ManufacturerDefaults, 0);
            this.Controls.SetChildIndex(this.iptgRadioButton_BootConfiguration, 0);
            this.Controls.SetChildIndex(this.labelHowWillYouBeUsingThisPC, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
