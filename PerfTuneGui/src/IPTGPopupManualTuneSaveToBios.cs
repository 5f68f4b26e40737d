/*
 * Shows a warning-style popup, built on IPTGPopup1, with an info icon and resource texts. Its "No"
 * button is relabelled Continue and closes with DialogResult.OK, while the "Yes" button reads
 * Cancel.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public class IPTGPopupManualTuneSaveToBios : IPTGPopup1
    {
        #region Layout
        private IContainer components = null;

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
        /// <summary>
        /// Only restyles controls inherited from IPTGPopup1; it adds no controls of its own.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupManualTuneSaveToBios));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxIconWarning
            // 
            this.pictureBoxIconWarning.BackgroundImage = global::PerfTuneGui.Properties.Resources.info;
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
            this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.iptgButtonNo.LabelText = global::PerfTuneGui.Properties.Resources.Button_Continue;
            // 
            // iptgButtonYes
            // 
            this.iptgButtonYes.LabelText = "Cancel";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            // 
            // IPTGPopupManualTuneSaveToBios
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupManualTuneSaveToBios";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Constructor
        public IPTGPopupManualTuneSaveToBios()
        {
            InitializeComponent();
        }
        #endregion
    }
}
