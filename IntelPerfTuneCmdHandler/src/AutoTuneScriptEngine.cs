/*
 * Declares the contract for an auto-tune script engine, along with the delegates and enums it
 * uses. The engine holds a script as an ordered list of IAutoTuneStage items. It can generate a
 * script from input, estimate the script's time, start and stop it, and report progress and stage
 * changes through OnStageUpdate. It is ISerializable, and RestorePostDeserialize takes the tuning
 * functions and IPerfTune object again after deserialization. The reader and writer lock methods
 * take a timeout in milliseconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Management;
using System.Xml.Serialization;
using Intel.GenericParameters;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.CmdHandler.Properties;
using Intel.PerfTune;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;
using Intel.PerfTune.VirtualDevices;
using Intel.Utilities;
using System.Security.Policy;

namespace Intel.PerfTune.CmdHandler
{
    #region AutoTuneCRResourcesDelegates

    public delegate void DelegateCurrentStateChanged(ITuningFunctions sender, IManualTuneReader state);

    public delegate void DelegateProcThermalThrottle(ITuningFunctions sender);

    public delegate bool DelegatePingWatchdogTimer(ITuningFunctions sender, object obj);

    #endregion

    public delegate void DelegateCommandHandler(object sender);

    /// <summary>
    /// Signature of OnStageUpdate: it passes the engine and stage, a collection of uint ids, and
    /// the safe_to_save flag.
    /// </summary>
    public delegate void DelegateStage(IAutoTuneScriptEngine sender, IAutoTuneStage sender_stage, ICollection<uint> sender_id, bool safe_to_save);

    public enum ConstraintTypes
    {
        CpuSpeed,
        SystemMemorySpeed,
    }

    public enum AutoTuneDependencyType
    {
        IndependentValueGTETDependentValue
    }

    public interface IAutoTuneScriptEngine : IDisposable, ISerializable
    {
        IList<IAutoTuneStage> Script
        {
            get;
            set;
        }

        int LastLogEntryBeforeResume
        {
            get;
            set;
        }

        IAutoTuneState State
        {
            get;
            set;
        }

        AutoTuningProgress ProgressInfo
        {
            get;
        }

        event DelegateStage OnStageUpdate;

        void ConfigureAutoTuneInput(IAutoTune configure_this, AutoTuneProfile input);

        ReadOnlyCollection<TimeSpan> GetAvailableTuningTimes(IAutoTune input);

        /// <summary>
        /// Takes the script and a start index as arguments rather than reading Script, so an
        /// estimate can be made for any stage list.
        /// </summary>
        TimeSpan CalculateEstimatedScriptTuningTime(int start_index, IList<IAutoTuneStage> script);

        IList<IAutoTuneStage> Generate(IAutoTuneInput input);

        bool? Start();

        void Stop();

        ITuningFunctions TuningFunctions
        { get; }
        
        void RestorePostDeserialize(ITuningFunctions tuning_functions, IPerfTune for_auto_tune_progress);

        bool RebootRequested { get; }


        void AcquireReaderLock(int millisecond_timeout);
        
        void ReleaseReaderLock();
        
        void AcquireWriterLock(int millisecond_timeout);

        void ReleaseWriterLock();
    }
}
