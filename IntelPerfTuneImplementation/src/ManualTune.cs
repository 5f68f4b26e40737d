/*
 * Part of ManualTune that holds its private state, typed accessors over the shared feature
 * dictionaries, and helpers for memory timing and input validation. The accessors cast entries
 * from m_CloneableInterfaces, or from m_CopyByRefStuff for meters, that are keyed by
 * ManualTuneFeatures, _ImpliedFeatures or SummaryFeatures values. _AssignNormativeTimingParameters
 * gathers one timing parameter from each memory stick. It adds a system-wide parameter whose
 * supported values are the set that all those sticks share, computed by
 * _GetCommonNormativeTimingParameterValues. The _EnforceInputHandled overloads check
 * m_ParameterInfo under a reader lock through _IsInputParameter. They require each parameter
 * either to be registered as input or to be non-writable, and throw ParameterException otherwise.
 * _LoadLastKnownGoodSettings fills m_LastKnownGoodSettings from a profile file in the application
 * directory.
 */
using System;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.Public;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Intel.Utilities;
using Intel.PerfTune.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Profile;
using System.Diagnostics;

namespace Intel.PerfTune.Implementation
{
    internal partial class ManualTune : IManualTune, IManualTuneSummary, IManualTuneBus, IManualTuneMemoryBasics, IManualTuneMemoryTiming, IManualTuneProcessor, IManualTuneThermals, IManualTuneThermalsQst, IManualTuneThermalsHeceta, IManualTuneThermalsManualDutyCycle, IManualTuneProperty, ICloneable, IDisposable
    {
        #region private fields
        bool m_AutoApply = false;
        bool m_IsInitialized = false;
        /// <summary>
        /// Created at construction, so the field never starts out null.
        /// </summary>
        DirtyFlags m_DirtyFlags = new DirtyFlags();
        /// <summary>
        /// Stays null unless _LoadLastKnownGoodSettings finds the profile file and loads it without
        /// an exception.
        /// </summary>
        ManualTuneProfile m_LastKnownGoodSettings = null;
        DelegateFinalizeManualTuneRestore m_ManualTuneFinalizeRestore = null;
        bool m_IsDisposed = false;
        #endregion

        #region internal fields
        DelegatePropertyChanged<IManualTuneInput, DirtyFlags> NotifyPropertyChanged;
        #endregion

