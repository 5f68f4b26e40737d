/*
 * A topmost warning popup that shows a list of reason strings as one message label and closes
 * through its OK button, which returns DialogResult.OK.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace PerfTuneGui
{
	public class IPTGPopupServerDisconnected : IPTGPopup2Base
	{
		#region Properties
		/// <summary>
		/// Write-only. It joins the reasons with a blank line between each, so ["A", "B"] gives
		/// "A", two newlines, then "B". An empty list leaves the message text empty.
		/// </summary>
		public ArrayList Reasons
		{
			set
			{
				string reasonsSum = "";
				foreach (string reason in value)
				{
					if (reasonsSum.Length == 0)
						reasonsSum = reason;
					else
						reasonsSum += Environment.NewLine + Environment.NewLine + reason;
				}
				this.labelMessage.Text = reasonsSum;
			}
		}
		#endregion

		#region Constructors
		public IPTGPopupServerDisconnected()
		{
			InitializeComponent();

			this.iptgButtonOK.imageListButtons = this.imageListSmallButtons;
			this.TopMost = true;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Disposing the designer container also releases the image list and the OK button, which
		/// were both created inside it, before the base form cleans up.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupServerDisconnected));
			this.labelProfileName = new System.Windows.Forms.Label();
			this.labelMessage = new System.Windows.Forms.Label();
			this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
			this.iptgButtonOK = new PerfTuneGui.IPTGButton(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxIconWarning
			// 
			this.pictureBoxIconWarning.Image = PerfTuneGui.Properties.Resources.warning;
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			// 
			// iptgCheckBoxDontShowThisMessageAgain
			// 
			resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
			// 
			// labelProfileName
			// 
			this.labelProfileName.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelProfileName, "labelProfileName");
			this.labelProfileName.ForeColor = System.Drawing.Color.White;
			this.labelProfileName.Name = "labelProfileName";
			// 
			// labelMessage
			// 
			this.labelMessage.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelMessage, "labelMessage");
			this.labelMessage.ForeColor = System.Drawing.Color.White;
			this.labelMessage.Name = "labelMessage";
			// 
			// imageListSmallButtons
			// 
			this.imageListSmallButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmallButtons.ImageStream")));
			this.imageListSmallButtons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListSmallButtons.Images.SetKeyName(0, "Default");
			this.imageListSmallButtons.Images.SetKeyName(1, "Depressed");
			this.imageListSmallButtons.Images.SetKeyName(2, "Disabled");
			this.imageListSmallButtons.Images.SetKeyName(3, "Hover");
			this.imageListSmallButtons.Images.SetKeyName(4, "HoverAndFocus");
			this.imageListSmallButtons.Images.SetKeyName(5, "Focus");
			// 
			// iptgButtonOK
			// 
			this.iptgButtonOK.BackColor = System.Drawing.Color.Transparent;
			this.iptgButtonOK.Checked = false;
			this.iptgButtonOK.Client = null;
			this.iptgButtonOK.Depressed = false;
			this.iptgButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.iptgButtonOK, "iptgButtonOK");
			this.iptgButtonOK.Hover = false;
			this.iptgButtonOK.imageListButtons = this.imageListSmallButtons;
			this.iptgButtonOK.LabelText = PerfTuneGui.Properties.Resources.Button_OK;
			this.iptgButtonOK.Name = "iptgButtonOK";
			this.iptgButtonOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.iptgButtonOK.ToolTipText = "";
			// 
			// IPTGPopupServerDisconnected
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.iptgButtonOK);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.labelProfileName);
			this.Name = "IPTGPopupServerDisconnected";
			this.ShowIcon = false;
			this.TopMost = true;
			this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
			this.Controls.SetChildIndex(this.labelTitle, 0);
			this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
			this.Controls.SetChildIndex(this.pictureBoxIconWarning, 0);
			this.Controls.SetChildIndex(this.labelProfileName, 0);
			this.Controls.SetChildIndex(this.labelMessage, 0);
			this.Controls.SetChildIndex(this.iptgButtonOK, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Members
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.Label labelProfileName;
		public System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.ImageList imageListSmallButtons;
		public IPTGButton iptgButtonOK;
		#endregion
	}
}
