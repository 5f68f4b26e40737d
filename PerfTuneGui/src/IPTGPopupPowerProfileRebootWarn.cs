/*
 * Reuses the base popup's warning layout to ask the user to confirm enabling automatic profile
 * switching and rebooting. It replaces only the texts and size and hides the don't-show-again
 * checkbox.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public class IPTGPopupPowerProfileRebootWarn : IPTGPopup1
    {

        public IPTGPopupPowerProfileRebootWarn()
        {
            InitializeComponent();
        }
        private  void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // labelProfileName
            // 
            labelProfileName.Text = "This Action Requires a Reboot";
            // 
            // labelMessage
            // 
            labelMessage.Text = "Enabling the automatic profile switching will require you to reboot the system. The system will come back up in the state defined in its associated power profile.";
            // 
            // labelQuestion
            // 
            labelQuestion.Text = "Do you want to enable automatic profile switching, and reboot?";
            // 
            // labelTitle
            // 
            this.labelTitle.Size = new System.Drawing.Size(164, 13);
            this.labelTitle.Text = "Enable Profile Switching";
            this.iptgCheckBoxDontShowThisMessageAgain.Visible = false;
            this.ClientSize = new System.Drawing.Size(403, 250);
            this.Name = "IPTGPopUpPowerProfileRebootWarn";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
    }
}
