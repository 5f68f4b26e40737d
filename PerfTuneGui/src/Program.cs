/*
 * Starts the tuning GUI as a single instance guarded by a named system mutex, reads the
 * command-line switches, and in startup mode decides from the auto-tune and manual-tune state
 * whether to show any window at all. When launching, it requires administrator rights, builds the
 * main form and client, runs a splash screen on its own STA thread, waits for the service,
 * connects, and runs the message loop on the main form. The splash form is static state shared by
 * both threads; TheLock guards its creation and the checks on it. Disconnects from the server show
 * a reason popup and end the loop, after which Main disposes the form and releases the mutex.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Security.Permissions;
using System.Security.Principal;

using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using Intel.Utilities;
using PerfTuneGui.Properties;

namespace PerfTuneGui
{
    /// <summary>
    /// An instance is passed to the client's Connect call in Main; as a MarshalByRefObject it
    /// travels by reference, not by copy, across remoting boundaries.
    /// </summary>
    public class PreferredClientClass : MarshalByRefObject
    {
        public PreferredClientClass()
        {
        }
    }

    static class Program
    {
        /// <summary>
        /// Guards the creation of TheSplashScreen and the visibility checks on it, which run on
        /// both the splash thread and the UI thread. Main's wait loop reads the field without it.
        /// </summary>
        static Object TheLock = new Object();
        private static PerfTuneClientWinForm TheClient;
        private static MainForm TheMainForm;
        private static Splash TheSplashScreen;
        private static Mutex uiMutex;
        /// <summary>
        /// Set by the Mutex constructor, then possibly by WaitOne; it decides whether ReleaseMutex
        /// is called at the end, since releasing a mutex this thread does not own throws.
        /// </summary>
        private static bool MutexOwned = false;
        private static PreferredClientClass ThePreferredClient = new PreferredClientClass();
        /// <summary>
        /// Set only when the startup switch appears in the arguments.
        /// </summary>
        public static bool StartupMode = false;
        /// <summary>
        /// Entry point of the splash thread. The form is created and its handlers attached inside
        /// the lock, so other threads see either null or a fully wired form. ShowDialog is outside
        /// the lock because it blocks this thread until the splash closes; holding the lock there
        /// would stall every other splash check.
        /// </summary>
        public static void StartSplash()
        {
            lock (TheLock)
            {
                TheSplashScreen = new Splash();
                TheSplashScreen.VisibleChanged += new EventHandler(TheSplashScreen_VisibleChanged);
                TheSplashScreen.FormClosed += new FormClosedEventHandler(TheSplashScreen_FormClosed);
            }
            TheSplashScreen.ShowDialog();
        }

        /// <summary>
        /// Unsubscribes itself the first time the splash becomes visible, so Refresh forces an
        /// immediate paint only once.
        /// </summary>
        static void TheSplashScreen_VisibleChanged(object sender, EventArgs e)
        {
            if ((TheSplashScreen != null) && (TheSplashScreen.Visible))
            {
                TheSplashScreen.VisibleChanged -= new EventHandler(TheSplashScreen_VisibleChanged);
                TheSplashScreen.Refresh();
            }
        }

        /// <summary>
        /// When the splash closes while the main form is missing or hidden, as on the error paths
        /// in Main, a failed-start error is logged.
        /// </summary>
        static void TheSplashScreen_FormClosed(object sender, FormClosedEventArgs e)
        {
            TheSplashScreen.FormClosed -= new FormClosedEventHandler(TheSplashScreen_FormClosed);
            lock (TheLock)
            {
                if ((TheMainForm == null) || (TheMainForm.Visible == false))
                {
                    ExceptionHandling.Log(EventLogEntryType.Error, Resources.FailedToStartConnect, null, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                }
            }
        }

        public static bool SplashVisible()
        {
            bool IsVisible;
            lock (TheLock)
            {
                IsVisible = false;
                if ((TheSplashScreen != null) && (TheSplashScreen.Visible))
                {
                    IsVisible = true;
                }
                return IsVisible;
            }
        }

        /// <summary>
        /// Called before every error popup in this file. The argument to ForceClose is a
        /// millisecond delay (Main passes ten minutes converted to milliseconds), so 0 closes at
        /// once.
        /// </summary>
        public static void ForceCloseSplashScreen()
        {
            lock (TheLock)
            {
                if ((TheSplashScreen != null) && (TheSplashScreen.Visible))
                {
                    TheSplashScreen.ForceClose(0);
                }
            }
        }

        private delegate void DelegateClose();

        [STAThread]
        static void Main(string[] args)
        {

            bool LaunchAllowed = true;

            // Machine-wide named mutex, requested as initially owned. If another process already
            // holds it, this one waits up to 10000 ms (10 seconds) for it; if still not owned,
            // LaunchAllowed becomes false and Main goes straight to cleanup without showing
            // anything.
            uiMutex = new Mutex(true,"XtuGuiMutex",out MutexOwned);

            if (!MutexOwned)
            {
                MutexOwned = uiMutex.WaitOne(10000,false);
            }

            if (MutexOwned)
            {
                ExceptionHandling.DefaultAppName = Resources.XtuGuiAppName;
                // Creating an event source needs administrator rights, and that check only happens
                // further down. A non-admin user gets a security exception here, which is skipped
                // so the admin-rights message can be shown.
                try
                {
                    if (!EventLog.SourceExists(ExceptionHandling.DefaultAppName))
                    {
                        EventLog.CreateEventSource(ExceptionHandling.DefaultAppName, "Application");
                    }
                }
                catch (System.Security.SecurityException)
                {
                }
                // Collects the arguments for one log entry. With arguments "a" and "b" the text is
                // "Starting XTU GUI:  a b", each argument prefixed by a space after the trailing
                // space of the prefix.
                StringBuilder log = new StringBuilder();
                log.AppendFormat("Starting XTU GUI: ");
                foreach (string item in args)
                {
                    // Switches match after trimming and uppercasing both sides, so case and
                    // surrounding spaces do not matter. The debug switch sets DefaultFileName,
                    // which later decides whether the restart command line carries the debug
                    // switch again.
                    if(item.Trim().ToUpper()==Resources.DebugMode.Trim().ToUpper())
                    {
                        ExceptionFileGenerator fileGen = ExceptionFileGenerator.ExceptionFileGen;
                        fileGen.FileGenerator();
                        ExceptionHandling.DefaultFileName = fileGen.FileName;
                    }
                    // Startup launches are blocked for now; the startup-mode block below
                    // recomputes LaunchAllowed.
                    if (item.Trim().ToUpper() == Resources.ParameterLaunchFromStartup.Trim().ToUpper())
                    {
                        StartupMode=true;
                        LaunchAllowed = false;
                    } 
                    log.AppendFormat(" {0}", item);
                }
                
                ExceptionHandling.Log(EventLogEntryType.Information, log.ToString(), null, null, ExceptionHandling.DefaultFileName);
                if(StartupMode)
                {
                    // In startup mode the window opens only if previous manual tunings are to be
                    // applied or the start reason is ordered before Apply in the enum, so the
                    // result depends on the declared order of its members. When the reason is
                    // Ignored and nothing is to be applied, the restart-on-OS-load task is ended
                    // first.
                    bool ApplyPreviousManualTunings =AutoTune.ShowCompletedAutoTuningProgress();
                    ManualTune.ManualTuningStartReasons ReasonToApply = ManualTune.GetManualTuningStartReason(false);
                    if(ReasonToApply== ManualTune.ManualTuningStartReasons.Ignored && !ApplyPreviousManualTunings)
                    {
                        TaskScheduler.EndAppRestartOnOsLoad();
                    } 
                    LaunchAllowed = ApplyPreviousManualTunings || ReasonToApply<ManualTune.ManualTuningStartReasons.Apply;
                    ExceptionHandling.Log(EventLogEntryType.Information, string.Format("AutoTuneStart={0} ManualTuneStart={1}", ApplyPreviousManualTunings, ReasonToApply), null, null, ExceptionHandling.DefaultFileName);
                }
            }
            else
            {
                LaunchAllowed = false;
            }

            try
            {
                if (LaunchAllowed)
                {
                    // Sets the principal policy, then checks the current Windows identity for the
                    // built-in Administrators role; without it only a message box is shown.
                    System.AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                    WindowsIdentity Id = WindowsIdentity.GetCurrent();
                    WindowsPrincipal Pw = new WindowsPrincipal(Id);
                    if (Pw.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        // Builds the run-once command line: executable path, the startup switch,
                        // and the debug switch only when a debug file name was set. Without debug
                        // mode the string ends in a trailing space from the empty third argument.
                        RestartPcInfo.RegistryKeyPathRunOnce = Resources.RegistryKeyPathRunOnce;
                        RestartPcInfo.RegistryValueRunOnceName = Resources.RegistryValueRunOnceName;
                        RestartPcInfo.ExePathWithArgs = string.Format("{0} {1} {2}", Application.ExecutablePath, Resources.ParameterLaunchFromStartup, ExceptionHandling.DefaultFileName != null ? Resources.DebugMode : "");

                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        // Built before the splash thread starts: Mono's drawing library must not
                        // measure text on two threads at once.
                        TheMainForm = new MainForm();
                        TheClient = new PerfTuneClientWinForm(TheMainForm);
                        // WinForms needs an STA thread for the splash. As a background thread it
                        // cannot keep the process alive once Main returns.
                        Thread ThreadSplash = new Thread(new ThreadStart(StartSplash));
                        ThreadSplash.SetApartmentState(ApartmentState.STA);
                        ThreadSplash.IsBackground = true;
                        ThreadSplash.Start();

                        // StartSplash assigns the field on the other thread; polling every 100 ms
                        // keeps the next lines from calling methods on null.
                        while (TheSplashScreen == null)
                        {
                            Thread.Sleep(100);
                        }
                        TheSplashScreen.SetSplashMode(Splash.SplashMode.WaitForService);
                        // Ten minutes is 600000 ms; that is how long the splash may stay up while
                        // the service starts and the client connects.
                        TheSplashScreen.ForceClose((int)TimeSpan.FromMinutes(10).TotalMilliseconds);
                        ExceptionHandling.Log(EventLogEntryType.Information, "Waiting for XTU Service to start");
                        bool ServiceValid = ValidateService();
                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("XTU Service has started: {0}", ServiceValid));
                        if (ServiceValid)
                        {
                            TheSplashScreen.SetSplashMode(Splash.SplashMode.ConnectToService);
                            // Only the DifferentPlatform result blocks the connect; any other
                            // detection result counts as supported.
                            bool supported_platform = !(PlatformDetection.GetPlatformType() == PlatformDetection.Platform.DifferentPlatform);
                            bool result = false;
                            if (supported_platform) {
                                // The disconnect handler is attached only after a successful
                                // connect. The Load handler is attached before Application.Run so
                                // that it fires on the form's first load, and it is removed once
                                // the loop has returned.
                                result = TheClient.Connect(true, ThePreferredClient);

                                if (result) {
                                    TheClient.OnDisconnect += new PerfTuneClient.DelegateOnDisconnect(TheClient_OnDisconnect);
                                    try {
                                        TheMainForm.Connect(TheClient);
                                        TheMainForm.Load += new EventHandler(TheMainForm_Load);
                                        // Blocks until the main form closes or Application.Exit is
                                        // called, for example by the disconnect handler.
                                        Application.Run(TheMainForm);
                                        TheMainForm.Load -= new EventHandler(TheMainForm_Load);
                                    }
                                    catch (Exception err) {
                                        ForceCloseSplashScreen();
                                        IPTGPopupMessageBox err_popup = new IPTGPopupMessageBox(err.Message, err.InnerException);
                                        err_popup.ShowDialog();
                                    }
                                }
                                else {
                                    ForceCloseSplashScreen();
                                    IPTGPopupMessageBox err_popup = new IPTGPopupMessageBox(System.Windows.Forms.MessageBoxButtons.OK, Resources.ProgramServerConnectionErrorMessage, Resources.ErrorDetailsProgramServerConnection);
                                    err_popup.ShowDialog();
                                }
                            }
                            else {
                                ForceCloseSplashScreen();
                                IPTGPopupMessageBox err_popup = new IPTGPopupMessageBox(System.Windows.Forms.MessageBoxButtons.OK, Resources.ProgramServerConnectionErrorMessage, Resources.ErrorUnsupportedPlatform);
                                err_popup.ShowDialog();
                            }
                        }
                        else
                        {
                            ForceCloseSplashScreen();
                            ExceptionHandling.Log(EventLogEntryType.Error, Resources.ErrorStartingService);
                            IPTGPopupMessageBox errorBox = new IPTGPopupMessageBox(Resources.FailedToStartConnect, Resources.ErrorStartingService);
                            errorBox.ShowDialog();
                        }
                    }
                    else
                    {
                        ForceCloseSplashScreen();
                        MessageBox.Show(Resources.AppRequiresAdministratorRights);
                    }
                }
            }
            catch (AutoStartPerfTuneConnectException err)
            {
                ExceptionHandling.Log(EventLogEntryType.Error, err.ToString(), err, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                ForceCloseSplashScreen();
                IPTGPopupMessageBox errorBox = new IPTGPopupMessageBox(Resources.FailedToConnect, err.Message);
                errorBox.ShowDialog();
            }
            catch (Exception err)
            {
                ExceptionHandling.Log(EventLogEntryType.Error, Resources.FailedToStartConnect, err, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                ForceCloseSplashScreen();
                IPTGPopupMessageBox errorBox = new IPTGPopupMessageBox(Resources.FailedToStartConnect, err.Message);
                errorBox.ShowDialog();
            }
            // A main form that never ran (no server, a failed connect) is disposed here, not by
            // the finalizer, whose thread must not touch its controls.
            if (TheMainForm != null && !TheMainForm.IsDisposed)
            {
                TheMainForm.Dispose();
            }
            // Close releases the handle in every case; ReleaseMutex only when this process owns
            // the mutex.
            if (MutexOwned == true)
            {
                uiMutex.ReleaseMutex();
            }
            uiMutex.Close();
        }

        /// <summary>
        /// Runs on the main form's first Load, inside Application.Run. A missing or non-bool
        /// WDTRecover property makes the cast throw; that is logged as a warning and treated as no
        /// recovery. When the flag is set it is cleared right away, so it is not reported again on
        /// the next start.
        /// </summary>
        static void TheMainForm_Load(object sender, EventArgs e)
        {
            ManualTune.ManualTuningStartReasons reasonStarted = ManualTune.ManualTuningStartReasons.Ignored;
            bool WDTRecover = false;
            bool DevelopmentCrash = false;
            try
            {
                WDTRecover = (bool)((TheClient.PerfTune.ManualTune).Properties["WDTRecover"]);
                if (WDTRecover)
                {
                    TheClient.PerfTune.ManualTune.ClearWDTRecoveryFlag();
                }
            }
            catch (Exception err)
            {
                ExceptionHandling.Log(EventLogEntryType.Warning, Resources.UnableToReadClearWdtrFlag, err, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                WDTRecover = false;
            }
            reasonStarted = ManualTune.GetManualTuningStartReason(true);
            // True when the manual tuning start reason is Apply or SaveToBIOS.
            DevelopmentCrash = ((reasonStarted == ManualTune.ManualTuningStartReasons.Apply)|| (reasonStarted == ManualTune.ManualTuningStartReasons.SaveToBIOS));
            IPTGPopupMessageBox errorBox = null;
            // Watchdog recovery takes priority over the improper-shutdown notice, and both are
            // skipped while auto-tuning is in progress. The Yes/No text depends on whether
            // restoring the last known good settings needs a reboot. If the user answers No,
            // WdtrSucess stays true.
            if (WDTRecover && (!TheClient.PerfTune.AutoTuningInProgress))
            {
                bool RequiresReboot = TheClient.PerfTune.ManualTune.DoesRestoreLKGSRequireReboot();
                bool WdtrSucess = true;
                errorBox = new IPTGPopupMessageBox(System.Windows.Forms.MessageBoxButtons.YesNo, Resources.WDTRecoverTitle, RequiresReboot ? Resources.WDTRecoverRestartNeeded : Resources.WDTRecoverNoRestartNeeded);
                ForceCloseSplashScreen();
                if (errorBox.ShowDialog(TheMainForm) == DialogResult.Yes)
                {
                    try
                    {
                        TheClient.PerfTune.ManualTune.RestoreLastKnownGoodSettings();
                    }
                    catch (Exception Err)
                    {
                        ExceptionHandling.Log(EventLogEntryType.Error, "Error restoring the last known good settings.", Err, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                        WdtrSucess = false;
                    }
                }
                errorBox = null;
                // The failure popup appears only when the restore failed and no reboot is needed;
                // a failed restore that needs a reboot is only logged.
                if ((WdtrSucess == false) && (RequiresReboot == false))
                {
                    errorBox = new IPTGPopupMessageBox(System.Windows.Forms.MessageBoxButtons.OK, Resources.WDTRecoverTitle, Resources.WDTRecoverFailed);
                }
            }
            else if (DevelopmentCrash && (!TheClient.PerfTune.AutoTuningInProgress))
            {
                errorBox = new IPTGPopupMessageBox(System.Windows.Forms.MessageBoxButtons.OK, Resources.GuiNotShutDownProperlyTitle, Resources.GuiNotShutDownProperlyMessage);
            }

            // When a popup is pending the splash closes at once so the modal dialog, owned by the
            // main form, can be seen; otherwise the splash gets 1000 ms before closing.
            if (null != errorBox)
            {
                ForceCloseSplashScreen();
                errorBox.ShowDialog(TheMainForm);
            }
            else
            {
                TheSplashScreen.ForceClose(1000);
            }

            // The warning is shown only when Notify returns true for the key. Any answer but Yes
            // exits the application; Yes records the key with Notified.
            IPTGIntelWarning Warning = new IPTGIntelWarning();
            if (Warning.Notify(Resources.IntelWarningPopUpKey))
            {
                if (Warning.ShowDialog() != DialogResult.Yes)
                {
                    Application.Exit();
                }
                else
                {
                    Warning.Notified(Resources.IntelWarningPopUpKey);
                }
            }

            TheMainForm.SubscribeOnEnding();
        }

        /// <summary>
        /// Flags are combined bits, and each set bit adds one reason. A shutdown or reboot bit
        /// overrides them all: with ServerError and ServerSystemReboot set, only the reboot popup
        /// appears and the collected reasons go unused. Application.Exit then ends the message
        /// loop, and Main continues with its cleanup.
        /// </summary>
        static void TheClient_OnDisconnect(PerfTuneClient sender, DisconnectFlags disconnect_flags)
        {
            ForceCloseSplashScreen();
            ArrayList disconnectReasons = new ArrayList();

            if ((disconnect_flags & DisconnectFlags.ServerIsTakenOver) != 0)
            {
                disconnectReasons.Add(Resources.DisconnectReasonPreferredClient);
            }

            if ((disconnect_flags & DisconnectFlags.ServerError) != 0)
            {
                disconnectReasons.Add(Resources.DisconnectReasonServerDisappeared);
            }

            if ((disconnect_flags & DisconnectFlags.ServerAutoStopped) != 0)
            {
                disconnectReasons.Add(Resources.DisconnectReasonsServerStopped);
            }

            if (((disconnect_flags & DisconnectFlags.ServerSystemShutdown) != 0) ||
                ((disconnect_flags & DisconnectFlags.ServerSystemReboot) != 0))
            {
                IPTGPopupServerDisconnectReboot popup = new IPTGPopupServerDisconnectReboot();
                popup.FormatString = Resources.DisconnectReasonSystemReboot;
                popup.ShowDialog(TheMainForm);
            }
            else
            {
                IPTGPopupServerDisconnected popup = new IPTGPopupServerDisconnected();
                popup.Reasons = disconnectReasons;
                popup.ShowDialog(TheMainForm);
                popup.TopMost = true;
            }

            Application.Exit();
        }

        /// <summary>
        /// A running console-hosted server counts as a valid service without any waiting. Otherwise
        /// AutoStart.WaitForService blocks until it returns; an exception closes the splash and
        /// yields false, and Main then logs and shows the service-start error.
        /// </summary>
        private static bool ValidateService()
        {
            bool Result = false;
            Process[] RunningServiceConsoleApps = Process.GetProcessesByName("PerfTuneServerConsole");
            if ((RunningServiceConsoleApps != null) && (RunningServiceConsoleApps.Length > 0))
            {
                ExceptionHandling.Log(EventLogEntryType.Information, "Running XTU Service as a console app.");
                Result = true;
            }
            else
            {
                try
                {
                    ExceptionHandling.Log(EventLogEntryType.Information, "Starting and waiting for XTU Service.");
                    Result = AutoStart.WaitForService(true);
                    ExceptionHandling.Log(EventLogEntryType.Information, "Done waiting for XTU Service.");
                }
                catch (Exception err)
                {
                    ForceCloseSplashScreen();
                    IPTGPopupMessageBox errorBox = new IPTGPopupMessageBox(System.Windows.Forms.MessageBoxButtons.OK, Resources.ServiceStartFailedError, err.Message);
                    Result = false;
                }
            }

            return Result;
        }
    }
}
