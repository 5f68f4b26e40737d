/*
 * Holds the state of a manual tuning session: a table of tunable and summary parameters keyed by
 * feature enums, per-feature flags, per-parameter metadata, meters and named properties. The
 * public constructor registers a default parameter or collection for each feature and then loads
 * last-known-good settings. Clone runs the private copy constructor, which deep-copies that table
 * under the source's reader lock but shares the meters by reference. Static reset helpers pick a
 * requested, boot or current value for a parameter from its _ParameterInfo. Dispose marks the
 * instance disposed and tears down event handler moderators, and GetParameters lists the
 * parameters read-only.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Intel.PerfTune;
using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;
using Intel.GenericParameters;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.Utilities;
using Intel.PerfTune.Implementation;
using Intel.GenericParameters.Implementation;
using System.Collections.ObjectModel;

namespace Intel.PerfTune.Implementation
{
    internal partial class ManualTune : IManualTune, IManualTuneInput, IManualTuneInputProperties, IManualTuneReader,
                                        IManualTuneSummary, IManualTuneReaderSummary,
                                        IManualTuneBus, IManualTuneInputBus, IManualTuneReaderBus,
                                        IManualTuneMemoryBasics, IManualTuneInputMemoryBasics, IManualTuneReaderMemoryBasics,
                                        IManualTuneMemoryTiming, IManualTuneInputMemoryTiming, IManualTuneReaderMemoryTiming,
                                        IManualTuneProcessor, IManualTuneInputProcessor, IManualTuneReaderProcessor,
                                        IManualTuneThermals, IManualTuneInputThermals, IManualTuneReaderThermals,
                                        IManualTuneThermalsQst, IManualTuneThermalsInputQst, IManualTuneThermalsReaderQst,
                                        IManualTuneThermalsHeceta, IManualTuneThermalsInputHeceta, IManualTuneThermalsReaderHeceta,
                                        IManualTuneThermalsManualDutyCycle, IManualTuneProperty,
                                        IManualTuneThermalsInputManualDutyCycle, IManualTuneInputProperty, IManualTuneReaderProperty,
                                        IManualTuneThermalsReaderManualDutyCycle, ICloneable, IDisposable
    {
        /// <summary>
        /// Reader/writer lock for this instance's state; the copy constructor holds the source's
        /// reader lock for the whole copy.
        /// </summary>
        private ReaderWriterLock m_LockRW = new ReaderWriterLock();
        /// <summary>
        /// Named properties, each with a name, a read-only flag, a type and a value, matching the
        /// four arguments of AddProperty used both here and in the copy constructor.
        /// </summary>
        private IPropCollectionInternal m_properties = new PropertiesCollection();
        /// <summary>
        /// One flag per ManualTuneFeatures value; the constructor sets every flag to true.
        /// </summary>
        private Dictionary<ManualTuneFeatures, bool> m_DisabledFeatures = new Dictionary<ManualTuneFeatures, bool>();
        /// <summary>
        /// One flag per SummaryFeatures value; the constructor sets every flag to false.
        /// </summary>
        private Dictionary<SummaryFeatures, bool> m_SupportedSummaryInfo = new Dictionary<SummaryFeatures, bool>();
        /// <summary>
        /// Main store, keyed by values of several enum types. Boxed enums of different types never
        /// compare equal, so ManualTuneFeatures, SummaryFeatures and _ImpliedFeatures keys cannot
        /// collide even when their numbers match. For Clone to succeed, each value must implement
        /// ICloneable or be one of the collection types the copy constructor handles.
        /// </summary>
        private Dictionary<Enum, object> m_CloneableInterfaces = new Dictionary<Enum, object>();
        /// <summary>
        /// Per-parameter metadata keyed by the parameter object itself; a clone gets new entries
        /// keyed by its own cloned parameters, and Dispose walks these entries to dispose their
        /// moderators.
        /// </summary>
        private Dictionary<IParameter, _ParameterInfo> m_ParameterInfo = new Dictionary<IParameter, _ParameterInfo>();
        /// <summary>
        /// Temperature meters per sensor usage; a clone shares these meter objects with its source
        /// instead of copying them.
        /// </summary>
        private Dictionary<TempUsagesSensors, IMeter<float>> m_TempUsageMeters = new Dictionary<TempUsagesSensors, IMeter<float>>();
        /// <summary>
        /// Fan speed meters per fan usage, shared with clones by reference just like the
        /// temperature meters.
        /// </summary>
        private Dictionary<FanUsages, IMeter<int>> m_FanSpeedMeters = new Dictionary<FanUsages, IMeter<int>>();
        /// <summary>
        /// Entries shared by reference between an instance and its clones, unlike
        /// m_CloneableInterfaces, which is deep-copied.
        /// </summary>
        private Dictionary<Enum, object> m_CopyByRefStuff = new Dictionary<Enum, object>();

        /// <summary>
        /// Fills the flag tables from the enum definitions, registers one default value per feature
        /// key, adds two properties and finally loads last-known-good settings.
        /// </summary>
        internal ManualTune()
        {
            // m_DisabledFeatures is a dictionary showing which features are enabled or disabled
            foreach (ManualTuneFeatures feature in Enum.GetValues(typeof(ManualTuneFeatures)))
            {
                // Enum.GetValues returns one entry per name, so two names with the same value
                // yield duplicates; the ContainsKey check keeps Dictionary.Add from throwing on
                // the second one.
                if (!m_DisabledFeatures.ContainsKey(feature))
                    m_DisabledFeatures.Add(feature, true);
            }

            foreach (SummaryFeatures feature in Enum.GetValues(typeof(SummaryFeatures)))
            {
                // Same duplicate guard as above, here for SummaryFeatures; every summary entry
                // starts out false.
                if (!m_SupportedSummaryInfo.ContainsKey(feature))
                    m_SupportedSummaryInfo.Add(feature, false);
            }
            // By default, all of the feature parameter inputs are disabled.

            m_CloneableInterfaces.Add(ManualTuneFeatures.TurboModeEnable, ParameterFactory.CreateDiscrete<bool>(false, null));
            // Tunable features start as discrete parameters whose initial value is 0f or false.
            // Dictionary.Add throws if a key is registered twice, so every key in this list must
            // be unique.
            m_CloneableInterfaces.Add(ManualTuneFeatures.TurboCurrentMax, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.TurboPowerMax, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.TurboCurrentLimiter, ParameterFactory.CreateDiscrete<bool>(false, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.OneCoreMaxTurboRatio, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.TwoCoreMaxTurboRatio, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.ThreeCoreMaxTurboRatio, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.FourCoreMaxTurboRatio, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.UncoreVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.QpiVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.IohVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.PllSwitch, ParameterFactory.CreateDiscrete<bool>(false, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.QpiMultiplier, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.UncoreMultiplier, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.Multiplier, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.HostClockFrequency, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.FsbVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.MchVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.IchVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.PchVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.EISTEnable, ParameterFactory.CreateDiscrete<bool>(false, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.MemoryMultiplier, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.MemoryFrequencyMhz, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.ReferenceFrequencyMhz, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.MemoryVoltage, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.PcieFrequency, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.PciFrequency, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.ThermalThrottling, ParameterFactory.CreateDiscrete<bool>(false, null));
            // Summary values use simple parameters rather than discrete ones; they are registered
            // alongside the tunable features and are picked up by GetParameters in the same way.
            m_CloneableInterfaces.Add(SummaryFeatures.CpuSpeed, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.MaxTurboCpuSpeed, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.QpiSpeed, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.UncoreSpeed, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.SystemBusSpeed, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.SystemMemoryMhz, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuPStateManual, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuPStateMin, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuPState, ParameterFactory.CreateDiscrete<bool>(false, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuTStateManual, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuTStateMin, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuTState, ParameterFactory.CreateDiscrete<bool>(false, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuLLCManual, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuLLCMin, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuLLC, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuSaPState, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuSaPStateMin, ParameterFactory.CreateDiscrete<bool>(false, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuSaPStateManual, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuGtPState, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuGtPStateMin, ParameterFactory.CreateDiscrete<bool>(false, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuGtPStateManual, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuGtRasLimit, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.DdrFrequency, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.DdrFrequencyMin, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.DdrFrequencyAuto, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuRingRatio, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuRingRatioMin, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuRingRatioMax, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.DdrFrequencyMax, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.CpuPStateMax, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.BusFrequency, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.BusFrequencyMin, ParameterFactory.CreateDiscrete<float>(0f, null));
            // BusFrequencyAuto is the one ManualTuneFeatures entry created as a simple parameter
            // rather than a discrete one.
            m_CloneableInterfaces.Add(ManualTuneFeatures.BusFrequencyAuto, ParameterFactory.CreateSimple<bool>());
            // Composite objects such as MemoryTiming are cloned through ICloneable by the copy
            // constructor; if one did not implement it and matched none of the collection
            // branches, Clone would throw InvalidCastException.
            m_CloneableInterfaces.Add(_ImpliedFeatures.SystemMemoryTiming, new MemoryTiming());
            m_CloneableInterfaces.Add(_ImpliedFeatures.MemoryMode, ParameterFactory.CreateDiscrete<MemoryModes>(default(MemoryModes), null));
            m_CloneableInterfaces.Add(_ImpliedFeatures.NumMemoryBanks, ParameterFactory.CreateSimple<int>());
            m_CloneableInterfaces.Add(_ImpliedFeatures.SlotsPerBank, ParameterFactory.CreateSimple<int>());
            // The three zeros are the numeric arguments passed to CreateContinuousNumeric for the
            // total memory parameter.
            m_CloneableInterfaces.Add(_ImpliedFeatures.TotalMemory, ParameterFactory.CreateContinuousNumeric<int>(0, 0, 0));
            // A List<T> does not implement ICloneable, so each collection registered here needs
            // its own branch in the copy constructor, which clones element by element.
            m_CloneableInterfaces.Add(_ImpliedFeatures.MemorySticks, new List<IMemoryStick>());

            m_CloneableInterfaces.Add(ManualTuneFeatures.VoltageOffset, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(ManualTuneFeatures.VRInputCurrent, ParameterFactory.CreateDiscrete<float>(0f, null));
            m_CloneableInterfaces.Add(_ImpliedFeatures.ThermalControlMode, ParameterFactory.CreateDiscrete<ThermalControlMode>(default(ThermalControlMode), null));
            // Thermal controller collections start empty; the copy constructor clones each
            // element, so every element added later must implement ICloneable.
            m_CloneableInterfaces.Add(_ImpliedFeatures.QstFanControllers,
                                      new List<IManualTuneThermalsQstFanController>());
            m_CloneableInterfaces.Add(_ImpliedFeatures.QstTempResponseUnits,
                                      new List<IManualTuneThermalsQstTempResponseUnit>());
            // HecetaZones is the only dictionary-valued entry; its clone keeps the same sensor
            // keys and clones each zone.
            m_CloneableInterfaces.Add(_ImpliedFeatures.HecetaZones,
                                      new Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone>());
            m_CloneableInterfaces.Add(_ImpliedFeatures.HecetaFanControllers,
                                      new List<IManualTuneThermalsHecetaFanController>());
            m_CloneableInterfaces.Add(_ImpliedFeatures.ManualDutyCycleFanControllers,
                                      new List<IManualTuneThermalsManualDutyCycleFanController>());
            // FanSpeedManualControl is registered after the thermal collections; the order of Add
            // calls has no effect on lookups, only on the order in which GetParameters may list
            // them.
            m_CloneableInterfaces.Add(ManualTuneFeatures.FanSpeedManualControl, ParameterFactory.CreateDiscrete<bool>(false, null));

            // Current and temperature summary readings are stored as simple float parameters, like
            // the speed summaries above.
            m_CloneableInterfaces.Add(SummaryFeatures.VRPCurrentMax, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.CPUTemperature, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.VRTemp, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.VrPTemp1, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.VrPTemp2, ParameterFactory.CreateSimple<float>());
            m_CloneableInterfaces.Add(SummaryFeatures.VrPTemp3, ParameterFactory.CreateSimple<float>());

            // Arguments are name, read-only flag, type and value, in the order the copy
            // constructor passes them back to AddProperty.
            m_properties.AddProperty("WDTRecover", true, typeof(bool), false);
            m_properties.AddProperty("CPUBrandString", true, typeof(string), "test");

            // XmpSupport and PowerEventSwitchingImpl are stored as whole objects, so the same
            // ICloneable requirement applies to them when the instance is cloned.
            m_CloneableInterfaces.Add(_ImpliedFeatures.XmpSupport, new XmpSupport());
            m_CloneableInterfaces.Add(ManualTuneFeatures.PowerEventSwitching, new PowerEventSwitchingImpl());
   
            // Called only after every collection above is filled, so whatever it reads or writes
            // in them is already registered.
            _LoadLastKnownGoodSettings();
        }

        /// <summary>
        /// Builds a deep copy of source for Clone: flags and parameter values are duplicated, while
        /// meters and m_CopyByRefStuff are shared with the source.
        /// </summary>
        private ManualTune(ManualTune source)
        {
            // With int.MaxValue milliseconds (about 24.8 days) the wait is effectively unbounded,
            // and writers on the source are blocked until the whole copy finishes.
            source.m_LockRW.AcquireReaderLock(int.MaxValue);
            try
            {
                // Scalar state is copied before the tables, all while the source is locked, so the
                // clone sees one consistent snapshot.
                m_AutoApply = source.m_AutoApply;
                m_IsInitialized = source.m_IsInitialized;
                m_DirtyFlags = source.m_DirtyFlags;
                // Flag tables are rebuilt entry by entry rather than shared, so toggling a feature
                // on the clone leaves the source unchanged.
                foreach (ManualTuneFeatures feature in source.m_DisabledFeatures.Keys)
                {
                    m_DisabledFeatures.Add(feature, source.m_DisabledFeatures[feature]);
                }
                foreach (SummaryFeatures feature in source.m_SupportedSummaryInfo.Keys)
                {
                    m_SupportedSummaryInfo.Add(feature, source.m_SupportedSummaryInfo[feature]);
                }
                // _CloneableInterfaces needs to be dealt with carefully because they may hold other objects.
                foreach (Enum enu in source.m_CloneableInterfaces.Keys)
                {
                    // ICloneable values are tried first; the collection branches below are reached
                    // only for values that do not implement ICloneable.
                    ICloneable dup_obj = source.m_CloneableInterfaces[enu] as ICloneable;
                    if (dup_obj != null)
                    {
                        // let's not forget to clone the appropriate values.
                        m_CloneableInterfaces.Add(enu, dup_obj.Clone());
                        // The lookup uses the source's object, because m_ParameterInfo is keyed by
                        // parameter object and the fresh clone has no entry yet.
                        IParameter orig_parameter = (object)dup_obj as IParameter;
                        if (orig_parameter != null && source.m_ParameterInfo.ContainsKey(orig_parameter))
                        {
                            IParameter dup_parameter = m_CloneableInterfaces[enu] as IParameter;
                            if (dup_parameter != null)
                            {
                                _ParameterInfo orig_parameter_info = source.m_ParameterInfo[orig_parameter];
                                // The new _ParameterInfo is keyed by the cloned parameter and
                                // built from the original's info, so the reset helpers on the
                                // clone find their DefaultValue and ValueAtBoot.
                                m_ParameterInfo.Add(dup_parameter, new _ParameterInfo(dup_parameter, orig_parameter_info));
                            }
                        }
                    }
                    else if (source.m_CloneableInterfaces[enu] as List<IManualTuneThermalsQstFanController> != null)
                    {
                        // The list type must match exactly, since List<T> is invariant; the new
                        // list is sized to the source's count and holds a clone of each
                        // controller.
                        List<IManualTuneThermalsQstFanController> va = 
                            (List<IManualTuneThermalsQstFanController>)(source.m_CloneableInterfaces[enu]);
                        List<IManualTuneThermalsQstFanController> vn =
                            new List<IManualTuneThermalsQstFanController>(va.Count);
                        foreach (IManualTuneThermalsQstFanController obj in va)
                        {
                            // A null element or one that does not implement ICloneable throws here
                            // (NullReferenceException or InvalidCastException), which abandons the
                            // copy; the finally block still releases the source lock.
                            vn.Add((IManualTuneThermalsQstFanController)(((ICloneable)obj).Clone()));
                        }
                        m_CloneableInterfaces.Add(enu, vn);
                    }
                    else if (source.m_CloneableInterfaces[enu] as List<IManualTuneThermalsQstTempResponseUnit> != null)
                    {
                        // Same element-by-element cloning as above, applied to the QST temperature
                        // response units.
                        List<IManualTuneThermalsQstTempResponseUnit> va =
                            (List<IManualTuneThermalsQstTempResponseUnit>)(source.m_CloneableInterfaces[enu]);
                        List<IManualTuneThermalsQstTempResponseUnit> vn =
                            new List<IManualTuneThermalsQstTempResponseUnit>(va.Count);
                        foreach (IManualTuneThermalsQstTempResponseUnit obj in va)
                        {
                            vn.Add((IManualTuneThermalsQstTempResponseUnit)(((ICloneable)obj).Clone()));
                        }
                        m_CloneableInterfaces.Add(enu, vn);
                    }
                    else if (source.m_CloneableInterfaces[enu] as Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> != null)
                    {
                        // The Heceta zone dictionary is rebuilt with the same sensor keys; only
                        // the zone values are cloned.
                        Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> va =
                            (Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone>)(source.m_CloneableInterfaces[enu]);
                        Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> vn =
                            new Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone>(va.Count);
                        foreach (TempUsagesSensors key in va.Keys)
                        {
                            // Each zone must implement ICloneable for this cast to succeed; a null
                            // zone throws here.
                            vn.Add(key,
                               (IManualTuneThermalsHecetaZone)(((ICloneable)va[key]).Clone()));
                        }
                        m_CloneableInterfaces.Add(enu, vn);
                    }
                    else if (source.m_CloneableInterfaces[enu] as List<IManualTuneThermalsHecetaFanController> != null)
                    {
                        List<IManualTuneThermalsHecetaFanController> va =
                            (List<IManualTuneThermalsHecetaFanController>)(source.m_CloneableInterfaces[enu]);
                        List<IManualTuneThermalsHecetaFanController> vn =
                            new List<IManualTuneThermalsHecetaFanController>(va.Count);
                        foreach (IManualTuneThermalsHecetaFanController obj in va)
                        {
                            vn.Add((IManualTuneThermalsHecetaFanController)(((ICloneable)obj).Clone()));
                        }
                        m_CloneableInterfaces.Add(enu, vn);
                    }
                    else if (source.m_CloneableInterfaces[enu] as List<IManualTuneThermalsManualDutyCycleFanController> != null)
                    {
                        List<IManualTuneThermalsManualDutyCycleFanController> va =
                            (List<IManualTuneThermalsManualDutyCycleFanController>)(source.m_CloneableInterfaces[enu]);
                        List<IManualTuneThermalsManualDutyCycleFanController> vn =
                            new List<IManualTuneThermalsManualDutyCycleFanController>(va.Count);
                        foreach (IManualTuneThermalsManualDutyCycleFanController obj in va)
                        {
                            vn.Add((IManualTuneThermalsManualDutyCycleFanController)(((ICloneable)obj).Clone()));
                        }
                        m_CloneableInterfaces.Add(enu, vn);
                    }
                    else if (source.m_CloneableInterfaces[enu] as List<IMemoryStick> != null)
                    {
                        // Memory sticks are cloned one by one, so the clone's list can be changed
                        // without touching the source's sticks.
                        List<IMemoryStick> va =
                            (List<IMemoryStick>)(source.m_CloneableInterfaces[enu]);
                        List<IMemoryStick> vn =
                            new List<IMemoryStick>(va.Count);
                        foreach (IMemoryStick obj in va)
                        {
                            vn.Add((IMemoryStick)(((ICloneable)obj).Clone()));
                        }
                        m_CloneableInterfaces.Add(enu, vn);
                    }
                    else
                    {
                        // Reached for any value that is neither ICloneable nor one of the handled
                        // collections. A null value also lands here, and then GetType throws
                        // NullReferenceException before this exception is built.
                        throw new InvalidCastException("Unable to cast source.m_CloneableInterfaces[" +
                                                        enu.ToString() + "] (" +
                                                        source.m_CloneableInterfaces[enu].GetType().ToString() +
                                                        ") to one of the expected types.");
                    }
                }
                // Meters and the m_CopyByRefStuff entries are shared with the source rather than
                // duplicated, so both instances observe the same meter objects. The properties are
                // copied with their values.
                m_TempUsageMeters = TypeHelperFunctions.CopyDictionaryByRef<Dictionary<TempUsagesSensors, IMeter<float>>, TempUsagesSensors, IMeter<float>>(source.m_TempUsageMeters);
                // These calls pick up entries added to source meters after construction but keep
                // the same meter instances.
                m_FanSpeedMeters = TypeHelperFunctions.CopyDictionaryByRef<Dictionary<FanUsages, IMeter<int>>, FanUsages, IMeter<int>>(source.m_FanSpeedMeters);
                m_CopyByRefStuff = TypeHelperFunctions.CopyDictionaryByRef<Dictionary<Enum, object>, Enum, object>(source.m_CopyByRefStuff);
                // Properties are re-added one by one with their current values, so each clone gets
                // its own PropertiesCollection.
                foreach (Property property in source.m_properties.Properties)
                    m_properties.AddProperty(property.Name, property.ReadOnly, property.Type, property.Value);
            }
            finally
            {
                // Released in finally so that a failed clone never leaves the source holding a
                // reader lock.
                source.m_LockRW.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Writes a chosen value into a writable parameter's input value. Null or read-only
        /// parameters are skipped without error.
        /// </summary>
        internal static void _ResetInputParameterProposedValue(IParameter p, ResetOperations reset_op)
        {
            if (p != null && p.IsValueWritable)
            {
                IComparable restore_val;
                // Fallback chain: requested value, then ValueAtBoot, then the current Value. For
                // example, ToDefaultValue with DefaultValue null and ValueAtBoot 5 restores 5; if
                // both are null, the current value is written back unchanged.
                switch (reset_op)
                {
                    case ResetOperations.ToCurrentValue:
                        restore_val = p.Value;
                        break;
                    case ResetOperations.ToDefaultValue:
                        // FullControlUserObject must be the parameter's _ParameterInfo, otherwise
                        // this cast throws InvalidCastException.
                        restore_val = ((_ParameterInfo)(p.FullControlUserObject)).DefaultValue;
                        break;
                    case ResetOperations.ToBootupValue:
                        restore_val = ((_ParameterInfo)(p.FullControlUserObject)).ValueAtBoot;
                        break;
                    // Any reset_op other than the three handled values throws, so a new
                    // ResetOperations member needs its own case here and in
                    // _ResetParameterProposedValue.
                    default: 
                        throw new Exception("Unexpected reset operation" + reset_op.ToString());
                }
                // For ToCurrentValue this is reached when the current value is null; that is the
                // only case in which FullControlUserObject is read for it.
                if (restore_val == null)
                {
                    restore_val = ((_ParameterInfo)(p.FullControlUserObject)).ValueAtBoot;
                }
                // Last resort keeps the parameter's current value, which may itself be null and is
                // then written as such.
                if (restore_val == null)
                {
                    restore_val = p.Value;
                }
                ((IParameterInput)p).Value = restore_val;
            }
        }

        /// <summary>
        /// Same value choice as _ResetInputParameterProposedValue, but with no IsValueWritable
        /// check; the chosen value is assigned to ProposedValue instead of the input value.
        /// </summary>
        internal static void _ResetParameterProposedValue(IParameter p, ResetOperations reset_op)
        {
            // A null parameter is ignored; any non-null parameter must carry a _ParameterInfo in
            // FullControlUserObject for the default and boot cases.
            if (p != null)
            {
                IComparable restore_val;
                switch (reset_op)
                {
                    case ResetOperations.ToCurrentValue:
                        restore_val = p.Value;
                        break;
                    case ResetOperations.ToDefaultValue:
                        restore_val = ((_ParameterInfo)(p.FullControlUserObject)).DefaultValue;
                        break;
                    case ResetOperations.ToBootupValue:
                        restore_val = ((_ParameterInfo)(p.FullControlUserObject)).ValueAtBoot;
                        break;
                    default:
                        throw new Exception("Unexpected reset operation" + reset_op.ToString());
                }
                if (restore_val == null)
                {
                    restore_val = ((_ParameterInfo)(p.FullControlUserObject)).ValueAtBoot;
                }
                if (restore_val == null)
                {
                    restore_val = p.Value;
                }
                // Only ProposedValue changes here; Value itself is not assigned by this method.
                p.ProposedValue = restore_val;
            }
        }

        /// <summary>
        /// Applies whatever reset_op is passed to every string parameter in cps; the dictionary
        /// keys are not used.
        /// </summary>
        internal static void _ResetParameterToDefault(IDictionary<string, IParameterDiscrete<string>> cps, 
                                                        ResetOperations reset_op)
        {
            // Null and read-only entries are skipped inside the called helper; an empty dictionary
            // does nothing.
            foreach (IParameterDiscrete<string> p in cps.Values)
            {
                _ResetInputParameterProposedValue(p, reset_op);
            }
        }

        /// <summary>
        /// Runs only if the object is still reachable by the finalizer; the unlocked check returns
        /// early when disposal already happened.
        /// </summary>
        ~ManualTune()
        {
            // if Dispose() has already been called, then there's no need for the finalizer.
            if (m_IsDisposed)
            {
                return;
            }
            // Dispose checks m_IsDisposed again under the writer lock, so a race with an explicit
            // Dispose call still tears down only once.
            Dispose();
        }

        /// <summary>
        /// Marks the instance disposed and disposes the event handler moderators of every
        /// registered parameter; repeated calls return at once.
        /// </summary>
        public void Dispose()
        {
            // Everything inside runs between AcquireWriterLock and ReleaseWriterLock, and the
            // finally block releases even if a moderator's Dispose throws.
            AcquireWriterLock(int.MaxValue);
            try
            {
                // IsDisposed needs to be set first to exit early.
                if (m_IsDisposed)
                {
                    return;
                }
                // Set before any teardown, so a concurrent or repeated call that gets the lock
                // afterward sees true and returns.
                m_IsDisposed = true;
                // Clearing this reference drops whatever it held once the instance is disposed.
                m_ManualTuneFinalizeRestore = null;

                // disable all the external and internal eventhandler moderators
                foreach (IParameter parmeter in m_ParameterInfo.Keys)
                {
                    // Either moderator may be null for a given parameter, so each one is checked
                    // separately before it is disposed.
                    if (m_ParameterInfo[parmeter]._ExternalEventHandlerModeration != null)
                    {
                        m_ParameterInfo[parmeter]._ExternalEventHandlerModeration.Dispose();
                    }
                    if (m_ParameterInfo[parmeter]._InternalEventHandlerModeration != null)
                    {
                        m_ParameterInfo[parmeter]._InternalEventHandlerModeration.Dispose();
                    }
                }
            }
            finally
            {
                // Released on every path, including the early return for an already-disposed
                // instance.
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Returns a new ManualTune built by the copy constructor; it shares meters and
        /// m_CopyByRefStuff with this instance but has its own parameters and flags.
        /// </summary>
        public object Clone()
        {
            // May throw InvalidCastException or NullReferenceException if an entry in
            // m_CloneableInterfaces cannot be copied, in which case no clone is returned.
            ManualTune temp = new ManualTune(this);
            return temp;
        }

        /// <summary>
        /// Lists every value in m_CloneableInterfaces that implements IParameterReader; plain lists
        /// and the Heceta zone dictionary are skipped.
        /// </summary>
        public ReadOnlyCollection<IParameterReader> GetParameters()
        {
            // Capacity is the total entry count, an upper bound, since only the parameter entries
            // are kept.
            List<IParameterReader> ll = new List<IParameterReader>(m_CloneableInterfaces.Count);
            foreach (KeyValuePair<Enum, object> kvp in m_CloneableInterfaces)
            {
                // Composite objects such as MemoryTiming appear in the result only if they
                // themselves implement IParameterReader.
                IParameterReader v = kvp.Value as IParameterReader;
                if (v != null)
                {
                    ll.Add(v);
                }
            }
            // The wrapper stops callers from adding or removing entries, but the items are this
            // instance's live parameter objects, not copies. Their order follows dictionary
            // enumeration, which Dictionary does not guarantee.
            return ll.AsReadOnly();
        }
    }
}
