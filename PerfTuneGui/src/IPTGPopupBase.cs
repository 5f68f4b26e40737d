/*
 * Base popup form whose window is dragged by its client area or title label, with a minimize
 * button and a per-user registry flag for "don't show again". Mouse-down stores the pointer
 * position; each left-button move shifts the window by the distance the pointer travelled from it.
 * Notify tells whether a message should still appear, and Notified records the opt-out under the
 * same value name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PerfTuneGui
{
	//-----------------------------------------------------------------------
	// Base popup with a movable caption, a minimize button and a "don't show again" check box
	public class IPTGPopupBase : Form
	{
		/// <summary>
		/// Press point in the sender's client coordinates. Example: press at (10,5), pointer moves
		/// to (14,5), so Left grows by 4 and the pointer is back at (10,5) relative to the window.
		/// </summary>
		private Point m_DownOrigin;

		protected void DebugTrace(string Format, params object[] TraceParameters)
		{
		}

		public IPTGPopupBase()
		{
			InitializeComponent();
			// make sure the minimize button is displayed
			iptgButtonMinimize.imageListButtons = imageListMinimize;
		}

		private void iptgButtonMinimize_Click(object sender, EventArgs e)
		{
			WindowState = FormWindowState.Minimized;
		}

		private void buttonCaptionBar_MouseDown(object sender, MouseEventArgs e)
		{
			m_DownOrigin = e.Location;
		}

		private void buttonCaptionBar_MouseMove(object sender, MouseEventArgs e)
		{
			// Moves with no left button held are ignored, so hovering never drags the window.
			if (MouseButtons.Left == e.Button)
			{
				// move the window
				this.Top += e.Y - m_DownOrigin.Y;
				this.Left += e.X - m_DownOrigin.X;
			}
		}

		private void labelTitle_MouseDown(object sender, MouseEventArgs e)
		{
			// Down and move both come from the label, so their offsets share one origin and the
			// delta stays correct.
			buttonCaptionBar_MouseDown(sender, e);
		}

		private void labelTitle_MouseMove(object sender, MouseEventArgs e)
		{
			buttonCaptionBar_MouseMove(sender, e);
		}

		// Returns true unless the user chose not to see the message again.
		// Notified stores the registry information so the message is not displayed again.
		public bool Notify(string CurrentRegistryKeyValueName)
		{
			// CreateSubKey opens the key, creating it when missing, so the first query also
			// creates the key.
			RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKeyPathShowWarning);
			// True (show) when the key is unavailable or the named value is absent; any stored
			// value suppresses the message.
			return (null == rKey || null == (string)rKey.GetValue(CurrentRegistryKeyValueName));
		}

		public void Notified(string CurrentRegistryKeyValueName)
		{
			try
			{
				RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKeyPathShowWarning);
				if (null != rKey)
					rKey.SetValue(CurrentRegistryKeyValueName, "Y");
			}
			catch (System.Exception ex)
			{
				// Write failures go to an error popup and are not rethrown to the caller.
				IPTGPopupMessageBox IPMB = new IPTGPopupMessageBox(Properties.Resources.ErrorWarningPage, ex);
				IPMB.ShowDialog();
			}
		}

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

		#region Windows Form Designer generated code

		// Required designer variable.
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupBase));
			this.labelTitle = new System.Windows.Forms.Label();
			this.imageListMinimize = new System.Windows.Forms.ImageList(this.components);
			this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
			this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
			this.iptgButtonMinimize = new PerfTuneGui.IPTGButton(this.components);
			this.iptgCheckBoxDontShowThisMessageAgain = new PerfTuneGui.IPTGCheckBox(this.components);
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.BackColor = System.Drawing.Color.Transparent;
			this.labelTitle.ForeColor = System.Drawing.Color.Black;
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelTitle_MouseDown);
			this.labelTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelTitle_MouseMove);
			// 
			// imageListMinimize
			// 
			this.imageListMinimize.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMinimize.ImageStream")));
			this.imageListMinimize.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListMinimize.Images.SetKeyName(0, "Depressed");
			this.imageListMinimize.Images.SetKeyName(1, "Hover");
			this.imageListMinimize.Images.SetKeyName(2, "Default");
			this.imageListMinimize.Images.SetKeyName(3, "HoverAndFocus");
			this.imageListMinimize.Images.SetKeyName(4, "Focus");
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
			// imageListIcons
			// 
			this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
			this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListIcons.Images.SetKeyName(0, "Info");
			this.imageListIcons.Images.SetKeyName(1, "Warning");
			// 
			// iptgButtonMinimize
			// 
			resources.ApplyResources(this.iptgButtonMinimize, "iptgButtonMinimize");
			this.iptgButtonMinimize.BackColor = System.Drawing.Color.Transparent;
			this.iptgButtonMinimize.Checked = false;
			this.iptgButtonMinimize.Client = null;
			this.iptgButtonMinimize.Depressed = false;
			this.iptgButtonMinimize.DialogResult = System.Windows.Forms.DialogResult.None;
			this.iptgButtonMinimize.Hover = false;
			this.iptgButtonMinimize.imageListButtons = this.imageListMinimize;
			this.iptgButtonMinimize.LabelText = "button";
			this.iptgButtonMinimize.Name = "iptgButtonMinimize";
			this.iptgButtonMinimize.TabStop = false;
			this.iptgButtonMinimize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.iptgButtonMinimize.ToolTipText = "";
			this.iptgButtonMinimize.Click += new System.EventHandler(this.iptgButtonMinimize_Click);
			// 
			// iptgCheckBoxDontShowThisMessageAgain
			// 
			resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
			this.iptgCheckBoxDontShowThisMessageAgain.BackColor = System.Drawing.Color.Transparent;
			this.iptgCheckBoxDontShowThisMessageAgain.Checked = false;
			this.iptgCheckBoxDontShowThisMessageAgain.Client = null;
			this.iptgCheckBoxDontShowThisMessageAgain.Depressed = false;
			this.iptgCheckBoxDontShowThisMessageAgain.Hover = false;
			this.iptgCheckBoxDontShowThisMessageAgain.LabelText = global::PerfTuneGui.Properties.Resources.Popup_DontShowThisMessageAgain;
			this.iptgCheckBoxDontShowThisMessageAgain.Name = "iptgCheckBoxDontShowThisMessageAgain";
			this.iptgCheckBoxDontShowThisMessageAgain.ToolTipText = "";
			// 
			// IPTGPopupBase
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.iptgButtonMinimize);
			this.Controls.Add(this.iptgCheckBoxDontShowThisMessageAgain);
			this.Controls.Add(this.labelTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IPTGPopupBase";
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonCaptionBar_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonCaptionBar_MouseDown);
			this.ResumeLayout(false);
			this.PerformLayout();
        }

        #endregion

		public System.Windows.Forms.Label labelTitle;
		public PerfTuneGui.IPTGCheckBox iptgCheckBoxDontShowThisMessageAgain;
		protected PerfTuneGui.IPTGButton iptgButtonMinimize;
		private System.Windows.Forms.ImageList imageListMinimize;
		private System.Windows.Forms.ImageList imageListSmallButtons;
		private System.Windows.Forms.ImageList imageListIcons;
    }
}
