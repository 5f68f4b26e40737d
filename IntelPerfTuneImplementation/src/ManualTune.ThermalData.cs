/*
 * Validates a ManualTune after setup and defines the nested containers that hold its thermal
 * parameters. CheckInitialization rejects reported values (memory size and mode, actual voltages,
 * bus and memory speeds) that are writable or registered as inputs. It then passes every
 * feature-tied parameter to _EnforceInputHandled. It sets m_IsInitialized only when no check
 * throws. ThermalData keeps the m_Parameters list that GetParameters and SetToReadOnly work over;
 * QstTempResponseUnit fills that list in its constructor and rebuilds it in Clone.
 * QstFanController exposes duty-cycle parameters and per-unit weights, and resets their proposed
 * values in one pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Intel.Utilities;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;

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
        IManualTuneThermalsInputManualDutyCycle, IManualTuneInputProperty,
        IManualTuneReaderProperty, IManualTuneThermalsReaderManualDutyCycle,
        ICloneable, IDisposable
    {
        /// <summary>
        /// Runs in three stages: writability checks on reported values, then input-registration
        /// checks, then _EnforceInputHandled calls for each feature. Any failing check throws
        /// ParameterException before m_IsInitialized is set, so the instance is left marked
        /// uninitialized.
        /// </summary>
        internal void CheckInitialization()
        {
            // TotalMemory and MemoryMode are used without a null test, so both must exist before
            // this runs.
            if(_TotalMemory.IsValueWritable) throw new ParameterException("IManualTuneReaderMemoryBasics.TotalMemory.IsValueWritable must be false", _TotalMemory);
            if(_MemoryMode.IsValueWritable) throw new ParameterException("IManualTuneReaderMemoryBasics.MemoryMode.IsValueWritable must be false", _MemoryMode);
            
            // The four actual voltages are optional; a null field skips both its writability check
            // and its input check below.
            if(_ActualCpuVoltage != null && _ActualCpuVoltage.IsValueWritable) throw new ParameterException("IManualTune.Summary.ActualCpuVoltage.IsValueWritable must be false.", _ActualCpuVoltage);
            if(_ActualMchVoltage != null && _ActualMchVoltage.IsValueWritable) throw new ParameterException("IManualTune.Summary.ActualMchVoltage.IsValueWritable must be false.", _ActualMchVoltage);
            if(_ActualIohVoltage != null && _ActualIohVoltage.IsValueWritable) throw new ParameterException("IManualTune.Summary.ActualIohVoltage.IsValueWritable must be false.", _ActualIohVoltage);
            if(_ActualMemoryVoltage != null && _ActualMemoryVoltage.IsValueWritable) throw new ParameterException("IManualTune.Summary.ActualMemoryVoltage.IsValueWritable must be false.", _ActualMemoryVoltage);

            // Values read back from the system may not be registered as inputs, whether or not a
            // reboot is needed.
            if (_IsInputParameter(_TotalMemory)) throw new ParameterException("IManualTuneReaderMemoryBasics.TotalMemory must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _TotalMemory);
            if (_IsInputParameter(_MemoryMode)) throw new ParameterException("IManualTuneReaderMemoryBasics.MemoryMode must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _MemoryMode);

            if (_ActualCpuVoltage != null && _IsInputParameter(_ActualCpuVoltage)) throw new ParameterException("IManualTune.Summary.ActualCpuVoltage must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _ActualCpuVoltage);
            if (_ActualMchVoltage != null && _IsInputParameter(_ActualMchVoltage)) throw new ParameterException("IManualTune.Summary.ActualMchVoltage must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _ActualMchVoltage);
            if (_ActualIohVoltage != null && _IsInputParameter(_ActualIohVoltage)) throw new ParameterException("IManualTune.Summary.ActualIohVoltage must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _ActualIohVoltage);
            if (_ActualMemoryVoltage != null && _IsInputParameter(_ActualMemoryVoltage)) throw new ParameterException("IManualTune.Summary.ActualMemoryVoltage must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _ActualMemoryVoltage);

            // Memory topology and the measured CPU, bus, memory, QPI and uncore speeds are held to
            // the same rule.
            if (_IsInputParameter(_NumMemoryBanks)) throw new ParameterException("IManualTune.MemoryTiming.NumMemoryBanks must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _NumMemoryBanks);
            if (_IsInputParameter(_SlotsPerBank)) throw new ParameterException("IManualTune.MemoryTiming.SlotsPerBank must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _SlotsPerBank);
            if (_IsInputParameter(_CpuSpeed)) throw new ParameterException("IManualTune.MemoryTiming.CpuSpeed must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _CpuSpeed);
            if (_IsInputParameter(_SystemBusSpeed)) throw new ParameterException("IManualTune.MemoryTiming.SystemBusSpeed must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _SystemBusSpeed);
            if (_IsInputParameter(_SystemMemoryMhz)) throw new ParameterException("IManualTune.MemoryTiming.SystemMemoryMhz must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _SystemMemoryMhz);
            if (_IsInputParameter(_QpiSpeed)) throw new ParameterException("IManualTune.MemoryTiming.QpiSpeed must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _QpiSpeed);
            if (_IsInputParameter(_UncoreSpeed)) throw new ParameterException("IManualTune.MemoryTiming.UncoreSpeed must not be used with IManualTune.AddParameterAsRequiresReboot or IManualTune.AddParameterAsNoRebootRequired.", _UncoreSpeed);
        
            // From here each call pairs a parameter with the feature it belongs to, a flag, and a
            // path-like name for that parameter.
            _EnforceInputHandled(ManualTuneFeatures.ThermalControl, _ThermalControlMode, true, "IManualTuneThermals.Thermals.Mode");

            // Each QST fan controller has its duty-cycle limits checked under the
            // QstThermalControl feature.
            foreach (IManualTuneThermalsQstFanController controller in _QstFanControllers)
            {
                _EnforceInputHandled(ManualTuneFeatures.QstThermalControl, controller.MaxDutyCycle, true, "IManualTuneThermals.Thermals.QstAuto.FanControllers.MaxDutyCycle");
                _EnforceInputHandled(ManualTuneFeatures.QstThermalControl, controller.MinDutyCycle, true, "IManualTuneThermals.Thermals.QstAuto.FanControllers.MinDutyCycle");
                

                // The first pass adds up the byte Value of every weight on this controller. For
                // example, weights 30 and 70 give 100. If all weights are 0, or there are none,
                // the sum stays 0f.
                float weight_normalizer = 0f;
                foreach (IManualTuneThermalsQstTempResponseUnit unit in controller.TempResponseUnitWeights.Keys)
                {
                    weight_normalizer += controller.TempResponseUnitWeights[unit].Value;
                }
                // The second pass walks the same keys. Weight checks run only when the sum is
                // nonzero, so an all-zero set of weights is never checked. Each unit's TargetTemp
                // is always checked, and its AllOnTemp only when present. A unit shared by two
                // controllers is visited once per controller.
                foreach (IManualTuneThermalsQstTempResponseUnit unit in controller.TempResponseUnitWeights.Keys)
                {
                    // The flag is true only when the weight's Minimum equals its Maximum. For
                    // example, a weight ranging 0 to 100 passes false, while a weight fixed at
                    // 50..50 passes true.
                    if(weight_normalizer != 0f)
                        _EnforceInputHandled(ManualTuneFeatures.QstThermalControl, controller.TempResponseUnitWeights[unit], controller.TempResponseUnitWeights[unit].Minimum == controller.TempResponseUnitWeights[unit].Maximum, "IManualTuneThermals.Thermals.QstAuto.FanControllers.TempResponseUnitWeights[" + unit.Usage.Value.ToString() + "]");
                    _EnforceInputHandled(ManualTuneFeatures.QstThermalControl, unit.TargetTemp, true, "IManualTuneThermals.Thermals.QstAuto.TempResponseUnits[" + unit.Usage.Value.ToString() + "].TargetTemp");
                    if (unit.AllOnTemp != null)
                        _EnforceInputHandled(ManualTuneFeatures.QstThermalControl, unit.AllOnTemp, true, "IManualTuneThermals.Thermals.QstAuto.TempResponseUnits");
                }
            }
            
            // Zones are keyed by sensor usage, and that key is written into the name of each
            // zone's MinTemp and TempRange.
            foreach (TempUsagesSensors temp_usage in _Zones.Keys)
            {
                _EnforceInputHandled(ManualTuneFeatures.Heceta6ThermalControl, _Zones[temp_usage].MinTemp, true, "IManualTuneThermals.Thermals.Zones[" + temp_usage.ToString() + "].MinTemp");
                _EnforceInputHandled(ManualTuneFeatures.Heceta6ThermalControl, _Zones[temp_usage].TempRange, true, "IManualTuneThermals.Thermals.Zones[" + temp_usage.ToString() + "].TempRange");
            }

            // Only MinDutyCycleAtMinTemp is checked for each Heceta controller here.
            foreach (IManualTuneThermalsHecetaFanController controller in _HecetaFanControllers)
            {
                _EnforceInputHandled(ManualTuneFeatures.Heceta6ThermalControl, controller.MinDutyCycleAtMinTemp, true, "IManualTuneThermals.Thermals.HecetaAuto.FanControllers.MinDutyCycleAtMinTemp");
            }

            // Each manual controller has just its fixed DutyCycle, under the ManualThermalControl
            // feature.
            foreach (IManualTuneThermalsManualDutyCycleFanController controller in _ManualFanControllers)
            {
                _EnforceInputHandled(ManualTuneFeatures.ManualThermalControl, controller.DutyCycle, true, "IManualTuneThermals.Thermals.ManualThermalControl.DutyCycle");
            }

            // Each processor clock, voltage and turbo parameter has its own feature flag, so each
            // one is judged on its own.
            _EnforceInputHandled(ManualTuneFeatures.CpuVoltage, _CpuVoltage, true, "IManualTuneProcessor.CpuVoltage");
            _EnforceInputHandled(ManualTuneFeatures.FourCoreMaxTurboRatio, _FourCoreMaxTurboRatio, true, "IManualTuneProcessor.FourCoreMaxTurboRatio");
            _EnforceInputHandled(ManualTuneFeatures.FsbVoltage, _FsbVoltage, true, "IManualTuneProcessor.FsbVoltage");
            _EnforceInputHandled(ManualTuneFeatures.HostClockFrequency, _HostClockFrequency, true, "IManualTuneProcessor.HostClockFrequency");
            _EnforceInputHandled(ManualTuneFeatures.IchVoltage, _IchVoltage, true, "IManualTuneProcessor.IchVoltage");
            _EnforceInputHandled(ManualTuneFeatures.IohVoltage, _IohVoltage, true, "IManualTuneProcessor.IohVoltage");
            _EnforceInputHandled(ManualTuneFeatures.MchVoltage, _MchVoltage, true, "IManualTuneProcessor.MchVoltage");
            _EnforceInputHandled(ManualTuneFeatures.Multiplier, _Multiplier, true, "IManualTuneProcessor.Multiplier");
            _EnforceInputHandled(ManualTuneFeatures.OneCoreMaxTurboRatio, _OneCoreMaxTurboRatio, true, "IManualTuneProcessor.OneCoreMaxTurboRatio");
            _EnforceInputHandled(ManualTuneFeatures.PllSwitch, _PllSwitch, true, "IManualTuneProcessor.PllSwitch");
            _EnforceInputHandled(ManualTuneFeatures.QpiMultiplier, _QpiMultiplier, true, "IManualTuneProcessor.QpiMultiplier");
            _EnforceInputHandled(ManualTuneFeatures.ThreeCoreMaxTurboRatio, _ThreeCoreMaxTurboRatio, true, "IManualTuneProcess.ThreeCoreMaxTurboRatio");
            _EnforceInputHandled(ManualTuneFeatures.TurboCurrentLimiter, _TurboCurrentLimiter, true, "IManualTuneProcessor.TurboCurrentLimiter");
            _EnforceInputHandled(ManualTuneFeatures.TurboCurrentMax, _TurboCurrentMax, true, "IManualTuneProcessor.TurboCurrentMax");
            _EnforceInputHandled(ManualTuneFeatures.TurboModeEnable, _TurboModeEnable, true, "IManualTuneProcessor.TurboModeEnable");
            _EnforceInputHandled(ManualTuneFeatures.TurboPowerMax, _TurboPowerMax, true, "IManualTuneProcessor.TurboPowerMax");
            _EnforceInputHandled(ManualTuneFeatures.TwoCoreMaxTurboRatio, _TwoCoreMaxTurboRatio, true, "IManualTuneProcessor.TwoCoreMaxTurboRatio");
            _EnforceInputHandled(ManualTuneFeatures.UncoreMultiplier, _UncoreMultiplier, true, "IManualTuneProcessor.UncoreMultiplier");
            _EnforceInputHandled(ManualTuneFeatures.UncoreVoltage, _UncoreVoltage, true, "IManualTuneProcessor.UncoreVoltage");
            _EnforceInputHandled(ManualTuneFeatures.QpiVoltage, _QpiVoltage, true, "IManualTuneProcessor.QpiVoltage");
            _EnforceInputHandled(ManualTuneFeatures.PchVoltage, _PchVoltage, true, "IManualTuneProcessor.PchVoltage");
            _EnforceInputHandled(ManualTuneFeatures.EISTEnable, _EISTEnable, true, "IManualtuneProcessor.EISTEnable");
            
            // Reference and memory frequency are checked here, before the per-stick checks.
            _EnforceInputHandled(ManualTuneFeatures.ReferenceFrequencyMhz, _ReferenceFrequency, true, "IManualTuneMemoryBasics.ReferenceFrequencyMhz");
            _EnforceInputHandled(ManualTuneFeatures.MemoryFrequencyMhz, _MemoryFrequency, true, "IManualTuneMemoryBasics.MemoryFrequencyMhz");

            // Memory sticks go through an overload that takes the stick itself and a name, with no
            // feature flag.
            foreach (IMemoryStick ms in _MemorySticks)
            {
                _EnforceInputHandled(ms, "IManualTuneMemoryTiming.MemorySticks");
            }

            _EnforceInputHandled(ManualTuneFeatures.MemoryVoltage, _MemoryVoltage, true, "IManualTuneMemoryBasics.MemoryVoltage");
            _EnforceInputHandled(ManualTuneFeatures.MemoryFrequencyMhz, _MemoryFrequency, true, "IManualTuneMemoryBasics.MemoryFrequencyMhz");
            // System memory timing goes through an overload that takes the timing object, the flag
            // and a name, with no feature.
            _EnforceInputHandled(_SystemMemoryTiming, true, "IManualTuneMemoryTiming.SystemMemoryTiming");

            _EnforceInputHandled(ManualTuneFeatures.PcieFrequency, _PcieFrequency, true, "IManualTuneBus.PcieFrequency");
            _EnforceInputHandled(ManualTuneFeatures.PciFrequency, _PciFrequency, true, "IManualTuneBus.PciFrequency");

            // Reached only when every check above passed without throwing.
            m_IsInitialized = true;
        }

        /// <summary>
        /// Base class for thermal sub-objects. MarshalByRefObject lets instances be used by
        /// reference across application domains. m_Parameters must list every parameter a subclass
        /// owns, because GetParameters and SetToReadOnly see only that list.
        /// </summary>
        private class ThermalData : MarshalByRefObject,
            IManualTuneProperty, IManualTuneInputProperty, IManualTuneReaderProperty
        {
            /// <summary>
            /// Protected so subclasses add their own parameters, normally in the constructor.
            /// </summary>
            protected List<IParameter> m_Parameters = new List<IParameter>();
            public ReadOnlyCollection<IParameterReader> GetParameters()
            {
                // Converts m_Parameters to the reader type and wraps the result read-only, so
                // callers see readers rather than the writable list.
                return TypeHelperFunctions.CopyCollection<IParameterReader, IParameter>(m_Parameters).AsReadOnly();
            }

            /// <summary>
            /// Passing true makes every listed parameter non-writable, and false makes them
            /// writable again. The foreach casts each reader back to IParameter, which holds
            /// because every element comes from m_Parameters.
            /// </summary>
            public void SetToReadOnly(bool is_read_only)
            {
                foreach(IParameter parameter in GetParameters())
                {
                    parameter.IsValueWritable = !is_read_only;
                }
            }
        }
        /// <summary>
        /// One temperature response unit: a sensor usage, a target temperature and an optional
        /// all-on temperature. Both temperatures share one allowed range.
        /// </summary>
        private class QstTempResponseUnit : ThermalData,
            IManualTuneThermalsQstTempResponseUnit,
            IManualTuneThermalsInputQstTempResponseUnit,
            IManualTuneThermalsReaderQstTempResponseUnit,
            ICloneable
        {
            private IParameter<TempUsagesSensors> m_Usage;
            private IParameterContinuousNumeric<float> m_TargetTemp;
            /// <summary>
            /// Null when the constructor got no all_on_temp, so callers must test it before use, as
            /// CheckInitialization and Clone do.
            /// </summary>
            private IParameterContinuousNumeric<float> m_AllOnTemp;

            /// <summary>
            /// The same three fields are exposed under the full, input and reader interfaces, each
            /// typed to the matching parameter view.
            /// </summary>
            IParameter<TempUsagesSensors> IManualTuneThermalsQstTempResponseUnit.Usage { get { return m_Usage; } }
            IParameterContinuousNumeric<float> IManualTuneThermalsQstTempResponseUnit.TargetTemp { get { return m_TargetTemp; } }
            IParameterContinuousNumeric<float> IManualTuneThermalsQstTempResponseUnit.AllOnTemp { get { return m_AllOnTemp; } }

            IParameterInput<TempUsagesSensors> IManualTuneThermalsInputQstTempResponseUnit.Usage { get { return m_Usage; } }
            IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstTempResponseUnit.TargetTemp { get { return m_TargetTemp; } }
            IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstTempResponseUnit.AllOnTemp { get { return m_AllOnTemp; } }
            
            /// <summary>
            /// Copying is done by PerfTuneCopy; require_writable is passed through unchanged.
            /// </summary>
            void IManualTuneThermalsInputQstTempResponseUnit.CopyInputFrom(IManualTuneThermalsReaderQstTempResponseUnit settings, bool require_writable)
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }

            /// <summary>
            /// Resets only the two temperatures; Usage identifies the unit and is left as it is.
            /// </summary>
            void IManualTuneThermalsInputQstTempResponseUnit.ResetProposedValue(ResetOperations reset_op)
            {
                _ResetInputParameterProposedValue(((IManualTuneThermalsQstTempResponseUnit)this).AllOnTemp, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneThermalsQstTempResponseUnit)this).TargetTemp, reset_op);
            }
           
            /// <summary>
            /// Same order as the input version, but through the helper for full-control parameters.
            /// </summary>
            void IManualTuneThermalsQstTempResponseUnit.ResetProposedValue(ResetOperations reset_op)
            {
                _ResetParameterProposedValue(((IManualTuneThermalsQstTempResponseUnit)this).AllOnTemp, reset_op);
                _ResetParameterProposedValue(((IManualTuneThermalsQstTempResponseUnit)this).TargetTemp, reset_op);
            }

            IParameterReader<TempUsagesSensors> IManualTuneThermalsReaderQstTempResponseUnit.Usage { get { return m_Usage; } }
            IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstTempResponseUnit.TargetTemp { get { return m_TargetTemp; } }
            IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstTempResponseUnit.AllOnTemp { get { return m_AllOnTemp; } }

            public object Clone()
            {
                // The constructor is called only to get an instance. Its freshly made parameters
                // are replaced by clones of this unit's parameters on the next lines.
                QstTempResponseUnit clone = new QstTempResponseUnit(m_Usage.Value, m_TargetTemp.Value, m_TargetTemp.Minimum, m_TargetTemp.Maximum, (m_AllOnTemp != null)?(m_AllOnTemp.Value): null);
                clone.m_Usage = (IParameter<TempUsagesSensors>)m_Usage.Clone();
                clone.m_TargetTemp = (IParameterContinuousNumeric<float>)m_TargetTemp.Clone();
                if (m_AllOnTemp != null)
                    clone.m_AllOnTemp = (IParameterContinuousNumeric<float>)m_AllOnTemp.Clone();

                // The constructor already put its own parameters in m_Parameters. Clearing and
                // re-adding keeps the list pointing at the cloned objects, so GetParameters and
                // SetToReadOnly on the clone act on the parameters the clone exposes. The order
                // (Usage, TargetTemp, AllOnTemp) is the same as in the constructor.
                clone.m_Parameters.Clear();
                clone.m_Parameters.Add(clone.m_Usage);
                clone.m_Parameters.Add(clone.m_TargetTemp);
                if (clone.m_AllOnTemp != null)
                    clone.m_Parameters.Add(clone.m_AllOnTemp);

                return clone;
            }
            /// <summary>
            /// temp_range_min and temp_range_max bound both temperatures. For example, (usage, 60,
            /// 30, 90, null) creates Usage and a TargetTemp of 60 in 30..90, leaves m_AllOnTemp
            /// null, and puts two entries in m_Parameters.
            /// </summary>
            public QstTempResponseUnit(TempUsagesSensors temp_usage, float temp_target, float temp_range_min, float temp_range_max, float? all_on_temp)
            {
                // Usage is a plain parameter with no range, set straight after it is created.
                m_Usage = GenericParameters.Implementation.ParameterFactory.CreateSimple<TempUsagesSensors>();
                m_Usage.Value = temp_usage;
                m_Parameters.Add(m_Usage);

                m_TargetTemp = GenericParameters.Implementation.ParameterFactory.CreateContinuousNumeric<float>(temp_target, temp_range_min, temp_range_max);
                m_Parameters.Add(m_TargetTemp);

                // The all-on parameter is created and listed only when a value is given.
                if (all_on_temp.HasValue)
                {
                    m_AllOnTemp = GenericParameters.Implementation.ParameterFactory.CreateContinuousNumeric<float>(all_on_temp.Value, temp_range_min, temp_range_max);
                    m_Parameters.Add(m_AllOnTemp);
                }
            }
        }
        private partial class QstFanController : ThermalData,
            IManualTuneThermalsQstFanController,
            IManualTuneThermalsInputQstFanController,
            IManualTuneThermalsReaderQstFanController, 
            ICloneable
        {   
            private List<FanUsages> m_FanUsages;
            /// <summary>
            /// Minimum and maximum duty cycle of the fan; CheckInitialization checks both under
            /// QstThermalControl.
            /// </summary>
            private IParameterContinuousNumeric<float> m_MinDutyCycle;
            private IParameterContinuousNumeric<float> m_MaxDutyCycle;
            /// <summary>
            /// m_OffMode and m_OnDutyCycle are exposed and reset together with the duty-cycle
            /// limits.
            /// </summary>
            private IParameter<bool> m_OffMode;
            private IParameterContinuousNumeric<float> m_OnDutyCycle;
            /// <summary>
            /// Maps each temperature response unit to its byte weight parameter.
            /// CheckInitialization sums these weights to decide whether to check them.
            /// </summary>
            private Dictionary<IManualTuneThermalsQstTempResponseUnit, IParameterContinuousNumeric<byte>> m_TruWeights;

            /// <summary>
            /// Each field is exposed through an explicit interface member; the dictionary is handed
            /// out directly, not copied.
            /// </summary>
            IParameterContinuousNumeric<float> IManualTuneThermalsQstFanController.MinDutyCycle { get { return m_MinDutyCycle; } }
            IParameterContinuousNumeric<float> IManualTuneThermalsQstFanController.MaxDutyCycle { get { return m_MaxDutyCycle; } }
            
            IParameter<bool> IManualTuneThermalsQstFanController.OffMode { get { return m_OffMode; } }
            IParameterContinuousNumeric<float> IManualTuneThermalsQstFanController.OnDutyCycle { get { return m_OnDutyCycle; } }

            IDictionary<IManualTuneThermalsQstTempResponseUnit, IParameterContinuousNumeric<byte>> IManualTuneThermalsQstFanController.TempResponseUnitWeights { get { return m_TruWeights; } }

            /// <summary>
            /// Resets the four duty parameters, then the proposed values of each response unit,
            /// then each weight.
            /// </summary>
            void IManualTuneThermalsInputQstFanController.ResetProposedValue(ResetOperations reset_op)
            {
                _ResetInputParameterProposedValue(((IManualTuneThermalsQstFanController)this).MaxDutyCycle, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneThermalsQstFanController)this).MinDutyCycle, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneThermalsQstFanController)this).OffMode, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneThermalsQstFanController)this).OnDutyCycle, reset_op);
                foreach(IManualTuneThermalsInputQstTempResponseUnit unit in ((IManualTuneThermalsInputQstFanController)this).TemperatureResponseUnits.Values)
                {
                    // Null entries in TemperatureResponseUnits are skipped.
                    if (unit != null)
                        unit.ResetProposedValue(reset_op);
                }
                foreach(IParameterInputContinuousNumeric<byte> param in ((IManualTuneThermalsInputQstFanController)this).TempResponseUnitWeights.Values)
                {
                    // Each weight is cast back to IParameter for the reset helper; this holds
                    // because the dictionary stores IParameterContinuousNumeric<byte> values.
                    _ResetInputParameterProposedValue((IParameter)param, reset_op);
                }
            }
        }
    }
}
