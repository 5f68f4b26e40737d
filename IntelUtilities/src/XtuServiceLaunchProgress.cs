using System;
using System.Diagnostics;
using System.IO;

namespace Intel.Utilities
{
    /// <summary>
    /// Launch progress of the server: the server writes it while it starts and the client's splash
    /// screen reads it from another process. The record is a small file in the application data
    /// directory, which both processes reach; each start step moves it on by a quarter, from 0 to 100.
    /// </summary>
    public static class XtuServiceLaunchProgress
    {
        private const string PROGRESS_FILE = "LaunchProgress.txt";
        private const int PROGRESS_STEP = 25;
        private const int PROGRESS_MAX = 100;
        // Seconds per percent that the splash screen adds while it waits for the next step.
        private const int INCREMENT_INTERVAL = 1;
        private static Object TheLock = new Object();

        public class ProgressInfo
        {
            public string InitTask;
            public int MinProgress;
            public int MaxProgress;
            public int IncrementInterval;
            public DateTime TimeStamp;

            public ProgressInfo(string initTask, int minProgress, int maxProgress, int incrementInterval, DateTime timeStamp)
            {
                InitTask = initTask;
                MinProgress = minProgress;
                MaxProgress = maxProgress;
                IncrementInterval = incrementInterval;
                TimeStamp = timeStamp;
            }
        }

        private static string _FileName
        {
            get { return DirectoryLookup.ApplicationDirectory() + PROGRESS_FILE; }
        }

        /// <summary>
        /// A start begins the record at 0; every other call moves it on one step from the stored
        /// record, up to 100. A failure to write is only logged: the record is a hint for the client.
        /// </summary>
        public static void UpdateProgressInfo(bool starting)
        {
            string[] tasks = {
                Properties.Resources.XtuLaunchStatus_0, Properties.Resources.XtuLaunchStatus_25,
                Properties.Resources.XtuLaunchStatus_50, Properties.Resources.XtuLaunchStatus_75,
                Properties.Resources.XtuLaunchStatus_100 };
            lock (TheLock)
            {
                try
                {
                    ProgressInfo current = starting ? null : GetProgressInfo();
                    int progress = starting ? 0 : Math.Min((current == null ? 0 : current.MinProgress) + PROGRESS_STEP, PROGRESS_MAX);
                    File.WriteAllLines(_FileName, new string[] {
                        tasks[progress / PROGRESS_STEP],
                        progress.ToString(),
                        Math.Min(progress + PROGRESS_STEP, PROGRESS_MAX).ToString(),
                        INCREMENT_INTERVAL.ToString(),
                        DateTime.Now.Ticks.ToString() });
                }
                catch (Exception e)
                {
                    ExceptionHandling.Log(EventLogEntryType.Warning, "Unable to record the launch progress.", e);
                }
            }
        }

        public static void ClearProgressInfo()
        {
            lock (TheLock)
            {
                File.Delete(_FileName);
            }
        }

        /// <summary>
        /// Null when no start is under way (no record) or the record is being written.
        /// </summary>
        public static ProgressInfo GetProgressInfo()
        {
            try
            {
                string[] lines = File.ReadAllLines(_FileName);
                return new ProgressInfo(lines[0], int.Parse(lines[1]), int.Parse(lines[2]), int.Parse(lines[3]), new DateTime(long.Parse(lines[4])));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
