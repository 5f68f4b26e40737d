/*
 * Holds the shared tuning state for one session and hands it out through three interface views:
 * the server-side IPerfTune, the client-facing IPerfTuneInput and the read-only IPerfTuneReader.
 * Each view returns the same backing ManualTune, AutoTune, statistics and hardware monitor
 * objects, so a change made through one view is seen through the others. Client requests such as
 * AutoTune start/stop, apply or commit are not carried out here; they are forwarded as events that
 * the server subscribes to. The server pushes progress back through UpdateAutoTuningProgress,
 * which raises the reader events. One lock object serialises disposal, progress updates and
 * start/stop handling.
 */
using System;
using System.Collections.Generic;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.Utilities;


namespace Intel.PerfTune.Implementation {
    class PerfTune : IPerfTune, IPerfTuneInput, IPerfTuneReader, IDisposable {

        // This class implements all of the interfaces required of the server-side users, i.e., He must
        // satisfy the needs of the AutoTune thread, the ManualTuning thread, and the PerfTune binding infrastructure.

        // It is dual in both cases, because this class also implements the IPerfTuneReader and IPerfTuneInput interfaces
        bool m_Disposed;
        /// <summary>
        /// Set at most once through the IPerfTune setter; until then it is null through both the
        /// IPerfTune and IPerfTuneReader views.
        /// </summary>
        IManualTune m_StateAtBoot;
        /// <summary>
        /// Guards m_Disposed and m_AutoTuneProgress; handlers raised from UpdateAutoTuningProgress
        /// and AutoTuneStartStop run while it is held, so a slow handler in one method makes the
        /// other wait.
        /// </summary>
        object m_Lock = new object();
        /// <summary>
        /// Starts true and can only move to false; see IPerfTune.EnableAutoTune.
        /// </summary>
        bool m_EnableAutoTune = true;

        #region Initialization methods
        public PerfTune() {
        }

        /// <summary>
        /// Only the first call does any work: the flag is checked and set under the lock, and the
        /// owned objects are disposed after the lock is released. The boot state is cast to
        /// IDisposable, so any object assigned to it must implement that interface.
        /// </summary>
        public void Dispose() {
            lock (m_Lock) {
                if (m_Disposed) {
                    return;
                }
                m_Disposed = true;
            }
            // StateAtBoot is never assigned here, so it is disposed only when it was set through
            // the setter.
            m_ProposedManualTuningState.Dispose();
            if (m_StateAtBoot != null) {
                ((IDisposable)m_StateAtBoot).Dispose();
            }

        }
        #region IPerfTune
        void IPerfTune.EnableAutoTune(bool enable) {
            // Only allow this to disable AutoTune on files which don't support it.
            if (m_EnableAutoTune) {
                // Because the assignment happens only while the flag is true, the flag is one-way:
                // EnableAutoTune(false) followed by EnableAutoTune(true) leaves AutoTune disabled,
                // and both AutoTune getters keep returning null.
                m_EnableAutoTune = enable;
            }
        }
        IAutoTune IPerfTune.AutoTune {
            get {
                if (!m_EnableAutoTune) {
                    return null;
                }
                return m_ProposedAutoTune;
            }
        }


        IManualTune IPerfTune.ManualTune {
            get { return m_ProposedManualTuningState; }
        }

        IManualTune IPerfTune.StateAtBoot {
            get {
                return m_StateAtBoot;
            }
            // Set-once: the first assignment is stored and any later one throws, even with the
            // same object. Assigning null while the property is still null is accepted and leaves
            // it open for a later value.
            set {
                if (m_StateAtBoot == null) {
                    m_StateAtBoot = value;
                } else {
                    throw new ArgumentException("Property must be null while trying to call the set accessor", "IPerfTune.StateAtBoot");
                }
            }
        }

        IPerfTuneStatistics IPerfTune.Statistics {
            get { return m_Statistics; }
        }

        IHardwareMonitor IPerfTune.HardwareMonitor {
            get {
                return m_HardwareMonitor;
            }
        }

