/*
 * Shows profile names in a multi-select list and lets the user remove any of them with the Delete
 * button or the Delete key, before closing with OK or Cancel. The caller then reads the names
 * still listed through RemainingProfiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PerfTuneGui {
  public class IPTGPopupDelete : IPTGPopup4 {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ImageList imageListSmallButtons;
    public IPTGButton iptgButtonCancel;
    public IPTGButton iptgButtonOK;
    private System.Windows.Forms.ListBox m_ListBox;
    public IPTGButton iptgButtonDelete;

    public IPTGPopupDelete(System.Collections.ICollection profile_names) {
      InitializeComponent();

      iptgButtonCancel.imageListButtons = imageListSmallButtons;
      iptgButtonOK.imageListButtons = imageListSmallButtons;

      m_ListBox.Items.Clear();
      foreach (string s in profile_names) {
        m_ListBox.Items.Add(s);
      }
    }

    public List<string> RemainingProfiles {
      get {
        // Builds a new list on each read, so later edits to the list box do not change a list
        // already returned.
        List<string> l = new List<string>(m_ListBox.Items.Count);
        foreach (string s in m_ListBox.Items) {
          l.Add(s);
        }
        return l;
      }
    }

    private void iptgButtonDelete_Click(object sender, EventArgs e) {
      int index = m_ListBox.SelectedIndex;
      // Copies the selection first, because removing items changes SelectedItems while it is being
      // walked.
      System.Collections.ArrayList al = new System.Collections.ArrayList(m_ListBox.SelectedItems);
      foreach (object o in al) {
        m_ListBox.Items.Remove(o);
      }
      // Reselects the old position so repeated deletes move down the list. For example, with five
      // items and index 4 deleted, four remain, so index 3 is selected; an emptied list gets -1.
      if (index < m_ListBox.Items.Count) {
        m_ListBox.SelectedIndex = index;
      }
      else {
        m_ListBox.SelectedIndex = m_ListBox.Items.Count - 1;
      }
    }

    private void m_ListBox_KeyDown(object sender, KeyEventArgs e) {
      if (e.KeyValue == 46 /* 46  Delete */) {
        iptgButtonDelete_Click(sender, e);
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupDelete));
      this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
      this.iptgButtonCancel = new PerfTuneGui.IPTGButton(this.components);
      this.iptgButtonOK = new PerfTuneGui.IPTGButton(this.components);
      this.m_ListBox = new System.Windows.Forms.ListBox();
      this.iptgButtonDelete = new PerfTuneGui.IPTGButton(this.components);
      this.SuspendLayout();
      // 
      // labelTitle
      // 
      resources.ApplyResources(this.labelTitle, "labelTitle");
      // 
      // iptgCheckBoxDontShowThisMessageAgain
      // 
      resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
      // 
      // iptgButtonMinimize
      // 
      resources.ApplyResources(this.iptgButtonMinimize, "iptgButtonMinimize");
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
      // iptgButtonCancel
      // 
      this.iptgButtonCancel.BackColor = System.Drawing.Color.Transparent;
      this.iptgButtonCancel.Checked = false;
      this.iptgButtonCancel.Client = null;
      this.iptgButtonCancel.Depressed = false;
      this.iptgButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.iptgButtonCancel, "iptgButtonCancel");
      this.iptgButtonCancel.Hover = false;
      this.iptgButtonCancel.imageListButtons = this.imageListSmallButtons;
      this.iptgButtonCancel.LabelText = "Cancel";
      this.iptgButtonCancel.Name = "iptgButtonCancel";
      this.iptgButtonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.iptgButtonCancel.ToolTipText = "";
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
      this.iptgButtonOK.LabelText = "OK";
      this.iptgButtonOK.Name = "iptgButtonOK";
      this.iptgButtonOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.iptgButtonOK.ToolTipText = "";
      // 
      // m_ListBox
      // 
      this.m_ListBox.FormattingEnabled = true;
      resources.ApplyResources(this.m_ListBox, "m_ListBox");
      this.m_ListBox.Name = "m_ListBox";
      this.m_ListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.m_ListBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_ListBox_KeyDown);
      // 
      // iptgButtonDelete
      // 
      this.iptgButtonDelete.BackColor = System.Drawing.Color.Transparent;
      this.iptgButtonDelete.Checked = false;
      this.iptgButtonDelete.Client = null;
      this.iptgButtonDelete.Depressed = false;
      this.iptgButtonDelete.DialogResult = System.Windows.Forms.DialogResult.None;
      resources.ApplyResources(this.iptgButtonDelete, "iptgButtonDelete");
      this.iptgButtonDelete.Hover = false;
      this.iptgButtonDelete.imageListButtons = this.imageListSmallButtons;
      this.iptgButtonDelete.LabelText = "Delete";
      this.iptgButtonDelete.Name = "iptgButtonDelete";
      this.iptgButtonDelete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.iptgButtonDelete.ToolTipText = "";
      this.iptgButtonDelete.Click += new System.EventHandler(this.iptgButtonDelete_Click);
      // 
      // IPTGPopupDelete
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.iptgButtonDelete);
      this.Controls.Add(this.m_ListBox);
      this.Controls.Add(this.iptgButtonCancel);
      this.Controls.Add(this.iptgButtonOK);
      this.Name = "IPTGPopupDelete";
      this.Controls.SetChildIndex(this.iptgButtonOK, 0);
      this.Controls.SetChildIndex(this.iptgButtonCancel, 0);
      this.Controls.SetChildIndex(this.m_ListBox, 0);
      this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
      this.Controls.SetChildIndex(this.labelTitle, 0);
      this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
      this.Controls.SetChildIndex(this.iptgButtonDelete, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

  }}
