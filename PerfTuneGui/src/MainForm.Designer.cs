namespace PerfTuneGui
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class MainForm
    {
        private System.ComponentModel.IContainer components;
        private Panel panelTabs;
        private Button buttonManualTuning;
        private Button buttonAutoTuning;
        private Button buttonAbout;
        private Button buttonStressTest;
        private Panel panelSide;
        private IPTGCPUType cpuType;
        private FlowLayoutPanel panelMonitor;
        private IPTGSelectableMeter[] meters;
        private Panel panelPages;
        private ManualTune manualTune;
        private AutoTune autoTune;

        #region components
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

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelTabs = new System.Windows.Forms.Panel();
            this.buttonManualTuning = new System.Windows.Forms.Button();
            this.buttonAutoTuning = new System.Windows.Forms.Button();
            this.buttonAbout = new System.Windows.Forms.Button();
            this.buttonStressTest = new System.Windows.Forms.Button();
            this.panelSide = new System.Windows.Forms.Panel();
            this.cpuType = new PerfTuneGui.IPTGCPUType();
            this.panelMonitor = new System.Windows.Forms.FlowLayoutPanel();
            this.meters = new PerfTuneGui.IPTGSelectableMeter[4];
            this.panelPages = new System.Windows.Forms.Panel();
            this.manualTune = new PerfTuneGui.ManualTune(this);
            this.autoTune = new PerfTuneGui.AutoTune();
            this.panelTabs.SuspendLayout();
            this.panelSide.SuspendLayout();
            this.panelMonitor.SuspendLayout();
            this.panelPages.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonManualTuning
            // 
            this.buttonManualTuning.Location = new System.Drawing.Point(8, 6);
            this.buttonManualTuning.Name = "buttonManualTuning";
            this.buttonManualTuning.Size = new System.Drawing.Size(130, 26);
            this.buttonManualTuning.Text = global::PerfTuneGui.Properties.Resources.TabManualTuning;
            this.buttonManualTuning.Click += new System.EventHandler(this.buttonManualTuning_Click);
            // 
            // buttonAutoTuning
            // 
            this.buttonAutoTuning.Location = new System.Drawing.Point(144, 6);
            this.buttonAutoTuning.Name = "buttonAutoTuning";
            this.buttonAutoTuning.Size = new System.Drawing.Size(130, 26);
            this.buttonAutoTuning.Text = global::PerfTuneGui.Properties.Resources.TabAutoTuning;
            this.buttonAutoTuning.Click += new System.EventHandler(this.buttonAutoTuning_Click);
            // 
            // buttonAbout
            // 
            this.buttonAbout.Location = new System.Drawing.Point(280, 6);
            this.buttonAbout.Name = "buttonAbout";
            this.buttonAbout.Size = new System.Drawing.Size(80, 26);
            this.buttonAbout.Text = global::PerfTuneGui.Properties.Resources.TabAbout;
            this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);
            // 
            // buttonStressTest
            // 
            this.buttonStressTest.Location = new System.Drawing.Point(366, 6);
            this.buttonStressTest.Name = "buttonStressTest";
            this.buttonStressTest.Size = new System.Drawing.Size(100, 26);
            this.buttonStressTest.Text = global::PerfTuneGui.Properties.Resources.TabStressTest;
            this.buttonStressTest.Click += new System.EventHandler(this.buttonStressTest_Click);
            // 
            // panelTabs
            // 
            this.panelTabs.BackColor = System.Drawing.Color.FromArgb(0, 60, 113);
            this.panelTabs.Controls.Add(this.buttonManualTuning);
            this.panelTabs.Controls.Add(this.buttonAutoTuning);
            this.panelTabs.Controls.Add(this.buttonAbout);
            this.panelTabs.Controls.Add(this.buttonStressTest);
            this.panelTabs.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTabs.Name = "panelTabs";
            this.panelTabs.Size = new System.Drawing.Size(1024, 38);
            // 
            // cpuType
            // 
            this.cpuType.Dock = System.Windows.Forms.DockStyle.Top;
            this.cpuType.Name = "cpuType";
            // 
            // panelMonitor
            // 
            for (int i = 0; i < this.meters.Length; i++)
            {
                this.meters[i] = new PerfTuneGui.IPTGSelectableMeter();
                this.meters[i].Name = "meter" + i;
                this.panelMonitor.Controls.Add(this.meters[i]);
            }
            this.panelMonitor.AutoScroll = true;
            this.panelMonitor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMonitor.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.panelMonitor.Name = "panelMonitor";
            this.panelMonitor.WrapContents = false;
            // 
            // panelSide
            // 
            this.panelSide.BackColor = System.Drawing.Color.White;
            this.panelSide.Controls.Add(this.panelMonitor);
            this.panelSide.Controls.Add(this.cpuType);
            this.panelSide.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSide.Name = "panelSide";
            this.panelSide.Size = new System.Drawing.Size(260, 730);
            // 
            // manualTune
            // 
            this.manualTune.Dock = System.Windows.Forms.DockStyle.Fill;
            this.manualTune.Name = "manualTune";
            // 
            // autoTune
            // 
            this.autoTune.Dock = System.Windows.Forms.DockStyle.Fill;
            this.autoTune.Name = "autoTune";
            this.autoTune.Visible = false;
            // 
            // panelPages
            // 
            this.panelPages.Controls.Add(this.manualTune);
            this.panelPages.Controls.Add(this.autoTune);
            this.panelPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPages.Name = "panelPages";
            // 
            // MainForm
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.panelPages);
            this.Controls.Add(this.panelSide);
            this.Controls.Add(this.panelTabs);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = global::PerfTuneGui.Properties.Resources.OfficialApplicationName;
            this.panelTabs.ResumeLayout(false);
            this.panelSide.ResumeLayout(false);
            this.panelMonitor.ResumeLayout(false);
            this.panelPages.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
