/*
 * Holds one process-wide instance that builds a timestamped debug log path. FileName stays null
 * until FileGenerator has run, and each later call replaces it with a new name.
 */
using System;
using System.Diagnostics;

namespace Intel.Utilities
{
    public sealed class ExceptionFileGenerator
    {

        #region File_generator_class_members
        public  const string REGISTRY_ENTRY_PATH = @"SOFTWARE\Intel\XTUservice";
        private const string CLIENT_PATH = "ClientPath";
        private const string CURRENT_ASSEMBLY = "utilities.dll";
        /// <summary>
        /// Marked volatile so that a thread passing the outer null check without taking the lock
        /// sees a fully published instance.
        /// </summary>
        private static volatile ExceptionFileGenerator EFG_Instance = null;
        private static object TheLock = new object();
        private string m_FileName = null;
        public static ExceptionFileGenerator ExceptionFileGen
        {
            get
            {
                if (EFG_Instance == null)
                {
                    lock (TheLock)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one was waiting.
                        if (EFG_Instance == null)
                        {
                            EFG_Instance = new ExceptionFileGenerator();
                        }
                    }
                }
                return EFG_Instance;
            }
        }
        public string FileName
        {
            get { return m_FileName; }
        }
        public void FileGenerator()
        {
            string applocationpath = null;

            applocationpath = DirectoryLookup.ApplicationDirectory().ToString();

            // The directory part already ends in a separator, and ApplicationDirectory creates
            // that directory first. The name is the process name plus a timestamp with seven
            // fractional-second digits.
            m_FileName = applocationpath + Process.GetCurrentProcess().ProcessName + "_Debug_" + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss-fffffff") + ".log";
        }
        #endregion
    }
}
