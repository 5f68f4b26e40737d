/*
 * Exposes ManualTune's bus, memory and processor tuning parameters through several interface
 * views. Each group has a full view, a reader view and an input view, and all of them hand back
 * the same backing parameter objects. Most getters first look up the parameter's flag in
 * m_DisabledFeatures and return null when it is set, so callers must treat a null parameter as an
 * unavailable feature. The reset and copy methods hold this object's writer lock for the whole
 * operation, and the copy methods also hold the source's reader lock when the source is an
 * IManualTune. The memory timing part can copy the timing parameters supported by every installed
 * stick into the system memory timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Intel.Utilities;
using Intel.GenericParameters;
using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.Implementation
{
    partial class ManualTune
    {
        #region IManualTuneInputBus

        /// <summary>
        /// Input view of the PCIe frequency. Returns null when the PcieFrequency feature is
        /// disabled, otherwise the _PcieFrequency object itself. No lock is taken, so the check and
        /// the return are not atomic with respect to writers.
        /// </summary>
        IParameterInputDiscrete<float> IManualTuneInputBus.PcieFrequency
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PcieFrequency]) { return null; }

                return (_PcieFrequency);
            }
        }

        /// <summary>
        /// Same pattern as PcieFrequency, gated by the PciFrequency flag and backed by
        /// _PciFrequency.
        /// </summary>
        IParameterInputDiscrete<float> IManualTuneInputBus.PciFrequency
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PciFrequency]) { return null; }

                return (_PciFrequency);
            }
        }

        /// <summary>
        /// Resets the proposed value of both bus parameters under the writer lock, with
        /// int.MaxValue as the lock timeout. The parameters are fetched through the IManualTuneBus
        /// view rather than the input view, then passed to _ResetInputParameterProposedValue one
        /// after the other.
        /// </summary>
        void IManualTuneInputBus.ResetProposedValue(ResetOperations reset_op)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                _ResetInputParameterProposedValue(((IManualTuneBus)this).PcieFrequency, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneBus)this).PciFrequency, reset_op);
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Counterpart for the full bus view. It uses the same two parameters, the same lock and
        /// the same order, but each parameter goes through _ResetParameterProposedValue instead of
        /// the input variant.
        /// </summary>
        void IManualTuneBus.ResetProposedValue(ResetOperations reset_op)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                _ResetParameterProposedValue(((IManualTuneBus)this).PcieFrequency, reset_op);
                _ResetParameterProposedValue(((IManualTuneBus)this).PciFrequency, reset_op);
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Copies the bus group's input values from settings into this object via
        /// PerfTuneCopy.CopyInputFrom, passing require_writable through unchanged.
        /// </summary>
        void IManualTuneInputBus.CopyInputFrom(IManualTuneReaderBus settings, bool require_writable)
        {
            // settings may be any reader. Only when it is also an IManualTune is there a lock on
            // it to take, so itune stays null otherwise and the source is read without locking.
            IManualTune itune = settings as IManualTune;

            AcquireWriterLock(int.MaxValue);
            // The source's reader lock is taken after this object's writer lock, so the source
            // cannot change while its values are being copied in.
            if (itune != null) { itune.AcquireReaderLock(int.MaxValue); }
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                // Locks are released in the reverse of the order they were taken: the source
                // reader lock first, then this object's writer lock.
                if (itune != null) { itune.ReleaseReaderLock(); }
                ReleaseWriterLock();
            }
        }

        #endregion IManualTuneInputBus

        #region IManualTuneInputMemoryBasics

        /// <summary>
        /// Full view of the memory multiplier, null when MemoryMultiplier is disabled. The reader
        /// and input views below return the same _MemoryMultiplier object under the same check.
        /// </summary>
        IParameterDiscrete<float> IManualTuneMemoryBasics.MemoryMultiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryMultiplier]) { return null; }

                return (_MemoryMultiplier);
            }
        }

        /// <summary>
        /// Unlike most getters here, TotalMemory has no disabled-feature check, so it returns
        /// _TotalMemory whatever m_DisabledFeatures holds.
        /// </summary>
        IParameterContinuousNumeric<int> IManualTuneMemoryBasics.TotalMemory
        {
            get
            {
                return (_TotalMemory);
            }
        }

        /// <summary>
        /// MemoryMode is also returned without any disabled-feature check.
        /// </summary>
        IParameterDiscrete<MemoryModes> IManualTuneMemoryBasics.MemoryMode
        {
            get
            {
                return (_MemoryMode);
            }
        }

        /// <summary>
        /// Gated by the MemoryFrequencyMhz flag but backed by the _MemoryFrequency field.
        /// </summary>
        IParameterDiscrete<float> IManualTuneMemoryBasics.MemoryFrequencyMhz
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryFrequencyMhz]) { return null; }

                return (_MemoryFrequency);
            }
        }

        /// <summary>
        /// Gated by the ReferenceFrequencyMhz flag, backed by _ReferenceFrequency.
        /// </summary>
        IParameterDiscrete<float> IManualTuneMemoryBasics.ReferenceFrequencyMhz
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ReferenceFrequencyMhz]) { return null; }

                return (_ReferenceFrequency);
            }
        }

        /// <summary>
        /// Gated by the MemoryVoltage flag, backed by _MemoryVoltage.
        /// </summary>
        IParameterDiscrete<float> IManualTuneMemoryBasics.MemoryVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryVoltage]) { return null; }

                return (_MemoryVoltage);
            }
        }

        /// <summary>
        /// Reader view of the memory basics. It uses the same fields and feature checks as the full
        /// view above, typed as reader interfaces.
        /// </summary>
        IParameterReaderDiscrete<float> IManualTuneReaderMemoryBasics.MemoryMultiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryMultiplier]) { return null; }

                return (_MemoryMultiplier);
            }
        }

        /// <summary>
        /// No feature check here either, matching the full view of TotalMemory.
        /// </summary>
        IParameterReaderContinuousNumeric<int> IManualTuneReaderMemoryBasics.TotalMemory
        {
            get
            {
                return (_TotalMemory);
            }
        }

        IParameterReaderDiscrete<MemoryModes> IManualTuneReaderMemoryBasics.MemoryMode
        {
            get
            {
                return (_MemoryMode);
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderMemoryBasics.MemoryFrequencyMhz
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryFrequencyMhz]) { return null; }

                return (_MemoryFrequency);
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderMemoryBasics.ReferenceFrequencyMhz
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ReferenceFrequencyMhz]) { return null; }

                return (_ReferenceFrequency);
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderMemoryBasics.MemoryVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryVoltage]) { return null; }

                return (_MemoryVoltage);
            }
        }

        /// <summary>
        /// Input view of the memory multiplier. The input views of frequency, reference frequency
        /// and voltage follow after the reset methods.
        /// </summary>
        IParameterInputDiscrete<float> IManualTuneInputMemoryBasics.MemoryMultiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryMultiplier]) { return null; }

                return (_MemoryMultiplier);
            }
        }

        /// <summary>
        /// Same locking and copy path as the bus CopyInputFrom, here for the memory basics group.
        /// It takes the writer lock on this object, takes a reader lock on the source if it is an
        /// IManualTune, then calls PerfTuneCopy.CopyInputFrom.
        /// </summary>
        void IManualTuneInputMemoryBasics.CopyInputFrom(IManualTuneReaderMemoryBasics settings, bool require_writable)
        {
            IManualTune itune = settings as IManualTune;

            AcquireWriterLock(int.MaxValue);
            if (itune != null) { itune.AcquireReaderLock(int.MaxValue); }
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (itune != null) { itune.ReleaseReaderLock(); }
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Resets the proposed values of the four gated memory basics parameters under the writer
        /// lock. The order is reference frequency, memory frequency, voltage, then multiplier.
        /// TotalMemory and MemoryMode are not reset here.
        /// </summary>
        void IManualTuneInputMemoryBasics.ResetProposedValue(ResetOperations reset_op)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                // Each parameter is fetched through the full IManualTuneMemoryBasics view. A
                // parameter whose feature is disabled is therefore passed as null to
                // _ResetInputParameterProposedValue.
                _ResetInputParameterProposedValue(((IManualTuneMemoryBasics)this).ReferenceFrequencyMhz, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneMemoryBasics)this).MemoryFrequencyMhz, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneMemoryBasics)this).MemoryVoltage, reset_op);
                _ResetInputParameterProposedValue(((IManualTuneMemoryBasics)this).MemoryMultiplier, reset_op);
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Full-view counterpart that resets the same four parameters in the same order through
        /// _ResetParameterProposedValue.
        /// </summary>
        void IManualTuneMemoryBasics.ResetProposedValue(ResetOperations reset_op)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                _ResetParameterProposedValue(((IManualTuneMemoryBasics)this).ReferenceFrequencyMhz, reset_op);
                _ResetParameterProposedValue(((IManualTuneMemoryBasics)this).MemoryFrequencyMhz, reset_op);
                _ResetParameterProposedValue(((IManualTuneMemoryBasics)this).MemoryVoltage, reset_op);
                _ResetParameterProposedValue(((IManualTuneMemoryBasics)this).MemoryMultiplier, reset_op);
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Input view of the memory frequency, with the same flag and field as the full and reader
        /// views.
        /// </summary>
        IParameterInputDiscrete<float> IManualTuneInputMemoryBasics.MemoryFrequencyMhz
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryFrequencyMhz]) { return null; }

                return (_MemoryFrequency);
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputMemoryBasics.ReferenceFrequencyMhz
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ReferenceFrequencyMhz]) { return null; }

                return (_ReferenceFrequency);
            }
        }

        IParameterInputDiscrete<float> IManualTuneInputMemoryBasics.MemoryVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MemoryVoltage]) { return null; }

                return (_MemoryVoltage);
            }
        }


        #endregion IManualTuneMemoryBasics

        #region Memory Timing

        /// <summary>
        /// Returns the _SystemMemoryTiming object directly, with no lock and no feature check. The
        /// reader and input views return the same object.
        /// </summary>
        IMemoryTiming IManualTuneMemoryTiming.SystemMemoryTiming { get { return (_SystemMemoryTiming); } }

        /// <summary>
        /// Returns the live _MemorySticks list itself, not a copy, and takes no lock. Changes made
        /// through it affect this object directly. The reader view instead returns a snapshot taken
        /// under the lock.
        /// </summary>
        IList<IMemoryStick> IManualTuneMemoryTiming.MemorySticks { get { return (_MemorySticks); } }

        /// <summary>
        /// Copies into the system memory timing each normative timing parameter that every
        /// installed stick supports. For each value of MemoryTimingParameters, in the order
        /// Enum.GetValues returns them, it checks all sticks, and a single stick lacking the
        /// parameter skips it. Example: if stick A supports tCL and tRP and stick B supports only
        /// tCL, only tCL is assigned. With no sticks in the list, every parameter counts as
        /// supported.
        /// </summary>
        void IManualTuneMemoryTiming.SyncSystemMemoryTimingToMemorySticks()
        {
            // The writer lock is held here because _AssignNormativeTimingParameters assigns to
            // the system timing, so no other reader or writer runs at the same time.
            AcquireWriterLock(int.MaxValue);
            try
            {
                IManualTuneMemoryTiming imtmt = this;
                bool found;
                MemoryTimingParameters param;
                foreach (object o in Enum.GetValues(typeof(MemoryTimingParameters)))
                {
                    param = (MemoryTimingParameters)o;
                    // found starts true for each parameter. The first stick whose
                    // SupportedNormativeParameters lacks param clears it and ends the inner loop
                    // early.
                    found = true;
                    foreach (IMemoryStick ims in imtmt.MemorySticks)
                    {
                        if (!ims.TimingInfo.SupportedNormativeParameters.Contains(param))
                        {
                            found = false;
                            break;
                        }
                    }
                    if (found)
                    {
                        // Only the listed parameters have an assignment path, all handled as int
                        // values. Any other enum value that all sticks support ends the sync with
                        // an exception, and parameters already assigned before it stay assigned.
                        switch (param)
                        {
                            case MemoryTimingParameters.tCL:
                            case MemoryTimingParameters.tRC:
                            case MemoryTimingParameters.tRASmin:
                            case MemoryTimingParameters.tRP:
                            case MemoryTimingParameters.tRCD:
                            case MemoryTimingParameters.tWR:
                            case MemoryTimingParameters.tRFC:
                            case MemoryTimingParameters.tRRD:
                            case MemoryTimingParameters.tWTR:
                            case MemoryTimingParameters.tRTP:
                            case MemoryTimingParameters.tFAW:
                            case MemoryTimingParameters.Static_tRD:
                            case MemoryTimingParameters.CPC:
                                // The type argument int sets the value type used for every listed
                                // parameter. The method receives this object's timing view so it
                                // can reach both the sticks and the system timing.
                                _AssignNormativeTimingParameters<int>(param, imtmt);
                                break;
                            default:
                                // The exception is thrown while the writer lock is held; the
                                // finally still releases it.
                                throw (new ArgumentException("unhandled MemoryTimingParameters value", "parameter"));
                        }
                    }
                }
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Bank and slot counts are returned as parameter objects, with no lock and no feature
        /// check.
        /// </summary>
        IParameter<int> IManualTuneMemoryTiming.NumMemoryBanks { get { return (_NumMemoryBanks); } }
        IParameter<int> IManualTuneMemoryTiming.SlotsPerBank { get { return (_SlotsPerBank); } }

        /// <summary>
        /// Only builds a new stick through PerfTuneFactory. Nothing here adds it to MemorySticks or
        /// takes a lock.
        /// </summary>
        IMemoryStick IManualTuneMemoryTiming.CreateMemoryStick()
        {
            return (PerfTuneFactory.CreateMemoryStick());
        }

        /// <summary>
        /// Reader view of the sticks. Returns a read-only snapshot instead of the live list.
        /// </summary>
        ReadOnlyCollection<IMemoryStickReader> IManualTuneReaderMemoryTiming.MemorySticks
        {
            get
            {
                // Uses m_LockRW directly rather than the lock helpers used elsewhere, and takes
                // only a reader lock because the list is only read.
                m_LockRW.AcquireReaderLock(int.MaxValue);
                try
                {
                    // ToArray and the new List copy the list while the lock is held. Sticks added
                    // or removed later do not change the returned collection, though the stick
                    // objects themselves are still shared with this object.
                    return (new List<IMemoryStickReader>(_MemorySticks.ToArray()).AsReadOnly());
                }
                finally
                {
                    m_LockRW.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Reader views of bank count, slot count and system timing return the same objects as the
        /// full view.
        /// </summary>
        IParameterReader<int> IManualTuneReaderMemoryTiming.NumMemoryBanks { get { return (_NumMemoryBanks); } }
        IParameterReader<int> IManualTuneReaderMemoryTiming.SlotsPerBank { get { return (_SlotsPerBank); } }
        IMemoryTimingReader IManualTuneReaderMemoryTiming.SystemMemoryTiming { get { return (_SystemMemoryTiming); } }

        /// <summary>
        /// Resets the system timing's proposed values under the writer lock. If SystemMemoryTiming
        /// is null, nothing is reset. The sticks in MemorySticks are not reset here.
        /// </summary>
        void IManualTuneInputMemoryTiming.ResetProposedValue(ResetOperations reset_op)
        {
            IManualTuneInputMemoryTiming imtmti = this;
            AcquireWriterLock(int.MaxValue);
            try
            {
                if (imtmti.SystemMemoryTiming != null)
                {
                    imtmti.SystemMemoryTiming.ResetProposedValue(reset_op);
                }
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Full-view counterpart with the same steps. Both views reach the same _SystemMemoryTiming
        /// object.
        /// </summary>
        void IManualTuneMemoryTiming.ResetProposedValue(ResetOperations reset_op)
        {
            IManualTuneMemoryTiming imtmti = this;
            AcquireWriterLock(int.MaxValue);
            try
            {
                if (imtmti.SystemMemoryTiming != null)
                {
                    imtmti.SystemMemoryTiming.ResetProposedValue(reset_op);
                }
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Input view of the system timing, the same object as the other two views.
        /// </summary>
        IMemoryTimingInput IManualTuneInputMemoryTiming.SystemMemoryTiming { get { return (_SystemMemoryTiming); } }

        /// <summary>
        /// Copies the memory timing inputs from settings using the same locking scheme as the other
        /// CopyInputFrom methods. This object is write-locked, and the source is read-locked when
        /// it is an IManualTune.
        /// </summary>
        void IManualTuneInputMemoryTiming.CopyInputFrom(IManualTuneReaderMemoryTiming settings, bool require_writable)
        {
            IManualTune itune = settings as IManualTune;

            AcquireWriterLock(int.MaxValue);
            if (itune != null) { itune.AcquireReaderLock(int.MaxValue); }
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                if (itune != null) { itune.ReleaseReaderLock(); }
                ReleaseWriterLock();
            }
        }

        #endregion Memory Timing

        #region IManualTuneInputProcessor

        /// <summary>
        /// Every processor getter follows one pattern: it returns null when its own flag in
        /// m_DisabledFeatures is set, otherwise its backing field, without a lock. The reader views
        /// further down use the same fields and flags.
        /// </summary>
        IParameterDiscrete<bool> IManualTuneProcessor.TurboModeEnable
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboModeEnable]) { return null; }
                return _TurboModeEnable;
            }
        }

        /// <summary>
        /// The turbo current and power limits are float parameters with separate flags, so either
        /// can be disabled alone.
        /// </summary>
        IParameterDiscrete<float> IManualTuneProcessor.TurboCurrentMax
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboCurrentMax]) { return null; }
                return _TurboCurrentMax;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.TurboPowerMax
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboPowerMax]) { return null;  }
                return _TurboPowerMax;
            }
        }

        IParameterDiscrete<bool> IManualTuneProcessor.TurboCurrentLimiter
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboCurrentLimiter]) { return null; }
                return _TurboCurrentLimiter;
            }
        }

        /// <summary>
        /// The one- to four-core turbo ratios each have their own flag, so any of them can be null
        /// while the others are present.
        /// </summary>
        IParameterDiscrete<float> IManualTuneProcessor.OneCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.OneCoreMaxTurboRatio]) { return null; }
                return _OneCoreMaxTurboRatio;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.TwoCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TwoCoreMaxTurboRatio]) { return null; }
                return _TwoCoreMaxTurboRatio;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.ThreeCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ThreeCoreMaxTurboRatio]) { return null; }
                return _ThreeCoreMaxTurboRatio;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.FourCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.FourCoreMaxTurboRatio]) { return null; }
                return _FourCoreMaxTurboRatio;
            }
        }

        /// <summary>
        /// Uncore, QPI and IOH voltages are gated one by one in the same way.
        /// </summary>
        IParameterDiscrete<float> IManualTuneProcessor.UncoreVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.UncoreVoltage]) { return null; }
                return _UncoreVoltage;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.QpiVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QpiVoltage]) { return null; }
                return _QpiVoltage;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.IohVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.IohVoltage]) { return null; }
                return _IohVoltage;
            }
        }

        /// <summary>
        /// PllSwitch is a bool parameter, gated exactly like the float ones.
        /// </summary>
        IParameterDiscrete<bool> IManualTuneProcessor.PllSwitch
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PllSwitch]) { return null; }
                return _PllSwitch;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.QpiMultiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QpiMultiplier]) { return null; }
                return _QpiMultiplier;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.UncoreMultiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.UncoreMultiplier]) { return null; }
                return _UncoreMultiplier;
            }
        }
        /// <summary>
        /// Multiplier and HostClockFrequency are gated by separate flags, so one can be null while
        /// the other is not.
        /// </summary>
        IParameterDiscrete<float> IManualTuneProcessor.Multiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.Multiplier]) { return null; }
                return _Multiplier;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.HostClockFrequency
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.HostClockFrequency]) { return null; }
                return _HostClockFrequency;
            }
        }

        /// <summary>
        /// The CPU, FSB, MCH, ICH and PCH voltages each check their own flag before returning their
        /// field.
        /// </summary>
        IParameterDiscrete<float> IManualTuneProcessor.CpuVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.CpuVoltage]) { return null; }
                return _CpuVoltage;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.FsbVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.FsbVoltage]) { return null; }
                return _FsbVoltage;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.MchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.MchVoltage]) { return null; }
                return _MchVoltage;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.IchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.IchVoltage]) { return null; }
                return _IchVoltage;
            }
        }

        IParameterDiscrete<float> IManualTuneProcessor.PchVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PchVoltage]) { return null; }
                return _PchVoltage;
            }
        }

        /// <summary>
        /// EISTEnable is a bool parameter gated by its own flag.
        /// </summary>
        IParameterDiscrete<bool> IManualTuneProcessor.EISTEnable
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.EISTEnable]) { return null; }
                return _EISTEnable;
            }
        }

        /// <summary>
        /// Reader view of TurboModeEnable. It returns the same object under the same flag as the
        /// full view, typed as a reader.
        /// </summary>
        IParameterReaderDiscrete<bool> IManualTuneReaderProcessor.TurboModeEnable
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboModeEnable]) { return null; }
                return _TurboModeEnable;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.TurboCurrentMax
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboCurrentMax]) { return null; }
                return _TurboCurrentMax;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.TurboPowerMax
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboPowerMax]) { return null; }
                return _TurboPowerMax;
            }
        }

        /// <summary>
        /// Reader view of the turbo current limiter, with the same field and flag as the full view.
        /// </summary>
        IParameterReaderDiscrete<bool> IManualTuneReaderProcessor.TurboCurrentLimiter
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TurboCurrentLimiter]) { return null; }
                return _TurboCurrentLimiter;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.OneCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.OneCoreMaxTurboRatio]) { return null; }
                return _OneCoreMaxTurboRatio;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.TwoCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.TwoCoreMaxTurboRatio]) { return null; }
                return _TwoCoreMaxTurboRatio;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.ThreeCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.ThreeCoreMaxTurboRatio]) { return null; }
                return _ThreeCoreMaxTurboRatio;
            }
        }

        /// <summary>
        /// Reader view of the four-core turbo ratio, gated by FourCoreMaxTurboRatio like the full
        /// view.
        /// </summary>
        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.FourCoreMaxTurboRatio
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.FourCoreMaxTurboRatio]) { return null; }
                return _FourCoreMaxTurboRatio;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.UncoreVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.UncoreVoltage]) { return null; }
                return _UncoreVoltage;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.QpiVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QpiVoltage]) { return null; }
                return _QpiVoltage;
            }
        }

        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.IohVoltage
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.IohVoltage]) { return null; }
                return _IohVoltage;
            }
        }

        IParameterReaderDiscrete<bool> IManualTuneReaderProcessor.PllSwitch
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.PllSwitch]) { return null; }
                return _PllSwitch;
            }
        }

        /// <summary>
        /// Reader view of QpiMultiplier, gated by the same QpiMultiplier flag as the full view.
        /// </summary>
        IParameterReaderDiscrete<float> IManualTuneReaderProcessor.QpiMultiplier
        {
            get
            {
                if (m_DisabledFeatures[ManualTuneFeatures.QpiMultiplier]) { return null; }
                return _QpiMultiplier;
            }
        }

        #endregion IManualTuneInputProcessor

    }
}
