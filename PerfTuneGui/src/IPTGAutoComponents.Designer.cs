namespace PerfTuneGui
{
    partial class IPTGAutoComponents
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGAutoComponents));
            this.iptgCheckBoxPcie = new PerfTuneGui.IPTGCheckBox(this.components);
            this.iptgCheckBoxMemory = new PerfTuneGui.IPTGCheckBox(this.components);
            this.iptgCheckBoxCpu = new PerfTuneGui.IPTGCheckBox(this.components);
            this.iptgRadioButtonGaming = new PerfTuneGui.IPTGRadioButton(this.components);
            this.iptgRadioButtonBalanced = new PerfTuneGui.IPTGRadioButton(this.components);
            this.iptgRadioButtonMultimedia = new PerfTuneGui.IPTGRadioButton(this.components);
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.labelHowWillYouBeUsingThisPC = new System.Windows.Forms.Label();
            this.labelWhatComponentsDoYouWantToTune = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // iptgCheckBoxPcie
            // 
            resources.ApplyResources(this.iptgCheckBoxPcie, "iptgCheckBoxPcie");
            this.iptgCheckBoxPcie.BackColor = System.Drawing.Color.Transparent;
            this.iptgCheckBoxPcie.Checked = false;
            this.iptgCheckBoxPcie.Client = null;
            this.iptgCheckBoxPcie.Depressed = false;
            this.iptgCheckBoxPcie.Hover = false;
            this.iptgCheckBoxPcie.LabelText = global::PerfTuneGui.Properties.Resources.PciExpress;
            this.iptgCheckBoxPcie.Name = "iptgCheckBoxPcie";
            this.toolTips.SetToolTip(this.iptgCheckBoxPcie, global::PerfTuneGui.Properties.Resources.TooltipAutoTunePciExpress);
            this.iptgCheckBoxPcie.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipAutoTunePciExpress;
            // 
            // iptgCheckBoxMemory
            // 
            resources.ApplyResources(this.iptgCheckBoxMemory, "iptgCheckBoxMemory");
            this.iptgCheckBoxMemory.BackColor = System.Drawing.Color.Transparent;
            this.iptgCheckBoxMemory.Checked = false;
            this.iptgCheckBoxMemory.Client = null;
            this.iptgCheckBoxMemory.Depressed = false;
            this.iptgCheckBoxMemory.Hover = false;
            this.iptgCheckBoxMemory.LabelText = global::PerfTuneGui.Properties.Resources.Memory;
            this.iptgCheckBoxMemory.Name = "iptgCheckBoxMemory";
            this.toolTips.SetToolTip(this.iptgCheckBoxMemory, global::PerfTuneGui.Properties.Resources.TooltipAutoTuneMemory);
            this.iptgCheckBoxMemory.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipAutoTuneMemory;
            // 
            // iptgCheckBoxCpu
            // 
            resources.ApplyResources(this.iptgCheckBoxCpu, "iptgCheckBoxCpu");
            this.iptgCheckBoxCpu.BackColor = System.Drawing.Color.Transparent;
            this.iptgCheckBoxCpu.Checked = false;
            this.iptgCheckBoxCpu.Client = null;
            this.iptgCheckBoxCpu.Depressed = false;
            this.iptgCheckBoxCpu.Hover = false;
            this.iptgCheckBoxCpu.LabelText = global::PerfTuneGui.Properties.Resources.Processor;
            this.iptgCheckBoxCpu.Name = "iptgCheckBoxCpu";
            this.toolTips.SetToolTip(this.iptgCheckBoxCpu, global::PerfTuneGui.Properties.Resources.TooltipAutoTuneProcessor);
            this.iptgCheckBoxCpu.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipAutoTuneProcessor;
            // 
            // iptgRadioButtonGaming
            // 
            this.iptgRadioButtonGaming.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonGaming.Checked = false;
            this.iptgRadioButtonGaming.Client = null;
            this.iptgRadioButtonGaming.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonGaming, "iptgRadioButtonGaming");
            this.iptgRadioButtonGaming.Hover = false;
            this.iptgRadioButtonGaming.LabelText = global::PerfTuneGui.Properties.Resources.AutoTuneTargetGaming;
            this.iptgRadioButtonGaming.Name = "iptgRadioButtonGaming";
            this.toolTips.SetToolTip(this.iptgRadioButtonGaming, global::PerfTuneGui.Properties.Resources.TooltipAutoTuneTargetGaming);
            this.iptgRadioButtonGaming.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipAutoTuneTargetGaming;
            // 
            // iptgRadioButtonBalanced
            // 
            this.iptgRadioButtonBalanced.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonBalanced.Checked = false;
            this.iptgRadioButtonBalanced.Client = null;
            this.iptgRadioButtonBalanced.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonBalanced, "iptgRadioButtonBalanced");
            this.iptgRadioButtonBalanced.Hover = false;
            this.iptgRadioButtonBalanced.LabelText = global::PerfTuneGui.Properties.Resources.AutoTuneTargetBalanced;
            this.iptgRadioButtonBalanced.Name = "iptgRadioButtonBalanced";
            this.toolTips.SetToolTip(this.iptgRadioButtonBalanced, global::PerfTuneGui.Properties.Resources.TooltipAutoTuneTargetBalanced);
            this.iptgRadioButtonBalanced.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipAutoTuneTargetBalanced;
            // 
            // iptgRadioButtonMultimedia
            // 
            this.iptgRadioButtonMultimedia.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonMultimedia.Checked = false;
            this.iptgRadioButtonMultimedia.Client = null;
            this.iptgRadioButtonMultimedia.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonMultimedia, "iptgRadioButtonMultimedia");
            this.iptgRadioButtonMultimedia.Hover = false;
            this.iptgRadioButtonMultimedia.LabelText = global::PerfTuneGui.Properties.Resources.AutoTuneTargetMultimedia;
            this.iptgRadioButtonMultimedia.Name = "iptgRadioButtonMultimedia";
            this.toolTips.SetToolTip(this.iptgRadioButtonMultimedia, global::PerfTuneGui.Properties.Resources.TooltipAutoTuneTargetMultimedia);
            this.iptgRadioButtonMultimedia.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipAutoTuneTargetMultimedia;
            // 
            // labelSubtitle
            // 
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.Name = "labelSubtitle";
            // 
            // labelHowWillYouBeUsingThisPC
            // 
            resources.ApplyResources(this.labelHowWillYouBeUsingThisPC, "labelHowWillYouBeUsingThisPC");
            this.labelHowWillYouBeUsingThisPC.Name = "labelHowWillYouBeUsingThisPC";
            this.toolTips.SetToolTip(this.labelHowWillYouBeUsingThisPC, global::PerfTuneGui.Properties.Resources.TooltipAutoTuneOverallGoal);
            // 
            // labelWhatComponentsDoYouWantToTune
            // 
            resources.ApplyResources(this.labelWhatComponentsDoYouWantToTune, "labelWhatComponentsDoYouWantToTune");
            this.labelWhatComponentsDoYouWantToTune.Name = "labelWhatComponentsDoYouWantToTune";
            this.toolTips.SetToolTip(this.labelWhatComponentsDoYouWantToTune, global::PerfTuneGui.Properties.Resources.TooltipSelectOneOrMoreComponents);
            // 
            // IPTGAutoComponents
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelSubtitle);
            this.Controls.Add(this.labelHowWillYouBeUsingThisPC);
            this.Controls.Add(this.iptgCheckBoxPcie);
            this.Controls.Add(this.iptgRadioButtonMultimedia);
            this.Controls.Add(this.iptgCheckBoxMemory);
            this.Controls.Add(this.iptgRadioButtonGaming);
            this.Controls.Add(this.iptgCheckBoxCpu);
            this.Controls.Add(this.iptgRadioButtonBalanced);
            this.Controls.Add(this.labelWhatComponentsDoYouWantToTune);
            this.Name = "IPTGAutoComponents";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public IPTGCheckBox iptgCheckBoxPcie;
        public IPTGCheckBox iptgCheckBoxMemory;
        public IPTGCheckBox iptgCheckBoxCpu;
        private IPTGRadioButton iptgRadioButtonGaming;
        private IPTGRadioButton iptgRadioButtonBalanced;
        private IPTGRadioButton iptgRadioButtonMultimedia;
        private System.Windows.Forms.Label labelSubtitle;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.Label labelHowWillYouBeUsingThisPC;
        private System.Windows.Forms.Label labelWhatComponentsDoYouWantToTune;
    }
}
