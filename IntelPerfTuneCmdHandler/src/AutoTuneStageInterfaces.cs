/*
 * Defines the interfaces for the stages that make up an auto-tune script. IAutoTuneStage carries
 * the stage method, status flags, task counts and timing. Setting stages add the ItemId they work
 * on, its original and last stable values, an optional test stage and the underlying discrete
 * setting. Step and set variants each add their own parameters. Restore stages hold a map from
 * ItemId to values, and test stages can be cloned with a new test time. Stages report progress
 * through DelegateTaskProgressUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using Intel.GenericParameters;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.CmdHandler.Properties;
using Intel.PerfTune;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.FullControl;
using Intel.Utilities;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// Value type of the nullable IAutoTuneStageSet.ExpectedValueOnReboot.
    /// </summary>
    public enum ExpectedValueOnRebootTypes
    {
        Original,
        Untested,
        RequestedTested
    }

    public interface IAutoTuneStage : IScriptOperation
    {
        AutoTuneStageMethod Method { get; }

        string Message { get; }

        bool RebootRequested { get; }

        bool IsStageDone { get; }

        bool IsSuccessful { get; }

        bool IsOptional { get; }

        bool IsCritical { get; }

        int TaskIndex { get; }

        ReadOnlyCollection<string> KnownTaskDescriptions { get; }

        int EstimatedTotalTaskCount { get; }

        TimeSpan? EstimatedTotalTime { get; }

        TimeSpan? EstimatedTimeRemaining { get; }

        DateTime? TimeStarted { get; }

        TimeSpan GetTaskTime(int task_index);

        DateTime? GetTaskTimeStarted(int task_index);

        event DelegateTaskProgressUpdate OnTaskInfoUpdated;

        void Reset(IAutoTuneState state);

        /// <summary>
        /// Returns both times through out parameters rather than a return value.
        /// </summary>
        void GetCompletionInfoMostInnerUnCompletedTask(out TimeSpan elapsed, out TimeSpan total);

        void IncreaseTimeRemaining(TimeSpan time_increase);
    }

    public interface IAutoTuneStageRestorable
    {
        void RestoreState(ITuningFunctions tuning_functions);
    }

    public interface IAutoTuneStageSetting : IAutoTuneStage, IAutoTuneStageRestorable
    {
        ItemId ItemId { get; }

        IComparable OriginalValue { get; }

        IComparable LastStableValue { get; }

        IAutoTuneStageTest TestStage { get; }

        IInitializedDiscreteSetting UnderlyingSetting { get; }
    }
    
    public interface IAutoTuneStageStep : IAutoTuneStageSetting
    {
        int MaxStepSize { get; }

        IComparable FinalMinMax { get; }
    }

    public interface IAutoTuneStageSet : IAutoTuneStageSetting
    {
        SetOperations Operation
        { get; }

        int? Offset
        { get; }

        IComparable RequestedValue
        { get; }

        IComparable StressTestValue
        { get; }

        ExpectedValueOnRebootTypes? ExpectedValueOnReboot
        { get; }
    }

    public interface IAutoTuneStageRestore : IAutoTuneStage, IAutoTuneStageRestorable
    {
        IDictionary<ItemId, IComparable> RestoreValues
        { get; }

        IAutoTuneStageTest TestStage
        { get; }
    }

    public interface IAutoTuneStageTest : IAutoTuneStage, ISerializable, ICloneable
    {
        /// <summary>
        /// Overload beside ICloneable.Clone that also takes the test time for the copy.
        /// </summary>
        IAutoTuneStageTest Clone(TimeSpan test_time);

        /// <summary>
        /// Declared here directly because IAutoTuneStageTest does not extend
        /// IAutoTuneStageRestorable; the signature matches that interface's RestoreState.
        /// </summary>
        void RestoreState(ITuningFunctions tuning_functions);
    }

    /// <summary>
    /// Type of IAutoTuneStage.Method; the stage is given the IAutoTuneState passed to it.
    /// </summary>
    public delegate void AutoTuneStageMethod(IAutoTuneState state);

    /// <summary>
    /// Same shape as DelegateStage but without the engine argument; it is the type of
    /// OnTaskInfoUpdated.
    /// </summary>
    public delegate void DelegateTaskProgressUpdate(IAutoTuneStage stage, ICollection<uint> sender_id, bool safe_to_save);
}
