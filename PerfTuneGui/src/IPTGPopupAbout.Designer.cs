using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public partial class IPTGPopupAbout
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupAbout));
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonOK = new PerfTuneGui.IPTGButton(this.components);
            this.labelGuiVersionHeader = new System.Windows.Forms.Label();
            this.labelGuiVersion = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelServiceVersion = new System.Windows.Forms.Label();
            this.labelServiceVersionHeader = new System.Windows.Forms.Label();
            this.labelBiosVersion = new System.Windows.Forms.Label();
            this.labelBiosVersionHeader = new System.Windows.Forms.Label();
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
            // iptgButtonMinimize
            // 
            resources.ApplyResources(this.iptgButtonMinimize, "iptgButtonMinimize");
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
            this.iptgButtonOK.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.iptgButtonOK.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonOK.Checked = false;
            this.iptgButtonOK.Client = null;
            this.iptgButtonOK.Depressed = false;
            this.iptgButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.iptgButtonOK, "iptgButtonOK");
            this.iptgButtonOK.Hover = false;
            this.iptgButtonOK.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonOK.LabelText = global::PerfTuneGui.Properties.Resources.Button_OK;
            this.iptgButtonOK.Name = "iptgButtonOK";
            this.iptgButtonOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonOK.ToolTipText = "";
            // 
            // labelGuiVersionHeader
            // 
            resources.ApplyResources(this.labelGuiVersionHeader, "labelGuiVersionHeader");
            this.labelGuiVersionHeader.Name = "labelGuiVersionHeader";
            // 
            // labelGuiVersion
            // 
            resources.ApplyResources(this.labelGuiVersion, "labelGuiVersion");
            this.labelGuiVersion.Name = "labelGuiVersion";
            // 
            // labelCopyright
            // 
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.Name = "labelCopyright";
            // 
            // labelServiceVersion
            // 
            resources.ApplyResources(this.labelServiceVersion, "labelServiceVersion");
            this.labelServiceVersion.Name = "labelServiceVersion";
            // 
            // labelServiceVersionHeader
            // 
            resources.ApplyResources(this.labelServiceVersionHeader, "labelServiceVersionHeader");
            this.labelServiceVersionHeader.Name = "labelServiceVersionHeader";
            // 
            // labelBiosVersion
            // 
            resources.ApplyResources(this.labelBiosVersion, "labelBiosVersion");
            this.labelBiosVersion.Name = "labelBiosVersion";
            // 
            // labelBiosVersionHeader
            // 
            resources.ApplyResources(this.labelBiosVersionHeader, "labelBiosVersionHeader");
            this.labelBiosVersionHeader.Name = "labelBiosVersionHeader";
            // 
            // $this
            // 
            this.BackgroundImage = global::PerfTuneGui.Properties.Resources.aboutBackground;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelBiosVersionHeader);
            this.Controls.Add(this.labelBiosVersion);
            this.Controls.Add(this.labelServiceVersion);
            this.Controls.Add(this.labelServiceVersionHeader);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.labelGuiVersion);
            this.Controls.Add(this.labelGuiVersionHeader);
            this.Controls.Add(this.iptgButtonOK);
            this.Name = "IPTGPopupAbout";
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.iptgButtonOK, 0);
            this.Controls.SetChildIndex(this.labelGuiVersionHeader, 0);
            this.Controls.SetChildIndex(this.labelGuiVersion, 0);
            this.Controls.SetChildIndex(this.labelCopyright, 0);
            this.Controls.SetChildIndex(this.labelServiceVersionHeader, 0);
            this.Controls.SetChildIndex(this.labelServiceVersion, 0);
            this.Controls.SetChildIndex(this.labelBiosVersion, 0);
            this.Controls.SetChildIndex(this.labelBiosVersionHeader, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList imageListSmallButtons;
        public IPTGButton iptgButtonOK;
        private System.Windows.Forms.Label labelGuiVersionHeader;
        private System.Windows.Forms.Label labelGuiVersion;
        private System.Windows.Forms.Label labelCopyright;

        private System.Windows.Forms.Label labelServiceVersion;
        private System.Windows.Forms.Label labelServiceVersionHeader;
        private System.Windows.Forms.Label labelBiosVersion;
        private System.Windows.Forms.Label labelBiosVersionHeader;
        protected Intel.Utilities.Smbios.SmbiosData m_SmbiosStructure;
        protected System.Collections.Generic.List<Intel.Utilities.Smbios.SmbiosTypeData> m_SmbiosBiosData;
    }
}