        /// <summary>
        /// Runs the manual-tune initialization check first, then records the current local time as
        /// the last improper shutdown. true.Equals returns false for a null or non-boolean
        /// WDTRecover value, so only a boxed true sets the timestamp.
        /// </summary>
        void IPerfTune.FinishedInitialization() {
            m_ProposedManualTuningState.CheckInitialization();
            // The server has set the watchdog recovery flag by now: it marks a start after an
            // improper shutdown.
            if (true.Equals(((IManualTuneReader)m_ProposedManualTuningState).Properties["WDTRecover"])) {
                m_Statistics.LastImproperShutdown.Value = DateTime.Now;
            }
        }
        #endregion
        #endregion

        #region IPerfTune - Server side transaction requests
        public event DelegatePropertyChanged<IPerfTune, IAutoTuneInput> OnAutoTuneStartStop;

        /// <summary>
        /// Created along with this object and shared by the IManualTune, IManualTuneInput and
        /// IManualTuneReader views; it is disposed in Dispose.
        /// </summary>
        ManualTune m_ProposedManualTuningState = new ManualTune();
        public event DelegateTransactionRequest<IPerfTune, IManualTuneInput> OnCommitManualTune;
        public event DelegateTransactionRequest<IPerfTune, IManualTuneInput> OnApplyManualTune;

        public event DelegatePropertyChanged<IPerfTune, IPerfTune> OnResetAutoTuneResumeDelay;
        public event DelegatePropertyChanged<IPerfTune, IPerfTune> OnClientDisconnect;
        #endregion

        #region IPerfTuneReader
        HardwareMonitor m_HardwareMonitor = new HardwareMonitor();

        /// <summary>
        /// Raises OnDisconnect with the given flags, and does nothing when no reader has
        /// subscribed.
        /// </summary>
        public void NotifyAllofShutdown(DisconnectFlags flags) {
            if (OnDisconnect != null) {
                OnDisconnect(this, flags);
            }
        }
        #endregion

        #region Client transactions
        public void NotifyApplyCommitTransactionComplete(IApplyCommitTransaction transaction) {
            if (OnApplyCommitTransactionComplete != null) {
                OnApplyCommitTransactionComplete(this, transaction);
            }
        }
        AutoTune m_ProposedAutoTune = new AutoTune();

        #endregion

        #region Server notification of AutoTune and other progress
        AutoTuningProgress m_AutoTuneProgress = new AutoTuningProgress();
        PerfTuneStatistics m_Statistics = new PerfTuneStatistics();

        /// <summary>
        /// Compares the stored and new InProgress flags before replacing the stored progress.
        /// Example: stored true, new false, so a transition is seen; the statistics record the
        /// finished run with the current tuning target, then OnAutoTuningProgress and
        /// OnAutoTuningInProgress(false) fire. With false followed by false, only
        /// OnAutoTuningProgress fires.
        /// </summary>
        public void UpdateAutoTuningProgress(AutoTuningProgress progress) {
            bool notify_transition = false;
            lock (m_Lock) {
                notify_transition = m_AutoTuneProgress.InProgress != progress.InProgress;
                m_AutoTuneProgress = progress;
                if (notify_transition && !progress.InProgress) {
                    m_Statistics.AutoTuningFinished(progress, ((IAutoTune)m_ProposedAutoTune).TuningTarget);
                }
                if (OnAutoTuningProgress != null) {
                    OnAutoTuningProgress(this, progress);
                }
                if (notify_transition && OnAutoTuningInProgress != null) {
                    OnAutoTuningInProgress(this, progress.InProgress);
                }
            }
        }

        public event DelegatePropertyChanged<IPerfTuneReader, AutoTuningProgress> OnAutoTuningProgress;
        public event DelegatePropertyChanged<IPerfTuneReader, bool> OnAutoTuningInProgress;
        #endregion
        #region IPerftTuneReader interface
        #region IPerfTune thins exposed to the Profile thread


