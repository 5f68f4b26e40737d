/*
 * Runs the auto-tuning wizard as a user control. Connect hooks each settings page to the client,
 * and only the pages that connect join an ordered page list that the Back and Next buttons step
 * through, with a matching list of help texts. Start, shown on the last page, asks for
 * confirmation and tells the server to start or stop tuning. The server's in-progress event
 * reaches the UI thread through a context switcher. It shows a progress overlay, starts an
 * external monitor process configured in the registry, and polls until the splash screen closes
 * before resetting the server's resume delay. Disconnect removes these hooks and kills the
 * monitor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using Microsoft.Win32;
using System.Threading;
using PerfTuneGui.Properties;


namespace PerfTuneGui
{
    /// <summary>
    /// Summary description for AutoTune.
    /// </summary>
    public class AutoTune : System.Windows.Forms.UserControl
    {
        IPTGAutoComponents iptgAutoComponents;
        IPTGAutoTasks iptgAutoTasks;
        private System.Windows.Forms.Panel panelCategories;
        private Label labelDetails;
        private System.Windows.Forms.RichTextBox m_RichTextBoxHelp;
        private IPTGAutoLimits iptgAutoVoltageLimits;
        public ImageList imageListButtons;
        private OpenFileDialog openFileDialogProfile;
        private SaveFileDialog saveFileDialogProfile;
        private IPTGCheckBox iptgCheckBoxReduceReboots;
        private HelpProvider helpProvider;
        private ToolTip toolTips;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Pages that connected, in wizard order. Each index matches the help text at the same
        /// index in m_ControlDescriptions, so the two lists are filled and cleared together.
        /// </summary>
        private ArrayList m_ActiveControls = new ArrayList();
        private ArrayList m_ControlDescriptions = new ArrayList();
        private IPTGAutoCoolingFanOptions iptgAutoCoolingFanOptions;
        private ImageList imageListHelpButton;
        private IPTGButton iptgButtonHelp;
        private IPTGButton iptgButtonBack;
        private IPTGButton iptgButtonStart;
        private IPTGButton iptgButtonNext;
        private IPTGProgressBar iptgProgressBarScreens;
        private PictureBox pictureBoxHorizontalDivider;
        private PictureBox pictureBoxVerticalDivider;
        private PerfTuneClient m_Client = null;
        private IAutoTuneInput m_AutoTuneInput = null;
        /// <summary>
        /// These flags record which pages connected in the last Connect call. Their OR is Connect's
        /// result.
        /// </summary>
        private bool m_AutoTasks = false;
        private bool m_AutoVoltageLimits = false;
        private bool m_AutoComponents = false;
        private bool m_AutoCoolingFanOptions = false;
        /// <summary>
        /// Index into m_ActiveControls of the page on screen. ShowAutoControl keeps it between 0
        /// and Count - 1.
        /// </summary>
        private int m_ActiveControl = 0;
        /// <summary>
        /// Forwards the server's in-progress event to this control's UI thread before
        /// _PerfTune_OnAutoTuningInProgress runs.
        /// </summary>
        private WinFormContextSwitcher<IPerfTuneReader, bool> m_OnAutoTuningInProgressSwitcher;
        private IPTGAutoTuningProgress m_AutoTuningProgress;
        /// <summary>
        /// External monitor started when tuning begins. It is killed when tuning stops or on
        /// Disconnect.
        /// </summary>
        private Process m_MonitorProcess;
        private System.Windows.Forms.Timer m_SplashTimer = new System.Windows.Forms.Timer();
        private Dictionary<Control, bool> m_ControlVisibility = new Dictionary<Control, bool>();

        public AutoTune()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            // Assigns the same image lists the designer code sets, once InitializeComponent has
            // returned.
            iptgButtonBack.imageListButtons = this.imageListButtons;
            iptgButtonNext.imageListButtons = this.imageListButtons;
            iptgButtonStart.imageListButtons = this.imageListButtons;

            iptgButtonHelp.imageListButtons = this.imageListHelpButton;
            // The help button appears only when the help file is present on disk.
            iptgButtonHelp.Visible = File.Exists(Resources.HelpPath);

            // progress
            m_AutoTuningProgress = new IPTGAutoTuningProgress();
            // The overlay is created in code and placed at the top-left corner of this control. It
            // starts hidden and is shown when a tuning run is in progress or saved progress
            // exists.
            m_AutoTuningProgress.Parent = this;
            m_AutoTuningProgress.Location = new Point(0, 0);
            m_AutoTuningProgress.Visible = false;
            // Keeps the overlay's z-order in step with its visibility, so that when shown it
            // covers the wizard pages.
            m_AutoTuningProgress.VisibleChanged += new EventHandler(_AutoTuningProgress_VisibleChanged);

            iptgCheckBoxReduceReboots.OnCheckedChange += new IPTGUserControl.Delegate<bool>(_iptgCheckBoxAllowReboots_OnCheckedChange);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components, then the base control, then unhooks from the
            // client and kills the monitor through Disconnect, and last disposes three of the page
            // controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);

            Disconnect();

            iptgAutoComponents.Dispose();
            iptgAutoTasks.Dispose();
            iptgAutoVoltageLimits.Dispose();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoTune));
            this.panelCategories = new System.Windows.Forms.Panel();
            this.iptgCheckBoxReduceReboots = new IPTGCheckBox(this.components);
            this.labelDetails = new System.Windows.Forms.Label();
            this.m_RichTextBoxHelp = new System.Windows.Forms.RichTextBox();
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialogProfile = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogProfile = new System.Windows.Forms.SaveFileDialog();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.pictureBoxHorizontalDivider = new System.Windows.Forms.PictureBox();
            this.pictureBoxVerticalDivider = new System.Windows.Forms.PictureBox();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.iptgButtonNext = new IPTGButton(this.components);
            this.iptgButtonStart = new IPTGButton(this.components);
            this.iptgButtonBack = new IPTGButton(this.components);
            this.imageListHelpButton = new System.Windows.Forms.ImageList(this.components);
            this.iptgProgressBarScreens = new IPTGProgressBar();
            this.iptgButtonHelp = new IPTGButton(this.components);
            this.iptgAutoCoolingFanOptions = new IPTGAutoCoolingFanOptions();
            this.iptgAutoVoltageLimits = new IPTGAutoLimits();
            this.iptgAutoTasks = new IPTGAutoTasks();
            this.iptgAutoComponents = new IPTGAutoComponents();
            this.panelCategories.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHorizontalDivider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVerticalDivider)).BeginInit();
            this.SuspendLayout();
            // 
            // panelCategories
            // 
            this.panelCategories.BackColor = System.Drawing.Color.White;
            this.panelCategories.Controls.Add(this.iptgCheckBoxReduceReboots);
            this.panelCategories.Controls.Add(this.labelDetails);
            this.panelCategories.Controls.Add(this.m_RichTextBoxHelp);
            resources.ApplyResources(this.panelCategories, "panelCategories");
            this.panelCategories.Name = "panelCategories";
            // 
            // iptgCheckBoxReduceReboots
            // 
            resources.ApplyResources(this.iptgCheckBoxReduceReboots, "iptgCheckBoxAllowReboots");
            this.iptgCheckBoxReduceReboots.BackColor = System.Drawing.Color.White;
            this.iptgCheckBoxReduceReboots.Checked = false;
            this.iptgCheckBoxReduceReboots.Client = null;
            this.iptgCheckBoxReduceReboots.Depressed = false;
            this.iptgCheckBoxReduceReboots.Hover = false;
            this.iptgCheckBoxReduceReboots.LabelText = "Reduce restarts while tuning (less tuning accuracy)";
            this.iptgCheckBoxReduceReboots.Name = "iptgCheckBoxAllowReboots";
            this.toolTips.SetToolTip(this.iptgCheckBoxReduceReboots, Resources.ToolTipAutoTuneAllowReboot);
            this.iptgCheckBoxReduceReboots.ToolTipText = Resources.ToolTipAutoTuneAllowReboot;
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
            // openFileDialogProfile
            // 
            this.openFileDialogProfile.DefaultExt = "xml";
            this.openFileDialogProfile.FileName = "CurrentAutoTuneProfile.xml";
            this.openFileDialogProfile.Filter = Resources.AutoTuneFileFilter;
            this.openFileDialogProfile.Title = Resources.LoadAutoTuneProfile;
            // 
            // saveFileDialogProfile
            // 
            this.saveFileDialogProfile.DefaultExt = "xml";
            this.saveFileDialogProfile.FileName = "CurrentAutoTuneProfile.xml";
            this.saveFileDialogProfile.Filter = Resources.AutoTuneFileFilter;
            this.saveFileDialogProfile.RestoreDirectory = true;
            this.saveFileDialogProfile.Title = Resources.SaveAutoTuneProfile;
            // 
            // pictureBoxHorizontalDivider
            // 
            this.pictureBoxHorizontalDivider.BackgroundImage = Resources.HorizontalDividerFull;
            resources.ApplyResources(this.pictureBoxHorizontalDivider, "pictureBoxHorizontalDivider");
            this.pictureBoxHorizontalDivider.Name = "pictureBoxHorizontalDivider";
            this.helpProvider.SetShowHelp(this.pictureBoxHorizontalDivider, ((bool)(resources.GetObject("pictureBoxHorizontalDivider.ShowHelp"))));
            this.pictureBoxHorizontalDivider.TabStop = false;
            // 
            // pictureBoxVerticalDivider
            // 
            this.pictureBoxVerticalDivider.BackgroundImage = Resources.VerticalDividerFull;
            resources.ApplyResources(this.pictureBoxVerticalDivider, "pictureBoxVerticalDivider");
            this.pictureBoxVerticalDivider.Name = "pictureBoxVerticalDivider";
            this.helpProvider.SetShowHelp(this.pictureBoxVerticalDivider, ((bool)(resources.GetObject("pictureBoxVerticalDivider.ShowHelp"))));
            this.pictureBoxVerticalDivider.TabStop = false;
            // 
            // iptgButtonNext
            // 
            this.iptgButtonNext.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonNext.Checked = false;
            this.iptgButtonNext.Client = null;
            this.iptgButtonNext.Depressed = false;
            this.iptgButtonNext.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonNext, "iptgButtonNext");
            this.iptgButtonNext.Hover = false;
            this.iptgButtonNext.imageListButtons = this.imageListButtons;
            this.iptgButtonNext.LabelText = Resources.AutoTuneNext;
            this.iptgButtonNext.Name = "iptgButtonNext";
            this.iptgButtonNext.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonNext, Resources.ToolTipAutoTuneNext);
            this.iptgButtonNext.ToolTipText = Resources.ToolTipAutoTuneNext;
            this.iptgButtonNext.Click += new System.EventHandler(this.iptgButtonNext_Click);
            // 
            // iptgButtonStart
            // 
            this.iptgButtonStart.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonStart.Checked = false;
            this.iptgButtonStart.Client = null;
            this.iptgButtonStart.Depressed = false;
            this.iptgButtonStart.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonStart, "iptgButtonStart");
            this.iptgButtonStart.Hover = false;
            this.iptgButtonStart.imageListButtons = this.imageListButtons;
            this.iptgButtonStart.LabelText = Resources.AutoTuneStart;
            this.iptgButtonStart.Name = "iptgButtonStart";
            this.iptgButtonStart.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonStart, Resources.ToolTipAutoTuneStart);
            this.iptgButtonStart.ToolTipText = Resources.ToolTipAutoTuneStart;
            this.iptgButtonStart.Click += new System.EventHandler(this.iptgButtonStart_Click);
            // 
            // iptgButtonBack
            // 
            this.iptgButtonBack.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonBack.Checked = false;
            this.iptgButtonBack.Client = null;
            this.iptgButtonBack.Depressed = false;
            this.iptgButtonBack.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonBack, "iptgButtonBack");
            this.iptgButtonBack.Hover = false;
            this.iptgButtonBack.imageListButtons = this.imageListButtons;
            this.iptgButtonBack.LabelText = Resources.AutoTuneBack;
            this.iptgButtonBack.Name = "iptgButtonBack";
            this.iptgButtonBack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonBack, Resources.ToolTipAutoTuneBack);
            this.iptgButtonBack.ToolTipText = Resources.ToolTipAutoTuneBack;
            this.iptgButtonBack.Click += new System.EventHandler(this.iptgButtonBack_Click);
            // 
            // imageListHelpButton
            // 
            this.imageListHelpButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListHelpButton.ImageStream")));
            this.imageListHelpButton.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListHelpButton.Images.SetKeyName(0, "Depressed");
            this.imageListHelpButton.Images.SetKeyName(1, "Disabled");
            this.imageListHelpButton.Images.SetKeyName(2, "Hover");
            this.imageListHelpButton.Images.SetKeyName(3, "HelpIcon");
            this.imageListHelpButton.Images.SetKeyName(4, "Default");
            this.imageListHelpButton.Images.SetKeyName(5, "Focus");
            this.imageListHelpButton.Images.SetKeyName(6, "HoverAndFocus");
            // 
            // iptgProgressBarScreens
            // 
            this.iptgProgressBarScreens.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.iptgProgressBarScreens, "iptgProgressBarScreens");
            this.iptgProgressBarScreens.Checked = false;
            this.iptgProgressBarScreens.Client = null;
            this.iptgProgressBarScreens.Depressed = false;
            this.iptgProgressBarScreens.Hover = false;
            this.iptgProgressBarScreens.Maximum = 3;
            this.iptgProgressBarScreens.Minimum = 0;
            this.iptgProgressBarScreens.Name = "iptgProgressBarScreens";
            this.iptgProgressBarScreens.ToolTipText = "";
            this.iptgProgressBarScreens.Value = 1;
            // 
            // iptgButtonHelp
            // 
            this.iptgButtonHelp.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonHelp.Checked = false;
            this.iptgButtonHelp.Client = null;
            this.iptgButtonHelp.Depressed = false;
            this.iptgButtonHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonHelp, "iptgButtonHelp");
            this.iptgButtonHelp.Hover = false;
            this.iptgButtonHelp.imageListButtons = this.imageListHelpButton;
            this.iptgButtonHelp.LabelText = "?";
            this.iptgButtonHelp.Name = "iptgButtonHelp";
            this.iptgButtonHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonHelp.ToolTipText = "";
            this.iptgButtonHelp.Click += new System.EventHandler(this.iptgButtonHelp_Click);
            // 
            // iptgAutoCoolingFanOptions
            // 
            this.iptgAutoCoolingFanOptions.BackColor = System.Drawing.Color.White;
            this.iptgAutoCoolingFanOptions.Checked = false;
            this.iptgAutoCoolingFanOptions.Client = null;
            this.iptgAutoCoolingFanOptions.Depressed = false;
            this.iptgAutoCoolingFanOptions.EnableCoolingDetails = false;
            resources.ApplyResources(this.iptgAutoCoolingFanOptions, "iptgAutoCoolingFanOptions");
            this.iptgAutoCoolingFanOptions.Hover = false;
            this.iptgAutoCoolingFanOptions.Name = "iptgAutoCoolingFanOptions";
            // 
            // iptgAutoVoltageLimits
            // 
            this.iptgAutoVoltageLimits.BackColor = System.Drawing.Color.White;
            this.iptgAutoVoltageLimits.Checked = false;
            this.iptgAutoVoltageLimits.Client = null;
            this.iptgAutoVoltageLimits.Depressed = false;
            resources.ApplyResources(this.iptgAutoVoltageLimits, "iptgAutoVoltageLimits");
            this.iptgAutoVoltageLimits.Hover = false;
            this.iptgAutoVoltageLimits.Name = "iptgAutoVoltageLimits";
            // 
            // iptgAutoTasks
            // 
            this.iptgAutoTasks.BackColor = System.Drawing.Color.White;
            this.iptgAutoTasks.Checked = false;
            this.iptgAutoTasks.Client = null;
            this.iptgAutoTasks.Depressed = false;
            resources.ApplyResources(this.iptgAutoTasks, "iptgAutoTasks");
            this.iptgAutoTasks.Hover = false;
            this.iptgAutoTasks.Name = "iptgAutoTasks";
            // 
            // iptgAutoComponents
            // 
            this.iptgAutoComponents.BackColor = System.Drawing.Color.White;
            this.iptgAutoComponents.Checked = false;
            this.iptgAutoComponents.Client = null;
            this.iptgAutoComponents.Depressed = false;
            resources.ApplyResources(this.iptgAutoComponents, "iptgAutoComponents");
            this.iptgAutoComponents.Hover = false;
            this.iptgAutoComponents.Name = "iptgAutoComponents";
            // 
            // AutoTune
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pictureBoxVerticalDivider);
            this.Controls.Add(this.pictureBoxHorizontalDivider);
            this.Controls.Add(this.iptgProgressBarScreens);
            this.Controls.Add(this.iptgButtonNext);
            this.Controls.Add(this.iptgButtonStart);
            this.Controls.Add(this.iptgButtonBack);
            this.Controls.Add(this.iptgButtonHelp);
            this.Controls.Add(this.iptgAutoCoolingFanOptions);
            this.Controls.Add(this.iptgAutoVoltageLimits);
            this.Controls.Add(this.panelCategories);
            this.Controls.Add(this.iptgAutoTasks);
            this.Controls.Add(this.iptgAutoComponents);
            resources.ApplyResources(this, "$this");
            this.Name = "AutoTune";
            this.panelCategories.ResumeLayout(false);
            this.panelCategories.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHorizontalDivider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVerticalDivider)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Runs on every checked change, whether the user or the server binding made it.
        /// </summary>
        private void _iptgCheckBoxAllowReboots_OnCheckedChange(IPTGUserControl sender, bool new_value)
        {
            // write the pref
            // A change the binding makes from the server's value is not written back
            // (each write comes back as a value change, and the two flipped each other)
            if (null != m_Client && null != m_Client.PerfTune && null != m_Client.PerfTune.AutoTune && null != m_Client.PerfTune.AutoTune.AllowReboots && m_Client.PerfTune.AutoTune.AllowReboots.IsValueWritable && new_value != m_Client.PerfTune.AutoTune.AllowReboots.Value)
            {
                // The box is labelled as reducing restarts, so AllowReboots is written as the
                // opposite of its checked state.
                m_Client.PerfTune.AutoTune.AllowReboots.Value = !iptgCheckBoxReduceReboots.Checked;
            }
        }

        /// <summary>
        /// Connects this interface controls to the fields in the PerfTunePublic interface.
        /// </summary>
        /// <param name="client"> reference to the perftune private interface</param>
        /// <param name="show_auto_tuningprogress">On return, true if we should show the auto tuning progress</param>
        public bool Connect(PerfTuneClient client, out bool show_auto_tuningprogress)
        {
            // With no client, no PerfTune interface or no manual-tune interface, nothing is hooked
            // up, no page is offered and the out value is false.
            if (null == client ||
                null == client.PerfTune ||
                null == client.PerfTune.ManualTune)
            {
                show_auto_tuningprogress = false;
                return false;
            }
            try
            {
                m_Client = client;
                // May be null when the server offers no auto-tune input. The cooling page is then
                // skipped.
                m_AutoTuneInput = client.PerfTune.AutoTune;

                // The handler is wrapped so it runs on this control's thread, because the client
                // can raise the event from another thread.
                m_OnAutoTuningInProgressSwitcher = new WinFormContextSwitcher<IPerfTuneReader, bool>(this, new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IPerfTuneReader, bool>(_PerfTune_OnAutoTuningInProgress));
                m_Client.PerfTune.OnAutoTuningInProgress += new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IPerfTuneReader, bool>(m_OnAutoTuningInProgressSwitcher.OnEventFired);

                // Clear the list of active controls
                m_ActiveControls.Clear();
                m_ControlDescriptions.Clear();


                // Pages are tried in a fixed order: goal components, voltage limits, cooling, then
                // time frame. A page that fails to connect is left out, and the later pages move
                // up one place.
                m_AutoComponents = iptgAutoComponents.Connect(client);
                if (m_AutoComponents)
                {
                    m_ActiveControls.Add(iptgAutoComponents);
                    m_ControlDescriptions.Add(Resources.TooltipAutoTuneOverallGoal);
                }

                m_AutoVoltageLimits = iptgAutoVoltageLimits.Connect(client);
                if (m_AutoVoltageLimits)
                {
                    m_ActiveControls.Add(iptgAutoVoltageLimits);
                    m_ControlDescriptions.Add(Resources.DetailsAutoTuningLimits);
                }

                // Unlike the other pages, the cooling page reads the auto-tune input without
                // asking whether the server offers one.
                m_AutoCoolingFanOptions = (null != m_AutoTuneInput) && iptgAutoCoolingFanOptions.Connect(client);
                if (m_AutoCoolingFanOptions)
                {
                    m_ActiveControls.Add(iptgAutoCoolingFanOptions);
                    m_ControlDescriptions.Add(Resources.DetailsAutoTuningCooling);
                }

                m_AutoTasks = iptgAutoTasks.Connect(client);
                if (m_AutoTasks)
                {
                    m_ActiveControls.Add(iptgAutoTasks);
                    m_ControlDescriptions.Add(Resources.DetailsAutoTuningTimeframe);
                }

                // With no connected page, the wizard stays as it is and Connect returns false.
                if (0 < m_ActiveControls.Count)
                {
                    // The checkbox is bound to the server's AllowReboots value only after at least
                    // one page has connected.
                    iptgCheckBoxReduceReboots.Connect(client, m_AutoTuneInput.AllowReboots);

                    // Turn them all off
                    HideAll();

                    // Show the first control
                    ShowAutoControl(0);

                    // The bar runs from 1 to the number of pages. ShowAutoControl sets Value to
                    // the page index plus 1.
                    iptgProgressBarScreens.Maximum = m_ActiveControls.Count;
                }

                show_auto_tuningprogress = ShowCompletedAutoTuningProgress();

                // Calls the handler once with the current state, so a run already in progress when
                // Connect is called still shows the overlay and starts the monitor.
                _PerfTune_OnAutoTuningInProgress(m_Client.PerfTune, m_Client.PerfTune.AutoTuningInProgress);

                return m_AutoTasks ||
                       m_AutoVoltageLimits ||
                       m_AutoComponents ||
                       m_AutoCoolingFanOptions;
            }
            catch (Exception e)
            {
                // Any failure while hooking up is rethrown wrapped, with the original exception as
                // its inner exception.
                throw new Exception(Resources.ErrorAutoTuneConnectingToAutoTuneInterfaces, e);
            }
        }

        public IPTGAutoTuningProgress AutoTuningProgressScreen
        {
            get
            {
                return m_AutoTuningProgress;
            }
        }

        /// <summary>
        /// Returns true only when the auto-tuning registry key exists under the current user and
        /// its last-progress value is a non-empty byte array. A missing key or value gives false,
        /// and so does any exception, such as a value of another type failing the byte[] cast.
        /// </summary>
        public static bool ShowCompletedAutoTuningProgress()
        {
            bool show_auto_tuningprogress = false;

            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(Resources.RegistryKeyAutoTuning, false);
                if (null != regKey)
                {
                    byte[] progress_bytes = (byte[])regKey.GetValue(Resources.RegistryKeyNameLastAutoTuningProgress);
                    if ((null != progress_bytes) &&
                        (0 < progress_bytes.Length))
                    {
                        show_auto_tuningprogress = true;
                    }
                }
            }
            catch
            {
                show_auto_tuningprogress = false;
            }

            return show_auto_tuningprogress;
        }

        /// <summary>
        /// Runs on the UI thread through the context switcher. new_value is true when tuning has
        /// started and false when it has stopped.
        /// </summary>
        private void _PerfTune_OnAutoTuningInProgress(IPerfTuneReader sender, bool new_value)
        {
            lock (this)
            {
                // reconnect and display the auto tuning progress screen if we havn't already done so
                // or we are loading history
                if ((new_value && !m_AutoTuningProgress.Visible) || ShowCompletedAutoTuningProgress())
                {
                    m_AutoTuningProgress.Connect(m_Client);
                    m_AutoTuningProgress.Visible = true;
                    iptgButtonStart.LabelText = Resources.AutoTuneStopping;
                    iptgButtonStart.ToolTipText = Resources.TooltipAutoTuneStopping;
                    iptgButtonStart.Enabled = false;
                }

                if (new_value)
                {
                    // Start the monitor to monitor the system for hangs
                    try
                    {
                        // If either registry key is missing, OpenSubKey returns null and the call
                        // throws. The empty catch below then skips starting the monitor.
                        string monitor_path = (string)Registry.CurrentUser.OpenSubKey(Resources.RegistryKeyGuiLaunchMonitor).GetValue(Resources.RegistryNameGuiLaunchMonitorPath);
                        string monitor_polling_interval_msec = (string)Registry.CurrentUser.OpenSubKey(Resources.RegistryKeyGuiLaunchMonitor).GetValue(Resources.RegistryNameGuiLaunchMonitorPollingInterval);
                        if (monitor_path != null &&
                            monitor_polling_interval_msec != null)
                        {
                            StringBuilder arg = new StringBuilder();
                            // The monitor's arguments are this process's id, the polling interval
                            // in milliseconds and the command line that RestartPcInfo gives for
                            // restarting the GUI.
                            arg.AppendFormat(Resources.MonitorArgMonitor, Process.GetCurrentProcess().Id,monitor_polling_interval_msec,RestartPcInfo.ExePathWithArgs);
                            m_MonitorProcess = new Process();
                            m_MonitorProcess.StartInfo = new ProcessStartInfo(monitor_path, arg.ToString());
                            m_MonitorProcess.Start();
                        }
                    }
                    catch { }

                    // Polls every 1.5 seconds for the splash screen to close. The tick handler
                    // stops the timer and unsubscribes itself.
                    m_SplashTimer.Interval = 1500;
                    m_SplashTimer.Tick += new EventHandler(_SplashTimer_Tick);
                    m_SplashTimer.Start();
                }
                else
                {
                    // Kill the monitor process
                    if (null != m_MonitorProcess)
                    {
                        try
                        {
                            // Process.Kill throws InvalidOperationException when the process has
                            // already exited. That case is ignored, and the field is cleared
                            // either way.
                            m_MonitorProcess.Kill();
                        }
                        catch (InvalidOperationException) { }
                        m_MonitorProcess = null;
                    }

                    // Setting this does not require context switcher, it is already switched to GUI main thread
                    iptgButtonStart.LabelText = Resources.AutoTuneStart;
                    iptgButtonStart.ToolTipText = Resources.AutoTuneStart;
                    iptgButtonStart.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Once the splash screen is gone, the timer is stopped and this handler is removed, so the
        /// resume delay is reset at most once per timer start. The reset is sent only while the
        /// client is connected.
        /// </summary>
        private void _SplashTimer_Tick(object sender, EventArgs e)
        {
            if (!Program.SplashVisible() && null != m_SplashTimer)
            {
                m_SplashTimer.Stop();
                // Removing a new delegate works because delegates to the same method on the same
                // object compare equal.
                m_SplashTimer.Tick -= new EventHandler(this._SplashTimer_Tick);
                if (null != m_Client &&
                    null != m_Client.PerfTune &&
                    m_Client.IsConnected)
                {
                    m_Client.PerfTune.ResetAutoTuneResumeDelay();
                }
            }
        }

        /// <summary>
        /// Visibility changes can come from the in-progress handler and from HideAll.
        /// </summary>
        void _AutoTuningProgress_VisibleChanged(object sender, EventArgs e)
        {
            // synchronize this with its siblings
            lock (this)
            {
                if (m_AutoTuningProgress.Visible)
                {
                    m_AutoTuningProgress.BringToFront();
                }
                else
                {
                    m_AutoTuningProgress.SendToBack();
                }
            }
        }

        public void Disconnect()
        {
            try
            {
                if (null != m_Client && null != m_Client.PerfTune)
                {
                    try
                    {
                        // The inner try also covers Disconnect running before any Connect, when
                        // the switcher field is still null and building the delegate throws.
                        m_Client.PerfTune.OnAutoTuningInProgress -= new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IPerfTuneReader, bool>(m_OnAutoTuningInProgressSwitcher.OnEventFired);
                    }
                    catch { }                    
                }

                // Every page is told to disconnect, whether or not it connected.
                iptgAutoComponents.Disconnect();
                iptgAutoCoolingFanOptions.Disconnect();
                iptgAutoTasks.Disconnect();
                iptgAutoVoltageLimits.Disconnect();

                m_AutoTuningProgress.Disconnect();

                // Kill the monitor process
                if (null != m_MonitorProcess)
                {
                    try
                    {
                        m_MonitorProcess.Kill();
                    }
                    catch (InvalidOperationException) { }
                    m_MonitorProcess = null;
                }
            }
            catch (Exception e)
            {
                // Errors here are shown to the user in a popup and are not thrown on. Dispose also
                // runs this method.
                IPTGPopupMessageBox messagebox = new IPTGPopupMessageBox(Resources.ErrorAutoTuneDisconnectingFromAutoTuneInterfaces, e);
                messagebox.ShowDialog();
            }
        }
        /// <summary>
        /// Hides the progress overlay as well as every page. ShowAutoControl calls this before
        /// showing a different page.
        /// </summary>
        private void HideAll()
        {
            iptgAutoComponents.Visible = false;
            iptgAutoTasks.Visible = false;
            iptgAutoVoltageLimits.Visible = false;
            iptgAutoCoolingFanOptions.Visible = false;
            m_AutoTuningProgress.Visible = false;
        }

        /// <summary>
        /// Moves by Increment pages from the current one: 0 re-shows it, -1 goes back and +1 goes
        /// forward. At least one page must be active, or the list lookup below fails.
        /// </summary>
        private void ShowAutoControl(int Increment)
        {
            // For example, with 4 pages on index 2, Next gives index 3 and bar value 4. Start then
            // shows, Next hides and Back stays visible.
            m_ActiveControl += Increment;

            // Update progress bar
            iptgProgressBarScreens.Value = m_ActiveControl + 1;

            // Make sure the next screen is in range
            m_ActiveControl = m_ActiveControl >= m_ActiveControls.Count ? m_ActiveControls.Count - 1 : (0 > m_ActiveControl) ? 0 : m_ActiveControl;

            // The cast assumes every entry in m_ActiveControls is an IPTGUserControl, as Connect
            // adds them.
            IPTGUserControl ControlToShow = (IPTGUserControl)m_ActiveControls[m_ActiveControl];
            string Description = (string)m_ControlDescriptions[m_ActiveControl];

            // Check to see if the control is already visible
            if (!ControlToShow.Visible)
            {
                // If the page is already visible, its help text is left unchanged and nothing is
                // hidden.
                this.HideAll();
                m_RichTextBoxHelp.Text = Description;
                ControlToShow.Visible = true;
            }

            iptgButtonBack.Visible = (m_ActiveControl > 0);
            // Start is offered only on the last page, so every connected page is passed before
            // tuning can begin.
            iptgButtonStart.Visible = (m_ActiveControl == m_ActiveControls.Count - 1);
            iptgButtonNext.Visible = ((m_ActiveControl < m_ActiveControls.Count - 1) && (1 != m_ActiveControls.Count));
        }

        /// <summary>
        /// Reads the tuning start time, stored as a decimal string of DateTime binary form. A
        /// missing value gives DateTime.MinValue, and so does any error after it is shown in a
        /// popup.
        /// </summary>
        public DateTime GetStartDateTime()
        {
            // CreateSubKey opens the key and creates it if it is absent, so regKey is not null
            // when the value is read.
            RegistryKey regKey = null;
            string TimeStampString = null;

            try
            {
                // Hard to imagine this would not exist but just in case
                regKey = Registry.CurrentUser.CreateSubKey(Resources.RegistryKeyStatus);

                TimeStampString = (string)regKey.GetValue(Resources.RegistryValueAutoTuneTimeStamp);

                // DateTime.FromBinary reverses DateTime.ToBinary, so a parsed Int64 gives back
                // both the ticks and the kind.
                DateTime TimeStamp = (null == regKey || null == TimeStampString) ? DateTime.MinValue : DateTime.FromBinary(Convert.ToInt64(TimeStampString));
                return TimeStamp;
            }
            catch (Exception e)
            {
                IPTGPopupMessageBox messagebox = new IPTGPopupMessageBox(Resources.ErrorAutoTuneGettingTimeStamp, e);
                messagebox.ShowDialog();
            }
            return DateTime.MinValue;
        }

        private void iptgButtonStart_Click(object sender, EventArgs e)
        {
            // Nothing reaches the server unless the warning dialog returns OK.
            IPTGPopupAutoTuneWarning confirmform = new IPTGPopupAutoTuneWarning();
            if (DialogResult.OK != confirmform.ShowDialog())
            {
                return;
            }

            // Runs before the start or stop request is sent to the server.
            TaskScheduler.PrepareAppForRestartOnOsLoad();

            // Start/stop auto-tuning. If starting, the AutoTune thread will
            // immediately resume at its resume delay location, which is what
            // we want.
            m_Client.PerfTune.AutoTuneStartStop();
        }

        private void iptgButtonBack_Click(object sender, EventArgs e)
        {
            // ShowAutoControl keeps the index in range, and the Back button is hidden on the first
            // page anyway.
            ShowAutoControl(-1);
        }

        private void iptgButtonNext_Click(object sender, EventArgs e)
        {
            ShowAutoControl(1);
        }

        private void iptgButtonHelp_Click(object sender, EventArgs e)
        {
            // Opens the auto-tune topic in the help file whose presence the constructor checked.
            Help.ShowHelp(this, Resources.HelpPath, Resources.HelpAutoTune);
        }

    }
}
