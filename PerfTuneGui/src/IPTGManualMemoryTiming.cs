/*
 * Shows a panel of memory-timing selectors with up to eight rows, each a panel holding a heading
 * label, an IPTGComboBox and an asterisk picture box, all stacked in a FlowLayoutPanel.
 * InitializeComponent builds the controls and applies their localized layout and text from
 * resources. Connect then binds each combo box to the matching input of the client's system memory
 * timing. It hides rows whose input is null or whose combo box fails to connect, and shows a row's
 * asterisk when the manual-tune service reports that input needs a reboot. ResetControl and
 * Disconnect pass the call on to all eight combo boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;

namespace PerfTuneGui
{
  public class IPTGManualMemoryTiming : IPTGUserControl
  {
    /// <summary>
    /// Owns the combo boxes and the tooltip component, so disposing it releases them together.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labeltT2THeading;
    private System.Windows.Forms.Label labeltCLHeading;
    private System.Windows.Forms.Label labeltWRHeading;
    private System.Windows.Forms.Label labeltRCDHeading;
    private System.Windows.Forms.Label labeltRPHeading;
    private System.Windows.Forms.Label labeltRASHeading;
    private IPTGComboBox iptgComboBoxtCL;
    private IPTGComboBox iptgComboBoxtRCD;
    private IPTGComboBox iptgComboBoxtRP;
    private IPTGComboBox iptgComboBoxtRAS;
    private IPTGComboBox iptgComboBoxtWR;
    private IPTGComboBox iptgComboBoxtCPC;
    /// <summary>
    /// Row asterisks start out visible as designed; Connect replaces each one's visibility with the
    /// RequiresReboot result for its input.
    /// </summary>
    private System.Windows.Forms.PictureBox pictureBoxRebootRequiredtWR;
    private System.Windows.Forms.PictureBox pictureBoxRebootRequiredtRAS;
    private System.Windows.Forms.PictureBox pictureBoxRebootRequiredtRP;
    private System.Windows.Forms.PictureBox pictureBoxRebootRequiredtCPC;
    private System.Windows.Forms.PictureBox pictureBoxRebootRequiredtRCD;
    private System.Windows.Forms.PictureBox pictureBoxRebootRequiredtCL;
    private System.Windows.Forms.Label labelSubtitle;
    /// <summary>
    /// This asterisk and labelRebootRequired sit directly on the control, outside the flow panel,
    /// and no code here changes their visibility.
    /// </summary>
    private System.Windows.Forms.PictureBox pictureBoxRebootRequired;
    /// <summary>
    /// Holds the row panels in the order tCL, tRCD, tRP, tRAS, tRW, CPC, tRFC, tRRD; a hidden panel
    /// takes no space, so the later rows move up.
    /// </summary>
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
    private System.Windows.Forms.Panel paneltCL;
    private System.Windows.Forms.Panel paneltRCD;
    private System.Windows.Forms.Panel paneltRP;
    private System.Windows.Forms.Panel paneltRAS;
    /// <summary>
    /// Holds the tWR heading, combo box and asterisk despite its name.
    /// </summary>
    private System.Windows.Forms.Panel paneltRW;
    private System.Windows.Forms.Panel panelCPC;
    private System.Windows.Forms.ToolTip toolTips;
    private Panel paneltRFC;
    private Label labeltRFC;
    private IPTGComboBox iptgComboBoxtRFC;
    private PictureBox pictureBoxRebootRequiredtRFC;
    private System.Windows.Forms.Label labelRebootRequired;
    private Panel paneltRRD;
    private Label labeltRRD;
    private IPTGComboBox iptgComboBoxtRRD;
    private PictureBox pictureBoxRebootRequiredtRRD;

    /// <summary>
    /// Releases the container only when called with disposing true, so the finalizer path never
    /// touches managed objects.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// ApplyResources looks up position, size and text by each control's name, so a renamed control
    /// must keep its resource keys in step.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGManualMemoryTiming));
      this.labeltT2THeading = new System.Windows.Forms.Label();
      this.labeltCLHeading = new System.Windows.Forms.Label();
      this.labeltWRHeading = new System.Windows.Forms.Label();
      this.labeltRCDHeading = new System.Windows.Forms.Label();
      this.labeltRPHeading = new System.Windows.Forms.Label();
      this.labeltRASHeading = new System.Windows.Forms.Label();
      this.iptgComboBoxtCL = new IPTGComboBox(this.components);
      this.iptgComboBoxtRCD = new IPTGComboBox(this.components);
      this.iptgComboBoxtRP = new IPTGComboBox(this.components);
      this.iptgComboBoxtRAS = new IPTGComboBox(this.components);
      this.iptgComboBoxtWR = new IPTGComboBox(this.components);
      this.iptgComboBoxtCPC = new IPTGComboBox(this.components);
      this.pictureBoxRebootRequiredtWR = new System.Windows.Forms.PictureBox();
      this.pictureBoxRebootRequiredtRAS = new System.Windows.Forms.PictureBox();
      this.pictureBoxRebootRequiredtRP = new System.Windows.Forms.PictureBox();
      this.pictureBoxRebootRequiredtCPC = new System.Windows.Forms.PictureBox();
      this.pictureBoxRebootRequiredtRCD = new System.Windows.Forms.PictureBox();
      this.pictureBoxRebootRequiredtCL = new System.Windows.Forms.PictureBox();
      this.labelSubtitle = new System.Windows.Forms.Label();
      this.pictureBoxRebootRequired = new System.Windows.Forms.PictureBox();
      this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.paneltCL = new System.Windows.Forms.Panel();
      this.paneltRCD = new System.Windows.Forms.Panel();
      this.paneltRP = new System.Windows.Forms.Panel();
      this.paneltRAS = new System.Windows.Forms.Panel();
      this.paneltRW = new System.Windows.Forms.Panel();
      this.panelCPC = new System.Windows.Forms.Panel();
      this.toolTips = new System.Windows.Forms.ToolTip(this.components);
      this.paneltRFC = new System.Windows.Forms.Panel();
      this.pictureBoxRebootRequiredtRFC = new System.Windows.Forms.PictureBox();
      this.iptgComboBoxtRFC = new IPTGComboBox(this.components);
      this.labeltRFC = new System.Windows.Forms.Label();
      this.labelRebootRequired = new System.Windows.Forms.Label();
      this.paneltRRD = new System.Windows.Forms.Panel();
      this.pictureBoxRebootRequiredtRRD = new System.Windows.Forms.PictureBox();
      this.iptgComboBoxtRRD = new IPTGComboBox(this.components);
      this.labeltRRD = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtWR)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRAS)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRP)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtCPC)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRCD)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtCL)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequired)).BeginInit();
      this.flowLayoutPanel.SuspendLayout();
      this.paneltCL.SuspendLayout();
      this.paneltRCD.SuspendLayout();
      this.paneltRP.SuspendLayout();
      this.paneltRAS.SuspendLayout();
      this.paneltRW.SuspendLayout();
      this.panelCPC.SuspendLayout();
      this.paneltRFC.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRFC)).BeginInit();
      this.paneltRRD.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRRD)).BeginInit();
      this.SuspendLayout();
      // 
      // labeltT2THeading
      // 
      resources.ApplyResources(this.labeltT2THeading, "labeltT2THeading");
      this.labeltT2THeading.Name = "labeltT2THeading";
      this.toolTips.SetToolTip(this.labeltT2THeading, resources.GetString("labeltT2THeading.ToolTip"));
      // 
      // labeltCLHeading
      // 
      resources.ApplyResources(this.labeltCLHeading, "labeltCLHeading");
      this.labeltCLHeading.Name = "labeltCLHeading";
      this.toolTips.SetToolTip(this.labeltCLHeading, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tCL);
      // 
      // labeltWRHeading
      // 
      resources.ApplyResources(this.labeltWRHeading, "labeltWRHeading");
      this.labeltWRHeading.Name = "labeltWRHeading";
      this.toolTips.SetToolTip(this.labeltWRHeading, resources.GetString("labeltWRHeading.ToolTip"));
      // 
      // labeltRCDHeading
      // 
      resources.ApplyResources(this.labeltRCDHeading, "labeltRCDHeading");
      this.labeltRCDHeading.Name = "labeltRCDHeading";
      this.toolTips.SetToolTip(this.labeltRCDHeading, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRCD);
      // 
      // labeltRPHeading
      // 
      resources.ApplyResources(this.labeltRPHeading, "labeltRPHeading");
      this.labeltRPHeading.Name = "labeltRPHeading";
      this.toolTips.SetToolTip(this.labeltRPHeading, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRP);
      // 
      // labeltRASHeading
      // 
      resources.ApplyResources(this.labeltRASHeading, "labeltRASHeading");
      this.labeltRASHeading.Name = "labeltRASHeading";
      this.toolTips.SetToolTip(this.labeltRASHeading, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRAS);
      // 
      // iptgComboBoxtCL
      // 
      this.iptgComboBoxtCL.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxtCL, "iptgComboBoxtCL");
      this.iptgComboBoxtCL.Checked = false;
      this.iptgComboBoxtCL.Client = null;
      this.iptgComboBoxtCL.Depressed = false;
      this.iptgComboBoxtCL.Hover = false;
      this.iptgComboBoxtCL.Name = "iptgComboBoxtCL";
      this.toolTips.SetToolTip(this.iptgComboBoxtCL, PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tCL);
      this.iptgComboBoxtCL.ToolTipText = PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tCL;
      // 
      // iptgComboBoxtRCD
      // 
      this.iptgComboBoxtRCD.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxtRCD, "iptgComboBoxtRCD");
      this.iptgComboBoxtRCD.Checked = false;
      this.iptgComboBoxtRCD.Client = null;
      this.iptgComboBoxtRCD.Depressed = false;
      this.iptgComboBoxtRCD.Hover = false;
      this.iptgComboBoxtRCD.Name = "iptgComboBoxtRCD";
      this.toolTips.SetToolTip(this.iptgComboBoxtRCD, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRCD);
      this.iptgComboBoxtRCD.ToolTipText = PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRCD;
      // 
      // iptgComboBoxtRP
      // 
      this.iptgComboBoxtRP.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxtRP, "iptgComboBoxtRP");
      this.iptgComboBoxtRP.Checked = false;
      this.iptgComboBoxtRP.Client = null;
      this.iptgComboBoxtRP.Depressed = false;
      this.iptgComboBoxtRP.Hover = false;
      this.iptgComboBoxtRP.Name = "iptgComboBoxtRP";
      this.toolTips.SetToolTip(this.iptgComboBoxtRP, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRP);
      this.iptgComboBoxtRP.ToolTipText = PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRP;
      // 
      // iptgComboBoxtRAS
      // 
      this.iptgComboBoxtRAS.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxtRAS, "iptgComboBoxtRAS");
      this.iptgComboBoxtRAS.Checked = false;
      this.iptgComboBoxtRAS.Client = null;
      this.iptgComboBoxtRAS.Depressed = false;
      this.iptgComboBoxtRAS.Hover = false;
      this.iptgComboBoxtRAS.Name = "iptgComboBoxtRAS";
      this.toolTips.SetToolTip(this.iptgComboBoxtRAS, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRAS);
      this.iptgComboBoxtRAS.ToolTipText = PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRAS;
      // 
      // iptgComboBoxtWR
      // 
      this.iptgComboBoxtWR.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxtWR, "iptgComboBoxtWR");
      this.iptgComboBoxtWR.Checked = false;
      this.iptgComboBoxtWR.Client = null;
      this.iptgComboBoxtWR.Depressed = false;
      this.iptgComboBoxtWR.Hover = false;
      this.iptgComboBoxtWR.Name = "iptgComboBoxtWR";
      this.toolTips.SetToolTip(this.iptgComboBoxtWR, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRW);
      this.iptgComboBoxtWR.ToolTipText = PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRW;
      // 
      // iptgComboBoxtCPC
      // 
      this.iptgComboBoxtCPC.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxtCPC, "iptgComboBoxtCPC");
      this.iptgComboBoxtCPC.Checked = false;
      this.iptgComboBoxtCPC.Client = null;
      this.iptgComboBoxtCPC.Depressed = false;
      this.iptgComboBoxtCPC.Hover = false;
      this.iptgComboBoxtCPC.Name = "iptgComboBoxtCPC";
      this.toolTips.SetToolTip(this.iptgComboBoxtCPC, resources.GetString("iptgComboBoxtCPC.ToolTip"));
      this.iptgComboBoxtCPC.ToolTipText = "Select the CMD rate value.";
      // 
      // pictureBoxRebootRequiredtWR
      // 
      this.pictureBoxRebootRequiredtWR.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequiredtWR, "pictureBoxRebootRequiredtWR");
      this.pictureBoxRebootRequiredtWR.Name = "pictureBoxRebootRequiredtWR";
      this.pictureBoxRebootRequiredtWR.TabStop = false;
      // 
      // pictureBoxRebootRequiredtRAS
      // 
      this.pictureBoxRebootRequiredtRAS.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequiredtRAS, "pictureBoxRebootRequiredtRAS");
      this.pictureBoxRebootRequiredtRAS.Name = "pictureBoxRebootRequiredtRAS";
      this.pictureBoxRebootRequiredtRAS.TabStop = false;
      // 
      // pictureBoxRebootRequiredtRP
      // 
      this.pictureBoxRebootRequiredtRP.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequiredtRP, "pictureBoxRebootRequiredtRP");
      this.pictureBoxRebootRequiredtRP.Name = "pictureBoxRebootRequiredtRP";
      this.pictureBoxRebootRequiredtRP.TabStop = false;
      // 
      // pictureBoxRebootRequiredtCPC
      // 
      this.pictureBoxRebootRequiredtCPC.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequiredtCPC, "pictureBoxRebootRequiredtCPC");
      this.pictureBoxRebootRequiredtCPC.Name = "pictureBoxRebootRequiredtCPC";
      this.pictureBoxRebootRequiredtCPC.TabStop = false;
      // 
      // pictureBoxRebootRequiredtRCD
      // 
      this.pictureBoxRebootRequiredtRCD.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequiredtRCD, "pictureBoxRebootRequiredtRCD");
      this.pictureBoxRebootRequiredtRCD.Name = "pictureBoxRebootRequiredtRCD";
      this.pictureBoxRebootRequiredtRCD.TabStop = false;
      // 
      // pictureBoxRebootRequiredtCL
      // 
      this.pictureBoxRebootRequiredtCL.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequiredtCL, "pictureBoxRebootRequiredtCL");
      this.pictureBoxRebootRequiredtCL.Name = "pictureBoxRebootRequiredtCL";
      this.pictureBoxRebootRequiredtCL.TabStop = false;
      // 
      // labelSubtitle
      // 
      resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
      this.labelSubtitle.Name = "labelSubtitle";
      // 
      // pictureBoxRebootRequired
      // 
      this.pictureBoxRebootRequired.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequired, "pictureBoxRebootRequired");
      this.pictureBoxRebootRequired.Name = "pictureBoxRebootRequired";
      this.pictureBoxRebootRequired.TabStop = false;
      this.pictureBoxRebootRequired.Click += new System.EventHandler(this.pictureBoxRebootRequired_Click);
      // 
      // flowLayoutPanel
      // 
      this.flowLayoutPanel.Controls.Add(this.paneltCL);
      this.flowLayoutPanel.Controls.Add(this.paneltRCD);
      this.flowLayoutPanel.Controls.Add(this.paneltRP);
      this.flowLayoutPanel.Controls.Add(this.paneltRAS);
      this.flowLayoutPanel.Controls.Add(this.paneltRW);
      this.flowLayoutPanel.Controls.Add(this.panelCPC);
      this.flowLayoutPanel.Controls.Add(this.paneltRFC);
      this.flowLayoutPanel.Controls.Add(this.paneltRRD);
      resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
      this.flowLayoutPanel.Name = "flowLayoutPanel";
      // 
      // paneltCL
      // 
      this.paneltCL.Controls.Add(this.labeltCLHeading);
      this.paneltCL.Controls.Add(this.iptgComboBoxtCL);
      this.paneltCL.Controls.Add(this.pictureBoxRebootRequiredtCL);
      resources.ApplyResources(this.paneltCL, "paneltCL");
      this.paneltCL.Name = "paneltCL";
      this.toolTips.SetToolTip(this.paneltCL, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tCL);
      // 
      // paneltRCD
      // 
      this.paneltRCD.Controls.Add(this.labeltRCDHeading);
      this.paneltRCD.Controls.Add(this.iptgComboBoxtRCD);
      this.paneltRCD.Controls.Add(this.pictureBoxRebootRequiredtRCD);
      resources.ApplyResources(this.paneltRCD, "paneltRCD");
      this.paneltRCD.Name = "paneltRCD";
      this.toolTips.SetToolTip(this.paneltRCD, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRCD);
      // 
      // paneltRP
      // 
      this.paneltRP.Controls.Add(this.labeltRPHeading);
      this.paneltRP.Controls.Add(this.iptgComboBoxtRP);
      this.paneltRP.Controls.Add(this.pictureBoxRebootRequiredtRP);
      resources.ApplyResources(this.paneltRP, "paneltRP");
      this.paneltRP.Name = "paneltRP";
      this.toolTips.SetToolTip(this.paneltRP, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRP);
      // 
      // paneltRAS
      // 
      this.paneltRAS.Controls.Add(this.labeltRASHeading);
      this.paneltRAS.Controls.Add(this.iptgComboBoxtRAS);
      this.paneltRAS.Controls.Add(this.pictureBoxRebootRequiredtRAS);
      resources.ApplyResources(this.paneltRAS, "paneltRAS");
      this.paneltRAS.Name = "paneltRAS";
      this.toolTips.SetToolTip(this.paneltRAS, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRAS);
      // 
      // paneltRW
      // 
      this.paneltRW.Controls.Add(this.labeltWRHeading);
      this.paneltRW.Controls.Add(this.iptgComboBoxtWR);
      this.paneltRW.Controls.Add(this.pictureBoxRebootRequiredtWR);
      resources.ApplyResources(this.paneltRW, "paneltRW");
      this.paneltRW.Name = "paneltRW";
      this.toolTips.SetToolTip(this.paneltRW, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_tRW);
      // 
      // panelCPC
      // 
      this.panelCPC.Controls.Add(this.labeltT2THeading);
      this.panelCPC.Controls.Add(this.iptgComboBoxtCPC);
      this.panelCPC.Controls.Add(this.pictureBoxRebootRequiredtCPC);
      resources.ApplyResources(this.panelCPC, "panelCPC");
      this.panelCPC.Name = "panelCPC";
      this.toolTips.SetToolTip(this.panelCPC, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming_CPC);
      // 
      // paneltRFC
      // 
      this.paneltRFC.Controls.Add(this.pictureBoxRebootRequiredtRFC);
      this.paneltRFC.Controls.Add(this.iptgComboBoxtRFC);
      this.paneltRFC.Controls.Add(this.labeltRFC);
      resources.ApplyResources(this.paneltRFC, "paneltRFC");
      this.paneltRFC.Name = "paneltRFC";
      // 
      // pictureBoxRebootRequiredtRFC
      // 
      this.pictureBoxRebootRequiredtRFC.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequiredtRFC, "pictureBoxRebootRequiredtRFC");
      this.pictureBoxRebootRequiredtRFC.Name = "pictureBoxRebootRequiredtRFC";
      this.pictureBoxRebootRequiredtRFC.TabStop = false;
      // 
      // iptgComboBoxtRFC
      // 
      this.iptgComboBoxtRFC.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxtRFC, "iptgComboBoxtRFC");
      this.iptgComboBoxtRFC.Checked = false;
      this.iptgComboBoxtRFC.Client = null;
      this.iptgComboBoxtRFC.Depressed = false;
      this.iptgComboBoxtRFC.Hover = false;
      this.iptgComboBoxtRFC.Name = "iptgComboBoxtRFC";
      this.toolTips.SetToolTip(this.iptgComboBoxtRFC, resources.GetString("iptgComboBoxtRFC.ToolTip"));
      this.iptgComboBoxtRFC.ToolTipText = "Select the tRFC value.";
      // 
      // labeltRFC
      // 
      resources.ApplyResources(this.labeltRFC, "labeltRFC");
      this.labeltRFC.Name = "labeltRFC";
      this.toolTips.SetToolTip(this.labeltRFC, resources.GetString("labeltRFC.ToolTip"));
      // 
      // labelRebootRequired
      // 
      this.labelRebootRequired.FlatStyle = FlatStyle.Flat;
      resources.ApplyResources(this.labelRebootRequired, "labelRebootRequired");
      this.labelRebootRequired.Name = "labelRebootRequired";
      // 
      // paneltRRD
      // 
      this.paneltRRD.Controls.Add(this.pictureBoxRebootRequiredtRRD);
      this.paneltRRD.Controls.Add(this.iptgComboBoxtRRD);
      this.paneltRRD.Controls.Add(this.labeltRRD);
      resources.ApplyResources(this.paneltRRD, "paneltRRD");
      this.paneltRRD.Name = "paneltRRD";
      // 
      // pictureBoxRebootRequiredtRRD
      // 
      this.pictureBoxRebootRequiredtRRD.Image = global::PerfTuneGui.Properties.Resources.asterisk;
      resources.ApplyResources(this.pictureBoxRebootRequiredtRRD, "pictureBoxRebootRequiredtRRD");
      this.pictureBoxRebootRequiredtRRD.Name = "pictureBoxRebootRequiredtRRD";
      this.pictureBoxRebootRequiredtRRD.TabStop = false;
      // 
      // iptgComboBoxtRRD
      // 
      this.iptgComboBoxtRRD.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.iptgComboBoxtRRD, "iptgComboBoxtRRD");
      this.iptgComboBoxtRRD.Checked = false;
      this.iptgComboBoxtRRD.Client = null;
      this.iptgComboBoxtRRD.Depressed = false;
      this.iptgComboBoxtRRD.Hover = false;
      this.iptgComboBoxtRRD.Name = "iptgComboBoxtRRD";
      this.toolTips.SetToolTip(this.iptgComboBoxtRRD, resources.GetString("iptgComboBoxtRRD.ToolTip"));
      this.iptgComboBoxtRRD.ToolTipText = "Select the tRRD value.";
      // 
      // labeltRRD
      // 
      resources.ApplyResources(this.labeltRRD, "labeltRRD");
      this.labeltRRD.Name = "labeltRRD";
      this.toolTips.SetToolTip(this.labeltRRD, resources.GetString("labeltRRD.ToolTip"));
      // 
      // IPTGManualMemoryTiming
      // 
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.labelRebootRequired);
      this.Controls.Add(this.pictureBoxRebootRequired);
      this.Controls.Add(this.labelSubtitle);
      this.Controls.Add(this.flowLayoutPanel);
      resources.ApplyResources(this, "$this");
      this.Name = "IPTGManualMemoryTiming";
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtWR)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRAS)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRP)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtCPC)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRCD)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtCL)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequired)).EndInit();
      this.flowLayoutPanel.ResumeLayout(false);
      this.paneltCL.ResumeLayout(false);
      this.paneltCL.PerformLayout();
      this.paneltRCD.ResumeLayout(false);
      this.paneltRCD.PerformLayout();
      this.paneltRP.ResumeLayout(false);
      this.paneltRP.PerformLayout();
      this.paneltRAS.ResumeLayout(false);
      this.paneltRAS.PerformLayout();
      this.paneltRW.ResumeLayout(false);
      this.paneltRW.PerformLayout();
      this.panelCPC.ResumeLayout(false);
      this.panelCPC.PerformLayout();
      this.paneltRFC.ResumeLayout(false);
      this.paneltRFC.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRFC)).EndInit();
      this.paneltRRD.ResumeLayout(false);
      this.paneltRRD.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredtRRD)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    public IPTGManualMemoryTiming() {
      this.InitializeComponent();
    }

    /// <summary>
    /// Registering with the container makes its disposal dispose this control too; a null container
    /// throws before any controls are built.
    /// </summary>
    public IPTGManualMemoryTiming(System.ComponentModel.IContainer container) {
      //
      // Required for Windows Form Designer support
      //
      container.Add(this);
      this.InitializeComponent();
    }

    public bool Connect(PerfTuneClient client) {
      try {
        // Returns false before touching any row, so all rows keep their designed visibility.
        if (null == client.PerfTune.ManualTune.MemoryTiming || null == client.PerfTune.ManualTune.MemoryTiming.SystemMemoryTiming) {
          return false;
        }
        IMemoryTimingInput memoryTimingInput = client.PerfTune.ManualTune.MemoryTiming.SystemMemoryTiming;
        // A row ends up visible only if its input exists and its combo box connects. For example,
        // if tCL is present but Connect returns false, the &= makes tCLVisible false and the row
        // is hidden.
        bool tCLVisible = null != memoryTimingInput.tCL;
        bool tRCDVisible = null != memoryTimingInput.tRCD;
        bool tRPVisible = null != memoryTimingInput.tRP;
        bool tRASVisible = null != memoryTimingInput.tRASmin;
        bool tRWVisible = null != memoryTimingInput.tWR;
        bool cPCVisible = null != memoryTimingInput.CPC;
        bool tRFCVisible = memoryTimingInput.tRFC != null;
        bool tRRDVisible = memoryTimingInput.tRRD != null;

        if (tCLVisible) {
          tCLVisible &= iptgComboBoxtCL.Connect<int, IParameterInputDiscrete<int>>(client, memoryTimingInput.tCL);
          pictureBoxRebootRequiredtCL.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryTimingInput.tCL);
        }
        paneltCL.Visible = tCLVisible;
        if (tRCDVisible) {
          tRCDVisible &= iptgComboBoxtRCD.Connect<int, IParameterInputDiscrete<int>>(client, memoryTimingInput.tRCD);
          pictureBoxRebootRequiredtRCD.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryTimingInput.tRCD);
        }
        paneltRCD.Visible = tRCDVisible;
        if (tRPVisible) {
          tRPVisible &= iptgComboBoxtRP.Connect<int, IParameterInputDiscrete<int>>(client, memoryTimingInput.tRP);
          pictureBoxRebootRequiredtRP.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryTimingInput.tRP);
        }
        paneltRP.Visible = tRPVisible;
        if (tRASVisible) {
          tRASVisible &= iptgComboBoxtRAS.Connect<int, IParameterInputDiscrete<int>>(client, memoryTimingInput.tRASmin);
          pictureBoxRebootRequiredtRAS.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryTimingInput.tRASmin);
        }
        paneltRAS.Visible = tRASVisible;
        if (tRWVisible) {
          tRWVisible &= iptgComboBoxtWR.Connect<int, IParameterInputDiscrete<int>>(client, memoryTimingInput.tWR);
          pictureBoxRebootRequiredtWR.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryTimingInput.tWR);
        }
        paneltRW.Visible = tRWVisible;
        if (cPCVisible) {
          cPCVisible &= iptgComboBoxtCPC.Connect<int, IParameterInputDiscrete<int>>(client, memoryTimingInput.CPC);
          pictureBoxRebootRequiredtCPC.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryTimingInput.CPC);
        }
        panelCPC.Visible = cPCVisible;
        if (tRFCVisible) {
          tRFCVisible &= iptgComboBoxtRFC.Connect<int, IParameterInputDiscrete<int>>(client, memoryTimingInput.tRFC);
          pictureBoxRebootRequiredtRFC.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryTimingInput.tRFC);
        }
        paneltRFC.Visible = tRFCVisible;
        if (tRRDVisible) {
          tRRDVisible &= iptgComboBoxtRRD.Connect<int, IParameterInputDiscrete<int>>(client, memoryTimingInput.tRRD);
          pictureBoxRebootRequiredtRRD.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryTimingInput.tRRD);
        }
        paneltRRD.Visible = tRRDVisible;
        // True when at least one row is shown. If only tRRD connects, the result is true; if all
        // eight inputs are null, it is false.
        return tCLVisible || tRCDVisible || tRPVisible || tRASVisible || tRWVisible || cPCVisible || tRFCVisible || tRRDVisible;
      } catch (Exception ex) {
        // Wraps any failure, including one from a combo box or RequiresReboot, in a localized
        // message; rows handled before the failure keep their new visibility.
        throw new Exception(Properties.Resources.ErrorManualMemoryTimingConnecting, ex);
      }
    }

    /// <summary>
    /// Reaches hidden and unconnected rows as well, since it does not check visibility.
    /// </summary>
    public override void ResetControl(ResetControlOperations operation) {
      iptgComboBoxtCL.ResetControl(operation);
      iptgComboBoxtCPC.ResetControl(operation);
      iptgComboBoxtRAS.ResetControl(operation);
      iptgComboBoxtRCD.ResetControl(operation);
      iptgComboBoxtRP.ResetControl(operation);
      iptgComboBoxtWR.ResetControl(operation);
      iptgComboBoxtRRD.ResetControl(operation);
      iptgComboBoxtRFC.ResetControl(operation);
    }

    /// <summary>
    /// An exception from any step skips the combo boxes after it and is shown in a modal popup
    /// instead of being passed to the caller.
    /// </summary>
    public override void Disconnect() {
      try {
        base.Disconnect();
        iptgComboBoxtCL.Disconnect();
        iptgComboBoxtCPC.Disconnect();
        iptgComboBoxtRAS.Disconnect();
        iptgComboBoxtRCD.Disconnect();
        iptgComboBoxtRP.Disconnect();
        iptgComboBoxtWR.Disconnect();
        iptgComboBoxtRRD.Disconnect();
        iptgComboBoxtRFC.Disconnect();
      } catch (Exception ex) {
        IPTGPopupMessageBox iptgPopupMessageBox = new IPTGPopupMessageBox(Properties.Resources.ErrorManualMemoryTimingDisconnecting, ex);
        iptgPopupMessageBox.ShowDialog();
      }
    }

    private void pictureBoxRebootRequired_Click(object sender, EventArgs e) {
    }
  }
}
