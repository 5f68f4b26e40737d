/*
 * Root client entry points. A factory hands out either a writable IPerfTuneInput or a read-only
 * IPerfTuneReader, and the input adds the commands that start auto tuning and apply or commit
 * manual settings. Apply and commit return a long, the same type as the TransactionID in the
 * IApplyCommitTransaction reported through OnApplyCommitTransactionComplete.
 */
using System;
using System.Collections.Generic;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.Public
{
    public interface IPerfTuneReader
    {
        /// <summary>
        /// StateAtBoot and ManualTune share the IManualTuneReader type, so the same code can read
        /// either.
        /// </summary>
        IManualTuneReader StateAtBoot { get; }
        IManualTuneReader ManualTune { get; }
        IPerfTuneReaderStatistics Statistics { get; }
        IHardwareMonitorReader HardwareMonitor { get; }
        AutoTuningProgress AutoTuneProgress { get; }
        bool AutoTuningInProgress { get; }
        IDictionary<string, IComparable> GetSystemStateSnapshot();
        event DelegatePropertyChanged<IPerfTuneReader, DisconnectFlags> OnDisconnect;
        event DelegatePropertyChanged<IPerfTuneReader, AutoTuningProgress> OnAutoTuningProgress;
        event DelegatePropertyChanged<IPerfTuneReader, bool> OnAutoTuningInProgress;
    }

    public interface IPerfTuneInput : IPerfTuneReader
    {
        IAutoTuneInput AutoTune { get; }
        new IManualTuneInput ManualTune { get; }
        void AutoTuneStartStop();
        long CommitManualTune();
        long ApplyManualTune();
        void ClientDisconnect();
        void ResetAutoTuneResumeDelay();
        event DelegatePropertyChanged<IPerfTuneInput, IApplyCommitTransaction> OnApplyCommitTransactionComplete;
    }

    public interface IPerfTuneReaderStatistics
    {
        IParameterReader<bool> IsCpuTuned { get; }
        IParameterReader<bool> IsMemoryTuned { get; }
        IParameterReader<DateTime> LastImproperShutdown { get; }
    }

    public interface IPerfTunePublicFactory
    {
        /// <summary>
        /// Takes a MarshalByRefObject from the client; IsExclusiveWriteAccessAvailable and
        /// ReleasePerfTuneInput go with handing out and returning the writable object.
        /// </summary>
        IPerfTuneInput GetPerfTuneInput(MarshalByRefObject client_object);
        IPerfTuneReader GetPerfTuneReadOnly();
        bool IsExclusiveWriteAccessAvailable { get; }
        void ReleasePerfTuneInput(IPerfTuneInput perftune);
    }

    public interface IPerfTunePublicFactoryEx : IPerfTunePublicFactory
    {
        /// <summary>
        /// Overload that also takes the client object for a read-only connection.
        /// </summary>
        IPerfTuneReader GetPerfTuneReadOnly(MarshalByRefObject client_object);
    }

    public interface IApplyCommitTransaction
    {
        long TransactionID { get; }
        bool IsApply { get; }
        /// <summary>
        /// Outcomes are split into string-keyed failed and succeeded values, plus string error
        /// details.
        /// </summary>
        IDictionary<string, IComparable> FailedValues { get; }
        IDictionary<string, IComparable> SuccessValues { get; }
        IDictionary<string, string> ErrorDetails { get; }
    }

    public interface IReturnValue<T>
    {
        T ReturnValue { get; set; }
    }

    public interface IReturnExceptions
    {
        IList<Exception> Exceptions { get; }
    }
}
