/*
 * Declares the client-editable auto-tune settings as a root with four sections: acoustics, voltage
 * limits, tuning time and tuning target. The root and every section carry a CopyInputFrom that
 * takes the same interface and a require_writable flag, so settings can be copied in whole or per
 * section.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;

namespace Intel.PerfTune.Public
{
    public interface IAutoTuneInput
    {
        IParameterInput<bool> AllowReboots { get; }
        IAutoTuneInputAcoustics Acoustics { get; }
        IAutoTuneInputVoltageLimits VoltageLimits { get; }
        IAutoTuneInputTime TuningTime { get; }
        IAutoTuneInputTarget TuningTarget { get; }
        void CopyInputFrom(IAutoTuneInput settings, bool require_writable);
    }

    public interface IAutoTuneInputAcoustics
    {
        IParameterInputDiscrete<AcousticLimits> AcousticLimit { get; }
        IParameterInput<bool> PreviewNoise { get; }
        /// <summary>
        /// Acoustics holds two nested option groups, case fans and component cooling, each with its
        /// own CopyInputFrom.
        /// </summary>
        IAutoTuneInputCaseFanOptions CaseFans { get; }
        IAutoTuneInputComponentCoolingOptions ComponentCooling { get; }
        void StopFanNoisePreview();
        void CopyInputFrom(IAutoTuneInputAcoustics settings, bool require_writable);
    }

    public interface IAutoTuneInputCaseFanOptions
    {
        IParameterInputContinuousNumeric<int> NumCaseFans { get; }
        void CopyInputFrom(IAutoTuneInputCaseFanOptions settings, bool require_writable);
    }

    public interface IAutoTuneInputComponentCoolingOptions
    {
        /// <summary>
        /// Keyed by CoolableComponents, with one discrete cooling-type input each;
        /// SupportedComponents is a separate read-only list beside it.
        /// </summary>
        IDictionary<CoolableComponents, IParameterInputDiscrete<CoolingTypes>> CoolingOptions { get; }
        void SetCoolingType(CoolableComponents component, CoolingTypes type);
        ReadOnlyCollection<CoolableComponents> SupportedComponents { get; }
        void CopyInputFrom(IAutoTuneInputComponentCoolingOptions settings, bool require_writable);
    }

    public interface IAutoTuneInputTarget
    {
        IParameterInputDiscrete<ApplicationTargets> ApplicationTarget { get; }
        IParameterInput<bool> OptimizeCPU { get; }
        IParameterInput<bool> OptimizeMemory { get; }
        IParameterInput<bool> OptimizePCIE { get; }
        void CopyInputFrom(IAutoTuneInputTarget settings, bool require_writable);
    }

    public interface IAutoTuneInputTime
    {
        IParameterInputDiscrete<TimeSpan> TuningTime { get; }
        ReadOnlyCollection<TuningStageInfo> TuningStages { get; }
        /// <summary>
        /// The stage list and its selected count are read-only here; OnTuningStagesChanged delivers
        /// the whole new collection rather than a single changed stage.
        /// </summary>
        IParameterReader<int> NumSelectedTuningStages { get; }
        event DelegatePropertyChanged<IAutoTuneInputTime, ReadOnlyCollection<TuningStageInfo>> OnTuningStagesChanged;
        void CopyInputFrom(IAutoTuneInputTime settings, bool require_writable);
    }

    public interface IAutoTuneInputVoltageLimits
    {
        /// <summary>
        /// Only SpecLimit is an input in this section. Every voltage is a reader, both in the two
        /// dictionaries keyed by ConfigurableVoltages and in the named CPU, memory, FSB and MCH
        /// pairs.
        /// </summary>
        IParameterInputDiscrete<SpecLimits> SpecLimit { get; }
        IDictionary<ConfigurableVoltages, IParameterReader<float>> MaxVoltages { get; }
        IDictionary<ConfigurableVoltages, IParameterReader<float>> NormalVoltages { get; }
        IParameterReader<float> MaxVoltageCPU { get; }
        IParameterReader<float> NormalVoltageCPU { get; }
        IParameterReader<float> MaxVoltageMemory { get; }
        IParameterReader<float> NormalVoltageMemory { get; }
        IParameterReader<float> MaxVoltageFSB { get; }
        IParameterReader<float> NormalVoltageFSB { get; }
        IParameterReader<float> MaxVoltageMCH { get; }
        IParameterReader<float> NormalVoltageMCH { get; }
        void CopyInputFrom(IAutoTuneInputVoltageLimits settings, bool require_writable);
    }
}
