// Stand-in for the Windows Task Scheduler (its COM interop namespace TaskScheduler): the root folder
// keeps the tasks registered in this process, so registering, finding and deleting a logon task works.
// Only the members the GUI calls.
using System.Collections;
using System.Collections.Generic;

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
        private static readonly Folder Root = new Folder();

        public void Connect(object serverName, object user, object domain, object password)
        {
        }

        public ITaskFolder GetFolder(string path)
        {
            return Root;
        }

        public ITaskDefinition NewTask(uint flags)
        {
            return new Definition();
        }

        private class Trigger : ILogonTrigger
        {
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
            public string Author { get; set; }
            public string Description { get; set; }
            public IRegistrationInfo RegistrationInfo { get { return this; } }
            public ITriggerCollection Triggers { get { return this; } }
            public IActionCollection Actions { get { return this; } }

            public ITrigger Create(_TASK_TRIGGER_TYPE2 type)
            {
                return new Trigger();
            }

            public IAction Create(_TASK_ACTION_TYPE type)
            {
                return new ExecAction();
            }
        }

        private class Task : IRegisteredTask
        {
            public string Name { get; set; }
        }

        private class Folder : ITaskFolder, IRegisteredTaskCollection
        {
            private readonly List<IRegisteredTask> m_Tasks = new List<IRegisteredTask>();

            public IEnumerator GetEnumerator()
            {
                lock (m_Tasks) return m_Tasks.ToArray().GetEnumerator();
            }

            public IRegisteredTaskCollection GetTasks(int flags)
            {
                return this;
            }

            public void DeleteTask(string name, int flags)
            {
                lock (m_Tasks)
                {
                    if (m_Tasks.RemoveAll(t => t.Name == name) == 0)
                        throw new System.IO.FileNotFoundException("The task does not exist.", name);
                }
            }

            public IRegisteredTask RegisterTaskDefinition(string path, ITaskDefinition definition, int flags,
                object userId, object password, _TASK_LOGON_TYPE logonType, object sddl)
            {
                Task task = new Task { Name = path };
                lock (m_Tasks)
                {
                    m_Tasks.RemoveAll(t => t.Name == path);
                    m_Tasks.Add(task);
                }
                return task;
            }
        }
    }
}
