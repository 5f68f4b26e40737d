/*
 * Popup whose own code only reapplies this type's localized resources to controls and layout
 * inherited from IPTGPopup1. Those are the warning icon, profile-name, message, question and title
 * labels, the don't-show-again checkbox and the form itself.
 */
using System.Windows.Forms;
using System.ComponentModel;


namespace PerfTuneGui
{
    public class IPTGPopupStressTestStopWarning : IPTGPopup1
    {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (components != null == true)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupStressTestStopWarning));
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
            // IPTGPopupStressTestStopWarning
            //
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupStressTestStopWarning";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion


        /// <summary>
        /// Runs after the base constructor, so the inherited controls are referenced when
        /// InitializeComponent applies this type's resources to them.
        /// </summary>
        public IPTGPopupStressTestStopWarning()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
    }
}
