/*
 * Exposes one ManualTune object's processor and thermal settings through several explicit
 * interface views: read-only reader interfaces, input interfaces and full-control interfaces. Each
 * view's property returns the same backing field, such as _Multiplier, typed as that view's
 * parameter interface, or null when m_DisabledFeatures marks the feature off, so callers must
 * null-check each parameter they use. The thermal sub-sections QstAuto, HecetaAuto and
 * ManualThermalControl return this same object cast to the matching sub-interface, so they share
 * its fields and its lock. Bulk operations, resetting proposed values and copying input from
 * another settings object, run under this object's writer lock.
 */
using System.Collections.Generic;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.Profile;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.Utilities;

namespace Intel.PerfTune.Implementation
{
    internal partial class ManualTune : IManualTune
    {
        #region Processor Reader

        /// <summary>
        /// Reader view of the uncore multiplier: it returns the same _UncoreMultiplier object as
        /// the input view further down, typed here as IParameterReaderDiscrete, and makes no copy.
        /// </summary>
        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.UncoreMultiplier
        {
            get
            {
                // A disabled feature yields null rather than an exception. Most getters in this
                // file use this check-then-return pattern keyed by their own ManualTuneFeatures
                // member; Sensors and FanSpeeds have no such check.
                if (m_DisabledFeatures[ManualTuneFeatures.UncoreMultiplier])
                    return null;
                return this._UncoreMultiplier;
            }
        }

