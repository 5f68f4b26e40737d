/*
 * Popup derived from IPTGPopup1 that fills the inherited icon, labels and check box from its own
 * resources, and maps Yes to OK and No to Cancel.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace PerfTuneGui
{
    public class IPTGPopupManualTuneDisabled : IPTGPopup1
    {
        private IContainer components;

        public IPTGPopupManualTuneDisabled()
            : base()
        {
            InitializeComponent();
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IPTGPopupManualTuneDisabled));
            ((ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxIconWarning
            // 
            resources.ApplyResources(this.pictureBoxIconWarning, "pictureBoxIconWarning");
            // 
            // labelProfileName
            // 
            resources.ApplyResources(this.labelProfileName, "labelProfileName");
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            // 
            // labelQuestion
            // 
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            // 
            // iptgButtonNo
            // 
            this.iptgButtonNo.DialogResult = DialogResult.Cancel;
            // 
            // iptgButtonYes
            // 
            this.iptgButtonYes.DialogResult = DialogResult.OK;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // IPTGPopupManualTuneDisabled
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupManualTuneDisabled";
            ((ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
