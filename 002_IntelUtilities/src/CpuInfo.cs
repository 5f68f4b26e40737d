using System;

namespace Intel.Utilities
{
    /// <summary>
    /// Processor facts the stress tests size themselves by.
    /// </summary>
    public static class CpuInfo
    {
        /// <summary>
        /// The number of logical processors, so one stress thread can load each of them.
        /// </summary>
        public static int GetNumCpus()
        {
            return Environment.ProcessorCount;
        }
    }
}
