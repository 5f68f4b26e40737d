using Intel.Utilities;

namespace PerfTuneGui
{
  partial class IPTGSummary
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGSummary));
      this.m_Header = new PerfTuneGui.IPTGSummaryLine();
      this.m_GroupProcessor = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineCpuSpeed = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineCpuMultiplier = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineHostClockFrequency = new PerfTuneGui.IPTGSummaryLine();
      this.m_GroupMemoryBusSpeeds = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineSystemBus = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineMemoryBus = new PerfTuneGui.IPTGSummaryLine();
      this.m_LinePcieBus = new PerfTuneGui.IPTGSummaryLine();
      this.m_GroupVoltages = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineVoltageCpu = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineVoltageFsb = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineVoltageMch = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineVoltageIch = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineVoltageMemory = new PerfTuneGui.IPTGSummaryLine();
      this.m_MemoryTiming0 = new PerfTuneGui.IPTGSummaryLineMT();
      this.m_MemoryTiming1 = new PerfTuneGui.IPTGSummaryLineMT();
      this.m_MemoryTiming2 = new PerfTuneGui.IPTGSummaryLineMT();
      this.m_HeaderMemoryTiming = new PerfTuneGui.IPTGSummaryLineMT();
      this.m_GroupMemoryTimings = new PerfTuneGui.IPTGSummaryLine();
      this.m_Divider = new System.Windows.Forms.PictureBox();
      this.m_LineMaxTurboSpeed = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineQpiBusSpeed = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineVoltageIOH = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineVoltageUncore = new PerfTuneGui.IPTGSummaryLine();
      this.m_LineVoltageQpi = new PerfTuneGui.IPTGSummaryLine();
      this.m_Value3 = new PerfTuneGui.IPTGLabel(this.components);
      this.m_Value2 = new PerfTuneGui.IPTGLabel(this.components);
      this.m_Value1 = new PerfTuneGui.IPTGLabel(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.m_Divider)).BeginInit();
      this.m_LineVoltageQpi.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_Header
      // 
      this.m_Header.BackColor = System.Drawing.Color.Transparent;
      this.m_Header.Checked = false;
      this.m_Header.Client = null;
      this.m_Header.Depressed = false;
      this.m_Header.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_Header.Hover = false;
      resources.ApplyResources(this.m_Header, "m_Header");
      this.m_Header.Name = "m_Header";
      this.m_Header.TextLabels = new string[] {
        "",
        "Column1",
        "Column2",
        "Column3"};
      // 
      // m_GroupProcessor
      // 
      this.m_GroupProcessor.BackColor = System.Drawing.Color.Transparent;
      this.m_GroupProcessor.Checked = false;
      this.m_GroupProcessor.Client = null;
      this.m_GroupProcessor.Depressed = false;
      this.m_GroupProcessor.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_GroupProcessor.Hover = false;
      resources.ApplyResources(this.m_GroupProcessor, "m_GroupProcessor");
      this.m_GroupProcessor.Name = "m_GroupProcessor";
      this.m_GroupProcessor.TextLabels = new string[] {
        "Processor Performance",
        "",
        "",
        ""};
      // 
      // m_LineCpuSpeed
      // 
      this.m_LineCpuSpeed.BackColor = System.Drawing.Color.Transparent;
      this.m_LineCpuSpeed.Checked = false;
      this.m_LineCpuSpeed.Client = null;
      this.m_LineCpuSpeed.Depressed = false;
      this.m_LineCpuSpeed.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel)};
      this.m_LineCpuSpeed.Hover = false;
      resources.ApplyResources(this.m_LineCpuSpeed, "m_LineCpuSpeed");
      this.m_LineCpuSpeed.Name = "m_LineCpuSpeed";
      this.m_LineCpuSpeed.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineCpuMultiplier
      // 
      this.m_LineCpuMultiplier.BackColor = System.Drawing.Color.Transparent;
      this.m_LineCpuMultiplier.Checked = false;
      this.m_LineCpuMultiplier.Client = null;
      this.m_LineCpuMultiplier.Depressed = false;
      this.m_LineCpuMultiplier.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineCpuMultiplier.Hover = false;
      resources.ApplyResources(this.m_LineCpuMultiplier, "m_LineCpuMultiplier");
      this.m_LineCpuMultiplier.Name = "m_LineCpuMultiplier";
      this.m_LineCpuMultiplier.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineHostClockFrequency
      // 
      this.m_LineHostClockFrequency.BackColor = System.Drawing.Color.Transparent;
      this.m_LineHostClockFrequency.Checked = false;
      this.m_LineHostClockFrequency.Client = null;
      this.m_LineHostClockFrequency.Depressed = false;
      this.m_LineHostClockFrequency.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineHostClockFrequency.Hover = false;
      resources.ApplyResources(this.m_LineHostClockFrequency, "m_LineHostClockFrequency");
      this.m_LineHostClockFrequency.Name = "m_LineHostClockFrequency";
      this.m_LineHostClockFrequency.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_GroupMemoryBusSpeeds
      // 
      this.m_GroupMemoryBusSpeeds.BackColor = System.Drawing.Color.Transparent;
      this.m_GroupMemoryBusSpeeds.Checked = false;
      this.m_GroupMemoryBusSpeeds.Client = null;
      this.m_GroupMemoryBusSpeeds.Depressed = false;
      this.m_GroupMemoryBusSpeeds.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_GroupMemoryBusSpeeds.Hover = false;
      resources.ApplyResources(this.m_GroupMemoryBusSpeeds, "m_GroupMemoryBusSpeeds");
      this.m_GroupMemoryBusSpeeds.Name = "m_GroupMemoryBusSpeeds";
      this.m_GroupMemoryBusSpeeds.TextLabels = new string[] {
        "Memory and Bus Speeds",
        "",
        "",
        ""};
      // 
      // m_LineSystemBus
      // 
      this.m_LineSystemBus.BackColor = System.Drawing.Color.Transparent;
      this.m_LineSystemBus.Checked = false;
      this.m_LineSystemBus.Client = null;
      this.m_LineSystemBus.Depressed = false;
      this.m_LineSystemBus.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineSystemBus.Hover = false;
      resources.ApplyResources(this.m_LineSystemBus, "m_LineSystemBus");
      this.m_LineSystemBus.Name = "m_LineSystemBus";
      this.m_LineSystemBus.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineMemoryBus
      // 
      this.m_LineMemoryBus.BackColor = System.Drawing.Color.Transparent;
      this.m_LineMemoryBus.Checked = false;
      this.m_LineMemoryBus.Client = null;
      this.m_LineMemoryBus.Depressed = false;
      this.m_LineMemoryBus.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineMemoryBus.Hover = false;
      resources.ApplyResources(this.m_LineMemoryBus, "m_LineMemoryBus");
      this.m_LineMemoryBus.Name = "m_LineMemoryBus";
      this.m_LineMemoryBus.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LinePcieBus
      // 
      this.m_LinePcieBus.BackColor = System.Drawing.Color.Transparent;
      this.m_LinePcieBus.Checked = false;
      this.m_LinePcieBus.Client = null;
      this.m_LinePcieBus.Depressed = false;
      this.m_LinePcieBus.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel)};
      this.m_LinePcieBus.Hover = false;
      resources.ApplyResources(this.m_LinePcieBus, "m_LinePcieBus");
      this.m_LinePcieBus.Name = "m_LinePcieBus";
      this.m_LinePcieBus.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_GroupVoltages
      // 
      this.m_GroupVoltages.BackColor = System.Drawing.Color.Transparent;
      this.m_GroupVoltages.Checked = false;
      this.m_GroupVoltages.Client = null;
      this.m_GroupVoltages.Depressed = false;
      this.m_GroupVoltages.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_GroupVoltages.Hover = false;
      resources.ApplyResources(this.m_GroupVoltages, "m_GroupVoltages");
      this.m_GroupVoltages.Name = "m_GroupVoltages";
      this.m_GroupVoltages.TextLabels = new string[] {
        "Voltages",
        "",
        "",
        ""};
      // 
      // m_LineVoltageCpu
      // 
      this.m_LineVoltageCpu.BackColor = System.Drawing.Color.Transparent;
      this.m_LineVoltageCpu.Checked = false;
      this.m_LineVoltageCpu.Client = null;
      this.m_LineVoltageCpu.Depressed = false;
      this.m_LineVoltageCpu.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineVoltageCpu.Hover = false;
      resources.ApplyResources(this.m_LineVoltageCpu, "m_LineVoltageCpu");
      this.m_LineVoltageCpu.Name = "m_LineVoltageCpu";
      this.m_LineVoltageCpu.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineVoltageFsb
      // 
      this.m_LineVoltageFsb.BackColor = System.Drawing.Color.Transparent;
      this.m_LineVoltageFsb.Checked = false;
      this.m_LineVoltageFsb.Client = null;
      this.m_LineVoltageFsb.Depressed = false;
      this.m_LineVoltageFsb.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineVoltageFsb.Hover = false;
      resources.ApplyResources(this.m_LineVoltageFsb, "m_LineVoltageFsb");
      this.m_LineVoltageFsb.Name = "m_LineVoltageFsb";
      this.m_LineVoltageFsb.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineVoltageMch
      // 
      this.m_LineVoltageMch.BackColor = System.Drawing.Color.Transparent;
      this.m_LineVoltageMch.Checked = false;
      this.m_LineVoltageMch.Client = null;
      this.m_LineVoltageMch.Depressed = false;
      this.m_LineVoltageMch.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineVoltageMch.Hover = false;
      resources.ApplyResources(this.m_LineVoltageMch, "m_LineVoltageMch");
      this.m_LineVoltageMch.Name = "m_LineVoltageMch";
      this.m_LineVoltageMch.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineVoltageIch
      // 
      this.m_LineVoltageIch.BackColor = System.Drawing.Color.Transparent;
      this.m_LineVoltageIch.Checked = false;
      this.m_LineVoltageIch.Client = null;
      this.m_LineVoltageIch.Depressed = false;
      this.m_LineVoltageIch.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineVoltageIch.Hover = false;
      resources.ApplyResources(this.m_LineVoltageIch, "m_LineVoltageIch");
      this.m_LineVoltageIch.Name = "m_LineVoltageIch";
      this.m_LineVoltageIch.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineVoltageMemory
      // 
      this.m_LineVoltageMemory.BackColor = System.Drawing.Color.Transparent;
      this.m_LineVoltageMemory.Checked = false;
      this.m_LineVoltageMemory.Client = null;
      this.m_LineVoltageMemory.Depressed = false;
      this.m_LineVoltageMemory.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineVoltageMemory.Hover = false;
      resources.ApplyResources(this.m_LineVoltageMemory, "m_LineVoltageMemory");
      this.m_LineVoltageMemory.Name = "m_LineVoltageMemory";
      this.m_LineVoltageMemory.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_MemoryTiming0
      // 
      this.m_MemoryTiming0.BackColor = System.Drawing.Color.Transparent;
      this.m_MemoryTiming0.Checked = false;
      this.m_MemoryTiming0.Client = null;
      this.m_MemoryTiming0.Depressed = false;
      this.m_MemoryTiming0.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_MemoryTiming0.Hover = false;
      resources.ApplyResources(this.m_MemoryTiming0, "m_MemoryTiming0");
      this.m_MemoryTiming0.Name = "m_MemoryTiming0";
      this.m_MemoryTiming0.TextLabels = new string[] {
        "Column1",
        "",
        "",
        "",
        "",
        "",
        "",
        ""};
      this.m_MemoryTiming0.VisibleSeparators = false;
      // 
      // m_MemoryTiming1
      // 
      this.m_MemoryTiming1.BackColor = System.Drawing.Color.Transparent;
      this.m_MemoryTiming1.Checked = false;
      this.m_MemoryTiming1.Client = null;
      this.m_MemoryTiming1.Depressed = false;
      this.m_MemoryTiming1.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_MemoryTiming1.Hover = false;
      resources.ApplyResources(this.m_MemoryTiming1, "m_MemoryTiming1");
      this.m_MemoryTiming1.Name = "m_MemoryTiming1";
      this.m_MemoryTiming1.TextLabels = new string[] {
        "Column2",
        "",
        "",
        "",
        "",
        "",
        "",
        ""};
      this.m_MemoryTiming1.VisibleSeparators = false;
      // 
      // m_MemoryTiming2
      // 
      this.m_MemoryTiming2.BackColor = System.Drawing.Color.Transparent;
      this.m_MemoryTiming2.Checked = false;
      this.m_MemoryTiming2.Client = null;
      this.m_MemoryTiming2.Depressed = false;
      this.m_MemoryTiming2.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_MemoryTiming2.Hover = false;
      resources.ApplyResources(this.m_MemoryTiming2, "m_MemoryTiming2");
      this.m_MemoryTiming2.Name = "m_MemoryTiming2";
      this.m_MemoryTiming2.TextLabels = new string[] {
        "Column3",
        "",
        "",
        "",
        "",
        "",
        "",
        ""};
      this.m_MemoryTiming2.VisibleSeparators = false;
      // 
      // m_HeaderMemoryTiming
      // 
      this.m_HeaderMemoryTiming.BackColor = System.Drawing.Color.Transparent;
      this.m_HeaderMemoryTiming.Checked = false;
      this.m_HeaderMemoryTiming.Client = null;
      this.m_HeaderMemoryTiming.Depressed = false;
      this.m_HeaderMemoryTiming.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_HeaderMemoryTiming.Hover = false;
      resources.ApplyResources(this.m_HeaderMemoryTiming, "m_HeaderMemoryTiming");
      this.m_HeaderMemoryTiming.Name = "m_HeaderMemoryTiming";
      this.m_HeaderMemoryTiming.TextLabels = new string[] {
        "",
        "tCL",
        "tRCD",
        "tRP",
        "tRAS",
        "CPC",
        "tWR",
        "tRD"};
      this.m_HeaderMemoryTiming.VisibleSeparators = false;
      // 
      // m_GroupMemoryTimings
      // 
      this.m_GroupMemoryTimings.BackColor = System.Drawing.Color.Transparent;
      this.m_GroupMemoryTimings.Checked = false;
      this.m_GroupMemoryTimings.Client = null;
      this.m_GroupMemoryTimings.Depressed = false;
      this.m_GroupMemoryTimings.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_GroupMemoryTimings.Hover = false;
      resources.ApplyResources(this.m_GroupMemoryTimings, "m_GroupMemoryTimings");
      this.m_GroupMemoryTimings.Name = "m_GroupMemoryTimings";
      this.m_GroupMemoryTimings.TextLabels = new string[] {
        "Memory Timings",
        "",
        "",
        ""};
      // 
      // m_Divider
      // 
      resources.ApplyResources(this.m_Divider, "m_Divider");
      this.m_Divider.BackgroundImage = global::PerfTuneGui.Properties.Resources.HorizontalDividerRight;
      this.m_Divider.Name = "m_Divider";
      this.m_Divider.TabStop = false;
      // 
      // m_LineMaxTurboSpeed
      // 
      this.m_LineMaxTurboSpeed.BackColor = System.Drawing.Color.Transparent;
      this.m_LineMaxTurboSpeed.Checked = false;
      this.m_LineMaxTurboSpeed.Client = null;
      this.m_LineMaxTurboSpeed.Depressed = false;
      this.m_LineMaxTurboSpeed.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineMaxTurboSpeed.Hover = false;
      resources.ApplyResources(this.m_LineMaxTurboSpeed, "m_LineMaxTurboSpeed");
      this.m_LineMaxTurboSpeed.Name = "m_LineMaxTurboSpeed";
      this.m_LineMaxTurboSpeed.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineQpiBusSpeed
      // 
      this.m_LineQpiBusSpeed.BackColor = System.Drawing.Color.Transparent;
      this.m_LineQpiBusSpeed.Checked = false;
      this.m_LineQpiBusSpeed.Client = null;
      this.m_LineQpiBusSpeed.Depressed = false;
      this.m_LineQpiBusSpeed.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineQpiBusSpeed.Hover = false;
      resources.ApplyResources(this.m_LineQpiBusSpeed, "m_LineQpiBusSpeed");
      this.m_LineQpiBusSpeed.Name = "m_LineQpiBusSpeed";
      this.m_LineQpiBusSpeed.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineVoltageIOH
      // 
      this.m_LineVoltageIOH.BackColor = System.Drawing.Color.Transparent;
      this.m_LineVoltageIOH.Checked = false;
      this.m_LineVoltageIOH.Client = null;
      this.m_LineVoltageIOH.Depressed = false;
      this.m_LineVoltageIOH.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineVoltageIOH.Hover = false;
      resources.ApplyResources(this.m_LineVoltageIOH, "m_LineVoltageIOH");
      this.m_LineVoltageIOH.Name = "m_LineVoltageIOH";
      this.m_LineVoltageIOH.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineVoltageUncore
      // 
      this.m_LineVoltageUncore.BackColor = System.Drawing.Color.Transparent;
      this.m_LineVoltageUncore.Checked = false;
      this.m_LineVoltageUncore.Client = null;
      this.m_LineVoltageUncore.Depressed = false;
      this.m_LineVoltageUncore.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineVoltageUncore.Hover = false;
      resources.ApplyResources(this.m_LineVoltageUncore, "m_LineVoltageUncore");
      this.m_LineVoltageUncore.Name = "m_LineVoltageUncore";
      this.m_LineVoltageUncore.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_LineVoltageQpi
      // 
      this.m_LineVoltageQpi.BackColor = System.Drawing.Color.Transparent;
      this.m_LineVoltageQpi.Checked = false;
      this.m_LineVoltageQpi.Client = null;
      this.m_LineVoltageQpi.Controls.Add(this.m_Value3);
      this.m_LineVoltageQpi.Controls.Add(this.m_Value2);
      this.m_LineVoltageQpi.Controls.Add(this.m_Value1);
      this.m_LineVoltageQpi.Depressed = false;
      this.m_LineVoltageQpi.Fonts = new System.Drawing.Font[] {
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0))),
        new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)))};
      this.m_LineVoltageQpi.Hover = false;
      resources.ApplyResources(this.m_LineVoltageQpi, "m_LineVoltageQpi");
      this.m_LineVoltageQpi.Name = "m_LineVoltageQpi";
      this.m_LineVoltageQpi.TextLabels = new string[] {
        "PropertyName",
        "Value1",
        "Value2",
        "Value3"};
      // 
      // m_Value3
      // 
      this.m_Value3.BackColor = System.Drawing.Color.Transparent;
      this.m_Value3.Checked = false;
      this.m_Value3.Client = null;
      this.m_Value3.Depressed = false;
      resources.ApplyResources(this.m_Value3, "m_Value3");
      this.m_Value3.Hover = false;
      this.m_Value3.LabelText = "Value3";
      this.m_Value3.Name = "m_Value3";
      this.m_Value3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this.m_Value3.ToolTipText = "";
      // 
      // m_Value2
      // 
      this.m_Value2.BackColor = System.Drawing.Color.Transparent;
      this.m_Value2.Checked = false;
      this.m_Value2.Client = null;
      this.m_Value2.Depressed = false;
      resources.ApplyResources(this.m_Value2, "m_Value2");
      this.m_Value2.Hover = false;
      this.m_Value2.LabelText = "Value2";
      this.m_Value2.Name = "m_Value2";
      this.m_Value2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this.m_Value2.ToolTipText = "";
      // 
      // m_Value1
      // 
      this.m_Value1.BackColor = System.Drawing.Color.Transparent;
      this.m_Value1.Checked = false;
      this.m_Value1.Client = null;
      this.m_Value1.Depressed = false;
      resources.ApplyResources(this.m_Value1, "m_Value1");
      this.m_Value1.Hover = false;
      this.m_Value1.LabelText = "Value1";
      this.m_Value1.Name = "m_Value1";
      this.m_Value1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this.m_Value1.ToolTipText = "";
      // 
      // IPTGSummary
      // 
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.m_LineVoltageQpi);
      this.Controls.Add(this.m_LineVoltageUncore);
      this.Controls.Add(this.m_LineVoltageIOH);
      this.Controls.Add(this.m_LineQpiBusSpeed);
      this.Controls.Add(this.m_LineMaxTurboSpeed);
      this.Controls.Add(this.m_Divider);
      this.Controls.Add(this.m_GroupMemoryTimings);
      this.Controls.Add(this.m_HeaderMemoryTiming);
      this.Controls.Add(this.m_MemoryTiming2);
      this.Controls.Add(this.m_MemoryTiming1);
      this.Controls.Add(this.m_MemoryTiming0);
      this.Controls.Add(this.m_LineVoltageMemory);
      this.Controls.Add(this.m_LineVoltageIch);
      this.Controls.Add(this.m_LineVoltageMch);
      this.Controls.Add(this.m_LineVoltageFsb);
      this.Controls.Add(this.m_LineVoltageCpu);
      this.Controls.Add(this.m_GroupVoltages);
      this.Controls.Add(this.m_LinePcieBus);
      this.Controls.Add(this.m_LineMemoryBus);
      this.Controls.Add(this.m_LineSystemBus);
      this.Controls.Add(this.m_GroupMemoryBusSpeeds);
      this.Controls.Add(this.m_LineHostClockFrequency);
      this.Controls.Add(this.m_LineCpuMultiplier);
      this.Controls.Add(this.m_LineCpuSpeed);
      this.Controls.Add(this.m_GroupProcessor);
      this.Controls.Add(this.m_Header);
      this.Name = "IPTGSummary";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.m_Divider)).EndInit();
      this.m_LineVoltageQpi.ResumeLayout(false);
      this.m_LineVoltageQpi.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private IPTGSummaryLine m_Header;
    private IPTGSummaryLine m_GroupProcessor;
    private IPTGSummaryLine m_LineCpuSpeed;
    private IPTGSummaryLine m_LineCpuMultiplier;
    private IPTGSummaryLine m_LineHostClockFrequency;
    private IPTGSummaryLine m_GroupMemoryBusSpeeds;
    private IPTGSummaryLine m_LineSystemBus;
    private IPTGSummaryLine m_LineMemoryBus;
    private IPTGSummaryLine m_LinePcieBus;
    private IPTGSummaryLine m_GroupVoltages;
    private IPTGSummaryLine m_LineVoltageCpu;
    private IPTGSummaryLine m_LineVoltageFsb;
    private IPTGSummaryLine m_LineVoltageMch;
    private IPTGSummaryLine m_LineVoltageIch;
    private IPTGSummaryLine m_LineVoltageMemory;
    private IPTGSummaryLineMT m_MemoryTiming0;
    private IPTGSummaryLineMT m_MemoryTiming1;
    private IPTGSummaryLineMT m_MemoryTiming2;
    private IPTGSummaryLineMT m_HeaderMemoryTiming;
    private IPTGSummaryLine m_GroupMemoryTimings;
    private System.Windows.Forms.PictureBox m_Divider;
    private IPTGSummaryLine m_LineMaxTurboSpeed;
    private IPTGSummaryLine m_LineQpiBusSpeed;
    private IPTGSummaryLine m_LineVoltageIOH;
    private IPTGSummaryLine m_LineVoltageUncore;
    private IPTGSummaryLine m_LineVoltageQpi;
    private IPTGLabel m_Value3;
    private IPTGLabel m_Value2;
    private IPTGLabel m_Value1;
  }
}
