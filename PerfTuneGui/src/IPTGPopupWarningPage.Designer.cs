

namespace PerfTuneGui
{
    partial class IPTGPopupWarningPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupWarningPage));
            this.linkLabelHelp = new System.Windows.Forms.LinkLabel();
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            this.pictureBoxIconWarning.BackgroundImage = global::PerfTuneGui.Properties.Resources.info;
            resources.ApplyResources(this.labelProfileName, "labelProfileName");
            resources.ApplyResources(this.labelMessage, "labelMessage");
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.iptgButtonNo.LabelText = global::PerfTuneGui.Properties.Resources.Button_Cancel;
            this.iptgButtonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.iptgButtonYes.LabelText = global::PerfTuneGui.Properties.Resources.Button_Continue;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            resources.ApplyResources(this.linkLabelHelp, "linkLabelHelp");
            this.linkLabelHelp.Name = "linkLabelHelp";
            this.linkLabelHelp.TabStop = true;
            this.linkLabelHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHelp_LinkClicked);
            this.imageListSmallButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmallButtons.ImageStream")));
            this.imageListSmallButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSmallButtons.Images.SetKeyName(0, "Default");
            this.imageListSmallButtons.Images.SetKeyName(1, "Depressed");
            this.imageListSmallButtons.Images.SetKeyName(2, "Disabled");
            this.imageListSmallButtons.Images.SetKeyName(3, "Hover");
            this.imageListSmallButtons.Images.SetKeyName(4, "HoverAndFocus");
            this.imageListSmallButtons.Images.SetKeyName(5, "Focus");
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.linkLabelHelp);
            this.Name = "IPTGPopupWarningPage";
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelProfileName, 0);
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.Controls.SetChildIndex(this.pictureBoxIconWarning, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.labelQuestion, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.iptgButtonYes, 0);
            this.Controls.SetChildIndex(this.iptgButtonNo, 0);
            this.Controls.SetChildIndex(this.linkLabelHelp, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.LinkLabel linkLabelHelp;
        private System.Windows.Forms.ImageList imageListSmallButtons;
    }
}
