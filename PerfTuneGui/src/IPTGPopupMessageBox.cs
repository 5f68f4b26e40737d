/*
 * Shows a popup message box that reuses the layout of IPTGPopup2 and maps a MessageBoxButtons
 * choice onto its two buttons. Each constructor lays out the designer resources first, then sets
 * the buttons, then the headline and detail text. The exception constructor also logs the error
 * before building the window.
 */
using System;
using System.Windows.Forms;
using PerfTuneGui.Properties;
using Intel.Utilities;

namespace PerfTuneGui {
    public class IPTGPopupMessageBox : IPTGPopup2 {

        #region Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the mode last passed to SetButtonMode; the button layout itself is set there.
        /// </summary>
        public MessageBoxButtons ButtonMode;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupMessageBox));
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
            // IPTGCheckBoxDontShowThisMessageAgain
            // 
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // IPTGPopupMessageBox
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopupMessageBox";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #endregion

        /// <summary>
        /// Init function
        /// </summary>
        public IPTGPopupMessageBox(MessageBoxButtons NewButtonMode) {
            InitializeComponent();
            // Leaves the headline and detail labels at their designer text.
            SetButtonMode(NewButtonMode);
        }

        public IPTGPopupMessageBox(MessageBoxButtons NewButtonMode, string ErrorMessage, string ErrorDetails) {
            InitializeComponent();
            SetButtonMode(NewButtonMode);
            labelProfileName.Text = ErrorMessage;
            labelMessage.Text = ErrorDetails;
        }

        public IPTGPopupMessageBox(string ErrorMessage, Exception Ex) {
            // Logged before InitializeComponent, so the error is recorded even if building the
            // window throws.
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error, ErrorMessage, Ex, null);
            InitializeComponent();
            SetButtonMode(MessageBoxButtons.OK);
            labelProfileName.Text = ErrorMessage;
            // A null exception falls back to showing the headline again as the detail text.
            if (null == Ex)
                labelMessage.Text = ErrorMessage;
            else
                labelMessage.Text = Ex.Message;
        }

        public IPTGPopupMessageBox(string ErrorMessage, string Details) {
            InitializeComponent();
            SetButtonMode(MessageBoxButtons.OK);
            labelProfileName.Text = ErrorMessage;
            labelMessage.Text = Details;
        }

        /// <summary>
        /// The first button carries Yes or OK and the second carries OK, Cancel or No. For OK and
        /// unknown modes only the second button shows, as OK. YesNoCancel gets the same two buttons
        /// as YesNo.
        /// </summary>
        private void SetButtonMode(MessageBoxButtons NewButtonMode) {
            ButtonMode = NewButtonMode;
            switch (ButtonMode) {
                case MessageBoxButtons.OK:
                    SetButtons(false, Resources.Button_Yes, DialogResult.Yes, true, Resources.Button_OK, DialogResult.OK);
                    break;
                case MessageBoxButtons.OKCancel:
                    SetButtons(true, Resources.Button_OK, DialogResult.OK, true, Resources.Button_Cancel, DialogResult.Cancel);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    SetButtons(true, Resources.Button_Yes, DialogResult.Yes, true, Resources.Button_No, DialogResult.No);
                    break;
                case MessageBoxButtons.YesNo:
                    SetButtons(true, Resources.Button_Yes, DialogResult.Yes, true, Resources.Button_No, DialogResult.No);
                    break;
                default:
                    SetButtons(false, Resources.Button_Yes, DialogResult.Yes, true, Resources.Button_OK, DialogResult.OK);
                    break;
            }
        }

        /// <summary>
        /// Sets visibility, caption and returned DialogResult for both buttons together, so no
        /// button keeps a setting from a previous mode.
        /// </summary>
        protected void SetButtons(bool YesVisibile, string YesText, DialogResult YesDialogResult, bool NoVisible, string NoText, DialogResult NoDialogResult) {
            iptgButtonYes.Visible = YesVisibile;
            iptgButtonYes.LabelText = YesText;
            iptgButtonYes.DialogResult = YesDialogResult;
            iptgButtonNo.Visible = NoVisible;
            iptgButtonNo.LabelText = NoText;
            iptgButtonNo.DialogResult = NoDialogResult;
        }
    }
}
