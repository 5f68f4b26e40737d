namespace PerfTuneGui
{
    partial class IPTGPopupManualTuneCompleting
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
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupManualTuneCompleting));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // Base PopUp
            // 
            resources.ApplyResources(this.pictureBoxIconWarning, "pictureBoxIconWarning");
            resources.ApplyResources(this.labelProfileName, "labelProfileName");
            resources.ApplyResources(this.labelMessage, "labelMessage");
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.iptgButtonNo.LabelText = global::PerfTuneGui.Properties.Resources.Button_Cancel;
            this.iptgButtonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.iptgButtonYes.LabelText = global::PerfTuneGui.Properties.Resources.Button_Continue;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupManualTuneCompleting";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
