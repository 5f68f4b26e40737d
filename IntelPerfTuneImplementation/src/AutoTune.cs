/*
 * Holds the settings for an automatic tuning run as parameter objects and exposes them through
 * paired full-control and input-only interfaces, where each section getter returns this same
 * object. A map of feature flags gates most entry points: the constructor marks every feature
 * disabled, a getter for a disabled feature returns null, and EnableFeature turns features on.
 * Each parameter's proposed value is copied straight into its value, so proposals take effect at
 * once. A ReaderWriterLock guards copying, cloning, callback registration and the dictionary
 * snapshots. Voltage caps come from a per-platform table or from the normal voltage plus an
 * allowed increase, and UpdateMaxVoltages turns them into MaxVoltage values according to the spec
 * limit.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Intel.Utilities;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Platform = Intel.Utilities.PlatformDetection.Platform;

namespace Intel.PerfTune.Implementation
{
    /// <summary>
    /// One instance serves as every settings section: the section getters return this cast to the
    /// matching interface, so a section reached through IAutoTune and one reached through
    /// IAutoTuneInput share the same fields and flags.
    /// </summary>
    [Serializable]
    class AutoTune : IAutoTune, IAutoTuneInput, IAutoTuneAcoustics, IAutoTuneInputAcoustics,
                     IAutoTuneCaseFanOptions, IAutoTuneInputCaseFanOptions,
                     IAutoTuneComponentCoolingOptions, IAutoTuneInputComponentCoolingOptions,
                     IAutoTuneVoltageLimits, IAutoTuneInputVoltageLimits,
                     IAutoTuneTime, IAutoTuneInputTime, 
                     IAutoTuneTarget, IAutoTuneInputTarget, 
                     ICloneable, IDisposable
    {
        /// <summary>
        /// Per-voltage ceilings for the one platform entry that _ConfigVoltageLimits puts in
        /// m_vLimits; when the detected platform matches, _GetMaxVoltage uses them in place of the
        /// percentage rule.
        /// </summary>
        private const Single VOLTAGE_LIMIT_NHLM_MEMORY = 1.64f;
        private const Single VOLTAGE_LIMIT_NHLM_UNCORE = 1.34f;
        private const Single VOLTAGE_LIMIT_NHLM_CPU = 1.35f;

        /// <summary>
        /// Guards the settings fields for the lock members below and for the CopyInputFrom
        /// overloads. Int32.MaxValue passed as a timeout means a caller waits about 24.8 days
        /// before ReaderWriterLock gives up with an exception.
        /// </summary>
        private ReaderWriterLock m_LockRW = new ReaderWriterLock();
        /// <summary>
        /// Set once by Dispose, so a second call, including the one from the finalizer, returns
        /// without disposing the moderators again.
        /// </summary>
        private bool m_Disposed = false;

        private IParameter<bool> m_AllowReboots = GenericParameters.Implementation.ParameterFactory.CreateSimple<bool>();
        private IParameterContinuousNumeric<int> m_NumCaseFans = GenericParameters.Implementation.ParameterFactory.CreateContinuousNumeric<int>(0, 0, 8);
        // List of the mainboards coolable components
        private List<CoolableComponents> m_SupportedComponents = new List<CoolableComponents>();
        /// <summary>
        /// One cooling-type parameter per supported component; the SupportedComponents setter keeps
        /// it in step with m_SupportedComponents, and SetCoolingType can add to it.
        /// </summary>
        private Dictionary<CoolableComponents, IParameterDiscrete<CoolingTypes>> m_CoolingOptions = new Dictionary<CoolableComponents, IParameterDiscrete<CoolingTypes>>();
        private IParameterDiscrete<AcousticLimits> m_AcousticLimit = GenericParameters.Implementation.ParameterFactory.CreateDiscrete<AcousticLimits>(AcousticLimits.Normal, null);
        private IParameter<bool> m_PreviewNoise = GenericParameters.Implementation.ParameterFactory.CreateSimple<bool>();
        /// <summary>
        /// Starts at WithinSpec, which makes UpdateMaxVoltages pin each maximum to its normal
        /// voltage until another limit is chosen.
        /// </summary>
        private IParameterDiscrete<SpecLimits> m_SpecLimit = GenericParameters.Implementation.ParameterFactory.CreateDiscrete<SpecLimits>(SpecLimits.WithinSpec, null);
        /// <summary>
        /// One entry per ConfigurableVoltages value except those in m_voltageExclusion, filled by
        /// _InitializeVoltageInfo; the members that read it skip entries whose value is null.
        /// </summary>
        private Dictionary<ConfigurableVoltages, IVoltageInfo> m_VoltageInfo = new Dictionary<ConfigurableVoltages, IVoltageInfo>();
        private IParameterDiscrete<TimeSpan> m_TuningTime = GenericParameters.Implementation.ParameterFactory.CreateDiscrete<TimeSpan>(new TimeSpan(), null);
        /// <summary>
        /// Shared by both time views: the full-control getter hands out this list itself, the input
        /// getter a read-only wrapper over it.
        /// </summary>
        private List<TuningStageInfo> m_Tasks = new List<TuningStageInfo>();
        private IParameter<int> m_NumSelectedTasks = GenericParameters.Implementation.ParameterFactory.CreateSimple<int>();
        private IParameterDiscrete<ApplicationTargets> m_AppTarget = GenericParameters.Implementation.ParameterFactory.CreateDiscrete<ApplicationTargets>(ApplicationTargets.Balanced, null);
        private IParameter<bool> m_OptimizeCpu = GenericParameters.Implementation.ParameterFactory.CreateSimple<bool>();
        private IParameter<bool> m_OptimizeMemory = GenericParameters.Implementation.ParameterFactory.CreateSimple<bool>();
        private IParameter<bool> m_OptimizePcie = GenericParameters.Implementation.ParameterFactory.CreateSimple<bool>();
        
        /// <summary>
        /// True means disabled. The constructor adds every AutoTuneFeatures value as true, which is
        /// why the getters index it without a missing-key check.
        /// </summary>
        private Dictionary<AutoTuneFeatures, bool> m_DisabledFeatures = new Dictionary<AutoTuneFeatures, bool>();
        /// <summary>
        /// Maps each parameter passed to RegisterCallback to its moderator;
        /// _EnforceCallbackRequired checks membership here, and Dispose and DisableAutoTune dispose
        /// the moderators.
        /// </summary>
        private Dictionary<IParameterReader, IDisposable> m_RegisteredCallbacks = new Dictionary<IParameterReader, IDisposable>();

        // platform_type -> configurable voltage -> voltage limit
        private Dictionary<Platform, Dictionary<ConfigurableVoltages, Single>> m_vLimits = new Dictionary<Platform, Dictionary<ConfigurableVoltages, Single>>();
        // configurable voltage exclusion list
        List<ConfigurableVoltages> m_voltageExclusion = new List<ConfigurableVoltages>();

        /// <summary>
        /// Backing delegate for OnTuningStagesChanged; only NotifyTasksUpdated raises it.
        /// </summary>
        private DelegatePropertyChanged<IAutoTuneInputTime, ReadOnlyCollection<TuningStageInfo>> m_OnTuningStagesChanged;
        
        /// <summary>
        /// Starts with every feature disabled, wires each parameter's proposal event so proposals
        /// become values, then builds the voltage tables. Clone relies on this constructor to give
        /// a new instance its voltage limit table and exclusion list, which it does not copy.
        /// </summary>
        internal AutoTune()
        {
            // The ContainsKey check keeps Add from throwing if Enum.GetValues returns the same
            // value twice, as it does for enum members that share a number.
            foreach(AutoTuneFeatures feature in Enum.GetValues(typeof(AutoTuneFeatures)))
                if (!m_DisabledFeatures.ContainsKey(feature))
                    m_DisabledFeatures.Add(feature, true);

            m_AcousticLimit.OnProposedValueChanged += _OnProposedValueChanged<AcousticLimits>;
            m_AllowReboots.OnProposedValueChanged += _OnProposedValueChanged<Boolean>;
            m_AppTarget.OnProposedValueChanged += _OnProposedValueChanged<ApplicationTargets>;
            // Only parameters already in m_CoolingOptions are wired here; the SupportedComponents
            // setter and SetCoolingType wire the ones they create.
            foreach (IParameterReader<CoolingTypes> coolType in m_CoolingOptions.Values)
                coolType.OnProposedValueChanged += _OnProposedValueChanged<CoolingTypes>;
            m_NumCaseFans.OnProposedValueChanged += _OnProposedValueChanged<Int32>;
            m_OptimizeCpu.OnProposedValueChanged += _OnProposedValueChanged<Boolean>;
            m_OptimizeMemory.OnProposedValueChanged += _OnProposedValueChanged<Boolean>;
            m_OptimizePcie.OnProposedValueChanged += _OnProposedValueChanged<Boolean>;
            m_PreviewNoise.OnProposedValueChanged += _OnProposedValueChanged<Boolean>;
            m_SpecLimit.OnProposedValueChanged += _OnProposedValueChanged<SpecLimits>;
            m_TuningTime.OnProposedValueChanged += _OnProposedValueChanged<TimeSpan>;

            _ConfigVoltageLimits();
        }

        # region Helper Functions

        /// <summary>
        /// Throws when the feature is enabled but the parameter was never passed to
        /// RegisterCallback; a disabled feature needs no callback.
        /// </summary>
        private void _EnforceCallbackRequired(AutoTuneFeatures feature, IParameter parameter, String parameter_name)
        {
            if ((!m_DisabledFeatures[feature]) && (!m_RegisteredCallbacks.ContainsKey(parameter)))
                throw new ParameterException("Parameter (" + parameter_name +
                                           ") has not been used with IAutoTune.RegisterCallback.", parameter);
        }

        /// <summary>
        /// Accepts every proposal as it is by copying ProposedValue into Value. The sender must
        /// also be an IParameter&lt;T&gt;, because otherwise the as-cast yields null and the
        /// assignment throws NullReferenceException.
        /// </summary>
        private void _OnProposedValueChanged<T>(IParameterReader<T> sender, T new_value) where T : IComparable
        {
           (sender as IParameter<T>).Value = sender.ProposedValue;
        }

        #endregion

        #region Voltage Limit Functions

        /// <summary>
        /// The exclusion must be recorded before _InitializeVoltageInfo runs, or an info entry
        /// would be created for the excluded voltage as well.
        /// </summary>
        private void _ConfigVoltageLimits()
        {
            m_voltageExclusion.Add(ConfigurableVoltages.VXR);

            _InitializeVoltageInfo();

            _AddVoltageLimit(Platform.Lynnfield, ConfigurableVoltages.Memory, VOLTAGE_LIMIT_NHLM_MEMORY);
            _AddVoltageLimit(Platform.Lynnfield, ConfigurableVoltages.UNCORE, VOLTAGE_LIMIT_NHLM_UNCORE);
            _AddVoltageLimit(Platform.Lynnfield, ConfigurableVoltages.CPU, VOLTAGE_LIMIT_NHLM_CPU);
        }

        /// <summary>
        /// Adds or overwrites one ceiling in the nested table, creating the inner dictionary on a
        /// platform's first entry; a repeated platform and voltage pair keeps the last value given.
        /// </summary>
        private void _AddVoltageLimit(Platform platform, ConfigurableVoltages cv, Single voltage)
        {
            if (m_vLimits.TryGetValue(platform, out Dictionary<ConfigurableVoltages, Single> cvdict))
            {
                if (cvdict.ContainsKey(cv))
                    cvdict[cv] = voltage;
                else
                    cvdict.Add(cv, voltage);
            }
            else
            {
                m_vLimits.Add(platform, new Dictionary<ConfigurableVoltages, Single>());
                m_vLimits[platform].Add(cv, voltage);
            }
        }

        /// <summary>
        /// Two-level lookup: true with the ceiling when both the platform and the voltage have
        /// entries, otherwise false with voltage_limit left at 0.
        /// </summary>
        private Boolean _GetVoltageLimit(Platform platform, ConfigurableVoltages cv, out Single voltage_limit)
        {
            bool found = false;
            voltage_limit = 0.0f;
            if (m_vLimits.TryGetValue(platform, out Dictionary<ConfigurableVoltages, Single> cvdict) &&
                cvdict.TryGetValue(cv, out voltage_limit))
                found = true;
            return found;
        }

        /// <summary>
        /// Creates a new VoltageInfo for every enum value not excluded; Add throws on a key already
        /// present, so this runs once per instance, from _ConfigVoltageLimits.
        /// </summary>
        private void _InitializeVoltageInfo()
        {
            foreach (ConfigurableVoltages cv in Enum.GetValues(typeof(ConfigurableVoltages)))
                if (!m_voltageExclusion.Contains(cv))
                    m_VoltageInfo.Add(cv, new VoltageInfo());
        }

        #endregion
        
        /// <summary>
        /// The finalizer reuses Dispose, so the callback moderators are disposed even when no
        /// caller disposes this object.
        /// </summary>
        ~AutoTune()
        {
            Dispose();
        }

        /// <summary>
        /// The flag is tested and set under the writer lock, so concurrent callers dispose the
        /// moderators only once. The callback map itself is not cleared here.
        /// </summary>
        public void Dispose()
        {
            // Waits for any reader or writer, so disposal cannot run while a copy or clone holds
            // the lock.
            AcquireWriterLock(Int32.MaxValue);
            try
            {
                if (m_Disposed)
                    return;
                m_Disposed = true;

                // Clean up all registered callbacks.  IEventModerator implementations should clean up in their
                // dispose method.
                foreach (IParameter param in m_RegisteredCallbacks.Keys)
                    m_RegisteredCallbacks[param].Dispose();
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        #region IAutoTune Implementation

        /// <summary>
        /// Null whenever AllowReboots is disabled, which is the state after construction until
        /// EnableFeature turns it on; the section getters that follow use the same pattern with
        /// their own flags.
        /// </summary>
        IParameter<Boolean> IAutoTune.AllowReboots
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.AllowReboots])
                    return null;
                return m_AllowReboots;
            }
        }

        /// <summary>
        /// Returns this object seen as the acoustics section; its case-fan and component-cooling
        /// parts are gated again by their own flags.
        /// </summary>
        IAutoTuneAcoustics IAutoTune.Acoustics
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.AcousticsOptions])
                    return null;
                return this;
            }
        }

        /// <summary>
        /// Voltage section gate; the per-voltage getters on the input view also check their own
        /// flags.
        /// </summary>
        IAutoTuneVoltageLimits IAutoTune.VoltageLimits
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.VoltageLimits])
                    return null;
                return this;
            }
        }

        IAutoTuneTime IAutoTune.TuningTime
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.TuningTimeOptions])
                    return null;
                return this;
            }
        }

        IAutoTuneTarget IAutoTune.TuningTarget
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.TargetApp])
                    return null;
                return this;
            }
        }

        /// <summary>
        /// Stores the negated argument in the disabled map and returns this so calls can be
        /// chained; the indexer assignment adds the feature if it had no entry. No lock is taken.
        /// </summary>
        IAutoTune IAutoTune.EnableFeature(AutoTuneFeatures feature, Boolean enable)
        {
            m_DisabledFeatures[feature] = !enable;
            return this;
        }

        /// <summary>
        /// Disables the five top-level sections, so the IAutoTune and IAutoTuneInput getters for
        /// them return null, then disposes and drops every registered moderator. Flags for nested
        /// features such as case fans or CPU tuning stay as they were, but those are reached only
        /// through sections that now return null.
        /// </summary>
        void IAutoTune.DisableAutoTune()
        {
            (this as IAutoTune).EnableFeature(AutoTuneFeatures.AllowReboots, false);
            (this as IAutoTune).EnableFeature(AutoTuneFeatures.TargetApp, false);
            (this as IAutoTune).EnableFeature(AutoTuneFeatures.TuningTimeOptions, false);
            (this as IAutoTune).EnableFeature(AutoTuneFeatures.VoltageLimits, false);
            (this as IAutoTune).EnableFeature(AutoTuneFeatures.AcousticsOptions, false);

            // The feature flags above are changed outside the lock; only the callback map is
            // changed under it.
            AcquireWriterLock(Int32.MaxValue);
            try
            {
                foreach (KeyValuePair<IParameterReader, IDisposable> event_handler_info in m_RegisteredCallbacks)
                    event_handler_info.Value.Dispose();
                // Clearing after disposal lets a parameter be registered again later, since
                // RegisterCallback uses Add, which throws on a key already present.
                m_RegisteredCallbacks.Clear();
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Wraps the handler in a ParameterValueChangedModerator built with the given interval and
        /// stores it under the parameter, which satisfies _EnforceCallbackRequired for that
        /// parameter. Registering the same parameter twice without DisableAutoTune in between makes
        /// Dictionary.Add throw ArgumentException; the finally block still releases the lock.
        /// </summary>
        void IAutoTune.RegisterCallback<T>(IParameterReader<T> parameter, Single moderation_interval, DelegatePropertyChanged<IParameterReader<T>, T> event_handler) 
        {
            AcquireWriterLock(Int32.MaxValue);
            try
            {
                ParameterValueChangedModerator<T> moderator = new ParameterValueChangedModerator<T>(parameter, moderation_interval);
                moderator.OnValueChangedModerated += event_handler;
                m_RegisteredCallbacks.Add(parameter, moderator);
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        # endregion
        #region IAutoTuneInput Implementation

        /// <summary>
        /// Input view of the same reboot parameter, behind the same feature gate as the IAutoTune
        /// getter.
        /// </summary>
        IParameterInput<Boolean> IAutoTuneInput.AllowReboots
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.AllowReboots])
                    return null;
                return m_AllowReboots;
            }
        }

        IAutoTuneInputAcoustics IAutoTuneInput.Acoustics
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.AcousticsOptions])
                    return null;
                return this;
            }
        }

        IAutoTuneInputVoltageLimits IAutoTuneInput.VoltageLimits
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.VoltageLimits])
                    return null;
                return this;
            }
        }

        IAutoTuneInputTime IAutoTuneInput.TuningTime
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.TuningTimeOptions])
                    return null;
                return this;
            }
        }

        IAutoTuneInputTarget IAutoTuneInput.TuningTarget
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.TargetApp])
                    return null;
                return this;
            }
        }
        /// <summary>
        /// Prevents PerfTune from making changes to settings objects.
        /// </summary>
        public void AcquireReaderLock(int millisecond_timeout)
        {
            // ReaderWriterLock throws ApplicationException when the timeout passes; each
            // successful call must be matched by ReleaseReaderLock on the same thread.
            m_LockRW.AcquireReaderLock(millisecond_timeout);
        }
        /// <summary>
        /// Allows PerfTune to once again make changes to settings objects
        /// </summary>
        public void ReleaseReaderLock()
        {
            m_LockRW.ReleaseReaderLock();
        }
        /// <summary>
        /// Allows the developer to modify settings objects, safely preventing
        /// PerfTune from making changes to them.
        /// </summary>
        public void AcquireWriterLock(int millisecond_timeout)
        {
            // The lock is reentrant for the thread that holds it, so nested calls are allowed, but
            // each one needs its own ReleaseWriterLock on the same thread.
            m_LockRW.AcquireWriterLock(millisecond_timeout);
        }
        /// <summary>
        /// Allows PerfTune to acquire a reader lock.
        /// </summary>
        public void ReleaseWriterLock()
        {
            m_LockRW.ReleaseWriterLock();
        }

        /// <summary>
        /// Takes this object's writer lock first and, when the source is a full settings object,
        /// that object's reader lock second, then releases them in reverse order. When the source
        /// is this same object, a reader request from a thread holding the writer lock only raises
        /// the writer count, so it does not deadlock. The other CopyInputFrom overloads follow the
        /// same pattern for their section.
        /// </summary>
        public void CopyInputFrom(IAutoTuneInput settings, Boolean require_writable)
        {
            IAutoTune perfTuneSettings = settings as IAutoTune;
            AcquireWriterLock(Int32.MaxValue);
            // Input-only sources have no lock to take, so they are read without one.
            if (perfTuneSettings != null)
                perfTuneSettings.AcquireReaderLock(Int32.MaxValue);
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (perfTuneSettings != null)
                    perfTuneSettings.ReleaseReaderLock();
                ReleaseWriterLock();
            }
        }

        #endregion
        #region IAutoTuneAcoustics Implementation

        /// <summary>
        /// The acoustic limit and the noise preview are gated only by the acoustics section getter,
        /// not by flags of their own.
        /// </summary>
        IParameterDiscrete<AcousticLimits> IAutoTuneAcoustics.AcousticLimit
        {
            get { return m_AcousticLimit; }
        }

        IParameter<bool> IAutoTuneAcoustics.PreviewNoise
        {
            get { return m_PreviewNoise; }
        }

        /// <summary>
        /// Null when CaseFanOptions is disabled, even while the acoustics section is enabled.
        /// </summary>
        IAutoTuneCaseFanOptions IAutoTuneAcoustics.CaseFans
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.CaseFanOptions])
                    return null;
                return this;
            }
        }

        IAutoTuneComponentCoolingOptions IAutoTuneAcoustics.ComponentCooling
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.ComponentCoolingOptions])
                    return null;
                return this;
            }
        }

        IParameterInputDiscrete<AcousticLimits> IAutoTuneInputAcoustics.AcousticLimit
        {
            get { return m_AcousticLimit; }
        }

        IParameterInput<Boolean> IAutoTuneInputAcoustics.PreviewNoise
        {
            get { return m_PreviewNoise; }
        }

        IAutoTuneInputCaseFanOptions IAutoTuneInputAcoustics.CaseFans
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.CaseFanOptions])
                    return null;
                return this;
            }
        }

        IAutoTuneInputComponentCoolingOptions IAutoTuneInputAcoustics.ComponentCooling
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.ComponentCoolingOptions])
                    return null;
                return this;
            }
        }

        public void CopyInputFrom(IAutoTuneInputAcoustics settings, Boolean require_writable)
        {
            IAutoTuneAcoustics perfTuneSettings = settings as IAutoTuneAcoustics;
            AcquireWriterLock(Int32.MaxValue);
            if (perfTuneSettings != null)
                perfTuneSettings.AcquireReaderLock(Int32.MaxValue);
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (perfTuneSettings != null)
                    perfTuneSettings.ReleaseReaderLock();
                ReleaseWriterLock();
            }
        }

        void IAutoTuneInputAcoustics.StopFanNoisePreview()
        {
        }

        #endregion
        #region IAutoTuneCaseFanOptions Implementation

        /// <summary>
        /// Checked again here, so a reference kept as IAutoTuneCaseFanOptions from before the flag
        /// changed still gets null.
        /// </summary>
        IParameterContinuousNumeric<int> IAutoTuneCaseFanOptions.NumCaseFans
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.CaseFanOptions])
                    return null;
                return m_NumCaseFans;
            }
        }

        IParameterInputContinuousNumeric<int> IAutoTuneInputCaseFanOptions.NumCaseFans
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.CaseFanOptions])
                    return null;
                return m_NumCaseFans;
            }
        }

        public void CopyInputFrom(IAutoTuneInputCaseFanOptions settings, Boolean require_writable)
        {
            IAutoTuneCaseFanOptions perfTuneSettings = settings as IAutoTuneCaseFanOptions;
            AcquireWriterLock(Int32.MaxValue);
            if (perfTuneSettings != null)
                perfTuneSettings.AcquireReaderLock(Int32.MaxValue);
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (perfTuneSettings != null)
                    perfTuneSettings.ReleaseReaderLock();
                ReleaseWriterLock();
            }
        }

        #endregion
        #region IAutoTuneVoltageLimits Implementation

        IParameterDiscrete<SpecLimits> IAutoTuneVoltageLimits.SpecLimit
        {
            get { return m_SpecLimit; }
        }

        /// <summary>
        /// Hands out the live dictionary with no lock, so its entries are shared with
        /// UpdateMaxVoltages and the voltage getters.
        /// </summary>
        IDictionary<ConfigurableVoltages, IVoltageInfo> IAutoTuneVoltageLimits.ConfigurableVoltageInfo
        {
            get{ return m_VoltageInfo; }
        }

        /// <summary>
        /// Walks the allowed list in order and keeps the last value before the first one above the
        /// cap, so it gives the largest value at or under the cap only when the list is ascending.
        /// For example, [1.20, 1.25, 1.30, 1.35] with a cap of 1.32 gives 1.30. If the list is
        /// empty or its first value is already above the cap, to_return has no value and reading
        /// Value throws InvalidOperationException.
        /// </summary>
        private Single _GetMaxVoltage(ReadOnlyCollection<Single> allowed_voltages, Single max_voltage)
        {
            Single? to_return = new Single?();
            Single temp;
            foreach (Single voltage in allowed_voltages)
            {
                temp = (Single)voltage;
                if (temp > max_voltage) break;
                to_return = temp;
            }
            return to_return.Value;
        }

        /// <summary>
        /// Picks the cap: the table ceiling for the detected platform when one exists, otherwise
        /// the normal voltage raised by MaximumIncreasePercentage taken as a fraction. For example,
        /// normal 1.20 with 0.10 gives a cap near 1.32, which the list walk above turns into 1.30.
        /// The platform is detected again on every call.
        /// </summary>
        private Single _GetMaxVoltage(ConfigurableVoltages cv, IVoltageInfo vi)
        {
            Platform platform_type = PlatformDetection.GetPlatformType();
            Single retval;
            if(_GetVoltageLimit(platform_type, cv, out float voltage_limit))
                retval = _GetMaxVoltage(vi.AllowedVoltages, voltage_limit);
            else
                retval = _GetMaxVoltage(vi.AllowedVoltages, vi.NormalVoltage.Value * (1 + vi.MaximumIncreasePercentage));

            return retval;
        }

        /// <summary>
        /// Recomputes each voltage's MaxVoltage from the current SpecLimit value. Only parameter
        /// values are written, never the dictionary, so enumerating its keys stays valid. No lock
        /// is taken here.
        /// </summary>
        void IAutoTuneVoltageLimits.UpdateMaxVoltages()
        {
            IVoltageInfo voltageInfo;
            IParameter<Single> normalVoltage;
            IParameter<Single> maxVoltage;
            ReadOnlyCollection<Single> avl;
            Single maxVoltageInWindows;

            foreach (ConfigurableVoltages voltageType in m_VoltageInfo.Keys)
            {
                voltageInfo = m_VoltageInfo[voltageType];
                // A null info, or a null normal, maximum or allowed list below, skips the voltage
                // and leaves its MaxVoltage as it was.
                if(voltageInfo == null) continue;

                normalVoltage = voltageInfo.NormalVoltage;
                maxVoltage = voltageInfo.MaxVoltage;
                avl = voltageInfo.AllowedVoltages;

                if(normalVoltage == null || maxVoltage == null || avl == null) continue;

                // The result is taken from avl itself, so IndexOf in the BeyondSpec case finds it.
                maxVoltageInWindows = _GetMaxVoltage(voltageType, voltageInfo);
                // Each spec level picks a different ceiling. WayBeyondSpec takes the highest allowed
                // voltage under the cap, BeyondSpec takes the midpoint, and WithinSpec pins the
                // maximum to the normal voltage. Unknown values leave MaxVoltage unchanged.
                switch(m_SpecLimit.Value)
                {
                    case SpecLimits.WayBeyondSpec: 
                        maxVoltage.Value = maxVoltageInWindows;
                        break;
                    case SpecLimits.BeyondSpec: 
                        // BeyondSpec places the limit halfway between the normal and the capped
                        // maximum by position in the allowed list, not by value, with integer
                        // division rounding down. For example, normal at index 2 and cap at index
                        // 7 give index 4, so the limit is whatever voltage sits fourth in the
                        // list.
                        int maxIndex = avl.IndexOf(maxVoltageInWindows),
                            normalIndex = avl.IndexOf(normalVoltage.Value),
                            midIndex = (maxIndex + normalIndex) / 2;
                        // Moves one step up when the midpoint lands on the normal voltage and room
                        // remains below the cap. For normal at index 2 and cap at index 3,
                        // midIndex is 2, but 3 is not below 3, so the limit stays at the normal
                        // voltage.
                        midIndex = midIndex == normalIndex && midIndex + 1 < maxIndex ? midIndex + 1 : midIndex;
                        maxVoltage.Value = avl[midIndex];
                        break;
                    case SpecLimits.WithinSpec: 
                        // Writes through the dictionary entry, which holds the same parameter as
                        // maxVoltage.
                        m_VoltageInfo[voltageType].MaxVoltage.Value = normalVoltage.Value;  
                        break;
                    default: break;
                }
            }
        }

        #endregion
        #region IAutoTuneComponentCoolingParameters Implementation

        /// <summary>
        /// The getter returns a read-only wrapper over the live list, so a reference a caller keeps
        /// sees later setter changes; only the full-control interface has a setter.
        /// </summary>
        ReadOnlyCollection<CoolableComponents> IAutoTuneComponentCoolingOptions.SupportedComponents
        {
            get
            {
                return m_SupportedComponents.AsReadOnly();
            }
            // Components that are no longer supported lose their cooling parameter. Newly
            // supported ones get a HeatsinkOnly default, and components present before and after
            // keep their current choice. Duplicates in value stay in the list but create only one
            // parameter. The value is enumerated twice, so it must be a collection that can be
            // read more than once.
            set
            {
                m_LockRW.AcquireWriterLock(Int32.MaxValue);
                try
                {
                    // Cleared and refilled rather than replaced, so wrappers returned by earlier
                    // getter calls keep tracking the list.
                    m_SupportedComponents.Clear();
                    m_SupportedComponents.AddRange(value);
                    // delete any old parameters
                    List<CoolableComponents> components_to_delete = new List<CoolableComponents>();
                    // Keys are gathered first because removing from a dictionary while enumerating
                    // its keys would make the enumeration throw.
                    foreach (CoolableComponents component in m_CoolingOptions.Keys)
                        if(!m_SupportedComponents.Contains(component))
                            components_to_delete.Add(component);
                    foreach (CoolableComponents component in components_to_delete)
                        m_CoolingOptions.Remove(component);
                    // if we have any new supported components that were not there before, add like
                    // default parameters to represent it
                    IParameterDiscrete<CoolingTypes> new_param;
                    foreach (CoolableComponents component in value)
                        if(!m_CoolingOptions.ContainsKey(component))
                        {
                            // New parameters start at HeatsinkOnly and get the same
                            // accept-on-propose wiring as those wired in the constructor.
                            new_param = GenericParameters.Implementation.ParameterFactory.CreateDiscrete<CoolingTypes>(CoolingTypes.HeatsinkOnly, null);
                            new_param.OnProposedValueChanged += _OnProposedValueChanged<CoolingTypes>;
                            m_CoolingOptions.Add(component, new_param);
                        }
                }
                finally
                {
                    m_LockRW.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary without taking the lock.
        /// </summary>
        Dictionary<CoolableComponents, IParameterDiscrete<CoolingTypes>> 
            IAutoTuneComponentCoolingOptions.CoolingOptions
        {
            get{ return m_CoolingOptions; }
        }

        IDictionary<CoolableComponents, IParameterInputDiscrete<CoolingTypes>>
            IAutoTuneInputComponentCoolingOptions.CoolingOptions
        {
            get
            {
                IDictionary<CoolableComponents, IParameterInputDiscrete<CoolingTypes>> retval;
                AcquireReaderLock(Int32.MaxValue);
                try
                {
                    // The result has a different dictionary type from m_CoolingOptions, so callers
                    // get a new dictionary typed with input-only values; adding or removing keys
                    // in it leaves m_CoolingOptions as it is.
                    retval = Utilities.TypeHelperFunctions.CopyDictionaryByRef<Dictionary<CoolableComponents, IParameterInputDiscrete<CoolingTypes>>,
                        CoolableComponents, IParameterInputDiscrete<CoolingTypes>, IParameterDiscrete<CoolingTypes>>(m_CoolingOptions);
                }
                finally
                {
                    ReleaseReaderLock();
                }
                return retval;
            }
        }

        /// <summary>
        /// Only components in the supported list are accepted; any other throws ArgumentException,
        /// and the lock is still released by finally. An existing parameter has its Value set
        /// directly, while a supported component without one gets a new parameter that starts at
        /// the requested type and is wired like the others.
        /// </summary>
        void IAutoTuneInputComponentCoolingOptions.SetCoolingType(CoolableComponents component, CoolingTypes type)
        {
            AcquireWriterLock(Int32.MaxValue);
            try
            {
                if (!m_SupportedComponents.Contains(component))
                    throw new ArgumentException("The specified coolable component is not a supported", "component");

                if (!m_CoolingOptions.ContainsKey(component))
                {
                    IParameterDiscrete<CoolingTypes> new_param = GenericParameters.Implementation.ParameterFactory.CreateDiscrete<CoolingTypes>(type, null); 
                    new_param.OnProposedValueChanged += _OnProposedValueChanged<CoolingTypes>;
                    m_CoolingOptions.Add(component, new_param);
                }
                else
                    m_CoolingOptions[component].Value = type;

            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        ReadOnlyCollection<CoolableComponents> IAutoTuneInputComponentCoolingOptions.SupportedComponents
        {
            get
            {
                return m_SupportedComponents.AsReadOnly();
            }
        }

        public void CopyInputFrom(IAutoTuneInputComponentCoolingOptions settings, Boolean require_writable)
        {
            IAutoTuneComponentCoolingOptions perfTuneSettings = settings as IAutoTuneComponentCoolingOptions;
            AcquireWriterLock(Int32.MaxValue);
            if (perfTuneSettings != null)
                perfTuneSettings.AcquireReaderLock(Int32.MaxValue);
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (perfTuneSettings != null)
                    perfTuneSettings.ReleaseReaderLock();
                ReleaseWriterLock();
            }
        }

        #endregion
        #region IAutoTuneInputVoltageLimits Implementation

        IParameterInputDiscrete<SpecLimits> IAutoTuneInputVoltageLimits.SpecLimit
        {
            get { return m_SpecLimit; }
        }

        /// <summary>
        /// Each call builds a new dictionary under the reader lock, with one entry per non-null
        /// info holding what that info's MaxVoltage returns; voltages added to m_VoltageInfo later
        /// do not appear in a dictionary already returned.
        /// </summary>
        IDictionary<ConfigurableVoltages, IParameterReader<Single>> IAutoTuneInputVoltageLimits.MaxVoltages
        {
            get
            {
                Dictionary<ConfigurableVoltages, IParameterReader<Single>> output =
                    new Dictionary<ConfigurableVoltages, IParameterReader<Single>>();
                AcquireReaderLock(Int32.MaxValue);
                try
                {
                    foreach (ConfigurableVoltages cV in m_VoltageInfo.Keys)
                        if (m_VoltageInfo[cV] != null)
                            output.Add(cV, m_VoltageInfo[cV].MaxVoltage);
                }
                finally
                {
                    ReleaseReaderLock();
                }
                return output;
            }
        }

        IDictionary<ConfigurableVoltages, IParameterReader<Single>> IAutoTuneInputVoltageLimits.NormalVoltages
        {
            get
            {
                Dictionary<ConfigurableVoltages, IParameterReader<Single>> output =
                    new Dictionary<ConfigurableVoltages, IParameterReader<Single>>();
                AcquireReaderLock(Int32.MaxValue);
                try
                {
                    foreach (ConfigurableVoltages cV in m_VoltageInfo.Keys)
                        if (m_VoltageInfo[cV] != null)
                            output.Add(cV, m_VoltageInfo[cV].NormalVoltage);
                }
                finally
                {
                    ReleaseReaderLock();
                }
                return output;
            }
        }

        /// <summary>
        /// Gated by CPUVoltageLimit rather than the VoltageLimits section flag; the entry exists
        /// from construction because the CPU voltage is not in the exclusion list.
        /// </summary>
        IParameterReader<Single> IAutoTuneInputVoltageLimits.MaxVoltageCPU
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.CPUVoltageLimit])
                    return null;
                return m_VoltageInfo[ConfigurableVoltages.CPU].MaxVoltage;
            }
        }

        IParameterReader<Single> IAutoTuneInputVoltageLimits.NormalVoltageCPU
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.CPUVoltageLimit])
                    return null;
                return m_VoltageInfo[ConfigurableVoltages.CPU].NormalVoltage;
            }
        }

        IParameterReader<Single> IAutoTuneInputVoltageLimits.MaxVoltageMemory
        {
            get
            {
                if(m_DisabledFeatures[AutoTuneFeatures.MemoryVoltageLimit])
                    return null;
                return m_VoltageInfo[ConfigurableVoltages.Memory].MaxVoltage;
            }
        }

        IParameterReader<Single> IAutoTuneInputVoltageLimits.NormalVoltageMemory
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.MemoryVoltageLimit])
                    return null;
                return m_VoltageInfo[ConfigurableVoltages.Memory].NormalVoltage;
            }
        }

        /// <summary>
        /// The FSB pair is gated by the UncoreVoltageLimit feature.
        /// </summary>
        IParameterReader<Single> IAutoTuneInputVoltageLimits.MaxVoltageFSB
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.UncoreVoltageLimit])
                    return null;
                return m_VoltageInfo[ConfigurableVoltages.FSB].MaxVoltage;
            }
        }

        IParameterReader<Single> IAutoTuneInputVoltageLimits.NormalVoltageFSB
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.UncoreVoltageLimit])
                    return null;
                return m_VoltageInfo[ConfigurableVoltages.FSB].NormalVoltage;
            }
        }

        /// <summary>
        /// The MCH pair is gated by the ChipsetVoltageLimit feature.
        /// </summary>
        IParameterReader<Single> IAutoTuneInputVoltageLimits.MaxVoltageMCH
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.ChipsetVoltageLimit])
                    return null;
                return m_VoltageInfo[ConfigurableVoltages.MCH].MaxVoltage;
            }
        }

        IParameterReader<Single> IAutoTuneInputVoltageLimits.NormalVoltageMCH
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.ChipsetVoltageLimit])
                    return null;
                return m_VoltageInfo[ConfigurableVoltages.MCH].NormalVoltage;
            }
        }

        public void CopyInputFrom(IAutoTuneInputVoltageLimits settings, Boolean require_writable)
        {
            IAutoTuneVoltageLimits perfTuneSettings = settings as IAutoTuneVoltageLimits;
            AcquireWriterLock(Int32.MaxValue);
            if (perfTuneSettings != null)
                perfTuneSettings.AcquireReaderLock(Int32.MaxValue);
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (perfTuneSettings != null)
                    perfTuneSettings.ReleaseReaderLock();
                ReleaseWriterLock();
            }
        }

        #endregion
        #region IAutoTuneTime Implementation

        IParameterDiscrete<TimeSpan> IAutoTuneTime.TuningTime
        {
            get { return m_TuningTime; }
        }

        /// <summary>
        /// Returns the list itself, so callers can add, remove or reorder stages in place.
        /// </summary>
        IList<TuningStageInfo> IAutoTuneTime.TuningStages
        {
            get { return m_Tasks; }
        }

        #endregion
        #region IAutoTuneInputTime Implementation

        public void CopyInputFrom(IAutoTuneInputTime settings, Boolean require_writable)
        {
            IAutoTuneTime perfTuneSettings = settings as IAutoTuneTime;
            AcquireWriterLock(Int32.MaxValue);
            if (perfTuneSettings != null)
                perfTuneSettings.AcquireReaderLock(Int32.MaxValue);
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (perfTuneSettings != null)
                    perfTuneSettings.ReleaseReaderLock();
                ReleaseWriterLock();
            }
        }

        IParameter<int> IAutoTuneTime.NumSelectedTuningStages
        {
            get { return m_NumSelectedTasks; }
        }

        /// <summary>
        /// Raises OnTuningStagesChanged with a read-only wrapper over the live stage list. Nothing
        /// calls it automatically, so code that edits the list through IAutoTuneTime.TuningStages
        /// calls this to tell listeners; with no subscribers it does nothing.
        /// </summary>
        void IAutoTuneTime.NotifyTasksUpdated()
        {
            if (m_OnTuningStagesChanged != null)
                m_OnTuningStagesChanged(this, m_Tasks.AsReadOnly());
        }

        IParameterInputDiscrete<TimeSpan> IAutoTuneInputTime.TuningTime
        {
            get { return m_TuningTime; }
        }

        ReadOnlyCollection<TuningStageInfo> IAutoTuneInputTime.TuningStages
        {
            get { return m_Tasks.AsReadOnly(); }
        }

        /// <summary>
        /// MethodImplOptions.Synchronized makes add and remove lock on this instance, which is
        /// separate from the ReaderWriterLock.
        /// </summary>
        public event DelegatePropertyChanged<IAutoTuneInputTime, ReadOnlyCollection<TuningStageInfo>> OnTuningStagesChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnTuningStagesChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnTuningStagesChanged -= value;
            }
        }

        IParameterReader<int> IAutoTuneInputTime.NumSelectedTuningStages
        {
            get { return m_NumSelectedTasks; }
        }

        #endregion
        #region IAutoTuneTarget Implementation

        IParameterDiscrete<ApplicationTargets> IAutoTuneTarget.ApplicationTarget
        {
            get { return m_AppTarget; }
        }

        /// <summary>
        /// Each optimize flag has its own feature gate; ApplicationTarget has none beyond the
        /// TargetApp section.
        /// </summary>
        IParameter<Boolean> IAutoTuneTarget.OptimizeCPU
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.CPUTuning])
                    return null;
                return m_OptimizeCpu;
            }
        }

        IParameter<Boolean> IAutoTuneTarget.OptimizeMemory
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.MemoryTuning])
                    return null;
                return m_OptimizeMemory;
            }
        }

        IParameter<Boolean> IAutoTuneTarget.OptimizePCIE
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.PCIETuning])
                    return null;
                return m_OptimizePcie;
            }
        }

        IParameterInputDiscrete<ApplicationTargets> IAutoTuneInputTarget.ApplicationTarget
        {
            get { return m_AppTarget; }
        }

        IParameterInput<bool> IAutoTuneInputTarget.OptimizeCPU
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.CPUTuning])
                    return null;
                return m_OptimizeCpu;
            }
        }

        IParameterInput<bool> IAutoTuneInputTarget.OptimizeMemory
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.MemoryTuning])
                    return null;
                return m_OptimizeMemory;
            }
        }

        IParameterInput<bool> IAutoTuneInputTarget.OptimizePCIE
        {
            get
            {
                if (m_DisabledFeatures[AutoTuneFeatures.PCIETuning])
                    return null;
                return m_OptimizePcie;
            }
        }

        public void CopyInputFrom(IAutoTuneInputTarget settings, Boolean require_writable)
        {
            IAutoTuneTarget perfTuneSettings = settings as IAutoTuneTarget;
            AcquireWriterLock(Int32.MaxValue);
            if (perfTuneSettings != null)
                perfTuneSettings.AcquireReaderLock(Int32.MaxValue);
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (perfTuneSettings != null)
                    perfTuneSettings.ReleaseReaderLock();
                ReleaseWriterLock();
            }
        }

        # endregion

        /// <summary>
        /// Deep copy Clone() method.
        /// </summary>
        /// <returns>A deep copy clone.</returns>
        public object Clone()
        {
            // The constructor gives the new instance fresh voltage tables, feature flags, event
            // wiring and an empty callback map; the steps below then replace its parameters with
            // clones of this object's.
            AutoTune cloneObj = new AutoTune();
            AcquireReaderLock(Int32.MaxValue);
            try
            {
                cloneObj.m_AcousticLimit = m_AcousticLimit.Clone() as IParameterDiscrete<AcousticLimits>;
                cloneObj.m_PreviewNoise = m_PreviewNoise.Clone() as IParameter<bool>;
                cloneObj.m_AllowReboots = m_AllowReboots.Clone() as IParameter<bool>;
                cloneObj.m_AppTarget = m_AppTarget.Clone() as IParameterDiscrete<ApplicationTargets>;
                cloneObj.m_DisabledFeatures = Utilities.TypeHelperFunctions.CopyDictionary<Dictionary<AutoTuneFeatures, Boolean>, AutoTuneFeatures, Boolean>(m_DisabledFeatures);
                cloneObj.m_NumCaseFans = m_NumCaseFans.Clone() as IParameterContinuousNumeric<int>;
                // This parameter is cloned, so the clone and the original hold separate
                // objects, and a change through either is not seen by the other.
                cloneObj.m_NumSelectedTasks = m_NumSelectedTasks.Clone() as IParameter<int>;
                cloneObj.m_OptimizeCpu = m_OptimizeCpu.Clone() as IParameter<bool>;
                cloneObj.m_OptimizeMemory = m_OptimizeMemory.Clone() as IParameter<bool>;
                cloneObj.m_OptimizePcie = m_OptimizePcie.Clone() as IParameter<bool>;
                cloneObj.m_SpecLimit = m_SpecLimit.Clone() as IParameterDiscrete<SpecLimits>;
                // A new list with the same components, so later setter calls on either object
                // leave the other's list alone.
                cloneObj.m_SupportedComponents = new List<CoolableComponents>(m_SupportedComponents);
                cloneObj.m_CoolingOptions = Utilities.TypeHelperFunctions.CopyDictionaryCloneableValues<Dictionary<CoolableComponents, IParameterDiscrete<CoolingTypes>>,
                    CoolableComponents, IParameterDiscrete<CoolingTypes>>(m_CoolingOptions);
                // The stage list is new, but its items are added as they are, not cloned.
                cloneObj.m_Tasks.AddRange(m_Tasks);
                cloneObj.m_TuningTime = m_TuningTime.Clone() as IParameterDiscrete<TimeSpan>;
                // Replaces the voltage info map the constructor built; the clone keeps its own
                // limit table and exclusion list from that constructor.
                cloneObj.m_VoltageInfo = Utilities.TypeHelperFunctions.CopyDictionaryCloneableValues<Dictionary<ConfigurableVoltages, IVoltageInfo>, ConfigurableVoltages, IVoltageInfo>(m_VoltageInfo);
            }
            finally
            {
                ReleaseReaderLock();
            }
            // The clone starts with no registered callbacks and no OnTuningStagesChanged
            // subscribers, so CheckInitialization on it throws for an enabled time or voltage
            // section until that section's parameter is registered again.
            return cloneObj;
        }

        /// <summary>
        /// With the flags set at construction both sections are disabled and this passes; it throws
        /// ParameterException once either section is enabled without its parameter registered.
        /// </summary>
        internal void CheckInitialization()
        {
            // The tuning time and spec limit parameters stand for their sections; no other
            // parameter is checked.
            _EnforceCallbackRequired(AutoTuneFeatures.TuningTimeOptions, m_TuningTime, "IAutoTuneTime.TuningTime");
            _EnforceCallbackRequired(AutoTuneFeatures.VoltageLimits, m_SpecLimit, "IAutoTuneVoltageLimits.SpecLimit");
        }
    }
}
