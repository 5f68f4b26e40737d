/*
 * Hosts the tuning server, or a simulator in its place, as a console program and reports to
 * subscribers whether startup succeeded. Main parses the command line into fields of the single
 * shared instance and picks an exception log file. It then records console mode in a registry
 * value, loads an optional client type, and starts either the simulator through StartSimulator or
 * the real server under an application mutex. ServerConsoleStop reverses this: it clears the
 * registry value, stops whichever of the two was started and shuts down the mutex control thread.
 * Main always ends, in its finally block, by raising OnServerStarted with its success flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;

using Intel.PerfTune.Public;
using Intel.PerfTune.Server;
using Intel.PerfTune.ServerUtilities;

using PerfTuneServerFullTestApp;
using Intel.Utilities;
using Microsoft.Win32;

namespace Intel.PerfTune.ServerConsole
{
	/// <summary>
	/// This is a shell for the PerfTuneServer that creates a console and exposes some of the server's properties.
	/// 
	/// --IF--		'console' or '-console' (or the simulator flag) is passed to the server console app at startup
	/// --THEN--	HKLM\SOFTWARE\Intel\XTUservice\IsConsole is set to 'yes' and the server can be stopped from the console
	/// 
	/// </summary>
	public sealed class PerfTuneServerConsole
	{
		/// <summary>
		/// Keys of key=value arguments; Main lowercases each key before comparing, so these
		/// constants must stay lowercase.
		/// </summary>
		private const string CONFIG = "config";
		private const string CLIENT_PATH = "clientpath";
		private const string CLIENT_TYPE = "clienttype";
        /// <summary>
        /// Accepted so that a reboot=... argument does not fall into the throwing default case;
        /// Main does not store its value.
        /// </summary>
        private const string REBOOT = "reboot";

        /// <summary>
        /// Main lowercases each argument and tests for this name as a substring, so the program's
        /// own path from Environment.GetCommandLineArgs, e.g. C:\bin\PerfTuneServerConsole.exe, is
        /// skipped.
        /// </summary>
        private const string EXECUTABLE = "perftuneserverconsole.exe";

        private const string DEBUG_SET = @"debug";

		/// <summary>
		/// Opened writable under HKEY_LOCAL_MACHINE, or created when absent; writing there
		/// generally needs administrator rights, and a failure is logged without stopping startup.
		/// </summary>
		private const string REGISTRY_ENTRY_PATH = @"SOFTWARE\Intel\XTUservice";
        private const string REGISTRY_VALUE_IS_CONSOLE = "IsConsole";
		/// <summary>
		/// IsConsole holds this value while console mode is on; later code checks only whether the
		/// value exists, not what it contains.
		/// </summary>
		private const string CONSOLE_VALUE_TRUE = "yes";

        /// <summary>
        /// Writes each message twice: as an Information entry in the default exception log file,
        /// then to standard output.
        /// </summary>
        public static void WriteLine(string str)
        {
            Intel.Utilities.ExceptionHandling.Log(EventLogEntryType.Information, str, null, null, ExceptionHandling.DefaultFileName);
            Console.WriteLine(str);
        }

        /// <summary>
        /// Formats str with obj as its only argument, e.g. ("{0} channels registered", 2) gives "2
        /// channels registered"; a format string naming {1} throws FormatException.
        /// </summary>
        public static void WriteLine(string str, Object obj)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(str, obj);
            
            WriteLine(builder.ToString());
        }

        /// <summary>
        /// Backing delegate for OnServerStarted; add and remove lock on sync so concurrent
        /// subscriptions are not lost, while Main and StartSimulator invoke the field directly.
        /// </summary>
        private static PerfTuneServerConsole.DelegateServerStarted _OnServerStarted;
        /// <summary>
        /// Shared by the event accessors and the Instance getter.
        /// </summary>
        private static readonly object sync = new Object();

        public static event PerfTuneServerConsole.DelegateServerStarted OnServerStarted
        {
            add { lock (sync) { _OnServerStarted += value; } }
            remove { lock (sync) { _OnServerStarted -= value; } }
        }

        public delegate void DelegateServerStarted(bool success);

        private PerfTuneServer m_PerfTuneServer = null;
        private PerfTuneServerFullTestApp.Simulator.SimulatorMode m_SimulatorMode = PerfTuneServerFullTestApp.Simulator.SimulatorMode.Smackover;
        private Simulator m_PerfTuneSimulator = null;

        /// <summary>
        /// volatile so a thread that skips the lock in Instance sees a fully constructed object.
        /// </summary>
        private static volatile PerfTuneServerConsole instance;

        private string m_ConfigPath;
        private string m_PerfTuneClientPath;
        private string m_PerfTuneClientType;

        public static PerfTuneServerConsole Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists, and the inner test stops two threads that both saw null from each
                // creating one.
                if (null == instance)
                {
                    lock (sync)
                    {
                        if (null == instance)
                        {
                            instance = new PerfTuneServerConsole();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Takes an object so it can be passed where a one-object callback is expected; anything
        /// other than a string array fails the cast with InvalidCastException before Main runs.
        /// </summary>
        public static void AlternateMain(Object test)
        {
            Main((string[])(test));
        }

        public static void Main(string[] args)
        {
            bool success = false;

            WriteLine("XTU Server starting...");
            // Marks launch in progress; on the real-server path this is cleared 30 seconds after
            // startup, or at once by ServerConsoleStop.
            XtuServiceLaunchProgress.UpdateProgressInfo(starting: true);

            // Collects exceptions across the whole startup, so a later failure's log entry also
            // carries a registry exception logged earlier.
            List<Exception> exceptions = new List<Exception>();
            try
            {
                List<String> maybeConsoleArg = new List<String>(args);
                int offsetToCheck;
                String[] commandLineArgs;
                // An exact, case-sensitive "console" element switches to the full process command
                // line, whose element 0 is the executable path; offsetToCheck 1 skips it while
                // parsing, though it still appears in the log line below.
                if (maybeConsoleArg.Contains("console"))
                {
                    offsetToCheck = 1;
                    commandLineArgs = Environment.GetCommandLineArgs();
                }
                else
                {
                    offsetToCheck = 0;
                    commandLineArgs = args;
                }

                StringBuilder arg_builder = new StringBuilder();
                // Builds one log line, e.g. args {"simulator","debug"} gives "Main: simulator,
                // debug".
                for (int arg_i = 0; arg_i < commandLineArgs.Length; arg_i++)
                {
                  if (0 < arg_i)
                    arg_builder.AppendFormat(", {0}", commandLineArgs[arg_i]);
                  else
                    arg_builder.AppendFormat("Main: {0}", commandLineArgs[arg_i]);
                }
                WriteLine(arg_builder.ToString());

                PerfTuneServerConsole psc = PerfTuneServerConsole.Instance; 
                // Reset before parsing; later arguments override earlier ones, so "simulator
                // realserver" ends with the flag false.
                psc.m_SimulatorFlag = false;
                for (int arg_i = offsetToCheck; arg_i < commandLineArgs.Length; arg_i++)
                {
                    string temp_arg = commandLineArgs[arg_i];
                    // The guards are tested in order, so any argument containing '=' is treated as
                    // key=value first, e.g. "config=simulator" sets the config path and does not
                    // turn on the simulator.
                    switch (temp_arg)
                    {
                        case var _ when (temp_arg != null && temp_arg.Contains("=")):
                            // Strips at most one leading dash and splits at the first '='; e.g.
                            // -config="C:\a=b.xml" gives key config and, after one quote is
                            // removed from each end, value C:\a=b.xml.
                            if (temp_arg[0] == '-')
                            {
                                temp_arg = temp_arg.Substring(1);
                            }
                            int equalIndex = temp_arg.IndexOf('=');

                            string argumentKey = temp_arg.Substring(0, equalIndex);
                            string argumentValue = temp_arg.Substring(equalIndex + 1);
                            if (argumentValue.StartsWith("\""))
                            {
                                argumentValue = argumentValue.Remove(0, 1);
                            }
                            if (argumentValue.EndsWith("\""))
                            {
                                argumentValue = argumentValue.Remove(argumentValue.Length - 1, 1);
                            }

                            switch (argumentKey.ToLower())
                            {
                                case CONFIG:
                                    {
                                        psc.m_ConfigPath = argumentValue;
                                        break;
                                    }
                                case CLIENT_PATH:
                                    {
                                        psc.m_PerfTuneClientPath = argumentValue;
                                        break;
                                    }
                                case CLIENT_TYPE:
                                    {
                                        psc.m_PerfTuneClientType = argumentValue;
                                        break;
                                    }
                                case REBOOT:
                                    {
                                        break;
                                    }
                                default:
                                    {
                                        // An unknown key, including an empty one from an argument
                                        // such as "=x", aborts startup: the outer catch logs it
                                        // and the started event reports false.
                                        throw new Exception("Invalid Command line argument OR Invalid registry entry");
                                    }
                            }
                            break;

                        case var _ when temp_arg != null && (temp_arg.ToLower().Equals("-simulator") || temp_arg.ToLower().Equals("simulator")):
                            psc.m_SimulatorFlag = true;
                            break;

                        // Only changes the mode passed to the Simulator constructor; it has no
                        // effect unless the simulator flag is also set.
                        case var _ when temp_arg != null && (temp_arg.ToLower().Equals("-fsb") || temp_arg.ToLower().Equals("fsb")):
                            psc.m_SimulatorMode = PerfTuneServerFullTestApp.Simulator.SimulatorMode.Bearlake;
                            break;
                        case var _ when temp_arg != null && (temp_arg.ToLower().Equals("-realserver") || temp_arg.ToLower().Equals("realserver")):
                            psc.m_SimulatorFlag = false;
                            break;

                        case var _ when temp_arg != null && (temp_arg.ToLower().Contains(EXECUTABLE)):
                            break;

                        case var _ when temp_arg != null && (temp_arg.ToLower().Equals(DEBUG_SET) || temp_arg.ToLower().Equals("-debug")):
                            psc.m_DebugIsSet = true;
                            break;

                        case var _ when temp_arg != null && (temp_arg.ToLower().Equals("console") || temp_arg.ToLower().Equals("-console")):
			    psc.m_ConsoleIsSet = true;
                            break;

                        // Any other argument is otherwise ignored, but first blocks until a key is
                        // pressed on the console.
                        default:
                            {
                                if (temp_arg != null)
                                {
                                    Console.ReadKey();
                                }
                                break;
                            }
                    }
                }

                //if the debug flag is set, change the exception file name to a new file for this instance of the console
                if (psc.m_DebugIsSet || psc.m_SimulatorFlag)
                {
                    // With debug or simulator, the generator creates a new exception file for this
                    // run and every later log call defaults to it; otherwise the shared generator
                    // is only kept and logging stays on the existing default file.
                    psc.m_ExceptionFileGenerator = ExceptionFileGenerator.ExceptionFileGen;
                    psc.m_ExceptionFileGenerator.FileGenerator();
                    ExceptionHandling.DefaultFileName = psc.m_ExceptionFileGenerator.FileName;
                    ExceptionHandling.DefaultAppName = PerfTuneServer.AppName;
                }
                else
                {
                    psc.m_ExceptionFileGenerator = ExceptionFileGenerator.ExceptionFileGen;
                }

                try
                {
                    // Opens the key writable; OpenSubKey returns null when the key is missing, in
                    // which case CreateSubKey makes it.
                    psc.m_hKey = Registry.LocalMachine;
                    psc.m_hKey = psc.m_hKey.OpenSubKey(REGISTRY_ENTRY_PATH, true);
                    if (psc.m_hKey == null)
                    {
                        psc.m_hKey = Registry.LocalMachine;
                        psc.m_hKey = psc.m_hKey.CreateSubKey(REGISTRY_ENTRY_PATH);
                    }

                    if (psc.m_ConsoleIsSet || psc.m_SimulatorFlag)
                    {
                        // without making the registry the authoritative tool, the desire to display the command prompt on start-up
                        // is not maintained...!
                        psc.m_hKey.SetValue(REGISTRY_VALUE_IS_CONSOLE, CONSOLE_VALUE_TRUE);
                        // Remembered so ServerConsoleStop removes the value again and so the
                        // key-press prompts are shown.
                        psc.m_Registry_IsConsole_Set = true;
                    }
                    else
                    {
                        // Without a console or simulator argument, a value left from an earlier
                        // console run is deleted so its console mode does not carry over; the
                        // existence check avoids DeleteValue throwing on a missing value.
                        List<String> keyvalues = new List<String>(psc.m_hKey.GetValueNames());
                        if (keyvalues.Contains(REGISTRY_VALUE_IS_CONSOLE) == true)
                        {
                            psc.m_hKey.DeleteValue(REGISTRY_VALUE_IS_CONSOLE);
                            psc.m_Registry_IsConsole_Set = false;
                        }
                    }//end if....else

                }
                catch (Exception ex)
                {
                    // Registry failures are logged but do not abort startup;
                    // m_Registry_IsConsole_Set then stays false, so the server cannot be stopped
                    // from the console.
                    StringBuilder builder = new StringBuilder();
                    builder.AppendFormat(Properties.Resources.FAIL_RegistryWrite, REGISTRY_ENTRY_PATH, REGISTRY_VALUE_IS_CONSOLE);
                    exceptions.Add(ex);
                    Intel.Utilities.ExceptionHandling.Log(EventLogEntryType.Error, builder.ToString(), exceptions, null, ExceptionHandling.DefaultFileName);
                }

                WriteLine("m_ConfigPath=" + (psc.m_ConfigPath != null ? psc.m_ConfigPath.ToString() : "(null)"));
                WriteLine("m_PerfTuneClientPath=" + (psc.m_PerfTuneClientPath != null ? psc.m_PerfTuneClientPath.ToString() : "(null)"));
                WriteLine("m_PerfTuneClientType=" + (psc.m_PerfTuneClientType != null ? psc.m_PerfTuneClientType.ToString() : "(null)"));

                // start server
                if (psc.m_ConfigPath != null || psc.m_SimulatorFlag)
                {
                    // A client type is loaded only when both path and type name are given;
                    // otherwise m_ClientType stays null and is passed to Start as such.
                    if (psc.m_PerfTuneClientPath != null && psc.m_PerfTuneClientType != null)
                    {
                        try
                        {
                            Assembly monitorAssembly = Assembly.LoadFile(psc.m_PerfTuneClientPath);
                            // GetType with throwOnError false and ignoreCase true returns null for
                            // a missing type instead of throwing; only load failures reach the
                            // catch, which falls back to typeof(object).
                            psc.m_ClientType = monitorAssembly.GetType(psc.m_PerfTuneClientType, false, true);
                        }
                        catch (Exception ex)
                        {
                            psc.m_ClientType = typeof(object);
                            StringBuilder builder = new StringBuilder();
                            builder.AppendFormat(Properties.Resources.FAIL_LoadAssemblyType, psc.m_PerfTuneClientPath, psc.m_PerfTuneClientType);
                            Intel.Utilities.ExceptionHandling.Log(EventLogEntryType.Warning, builder.ToString(), ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                        }
                    }

                    if (psc.m_SimulatorFlag)
                    {
                        try
                        {
                            // Simulator construction or start failures are caught here and do not
                            // reach the outer catch; success is not set on this path.
                            psc.m_PerfTuneSimulator = new Simulator(psc.m_SimulatorMode, psc.m_RebootRequestedSeconds, psc.m_ConfigPath);
                            if (psc.m_PerfTuneSimulator != null)
                            {
                                StartSimulator();
                            }
                        }
                        catch (Exception exInner)
                        {
                            ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.FAIL_UnexpectedErrorStarting, exInner, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                            psc.m_PerfTuneServer = null;
                            psc.m_ClientType = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            // When the application mutex cannot be acquired, no server is created
                            // and success stays false.
                            if (PerfTuneAppMutex.AcquireLock() == false)
                            {
                                success = false;
                            }
                            else
                            {
                                // The initialization notice precedes construction; if auto-tuning
                                // is not in progress after Start, the shutdown notice is sent and
                                // the lock released at once, so the mutex stays held only while
                                // auto-tuning runs.
                                ServiceInitShutdownNotice.SendInitializationNotice();
                                ExceptionHandling.Log(EventLogEntryType.Information, "Attempting to start XTU Server.", null, null, ExceptionHandling.DefaultFileName);
                                psc.m_PerfTuneServer = new PerfTuneServer(false, psc.m_ConfigPath);
                                psc.m_PerfTuneServer.Start(psc.m_ClientType);
                                success = true;

                                WriteLine("XTU Server started.");
                                if (psc.m_PerfTuneServer.PerfTune.AutoTuningInProgress == false)
                                {
                                    ServiceInitShutdownNotice.SendShutdownNotice();
                                    PerfTuneAppMutex.ReleaseLock();
                                }

                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure while starting releases the mutex and is rethrown to the
                            // outer catch, which logs it and reports false.
                            PerfTuneAppMutex.ReleaseLock();
                            throw e;
                        }

                        // Runs even when the mutex was not acquired; the single-use timer clears
                        // the progress info after 30 seconds (30000 ms).
                        XtuServiceLaunchProgress.UpdateProgressInfo(starting: false); // tell client we're good
                        TimerSingleUse.CreateAndFire(_ClearLaunchProgress, null, (int)TimeSpan.FromSeconds(30).TotalMilliseconds);
                    }
                }

                // In simulator mode StartSimulator has already handled its own prompts and stop,
                // so only the real server is waited on here.
                if (!psc.m_SimulatorFlag)
                {
                    // if enabled by registry, allow server to be stopped by pressing a key on the console...
                    if (psc.m_Registry_IsConsole_Set)
                    {
                        // A started server runs until a key is pressed and is then stopped;
                        // without console mode Main returns without stopping it.
                        if (success)
                        {
                            WriteLine("Press any key to STOP the server");
                            Console.ReadKey();
                            ServerConsoleStop();
                        }
                        else
                        {
                            // After a failed start only the mutex control thread is shut down, as
                            // there is no server to stop.
                            PerfTuneAppMutex.ShutdownMutexControlThread();
                        }
                    }
                }
                else
                {
                    ExceptionHandling.Log(EventLogEntryType.Information, "Simulator flag set, not sending start signal", null, null, ExceptionHandling.DefaultFileName);
                }

            }
            catch (Exception exOuter)
            {
                // Any uncaught startup failure, including an invalid argument key, is logged
                // together with all collected exceptions.
                success = false;
                exceptions.Add(exOuter);
                ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.FAIL_UnexpectedErrorStarting, exceptions, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
            finally
            {
                ExceptionHandling.Log(EventLogEntryType.Information,
                    string.Format("Sending server start signal: {0}", success),
                    null,
                    null,
                    ExceptionHandling.DefaultFileName
                );
                // Raised in every case, after the log entry, so a waiting host learns the outcome
                // even on failure.
                if (PerfTuneServerConsole._OnServerStarted != null)
                    PerfTuneServerConsole._OnServerStarted(success);
            }
        }

        /// <summary>
        /// The signature fits the timer callback; the argument is not used.
        /// </summary>
        private static void _ClearLaunchProgress(object ignored)
        {
            XtuServiceLaunchProgress.ClearProgressInfo();
        }

        private Boolean m_SimulatorFlag;
        private Microsoft.Win32.RegistryKey m_hKey;
        private bool m_Registry_IsConsole_Set;
        /// <summary>
        /// Null until a client assembly type is loaded, typeof(object) after a load failure, and
        /// reset to null if the simulator fails to start.
        /// </summary>
        private Type m_ClientType = null;
        private bool m_DebugIsSet;//this bool flag is set to 'true' if the debug flag is set when calling the console app
        private ExceptionFileGenerator m_ExceptionFileGenerator;//This object handles exception file generation for the console application

	private bool m_ConsoleIsSet = false;

        private int m_RebootRequestedSeconds;

        /// <summary>
        /// Runs the whole simulator lifecycle on the calling thread: start, list the IPC channels,
        /// begin and end simulation, then stop through ServerConsoleStop. Key-press pauses happen
        /// only in console mode; otherwise simulation begins and ends at once, although the prompts
        /// are still printed.
        /// </summary>
        public static void StartSimulator()
        {
            try 
            {
               PerfTuneServerConsole psc = PerfTuneServerConsole.Instance;
                WriteLine("Starting server...");
                // Start receives the same client type Main resolved, which may be null.
                bool success = psc.m_PerfTuneSimulator.Start(psc.m_ClientType);

                // if succeeded will return true

                if (success)
                {
                    WriteLine("{0} channels registered", psc.m_PerfTuneSimulator.Channels.Count);
                    // For each channel, asks for the URLs that expose the factory interface under
                    // its full type name and parses the first one into its channel and object
                    // URIs.
                    foreach (IpcChannel channel in psc.m_PerfTuneSimulator.Channels)
                    {
                        WriteLine("  ChannelName=\"{0}\".", channel.ChannelName );
                        WriteLine("    Priority=\"{0}\".", channel.ChannelPriority );
                        string[] valuesForUrisFromAnyDomain = channel.GetUrlsForUri(typeof(IPerfTunePublicFactory).ToString());
                        if (0 < valuesForUrisFromAnyDomain.Length)
                        {
                            string url = valuesForUrisFromAnyDomain[0];
                            string objectURI;
                            string channelURI = channel.Parse(url, out objectURI);
                            WriteLine("      ObjectURI=\"{0}\".", objectURI);
                            WriteLine("      ChannelURI=\"{0}\".", channelURI);
                            WriteLine("      ObjectURL=\"{0}\".", url);
                        }
                    }
                    WriteLine("...Server started");

                    // Subscribers hear true here, before the simulation begins.
                    if (PerfTuneServerConsole._OnServerStarted != null)
                        PerfTuneServerConsole._OnServerStarted(true);

                    WriteLine("Press any key to begin simulation");
                    if (psc.m_Registry_IsConsole_Set)
                    {
                       Console.ReadKey();
                    }

                    psc.m_PerfTuneSimulator.BeginSimulation();

                    WriteLine("Press any key to stop simulation");

                    if (psc.m_Registry_IsConsole_Set)
                    {
                        Console.ReadKey();
                    }

                    psc.m_PerfTuneSimulator.EndSimulation();

                    ServerConsoleStop();
                }
                else // !success
                {
                    WriteLine("... Server start failed!");
                }

                WriteLine("Press any key to quit");
                // The quit prompt waits only after a failed start in console mode; a successful
                // run has already been stopped above.
                if ((!success) && (psc.m_Registry_IsConsole_Set))
                {
                    Console.ReadKey();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so Main's simulator catch does not see
                // them.
                ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.FAIL_StartingSimulator, ex, null, ExceptionHandling.DefaultFileName);
            }
        }

        public static void ServerConsoleStop()
        {
            try
            {
                PerfTuneServerConsole psc = PerfTuneServerConsole.Instance;
                if (psc != null)
                {
                    // Clears the console registry value first, so the next launch without a
                    // console argument does not start in console mode.
                    if (psc.m_Registry_IsConsole_Set)
                    {
                        psc.m_hKey.DeleteValue(REGISTRY_VALUE_IS_CONSOLE);
                        psc.m_Registry_IsConsole_Set = false;
                    }

                    // Stops whichever was started, chosen by the same flag Main parsed; the real
                    // server gets ForceWdtStop on its manual tuning handler before Stop.
                    if (psc.m_SimulatorFlag)
                    {
                        psc.m_PerfTuneSimulator.Stop();
                    }
                    else
                    {
                        psc.m_PerfTuneServer.ManualTuningHandler.ForceWdtStop();
                        psc.m_PerfTuneServer.Stop();
                    }

                    // Shut down after either kind of stop.
                    PerfTuneAppMutex.ShutdownMutexControlThread();
                }
                // Clears launch progress now rather than waiting for the 30-second timer.
                _ClearLaunchProgress(null);
            }
            catch (Exception ex)
            {
                // Stop errors are only logged; the stopped message below is printed whether or not
                // stopping succeeded.
                ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.FAIL_UnexpectedErrorStopping, ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
	    WriteLine("XTU Server stopped.");
        }
    }
}
