/*
 * Runs a Windows service that reads its start-up settings from a registry key under
 * HKEY_LOCAL_MACHINE, turns them into argument strings and starts the tuning server on its own
 * thread. OnStart blocks for up to five minutes until the server's OnServerStarted callback
 * records whether start-up succeeded and signals a shared ManualResetEvent. A missing or negative
 * signal stops the server, and OnStart then throws so the start fails. That event object is also
 * the lock guarding the thread reference and the started flag, which OnStart, the callback and
 * OnStop all touch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ServiceProcess;
using System.Threading;
using System.Configuration.Install;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Intel.PerfTune.ServerConsole;
using Intel.PerfTune.ServerUtilities;
using Intel.Utilities;
using Intel.PerfTune.Service.Properties;

namespace Intel.PerfTune.Service
{
    public class PerfTuneService : ServiceBase
    {
        /// <summary>
        /// Opened with write access, because OnStart deletes one value here and rewrites Config.
        /// </summary>
        private const string REGISTRY_ENTRY_PATH = @"SOFTWARE\Intel\XTUservice";

        /// <summary>
        /// Registry value names; OnStart lower-cases both sides before comparing, so matching
        /// ignores case.
        /// </summary>
        private const string CONFIG = "Config";
        private const string CLIENT_PATH = "ClientPath";
        private const string CLIENT_TYPE = "ClientType";
        private const string RUNNING_MODE = "RunningMode";
        private const string DEBUG = "Debug";
        private const string IS_CONSOLE = "IsConsole";
        private const string AUTO_TUNE_RECOVERY_FILE = "AutoTuneRecoveryFile";

        /// <summary>
        /// Config, ClientPath and ClientType are each also required by name, and these three always
        /// fill slots 0 to 2 of the server argument array.
        /// </summary>
        private const int MINIMUM_REGISTRY_VALUES_REQUIRED = 3;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Result reported by the server's start callback; read and written only inside the
        /// m_ServerStartedEvent lock.
        /// </summary>
        private bool m_ServiceStarted;
        private Thread m_ServerThread;
        /// <summary>
        /// Signalled by PerfTuneServerConsole_OnServerStarted, and also used as the lock object for
        /// m_ServiceStarted and m_ServerThread.
        /// </summary>
        private ManualResetEvent m_ServerStartedEvent = new ManualResetEvent(false);

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ServiceName = PTSResources.ServiceName;
        }

        public PerfTuneService()
        {
            // Subscribed in the constructor so that the end of a session stops the server even
            // without a stop request from the service control manager.
            Microsoft.Win32.SystemEvents.SessionEnded += new SessionEndedEventHandler(SystemEvents_SessionEnded);
            InitializeComponent();
        }

        void SystemEvents_SessionEnded(object sender, SessionEndedEventArgs e)
        {
            ExceptionHandling.Log(EventLogEntryType.Information, "Service Session Ended");
            // Unsubscribes before stopping, so later session-end events do not call OnStop again.
            Microsoft.Win32.SystemEvents.SessionEnded -= new SessionEndedEventHandler(SystemEvents_SessionEnded);
            OnStop();
        }

        protected override void OnStart(string[] args)
        {
            StringBuilder message = new StringBuilder();

            message.Append("PerfTuneService.OnStart(");

            for (int i = 0; i < args.Length; i++)
            {
                message.AppendFormat(args[i]);

                if (i < args.Length - 1)
                {
                    message.Append(",");
                }
            }

            message.Append(") - ENTER");

            // Marks the launch as in progress; the end of OnStart either clears this on failure or
            // updates it with false on success.
            XtuServiceLaunchProgress.UpdateProgressInfo(true);
            ExceptionHandling.DefaultAppName = ServiceName;

            // Registers an event-log source named after the service under the Application log, if
            // none exists, before entries are written under that name.
            if (!EventLog.SourceExists(ExceptionHandling.DefaultAppName))
            {
                EventLog.CreateEventSource(ExceptionHandling.DefaultAppName, "Application");
            }

            bool started = false;
            bool hasConfig = false;
            bool hasClientPath = false;
            bool hasClientType = false;
            bool hasRunningMode = false;
            bool hasDebug = false;
            int registryValueCount = 0;
            string[] serverArgs = null;
            string[] values = null;

            RegistryKey parentKey = Registry.LocalMachine;

            ExceptionHandling.Log(EventLogEntryType.Information, "Processing registry key: " + REGISTRY_ENTRY_PATH);

            // Writable handle, because the loop below deletes IsConsole and Config is written back
            // later.
            parentKey = parentKey.OpenSubKey(REGISTRY_ENTRY_PATH, true);
            values = parentKey.GetValueNames();

            List<int> removeIndex = new List<int>();

            // The five known settings and AutoTuneRecoveryFile each add one to registryValueCount,
            // IsConsole is deleted from the key, and the indexes of any other names go into
            // removeIndex.
            for (int i = 0; i < values.Length; i++)
            {
                ExceptionHandling.Log(EventLogEntryType.Information, "Processing key: " + values[i]);

                if (values[i].ToLower() == CONFIG.ToLower())
                {
                    registryValueCount++;
                    hasConfig = true;
                }
                else if (values[i].ToLower() == CLIENT_PATH.ToLower())
                {
                    registryValueCount++;
                    hasClientPath = true;
                }
                else if (values[i].ToLower() == CLIENT_TYPE.ToLower())
                {
                    registryValueCount++;
                    hasClientType = true;
                }
                else if (values[i].ToLower() == RUNNING_MODE.ToLower())
                {
                    registryValueCount++;
                    hasRunningMode = true;
                }
                else if (values[i].ToLower() == DEBUG.ToLower())
                {
                    registryValueCount++;
                    hasDebug = true;
                }
                else if (values[i].ToLower() == IS_CONSOLE.ToLower())
                {
                    parentKey.DeleteValue(values[i]);
                }
                else if (values[i].ToLower() == AUTO_TUNE_RECOVERY_FILE.ToLower())
                {
                    registryValueCount++;
                }
                else
                {
                    removeIndex.Add(i);
                }
            }

            message = new StringBuilder();
            message.AppendFormat("Processed {0} registry values. Minimum of {1} keys required.", registryValueCount, MINIMUM_REGISTRY_VALUES_REQUIRED);
            ExceptionHandling.Log(EventLogEntryType.Information, message.ToString());

            // Example: a key holding only Config, ClientPath and Debug counts 3 but lacks
            // ClientType, so start-up is refused here.
            if (registryValueCount < MINIMUM_REGISTRY_VALUES_REQUIRED || !hasConfig || !hasClientPath || !hasClientType)
            {
                ExceptionHandling.Log(EventLogEntryType.Information, PTSResources.FAIL_ServiceStart_MinimumRegistry);
                ExceptionHandling.Log(EventLogEntryType.Error, PTSResources.FAIL_ServiceStart_MinimumRegistry, null, ExceptionHandling.DefaultAppName, null);
                throw new Exception(PTSResources.FAIL_ServiceStart_MinimumRegistry);
            }

            // PerfTuneServerConsole Server arguments init
            serverArgs = new string[registryValueCount];

            ExceptionHandling.Log(EventLogEntryType.Information, "Getting optional registry values");

            // If the stored path does not name an existing file, the path falls back to
            // Resources.DefaultPerfTuneConfigFile in the folder of the running executable.
            string configFilePath = parentKey.GetValue(CONFIG).ToString();

            if (configFilePath == null || !File.Exists(configFilePath))
            {
                message = new StringBuilder();
                FileInfo exe = new FileInfo(Assembly.GetExecutingAssembly().Location);
                message.AppendFormat(@"{0}\{1}", exe.Directory.FullName, Resources.DefaultPerfTuneConfigFile);
                configFilePath = message.ToString();
            }

            // Writes the chosen path back so the registry value and the Config argument built
            // below agree.
            parentKey.SetValue(CONFIG, configFilePath);

            int parmCnt;
            try
            {
                // Each required setting is passed as Name="value", reading Config again after it
                // was rewritten above.
                serverArgs[0] = "Config=\"" + parentKey.GetValue(CONFIG).ToString() + "\"";
                serverArgs[1] = "ClientPath=\"" + parentKey.GetValue(CLIENT_PATH).ToString() + "\"";
                serverArgs[2] = "clientType=\"" + parentKey.GetValue(CLIENT_TYPE).ToString() + "\"";

                // Optional values follow from index 3: RunningMode passes its raw value and Debug
                // passes only the word Debug. Example: with both present the count is 5, and
                // parmCnt goes 2 to 3 to 4, filling slots 3 and 4.
                if (registryValueCount > MINIMUM_REGISTRY_VALUES_REQUIRED)
                {
                    parmCnt = 2;

                    if (hasRunningMode)
                    {
                        parmCnt++;
                        serverArgs[parmCnt] = parentKey.GetValue(RUNNING_MODE).ToString();
                    }

                    if (hasDebug)
                    {
                        parmCnt++;
                        serverArgs[parmCnt] = DEBUG;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the values, such as a null value on ToString, is
                // rethrown as a start failure with the original exception as inner exception.
                ExceptionHandling.Log(EventLogEntryType.Information, Resources.IssuesStartingService);
                throw new Exception(Resources.IssuesStartingService, ex);
            }

            message = new StringBuilder();
            message.AppendFormat("About to execute main(");
            for (int i = 0; i < serverArgs.Length; i++)
            {
                if (i > 0)
                {
                    message.AppendFormat(", {0}", serverArgs[i]);
                }
                else
                {
                    message.Append(serverArgs[i]);
                }
            }
            message.Append(")");
            ExceptionHandling.Log(EventLogEntryType.Information, message.ToString());

            // Attached before the server thread starts, so a start signal raised early still
            // reaches the handler.
            PerfTuneServerConsole.OnServerStarted += PerfTuneServerConsole_OnServerStarted;

            // Starting PerfTune Server in alternate thread, else it will lock-up on Run.
            lock (m_ServerStartedEvent)
            {
                // The serverArgs array reaches AlternateMain as the thread start parameter.
                m_ServerThread = new Thread(PerfTuneServerConsole.AlternateMain);
                m_ServerThread.Name = "PerfTuneServer";
                m_ServerThread.Start(serverArgs);
            }

            message = new StringBuilder();
            message.AppendFormat("Waiting for server start signal");
            ExceptionHandling.Log(EventLogEntryType.Information, message.ToString());

            // Waits specified duration for OnServerStarted signal, said notifying PerfTune Server was successfully started.
            bool waitResult = m_ServerStartedEvent.WaitOne(TimeSpan.FromMinutes(5), true);
            // Five minutes without a signal counts as a failed start: the server is stopped and
            // OnStart throws below.
            if (!waitResult)
            {
                message = new StringBuilder();
                message.AppendFormat("Failed to get server start signal");
                ExceptionHandling.Log(EventLogEntryType.Information, message.ToString());

                ExceptionHandling.Log(EventLogEntryType.Error, PTSResources.FAIL_ServiceStart, null, ExceptionHandling.DefaultAppName);
                OnStop();
                started = false;
                ExceptionHandling.Log(EventLogEntryType.Error, PTSResources.FAIL_ServiceStart, null, ExceptionHandling.DefaultAppName);
            }
            else
            {
                // Reads the flag under the same lock the callback held while setting it.
                lock (m_ServerStartedEvent)
                {
                    ExceptionHandling.Log(EventLogEntryType.Information, String.Format("Updating service state: started={0}", m_ServiceStarted));
                    started = m_ServiceStarted;
                }

                // Leaves the event unsignalled again for any later wait.
                m_ServerStartedEvent.Reset();

                if (!started)
                {
                    OnStop();
                    ExceptionHandling.Log(EventLogEntryType.Error, PTSResources.FAIL_ServiceStart, null, ExceptionHandling.DefaultAppName);
                }
            }

            // Detached on both the success and the failure path, so the handler is not kept after
            // start-up.
            PerfTuneServerConsole.OnServerStarted -= PerfTuneServerConsole_OnServerStarted;

            ExceptionHandling.Log(EventLogEntryType.Information, "PerfTuneService.OnStart() - EXIT");

            // An exception escaping OnStart makes the service control manager treat the start as
            // failed.
            if (!started)
            {
                XtuServiceLaunchProgress.ClearProgressInfo();
                throw new ApplicationException(PTSResources.FAIL_ServiceStart);
            }
            else
            {
                XtuServiceLaunchProgress.UpdateProgressInfo(false);
            }
        }

        /// <summary>
        /// Runs on the server's thread: stores the result, hooks OnMutexAcquiredByAnotherProcess to
        /// PerfTuneAppMutex, then releases OnStart's wait.
        /// </summary>
        void PerfTuneServerConsole_OnServerStarted(bool success)
        {
            ExceptionHandling.Log(EventLogEntryType.Information, String.Format("Server start signal received: {0}", success));
            lock (m_ServerStartedEvent)
            {
                m_ServiceStarted = success;
                PerfTuneAppMutex.MutexAcquiredByAnotherProcess += OnMutexAcquiredByAnotherProcess;
            }
            // Set after the lock is released, so OnStart can take the lock to read
            // m_ServiceStarted once it wakes.
            m_ServerStartedEvent.Set();
        }
        
        void OnMutexAcquiredByAnotherProcess()
        {
            // ServiceBase.Stop calls OnStop and reports the stopped state to the service control
            // manager.
            Stop();
        }

        /// <summary>
        /// Reached from the service control manager, the session-end handler, Stop, and OnStart
        /// after a failed start.
        /// </summary>
        protected override void OnStop()
        {
            ExceptionHandling.Log(EventLogEntryType.Information, "XTU Service: STOP_PENDING");

            try
            {
                PerfTuneServerConsole.ServerConsoleStop();
            }
            finally
            {
                // The finally block runs even if ServerConsoleStop throws, so the thread is
                // aborted and the flag cleared in any case.
                ExitCode = 0;

                lock (m_ServerStartedEvent)
                {
                    // The null check makes a repeated call leave the thread alone, for example a
                    // session end after a normal stop.
                    if (m_ServerThread != null)
                    {
                        m_ServerThread.Abort();
                        m_ServerThread = null;
                    }
                    m_ServiceStarted = false;
                }
                ExceptionHandling.Log(EventLogEntryType.Information, "XTU Service: STOPPED");
            }
        }
    }
}
