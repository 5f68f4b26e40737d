/*
 * Copies editable tuning settings from one parameter tree into another. Each CopyInputFrom
 * overload takes a destination input group and a source group of the same area, and does nothing
 * when either is null. It then splits the group into parameters or subgroups, reaching a subgroup
 * through an overload here or through a CopyInputFrom member on the destination subgroup. Most
 * paths end in the two leaf overloads for single parameters, which do the actual assignment. The
 * require_writable flag is passed down unchanged, and CollectionsMatch decides whether two Heceta
 * controllers cover the same zones before copying.
 */
using System;
using System.Collections.Generic;

namespace Intel.PerfTune.Public
{
    public static class PerfTuneCopy
    {
        #region Static ResetParameter method

        /// <summary>
        /// Writes a parameter's current Value back through its setter, so whatever the setter does
        /// on assignment runs again with the same value. Null and read-only parameters are left
        /// alone.
        /// </summary>
        public static void ResetParameter(GenericParameters.Input.IParameterInput p)
        {
            if (p != null && p.IsValueWritable)
                p.Value = p.Value;
        }

        #endregion                

        #region Static CopyInputFrom methods

        /// <summary>
        /// Non-generic leaf copy. It assigns source.Value to destination.Value when the destination
        /// is writable, or when require_writable is true even if the destination is not. With
        /// require_writable false, a read-only destination is skipped.
        /// </summary>
        public static void CopyInputFrom
            (
                GenericParameters.Input.IParameterInput destination,
                GenericParameters.ReadOnly.IParameterReader source,
                bool require_writable
            )
        {
            if (source != null && destination != null && destination != null && source != null)
                if (destination.IsValueWritable ||
                        (!destination.IsValueWritable && require_writable != false))
                    destination.Value = source.Value;
        }

        /// <summary>
        /// Typed leaf copy with the same write rule as the non-generic overload. Inside the null
        /// guard the conditional's test on source is always true, so the value copied is the
        /// source's ProposedValue.
        /// </summary>
        public static void CopyInputFrom<T>
            (
                GenericParameters.Input.IParameterInput<T> destination,
                GenericParameters.ReadOnly.IParameterReader<T> source,
                bool require_writable
            )
        {
            if (source != null && destination != null && destination != null && source != null)
                if (destination.IsValueWritable ||
                        (!destination.IsValueWritable && require_writable != false))
                    destination.Value = source != null ? source.ProposedValue : source.Value;
        }

