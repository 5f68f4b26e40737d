using System.Collections.Generic;

namespace PerfTuneGui
{
    partial class IPTGSelectableMeter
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGSelectableMeter));
            this.m_Meter = new IPTGMeter();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.iptgComboBoxMeterSelect = new IPTGComboBox(this.components);
            this.SuspendLayout();
            // 
            // m_Meter
            // 
            this.m_Meter.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_Meter, "m_Meter");
            this.m_Meter.Checked = false;
            this.m_Meter.Client = null;
            this.m_Meter.Depressed = false;
            this.m_Meter.GradientColorBlend = null;
            this.m_Meter.GradientMaskPercentage = 25;
            this.m_Meter.Hover = false;
            this.m_Meter.MagnifierImage = ((System.Drawing.Image)(resources.GetObject("m_Meter.MagnifierImage")));
            this.m_Meter.Name = "m_Meter";
            this.m_Meter.ToolTipText = "";
            // 
            // toolTips
            // 
            this.toolTips.AutoPopDelay = 30000;
            this.toolTips.InitialDelay = 500;
            this.toolTips.ReshowDelay = 100;
            // 
            // iptgComboBoxMeterSelect
            // 
            resources.ApplyResources(this.iptgComboBoxMeterSelect, "iptgComboBoxMeterSelect");
            this.iptgComboBoxMeterSelect.BackColor = System.Drawing.Color.White;
            this.iptgComboBoxMeterSelect.Checked = false;
            this.iptgComboBoxMeterSelect.Client = null;
            this.iptgComboBoxMeterSelect.Depressed = false;
            this.iptgComboBoxMeterSelect.Hover = false;
            this.iptgComboBoxMeterSelect.Name = "iptgComboBoxMeterSelect";
            this.iptgComboBoxMeterSelect.ToolTipText = "";
            // 
            // IPTGSelectableMeter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.iptgComboBoxMeterSelect);
            this.Controls.Add(this.m_Meter);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGSelectableMeter";
            this.toolTips.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);

        }

        #endregion

        protected IPTGMeter m_Meter;
        private System.Windows.Forms.ToolTip toolTips;

        private Dictionary<string, MeterOption> m_ComboBoxToMeterOptions = new Dictionary<string, MeterOption>();
        private IPTGComboBox iptgComboBoxMeterSelect;
        private object m_Lock = new object();
    }
}
