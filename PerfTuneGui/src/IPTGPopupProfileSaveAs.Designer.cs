using System;
using System.Collections.Generic;

namespace PerfTuneGui
{
    partial class IPTGPopupProfileSaveAs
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupProfileSaveAs));
            this.labelProfileNameHeader = new System.Windows.Forms.Label();
            this.textBoxProfileName = new System.Windows.Forms.TextBox();
            this.labelProfilesHeader = new System.Windows.Forms.Label();
            this.listBoxProfiles = new System.Windows.Forms.ListBox();
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonYes = new PerfTuneGui.IPTGButton(this.components);
            this.iptgButtonNo = new PerfTuneGui.IPTGButton(this.components);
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
            // labelProfileNameHeader
            // 
            this.labelProfileNameHeader.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelProfileNameHeader, "labelProfileNameHeader");
            this.labelProfileNameHeader.Name = "labelProfileNameHeader";
            // 
            // textBoxProfileName
            // 
            resources.ApplyResources(this.textBoxProfileName, "textBoxProfileName");
            this.textBoxProfileName.Name = "textBoxProfileName";
            // 
            // labelProfilesHeader
            // 
            resources.ApplyResources(this.labelProfilesHeader, "labelProfilesHeader");
            this.labelProfilesHeader.Name = "labelProfilesHeader";
            // 
            // listBoxProfiles
            // 
            this.listBoxProfiles.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxProfiles, "listBoxProfiles");
            this.listBoxProfiles.Items.AddRange(new object[] {
            resources.GetString("listBoxProfiles.Items"),
            resources.GetString("listBoxProfiles.Items1"),
            resources.GetString("listBoxProfiles.Items2"),
            resources.GetString("listBoxProfiles.Items3")});
            this.listBoxProfiles.Name = "listBoxProfiles";
            this.listBoxProfiles.SelectedIndexChanged += new System.EventHandler(this.listBoxProfiles_SelectedIndexChanged);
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
            this.iptgButtonYes.LabelText = global::PerfTuneGui.Properties.Resources.Button_Save;
            this.iptgButtonYes.Name = "iptgButtonYes";
            this.iptgButtonYes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonYes.ToolTipText = "";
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
            // IPTGPopupProfileSaveAs
            // 
            this.AcceptButton = this.iptgButtonYes;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.iptgButtonNo;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.iptgButtonNo);
            this.Controls.Add(this.iptgButtonYes);
            this.Controls.Add(this.listBoxProfiles);
            this.Controls.Add(this.labelProfilesHeader);
            this.Controls.Add(this.textBoxProfileName);
            this.Controls.Add(this.labelProfileNameHeader);
            this.Name = "IPTGPopupProfileSaveAs";
            this.Controls.SetChildIndex(this.labelProfileNameHeader, 0);
            this.Controls.SetChildIndex(this.textBoxProfileName, 0);
            this.Controls.SetChildIndex(this.labelProfilesHeader, 0);
            this.Controls.SetChildIndex(this.listBoxProfiles, 0);
            this.Controls.SetChildIndex(this.iptgButtonYes, 0);
            this.Controls.SetChildIndex(this.iptgButtonNo, 0);
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelProfileNameHeader;
        private System.Windows.Forms.Label labelProfilesHeader;
        private System.Windows.Forms.ImageList imageListSmallButtons;
        public IPTGButton iptgButtonYes;
        public IPTGButton iptgButtonNo;
        public System.Windows.Forms.TextBox textBoxProfileName;
        public System.Windows.Forms.ListBox listBoxProfiles;
    }
}