        /// <summary>
        /// Reader view of _Multiplier, gated by its own flag, so disabling the uncore multiplier
        /// above does not hide this one.
        /// </summary>
        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.Multiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.Multiplier])
                    return null;
                return this._Multiplier;
            }
        }

        /// <summary>
        /// Reader view of the host clock frequency parameter; null when that feature is disabled.
        /// </summary>
        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.HostClockFrequency
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.HostClockFrequency])
                    return null;
                return this._HostClockFrequency;
            }
        }

        /// <summary>
        /// The voltage readers from here to PchVoltage each have a separate feature flag, so any
        /// subset of them can be hidden independently.
        /// </summary>
        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.CpuVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.CpuVoltage])
                    return null;
                return this._CpuVoltage;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.FsbVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.FsbVoltage])
                    return null;
                return this._FsbVoltage;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.MchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MchVoltage])
                    return null;
                return this._MchVoltage;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.IchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.IchVoltage])
                    return null;
                return this._IchVoltage;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.PchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PchVoltage])
                    return null;
                return this._PchVoltage;
            }
        }

        /// <summary>
        /// Unlike the float parameters above, this reader is typed over bool.
        /// </summary>
        IParameterReaderDiscrete<bool> IManualTuneReaderProcessor.EISTEnable
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.EISTEnable])
                    return null;
                return this._EISTEnable;
            }
        }

        /// <summary>
        /// Resets the proposed value of 22 processor parameters in one writer-locked pass, so no
        /// reader can observe a partly reset set. Each parameter is fetched through the
        /// IManualTuneProcessor view rather than the input view and passed to
        /// _ResetInputParameterProposedValue together with the same reset_op.
        /// </summary>
        void IManualTuneInputProcessor.ResetProposedValue(ResetOperations reset_op)
        {
            // The lock is taken before the try so the finally only releases a lock that was
            // actually acquired; int.MaxValue milliseconds is 2,147,483,647 ms, about 24.9 days of
            // waiting at most.
            this.AcquireWriterLock(int.MaxValue);
            try
            {
                // Every call receives the same reset_op, so one reset operation applies uniformly
                // to all 22 parameters in the order listed.
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).CpuVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).FsbVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).HostClockFrequency, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).IchVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).MchVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).Multiplier, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).TurboModeEnable, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).TurboCurrentMax, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).TurboPowerMax, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).TurboCurrentLimiter, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).OneCoreMaxTurboRatio, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).TwoCoreMaxTurboRatio, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).ThreeCoreMaxTurboRatio, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).FourCoreMaxTurboRatio, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).UncoreVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).QpiVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).IohVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).PllSwitch, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).QpiMultiplier, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).UncoreMultiplier, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).PchVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneProcessor)this).EISTEnable, reset_op);
            }
            finally
            {
                // Runs even if one of the reset helpers throws, so a failed reset does not leave
                // the writer lock held and block later readers and writers.
                this.ReleaseWriterLock();
            }
        }


        /// <summary>
        /// Full-control counterpart of the input reset above: the same 22 parameters in the same
        /// order, but each is handed to _ResetParameterProposedValue. When a parameter is added to
        /// one list, the other needs the same entry to keep both resets covering the same set.
        /// </summary>
        void IManualTuneProcessor.ResetProposedValue(ResetOperations reset_op)
        {
            // Same locking scheme as the input reset: acquire before the try, release in the
            // finally.
            this.AcquireWriterLock(int.MaxValue);
            try
            {
                _ResetParameterProposedValue(((IManualTuneProcessor)this).CpuVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).FsbVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).HostClockFrequency, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).IchVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).MchVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).Multiplier, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).TurboModeEnable, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).TurboCurrentMax, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).TurboPowerMax, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).TurboCurrentLimiter, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).OneCoreMaxTurboRatio, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).TwoCoreMaxTurboRatio, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).ThreeCoreMaxTurboRatio, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).FourCoreMaxTurboRatio, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).UncoreVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).QpiVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).IohVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).PllSwitch, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).QpiMultiplier, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).UncoreMultiplier, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).PchVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneProcessor)this).EISTEnable, reset_op);
            }
            finally
            {
                this.ReleaseWriterLock();
            }
        }

        #endregion

        #region Input

        /// <summary>
        /// Input views return the same backing objects as the reader views, typed as
        /// IParameterInputDiscrete instead of the reader interface.
        /// </summary>
        IParameterInputDiscrete<bool> IManualTuneInputProcessor.TurboModeEnable
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboModeEnable])
                    return null;
                return this._TurboModeEnable;
            }
        }

        /// <summary>
        /// Turbo current and power limits are float parameters, while the turbo mode and
        /// current-limiter switches are bool.
        /// </summary>
        IParameterInputDiscrete<float> IManualTuneInputProcessor.TurboCurrentMax
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboCurrentMax])
                    return null;
                return this._TurboCurrentMax;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.TurboPowerMax
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboPowerMax])
                    return null;
                return this._TurboPowerMax;
            }
        }

        /// <summary>
        /// Bool parameter; null when TurboCurrentLimiter is disabled.
        /// </summary>
        IParameterInputDiscrete<bool> IManualTuneInputProcessor.TurboCurrentLimiter
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboCurrentLimiter])
                    return null;
                return this._TurboCurrentLimiter;
            }
        }

        /// <summary>
        /// Each of the four per-core turbo ratios has its own feature flag, so for example the
        /// three- and four-core ratios can be disabled while the one- and two-core ratios stay
        /// available.
        /// </summary>
        IParameterInputDiscrete<float> IManualTuneInputProcessor.OneCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.OneCoreMaxTurboRatio])
                    return null;
                return this._OneCoreMaxTurboRatio;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.TwoCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TwoCoreMaxTurboRatio])
                    return null;
                return this._TwoCoreMaxTurboRatio;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.ThreeCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ThreeCoreMaxTurboRatio])
                    return null;
                return this._ThreeCoreMaxTurboRatio;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.FourCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.FourCoreMaxTurboRatio])
                    return null;
                return this._FourCoreMaxTurboRatio;
            }
        }

        /// <summary>
        /// Uncore, QPI and IOH voltages appear here only as input views; the reader region above
        /// holds no getters for them.
        /// </summary>
        IParameterInputDiscrete<float> IManualTuneInputProcessor.UncoreVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.UncoreVoltage])
                    return null;
                return this._UncoreVoltage;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.QpiVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QpiVoltage])
                    return null;
                return this._QpiVoltage;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.IohVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.IohVoltage])
                    return null;
                return this._IohVoltage;
            }
        }

        /// <summary>
        /// Bool switch parameter, gated by its own PllSwitch flag.
        /// </summary>
        IParameterInputDiscrete<bool> IManualTuneInputProcessor.PllSwitch
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PllSwitch])
                    return null;
                return this._PllSwitch;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.QpiMultiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QpiMultiplier])
                    return null;
                return this._QpiMultiplier;
            }
        }

        /// <summary>
        /// Returns the same _UncoreMultiplier instance as the reader view, so changes made through
        /// this reference act on the object that reader callers see.
        /// </summary>
        IParameterInputDiscrete<float> IManualTuneInputProcessor.UncoreMultiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.UncoreMultiplier])
                    return null;
                return this._UncoreMultiplier;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.Multiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.Multiplier])
                    return null;
                return this._Multiplier;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.HostClockFrequency
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.HostClockFrequency])
                    return null;
                return this._HostClockFrequency;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.CpuVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.CpuVoltage])
                    return null;
                return this._CpuVoltage;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.FsbVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.FsbVoltage])
                    return null;
                return this._FsbVoltage;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.MchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MchVoltage])
                    return null;
                return this._MchVoltage;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.IchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.IchVoltage])
                    return null;
                return this._IchVoltage;
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputProcessor.PchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PchVoltage])
                    return null;
                return this._PchVoltage;
            }
        }

        IParameterInputDiscrete<bool> IManualTuneInputProcessor.EISTEnable
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.EISTEnable])
                    return null;
                return this._EISTEnable;
            }
        }

        /// <summary>
        /// Copies input values from another processor settings source into this object. If the
        /// source is itself an IManualTune, its reader lock is held for the whole copy so it cannot
        /// change mid-copy; any other IManualTuneReaderProcessor implementation is read without
        /// taking a lock on it.
        /// </summary>
        void IManualTuneInputProcessor.CopyInputFrom(IManualTuneReaderProcessor settings, bool require_writable)
        {
            // The as cast yields null instead of throwing when settings is not an IManualTune or
            // is null, and that null is what selects the path that does not lock the source.
            IManualTune fctr = settings as IManualTune;
            // This object's writer lock is taken first and the source's reader lock second; the
            // finally releases them in the reverse order.
            this.AcquireWriterLock(int.MaxValue);
            if (fctr != null)
                fctr.AcquireReaderLock(int.MaxValue);
            try
            {
                // require_writable is passed through unchanged, and which values are copied under
                // it is decided inside PerfTuneCopy.CopyInputFrom.
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                // Released only when it was acquired above, which the same null test guarantees.
                if (fctr != null)
                    fctr.ReleaseReaderLock();
                this.ReleaseWriterLock();
            }
        }
        #endregion

        #region FullControl


        /// <summary>
        /// Full-control view of the thermal control mode, sharing _ThermalControlMode with the
        /// input and reader views below.
        /// </summary>
        IParameterDiscrete<ThermalControlMode> IManualTuneThermals.Mode
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ThermalControlMode])
                    return null;
                return this._ThermalControlMode;
            }
        }

        /// <summary>
        /// Returns this object, not a separate instance: ManualTune itself implements
        /// IManualTuneThermalsQst, so the sub-section shares all state and locking with its parent.
        /// A disabled QstAuto feature hides the whole sub-section as null.
        /// </summary>
        IManualTuneThermalsQst IManualTuneThermals.QstAuto
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QstAuto])
                    return null;
                return this;
            }
        }

        /// <summary>
        /// Same pattern as QstAuto: this object viewed as its Heceta sub-interface, or null when
        /// that feature is disabled.
        /// </summary>
        IManualTuneThermalsHeceta IManualTuneThermals.HecetaAuto
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.HecetaAuto])
                    return null;
                return this;
            }
        }

        /// <summary>
        /// This object viewed as its manual duty-cycle sub-interface, or null when
        /// ManualThermalControl is disabled.
        /// </summary>
        IManualTuneThermalsManualDutyCycle IManualTuneThermals.ManualThermalControl
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ManualThermalControl])
                    return null;
                return this;
            }
        }

        /// <summary>
        /// Returns the m_TempUsageMeters dictionary itself, with no feature check and no copy, so
        /// keys a caller adds or removes change this object's own sensor map.
        /// </summary>
        IDictionary<TempUsagesSensors, IMeter<float>> IManualTuneThermals.Sensors
        {
            get
            {
                return m_TempUsageMeters;
            }
        }

        /// <summary>
        /// Same as Sensors but for fan meters typed over int; the m_FanSpeedMeters dictionary
        /// itself is returned.
        /// </summary>
        IDictionary<FanUsages, IMeter<int>> IManualTuneThermals.FanSpeeds
        {
            get
            {
                return m_FanSpeedMeters;
            }
        }

        /// <summary>
        /// Bool full-control parameter for processor thermal throttling, null when that feature is
        /// disabled.
        /// </summary>
        IParameterDiscrete<bool> IManualTuneThermals.ProcessorThermalThrottling
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ProcessorThermalThrottling])
                    return null;
                return this._ProcessorThermalThrottling;
            }
        }

        /// <summary>
        /// Gated by the PprocessorThermalThrottle key, the same key under which
        /// InitializeProcThrottleMeter stores its meter.
        /// </summary>
        IMeter<float> IManualTuneThermals.ProcessorThermalThrottleMonitor
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PprocessorThermalThrottle])
                    return null;
                return this._ProcessorThermalThrottleMonitor;
            }
        }

        /// <summary>
        /// Builds the processor throttle meter: normalMax and dangerHigh are the only
        /// caller-supplied values, and each other constructor argument is a fixed constant between
        /// 0 and 100. For example, normalMax 70 and dangerHigh 90 produce a meter whose fixed
        /// bounds stay 0 and 100 with those two thresholds passed in.
        /// </summary>
        void IManualTuneThermals.InitializeProcThrottleMeter(float normalMax, float dangerHigh)
        {
            Meter<float> meter_thottle = null;

            // Processor Throttle Meter has max of 100 for scaling
            meter_thottle = new Meter<float>(Intel.PerfTune.Implementation.Properties.Resources.MeterTypeString_ProcessorThrottleMeter,
                0.0F, 0.0F, 100.0F, 0.0F, normalMax, 0.0F, dangerHigh);

            // The method returns nothing, so m_CopyByRefStuff, under the PprocessorThermalThrottle
            // key, is where the new meter is kept.
            m_CopyByRefStuff.Add(ManualTuneFeatures.PprocessorThermalThrottle, meter_thottle);
        }

        /// <summary>
        /// The four lock methods forward straight to m_LockRW with the caller's timeout, so unlike
        /// the bulk methods in this file no int.MaxValue default is applied. Each acquire has to be
        /// paired with the matching release.
        /// </summary>
        void IManualTuneThermals.AcquireReaderLock(int millisecond_timeout)
        {
            this.m_LockRW.AcquireReaderLock(millisecond_timeout);
        }

        void IManualTuneThermals.ReleaseReaderLock()
        {
            this.m_LockRW.ReleaseReaderLock();
        }

        void IManualTuneThermals.AcquireWriterLock(int millisecond_timeout)
        {
            this.m_LockRW.AcquireWriterLock(millisecond_timeout);
        }

        void IManualTuneThermals.ReleaseWriterLock()
        {
            this.m_LockRW.ReleaseWriterLock();
        }
        #endregion

        #region Thermals (IManualTuneThermals) Implementation

        /// <summary>
        /// Resets the thermal mode, then each enabled sub-section in turn (manual duty cycle,
        /// Heceta, QST), all under one writer lock. Because each sub-section getter returns this,
        /// the nested ResetProposedValue calls run on this same object's own sub-interface
        /// implementations while the lock is still held.
        /// </summary>
        void IManualTuneInputThermals.ResetProposedValue(ResetOperations reset_op)
        {
            // A local typed as the input thermals interface, so HecetaAuto and QstAuto below
            // resolve to the input-view explicit implementations without repeated casts.
            IManualTuneInputThermals my_input_thermals = this;
            this.AcquireWriterLock(int.MaxValue);
            try
            {
                // Mode is reset first and unconditionally; if its feature is disabled,
                // _ResetInputParameterProposedValue receives null.
                _ResetInputParameterProposedValue(((IManualTuneThermals)this).Mode, reset_op);
                // Null here means the manual duty-cycle feature is disabled, so that sub-section
                // is skipped rather than reset. The call itself goes through the full-control
                // getter cast to the input duty-cycle interface; both getters return this when the
                // feature is enabled.
                if (((IManualTuneInputThermals)this).ManualThermalControl != null)
                    ((IManualTuneThermalsInputManualDutyCycle)((IManualTuneThermals)this).ManualThermalControl).ResetProposedValue(reset_op);
                if (my_input_thermals.HecetaAuto != null)
                    my_input_thermals.HecetaAuto.ResetProposedValue(reset_op);
                if (my_input_thermals.QstAuto != null)
                    my_input_thermals.QstAuto.ResetProposedValue(reset_op);
            }
            finally
            {
                this.ReleaseWriterLock();
            }
        }


        /// <summary>
        /// Full-control counterpart of the input thermal reset: the same order of mode, then manual
        /// duty cycle, Heceta and QST, with null sub-sections skipped.
        /// </summary>
        void IManualTuneThermals.ResetProposedValue(ResetOperations reset_op)
        {
            IManualTuneThermals my_thermals = this;
            this.AcquireWriterLock(int.MaxValue);
            try
            {
                // Uses _ResetParameterProposedValue, the full-control helper, in contrast to the
                // input-reset helper used above.
                _ResetParameterProposedValue(((IManualTuneThermals)this).Mode, reset_op);
                if (((IManualTuneThermals)this).ManualThermalControl != null)
                    ((IManualTuneThermals)this).ManualThermalControl.ResetProposedValue(reset_op);
                if (my_thermals.HecetaAuto != null)
                    my_thermals.HecetaAuto.ResetProposedValue(reset_op);
                if (my_thermals.QstAuto != null)
                    my_thermals.QstAuto.ResetProposedValue(reset_op);
            }
            finally
            {
                this.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Input view of the thermal mode, the same _ThermalControlMode object as the full-control
        /// Mode.
        /// </summary>
        IParameterInputDiscrete<ThermalControlMode> IManualTuneInputThermals.Mode
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ThermalControlMode])
                    return null;
                return this._ThermalControlMode;
            }
        }

        /// <summary>
        /// Input-typed QST sub-section, which is again this object, or null when QstAuto is
        /// disabled.
        /// </summary>
        IManualTuneThermalsInputQst IManualTuneInputThermals.QstAuto
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QstAuto])
                    return null;
                return this;
            }
        }

        IManualTuneThermalsInputHeceta IManualTuneInputThermals.HecetaAuto
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.HecetaAuto])
                    return null;
                return this;
            }
        }

        IManualTuneThermalsInputManualDutyCycle IManualTuneInputThermals.ManualThermalControl
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ManualThermalControl])
                    return null;
                return this;
            }
        }

        /// <summary>
        /// Same locking as the processor CopyInputFrom: this object's writer lock, plus the
        /// source's reader lock when the source is an IManualTune, released in reverse order.
        /// </summary>
        void IManualTuneInputThermals.CopyInputFrom(IManualTuneReaderThermals settings, bool require_writable)
        {
            IManualTune fctr = settings as IManualTune;
            this.AcquireWriterLock(int.MaxValue);
            if (fctr != null)
                fctr.AcquireReaderLock(int.MaxValue);
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (fctr != null)
                    fctr.ReleaseReaderLock();
                this.ReleaseWriterLock();
            }
        }

        #endregion

        /// <summary>
        /// Reader view of the thermal mode, null under the same ThermalControlMode flag as the
        /// other two views.
        /// </summary>
        IParameterReaderDiscrete<ThermalControlMode> IManualTuneReaderThermals.Mode
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ThermalControlMode])
                    return null;
                return this._ThermalControlMode;
            }
        }

        /// <summary>
        /// The reader sub-sections follow the same pattern: this object under a reader-typed
        /// interface, or null when disabled.
        /// </summary>
        IManualTuneThermalsReaderQst IManualTuneReaderThermals.QstAuto
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QstAuto])
                    return null;
                return this;
            }
        }

        IManualTuneThermalsReaderHeceta IManualTuneReaderThermals.HecetaAuto
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.HecetaAuto])
                    return null;
                return this;
            }
        }

        IManualTuneThermalsReaderManualDutyCycle IManualTuneReaderThermals.ManualThermalControl
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ManualThermalControl])
                    return null;
                return this;
            }
        }

        /// <summary>
        /// Builds a Dictionary through TypeHelperFunctions.CopyDictionaryByRef whose values are
        /// typed as IMeterReader&lt;float&gt;. Because its value type differs from that of
        /// m_TempUsageMeters, the caller gets a different dictionary object, and adding or removing
        /// keys in it does not touch this object's sensor map, unlike the full-control Sensors.
        /// </summary>
        IDictionary<TempUsagesSensors, IMeterReader<float>> IManualTuneReaderThermals.Sensors
        {
            get
            {
                return TypeHelperFunctions.CopyDictionaryByRef<Dictionary<TempUsagesSensors, IMeterReader<float>>, TempUsagesSensors, IMeterReader<float>, IMeter<float>>(m_TempUsageMeters);
            }
        }

        /// <summary>
        /// Same conversion for fan meters, from IMeter&lt;int&gt; values to
        /// IMeterReader&lt;int&gt;, returning a new Dictionary rather than m_FanSpeedMeters itself.
        /// </summary>
        IDictionary<FanUsages, IMeterReader<int>> IManualTuneReaderThermals.FanSpeeds
        {
            get
            {
                return TypeHelperFunctions.CopyDictionaryByRef<Dictionary<FanUsages, IMeterReader<int>>, FanUsages, IMeterReader<int>, IMeter<int>>(m_FanSpeedMeters);
            }
        }

    }
}