        /// <summary>
        /// Copies the auto-tune settings: the reboot permission parameter, then the acoustics,
        /// target, time and voltage-limit subgroups, each through the destination subgroup's own
        /// CopyInputFrom.
        /// </summary>
        public static void CopyInputFrom
            (
                IAutoTuneInput destination,
                IAutoTuneInput source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.AllowReboots,
                        source.AllowReboots,
                        require_writable
                    );
                // Only the destination subgroup is tested here; the source subgroup is passed on
                // as it is, even when null.
                if (destination.Acoustics != null)
                    destination.Acoustics.CopyInputFrom(source.Acoustics, require_writable);
                if (destination.TuningTarget != null)
                    destination.TuningTarget.CopyInputFrom(source.TuningTarget, require_writable);
                if (destination.TuningTime != null)
                    destination.TuningTime.CopyInputFrom(source.TuningTime, require_writable);
                if (destination.VoltageLimits != null)
                    destination.VoltageLimits.CopyInputFrom(source.VoltageLimits, require_writable);
                CopyInputFrom
                    (
                        destination.AllowReboots,
                        source.AllowReboots,
                        require_writable
                    );
            }
        }

        /// <summary>
        /// Copies the acoustic limit and noise-preview parameters, then the case-fan and
        /// component-cooling subgroups, but only when both sides have those subgroups.
        /// </summary>
        public static void CopyInputFrom
            (
                IAutoTuneInputAcoustics destination,
                IAutoTuneInputAcoustics source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.AcousticLimit,
                        source.AcousticLimit,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.PreviewNoise,
                        source.PreviewNoise,
                        require_writable
                    );
                if (destination.CaseFans != null && source.CaseFans != null)
                    destination.CaseFans.CopyInputFrom(source.CaseFans, require_writable);
                if (destination.ComponentCooling != null && source.ComponentCooling != null)
                    destination.ComponentCooling.CopyInputFrom(source.ComponentCooling, require_writable);
            }
        }

        /// <summary>
        /// Copies the one parameter that holds the number of case fans.
        /// </summary>
        public static void CopyInputFrom
            (
                IAutoTuneInputCaseFanOptions destination,
                IAutoTuneInputCaseFanOptions source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
                CopyInputFrom
                    (
                        destination.NumCaseFans,
                        source.NumCaseFans,
                        require_writable
                    );
        }

        /// <summary>
        /// Walks the components that the source holds. A component is written when require_writable
        /// is true or the destination option is writable, and only if the destination lists it in
        /// SupportedComponents. For example, a source holding CPU and GPU1 against a destination
        /// that supports only CPU copies just the CPU option.
        /// </summary>
        public static void CopyInputFrom
            (
                IAutoTuneInputComponentCoolingOptions destination,
                IAutoTuneInputComponentCoolingOptions source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
                foreach (CoolableComponents c in source.CoolingOptions.Keys)
                    if (require_writable || destination.CoolingOptions[c].IsValueWritable)
                        if (destination.SupportedComponents.Contains(c))
                            destination.CoolingOptions[c].Value = source.CoolingOptions[c].Value;
        }

        /// <summary>
        /// Copies the application target and the three optimize switches for CPU, memory and PCIe,
        /// each through the leaf copy.
        /// </summary>
        public static void CopyInputFrom
            (
                IAutoTuneInputTarget destination,
                IAutoTuneInputTarget source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.ApplicationTarget,
                        source.ApplicationTarget,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.OptimizeCPU,
                        source.OptimizeCPU,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.OptimizeMemory,
                        source.OptimizeMemory,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.OptimizePCIE,
                        source.OptimizePCIE,
                        require_writable
                    );
            }
        }

        /// <summary>
        /// Copies the single tuning-time parameter.
        /// </summary>
        public static void CopyInputFrom
            (
                IAutoTuneInputTime destination,
                IAutoTuneInputTime source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
                CopyInputFrom
                    (
                        destination.TuningTime,
                        source.TuningTime,
                        require_writable
                    );
        }

        /// <summary>
        /// Copies the single spec-limit parameter that bounds how far voltages may go.
        /// </summary>
        public static void CopyInputFrom
            (
                IAutoTuneInputVoltageLimits destination,
                IAutoTuneInputVoltageLimits source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
                CopyInputFrom
                    (
                        destination.SpecLimit,
                        source.SpecLimit,
                        require_writable
                    );
        }

        /// <summary>
        /// Copies the manual-tune groups: bus, memory basics, memory timing, processor and
        /// thermals. A group missing on either side is skipped, so a partial source leaves the
        /// matching destination group as it was.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneInputProperties destination,
                IManualTuneReader source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                if (destination.Bus != null && source.Bus != null)
                    destination.Bus.CopyInputFrom(source.Bus, require_writable);
                if (destination.MemoryBasics != null && source.MemoryBasics != null)
                    destination.MemoryBasics.CopyInputFrom(source.MemoryBasics, require_writable);
                if (destination.MemoryTiming != null && source.MemoryTiming != null)
                    destination.MemoryTiming.CopyInputFrom(source.MemoryTiming, require_writable);
                if (destination.Processor != null && source.Processor != null)
                    destination.Processor.CopyInputFrom(source.Processor, require_writable);
                if (destination.Thermals != null && source.Thermals != null)
                    destination.Thermals.CopyInputFrom(source.Thermals, require_writable);
            }
        }

        /// <summary>
        /// Copies the PCIe and PCI frequency parameters.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneInputBus destination,
                IManualTuneReaderBus source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.PcieFrequency,
                        source.PcieFrequency,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.PciFrequency,
                        source.PciFrequency,
                        require_writable
                    );
            }
        }

        /// <summary>
        /// The keys come from the destination, and a key the source lacks is skipped. Keys found
        /// only in the source are ignored, so the set of entries in the destination never changes.
        /// </summary>
        public static void CopyInputFrom
            (
                IDictionary<string, GenericParameters.Input.IParameterInputDiscrete<string>> destination,
                IDictionary<string, GenericParameters.ReadOnly.IParameterReaderDiscrete<string>> source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
                foreach (string key in destination.Keys)
                    if (source.ContainsKey(key))
                        CopyInputFrom
                            (
                                destination[key],
                                source[key],
                                require_writable
                            );
        }

        /// <summary>
        /// Copies the memory frequency, reference frequency, memory voltage and memory multiplier,
        /// in that order.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneInputMemoryBasics destination,
                IManualTuneReaderMemoryBasics source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.MemoryFrequencyMhz,
                        source.MemoryFrequencyMhz,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.ReferenceFrequencyMhz,
                        source.ReferenceFrequencyMhz,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.MemoryVoltage,
                        source.MemoryVoltage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.MemoryMultiplier,
                        source.MemoryMultiplier,
                        require_writable
                    );
            }
        }

        public static void CopyInputFrom
            (
                IManualTuneInputMemoryTiming destination,
                IManualTuneReaderMemoryTiming source,
                bool require_writable
            )
        {
            // Both wrapper groups and their SystemMemoryTiming must be present before the copy
            // goes down a level.
            if (source != null && destination != null &&
                    destination.SystemMemoryTiming != null && source.SystemMemoryTiming != null)
                destination.SystemMemoryTiming.CopyInputFrom(source.SystemMemoryTiming, require_writable);
        }

        public static void CopyInputFrom
            (
                IMemoryTimingInput destination,
                IMemoryTimingReader source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                // Only timings that the destination names as supported normative parameters are
                // copied. The loop visits every MemoryTimingParameters value in ascending order,
                // from tCL to tRC, and skips the unsupported ones.
                System.Collections.ObjectModel.ReadOnlyCollection<MemoryTimingParameters>
                   supported_params = destination.SupportedNormativeParameters;
                GenericParameters.ReadOnly.IParameterReader
                    source_param;
                GenericParameters.Input.IParameterInput
                    dest_param;
                foreach (MemoryTimingParameters p in System.Enum.GetValues(typeof(MemoryTimingParameters)))
                    if (supported_params.Contains(p))
                    {
                        source_param = source.GetTimingParameter(p);
                        dest_param = destination.GetTimingParameter(p);
                        // This call resolves to the non-generic leaf copy, because both variables
                        // are declared with the untyped parameter interfaces.
                        CopyInputFrom(dest_param, source_param, require_writable);
                    }
            }
        }

        /// <summary>
        /// Copies each processor parameter in a fixed order: voltages and clocks first, then turbo
        /// ratios and limits, then uncore, QPI and PCH settings, and EIST last. Each call stands on
        /// its own, and the leaf copy skips a pair where either side is null.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneInputProcessor destination,
                IManualTuneReaderProcessor source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.CpuVoltage,
                        source.CpuVoltage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.FsbVoltage,
                        source.FsbVoltage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.HostClockFrequency,
                        source.HostClockFrequency,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.MchVoltage,
                        source.MchVoltage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.IchVoltage,
                        source.IchVoltage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.Multiplier,
                        source.Multiplier,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.FourCoreMaxTurboRatio,
                        source.FourCoreMaxTurboRatio,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.IohVoltage,
                        source.IohVoltage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.OneCoreMaxTurboRatio,
                        source.OneCoreMaxTurboRatio,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.PllSwitch,
                        source.PllSwitch,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.QpiMultiplier,
                        source.QpiMultiplier,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.ThreeCoreMaxTurboRatio,
                        source.ThreeCoreMaxTurboRatio,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.TurboCurrentLimiter,
                        source.TurboCurrentLimiter,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.TurboCurrentMax,
                        source.TurboCurrentMax,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.TurboModeEnable,
                        source.TurboModeEnable,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.TurboPowerMax,
                        source.TurboPowerMax,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.TwoCoreMaxTurboRatio,
                        source.TwoCoreMaxTurboRatio,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.UncoreMultiplier,
                        source.UncoreMultiplier,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.UncoreVoltage,
                        source.UncoreVoltage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.QpiVoltage,
                        source.QpiVoltage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.PchVoltage,
                        source.PchVoltage,
                        require_writable
                    );
                CopyInputFrom
                   (
                       destination.EISTEnable,
                       source.EISTEnable,
                       require_writable
                   );
            }
        }

        /// <summary>
        /// Treats two collections as matching when their counts agree and every item of the first
        /// is contained in the second. Duplicates are not weighed: {1, 1, 2} and {1, 2, 2} match,
        /// because both hold three items and each item of the first is found. Both collections must
        /// be non-null, because Count is read first.
        /// </summary>
        public static bool CollectionsMatch<T>
            (
                ICollection<T> collection1,
                ICollection<T> collection2
            ) where T : IComparable
        {
            if (collection1.Count != collection2.Count)
                return false;
            foreach (T item in collection1)
                if (!collection2.Contains(item))
                    return false;
            return true;
        }

        /// <summary>
        /// Matches two collections of temperature response units by Usage only. The counts must
        /// agree, and each unit of the first must have some unit in the second whose Usage compares
        /// equal with ==. No other field is compared.
        /// </summary>
        public static bool CollectionsMatch
            (
                ICollection<IManualTuneThermalsInputQstTempResponseUnit> collection1,
                ICollection<IManualTuneThermalsReaderQstTempResponseUnit> collection2
            )
        {
            if (collection1.Count != collection2.Count)
                return false;
            bool found;
            // The foreach casts each input unit to the reader interface, so a unit that does not
            // implement it fails the cast at run time.
            foreach (IManualTuneThermalsReaderQstTempResponseUnit item1 in collection1)
            {
                found = false;
                foreach (IManualTuneThermalsReaderQstTempResponseUnit item2 in collection2)
                    if (item1.Usage == item2.Usage)
                    {
                        found = true;
                        break;
                    }
                // One unmatched unit ends the check at once with false; the inner loop stops at
                // the first match it finds.
                if (!found)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the three duty-cycle settings only when both controllers cover the same set of
        /// temperature-sensor zone keys. If the zone sets differ, the destination controller is
        /// left untouched.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneThermalsInputHecetaFanController destination,
                IManualTuneThermalsReaderHecetaFanController source,
                bool require_writable
            )
        {
            if (source != null && destination != null &&
                    CollectionsMatch<TempUsagesSensors>
                                                    (destination.Zones.Keys, source.Zones.Keys))
            {                
                CopyInputFrom
                    (
                        destination.MinDutyCycleAtMinTemp,
                        source.MinDutyCycleAtMinTemp,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.MaxDutyCycle,
                        source.MaxDutyCycle,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.MinDutyCycleOff,
                        source.MinDutyCycleOff,
                        require_writable
                    );
            }
        }

        /// <summary>
        /// Copies one zone's minimum temperature, temperature range and all-fans-on-full
        /// temperature.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneThermalsInputHecetaZone destination,
                IManualTuneThermalsReaderHecetaZone source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.MinTemp,
                        source.MinTemp,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.TempRange,
                        source.TempRange,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.AllFansOnFullTemp,
                        source.AllFansOnFullTemp,
                        require_writable
                    );
            }
        }

        /// <summary>
        /// Copies the four duty-cycle and off-mode settings. Then, for each weighted response unit
        /// in the destination, it finds the source unit with the same sensor usage, copies that
        /// unit into the destination key and copies its weight.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneThermalsInputQstFanController destination,
                IManualTuneThermalsReaderQstFanController source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.MaxDutyCycle,
                        source.MaxDutyCycle,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.MinDutyCycle,
                        source.MinDutyCycle,
                        require_writable
                    );
                CopyInputFrom
                   (
                       destination.OffMode,
                       source.OffMode,
                       require_writable
                   );
                CopyInputFrom
                    (
                        destination.OnDutyCycle,
                        source.OnDutyCycle,
                        require_writable
                    );
                IDictionary<IManualTuneThermalsInputQstTempResponseUnit,
                    GenericParameters.Input.IParameterInputContinuousNumeric<byte>> dest = destination.TempResponseUnitWeights;
                IDictionary<IManualTuneThermalsReaderQstTempResponseUnit,
                    GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<byte>> source_units = source.TempResponseUnitWeights;
                IDictionary<TempUsagesSensors,
                    IManualTuneThermalsReaderQstTempResponseUnit> source_response_units = source.TemperatureResponseUnits;
                TempUsagesSensors tempUsage;
                foreach (IManualTuneThermalsInputQstTempResponseUnit key in dest.Keys)
                {
                    // The destination key's Usage value picks the source unit. For example, a
                    // CPU_CORE key pairs with source_response_units[CPU_CORE], and that same unit
                    // is the key into the source weights. The source must hold a unit for every
                    // usage the destination uses, or the dictionary indexer throws
                    // KeyNotFoundException.
                    tempUsage = key.Usage.Value;
                    key.CopyInputFrom(source_response_units[tempUsage], require_writable);
                    CopyInputFrom(dest[key], source_units[source_response_units[tempUsage]], require_writable);
                }
            }
        }

        /// <summary>
        /// Copies one response unit's sensor usage, target temperature and all-on temperature.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneThermalsInputQstTempResponseUnit destination,
                IManualTuneThermalsReaderQstTempResponseUnit source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.Usage,
                        source.Usage,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.TargetTemp,
                        source.TargetTemp,
                        require_writable
                    );
                CopyInputFrom
                    (
                        destination.AllOnTemp,
                        source.AllOnTemp,
                        require_writable
                    );
            }
        }

        /// <summary>
        /// Copies the single duty-cycle parameter of one manually controlled fan.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneThermalsInputManualDutyCycleFanController destination,
                IManualTuneThermalsReaderManualDutyCycleFanController source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                CopyInputFrom
                    (
                        destination.DutyCycle,
                        source.DutyCycle,
                        require_writable
                    );
            }
        }

        /// <summary>
        /// Asks the source for the controller that matches each destination controller. Destination
        /// controllers drive the loop, so extra source controllers are ignored.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneThermalsInputManualDutyCycle destination,
                IManualTuneThermalsReaderManualDutyCycle source,
                bool require_writable
            )
        {
            if (source != null && destination != null && destination.FanControllers != null)
                foreach (IManualTuneThermalsInputManualDutyCycleFanController i in destination.FanControllers)
                    i.CopyInputFrom(source.GetMatchingFanController(i), require_writable);
        }

        /// <summary>
        /// Walks the destination's zone keys and copies each zone from the source zone with the
        /// same sensor key. A zone that is null on either side is skipped, but source_zones must
        /// contain every destination key, or the indexer throws.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneThermalsInputHeceta destination,
                IManualTuneThermalsReaderHeceta source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                IDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone>
                    dest_zones = destination.Zones;
                IDictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone>
                    source_zones = source.Zones;
                if (dest_zones != null && source_zones != null)
                {
                    IManualTuneThermalsInputHecetaZone dest_zone;
                    IManualTuneThermalsReaderHecetaZone source_zone;
                    foreach (TempUsagesSensors key in dest_zones.Keys)
                    {
                        dest_zone = dest_zones[key];
                        source_zone = source_zones[key];
                        if (dest_zone != null && source_zone != null)
                        {
                            dest_zone.CopyInputFrom(source_zone, require_writable);
                        }
                    }
                }
            }
        }

        public static void CopyInputFrom
            (
                IManualTuneThermalsInputQst destination,
                IManualTuneThermalsReaderQst source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                // Fan controllers are copied before the temperature response units. Each source
                // counterpart comes from the source's own matching lookup, which takes the
                // destination controller or unit usage.
                foreach (IManualTuneThermalsInputQstFanController fcon in destination.FanControllers)
                    fcon.CopyInputFrom(source.GetMatchingFanController(fcon, true, true), require_writable);
                foreach (IManualTuneThermalsInputQstTempResponseUnit unit in destination.TempResponseUnits)
                    unit.CopyInputFrom(source.GetMatchingTemperatureResponseUnit(unit.Usage.Value), require_writable);
            }
        }

        /// <summary>
        /// Copies the control mode, then the QST, Heceta and manual duty-cycle sections, each only
        /// when both sides have it. The destination receives every section it shares with the
        /// source, whichever mode is selected.
        /// </summary>
        public static void CopyInputFrom
            (
                IManualTuneInputThermals destination,
                IManualTuneReaderThermals source,
                bool require_writable
            )
        {
            if (source != null && destination != null)
            {
                if(destination.Mode != null && source.Mode != null)
                    CopyInputFrom
                        (
                            destination.Mode,
                            source.Mode,
                            require_writable
                        );
                if (destination.QstAuto != null && source.QstAuto != null)
                    destination.QstAuto.CopyInputFrom(source.QstAuto, require_writable);
                if (destination.HecetaAuto != null && source.HecetaAuto != null)
                    destination.HecetaAuto.CopyInputFrom(source.HecetaAuto, require_writable);
                if (destination.ManualThermalControl != null && source.ManualThermalControl != null)
                    destination.ManualThermalControl.CopyInputFrom(source.ManualThermalControl, require_writable);
            }
        }

        #endregion
    }
}
