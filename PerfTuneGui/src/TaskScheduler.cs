/*
 * Registers or removes a launch of the running application at user logon, choosing the mechanism
 * by operating system version. PrepareAppForRestartOnOsLoad builds the executable path and
 * arguments, then either registers a Task Scheduler logon task through CreateTask or writes a
 * value under the current user's Run key. EndAppRestartOnOsLoad makes the same version choice and
 * deletes the task named XtuGuiAppName or the Run value named after the entry assembly. Each
 * mechanism uses the same name for adding and removing, so a change to either name must be made in
 * both methods.
 */
using Intel.Utilities;
using Microsoft.Win32;
using System;
using TaskScheduler;
using System.IO;
using System.Reflection;


namespace PerfTuneGui
{
    class TaskScheduler
    {
        private const string MsRunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        ///<summary>
        /// Arranges for this application to be launched again at the next logon,
        /// with the startup launch argument.
        ///</summary>
        public static void PrepareAppForRestartOnOsLoad()
        {
            // The executable is taken to be named after the entry assembly and to sit beside the
            // executing assembly's first module, e.g. directory C:\App and name PerfTune give
            // C:\App\PerfTune.exe; workingDir keeps the directory with its trailing backslash.
            string name = Assembly.GetEntryAssembly().GetName().Name;
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName )+ "\\";
            string workingDir = path;
            path = path + name + ".exe";

            String[] args;
            // When debugging is enabled the DebugMode argument follows the startup argument, so it
            // is passed on to the relaunched process.
            if (ExceptionHandling.DebugEnabled)
            {
                args = new String[] { Properties.Resources.ParameterLaunchFromStartup, 
                    Properties.Resources.DebugMode };
            }
            else
            {
                args = new String[] { Properties.Resources.ParameterLaunchFromStartup };
            }

            // Major version 6 or later uses a scheduled logon task, as does Unix, where the Task
            // Scheduler's stand-in keeps it; 5.1 and later 5.x versions use the Run key; any other
            // system is left unchanged without an error.
            if (((Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version.Major >= 6)) || (Environment.OSVersion.Platform == PlatformID.Unix))
            {
                //Create script to launch this application after a logon"
                TaskSchedulerClass scheduler = new TaskSchedulerClass();
                // Passing nulls connects to the local Task Scheduler service as the current user.
                scheduler.Connect(null, null, null, null);
                ITaskFolder taskFolder = scheduler.GetFolder(@"\");
                
                // CreateTask returns an already registered task of the same name instead of adding
                // a second one.
                IRegisteredTask task = CreateTask(scheduler, taskFolder, path, workingDir, args);
            }
            else if ((Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor >= 1))
            {
                //Create registry entry to launch this process"
             
                string keyName = MsRunKey;

                // Quoting keeps a path containing spaces as a single token of the Run command
                // line.
                path = "\"" + path + "\"";
                foreach (String arg in args)
                {
                    // The Run value is one command line, e.g. "\"C:\App\PerfTune.exe\" a b".
                    path = path + " " + arg;
                }
                // A failure to open or write the key is logged as a warning and not rethrown, so
                // the caller carries on.
                try
                {
                    RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName, true);
                    rk.SetValue(name, path);
                    rk.Flush();
                    rk.Close();
                    
                }
                catch (Exception e)
                {
                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning, "Error setting Run Key: "
                        + e.Message);
                }
               
            }
        }

        /// <summary>
        /// Removes the launch set up by PrepareAppForRestartOnOsLoad; unlike that method, an
        /// unsupported system raises an exception here.
        /// </summary>
        public static void EndAppRestartOnOsLoad()
        {
            String name = Assembly.GetEntryAssembly().GetName().Name;

            if (((Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version.Major >= 6)) || (Environment.OSVersion.Platform == PlatformID.Unix))
            {
                TaskSchedulerClass scheduler = new TaskSchedulerClass();
                scheduler.Connect(null, null, null, null);
                ITaskFolder taskFolder = scheduler.GetFolder(@"\");

                IRegisteredTaskCollection tasks = taskFolder.GetTasks(0);
                foreach (IRegisteredTask task in tasks)
                {
                    if (task.Name.CompareTo(Properties.Resources.XtuGuiAppName) == 0)
                    {
                        // Deletion happens only when a task with this name is found, so a missing
                        // task causes no error.
                        taskFolder.DeleteTask(Properties.Resources.XtuGuiAppName, 0);
                    }
                }
            } 
            else if ((Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor >= 1))
            {
                String keyName = MsRunKey;
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName, true);
                // DeleteValue throws for a missing value, so the value is removed only when
                // present.
                if(rk.GetValue(name) != null)
                {
                    rk.DeleteValue(name);
                }
            }
            else
            {
                throw new Exception("Unsupported Operating System.  Restart cannot be cancelled.");
            }


        }

        /// <summary>
        /// Returns the task named XtuGuiAppName in the given folder, registering a new one only if
        /// none exists; an existing task is returned unchanged, so its executable and arguments are
        /// not refreshed. The path parameter is the working directory.
        /// </summary>
        private static IRegisteredTask CreateTask(TaskSchedulerClass scheduler, ITaskFolder taskFolder, string exe,
            string path, String[] args)
        {
            IRegisteredTask task = null;

            IRegisteredTaskCollection tasks = taskFolder.GetTasks(0);
            foreach (IRegisteredTask t in tasks)
            {
                if (t.Name.CompareTo(Properties.Resources.XtuGuiAppName) == 0)
                {
                    task = t;
                    break;
                }

            }
            if (task == null)
            {
                ITaskDefinition definition = scheduler.NewTask(0);
                definition.RegistrationInfo.Author = Properties.Resources.OfficialApplicationName;
                definition.RegistrationInfo.Description = Properties.Resources.RestartDescription;
                ILogonTrigger trigger = (ILogonTrigger)definition.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_LOGON);
                trigger.Id = Properties.Resources.TriggerId;
                // An ISO 8601 duration: the launch waits two seconds after logon.
                trigger.Delay = "PT2S";

                IExecAction action = (IExecAction)definition.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC);
                action.Path = exe;
                action.Arguments = "";
                foreach (String arg in args)
                {

                    // Each argument is followed by a space, e.g. a and b give "a b ".
                    action.Arguments = action.Arguments + arg + " ";
                }


                action.WorkingDirectory = path;

                // TASK_CREATE_OR_UPDATE with an interactive token runs the task in the logged-on
                // user's session without storing a password.
                task = taskFolder.RegisterTaskDefinition(Properties.Resources.XtuGuiAppName, definition,
                        (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE, null, null,
                        _TASK_LOGON_TYPE.TASK_LOGON_INTERACTIVE_TOKEN,
                        "");

            }
            return task;
        }
    }
}
