namespace PerfTuneGui
{
    partial class IPTGPopup1
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopup1));
            this.pictureBoxIconWarning = new System.Windows.Forms.PictureBox();
            this.labelProfileName = new System.Windows.Forms.Label();
            this.labelMessage = new System.Windows.Forms.Label();
            this.labelQuestion = new System.Windows.Forms.Label();
            this.imageListMinimize = new System.Windows.Forms.ImageList(this.components);
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonNo = new PerfTuneGui.IPTGButton(this.components);
            this.iptgButtonYes = new PerfTuneGui.IPTGButton(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            this.iptgCheckBoxDontShowThisMessageAgain.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // pictureBoxIconWarning
            // 
            this.pictureBoxIconWarning.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxIconWarning.BackgroundImage = global::PerfTuneGui.Properties.Resources.warning;
            resources.ApplyResources(this.pictureBoxIconWarning, "pictureBoxIconWarning");
            this.pictureBoxIconWarning.Name = "pictureBoxIconWarning";
            this.pictureBoxIconWarning.TabStop = false;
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
            // labelQuestion
            // 
            this.labelQuestion.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            this.labelQuestion.ForeColor = System.Drawing.Color.Black;
            this.labelQuestion.Name = "labelQuestion";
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
            // iptgButtonNo
            // 
            this.iptgButtonNo.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.iptgButtonNo.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonNo.Checked = false;
            this.iptgButtonNo.Client = null;
            this.iptgButtonNo.Depressed = false;
            this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            resources.ApplyResources(this.iptgButtonNo, "iptgButtonNo");
            this.iptgButtonNo.Hover = false;
            this.iptgButtonNo.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonNo.LabelText = global::PerfTuneGui.Properties.Resources.Button_No;
            this.iptgButtonNo.Name = "iptgButtonNo";
            this.iptgButtonNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonNo.ToolTipText = "";
            // 
            // iptgButtonYes
            // 
            this.iptgButtonYes.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.iptgButtonYes.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonYes.Checked = false;
            this.iptgButtonYes.Client = null;
            this.iptgButtonYes.Depressed = false;
            this.iptgButtonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            resources.ApplyResources(this.iptgButtonYes, "iptgButtonYes");
            this.iptgButtonYes.Hover = false;
            this.iptgButtonYes.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonYes.LabelText = global::PerfTuneGui.Properties.Resources.Button_Yes;
            this.iptgButtonYes.Name = "iptgButtonYes";
            this.iptgButtonYes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonYes.ToolTipText = "";
            // 
            // IPTGPopup1
            // 
            this.BackgroundImage = global::PerfTuneGui.Properties.Resources.popup1Background;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.iptgButtonNo);
            this.Controls.Add(this.iptgButtonYes);
            this.Controls.Add(this.labelQuestion);
            this.Controls.Add(this.labelProfileName);
            this.Controls.Add(this.pictureBoxIconWarning);
            this.Controls.Add(this.labelMessage);
            this.KeyPreview = true;
            this.Name = "IPTGPopup1";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IPTGPopup1_KeyPress);
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.pictureBoxIconWarning, 0);
            this.Controls.SetChildIndex(this.labelProfileName, 0);
            this.Controls.SetChildIndex(this.labelQuestion, 0);
            this.Controls.SetChildIndex(this.iptgButtonYes, 0);
            this.Controls.SetChildIndex(this.iptgButtonNo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.PictureBox pictureBoxIconWarning;
        public System.Windows.Forms.Label labelProfileName;
        public System.Windows.Forms.Label labelMessage;
        public System.Windows.Forms.Label labelQuestion;
        private System.Windows.Forms.ImageList imageListMinimize;
        private System.Windows.Forms.ImageList imageListSmallButtons;
        public IPTGButton iptgButtonNo;
        public IPTGButton iptgButtonYes;
    }
}
