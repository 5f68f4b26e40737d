using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PerfTuneGui {
    public partial class IPTGManualProcessor {
        private IContainer components;
        private PictureBox pictureBoxRebootRequiredHostClockFrequency;
        private PictureBox pictureBoxRebootRequiredCpuMultiplier;
        private Label labelProcessorMultiplier;
        private IPTGComboBox iptgComboBoxHostClockFrequency;
        private Label labelHostClockFrequency;
        private IPTGComboBox iptgComboBoxCpuMultiplier;
        private Label labelSubtitle;
        private PictureBox pictureBoxRebootRequired;
        private FlowLayoutPanel flowLayoutPanel;
        private Panel panelCpuMultiplier;
        private Panel panelHostClockFrequency;
        private ToolTip toolTips;
        private Label labelRebootRequired;
        private Panel panelPllSwitch;
        private Label labelPllSwitch;
        private IPTGComboBox iptgComboBoxPllSwitch;
        private PictureBox pictureBoxRebootRequiredPllSwitch;
        private Panel panelTurboMode;
        private Label labelTurboMode;
        private IPTGComboBox iptgComboBoxTurboModeEnable;
        private ImageList imageListSmallButtons;
        private IPTGButton iptgButtonConfigureTurboMode;
        private Panel panelEistEnable;
        private Label labelEistEnable;
        private PictureBox pictureBoxRebootRequiredEistEnable;
        private IPTGComboBox iptgComboBoxEistEnable;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IPTGManualProcessor));
            pictureBoxRebootRequiredHostClockFrequency = new PictureBox();
            pictureBoxRebootRequiredCpuMultiplier = new PictureBox();
            labelProcessorMultiplier = new Label();
            iptgComboBoxHostClockFrequency = new IPTGComboBox(components);
            labelHostClockFrequency = new Label();
            iptgComboBoxCpuMultiplier = new IPTGComboBox(components);
            labelSubtitle = new Label();
            pictureBoxRebootRequired = new PictureBox();
            flowLayoutPanel = new FlowLayoutPanel();
            panelCpuMultiplier = new Panel();
            panelHostClockFrequency = new Panel();
            panelPllSwitch = new Panel();
            pictureBoxRebootRequiredPllSwitch = new PictureBox();
            iptgComboBoxPllSwitch = new IPTGComboBox(components);
            labelPllSwitch = new Label();
            panelEistEnable = new Panel();
            iptgComboBoxEistEnable = new IPTGComboBox(components);
            pictureBoxRebootRequiredEistEnable = new PictureBox();
            labelEistEnable = new Label();
            toolTips = new ToolTip(components);
            iptgButtonConfigureTurboMode = new IPTGButton(components);
            imageListSmallButtons = new ImageList(components);
            labelRebootRequired = new Label();
            panelTurboMode = new Panel();
            iptgComboBoxTurboModeEnable = new IPTGComboBox(components);
            labelTurboMode = new Label();
            ((ISupportInitialize)pictureBoxRebootRequiredHostClockFrequency).BeginInit();
            ((ISupportInitialize)pictureBoxRebootRequiredCpuMultiplier).BeginInit();
            ((ISupportInitialize)pictureBoxRebootRequired).BeginInit();
            flowLayoutPanel.SuspendLayout();
            panelCpuMultiplier.SuspendLayout();
            panelHostClockFrequency.SuspendLayout();
            panelPllSwitch.SuspendLayout();
            ((ISupportInitialize)pictureBoxRebootRequiredPllSwitch).BeginInit();
            panelEistEnable.SuspendLayout();
            ((ISupportInitialize)pictureBoxRebootRequiredEistEnable).BeginInit();
            panelTurboMode.SuspendLayout();
            SuspendLayout();
            //
            // pictureBoxRebootRequiredHostClockFrequency
            //
            pictureBoxRebootRequiredHostClockFrequency.Image = Properties.Resources.asterisk;
            resources.ApplyResources(pictureBoxRebootRequiredHostClockFrequency, "pictureBoxRebootRequiredHostClockFrequency");
            pictureBoxRebootRequiredHostClockFrequency.Name = "pictureBoxRebootRequiredHostClockFrequency";
            pictureBoxRebootRequiredHostClockFrequency.TabStop = false;
            //
            // pictureBoxRebootRequiredCpuMultiplier
            //
            pictureBoxRebootRequiredCpuMultiplier.Image = Properties.Resources.asterisk;
            resources.ApplyResources(pictureBoxRebootRequiredCpuMultiplier, "pictureBoxRebootRequiredCpuMultiplier");
            pictureBoxRebootRequiredCpuMultiplier.Name = "pictureBoxRebootRequiredCpuMultiplier";
            pictureBoxRebootRequiredCpuMultiplier.TabStop = false;
            //
            // labelProcessorMultiplier
            //
            resources.ApplyResources(labelProcessorMultiplier, "labelProcessorMultiplier");
            labelProcessorMultiplier.Name = "labelProcessorMultiplier";
            toolTips.SetToolTip(labelProcessorMultiplier, Properties.Resources.TooltipProcessor_Multiplier);
            //
            // iptgComboBoxHostClockFrequency
            //
            iptgComboBoxHostClockFrequency.BackColor = Color.White;
            resources.ApplyResources(iptgComboBoxHostClockFrequency, "iptgComboBoxHostClockFrequency");
            iptgComboBoxHostClockFrequency.Checked = false;
            iptgComboBoxHostClockFrequency.Client = null;
            iptgComboBoxHostClockFrequency.Depressed = false;
            iptgComboBoxHostClockFrequency.Hover = false;
            iptgComboBoxHostClockFrequency.Name = "iptgComboBoxHostClockFrequency";
            toolTips.SetToolTip(iptgComboBoxHostClockFrequency, Properties.Resources.TooltipProcessor_HostClockFrequency);
            iptgComboBoxHostClockFrequency.ToolTipText = Properties.Resources.TooltipProcessor_HostClockFrequency;
            //
            // labelHostClockFrequency
            //
            resources.ApplyResources(labelHostClockFrequency, "labelHostClockFrequency");
            labelHostClockFrequency.Name = "labelHostClockFrequency";
            //
            // iptgComboBoxCpuMultiplier
            //
            iptgComboBoxCpuMultiplier.BackColor = Color.White;
            resources.ApplyResources(iptgComboBoxCpuMultiplier, "iptgComboBoxCpuMultiplier");
            iptgComboBoxCpuMultiplier.Checked = false;
            iptgComboBoxCpuMultiplier.Client = null;
            iptgComboBoxCpuMultiplier.Depressed = false;
            iptgComboBoxCpuMultiplier.Hover = false;
            iptgComboBoxCpuMultiplier.Name = "iptgComboBoxCpuMultiplier";
            toolTips.SetToolTip(iptgComboBoxCpuMultiplier, Properties.Resources.TooltipProcessor_Multiplier);
            iptgComboBoxCpuMultiplier.ToolTipText = Properties.Resources.TooltipProcessor_Multiplier;
            //
            // labelSubtitle
            //
            resources.ApplyResources(labelSubtitle, "labelSubtitle");
            labelSubtitle.Name = "labelSubtitle";
            //
            // pictureBoxRebootRequired
            //
            pictureBoxRebootRequired.Image = Properties.Resources.asterisk;
            resources.ApplyResources(pictureBoxRebootRequired, "pictureBoxRebootRequired");
            pictureBoxRebootRequired.Name = "pictureBoxRebootRequired";
            pictureBoxRebootRequired.TabStop = false;
            //
            // flowLayoutPanel
            //
            flowLayoutPanel.Controls.Add(panelCpuMultiplier);
            flowLayoutPanel.Controls.Add(panelHostClockFrequency);
            flowLayoutPanel.Controls.Add(panelPllSwitch);
            flowLayoutPanel.Controls.Add(panelEistEnable);
            resources.ApplyResources(flowLayoutPanel, "flowLayoutPanel");
            flowLayoutPanel.Name = "flowLayoutPanel";
            //
            // panelCpuMultiplier
            //
            panelCpuMultiplier.Controls.Add(labelProcessorMultiplier);
            panelCpuMultiplier.Controls.Add(iptgComboBoxCpuMultiplier);
            panelCpuMultiplier.Controls.Add(pictureBoxRebootRequiredCpuMultiplier);
            resources.ApplyResources(panelCpuMultiplier, "panelCpuMultiplier");
            panelCpuMultiplier.Name = "panelCpuMultiplier";
            toolTips.SetToolTip(panelCpuMultiplier, Properties.Resources.TooltipProcessor_Multiplier);
            //
            // panelHostClockFrequency
            //
            panelHostClockFrequency.Controls.Add(labelHostClockFrequency);
            panelHostClockFrequency.Controls.Add(iptgComboBoxHostClockFrequency);
            panelHostClockFrequency.Controls.Add(pictureBoxRebootRequiredHostClockFrequency);
            resources.ApplyResources(panelHostClockFrequency, "panelHostClockFrequency");
            panelHostClockFrequency.Name = "panelHostClockFrequency";
            toolTips.SetToolTip(panelHostClockFrequency, Properties.Resources.TooltipProcessor_HostClockFrequency);
            //
            // panelPllSwitch
            //
            panelPllSwitch.Controls.Add(pictureBoxRebootRequiredPllSwitch);
            panelPllSwitch.Controls.Add(iptgComboBoxPllSwitch);
            panelPllSwitch.Controls.Add(labelPllSwitch);
            resources.ApplyResources(panelPllSwitch, "panelPllSwitch");
            panelPllSwitch.Name = "panelPllSwitch";
            //
            // pictureBoxRebootRequiredPllSwitch
            //
            pictureBoxRebootRequiredPllSwitch.Image = Properties.Resources.asterisk;
            resources.ApplyResources(pictureBoxRebootRequiredPllSwitch, "pictureBoxRebootRequiredPllSwitch");
            pictureBoxRebootRequiredPllSwitch.Name = "pictureBoxRebootRequiredPllSwitch";
            pictureBoxRebootRequiredPllSwitch.TabStop = false;
            //
            // iptgComboBoxPllSwitch
            //
            iptgComboBoxPllSwitch.AllowDrop = true;
            iptgComboBoxPllSwitch.BackColor = Color.White;
            resources.ApplyResources(iptgComboBoxPllSwitch, "iptgComboBoxPllSwitch");
            iptgComboBoxPllSwitch.Checked = false;
            iptgComboBoxPllSwitch.Client = null;
            iptgComboBoxPllSwitch.Depressed = false;
            iptgComboBoxPllSwitch.Hover = false;
            iptgComboBoxPllSwitch.Name = "iptgComboBoxPllSwitch";
            iptgComboBoxPllSwitch.ToolTipText = "";
            //
            // labelPllSwitch
            //
            resources.ApplyResources(labelPllSwitch, "labelPllSwitch");
            labelPllSwitch.Name = "labelPllSwitch";
            //
            // panelEistEnable
            //
            panelEistEnable.Controls.Add(iptgComboBoxEistEnable);
            panelEistEnable.Controls.Add(pictureBoxRebootRequiredEistEnable);
            panelEistEnable.Controls.Add(labelEistEnable);
            resources.ApplyResources(panelEistEnable, "panelEistEnable");
            panelEistEnable.Name = "panelEistEnable";
            toolTips.SetToolTip(panelEistEnable, resources.GetString("panelEistEnable.ToolTip"));
            //
            // iptgComboBoxEistEnable
            //
            iptgComboBoxEistEnable.BackColor = Color.White;
            resources.ApplyResources(iptgComboBoxEistEnable, "iptgComboBoxEistEnable");
            iptgComboBoxEistEnable.Checked = false;
            iptgComboBoxEistEnable.Client = null;
            iptgComboBoxEistEnable.Depressed = false;
            iptgComboBoxEistEnable.Hover = false;
            iptgComboBoxEistEnable.Name = "iptgComboBoxEistEnable";
            iptgComboBoxEistEnable.ToolTipText = "";
            //
            // pictureBoxRebootRequiredEistEnable
            //
            pictureBoxRebootRequiredEistEnable.Image = Properties.Resources.asterisk;
            resources.ApplyResources(pictureBoxRebootRequiredEistEnable, "pictureBoxRebootRequiredEistEnable");
            pictureBoxRebootRequiredEistEnable.Name = "pictureBoxRebootRequiredEistEnable";
            pictureBoxRebootRequiredEistEnable.TabStop = false;
            //
            // labelEistEnable
            //
            resources.ApplyResources(labelEistEnable, "labelEistEnable");
            labelEistEnable.Name = "labelEistEnable";
            //
            // iptgButtonConfigureTurboMode
            //
            iptgButtonConfigureTurboMode.BackColor = Color.Transparent;
            iptgButtonConfigureTurboMode.Checked = false;
            iptgButtonConfigureTurboMode.Client = null;
            iptgButtonConfigureTurboMode.Depressed = false;
            iptgButtonConfigureTurboMode.DialogResult = DialogResult.None;
            resources.ApplyResources(iptgButtonConfigureTurboMode, "iptgButtonConfigureTurboMode");
            iptgButtonConfigureTurboMode.Hover = false;
            iptgButtonConfigureTurboMode.imageListButtons = imageListSmallButtons;
            iptgButtonConfigureTurboMode.LabelText = "Configure";
            iptgButtonConfigureTurboMode.Name = "iptgButtonConfigureTurboMode";
            iptgButtonConfigureTurboMode.TextAlign = ContentAlignment.MiddleCenter;
            toolTips.SetToolTip(iptgButtonConfigureTurboMode, resources.GetString("iptgButtonConfigureTurboMode.ToolTip"));
            iptgButtonConfigureTurboMode.ToolTipText = "Configure Intel® Turbo Mode";
            iptgButtonConfigureTurboMode.Click += new EventHandler(iptgButtonConfigureTurboMode_Click);
            //
            // imageListSmallButtons
            //
            imageListSmallButtons.ImageStream = (ImageListStreamer)resources.GetObject("imageListSmallButtons.ImageStream");
            imageListSmallButtons.TransparentColor = Color.Transparent;
            imageListSmallButtons.Images.SetKeyName(0, "Default");
            imageListSmallButtons.Images.SetKeyName(1, "Depressed");
            imageListSmallButtons.Images.SetKeyName(2, "Disabled");
            imageListSmallButtons.Images.SetKeyName(3, "Hover");
            imageListSmallButtons.Images.SetKeyName(4, "HoverAndFocus");
            imageListSmallButtons.Images.SetKeyName(5, "Focus");
            //
            // labelRebootRequired
            //
            labelRebootRequired.FlatStyle = FlatStyle.Flat;
            resources.ApplyResources(labelRebootRequired, "labelRebootRequired");
            labelRebootRequired.Name = "labelRebootRequired";
            //
            // panelTurboMode
            //
            panelTurboMode.Controls.Add(iptgComboBoxTurboModeEnable);
            panelTurboMode.Controls.Add(labelTurboMode);
            panelTurboMode.Controls.Add(iptgButtonConfigureTurboMode);
            resources.ApplyResources(panelTurboMode, "panelTurboMode");
            panelTurboMode.Name = "panelTurboMode";
            //
            // iptgComboBoxTurboModeEnable
            //
            iptgComboBoxTurboModeEnable.BackColor = Color.White;
            resources.ApplyResources(iptgComboBoxTurboModeEnable, "iptgComboBoxTurboModeEnable");
            iptgComboBoxTurboModeEnable.Checked = false;
            iptgComboBoxTurboModeEnable.Client = null;
            iptgComboBoxTurboModeEnable.Depressed = false;
            iptgComboBoxTurboModeEnable.Hover = false;
            iptgComboBoxTurboModeEnable.Name = "iptgComboBoxTurboModeEnable";
            iptgComboBoxTurboModeEnable.ToolTipText = "";
            //
            // labelTurboMode
            //
            resources.ApplyResources(labelTurboMode, "labelTurboMode");
            labelTurboMode.Name = "labelTurboMode";
            //
            // IPTGManualProcessor
            //
            BackColor = Color.White;
            Controls.Add(panelTurboMode);
            Controls.Add(pictureBoxRebootRequired);
            Controls.Add(labelSubtitle);
            Controls.Add(labelRebootRequired);
            Controls.Add(flowLayoutPanel);
            resources.ApplyResources(this, "$this");
            Name = "IPTGManualProcessor";
            ((ISupportInitialize)pictureBoxRebootRequiredHostClockFrequency).EndInit();
            ((ISupportInitialize)pictureBoxRebootRequiredCpuMultiplier).EndInit();
            ((ISupportInitialize)pictureBoxRebootRequired).EndInit();
            flowLayoutPanel.ResumeLayout(false);
            panelCpuMultiplier.ResumeLayout(false);
            panelCpuMultiplier.PerformLayout();
            panelHostClockFrequency.ResumeLayout(false);
            panelHostClockFrequency.PerformLayout();
            panelPllSwitch.ResumeLayout(false);
            panelPllSwitch.PerformLayout();
            ((ISupportInitialize)pictureBoxRebootRequiredPllSwitch).EndInit();
            panelEistEnable.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxRebootRequiredEistEnable).EndInit();
            panelTurboMode.ResumeLayout(false);
            panelTurboMode.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
