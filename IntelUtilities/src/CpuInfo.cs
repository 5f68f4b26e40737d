using System;

namespace Intel.Utilities
{
    public static class CpuInfo
    {
        /// <summary>
        /// Number of logical processors, e.g. the number of threads a CPU stress test starts.
        /// </summary>
        public static int GetNumCpus()
        {
            return Environment.ProcessorCount;
        }
    }
}
