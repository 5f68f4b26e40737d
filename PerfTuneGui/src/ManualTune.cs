/*
 * Hosts the manual tuning page, a user control that, once connected to a tuning client, shows one
 * sub-panel for each tuning category the service exposes. It mirrors the service's dirty flags
 * onto the Apply, Save to BIOS and Restart buttons, and tracks apply and commit transactions by ID
 * until the service reports them complete. Profiles are files under the user's documents folder.
 * Picking one in the combo box asks for confirmation, reads the file on a pool thread, then
 * returns to the UI thread through chained BeginInvoke steps that copy it into the proposed
 * values. Static helpers read and update a per-user registry value, under a shared lock, that
 * records why manual tuning should start next time. Connect must run before Apply, Save to BIOS,
 * Restart or Disconnect, since those use the interfaces and the transaction switcher it sets up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using Intel.PerfTune.Client;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;
using Intel.Utilities;

namespace PerfTuneGui
{
    /// <summary>
    /// The static members handle the start-reason registry value and the profile folder; the
    /// instance members drive the connected page.
    /// </summary>
    public class ManualTune : UserControl
    {
        /// <summary>
        /// Set in Connect and also exposed through Client; used when saving and loading profiles
        /// and disconnected before a restart.
        /// </summary>
        public PerfTuneClient m_Client;

        /// <summary>
        /// Cached by Connect; the restart handler reads its DirtyFlags to decide whether to prompt
        /// about unsaved values.
        /// </summary>
        private IManualTuneInput m_ManualTune;
        /// <summary>
        /// Cached by Connect; used to start apply and commit transactions and to subscribe to their
        /// completion event.
        /// </summary>
        private IPerfTuneInput m_PerfTune;
        private MainForm m_ParentForm;
        /// <summary>
        /// Category flags set by Connect: each is true when the service exposes that category and,
        /// for most, when the sub-control's own Connect succeeds; together they decide panel and
        /// edge visibility and Connect's return value.
        /// </summary>
        private bool m_ManualProcessor;
        private bool m_ManualVoltage;
        private bool m_ManualMemoryBasics;
        private bool m_ManualMemoryTiming;
        private bool m_ManualBus;
        private bool m_ManualCooling;
        /// <summary>
        /// Wrapper that calls OnDirty on this control's context when the dirty flags change;
        /// Connect creates it at most once, and Disconnect disposes it and sets it to null so the
        /// next Connect makes a fresh one.
        /// </summary>
        private ManualTuneInputEventHandlerWinForm m_OnDirty;
        /// <summary>
        /// Name currently selected in the profile combo box, or "" when none; kept in step by the
        /// ProfileName setter, the selection handler and RefreshProfileNames.
        /// </summary>
        private string m_CurrentProfile;
        /// <summary>
        /// Recorded right after InitializeComponent so ReattachProfileComboBox can put the combo
        /// box back after a host has moved it.
        /// </summary>
        private Point m_ProfileBoxLocation;
        /// <summary>
        /// Forwards transaction-complete events to _PerfTune_OnApplyCommitTransactionComplete on
        /// this control's thread; it is null before Connect and after Disconnect, which Apply and
        /// Save to BIOS check before starting a transaction.
        /// </summary>
        private WinFormContextSwitcher<IPerfTuneInput,IApplyCommitTransaction> m_WfcsApplyCommitTransactionComplete;
        /// <summary>
        /// Reset option chosen last time, preselected the next time the reset dialog opens.
        /// </summary>
        private ResetOperations m_LastResetOperation = ResetOperations.ResetAllAttempted;
        /// <summary>
        /// IDs of apply and commit transactions started here and not yet reported complete; the
        /// list is also the lock object shared by Apply, Save to BIOS and the completion handler,
        /// and the wait cursor stays until it is empty.
        /// </summary>
        private List<long> m_PendingApplyCommitTransactions = new List<long>();
        /// <summary>
        /// Copy of the RestartPC dirty bit taken in OnDirty; Dispose reads it through
        /// EnableRestartPcReason.
        /// </summary>
        private bool m_RestartPcRequired;
        /// <summary>
        /// The one open event-switching dialog, or null; read and written under TheLock.
        /// </summary>
        private IPTGPopupManualTuneProfileEvents m_PowerEvtSwitchingDialog;
        /// <summary>
        /// Profile last copied into the proposed values; Apply turns it into the applied name and
        /// then clears it.
        /// </summary>
        private string m_LoadedProfileName = "";
        /// <summary>
        /// Name shown by the popup after an apply completes; "" means the applied values were edits
        /// rather than a loaded profile.
        /// </summary>
        private string m_AppliedProfileName = "";

        /// <summary>
        /// Static lock that serializes registry reads and writes across instances and threads, and
        /// also guards the event-switching dialog field.
        /// </summary>
        private static object TheLock = new object();

        #region _LoadProfile
        /// <summary>
        /// State handed along the asynchronous profile-load chain: the read error, the enabled
        /// state of each control disabled during the load, and the deserialized profile.
        /// </summary>
        private class _LoadProfileInfo
        {
            public Exception Error;
            public Dictionary<Control, bool> Controls = new Dictionary<Control, bool>();
            public ManualTuneProfile SavedProfile = new ManualTuneProfile();
        }
        /// <summary>
        /// Signature used for each BeginInvoke step of the profile-load chain.
        /// </summary>
        private delegate void _DelegateLoadProfile(object obj);

        #endregion

        /// <summary>
        /// Stored in the registry as a DWORD. A lower value takes precedence in
        /// UpdateRegistryManualTuningStartup. Delete and Ignored are never stored as reasons:
        /// Delete asks for the value to be cleared, and Ignored is what a missing value reads as.
        /// </summary>
        public enum ManualTuningStartReasons
        {
            RestartPC = 0,
            Apply     = 1,
            SaveToBIOS= 2,
            Delete    = 3,
            Ignored   = 4,
        }

        /// <summary>
        /// Setting a non-empty name stores it and selects it in the combo box, which can raise
        /// SelectedIndexChanged and start a profile load, so callers that only want to show a name
        /// unhook the handler around the assignment; null or "" clears the selection and stores "".
        /// </summary>
        public string ProfileName
        {
            get
            {
                return m_CurrentProfile;
            }
            set
            {
                // m_CurrentProfile is assigned before SelectedItem, so the selection handler
                // already sees the new name if it runs.
                if (value != null && value != "")
                    this.iptgComboBoxProfile.ComboBox.SelectedItem = this.m_CurrentProfile = value;
                else
                {
                    this.iptgComboBoxProfile.ComboBox.SelectedIndex = -1;
                    this.m_CurrentProfile = "";
                }
            }
        }
        /// <summary>
        /// Summary of current and proposed values with units, connected to the client in Connect.
        /// </summary>
        private IPTGSummary iptgSummary;
        private ImageList imageListHelpButton;
        public PerfTuneClient Client { get { return m_Client; } set { m_Client = value; } }
        #region ManualTune
        /// <summary>
        /// Takes the parent form so the Monitor button can call back into it; category sub-controls
        /// stay hidden until Connect picks one to show.
        /// </summary>
        public ManualTune(MainForm MyParent)
        {
            // required to initialize all variables
            this.InitializeComponent();

            // Captured after layout has been applied, before any detach can move the combo box.
            this.m_ProfileBoxLocation = this.iptgComboBoxProfile.Location;
            // Hooked here rather than with the other handlers, and every programmatic selection
            // change below unhooks and rehooks it so that only a user's choice starts a load.
            this.iptgComboBoxProfile.SelectedIndexChanged += new System.EventHandler(this.iptgComboBoxProfile_SelectedIndexChanged);

            // The main action buttons share the large image list.
            this.iptgButtonApply            .imageListButtons       
            = this.iptgButtonResetAll       .imageListButtons       
            = this.iptgButtonRestartPC      .imageListButtons       
            = this.iptgButtonSaveToBios     .imageListButtons       
            = this.imageListButtons;

            // The profile and monitor buttons share the small image list.
            this.iptgButtonDelete           .imageListButtons       
            = this.iptgButtonMonitor        .imageListButtons       
            = this.iptgButtonSaveAs         .imageListButtons       
            = this.imageListSmallButtons;   
            
            this.iptgButtonHelp             .imageListButtons       = imageListHelpButton;

            this.m_ParentForm = MyParent;
            this.iptgManualBus.Visible              =
            this.iptgManualVoltage.Visible          = 
            this.iptgManualMemoryBasics.Visible     =
            this.iptgManualMemoryTiming.Visible     = 
            this.iptgManualProcessor.Visible        = false;
            // The help button appears only when the help file exists on disk.
            this.iptgButtonHelp.Visible = File.Exists(PerfTuneGui.Properties.Resources.HelpPath);

            this.iptgSummary.Columns = new IPTGSummaryLine.IPTGLabelDisplaySelectionEx[]
            {
                IPTGSummaryLine.IPTGLabelDisplaySelectionEx.CurrentValue,
                IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ProposedValue,
                IPTGSummaryLine.IPTGLabelDisplaySelectionEx.Units
            };
        }

        /// <summary>
        /// Write-only; Refresh repaints the button at once instead of waiting for the next paint
        /// message.
        /// </summary>
        public bool EnableMonitorButton
        {
            set
            {
                this.iptgButtonMonitor.Enabled = value;
                this.iptgButtonMonitor.Refresh();
            }
        }
        #endregion

        #region OnDirty()
        /// <summary>
        /// Each action button follows one dirty bit, and the matching context-menu item copies the
        /// button's state. For example, Dirty = ProposedValues | RestartPC enables Apply and
        /// Restart and disables Save to BIOS.
        /// </summary>
        public void OnDirty(IManualTuneInput input, DirtyFlags Dirty)
        {
            this.iptgButtonApply.Enabled = 0 != (DirtyFlags.ProposedValues & Dirty);
            this.contextMenuStripApply.Items["toolStripMenuItemApply"].Enabled = this.iptgButtonApply.Enabled;

            this.iptgButtonSaveToBios.Enabled = 0 != (DirtyFlags.StartingValues & Dirty);
            this.contextMenuStripApply.Items["saveToBIOSToolStripMenuItem"].Enabled = this.iptgButtonSaveToBios.Enabled;

            // The restart bit is also kept in m_RestartPcRequired so Dispose can still record a
            // restart reason after the page closes.
            this.m_RestartPcRequired =
                this.iptgButtonRestartPC.Enabled = 0 != (DirtyFlags.RestartPC & Dirty);
            this.contextMenuStripApply.Items["restartPCToolStripMenuItem"].Enabled = this.iptgButtonRestartPC.Enabled;
        }
        #endregion

        #region Connect
        /// <summary>
        /// Hides all category controls, connects each category the service offers, and returns true
        /// when at least one category is available. It returns false early when the client or its
        /// ManualTune interface is null, and wraps any exception in one carrying a localized
        /// message.
        /// </summary>
        public bool Connect(PerfTuneClient client)
        {
            this.HideAll();
            try
            {
                // The Monitor button is shown only when the hardware monitor exists and lists at
                // least one item.
                this.iptgButtonMonitor.Visible = (null != client.PerfTuneReadOnly.HardwareMonitor && 0 < client.PerfTuneReadOnly.HardwareMonitor.All.Count);
                this.Client = client;

                if (null == client || null == client.PerfTune || null == client.PerfTune.ManualTune)
                    return false;

                this.m_PerfTune = client.PerfTune;
                this.m_ManualTune = client.PerfTune.ManualTune;

                this.iptgSummary.Connect(client, null);
                // The switcher marshals the service event onto this control's thread before the
                // completion handler runs.
                this.m_WfcsApplyCommitTransactionComplete = new WinFormContextSwitcher<IPerfTuneInput, IApplyCommitTransaction>(this
                    , this._PerfTune_OnApplyCommitTransactionComplete);

                this.m_PerfTune.OnApplyCommitTransactionComplete += this.m_WfcsApplyCommitTransactionComplete.OnEventFired;

                // Processor counts only when the interface exists and the sub-control connects;
                // the chained assignment below keeps the flag and the panel visibility equal.
                this.m_ManualProcessor = null != client.PerfTune.ManualTune.Processor;
                if (this.m_ManualProcessor)
                    this.m_ManualProcessor = this.iptgManualProcessor.Connect(client);

                this.m_ManualProcessor = this.panelProcessor.Visible = this.m_ManualProcessor;

                this.m_ManualMemoryBasics = null != m_ManualTune.MemoryBasics;
                if (this.m_ManualMemoryBasics)
                    this.m_ManualMemoryBasics = this.iptgManualMemoryBasics.Connect(client);
                this.panelMemoryBasics.Visible = this.m_ManualMemoryBasics;

                // Voltage has no interface check here; the sub-control's Connect result alone
                // decides it.
                this.m_ManualVoltage = this.iptgManualVoltage.Connect(client);
                this.panelVoltage.Visible = this.m_ManualVoltage;

                this.m_ManualMemoryTiming = null != m_ManualTune.MemoryTiming;
                if (this.m_ManualMemoryTiming)
                    this.m_ManualMemoryTiming = this.iptgManualMemoryTiming.Connect(client);
                this.panelMemoryTiming.Visible = this.m_ManualMemoryTiming;

                // Bus counts when either the Bus interface or the processor's QpiMultiplier
                // exists; the sub-control's Connect result does not change the flag.
                this.m_ManualBus =
                    (null != m_ManualTune.Bus ||
                    (null != m_ManualTune.Processor && null != m_ManualTune.Processor.QpiMultiplier));
                if (this.m_ManualBus)
                    this.iptgManualBus.Connect(client);
                this.panelBus.Visible = this.m_ManualBus;

                // Cooling needs both the Thermals interface and its Mode.
                this.m_ManualCooling = null != m_ManualTune.Thermals && null != m_ManualTune.Thermals.Mode;
                if (this.m_ManualCooling)
                    this.m_ManualCooling = this.iptgManualCoolingAndThermals.Connect(client);
                this.panelCooling.Visible = this.m_ManualCooling;

                // Processor is the tab selected first.
                this.ShowAutoControl(this.iptgManualProcessor,
                    PerfTuneGui.Properties.Resources.DetailsManualTuningProcessor, this.buttonProcessor);

                // Each edge picture sits in one category panel and shows when any category after
                // it in the flow panel is available. With only Processor and Bus, edges 1 to 4
                // show and edge 5 hides.
                this.pictureBoxSubFormEdge1.Visible = this.m_ManualVoltage
                                                    || this.m_ManualMemoryBasics
                                                    || this.m_ManualMemoryTiming
                                                    || this.m_ManualBus
                                                    || this.m_ManualCooling
                                                    ;
                this.pictureBoxSubFormEdge2.Visible = this.m_ManualMemoryBasics
                                                    || this.m_ManualMemoryTiming
                                                    || this.m_ManualBus
                                                    || this.m_ManualCooling
                                                    ;
                this.pictureBoxSubFormEdge3.Visible = this.m_ManualMemoryTiming
                                                    || this.m_ManualBus
                                                    || this.m_ManualCooling
                                                    ;
                this.pictureBoxSubFormEdge4.Visible = this.m_ManualBus
                                                    || this.m_ManualCooling
                                                    ;
                this.pictureBoxSubFormEdge5.Visible = this.m_ManualCooling;

                // The event-switching button appears only when the service offers power event
                // switching.
                this.iptgButtonEventSwitching.Visible =
                    null != m_ManualTune.PowerEventSwitching;

                bool ret_val = m_ManualBus || m_ManualCooling || m_ManualMemoryBasics
                    || m_ManualMemoryTiming || m_ManualProcessor || m_ManualVoltage;

                // The dirty wrapper is made once per connection, and OnDirty is called right away
                // so the buttons match the current flags without waiting for a change event.
                if (ret_val && null == this.m_OnDirty)
                {
                    m_OnDirty = new ManualTuneInputEventHandlerWinForm(client, client.PerfTune.ManualTune,
                        OnDirty, this);
                    this.OnDirty(client.PerfTune.ManualTune, Client.PerfTune.ManualTune.DirtyFlags);
                }

                // Loads the profile names from disk into the combo box.
                this.RefreshProfileNames();
                return ret_val;
            }
            catch (Exception e)
            {
                throw new Exception(PerfTuneGui.Properties.Resources.ErrorManualTuneConnectingToManualTuneInterfaces, e);
            }
        }
        #endregion
        #region _PerfTune_OnApplyCommitTransactionComplete
        /// <summary>
        /// Runs on the UI thread through the switcher. It lists any failed properties in a popup,
        /// removes the finished ID, restores the cursor once no transactions remain, and for a
        /// successful apply started here shows the applied popup.
        /// </summary>
        private void _PerfTune_OnApplyCommitTransactionComplete(IPerfTuneInput sender, IApplyCommitTransaction new_value)
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information
                , "ManualTune._PerfTune_OnApplyCommitTransactionComplete()");
            lock (m_PendingApplyCommitTransactions)
            {
                if (0 < new_value.FailedValues.Count)
                {
                    // Each failed property name goes on its own line of the details text.
                    StringBuilder sb_info = new StringBuilder();
                    foreach (string failed_prop in new_value.FailedValues.Keys)
                        sb_info.AppendFormat("{0}{1}", failed_prop, "\r\n");

                    // The headline text differs for apply and commit and includes the failure
                    // count.
                    IPTGPopupMessageBox mbx = new IPTGPopupMessageBox(MessageBoxButtons.OK
                        , string.Format(new_value.IsApply
                            ? PerfTuneGui.Properties.Resources.ManualTune_ErrorApply
                            : PerfTuneGui.Properties.Resources.ManualTune_ErrorCommit
                            , new_value.FailedValues.Count)
                        , string.Format(PerfTuneGui.Properties.Resources.ManualTune_ErrorApplyCommitDetails, sb_info));
                    mbx.ShowDialog();
                }

                // Only an apply started here and fully done is reported as applied.
                bool applied_here = new_value.IsApply && 0 == new_value.FailedValues.Count
                    && this.m_PendingApplyCommitTransactions.Contains(new_value.TransactionID);

                // Remove returns false for IDs not started here, so events for other transactions
                // only affect the cursor check.
                this.m_PendingApplyCommitTransactions.Remove(new_value.TransactionID);
                // Other transactions are still running, so the wait cursor stays.
                if (0 < m_PendingApplyCommitTransactions.Count)
                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                        string.Format("Apply/Commit Transaction completed, but {0} transactions still pending.",
                        m_PendingApplyCommitTransactions.Count));
                else
                    this.Cursor = Cursors.Default;

                if (applied_here)
                {
                    // A loaded profile that was applied is reported as such, other edits as
                    // settings applied; each popup can be turned off under its own name.
                    IPTGPopup1 applied = ("" == this.m_AppliedProfileName)
                        ? new IPTGPopupManualTuneSettingsApplied() : new IPTGPopupProfileApplied();
                    // The label gets the profile name, or "" for the settings popup.
                    applied.labelProfileName.Text = this.m_AppliedProfileName;
                    // As used throughout this class, Notify tells whether a popup is still wanted
                    // under its key, and Notified records a "don't show again" choice under the
                    // same key.
                    if (applied.Notify(applied.Name))
                    {
                        applied.ShowDialog();
                        if (applied.iptgCheckBoxDontShowThisMessageAgain.Checked)
                            applied.Notified(applied.Name);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Reverses Connect: disposes the dirty wrapper, disconnects every sub-control and
        /// unsubscribes from transaction events. Any error is shown in a popup rather than
        /// rethrown.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (null != this.m_OnDirty)
                {
                    this.m_OnDirty.Dispose();
                    this.m_OnDirty = null;
                }

                this.iptgManualProcessor.Disconnect();
                this.iptgManualMemoryBasics.Disconnect();
                this.iptgManualVoltage.Disconnect();
                this.iptgManualMemoryTiming.Disconnect();
                this.iptgManualBus.Disconnect();
                this.iptgManualCoolingAndThermals.Disconnect();

                // Unsubscribes before disposing, so no late event reaches a disposed switcher.
                this.m_PerfTune.OnApplyCommitTransactionComplete -= m_WfcsApplyCommitTransactionComplete.OnEventFired;
                this.m_WfcsApplyCommitTransactionComplete.Dispose();
                this.m_WfcsApplyCommitTransactionComplete = null;
            }
            catch (Exception e)
            {
                IPTGPopupMessageBox mbx = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorManualTuneDisonnectingToManualTuneInterfaces, e);
                mbx.ShowDialog();
            }
        }
        #region HideAll()
        /// <summary>
        /// Gives every tab button its unselected colour and background and hides every category
        /// sub-control.
        /// </summary>
        private void HideAll()
        {
            this.buttonProcessor.ForeColor = Color.FromArgb(8, 96, 168);
            this.buttonMemoryBasics.ForeColor = Color.FromArgb(8, 96, 168);
            this.buttonVoltage.ForeColor = Color.FromArgb(8, 96, 168);
            this.buttonMemoryTiming.ForeColor = Color.FromArgb(8, 96, 168);
            this.buttonBus.ForeColor = Color.FromArgb(9, 96, 168);
            this.buttonCooling.ForeColor = Color.FromArgb(8, 96, 168);

            this.buttonProcessor.BackgroundImage = null;
            this.buttonProcessor.BackgroundImageLayout = ImageLayout.None;
            this.buttonMemoryBasics.BackgroundImage = null;
            this.buttonMemoryBasics.BackgroundImageLayout = ImageLayout.None;
            this.buttonVoltage.BackgroundImage = null;
            this.buttonVoltage.BackgroundImageLayout = ImageLayout.None;
            this.buttonMemoryTiming.BackgroundImage = null;
            this.buttonMemoryTiming.BackgroundImageLayout = ImageLayout.None;
            this.buttonBus.BackgroundImage = null;
            this.buttonBus.BackgroundImageLayout = ImageLayout.None;
            this.buttonCooling.BackgroundImage = null;
            this.buttonCooling.BackgroundImageLayout = ImageLayout.None;

            this.iptgManualProcessor.Visible = false;
            this.iptgManualMemoryBasics.Visible=false;
            this.iptgManualVoltage.Visible = false;
            this.iptgManualMemoryTiming.Visible = false;
            this.iptgManualBus.Visible = false;
            this.iptgManualCoolingAndThermals.Visible = false;

        }
        #endregion
        /// <summary>
        /// Does nothing when the control is already showing, so clicking the selected tab keeps the
        /// current view; otherwise it hides all categories and marks this tab as selected.
        /// </summary>
        private void ShowAutoControl(IPTGUserControl CurrentControl, string DetailsString, Button CurrentButton)
        {
            if (!CurrentControl.Visible)
            {
                HideAll();

                CurrentButton.BackgroundImageLayout = ImageLayout.Stretch;
                CurrentButton.BackgroundImage = PerfTuneGui.Properties.Resources.subTabSelected;
                CurrentControl.Visible = true;
                CurrentButton.ForeColor = Color.White;
            }
        }

        /// <summary>
        /// Asks each category control to redisplay its proposed value; it runs after a reset and
        /// after a profile load so the controls show what the service now proposes.
        /// </summary>
        private void _ResetInputControls()
        {
            this.iptgManualBus.ResetControl(IPTGUserControl.ResetControlOperations.ProposedValue);
            this.iptgManualCoolingAndThermals.ResetControl(IPTGUserControl.ResetControlOperations.ProposedValue);
            this.iptgManualMemoryBasics.ResetControl(IPTGUserControl.ResetControlOperations.ProposedValue);
            this.iptgManualMemoryTiming.ResetControl(IPTGUserControl.ResetControlOperations.ProposedValue);
            this.iptgManualProcessor.ResetControl(IPTGUserControl.ResetControlOperations.ProposedValue);
            this.iptgManualVoltage.ResetControl(IPTGUserControl.ResetControlOperations.ProposedValue);
        }

        /// <summary>
        /// Yes or OK resets the service's proposed values using the chosen option, remembers that
        /// option, refreshes the controls, and clears the profile selection without starting a
        /// load.
        /// </summary>
        private void iptgButtonResetAll_Click(object sender, EventArgs e)
        {
            IPTGPopupReset reset = new IPTGPopupReset();
            reset.ResetOperation = m_LastResetOperation;

            reset.ShowDialog();
            if (DialogResult.Yes == reset.DialogResult || DialogResult.OK == reset.DialogResult)
            {
                this.m_LastResetOperation = reset.ResetOperation;
                this.m_PerfTune.ManualTune.ResetProposedValue(reset.ResetOperation);
                this._ResetInputControls();

                this.iptgComboBoxProfile.SelectedIndexChanged -= iptgComboBoxProfile_SelectedIndexChanged;
                this.ProfileName = "";
                this.iptgComboBoxProfile.SelectedIndexChanged += iptgComboBoxProfile_SelectedIndexChanged;
            }
        }

        #region EnableRestartPcReason()
        /// <summary>
        /// Records RestartPC, the reason with the highest precedence, only while the last dirty
        /// flags still asked for a restart.
        /// </summary>
        public static void EnableRestartPcReason(ManualTune mt)
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                string.Format("Restart PC Button enabled = {0}", mt.m_RestartPcRequired));
            if (mt.m_RestartPcRequired)
                UpdateRegistryManualTuningStartup(ManualTuningStartReasons.RestartPC,
                    ManualTuningStartReasons.Ignored);
        }
        #endregion

        #region ClearManualTuneStartReason()
        /// <summary>
        /// Takes an object, so it fits callback-style callers, and casts it back to the enum. The
        /// stored value is cleared when the argument is at or below it: with Apply (1), a stored
        /// RestartPC (0) is kept, while Apply (1) or SaveToBIOS (2) is removed.
        /// </summary>
        public static void ClearManualTuneStartReason(object manual_tuning_start_reasons_arg)
        {
            ManualTuningStartReasons manual_tuning_start_reasons =
                (ManualTuningStartReasons)manual_tuning_start_reasons_arg;
            UpdateRegistryManualTuningStartup(ManualTuningStartReasons.Delete,
                manual_tuning_start_reasons);
        }
        #endregion

        /// <summary>
        /// Records the Apply start reason, then under the transaction lock asks the service to
        /// apply. A negative ID leaves all state unchanged. It throws InvalidOperationException
        /// when not connected.
        /// </summary>
        public void Apply()
        {
            ManualTune.UpdateRegistryManualTuningStartup(ManualTuningStartReasons.Apply,
                ManualTuningStartReasons.Ignored);
            lock(m_PendingApplyCommitTransactions)
            {
                if (null == this.m_WfcsApplyCommitTransactionComplete)
                    throw new InvalidOperationException("Cannot Apply if m_WfcsApplyCommitTransactionComplete is null.");

                // Adding the ID under the lock the completion handler also takes keeps that
                // handler's lookup from interleaving with the add.
                long trans_id = m_PerfTune.ApplyManualTune();
                if (0 <= trans_id)
                {
                    // A profile loaded into the proposed values and still selected is what this
                    // apply puts in place.
                    this.m_AppliedProfileName = (this.m_LoadedProfileName == ProfileName) ? this.m_LoadedProfileName : "";
                    // Cleared so that a later apply of plain edits reports settings applied rather
                    // than this profile. For example, loading "A" and applying reports "A";
                    // editing and applying again reports settings.
                    this.m_LoadedProfileName = "";
                    // The selection is cleared with the handler unhooked, so no profile load
                    // starts.
                    this.iptgComboBoxProfile.SelectedIndexChanged -= this.iptgComboBoxProfile_SelectedIndexChanged;
                    ProfileName = "";
                    this.iptgComboBoxProfile.SelectedIndexChanged += this.iptgComboBoxProfile_SelectedIndexChanged;

                    this.Cursor = Cursors.WaitCursor;
                    this.m_PendingApplyCommitTransactions.Add(trans_id);
                }
            }
        }

        private void iptgButtonApply_Click(object sender, EventArgs e)
        {
            this.Apply();
        }

        /// <summary>
        /// Records the SaveToBIOS start reason, shows the confirmation unless it was suppressed,
        /// and on OK starts a commit transaction tracked like an apply.
        /// </summary>
        private void iptgButtonSaveToBios_Click(object sender, EventArgs e)
        {
            ManualTune.UpdateRegistryManualTuningStartup(ManualTuningStartReasons.SaveToBIOS,
                ManualTuningStartReasons.Ignored);

            IPTGPopupManualTuneSaveToBios save = new IPTGPopupManualTuneSaveToBios();
            // Defaults to OK so that a suppressed confirmation still goes ahead with the commit.
            DialogResult dr = DialogResult.OK;
            if (save.Notify(PerfTuneGui.Properties.Resources.SaveToBiosRegistryKey))
            {
                dr = save.ShowDialog(this);
                // The "don't show again" choice is kept only when the user confirmed.
                if (DialogResult.OK == dr && save.iptgCheckBoxDontShowThisMessageAgain.Checked)
                    save.Notified(PerfTuneGui.Properties.Resources.SaveToBiosRegistryKey);
            }

            lock(m_PendingApplyCommitTransactions)
            {
                if (DialogResult.OK == dr)
                {
                    if (null == this.m_WfcsApplyCommitTransactionComplete)
                        throw new InvalidOperationException("Cannot Apply if m_WfcsApplyCommitTransactionComplete is null.");

                    long trans_id = m_PerfTune.CommitManualTune();
                    if (0 <= trans_id)
                    {
                        // After a commit starts, the restart menu item is enabled whatever the
                        // dirty flags say.
                        this.contextMenuStripApply.Items["restartPCToolStripMenuItem"].Enabled = true;
                        this.iptgComboBoxProfile.SelectedIndexChanged -= this.iptgComboBoxProfile_SelectedIndexChanged;
                        ProfileName = "";
                        this.iptgComboBoxProfile.SelectedIndexChanged += this.iptgComboBoxProfile_SelectedIndexChanged;

                        this.Cursor = Cursors.WaitCursor;
                        this.m_PendingApplyCommitTransactions.Add(trans_id);
                    }
                }
            }
        }

        /// <summary>
        /// Each tab handler shows its category sub-control through ShowAutoControl.
        /// </summary>
        private void buttonProcessor_Click(object sender, EventArgs e)
        {
            ShowAutoControl(this.iptgManualProcessor, PerfTuneGui.Properties.Resources.DetailsManualTuningProcessor, this.buttonProcessor);
        }

        private void buttonMemoryBasics_Click(object sender, EventArgs e)
        {
            ShowAutoControl(this.iptgManualMemoryBasics, PerfTuneGui.Properties.Resources.DetailsManualTuningMemory, this.buttonMemoryBasics);
        }
        private void buttonMemoryTiming_Click(object sender, EventArgs e)
        {
            ShowAutoControl(this.iptgManualMemoryTiming, PerfTuneGui.Properties.Resources.DetailsManualTuningMemoryTiming, this.buttonMemoryTiming);
        }

        private void buttonBus_Click(object sender, EventArgs e)
        {
            ShowAutoControl(this.iptgManualBus, PerfTuneGui.Properties.Resources.DetailsManualTuningBus, this.buttonBus);
        }

        private void buttonVoltage_Click(object sender, EventArgs e)
        {
            ShowAutoControl(this.iptgManualVoltage, PerfTuneGui.Properties.Resources.DetailsAutoTuningCooling, this.buttonVoltage);
        }

        private void buttonCooling_Click(object sender, EventArgs e)
        {
            ShowAutoControl(this.iptgManualCoolingAndThermals, PerfTuneGui.Properties.Resources.DetailsAutoTuningCooling, this.buttonCooling);
        }

        /// <summary>
        /// Opens the help file at the manual tuning topic.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, PerfTuneGui.Properties.Resources.HelpPath, PerfTuneGui.Properties.Resources.HelpManual);
        }

        /// <summary>
        /// Forwards to the parent form; does nothing without one.
        /// </summary>
        private void iptgButtonMonitor_Click(object sender, EventArgs e)
        {
            if (null != m_ParentForm)
                m_ParentForm.MonitorHardware();
        }

        /// <summary>
        /// The unsaved-changes prompt appears when proposed values have not been applied yet.
        /// Answering No cancels the restart.
        /// </summary>
        private void iptgButtonRestartPC_Click(object sender, EventArgs e)
        {
            // The start reason is recorded before anything can fail or return.
            ManualTune.UpdateRegistryManualTuningStartup(ManualTuningStartReasons.RestartPC,
                ManualTuningStartReasons.Ignored);
            try
            {
                // Unapplied proposed values bring up a prompt; No cancels the restart and any
                // other answer starts an apply first. Apply returns once the transaction is
                // started, and the restart continues without waiting for it.
                if (0 != (DirtyFlags.ProposedValues & this.m_ManualTune.DirtyFlags))
                {
                    IPTGPopupManualTuneUnsavedChanges unsaved = new IPTGPopupManualTuneUnsavedChanges();
                    if (DialogResult.No == unsaved.ShowDialog())
                        return;
                    this.Apply();
                }

                // Order matters: schedule the app to run at OS load, disconnect from the service,
                // adjust the process token for shutdown, request the reboot, then exit.
                TaskScheduler.PrepareAppForRestartOnOsLoad();
                m_Client.Disconnect();
                Intel.Utilities.Shutdown.ModifyAccessTokenForShutdown();
                Intel.Utilities.Shutdown.Reboot();
                Application.Exit();
            }
            catch (Exception ex)
            {
                // Any failure along the way is shown and the application keeps running.
                IPTGPopupMessageBox mbx = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorManualTuneRestartPC, ex);
                mbx.ShowDialog();
            }
        }

        /// <summary>
        /// Opens or creates the per-user key and reads the stored reason, which is Ignored when
        /// missing. Delete removes the value when precedence_reason is at or below the stored one.
        /// Another reason is written when nothing real is stored, or when it outranks (is lower
        /// than) the stored one. For example, stored Apply (1) is replaced by RestartPC (0), but
        /// stored RestartPC is kept when SaveToBIOS (2) arrives. Failures are logged and not
        /// rethrown.
        /// </summary>
        public static void UpdateRegistryManualTuningStartup(ManualTuningStartReasons reason, ManualTuningStartReasons precedence_reason)
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                string.Format("UpdateRegistryManualTuningStartup(reason={0}, precedence_reason={1}) : ENTER",
                reason, precedence_reason));
            try
            {
                lock (TheLock)
                {
                    // CreateSubKey opens the key for writing, creating it when absent.
                    RegistryKey reg_key = Registry.CurrentUser.CreateSubKey(PerfTuneGui.Properties.Resources.RegistryKeyManualTuning);
                    if (null != reg_key)
                    {
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                            string.Format("UpdateRegistryManualTuningStartup : open_success={0}", reg_key.Name));
                        // A stored value that is not an int makes this cast throw, and the catch
                        // below logs it.
                        ManualTuningStartReasons old_reason = (ManualTuningStartReasons) (int) reg_key.GetValue(
                            PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded, (int) ManualTuningStartReasons.Ignored);
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                            string.Format("UpdateRegistryManualTuningStartup : name={0} value={1}",
                            PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded, old_reason));
                        if (ManualTuningStartReasons.Delete == reason)
                        {
                            if (precedence_reason <= old_reason)
                            {
                                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                                    string.Format("UpdateRegistryManualTuningStartup : clearing={0}",
                                    PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded));
                                // Passing false makes DeleteValue quietly do nothing when the
                                // value is already gone.
                                reg_key.DeleteValue(PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded, false);
                            }
                        }
                        else if ((ManualTuningStartReasons.Delete <= old_reason 
                            && ManualTuningStartReasons.Delete > reason)
                            || (ManualTuningStartReasons.Delete > old_reason && reason < old_reason))
                        {
                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                                    string.Format("UpdateRegistryManualTuningStartup : overwrite={0} old={1} new={2}",
                                    PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded, old_reason, reason));
                            // Reached only for a reason of RestartPC, Apply or SaveToBIOS, because
                            // both branches require reason < Delete.
                            reg_key.SetValue(PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded, reason, RegistryValueKind.DWord);
                        }
                        // Flush writes the change to disk now, before a possible reboot.
                        reg_key.Flush();
                    }
                    else
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                            string.Format("UpdateRegistryManualTuningStartup : open_fail={0}",
                            PerfTuneGui.Properties.Resources.RegistryKeyManualTuning));
                }
            }
            catch (Exception e)
            {
                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                    string.Format("Error updating registry: {0}", 
                    PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded), e);
                IPTGPopupMessageBox mbx = new IPTGPopupMessageBox("Error updating registry: {0}", e);
            }
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                string.Format("UpdateRegistryManualTuningStartup(reason={0}, precedence_reason={1}) : EXIT",
                reason, precedence_reason));
        }
        
        /// <summary>
        /// why this manual tuning dialog starting up? used to decide if 
        /// this was startup (PC bootup after save to BIOS) and the way to get 
        /// the registry resume key cleared up.
        /// </summary>
        /// <returns>as described</returns>
        public static ManualTuningStartReasons GetManualTuningStartReason(bool clear_flag)
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                string.Format("ShowManualTuning(clear_flag={0}) : ENTER", clear_flag));
            // Ignored is returned when the key is missing or reading fails.
            ManualTuningStartReasons retval = ManualTuningStartReasons.Ignored;
            try
            {
                lock (TheLock)
                {
                    // Opened writable so the value can be deleted; unlike CreateSubKey this
                    // returns null rather than creating a missing key.
                    RegistryKey reg_key = Registry.CurrentUser.OpenSubKey(PerfTuneGui.Properties.Resources.RegistryKeyManualTuning, true);
                    if (null != reg_key)
                    {
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                            string.Format("ShowManualTuning : open_success={0}", reg_key.Name));
                        retval = (ManualTuningStartReasons) (int) reg_key.GetValue(
                            PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded, (int) ManualTuningStartReasons.Ignored);
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                            string.Format("ShowManualTuning : name={0} value={1}", 
                            PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded, retval));
                        // With clear_flag the value is removed after reading, so the next start
                        // does not see the same reason again.
                        if (clear_flag)
                        {
                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                                string.Format("ShowManualTuning : clearing={0}", 
                                PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded));
                            reg_key.DeleteValue(PerfTuneGui.Properties.Resources.RegistryKeyNameManualTuneStartNeeded, false);
                        }
                        reg_key.Flush();
                    }
                    else
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                            string.Format("ShowManualTuning : open_fail={0}", 
                            PerfTuneGui.Properties.Resources.RegistryKeyManualTuning));
                }
            }
            catch
            {
                retval= ManualTuningStartReasons.Ignored;
            }
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                string.Format("ShowManualTuning(retval={0}) : EXIT", retval));
            return retval;
        }

        /// <summary>
        /// Builds the path as the user's documents folder plus the profile folder name and creates
        /// it when missing. On failure it shows a popup and still returns the path.
        /// </summary>
        public static string GetProfileFolder()
        {
            string ProfilesFolderName = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                + PerfTuneGui.Properties.Resources.PathDelimiter + PerfTuneGui.Properties.Resources.DirectoryNameManualTuningProfiles;
            try
            {
                Directory.CreateDirectory(ProfilesFolderName);
                return ProfilesFolderName;
            }
            catch (Exception e)
            {
                IPTGPopupMessageBox exc = new IPTGPopupMessageBox(
                    PerfTuneGui.Properties.Resources.ErrorConstructingProfileFolderName, e);
                exc.ShowDialog();
            }
            return ProfilesFolderName;
        }

        /// <summary>
        /// Lists the files matching the profile pattern in the folder and all its subfolders, and
        /// strips the folder and the extension text from each. The same name can appear more than
        /// once when it exists in several subfolders. On error a popup is shown and the names
        /// gathered so far are returned.
        /// </summary>
        public ArrayList GetProfileNames()
        {
            ArrayList ret_val = new ArrayList();
            try
            {
                string[] ProfileFiles = Directory.GetFiles(
                    GetProfileFolder(), PerfTuneGui.Properties.Resources.ProfileSearchPattern, SearchOption.AllDirectories);

				foreach (string a_path in ProfileFiles )
				{
				    string path_without_ext = a_path.Replace(PerfTuneGui.Properties.Resources.ProfileExtension, "");
				    // Keeps the text after the last delimiter; for a file Fast plus the extension
				    // inside a subfolder, this gives Fast.
				    ret_val.Add(path_without_ext.Substring(
				        path_without_ext.LastIndexOf(PerfTuneGui.Properties.Resources.PathDelimiter) + 1));
				}
			}
            catch (Exception e)
            {
                IPTGPopupMessageBox exc = new IPTGPopupMessageBox(
                    PerfTuneGui.Properties.Resources.ErrorReadingProfileNames, e);
                exc.ShowDialog();
            }
            return ret_val;
        }

        /// <summary>
        /// Reloads the combo box from disk while keeping the selection, and returns the combo box
        /// so callers that host it elsewhere can use it.
        /// </summary>
        public IPTGComboBox RefreshProfileNames()
        {
            ArrayList q = GetProfileNames();
            // Read before Items.Clear, which drops the selection.
            this.m_CurrentProfile = (string)this.iptgComboBoxProfile.ComboBox.SelectedItem;

            this.iptgComboBoxProfile.ComboBox.Items.Clear();
            foreach (string x in q)
                this.iptgComboBoxProfile.ComboBox.Items.Add(x);

            //------------------------------------
            // any available profiles?
            this.iptgComboBoxProfile.ComboBox.SelectedIndex = -1;
            this.iptgComboBoxProfile.ComboBox.Text = "";
            // With no profiles, the combo box is disabled and shows a single placeholder item,
            // selected with the handler unhooked so it never starts a load.
            this.iptgComboBoxProfile.Enabled = 0 < this.iptgComboBoxProfile.ComboBox.Items.Count;
            if (!this.iptgComboBoxProfile.Enabled)
            {
                this.iptgComboBoxProfile.SelectedIndexChanged -= new System.EventHandler(this.iptgComboBoxProfile_SelectedIndexChanged);
                this.iptgComboBoxProfile.ComboBox.Items.Add(PerfTuneGui.Properties.Resources.NoProfilesAvailable);
                this.iptgComboBoxProfile.ComboBox.SelectedIndex = 0;
                this.iptgComboBoxProfile.SelectedIndexChanged += new System.EventHandler(this.iptgComboBoxProfile_SelectedIndexChanged);
            }

            // The earlier selection is restored only if that name is still on disk, again with the
            // handler unhooked.
            if (null != this.m_CurrentProfile && "" != m_CurrentProfile)
            {
                if (this.iptgComboBoxProfile.ComboBox.Items.Contains(this.m_CurrentProfile))
                {
                    this.iptgComboBoxProfile.SelectedIndexChanged -= new System.EventHandler(this.iptgComboBoxProfile_SelectedIndexChanged);
                    this.iptgComboBoxProfile.ComboBox.SelectedItem = this.m_CurrentProfile;
                    this.iptgComboBoxProfile.SelectedIndexChanged += new System.EventHandler(this.iptgComboBoxProfile_SelectedIndexChanged);
                }
            }
            this.iptgButtonDelete.Enabled = 0 < this.iptgComboBoxProfile.ComboBox.Items.Count;
            return this.iptgComboBoxProfile;
        }

        /// <summary>
        /// Offers the existing names, rejects a blank or whitespace-only name, copies the service's
        /// read-only manual tune input with source CurrentDefault into a new profile, and saves it
        /// in the top-level profile folder. It then selects the new name without loading it.
        /// </summary>
        private void iptgButtonSaveAs_Click(object sender, EventArgs e)
        {
            IPTGPopupProfileSaveAs save = new IPTGPopupProfileSaveAs();

            ArrayList q = GetProfileNames();
            save.listBoxProfiles.Items.Clear();
            foreach (string x in q)
                save.listBoxProfiles.Items.Add(x);

            if (DialogResult.OK != save.ShowDialog())
                return;

            // The name is trimmed for this check and for the file name.
            if (0 == save.textBoxProfileName.Text.Trim().Length)
            {
                IPTGPopupMessageBox mbx = new IPTGPopupMessageBox(
                    PerfTuneGui.Properties.Resources.ErrorInvalidProfileName,
                    PerfTuneGui.Properties.Resources.ErrorDetailInvalidProfileName);
                mbx.ShowDialog();
                return;
            }

            try
            {
                ManualTuneProfile profile = new ManualTuneProfile();
                string directory = GetProfileFolder();
                string path = directory + PerfTuneGui.Properties.Resources.PathDelimiter
                    + save.textBoxProfileName.Text.Trim() + PerfTuneGui.Properties.Resources.ProfileExtension;
                profile.CopyInputFromEx(this.m_Client.PerfTuneReadOnly.ManualTune,
                    global::Intel.PerfTune.Profile.ProfileSource.CurrentDefault);
                profile.SaveProfile(path);

                this.RefreshProfileNames();
                this.iptgComboBoxProfile.SelectedIndexChanged -= new System.EventHandler(this.iptgComboBoxProfile_SelectedIndexChanged);
                this.ProfileName = save.textBoxProfileName.Text;
                this.iptgComboBoxProfile.SelectedIndexChanged += new System.EventHandler(this.iptgComboBoxProfile_SelectedIndexChanged);
            }
            catch (Exception f)
            {
                IPTGPopupMessageBox exc = new IPTGPopupMessageBox(
                    PerfTuneGui.Properties.Resources.ErrorManualTuneSavingProfile, f);
                exc.ShowDialog();
            }
        }

        /// <summary>
        /// Deletes every profile file whose name is not in the dialog's keep list, including files
        /// in subfolders. Errors on a single file are ignored so the rest still go. If the selected
        /// profile was removed, the selection is cleared and the list reloaded.
        /// </summary>
        private void iptgButtonDelete_Click(object sender, EventArgs e)
        {
            IPTGPopupDelete del = new IPTGPopupDelete(this.GetProfileNames().ToArray());
            del.ShowDialog();
            if (DialogResult.OK == del.DialogResult)
            {
                List<string> profile_names_to_keep = del.RemainingProfiles;
                string[] ProfileFiles = Directory.GetFiles(GetProfileFolder(), PerfTuneGui.Properties.Resources.ProfileSearchPattern, SearchOption.AllDirectories);
                Dictionary<string, string> ProfilesAvailable = new Dictionary<string, string>();
                // Extra files for the power-event folders are deleted from the application
                // directory.
                string directory = DirectoryLookup.ApplicationDirectory();

				foreach (string path in ProfileFiles)
				{
				    string path_without_ext = path.Replace(PerfTuneGui.Properties.Resources.ProfileExtension, "");
				    // Keyed by file: the same name may stand in the folder and in a subfolder.
				    ProfilesAvailable.Add(path, path_without_ext.Substring(
				        path_without_ext.LastIndexOf(PerfTuneGui.Properties.Resources.PathDelimiter) + 1));
				}

                foreach (string path in ProfilesAvailable.Keys)
                {
                    if (!profile_names_to_keep.Contains(ProfilesAvailable[path]))
                    {
                        try
                        {
                            // A profile in a subfolder named ac, battery, dock or undock also has
                            // the application directory file of that folder's name plus the
                            // extension deleted before the profile file itself.
                            DirectoryInfo dir = Directory.GetParent(path);
                            if (dir.Name == "ac")
                            {
                                File.Delete(directory + "ac" + PerfTuneGui.Properties.Resources.ProfileExtension);
                            }
                            else if (dir.Name == "battery")
                            {
                                File.Delete(directory + "battery" + PerfTuneGui.Properties.Resources.ProfileExtension);
                            }
                            else if (dir.Name == "dock")
                            {
                                File.Delete(directory + "dock" + PerfTuneGui.Properties.Resources.ProfileExtension);
                            }
                            else if (dir.Name == "undock")
                            {
                                File.Delete(directory + "undock" + PerfTuneGui.Properties.Resources.ProfileExtension);
                            }
                            File.Delete(path);
                        }
                        catch
                        { }
                    }
                }
                // Only a removed selection needs the combo box cleared; otherwise the stale list
                // is left until the next refresh or dropdown.
                if (!profile_names_to_keep.Contains(this.ProfileName))
                {
                    this.iptgComboBoxProfile.ComboBox.SelectedIndex = -1;
                    this.RefreshProfileNames();
                }
            }
        }

        /// <summary>
        /// Loads the selected name from the top-level folder and copies it into the service on the
        /// calling thread, then shows the loaded popup; the combo box selection handler uses the
        /// asynchronous chain below instead.
        /// </summary>
        public void LoadProfile()
        {
            try
            {
                string path = GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName
                    + PerfTuneGui.Properties.Resources.ProfileExtension;
                ManualTuneProfile profile = new ManualTuneProfile();
                profile.LoadProfile(path);
                this.m_Client.PerfTune.ManualTune.CopyInputFrom(profile, false);
            }
            catch (Exception f)
            {
                IPTGPopupMessageBox exc = new IPTGPopupMessageBox(
                    PerfTuneGui.Properties.Resources.ErrorManualTuneLoadingProfile, f);
                exc.ShowDialog();
                return;
            }

            IPTGPopupProfileLoaded loaded = new IPTGPopupProfileLoaded();
            // The stored name comes from the combo box's current item.
            this.ProfileName = this.iptgComboBoxProfile.ComboBox.SelectedItem.ToString();
            this.m_LoadedProfileName = this.ProfileName;
            if(loaded.Notify(PerfTuneGui.Properties.Resources.ProfileLoadedNotification))
            {
                loaded.labelProfileName.Text = ProfileName;
                loaded.ShowDialog();
                if(loaded.iptgCheckBoxDontShowThisMessageAgain.Checked)
                    loaded.Notified(PerfTuneGui.Properties.Resources.ProfileLoadedNotification);
            }
        }

        /// <summary>
        /// Starts a load by selecting the name in the combo box, which fires the selection handler;
        /// it does nothing when that name is already selected.
        /// </summary>
        public void LoadProfile(string ProfileName)
        {
            if (ProfileName == this.iptgComboBoxProfile.ComboBox.SelectedItem.ToString())
                return;
            this.iptgComboBoxProfile.ComboBox.SelectedItem = ProfileName;
        }

        /// <summary>
        /// A null selection clears the current name. Otherwise the user confirms unless the prompt
        /// was suppressed. Declining restores the previous selection without loading, and accepting
        /// disables the action controls and reads the file on a pool thread.
        /// </summary>
        private void iptgComboBoxProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (null == this.iptgComboBoxProfile.ComboBox.SelectedItem)
            {
                this.m_CurrentProfile = "";
                return;
            }

            // Kept so a declined prompt can put the previous name back.
            string previous_profile = m_CurrentProfile;
            m_CurrentProfile = this.iptgComboBoxProfile.ComboBox.SelectedItem.ToString();

            IPTGPopupProfileLoad load = new IPTGPopupProfileLoad();
            if (load.Notify(PerfTuneGui.Properties.Resources.LoadProfileNotification))
            {
                load.labelProfileName.Text = this.iptgComboBoxProfile.ComboBox.SelectedItem.ToString();

                if (DialogResult.Yes != load.ShowDialog())
                {
                    this.iptgComboBoxProfile.SelectedIndexChanged -= this.iptgComboBoxProfile_SelectedIndexChanged;
                    this.ProfileName = previous_profile;
                    this.iptgComboBoxProfile.SelectedIndexChanged += this.iptgComboBoxProfile_SelectedIndexChanged;
                    return;
                }
                if (load.iptgCheckBoxDontShowThisMessageAgain.Checked)
                    load.Notified(PerfTuneGui.Properties.Resources.LoadProfileNotification);
            }

            // The action buttons and the combo box stay disabled until the read finishes, so no
            // reset, apply or second load can overlap it.
            _LoadProfileInfo load_profile_info = new _LoadProfileInfo();
            _LoadProfileRememberDisableControl(load_profile_info.Controls, this.iptgButtonResetAll);
            _LoadProfileRememberDisableControl(load_profile_info.Controls, this.iptgButtonApply);
            _LoadProfileRememberDisableControl(load_profile_info.Controls, this.iptgButtonSaveToBios);
            _LoadProfileRememberDisableControl(load_profile_info.Controls, this.iptgButtonRestartPC);
            _LoadProfileRememberDisableControl(load_profile_info.Controls, this.iptgComboBoxProfile);
            _LoadProfileRememberDisableControl(load_profile_info.Controls, this.iptgButtonSaveAs);
            _LoadProfileRememberDisableControl(load_profile_info.Controls, this.iptgButtonDelete);
            // The file is read off the UI thread.
            ThreadPool.QueueUserWorkItem(_LoadProfileEx, load_profile_info);
        }
        /// <summary>
        /// Records the current enabled state before disabling the control; Dictionary.Add would
        /// throw if one control were added twice, and each is added once here.
        /// </summary>
        private void _LoadProfileRememberDisableControl(Dictionary<Control,bool> controls, Control control)
        {
            controls.Add(control, control.Enabled);
            control.Enabled = false;
        }
        /// <summary>
        /// Runs on a pool thread and resolves the path by trying the top-level folder first, then
        /// the dock, undock, ac and battery subfolders in that order. When none exists the
        /// top-level path is used, so the load error is captured. Any exception is stored rather
        /// than thrown, and the next step is always posted back to the UI thread so the controls
        /// get re-enabled.
        /// </summary>
        private void _LoadProfileEx(object loadprofileinfo)
        {
            _LoadProfileInfo load_profile_info = (_LoadProfileInfo)loadprofileinfo;
            try
            {
                string path = GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName
                    + PerfTuneGui.Properties.Resources.ProfileExtension;
                if (!File.Exists(GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName
                    + PerfTuneGui.Properties.Resources.ProfileExtension))
                {
                    if (File.Exists(GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + "dock"
                        + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName + PerfTuneGui.Properties.Resources.ProfileExtension))
                    {
                        path = GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + "dock"
                            + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName + PerfTuneGui.Properties.Resources.ProfileExtension;
                    }
                    else if (File.Exists(GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + "undock"
                        + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName + PerfTuneGui.Properties.Resources.ProfileExtension))
                    {
                        path = GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + "undock"
                            + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName + PerfTuneGui.Properties.Resources.ProfileExtension;                    
                    }
                    else if (File.Exists(GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + "ac"
                        + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName + PerfTuneGui.Properties.Resources.ProfileExtension))
                    {
                        path = GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + "ac"
                            + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName + PerfTuneGui.Properties.Resources.ProfileExtension;
                    }
                    else if (File.Exists(GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + "battery"
                        + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName + PerfTuneGui.Properties.Resources.ProfileExtension))
                    {
                        path = GetProfileFolder() + PerfTuneGui.Properties.Resources.PathDelimiter + "battery"
                            + PerfTuneGui.Properties.Resources.PathDelimiter + ProfileName + PerfTuneGui.Properties.Resources.ProfileExtension;
                    }
                }
                load_profile_info.SavedProfile.LoadProfile(path);
            }
            catch (Exception f)
            {
                load_profile_info.Error = f;
            }
            // BeginInvoke posts the next step to this control's UI thread and returns without
            // waiting.
            this.BeginInvoke((_DelegateLoadProfile) _LoadProfileOnDeserialized, new object[] {load_profile_info});
        }
        /// <summary>
        /// On the UI thread: restores the saved enabled states, then reports the load error or
        /// queues the copy into the service.
        /// </summary>
        private void _LoadProfileOnDeserialized(object loadprofileinfo)
        {
            _LoadProfileInfo load_profile_info = (_LoadProfileInfo)loadprofileinfo;

            // Each control gets back the enabled state it had before the load, not simply true.
            foreach (Control control in load_profile_info.Controls.Keys)
                control.Enabled = load_profile_info.Controls[control];

            if (null != load_profile_info.Error)
            {
                IPTGPopupMessageBox exc = new IPTGPopupMessageBox(
                    PerfTuneGui.Properties.Resources.ErrorManualTuneLoadingProfile, load_profile_info.Error);
                exc.ShowDialog();
                return;
            }

            // The copy into the service is posted as a separate message, so the controls are
            // re-enabled first.
            this.BeginInvoke((_DelegateLoadProfile)_LoadProfileOnControlsRestored, new object[] { loadprofileinfo });
        }

        /// <summary>
        /// Copies the deserialized profile into the service's proposed values on the UI thread; a
        /// failure is shown and ends the chain.
        /// </summary>
        private void _LoadProfileOnControlsRestored(object loadprofileinfo)
        {
            _LoadProfileInfo load_profile_info = (_LoadProfileInfo)loadprofileinfo;
            try
            {
                m_Client.PerfTune.ManualTune.CopyInputFrom(load_profile_info.SavedProfile, false);
            }
            catch (Exception f)
            {
                IPTGPopupMessageBox exc = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorManualTuneLoadingProfile, f);
                exc.ShowDialog();
                return;
            }
            this.BeginInvoke((_DelegateLoadProfile)_LoadProfileOnProfileCopied, new object[] {loadprofileinfo});
        }
        /// <summary>
        /// Last step: records the loaded name so the next Apply can report it, shows the loaded
        /// popup unless suppressed, and refreshes the controls.
        /// </summary>
        private void _LoadProfileOnProfileCopied(object loadprofileinfo)
        {
            IPTGPopupProfileLoaded loaded = new IPTGPopupProfileLoaded();
            this.ProfileName = this.iptgComboBoxProfile.ComboBox.SelectedItem.ToString();
            this.m_LoadedProfileName = this.ProfileName;
            if(loaded.Notify(PerfTuneGui.Properties.Resources.ProfileLoadedNotification))
            {
                loaded.labelProfileName.Text = ProfileName;
                loaded.ShowDialog();
                if(loaded.iptgCheckBoxDontShowThisMessageAgain.Checked)
                    loaded.Notified(PerfTuneGui.Properties.Resources.ProfileLoadedNotification);
            }
            // The category controls now redisplay the proposed values taken from the profile.
            _ResetInputControls();
        }

        /// <summary>
        /// Context-menu items run the same code as the matching buttons.
        /// </summary>
        private void toolStripMenuItemApply_Click(object sender, EventArgs e)
        {
            this.Apply();
        }

        private void saveToBIOSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.iptgButtonSaveToBios_Click(sender, e);
        }

        private void restartPCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.iptgButtonRestartPC_Click(sender, e);
        }

        /// <summary>
        /// Widens largest_width to fit the widest item text in the combo box's font. The scrollbar
        /// width is added when the items outnumber MaxDropDownItems, and the result never shrinks.
        /// For example, a start of 120, items measuring 90 and 150, ten items against a maximum of
        /// eight and a 17-pixel scrollbar give 167.
        /// </summary>
        public void GetLargestTextExtent(ComboBox combo_box, ref int largest_width)
        {
            int _largest_width = largest_width;
            if (combo_box.Items.Count > 0)
            {
                using (Graphics gr = combo_box.CreateGraphics())
                {
                    int vsbc_width = 0;
                    if (combo_box.Items.Count > combo_box.MaxDropDownItems)
                        vsbc_width = SystemInformation.VerticalScrollBarWidth;
                    foreach (object item in combo_box.Items)
                    {
                        int item_width = (int)gr.MeasureString(item.ToString(), combo_box.Font).Width + vsbc_width;
                        if (item_width > _largest_width)
                            _largest_width = item_width;
                    }
                }
            }
            largest_width = _largest_width;
        }

        /// <summary>
        /// Reloads names on every dropdown so files added on disk appear, then sizes the dropdown
        /// to its widest entry.
        /// </summary>
        private void iptgComboBoxProfile_DropDown(object sender, EventArgs e)
        {
            this.RefreshProfileNames();
            int width = this.iptgComboBoxProfile.Width;
            GetLargestTextExtent(this.iptgComboBoxProfile.ComboBox, ref width);
            this.iptgComboBoxProfile.ComboBox.DropDownWidth = width;
        }

        private void iptgComboBoxProfile_TextChanged(object sender, EventArgs e)
        {
            this.iptgButtonDelete.Enabled = 0 < this.iptgComboBoxProfile.ComboBox.Items.Count;
        }

        /// <summary>
        /// Refreshes the list, then removes the combo box from this control so a host can place it
        /// elsewhere; ReattachProfileComboBox restores the recorded location and refreshes again.
        /// </summary>
        public IPTGComboBox DetachProfileComboBox()
        {
            this.RefreshProfileNames();
            this.Controls.Remove(this.iptgComboBoxProfile);
            return this.iptgComboBoxProfile;
        }
        public void ReattachProfileComboBox()
        {
            this.iptgComboBoxProfile.Location = this.m_ProfileBoxLocation;
            this.Controls.Add(this.iptgComboBoxProfile);
            this.RefreshProfileNames();
        }

        /// <summary>
        /// Passed to the event-switching dialog, which calls it on close so the button can open a
        /// new one.
        /// </summary>
        private void EventSwitchingDialogClose()
        {
            lock (TheLock)
            {
                this.m_PowerEvtSwitchingDialog = null;
            }
        }

        /// <summary>
        /// At most one event-switching dialog is open at a time; it is modeless and owned by this
        /// control.
        /// </summary>
        private void iptgButtonEventSwitching_Click(object sender, EventArgs e)
        {
            lock (TheLock)
            {
                if (null == this.m_PowerEvtSwitchingDialog)
                {
                    this.m_PowerEvtSwitchingDialog = new IPTGPopupManualTuneProfileEvents(
                        this.m_Client,
                        this.EventSwitchingDialogClose);
                    this.m_PowerEvtSwitchingDialog.Show(this);
                }
            }
        }

        #region Dispose()
        /// <summary>
        /// Besides freeing components and sub-controls, this updates the start reason. It records
        /// RestartPC if a restart is still required, then clears any stored reason ranked Apply or
        /// lower. This order keeps a RestartPC just written, since clearing with Apply leaves a
        /// stored 0.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            this.iptgManualBus.Dispose();
            this.iptgManualMemoryBasics.Dispose();
            this.iptgManualMemoryTiming.Dispose();
            this.iptgManualProcessor.Dispose();

            ManualTune.EnableRestartPcReason(this);
            ManualTune.ClearManualTuneStartReason(ManualTuningStartReasons.Apply);
        }
        #endregion

        #region InitializeComponent
        private global::System.Windows.Forms.RichTextBox richTextBox1;
        private IPTGManualProcessor iptgManualProcessor;
        private IPTGManualMemoryBasics iptgManualMemoryBasics;
        private IPTGManualBus iptgManualBus;
        private global::System.ComponentModel.IContainer components;
        private IPTGManualMemoryTiming iptgManualMemoryTiming;
        private Panel panelCategories;
        private Button buttonProcessor;
        private Button buttonBus;
        private Button buttonMemoryTiming;
        private Button buttonMemoryBasics;
        private Button buttonCooling;
        public ImageList imageListButtons;
        private OpenFileDialog openFileDialogProfile;
        private SaveFileDialog saveFileDialogProfile;
        private HelpProvider helpProvider;
        private ToolTip toolTips;
        private Button buttonVoltage;
        private IPTGManualVoltage iptgManualVoltage;
        private IPTGManualCoolingAndThermals iptgManualCoolingAndThermals;
        private Label labelTuningProfile;
        private PictureBox pictureBoxVerticalDivider;
        private PictureBox pictureBoxHorizontalDivider;
        private ImageList imageListSmallButtons;
        private IPTGButton iptgButtonHelp;
        private IPTGButton iptgButtonMonitor;
        private IPTGButton iptgButtonResetAll;
        private IPTGButton iptgButtonApply;
        private IPTGButton iptgButtonSaveToBios;
        private IPTGButton iptgButtonRestartPC;
        private IPTGButton iptgButtonDelete;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panelProcessor;
        private PictureBox pictureBoxSubFormEdge1;
        private Panel panelVoltage;
        private PictureBox pictureBoxSubFormEdge2;
        private Panel panelMemoryBasics;
        private PictureBox pictureBoxSubFormEdge3;
        private Panel panelMemoryTiming;
        private PictureBox pictureBoxSubFormEdge4;
        private Panel panelBus;
        private PictureBox pictureBoxSubFormEdge5;
        private Panel panelCooling;
        private PictureBox pictureBoxSubFormEdge6;
        private IPTGButton iptgButtonSaveAs;
        private ContextMenuStrip contextMenuStripApply;
        private ToolStripMenuItem toolStripMenuItemApply;
        private ToolStripMenuItem saveToBIOSToolStripMenuItem;
        private ToolStripMenuItem restartPCToolStripMenuItem;
        private IPTGComboBox iptgComboBoxProfile;
        private PictureBox pictureBoxProfileTop;
        private Panel panel1;
        private IPTGButton iptgButtonEventSwitching;

        /// <summary>
        /// Creates the child controls, takes their layout and texts from the resource file through
        /// ApplyResources, and wires the click, dropdown and text handlers; the combo box selection
        /// handler is wired in the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ManualTune));
            this.richTextBox1 = new global::System.Windows.Forms.RichTextBox();
            this.panelCategories = new global::System.Windows.Forms.Panel();
            this.iptgManualVoltage = new IPTGManualVoltage(this.components);
            this.contextMenuStripApply = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemApply = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToBIOSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restartPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iptgManualCoolingAndThermals = new IPTGManualCoolingAndThermals(this.components);
            this.iptgManualMemoryTiming = new IPTGManualMemoryTiming(this.components);
            this.iptgManualBus = new IPTGManualBus(this.components);
            this.iptgManualMemoryBasics = new IPTGManualMemoryBasics(this.components);
            this.iptgManualProcessor = new IPTGManualProcessor(this.components);
            this.buttonCooling = new System.Windows.Forms.Button();
            this.buttonBus = new System.Windows.Forms.Button();
            this.buttonMemoryTiming = new System.Windows.Forms.Button();
            this.buttonVoltage = new System.Windows.Forms.Button();
            this.buttonMemoryBasics = new System.Windows.Forms.Button();
            this.buttonProcessor = new System.Windows.Forms.Button();
            this.imageListButtons = new global::System.Windows.Forms.ImageList(this.components);
            this.openFileDialogProfile = new global::System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogProfile = new global::System.Windows.Forms.SaveFileDialog();
            this.helpProvider = new global::System.Windows.Forms.HelpProvider();
            this.labelTuningProfile = new System.Windows.Forms.Label();
            this.pictureBoxVerticalDivider = new System.Windows.Forms.PictureBox();
            this.pictureBoxHorizontalDivider = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelProcessor = new System.Windows.Forms.Panel();
            this.pictureBoxSubFormEdge1 = new System.Windows.Forms.PictureBox();
            this.panelVoltage = new System.Windows.Forms.Panel();
            this.pictureBoxSubFormEdge2 = new System.Windows.Forms.PictureBox();
            this.panelMemoryBasics = new System.Windows.Forms.Panel();
            this.pictureBoxSubFormEdge3 = new System.Windows.Forms.PictureBox();
            this.panelMemoryTiming = new System.Windows.Forms.Panel();
            this.pictureBoxSubFormEdge4 = new System.Windows.Forms.PictureBox();
            this.panelBus = new System.Windows.Forms.Panel();
            this.pictureBoxSubFormEdge5 = new System.Windows.Forms.PictureBox();
            this.panelCooling = new System.Windows.Forms.Panel();
            this.pictureBoxSubFormEdge6 = new System.Windows.Forms.PictureBox();
            this.pictureBoxProfileTop = new System.Windows.Forms.PictureBox();
            this.iptgSummary = new IPTGSummary();
            this.iptgComboBoxProfile = new IPTGComboBox(this.components);
            this.iptgButtonSaveAs = new IPTGButton(this.components);
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonDelete = new IPTGButton(this.components);
            this.iptgButtonRestartPC = new IPTGButton(this.components);
            this.iptgButtonSaveToBios = new IPTGButton(this.components);
            this.iptgButtonApply = new IPTGButton(this.components);
            this.iptgButtonResetAll = new IPTGButton(this.components);
            this.iptgButtonMonitor = new IPTGButton(this.components);
            this.iptgButtonHelp = new IPTGButton(this.components);
            this.imageListHelpButton = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.iptgButtonEventSwitching = new IPTGButton(this.components);
            this.toolTips = new global::System.Windows.Forms.ToolTip(this.components);
            this.panelCategories.SuspendLayout();
            this.contextMenuStripApply.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVerticalDivider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHorizontalDivider)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.panelProcessor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge1)).BeginInit();
            this.panelVoltage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge2)).BeginInit();
            this.panelMemoryBasics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge3)).BeginInit();
            this.panelMemoryTiming.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge4)).BeginInit();
            this.panelBus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge5)).BeginInit();
            this.panelCooling.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProfileTop)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.helpProvider.SetShowHelp(this.richTextBox1, ((bool)(resources.GetObject("richTextBox1.ShowHelp"))));
            // 
            // panelCategories
            // 
            this.panelCategories.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.panelCategories, "panelCategories");
            this.panelCategories.Controls.Add(this.iptgManualVoltage);
            this.panelCategories.Controls.Add(this.iptgManualCoolingAndThermals);
            this.panelCategories.Controls.Add(this.iptgManualMemoryTiming);
            this.panelCategories.Controls.Add(this.iptgManualBus);
            this.panelCategories.Controls.Add(this.iptgManualMemoryBasics);
            this.panelCategories.Controls.Add(this.iptgManualProcessor);
            this.panelCategories.Name = "panelCategories";
            this.helpProvider.SetShowHelp(this.panelCategories, ((bool)(resources.GetObject("panelCategories.ShowHelp"))));
            // 
            // iptgManualVoltage
            // 
            this.iptgManualVoltage.BackColor = System.Drawing.Color.White;
            this.iptgManualVoltage.Checked = false;
            this.iptgManualVoltage.Client = null;
            this.iptgManualVoltage.ContextMenuStrip = this.contextMenuStripApply;
            this.iptgManualVoltage.Depressed = false;
            resources.ApplyResources(this.iptgManualVoltage, "iptgManualVoltage");
            this.iptgManualVoltage.Hover = false;
            this.iptgManualVoltage.Name = "iptgManualVoltage";
            this.helpProvider.SetShowHelp(this.iptgManualVoltage, ((bool)(resources.GetObject("iptgManualVoltage.ShowHelp"))));
            // 
            // contextMenuStripApply
            // 
            this.contextMenuStripApply.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.contextMenuStripApply, "contextMenuStripApply");
            this.contextMenuStripApply.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemApply,
            this.saveToBIOSToolStripMenuItem,
            this.restartPCToolStripMenuItem});
            this.contextMenuStripApply.Name = "contextMenuStripApply";
            this.contextMenuStripApply.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.helpProvider.SetShowHelp(this.contextMenuStripApply, ((bool)(resources.GetObject("contextMenuStripApply.ShowHelp"))));
            this.contextMenuStripApply.ShowImageMargin = false;
            // 
            // toolStripMenuItemApply
            // 
            this.toolStripMenuItemApply.BackColor = System.Drawing.Color.White;
            this.toolStripMenuItemApply.BackgroundImage = global::PerfTuneGui.Properties.Resources.largeNormal100;
            resources.ApplyResources(this.toolStripMenuItemApply, "toolStripMenuItemApply");
            this.toolStripMenuItemApply.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemApply.Name = "toolStripMenuItemApply";
            this.toolStripMenuItemApply.Text = global::PerfTuneGui.Properties.Resources.ToolstripApply;
            this.toolStripMenuItemApply.Click += new System.EventHandler(this.toolStripMenuItemApply_Click);
            // 
            // saveToBIOSToolStripMenuItem
            // 
            this.saveToBIOSToolStripMenuItem.BackgroundImage = global::PerfTuneGui.Properties.Resources.largeNormal100;
            resources.ApplyResources(this.saveToBIOSToolStripMenuItem, "saveToBIOSToolStripMenuItem");
            this.saveToBIOSToolStripMenuItem.Name = "saveToBIOSToolStripMenuItem";
            this.saveToBIOSToolStripMenuItem.Text = global::PerfTuneGui.Properties.Resources.ToolstripSaveToBIOS;
            this.saveToBIOSToolStripMenuItem.Click += new System.EventHandler(this.saveToBIOSToolStripMenuItem_Click);
            // 
            // restartPCToolStripMenuItem
            // 
            this.restartPCToolStripMenuItem.BackgroundImage = global::PerfTuneGui.Properties.Resources.largeNormal100;
            resources.ApplyResources(this.restartPCToolStripMenuItem, "restartPCToolStripMenuItem");
            this.restartPCToolStripMenuItem.Name = "restartPCToolStripMenuItem";
            this.restartPCToolStripMenuItem.Text = global::PerfTuneGui.Properties.Resources.ToolstripRestartPC;
            this.restartPCToolStripMenuItem.Click += new System.EventHandler(this.restartPCToolStripMenuItem_Click);
            // 
            // iptgManualCoolingAndThermals
            // 
            this.iptgManualCoolingAndThermals.BackColor = System.Drawing.Color.White;
            this.iptgManualCoolingAndThermals.Checked = false;
            this.iptgManualCoolingAndThermals.Client = null;
            this.iptgManualCoolingAndThermals.ContextMenuStrip = this.contextMenuStripApply;
            this.iptgManualCoolingAndThermals.Depressed = false;
            resources.ApplyResources(this.iptgManualCoolingAndThermals, "iptgManualCoolingAndThermals");
            this.iptgManualCoolingAndThermals.Hover = false;
            this.iptgManualCoolingAndThermals.Name = "iptgManualCoolingAndThermals";
            this.helpProvider.SetShowHelp(this.iptgManualCoolingAndThermals, ((bool)(resources.GetObject("iptgManualCoolingAndThermals.ShowHelp"))));
            // 
            // iptgManualMemoryTiming
            // 
            this.iptgManualMemoryTiming.BackColor = System.Drawing.Color.White;
            this.iptgManualMemoryTiming.Checked = false;
            this.iptgManualMemoryTiming.Client = null;
            this.iptgManualMemoryTiming.ContextMenuStrip = this.contextMenuStripApply;
            this.iptgManualMemoryTiming.Depressed = false;
            resources.ApplyResources(this.iptgManualMemoryTiming, "iptgManualMemoryTiming");
            this.iptgManualMemoryTiming.Hover = false;
            this.iptgManualMemoryTiming.Name = "iptgManualMemoryTiming";
            this.helpProvider.SetShowHelp(this.iptgManualMemoryTiming, ((bool)(resources.GetObject("iptgManualMemoryTiming.ShowHelp"))));
            // 
            // iptgManualBus
            // 
            this.iptgManualBus.BackColor = System.Drawing.Color.White;
            this.iptgManualBus.Checked = false;
            this.iptgManualBus.Client = null;
            this.iptgManualBus.ContextMenuStrip = this.contextMenuStripApply;
            this.iptgManualBus.Depressed = false;
            resources.ApplyResources(this.iptgManualBus, "iptgManualBus");
            this.iptgManualBus.Hover = false;
            this.iptgManualBus.Name = "iptgManualBus";
            this.helpProvider.SetShowHelp(this.iptgManualBus, ((bool)(resources.GetObject("iptgManualBus.ShowHelp"))));
            // 
            // iptgManualMemoryBasics
            // 
            this.iptgManualMemoryBasics.BackColor = System.Drawing.Color.White;
            this.iptgManualMemoryBasics.Checked = false;
            this.iptgManualMemoryBasics.Client = null;
            this.iptgManualMemoryBasics.ContextMenuStrip = this.contextMenuStripApply;
            this.iptgManualMemoryBasics.Depressed = false;
            resources.ApplyResources(this.iptgManualMemoryBasics, "iptgManualMemoryBasics");
            this.iptgManualMemoryBasics.Hover = false;
            this.iptgManualMemoryBasics.Name = "iptgManualMemoryBasics";
            this.helpProvider.SetShowHelp(this.iptgManualMemoryBasics, ((bool)(resources.GetObject("iptgManualMemoryBasics.ShowHelp"))));
            // 
            // iptgManualProcessor
            // 
            this.iptgManualProcessor.BackColor = System.Drawing.Color.White;
            this.iptgManualProcessor.Checked = false;
            this.iptgManualProcessor.Client = null;
            this.iptgManualProcessor.ConfigWindowOpen = false;
            this.iptgManualProcessor.ContextMenuStrip = this.contextMenuStripApply;
            this.iptgManualProcessor.Depressed = false;
            resources.ApplyResources(this.iptgManualProcessor, "iptgManualProcessor");
            this.iptgManualProcessor.Hover = false;
            this.iptgManualProcessor.Name = "iptgManualProcessor";
            this.helpProvider.SetShowHelp(this.iptgManualProcessor, ((bool)(resources.GetObject("iptgManualProcessor.ShowHelp"))));
            // 
            // buttonCooling
            // 
            this.buttonCooling.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonCooling, "buttonCooling");
            this.buttonCooling.FlatAppearance.BorderSize = 0;
            this.buttonCooling.ForeColor = System.Drawing.Color.FromArgb(((byte)(54)), ((byte)(104)), ((byte)(161)));
            this.buttonCooling.Name = "buttonCooling";
            this.helpProvider.SetShowHelp(this.buttonCooling, ((bool)(resources.GetObject("buttonCooling.ShowHelp"))));
            this.buttonCooling.Text = global::PerfTuneGui.Properties.Resources.TabCooling;
            this.toolTips.SetToolTip(this.buttonCooling, global::PerfTuneGui.Properties.Resources.TooltipCooling);
            this.buttonCooling.UseVisualStyleBackColor = false;
            this.buttonCooling.Click += new System.EventHandler(this.buttonCooling_Click);
            // 
            // buttonBus
            // 
            this.buttonBus.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonBus, "buttonBus");
            this.buttonBus.FlatAppearance.BorderSize = 0;
            this.buttonBus.ForeColor = System.Drawing.Color.FromArgb(((byte)(54)), ((byte)(104)), ((byte)(161)));
            this.buttonBus.Name = "buttonBus";
            this.helpProvider.SetShowHelp(this.buttonBus, ((bool)(resources.GetObject("buttonBus.ShowHelp"))));
            this.buttonBus.Text = global::PerfTuneGui.Properties.Resources.TabBus;
            this.toolTips.SetToolTip(this.buttonBus, global::PerfTuneGui.Properties.Resources.TooltipBus);
            this.buttonBus.UseVisualStyleBackColor = false;
            this.buttonBus.Click += new System.EventHandler(this.buttonBus_Click);
            // 
            // buttonMemoryTiming
            // 
            this.buttonMemoryTiming.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonMemoryTiming, "buttonMemoryTiming");
            this.buttonMemoryTiming.FlatAppearance.BorderSize = 0;
            this.buttonMemoryTiming.ForeColor = System.Drawing.Color.FromArgb(((byte)(54)), ((byte)(104)), ((byte)(161)));
            this.buttonMemoryTiming.Name = "buttonMemoryTiming";
            this.helpProvider.SetShowHelp(this.buttonMemoryTiming, ((bool)(resources.GetObject("buttonMemoryTiming.ShowHelp"))));
            this.buttonMemoryTiming.Text = global::PerfTuneGui.Properties.Resources.TabMemoryTiming;
            this.toolTips.SetToolTip(this.buttonMemoryTiming, global::PerfTuneGui.Properties.Resources.TooltipMemoryTiming);
            this.buttonMemoryTiming.UseVisualStyleBackColor = false;
            this.buttonMemoryTiming.Click += new System.EventHandler(this.buttonMemoryTiming_Click);
            // 
            // buttonVoltage
            // 
            this.buttonVoltage.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonVoltage, "buttonVoltage");
            this.buttonVoltage.FlatAppearance.BorderSize = 0;
            this.buttonVoltage.ForeColor = System.Drawing.Color.FromArgb(((byte)(54)), ((byte)(104)), ((byte)(161)));
            this.buttonVoltage.Name = "buttonVoltage";
            this.helpProvider.SetShowHelp(this.buttonVoltage, ((bool)(resources.GetObject("buttonVoltage.ShowHelp"))));
            this.buttonVoltage.Text = global::PerfTuneGui.Properties.Resources.TabVoltage;
            this.toolTips.SetToolTip(this.buttonVoltage, global::PerfTuneGui.Properties.Resources.TooltipVoltage);
            this.buttonVoltage.UseVisualStyleBackColor = false;
            this.buttonVoltage.Click += new System.EventHandler(this.buttonVoltage_Click);
            // 
            // buttonMemoryBasics
            // 
            this.buttonMemoryBasics.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonMemoryBasics, "buttonMemoryBasics");
            this.buttonMemoryBasics.FlatAppearance.BorderSize = 0;
            this.buttonMemoryBasics.ForeColor = System.Drawing.Color.FromArgb(((byte)(54)), ((byte)(104)), ((byte)(161)));
            this.buttonMemoryBasics.Name = "buttonMemoryBasics";
            this.helpProvider.SetShowHelp(this.buttonMemoryBasics, ((bool)(resources.GetObject("buttonMemoryBasics.ShowHelp"))));
            this.buttonMemoryBasics.Text = global::PerfTuneGui.Properties.Resources.TabMemory;
            this.toolTips.SetToolTip(this.buttonMemoryBasics, global::PerfTuneGui.Properties.Resources.TooltipMemory);
            this.buttonMemoryBasics.UseVisualStyleBackColor = false;
            this.buttonMemoryBasics.Click += new System.EventHandler(this.buttonMemoryBasics_Click);
            // 
            // buttonProcessor
            // 
            this.buttonProcessor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonProcessor, "buttonProcessor");
            this.buttonProcessor.FlatAppearance.BorderSize = 0;
            this.buttonProcessor.ForeColor = System.Drawing.Color.FromArgb(((byte)(54)), ((byte)(104)), ((byte)(161)));
            this.buttonProcessor.Name = "buttonProcessor";
            this.helpProvider.SetShowHelp(this.buttonProcessor, ((bool)(resources.GetObject("buttonProcessor.ShowHelp"))));
            this.buttonProcessor.Text = global::PerfTuneGui.Properties.Resources.TabProcessor;
            this.toolTips.SetToolTip(this.buttonProcessor, global::PerfTuneGui.Properties.Resources.TooltipProcessor);
            this.buttonProcessor.UseVisualStyleBackColor = false;
            this.buttonProcessor.Click += new System.EventHandler(this.buttonProcessor_Click);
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
            // openFileDialogProfile
            // 
            this.openFileDialogProfile.DefaultExt = "xml";
            this.openFileDialogProfile.FileName = "CurrentManualTuneProfile.xml";
            this.openFileDialogProfile.Filter = global::PerfTuneGui.Properties.Resources.ManualTuneFileFilter;
            this.openFileDialogProfile.Title = global::PerfTuneGui.Properties.Resources.LoadManualTuneProfile;
            // 
            // saveFileDialogProfile
            // 
            this.saveFileDialogProfile.DefaultExt = "xml";
            this.saveFileDialogProfile.FileName = "CurrentManualTuneProfile.xml";
            this.saveFileDialogProfile.Filter = global::PerfTuneGui.Properties.Resources.ManualTuneFileFilter;
            this.saveFileDialogProfile.RestoreDirectory = true;
            this.saveFileDialogProfile.Title = global::PerfTuneGui.Properties.Resources.SaveManualTuneProfile;
            // 
            // labelTuningProfile
            // 
            resources.ApplyResources(this.labelTuningProfile, "labelTuningProfile");
            this.labelTuningProfile.Name = "labelTuningProfile";
            this.helpProvider.SetShowHelp(this.labelTuningProfile, ((bool)(resources.GetObject("labelTuningProfile.ShowHelp"))));
            this.toolTips.SetToolTip(this.labelTuningProfile, global::PerfTuneGui.Properties.Resources.TuneUsingProfile);
            // 
            // pictureBoxVerticalDivider
            // 
            this.pictureBoxVerticalDivider.BackgroundImage = global::PerfTuneGui.Properties.Resources.VerticalDividerFull;
            resources.ApplyResources(this.pictureBoxVerticalDivider, "pictureBoxVerticalDivider");
            this.pictureBoxVerticalDivider.Name = "pictureBoxVerticalDivider";
            this.helpProvider.SetShowHelp(this.pictureBoxVerticalDivider, ((bool)(resources.GetObject("pictureBoxVerticalDivider.ShowHelp"))));
            this.pictureBoxVerticalDivider.TabStop = false;
            // 
            // pictureBoxHorizontalDivider
            // 
            this.pictureBoxHorizontalDivider.BackgroundImage = global::PerfTuneGui.Properties.Resources.HorizontalDividerFull;
            resources.ApplyResources(this.pictureBoxHorizontalDivider, "pictureBoxHorizontalDivider");
            this.pictureBoxHorizontalDivider.Name = "pictureBoxHorizontalDivider";
            this.helpProvider.SetShowHelp(this.pictureBoxHorizontalDivider, ((bool)(resources.GetObject("pictureBoxHorizontalDivider.ShowHelp"))));
            this.pictureBoxHorizontalDivider.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackgroundImage = global::PerfTuneGui.Properties.Resources.subNavBackground;
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.panelProcessor);
            this.flowLayoutPanel1.Controls.Add(this.panelVoltage);
            this.flowLayoutPanel1.Controls.Add(this.panelMemoryBasics);
            this.flowLayoutPanel1.Controls.Add(this.panelMemoryTiming);
            this.flowLayoutPanel1.Controls.Add(this.panelBus);
            this.flowLayoutPanel1.Controls.Add(this.panelCooling);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.helpProvider.SetShowHelp(this.flowLayoutPanel1, ((bool)(resources.GetObject("flowLayoutPanel1.ShowHelp"))));
            // 
            // panelProcessor
            // 
            this.panelProcessor.BackColor = System.Drawing.Color.Transparent;
            this.panelProcessor.Controls.Add(this.pictureBoxSubFormEdge1);
            this.panelProcessor.Controls.Add(this.buttonProcessor);
            resources.ApplyResources(this.panelProcessor, "panelProcessor");
            this.panelProcessor.Name = "panelProcessor";
            this.helpProvider.SetShowHelp(this.panelProcessor, ((bool)(resources.GetObject("panelProcessor.ShowHelp"))));
            // 
            // pictureBoxSubFormEdge1
            // 
            this.pictureBoxSubFormEdge1.BackgroundImage = global::PerfTuneGui.Properties.Resources.ManualMenuButtonEdge;
            resources.ApplyResources(this.pictureBoxSubFormEdge1, "pictureBoxSubFormEdge1");
            this.pictureBoxSubFormEdge1.Name = "pictureBoxSubFormEdge1";
            this.helpProvider.SetShowHelp(this.pictureBoxSubFormEdge1, ((bool)(resources.GetObject("pictureBoxSubFormEdge1.ShowHelp"))));
            this.pictureBoxSubFormEdge1.TabStop = false;
            // 
            // panelVoltage
            // 
            this.panelVoltage.BackColor = System.Drawing.Color.Transparent;
            this.panelVoltage.Controls.Add(this.pictureBoxSubFormEdge2);
            this.panelVoltage.Controls.Add(this.buttonVoltage);
            resources.ApplyResources(this.panelVoltage, "panelVoltage");
            this.panelVoltage.Name = "panelVoltage";
            this.helpProvider.SetShowHelp(this.panelVoltage, ((bool)(resources.GetObject("panelVoltage.ShowHelp"))));
            // 
            // pictureBoxSubFormEdge2
            // 
            this.pictureBoxSubFormEdge2.BackgroundImage = global::PerfTuneGui.Properties.Resources.ManualMenuButtonEdge;
            resources.ApplyResources(this.pictureBoxSubFormEdge2, "pictureBoxSubFormEdge2");
            this.pictureBoxSubFormEdge2.Name = "pictureBoxSubFormEdge2";
            this.helpProvider.SetShowHelp(this.pictureBoxSubFormEdge2, ((bool)(resources.GetObject("pictureBoxSubFormEdge2.ShowHelp"))));
            this.pictureBoxSubFormEdge2.TabStop = false;
            // 
            // panelMemoryBasics
            // 
            this.panelMemoryBasics.BackColor = System.Drawing.Color.Transparent;
            this.panelMemoryBasics.Controls.Add(this.pictureBoxSubFormEdge3);
            this.panelMemoryBasics.Controls.Add(this.buttonMemoryBasics);
            resources.ApplyResources(this.panelMemoryBasics, "panelMemoryBasics");
            this.panelMemoryBasics.Name = "panelMemoryBasics";
            this.helpProvider.SetShowHelp(this.panelMemoryBasics, ((bool)(resources.GetObject("panelMemoryBasics.ShowHelp"))));
            // 
            // pictureBoxSubFormEdge3
            // 
            this.pictureBoxSubFormEdge3.BackgroundImage = global::PerfTuneGui.Properties.Resources.ManualMenuButtonEdge;
            resources.ApplyResources(this.pictureBoxSubFormEdge3, "pictureBoxSubFormEdge3");
            this.pictureBoxSubFormEdge3.Name = "pictureBoxSubFormEdge3";
            this.helpProvider.SetShowHelp(this.pictureBoxSubFormEdge3, ((bool)(resources.GetObject("pictureBoxSubFormEdge3.ShowHelp"))));
            this.pictureBoxSubFormEdge3.TabStop = false;
            // 
            // panelMemoryTiming
            // 
            this.panelMemoryTiming.BackColor = System.Drawing.Color.Transparent;
            this.panelMemoryTiming.Controls.Add(this.pictureBoxSubFormEdge4);
            this.panelMemoryTiming.Controls.Add(this.buttonMemoryTiming);
            resources.ApplyResources(this.panelMemoryTiming, "panelMemoryTiming");
            this.panelMemoryTiming.Name = "panelMemoryTiming";
            this.helpProvider.SetShowHelp(this.panelMemoryTiming, ((bool)(resources.GetObject("panelMemoryTiming.ShowHelp"))));
            // 
            // pictureBoxSubFormEdge4
            // 
            this.pictureBoxSubFormEdge4.BackgroundImage = global::PerfTuneGui.Properties.Resources.ManualMenuButtonEdge;
            resources.ApplyResources(this.pictureBoxSubFormEdge4, "pictureBoxSubFormEdge4");
            this.pictureBoxSubFormEdge4.Name = "pictureBoxSubFormEdge4";
            this.helpProvider.SetShowHelp(this.pictureBoxSubFormEdge4, ((bool)(resources.GetObject("pictureBoxSubFormEdge4.ShowHelp"))));
            this.pictureBoxSubFormEdge4.TabStop = false;
            // 
            // panelBus
            // 
            this.panelBus.BackColor = System.Drawing.Color.Transparent;
            this.panelBus.Controls.Add(this.pictureBoxSubFormEdge5);
            this.panelBus.Controls.Add(this.buttonBus);
            resources.ApplyResources(this.panelBus, "panelBus");
            this.panelBus.Name = "panelBus";
            this.helpProvider.SetShowHelp(this.panelBus, ((bool)(resources.GetObject("panelBus.ShowHelp"))));
            // 
            // pictureBoxSubFormEdge5
            // 
            this.pictureBoxSubFormEdge5.BackgroundImage = global::PerfTuneGui.Properties.Resources.ManualMenuButtonEdge;
            resources.ApplyResources(this.pictureBoxSubFormEdge5, "pictureBoxSubFormEdge5");
            this.pictureBoxSubFormEdge5.Name = "pictureBoxSubFormEdge5";
            this.helpProvider.SetShowHelp(this.pictureBoxSubFormEdge5, ((bool)(resources.GetObject("pictureBoxSubFormEdge5.ShowHelp"))));
            this.pictureBoxSubFormEdge5.TabStop = false;
            // 
            // panelCooling
            // 
            this.panelCooling.BackColor = System.Drawing.Color.Transparent;
            this.panelCooling.Controls.Add(this.buttonCooling);
            this.panelCooling.Controls.Add(this.pictureBoxSubFormEdge6);
            resources.ApplyResources(this.panelCooling, "panelCooling");
            this.panelCooling.Name = "panelCooling";
            this.helpProvider.SetShowHelp(this.panelCooling, ((bool)(resources.GetObject("panelCooling.ShowHelp"))));
            // 
            // pictureBoxSubFormEdge6
            // 
            this.pictureBoxSubFormEdge6.BackgroundImage = global::PerfTuneGui.Properties.Resources.ManualMenuButtonEdge;
            resources.ApplyResources(this.pictureBoxSubFormEdge6, "pictureBoxSubFormEdge6");
            this.pictureBoxSubFormEdge6.Name = "pictureBoxSubFormEdge6";
            this.helpProvider.SetShowHelp(this.pictureBoxSubFormEdge6, ((bool)(resources.GetObject("pictureBoxSubFormEdge6.ShowHelp"))));
            this.pictureBoxSubFormEdge6.TabStop = false;
            // 
            // pictureBoxProfileTop
            // 
            this.pictureBoxProfileTop.BackgroundImage = global::PerfTuneGui.Properties.Resources.HorizontalDividerFull;
            resources.ApplyResources(this.pictureBoxProfileTop, "pictureBoxProfileTop");
            this.pictureBoxProfileTop.Name = "pictureBoxProfileTop";
            this.helpProvider.SetShowHelp(this.pictureBoxProfileTop, ((bool)(resources.GetObject("pictureBoxProfileTop.ShowHelp"))));
            this.pictureBoxProfileTop.TabStop = false;
            // 
            // iptgSummary
            // 
            this.iptgSummary.BackColor = System.Drawing.Color.White;
            this.iptgSummary.Checked = false;
            this.iptgSummary.Client = null;
            this.iptgSummary.Columns = new IPTGSummaryLine.IPTGLabelDisplaySelectionEx[] {
        IPTGSummaryLine.IPTGLabelDisplaySelectionEx.CurrentValue,
        IPTGSummaryLine.IPTGLabelDisplaySelectionEx.ProposedValue,
        IPTGSummaryLine.IPTGLabelDisplaySelectionEx.Units};
            this.iptgSummary.Depressed = false;
            this.iptgSummary.Hover = false;
            resources.ApplyResources(this.iptgSummary, "iptgSummary");
            this.iptgSummary.Name = "iptgSummary";
            this.helpProvider.SetShowHelp(this.iptgSummary, ((bool)(resources.GetObject("iptgSummary.ShowHelp"))));
            // 
            // iptgComboBoxProfile
            // 
            this.iptgComboBoxProfile.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxProfile, "iptgComboBoxProfile");
            this.iptgComboBoxProfile.Checked = false;
            this.iptgComboBoxProfile.Client = null;
            this.iptgComboBoxProfile.Depressed = false;
            this.iptgComboBoxProfile.Hover = false;
            this.iptgComboBoxProfile.Name = "iptgComboBoxProfile";
            this.helpProvider.SetShowHelp(this.iptgComboBoxProfile, ((bool)(resources.GetObject("iptgComboBoxProfile.ShowHelp"))));
            this.iptgComboBoxProfile.ToolTipText = "";
            this.iptgComboBoxProfile.TextChanged += new System.EventHandler(this.iptgComboBoxProfile_TextChanged);
            this.iptgComboBoxProfile.DropDown += new System.EventHandler(this.iptgComboBoxProfile_DropDown);
            // 
            // iptgButtonSaveAs
            // 
            this.iptgButtonSaveAs.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonSaveAs.Checked = false;
            this.iptgButtonSaveAs.Client = null;
            this.iptgButtonSaveAs.Depressed = false;
            this.iptgButtonSaveAs.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonSaveAs, "iptgButtonSaveAs");
            this.iptgButtonSaveAs.Hover = false;
            this.iptgButtonSaveAs.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonSaveAs.LabelText = global::PerfTuneGui.Properties.Resources.SaveAs;
            this.iptgButtonSaveAs.Name = "iptgButtonSaveAs";
            this.helpProvider.SetShowHelp(this.iptgButtonSaveAs, ((bool)(resources.GetObject("iptgButtonSaveAs.ShowHelp"))));
            this.iptgButtonSaveAs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonSaveAs, global::PerfTuneGui.Properties.Resources.TooltipSaveManualTuningProfile);
            this.iptgButtonSaveAs.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipSaveManualTuningProfile;
            this.iptgButtonSaveAs.Click += new System.EventHandler(this.iptgButtonSaveAs_Click);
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
            this.iptgButtonDelete.LabelText = global::PerfTuneGui.Properties.Resources.DeleteManualTuneProfile;
            this.iptgButtonDelete.Name = "iptgButtonDelete";
            this.helpProvider.SetShowHelp(this.iptgButtonDelete, ((bool)(resources.GetObject("iptgButtonDelete.ShowHelp"))));
            this.iptgButtonDelete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonDelete, global::PerfTuneGui.Properties.Resources.TooltipDeleteManualTuneProfile);
            this.iptgButtonDelete.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipDeleteManualTuneProfile;
            this.iptgButtonDelete.Click += new System.EventHandler(this.iptgButtonDelete_Click);
            // 
            // iptgButtonRestartPC
            // 
            this.iptgButtonRestartPC.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonRestartPC.Checked = false;
            this.iptgButtonRestartPC.Client = null;
            this.iptgButtonRestartPC.Depressed = false;
            this.iptgButtonRestartPC.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonRestartPC, "iptgButtonRestartPC");
            this.iptgButtonRestartPC.Hover = false;
            this.iptgButtonRestartPC.imageListButtons = this.imageListButtons;
            this.iptgButtonRestartPC.LabelText = global::PerfTuneGui.Properties.Resources.ToolstripRestartPC;
            this.iptgButtonRestartPC.Name = "iptgButtonRestartPC";
            this.helpProvider.SetShowHelp(this.iptgButtonRestartPC, ((bool)(resources.GetObject("iptgButtonRestartPC.ShowHelp"))));
            this.iptgButtonRestartPC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonRestartPC, global::PerfTuneGui.Properties.Resources.TooltipRestartPC);
            this.iptgButtonRestartPC.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipRestartPC;
            this.iptgButtonRestartPC.Click += new System.EventHandler(this.iptgButtonRestartPC_Click);
            // 
            // iptgButtonSaveToBios
            // 
            this.iptgButtonSaveToBios.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonSaveToBios.Checked = false;
            this.iptgButtonSaveToBios.Client = null;
            this.iptgButtonSaveToBios.Depressed = false;
            this.iptgButtonSaveToBios.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonSaveToBios, "iptgButtonSaveToBios");
            this.iptgButtonSaveToBios.Hover = false;
            this.iptgButtonSaveToBios.imageListButtons = this.imageListButtons;
            this.iptgButtonSaveToBios.LabelText = global::PerfTuneGui.Properties.Resources.ToolstripSaveToBIOS;
            this.iptgButtonSaveToBios.Name = "iptgButtonSaveToBios";
            this.helpProvider.SetShowHelp(this.iptgButtonSaveToBios, ((bool)(resources.GetObject("iptgButtonSaveToBios.ShowHelp"))));
            this.iptgButtonSaveToBios.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonSaveToBios, global::PerfTuneGui.Properties.Resources.TooltipSaveToBIOS);
            this.iptgButtonSaveToBios.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipSaveToBIOS;
            this.iptgButtonSaveToBios.Click += new System.EventHandler(this.iptgButtonSaveToBios_Click);
            // 
            // iptgButtonApply
            // 
            this.iptgButtonApply.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonApply.Checked = false;
            this.iptgButtonApply.Client = null;
            this.iptgButtonApply.Depressed = false;
            this.iptgButtonApply.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonApply, "iptgButtonApply");
            this.iptgButtonApply.Hover = false;
            this.iptgButtonApply.imageListButtons = this.imageListButtons;
            this.iptgButtonApply.LabelText = global::PerfTuneGui.Properties.Resources.ToolstripApply;
            this.iptgButtonApply.Name = "iptgButtonApply";
            this.helpProvider.SetShowHelp(this.iptgButtonApply, ((bool)(resources.GetObject("iptgButtonApply.ShowHelp"))));
            this.iptgButtonApply.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonApply, global::PerfTuneGui.Properties.Resources.TooltipApply);
            this.iptgButtonApply.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipApply;
            this.iptgButtonApply.Click += new System.EventHandler(this.iptgButtonApply_Click);
            // 
            // iptgButtonResetAll
            // 
            this.iptgButtonResetAll.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonResetAll.Checked = false;
            this.iptgButtonResetAll.Client = null;
            this.iptgButtonResetAll.Depressed = false;
            this.iptgButtonResetAll.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonResetAll, "iptgButtonResetAll");
            this.iptgButtonResetAll.Hover = false;
            this.iptgButtonResetAll.imageListButtons = this.imageListButtons;
            this.iptgButtonResetAll.LabelText = global::PerfTuneGui.Properties.Resources.ToolstripResetAll;
            this.iptgButtonResetAll.Name = "iptgButtonResetAll";
            this.helpProvider.SetShowHelp(this.iptgButtonResetAll, ((bool)(resources.GetObject("iptgButtonResetAll.ShowHelp"))));
            this.iptgButtonResetAll.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonResetAll, global::PerfTuneGui.Properties.Resources.TooltipResetAll);
            this.iptgButtonResetAll.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipResetAll;
            this.iptgButtonResetAll.Click += new System.EventHandler(this.iptgButtonResetAll_Click);
            // 
            // iptgButtonMonitor
            // 
            this.iptgButtonMonitor.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonMonitor.Checked = false;
            this.iptgButtonMonitor.Client = null;
            this.iptgButtonMonitor.Depressed = false;
            this.iptgButtonMonitor.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonMonitor, "iptgButtonMonitor");
            this.iptgButtonMonitor.Hover = false;
            this.iptgButtonMonitor.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonMonitor.LabelText = global::PerfTuneGui.Properties.Resources.Monitor;
            this.iptgButtonMonitor.Name = "iptgButtonMonitor";
            this.helpProvider.SetShowHelp(this.iptgButtonMonitor, ((bool)(resources.GetObject("iptgButtonMonitor.ShowHelp"))));
            this.iptgButtonMonitor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonMonitor, global::PerfTuneGui.Properties.Resources.TooltipMonitor);
            this.iptgButtonMonitor.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipMonitor;
            this.iptgButtonMonitor.Click += new System.EventHandler(this.iptgButtonMonitor_Click);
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
            this.iptgButtonHelp.LabelText = global::PerfTuneGui.Properties.Resources.HelpSymbol;
            this.iptgButtonHelp.Name = "iptgButtonHelp";
            this.helpProvider.SetShowHelp(this.iptgButtonHelp, ((bool)(resources.GetObject("iptgButtonHelp.ShowHelp"))));
            this.iptgButtonHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonHelp.ToolTipText = "";
            this.iptgButtonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // imageListHelpButton
            // 
            this.imageListHelpButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListHelpButton.ImageStream")));
            this.imageListHelpButton.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListHelpButton.Images.SetKeyName(0, "Depressed");
            this.imageListHelpButton.Images.SetKeyName(1, "Disabled");
            this.imageListHelpButton.Images.SetKeyName(2, "Hover");
            this.imageListHelpButton.Images.SetKeyName(3, "Default");
            this.imageListHelpButton.Images.SetKeyName(4, "Focus");
            this.imageListHelpButton.Images.SetKeyName(5, "HoverAndFocus");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.iptgSummary);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.helpProvider.SetShowHelp(this.panel1, ((bool)(resources.GetObject("panel1.ShowHelp"))));
            // 
            // iptgButtonEventSwitching
            // 
            this.iptgButtonEventSwitching.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonEventSwitching.Checked = false;
            this.iptgButtonEventSwitching.Client = null;
            this.iptgButtonEventSwitching.Depressed = false;
            this.iptgButtonEventSwitching.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonEventSwitching, "iptgButtonEventSwitching");
            this.iptgButtonEventSwitching.Hover = false;
            this.iptgButtonEventSwitching.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonEventSwitching.LabelText = "Power Cfg";
            this.iptgButtonEventSwitching.Name = "iptgButtonEventSwitching";
            this.helpProvider.SetShowHelp(this.iptgButtonEventSwitching, ((bool)(resources.GetObject("iptgButtonEventSwitching.ShowHelp"))));
            this.iptgButtonEventSwitching.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonEventSwitching, resources.GetString("iptgButtonEventSwitching.ToolTip"));
            this.iptgButtonEventSwitching.ToolTipText = "Opens a dialog to configure the event based profile switching.";
            this.iptgButtonEventSwitching.Click += new System.EventHandler(this.iptgButtonEventSwitching_Click);
            // 
            // ManualTune
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.iptgButtonEventSwitching);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBoxHorizontalDivider);
            this.Controls.Add(this.iptgComboBoxProfile);
            this.Controls.Add(this.pictureBoxProfileTop);
            this.Controls.Add(this.iptgButtonSaveAs);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.iptgButtonDelete);
            this.Controls.Add(this.iptgButtonSaveToBios);
            this.Controls.Add(this.iptgButtonRestartPC);
            this.Controls.Add(this.iptgButtonApply);
            this.Controls.Add(this.iptgButtonMonitor);
            this.Controls.Add(this.iptgButtonResetAll);
            this.Controls.Add(this.iptgButtonHelp);
            this.Controls.Add(this.labelTuningProfile);
            this.Controls.Add(this.panelCategories);
            this.Controls.Add(this.pictureBoxVerticalDivider);
            this.Name = "ManualTune";
            this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.panelCategories.ResumeLayout(false);
            this.contextMenuStripApply.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVerticalDivider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHorizontalDivider)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panelProcessor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge1)).EndInit();
            this.panelVoltage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge2)).EndInit();
            this.panelMemoryBasics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge3)).EndInit();
            this.panelMemoryTiming.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge4)).EndInit();
            this.panelBus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge5)).EndInit();
            this.panelCooling.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSubFormEdge6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProfileTop)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
