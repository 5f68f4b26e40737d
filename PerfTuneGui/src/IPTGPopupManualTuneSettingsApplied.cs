/*
 * Shows an inherited popup with an info icon and resource-loaded texts, where the No button is
 * relabelled OK and closes the dialog with DialogResult.OK.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public class IPTGPopupManualTuneSettingsApplied : IPTGPopup1
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases designer components only on explicit disposal, then lets the base release its
        /// controls.
        /// </summary>
        override protected void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Reconfigures controls inherited from IPTGPopup1.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupManualTuneSettingsApplied));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // pictureBoxIconWarning
            this.pictureBoxIconWarning.BackgroundImage = global::PerfTuneGui.Properties.Resources.info;
            // labelProfileName
            resources.ApplyResources(this.labelProfileName, "labelProfileName");
            // labelMessage
            resources.ApplyResources(this.labelMessage, "labelMessage");
            // labelQuestion
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            // iptgButtonNo
            this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.iptgButtonNo.LabelText = global::PerfTuneGui.Properties.Resources.Button_OK;
            // iptgButtonYes
            resources.ApplyResources(this.iptgButtonYes, "iptgButtonYes");
            // labelTitle
            resources.ApplyResources(this.labelTitle, "labelTitle");
            // iptgCheckBoxDontShowThisMessageAgain
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // IPTGPopupManualTuneSettingsApplied
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupManualTuneSettingsApplied";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public IPTGPopupManualTuneSettingsApplied()
        {
            InitializeComponent();
        }
    }
}
