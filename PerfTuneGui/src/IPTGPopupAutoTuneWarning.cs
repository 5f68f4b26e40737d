/*
 * Shows a warning popup on the shared popup base, loading its texts and layout from localized
 * resources and mapping No to Cancel and Yes to OK.
 */
namespace PerfTuneGui
{
	public class IPTGPopupAutoTuneWarning : PerfTuneGui.IPTGPopup1
	{
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on explicit disposal, not during finalization.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerfTuneGui.IPTGPopupAutoTuneWarning));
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
			// iptgButtonNo
			// 
			this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// 
			// iptgButtonYes
			// 
			this.iptgButtonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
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
			this.Name = "IPTGPopupAutoTuneWarning";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		public IPTGPopupAutoTuneWarning() {
			InitializeComponent();
		}
	}
}
