/*
 * Reapplies this popup's own localized resources to controls it inherits, such as the warning
 * icon, the profile-name, message, question and title labels and the checkbox. It therefore
 * differs from IPTGPopup1 only in text and layout.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public class IPTGPopupAutoTuneStopVerification : IPTGPopup1
    {
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupAutoTuneStopVerification));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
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
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupAutoTuneStopVerification";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public IPTGPopupAutoTuneStopVerification()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
    }
}