        IManualTuneReader IPerfTuneReader.StateAtBoot {
            get { return m_StateAtBoot; }
        }

        IManualTuneReader IPerfTuneReader.ManualTune {
            get { return m_ProposedManualTuningState; }
        }

        IPerfTuneReaderStatistics IPerfTuneReader.Statistics {
            get { return m_Statistics; }
        }

        IHardwareMonitorReader IPerfTuneReader.HardwareMonitor {
            get { return m_HardwareMonitor; }
        }

        AutoTuningProgress IPerfTuneReader.AutoTuneProgress {
            get { return m_AutoTuneProgress; }
        }

        public event DelegatePropertyChanged<IPerfTuneReader, DisconnectFlags> OnDisconnect;

        bool IPerfTuneReader.AutoTuningInProgress {
            get {
                return m_AutoTuneProgress.InProgress;
            }
        }

        public event DelegatePropertyChanged<IPerfTune, IDictionary<string, IComparable>> OnGetSystemStateSnapshot;
        /// <summary>
        /// Builds a fresh dictionary on each call and lets OnGetSystemStateSnapshot subscribers
        /// fill it in; with no subscriber the caller gets an empty dictionary.
        /// </summary>
        IDictionary<String, IComparable> IPerfTuneReader.GetSystemStateSnapshot() {
            SerializableDictionary<string, IComparable> dictionary = new SerializableDictionary<string, IComparable>();
            if (OnGetSystemStateSnapshot != null) {
                OnGetSystemStateSnapshot(this, dictionary);
            }
            return dictionary;
        }



        #endregion
        #endregion

        #region IPerfTuneInput interface
        #region IPerfTune things exposed to clients

        IAutoTuneInput IPerfTuneInput.AutoTune {
            get {
                if (!m_EnableAutoTune) {
                    return null;
                }
                return m_ProposedAutoTune;
            }
        }
        IManualTuneInput IPerfTuneInput.ManualTune {
            get { return m_ProposedManualTuningState; }
        }

        /// <summary>
        /// While tuning is in progress, handlers receive null; otherwise they receive the proposed
        /// AutoTune settings. Holding the lock keeps this InProgress check consistent with
        /// UpdateAutoTuningProgress.
        /// </summary>
        void IPerfTuneInput.AutoTuneStartStop() {
            lock (m_Lock) {
                if (OnAutoTuneStartStop != null) {
                    if (m_AutoTuneProgress.InProgress) {
                        OnAutoTuneStartStop(this, null);
                    } else {
                        OnAutoTuneStartStop(this, m_ProposedAutoTune);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the subscribed handler's value, or -1 when there is no subscriber. With several
        /// subscribers, the multicast delegate yields only the last handler's result.
        /// </summary>
        long IPerfTuneInput.CommitManualTune() {
            long ticket = -1;
            if (OnCommitManualTune != null) {
                ticket = OnCommitManualTune(this, m_ProposedManualTuningState);
            }
            return ticket;
        }

        /// <summary>
        /// Same contract as CommitManualTune: the handler's value, or -1 without a subscriber.
        /// </summary>
        long IPerfTuneInput.ApplyManualTune() {
            long ticket = -1;
            if (OnApplyManualTune != null) {
                ticket = OnApplyManualTune(this, m_ProposedManualTuningState);
            }
            return ticket;
        }

        /// <summary>
        /// Passes this object as both sender and argument, so the handler receives the
        /// disconnecting instance itself.
        /// </summary>
        void IPerfTuneInput.ClientDisconnect() {
            if (OnClientDisconnect != null) {
                OnClientDisconnect(this, this);
            }
        }

        void IPerfTuneInput.ResetAutoTuneResumeDelay() {
            if (OnResetAutoTuneResumeDelay != null) {
                OnResetAutoTuneResumeDelay(this, this);
            }
        }

        public event DelegatePropertyChanged<IPerfTuneInput, IApplyCommitTransaction> OnApplyCommitTransactionComplete;

        #endregion
        #endregion
    }
}
