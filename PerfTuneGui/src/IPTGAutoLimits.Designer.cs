namespace PerfTuneGui
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    partial class IPTGAutoLimits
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerfTuneGui.IPTGAutoLimits));
            this.iptgRadioButtonWayBeyondManufacturersLimits = new PerfTuneGui.IPTGRadioButton(this.components);
            this.iptgRadioButtonBeyondManufacturersLimits = new PerfTuneGui.IPTGRadioButton(this.components);
            this.iptgRadioButtonManufacturersLimits = new PerfTuneGui.IPTGRadioButton(this.components);
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.labelHowAgressively = new System.Windows.Forms.Label();
            this.labelYourSelectionWillResultInTheFollowingSettings = new System.Windows.Forms.Label();
            this.labelWhatComponentsDoYouWantToTune = new System.Windows.Forms.Label();
            this.iptgCheckBoxPcie = new PerfTuneGui.IPTGCheckBox(this.components);
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.iptgLineDisplayVoltages = new PerfTuneGui.IPTGLineDisplay();
            this.SuspendLayout();
            // 
            // iptgRadioButtonWayBeyondManufacturersLimits
            // 
            this.iptgRadioButtonWayBeyondManufacturersLimits.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonWayBeyondManufacturersLimits.Checked = false;
            this.iptgRadioButtonWayBeyondManufacturersLimits.Client = null;
            this.iptgRadioButtonWayBeyondManufacturersLimits.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonWayBeyondManufacturersLimits, "iptgRadioButtonWayBeyondManufacturersLimits");
            this.iptgRadioButtonWayBeyondManufacturersLimits.Hover = false;
            this.iptgRadioButtonWayBeyondManufacturersLimits.LabelText = Properties.Resources.VL_WayBeyond;
            this.iptgRadioButtonWayBeyondManufacturersLimits.Name = "iptgRadioButtonWayBeyondManufacturersLimits";
            this.toolTips.SetToolTip(this.iptgRadioButtonWayBeyondManufacturersLimits, Properties.Resources.Tooltip_VL_WayBeyond);
            this.iptgRadioButtonWayBeyondManufacturersLimits.ToolTipText = Properties.Resources.Tooltip_VL_WayBeyond;
            // 
            // iptgRadioButtonBeyondManufacturersLimits
            // 
            this.iptgRadioButtonBeyondManufacturersLimits.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonBeyondManufacturersLimits.Checked = false;
            this.iptgRadioButtonBeyondManufacturersLimits.Client = null;
            this.iptgRadioButtonBeyondManufacturersLimits.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonBeyondManufacturersLimits, "iptgRadioButtonBeyondManufacturersLimits");
            this.iptgRadioButtonBeyondManufacturersLimits.Hover = false;
            this.iptgRadioButtonBeyondManufacturersLimits.LabelText = Properties.Resources.VL_Beyond;
            this.iptgRadioButtonBeyondManufacturersLimits.Name = "iptgRadioButtonBeyondManufacturersLimits";
            this.toolTips.SetToolTip(this.iptgRadioButtonBeyondManufacturersLimits, Properties.Resources.Tooltip_VL_Beyond);
            this.iptgRadioButtonBeyondManufacturersLimits.ToolTipText = Properties.Resources.Tooltip_VL_Beyond;
            // 
            // iptgRadioButtonManufacturersLimits
            // 
            this.iptgRadioButtonManufacturersLimits.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonManufacturersLimits.Checked = false;
            this.iptgRadioButtonManufacturersLimits.Client = null;
            this.iptgRadioButtonManufacturersLimits.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonManufacturersLimits, "iptgRadioButtonManufacturersLimits");
            this.iptgRadioButtonManufacturersLimits.Hover = false;
            this.iptgRadioButtonManufacturersLimits.LabelText = Properties.Resources.VL_Within;
            this.iptgRadioButtonManufacturersLimits.Name = "iptgRadioButtonManufacturersLimits";
            this.toolTips.SetToolTip(this.iptgRadioButtonManufacturersLimits, Properties.Resources.Tooltip_VL_Within);
            this.iptgRadioButtonManufacturersLimits.ToolTipText = Properties.Resources.Tooltip_VL_Within;
            // 
            // labelHowAgressively
            // 
            resources.ApplyResources(this.labelHowAgressively, "labelHowAgressively");
            this.labelHowAgressively.Name = "labelHowAgressively";
            this.toolTips.SetToolTip(this.labelHowAgressively, Properties.Resources.TooltipHowAggiressvely);
            // 
            // labelYourSelectionWillResultInTheFollowingSettings
            // 
            resources.ApplyResources(this.labelYourSelectionWillResultInTheFollowingSettings, "labelYourSelectionWillResultInTheFollowingSettings");
            this.labelYourSelectionWillResultInTheFollowingSettings.Name = "labelYourSelectionWillResultInTheFollowingSettings";
            this.toolTips.SetToolTip(this.labelYourSelectionWillResultInTheFollowingSettings, Properties.Resources.ShowsEffectOfSelection);
            // 
            // labelWhatComponentsDoYouWantToTune
            // 
            resources.ApplyResources(this.labelWhatComponentsDoYouWantToTune, "labelWhatComponentsDoYouWantToTune");
            this.labelWhatComponentsDoYouWantToTune.Name = "labelWhatComponentsDoYouWantToTune";
            this.toolTips.SetToolTip(this.labelWhatComponentsDoYouWantToTune, Properties.Resources.TooltipSelectOneOrMoreComponents);
            // 
            // iptgCheckBoxPcie
            // 
            resources.ApplyResources(this.iptgCheckBoxPcie, "iptgCheckBoxPcie");
            this.iptgCheckBoxPcie.BackColor = System.Drawing.Color.Transparent;
            this.iptgCheckBoxPcie.Checked = false;
            this.iptgCheckBoxPcie.Client = null;
            this.iptgCheckBoxPcie.Depressed = false;
            this.iptgCheckBoxPcie.Hover = false;
            this.iptgCheckBoxPcie.LabelText = "PCI Express";
            this.iptgCheckBoxPcie.Name = "iptgCheckBoxPcie";
            this.toolTips.SetToolTip(this.iptgCheckBoxPcie, Properties.Resources.TooltipAutoTunePciExpress);
            this.iptgCheckBoxPcie.ToolTipText = Properties.Resources.TooltipAutoTunePciExpress;
            // 
            // labelSubtitle
            // 
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.Name = "labelSubtitle";
            // 
            // iptgLineDisplayVoltages
            // 
            this.iptgLineDisplayVoltages.BackColor = System.Drawing.Color.White;
            this.iptgLineDisplayVoltages.Checked = false;
            this.iptgLineDisplayVoltages.Client = null;
            this.iptgLineDisplayVoltages.Depressed = false;
            resources.ApplyResources(this.iptgLineDisplayVoltages, "iptgLineDisplayVoltages");
            this.iptgLineDisplayVoltages.Hover = false;
            this.iptgLineDisplayVoltages.MaximumSize = new System.Drawing.Size(442, 107);
            this.iptgLineDisplayVoltages.Name = "iptgLineDisplayVoltages";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.iptgCheckBoxPcie);
            this.Controls.Add(this.labelWhatComponentsDoYouWantToTune);
            this.Controls.Add(this.iptgLineDisplayVoltages);
            this.Controls.Add(this.labelYourSelectionWillResultInTheFollowingSettings);
            this.Controls.Add(this.iptgRadioButtonWayBeyondManufacturersLimits);
            this.Controls.Add(this.labelHowAgressively);
            this.Controls.Add(this.iptgRadioButtonBeyondManufacturersLimits);
            this.Controls.Add(this.labelSubtitle);
            this.Controls.Add(this.iptgRadioButtonManufacturersLimits);
            this.Name = "IPTGAutoLimits";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PerfTuneGui.IPTGRadioButton iptgRadioButtonWayBeyondManufacturersLimits;
        private PerfTuneGui.IPTGRadioButton iptgRadioButtonBeyondManufacturersLimits;
        private PerfTuneGui.IPTGRadioButton iptgRadioButtonManufacturersLimits;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.Label labelSubtitle;
        private System.Windows.Forms.Label labelHowAgressively;
        private System.Windows.Forms.Label labelYourSelectionWillResultInTheFollowingSettings;
        private PerfTuneGui.IPTGLineDisplay iptgLineDisplayVoltages;
        private System.Windows.Forms.Label labelWhatComponentsDoYouWantToTune;
        public PerfTuneGui.IPTGCheckBox iptgCheckBoxPcie;
    }
}
