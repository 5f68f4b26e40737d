// Stand-in for the Windows Task Scheduler (its COM interop namespace TaskScheduler): the root folder
// keeps the registered tasks as files, one XML file per task with its registration, logon trigger and
// program to start, in the folder the environment variable PERFTUNE_TASKS_DIR names (by default
// PerfTuneTasks in the temp folder), so a task registered by one process is found and deleted by the
// next, as the scheduler keeps it over a restart. Only the members the GUI calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace TaskScheduler
{
    public enum _TASK_TRIGGER_TYPE2 { TASK_TRIGGER_LOGON = 9 }
    public enum _TASK_ACTION_TYPE { TASK_ACTION_EXEC = 0 }
    public enum _TASK_CREATION { TASK_CREATE_OR_UPDATE = 6 }
    public enum _TASK_LOGON_TYPE { TASK_LOGON_INTERACTIVE_TOKEN = 3 }

    public interface ITrigger { string Id { get; set; } }
    public interface ILogonTrigger : ITrigger { string Delay { get; set; } }
    public interface IAction { }
    public interface IExecAction : IAction
    {
        string Path { get; set; }
        string Arguments { get; set; }
        string WorkingDirectory { get; set; }
    }
    public interface IRegistrationInfo
    {
        string Author { get; set; }
        string Description { get; set; }
    }
    public interface ITriggerCollection { ITrigger Create(_TASK_TRIGGER_TYPE2 type); }
    public interface IActionCollection { IAction Create(_TASK_ACTION_TYPE type); }
    public interface ITaskDefinition
    {
        IRegistrationInfo RegistrationInfo { get; }
        ITriggerCollection Triggers { get; }
        IActionCollection Actions { get; }
    }
    public interface IRegisteredTask { string Name { get; } }
    public interface IRegisteredTaskCollection : IEnumerable { }
    public interface ITaskFolder
    {
        IRegisteredTaskCollection GetTasks(int flags);
        void DeleteTask(string name, int flags);
        IRegisteredTask RegisterTaskDefinition(string path, ITaskDefinition definition, int flags,
            object userId, object password, _TASK_LOGON_TYPE logonType, object sddl);
    }

    public class TaskSchedulerClass
    {
        public const string FolderVariable = "PERFTUNE_TASKS_DIR";

        private string m_Folder;

        /// <summary>
        /// The server, user, domain and password are ignored and no service is contacted, unlike
        /// the Task Scheduler, which connects to the service on the named computer; here Connect
        /// only picks the task folder and creates it.
        /// </summary>
        public void Connect(object serverName, object user, object domain, object password)
        {
            m_Folder = Environment.GetEnvironmentVariable(FolderVariable);
            if (string.IsNullOrEmpty(m_Folder))
            {
                m_Folder = Path.Combine(Path.GetTempPath(), "PerfTuneTasks");
            }
            Directory.CreateDirectory(m_Folder);
        }

        /// <summary>
        /// The path is ignored and every path gives the one task folder, unlike the Task Scheduler,
        /// which returns the folder at the given path.
        /// </summary>
        public ITaskFolder GetFolder(string path)
        {
            if (m_Folder == null)
            {
                throw new InvalidOperationException("The Task Scheduler service is not connected.");
            }
            return new Folder(m_Folder);
        }

        public ITaskDefinition NewTask(uint flags)
        {
            return new Definition();
        }

        private class Trigger : ILogonTrigger
        {
            public _TASK_TRIGGER_TYPE2 Type;
            public string Id { get; set; }
            public string Delay { get; set; }
        }

        private class ExecAction : IExecAction
        {
            public string Path { get; set; }
            public string Arguments { get; set; }
            public string WorkingDirectory { get; set; }
        }

        private class Definition : ITaskDefinition, IRegistrationInfo, ITriggerCollection, IActionCollection
        {
            public readonly List<Trigger> TriggerList = new List<Trigger>();
            public readonly List<ExecAction> ActionList = new List<ExecAction>();
            public string Author { get; set; }
            public string Description { get; set; }
            public IRegistrationInfo RegistrationInfo { get { return this; } }
            public ITriggerCollection Triggers { get { return this; } }
            public IActionCollection Actions { get { return this; } }

            public ITrigger Create(_TASK_TRIGGER_TYPE2 type)
            {
                Trigger trigger = new Trigger { Type = type };
                TriggerList.Add(trigger);
                return trigger;
            }

            public IAction Create(_TASK_ACTION_TYPE type)
            {
                ExecAction action = new ExecAction();
                ActionList.Add(action);
                return action;
            }
        }

        private class Task : IRegisteredTask
        {
            public string Name { get; set; }
        }

        private class Folder : ITaskFolder, IRegisteredTaskCollection
        {
            private readonly string m_Path;

            public Folder(string path)
            {
                m_Path = path;
            }

            private string TaskFile(string name)
            {
                return Path.Combine(m_Path, name + ".xml");
            }

            public IEnumerator GetEnumerator()
            {
                List<IRegisteredTask> tasks = new List<IRegisteredTask>();
                foreach (string file in Directory.GetFiles(m_Path, "*.xml"))
                {
                    tasks.Add(new Task { Name = Path.GetFileNameWithoutExtension(file) });
                }
                return tasks.GetEnumerator();
            }

            public IRegisteredTaskCollection GetTasks(int flags)
            {
                return this;
            }

            public void DeleteTask(string name, int flags)
            {
                string file = TaskFile(name);
                if (!File.Exists(file))
                {
                    throw new FileNotFoundException("The task does not exist.", name);
                }
                File.Delete(file);
            }

            /// <summary>
            /// The flags, user, password and security descriptor are ignored, and the task file is
            /// always overwritten. Unlike the Task Scheduler, this stub never starts the program at
            /// logon; it only keeps the definition so later calls can list or delete the task.
            /// </summary>
            public IRegisteredTask RegisterTaskDefinition(string path, ITaskDefinition definition, int flags,
                object userId, object password, _TASK_LOGON_TYPE logonType, object sddl)
            {
                Definition d = (Definition)definition;
                XElement task = new XElement("Task",
                    new XElement("RegistrationInfo",
                        new XElement("Author", d.Author),
                        new XElement("Description", d.Description)),
                    new XElement("Principal", new XElement("LogonType", logonType)));
                XElement triggers = new XElement("Triggers");
                foreach (Trigger t in d.TriggerList)
                {
                    triggers.Add(new XElement(t.Type.ToString(), new XAttribute("id", t.Id ?? ""), new XElement("Delay", t.Delay)));
                }
                XElement actions = new XElement("Actions");
                foreach (ExecAction a in d.ActionList)
                {
                    actions.Add(new XElement("Exec",
                        new XElement("Command", a.Path),
                        new XElement("Arguments", a.Arguments),
                        new XElement("WorkingDirectory", a.WorkingDirectory)));
                }
                task.Add(triggers, actions);
                task.Save(TaskFile(path));
                return new Task { Name = path };
            }
        }
    }
}
