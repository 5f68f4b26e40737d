using System.ComponentModel;
using System.Windows.Forms;
using System.Management;

namespace PerfTuneGui
{
	public class IPTGPopupStressTestWarning : IPTGPopup1
	{
        private System.ComponentModel.IContainer components;

		public IPTGPopupStressTestWarning()
			: base()
		{
			// Texts and layout come from this form's resources over the inherited controls. Only
			// Continue closes the dialog with DialogResult.OK; Cancel gives DialogResult.Cancel.
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (null != components)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupStressTestWarning));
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
			this.iptgButtonNo.LabelText = "Cancel";
			// 
			// iptgButtonYes
			// 
			this.iptgButtonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.iptgButtonYes.LabelText = "Continue";
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			// 
			// IPTGPopupStressTestWarning
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "IPTGPopupStressTestWarning";
			this.ShowIcon = false;
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
