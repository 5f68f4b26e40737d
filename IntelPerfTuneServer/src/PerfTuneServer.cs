/*
 * Runs the tuning service's server object. Construction loads the configuration, or creates and
 * saves a default one, and probes the chipset watchdog timer; auto tuning stays enabled only on a
 * supported platform with a watchdog present, or in simulator mode. Start builds the remoting
 * server, passes this object to it as its initializer, and then wires the remote events to the
 * manual tuning, hardware monitor and auto tuning handlers that InitRemotingBoundary creates one
 * after another, using m_SubsystemInitialized to run them in turn. A reboot request from manual or
 * auto tuning tells clients to disconnect and starts a single delayed timer that reboots the
 * machine. Stop unhooks everything, disposes it and clears the server and configuration.
 */
using System.Runtime.Remoting;

namespace Intel.PerfTune.Server
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Text;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Reflection;
    using System.IO;
    using System.Threading;
    using Intel.Utilities;
    using Intel.PerfTune.RemotingServer;
    using Intel.PerfTune.Config;
    using Intel.PerfTune.CmdHandler;
    using Intel.PerfTune.VirtualDevices;
    using Intel.PerfTune.CommonDefs;
    using Intel.PerfTune.Public;
    using Intel.PerfTune.FullControl;
    using Intel.GenericParameters.FullControl;
    using Intel.GenericParameters.ReadOnly;
    using IPerfTune = Intel.PerfTune.FullControl.IPerfTune;
    using IManualTune = Intel.PerfTune.FullControl.IManualTune;
    using System.Reflection.Emit;


    public class PerfTuneServer : IPerfTuneInitializer
    {
        /// <summary>
        /// Passed to the reboot Timer as its due time, with an infinite period, so the reboot fires
        /// once, 5000 ms after it is scheduled.
        /// </summary>
        private const uint RebootDelay = 5000; //millisecond

        /// <summary>
        /// Public, static and writable, so any code in the process can change the name after
        /// startup.
        /// </summary>
        public static string AppName = Intel.PerfTune.Server.Properties.Resources.ServiceName;

        /// <summary>
        /// Guards Start, Stop, the client-change handler and reboot timer creation, so these do not
        /// interleave with each other.
        /// </summary>
        protected object m_Lock = new object();
        /// <summary>
        /// Non-null marks the server as started: Start refuses to run again, Stop clears it, and
        /// Channels and PerfTune read through it.
        /// </summary>
        private PerfTuneRemotingServer m_PerfTune = null;
        protected PerfTuneConfig m_Configuration = null;
        protected VirtualDeviceCommandProcessor m_VdCommandProcessor = null;
        protected HwMonitorHandler m_HardwareMonitor = null;
        protected AutoTuningHandler m_AutoTuning = null;
        protected ManualTuningHandler m_ManualTuning = null;
        /// <summary>
        /// Set by _OnAutoTuneStopped and _OnManualTuneFinalizeRestore; Stop reads both flags to
        /// pick the disconnect flags it sends to clients.
        /// </summary>
        protected bool m_AutoTuneRebootRequested = false;
        protected bool m_ManualTuneRebootRequested = false;
        /// <summary>
        /// Created by the first reboot request and never cleared in this class, so later requests
        /// do not reschedule the reboot.
        /// </summary>
        private Timer m_RebootTimer;
        /// <summary>
        /// Provides synchronization among server subsystem inits
        /// </summary>
        private ManualResetEvent m_SubsystemInitialized = new ManualResetEvent(false);

        /// <summary>
        /// Stays null unless the constructor receives a config path.
        /// </summary>
        protected string m_UserConfigFile = null;
        // Used to determine if loading from disk is allowed
        protected bool m_UserConfigFilePresent = false;

        /// <summary>
        /// An existing file is loaded as is; otherwise an in-memory default is used and a separate
        /// default instance is written to m_UserConfigFile, so the file exists next time.
        /// Exceptions are not caught here; _Init logs them and falls back to a default.
        /// </summary>
        protected virtual void _LoadConfigurationData()
        {
            // Always load the current working configuration from persistence
            // if there is already a WorkingConfig file in place, load it up.
            if (m_UserConfigFile != null && File.Exists(m_UserConfigFile))
            {
                // Returning here keeps an existing file from being overwritten with defaults.
                m_Configuration = PerfTuneConfig.LoadConfiguration(m_UserConfigFile);
                return;
            }
            // ship down the default virgin configuration.
            m_Configuration = new PerfTuneConfig();
            // write a default config so there is something to manipulate.
            PerfTuneConfig.SaveConfiguration(m_UserConfigFile, new PerfTuneConfig());
        }//_LoadConfigurationData()

        /// <summary>
        /// Delegates to _Init with 0 as the reboot argument.
        /// </summary>
        public PerfTuneServer(bool simulator, string config_file)
        {
            _Init(simulator, 0, config_file);
        }//PerfTuneServer()

        public PerfTuneServer(bool simulator, int reboot_in_seconds, string config_file)
        {
            _Init(simulator, reboot_in_seconds, config_file);
        }//PerfTuneServer()

        /// <summary>
        /// Runs the whole setup for both constructors: configuration load, watchdog probe, logging
        /// of the results, the auto tune gating, and the virtual device processor when not
        /// simulating. Apart from the configuration load, which is logged and replaced by a default
        /// on failure, only watchdog probe errors are caught.
        /// </summary>
        private void _Init(bool simulator, int reboot_in_seconds, string config_file)
        {
            try
            {
                // With a null path, m_UserConfigFile stays null and that null path is what
                // _LoadConfigurationData checks and saves to.
                if (config_file != null)
                {
                    m_UserConfigFile = config_file;
                    m_UserConfigFilePresent = true;
                }
                _LoadConfigurationData();
            }
            catch (Exception ex)
            {
                ExceptionHandling.Log(EventLogEntryType.Warning, Intel.PerfTune.Server.Properties.Resources.FAIL_LoadPerfTuneConfig, ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
            finally
            {
                // Runs whether or not loading threw, so m_Configuration is never null after this
                // point; the auto tune logging and gating below dereference it.
                if (m_Configuration == null)
                {
                    m_Configuration = new PerfTuneConfig();
                }
            }

            XtuServiceLaunchProgress.UpdateProgressInfo(false);

            ExceptionHandling.Log(EventLogEntryType.Information, "Service Initialization starting.", null, null, ExceptionHandling.DefaultFileName);

            // Starts at 0 and is forced back to 0 if any part of the probe throws, so a failed
            // probe counts as no watchdog and auto tuning is disabled outside simulator mode.
            int wdt_presence = 0;
            try
            {
                uint timeoutSeconds1;
                int wdt_active;
                uint timeoutSeconds2;

                // Queries the chipset watchdog control for presence and running state.
                ChipsetAccessLib.IChipsetWDTControl wdt_control = new ChipsetAccessLib.ChipsetWDTControlClass();
                wdt_control.WdtIsPresent(out wdt_presence);
                wdt_control.WdtIsRunning(out wdt_active, out timeoutSeconds1, out timeoutSeconds2);

                // A nonzero wdt_active is logged as true and zero as false.
                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: Watchdog timer is running before service has been started = {0}.", wdt_active == 0 ? false : true), null, null, ExceptionHandling.DefaultFileName);
            }
            catch
            {
                wdt_presence = 0;
            }

            ExceptionHandling.Log(EventLogEntryType.Information, "XTU Version=" + Assembly.GetEntryAssembly().GetName().Version.ToString(), null, null, ExceptionHandling.DefaultFileName);
            ExceptionHandling.Log(EventLogEntryType.Information, "AutoTune.Enabled=" + m_Configuration.AutoTune.Enabled.ToString(), null, null, ExceptionHandling.DefaultFileName);
            ExceptionHandling.Log(EventLogEntryType.Information, "WatchdogTimerPresence=" + wdt_presence.ToString(), null, null, ExceptionHandling.DefaultFileName);

            // Wdt_presence keeps track of whether the system supports the watchdog timer 
            // In a situation where the system does not, auto tuning is disabled (can change environment variable for testing purposes)
            m_Configuration.AutoTune.Enabled = m_Configuration.AutoTune.Enabled && 
                (PlatformDetection.GetPlatformType() != PlatformDetection.Platform.Unsupported) && ((wdt_presence != 0) || simulator );

            // In simulator mode m_VdCommandProcessor stays null, and that null is what the manual
            // tuning and hardware monitor handlers later receive.
            if (!simulator)
            {
                m_VdCommandProcessor = new VirtualDeviceCommandProcessor(m_Configuration);
            }

            ExceptionHandling.Log(EventLogEntryType.Information, "Service Initialization completed.", null, null, ExceptionHandling.DefaultFileName);
        }//_Init()

        /// <summary>
        /// Under m_Lock, rejects a second start or a missing configuration, then creates the
        /// remoting server and starts it with this object as initializer. It logs an initial state
        /// snapshot when a hardware monitor exists, pushes the auto tune enabled flag, and hooks
        /// the remote and manual tuning events. Any exception during this is logged, m_PerfTune is
        /// cleared and false is returned; true is returned only when the server survived setup.
        /// </summary>
        public virtual bool Start(Type preferred_client_type)
        {
            ExceptionHandling.Log(EventLogEntryType.Information, "Internal Server Object Starting: ENTER", null, null, ExceptionHandling.DefaultFileName);
            PerfTuneRemotingServer perftune;
            IDictionary<string, IComparable> dictionary;
            string s;
            lock (m_Lock)
            {
                // already started
                if (m_PerfTune != null)
                {
                    // A repeated Start throws instead of returning false, so callers must not
                    // retry a successful start.
                    throw new InvalidOperationException("The PerfTune Server has already started.");
                }
                // attempted to start before configuration was setup
                if (m_Configuration == null)
                {
                    throw new InvalidOperationException("The PerfTune Server Configuration is null.");
                }

                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("Internal Server Object Starting: ConfigExists={0}", !(m_Configuration == null)), null, null, ExceptionHandling.DefaultFileName);

                if (m_Configuration != null)
                {
                    ExceptionHandling.Log(EventLogEntryType.Information, string.Format("Internal Server Object Starting: Initializing... START"), null, null, ExceptionHandling.DefaultFileName);
                    // OnClientsChanged is static, so the handler is attached at class level; Stop
                    // removes it again.
                    PerfTuneRemotingServer.OnClientsChanged += new PerfTuneRemotingServer.DelegateClientsChanged(PerfTuneRemotingServer_OnClientsChanged);
                    perftune = new PerfTuneRemotingServer(preferred_client_type);
                    try
                    {
                        // Assigned before perftune.Start, so anything reached during that call
                        // that reads m_PerfTune, such as _InitAutoTune or the PerfTune property,
                        // sees the new server.
                        m_PerfTune = perftune;
                        // Passes this object to the remoting server as its IPerfTuneInitializer.
                        perftune.Start(this);
                        // The simulator builds its meters itself and creates no hardware monitor
                        // handler: there is nothing to update or snapshot then.
                        if (m_HardwareMonitor != null)
                        {
                        // Required to do an initial hardware monitor update before manual tuning queries it
                        HwMonitorHandler.UpdateHardwareMonitors(HwMonitorHandler.UpdateHardwareMonitorFlags.DerivedSettings, true, true);
                        // Fills a fresh dictionary with current values (not next-boot values),
                        // formats it through the auto tune engine helper and writes it to the log
                        // as one entry.
                        dictionary = new SerializableDictionary<string, IComparable>();
                        GetSystemStateSnapshot(ref dictionary, false);
                        s = AbstractAutoTuneEngine.GetSystemStateDictionaryString(dictionary, false);
                        ExceptionHandling.Log(EventLogEntryType.Information, s);
                        }
                        // Uses the flag that _Init already combined with the platform and watchdog
                        // checks.
                        perftune.PerfTune.EnableAutoTune(m_Configuration.AutoTune.Enabled);

                        // hook up manual tune event handlers
                        perftune.PerfTune.OnCommitManualTune += new DelegateTransactionRequest<Intel.PerfTune.FullControl.IPerfTune, IManualTuneInput>(_OnManualTuneCommit);
                        // Commit and apply requests from clients are forwarded to the manual
                        // tuning handler, and its long result goes back to the caller.
                        perftune.PerfTune.OnApplyManualTune += new DelegateTransactionRequest<Intel.PerfTune.FullControl.IPerfTune, IManualTuneInput>(_OnManualTuneApply);
                        // Reset-delay, client-disconnect and snapshot requests are hooked to this
                        // object's private handlers.
                        perftune.PerfTune.OnResetAutoTuneResumeDelay += new DelegatePropertyChanged<IPerfTune, IPerfTune>(_OnResetAutoTuneResumeDelay);
                        perftune.PerfTune.OnClientDisconnect += new DelegatePropertyChanged<IPerfTune, IPerfTune>(_OnClientDisconnect);
                        perftune.PerfTune.OnGetSystemStateSnapshot += new DelegatePropertyChanged<IPerfTune, IDictionary<string, IComparable>>(_OnGetSystemStateSnapshot);

                        // Dereferences m_ManualTuning, so it must have been created during
                        // perftune.Start; if it is null, the exception is caught below and Start
                        // returns false.
                        m_ManualTuning.OnGetSystemStateSnapshot += new DelegatePropertyChanged<ManualTuningHandler, IDictionary<string, IComparable>>(_ManualTuning_OnGetSystemStateSnapshot);
                        m_ManualTuning.OnGetExpectedSystemStateSnapshotOnNextBoot += new DelegatePropertyChanged<ManualTuningHandler, IDictionary<string, IComparable>>(_ManualTuning_OnGetExpectedSystemStateSnapshotOnNextBoot);
                    }
                    catch (Exception ex)
                    {
                        // Logged as an error, after which the server is treated as not started.
                        ExceptionHandling.Log(EventLogEntryType.Error, Intel.PerfTune.Server.Properties.Resources.FAIL_InitFailAfterConfigLoad, ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                        //Failed to initialize for some reason so we null out the server
                        m_PerfTune = null;
                    }
                    ExceptionHandling.Log(EventLogEntryType.Information, string.Format("Internal Server Object Starting: Initializing... FINISH"), null, null, ExceptionHandling.DefaultFileName);
                }
            }
            ExceptionHandling.Log(EventLogEntryType.Information, string.Format("Internal Server Object Starting: EXIT={0}", !(m_PerfTune == null)), null, null, ExceptionHandling.DefaultFileName);
            // True only when the try block completed without an exception.
            return (m_PerfTune != null);
        }//Start()

        /// <summary>
        /// Keeps the manual tuning watchdog registrations in step with the connected clients, under
        /// m_Lock and only once manual tuning exists. Each new client is registered with _OnWdtPing
        /// as its ping callback, and each disconnected client is unregistered. When the count of
        /// remaining clients is 0, the handler's own entry is unregistered as well. For example,
        /// with all=0, new=0 and disconnected=1, the one client is unregistered and then
        /// m_ManualTuning itself.
        /// </summary>
        private void PerfTuneRemotingServer_OnClientsChanged(ReadOnlyCollection<RemotingClient> all_clients, ReadOnlyCollection<RemotingClient> new_clients, ReadOnlyCollection<RemotingClient> disconnected_clients)
        {
            lock (m_Lock)
            {
                if (m_ManualTuning != null)
                {
                    if (m_AutoTuning != null)
                    {
                        // Logs the three counts and whether auto tuning is in progress, or
                        // DISABLED when no auto tuning handler exists.
                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("PerfTuneRemotingServer_OnClientsChanged(all_clients={0}, new_clients={1}, disconnected_clients={2}, auto_tuning={3}", all_clients.Count, new_clients.Count, disconnected_clients.Count, m_AutoTuning.AutoTuningInProgress), null, null, ExceptionHandling.DefaultFileName);
                    }
                    else
                    {
                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("PerfTuneRemotingServer_OnClientsChanged(all_clients={0}, new_clients={1}, disconnected_clients={2}, auto_tuning=DISABLED", all_clients.Count, new_clients.Count, disconnected_clients.Count), null, null, ExceptionHandling.DefaultFileName);
                    }

                    // need to kick off watchdog timer for each new client, so client application can manual tuning as well:
                    foreach (RemotingClient client_obj in new_clients)
                    {
                        m_ManualTuning.RegisterWatchdogTimerObject(client_obj, _OnWdtPing);
                    }

                    foreach (RemotingClient client_obj in disconnected_clients)
                    {
                        m_ManualTuning.UnregisterWatchdogTimerObject(client_obj);
                    }

                    // need to stop watchdog timer if no client connected
                    if (all_clients.Count == 0)
                    {
                        // Passes the handler object itself as the key, not a client.
                        m_ManualTuning.UnregisterWatchdogTimerObject(m_ManualTuning);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the derived hardware monitor settings before taking the snapshot, so it
        /// reflects current readings. The caller's dictionary is filled in place.
        /// </summary>
        private void _ManualTuning_OnGetSystemStateSnapshot(ManualTuningHandler sender, IDictionary<string, IComparable> new_value)
        {
            HwMonitorHandler.UpdateHardwareMonitors(HwMonitorHandler.UpdateHardwareMonitorFlags.DerivedSettings, true, true);
            GetSystemStateSnapshot(ref new_value, false);
        }

        /// <summary>
        /// Same as the current snapshot, except the dictionary receives the last committed values,
        /// which are the ones expected after the next boot.
        /// </summary>
        private void _ManualTuning_OnGetExpectedSystemStateSnapshotOnNextBoot(ManualTuningHandler sender, IDictionary<string, IComparable> new_value)
        {
            HwMonitorHandler.UpdateHardwareMonitors(HwMonitorHandler.UpdateHardwareMonitorFlags.DerivedSettings, true, true);
            GetSystemStateSnapshot(ref new_value, true);
        }

        /// <summary>
        /// Answers a remote snapshot request the same way, filling the dictionary the client
        /// supplied.
        /// </summary>
        private void _OnGetSystemStateSnapshot(IPerfTune sender, IDictionary<string, IComparable> new_value)
        {
            HwMonitorHandler.UpdateHardwareMonitors(HwMonitorHandler.UpdateHardwareMonitorFlags.DerivedSettings, true, true);
            GetSystemStateSnapshot(ref new_value, false);
        }

        /// <summary>
        /// m_AutoTuning exists only when _InitAutoTune found auto tuning enabled and a non-null
        /// auto tune object.
        /// </summary>
        private void _OnResetAutoTuneResumeDelay(IPerfTune sender, IPerfTune new_value)
        {
            // Since this is called from a remoted call, just respond and do AutoTuning
            // sequence in the background.
            m_AutoTuning.ResetAutoTuneResumeDelay();
        }

        /// <summary>
        /// Empty; it is still hooked in Start and unhooked in Stop.
        /// </summary>
        private void _OnClientDisconnect(IPerfTune sender, IPerfTune new_value)
        {
        }//_OnClientDisconnect

        /// <summary>
        /// Under m_Lock and only when started, builds the disconnect flags and unhooks the static
        /// client event. It then tells clients why the server is shutting down, unhooks the
        /// remaining handlers, and disposes the subsystems before stopping the remoting server. An
        /// exception skips the steps after it, but the finally still clears the server and
        /// configuration. Because m_Configuration is cleared, a later Start on this instance throws
        /// InvalidOperationException.
        /// </summary>
        public virtual void Stop()
        {
            DisconnectFlags is_disconnect_from_reboot;

            lock (m_Lock)
            {
                ExceptionHandling.Log(EventLogEntryType.Information, String.Format("Internal Server Object Stopping: ENTER (ObjectExists={0})", !(m_PerfTune == null)), null, null, ExceptionHandling.DefaultFileName);
                if (m_PerfTune != null)
                {
                    // The flags are OR-ed together; with both reboot flags set, clients receive
                    // GeneralExit | AT_RebootRequested | MT_RebootRequested.
                    is_disconnect_from_reboot = DisconnectFlags.GeneralExit;
                    if (m_AutoTuneRebootRequested)
                    {
                        is_disconnect_from_reboot |= DisconnectFlags.AT_RebootRequested;
                    }
                    if (m_ManualTuneRebootRequested)
                    {
                        is_disconnect_from_reboot |= DisconnectFlags.MT_RebootRequested;
                    }

                    try
                    {
                        ExceptionHandling.Log(EventLogEntryType.Information, String.Format("Internal Server Object Stopping: Shutdown Notification"), null, null, ExceptionHandling.DefaultFileName);

                        // Removed first, so client changes during shutdown no longer reach the
                        // manual tuning handler that is about to be disposed.
                        PerfTuneRemotingServer.OnClientsChanged -= new PerfTuneRemotingServer.DelegateClientsChanged(PerfTuneRemotingServer_OnClientsChanged);
                        // Clients are notified before any subsystem is disposed or the remoting
                        // server is stopped.
                        m_PerfTune.PerfTune.NotifyAllofShutdown(is_disconnect_from_reboot);

                        // unhook manual tune event handlers
                        m_PerfTune.PerfTune.OnCommitManualTune -= new DelegateTransactionRequest<Intel.PerfTune.FullControl.IPerfTune, IManualTuneInput>(_OnManualTuneCommit);
                        m_PerfTune.PerfTune.OnApplyManualTune -= new DelegateTransactionRequest<Intel.PerfTune.FullControl.IPerfTune, IManualTuneInput>(_OnManualTuneApply);
                        m_PerfTune.PerfTune.OnResetAutoTuneResumeDelay -= new DelegatePropertyChanged<Intel.PerfTune.FullControl.IPerfTune, Intel.PerfTune.FullControl.IPerfTune>(_OnResetAutoTuneResumeDelay);
                        m_PerfTune.PerfTune.OnClientDisconnect -= new DelegatePropertyChanged<Intel.PerfTune.FullControl.IPerfTune, Intel.PerfTune.FullControl.IPerfTune>(_OnClientDisconnect);
                        m_PerfTune.PerfTune.OnGetSystemStateSnapshot -= new DelegatePropertyChanged<Intel.PerfTune.FullControl.IPerfTune, IDictionary<string, IComparable>>(_OnGetSystemStateSnapshot);

                        m_ManualTuning.OnGetSystemStateSnapshot -= new DelegatePropertyChanged<ManualTuningHandler, IDictionary<string, IComparable>>(_ManualTuning_OnGetSystemStateSnapshot);
                        m_ManualTuning.OnGetExpectedSystemStateSnapshotOnNextBoot -= new DelegatePropertyChanged<ManualTuningHandler, IDictionary<string, IComparable>>(_ManualTuning_OnGetExpectedSystemStateSnapshotOnNextBoot);

                        if (m_HardwareMonitor != null)
                        {
                            // Teardown order: hardware monitor, manual tuning, virtual device
                            // processor, then the remoting server last.
                            m_HardwareMonitor.Dispose();
                        }
                        if (m_ManualTuning != null)
                        {
                            m_ManualTuning.Dispose();
                        }
                        if (m_VdCommandProcessor != null)
                        {
                            m_VdCommandProcessor.Shutdown();
                        }
                        if (m_PerfTune != null)
                        {
                            m_PerfTune.Stop();
                        }

                        ExceptionHandling.Log(EventLogEntryType.Information, String.Format("Internal Server Object Stopping: Disposed All Objects"), null, null, ExceptionHandling.DefaultFileName);
                    }
                    catch (Exception ex)
                    {
                        // Logged without rethrowing; the finally still runs.
                        ExceptionHandling.Log(EventLogEntryType.Error, Intel.PerfTune.Server.Properties.Resources.FAIL_ServerStop, ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                    }
                    finally
                    {
                        // Clearing both fields marks the instance as stopped whether or not
                        // teardown succeeded.
                        m_PerfTune = null;
                        m_Configuration = null;
                        ExceptionHandling.Log(EventLogEntryType.Information, String.Format("Internal Server Object Stopping: Objects are null"), null, null, ExceptionHandling.DefaultFileName);
                    }
                }
                ExceptionHandling.Log(EventLogEntryType.Information, String.Format("Internal Server Object Stopping: EXIT"), null, null, ExceptionHandling.DefaultFileName);
            }
        }//Stop()

        /// <summary>
        /// Ping callback registered for each new client; it accepts every ping by always returning
        /// true.
        /// </summary>
        protected bool _OnWdtPing(ITuningFunctions sender, object obj)
        {
            return true;
        }

        /// <summary>
        /// Creates the subsystems in order: manual tuning, hardware monitor, the link between their
        /// summaries, then auto tuning. Each step gets its own ManualResetEvent, and the method
        /// blocks until all three are set. The auto tune step sets its own event itself when it is
        /// skipped or fails, so a disabled auto tune cannot hold up the wait. Manual and hardware
        /// monitor init failures propagate as exceptions.
        /// </summary>
        public virtual void InitRemotingBoundary(IManualTune manual_tune, IHardwareMonitor hardware_monitor, IAutoTune auto_tune)
        {
            ManualResetEvent hw_monitor_at_set = new ManualResetEvent(false);
            ManualResetEvent manual_tuning_at_set = new ManualResetEvent(false);
            ManualResetEvent is_done_init = new ManualResetEvent(false);
            ManualResetEvent[] wait_handles = new ManualResetEvent[]
            {
                hw_monitor_at_set,
                manual_tuning_at_set,
                is_done_init
            };

            // Always do Manual Tuning first since it also does HW monitor init calls
            _InitManualTune(manual_tune, hardware_monitor, manual_tuning_at_set);
            // Runs after manual tuning, because both use m_SubsystemInitialized in sequence and
            // manual tuning resets it before this step waits.
            _InitHardwareMonitor(manual_tune, hardware_monitor, hw_monitor_at_set);
            // Links the summary to the hardware monitor before auto tuning is set up.
            _ConnectManualTuneAndHardwareMonitor(manual_tune, hardware_monitor);

            //Need to wait since AutoTune don't have its own thread.
            //If we don't wait we have a cross thread call since command handler post commands to us.
            _InitAutoTune(auto_tune, is_done_init);

            // Waits with no timeout for all three events.
            WaitHandle.WaitAll(wait_handles);
        }

        /// <summary>
        /// Finalize any registration with Windows or other software for persisting
        /// manual tune settings or performance profiles.
        /// </summary>
        public void RegisterProfileChange(IManualTune manualTune)
        {

            // A registration failure is logged as an error and not rethrown, so the caller carries
            // on.
            try
            {
                m_ManualTuning.FinalizePowerEventSwitchingInit();    
            }
            catch (Exception ex)
            {
                ExceptionHandling.Log(EventLogEntryType.Error,"Could not register for system state change events.",ex,ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
            
        }

        /// <summary>
        /// Builds the manual tuning handler from the configuration's ManualTune section; in
        /// simulator mode the virtual device processor passed here is null.
        /// </summary>
        protected void _InitManualTuning(IManualTune manual_tune, IHardwareMonitor hardware_monitor, ManualResetEvent synch)
        {
            m_ManualTuning = new ManualTuningHandler(manual_tune, hardware_monitor, m_VdCommandProcessor, m_Configuration.ManualTune, synch);
        }

        /// <summary>
        /// Installs the restore-finalize delegate on manual_tune, creates the handler, and hooks
        /// its initialized and transaction-complete events. It then starts the handler's init and
        /// blocks until the handler signals, and only after that builds the summary. Any failure is
        /// wrapped in a new Exception and propagates out of InitRemotingBoundary.
        /// </summary>
        protected virtual void _InitManualTune(IManualTune manual_tune, IHardwareMonitor hardware_monitor, ManualResetEvent synch)
        {
            try
            {
                manual_tune.SetManualTuneRestoreFinalizeDelegate(new DelegateFinalizeManualTuneRestore(_OnManualTuneFinalizeRestore));

                _InitManualTuning(manual_tune, hardware_monitor, synch);
                // Subscribed before InitManualTuningHandler so an initialized signal raised during
                // that call is not missed.
                m_ManualTuning.OnInitialized += _OnCommandHandlerInitializedSubSystem;
                m_ManualTuning.OnTransactionComplete += new DelegatePropertyChanged<IPerfTuneInput, IApplyCommitTransaction>(_ManualTuning_OnTransactionComplete);
                m_ManualTuning.InitManualTuningHandler();
                // takes care: m_SubsystemInitialized is used to sync init
                m_SubsystemInitialized.WaitOne();
                // Reset so the hardware monitor init that follows waits for its own signal instead
                // of returning at once on this one.
                m_SubsystemInitialized.Reset();
                m_ManualTuning.InitSummary();
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception.
                throw new Exception("Failed to initialize Manual Tuning Subsystem", ex);
            }
        }

        /// <summary>
        /// Forwards completed apply or commit transactions to remote clients through the PerfTune
        /// property, which needs m_PerfTune to be set.
        /// </summary>
        private void _ManualTuning_OnTransactionComplete(IPerfTuneInput sender, IApplyCommitTransaction new_value)
        {
            this.PerfTune.NotifyApplyCommitTransactionComplete(new_value);
        }

        /// <summary>
        /// Creates the hardware monitor handler with the same signal-and-reset pattern, then copies
        /// its fan and temperature meters into manual_tune.Thermals. Keys come from each meter's
        /// MeterType through MeterTypeConversion. A missing key is added, a key already holding
        /// that same meter is left alone, and a key holding a different meter throws. All failures
        /// are wrapped and rethrown.
        /// </summary>
        protected virtual void _InitHardwareMonitor(IManualTune manual_tune, IHardwareMonitor hardware_monitor, ManualResetEvent synch)
        {
            try
            {
                
                    // Receives the same synch event given to InitRemotingBoundary for the hardware
                    // monitor.
                    m_HardwareMonitor = new HwMonitorHandler(manual_tune, hardware_monitor, m_VdCommandProcessor, synch);

                    m_HardwareMonitor.OnInitialized += _OnCommandHandlerInitializedSubSystem;
                    m_HardwareMonitor.InitHardwareMonitoringHandler();
                    m_SubsystemInitialized.WaitOne();
                    m_SubsystemInitialized.Reset();
                
                // The meter copying runs only when manual_tune and its Thermals exist; each
                // dictionary is filled only when it is non-null.
                if (manual_tune != null && manual_tune.Thermals != null)
                {
                    IMeter m;
                    FanUsages uum;
                    if (manual_tune.Thermals.FanSpeeds != null)
                    {
                        foreach (var i in hardware_monitor.FanSpeeds)
                        {
                            m = i;
                            uum = MeterTypeConversion.ToFanUsage(m.MeterType);
                            // For example, if a fan meter converts to a usage key not yet present,
                            // it is added; if the key already maps to that same meter, nothing
                            // happens.
                            if (!manual_tune.Thermals.FanSpeeds.ContainsKey(uum))
                                // if there wasn't an instance in the auto tune domain, add one
                                manual_tune.Thermals.FanSpeeds.Add(uum, i);
                            else if (manual_tune.Thermals.FanSpeeds[uum] != i)
                            {
                                // if the auto tune domain has a different instance than the one in the platform, throw
                                StringBuilder sb = new StringBuilder();
                                // The message names both the usage key and the raw meter type.
                                sb.AppendFormat("A meter for {0}/{1} has already been added to IManualTune.FanSpeeds but it is different than the meter in the IHardwareMonitor.FanSpeeds.", uum, m.MeterType);
                                throw new ApplicationException(sb.ToString());
                            }
                        }
                    }
                    if (manual_tune.Thermals.Sensors != null)
                    {

                        foreach (var i in hardware_monitor.Temperatures)
                        {
                            m = i;
                            TempUsagesSensors tus = MeterTypeConversion.ToTempUsage(m.MeterType);
                            // Same rule for temperatures: add when absent, accept the same meter,
                            // throw on a different one.
                            if (!manual_tune.Thermals.Sensors.ContainsKey(tus))
                                // if there wasn't an instance in the auto tune domain, add one
                                manual_tune.Thermals.Sensors.Add(tus, i);
                            else if (manual_tune.Thermals.Sensors[tus] != i)
                            {
                                // if the auto tune domain has a different instance than the one in the platform, throw
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat("A meter for {0}/{1} has already been added to IManualTune.Sensors but it is different than the meter in the IHardwareMonitor.Temperatures.", tus, m.MeterType);
                                throw new ApplicationException(sb.ToString());
                            }
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Wraps every failure, including the meter conflicts above, keeping the cause as
                // the inner exception.
                throw new Exception("Failed to initialize Hardware Monitoring Subsystem", ex);
            }
        }

        /// <summary>
        /// Points the manual tune summary at the hardware monitor only when the monitor and its
        /// Voltages exist; otherwise the summary is left as it was. manual_tune itself is
        /// dereferenced without a check.
        /// </summary>
        protected virtual void _ConnectManualTuneAndHardwareMonitor(IManualTune manual_tune, IHardwareMonitor hardware_monitor)
        {
            var sum = manual_tune;
            if (hardware_monitor != null && hardware_monitor.Voltages != null)
            {
                sum.Summary.HardwareMonitor = hardware_monitor;
            }
        }

        /// <summary>
        /// Shared by the manual tuning and hardware monitor OnInitialized events; it only wakes
        /// whichever init is currently waiting.
        /// </summary>
        private void _OnCommandHandlerInitializedSubSystem(object sender)
        {
            m_SubsystemInitialized.Set();
        }

        /// <summary>
        /// Returns the keys whose flag is true, in key enumeration order; for example {A: true, B:
        /// false, C: true} gives [A, C]. An empty map gives an empty collection.
        /// </summary>
        protected ReadOnlyCollection<T> _GetAllowedValues<T>(IDictionary<T, bool> valueconfig)
        {
            List<T> allowedvalues = new List<T>(valueconfig.Count);

            foreach (T i in valueconfig.Keys)
            {
                if (valueconfig[i])
                    allowedvalues.Add(i);
            }

            return allowedvalues.AsReadOnly();
        }

        /// <summary>
        /// Narrows a discrete parameter to the allowed values, assigns the configured default if
        /// one exists, and sets writability to the inverse of the read-only flag. readonlyconfig is
        /// indexed without a check, so it must contain ipa.
        /// </summary>
        protected void _ConfigureAutoTuneFeature<T>(IParameter<T> p, InputParameters.AutoTune ipa,
            IDictionary<InputParameters.AutoTune, bool> readonlyconfig,
            IDictionary<InputParameters.AutoTune, string> defaults,
            IDictionary<T, bool> allowedvalues) where T : IComparable
        {
            // The supported values are narrowed only for discrete parameters and only when an
            // allowed map is given; passing null keeps the parameter's own set.
            if (allowedvalues != null && p.ConstraintType == ParameterConstraintTypes.Discrete)
            {
                (p as IParameterDiscrete<T>).SupportedValues = _GetAllowedValues(allowedvalues);
            }
            if (defaults.ContainsKey(ipa) && defaults[ipa] != null)
            {
                // A missing or null default leaves the parameter's current value; otherwise the
                // stored string is handed to AssignValue.
                p.AssignValue(defaults[ipa]);
            }
            p.IsValueWritable = !readonlyconfig[ipa];
        }

        /// <summary>
        /// The flag passed to EnableFeature and returned is the EnabledParameters entry of ipa.
        /// </summary>
        protected bool _EnableAutoTuningFeature(IAutoTune iat, AutoTuneFeatures feature,  InputParameters.AutoTune ipa, AutoTuneConfig atc)
        {
            // EnabledParameters is indexed without a check, so it must contain ipa.
            iat.EnableFeature(feature,            atc.EnabledParameters[ipa]);
            return atc.EnabledParameters[ipa];
        }

        /// <summary>
        /// Derives the manual tuning item and auto tune feature for one voltage by offsetting both
        /// from their first voltage member. When the manual parameter exists, the feature is
        /// enabled and any voltage info found gets its normal voltage and allowed list from that
        /// parameter. Otherwise the feature is disabled and its info entry is set to null.
        /// Out-of-range results are ignored, and any failure is wrapped in an ApplicationException
        /// naming the item.
        /// </summary>
        private void _ConfigureVoltageOptions(IAutoTune iat, ConfigurableVoltages voltage_feature)
        {
            // The ConfigurableVoltages value is used as an offset into both enums, so their
            // voltage members must follow the same numeric order; a value of 0 maps to
            // VoltMaxOffset and VoltageMaxOffset.
            ItemId voltage_inputitem = (ItemId)((int)ItemId.VoltMaxOffset + voltage_feature);
            AutoTuneFeatures voltage_option = (AutoTuneFeatures)((int)AutoTuneFeatures.VoltageMaxOffset + voltage_feature);

            try
            {
                // A value past VoltPairedK or VoltageMaxPairedK falls outside this check and does
                // nothing at all.
                if (voltage_inputitem >= ItemId.VoltMaxOffset &&
                    voltage_inputitem <= ItemId.VoltPairedK &&
                    voltage_option >= AutoTuneFeatures.VoltageMaxOffset && 
                    voltage_option <= AutoTuneFeatures.VoltageMaxPairedK)
                {
                    // A direct cast: a null result passes through and takes the disabled branch
                    // below.
                    IInitializedDiscreteSetting p = (IInitializedDiscreteSetting)m_ManualTuning.RetrieveParameter(voltage_inputitem);
                    if (p != null)
                    {
                        IVoltageInfo iv = null;
                        iat.EnableFeature(voltage_option, true);
                        // When the voltage has no info entry, the feature stays enabled but no
                        // limits are filled in.
                        if (iat.VoltageLimits.ConfigurableVoltageInfo.TryGetValue(voltage_feature, out iv))
                        {
                            if (p.SystemDefaultValue == null)
                            {
                                throw new NullReferenceException(string.Format("Default value for {0} is null.", voltage_inputitem.GetLocalizedItemIdString()));
                            }
                            if (iv == null)
                            {
                                throw new NullReferenceException(string.Format("IVoltageInfo interface for {0}/{1} is null.", voltage_feature, voltage_inputitem.GetLocalizedItemIdString()));
                            }
                            if (iv.NormalVoltage == null)
                            {
                                throw new NullReferenceException(string.Format("IVoltageInfo.NormalVoltage for {0}/{1} is null.", voltage_feature, voltage_inputitem.GetLocalizedItemIdString()));
                            }
                            // The system default is converted to float and becomes the normal
                            // voltage.
                            iv.NormalVoltage.Value = (float)TypeHelperFunctions.ConvertNumericIComparable(typeof(float),
                                p.SystemDefaultValue);
                            ReadOnlyCollection<IComparable> allowedrange = p.SupportedValues;
                            List<float> allowedvoltages = new List<float>(allowedrange.Count);
                            foreach (var i in allowedrange)
                            {
                                // Each supported value must be a boxed float; unboxing any other
                                // numeric type throws InvalidCastException, which the catch below
                                // wraps.
                                float allowedvoltage = (float)i;
                                allowedvoltages.Add(allowedvoltage);
                            }
                            iv.AllowedVoltages = allowedvoltages.AsReadOnly();
                        }
                    }
                    // voltage is not available to autotune!
                    else
                    {
                        iat.EnableFeature(voltage_option, false);
                        if (iat.VoltageLimits.ConfigurableVoltageInfo.ContainsKey(voltage_feature))
                        {
                            // The key is kept and its value set to null, not removed.
                            iat.VoltageLimits.ConfigurableVoltageInfo[voltage_feature]=null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                // The message names the item only; the cause is kept as the inner exception.
                sb.AppendFormat("Failure configuring {0} options.", voltage_inputitem);
                throw new ApplicationException(sb.ToString(), ex);
            }
        }

        /// <summary>
        /// Does nothing unless auto tuning is enabled. Each feature is switched on or off from
        /// EnabledParameters and configured only when switched on. CPU and memory optimization
        /// depend on the application target, and case fans on the acoustic limit. Component cooling
        /// is turned on whenever case fans are, with no flag of its own.
        /// </summary>
        protected void _ApplyAutoTuneConfiguration(IAutoTune iat, AutoTuneConfig atc)
        {
            if (atc.Enabled)
            {
                if (_EnableAutoTuningFeature(iat, AutoTuneFeatures.Reboot, InputParameters.AutoTune.AllowReboots, atc))
                    _ConfigureAutoTuneFeature(iat.AllowReboots, InputParameters.AutoTune.AllowReboots, atc.ReadOnlyValues, atc.DefaultValues, null);

                if (_EnableAutoTuningFeature(iat, AutoTuneFeatures.ApplicationTarget, InputParameters.AutoTune.TuningTarget, atc))
                {
                    _ConfigureAutoTuneFeature(iat.TuningTarget.ApplicationTarget, InputParameters.AutoTune.TuningTarget, atc.ReadOnlyValues, atc.DefaultValues, atc.AllowedAppTargets);

                    if (_EnableAutoTuningFeature(iat, AutoTuneFeatures.CpuOptimization, InputParameters.AutoTune.OptimizeCPU, atc))
                        _ConfigureAutoTuneFeature(iat.TuningTarget.OptimizeCPU, InputParameters.AutoTune.OptimizeCPU, atc.ReadOnlyValues, atc.DefaultValues, null);

                    if (_EnableAutoTuningFeature(iat, AutoTuneFeatures.MemoryOptimization, InputParameters.AutoTune.OptimizeMemory, atc))
                        _ConfigureAutoTuneFeature(iat.TuningTarget.OptimizeMemory, InputParameters.AutoTune.OptimizeMemory, atc.ReadOnlyValues, atc.DefaultValues, null);
                }

                if (_EnableAutoTuningFeature(iat, AutoTuneFeatures.TuningTime, InputParameters.AutoTune.TuningTime, atc))
                {
                    IDictionary<TimeSpan, bool> allowedvalues = new Dictionary<TimeSpan, bool>();
                    // The only allowed tuning time is TimeSpan zero, so a discrete tuning time
                    // parameter is limited to that one value.
                    allowedvalues.Add(new TimeSpan(0), true);
                    _ConfigureAutoTuneFeature(iat.TuningTime.TuningTime, InputParameters.AutoTune.TuningTime, atc.ReadOnlyValues, atc.DefaultValues, allowedvalues);
                }

                if (_EnableAutoTuningFeature(iat, AutoTuneFeatures.SpecLimit, InputParameters.AutoTune.SpecLimit, atc))
                {
                    _ConfigureAutoTuneFeature(iat.VoltageLimits.SpecLimit, InputParameters.AutoTune.SpecLimit, atc.ReadOnlyValues, atc.DefaultValues, atc.AllowedSpecLimits);
                    // Configures each voltage listed as a key in MaxVoltageLimitPercentage.
                    foreach (var i in atc.MaxVoltageLimitPercentage.Keys)
                    {
                        _ConfigureVoltageOptions(iat, i);
                    }
                    if (iat.VoltageLimits != null)
                    {
                        // Runs after the loop, once every listed voltage has its normal and
                        // allowed values in place.
                        iat.VoltageLimits.UpdateMaxVoltages();
                    }
                }

                if (_EnableAutoTuningFeature(iat, AutoTuneFeatures.AcousticLimit, InputParameters.AutoTune.NoiseLimit, atc))
                {
                    _ConfigureAutoTuneFeature(iat.Acoustics.AcousticLimit, InputParameters.AutoTune.NoiseLimit, atc.ReadOnlyValues, atc.DefaultValues, atc.AllowedAcousticLimits);

                    // Despite changes the user un-checking to mute fans, this should always start off false
                    iat.Acoustics.PreviewNoise.Value = false;
                    // Kept writable so clients can toggle the preview.
                    iat.Acoustics.PreviewNoise.IsValueWritable=true;

                    if (_EnableAutoTuningFeature(iat, AutoTuneFeatures.CaseFans, InputParameters.AutoTune.NumCaseFans, atc))
                    {
                        _ConfigureAutoTuneFeature(iat.Acoustics.CaseFans.NumCaseFans, InputParameters.AutoTune.NumCaseFans, atc.ReadOnlyValues, atc.DefaultValues, null);

                        // Enabled whenever case fans are, with no separate configuration flag.
                        iat.EnableFeature(AutoTuneFeatures.ComponentCooling, true);
                        // Every key in AllowedCoolers is reported as a supported component.
                        iat.Acoustics.ComponentCooling.SupportedComponents = new List<CoolableComponents>(atc.AllowedCoolers.Keys).AsReadOnly();
                        foreach (CoolableComponents cc in atc.AllowedCoolers.Keys)
                        {
                            // Only CPU and MCH have configuration entries; any other listed
                            // component is left unconfigured.
                            switch (cc)
                            {
                                case CoolableComponents.CPU:
                                    _ConfigureAutoTuneFeature(iat.Acoustics.ComponentCooling.CoolingOptions[cc], InputParameters.AutoTune.CpuCooler,   atc.ReadOnlyValues, atc.DefaultValues, atc.AllowedCoolers[cc]);
                                    break;
                                case CoolableComponents.MCH:
                                    _ConfigureAutoTuneFeature(iat.Acoustics.ComponentCooling.CoolingOptions[cc], InputParameters.AutoTune.GmchCooler,   atc.ReadOnlyValues, atc.DefaultValues, atc.AllowedCoolers[cc]);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the configuration and builds the auto tuning handler only when auto_tune is
        /// non-null and auto tuning is enabled, then hooks start and stop requests. Otherwise, or
        /// after a failure, it sets synch itself so InitRemotingBoundary's wait can finish.
        /// Failures are logged as warnings and auto tuning is turned off for clients, but the
        /// exception is not rethrown, unlike the other two subsystems.
        /// </summary>
        protected virtual void _InitAutoTune(IAutoTune auto_tune, ManualResetEvent synch)
        {
            try
            {
                if((auto_tune!=null) && m_Configuration.AutoTune.Enabled)
                {
                    _ApplyAutoTuneConfiguration(auto_tune, m_Configuration.AutoTune);
                    m_AutoTuning = new AutoTuningHandler(m_Configuration.AutoTune, synch);
                    // Dereferences m_PerfTune, so the remoting server must already be assigned
                    // when this runs.
                    m_AutoTuning.InitAutoTuningHandler(auto_tune, m_ManualTuning, m_PerfTune.PerfTune, new DelegateAutoTuneStopped(_OnAutoTuneStopped));
                    m_PerfTune.PerfTune.OnAutoTuneStartStop += new DelegatePropertyChanged<IPerfTune, IAutoTuneInput>(_OnAutoTuneStartStop);
                }
                else
                {
                    if (synch != null)
                    {
                        synch.Set();
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_AutoTuning != null)
                {
                    // Disables the handler's callbacks if it was created before the failure.
                    m_AutoTuning.DisableCallBacks();
                }
                auto_tune.DisableAutoTune();
                ExceptionHandling.Log(EventLogEntryType.Warning, "Failed to initialize Auto Tuning Subsystem.", ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                // Tells remote clients, through the PerfTune property, that auto tuning is
                // unavailable.
                this.PerfTune.EnableAutoTune(false);
                if (synch != null)
                {
                    synch.Set();
                }
            }
        }//_InitAutoTune()

        /// <summary>
        /// A non-null input starts auto tuning from the current manual tune state; null stops it.
        /// </summary>
        private void _OnAutoTuneStartStop(IPerfTune sender, IAutoTuneInput new_value)
        {
            if (new_value != null)
            {
                m_AutoTuning.StartAutoTuning(m_PerfTune.PerfTune.ManualTune);
            }
            else
            {
                m_AutoTuning.StopAutoTuning();
            }
        }//_OnAutoTuneStartStop()

        /// <summary>
        /// Delegates the remote commit to the manual tuning handler and returns its long result.
        /// </summary>
        protected virtual long _OnManualTuneCommit(IPerfTune perftune, IManualTuneInput manualTune)
        {
            return m_ManualTuning.OnManualTuneCommit();
        }//_OnManualTuneCommit()

        /// <summary>
        /// Delegates the remote apply to the manual tuning handler and returns its long result.
        /// </summary>
        protected virtual long _OnManualTuneApply(IPerfTune perftune, IManualTuneInput manualTune)
        {
            return m_ManualTuning.OnManualTuneApply();
        }//_OnManualTuneApply()

        /// <summary>
        /// Records whether a reboot is needed for Stop's disconnect flags. With a reboot, it
        /// commits and waits, tells clients to disconnect, and schedules the reboot. Without one,
        /// it applies, waits, then commits. Errors are logged, not rethrown.
        /// </summary>
        protected virtual void _OnManualTuneFinalizeRestore(bool requiresReboot)
        {
            m_ManualTuneRebootRequested = requiresReboot;
            try
            {
                if (requiresReboot)
                {
                    m_ManualTuning.OnManualTuneCommit();
                    // Waiting here means the commit has finished before clients are told to
                    // disconnect and the reboot timer starts.
                    m_ManualTuning.WaitOnOutstandingTransactions();
                    m_PerfTune.PerfTune.NotifyAllofShutdown(DisconnectFlags.MT_RebootRequested);
                    _InitializeRebootTimer();
                }
                else
                {
                    // Apply and commit
                    m_ManualTuning.OnManualTuneApply();
                    // Waiting here means the apply has finished before the commit stores the
                    // settings again.
                    m_ManualTuning.WaitOnOutstandingTransactions();
                    // We need to commit the re-applied settings
                    m_ManualTuning.OnManualTuneCommit();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.Log(EventLogEntryType.Error, Intel.PerfTune.Server.Properties.Resources.FAIL_Reboot, ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
        }

        /// <summary>
        /// Records the auto tune reboot request for Stop. With a reboot, clients are told to
        /// disconnect and the delayed reboot is scheduled; only a timer setup failure is caught and
        /// logged here.
        /// </summary>
        protected virtual void _OnAutoTuneStopped(bool reboot_requested, bool? done_auto_tuning)
        {
            m_AutoTuneRebootRequested = reboot_requested;
            if (reboot_requested)
            {
                m_PerfTune.PerfTune.NotifyAllofShutdown(DisconnectFlags.AT_RebootRequested);
                try
                {
                    _InitializeRebootTimer();
                }
                catch (Exception ex)
                {
                    ExceptionHandling.Log(EventLogEntryType.Error, Intel.PerfTune.Server.Properties.Resources.FAIL_Reboot, ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                }
            }
        }//_OnAutoTuneStopped()

        /// <summary>
        /// Creates the one-shot timer under m_Lock the first time only; later calls do nothing
        /// while a timer exists.
        /// </summary>
        private void _InitializeRebootTimer()
        {
            // initialize _RebootTimer
            lock (m_Lock)
            {
                if (m_RebootTimer == null)
                {
                    // The callback runs once on a thread pool thread after RebootDelay
                    // milliseconds.
                    m_RebootTimer = new Timer(_OnRebootTimerCallback, null, RebootDelay, Timeout.Infinite);
                }
            }
        }//_InitializeRebootTimer()

        /// <summary>
        /// Calls Shutdown.ModifyAccessTokenForShutdown and then Shutdown.Reboot; a failure is
        /// logged and the machine keeps running.
        /// </summary>
        private void _OnRebootTimerCallback(object obj)
        {
            try
            {
                Shutdown.ModifyAccessTokenForShutdown();
                Shutdown.Reboot();
            }
            catch (Exception ex)
            {
                ExceptionHandling.Log(EventLogEntryType.Error, "Failed to reboot the system", ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
        }//_OnRebootTimerCallback()

        /// <summary>
        /// Reads through m_PerfTune, so it is only usable between a successful Start and Stop.
        /// </summary>
        public ReadOnlyCollection<IpcChannel> Channels
        {
            get { return m_PerfTune.Channels; }
        }//Channels

        /// <summary>
        /// Also reads through m_PerfTune; callers such as _ManualTuning_OnTransactionComplete and
        /// _InitAutoTune depend on the server being assigned.
        /// </summary>
        public IPerfTune PerfTune
        {
            get
            {
                return m_PerfTune.PerfTune;
            }
        }//PerfTune

        /// <summary>
        /// Null until InitRemotingBoundary has created the manual tuning handler.
        /// </summary>
        public ManualTuningHandler ManualTuningHandler
        {
            get
            {
                return m_ManualTuning;
            }
        }

        /// <summary>
        /// Adds one entry per hardware monitor item and per manual tuning item, keyed by the item's
        /// localized name. Current mode stores each parameter's live Value. Next-boot mode stores
        /// the last committed value and skips items with none. The dictionary is filled in place;
        /// the ref parameter is never reassigned.
        /// </summary>
        protected void GetSystemStateSnapshot(ref IDictionary<string, IComparable> dictionary, bool snapshot_on_next_boot)
        {
            // Dereferences m_HardwareMonitor, so this requires hardware monitor init to have run.
            IDictionary<ItemId, IParameterReader> hw_params = m_HardwareMonitor.GetItemParameterList();
            IDictionary<ItemId, IParameterReader> swplatform_params = m_ManualTuning.GetItemParameterList();

            foreach (ItemId id in hw_params.Keys)
            {
                if (snapshot_on_next_boot)
                {
                    IComparable c = m_ManualTuning.GetLastCommittedValue(id);
                    if (c != null)
                    {
                        // Entries are added, not overwritten, so the same localized name must not
                        // appear twice across both lists or already be in the caller's dictionary.
                        dictionary.Add(id.GetLocalizedItemIdString(), c);
                    }
                }
                else
                {
                    // Each reader is cast to IParameter to read its Value, so every listed reader
                    // must also be an IParameter.
                    dictionary.Add(id.GetLocalizedItemIdString(), ((IParameter)hw_params[id]).Value);
                }
            }

            foreach (ItemId id in swplatform_params.Keys)
            {
                if (snapshot_on_next_boot)
                {
                    IComparable c = m_ManualTuning.GetLastCommittedValue(id);
                    if (c != null)
                    {
                        dictionary.Add(id.GetLocalizedItemIdString(), c);
                    }
                }
                else
                {
                    // The manual tuning list follows the same rule and cast as the hardware list
                    // above.
                    dictionary.Add(id.GetLocalizedItemIdString(), ((IParameter)swplatform_params[id]).Value);
                }
            }
        }

    }//PerfTuneServer
}
