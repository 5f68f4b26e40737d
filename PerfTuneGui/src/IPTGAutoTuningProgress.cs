/*
 * Shows the live progress of an auto-tuning run: four progress bars, elapsed and remaining time, a
 * summary tab and a log list, and it also mirrors every log entry to a text file under the user's
 * Personal folder. Connect checks the client, fills the view once from the current progress
 * snapshot, then subscribes _PerfTune_OnAutoTuningProgress through a context switcher; Disconnect
 * stops the timer and removes that subscription. Each progress snapshot saves itself to the
 * registry, resets the elapsed and remaining spans, redraws the bars and time text, appends unseen
 * log entries and updates the Stop button. Between snapshots a one-second timer moves the spans
 * forward on its own, and m_Lock guards the spans that both paths share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using Intel.Utilities;
using Microsoft.Win32;

namespace PerfTuneGui
{
	public class IPTGAutoTuningProgress : IPTGUserControl
	{
		#region designer attributes

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label m_LblAutoTuningProgress;
		private System.Windows.Forms.Label m_LblValTimeElapsed;
		private System.Windows.Forms.Label m_LblSlash;
		private System.Windows.Forms.Label m_LblValTimeRemaining;
		public System.Windows.Forms.ListBox listBoxLog;
		private System.Windows.Forms.TabControl m_TabControl;
		private System.Windows.Forms.TabPage m_TabPageSummary;
		private System.Windows.Forms.TabPage m_TabPageLogFile;
		private System.Windows.Forms.Label m_LblValLogFile;
		private System.Windows.Forms.Label m_LblLogFile;
		private System.Windows.Forms.Label m_LblRemaining;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label m_LblElapsed;
		private IPTGProgressBar iptgProgressBarScript;
		private IPTGProgressBar iptgProgressBarStage;
		private IPTGButton iptgButtonStop;
		public System.Windows.Forms.ImageList imageListButtons;
		private IPTGProgressBar iptgProgressBarTask;
		private IPTGProgressBar iptgProgressBarMostInnerTask;
		private System.Windows.Forms.Label m_LblOverallProgress;
		private System.Windows.Forms.Label m_LblInterimProgress;
		private System.Windows.Forms.PictureBox pictureBoxHorizontalDivider;
		private IPTGSummary iptgSummary;
		private System.Windows.Forms.PictureBox pictureBoxVerticalDivider;
		private System.Windows.Forms.Panel panelCategories;
		private System.Windows.Forms.Label labelDetails;
		private System.Windows.Forms.RichTextBox m_RichTextBoxHelp;
		private System.Windows.Forms.ContextMenuStrip m_TabControlContextMenu;
		private System.Windows.Forms.ToolStripMenuItem openAutoTuneLogToolStripMenuItem;

		#endregion

		/// <summary>
		/// Taken by both the timer tick and the progress handler; _UpdateProgressBars locks it
		/// again from inside those callers, which works because a Monitor lock can be re-entered on
		/// the same thread.
		/// </summary>
		private Object m_Lock = new Object();

		#region attributes

		/// <summary>
		/// A Windows Forms timer, so Tick runs on the UI thread; the interval is set in Connect and
		/// Enabled follows the InProgress flag of each snapshot.
		/// </summary>
		private Timer m_Timer = new Timer();
		/// <summary>
		/// Written on each progress snapshot and printed in its diagnostic log line.
		/// </summary>
		private DateTime m_LastProgressUpdate = DateTime.Now;

		private PerfTuneClient m_Client = null;
        private IPerfTuneInput m_PerfTune = null;
        
		/// <summary>
		/// Elapsed and remaining spans for the script, stage, task and innermost task; the progress
		/// handler sets them from each snapshot and the timer moves them by one interval per tick.
		/// </summary>
		private DateTime m_ScriptStartTime = new DateTime();
		private TimeSpan m_ScriptTimeElapsed = new TimeSpan();
		private TimeSpan m_ScriptTimeRemaining = new TimeSpan();
		private TimeSpan m_StageTimeElapsed = new TimeSpan();
		private TimeSpan m_StageTimeRemaining = new TimeSpan();
		private TimeSpan m_TaskTimeElapsed = new TimeSpan();
		private TimeSpan m_TaskTimeRemaining = new TimeSpan();
		private TimeSpan m_MostInnerTaskTimeElapsed = new TimeSpan();
		private TimeSpan m_MostInnerTaskTimeRemaining = new TimeSpan();

		/// <summary>
		/// Captured from the first snapshot received while it is null, so the summary is connected
		/// once per run; set back to null when a run ends so the next run connects it again.
		/// </summary>
		private IManualTuneReader m_StateAtStart = null;

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout from resources and wires the Stop button and the context-menu item to
		/// their click handlers; all four progress bars share Maximum 10000000, which
		/// _UpdateProgressBar scales fractions against.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGAutoTuningProgress));
			this.m_LblAutoTuningProgress = new System.Windows.Forms.Label();
			this.m_LblValTimeElapsed = new System.Windows.Forms.Label();
			this.m_LblSlash = new System.Windows.Forms.Label();
			this.m_LblValTimeRemaining = new System.Windows.Forms.Label();
			this.listBoxLog = new System.Windows.Forms.ListBox();
			this.m_TabControl = new System.Windows.Forms.TabControl();
			this.m_TabPageSummary = new System.Windows.Forms.TabPage();
			this.panelCategories = new System.Windows.Forms.Panel();
			this.labelDetails = new System.Windows.Forms.Label();
			this.m_RichTextBoxHelp = new System.Windows.Forms.RichTextBox();
			this.pictureBoxVerticalDivider = new System.Windows.Forms.PictureBox();
			this.iptgSummary = new IPTGSummary();
			this.m_TabPageLogFile = new System.Windows.Forms.TabPage();
			this.m_LblValLogFile = new System.Windows.Forms.Label();
			this.m_LblLogFile = new System.Windows.Forms.Label();
			this.m_LblRemaining = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_LblElapsed = new System.Windows.Forms.Label();
			this.iptgProgressBarScript = new IPTGProgressBar();
			this.iptgProgressBarStage = new IPTGProgressBar();
			this.iptgButtonStop = new IPTGButton(this.components);
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.iptgProgressBarTask = new IPTGProgressBar();
			this.iptgProgressBarMostInnerTask = new IPTGProgressBar();
			this.m_LblOverallProgress = new System.Windows.Forms.Label();
			this.m_LblInterimProgress = new System.Windows.Forms.Label();
			this.pictureBoxHorizontalDivider = new System.Windows.Forms.PictureBox();
			this.m_TabControlContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.openAutoTuneLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TabControl.SuspendLayout();
			this.m_TabPageSummary.SuspendLayout();
			this.panelCategories.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxVerticalDivider)).BeginInit();
			this.m_TabPageLogFile.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHorizontalDivider)).BeginInit();
			this.m_TabControlContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_LblAutoTuningProgress
			// 
			resources.ApplyResources(this.m_LblAutoTuningProgress, "m_LblAutoTuningProgress");
			this.m_LblAutoTuningProgress.BackColor = System.Drawing.Color.White;
			this.m_LblAutoTuningProgress.Name = "m_LblAutoTuningProgress";
			// 
			// m_LblValTimeElapsed
			// 
			resources.ApplyResources(this.m_LblValTimeElapsed, "m_LblValTimeElapsed");
			this.m_LblValTimeElapsed.BackColor = System.Drawing.Color.White;
			this.m_LblValTimeElapsed.Name = "m_LblValTimeElapsed";
			// 
			// m_LblSlash
			// 
			resources.ApplyResources(this.m_LblSlash, "m_LblSlash");
			this.m_LblSlash.BackColor = System.Drawing.Color.White;
			this.m_LblSlash.Name = "m_LblSlash";
			// 
			// m_LblValTimeRemaining
			// 
			resources.ApplyResources(this.m_LblValTimeRemaining, "m_LblValTimeRemaining");
			this.m_LblValTimeRemaining.BackColor = System.Drawing.Color.White;
			this.m_LblValTimeRemaining.Name = "m_LblValTimeRemaining";
			// 
			// listBoxLog
			// 
			resources.ApplyResources(this.listBoxLog, "listBoxLog");
			this.listBoxLog.FormattingEnabled = true;
			this.listBoxLog.Items.AddRange(new object[] {
				resources.GetString("listBoxLog.Items"),
				resources.GetString("listBoxLog.Items1"),
				resources.GetString("listBoxLog.Items2"),
				resources.GetString("listBoxLog.Items3"),
				resources.GetString("listBoxLog.Items4"),
				resources.GetString("listBoxLog.Items5"),
				resources.GetString("listBoxLog.Items6"),
				resources.GetString("listBoxLog.Items7"),
				resources.GetString("listBoxLog.Items8"),
				resources.GetString("listBoxLog.Items9"),
				resources.GetString("listBoxLog.Items10"),
				resources.GetString("listBoxLog.Items11"),
				resources.GetString("listBoxLog.Items12"),
				resources.GetString("listBoxLog.Items13"),
				resources.GetString("listBoxLog.Items14"),
				resources.GetString("listBoxLog.Items15"),
				resources.GetString("listBoxLog.Items16"),
				resources.GetString("listBoxLog.Items17"),
				resources.GetString("listBoxLog.Items18"),
				resources.GetString("listBoxLog.Items19"),
				resources.GetString("listBoxLog.Items20"),
				resources.GetString("listBoxLog.Items21"),
				resources.GetString("listBoxLog.Items22"),
				resources.GetString("listBoxLog.Items23"),
				resources.GetString("listBoxLog.Items24")});
			this.listBoxLog.Name = "listBoxLog";
			// 
			// m_TabControl
			// 
			this.m_TabControl.ContextMenuStrip = this.m_TabControlContextMenu;
			this.m_TabControl.Controls.Add(this.m_TabPageSummary);
			this.m_TabControl.Controls.Add(this.m_TabPageLogFile);
			resources.ApplyResources(this.m_TabControl, "m_TabControl");
			this.m_TabControl.Name = "m_TabControl";
			this.m_TabControl.SelectedIndex = 0;
			// 
			// m_TabPageSummary
			// 
			this.m_TabPageSummary.BackColor = System.Drawing.Color.White;
			this.m_TabPageSummary.Controls.Add(this.panelCategories);
			this.m_TabPageSummary.Controls.Add(this.pictureBoxVerticalDivider);
			this.m_TabPageSummary.Controls.Add(this.iptgSummary);
			resources.ApplyResources(this.m_TabPageSummary, "m_TabPageSummary");
			this.m_TabPageSummary.Name = "m_TabPageSummary";
			this.m_TabPageSummary.Text = Properties.Resources.AutoTuningProgressSummary;
			// 
			// panelCategories
			// 
			this.panelCategories.BackColor = System.Drawing.Color.White;
			this.panelCategories.Controls.Add(this.labelDetails);
			this.panelCategories.Controls.Add(this.m_RichTextBoxHelp);
			resources.ApplyResources(this.panelCategories, "panelCategories");
			this.panelCategories.Name = "panelCategories";
			// 
			// labelDetails
			// 
			resources.ApplyResources(this.labelDetails, "labelDetails");
			this.labelDetails.ForeColor = System.Drawing.Color.FromArgb(31, 31, 31);
			this.labelDetails.Name = "labelDetails";
			// 
			// m_RichTextBoxHelp
			// 
			resources.ApplyResources(this.m_RichTextBoxHelp, "m_RichTextBoxHelp");
			this.m_RichTextBoxHelp.BackColor = System.Drawing.Color.White;
			this.m_RichTextBoxHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_RichTextBoxHelp.Name = "m_RichTextBoxHelp";
			this.m_RichTextBoxHelp.ReadOnly = true;
			// 
			// pictureBoxVerticalDivider
			// 
			this.pictureBoxVerticalDivider.BackgroundImage = Properties.Resources.VerticalDividerFull;
			resources.ApplyResources(this.pictureBoxVerticalDivider, "pictureBoxVerticalDivider");
			this.pictureBoxVerticalDivider.Name = "pictureBoxVerticalDivider";
			this.pictureBoxVerticalDivider.TabStop = false;
			// 
			// iptgSummary
			// 
			this.iptgSummary.BackColor = System.Drawing.Color.White;
			this.iptgSummary.Checked = false;
			this.iptgSummary.Client = null;
			IPTGSummaryLine.IPTGLabelDisplaySelectionEx[] summaryColumns = new IPTGSummaryLine.IPTGLabelDisplaySelectionEx[3];
			summaryColumns[0] = IPTGSummaryLine.IPTGLabelDisplaySelectionEx.DefaultValue;
			summaryColumns[1] = IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ValueAtAutoTuneStart;
			this.iptgSummary.Columns = summaryColumns;
			this.iptgSummary.Depressed = false;
			this.iptgSummary.Hover = false;
			resources.ApplyResources(this.iptgSummary, "iptgSummary");
			this.iptgSummary.Name = "iptgSummary";
			// 
			// m_TabPageLogFile
			// 
			this.m_TabPageLogFile.Controls.Add(this.m_LblValLogFile);
			this.m_TabPageLogFile.Controls.Add(this.listBoxLog);
			this.m_TabPageLogFile.Controls.Add(this.m_LblLogFile);
			resources.ApplyResources(this.m_TabPageLogFile, "m_TabPageLogFile");
			this.m_TabPageLogFile.Name = "m_TabPageLogFile";
			this.m_TabPageLogFile.Text = Properties.Resources.AutoTuningProgress_LogFile;
			this.m_TabPageLogFile.UseVisualStyleBackColor = true;
			// 
			// m_LblValLogFile
			// 
			resources.ApplyResources(this.m_LblValLogFile, "m_LblValLogFile");
			this.m_LblValLogFile.Name = "m_LblValLogFile";
			// 
			// m_LblLogFile
			// 
			resources.ApplyResources(this.m_LblLogFile, "m_LblLogFile");
			this.m_LblLogFile.Name = "m_LblLogFile";
			// 
			// m_LblRemaining
			// 
			resources.ApplyResources(this.m_LblRemaining, "m_LblRemaining");
			this.m_LblRemaining.BackColor = System.Drawing.Color.White;
			this.m_LblRemaining.Name = "m_LblRemaining";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BackColor = System.Drawing.Color.White;
			this.label2.Name = "label2";
			// 
			// m_LblElapsed
			// 
			resources.ApplyResources(this.m_LblElapsed, "m_LblElapsed");
			this.m_LblElapsed.BackColor = System.Drawing.Color.White;
			this.m_LblElapsed.Name = "m_LblElapsed";
			// 
			// iptgProgressBarScript
			// 
			this.iptgProgressBarScript.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.iptgProgressBarScript, "iptgProgressBarScript");
			this.iptgProgressBarScript.Checked = false;
			this.iptgProgressBarScript.Client = null;
			this.iptgProgressBarScript.Depressed = false;
			this.iptgProgressBarScript.Hover = false;
			this.iptgProgressBarScript.Maximum = 10000000;
			this.iptgProgressBarScript.Minimum = 0;
			this.iptgProgressBarScript.Name = "iptgProgressBarScript";
			this.iptgProgressBarScript.ToolTipText = Properties.Resources.TooltipProgressBar_Script;
			this.iptgProgressBarScript.Value = 0;
			// 
			// iptgProgressBarStage
			// 
			this.iptgProgressBarStage.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.iptgProgressBarStage, "iptgProgressBarStage");
			this.iptgProgressBarStage.Checked = false;
			this.iptgProgressBarStage.Client = null;
			this.iptgProgressBarStage.Depressed = false;
			this.iptgProgressBarStage.Hover = false;
			this.iptgProgressBarStage.Maximum = 10000000;
			this.iptgProgressBarStage.Minimum = 0;
			this.iptgProgressBarStage.Name = "iptgProgressBarStage";
			this.iptgProgressBarStage.ToolTipText = Properties.Resources.TooltipProgressBar_Stage;
			this.iptgProgressBarStage.Value = 0;
			// 
			// iptgButtonStop
			// 
			this.iptgButtonStop.BackColor = System.Drawing.Color.Transparent;
			this.iptgButtonStop.Checked = false;
			this.iptgButtonStop.Client = null;
			this.iptgButtonStop.Depressed = false;
			this.iptgButtonStop.DialogResult = System.Windows.Forms.DialogResult.None;
			resources.ApplyResources(this.iptgButtonStop, "iptgButtonStop");
			this.iptgButtonStop.Hover = false;
			this.iptgButtonStop.imageListButtons = this.imageListButtons;
			this.iptgButtonStop.LabelText = Properties.Resources.AutoTuneProgress_Stop;
			this.iptgButtonStop.Name = "iptgButtonStop";
			this.iptgButtonStop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.iptgButtonStop.ToolTipText = Properties.Resources.TooltipAutoTuneProgress_Stop;
			this.iptgButtonStop.Click += new System.EventHandler(this.iptgButtonStop_Click);
			// 
			// imageListButtons
			// 
			this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
			this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListButtons.Images.SetKeyName(0, "Default");
			this.imageListButtons.Images.SetKeyName(1, "Depressed");
			this.imageListButtons.Images.SetKeyName(2, "Disabled");
			this.imageListButtons.Images.SetKeyName(3, "Hover");
			this.imageListButtons.Images.SetKeyName(4, "HoverAndFocus");
			this.imageListButtons.Images.SetKeyName(5, "Focus");
			// 
			// iptgProgressBarTask
			// 
			this.iptgProgressBarTask.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.iptgProgressBarTask, "iptgProgressBarTask");
			this.iptgProgressBarTask.Checked = false;
			this.iptgProgressBarTask.Client = null;
			this.iptgProgressBarTask.Depressed = false;
			this.iptgProgressBarTask.Hover = false;
			this.iptgProgressBarTask.Maximum = 10000000;
			this.iptgProgressBarTask.Minimum = 0;
			this.iptgProgressBarTask.Name = "iptgProgressBarTask";
			this.iptgProgressBarTask.ToolTipText = Properties.Resources.TooltipProgressBar_Task;
			this.iptgProgressBarTask.Value = 0;
			// 
			// iptgProgressBarMostInnerTask
			// 
			this.iptgProgressBarMostInnerTask.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.iptgProgressBarMostInnerTask, "iptgProgressBarMostInnerTask");
			this.iptgProgressBarMostInnerTask.Checked = false;
			this.iptgProgressBarMostInnerTask.Client = null;
			this.iptgProgressBarMostInnerTask.Depressed = false;
			this.iptgProgressBarMostInnerTask.Hover = false;
			this.iptgProgressBarMostInnerTask.Maximum = 10000000;
			this.iptgProgressBarMostInnerTask.Minimum = 0;
			this.iptgProgressBarMostInnerTask.Name = "iptgProgressBarMostInnerTask";
			this.iptgProgressBarMostInnerTask.ToolTipText = Properties.Resources.TooltipProgressBar_MostInner;
			this.iptgProgressBarMostInnerTask.Value = 0;
			// 
			// m_LblOverallProgress
			// 
			resources.ApplyResources(this.m_LblOverallProgress, "m_LblOverallProgress");
			this.m_LblOverallProgress.BackColor = System.Drawing.Color.White;
			this.m_LblOverallProgress.Name = "m_LblOverallProgress";
			// 
			// m_LblInterimProgress
			// 
			resources.ApplyResources(this.m_LblInterimProgress, "m_LblInterimProgress");
			this.m_LblInterimProgress.BackColor = System.Drawing.Color.White;
			this.m_LblInterimProgress.Name = "m_LblInterimProgress";
			// 
			// pictureBoxHorizontalDivider
			// 
			this.pictureBoxHorizontalDivider.BackgroundImage = Properties.Resources.HorizontalDividerFull;
			resources.ApplyResources(this.pictureBoxHorizontalDivider, "pictureBoxHorizontalDivider");
			this.pictureBoxHorizontalDivider.Name = "pictureBoxHorizontalDivider";
			this.pictureBoxHorizontalDivider.TabStop = false;
			// 
			// m_TabControlContextMenu
			// 
			this.m_TabControlContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.openAutoTuneLogToolStripMenuItem});
			this.m_TabControlContextMenu.Name = "m_TabControlContextMenu";
			resources.ApplyResources(this.m_TabControlContextMenu, "m_TabControlContextMenu");
			// 
			// openAutoTuneLogToolStripMenuItem
			// 
			this.openAutoTuneLogToolStripMenuItem.Name = "openAutoTuneLogToolStripMenuItem";
			resources.ApplyResources(this.openAutoTuneLogToolStripMenuItem, "openAutoTuneLogToolStripMenuItem");
			this.openAutoTuneLogToolStripMenuItem.Click += new System.EventHandler(this.openAutoTuneLogToolStripMenuItem_Click);
			// 
			// IPTGAutoTuningProgress
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.pictureBoxHorizontalDivider);
			this.Controls.Add(this.m_LblInterimProgress);
			this.Controls.Add(this.m_LblOverallProgress);
			this.Controls.Add(this.iptgProgressBarMostInnerTask);
			this.Controls.Add(this.iptgProgressBarTask);
			this.Controls.Add(this.iptgButtonStop);
			this.Controls.Add(this.iptgProgressBarStage);
			this.Controls.Add(this.iptgProgressBarScript);
			this.Controls.Add(this.m_LblRemaining);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_LblElapsed);
			this.Controls.Add(this.m_TabControl);
			this.Controls.Add(this.m_LblValTimeRemaining);
			this.Controls.Add(this.m_LblSlash);
			this.Controls.Add(this.m_LblValTimeElapsed);
			this.Controls.Add(this.m_LblAutoTuningProgress);
			this.Name = "IPTGAutoTuningProgress";
			this.m_TabControl.ResumeLayout(false);
			this.m_TabPageSummary.ResumeLayout(false);
			this.panelCategories.ResumeLayout(false);
			this.panelCategories.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxVerticalDivider)).EndInit();
			this.m_TabPageLogFile.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHorizontalDivider)).EndInit();
			this.m_TabControlContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region operations and implemented interfaces

		/// <summary>
		/// Constructor
		/// </summary>
		public IPTGAutoTuningProgress()
			: base()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Overridden method used to initialize this User Control's 
		/// references to the PerfTune API.
		/// 
		/// This method can be called more than once on the same Object,
		/// using different objects for the new references.
		/// </summary>
		public bool Connect(PerfTuneClient client)
		{
			// Returns false and changes nothing when the client or any link down to its auto-tune
			// object is missing.
			if ((null == client) || (null == client.PerfTune) || (null == client.PerfTune.AutoTune))
				return false;

			try
			{
                // Resets the button text because iptgButtonStop_Click and InitiateAutoTuningStop
                // decide what to do by comparing LabelText with the OK and Stopping strings left
                // behind by an earlier run.
                iptgButtonStop.LabelText = Properties.Resources.StopButtonText;
                iptgButtonStop.ToolTipText = Properties.Resources.TooltipAutoTuneProgress_Stop; 

				m_Client = client;

				// Disconnect removes this same handler; the interval is also the step each tick
				// adds to elapsed spans and subtracts from remaining ones.
				m_Timer.Tick += new EventHandler(_Timer_Tick);
				m_Timer.Interval = 1000; // default to 1 second

				m_PerfTune = client.PerfTune;


				// Clearing the processed count makes the next snapshot replay its log from index 0
				// and recreate the log file rather than append to it.
				listBoxLog.Items.Clear();
				m_LogEntriesInList.Clear();
				m_NumLogEntriesProcessed = 0;
				listBoxLog.HorizontalScrollbar = true;

				StringBuilder sb = new StringBuilder();
				// The label text doubles as the log file name, read back by getAutoTuningLogPath
				// both when writing entries and when the Open menu item is used.
				sb.AppendFormat(Properties.Resources.AutoTuneLogFileName, m_Client.PerfTune.AutoTuneProgress.TimeScriptStarted.ToString(Properties.Resources.AutoTuneLogFilenNameDateTimeFormat));
				m_LblValLogFile.Text = sb.ToString();

				// Fills the view from the current snapshot directly, before any event arrives.
				_PerfTune_OnAutoTuningProgress(m_Client.PerfTune, m_Client.PerfTune.AutoTuneProgress);

				// Disconnect unsubscribes and disposes this same switcher instance, so it is kept
				// in a field.
				m_OnAutoTuningProgressSwitcher = new WinFormContextSwitcher<IPerfTuneReader, AutoTuningProgress>(this, _PerfTune_OnAutoTuningProgress);
				m_PerfTune.OnAutoTuningProgress += new DelegatePropertyChanged<IPerfTuneReader, AutoTuningProgress>(m_OnAutoTuningProgressSwitcher.OnEventFired);
			}
			catch (Exception ex)
			{
				// Any failure during setup is rethrown as a general Exception with a localized
				// message and the original as inner exception.
				throw new Exception(Properties.Resources.ErrorAutoTuneComponentsConnecting, ex);
			}

			return true;
		}


		/// <summary>
		/// Overridden method used to disconnect this User Control from
		/// the previously attached PerfTune API references.
		/// </summary>
		public void Disconnect()
		{
			// Does the teardown only when connected; stopping the timer first keeps a tick from
			// running after the handlers are gone. Removing a freshly built delegate works because
			// delegates compare equal by target and method.
			if (null != m_Client)
			{
				m_Timer.Enabled = false;

				m_Timer.Tick -= new EventHandler(_Timer_Tick);

				m_PerfTune.OnAutoTuningProgress -= new DelegatePropertyChanged<IPerfTuneReader, AutoTuningProgress>(m_OnAutoTuningProgressSwitcher.OnEventFired);
				m_OnAutoTuningProgressSwitcher.Dispose();

				Visible = false;
			}
			m_Client = null;
		}


		/// <summary>
		/// Moves a span forward or back by one step and clamps it at zero; for example 0.5 s
		/// remaining minus a 1 s step becomes 0, not -0.5 s.
		/// </summary>
		private void _Adjust(ref TimeSpan ts, TimeSpan duration, bool add)
		{
			if (add)
			{
				ts = ts.Add(duration);
			}
			else
			{
				ts = ts.Subtract(duration);
			}

			if (ts.Ticks < 0)
			{
				ts = TimeSpan.FromTicks(0);
			}
		}

		/// <summary>
		/// Advances the spans locally between snapshots, only while the control is visible, and
		/// redraws bars and time text.
		/// </summary>
		private void _Timer_Tick(object sender, EventArgs e)
		{
			try
			{
				if (Visible == true)
				{
					lock (m_Lock)
					{
						// With the 1000 ms interval each elapsed span grows and each remaining
						// span shrinks by one second per tick.
						TimeSpan ts = TimeSpan.FromMilliseconds(m_Timer.Interval);

						_Adjust(ref m_ScriptTimeElapsed, ts, true);
						_Adjust(ref m_ScriptTimeRemaining, ts, false);
						_Adjust(ref m_StageTimeElapsed, ts, true);
						_Adjust(ref m_StageTimeRemaining, ts, false);
						_Adjust(ref m_TaskTimeElapsed, ts, true);
						_Adjust(ref m_TaskTimeRemaining, ts, false);
						_Adjust(ref m_MostInnerTaskTimeElapsed, ts, true);
						_Adjust(ref m_MostInnerTaskTimeRemaining, ts, false);

						_UpdateProgressBars();
						_UpdateTimeText();

						// Call back if we are far away from the expected.
						if ((m_MostInnerTaskTimeElapsed <= TimeSpan.FromSeconds(-10.0))
							|| (m_TaskTimeRemaining <= TimeSpan.FromSeconds(-10.0))
							|| (m_StageTimeRemaining <= TimeSpan.FromSeconds(-10.0)))
						{
							// When the condition holds, logs a warning and re-reads the client's
							// current progress, running the full snapshot handler again.
							ExceptionHandling.Log(EventLogEntryType.Warning, "AutoTuning Progress Update is late.", null, null, ExceptionHandling.DefaultFileName);
							_PerfTune_OnAutoTuningProgress(m_Client.PerfTune, m_Client.PerfTune.AutoTuneProgress);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are logged as warnings only, so the timer keeps running.
				ExceptionHandling.Log(EventLogEntryType.Warning, Properties.Resources.ErrorUpdatingAutoTuneProgress, ex, null, ExceptionHandling.DefaultFileName);
			}
		}

		#endregion

		/// <summary>
		/// Fraction of the total that has elapsed: 30 s elapsed and 90 s remaining give 30 / 120 =
		/// 0.25. Zero for both gives 0/0, which is NaN in double arithmetic.
		/// </summary>
		double _CalculateCompletionPercentage(TimeSpan elapsed, TimeSpan remaining)
		{
			double x = elapsed.Ticks / ((double)(elapsed.Ticks + remaining.Ticks));
			return x;
		}

		/// <summary>
		/// Computes the bar value without setting it; the caller assigns it afterwards so it can
		/// first compare old and new values.
		/// </summary>
		int _UpdateProgressBar(IPTGProgressBar bar, TimeSpan elapsed, TimeSpan remaining, TimeSpan? max_elapsed_adjustment)
		{
			int nextValue;

			// Calculate progress bar values.
			double dbValueNow = _CalculateCompletionPercentage(elapsed, remaining);
			// With an adjustment, the fraction is also computed as if that extra time had already
			// elapsed; the smaller of the two results, capped at 1.0, is used.
			double dbValueMax = (max_elapsed_adjustment.HasValue ? _CalculateCompletionPercentage(elapsed + max_elapsed_adjustment.Value, remaining) : dbValueNow);
			double dbValueNext = Math.Min(Math.Min(dbValueNow, dbValueMax), 1.0);

			// Scales the fraction to the bar range: 0.25 with Maximum 10000000 gives 2500000. A
			// result outside Minimum..Maximum keeps the bar's current value.
			int iPBValueNow = (int)(dbValueNext * bar.Maximum);
			if ((iPBValueNow >= bar.Minimum) && (iPBValueNow <= bar.Maximum))
			{
				nextValue = iPBValueNow;
			}
			else
			{
				nextValue = bar.Value; // Don't update the progress bar because it is invalid.
			}

			return nextValue;
		}

		/// <summary>
		/// Pads a one-character number to two characters: "7" becomes "07".
		/// </summary>
		private static string TimeFormatting(string time)
		{
			if (time.Length <= 1)
			{
				time = "0" + time;
			}
			return time;
		}

		/// <summary>
		/// Formats as [days.]hh:mm:ss, with the day part only when positive: 1 day 2 h 3 min 4 s
		/// gives "1.02:03:04", 45 s gives "00:00:45".
		/// </summary>
		private static string TimeSpanToString(TimeSpan ts)
		{

			string str = "";

			if (0 < ts.Days)
			{
				str = str + ts.Days + ".";
			}

			str = str + TimeFormatting(ts.Hours.ToString()) + ":";

			str = str + TimeFormatting(ts.Minutes.ToString()) + ":";

			str = str + TimeFormatting(ts.Seconds.ToString());

			return str;
		}

		/// <summary>
		/// Elapsed text comes from the wall clock since the script start, not from
		/// m_ScriptTimeElapsed; remaining is cut to whole seconds first, so 125.7 s shows as
		/// "00:02:05".
		/// </summary>
		private void _UpdateTimeText()
		{

			// Elapsed Time is based on the wall clock time.
			m_LblValTimeElapsed.Text = TimeSpanToString(DateTime.Now.Subtract(m_ScriptStartTime));

			// Remaining Time
			m_LblValTimeRemaining.Text = TimeSpan.FromSeconds((long)m_ScriptTimeRemaining.TotalSeconds).ToString();
		}

		/// <summary>
		/// When the script has no time left all bars are filled; otherwise it computes the new
		/// values and shows only one of the stage, task and innermost bars, the one whose value
		/// grew most since the last redraw. The script bar's visibility is never changed here.
		/// </summary>
		private void _UpdateProgressBars()
		{
			lock (m_Lock)
			{
				if (m_ScriptTimeRemaining.TotalSeconds <= 0)
				{
					iptgProgressBarScript.Value = iptgProgressBarScript.Maximum;
					iptgProgressBarStage.Value = iptgProgressBarStage.Maximum;
					iptgProgressBarTask.Value = iptgProgressBarTask.Maximum;
					iptgProgressBarMostInnerTask.Value = iptgProgressBarMostInnerTask.Maximum;
				}
				else
				{
					// Old values are read before the bars are written so the growth of each can be
					// measured below.
					int iOldPBStageValue = iptgProgressBarStage.Value;
					int iOldPBTaskValue = iptgProgressBarTask.Value;
					int iOldPBMostInnerTaskValue = iptgProgressBarMostInnerTask.Value;

					// Calculate progress bar values.
					int iPBValueScript = _UpdateProgressBar(iptgProgressBarScript, m_ScriptTimeElapsed, m_ScriptTimeRemaining, m_StageTimeRemaining);
					int iPBValueStage = _UpdateProgressBar(iptgProgressBarStage, m_StageTimeElapsed, m_StageTimeRemaining, m_TaskTimeRemaining);
					int iPBValueTask = _UpdateProgressBar(iptgProgressBarTask, m_TaskTimeElapsed, m_TaskTimeRemaining, null);
					int iPBValueMostInnerTask = _UpdateProgressBar(iptgProgressBarMostInnerTask, m_MostInnerTaskTimeElapsed, m_MostInnerTaskTimeRemaining, null);

					iOldPBStageValue = iPBValueStage - iOldPBStageValue;
					iOldPBTaskValue = iPBValueTask - iOldPBTaskValue;
					iOldPBMostInnerTaskValue = iPBValueMostInnerTask - iOldPBMostInnerTaskValue;

					// Ties favour the innermost bar, then the task bar: growths of 500, 500 and
					// 100 for innermost, task and stage show the innermost bar.
					if ((iOldPBMostInnerTaskValue >= iOldPBTaskValue) && (iOldPBMostInnerTaskValue >= iOldPBStageValue))
					{
						iptgProgressBarStage.Visible = iptgProgressBarTask.Visible = false;
						iptgProgressBarMostInnerTask.Visible = true;
						iptgProgressBarMostInnerTask.BringToFront();
					}
					else if (iOldPBTaskValue >= iOldPBStageValue)
					{
						iptgProgressBarStage.Visible = iptgProgressBarMostInnerTask.Visible = false;
						iptgProgressBarTask.Visible = true;
						iptgProgressBarTask.BringToFront();
					}
					else
					{
						iptgProgressBarMostInnerTask.Visible = iptgProgressBarTask.Visible = false;
						iptgProgressBarStage.Visible = true;
						iptgProgressBarStage.BringToFront();
					}

					// Values are assigned after the visibility choice, so the comparison above
					// used the previous values.
					iptgProgressBarScript.Value = iPBValueScript;
					iptgProgressBarStage.Value = iPBValueStage;
					iptgProgressBarTask.Value = iPBValueTask;
					iptgProgressBarMostInnerTask.Value = iPBValueMostInnerTask;
				}
			}

		}

        private void iptgButtonStop_Click(Object sender, EventArgs e)
        {
            // The button stops the run while it has not finished and no stop is pending. Once the
            // run has finished, a click only hides the view and clears the saved progress.
            if ((Properties.Resources.Button_OK != iptgButtonStop.LabelText) && (Properties.Resources.Button_Stopping != iptgButtonStop.LabelText))
            {
                // Only a Yes answer starts the stop.
                IPTGPopupAutoTuneStopVerification verifyPopup = new IPTGPopupAutoTuneStopVerification();
                if (DialogResult.Yes == verifyPopup.ShowDialog())
                {
                    InitiateAutoTuningStop();
                }
            }
            else
            {
                Visible = false;
                // CreateSubKey opens the key or creates it; passing false to DeleteValue means no
                // exception when the saved progress is already gone.
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKeyAutoTuning);
                rk.DeleteValue(Properties.Resources.RegistryKeyNameLastAutoTuningProgress, false);
                rk.Flush();
            }
        }

		/// <summary>
		/// Calls the client's AutoTuneStartStop unless a stop is already pending; the label changes
		/// to Stopping only when a later snapshot reports Cancelled while still in progress.
		/// </summary>
		public void InitiateAutoTuningStop()
		{
			if (Properties.Resources.Button_Stopping != iptgButtonStop.LabelText)
			{
				m_Client.PerfTune.AutoTuneStartStop();
			}
		}

		/// <summary>
		/// Created in Connect, unsubscribed and disposed in Disconnect.
		/// </summary>
		WinFormContextSwitcher<IPerfTuneReader, AutoTuningProgress> m_OnAutoTuningProgressSwitcher = null;

		/// <summary>
		/// Index of the first log entry of the next snapshot not yet handled; zero also means the
		/// log file is created afresh rather than appended.
		/// </summary>
		int m_NumLogEntriesProcessed = 0;

		/// <summary>
		/// Entries actually added to the list box; the last one decides whether filtering applies
		/// to the next entry.
		/// </summary>
		List<AutoTuningLogEntry> m_LogEntriesInList = new List<AutoTuningLogEntry>();

		/// <summary>
		/// Handles one progress snapshot: saves it, logs a diagnostic line, resets the timing
		/// spans, redraws, appends new log entries and updates the button and timer.
		/// </summary>
		void _PerfTune_OnAutoTuningProgress(IPerfTuneReader sender, AutoTuningProgress new_value)
		{
			try
			{
				m_LastProgressUpdate = DateTime.Now;

				// The snapshot is serialized with BinaryFormatter into memory;
				// MemoryStream.ToArray still returns the bytes after Close.
				MemoryStream file = new MemoryStream();
				BinaryFormatter formater = new BinaryFormatter();
				formater.Serialize(file, new_value);
                file.Close();

				// The serialized snapshot is stored as a binary value under the current user's
				// key; it is deleted when the run ends or OK is clicked.
				RegistryKey rk = Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKeyAutoTuning);
				rk.SetValue(Properties.Resources.RegistryKeyNameLastAutoTuningProgress, file.ToArray(), RegistryValueKind.Binary);
				rk.Flush();

				// Null collections and missing start times print as "null", or -1 for the stage
				// count, so the line can be built from any snapshot.
				ExceptionHandling.Log(EventLogEntryType.Information, String.Format("AutoTuning Progress received {0}: TimeConstructed={1} LogCount={2} Cancelled={3} StageIndex={4} TotalStageCount={5} TaskIndex={6} TotalTaskCount={7} InProgress={8} ScriptTimeRemaining={9} ScriptTimeRemainingStageComplete={10} StageTimeRemaining={11} StageTimeRemainingTaskComplete={12} TimeTotalMostInnerNonCompletedTask={13} TimeElapsedMostInnerNonCompletedTask={14} TimeScriptStarted={15} TimeStageStarted={16} TimeTaskStarted={17}",
					m_LastProgressUpdate.ToString("yyyy-MM-dd/HH:mm:ss.fffffff"),
					new_value.TimeConstructed.ToString("yyyy-MM-dd/HH:mm:ss.fffffff"),
					(null == new_value.AutoTuningLog) ? "null" : new_value.AutoTuningLog.Count.ToString(),
					new_value.Cancelled,
					new_value.CurrentStageIndex,
					(null != new_value.StageDescriptions) ? new_value.StageDescriptions.Count : -1,
					new_value.CurrentTaskIndexOfStage,
					new_value.EstimatedTotalTaskCount,
					new_value.InProgress,
					new_value.EstimatedScriptTimeRemaining.TotalSeconds,
					new_value.EstimatedScriptTimeRemainingAtStageComplete.TotalSeconds,
					new_value.EstimatedStageTimeRemaining.TotalSeconds,
					new_value.EstimatedStageTimeRemainingAtTaskComplete.TotalSeconds,
					new_value.TimeTotalMostInnerNonCompletedTask.TotalSeconds,
					new_value.TimeElapsedMostInnerNonCompletedTask.TotalSeconds,
					new_value.TimeScriptStarted.ToString("yyyy-MM-dd/HH:mm:ss.fffffff"),
					new_value.TimeStageStarted.HasValue ? new_value.TimeStageStarted.Value.ToString("yyyy-MM-dd/HH:mm:ss.fffffff") : "null",
					new_value.TimeTaskStarted.HasValue ? new_value.TimeTaskStarted.Value.ToString("yyyy-MM-dd/HH:mm:ss.fffffff") : "null"), null, null, ExceptionHandling.DefaultFileName);

				// Main Part
				lock (m_Lock)
				{
					if (null == m_StateAtStart)
					{
						m_StateAtStart = new_value.StateAtAutoTuneStart;
						iptgSummary.Connect(m_Client, m_StateAtStart);
					}

					// Timings
					m_ScriptStartTime = new_value.TimeScriptStarted;
					// Elapsed spans are the local clock minus the snapshot's start times in ticks,
					// so both are taken to be on the same clock.
					m_ScriptTimeElapsed = new TimeSpan(DateTime.Now.Ticks - new_value.TimeScriptStarted.Ticks);
					// A run no longer in progress gets zero remaining time, which makes
					// _UpdateProgressBars fill every bar.
					m_ScriptTimeRemaining = (new_value.InProgress ? new_value.EstimatedScriptTimeRemaining : TimeSpan.FromTicks(0));
					if (new_value.TimeStageStarted.HasValue)
					{
						m_StageTimeElapsed = new TimeSpan(DateTime.Now.Ticks - new_value.TimeStageStarted.Value.Ticks);
					}
					else
					{
						m_StageTimeElapsed = TimeSpan.FromTicks(0);
					}
					m_StageTimeRemaining = new_value.EstimatedStageTimeRemaining;
					if (new_value.TimeTaskStarted.HasValue)
					{
						m_TaskTimeElapsed = new TimeSpan(DateTime.Now.Ticks - new_value.TimeTaskStarted.Value.Ticks);
					}
					else
					{
						m_TaskTimeElapsed = TimeSpan.FromTicks(0);
					}
					// Task remaining is the stage remaining minus the stage remaining at task end:
					// 600 s and 450 s give 150 s.
					m_TaskTimeRemaining = new TimeSpan(new_value.EstimatedStageTimeRemaining.Ticks - new_value.EstimatedStageTimeRemainingAtTaskComplete.Ticks);
					m_MostInnerTaskTimeElapsed = new_value.TimeElapsedMostInnerNonCompletedTask;
					// Innermost remaining is total minus elapsed: 40 s and 15 s give 25 s.
					m_MostInnerTaskTimeRemaining = new_value.TimeTotalMostInnerNonCompletedTask - new_value.TimeElapsedMostInnerNonCompletedTask;

					// ProgressBars
					_UpdateProgressBars();

					// Update Text
					_UpdateTimeText();

					// Log.
					try
					{
						// BeginUpdate in the try and EndUpdate in the finally keep the list from
						// redrawing per item, even if writing throws.
						listBoxLog.BeginUpdate();

						if (null != new_value.AutoTuningLog)
						{
							StreamWriter logfile = null;
							// The log folder is created if missing before the file path under it
							// is built.
							string logfolder = getAutoTuningLogFolder();
                            if (!Directory.Exists(logfolder))
                            {
                                Directory.CreateDirectory(logfolder);
                            }
							string logpath = getAutoTuningLogPath(m_LblValLogFile.Text);
							// The file is truncated or created while no entries have been
							// processed since Connect, and appended to afterwards.
							if (File.Exists(logpath))
							{
								// the first time that we have data in the new value, erase the existing file
								if (m_NumLogEntriesProcessed > 0)
								{
									logfile = new StreamWriter(new FileStream(logpath, FileMode.Append, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough));									
								}
								else
								{
									logfile = new StreamWriter(new FileStream(logpath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough));
								}
							}
							else
							{
								logfile = new StreamWriter(new FileStream(logpath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough));
							}
							// Only entries past those already processed are handled, so each
							// snapshot's full log is read incrementally.
							for (int i = m_NumLogEntriesProcessed; i < new_value.AutoTuningLog.Count; ++i)
							{
								// setup some convenient temporaries
								AutoTuningLogEntry? entryLastShown = null;
								if (m_LogEntriesInList.Count > 0)
								{
									entryLastShown = m_LogEntriesInList[m_LogEntriesInList.Count - 1];
								}
								AutoTuningLogEntry entry = new_value.AutoTuningLog[i];

								// Double-check for things that should not show.
								bool showEntry = false;
								// The very first entry is always listed; after that only entry
								// types ordered before Verbose are. Every entry is written to the
								// file regardless.
								if (entryLastShown.HasValue)
								{
									if (entry.EntryType < AutoTuneLogEntryTypes.Verbose)
									{
										showEntry = true;
									}
								}
								else
								{
									showEntry = true;
								}
								if (showEntry)
								{
									StringBuilder sb = new StringBuilder();
									// List lines read "[timestamp] [author] text".
									sb.AppendFormat("[{0}] ", entry.TimeStamp.ToString("yyyy'-'MM'-'dd'/'HH':'mm':'ss"));
									sb.AppendFormat("[{0}] ", AutoTuningLogEntry.FormatAuthorID(entry.AuthorID));
									sb.AppendFormat("{0}", entry.Text);

									listBoxLog.Items.Add(sb.ToString());
									m_LogEntriesInList.Add(entry);
								}

								if (null != logfile)
								{
									StringBuilder sb = new StringBuilder();
									sb.AppendFormat("[{0}] ", entry.TimeStamp.ToString("yyyy'-'MM'-'dd'/'HH':'mm':'ss"));
									// The file line also carries the entry type as a two-digit
									// number.
									sb.AppendFormat("[{0}:{1}] ", Properties.Resources.MSGTYPE, ((int)entry.EntryType).ToString("00"));
									sb.AppendFormat("[{0}] ", AutoTuningLogEntry.FormatAuthorID(entry.AuthorID, 0, 12));
									// Ten spaces of indent per element of AuthorID.
									foreach (UInt32 idx in entry.AuthorID)
									{
										sb.Append("          ");
									}
									// Separator types frame the text with blank prefix lines and a
									// rule line before or after it; errors, warnings and
									// Separator1 are framed with *** lines; all other types write
									// one line.
									switch (entry.EntryType)
									{
										case AutoTuneLogEntryTypes.Separator2:
										case AutoTuneLogEntryTypes.Separator4:
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}     ========================================", sb.ToString());
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}---> {1}", sb.ToString(), entry.Text);
											logfile.WriteLine(sb.ToString());
											break;
										case AutoTuneLogEntryTypes.Separator3:
										case AutoTuneLogEntryTypes.Separator5:
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}---> {1}", sb.ToString(), entry.Text);
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}     ========================================", sb.ToString());
											logfile.WriteLine(sb.ToString());
											break;
										case AutoTuneLogEntryTypes.Error:
										case AutoTuneLogEntryTypes.Separator1:
										case AutoTuneLogEntryTypes.Warning:
											logfile.WriteLine("{0}     ***", sb.ToString());
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}  -> {1}", sb.ToString(), entry.Text);
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}     ***", sb.ToString());
											break;
										case AutoTuneLogEntryTypes.Separator6:
										case AutoTuneLogEntryTypes.Separator8:
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}     ----------------------------------------", sb.ToString());
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}     {1}", sb.ToString(), entry.Text);
											logfile.WriteLine(sb.ToString());
											break;
										case AutoTuneLogEntryTypes.Separator7:
										case AutoTuneLogEntryTypes.Separator9:
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}     {1}", sb.ToString(), entry.Text);
											logfile.WriteLine(sb.ToString());
											logfile.WriteLine("{0}     ----------------------------------------", sb.ToString());
											logfile.WriteLine(sb.ToString());
											break;
										case AutoTuneLogEntryTypes.Verbose:
											logfile.WriteLine("{0}     {1}", sb.ToString(), entry.Text);
											break;
										case AutoTuneLogEntryTypes.BanditInfo:
											logfile.WriteLine("{0}     {1}", sb.ToString(), entry.Text);
											break;
										default:
											logfile.WriteLine("{0}     {1}", sb.ToString(), entry.Text);
											break;
									}
								}
							}
							// remember how many entries we have processed
							m_NumLogEntriesProcessed = new_value.AutoTuningLog.Count;
							// Flushed and closed per snapshot, so the next snapshot reopens the
							// file in append mode.
							if (null != logfile)
							{
								logfile.Flush();
								logfile.Close();
							}
						}
					}
					finally
					{
						// Selecting the last item scrolls the list to the newest entry.
						if (listBoxLog.Items.Count > 0)
						{
							listBoxLog.SelectedIndex = listBoxLog.Items.Count - 1;
						}
						listBoxLog.EndUpdate();
					}

					// The timer runs only while the run is in progress.
					m_Timer.Enabled = new_value.InProgress;

					if (new_value.InProgress)
					{
						// May be stopping
						if (new_value.Cancelled)
						{
							// A cancelled but unfinished run shows Stopping and disables the
							// button, which also turns further InitiateAutoTuningStop calls into
							// no-ops.
							iptgButtonStop.LabelText = Properties.Resources.Button_Stopping;
							iptgButtonStop.ToolTipText = Properties.Resources.Tooltip_CloseAutoTuningProgress;
							iptgButtonStop.Enabled = false;
						}
					}
					else
					{
						// Show OK instead of stop.
						iptgButtonStop.LabelText = Properties.Resources.Button_OK;
						iptgButtonStop.ToolTipText = Properties.Resources.Tooltip_CloseAutoTuningProgress;
						iptgButtonStop.Enabled = true;
						// Cleared so the next run's first snapshot reconnects the summary, and the
						// saved progress is removed since the run is over.
						m_StateAtStart = null;
						rk.DeleteValue(Properties.Resources.RegistryKeyNameLastAutoTuningProgress, false);
						rk.Flush();
					}
				}

			}
			catch (Exception ex)
			{
				// Errors are shown in a modal popup with the exception attached.
				IPTGPopupMessageBox ipmb = new IPTGPopupMessageBox(Properties.Resources.ErrorUpdatingAutoTuneProgress, ex);
				ipmb.ShowDialog();
			}
		}

        private void openAutoTuneLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
			// Starts a process whose file name is the current log path.
			string logpath = getAutoTuningLogPath(m_LblValLogFile.Text);
			Process p = new Process();
			p.StartInfo.FileName = logpath;
			p.Start();
        }
		private string getAutoTuningLogPath(string filename)
		{
			// Use String Format from Resources in case we have to localize.
			StringBuilder sbLogFilePath = new StringBuilder();
			// Argument {0} is the delimiter, so the result is Personal folder, delimiter, log
			// folder name, delimiter, file name.
			sbLogFilePath.AppendFormat("{1}{0}{2}{0}{3}", Properties.Resources.PathDelimiter, Environment.GetFolderPath(Environment.SpecialFolder.Personal), Properties.Resources.DirectoryNameAutoTuningLogs, filename);
			return sbLogFilePath.ToString();
		}
		private string getAutoTuningLogFolder()
		{
			// Use String Format from Resources in case we have to localize.
			StringBuilder sbLogFilePath = new StringBuilder();
			// Same layout without the file name; the progress handler creates this folder when it
			// does not exist.
			sbLogFilePath.AppendFormat("{1}{0}{2}", Properties.Resources.PathDelimiter, Environment.GetFolderPath(Environment.SpecialFolder.Personal), Properties.Resources.DirectoryNameAutoTuningLogs);
			return sbLogFilePath.ToString();
		}
	}
}
