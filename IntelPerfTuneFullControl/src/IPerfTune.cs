/*
 * Widens the client input interface with server-only members. Each section property is re-declared
 * with its full-control type, and StateAtBoot gains a setter. The events and the Notify and Update
 * methods form the server's side of the exchange with clients.
 */
using System;
using System.Collections.Generic;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// The server's view of the tuning object: the full-control sections, the transaction
    /// requests it must carry out and the notices it sends to clients.
    /// </summary>
    public interface IPerfTune : IPerfTuneInput
    {
        void EnableAutoTune(bool enable);
        new IAutoTune AutoTune { get; }
        new IManualTune ManualTune { get; }
        new IManualTune StateAtBoot { get; set; }
        new IPerfTuneStatistics Statistics { get; }
        new IHardwareMonitor HardwareMonitor { get; }
        void FinishedInitialization();

        /// <summary>
        /// Transaction requests pass the tuning object together with the manual-tune input to act
        /// on, in a DelegateTransactionRequest rather than the DelegatePropertyChanged used by the
        /// other events.
        /// </summary>
        event DelegateTransactionRequest<IPerfTune, IManualTuneInput> OnApplyManualTune;
        event DelegateTransactionRequest<IPerfTune, IManualTuneInput> OnCommitManualTune;
        event DelegatePropertyChanged<IPerfTune, IAutoTuneInput> OnAutoTuneStartStop;
        event DelegatePropertyChanged<IPerfTune, IPerfTune> OnClientDisconnect;
        event DelegatePropertyChanged<IPerfTune, IDictionary<string, IComparable>> OnGetSystemStateSnapshot;
        event DelegatePropertyChanged<IPerfTune, IPerfTune> OnResetAutoTuneResumeDelay;

        void NotifyAllofShutdown(DisconnectFlags flags);
        void NotifyApplyCommitTransactionComplete(IApplyCommitTransaction transaction);
        void UpdateAutoTuningProgress(AutoTuningProgress progress);
    }

    /// <summary>
    /// Adds no members; it only gives the statistics the full-control type name that
    /// IPerfTune.Statistics returns.
    /// </summary>
    public interface IPerfTuneStatistics : IPerfTuneReaderStatistics
    {
    }
}