        #region features
        /// <summary>
        /// Each accessor looks up its key and casts the stored object on every read, so nothing is
        /// cached here. If the stored object is not of the cast type, the cast throws
        /// InvalidCastException.
        /// </summary>
        IParameterDiscrete<bool> _TurboModeEnable { get { return (IParameterDiscrete<bool>)m_CloneableInterfaces[ManualTuneFeatures.TurboModeEnable]; } }
        IParameterDiscrete<float> _TurboCurrentMax { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.TurboCurrentMax]; } }
        IParameterDiscrete<float> _TurboPowerMax { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.TurboPowerMax]; } }
        IParameterDiscrete<bool> _TurboCurrentLimiter { get { return (IParameterDiscrete<bool>)m_CloneableInterfaces[ManualTuneFeatures.TurboCurrentLimiter]; } }
        IParameterDiscrete<float> _OneCoreMaxTurboRatio { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.OneCoreMaxTurboRatio]; } }
        IParameterDiscrete<float> _TwoCoreMaxTurboRatio { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.TwoCoreMaxTurboRatio]; } }
        IParameterDiscrete<float> _ThreeCoreMaxTurboRatio { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.ThreeCoreMaxTurboRatio]; } }
        IParameterDiscrete<float> _FourCoreMaxTurboRatio { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.FourCoreMaxTurboRatio]; } }
        IParameterDiscrete<float> _UncoreVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.UncoreVoltage]; } }
        IParameterDiscrete<float> _QpiVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.QpiVoltage]; } }
        IParameterDiscrete<float> _IohVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.IohVoltage]; } }
        IParameterDiscrete<bool> _PllSwitch { get { return (IParameterDiscrete<bool>)m_CloneableInterfaces[ManualTuneFeatures.PllSwitch]; } }
        IParameterDiscrete<float> _QpiMultiplier { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.QpiMultiplier]; } }
        IParameterDiscrete<float> _UncoreMultiplier { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.UncoreMultiplier]; } }
        IParameterDiscrete<float> _Multiplier { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.Multiplier]; } }
        IParameterDiscrete<float> _HostClockFrequency { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.HostClockFrequency]; } }
        IParameterDiscrete<float> _CpuVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.CpuVoltage]; } }
        IParameterDiscrete<float> _FsbVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.FsbVoltage]; } }
        IParameterDiscrete<float> _MchVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.MchVoltage]; } }
        IParameterDiscrete<float> _IchVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.IchVoltage]; } }
        IParameterDiscrete<float> _PchVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.PchVoltage]; } }
        IParameterDiscrete<bool> _EISTEnable { get { return (IParameterDiscrete<bool>)m_CloneableInterfaces[ManualTuneFeatures.EISTEnable]; } }
        IParameterDiscrete<float> _MemoryMultiplier { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.MemoryMultiplier]; } }
        /// <summary>
        /// The key names carry an Mhz suffix that the property names drop, so search by the key
        /// when tracing where these entries are stored.
        /// </summary>
        IParameterDiscrete<float> _MemoryFrequency { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.MemoryFrequencyMhz]; } }
        IParameterDiscrete<float> _ReferenceFrequency { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.ReferenceFrequencyMhz]; } }
        IParameterDiscrete<float> _MemoryVoltage { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.MemoryVoltage]; } }
        /// <summary>
        /// Memory timing, layout, stick and thermal collection entries are keyed by
        /// _ImpliedFeatures rather than ManualTuneFeatures, and must be present under those keys
        /// before these accessors are read.
        /// </summary>
        IMemoryTiming _SystemMemoryTiming { get { return (IMemoryTiming)m_CloneableInterfaces[_ImpliedFeatures.SystemMemoryTiming]; } }
        IParameterDiscrete<MemoryModes> _MemoryMode { get { return (IParameterDiscrete<MemoryModes>) m_CloneableInterfaces[_ImpliedFeatures.MemoryMode]; } }
        IParameter<int> _NumMemoryBanks { get { return (IParameter<int>)m_CloneableInterfaces[_ImpliedFeatures.NumMemoryBanks]; } }
        IParameter<int> _SlotsPerBank { get { return (IParameter<int>)m_CloneableInterfaces[_ImpliedFeatures.SlotsPerBank]; } }
        IParameterContinuousNumeric<int> _TotalMemory { get { return (IParameterContinuousNumeric<int>)m_CloneableInterfaces[_ImpliedFeatures.TotalMemory]; } }
        /// <summary>
        /// The list accessors return the stored list reference itself, not a copy, so adding or
        /// removing items through them changes the shared state that other members see.
        /// </summary>
        List<IMemoryStick> _MemorySticks { get { return (List<IMemoryStick>)m_CloneableInterfaces[_ImpliedFeatures.MemorySticks]; } }
        IParameterDiscrete<float> _PcieFrequency { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.PcieFrequency]; } }
        IParameterDiscrete<float> _PciFrequency { get { return (IParameterDiscrete<float>)m_CloneableInterfaces[ManualTuneFeatures.PciFrequency]; } }
        IParameterDiscrete<ThermalControlMode> _ThermalControlMode { get { return (IParameterDiscrete<ThermalControlMode>)m_CloneableInterfaces[_ImpliedFeatures.ThermalControlMode]; } }
        List<IManualTuneThermalsQstFanController> _QstFanControllers { get { return (List<IManualTuneThermalsQstFanController>)m_CloneableInterfaces[_ImpliedFeatures.QstFanControllers]; } }
        List<IManualTuneThermalsQstTempResponseUnit> _TempResponseUnits { get { return (List<IManualTuneThermalsQstTempResponseUnit>)m_CloneableInterfaces[_ImpliedFeatures.QstTempResponseUnits]; } }
        Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> _Zones { get { return (Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone>)m_CloneableInterfaces[_ImpliedFeatures.HecetaZones]; } }
        List<IManualTuneThermalsHecetaFanController> _HecetaFanControllers { get { return (List<IManualTuneThermalsHecetaFanController>)m_CloneableInterfaces[_ImpliedFeatures.HecetaFanControllers]; } }
        List<IManualTuneThermalsManualDutyCycleFanController> _ManualFanControllers { get { return (List<IManualTuneThermalsManualDutyCycleFanController>)m_CloneableInterfaces[_ImpliedFeatures.ManualDutyCycleFanControllers]; } }
        IParameterDiscrete<bool> _ProcessorThermalThrottling { get { return (IParameterDiscrete<bool>)m_CloneableInterfaces[ManualTuneFeatures.ThermalThrottling]; } }
        /// <summary>
        /// Unlike the cloneable accessors, the meter accessors read m_CopyByRefStuff and return
        /// null when the key is absent, so callers must check for null before reading a meter. The
        /// key PprocessorThermalThrottle is used as spelled.
        /// </summary>
        IMeter<float> _ProcessorThermalThrottleMonitor { get { return m_CopyByRefStuff.ContainsKey(ManualTuneFeatures.PprocessorThermalThrottle) ? (IMeter<float>)m_CopyByRefStuff[ManualTuneFeatures.PprocessorThermalThrottle] : null; } }
        IMeter<float> _ActualCpuVoltage { get { return m_CopyByRefStuff.ContainsKey(_ImpliedFeatures.ActualCpuVoltage) ? (IMeter<float>)m_CopyByRefStuff[_ImpliedFeatures.ActualCpuVoltage] : null; } }
        IMeter<float> _ActualMchVoltage { get { return m_CopyByRefStuff.ContainsKey(_ImpliedFeatures.ActualMchVoltage) ? (IMeter<float>)m_CopyByRefStuff[_ImpliedFeatures.ActualMchVoltage] : null; } }
        IMeter<float> _ActualIohVoltage { get { return m_CopyByRefStuff.ContainsKey(_ImpliedFeatures.ActualIohVoltage) ? (IMeter<float>)m_CopyByRefStuff[_ImpliedFeatures.ActualIohVoltage] : null; } }
        IMeter<float> _ActualMemoryVoltage { get { return m_CopyByRefStuff.ContainsKey(_ImpliedFeatures.ActualMemoryVoltage) ? (IMeter<float>)m_CopyByRefStuff[_ImpliedFeatures.ActualMemoryVoltage] : null; } }
        /// <summary>
        /// The summary speed values are kept in m_CloneableInterfaces as well, under
        /// SummaryFeatures keys.
        /// </summary>
        IParameter<float> _CpuSpeed { get { return (IParameter<float>)m_CloneableInterfaces[SummaryFeatures.CpuSpeed]; } }
        IParameter<float> _MaxTurboCpuSpeed { get { return (IParameter<float>)m_CloneableInterfaces[SummaryFeatures.MaxTurboCpuSpeed]; } }
        IParameter<float> _QpiSpeed { get { return (IParameter<float>)m_CloneableInterfaces[SummaryFeatures.QpiSpeed]; } }
        IParameter<float> _UncoreSpeed { get { return (IParameter<float>)m_CloneableInterfaces[SummaryFeatures.UncoreSpeed]; } }
        IParameter<float> _SystemBusSpeed { get { return (IParameter<float>)m_CloneableInterfaces[SummaryFeatures.SystemBusSpeed]; } }
        IParameter<float> _SystemMemoryMhz { get { return (IParameter<float>)m_CloneableInterfaces[SummaryFeatures.SystemMemoryMhz]; } }
        IXmp _XmpSupport { get { return (IXmp)m_CloneableInterfaces[_ImpliedFeatures.XmpSupport]; } }
        IManualTunePowerEvents _PowerEventSwitching { get { return (IManualTunePowerEvents)m_CloneableInterfaces[ManualTuneFeatures.PowerEventSwitching]; } }

        #endregion

        #region helpers
        /// <summary>
        /// Only the timing's supported normative parameters are touched, and any of them that
        /// returns null from GetTimingParameter is skipped rather than treated as an error.
        /// </summary>
        void _SetReadonlyTiming(IMemoryTiming imt, bool is_read_only)
        {
            foreach (MemoryTimingParameters p in imt.SupportedNormativeParameters)
            {
                IParameter pp = imt.GetTimingParameter(p);
                if (pp != null)
                {
                    // The flag is set to the inverse of the value passed in, so a caller passing
                    // true makes every supported timing parameter read-only and false makes them
                    // all writable.
                    pp.IsValueWritable = !is_read_only;
                }
            }
        }

        /// <summary>
        /// Returns the intersection of the SupportedValues of all parameters, kept in the order of
        /// the first parameter's values. For example {5,6,7,8} and then {6,7,9} leave {6,7}, and a
        /// third parameter supporting only {7} leaves {7}. An empty list gives an empty result, and
        /// a single parameter gives a copy of its own values.
        /// </summary>
        List<T> _GetCommonNormativeTimingParameterValues<PT, T>(IList<PT> parameters) where PT : IParameterDiscrete<T> where T : IComparable
        {
            List<T> vals = new List<T>();
            for (int i = 0; i < parameters.Count; i++)
            {
                PT p = parameters[i];
                if (i == 0)
                {
                    // The first parameter seeds the candidate set, and every later parameter can
                    // only shrink it.
                    vals.AddRange(p.SupportedValues);
                }
                else
                {
                    ReadOnlyCollection<T> svs = p.SupportedValues;
                    // Values to drop are collected first and removed afterwards, because removing
                    // from vals inside the foreach over it would make the List enumerator throw
                    // InvalidOperationException.
                    List<T> dels = new List<T>(); // to remove
                    foreach (T v in vals)
                    {
                        if (svs.Contains(v) == false)
                        {
                            dels.Add(v);
                        }
                    }
                    foreach (T del in dels)
                    {
                        vals.Remove(del);
                    }
                }
            }
            return vals;
        }

        /// <summary>
        /// Builds one system-wide timing parameter for mtp from the per-stick values. Each stick's
        /// parameter is cast to IParameterDiscrete&lt;T&gt;, so T must match the parameter's real
        /// element type or the cast throws.
        /// </summary>
        void _AssignNormativeTimingParameters<T>(MemoryTimingParameters mtp, IManualTuneMemoryTiming imtmt) where T : IComparable
        {
            List<IParameterDiscrete<T>> sticks = new List<IParameterDiscrete<T>>();
            foreach (IMemoryStick ms in imtmt.MemorySticks)
            {
                IParameterDiscrete<T> m = (IParameterDiscrete<T>)ms.TimingInfo.GetTimingParameter(mtp);
                // Sticks that lack this timing parameter are left out, so they neither add values
                // nor narrow the common set.
                if (m != null)
                {
                    sticks.Add(m);
                }
            }
            // When no stick has the parameter, nothing is added to SystemMemoryTiming for mtp.
            if (sticks.Count > 0)
            {
                // The new parameter starts with the current value of the first stick that
                // contributed.
                IParameterDiscrete<T> param = imtmt.SystemMemoryTiming.AddTimingParameter<T>(mtp, sticks[0].Value);
                // Only values every contributing stick supports are offered. For example, sticks
                // supporting {5,6,7} and {6,7} give the system parameter the values {6,7}.
                param.SupportedValues = _GetCommonNormativeTimingParameterValues<IParameterDiscrete<T>, T>(sticks).AsReadOnly();
            }
        }

        /// <summary>
        /// A parameter counts as input only when it is registered in m_ParameterInfo and not marked
        /// DerivedNonInput; an unregistered parameter returns false.
        /// </summary>
        bool _IsInputParameter(IParameter p)
        {
            bool ret = false;
            // The lookup runs under the reader lock with an int.MaxValue timeout, and finally
            // releases the lock even if the lookup throws.
            AcquireReaderLock(int.MaxValue);
            try
            {
                if (m_ParameterInfo.ContainsKey(p))
                {
                    ret = !m_ParameterInfo[p].DerivedNonInput;
                }
                else
                {
                    ret = false;
                }
            }
            finally
            {
                ReleaseReaderLock();
            }
            return ret;
        }

        /// <summary>
        /// Checks are skipped entirely for a disabled feature. An input parameter must have been
        /// registered, and a parameter that is not input must be read-only.
        /// </summary>
        void _EnforceInputHandled(ManualTuneFeatures feature, IParameter parameter, bool is_used_for_input, string parameter_name)
        {
            if (m_DisabledFeatures[feature] == false)
            {
                if (is_used_for_input)
                {
                    if (_IsInputParameter(parameter) == false)
                    {
                        throw new ParameterException("Input parameter (" + parameter_name + ") has not been used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", parameter);
                    }
                }
                else
                {
                    if (parameter.IsValueWritable)
                    {
                        throw new ParameterException("If parameter (" + parameter_name + ") is not used for input, then IParameterInput.IsValueWritable == false.", parameter);
                    }
                }
            }
        }

        /// <summary>
        /// This overload has no feature check, so it always validates. Its messages name the
        /// failing entry by position, so the third entry reports as owner_property[2].
        /// </summary>
        void _EnforceInputHandled(IEnumerable<IParameterDiscrete<string>> parameters, bool is_used_for_input, string owner_property)
        {
            int i = 0;
            // The counter i advances after each check, which keeps the reported index equal to the
            // entry's position in the enumeration.
            foreach (IParameter p in parameters)
            {
                if (is_used_for_input)
                {
                    if (_IsInputParameter(p) == false)
                    {
                        throw new ParameterException("Input parameter (" + owner_property + "[" + i + "]) has not been used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", p);
                    }
                }
                else
                {
                    if (p.IsValueWritable)
                    {
                        throw new ParameterException("If parameter (" + owner_property + "[" + i + "]) is not used for input, then IParameterInput.IsValueWritable == false.", p);
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Same rules as the single-parameter overload, applied to every entry of a disabled-or-not
        /// feature. The message uses parameter_name without an index, so it does not say which
        /// entry failed.
        /// </summary>
        void _EnforceInputHandled(ManualTuneFeatures feature, IEnumerable<IParameterDiscrete<string>> parameters, bool is_used_for_input, string parameter_name)
        {
            if (m_DisabledFeatures[feature] == false)
            {
                foreach (IParameter p in parameters)
                {
                    if (is_used_for_input)
                    {
                        if (_IsInputParameter(p) == false)
                        {
                            throw new ParameterException("Input parameter (" + parameter_name + ") has not been used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", p);
                        }
                    }
                    else
                    {
                        if (p.IsValueWritable)
                        {
                            throw new ParameterException("If parameter (" + parameter_name + ") is not used for input, then IParameterInput.IsValueWritable == false.", p);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each supported normative parameter of the timing must exist. A missing one throws
        /// ParameterException with owner_property[mtp] in its message, and a null timing throws
        /// ArgumentNullException.
        /// </summary>
        void _EnforceInputHandled(IMemoryTiming timing, bool is_used_for_input, string owner_property)
        {
            if(timing == null)
            {
                throw new ArgumentNullException("timing");
            }
            foreach (MemoryTimingParameters mtp in timing.SupportedNormativeParameters)
            {
                IParameter p = timing.GetTimingParameter(mtp);
                if (p == null)
                {
                    throw new ParameterException(owner_property + "[" + mtp + "] is null", null);
                }
                else
                {
                    // Every timing parameter is checked against the SystemMemoryTiming feature.
                    // Disabling that feature therefore skips these checks for all timing objects
                    // passed here, including stick profiles.
                    _EnforceInputHandled(ManualTuneFeatures.SystemMemoryTiming, p, is_used_for_input, owner_property + "[" + mtp + "]");
                }
            }
        }

        /// <summary>
        /// A stick's performance profiles and its own TimingInfo are validated as non-input, so
        /// every one of their timing parameters must be read-only. The first writable one throws.
        /// </summary>
        void _EnforceInputHandled(IMemoryStick stick, string owner_property)
        {
            foreach(IMemoryTiming mt in stick.PerformanceMemoryProfiles)
            {
                _EnforceInputHandled(mt, false, owner_property);
            }
            _EnforceInputHandled(stick.TimingInfo, false, owner_property);
        }

        /// <summary>
        /// Writability follows the InActive flag in the parameter's m_ParameterInfo entry: inactive
        /// parameters become read-only, and all others become writable.
        /// </summary>
        void _UpdateParameterIsValueWritable(IParameter parameter)
        {
            // Taken as a writer lock, with an int.MaxValue timeout, while the entry is read and
            // the parameter is updated.
            AcquireWriterLock(int.MaxValue);
            try
            {
                _ParameterInfo pi = m_ParameterInfo[parameter];
                if (pi.InActive)
                {
                    parameter.IsValueWritable = false;
                }
                else
                {
                    parameter.IsValueWritable = true;
                }
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Any failure is logged as an error and not rethrown, so startup continues without
        /// last-known-good settings.
        /// </summary>
        void _LoadLastKnownGoodSettings()
        {
            try
            {
                string fname = DirectoryLookup.ApplicationDirectory() + "LastKnownGoodSettings.xml";
                ManualTuneProfile p = new ManualTuneProfile();
                // A missing file leaves m_LastKnownGoodSettings at its current value.
                if (System.IO.File.Exists(fname))
                {
                    p.LoadProfile(fname);
                    // Assigned only after LoadProfile returns, so a load that throws part-way
                    // never replaces the current value with a half-filled profile.
                    m_LastKnownGoodSettings = p;
                }
            }
            catch (Exception e)
            {
                ExceptionHandling.Log(EventLogEntryType.Error, "Could not load last known good settings profile.", e, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
        }

        #endregion
    }
}
