namespace PerfTuneGui
{
    partial class IPTGPopupStressTestComplete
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
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupStressTestComplete));
            this.panelProgressBar = new System.Windows.Forms.Panel();
            this.labelTimeElapsed = new System.Windows.Forms.Label();
            this.labelElapsedTimeTitle = new System.Windows.Forms.Label();
            this.labelTaskProgressTitle = new System.Windows.Forms.Label();
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.labelLogFileTitle = new System.Windows.Forms.Label();
            this.labelLogFile = new System.Windows.Forms.Label();
            this.linkLabelViewTheLogFile = new System.Windows.Forms.LinkLabel();
            this.labelStressTestingCompleteDetails = new System.Windows.Forms.Label();
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonClose = new PerfTuneGui.IPTGButton(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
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
            // panelProgressBar
            //
            resources.ApplyResources(this.panelProgressBar, "panelProgressBar");
            this.panelProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.panelProgressBar.BackgroundImage = global::PerfTuneGui.Properties.Resources.progressContainerFull;
            this.panelProgressBar.Name = "panelProgressBar";
            // 
            // labelTimeElapsed
            // 
            resources.ApplyResources(this.labelTimeElapsed, "labelTimeElapsed");
            this.labelTimeElapsed.BackColor = System.Drawing.Color.Transparent;
            this.labelTimeElapsed.ForeColor = System.Drawing.Color.White;
            this.labelTimeElapsed.Name = "labelTimeElapsed";
            // 
            // labelElapsedTimeTitle
            // 
            this.labelElapsedTimeTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelElapsedTimeTitle.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.labelElapsedTimeTitle, "labelElapsedTimeTitle");
            this.labelElapsedTimeTitle.Name = "labelElapsedTimeTitle";
            // 
            // labelTaskProgressTitle
            // 
            resources.ApplyResources(this.labelTaskProgressTitle, "labelTaskProgressTitle");
            this.labelTaskProgressTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelTaskProgressTitle.ForeColor = System.Drawing.Color.White;
            this.labelTaskProgressTitle.Name = "labelTaskProgressTitle";
            // 
            // labelSubtitle
            //
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.BackColor = System.Drawing.Color.Transparent;
            this.labelSubtitle.ForeColor = System.Drawing.Color.White;
            this.labelSubtitle.Name = "labelSubtitle";
            // 
            // labelLogFileTitle
            // 
            resources.ApplyResources(this.labelLogFileTitle, "labelLogFileTitle");
            this.labelLogFileTitle.Name = "labelLogFileTitle";
            // 
            // labelLogFile
            //
            resources.ApplyResources(this.labelLogFile, "labelLogFile");
            this.labelLogFile.Name = "labelLogFile";
            // 
            // linkLabelViewTheLogFile
            //
            resources.ApplyResources(this.linkLabelViewTheLogFile, "linkLabelViewTheLogFile");
            this.linkLabelViewTheLogFile.Name = "linkLabelViewTheLogFile";
            this.linkLabelViewTheLogFile.TabStop = true;
            // 
            // labelStressTestingCompleteDetails
            // 
            resources.ApplyResources(this.labelStressTestingCompleteDetails, "labelStressTestingCompleteDetails");
            this.labelStressTestingCompleteDetails.Name = "labelStressTestingCompleteDetails";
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
            // iptgButtonClose
            //
            this.iptgButtonClose.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonClose.Checked = false;
            this.iptgButtonClose.Client = null;
            this.iptgButtonClose.Depressed = false;
            this.iptgButtonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.iptgButtonClose, "iptgButtonClose");
            this.iptgButtonClose.Hover = false;
            this.iptgButtonClose.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonClose.LabelText = "Close";
            this.iptgButtonClose.Name = "iptgButtonClose";
            this.iptgButtonClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonClose.ToolTipText = "";
            //
            // Form
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.iptgButtonClose);
            this.Controls.Add(this.labelStressTestingCompleteDetails);
            this.Controls.Add(this.linkLabelViewTheLogFile);
            this.Controls.Add(this.labelLogFile);
            this.Controls.Add(this.labelLogFileTitle);
            this.Controls.Add(this.panelProgressBar);
            this.Controls.Add(this.labelTimeElapsed);
            this.Controls.Add(this.labelElapsedTimeTitle);
            this.Controls.Add(this.labelTaskProgressTitle);
            this.Controls.Add(this.labelSubtitle);
            this.Name = "IPTGPopupStressTestComplete";
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.pictureBoxIconWarning, 0);
            this.Controls.SetChildIndex(this.labelSubtitle, 0);
            this.Controls.SetChildIndex(this.labelTaskProgressTitle, 0);
            this.Controls.SetChildIndex(this.labelElapsedTimeTitle, 0);
            this.Controls.SetChildIndex(this.labelTimeElapsed, 0);
            this.Controls.SetChildIndex(this.panelProgressBar, 0);
            this.Controls.SetChildIndex(this.labelLogFileTitle, 0);
            this.Controls.SetChildIndex(this.labelLogFile, 0);
            this.Controls.SetChildIndex(this.linkLabelViewTheLogFile, 0);
            this.Controls.SetChildIndex(this.labelStressTestingCompleteDetails, 0);
            this.Controls.SetChildIndex(this.iptgButtonClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public IPTGPopupStressTestComplete()
        {
            InitializeComponent();
        }

        #region Public properties

        /// <summary>
        /// Title of the elapsed time.
        /// </summary>
        public System.Windows.Forms.Label labelElapsedTimeTitle;

        #endregion

        #region Private properties

        private System.Windows.Forms.Label labelTaskProgressTitle;
        private System.Windows.Forms.Label labelSubtitle;

        #endregion

        #region Public member variables

        /// <summary>
        /// Title of the log file name.
        /// </summary>
        public System.Windows.Forms.Label labelLogFileTitle;

        /// <summary>
        /// Label to display the name of the log file.
        /// </summary>
        public System.Windows.Forms.Label labelLogFile;

        /// <summary>
        /// LinkLabel to open the log file.
        /// </summary>
        public System.Windows.Forms.LinkLabel linkLabelViewTheLogFile;

        /// <summary>
        /// details on the stress test
        /// </summary>
        public System.Windows.Forms.Label labelStressTestingCompleteDetails;

        /// <summary>
        /// ImageList for buttons
        /// </summary>
        private System.Windows.Forms.ImageList imageListSmallButtons;

        /// <summary>
        /// A simple button to click when the stress test is complete
        /// </summary>
        public IPTGButton iptgButtonClose;

        /// <summary>
        /// Panel which contains the progress bar.
        /// </summary>
        public System.Windows.Forms.Panel panelProgressBar;

        /// <summary>
        /// Label to show the elapsed time.
        /// </summary>
        public System.Windows.Forms.Label labelTimeElapsed;

        #endregion
    }
}
