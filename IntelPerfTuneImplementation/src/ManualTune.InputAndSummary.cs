namespace Intel.PerfTune.Implementation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using Intel.GenericParameters.FullControl;
    using Intel.GenericParameters.Implementation;
    using Intel.GenericParameters.ReadOnly;
    using Intel.PerfTune.FullControl;
    using Intel.PerfTune.Public;
    using Intel.PerfTune.Implementation.Properties;
    using Intel.Utilities;

    /// <summary>
    /// This class implements the full control interface
    /// </summary>
    internal partial class ManualTune : IManualTune, IManualTuneSummary
    {
        #region Public Methods
        #region IManualTuneReader
        /// <summary>
        /// Get the default value for a parameter.  This value is set once per autodiscovery session.
        /// </summary>
        /// <param name="parameter">The TuneParam for which the default value is to be retrieved.  This parameter must have already been discovered with AutoDiscoverSettings().</param>
        /// <returns>The default value for the TuneParam.</returns>
        IComparable IManualTuneReader.GetDefaultValue(IParameterReader parameter)
        {
            IComparable retVal = null;
            // The cast throws InvalidCastException for a reader that does not also implement
            // IParameter.
            IParameter param = (IParameter)parameter;

            // An int.MaxValue timeout means this call waits without limit instead of timing out.
            AcquireReaderLock(int.MaxValue);
            try
            {
                // Returns null for a parameter that was never discovered, so callers must handle
                // null rather than expect an exception.
                if (m_ParameterInfo.ContainsKey(param)) // Not all parameters get bios/defaults etc.
                {
                    retVal = m_ParameterInfo[param].DefaultValue;
                }
            }
            finally
            {
                ReleaseReaderLock();
            }

            return retVal;
        }

        /// <summary>
        /// Get the most recently committed value for an input parameter.
        /// </summary>
        /// <param name="parameter">The TuneParam for which the committed value is to be retrieved.  This parameter must have already been discovered with AutoDiscoverSettings().</param>
        /// <returns>Current value for the Tuneparam.</returns>
        IComparable IManualTuneReader.GetLastCommittedValue(IParameterReader parameter)
        {
            IComparable retVal = null;
            IParameter param = (IParameter)parameter;

            AcquireReaderLock(int.MaxValue);
            try
            {
                if (m_ParameterInfo.ContainsKey(param)) // Not all parameters get bios/defaults etc.
                {
                    retVal = m_ParameterInfo[param].LastCommitted;
                }
            }
            finally
            {
                ReleaseReaderLock();
            }

            return retVal;
        }

        /// <summary>
        /// Get the value that was found in an input parameter during AutoDiscoverSettings().
        /// </summary>
        /// <param name="parameter">The TuneParam for which the at boot value is to be retrieved.  This parameter must have already been discovered with AutoDiscoverSettings().</param>
        /// <returns>The value of the TuneParam found during AutoDiscoverSettings().</returns>
        IComparable IManualTuneReader.GetValueAtBoot(IParameterReader parameter)
        {
            IComparable retVal = null;
            IParameter param = (IParameter)parameter;

            AcquireReaderLock(int.MaxValue);
            try
            {
                if (m_ParameterInfo.ContainsKey(param)) // Not all parameters get bios/defaults etc.
                {
                    retVal = m_ParameterInfo[param].ValueAtBoot;
                }
            }
            finally
            {
                ReleaseReaderLock();
            }

            return retVal;
        }
        #endregion IManualTuneReader

        #region IManualTuneInput
        #region IManualTuneInputProperties
        /// <summary>
        /// Disabled features return null instead of throwing, so callers must null-check every
        /// group before using it. The same rule applies to the groups below.
        /// </summary>
        IManualTuneInputProcessor IManualTuneInputProperties.Processor { get { return (m_DisabledFeatures[ManualTuneFeatures.Processor] ? null : (IManualTuneInputProcessor)this); } }

        IManualTuneInputMemoryBasics IManualTuneInputProperties.MemoryBasics { get { return (m_DisabledFeatures[ManualTuneFeatures.MemoryBasics] ? null : (IManualTuneInputMemoryBasics)this); } }

        IManualTuneInputMemoryTiming IManualTuneInputProperties.MemoryTiming { get { return (m_DisabledFeatures[ManualTuneFeatures.MemoryTiming] ? null : (IManualTuneInputMemoryTiming)this); } }

        IManualTuneInputBus IManualTuneInputProperties.Bus { get { return (m_DisabledFeatures[ManualTuneFeatures.Bus] ? null : (IManualTuneInputBus)this); } }

        IManualTuneInputThermals IManualTuneInputProperties.Thermals { get { return (m_DisabledFeatures[ManualTuneFeatures.Thermals] ? null : (IManualTuneInputThermals)this); } }

        IXmpInput IManualTuneInputProperties.XmpSupport { get { return (m_DisabledFeatures[ManualTuneFeatures.XmpSupport] ? null : _XmpSupport); } }

        IManualTuneInputPowerEvents IManualTuneInputProperties.PowerEventSwitching { get { return (m_DisabledFeatures[ManualTuneFeatures.PowerEventSwitching] ? null : _PowerEventSwitching); } }

        /// <summary>
        /// Copies the input parameters from the given settings into this object.
        /// </summary> 
        /// <param name="settings">The settings to copy from.</param>
        /// <param name="require_writable">Passed on to the copy operation.</param> 
        void IManualTuneInputProperties.CopyInputFrom(IManualTuneReader settings, bool require_writable)
        {
            IManualTune toMTF = settings as IManualTune;
            // The writer lock on this object is taken before the reader lock on the source. If two
            // objects copy from each other at the same time in opposite directions, each can hold
            // its own writer lock while waiting for the other's reader lock.
            AcquireWriterLock(int.MaxValue);
            // The source is locked only when it is a full IManualTune; other readers are copied
            // without any lock on their side.
            if (toMTF != null)
            {
                toMTF.AcquireReaderLock(int.MaxValue);
            }
            try
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            finally
            {
                // Locks are released in the reverse order they were taken, and the source lock is
                // released only if it was actually acquired.
                if (toMTF != null)
                {
                    toMTF.ReleaseReaderLock();
                }
                ReleaseWriterLock();
            }
        }
        #endregion OC IManualTuneInputProperties Members

        #region IManualTuneInput Events
        /// <summary>
        /// Event indicating that the dirty flags have changed.
        /// </summary>
        public event DelegatePropertyChanged<IManualTuneInput, DirtyFlags> OnDirtyFlagsChanged = delegate { };
        #endregion IManualTuneInput Events

        #region IManualTuneInput methods
        /// <summary>
        /// Get all input parameters that are dirty.
        /// 
        /// A TuneParam is considerd dirty if its proposed value is different from its last committed value.
        /// </summary> 
        DirtyFlags IManualTuneInput.DirtyFlags
        {
            get
            {
                AcquireReaderLock(int.MaxValue);
                try
                {
                    return m_DirtyFlags;
                }
                finally
                {
                    ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Sets the proposed value of all parameters to the value most recently committed for each.
        /// </summary>
        /// <param name="reset_op"> Specifies which groups of parameters to reset to their last committed values.</param>
        void IManualTuneInput.ResetProposedValue(ResetOperations reset_op)
        {
            // The writer lock is held across all five group resets, so readers never see some
            // groups reset and others still pending. Each group's reset can take the lock again on
            // this thread.
            AcquireWriterLock(int.MaxValue);
            try
            {
                ((IManualTuneInputBus)this).ResetProposedValue(reset_op);
                ((IManualTuneInputMemoryBasics)this).ResetProposedValue(reset_op);
                ((IManualTuneInputMemoryTiming)this).ResetProposedValue(reset_op);
                ((IManualTuneInputProcessor)this).ResetProposedValue(reset_op);
                ((IManualTuneInputThermals)this).ResetProposedValue(reset_op);
            }
            finally
            {
                ReleaseWriterLock();
            }
        }
        /// <summary>
        /// Sets the proposed value of all parameters to the value most recently committed for each.
        /// </summary>
        /// <param name="reset_op"> Specifies which groups of parameters to reset to their last committed values.</param>
        public void ResetProposedValue(ResetOperations reset_op)
        {
            // This resets the full-control interfaces, while the explicit IManualTuneInput version
            // above resets the input interfaces; the two versions are otherwise the same.
            AcquireWriterLock(int.MaxValue);
            try
            {
                ((IManualTuneBus)this).ResetProposedValue(reset_op);
                ((IManualTuneMemoryBasics)this).ResetProposedValue(reset_op);
                ((IManualTuneMemoryTiming)this).ResetProposedValue(reset_op);
                ((IManualTuneProcessor)this).ResetProposedValue(reset_op);
                ((IManualTuneThermals)this).ResetProposedValue(reset_op);
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Whether or not to Autodiscover on every input parameter change.
        /// 
        /// If True, fires Autodiscover() after every change to a TuneParam.
        /// </summary>
        bool IManualTuneInput.AutoApply { get { return m_AutoApply; } set { m_AutoApply = value; } }
        #endregion

        #region IManualTuneInput Lock Methods
        /// <summary>
        /// Acquire's the exclusive lock on this object.  Required to change values of input parameters.  Other users of this object will have to wait to read from it until you're done.
        /// </summary>
        /// <param name="millisecond_timout">How long to wait to acquire this lock.  If this amount of time expires, the write lock will NOT be acquired, and a TimeoutException will be thrown.</param>
        public void AcquireWriterLock(int millisecond_timout)
        {
            m_LockRW.AcquireWriterLock(millisecond_timout);
        }

        /// <summary>
        /// Release the exclusive lock on this object.  This enables others' access to this object.
        /// </summary>
        public void ReleaseWriterLock()
        {
            m_LockRW.ReleaseWriterLock();
        }
        #endregion IManualTuneInput Lock Methods
        #endregion IManualTuneInput

        #region IManualTuneInputProperties Methods
        /// <summary>
        /// Given a particular TuneParm, returns a boolean indicating what changes to its value (and all parameters 
        /// that are linked to it), if any, require a reboot in order to be recognized/activated.
        /// </summary>
        /// <param name="parameter">Parameter to be examined.</param>
        /// <returns>True if a change one of the parameter's value would require a reboot to become valid.</returns>
        bool IManualTuneInput.RequiresReboot(IParameterReader parameter)
        {
            AcquireReaderLock(int.MaxValue);
            try
            {
                // A null parameter is treated as needing no reboot. A non-null parameter that was
                // never discovered is not in the dictionary, so the indexer throws
                // KeyNotFoundException.
                if (parameter == null)
                {
                    return false;
                }

                IParameter param = (IParameter)parameter;
                return m_ParameterInfo[param].RequiresReboot;
            }
            finally
            {
                ReleaseReaderLock();
            }
        }
        #endregion

        #region PerfTuneIPP methods

        /// <summary>
        /// Clear the Watchdog Timer Recovery flag.
        /// </summary>
        void IManualTuneInput.ClearWDTRecoveryFlag()
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                // The flag is cleared only in the property store, under the writer lock.
                m_properties.SetProperty("WDTRecover", false);
            }
            finally
            {
                ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Restore Last Known Good Settings
        /// </summary>
        void IManualTuneInput.RestoreLastKnownGoodSettings()
        {
            bool isSuccessful = false;
            bool requiresReboot = false;

            AcquireWriterLock(int.MaxValue);
            try
            {
                // The callback is checked before anything is copied, so a missing callback leaves
                // the proposed values untouched.
                if (m_ManualTuneFinalizeRestore == null)
                {
                    throw new Exception(Resources.Exception_RestoreLKGS_Delegate);
                }

                if (m_LastKnownGoodSettings != null)
                {
                    // Passing false limits the check to items whose values actually differ,
                    // because the finalize callback is told whether to reboot right after the
                    // copy.
                    requiresReboot = m_LastKnownGoodSettings.RequiresReboot(this, false); // No need to include all items that require reboot even if unchanged, since we're about to
                    // automatically reboot
                    ((IManualTuneInputProperties)this).CopyInputFrom(m_LastKnownGoodSettings, false);
                    isSuccessful = true;
                }
                else
                {
                    throw new Exception(Resources.Exception_RestoreLKGS_NoProfile);
                }
            }
            catch (Exception e)
            {
                ExceptionHandling.Log(EventLogEntryType.Error, Resources.Exception_RestoreLKGS_General, e, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                throw new Exception(Resources.Exception_RestoreLKGS_General, e);
            }
            finally
            {
                // The writer lock is released before the restore callback runs, so the callback
                // can take the lock itself without deadlocking. If the restore failed, this throw
                // replaces the exception thrown from the catch block, so callers see only the
                // Execute message; the logged entry keeps the original cause.
                ReleaseWriterLock();
                if (isSuccessful)
                {
                    m_ManualTuneFinalizeRestore(requiresReboot);
                }
                else
                {
                    throw new Exception(Resources.Exception_RestoreLKGS_Execute);
                }
            }
        }

        /// <summary>
        /// Determines if recalling the last known good settings will require a system restart.
        /// </summary>
        /// <returns>True if recalling LKG requires a restart.</returns>
        bool IManualTuneInput.DoesRestoreLKGSRequireReboot()
        {
            // The out value is thrown away; this overload exists only for callers that want the
            // boolean.
            IManualTuneReader rawLKGS;
            return ((IManualTuneInput)this).DoesRestoreLKGSRequireReboot(out rawLKGS);
        }

        /// <summary>
        /// Determines if recalling the last known good settings will require a system restart.
        /// </summary>
        /// <returns>True if recalling LKG requires a restart.</returns>
        bool IManualTuneInput.DoesRestoreLKGSRequireReboot(out IManualTuneReader lastKnownGoodSettings)
        {
            bool result = false;
            AcquireReaderLock(int.MaxValue);
            try
            {
                // The reference is handed out under the reader lock, but callers use it after the
                // lock is released.
                lastKnownGoodSettings = m_LastKnownGoodSettings;

                if (m_LastKnownGoodSettings != null)
                {
                    result = m_LastKnownGoodSettings.RequiresReboot(this, false);
                }
            }
            finally
            {
                ReleaseReaderLock();
            }

            return result;
        }

        #endregion
        #endregion IManualTuneReader

        #region IManualTuneSummary

        #region Full Control Properties
        IHardwareMonitorReader IManualTuneSummary.HardwareMonitor
        {
            get { return (IHardwareMonitorReader)m_CopyByRefStuff[_ImpliedFeatures.HardwareMonitor]; }
            set
            {
                AcquireWriterLock(int.MaxValue);

                try
                {
                    // Dictionary.Add throws on a duplicate key, so this setter can succeed only
                    // once per object; a second assignment throws and leaves the earlier monitor
                    // and meters in place.
                    m_CopyByRefStuff.Add(_ImpliedFeatures.HardwareMonitor, value);


                    // Each matching meter is registered under its implied feature key. A second
                    // meter of the same type would throw from Add partway through the loop,
                    // leaving the meters before it registered.
                    foreach (IMeter<float> meter in value.Voltages)
                    {
                        if (meter.MeterType == MeterTypes.VcpuSa) m_CloneableInterfaces.Add(_ImpliedFeatures.ActualCpuVoltage, meter);
                        if (meter.MeterType == MeterTypes.VMchPll) m_CloneableInterfaces.Add(_ImpliedFeatures.ActualMchVoltage, meter);
                        if (meter.MeterType == MeterTypes.Vrccupll) m_CloneableInterfaces.Add(_ImpliedFeatures.ActualIohVoltage, meter);
                        if (meter.MeterType == MeterTypes.Vccddr) m_CloneableInterfaces.Add(_ImpliedFeatures.ActualMemoryVoltage, meter);
                    }
                }
                finally
                {
                    ReleaseWriterLock();
                }
            }
        }

        IParameter<float> IManualTuneSummary.CpuSpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.CpuSpeed] ? _CpuSpeed : null); } }

        IParameter<float> IManualTuneSummary.MaxTurboCpuSpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.MaxTurboCpuSpeed] ? _MaxTurboCpuSpeed : null); } }

        IParameter<float> IManualTuneSummary.SystemBusSpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.SystemBusSpeed] ? _SystemBusSpeed : null); } }

        IParameter<float> IManualTuneSummary.SystemMemoryMhz { get { return (m_SupportedSummaryInfo[SummaryFeatures.SystemMemoryMhz] ? _SystemMemoryMhz : null); } }

        IParameter<float> IManualTuneSummary.QPISpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.QpiSpeed] ? _QpiSpeed : null); } }

        IParameter<float> IManualTuneSummary.UncoreSpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.UncoreSpeed] ? _UncoreSpeed : null); } }
        #endregion Full Control Properties

        #region Reader Properties
        /// <summary>
        /// Summary getters return null when the feature is unsupported, even if the underlying
        /// parameter exists.
        /// </summary>
        IParameterReader<float> IManualTuneReaderSummary.Multiplier { get { return (m_SupportedSummaryInfo[SummaryFeatures.Multiplier] ? ((IManualTuneInputProcessor)this).Multiplier : null); } }

        IParameterReader<float> IManualTuneReaderSummary.HostClockFrequencyMhz { get { return (m_SupportedSummaryInfo[SummaryFeatures.HostClockFrequency] ? ((IManualTuneInputProcessor)this).HostClockFrequency : null); } }

        IParameterReader<float> IManualTuneReaderSummary.CpuSpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.CpuSpeed] ? ((IManualTuneSummary)this).CpuSpeed : null); } }

        IParameterReader<float> IManualTuneReaderSummary.MaxTurboCpuSpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.MaxTurboCpuSpeed] ? ((IManualTuneSummary)this).MaxTurboCpuSpeed : null); } }

        IParameterReader<float> IManualTuneReaderSummary.SystemBusSpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.SystemBusSpeed] ? ((IManualTuneSummary)this).SystemBusSpeed : null); } }

        IParameterReader<float> IManualTuneReaderSummary.SystemMemoryMhz { get { return (m_SupportedSummaryInfo[SummaryFeatures.SystemMemoryMhz] ? ((IManualTuneSummary)this).SystemMemoryMhz : null); } }

        IParameterReader<float> IManualTuneReaderSummary.PCIEBusMhz { get { return (m_SupportedSummaryInfo[SummaryFeatures.PcieFrequency] ? ((IManualTuneInputBus)this).PcieFrequency : null); } }

        IParameterReader<float> IManualTuneReaderSummary.QPISpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.QpiSpeed] ? ((IManualTuneSummary)this).QPISpeed : null); } }

        IParameterReader<float> IManualTuneReaderSummary.UncoreSpeed { get { return (m_SupportedSummaryInfo[SummaryFeatures.UncoreSpeed] ? ((IManualTuneSummary)this).UncoreSpeed : null); } }

        /// <summary>
        /// The voltage inputs below ignore the summary flags and return whatever the group
        /// interface gives back.
        /// </summary>
        IParameterReader<float> IManualTuneReaderSummary.InputCpuVoltage { get { return ((IManualTuneInputProcessor)this).CpuVoltage; } }

        IParameterReader<float> IManualTuneReaderSummary.InputMchVoltage { get { return ((IManualTuneInputProcessor)this).MchVoltage; } }

        IParameterReader<float> IManualTuneReaderSummary.InputIohVoltage { get { return ((IManualTuneInputProcessor)this).IohVoltage; } }

        IParameterReader<float> IManualTuneReaderSummary.InputIchVoltage { get { return ((IManualTuneInputProcessor)this).IchVoltage; } }

        IParameterReader<float> IManualTuneReaderSummary.InputMemoryVoltage { get { return ((IManualTuneInputMemoryBasics)this).MemoryVoltage; } }

        /// <summary>
        /// These return the backing fields directly; they may still be null if the hardware monitor
        /// has not yet been assigned.
        /// </summary>
        IMeterReader<float> IManualTuneReaderSummary.ActualCpuVoltage { get { return _ActualCpuVoltage; } }

        IMeterReader<float> IManualTuneReaderSummary.ActualMchVoltage { get { return _ActualMchVoltage; } }

        IMeterReader<float> IManualTuneReaderSummary.ActualIohVoltage { get { return _ActualIohVoltage; } }

        IMeterReader<float> IManualTuneReaderSummary.ActualMemoryVoltage { get { return _ActualMemoryVoltage; } }

        /// <summary>
        /// Builds the input and measured pair for one configurable voltage. When the feature is
        /// disabled, both fields stay null. Some rails have no measured meter at all, so a non-null
        /// Input can come with a null Actual. Each rail reads the meter that the hardware monitor
        /// setter registers for it: Memory reads Vccddr and IOH reads Vrccupll.
        /// </summary>
        private VoltageSummary _GetVoltageSummary(ConfigurableVoltages cv)
        {
            VoltageSummary summary = new VoltageSummary();

            switch (cv)
            {
                case ConfigurableVoltages.CPU:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputCpuVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputCpuVoltage];
                        // This needs the hardware monitor to be set already; otherwise the
                        // dictionary lookup throws KeyNotFoundException.
                        summary.Actual = (IMeterReader<float>)((IHardwareMonitorReader)m_CopyByRefStuff[_ImpliedFeatures.HardwareMonitor]).GetMeter(MeterTypes.VcpuSa);
                    }
                    break;
                case ConfigurableVoltages.CpuAio:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputCpuAioVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputCpuAioVoltage];
                    }
                    break;
                case ConfigurableVoltages.QPI:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputQpiVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputQpiVoltage];
                    }
                    break;
                case ConfigurableVoltages.Memory:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputMemoryVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputMemoryVoltage];
                        summary.Actual = (IMeterReader<float>)((IHardwareMonitorReader)m_CopyByRefStuff[_ImpliedFeatures.HardwareMonitor]).GetMeter(MeterTypes.Vccddr);
                    }
                    break;
                case ConfigurableVoltages.IOH:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputIohVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputIohVoltage];
                        summary.Actual = (IMeterReader<float>)((IHardwareMonitorReader)m_CopyByRefStuff[_ImpliedFeatures.HardwareMonitor]).GetMeter(MeterTypes.Vrccupll);
                    }
                    break;
                case ConfigurableVoltages.Pcie:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputPcieVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputPcieVoltage];
                        summary.Actual = (IMeterReader<float>)((IHardwareMonitorReader)m_CopyByRefStuff[_ImpliedFeatures.HardwareMonitor]).GetMeter(MeterTypes.Vrccupll);
                    }
                    break;
                case ConfigurableVoltages.ICH:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputIchVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputIchVoltage];
                    }
                    break;
                case ConfigurableVoltages.MCH:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputMchVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputMchVoltage];
                    }
                    break;
                case ConfigurableVoltages.Gfx:
                    if (!m_DisabledFeatures[ManualTuneFeatures.InputGfxVoltage])
                    {
                        summary.Input = (IParameterReader<float>)m_CloneableInterfaces[ManualTuneFeatures.InputGfxVoltage];
                        summary.Actual = (IMeterReader<float>)((IHardwareMonitorReader)m_CopyByRefStuff[_ImpliedFeatures.HardwareMonitor]).GetMeter(MeterTypes.Vccgt);
                    }
                    break;
                case ConfigurableVoltages.FSB:
                case ConfigurableVoltages.UNCORE:
                case ConfigurableVoltages.PCH:
                case ConfigurableVoltages.VXR:
                case ConfigurableVoltages.IMCIO:
                    // Rails the public enum names for other callers; this state has no input for them.
                    break;
                default:
                    // Any enum member added without a case here will throw from VoltageSummaries,
                    // because that property visits every value of the enum.
                    throw new ArgumentException("Unhandled configurable voltage: " + cv.ToString());
            }

            return summary;
        }

        IDictionary<ConfigurableVoltages, VoltageSummary> IManualTuneReaderSummary.VoltageSummaries
        {
            get
            {
                Dictionary<ConfigurableVoltages, VoltageSummary> summaries = new Dictionary<ConfigurableVoltages, VoltageSummary>();
                VoltageSummary vs;

                // Only rails whose input parameter is available are included, so a rail with an
                // input but no measured meter still appears, while a rail with a meter but no
                // input is left out.
                foreach (ConfigurableVoltages cv in System.Enum.GetValues(typeof(ConfigurableVoltages)))
                {
                    vs = _GetVoltageSummary(cv);
                    if (vs.Input != null)
                    {
                        summaries.Add(cv, vs);
                    }
                }

                return summaries;
            }
        }
        #endregion Reader Properties
        #endregion IManualTuneSummary

        #region IManualTuneBus
        /// <summary>
        /// Desired frequency of the PCIe refclk in Megahertz.
        /// </summary>
        IParameterDiscrete<float> IManualTuneBus.PcieFrequency { get { return (m_DisabledFeatures[ManualTuneFeatures.PcieFrequency] ? null : _PcieFrequency); } }

        IParameterDiscrete<float> IManualTuneBus.PciFrequency { get { return (m_DisabledFeatures[ManualTuneFeatures.PciFrequency] ? null : _PciFrequency); } }

        IParameterReaderDiscrete<float> IManualTuneReaderBus.PcieFrequency { get { return (m_DisabledFeatures[ManualTuneFeatures.PcieFrequency] ? null : _PcieFrequency); } }

        IParameterReaderDiscrete<float> IManualTuneReaderBus.PciFrequency { get { return (m_DisabledFeatures[ManualTuneFeatures.PciFrequency] ? null : _PciFrequency); } }

        #endregion
    }
}
