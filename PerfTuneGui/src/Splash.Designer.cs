namespace PerfTuneGui
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class Splash
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Timer timerClose;
        private Label labelVersionTitle;
        private Label labelProgressPercent;
        private Label labelStatus;
        private Panel AltBannerPanel;
        private Panel OemLogoPanel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.timerClose = new System.Windows.Forms.Timer(this.components);
            this.labelVersionTitle = new System.Windows.Forms.Label();
            this.labelProgressPercent = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.AltBannerPanel = new System.Windows.Forms.Panel();
            this.OemLogoPanel = new System.Windows.Forms.Panel();
            this.AltBannerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelVersion.ForeColor = System.Drawing.Color.White;
            this.labelVersion.Name = "labelVersion";
            // 
            // labelCopyright
            // 
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.BackColor = System.Drawing.Color.Transparent;
            this.labelCopyright.ForeColor = System.Drawing.Color.White;
            this.labelCopyright.Name = "labelCopyright";
            // 
            // timerClose
            // 
            this.timerClose.Interval = 10;
            this.timerClose.Tick += new System.EventHandler(this.timerClose_Tick);
            // 
            // labelVersionTitle
            // 
            resources.ApplyResources(this.labelVersionTitle, "labelVersionTitle");
            this.labelVersionTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelVersionTitle.ForeColor = System.Drawing.Color.White;
            this.labelVersionTitle.Name = "labelVersionTitle";
            // 
            // labelProgressPercent
            // 
            resources.ApplyResources(this.labelProgressPercent, "labelProgressPercent");
            this.labelProgressPercent.BackColor = System.Drawing.Color.Transparent;
            this.labelProgressPercent.ForeColor = System.Drawing.Color.White;
            this.labelProgressPercent.Name = "labelProgressPercent";
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.BackColor = System.Drawing.Color.Transparent;
            this.labelStatus.ForeColor = System.Drawing.Color.White;
            this.labelStatus.Name = "labelStatus";
            // 
            // AltBannerPanel
            // 
            this.AltBannerPanel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.AltBannerPanel, "AltBannerPanel");
            this.AltBannerPanel.Controls.Add(this.OemLogoPanel);
            this.AltBannerPanel.Name = "AltBannerPanel";
            // 
            // OemLogoPanel
            // 
            resources.ApplyResources(this.OemLogoPanel, "OemLogoPanel");
            this.OemLogoPanel.Name = "OemLogoPanel";
            // 
            // Splash
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(8)))), ((int)(((byte)(96)))), ((int)(((byte)(168)))));
            this.ControlBox = false;
            this.Controls.Add(this.labelVersionTitle);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.AltBannerPanel);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelProgressPercent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Splash";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.AltBannerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    } // class Splash
} // namespace PerfTuneGui
