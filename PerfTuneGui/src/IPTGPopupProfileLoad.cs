/*
 * Reapplies this popup's localized resources to the inherited warning icon, the message, question
 * and title labels, the Yes button and the form itself. It changes only text and layout from
 * IPTGPopup1.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public class IPTGPopupProfileLoad : IPTGPopup1
    {
        /// <summary>
        /// Stays null because InitializeComponent never creates it, so Dispose only calls the base.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupProfileLoad));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxIconWarning
            // 
            resources.ApplyResources(this.pictureBoxIconWarning, "pictureBoxIconWarning");
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            // 
            // labelQuestion
            // 
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            // 
            // iptgButtonYes
            // 
            resources.ApplyResources(this.iptgButtonYes, "iptgButtonYes");
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupProfileLoad";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public IPTGPopupProfileLoad()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
    }
}
