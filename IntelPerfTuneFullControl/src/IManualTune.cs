/*
 * Declares the server's view of manual tuning. IManualTune re-declares the input-side sections
 * (summary, processor, memory, bus, thermals, XMP, power events and properties) with full-control
 * types. It also carries feature switches, classification of parameters as needing a reboot or
 * not, default, at-boot and committed values, inactive parameters, dirty flags, restore
 * finalisation, and reader and writer locks. IManualTuneProperty lets a section switch between
 * read-only and writable. IManualTunePowerEvents and IPowerEventSwitching refer to each other: the
 * state takes the logic in FinalizePowerEventSwitchingInit, and the logic takes the manual-tune
 * state in InitializePowerEventSwitching.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// Manual tuning state as the server sees it: the sections, the registration of each parameter
    /// with its default, boot and committed values, and the dirty-flag bookkeeping.
    /// </summary>
    public interface IManualTune : IManualTuneInput
    {
        new IManualTuneSummary Summary { get; }
        new IManualTuneProcessor Processor { get; }
        new IManualTuneMemoryBasics MemoryBasics { get; }
        new IManualTuneMemoryTiming MemoryTiming { get; }
        new IManualTuneBus Bus { get; }
        new IManualTuneThermals Thermals { get; }
        new IXmp XmpSupport { get; }
        new IManualTunePowerEvents PowerEventSwitching { get; }
        new IPropCollectionInternal Properties { get; }

        /// <summary>
        /// enable defaults to true here but has no default in the SummaryFeatures overload, where
        /// it must always be passed.
        /// </summary>
        IManualTune EnableFeature(ManualTuneFeatures feature, bool enable = true);
        bool IsEnabled(ManualTuneFeatures feature);
        /// <summary>
        /// Overloading on the enum type keeps the ManualTuneFeatures and SummaryFeatures switches
        /// apart.
        /// </summary>
        IManualTune EnableFeature(SummaryFeatures feature, bool enable);
        bool IsEnabled(SummaryFeatures feature);

        /// <summary>
        /// Callers get a ReadOnlyCollection, so they cannot change the list through it.
        /// </summary>
        new ReadOnlyCollection<IParameter> RequiresReboot { get; }
        /// <summary>
        /// Both registration methods take the same moderation interval in milliseconds and the same
        /// change handler, and differ only in the reboot classification in their names.
        /// </summary>
        void AddParameterAsRequiresReboot<T>(IParameter<T> parameter, float moderation_interval_ms, DelegatePropertyChanged<IParameterReader<T>, T> event_handler) where T : IComparable;
        void AddParameterAsNoRebootRequired<T>(IParameter<T> parameter, float moderation_interval_ms, DelegatePropertyChanged<IParameterReader<T>, T> event_handler) where T : IComparable;
        /// <summary>
        /// Values are passed as IComparable, so these work on the non-generic IParameter, but
        /// nothing in the signature ties the value's type to the parameter's type.
        /// </summary>
        void SetParameterDefault(IParameter parameter, IComparable default_value);
        void SetParameterValueAtBoot(IParameter parameter, IComparable value_at_boot);
        IManualTune CloneAsStateAtBoot();
        void AddSummaryInfo<T>(IParameter<T> parameter, bool requires_reboot) where T : IComparable;
        bool IsInitialized { get; }
        /// <summary>
        /// is_inactive lets one call both mark a parameter and unmark it; InactiveParameters
        /// exposes the current set.
        /// </summary>
        void DeactivateParameter(IParameter parameter, bool is_inactive);
        ReadOnlyCollection<IParameter> InactiveParameters { get; }
        void UpdateCommittedValue(IParameter parameter, IComparable value);
        void UpdateLastKnownGoodSettings(ManualTuneProfile profile);
        /// <summary>
        /// The registered delegate has the DelegateFinalizeManualTuneRestore shape, whose
        /// rebootRequired flag matches the argument of FinalizeManualTuneRestore.
        /// </summary>
        void SetManualTuneRestoreFinalizeDelegate(DelegateFinalizeManualTuneRestore manualTuneFinalizeRestore);
        void FinalizeManualTuneRestore(bool rebootRequired);
        void UpdateDirtyFlags();

        /// <summary>
        /// Both lock pairs take a timeout in milliseconds.
        /// </summary>
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
        void AcquireWriterLock(int millisecond_timeout);
        void ReleaseWriterLock();
    }

    /// <summary>
    /// Marks a section or element whose parameters can be made read-only together.
    /// </summary>
    public interface IManualTuneProperty : IManualTuneInputProperty
    {
        /// <summary>
        /// One flag switches every parameter of the section or element at once.
        /// </summary>
        void SetToReadOnly(bool is_read_only);
    }

    public interface IManualTuneSummary : IManualTuneReaderSummary
    {
        /// <summary>
        /// HardwareMonitor is the only settable Summary member, so a monitor can be attached after
        /// the summary exists.
        /// </summary>
        IHardwareMonitorReader HardwareMonitor { get; set; }
        new IParameter<float> CpuSpeed { get; }
        new IParameter<float> MaxTurboCpuSpeed { get; }
        new IParameter<float> SystemBusSpeed { get; }
        new IParameter<float> SystemMemoryMhz { get; }
        new IParameter<float> QPISpeed { get; }
        new IParameter<float> UncoreSpeed { get; }
    }

    public interface IManualTuneBus : IManualTuneInputBus
    {
        new IParameterDiscrete<float> PcieFrequency { get; }
        new IParameterDiscrete<float> PciFrequency { get; }
        /// <summary>
        /// Each section re-declares ResetProposedValue with new, and reset_op selects the kind of
        /// reset.
        /// </summary>
        new void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneMemoryBasics : IManualTuneInputMemoryBasics
    {
        new IParameterDiscrete<float> MemoryMultiplier { get; }
        new IParameterContinuousNumeric<int> TotalMemory { get; }
        new IParameterDiscrete<MemoryModes> MemoryMode { get; }
        new IParameterDiscrete<float> MemoryFrequencyMhz { get; }
        new IParameterDiscrete<float> ReferenceFrequencyMhz { get; }
        new IParameterDiscrete<float> MemoryVoltage { get; }
        new void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneMemoryTiming : IManualTuneInputMemoryTiming
    {
        new IMemoryTiming SystemMemoryTiming { get; }
        new IList<IMemoryStick> MemorySticks { get; }
        void SyncSystemMemoryTimingToMemorySticks();
        new IParameter<int> NumMemoryBanks { get; }
        new IParameter<int> SlotsPerBank { get; }
        IMemoryStick CreateMemoryStick();
        new void ResetProposedValue(ResetOperations reset_op);
    }

    public interface IManualTuneProcessor : IManualTuneInputProcessor
    {
        /// <summary>
        /// Every processor setting, the bool switches included, is typed as a discrete parameter.
        /// </summary>
        new IParameterDiscrete<bool> TurboModeEnable { get; }
        new IParameterDiscrete<float> TurboCurrentMax { get; }
        new IParameterDiscrete<float> TurboPowerMax { get; }
        new IParameterDiscrete<bool> TurboCurrentLimiter { get; }
        new IParameterDiscrete<float> OneCoreMaxTurboRatio { get; }
        new IParameterDiscrete<float> TwoCoreMaxTurboRatio { get; }
        new IParameterDiscrete<float> ThreeCoreMaxTurboRatio { get; }
        new IParameterDiscrete<float> FourCoreMaxTurboRatio { get; }
        new IParameterDiscrete<float> UncoreVoltage { get; }
        new IParameterDiscrete<float> QpiVoltage { get; }
        new IParameterDiscrete<float> IohVoltage { get; }
        new IParameterDiscrete<bool> PllSwitch { get; }
        new IParameterDiscrete<float> QpiMultiplier { get; }
        new IParameterDiscrete<float> UncoreMultiplier { get; }
        new IParameterDiscrete<float> Multiplier { get; }
        new IParameterDiscrete<float> HostClockFrequency { get; }
        new IParameterDiscrete<float> CpuVoltage { get; }
        new IParameterDiscrete<float> FsbVoltage { get; }
        new IParameterDiscrete<float> MchVoltage { get; }
        new IParameterDiscrete<float> IchVoltage { get; }
        new IParameterDiscrete<float> PchVoltage { get; }
        new IParameterDiscrete<bool> EISTEnable { get; }
        new void ResetProposedValue(ResetOperations reset_op);
    }

    /// <summary>
    /// Power-event (AC/battery) switching state, filled in by the switching logic once it starts.
    /// </summary>
    public interface IManualTunePowerEvents : IManualTuneInputPowerEvents
    {
        new IParameterDiscrete<bool> AlignedToCurrentState { get; }
        new IParameterDiscrete<PowerState> CurrentState { get; }
        new IParameterDiscrete<bool> EventSwitchingEnabled { get; }
        new IParameterDiscrete<bool> ValidProfileSetPresent { get; }
        /// <summary>
        /// The switching logic and all four starting values arrive in one call, so the section's
        /// parameters get their first values together.
        /// </summary>
        void FinalizePowerEventSwitchingInit(IPowerEventSwitching pesBase, bool eventSwitchingEnabled, bool alignedToCurrentState, bool validProfileSetPresent, PowerState currentState);
    }

    /// <summary>
    /// The logic that switches profiles on power events.
    /// </summary>
    public interface IPowerEventSwitching : IManualTuneInputPowerEvents
    {
        void PerformInitialAlignment();
        void SignalChangeInPowerState(PowerState newPowerState);
        void SignalApplyCommitCompleted();
        /// <summary>
        /// Takes the IManualTune itself along with the starting power state.
        /// </summary>
        void InitializePowerEventSwitching(IManualTune manualTune, PowerState currentState);
        void SetEnabled(bool isEnabled);
        bool IsEnabled { get; }
    }
}
