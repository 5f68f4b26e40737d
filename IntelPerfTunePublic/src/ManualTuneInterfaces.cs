/*
 * Declares the manual tuning settings as reader and input interface pairs per section. An input
 * interface re-declares the reader's parameters with new as IParameterInput types, and most also
 * add ResetProposedValue and a CopyInputFrom that takes the matching reader. IManualTuneInput adds
 * the dirty state, reboot queries and last-known-good restore on top. A reader member that no
 * input interface re-declares stays read-only even for a client holding the input.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;

namespace Intel.PerfTune.Public
{
    public interface IManualTuneReaderProperty
    {
        ReadOnlyCollection<IParameterReader> GetParameters();
    }

    /// <summary>
    /// Adds nothing to the reader; GetParameters still returns readers.
    /// </summary>
    public interface IManualTuneInputProperty : IManualTuneReaderProperty
    {
    }

    public interface IManualTuneReader
    {
        /// <summary>
        /// Properties and Summary are not re-declared in IManualTuneInputProperties, so both keep
        /// their reader types for clients with write access.
        /// </summary>
        IPropertiesCollection Properties { get; }
        IManualTuneReaderSummary Summary { get; }
        IManualTuneReaderProcessor Processor { get; }
        IManualTuneReaderMemoryBasics MemoryBasics { get; }
        IManualTuneReaderMemoryTiming MemoryTiming { get; }
        IManualTuneReaderBus Bus { get; }
        IManualTuneReaderThermals Thermals { get; }
        /// <summary>
        /// XmpSupport switches from IXmpReader to IXmpInput on the input side, and the server's
        /// IXmp extends IXmpInput further.
        /// </summary>
        IXmpReader XmpSupport { get; }
        IManualTuneReaderPowerEvents PowerEventSwitching { get; }
        /// <summary>
        /// Each lookup takes a parameter reader and returns its value as IComparable, so callers
        /// cast back to the parameter's own type.
        /// </summary>
        IComparable GetDefaultValue(IParameterReader parameter);
        IComparable GetLastCommittedValue(IParameterReader parameter);
        IComparable GetValueAtBoot(IParameterReader parameter);
    }

    public interface IManualTuneInputProperties : IManualTuneReader
    {
        new IManualTuneInputProcessor Processor { get; }
        new IManualTuneInputMemoryBasics MemoryBasics { get; }
        new IManualTuneInputMemoryTiming MemoryTiming { get; }
        new IManualTuneInputBus Bus { get; }
        new IManualTuneInputThermals Thermals { get; }
        new IXmpInput XmpSupport { get; }
        new IManualTuneInputPowerEvents PowerEventSwitching { get; }
        /// <summary>
        /// The source can be any IManualTuneReader, such as StateAtBoot or the read-only ManualTune
        /// of IPerfTuneReader.
        /// </summary>
        void CopyInputFrom(IManualTuneReader settings, bool require_writable);
    }

    public interface IManualTuneInput : IManualTuneInputProperties
    {
        /// <summary>
        /// DirtyFlags reports the current state and OnDirtyFlagsChanged carries each change;
        /// AutoApply is the only property with a setter in these manual tune interfaces.
        /// </summary>
        DirtyFlags DirtyFlags { get; }
        void ResetProposedValue(ResetOperations reset_op);
        bool AutoApply { get; set; }
        bool RequiresReboot(IParameterReader parameter);
        void ClearWDTRecoveryFlag();
        void RestoreLastKnownGoodSettings();
        bool DoesRestoreLKGSRequireReboot();
        /// <summary>
        /// This overload also hands out the last-known-good settings as a reader through the out
        /// parameter.
        /// </summary>
        bool DoesRestoreLKGSRequireReboot(out IManualTuneReader lastKnownGoodSettings);
        event DelegatePropertyChanged<IManualTuneInput, DirtyFlags> OnDirtyFlagsChanged;
    }

    public interface IManualTuneReaderSummary
    {
        IParameterReader<float> Multiplier { get; }
        IParameterReader<float> HostClockFrequencyMhz { get; }
        IParameterReader<float> CpuSpeed { get; }
        IParameterReader<float> MaxTurboCpuSpeed { get; }
        IParameterReader<float> SystemBusSpeed { get; }
        IParameterReader<float> SystemMemoryMhz { get; }
        IParameterReader<float> PCIEBusMhz { get; }
        IParameterReader<float> QPISpeed { get; }
        IParameterReader<float> UncoreSpeed { get; }
        IParameterReader<float> InputCpuVoltage { get; }
        IParameterReader<float> InputMchVoltage { get; }
        IParameterReader<float> InputIohVoltage { get; }
        IParameterReader<float> InputIchVoltage { get; }
        IParameterReader<float> InputMemoryVoltage { get; }
        /// <summary>
        /// The voltages appear twice: Input values as plain parameters and Actual values as meters
        /// with their bands and state. CPU, MCH, IOH and memory have both, while ICH has only the
        /// input.
        /// </summary>
        IMeterReader<float> ActualCpuVoltage { get; }
        IMeterReader<float> ActualMchVoltage { get; }
        IMeterReader<float> ActualIohVoltage { get; }
        IMeterReader<float> ActualMemoryVoltage { get; }
        /// <summary>
        /// Keyed by ConfigurableVoltages, the same key used by the auto-tune voltage limit
        /// dictionaries.
        /// </summary>
        IDictionary<ConfigurableVoltages, VoltageSummary> VoltageSummaries { get; }
    }

    public interface IManualTuneReaderBus
    {
        IParameterReaderDiscrete<float> PcieFrequency { get; }
        IParameterReaderDiscrete<float> PciFrequency { get; }
    }

    public interface IManualTuneInputBus : IManualTuneReaderBus
    {
        new IParameterInputDiscrete<float> PcieFrequency { get; }
        new IParameterInputDiscrete<float> PciFrequency { get; }
        void ResetProposedValue(ResetOperations reset_op);
        void CopyInputFrom(IManualTuneReaderBus settings, bool require_writable);
    }

    public interface IManualTuneReaderMemoryBasics
    {
        IParameterReaderDiscrete<float> MemoryMultiplier { get; }
        /// <summary>
        /// TotalMemory and MemoryMode are not re-declared by IManualTuneInputMemoryBasics, so they
        /// stay read-only; the other four become inputs.
        /// </summary>
        IParameterReaderContinuousNumeric<int> TotalMemory { get; }
        IParameterReaderDiscrete<MemoryModes> MemoryMode { get; }
        IParameterReaderDiscrete<float> MemoryFrequencyMhz { get; }
        IParameterReaderDiscrete<float> ReferenceFrequencyMhz { get; }
        IParameterReaderDiscrete<float> MemoryVoltage { get; }
    }

    public interface IManualTuneInputMemoryBasics : IManualTuneReaderMemoryBasics
    {
        new IParameterInputDiscrete<float> MemoryMultiplier { get; }
        void CopyInputFrom(IManualTuneReaderMemoryBasics settings, bool require_writable);
        void ResetProposedValue(ResetOperations reset_op);
        new IParameterInputDiscrete<float> MemoryFrequencyMhz { get; }
        new IParameterInputDiscrete<float> ReferenceFrequencyMhz { get; }
        new IParameterInputDiscrete<float> MemoryVoltage { get; }
    }

    public interface IManualTuneReaderMemoryTiming
    {
        /// <summary>
        /// The modules and the bank counts stay readers. The input section re-declares only
        /// SystemMemoryTiming, so clients edit one system-wide timing set rather than per-module
        /// timings.
        /// </summary>
        ReadOnlyCollection<IMemoryStickReader> MemorySticks { get; }
        IParameterReader<int> NumMemoryBanks { get; }
        IParameterReader<int> SlotsPerBank { get; }
        IMemoryTimingReader SystemMemoryTiming { get; }
    }

    public interface IManualTuneInputMemoryTiming : IManualTuneReaderMemoryTiming
    {
        void ResetProposedValue(ResetOperations reset_op);
        new IMemoryTimingInput SystemMemoryTiming { get; }
        void CopyInputFrom(IManualTuneReaderMemoryTiming settings, bool require_writable);
    }

    public interface IManualTuneReaderPowerEvents
    {
        /// <summary>
        /// Unlike the other sections, the input side re-declares none of these four parameters and
        /// has no ResetProposedValue or CopyInputFrom; changes go through its four methods instead.
        /// </summary>
        IParameterReaderDiscrete<bool> AlignedToCurrentState { get; }
        IParameterReaderDiscrete<bool> EventSwitchingEnabled { get; }
        IParameterReaderDiscrete<bool> ValidProfileSetPresent { get; }
        IParameterReaderDiscrete<PowerState> CurrentState { get; }
        /// <summary>
        /// Sits on the reader, so a read-only client can ask about a reboot before any call to
        /// AlignToCurrentState.
        /// </summary>
        bool DoesAlignRequireReboot();
    }

    public interface IManualTuneInputPowerEvents : IManualTuneReaderPowerEvents
    {
        void AlignToCurrentState();
        void DisablePowerEventProfileSwitching();
        void ClearPowerStateProfiles();
        void SaveAsPowerStateProfile(PowerState state);
    }

    public interface IManualTuneReaderProcessor
    {
        /// <summary>
        /// Twenty-two processor parameters covering turbo settings, voltages, multipliers and the
        /// host clock, each re-declared as an input below.
        /// </summary>
        IParameterReaderDiscrete<bool> TurboModeEnable { get; }
        IParameterReaderDiscrete<float> TurboCurrentMax { get; }
        IParameterReaderDiscrete<float> TurboPowerMax { get; }
        IParameterReaderDiscrete<bool> TurboCurrentLimiter { get; }
        IParameterReaderDiscrete<float> OneCoreMaxTurboRatio { get; }
        IParameterReaderDiscrete<float> TwoCoreMaxTurboRatio { get; }
        IParameterReaderDiscrete<float> ThreeCoreMaxTurboRatio { get; }
        IParameterReaderDiscrete<float> FourCoreMaxTurboRatio { get; }
        IParameterReaderDiscrete<float> UncoreVoltage { get; }
        IParameterReaderDiscrete<float> QpiVoltage { get; }
        IParameterReaderDiscrete<float> IohVoltage { get; }
        IParameterReaderDiscrete<bool> PllSwitch { get; }
        IParameterReaderDiscrete<float> QpiMultiplier { get; }
        IParameterReaderDiscrete<float> UncoreMultiplier { get; }
        IParameterReaderDiscrete<float> Multiplier { get; }
        IParameterReaderDiscrete<float> HostClockFrequency { get; }
        IParameterReaderDiscrete<float> CpuVoltage { get; }
        IParameterReaderDiscrete<float> FsbVoltage { get; }
        IParameterReaderDiscrete<float> MchVoltage { get; }
        IParameterReaderDiscrete<float> IchVoltage { get; }
        IParameterReaderDiscrete<float> PchVoltage { get; }
        IParameterReaderDiscrete<bool> EISTEnable { get; }
    }

    /// <summary>
    /// Every parameter of the reader is re-declared here, so a processor field added to the reader
    /// also needs an input declaration before clients can write it.
    /// </summary>
    public interface IManualTuneInputProcessor : IManualTuneReaderProcessor
    {
        void ResetProposedValue(ResetOperations reset_op);
        new IParameterInputDiscrete<bool> TurboModeEnable { get; }
        new IParameterInputDiscrete<float> TurboCurrentMax { get; }
        new IParameterInputDiscrete<float> TurboPowerMax { get; }
        new IParameterInputDiscrete<bool> TurboCurrentLimiter { get; }
        new IParameterInputDiscrete<float> OneCoreMaxTurboRatio { get; }
        new IParameterInputDiscrete<float> TwoCoreMaxTurboRatio { get; }
        new IParameterInputDiscrete<float> ThreeCoreMaxTurboRatio { get; }
        new IParameterInputDiscrete<float> FourCoreMaxTurboRatio { get; }
        new IParameterInputDiscrete<float> UncoreVoltage { get; }
        new IParameterInputDiscrete<float> QpiVoltage { get; }
        new IParameterInputDiscrete<float> IohVoltage { get; }
        new IParameterInputDiscrete<bool> PllSwitch { get; }
        new IParameterInputDiscrete<float> QpiMultiplier { get; }
        new IParameterInputDiscrete<float> UncoreMultiplier { get; }
        new IParameterInputDiscrete<float> Multiplier { get; }
        new IParameterInputDiscrete<float> HostClockFrequency { get; }
        new IParameterInputDiscrete<float> CpuVoltage { get; }
        new IParameterInputDiscrete<float> FsbVoltage { get; }
        new IParameterInputDiscrete<float> MchVoltage { get; }
        new IParameterInputDiscrete<float> IchVoltage { get; }
        new IParameterInputDiscrete<float> PchVoltage { get; }
        new IParameterInputDiscrete<bool> EISTEnable { get; }
        void CopyInputFrom(IManualTuneReaderProcessor settings, bool require_writable);
    }
}
