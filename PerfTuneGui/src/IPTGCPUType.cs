/*
 * A white panel shows a CPU logo, the processor brand string, the caption and current clock speed
 * from WMI Win32_Processor, and the outcome of the last tuning. Connect reads the brand string and
 * tuning result from a PerfTuneClient into two fields. The Load handler then copies those fields
 * into labels and queries WMI for the caption and speed. A tuning result that Connect reads after
 * load still appears, because Connect also writes it to its label directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Text;
using System.Windows.Forms;

namespace PerfTuneGui
{
    /// <summary>
    /// Shows the brand string taken in Connect, plus the caption and clock speed read from WMI
    /// Win32_Processor.
    /// </summary>
    public class IPTGCPUType : UserControl
    {
        #region Component Designer
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxCPULogo;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.Label labelCaption;
        private System.Windows.Forms.Label labelCpuName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelLastTuning;
        private System.Windows.Forms.Label labelModulesTuned;
        /// <summary>
        /// Brand string cached by Connect. In this class only the Load handler reads it, so setting
        /// it after load changes no label.
        /// </summary>
        private string m_processorName;
        /// <summary>
        /// Text of the last tuning result, kept so Load can write it into labelLastTuning again
        /// inside its WMI loop; it stays null until Connect sees a non-null IsCpuTuned.
        /// </summary>
        private string m_lastTuning;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGCPUType));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.labelModulesTuned = new System.Windows.Forms.Label();
            this.labelCaption = new System.Windows.Forms.Label();
            this.labelCpuName = new System.Windows.Forms.Label();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.labelLastTuning = new System.Windows.Forms.Label();
            this.pictureBoxCPULogo = new System.Windows.Forms.PictureBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCPULogo)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.labelModulesTuned, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.labelCaption, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.labelCpuName, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.labelSpeed, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.labelLastTuning, 0, 3);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // labelModulesTuned
            // 
            resources.ApplyResources(this.labelModulesTuned, "labelModulesTuned");
            this.labelModulesTuned.Name = "labelModulesTuned";
            // 
            // labelCaption
            // 
            resources.ApplyResources(this.labelCaption, "labelCaption");
            this.labelCaption.ForeColor = System.Drawing.Color.FromArgb(((byte)(84)), ((byte)(84)), ((byte)(84)));
            this.labelCaption.Name = "labelCaption";
            // 
            // labelCpuName
            // 
            resources.ApplyResources(this.labelCpuName, "labelCpuName");
            this.labelCpuName.ForeColor = System.Drawing.Color.FromArgb(((byte)(84)), ((byte)(84)), ((byte)(84)));
            this.labelCpuName.Name = "labelCpuName";
            // 
            // labelSpeed
            // 
            resources.ApplyResources(this.labelSpeed, "labelSpeed");
            this.labelSpeed.Name = "labelSpeed";
            // 
            // labelLastTuning
            // 
            resources.ApplyResources(this.labelLastTuning, "labelLastTuning");
            this.labelLastTuning.Name = "labelLastTuning";
            // 
            // pictureBoxCPULogo
            // 
            this.pictureBoxCPULogo.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBoxCPULogo, "pictureBoxCPULogo");
            this.pictureBoxCPULogo.Name = "pictureBoxCPULogo";
            this.pictureBoxCPULogo.TabStop = false;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(((byte)(31)), ((byte)(31)), ((byte)(31)));
            this.labelTitle.Name = "labelTitle";
            // 
            // IPTGCPUType
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.pictureBoxCPULogo);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGCPUType";
            this.Load += new System.EventHandler(this.IPTGCPUType_Load);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCPULogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Properties
        public Image CPULogo
        {
            get
            {
                return this.pictureBoxCPULogo.Image;
            }
            set
            {
                this.pictureBoxCPULogo.Image = value;
            }
        }

        /// <summary>
        /// The setter writes the label at once, but the Load handler later replaces that text with
        /// m_processorName.
        /// </summary>
        public string CPUDescription
        {
            get { return labelCpuName.Text; }
            set
            {
                labelCpuName.Text = value;
            }
        }
        #endregion

        #region constructor
        public IPTGCPUType()
        {
            InitializeComponent();
        }
        #endregion

        #region Events

        private void IPTGCPUType_Load(object sender, EventArgs e)
        {
            // m_processorName and m_lastTuning are set only by Connect, so Connect must run before
            // the control loads or their labels stay empty.
            labelCpuName.Text = m_processorName;

            // If no instance comes back, the caption, speed and tuning labels keep the text the
            // resources gave them.
            ManagementClass mgtClass = new ManagementClass("Win32_Processor");
            // Each processor instance overwrites the same labels, so with several sockets the last
            // one listed is shown.
            foreach (ManagementObject tempName in mgtClass.GetInstances())
            {
                labelCaption.Text = tempName["Caption"].ToString();

                labelLastTuning.Text = m_lastTuning;

                labelModulesTuned.Text = "";
                // The unboxing cast needs the value to be exactly UInt32; a missing speed throws
                // here, inside the Load handler.
                UInt32 resultFormat = (UInt32)tempName["CurrentClockSpeed"];
                // The value is converted to float so the GHz branch divides without integer
                // truncation: 2400 / 1000d gives 2.4 rather than 2.
                float resultFormatF = resultFormat;
                StringBuilder speed = new StringBuilder();

                // Speeds of 1000 MHz and up show in GHz, e.g. 2400 gives 2.4; 800 stays as 800
                // MHz.
                if (999 < resultFormat)
                { 
                    speed.AppendFormat(PerfTuneGui.Properties.Resources.CPUTypeFrequencyGHzFormat, resultFormatF/1000d);
                }
                else
                {
                    speed.AppendFormat(PerfTuneGui.Properties.Resources.CPUTypeFrequencyMHzFormat, resultFormatF);
                }

                labelSpeed.Text = speed.ToString();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Any exception while reading the client, including from a null client, is caught by the
        /// outer handler and reported in a modal IPTGPopupMessageBox instead of propagating.
        /// </summary>
        public void Connect(Intel.PerfTune.Client.PerfTuneClient client)
        {
            try
            {
                Intel.PerfTune.Public.IPerfTuneReaderStatistics stats = client.PerfTune.Statistics;
                // The direct cast throws if the property holds something other than a string; a
                // null value passes and leaves m_processorName null.
                m_processorName = (string)client.PerfTune.ManualTune.Properties["CPUBrandString"];

                // Errors while reading the tuning result are ignored and leave the label as it
                // was; only failures fetching Statistics or the brand string show the error
                // dialog.
                try
                {
                    // A null IsCpuTuned means no result yet, so the label is not touched.
                    if (stats != null && stats.IsCpuTuned != null)
                    {
                        // Both the field and the label get the text, so it shows now and is
                        // written again when Load runs.
                        labelLastTuning.Text = m_lastTuning = stats.IsCpuTuned.Value ? PerfTuneGui.Properties.Resources.LastTuningSuccessful : PerfTuneGui.Properties.Resources.LastTuningUnsuccessful;
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                IPTGPopupMessageBox form = new IPTGPopupMessageBox(Properties.Resources.ErrorConnectingToStatistics, ex);
                form.ShowDialog();
            }
        }
        #endregion
    }
}
