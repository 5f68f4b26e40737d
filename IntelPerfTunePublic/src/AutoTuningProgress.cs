/*
 * Carries a serializable snapshot of an auto-tuning run. It records whether the run is in progress
 * or cancelled, and the stage and task indexes into their description lists. It also holds start
 * times, remaining-time estimates at script, stage and task level, and the log gathered so far.
 */
using System;
using System.Collections.ObjectModel;

namespace Intel.PerfTune.Public
{
    [Serializable]
    public struct AutoTuningProgress
    {
        public DateTime TimeConstructed;
        public IManualTuneReader StateAtAutoTuneStart;
        public bool Cancelled;
        public bool InProgress;
        public DateTime TimeScriptStarted;
        public TimeSpan EstimatedScriptTimeRemaining;
        public int CurrentStageIndex;
        public ReadOnlyCollection<string> StageDescriptions;
        public int CurrentTaskIndexOfStage;
        public ReadOnlyCollection<string> KnownTaskDescriptions;
        public int EstimatedTotalTaskCount;
        /// <summary>
        /// Nullable, so a snapshot can carry no start time for a stage or task.
        /// </summary>
        public DateTime? TimeStageStarted;
        public TimeSpan EstimatedStageTimeRemaining;
        public TimeSpan EstimatedScriptTimeRemainingAtStageComplete;
        public TimeSpan EstimatedStageTimeRemainingAtTaskComplete;
        public DateTime? TimeTaskStarted;
        public TimeSpan TimeElapsedMostInnerNonCompletedTask;
        public TimeSpan TimeTotalMostInnerNonCompletedTask;
        public ReadOnlyCollection<AutoTuningLogEntry> AutoTuningLog;
        public TimeSpan TotalElapsedDelays;
    }
}
