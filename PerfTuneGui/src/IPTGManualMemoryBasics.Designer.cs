using PerfTuneGui;
namespace PerfTuneGui {
    partial class IPTGManualMemoryBasics {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGManualMemoryBasics));
            this.pictureBoxRebootRequiredMemoryFrequency = new System.Windows.Forms.PictureBox();
            this.labelMemoryFrequencyTitle = new System.Windows.Forms.Label();
            this.iptgLabelMemoryMode = new PerfTuneGui.IPTGLabel(this.components);
            this.iptgLabelTotalMemory = new PerfTuneGui.IPTGLabel(this.components);
            this.iptgComboBoxMemoryFrequency = new PerfTuneGui.IPTGComboBox(this.components);
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.labelIntelExtremeMemoryTitle = new System.Windows.Forms.Label();
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.pictureBoxIntelExtremeExpressMemoryConfigure = new System.Windows.Forms.PictureBox();
            this.pictureBoxRebootRequired = new System.Windows.Forms.PictureBox();
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.IntelExtremeExpressMemoryConfigure = new PerfTuneGui.IPTGButton(this.components);
            this.labelReferenceFrequencyTitle = new System.Windows.Forms.Label();
            this.iptgComboBoxReferenceFrequency = new PerfTuneGui.IPTGComboBox(this.components);
            this.pictureBoxRebootRequiredReferenceFrequency = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelTotalMemory = new System.Windows.Forms.Panel();
            this.panelMemoryMode = new System.Windows.Forms.Panel();
            this.panelReferenceFrequency = new System.Windows.Forms.Panel();
            this.panelMemoryMultiplier = new System.Windows.Forms.Panel();
            this.iptgComboBoxMemoryMultiplier = new PerfTuneGui.IPTGComboBox(this.components);
            this.pictureBoxRebootMemoryMultiplier = new System.Windows.Forms.PictureBox();
            this.labelMemoryMultiplier = new System.Windows.Forms.Label();
            this.panelUncoreMultiplier = new System.Windows.Forms.Panel();
            this.pictureBoxRebootUncoreMultiplier = new System.Windows.Forms.PictureBox();
            this.iptgComboBoxUncoreMultiplier = new PerfTuneGui.IPTGComboBox(this.components);
            this.labelUncoreMultiplier = new System.Windows.Forms.Label();
            this.panelMemoryFrequency = new System.Windows.Forms.Panel();
            this.panelIntelExtremeMemory = new System.Windows.Forms.Panel();
            this.iptgComboBoxXmpProfile = new PerfTuneGui.IPTGComboBox(this.components);
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.labelRebootRequired = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredMemoryFrequency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIntelExtremeExpressMemoryConfigure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequired)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredReferenceFrequency)).BeginInit();
            this.flowLayoutPanel.SuspendLayout();
            this.panelTotalMemory.SuspendLayout();
            this.panelMemoryMode.SuspendLayout();
            this.panelReferenceFrequency.SuspendLayout();
            this.panelMemoryMultiplier.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootMemoryMultiplier)).BeginInit();
            this.panelUncoreMultiplier.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootUncoreMultiplier)).BeginInit();
            this.panelMemoryFrequency.SuspendLayout();
            this.panelIntelExtremeMemory.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxRebootRequiredMemoryFrequency
            // 
            this.pictureBoxRebootRequiredMemoryFrequency.Image = global::PerfTuneGui.Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredMemoryFrequency, "pictureBoxRebootRequiredMemoryFrequency");
            this.pictureBoxRebootRequiredMemoryFrequency.Name = "pictureBoxRebootRequiredMemoryFrequency";
            this.pictureBoxRebootRequiredMemoryFrequency.TabStop = false;
            // 
            // labelMemoryFrequencyTitle
            // 
            resources.ApplyResources(this.labelMemoryFrequencyTitle, "labelMemoryFrequencyTitle");
            this.labelMemoryFrequencyTitle.Name = "labelMemoryFrequencyTitle";
            this.toolTips.SetToolTip(this.labelMemoryFrequencyTitle, global::PerfTuneGui.Properties.Resources.TooltipMemory_MemoryFrequency);
            // 
            // iptgLabelMemoryMode
            // 
            this.iptgLabelMemoryMode.BackColor = System.Drawing.Color.White;
            this.iptgLabelMemoryMode.Checked = false;
            this.iptgLabelMemoryMode.Client = null;
            this.iptgLabelMemoryMode.Depressed = false;
            resources.ApplyResources(this.iptgLabelMemoryMode, "iptgLabelMemoryMode");
            this.iptgLabelMemoryMode.Hover = false;
            this.iptgLabelMemoryMode.LabelText = "MemoryMode";
            this.iptgLabelMemoryMode.Name = "iptgLabelMemoryMode";
            this.iptgLabelMemoryMode.TabStop = false;
            this.iptgLabelMemoryMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTips.SetToolTip(this.iptgLabelMemoryMode, global::PerfTuneGui.Properties.Resources.TooltipMemory_MemoryMode);
            this.iptgLabelMemoryMode.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipMemory_MemoryMode;
            // 
            // iptgLabelTotalMemory
            // 
            this.iptgLabelTotalMemory.BackColor = System.Drawing.Color.White;
            this.iptgLabelTotalMemory.Checked = false;
            this.iptgLabelTotalMemory.Client = null;
            this.iptgLabelTotalMemory.Depressed = false;
            resources.ApplyResources(this.iptgLabelTotalMemory, "iptgLabelTotalMemory");
            this.iptgLabelTotalMemory.Hover = false;
            this.iptgLabelTotalMemory.LabelText = "0000";
            this.iptgLabelTotalMemory.Name = "iptgLabelTotalMemory";
            this.iptgLabelTotalMemory.TabStop = false;
            this.iptgLabelTotalMemory.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTips.SetToolTip(this.iptgLabelTotalMemory, global::PerfTuneGui.Properties.Resources.TooltipMemory_TotalMemory);
            this.iptgLabelTotalMemory.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipMemory_TotalMemory;
            // 
            // iptgComboBoxMemoryFrequency
            // 
            this.iptgComboBoxMemoryFrequency.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxMemoryFrequency, "iptgComboBoxMemoryFrequency");
            this.iptgComboBoxMemoryFrequency.Checked = false;
            this.iptgComboBoxMemoryFrequency.Client = null;
            this.iptgComboBoxMemoryFrequency.Depressed = false;
            this.iptgComboBoxMemoryFrequency.Hover = false;
            this.iptgComboBoxMemoryFrequency.Name = "iptgComboBoxMemoryFrequency";
            this.toolTips.SetToolTip(this.iptgComboBoxMemoryFrequency, global::PerfTuneGui.Properties.Resources.TooltipMemory_MemoryFrequency);
            this.iptgComboBoxMemoryFrequency.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipMemory_MemoryFrequency;
            // 
            // labelSubtitle
            // 
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.Name = "labelSubtitle";
            // 
            // labelIntelExtremeMemoryTitle
            // 
            resources.ApplyResources(this.labelIntelExtremeMemoryTitle, "labelIntelExtremeMemoryTitle");
            this.labelIntelExtremeMemoryTitle.Name = "labelIntelExtremeMemoryTitle";
            this.toolTips.SetToolTip(this.labelIntelExtremeMemoryTitle, global::PerfTuneGui.Properties.Resources.TooltipMemory_XMP);
            // 
            // imageListButtons
            // 
            this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
            this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListButtons.Images.SetKeyName(0, "Depressed");
            this.imageListButtons.Images.SetKeyName(1, "Disabled");
            this.imageListButtons.Images.SetKeyName(2, "Hover");
            this.imageListButtons.Images.SetKeyName(3, "Default");
            this.imageListButtons.Images.SetKeyName(4, "HoverAndFocus");
            this.imageListButtons.Images.SetKeyName(5, "Focus");
            // 
            // pictureBoxIntelExtremeExpressMemoryConfigure
            // 
            this.pictureBoxIntelExtremeExpressMemoryConfigure.Image = global::PerfTuneGui.Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxIntelExtremeExpressMemoryConfigure, "pictureBoxIntelExtremeExpressMemoryConfigure");
            this.pictureBoxIntelExtremeExpressMemoryConfigure.Name = "pictureBoxIntelExtremeExpressMemoryConfigure";
            this.pictureBoxIntelExtremeExpressMemoryConfigure.TabStop = false;
            // 
            // pictureBoxRebootRequired
            // 
            this.pictureBoxRebootRequired.Image = global::PerfTuneGui.Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequired, "pictureBoxRebootRequired");
            this.pictureBoxRebootRequired.Name = "pictureBoxRebootRequired";
            this.pictureBoxRebootRequired.TabStop = false;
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
            // IntelExtremeExpressMemoryConfigure
            // 
            this.IntelExtremeExpressMemoryConfigure.BackColor = System.Drawing.Color.Transparent;
            this.IntelExtremeExpressMemoryConfigure.Checked = false;
            this.IntelExtremeExpressMemoryConfigure.Client = null;
            this.IntelExtremeExpressMemoryConfigure.Depressed = false;
            this.IntelExtremeExpressMemoryConfigure.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.IntelExtremeExpressMemoryConfigure, "IntelExtremeExpressMemoryConfigure");
            this.IntelExtremeExpressMemoryConfigure.Hover = false;
            this.IntelExtremeExpressMemoryConfigure.imageListButtons = this.imageListSmallButtons;
            this.IntelExtremeExpressMemoryConfigure.LabelText = "Configure";
            this.IntelExtremeExpressMemoryConfigure.Name = "IntelExtremeExpressMemoryConfigure";
            this.IntelExtremeExpressMemoryConfigure.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.IntelExtremeExpressMemoryConfigure, global::PerfTuneGui.Properties.Resources.TooltipMemory_XMP);
            this.IntelExtremeExpressMemoryConfigure.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipMemory_XMP;
            this.IntelExtremeExpressMemoryConfigure.Click += new System.EventHandler(this.IntelExtremeExpressMemoryConfigure_Click);
            // 
            // labelReferenceFrequencyTitle
            // 
            resources.ApplyResources(this.labelReferenceFrequencyTitle, "labelReferenceFrequencyTitle");
            this.labelReferenceFrequencyTitle.Name = "labelReferenceFrequencyTitle";
            this.toolTips.SetToolTip(this.labelReferenceFrequencyTitle, global::PerfTuneGui.Properties.Resources.TooltipMemory_ReferenceFrequency);
            // 
            // iptgComboBoxReferenceFrequency
            // 
            this.iptgComboBoxReferenceFrequency.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxReferenceFrequency, "iptgComboBoxReferenceFrequency");
            this.iptgComboBoxReferenceFrequency.Checked = false;
            this.iptgComboBoxReferenceFrequency.Client = null;
            this.iptgComboBoxReferenceFrequency.Depressed = false;
            this.iptgComboBoxReferenceFrequency.Hover = false;
            this.iptgComboBoxReferenceFrequency.Name = "iptgComboBoxReferenceFrequency";
            this.toolTips.SetToolTip(this.iptgComboBoxReferenceFrequency, global::PerfTuneGui.Properties.Resources.TooltipMemory_ReferenceFrequency);
            this.iptgComboBoxReferenceFrequency.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipMemory_ReferenceFrequency;
            // 
            // pictureBoxRebootRequiredReferenceFrequency
            // 
            this.pictureBoxRebootRequiredReferenceFrequency.Image = global::PerfTuneGui.Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredReferenceFrequency, "pictureBoxRebootRequiredReferenceFrequency");
            this.pictureBoxRebootRequiredReferenceFrequency.Name = "pictureBoxRebootRequiredReferenceFrequency";
            this.pictureBoxRebootRequiredReferenceFrequency.TabStop = false;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.panelTotalMemory);
            this.flowLayoutPanel.Controls.Add(this.panelMemoryMode);
            this.flowLayoutPanel.Controls.Add(this.panelMemoryMultiplier);
            this.flowLayoutPanel.Controls.Add(this.panelUncoreMultiplier);
            this.flowLayoutPanel.Controls.Add(this.panelMemoryFrequency);
            this.flowLayoutPanel.Controls.Add(this.panelReferenceFrequency);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // panelTotalMemory
            // 
            this.panelTotalMemory.Controls.Add(this.iptgLabelTotalMemory);
            resources.ApplyResources(this.panelTotalMemory, "panelTotalMemory");
            this.panelTotalMemory.Name = "panelTotalMemory";
            this.toolTips.SetToolTip(this.panelTotalMemory, global::PerfTuneGui.Properties.Resources.TooltipMemory_TotalMemory);
            // 
            // panelMemoryMode
            // 
            this.panelMemoryMode.Controls.Add(this.iptgLabelMemoryMode);
            resources.ApplyResources(this.panelMemoryMode, "panelMemoryMode");
            this.panelMemoryMode.Name = "panelMemoryMode";
            this.toolTips.SetToolTip(this.panelMemoryMode, global::PerfTuneGui.Properties.Resources.TooltipMemory_MemoryMode);
            // 
            // panelReferenceFrequency
            // 
            this.panelReferenceFrequency.Controls.Add(this.labelReferenceFrequencyTitle);
            this.panelReferenceFrequency.Controls.Add(this.pictureBoxRebootRequiredReferenceFrequency);
            this.panelReferenceFrequency.Controls.Add(this.iptgComboBoxReferenceFrequency);
            resources.ApplyResources(this.panelReferenceFrequency, "panelReferenceFrequency");
            this.panelReferenceFrequency.Name = "panelReferenceFrequency";
            this.toolTips.SetToolTip(this.panelReferenceFrequency, global::PerfTuneGui.Properties.Resources.TooltipMemory_ReferenceFrequency);
            // 
            // panelMemoryMultiplier
            // 
            this.panelMemoryMultiplier.Controls.Add(this.iptgComboBoxMemoryMultiplier);
            this.panelMemoryMultiplier.Controls.Add(this.pictureBoxRebootMemoryMultiplier);
            this.panelMemoryMultiplier.Controls.Add(this.labelMemoryMultiplier);
            resources.ApplyResources(this.panelMemoryMultiplier, "panelMemoryMultiplier");
            this.panelMemoryMultiplier.Name = "panelMemoryMultiplier";
            // 
            // iptgComboBoxMemoryMultiplier
            // 
            this.iptgComboBoxMemoryMultiplier.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxMemoryMultiplier, "iptgComboBoxMemoryMultiplier");
            this.iptgComboBoxMemoryMultiplier.Checked = false;
            this.iptgComboBoxMemoryMultiplier.Client = null;
            this.iptgComboBoxMemoryMultiplier.Depressed = false;
            this.iptgComboBoxMemoryMultiplier.Hover = false;
            this.iptgComboBoxMemoryMultiplier.Name = "iptgComboBoxMemoryMultiplier";
            this.iptgComboBoxMemoryMultiplier.ToolTipText = "";
            // 
            // pictureBoxRebootMemoryMultiplier
            // 
            this.pictureBoxRebootMemoryMultiplier.Image = global::PerfTuneGui.Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootMemoryMultiplier, "pictureBoxRebootMemoryMultiplier");
            this.pictureBoxRebootMemoryMultiplier.Name = "pictureBoxRebootMemoryMultiplier";
            this.pictureBoxRebootMemoryMultiplier.TabStop = false;
            // 
            // labelMemoryMultiplier
            // 
            resources.ApplyResources(this.labelMemoryMultiplier, "labelMemoryMultiplier");
            this.labelMemoryMultiplier.Name = "labelMemoryMultiplier";
            // 
            // panelUncoreMultiplier
            // 
            this.panelUncoreMultiplier.Controls.Add(this.pictureBoxRebootUncoreMultiplier);
            this.panelUncoreMultiplier.Controls.Add(this.iptgComboBoxUncoreMultiplier);
            this.panelUncoreMultiplier.Controls.Add(this.labelUncoreMultiplier);
            resources.ApplyResources(this.panelUncoreMultiplier, "panelUncoreMultiplier");
            this.panelUncoreMultiplier.Name = "panelUncoreMultiplier";
            // 
            // pictureBoxRebootUncoreMultiplier
            // 
            this.pictureBoxRebootUncoreMultiplier.Image = global::PerfTuneGui.Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootUncoreMultiplier, "pictureBoxRebootUncoreMultiplier");
            this.pictureBoxRebootUncoreMultiplier.Name = "pictureBoxRebootUncoreMultiplier";
            this.pictureBoxRebootUncoreMultiplier.TabStop = false;
            // 
            // iptgComboBoxUncoreMultiplier
            // 
            this.iptgComboBoxUncoreMultiplier.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxUncoreMultiplier, "iptgComboBoxUncoreMultiplier");
            this.iptgComboBoxUncoreMultiplier.Checked = false;
            this.iptgComboBoxUncoreMultiplier.Client = null;
            this.iptgComboBoxUncoreMultiplier.Depressed = false;
            this.iptgComboBoxUncoreMultiplier.Hover = false;
            this.iptgComboBoxUncoreMultiplier.Name = "iptgComboBoxUncoreMultiplier";
            this.iptgComboBoxUncoreMultiplier.ToolTipText = "";
            // 
            // labelUncoreMultiplier
            // 
            resources.ApplyResources(this.labelUncoreMultiplier, "labelUncoreMultiplier");
            this.labelUncoreMultiplier.Name = "labelUncoreMultiplier";
            // 
            // panelMemoryFrequency
            // 
            this.panelMemoryFrequency.Controls.Add(this.labelMemoryFrequencyTitle);
            this.panelMemoryFrequency.Controls.Add(this.pictureBoxRebootRequiredMemoryFrequency);
            this.panelMemoryFrequency.Controls.Add(this.iptgComboBoxMemoryFrequency);
            resources.ApplyResources(this.panelMemoryFrequency, "panelMemoryFrequency");
            this.panelMemoryFrequency.Name = "panelMemoryFrequency";
            this.toolTips.SetToolTip(this.panelMemoryFrequency, global::PerfTuneGui.Properties.Resources.TooltipMemory_MemoryFrequency);
            // 
            // panelIntelExtremeMemory
            // 
            resources.ApplyResources(this.panelIntelExtremeMemory, "panelIntelExtremeMemory");
            this.panelIntelExtremeMemory.Controls.Add(this.iptgComboBoxXmpProfile);
            this.panelIntelExtremeMemory.Controls.Add(this.IntelExtremeExpressMemoryConfigure);
            this.panelIntelExtremeMemory.Controls.Add(this.labelIntelExtremeMemoryTitle);
            this.panelIntelExtremeMemory.Controls.Add(this.pictureBoxIntelExtremeExpressMemoryConfigure);
            this.panelIntelExtremeMemory.Name = "panelIntelExtremeMemory";
            this.toolTips.SetToolTip(this.panelIntelExtremeMemory, global::PerfTuneGui.Properties.Resources.TooltipMemory_XMP);
            // 
            // iptgComboBoxXmpProfile
            // 
            this.iptgComboBoxXmpProfile.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxXmpProfile, "iptgComboBoxXmpProfile");
            this.iptgComboBoxXmpProfile.Checked = false;
            this.iptgComboBoxXmpProfile.Client = null;
            this.iptgComboBoxXmpProfile.Depressed = false;
            this.iptgComboBoxXmpProfile.Hover = false;
            this.iptgComboBoxXmpProfile.Name = "iptgComboBoxXmpProfile";
            this.iptgComboBoxXmpProfile.ToolTipText = "";
            // 
            // labelRebootRequired
            // 
            this.labelRebootRequired.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.labelRebootRequired, "labelRebootRequired");
            this.labelRebootRequired.Name = "labelRebootRequired";
            // 
            // IPTGManualMemoryBasics
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelRebootRequired);
            this.Controls.Add(this.pictureBoxRebootRequired);
            this.Controls.Add(this.labelSubtitle);
            this.Controls.Add(this.flowLayoutPanel);
            this.Controls.Add(this.panelIntelExtremeMemory);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGManualMemoryBasics";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredMemoryFrequency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIntelExtremeExpressMemoryConfigure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequired)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredReferenceFrequency)).EndInit();
            this.flowLayoutPanel.ResumeLayout(false);
            this.panelTotalMemory.ResumeLayout(false);
            this.panelMemoryMode.ResumeLayout(false);
            this.panelReferenceFrequency.ResumeLayout(false);
            this.panelReferenceFrequency.PerformLayout();
            this.panelMemoryMultiplier.ResumeLayout(false);
            this.panelMemoryMultiplier.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootMemoryMultiplier)).EndInit();
            this.panelUncoreMultiplier.ResumeLayout(false);
            this.panelUncoreMultiplier.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootUncoreMultiplier)).EndInit();
            this.panelMemoryFrequency.ResumeLayout(false);
            this.panelMemoryFrequency.PerformLayout();
            this.panelIntelExtremeMemory.ResumeLayout(false);
            this.panelIntelExtremeMemory.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.PictureBox pictureBoxRebootRequiredMemoryFrequency;
        private IPTGComboBox iptgComboBoxMemoryFrequency;
        private System.Windows.Forms.Label labelMemoryFrequencyTitle;
        private IPTGLabel iptgLabelMemoryMode;
        private IPTGLabel iptgLabelTotalMemory;
        private System.Windows.Forms.Label labelSubtitle;
        private System.Windows.Forms.Label labelIntelExtremeMemoryTitle;
        private System.Windows.Forms.PictureBox pictureBoxIntelExtremeExpressMemoryConfigure;
        private System.Windows.Forms.PictureBox pictureBoxRebootRequired;
        public System.Windows.Forms.ImageList imageListButtons;
        private System.Windows.Forms.ImageList imageListSmallButtons;
        private IPTGButton IntelExtremeExpressMemoryConfigure;
        private System.Windows.Forms.Label labelReferenceFrequencyTitle;
        private IPTGComboBox iptgComboBoxReferenceFrequency;
        private System.Windows.Forms.PictureBox pictureBoxRebootRequiredReferenceFrequency;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Panel panelTotalMemory;
        private System.Windows.Forms.Panel panelMemoryFrequency;
        private System.Windows.Forms.Panel panelReferenceFrequency;
        private System.Windows.Forms.Panel panelIntelExtremeMemory;
        private System.Windows.Forms.Panel panelMemoryMode;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.Label labelRebootRequired;
        private IPTGComboBox iptgComboBoxXmpProfile;
        private System.Windows.Forms.Panel panelMemoryMultiplier;
        private System.Windows.Forms.PictureBox pictureBoxRebootMemoryMultiplier;
        private IPTGComboBox iptgComboBoxMemoryMultiplier;
        private System.Windows.Forms.Label labelMemoryMultiplier;
        private System.Windows.Forms.Panel panelUncoreMultiplier;
        private System.Windows.Forms.Label labelUncoreMultiplier;
        private System.Windows.Forms.PictureBox pictureBoxRebootUncoreMultiplier;
        private IPTGComboBox iptgComboBoxUncoreMultiplier;
    }
}
