/*
 * Counts down inside a popup and closes the popup when time runs out. The Load handler starts
 * timerExit, and each tick subtracts the timer interval from the remaining milliseconds and shows
 * the whole seconds left through FormatString. The form closes once the remainder reaches zero or
 * below. The constructor fills the label from the 5000 ms default and the resource format, so
 * setting Timeout or FormatString afterwards only shows from the next tick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using Intel.PerfTune;
using Intel.PerfTune.Client;
using PerfTuneGui.Properties;

namespace PerfTuneGui
{
    public class IPTGPopupServerDisconnectReboot : IPTGPopup1Base
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Remaining time in milliseconds, reduced on every tick.
        /// </summary>
        private int m_Timeout = 5000;
        private string m_FormatString = PerfTuneGui.Properties.Resources.DisconnectReasonAutoTuneReboot;
        private System.Windows.Forms.Timer timerExit;
        public System.Windows.Forms.Label labelProfileName;
        private System.Windows.Forms.ImageList imageListSmallButtons;
        public IPTGButton iptgButtonOK;
        
        public int Timeout { set { m_Timeout = value; } get { return m_Timeout; } }
        public string FormatString { set { m_FormatString = value; } get { return m_FormatString; } }
            
        public IPTGPopupServerDisconnectReboot()
        {
            //
            // Required to support the Windows Form Designer
            //
            InitializeComponent();

            UpdateLabel();
        }
        
        /// <summary>
        /// Puts the whole seconds left into placeholder {0} of the format string. Integer division
        /// truncates, so 4999 ms shows 4 and 999 ms shows 0.
        /// </summary>
        private void UpdateLabel()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.AppendFormat(m_FormatString, m_Timeout / 1000);
            
            labelProfileName.Text = sb.ToString();
        }
        
        private void timerExit_Tick(object sender, System.EventArgs e)
        {
            // Example: with a 1000 ms interval, 5000 becomes 4000 and the label reads 4; on the
            // fifth tick it reaches 0 and the form closes. UpdateLabel still runs after Close.
            m_Timeout -= timerExit.Interval;
            if (0 >= m_Timeout)
            {
                Close();
            }
            UpdateLabel();
        }

        private void IPTGPopupServerDisconnectAutoTune_Load(object sender, System.EventArgs e)
        {
            // The countdown starts when the form loads, not when it is constructed.
            timerExit.Enabled = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupServerDisconnectReboot));
            this.timerExit = new System.Windows.Forms.Timer(this.components);
            this.labelProfileName = new System.Windows.Forms.Label();
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonOK = new PerfTuneGui.IPTGButton(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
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
            // pictureBoxIconWarning
            // 
            this.pictureBoxIconWarning.Image = global::PerfTuneGui.Properties.Resources.info;
            // 
            // timerExit
            // 
            this.timerExit.Tick += new System.EventHandler(this.timerExit_Tick);
            // 
            // labelProfileName
            // 
            this.labelProfileName.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelProfileName, "labelProfileName");
            this.labelProfileName.ForeColor = System.Drawing.Color.White;
            this.labelProfileName.Name = "labelProfileName";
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
            // iptgButtonOK
            // 
            this.iptgButtonOK.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonOK.Checked = false;
            this.iptgButtonOK.Client = null;
            this.iptgButtonOK.Depressed = false;
            this.iptgButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.iptgButtonOK, "iptgButtonOK");
            this.iptgButtonOK.Hover = false;
            this.iptgButtonOK.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonOK.LabelText = PerfTuneGui.Properties.Resources.Button_OK;
            this.iptgButtonOK.Name = "iptgButtonOK";
            this.iptgButtonOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonOK.ToolTipText = "";
            // 
            // IPTGPopupServerDisconnectReboot
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.iptgButtonOK);
            this.Controls.Add(this.labelProfileName);
            this.Name = "IPTGPopupServerDisconnectAutoTune";
            this.Load += new System.EventHandler(this.IPTGPopupServerDisconnectAutoTune_Load);
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.pictureBoxIconWarning, 0);
            this.Controls.SetChildIndex(this.labelProfileName, 0);
            this.Controls.SetChildIndex(this.iptgButtonOK, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
