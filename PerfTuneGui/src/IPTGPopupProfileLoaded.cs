/*
 * Popup derived from IPTGPopup1 that applies its localized resources and relabels the inherited No
 * button as OK, returning DialogResult.OK.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public class IPTGPopupProfileLoaded : IPTGPopup1
    {

        private IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {

						var resources = new ComponentResourceManager(typeof(IPTGPopupProfileLoaded));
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

						this.iptgButtonNo.DialogResult = DialogResult.OK;
						this.iptgButtonNo.LabelText = PerfTuneGui.Properties.Resources.Button_OK;

						// 
						// iptgButtonYes
						// 
						resources.ApplyResources(this.iptgButtonYes, "iptgButtonYes");
						// 
						// labelTitle
						// 
						resources.ApplyResources(this.labelTitle, "labelTitle");
						// 
						// IPTGPopupProfileLoaded
						// 
						resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupProfileLoaded";
						((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region Constructors
        public IPTGPopupProfileLoaded()
        {

            // The base constructor has already run, so the inherited controls can be configured
            // here.
            InitializeComponent();
        }
        #endregion
    }
}
