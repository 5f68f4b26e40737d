namespace PerfTuneGui
{
    partial class IPTGPopupStressTestProgress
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupStressTestProgress));
            this.labelLogFile = new System.Windows.Forms.Label();
            this.labelLogFileTitle = new System.Windows.Forms.Label();
            this.listBoxLog = new System.Windows.Forms.ListBox();
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.labelCurrentTask = new System.Windows.Forms.Label();
            this.labelElapsedTimeTitle = new System.Windows.Forms.Label();
            this.labelEstimatedTimeRemainingTitle = new System.Windows.Forms.Label();
            this.labelTimeElapsed = new System.Windows.Forms.Label();
            this.labelCurrentTaskTitle = new System.Windows.Forms.Label();
            this.labelTimeRemaining = new System.Windows.Forms.Label();
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.timerElapsed = new System.Windows.Forms.Timer(this.components);
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.iptgButtonStop = new PerfTuneGui.IPTGButton(this.components);
            this.labelTaskProgressTitle = new System.Windows.Forms.Label();
            this.iptgProgressBarProgress = new PerfTuneGui.IPTGProgressBar();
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
            // labelLogFile
            // 
            resources.ApplyResources(this.labelLogFile, "labelLogFile");
            this.labelLogFile.Name = "labelLogFile";
            this.toolTips.SetToolTip(this.labelLogFile, resources.GetString("labelLogFile.ToolTip"));
            // 
            // labelLogFileTitle
            // 
            resources.ApplyResources(this.labelLogFileTitle, "labelLogFileTitle");
            this.labelLogFileTitle.Name = "labelLogFileTitle";
            this.toolTips.SetToolTip(this.labelLogFileTitle, resources.GetString("labelLogFileTitle.ToolTip"));
            // 
            // listBoxLog
            // 
            this.listBoxLog.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxLog, "listBoxLog");
            this.listBoxLog.Items.AddRange(new object[] {
            resources.GetString("listBoxLog.Items"),
            resources.GetString("listBoxLog.Items1"),
            resources.GetString("listBoxLog.Items2"),
            resources.GetString("listBoxLog.Items3"),
            resources.GetString("listBoxLog.Items4"),
            resources.GetString("listBoxLog.Items5"),
            resources.GetString("listBoxLog.Items6"),
            resources.GetString("listBoxLog.Items7")});
            this.listBoxLog.Name = "listBoxLog";
            this.toolTips.SetToolTip(this.listBoxLog, resources.GetString("listBoxLog.ToolTip"));
            // 
            // labelSubtitle
            // 
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.BackColor = System.Drawing.Color.Transparent;
            this.labelSubtitle.ForeColor = System.Drawing.Color.White;
            this.labelSubtitle.Name = "labelSubtitle";
            // 
            // labelCurrentTask
            // 
            resources.ApplyResources(this.labelCurrentTask, "labelCurrentTask");
            this.labelCurrentTask.BackColor = System.Drawing.Color.Transparent;
            this.labelCurrentTask.ForeColor = System.Drawing.Color.White;
            this.labelCurrentTask.Name = "labelCurrentTask";
            this.toolTips.SetToolTip(this.labelCurrentTask, resources.GetString("labelCurrentTask.ToolTip"));
            // 
            // labelElapsedTimeTitle
            // 
            resources.ApplyResources(this.labelElapsedTimeTitle, "labelElapsedTimeTitle");
            this.labelElapsedTimeTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelElapsedTimeTitle.ForeColor = System.Drawing.Color.White;
            this.labelElapsedTimeTitle.Name = "labelElapsedTimeTitle";
            this.toolTips.SetToolTip(this.labelElapsedTimeTitle, resources.GetString("labelElapsedTimeTitle.ToolTip"));
            // 
            // labelEstimatedTimeRemainingTitle
            // 
            resources.ApplyResources(this.labelEstimatedTimeRemainingTitle, "labelEstimatedTimeRemainingTitle");
            this.labelEstimatedTimeRemainingTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelEstimatedTimeRemainingTitle.ForeColor = System.Drawing.Color.White;
            this.labelEstimatedTimeRemainingTitle.Name = "labelEstimatedTimeRemainingTitle";
            this.toolTips.SetToolTip(this.labelEstimatedTimeRemainingTitle, resources.GetString("labelEstimatedTimeRemainingTitle.ToolTip"));
            // 
            // labelTimeElapsed
            // 
            resources.ApplyResources(this.labelTimeElapsed, "labelTimeElapsed");
            this.labelTimeElapsed.BackColor = System.Drawing.Color.Transparent;
            this.labelTimeElapsed.ForeColor = System.Drawing.Color.White;
            this.labelTimeElapsed.Name = "labelTimeElapsed";
            this.toolTips.SetToolTip(this.labelTimeElapsed, resources.GetString("labelTimeElapsed.ToolTip"));
            // 
            // labelCurrentTaskTitle
            // 
            resources.ApplyResources(this.labelCurrentTaskTitle, "labelCurrentTaskTitle");
            this.labelCurrentTaskTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelCurrentTaskTitle.ForeColor = System.Drawing.Color.White;
            this.labelCurrentTaskTitle.Name = "labelCurrentTaskTitle";
            this.toolTips.SetToolTip(this.labelCurrentTaskTitle, resources.GetString("labelCurrentTaskTitle.ToolTip"));
            // 
            // labelTimeRemaining
            // 
            resources.ApplyResources(this.labelTimeRemaining, "labelTimeRemaining");
            this.labelTimeRemaining.BackColor = System.Drawing.Color.Transparent;
            this.labelTimeRemaining.ForeColor = System.Drawing.Color.White;
            this.labelTimeRemaining.Name = "labelTimeRemaining";
            this.toolTips.SetToolTip(this.labelTimeRemaining, resources.GetString("labelTimeRemaining.ToolTip"));
            // 
            // imageListButtons
            // 
            this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
            this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListButtons.Images.SetKeyName(0, "Depressed");
            this.imageListButtons.Images.SetKeyName(1, "Disabled");
            this.imageListButtons.Images.SetKeyName(2, "Hover");
            this.imageListButtons.Images.SetKeyName(3, "Default");
            this.imageListButtons.Images.SetKeyName(4, "HoverAndFocus");
            this.imageListButtons.Images.SetKeyName(5, "Focus");
            // 
            // timerElapsed
            // 
            this.timerElapsed.Tick += new System.EventHandler(this.timerElapsed_Tick);
            // 
            // iptgButtonStop
            // 
            this.iptgButtonStop.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonStop.Checked = false;
            this.iptgButtonStop.Client = null;
            this.iptgButtonStop.Depressed = false;
            this.iptgButtonStop.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.iptgButtonStop, "iptgButtonStop");
            this.iptgButtonStop.Hover = false;
            this.iptgButtonStop.imageListButtons = this.imageListButtons;
            this.iptgButtonStop.LabelText = "Stop";
            this.iptgButtonStop.Name = "iptgButtonStop";
            this.iptgButtonStop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonStop, resources.GetString("iptgButtonStop.ToolTip"));
            this.iptgButtonStop.ToolTipText = "Stop the currently executing stress test suite.";
            // 
            // labelTaskProgressTitle
            // 
            resources.ApplyResources(this.labelTaskProgressTitle, "labelTaskProgressTitle");
            this.labelTaskProgressTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelTaskProgressTitle.ForeColor = System.Drawing.Color.White;
            this.labelTaskProgressTitle.Name = "labelTaskProgressTitle";
            this.toolTips.SetToolTip(this.labelTaskProgressTitle, resources.GetString("labelTaskProgressTitle.ToolTip"));
            // 
            // iptgProgressBarProgress
            // 
            this.iptgProgressBarProgress.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.iptgProgressBarProgress, "iptgProgressBarProgress");
            this.iptgProgressBarProgress.Checked = false;
            this.iptgProgressBarProgress.Client = null;
            this.iptgProgressBarProgress.Depressed = false;
            this.iptgProgressBarProgress.Hover = false;
            this.iptgProgressBarProgress.Maximum = 100;
            this.iptgProgressBarProgress.Minimum = 0;
            this.iptgProgressBarProgress.Name = "iptgProgressBarProgress";
            this.toolTips.SetToolTip(this.iptgProgressBarProgress, resources.GetString("iptgProgressBarProgress.ToolTip"));
            this.iptgProgressBarProgress.ToolTipText = "Approximate percentage complete either in number of tests or minutes.";
            this.iptgProgressBarProgress.Value = 0;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.iptgProgressBarProgress);
            this.Controls.Add(this.labelTaskProgressTitle);
            this.Controls.Add(this.iptgButtonStop);
            this.Controls.Add(this.labelLogFile);
            this.Controls.Add(this.labelLogFileTitle);
            this.Controls.Add(this.listBoxLog);
            this.Controls.Add(this.labelSubtitle);
            this.Controls.Add(this.labelCurrentTask);
            this.Controls.Add(this.labelElapsedTimeTitle);
            this.Controls.Add(this.labelEstimatedTimeRemainingTitle);
            this.Controls.Add(this.labelTimeElapsed);
            this.Controls.Add(this.labelCurrentTaskTitle);
            this.Controls.Add(this.labelTimeRemaining);
            this.Name = "IPTGPopupStressTestProgress";
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.labelTimeRemaining, 0);
            this.Controls.SetChildIndex(this.labelCurrentTaskTitle, 0);
            this.Controls.SetChildIndex(this.labelTimeElapsed, 0);
            this.Controls.SetChildIndex(this.labelEstimatedTimeRemainingTitle, 0);
            this.Controls.SetChildIndex(this.labelElapsedTimeTitle, 0);
            this.Controls.SetChildIndex(this.labelCurrentTask, 0);
            this.Controls.SetChildIndex(this.labelSubtitle, 0);
            this.Controls.SetChildIndex(this.listBoxLog, 0);
            this.Controls.SetChildIndex(this.labelLogFileTitle, 0);
            this.Controls.SetChildIndex(this.labelLogFile, 0);
            this.Controls.SetChildIndex(this.iptgButtonStop, 0);
            this.Controls.SetChildIndex(this.labelTaskProgressTitle, 0);
            this.Controls.SetChildIndex(this.iptgProgressBarProgress, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        public System.Windows.Forms.Label labelLogFile;
        private System.Windows.Forms.Label labelLogFileTitle;
        public System.Windows.Forms.ListBox listBoxLog;
        private System.Windows.Forms.Label labelSubtitle;
        public System.Windows.Forms.Label labelCurrentTask;
        private System.Windows.Forms.Label labelElapsedTimeTitle;
        public System.Windows.Forms.Label labelTimeElapsed;
        private System.Windows.Forms.Label labelEstimatedTimeRemainingTitle;
        private System.Windows.Forms.Label labelCurrentTaskTitle;
        private System.DateTime m_StartDateTime;
        public System.Windows.Forms.Label labelTimeRemaining;
        public System.Windows.Forms.ImageList imageListButtons;
        private System.Windows.Forms.Timer timerElapsed;
        private System.Windows.Forms.HelpProvider helpProvider;
        private System.Windows.Forms.ToolTip toolTips;
        private Intel.PerfTune.Client.PerfTuneClient m_Client;
        private Intel.PerfTune.Public.IPerfTuneInput m_PerfTune;
        private IPTGButton iptgButtonStop;
        private System.Windows.Forms.Label labelTaskProgressTitle;
        public IPTGProgressBar iptgProgressBarProgress;
    }
}
