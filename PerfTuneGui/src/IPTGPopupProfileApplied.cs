using System.ComponentModel;
using System.Windows.Forms;
using System.Management;

namespace PerfTuneGui
{
	/// <summary>
	/// Popup telling the user that a profile was applied.
	/// </summary>
	public class IPTGPopupProfileApplied : IPTGPopup1
	{
		private System.ComponentModel.IContainer components;

		public IPTGPopupProfileApplied()
			: base()
		{
			// The No button is relabelled OK and also returns DialogResult.OK, so closing through
			// it counts as acceptance. The warning icon box shows the info image instead.
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupProfileApplied));
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxIconWarning
			//
			pictureBoxIconWarning.BackgroundImage = global::PerfTuneGui.Properties.Resources.info;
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
			this.iptgButtonNo.LabelText = global::PerfTuneGui.Properties.Resources.Button_OK;
			// 
			// iptgButtonYes
			// 
			resources.ApplyResources(this.iptgButtonYes, "iptgButtonYes");
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			// 
			// iptgCheckBoxDontShowThisMessageAgain
			// 
			resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
			// 
			// IPTGPopupProfileApplied
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "IPTGPopupProfileApplied";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
