/*
 * Declares the server's view of automatic tuning, with one interface for each section: acoustics,
 * with its case-fan and component-cooling options, voltage limits, tuning time and tuning target.
 * Each section re-declares members of its input-side base with new, giving full-control parameter
 * types in place of the inherited ones. Every section adds a pair of reader-lock methods, and only
 * IAutoTune also has writer-lock methods. IVoltageInfo holds the limits of one configurable
 * voltage and is reached through the dictionary in IAutoTuneVoltageLimits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// Automatic tuning settings as the server sees them. Each section returns null while its
    /// feature is disabled.
    /// </summary>
    public interface IAutoTune : IAutoTuneInput
    {
        /// <summary>
        /// new hides the inherited member of the same name, so a caller holding IAutoTune gets the
        /// full-control type and a caller holding only the input interface gets the inherited one.
        /// </summary>
        new IParameter<bool> AllowReboots { get; }
        new IAutoTuneAcoustics Acoustics { get; }
        new IAutoTuneVoltageLimits VoltageLimits { get; }
        new IAutoTuneTime TuningTime { get; }
        new IAutoTuneTarget TuningTarget { get; }
        /// <summary>
        /// Returns an IAutoTune, so feature switches can be chained.
        /// </summary>
        IAutoTune EnableFeature(AutoTuneFeatures feature, bool enable);
        void DisableAutoTune();
        /// <summary>
        /// One generic method serves parameters of any value type; the IComparable constraint
        /// matches the one on the parameter events.
        /// </summary>
        void RegisterCallback<T>(IParameterReader<T> parameter, float moderation_interval, DelegatePropertyChanged<IParameterReader<T>, T> event_handler) where T : IComparable;
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
        void AcquireWriterLock(int millisecond_timeout);
        void ReleaseWriterLock();
    }

    public interface IAutoTuneAcoustics : IAutoTuneInputAcoustics
    {
        new IParameterDiscrete<AcousticLimits> AcousticLimit { get; }
        new IParameter<bool> PreviewNoise { get; }
        new IAutoTuneCaseFanOptions CaseFans { get; }
        new IAutoTuneComponentCoolingOptions ComponentCooling { get; }
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
    }

    public interface IAutoTuneCaseFanOptions : IAutoTuneInputCaseFanOptions
    {
        new IParameterContinuousNumeric<int> NumCaseFans { get; }
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
    }

    public interface IAutoTuneComponentCoolingOptions : IAutoTuneInputComponentCoolingOptions
    {
        /// <summary>
        /// Unlike the other section members, SupportedComponents has a setter, so the list can be
        /// replaced after the section exists.
        /// </summary>
        new ReadOnlyCollection<CoolableComponents> SupportedComponents { get; set; }
        /// <summary>
        /// Maps each coolable component to its own discrete cooling-type parameter.
        /// </summary>
        new Dictionary<CoolableComponents, IParameterDiscrete<CoolingTypes>> CoolingOptions { get; }
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
    }

    public interface IAutoTuneTarget : IAutoTuneInputTarget
    {
        new IParameterDiscrete<ApplicationTargets> ApplicationTarget { get; }
        new IParameter<bool> OptimizeCPU { get; }
        new IParameter<bool> OptimizeMemory { get; }
        new IParameter<bool> OptimizePCIE { get; }
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
    }

    public interface IAutoTuneTime : IAutoTuneInputTime
    {
        new IParameterDiscrete<TimeSpan> TuningTime { get; }
        new IList<TuningStageInfo> TuningStages { get; }
        new IParameter<int> NumSelectedTuningStages { get; }
        void NotifyTasksUpdated();
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
    }

    public interface IAutoTuneVoltageLimits : IAutoTuneInputVoltageLimits
    {
        new IParameterDiscrete<SpecLimits> SpecLimit { get; }
        IDictionary<ConfigurableVoltages, IVoltageInfo> ConfigurableVoltageInfo { get; }
        void UpdateMaxVoltages();
        void AcquireReaderLock(int millisecond_timeout);
        void ReleaseReaderLock();
    }

    /// <summary>
    /// Limits of one configurable voltage.
    /// </summary>
    public interface IVoltageInfo
    {
        IParameter<float> MaxVoltage { get; }
        IParameter<float> NormalVoltage { get; }
        float MaximumIncreasePercentage { get; }
        /// <summary>
        /// AllowedVoltages is the only settable member here, and MaximumIncreasePercentage is a
        /// plain float rather than a parameter.
        /// </summary>
        ReadOnlyCollection<float> AllowedVoltages { get; set; }
    }
}
