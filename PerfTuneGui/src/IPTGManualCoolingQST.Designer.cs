namespace PerfTuneGui
{
  partial class IPTGManualCoolingQST
  {
    private System.ComponentModel.IContainer components = null;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGManualCoolingQST));
      this.toolTips = new System.Windows.Forms.ToolTip(this.components);
      this.labelFanController = new System.Windows.Forms.Label();
      this.labelMinimumDutyCycle = new System.Windows.Forms.Label();
      this.labelMaximumDutyCycle = new System.Windows.Forms.Label();
      this.labelTargetTemperature = new System.Windows.Forms.Label();
      this.iptgComboBoxFanControllers = new PerfTuneGui.IPTGComboBox(this.components);
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.panelFanController = new System.Windows.Forms.Panel();
      this.panelUsages = new System.Windows.Forms.Panel();
      this.listBoxUsages = new System.Windows.Forms.ListBox();
      this.panelMinimumDutyCycle = new System.Windows.Forms.Panel();
      this.iptgNumericUpDownMinimumDutyCycle = new PerfTuneGui.IPTGNumericUpDown(this.components);
      this.panelMaximumDutyCycle = new System.Windows.Forms.Panel();
      this.iptgNumericUpDownMaximumDutyCycle = new PerfTuneGui.IPTGNumericUpDown(this.components);
      this.panelTargetTemperature = new System.Windows.Forms.Panel();
      this.iptgNumericUpDownTargetTemperature = new PerfTuneGui.IPTGNumericUpDown(this.components);
      this.flowLayoutPanel1.SuspendLayout();
      this.panelFanController.SuspendLayout();
      this.panelUsages.SuspendLayout();
      this.panelMinimumDutyCycle.SuspendLayout();
      this.panelMaximumDutyCycle.SuspendLayout();
      this.panelTargetTemperature.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelFanController
      // 
      resources.ApplyResources(this.labelFanController, "labelFanController");
      this.labelFanController.Name = "labelFanController";
      this.toolTips.SetToolTip(this.labelFanController, global::PerfTuneGui.Properties.Resources.TooltipQST_FanController);
      // 
      // labelMinimumDutyCycle
      // 
      resources.ApplyResources(this.labelMinimumDutyCycle, "labelMinimumDutyCycle");
      this.labelMinimumDutyCycle.Name = "labelMinimumDutyCycle";
      this.toolTips.SetToolTip(this.labelMinimumDutyCycle, global::PerfTuneGui.Properties.Resources.TooltipQST_MinDutyCycle);
      // 
      // labelMaximumDutyCycle
      // 
      resources.ApplyResources(this.labelMaximumDutyCycle, "labelMaximumDutyCycle");
      this.labelMaximumDutyCycle.Name = "labelMaximumDutyCycle";
      this.toolTips.SetToolTip(this.labelMaximumDutyCycle, global::PerfTuneGui.Properties.Resources.TooltipQST_MaxDutyCycle);
      // 
      // labelTargetTemperature
      // 
      resources.ApplyResources(this.labelTargetTemperature, "labelTargetTemperature");
      this.labelTargetTemperature.Name = "labelTargetTemperature";
      this.toolTips.SetToolTip(this.labelTargetTemperature, global::PerfTuneGui.Properties.Resources.TooltipQST_TargetTemp);
      // 
      // iptgComboBoxFanControllers
      // 
      this.iptgComboBoxFanControllers.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxFanControllers, "iptgComboBoxFanControllers");
      this.iptgComboBoxFanControllers.Checked = false;
      this.iptgComboBoxFanControllers.Client = null;
      this.iptgComboBoxFanControllers.Depressed = false;
      this.iptgComboBoxFanControllers.Hover = false;
      this.iptgComboBoxFanControllers.Name = "iptgComboBoxFanControllers";
      this.iptgComboBoxFanControllers.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipQST_FanController;
      this.iptgComboBoxFanControllers.SelectedIndexChanged += new System.EventHandler(this.listBoxFanControllers_SelectedIndexChanged);
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Controls.Add(this.panelFanController);
      this.flowLayoutPanel1.Controls.Add(this.panelUsages);
      this.flowLayoutPanel1.Controls.Add(this.panelMinimumDutyCycle);
      this.flowLayoutPanel1.Controls.Add(this.panelMaximumDutyCycle);
      this.flowLayoutPanel1.Controls.Add(this.panelTargetTemperature);
      resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      // 
      // panelFanController
      // 
      this.panelFanController.Controls.Add(this.labelFanController);
      this.panelFanController.Controls.Add(this.iptgComboBoxFanControllers);
      resources.ApplyResources(this.panelFanController, "panelFanController");
      this.panelFanController.Name = "panelFanController";
      // 
      // panelUsages
      // 
      this.panelUsages.Controls.Add(this.listBoxUsages);
      resources.ApplyResources(this.panelUsages, "panelUsages");
      this.panelUsages.Name = "panelUsages";
      // 
      // listBoxUsages
      // 
      resources.ApplyResources(this.listBoxUsages, "listBoxUsages");
      this.listBoxUsages.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.listBoxUsages.FormattingEnabled = true;
      this.listBoxUsages.Name = "listBoxUsages";
      this.listBoxUsages.SelectedIndexChanged += new System.EventHandler(this.listBoxUsages_SelectedIndexChanged);
      // 
      // panelMinimumDutyCycle
      // 
      this.panelMinimumDutyCycle.Controls.Add(this.iptgNumericUpDownMinimumDutyCycle);
      this.panelMinimumDutyCycle.Controls.Add(this.labelMinimumDutyCycle);
      resources.ApplyResources(this.panelMinimumDutyCycle, "panelMinimumDutyCycle");
      this.panelMinimumDutyCycle.Name = "panelMinimumDutyCycle";
      // 
      // iptgNumericUpDownMinimumDutyCycle
      // 
      this.iptgNumericUpDownMinimumDutyCycle.BackColor = System.Drawing.Color.White;
      this.iptgNumericUpDownMinimumDutyCycle.ButtonRepeatInterval = 30;
      this.iptgNumericUpDownMinimumDutyCycle.Checked = false;
      this.iptgNumericUpDownMinimumDutyCycle.Client = null;
      this.iptgNumericUpDownMinimumDutyCycle.Depressed = false;
      resources.ApplyResources(this.iptgNumericUpDownMinimumDutyCycle, "iptgNumericUpDownMinimumDutyCycle");
      this.iptgNumericUpDownMinimumDutyCycle.HalfLife = 16;
      this.iptgNumericUpDownMinimumDutyCycle.Hover = false;
      this.iptgNumericUpDownMinimumDutyCycle.Increment = new decimal(new int[] { 1, 0, 0, 0 });
      this.iptgNumericUpDownMinimumDutyCycle.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
      this.iptgNumericUpDownMinimumDutyCycle.MaximumIntervals = 5;
      this.iptgNumericUpDownMinimumDutyCycle.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
      this.iptgNumericUpDownMinimumDutyCycle.Name = "iptgNumericUpDownMinimumDutyCycle";
      this.iptgNumericUpDownMinimumDutyCycle.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
      this.iptgNumericUpDownMinimumDutyCycle.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipQST_MinDutyCycle;
      this.iptgNumericUpDownMinimumDutyCycle.Value = new decimal(new int[] { 0, 0, 0, 0 });
      // 
      // panelMaximumDutyCycle
      // 
      this.panelMaximumDutyCycle.Controls.Add(this.iptgNumericUpDownMaximumDutyCycle);
      this.panelMaximumDutyCycle.Controls.Add(this.labelMaximumDutyCycle);
      resources.ApplyResources(this.panelMaximumDutyCycle, "panelMaximumDutyCycle");
      this.panelMaximumDutyCycle.Name = "panelMaximumDutyCycle";
      // 
      // iptgNumericUpDownMaximumDutyCycle
      // 
      this.iptgNumericUpDownMaximumDutyCycle.BackColor = System.Drawing.Color.White;
      this.iptgNumericUpDownMaximumDutyCycle.ButtonRepeatInterval = 30;
      this.iptgNumericUpDownMaximumDutyCycle.Checked = false;
      this.iptgNumericUpDownMaximumDutyCycle.Client = null;
      this.iptgNumericUpDownMaximumDutyCycle.Depressed = false;
      resources.ApplyResources(this.iptgNumericUpDownMaximumDutyCycle, "iptgNumericUpDownMaximumDutyCycle");
      this.iptgNumericUpDownMaximumDutyCycle.HalfLife = 16;
      this.iptgNumericUpDownMaximumDutyCycle.Hover = false;
      this.iptgNumericUpDownMaximumDutyCycle.Increment = new decimal(new int[] { 1, 0, 0, 0 });
      this.iptgNumericUpDownMaximumDutyCycle.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
      this.iptgNumericUpDownMaximumDutyCycle.MaximumIntervals = 5;
      this.iptgNumericUpDownMaximumDutyCycle.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
      this.iptgNumericUpDownMaximumDutyCycle.Name = "iptgNumericUpDownMaximumDutyCycle";
      this.iptgNumericUpDownMaximumDutyCycle.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
      this.iptgNumericUpDownMaximumDutyCycle.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipQST_MaxDutyCycle;
      this.iptgNumericUpDownMaximumDutyCycle.Value = new decimal(new int[] { 0, 0, 0, 0 });
      // 
      // panelTargetTemperature
      // 
      this.panelTargetTemperature.Controls.Add(this.iptgNumericUpDownTargetTemperature);
      this.panelTargetTemperature.Controls.Add(this.labelTargetTemperature);
      resources.ApplyResources(this.panelTargetTemperature, "panelTargetTemperature");
      this.panelTargetTemperature.Name = "panelTargetTemperature";
      // 
      // iptgNumericUpDownTargetTemperature
      // 
      this.iptgNumericUpDownTargetTemperature.BackColor = System.Drawing.Color.White;
      this.iptgNumericUpDownTargetTemperature.ButtonRepeatInterval = 30;
      this.iptgNumericUpDownTargetTemperature.Checked = false;
      this.iptgNumericUpDownTargetTemperature.Client = null;
      this.iptgNumericUpDownTargetTemperature.Depressed = false;
      resources.ApplyResources(this.iptgNumericUpDownTargetTemperature, "iptgNumericUpDownTargetTemperature");
      this.iptgNumericUpDownTargetTemperature.HalfLife = 16;
      this.iptgNumericUpDownTargetTemperature.Hover = false;
      this.iptgNumericUpDownTargetTemperature.Increment = new decimal(new int[] { 1, 0, 0, 0 });
      this.iptgNumericUpDownTargetTemperature.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
      this.iptgNumericUpDownTargetTemperature.MaximumIntervals = 5;
      this.iptgNumericUpDownTargetTemperature.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
      this.iptgNumericUpDownTargetTemperature.Name = "iptgNumericUpDownTargetTemperature";
      this.iptgNumericUpDownTargetTemperature.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
      this.iptgNumericUpDownTargetTemperature.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipQST_TargetTemp;
      this.iptgNumericUpDownTargetTemperature.Value = new decimal(new int[] { 0, 0, 0, 0 });
      // 
      // IPTGManualCoolingQST
      // 
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.flowLayoutPanel1);
      resources.ApplyResources(this, "$this");
      this.Name = "IPTGManualCoolingQST";
      this.flowLayoutPanel1.ResumeLayout(false);
      this.panelFanController.ResumeLayout(false);
      this.panelFanController.PerformLayout();
      this.panelUsages.ResumeLayout(false);
      this.panelMinimumDutyCycle.ResumeLayout(false);
      this.panelMinimumDutyCycle.PerformLayout();
      this.panelMaximumDutyCycle.ResumeLayout(false);
      this.panelMaximumDutyCycle.PerformLayout();
      this.panelTargetTemperature.ResumeLayout(false);
      this.panelTargetTemperature.PerformLayout();
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.ToolTip toolTips;
    private PerfTuneGui.IPTGComboBox iptgComboBoxFanControllers;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Panel panelFanController;
    private System.Windows.Forms.Panel panelUsages;
    private System.Windows.Forms.Panel panelMinimumDutyCycle;
    private System.Windows.Forms.Panel panelMaximumDutyCycle;
    private System.Windows.Forms.Label labelFanController;
    private System.Windows.Forms.Panel panelTargetTemperature;
    private System.Windows.Forms.Label labelMinimumDutyCycle;
    private System.Windows.Forms.Label labelMaximumDutyCycle;
    private System.Windows.Forms.Label labelTargetTemperature;
    private System.Windows.Forms.ListBox listBoxUsages;
    private PerfTuneGui.IPTGNumericUpDown iptgNumericUpDownMinimumDutyCycle;
    private PerfTuneGui.IPTGNumericUpDown iptgNumericUpDownMaximumDutyCycle;
    private PerfTuneGui.IPTGNumericUpDown iptgNumericUpDownTargetTemperature;
  }
}
