using System;

namespace Intel.PerfTune.Public
{
    /// <summary>
    /// One stage of an automatic-tuning run as offered to the user: what it does and how long it
    /// is expected to take.
    /// </summary>
    [Serializable]
    public class TuningStageInfo
    {
        public string Description;
        public TimeSpan EstimatedTime;
        public int EstimatedTotalTasks;
    }
}
