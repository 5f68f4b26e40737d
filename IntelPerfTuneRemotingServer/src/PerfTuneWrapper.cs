/*
 * Lets remoting clients reach a tuning engine through a single wrapper class that implements the
 * whole public tree of reader and input interfaces, so each sub-view the client asks for is itself
 * a PerfTuneWrapper. Construction runs _Init under m_Lock. _Init records the engine, subscribes to
 * its events and calls the _Init* helpers, which register a client-side wrapper for each leaf
 * parameter, meter and sub-object through _Wrap. Getters later resolve those registrations with
 * _GetWrapper, _GetList and _GetDictionary, passing true on input paths and false on reader paths,
 * while the sub-interface getters obtain a PerfTuneWrapper from _GetThis. Engine events are
 * re-raised to client delegates with this wrapper as sender, and a second PerfTuneWrapper built
 * without input support covers the boot state. Dispose detaches the engine handlers and clears the
 * engine fields, after which members that run _GeneralPreconditionTests throw.
 */
namespace Intel.PerfTune.RemotingServer
{
    /// <summary>
    /// Wrapper for Intel.PerfTune.FullControl.PerfTune that only exposes
    /// the underlying API exposed in the public OEM APIs.
    /// </summary>
    internal sealed class PerfTuneWrapper :
        BaseMultiObjectWrapper,
        Intel.PerfTune.Public.IPerfTuneInput,
        Intel.PerfTune.Public.IPerfTuneReader,
        Intel.PerfTune.Public.IAutoTuneInput,
        Intel.PerfTune.Public.IManualTuneInput,
        Intel.PerfTune.Public.IManualTuneInputProperties,
        Intel.PerfTune.Public.IManualTuneReader,
        Intel.PerfTune.Public.IManualTuneInputProcessor,
        Intel.PerfTune.Public.IManualTuneReaderProcessor,
        Intel.PerfTune.Public.IManualTuneInputMemoryBasics,
        Intel.PerfTune.Public.IManualTuneReaderMemoryBasics,
        Intel.PerfTune.Public.IManualTuneInputMemoryTiming,
        Intel.PerfTune.Public.IManualTuneReaderMemoryTiming,
        Intel.PerfTune.Public.IMemoryTimingInput,
        Intel.PerfTune.Public.IMemoryTimingReader,
        Intel.PerfTune.Public.IManualTuneInputBus,
        Intel.PerfTune.Public.IManualTuneReaderBus,
        Intel.PerfTune.Public.IManualTuneInputThermals,
        Intel.PerfTune.Public.IManualTuneReaderThermals,
        Intel.PerfTune.Public.IManualTuneReaderSummary,
        Intel.PerfTune.Public.IAutoTuneInputAcoustics,
        Intel.PerfTune.Public.IAutoTuneInputVoltageLimits,
        Intel.PerfTune.Public.IAutoTuneInputTime,
        Intel.PerfTune.Public.IAutoTuneInputTarget,
        Intel.PerfTune.Public.IPerfTuneReaderStatistics,
        Intel.PerfTune.Public.IHardwareMonitorReader,
        Intel.PerfTune.Public.IManualTuneThermalsInputQst,
        Intel.PerfTune.Public.IManualTuneThermalsReaderQst,
        Intel.PerfTune.Public.IManualTuneThermalsInputHeceta,
        Intel.PerfTune.Public.IManualTuneThermalsReaderHeceta,
        Intel.PerfTune.Public.IManualTuneThermalsInputManualDutyCycle,
        Intel.PerfTune.Public.IManualTuneInputProperty,
        Intel.PerfTune.Public.IManualTuneReaderProperty,
        Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycle,
        Intel.PerfTune.Public.IAutoTuneInputCaseFanOptions,
        Intel.PerfTune.Public.IAutoTuneInputComponentCoolingOptions,
        Intel.PerfTune.Public.IXmpInput,
        Intel.PerfTune.Public.IXmpReader,
        Intel.PerfTune.Public.IManualTuneInputPowerEvents,
        Intel.PerfTune.Public.IManualTuneReaderPowerEvents,
        System.ICloneable,
        System.IDisposable
    {
        #region Fields
        // Set once, under m_Lock, by the first Dispose. _GeneralPreconditionTests checks it before
        // the base checks, so guarded members throw before they touch the engine fields that
        // Dispose has cleared. A second Dispose sees it and returns at once.
        private bool m_IsDisposed;
        // The engine for wrappers built through _Init(perftune, state_at_boot). It stays null in
        // boot-state wrappers made by the (state_at_boot, client) constructor and is set to null
        // by Dispose, which is why the auto-tune and input-side sub-view getters test it before
        // they wrap anything.
        private Intel.PerfTune.Public.IPerfTuneInput m_PerfTune;
        // Holds the engine's ManualTune after _Init(perftune, state_at_boot) and stays null in
        // boot-state wrappers. The dirty-flag subscription and the manual-tune input calls
        // therefore only work in wrappers that have an engine.
        private Intel.PerfTune.Public.IManualTuneInput m_ManualTuneInput;
        // Source for every reader-side manual-tune getter. In engine wrappers it is the same
        // object as m_ManualTuneInput; in boot-state wrappers it is the boot-state reader. Because
        // both fields refer to one object in engine wrappers, an input getter and its reader twin
        // look up the same registered wrapper for a parameter.
        private Intel.PerfTune.Public.IManualTuneReader m_ManualTuneReader;

        // Client subscribers to OnApplyCommitTransactionComplete. The synchronized event accessors
        // combine and remove delegates here, and _PerfTune_OnApplyCommitTransactionComplete passes
        // the field to _ExecuteMulticastDelegates when the engine raises its event.
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneInput, Intel.PerfTune.Public.IApplyCommitTransaction> m_OnApplyCommitTransactionComplete;
        // Client subscribers to OnDisconnect, invoked by _PerfTune_OnDisconnect with this wrapper
        // in place of the engine as sender.
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.DisconnectFlags> m_OnDisconnect;
        // Client subscribers to OnAutoTuningProgress. The event name and the field name differ, so
        // the accessors and _PerfTune_OnAutoTuningProgress must both keep using this field.
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.AutoTuningProgress> m_OnAutoTuneProgress;
        // Client subscribers to OnAutoTuningInProgress, fed by _PerfTune_OnAutoTuningInProgress
        // with the engine's new boolean value.
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, bool> m_OnAutoTuningInProgress;
        // Client subscribers to OnDirtyFlagsChanged. It is only fed when m_ManualTuneInput exists,
        // because only then does _InitManualTuning attach the forwarding handler.
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IManualTuneInput, Intel.PerfTune.Public.DirtyFlags> m_OnDirtyFlagsChanged;
        // Backs the OnTuningStagesChanged event. The handler that _InitAutoTuning attaches to the
        // engine's TuningTime re-raises the new stage list to these delegates.
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IAutoTuneInputTime, System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.TuningStageInfo>> m_OnTuningTasksChangedWrapper;
        #endregion

        #region Init
        // Registers a wrapper for each auto-tuning parameter the engine exposes. Settable
        // parameters are wrapped with m_InputSupported and read-only ones with false. A group
        // (Acoustics, TuningTarget, TuningTime, VoltageLimits) is skipped when the engine returns
        // null for it, and a null AutoTune skips everything. The method also attaches the
        // tuning-stage handler, which Dispose removes under the same null checks.
        private void _InitAutoTuning()
        {
            // this method is supposed to be run when m_Lock is already held.
            Intel.PerfTune.Public.IAutoTuneInput wrapping_auto_tuning = m_PerfTune.AutoTune;
            // Reads AutoTune once into a local, and the group checks below test that local rather
            // than going back to m_PerfTune.
            if (wrapping_auto_tuning != null)
            {
                // AllowReboots hangs directly off AutoTune, so it is registered before any group
                // check. The AllowReboots getter later looks this entry up with input rights
                // requested.
                this._Wrap<Intel.GenericParameters.Input.IParameterInput<bool>, bool>(wrapping_auto_tuning.AllowReboots,
                    m_InputSupported);

                // Inside this block CaseFans and ComponentCooling are dereferenced without checks
                // of their own, so the engine must supply both whenever it supplies Acoustics.
                if (wrapping_auto_tuning.Acoustics != null)
                {
                    // The acoustic limit is a discrete choice that clients may set, so it takes
                    // m_InputSupported and is registered under the discrete-input interface that
                    // the AcousticLimit getter requests.
                    this._Wrap<Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.AcousticLimits>, Intel.PerfTune.Public.AcousticLimits>(
                        wrapping_auto_tuning.Acoustics.AcousticLimit,
                        m_InputSupported);

                    // Registered under the continuous-numeric input interface, which is the type
                    // the NumCaseFans getter asks _GetWrapper for.
                    this._Wrap<Intel.GenericParameters.Input.IParameterInputContinuousNumeric<int>, int>(wrapping_auto_tuning.Acoustics.CaseFans.NumCaseFans,
                        m_InputSupported);

                    // Cooling options take m_InputSupported, like the other auto-tuning inputs.
                    this._Wrap<Intel.PerfTune.Public.CoolableComponents,
                        Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.CoolingTypes>, Intel.PerfTune.Public.CoolingTypes>(
                        wrapping_auto_tuning.Acoustics.ComponentCooling.CoolingOptions,
                        m_InputSupported);

                    // Clients reach PreviewNoise only through the explicit
                    // IAutoTuneInputAcoustics.PreviewNoise getter, which resolves this entry.
                    this._Wrap<Intel.GenericParameters.Input.IParameterInput<bool>, bool>(wrapping_auto_tuning.Acoustics.PreviewNoise,
                        m_InputSupported);
                }

                // Every TuningTarget setting (the application target and the three Optimize flags)
                // is settable, so each takes m_InputSupported.
                if (wrapping_auto_tuning.TuningTarget != null)
                {
                    this._Wrap<Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.ApplicationTargets>, Intel.PerfTune.Public.ApplicationTargets>(
                        wrapping_auto_tuning.TuningTarget.ApplicationTarget,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.Input.IParameterInput<bool>, bool>(wrapping_auto_tuning.TuningTarget.OptimizeCPU,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.Input.IParameterInput<bool>, bool>(wrapping_auto_tuning.TuningTarget.OptimizeMemory,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.Input.IParameterInput<bool>, bool>(wrapping_auto_tuning.TuningTarget.OptimizePCIE,
                        m_InputSupported);
                }

                // TuningTime mixes a read-only stage count, registered with false, and a settable
                // duration, registered with m_InputSupported.
                if (wrapping_auto_tuning.TuningTime != null)
                {
                    // The number of selected stages is registered as a plain reader with input
                    // support off.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<int>, int>(wrapping_auto_tuning.TuningTime.NumSelectedTuningStages,
                        false);

                    // Registered with m_InputSupported so that a client with input rights can
                    // propose a new tuning duration through the wrapper.
                    this._Wrap<Intel.GenericParameters.Input.IParameterInput<System.TimeSpan>, System.TimeSpan>(wrapping_auto_tuning.TuningTime.TuningTime,
                        m_InputSupported);

                    // Attached only when TuningTime exists. Dispose repeats the AutoTune and
                    // TuningTime null checks before detaching, so the two sites must stay in step
                    // or the handler stays attached.
                    wrapping_auto_tuning.TuningTime.OnTuningStagesChanged
                        += this._TuningTime_OnTuningTasksChanged;
                }

                // Of the voltage limits only SpecLimit is settable. Every per-voltage maximum and
                // normal value is a read-only parameter registered with false.
                if (wrapping_auto_tuning.VoltageLimits != null)
                {
                    // The spec limit takes m_InputSupported. The SpecLimit getter asks for the
                    // discrete-input interface of the same underlying object.
                    this._Wrap<Intel.GenericParameters.Input.IParameterInput<Intel.PerfTune.Public.SpecLimits>, Intel.PerfTune.Public.SpecLimits>(wrapping_auto_tuning.VoltageLimits.SpecLimit,
                        m_InputSupported);

                    // One wrapper for each key of MaxVoltages, and an empty dictionary registers
                    // nothing. The MaxVoltages getter later maps the same dictionary through
                    // _GetDictionary.
                    foreach (Intel.PerfTune.Public.ConfigurableVoltages voltage_usage
                        in wrapping_auto_tuning.VoltageLimits.MaxVoltages.Keys)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapping_auto_tuning.VoltageLimits.MaxVoltages[voltage_usage],
                            false);
                    }

                    // Same registration for NormalVoltages, whose getter also maps the dictionary
                    // through _GetDictionary without input rights.
                    foreach (Intel.PerfTune.Public.ConfigurableVoltages voltage_usage
                        in wrapping_auto_tuning.VoltageLimits.NormalVoltages.Keys)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapping_auto_tuning.VoltageLimits.NormalVoltages[voltage_usage],
                            false);
                    }
                }
            }
        }

        // Re-raises the engine's tuning-stage change to client subscribers. The engine's sender
        // argument is not used and this wrapper is passed instead. The new stage collection is
        // forwarded as received, not wrapped, and EventGroups.OnTuningTasksChanged tags the call.
        private void _TuningTime_OnTuningTasksChanged(Intel.PerfTune.Public.IAutoTuneInputTime sender,
            System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.TuningStageInfo> new_value)
        {
            this._ExecuteMulticastDelegates<Intel.PerfTune.Public.IAutoTuneInputTime, System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.TuningStageInfo>, object>(
                PerfTuneWrapper.EventGroups.OnTuningTasksChanged,
                m_OnTuningTasksChangedWrapper,
                this, this,
                new_value,
                null, null);
        }

        // Registers wrappers for the manual-tuning parameters, meters and sub-objects reachable
        // from m_ManualTuneReader, region by region, and then attaches the dirty-flag handler when
        // m_ManualTuneInput exists. In an engine wrapper m_ManualTuneReader is the engine's live
        // ManualTune, whatever the local below is called. In a boot-state wrapper it is the boot
        // state, and the wrapper was constructed with supports_input false. A region whose engine
        // object is null is skipped.
        private void _InitManualTuning()
        {
            // this method is supposed to be run when m_Lock is already held.
            Intel.PerfTune.Public.IManualTuneReader wrapped_state_at_boot = m_ManualTuneReader;

            // Both _Init overloads assign a non-null reader before they call here, and this check
            // guards every region at once.
            if (wrapped_state_at_boot != null)
            {
                #region Bus
                // The bus frequencies are settable, so both take m_InputSupported. The public
                // PcieFrequency and PciFrequency getters and their explicit reader twins all
                // resolve to these entries.
                if (wrapped_state_at_boot.Bus != null)
                {
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Bus.PcieFrequency,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Bus.PciFrequency,
                        m_InputSupported);
                }
                #endregion

                #region MemoryBasics
                // MemoryMode is the only read-only entry in this region and is registered with
                // false. The frequency, voltage, reference, total-memory and multiplier entries
                // take m_InputSupported.
                if (wrapped_state_at_boot.MemoryBasics != null)
                {
                    // Registered under the discrete-reader interface. The input getter for
                    // MemoryFrequencyMhz requests the discrete-input interface of the same
                    // underlying object.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.MemoryBasics.MemoryFrequencyMhz,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.MemoryModes>, Intel.PerfTune.Public.MemoryModes>(wrapped_state_at_boot.MemoryBasics.MemoryMode,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.MemoryBasics.MemoryVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.MemoryBasics.ReferenceFrequencyMhz,
                        m_InputSupported);

                    // TotalMemory is registered with m_InputSupported even though clients only
                    // reach it through the reader interface, via the public TotalMemory getter.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<int>, int>(wrapped_state_at_boot.MemoryBasics.TotalMemory,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.MemoryBasics.MemoryMultiplier,
                        m_InputSupported);
                }
                #endregion

                #region MemoryTiming
                // Memory timing registers three kinds of entry: a MemoryInfoWrapper for each
                // memory stick, the read-only bank and slot counts, and a MemoryInfoWrapper for
                // the system timing object followed by each of its timing parameters. The
                // IMemoryTimingInput and IMemoryTimingReader getters on this class look those
                // parameters up one at a time.
                if (wrapped_state_at_boot.MemoryTiming != null)
                {
                    // An empty stick list registers nothing. The MemorySticks getter maps the same
                    // list through _GetList.
                    foreach (Intel.PerfTune.Public.IMemoryStickReader memory_info
                        in wrapped_state_at_boot.MemoryTiming.MemorySticks)
                    {
                        // Each stick gets its own MemoryInfoWrapper bound to the client object,
                        // registered as the wrapper for that underlying stick.
                        this._Wrap<Intel.PerfTune.Public.IMemoryStickReader>(memory_info,
                            new MemoryInfoWrapper(memory_info, m_ClientObject));
                    }

                    // The bank count and the slots-per-bank count are plain readers with input
                    // support off.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<int>, int>(wrapped_state_at_boot.MemoryTiming.NumMemoryBanks,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<int>, int>(wrapped_state_at_boot.MemoryTiming.SlotsPerBank,
                        false);

                    // SystemMemoryTiming is dereferenced without a null check, so the engine must
                    // supply it whenever MemoryTiming is present. The explicit reader getter for
                    // SystemMemoryTiming returns this MemoryInfoWrapper, while the input getter
                    // returns a PerfTuneWrapper from _GetThis.
                    this._Wrap<Intel.PerfTune.Public.IMemoryTimingReader>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming,
                        new MemoryInfoWrapper(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming, m_ClientObject));
                    // Every timing value is registered on its own with m_InputSupported. The input
                    // properties (tCL, tRCD and the rest) and their explicit reader twins both
                    // look these entries up.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.CPC,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.Static_tRD,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tCL,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tRASmin,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tRCD,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tRP,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tWR,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tRFC,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tRRD,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tWTR,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tRTP,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tFAW,
                        m_InputSupported);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>, int>(wrapped_state_at_boot.MemoryTiming.SystemMemoryTiming.tRC,
                        m_InputSupported);
                }
                #endregion

                #region Processor
                // All processor settings are settable and take m_InputSupported. Each one has a
                // public input getter and an explicit IManualTuneReaderProcessor getter, and both
                // resolve to the entry registered here.
                if (wrapped_state_at_boot.Processor != null)
                {
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.CpuVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.FsbVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.HostClockFrequency,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.IchVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.MchVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.Multiplier,
                        m_InputSupported);

                    // The boolean switches (TurboModeEnable, TurboCurrentLimiter, PllSwitch,
                    // EISTEnable) are registered under the discrete-reader interface, the same as
                    // the float settings.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.Processor.TurboModeEnable,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.TurboCurrentMax,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.TurboPowerMax,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.Processor.TurboCurrentLimiter,
                        m_InputSupported);

                    // The per-core turbo ratios are four separate entries, one per active-core
                    // count from one to four, each with its own getter pair.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.OneCoreMaxTurboRatio,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.TwoCoreMaxTurboRatio,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.ThreeCoreMaxTurboRatio,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.FourCoreMaxTurboRatio,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.UncoreVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.QpiVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.IohVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.Processor.PllSwitch,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.QpiMultiplier,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.UncoreMultiplier,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>, float>(wrapped_state_at_boot.Processor.PchVoltage,
                        m_InputSupported);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.Processor.EISTEnable,
                        m_InputSupported);
                }
                #endregion

                #region Summary
                // Summary values are readings, so every entry here is registered with false,
                // whether it is a parameter or a meter.
                if (wrapped_state_at_boot.Summary != null)
                {
                    // The Actual* entries are meters and the Input* entries are parameters. Both
                    // kinds are looked up later through _GetWrapper with input rights off.
                    this._Wrap<Intel.PerfTune.Public.IMeterReader<float>, float>(wrapped_state_at_boot.Summary.ActualCpuVoltage,
                        false);

                    this._Wrap<Intel.PerfTune.Public.IMeterReader<float>, float>(wrapped_state_at_boot.Summary.ActualMchVoltage,
                        false);

                    this._Wrap<Intel.PerfTune.Public.IMeterReader<float>, float>(wrapped_state_at_boot.Summary.ActualIohVoltage,
                        false);

                    this._Wrap<Intel.PerfTune.Public.IMeterReader<float>, float>(wrapped_state_at_boot.Summary.ActualMemoryVoltage,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.CpuSpeed,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.MaxTurboCpuSpeed,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.HostClockFrequencyMhz,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.InputCpuVoltage,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.InputIchVoltage,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.InputMchVoltage,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.InputIohVoltage,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.InputMemoryVoltage,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.Multiplier,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.PCIEBusMhz,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.QPISpeed,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.UncoreSpeed,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.SystemBusSpeed,
                        false);

                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(wrapped_state_at_boot.Summary.SystemMemoryMhz,
                        false);

                    // Each VoltageSummary contributes two wrappers, its Input parameter and its
                    // Actual meter. The VoltageSummaries getter rebuilds summaries from exactly
                    // these two entries for each key.
                    foreach (Intel.PerfTune.Public.VoltageSummary voltage_summary
                        in wrapped_state_at_boot.Summary.VoltageSummaries.Values)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<float>, float>(voltage_summary.Input,
                            false);

                        this._Wrap<Intel.PerfTune.Public.IMeterReader<float>, float>(voltage_summary.Actual,
                            false);
                    }
                }
                #endregion

                #region Thermals
                // The thermal region covers fan speed meters, the control mode, sensors, the
                // optional QST, Heceta and manual duty-cycle controllers, and the throttling
                // readings. Each optional part is tested on its own.
                if (wrapped_state_at_boot.Thermals != null)
                {
                    // Fan speed meters are keyed by fan usage in the engine. Only the values are
                    // registered here, and the FanSpeeds getter maps the dictionary back with
                    // _GetDictionary.
                    foreach (Intel.PerfTune.Public.IMeterReader<int> fan_speed
                        in wrapped_state_at_boot.Thermals.FanSpeeds.Values)
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<int>, int>(fan_speed,
                            false);
                    }

                    // The thermal control mode is the one settable top-level thermal value, so it
                    // takes m_InputSupported.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.ThermalControlMode>, Intel.PerfTune.Public.ThermalControlMode>(wrapped_state_at_boot.Thermals.Mode,
                        m_InputSupported);

                    // Temperature sensor meters are read-only, and the Sensors getter maps them by
                    // key in the same way as fan speeds.
                    foreach (Intel.PerfTune.Public.IMeterReader<float> sensors
                        in wrapped_state_at_boot.Thermals.Sensors.Values)
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<float>, float>(sensors,
                            false);
                    }

                    // Each QST fan controller gets a ThermalWrapper built with m_InputSupported
                    // and the client object, registered against the underlying controller.
                    if (wrapped_state_at_boot.Thermals.QstAuto != null)
                    {
                        foreach (Intel.PerfTune.Public.IManualTuneThermalsReaderQstFanController fan_controller
                            in wrapped_state_at_boot.Thermals.QstAuto.FanControllers)
                        {
                            this._Wrap<Intel.PerfTune.Public.IManualTuneThermalsReaderQstFanController>(fan_controller,
                                new ThermalWrapper(fan_controller, m_InputSupported, m_ClientObject));
                        }
                    }

                    // Same QstAuto test as above, repeated for the temperature response units,
                    // each of which also gets its own ThermalWrapper.
                    if (wrapped_state_at_boot.Thermals.QstAuto != null)
                    {
                        foreach (Intel.PerfTune.Public.IManualTuneThermalsReaderQstTempResponseUnit temp_response_unit
                            in wrapped_state_at_boot.Thermals.QstAuto.TempResponseUnits)
                        {
                            this._Wrap<Intel.PerfTune.Public.IManualTuneThermalsReaderQstTempResponseUnit>(temp_response_unit,
                                new ThermalWrapper(temp_response_unit, m_InputSupported, m_ClientObject));
                        }
                    }

                    // Heceta fan controllers get ThermalWrappers in the same way when HecetaAuto
                    // is present.
                    if (wrapped_state_at_boot.Thermals.HecetaAuto != null)
                    {
                        foreach (Intel.PerfTune.Public.IManualTuneThermalsReaderHecetaFanController fan_controller
                            in wrapped_state_at_boot.Thermals.HecetaAuto.FanControllers)
                        {
                            this._Wrap<Intel.PerfTune.Public.IManualTuneThermalsReaderHecetaFanController>(fan_controller,
                                new ThermalWrapper(fan_controller, m_InputSupported, m_ClientObject));
                        }
                    }

                    // Heceta zones are keyed by sensor usage. Only the zone values get
                    // ThermalWrappers, and the Zones getters map the dictionary with
                    // _GetDictionary.
                    if (wrapped_state_at_boot.Thermals.HecetaAuto != null)
                    {
                        foreach (Intel.PerfTune.Public.IManualTuneThermalsReaderHecetaZone zone
                            in wrapped_state_at_boot.Thermals.HecetaAuto.Zones.Values)
                        {
                            this._Wrap<Intel.PerfTune.Public.IManualTuneThermalsReaderHecetaZone>(zone,
                                new ThermalWrapper(zone, m_InputSupported, m_ClientObject));
                        }
                    }

                    // One ThermalWrapper per manual duty-cycle fan controller, built with the same
                    // input flag and client object.
                    if(wrapped_state_at_boot.Thermals.ManualThermalControl != null)
                    {
                        foreach(Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycleFanController fan_controller
                            in wrapped_state_at_boot.Thermals.ManualThermalControl.FanControllers)
                        {
                            this._Wrap<Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycleFanController>(fan_controller,
                                    new ThermalWrapper(fan_controller, m_InputSupported, m_ClientObject));
                        }
                    }

                    // The throttling state and the throttle monitor are optional and read-only.
                    // Their explicit getters repeat these null checks before they look the entries
                    // up.
                    if (wrapped_state_at_boot.Thermals.ProcessorThermalThrottling != null)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.Thermals.ProcessorThermalThrottling,
                            false);
                    }

                    if (wrapped_state_at_boot.Thermals.ProcessorThermalThrottleMonitor != null)
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<float>, float>(wrapped_state_at_boot.Thermals.ProcessorThermalThrottleMonitor,
                            false);
                    }
                }
                #endregion

                #region Properties
                // The whole properties collection is represented by one
                // PropertiesCollectionWrapper, which the IManualTuneReader.Properties getter
                // resolves.
                if (wrapped_state_at_boot.Properties != null)
                {
                    this._Wrap<Intel.PerfTune.Public.IPropertiesCollection>(wrapped_state_at_boot.Properties,
                        new PropertiesCollectionWrapper(wrapped_state_at_boot.Properties, m_ClientObject));
                }
                #endregion

                #region XMP and PowerEvent
                // Each XMP entry is optional and tested on its own. SelectedProfile and
                // AllowUnsupportedProfiles take m_InputSupported, and the IXmpInput and IXmpReader
                // getters repeat the same null tests.
                if (wrapped_state_at_boot.XmpSupport != null)
                {
                    if (wrapped_state_at_boot.XmpSupport.SelectedProfile != null)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.XmpSelection>, Intel.PerfTune.Public.XmpSelection>(wrapped_state_at_boot.XmpSupport.SelectedProfile, m_InputSupported);
                    }

                    if (wrapped_state_at_boot.XmpSupport.AllowUnsupportedProfiles != null)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.XmpSupport.AllowUnsupportedProfiles, m_InputSupported);
                    }

                    // Only the version 1.3 and 1.4 profiles are requested and registered here, and
                    // the engine may return null for either. The GetXmpProfile method on this
                    // class later looks up a wrapper for whatever profile the engine returns.
                    Intel.PerfTune.Public.IXmpProfile xmp_1_3_profile = wrapped_state_at_boot.XmpSupport.GetXmpProfile(Intel.PerfTune.Public.XmpSelection.XmpVersion1_3);
                    if (xmp_1_3_profile != null)
                    {
                        this._Wrap<Intel.PerfTune.Public.IXmpProfile>(xmp_1_3_profile,
                            new XmpProfileWrapper(xmp_1_3_profile, m_ClientObject));
                    }

                    Intel.PerfTune.Public.IXmpProfile xmp_1_4_profile = wrapped_state_at_boot.XmpSupport.GetXmpProfile(Intel.PerfTune.Public.XmpSelection.XmpVersion1_4);
                    if (xmp_1_4_profile != null)
                    {
                        this._Wrap<Intel.PerfTune.Public.IXmpProfile>(xmp_1_4_profile,
                            new XmpProfileWrapper(xmp_1_4_profile, m_ClientObject));
                    }
                }

                // All four power-event values are optional and settable, so each is registered
                // with m_InputSupported only when the engine supplies it.
                if (wrapped_state_at_boot.PowerEventSwitching != null)
                {
                    if (wrapped_state_at_boot.PowerEventSwitching.AlignedToCurrentState != null)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.PowerEventSwitching.AlignedToCurrentState, m_InputSupported);
                    }

                    if (wrapped_state_at_boot.PowerEventSwitching.CurrentState != null)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.PowerState>, Intel.PerfTune.Public.PowerState>(wrapped_state_at_boot.PowerEventSwitching.CurrentState,m_InputSupported);
                    }

                    if (wrapped_state_at_boot.PowerEventSwitching.EventSwitchingEnabled != null)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.PowerEventSwitching.EventSwitchingEnabled, m_InputSupported);
                    }

                    if (wrapped_state_at_boot.PowerEventSwitching.ValidProfileSetPresent != null)
                    {
                        this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>, bool>(wrapped_state_at_boot.PowerEventSwitching.ValidProfileSetPresent, m_InputSupported);
                    }
                }
                #endregion
            }

            // The dirty-flag subscription runs after the registrations and does not depend on
            // them. In boot-state wrappers m_ManualTuneInput is null, so no handler is attached,
            // and Dispose uses the same null check when it detaches.
            Intel.PerfTune.Public.IManualTuneInput wrapped_manual_tune_input = m_ManualTuneInput;
            if (wrapped_manual_tune_input != null)
            {
                wrapped_manual_tune_input.OnDirtyFlagsChanged 
                    += this._ManualTuneInput_OnDirtyFlagsChanged;
            }
        }

        // Forwards the engine's dirty-flag change to client subscribers, with this wrapper as
        // sender and the DirtyFlags value passed through unchanged.
        private void _ManualTuneInput_OnDirtyFlagsChanged(Intel.PerfTune.Public.IManualTuneInput sender,
            Intel.PerfTune.Public.DirtyFlags new_value)
        {
            this._ExecuteMulticastDelegates<Intel.PerfTune.Public.IManualTuneInput, Intel.PerfTune.Public.DirtyFlags, object>(
                PerfTuneWrapper.EventGroups.OnDirtyFlags,
                m_OnDirtyFlagsChanged,
                this, this,
                new_value,
                null, null);
        }

        // Registers one read-only wrapper for each meter in the engine's All list. A meter exposes
        // its value type only through DataType, so the chain of type tests casts it to the
        // matching IMeterReader<T> before calling the generic _Wrap; for example, a meter whose
        // DataType is typeof(float) is wrapped as IMeterReader<float>. The method reads m_PerfTune
        // directly, so it is only called from _Init(perftune, state_at_boot) after the engine is
        // assigned.
        private void _InitHardwareMonitoring()
        {
            Intel.PerfTune.Public.IHardwareMonitorReader wrapped_hardware_monitor
                = m_PerfTune.HardwareMonitor;

            if (wrapped_hardware_monitor != null)
            {
                // The All getter later maps this same list through _GetList, so every meter in it
                // needs an entry from this loop.
                foreach (Intel.PerfTune.Public.IMeterReader wrapped_data_type_agnostic_meter
                    in wrapped_hardware_monitor.All)
                {
                    // DataType is compared against exact Type objects, so a meter whose value type
                    // is not one of the twelve listed types falls through to the exception.
                    if (wrapped_data_type_agnostic_meter.DataType == typeof(sbyte))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<sbyte>, sbyte>((Intel.PerfTune.Public.IMeterReader<sbyte>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(byte))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<byte>, byte>((Intel.PerfTune.Public.IMeterReader<byte>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(short))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<short>, short>((Intel.PerfTune.Public.IMeterReader<short>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(ushort))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<ushort>, ushort>((Intel.PerfTune.Public.IMeterReader<ushort>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(int))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<int>, int>((Intel.PerfTune.Public.IMeterReader<int>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(uint))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<uint>, uint>((Intel.PerfTune.Public.IMeterReader<uint>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(long))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<long>, long>((Intel.PerfTune.Public.IMeterReader<long>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(ulong))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<ulong>, ulong>((Intel.PerfTune.Public.IMeterReader<ulong>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(float))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<float>, float>((Intel.PerfTune.Public.IMeterReader<float>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(double))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<double>, double>((Intel.PerfTune.Public.IMeterReader<double>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(string))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<string>, string>((Intel.PerfTune.Public.IMeterReader<string>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else if (wrapped_data_type_agnostic_meter.DataType == typeof(bool))
                    {
                        this._Wrap<Intel.PerfTune.Public.IMeterReader<bool>, bool>((Intel.PerfTune.Public.IMeterReader<bool>)wrapped_data_type_agnostic_meter,
                            false);
                    }
                    else
                    {
                        // An unsupported value type aborts initialization. The exception leaves
                        // _Init and therefore the constructor, and the lock statement in _Init
                        // still releases m_Lock.
                        throw new System.Exception(@"Unable to cast IMeterReader to IMeterReader<T> because T is not sbyte, byte, short, ushort, int, uint, long, ulong, float, double, string, or bool.");
                    }
                }
            }
        }
        #endregion

        #region Constructor/Destructor
        // Calls Dispose when the garbage collector finalizes the wrapper. The m_IsDisposed check
        // in Dispose turns this into a no-op after an explicit Dispose.
        ~PerfTuneWrapper()
        {
            this.Dispose();
        }
        #endregion

        #region ctors
        //ctor a
        public PerfTuneWrapper(bool supports_input,
            Intel.PerfTune.FullControl.IPerfTune perftune, float remoting_timeout,
            RemotingClient client_object)
            : base(supports_input, client_object)
        {
            // Rejects a null engine before any wrapper is built or any event is attached.
            if (perftune == null)
            {
                throw new System.ArgumentNullException(@"perftune");
            }

            // Builds the boot-state view as a separate PerfTuneWrapper through the (state_at_boot,
            // client) constructor. That constructor passes false for input support and throws if
            // StateAtBoot is null. _Init then registers it as the wrapper for the engine's
            // StateAtBoot, so the StateAtBoot getter returns it.
            Intel.PerfTune.Public.IManualTuneInput perftune_readonly_state_at_boot
                = new PerfTuneWrapper(perftune.StateAtBoot, m_ClientObject);

            // _Init takes m_Lock and completes all registrations and subscriptions before this
            // constructor continues.
            this._Init(perftune, perftune_readonly_state_at_boot);

            // Assigned after _Init. Of the constructors here only this one sets a timeout, which
            // InitializeLifetimeService turns into a finite remoting lease measured in
            // milliseconds; for example, 60000 gives a 60-second initial lease.
            m_RemotingTimeout = remoting_timeout;
        }

        //ctor b
        public PerfTuneWrapper(bool supports_input,
            Intel.PerfTune.FullControl.IPerfTune perftune,
            RemotingClient client_object)
            : base(supports_input, client_object)
        {
            // Same null check as the timeout overload. This constructor never assigns
            // m_RemotingTimeout, so InitializeLifetimeService returns null for these wrappers.
            if (perftune == null)
            {
                throw new System.ArgumentNullException(@"perftune");
            }

            // Builds the boot-state view the same way as the timeout overload, with input support
            // off.
            Intel.PerfTune.Public.IManualTuneInput perftune_readonly_state_at_boot
                = new PerfTuneWrapper(perftune.StateAtBoot, m_ClientObject);

            // Runs the full engine initialization. The only difference from the timeout overload
            // is the missing lease timeout.
            this._Init(perftune, perftune_readonly_state_at_boot);
        }

        //ctor c
        private PerfTuneWrapper(bool supports_input,
            Intel.PerfTune.Public.IPerfTuneInput perftune,
            Intel.PerfTune.Public.IManualTuneReader state_at_boot,
            RemotingClient client_object)
            : base(supports_input, client_object)
        {
            // Used by Clone. With an engine it takes the full _Init path and registers
            // state_at_boot as the boot-state wrapper. Without one it builds a reader-only wrapper
            // over state_at_boot, but still with the caller's supports_input, unlike the
            // (state_at_boot, client) constructor.
            if (perftune != null)
            {
                this._Init(perftune, state_at_boot);
            }
            else
            {
                this._Init(state_at_boot);
            }
        }

        //ctor d
        private PerfTuneWrapper(Intel.PerfTune.Public.IManualTuneInput state_at_boot,
            RemotingClient client_object)
            : base(false, client_object)
        {
            // The boot-state constructor always passes false for input support to the base, so
            // every entry it registers is read-only.
            if (state_at_boot == null)
            {
                throw new System.ArgumentNullException(@"state_at_boot");
            }

            // Takes the reader-only path, which leaves m_PerfTune and m_ManualTuneInput null.
            this._Init(state_at_boot);
        }

        // Has no body. Both _Init overloads call it before they take m_Lock, so any shared setup
        // placed here would run unlocked and before the engine fields are assigned.
        private void _Init()
        {
        }

        //_Init d
        private void _Init(Intel.PerfTune.Public.IManualTuneReader state_at_boot)
        {
            // Reader-only setup. It records state_at_boot as m_ManualTuneReader and registers its
            // parameters, while m_PerfTune and m_ManualTuneInput stay null. Getters that test
            // those fields, such as AutoTune, Statistics, HardwareMonitor and the input-side
            // sub-views, return null for such a wrapper.
            if (state_at_boot == null)
            {
                throw new System.ArgumentNullException(@"state_at_boot");
            }

            this._Init();

            // The field assignment and the registrations happen together under m_Lock, the same
            // lock Dispose takes to clear the fields.
            lock (m_Lock)
            {
                m_ManualTuneReader = state_at_boot;

                this._InitManualTuning();
            }
        }

        //_Init c
        private void _Init(Intel.PerfTune.Public.IPerfTuneInput perftune,
            Intel.PerfTune.Public.IManualTuneReader state_at_boot)
        {
            // Both arguments are required on the engine path. A null state_at_boot would leave the
            // engine's StateAtBoot without a registered wrapper.
            if (perftune == null)
            {
                throw new System.ArgumentNullException(@"perftune");
            }
            if (state_at_boot == null)
            {
                throw new System.ArgumentNullException(@"state_at_boot");
            }

            this._Init();

            // Everything from assigning the engine to the last registration runs under m_Lock,
            // which matches the lock Dispose takes to undo it.
            lock (m_Lock)
            {
                m_PerfTune = perftune;
                // One ManualTune object backs both the input side and the reader side, so each
                // manual-tune parameter has a single underlying object and a single registered
                // wrapper.
                m_ManualTuneReader = m_ManualTuneInput = m_PerfTune.ManualTune;

                // Registers the caller-built boot-state wrapper as the client-side face of the
                // engine's StateAtBoot. The StateAtBoot getter then returns it through
                // _GetWrapper.
                this._Wrap<Intel.PerfTune.Public.IManualTuneReader>(m_PerfTune.StateAtBoot,
                    state_at_boot);

                // The four engine events are attached before the registrations. Each handler
                // forwards to the matching client delegate field, and Dispose removes all four.
                m_PerfTune.OnAutoTuningProgress 
                    += this._PerfTune_OnAutoTuningProgress;
                m_PerfTune.OnAutoTuningInProgress 
                    += this._PerfTune_OnAutoTuningInProgress;
                m_PerfTune.OnDisconnect 
                    += this._PerfTune_OnDisconnect;
                m_PerfTune.OnApplyCommitTransactionComplete 
                    += this._PerfTune_OnApplyCommitTransactionComplete;

                // These helpers need m_PerfTune and m_ManualTuneReader, so they must stay after
                // the assignments above. _InitHardwareMonitoring can throw on a meter type it does
                // not know.
                this._InitAutoTuning();
                this._InitManualTuning();
                this._InitHardwareMonitoring();

                // The tuning statistics are read-only parameters, wrapped like the meters without
                // input support; the statistics getters below look them up.
                if (m_PerfTune.Statistics != null)
                {
                    // The statistics are registered with false, and the three getters in the
                    // IPerfTuneReaderStatistics region look these entries up.
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<bool>, bool>(m_PerfTune.Statistics.IsCpuTuned, false);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<bool>, bool>(m_PerfTune.Statistics.IsMemoryTuned, false);
                    this._Wrap<Intel.GenericParameters.ReadOnly.IParameterReader<System.DateTime>, System.DateTime>(m_PerfTune.Statistics.LastImproperShutdown, false);
                }
            }
        }
        #endregion


        #region Non-Event Delegates
        // Forwards the engine's apply or commit completion to client subscribers. The transaction
        // object is passed through as received, and the wrapper stands in as sender.
        private void _PerfTune_OnApplyCommitTransactionComplete(Intel.PerfTune.Public.IPerfTuneInput sender,
            Intel.PerfTune.Public.IApplyCommitTransaction new_value)
        {
            this._ExecuteMulticastDelegates<Intel.PerfTune.Public.IPerfTuneInput, Intel.PerfTune.Public.IApplyCommitTransaction, object>(
                PerfTuneWrapper.EventGroups.OnApplyCommitTransactionComplete,
                m_OnApplyCommitTransactionComplete,
                this, this,
                new_value,
                null, null);
        }

        // Forwards the engine's in-progress flag to OnAutoTuningInProgress subscribers, tagged
        // with its own event group.
        private void _PerfTune_OnAutoTuningInProgress(Intel.PerfTune.Public.IPerfTuneReader sender,
            bool new_value)
        {
            this._ExecuteMulticastDelegates<Intel.PerfTune.Public.IPerfTuneReader, bool, object>(
                PerfTuneWrapper.EventGroups.OnAutoTuningInProgress,
                m_OnAutoTuningInProgress,
                this, this,
                new_value,
                null, null);
        }

        // Forwards the engine's disconnect notice and its DisconnectFlags to OnDisconnect
        // subscribers.
        private void _PerfTune_OnDisconnect(Intel.PerfTune.Public.IPerfTuneReader sender,
            Intel.PerfTune.Public.DisconnectFlags new_value)
        {
            this._ExecuteMulticastDelegates<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.DisconnectFlags, object>(
                PerfTuneWrapper.EventGroups.OnDisconnect,
                m_OnDisconnect,
                this, this,
                new_value,
                null, null);
        }

        // Forwards each auto-tuning progress value, unwrapped, to the delegates stored in
        // m_OnAutoTuneProgress.
        private void _PerfTune_OnAutoTuningProgress(Intel.PerfTune.Public.IPerfTuneReader sender,
            Intel.PerfTune.Public.AutoTuningProgress new_value)
        {
            this._ExecuteMulticastDelegates<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.AutoTuningProgress, object>(
                PerfTuneWrapper.EventGroups.OnAutoTuneProgress,
                m_OnAutoTuneProgress,
                this, this,
                new_value,
                null, null);
        }
        #endregion

        #region MarshalByRef
        // Puts the disposal check in front of the base checks and passes with_input_support on
        // unchanged. Members that change engine state call it with true, and read-only members
        // call it with false.
        protected override void _GeneralPreconditionTests(
            bool with_input_support)
        {
            // Checked without m_Lock. Dispose sets the flag under the lock before it clears the
            // fields.
            if (m_IsDisposed)
            {
                throw new System.Exception(@"Caller was disconnected prior to calling this method or property.");
            }

            base._GeneralPreconditionTests(with_input_support);
        }

        // Controls the .NET remoting lifetime of this object. Without a timeout it returns null,
        // which remoting treats as an infinite lease. With a timeout of, say, 30000, the base
        // lease gets a 30-second initial time and sponsorship timeout, and a zero renew-on-call
        // time, so client calls do not extend the lease.
        public override object InitializeLifetimeService()
        {
            object lease_non_infinite = null;
            if (m_RemotingTimeout.HasValue)
            {
                System.Runtime.Remoting.Lifetime.ILease lease
                    = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();

                // Lease properties can only be changed while the lease is in its Initial state. In
                // any other state the base lease is returned as it is.
                if (lease != null && lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
                {
                    lease.InitialLeaseTime = System.TimeSpan.FromMilliseconds(m_RemotingTimeout.Value);
                    lease.SponsorshipTimeout = System.TimeSpan.FromMilliseconds(m_RemotingTimeout.Value);
                    // A zero renew-on-call time means incoming calls never push the expiry out, so
                    // the lease ends after the initial time unless a sponsor renews it.
                    lease.RenewOnCallTime = System.TimeSpan.FromMilliseconds(0.0);
                }

                lease_non_infinite = lease;
            }
            return lease_non_infinite;
        }
        #endregion

        #region IDisposable methods
        // Runs its cleanup only once, under m_Lock. The first call marks the wrapper disposed,
        // calls the base Dispose, detaches every engine handler this wrapper attached and nulls
        // the three engine fields. Later calls, including the one from the finalizer, return at
        // the flag check.
        public override void Dispose()
        {
            lock (m_Lock)
            {
                if (m_IsDisposed)
                {
                    return;
                }
                // Set before the cleanup, so a Dispose arriving during cleanup returns at once and
                // guarded members already throw.
                m_IsDisposed = true;

                base.Dispose();

                // Only engine wrappers attached engine events, so boot-state wrappers skip this
                // block.
                if (m_PerfTune != null)
                {
                    m_PerfTune.OnAutoTuningProgress
                            -= this._PerfTune_OnAutoTuningProgress;
                    m_PerfTune.OnAutoTuningInProgress
                            -= this._PerfTune_OnAutoTuningInProgress;
                    m_PerfTune.OnDisconnect
                            -= this._PerfTune_OnDisconnect;
                    m_PerfTune.OnApplyCommitTransactionComplete
                            -= this._PerfTune_OnApplyCommitTransactionComplete;

                    // Mirrors the null checks in _InitAutoTuning, so the stage handler is removed
                    // under the same conditions under which it was added.
                    if (m_PerfTune.AutoTune != null
                        && m_PerfTune.AutoTune.TuningTime != null)
                    {
                        m_PerfTune.AutoTune.TuningTime.OnTuningStagesChanged
                            -= this._TuningTime_OnTuningTasksChanged;
                    }
                }

                // The dirty-flag handler was attached only when m_ManualTuneInput existed, and it
                // is detached under the same test.
                if (m_ManualTuneInput != null)
                {
                    m_ManualTuneInput.OnDirtyFlagsChanged
                            -= this._ManualTuneInput_OnDirtyFlagsChanged;
                }

                // With the fields null, getters that test them return null, and members that
                // dereference them without a test fail.
                m_PerfTune = null;
                m_ManualTuneInput = null;
                m_ManualTuneReader = null;
            }
        }
        #endregion

        #region System.ICloneable
        // The clone wraps the same engine and client, with a boot-state wrapper of its own over
        // the same boot state, so both objects act on one engine. The clone has no remoting
        // timeout.
        public object Clone()
        {
            // Passes m_InputSupported on, so the clone keeps the source's input rights. For an
            // engine wrapper a fresh boot-state wrapper is built from the engine's StateAtBoot,
            // cast to IManualTuneInput. For a boot-state wrapper m_ManualTuneReader is reused and
            // the private constructor takes its reader-only path. After Dispose both fields are
            // null, and that path throws ArgumentNullException.
            PerfTuneWrapper copy = new PerfTuneWrapper(
                m_InputSupported,
                m_PerfTune,
                m_PerfTune != null
                    ? new PerfTuneWrapper((Intel.PerfTune.Public.IManualTuneInput)m_PerfTune.StateAtBoot, m_ClientObject)
                    : m_ManualTuneReader,
                m_ClientObject);

            return copy;
        }
        #endregion

        #region Intel.PerfTune.Public.IPerfTuneInput

        // Returns null for boot-state wrappers, for disposed wrappers, and when the engine has no
        // auto-tuning. Otherwise it returns a PerfTuneWrapper for IAutoTuneInput with input rights
        // requested.
        public Intel.PerfTune.Public.IAutoTuneInput AutoTune
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.AutoTune == null)
                {
                    return null;
                }

                // Despite its name, this local holds the engine's underlying AutoTune object,
                // which is what _GetThis receives.
                object cached_wrapper = m_PerfTune.AutoTune;

                object client_wrapper_object = this._GetThis<Intel.PerfTune.Public.IAutoTuneInput>(true, cached_wrapper);

                return (PerfTuneWrapper)client_wrapper_object;
            }
        }

        // Checks the engine's ManualTune but hands m_ManualTuneInput to _GetThis. After
        // _Init(perftune, state_at_boot) these are the same object.
        Intel.PerfTune.Public.IManualTuneInput Intel.PerfTune.Public.IPerfTuneInput.ManualTune
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.ManualTune == null)
                {
                    return null;
                }

                object cached_wrapper = m_ManualTuneInput;
                object wrapper = this._GetThis<Intel.PerfTune.Public.IManualTuneInput>(true, cached_wrapper);

                return (PerfTuneWrapper)wrapper;
            }
        }

        // Requires input rights and a live wrapper, then forwards to the engine.
        public void AutoTuneStartStop()
        {
            this._GeneralPreconditionTests(true);

            m_PerfTune.AutoTuneStartStop();
        }

        // Requires input rights and returns the engine's long result unchanged.
        public long CommitManualTune()
        {
            this._GeneralPreconditionTests(true);
            return m_PerfTune.CommitManualTune();
        }

        // Same guard as CommitManualTune, and the engine's long result is returned as it is.
        public long ApplyManualTune()
        {
            this._GeneralPreconditionTests(true);
            return m_PerfTune.ApplyManualTune();
        }

        // Guarded like the other engine commands, so a disposed wrapper throws instead of
        // forwarding.
        public void ClientDisconnect()
        {
            this._GeneralPreconditionTests(true);

            m_PerfTune.ClientDisconnect();
        }

        // The only engine command in this group that skips _GeneralPreconditionTests, so it does
        // not require input rights.
        public void ResetAutoTuneResumeDelay()
        {
            m_PerfTune.ResetAutoTuneResumeDelay();
        }

        // The synchronized accessors lock on this instance, so concurrent subscribe and
        // unsubscribe calls cannot lose a delegate through an unsynchronized read and write of the
        // field.
        public event Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneInput, Intel.PerfTune.Public.IApplyCommitTransaction> OnApplyCommitTransactionComplete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnApplyCommitTransactionComplete =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneInput, Intel.PerfTune.Public.IApplyCommitTransaction>)(System.Delegate.Combine(m_OnApplyCommitTransactionComplete, value));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnApplyCommitTransactionComplete =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneInput, Intel.PerfTune.Public.IApplyCommitTransaction>)(System.Delegate.Remove(m_OnApplyCommitTransactionComplete, value));
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IPerfTuneReader

        // This reader view depends only on m_ManualTuneReader, unlike the input-side ManualTune,
        // so boot-state wrappers return it too. Input rights are not requested.
        Intel.PerfTune.Public.IManualTuneReader Intel.PerfTune.Public.IPerfTuneReader.ManualTune
        {
            get
            {
                if (m_ManualTuneReader == null)
                {
                    return null;
                }

                object cached_wrapper = m_ManualTuneReader;

                object client_wrapper_object = this._GetThis<Intel.PerfTune.Public.IManualTuneReader>(false, cached_wrapper);

                return (PerfTuneWrapper)client_wrapper_object;
            }
        }

        /// <summary>
        /// <code>
        /// Intel.PerfTune.Public.IManualTuneReader boot_state = m_PerfTune.StateAtBoot;
        /// </code> 
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public Intel.PerfTune.Public.IManualTuneReader StateAtBoot
        {
            get
            {
                // Returns the boot-state wrapper registered in _Init. m_PerfTune is dereferenced
                // directly, so this getter needs an engine wrapper.
                return this._GetWrapper<Intel.PerfTune.Public.IManualTuneReader>(false,
                    m_PerfTune.StateAtBoot);
            }
        }

        // Returns null when there is no engine or the engine has no statistics. Otherwise it
        // returns a PerfTuneWrapper serving IPerfTuneReaderStatistics without input rights.
        public Intel.PerfTune.Public.IPerfTuneReaderStatistics Statistics
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.Statistics == null)
                {
                    return null;
                }

                object cached_wrapper = m_PerfTune.Statistics;

                object client_wrapper_object
                    = this._GetThis<Intel.PerfTune.Public.IPerfTuneReaderStatistics>(false,
                    cached_wrapper);

                return (PerfTuneWrapper)client_wrapper_object;
            }
        }

        // Same pattern as Statistics. The meters behind the returned view were registered by
        // _InitHardwareMonitoring.
        public Intel.PerfTune.Public.IHardwareMonitorReader HardwareMonitor
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.HardwareMonitor == null)
                {
                    return null;
                }

                object cached_wrapper = m_PerfTune.HardwareMonitor;

                object client_wrapper_object
                    = this._GetThis<Intel.PerfTune.Public.IHardwareMonitorReader>(false,
                    cached_wrapper);

                return (PerfTuneWrapper)client_wrapper_object;
            }
        }

        // Synchronized accessors over m_OnDisconnect, so _PerfTune_OnDisconnect always reads a
        // complete delegate chain.
        public event Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.DisconnectFlags> OnDisconnect
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnDisconnect =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.DisconnectFlags>)(
                    System.Delegate.Combine(m_OnDisconnect, value));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnDisconnect =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.DisconnectFlags>)(
                    System.Delegate.Remove(m_OnDisconnect, value));
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.OnAutoTuningProgress += (sender, new_value) =>
        /// {
        ///     //...
        /// };
        /// </code> 
        /// </summary>
        public event Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.AutoTuningProgress> OnAutoTuningProgress
        {
            // The accessors store into m_OnAutoTuneProgress, the field that
            // _PerfTune_OnAutoTuningProgress invokes.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnAutoTuneProgress =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.AutoTuningProgress>)(
                    System.Delegate.Combine(m_OnAutoTuneProgress, value));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnAutoTuneProgress =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, Intel.PerfTune.Public.AutoTuningProgress>)(
                    System.Delegate.Remove(m_OnAutoTuneProgress, value));
            }
        }

        /// <summary>
        /// <code>
        /// Intel.PerfTune.Public.AutoTuningProgress status = m_PerfTune.AutoTuneProgress;
        /// </code> 
        /// </summary>
        public Intel.PerfTune.Public.AutoTuningProgress AutoTuneProgress
        {
            // Guarded by the read-only precondition test. The engine's progress value is returned
            // without wrapping.
            get
            {
                this._GeneralPreconditionTests(false);

                return m_PerfTune.AutoTuneProgress;
            }
        }

        // Reads the engine flag with no precondition test, unlike AutoTuneProgress.
        public bool AutoTuningInProgress
        {
            get
            {
                return m_PerfTune.AutoTuningInProgress;
            }
        }

        // Synchronized accessors over m_OnAutoTuningInProgress, which the engine's in-progress
        // handler invokes.
        public event Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, bool> OnAutoTuningInProgress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnAutoTuningInProgress =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, bool>)(
                    System.Delegate.Combine(m_OnAutoTuningInProgress, value));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnAutoTuningInProgress =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IPerfTuneReader, bool>)(
                    System.Delegate.Remove(m_OnAutoTuningInProgress, value));
            }
        }

        /// <summary>
        /// <code>
        /// System.Collections.Generic.IDictionary<string, System.IComparable> system_state
        ///     = m_PerfTune.GetSystemStateSnapshot();
        /// </code>
        /// </summary>
        public System.Collections.Generic.IDictionary<string, System.IComparable> GetSystemStateSnapshot()
        {
            // The engine's snapshot dictionary is returned as it is, without a precondition test
            // or wrapping of its values.
            return m_PerfTune.GetSystemStateSnapshot();
        }
        #endregion

        #region Intel.PerfTune.Public.IAutoTuneInput
        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.AllowReboots.ProposedValue = true;
        /// m_PerfTune.AutoTune.AllowReboots.CommitProposedValue()
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public Intel.GenericParameters.Input.IParameterInput<bool> AllowReboots
        {
            get
            {
                // Resolves the wrapper registered at the start of _InitAutoTuning, asking for
                // input rights.
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInput<bool>>(true,
                    m_PerfTune.AutoTune.AllowReboots);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.Acoustics.PreviewNoise.ProposedValue = true;
        /// m_PerfTune.AutoTune.Acoustics.PreviewNoise.CommitProposedValue()
        /// </code>
        /// </summary>
        public Intel.PerfTune.Public.IAutoTuneInputAcoustics Acoustics
        {
            get
            {
                // Returns null when any link from m_PerfTune down to Acoustics is missing.
                // Otherwise it returns a PerfTuneWrapper that serves IAutoTuneInputAcoustics with
                // input rights requested.
                return m_PerfTune == null || m_PerfTune.AutoTune == null || m_PerfTune.AutoTune.Acoustics == null ? null :
                    (PerfTuneWrapper)(this._GetThis<Intel.PerfTune.Public.IAutoTuneInputAcoustics>(true,
                    m_PerfTune.AutoTune.Acoustics));
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.VoltageLimits.SpecLimit.ProposedValue = Intel.PerfTune.Public.SpecLimits.Intel_SS;
        /// m_PerfTune.AutoTune.VoltageLimits.SpecLimit.CommitProposedValue()
        /// </code>
        /// </summary>
        public Intel.PerfTune.Public.IAutoTuneInputVoltageLimits VoltageLimits
        {
            get
            {
                // Same null chain as Acoustics, ending at VoltageLimits. The returned wrapper
                // serves SpecLimit and the voltage dictionaries.
                return m_PerfTune == null || m_PerfTune.AutoTune == null || m_PerfTune.AutoTune.VoltageLimits == null ? null :
                    (PerfTuneWrapper)(
                    this._GetThis<Intel.PerfTune.Public.IAutoTuneInputVoltageLimits>(true,
                    m_PerfTune.AutoTune.VoltageLimits));
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.TuningTime.TuningTime.ProposedValue = System.TimeSpan.FromMinutes(10.0); //10 minutes.
        /// m_PerfTune.AutoTune.TuningTime.TuningTime.CommitProposedValue()
        /// </code>
        /// </summary>
        public Intel.PerfTune.Public.IAutoTuneInputTime TuningTime
        {
            get
            {
                // Same null chain, ending at TuningTime. The returned wrapper serves the tuning
                // duration, stage list, stage count and stage event.
                return m_PerfTune == null || m_PerfTune.AutoTune == null || m_PerfTune.AutoTune.TuningTime == null ? null :
                    (PerfTuneWrapper)(
                    this._GetThis<Intel.PerfTune.Public.IAutoTuneInputTime>(true,
                    m_PerfTune.AutoTune.TuningTime));
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.TuningTarget.ApplicationTarget.ProposedValue = Intel.PerfTune.Public.ApplicationTargets.Incredibuild;
        /// m_PerfTune.AutoTune.TuningTarget.ApplicationTarget.CommitProposedValue()
        /// </code>
        /// </summary>
        public Intel.PerfTune.Public.IAutoTuneInputTarget TuningTarget
        {
            get
            {
                // Same null chain, ending at TuningTarget. The returned wrapper serves the
                // application target and the three Optimize flags.
                return m_PerfTune == null || m_PerfTune.AutoTune == null || m_PerfTune.AutoTune.TuningTarget == null ? null :
                    (PerfTuneWrapper)(
                    this._GetThis<Intel.PerfTune.Public.IAutoTuneInputTarget>(true,
                    m_PerfTune.AutoTune.TuningTarget));
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.CopyInputFrom(m_PerfTune.AutoTune); //NOT VERY EXCITING.
        /// </code>
        /// </summary>
        public void CopyInputFrom(Intel.PerfTune.Public.IAutoTuneInput settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // settings is passed to the engine as received. This method does not map client
            // wrappers back to underlying objects, unlike RequiresReboot.
            m_PerfTune.AutoTune.CopyInputFrom(settings, require_writable);
        }
        #endregion // end of IPerfTuneInput.AutoTune
        #region Intel.PerfTune.Public.IManualTuneInput

        public Intel.PerfTune.Public.DirtyFlags DirtyFlags
        {
            get
            {
                // Requires input rights even though it only reads a value, and it reads from
                // m_ManualTuneInput, which is null in boot-state wrappers.
                this._GeneralPreconditionTests(true);

                return m_ManualTuneInput.DirtyFlags;
            }
        }

        // Synchronized accessors over m_OnDirtyFlagsChanged. Subscribers only hear changes in
        // wrappers that attached the dirty-flag handler.
        public event Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IManualTuneInput, Intel.PerfTune.Public.DirtyFlags> OnDirtyFlagsChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnDirtyFlagsChanged =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IManualTuneInput, Intel.PerfTune.Public.DirtyFlags>)(
                    System.Delegate.Combine(m_OnDirtyFlagsChanged, value));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnDirtyFlagsChanged =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IManualTuneInput, Intel.PerfTune.Public.DirtyFlags>)(
                    System.Delegate.Remove(m_OnDirtyFlagsChanged, value));
            }
        }

        // Maps the client's parameter wrapper back to the engine's parameter with
        // TraverseGetUnderlying before asking the engine. A parameter for which the traversal
        // gives null raises InvalidCastException instead of reaching the engine.
        public bool RequiresReboot(Intel.GenericParameters.ReadOnly.IParameterReader parameter)
        {
            object unwrapped_parameter = null;
            bool value = false;

            this._GeneralPreconditionTests(true);

            unwrapped_parameter = this.TraverseGetUnderlying(parameter);
            if (unwrapped_parameter != null)
            {
                value = m_ManualTuneInput.RequiresReboot(
                (Intel.GenericParameters.ReadOnly.IParameterReader)unwrapped_parameter);
            }
            else
            {
                throw new System.InvalidCastException();
            }

            return value;
        }

        // Requires input rights, then forwards to the engine's manual-tune input.
        public void ClearWDTRecoveryFlag()
        {
            this._GeneralPreconditionTests(true);

            m_ManualTuneInput.ClearWDTRecoveryFlag();
        }

        // Requires input rights. Whether the restore needs a reboot is reported separately by
        // DoesRestoreLKGSRequireReboot.
        public void RestoreLastKnownGoodSettings()
        {
            this._GeneralPreconditionTests(true);

            m_ManualTuneInput.RestoreLastKnownGoodSettings();
        }

        // Calls the out-parameter overload and discards the settings it returns, so only the
        // boolean reaches the caller.
        public bool DoesRestoreLKGSRequireReboot()
        {
            Intel.PerfTune.Public.IManualTuneReader lkgs_that_is_not_available_to_client = null;

            return this.DoesRestoreLKGSRequireReboot(out lkgs_that_is_not_available_to_client);
        }

        // The engine's out value is passed straight through to the caller, not wrapped.
        public bool DoesRestoreLKGSRequireReboot(
            out Intel.PerfTune.Public.IManualTuneReader lastKnownGoodSettings)
        {
            this._GeneralPreconditionTests(true);

            return m_ManualTuneInput.DoesRestoreLKGSRequireReboot(out lastKnownGoodSettings);
        }

        // Requires input rights. reset_op is passed to the engine unchanged.
        public void ResetProposedValue(Intel.PerfTune.Public.ResetOperations reset_op)
        {
            this._GeneralPreconditionTests(true);

            m_ManualTuneInput.ResetProposedValue(reset_op);
        }

        // Both the getter and the setter require input rights and go directly to
        // m_ManualTuneInput.
        public bool AutoApply
        {
            get
            {
                this._GeneralPreconditionTests(true);

                return m_ManualTuneInput.AutoApply;
            }
            set
            {
                this._GeneralPreconditionTests(true);

                m_ManualTuneInput.AutoApply = value;
            }
        }

        #region Intel.PerfTune.Public.IManualTuneInputProperties.Processor
        // Tests the chain through m_PerfTune, so a boot-state wrapper returns null here, although
        // its IManualTuneReader.Processor view works.
        public Intel.PerfTune.Public.IManualTuneInputProcessor Processor
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.ManualTune == null
                    || m_PerfTune.ManualTune.Processor == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneInputProcessor>(true,
                        m_ManualTuneInput.Processor);
             }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneInputProperties.MemoryBasics

        // Same pattern as Processor: it tests through the engine and wraps
        // m_ManualTuneInput.MemoryBasics with input rights requested.
        public Intel.PerfTune.Public.IManualTuneInputMemoryBasics MemoryBasics
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.ManualTune == null
                    || m_PerfTune.ManualTune.MemoryBasics == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneInputMemoryBasics>(true,
                        m_ManualTuneInput.MemoryBasics);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneInputProperties.MemoryTiming

        // Same engine-side null chain, ending at MemoryTiming.
        public Intel.PerfTune.Public.IManualTuneInputMemoryTiming MemoryTiming
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.ManualTune == null
                    || m_PerfTune.ManualTune.MemoryTiming == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneInputMemoryTiming>(true,
                        m_ManualTuneInput.MemoryTiming);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneInputProperties.Bus

        // Same engine-side null chain, ending at Bus.
        public Intel.PerfTune.Public.IManualTuneInputBus Bus
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.ManualTune == null
                    || m_PerfTune.ManualTune.Bus == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneInputBus>(true,
                        m_ManualTuneInput.Bus);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneInputProperties.Thermals

        // Same engine-side null chain, ending at Thermals. The returned wrapper serves the mode,
        // the QST, Heceta and duty-cycle views, and the thermal readers.
        public Intel.PerfTune.Public.IManualTuneInputThermals Thermals
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.ManualTune == null
                    || m_PerfTune.ManualTune.Thermals == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneInputThermals>(true,
                        m_ManualTuneInput.Thermals);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneInputProperties.XmpSupport

        // Returns a PerfTuneWrapper serving IXmpInput. Its SelectedProfile and
        // AllowUnsupportedProfiles getters return null when the engine lacks them.
        public Intel.PerfTune.Public.IXmpInput XmpSupport
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.ManualTune == null
                    || m_PerfTune.ManualTune.XmpSupport == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IXmpInput>(true,
                        m_ManualTuneInput.XmpSupport);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneInputProperties.PowerEventSwitching

        // Returns a PerfTuneWrapper serving the power-event input interface. Those methods do
        // nothing when the engine has no power-event support.
        public Intel.PerfTune.Public.IManualTuneInputPowerEvents PowerEventSwitching
        {
            get
            {
                if (m_PerfTune == null || m_PerfTune.ManualTune == null
                    || m_PerfTune.ManualTune.PowerEventSwitching == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneInputPowerEvents>(true,
                        m_ManualTuneInput.PowerEventSwitching);
                }
            }
        }
        #endregion

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.CopyInputFrom(m_PerfTune.ManualTune);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneReader settings,
            bool require_writable)
        {
            // As with the other CopyInputFrom overloads, settings reaches the engine as received.
            this._GeneralPreconditionTests(true);

            m_ManualTuneInput.CopyInputFrom(settings, require_writable);
        }
        #endregion // end of IPerfTuneInput.ManualTune

        #region Intel.PerfTune.Public.IManualTuneReader
        #region Intel.PerfTune.Public.IManualTuneReaderProperties.Properties
        Intel.PerfTune.Public.IPropertiesCollection Intel.PerfTune.Public.IManualTuneReader.Properties
        {
            get
            {
                // The properties collection is resolved through its registered
                // PropertiesCollectionWrapper, and the call does not ask for input rights on the
                // reader path.
                return m_ManualTuneReader == null || m_ManualTuneReader.Properties == null ? null :
                    this._GetWrapper<Intel.PerfTune.Public.IPropertiesCollection>(false,
                    m_ManualTuneReader.Properties);
            }
        }

        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderProperties.Summary

        // Only the reader field is tested, so summaries are also available from boot-state
        // wrappers.
        public Intel.PerfTune.Public.IManualTuneReaderSummary Summary
        {
            get
            {
                if (m_ManualTuneReader == null || m_ManualTuneReader.Summary == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneReaderSummary>(false,
                        m_ManualTuneReader.Summary);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderProperties.Processor

        // An explicit reader twin of Processor that depends only on m_ManualTuneReader and does
        // not request input rights.
        Intel.PerfTune.Public.IManualTuneReaderProcessor Intel.PerfTune.Public.IManualTuneReader.Processor
        {
            get
            {
                if (m_ManualTuneReader == null || m_ManualTuneReader.Processor == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneReaderProcessor>(false,
                        m_ManualTuneReader.Processor);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderProperties.MemoryBasics

        // The reader view of memory basics. It is explicit, so the public MemoryBasics property
        // keeps returning the input view.
        Intel.PerfTune.Public.IManualTuneReaderMemoryBasics Intel.PerfTune.Public.IManualTuneReader.MemoryBasics
        {
            get
            {
                if (m_ManualTuneReader == null || m_ManualTuneReader.MemoryBasics == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneReaderMemoryBasics>(false,
                        m_ManualTuneReader.MemoryBasics);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderProperties.MemoryTiming

        // The reader view of memory timing. The returned wrapper resolves SystemMemoryTiming to
        // the MemoryInfoWrapper registered in _InitManualTuning.
        Intel.PerfTune.Public.IManualTuneReaderMemoryTiming Intel.PerfTune.Public.IManualTuneReader.MemoryTiming
        {
            get
            {
                if (m_ManualTuneReader == null || m_ManualTuneReader.MemoryTiming == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneReaderMemoryTiming>(false,
                        m_ManualTuneReader.MemoryTiming);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderProperties.Bus

        // The reader view of the bus, which depends only on the reader field.
        Intel.PerfTune.Public.IManualTuneReaderBus Intel.PerfTune.Public.IManualTuneReader.Bus
        {
            get
            {
                if (m_ManualTuneReader == null || m_ManualTuneReader.Bus == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneReaderBus>(false,
                        m_ManualTuneReader.Bus);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderProperties.Thermals

        // The reader view of thermals. Its QstAuto, HecetaAuto and ManualThermalControl getters
        // each return null when that part is missing.
        Intel.PerfTune.Public.IManualTuneReaderThermals Intel.PerfTune.Public.IManualTuneReader.Thermals
        {
            get
            {
                if (m_ManualTuneReader == null || m_ManualTuneReader.Thermals == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneReaderThermals>(false,
                        m_ManualTuneReader.Thermals);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderProperties.XmpSupport

        // The reader view of XMP support, usable from boot-state wrappers.
        Intel.PerfTune.Public.IXmpReader Intel.PerfTune.Public.IManualTuneReader.XmpSupport
        {
            get
            {
                if (m_ManualTuneReader == null || m_ManualTuneReader.XmpSupport == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IXmpReader>(false,
                        m_ManualTuneReader.XmpSupport);
                }
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderProperties.PowerEventSwitching

        // The reader view of power-event switching. Its value getters dereference
        // PowerEventSwitching directly, so they rely on this getter having returned non-null.
        Intel.PerfTune.Public.IManualTuneReaderPowerEvents Intel.PerfTune.Public.IManualTuneReader.PowerEventSwitching
        {
            get
            {
                if (m_ManualTuneReader == null || m_ManualTuneReader.PowerEventSwitching == null)
                {
                    return null;
                }
                else
                {
                    return (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneReaderPowerEvents>(false,
                        m_ManualTuneReader.PowerEventSwitching);
                }
            }
        }
        #endregion

        /// <summary>
        /// <code>
        /// System.IComparable default_value_available_to_client
        ///     = m_PerfTune.ManualTune.GetDefaultValue(
        ///         m_PerfTune.ManualTune.Processor.CpuVoltage);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public System.IComparable GetDefaultValue(
            Intel.GenericParameters.ReadOnly.IParameterReader parameter)
        {
            // Same translation as RequiresReboot, but a parameter that does not map back returns
            // null instead of throwing, and input rights are not required.
            System.IComparable value_to_be_returned = null;
            object unwrapped_parameter_available_to_server = null;

            this._GeneralPreconditionTests(false);

            unwrapped_parameter_available_to_server = this.TraverseGetUnderlying(parameter);
            if (unwrapped_parameter_available_to_server != null)
            {
                value_to_be_returned = m_ManualTuneReader.GetDefaultValue(
                    (Intel.GenericParameters.ReadOnly.IParameterReader)unwrapped_parameter_available_to_server);
            }

            return value_to_be_returned;
        }

        /// <summary>
        /// <code>
        /// System.IComparable last_committed_value_available_to_client
        ///     = m_PerfTune.ManualTune.GetLastCommittedValue(
        ///         m_PerfTune.ManualTune.Processor.CpuVoltage);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public System.IComparable GetLastCommittedValue(
            Intel.GenericParameters.ReadOnly.IParameterReader parameter)
        {
            // Same translate-then-ask pattern as GetDefaultValue, and it also returns null for a
            // parameter the traversal cannot map.
            System.IComparable value_to_be_returned = null;
            object unwrapped_parameter_available_to_server = null;

            this._GeneralPreconditionTests(false);

            unwrapped_parameter_available_to_server = this.TraverseGetUnderlying(parameter);
            if (unwrapped_parameter_available_to_server != null)
            {
                value_to_be_returned = m_ManualTuneReader.GetLastCommittedValue(
                    (Intel.GenericParameters.ReadOnly.IParameterReader)unwrapped_parameter_available_to_server);
            }

            return value_to_be_returned;
        }

        /// <summary>
        /// <code>
        /// System.IComparable value_at_boot_available_to_client
        ///     = m_PerfTune.ManualTune.GetValueAtBoot(
        ///         m_PerfTune.ManualTune.Processor.CpuVoltage);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public System.IComparable GetValueAtBoot(
            Intel.GenericParameters.ReadOnly.IParameterReader parameter)
        {
            // Same pattern again. On an engine wrapper m_ManualTuneReader is the live manual-tune
            // object, so the engine supplies the boot value.
            System.IComparable value_to_be_returned = null;
            object unwrapped_parameter_available_to_server = null;

            this._GeneralPreconditionTests(false);

            unwrapped_parameter_available_to_server = this.TraverseGetUnderlying(parameter);
            if (unwrapped_parameter_available_to_server != null)
            {
                value_to_be_returned = m_ManualTuneReader.GetValueAtBoot(
                    (Intel.GenericParameters.ReadOnly.IParameterReader)unwrapped_parameter_available_to_server);
            }

            return value_to_be_returned;
        }
        #endregion // end of IPerfTuneReader.ManualTune

        #region Intel.PerfTune.Public.IManualTuneInputProcessor

        // The input-side processor getters look up the entries registered in the Processor region
        // of _InitManualTuning with input rights requested. They dereference
        // m_ManualTuneInput.Processor directly, so they need an engine wrapper whose engine has a
        // processor section.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<bool> TurboModeEnable
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<bool>>(true,
                    m_ManualTuneInput.Processor.TurboModeEnable);
            }
        }

        // Same lookup for the turbo current limit value.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> TurboCurrentMax
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.TurboCurrentMax);
            }
        }

        // Same lookup for the turbo power limit value.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> TurboPowerMax
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.TurboPowerMax);
            }
        }

        // Same lookup for the turbo current limiter switch, a boolean registered under the
        // discrete interface.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<bool> TurboCurrentLimiter
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<bool>>(true,
                    m_ManualTuneInput.Processor.TurboCurrentLimiter);
            }
        }

        // The four per-core turbo ratio getters differ only in the property they pass to
        // _GetWrapper.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> OneCoreMaxTurboRatio
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.OneCoreMaxTurboRatio);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> TwoCoreMaxTurboRatio
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.TwoCoreMaxTurboRatio);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> ThreeCoreMaxTurboRatio
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.ThreeCoreMaxTurboRatio);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> FourCoreMaxTurboRatio
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.FourCoreMaxTurboRatio);
            }
        }

        // Same lookup for the uncore voltage, the first of several voltage settings that follow.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> UncoreVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.UncoreVoltage);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> QpiVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.QpiVoltage);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> IohVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.IohVoltage);
            }
        }

        // A boolean switch, registered as a discrete boolean in the Processor region.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<bool> PllSwitch
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<bool>>(true,
                    m_ManualTuneInput.Processor.PllSwitch);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> QpiMultiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.QpiMultiplier);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> UncoreMultiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.UncoreMultiplier);
            }
        }

        // Same lookup for the core multiplier. The reader twin under IManualTuneReaderProcessor
        // resolves to the same entry.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> Multiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.Multiplier);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> HostClockFrequency
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.HostClockFrequency);
            }
        }

        // Same lookup for the CPU voltage, the parameter that the GetDefaultValue documentation
        // uses as its example.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> CpuVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.CpuVoltage);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> FsbVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.FsbVoltage);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> MchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.MchVoltage);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> IchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.IchVoltage);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> PchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Processor.PchVoltage);
            }
        }

        // The last processor input getter, again an entry registered with m_InputSupported.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<bool> EISTEnable
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<bool>>(true,
                    m_ManualTuneInput.Processor.EISTEnable);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.Processor.CopyInputFrom(m_PerfTune.ManualTune.Processor,
        ///     false);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneReaderProcessor settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Requires input rights, and settings is forwarded to the engine's processor section
            // unchanged.
            m_ManualTuneInput.Processor.CopyInputFrom(settings, require_writable);
        }
        #endregion // end of IPerfTune.ManualTune.Processor

        #region Intel.PerfTune.Public.IManualTuneReaderProcessor

        // An explicit implementation, so IManualTuneReaderProcessor callers get the read-only
        // interface while the public property gives the input one. Both resolve to the same
        // registered wrapper in engine wrappers, and only this one works in boot-state wrappers.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IManualTuneReaderProcessor.TurboModeEnable
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false,
                    m_ManualTuneReader.Processor.TurboModeEnable);
            }
        }

        // Reader twin of TurboCurrentMax, taken through m_ManualTuneReader without input rights.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.TurboCurrentMax
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.TurboCurrentMax);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.TurboPowerMax
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.TurboPowerMax);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IManualTuneReaderProcessor.TurboCurrentLimiter
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false,
                    m_ManualTuneReader.Processor.TurboCurrentLimiter);
            }
        }

        // The reader twins of the four per-core turbo ratios follow the same pattern.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.OneCoreMaxTurboRatio
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.OneCoreMaxTurboRatio);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.TwoCoreMaxTurboRatio
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.TwoCoreMaxTurboRatio);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.ThreeCoreMaxTurboRatio
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.ThreeCoreMaxTurboRatio);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.FourCoreMaxTurboRatio
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.FourCoreMaxTurboRatio);
            }
        }

        // Reader twin of UncoreVoltage. The other voltage reader twins below follow the same
        // pattern.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.UncoreVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.UncoreVoltage);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.QpiVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.QpiVoltage);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.IohVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.IohVoltage);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IManualTuneReaderProcessor.PllSwitch
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false,
                    m_ManualTuneReader.Processor.PllSwitch);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.QpiMultiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.QpiMultiplier);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.UncoreMultiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.UncoreMultiplier);
            }
        }

        // Reader twin of Multiplier, not to be confused with the Summary Multiplier, which is a
        // separate registered entry.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.Multiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.Multiplier);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.HostClockFrequency
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.HostClockFrequency);
            }
        }

        // Reader twin of CpuVoltage, resolved without input rights.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.CpuVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.CpuVoltage);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.FsbVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.FsbVoltage);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.MchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.MchVoltage);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.IchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.IchVoltage);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderProcessor.PchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Processor.PchVoltage);
            }
        }

        // The last explicit processor reader twin.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IManualTuneReaderProcessor.EISTEnable
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false,
                    m_ManualTuneReader.Processor.EISTEnable);
            }
        }
        #endregion // end of IManualTuneReaderProcessor

        #region Intel.PerfTune.Public.IManualTuneInputMemoryBasics

        // The input-side memory basics getters resolve entries from the MemoryBasics region of
        // _InitManualTuning with input rights requested.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> MemoryMultiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.MemoryBasics.MemoryMultiplier);
            }
        }

        // Same lookup for the reference frequency.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> ReferenceFrequencyMhz
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.MemoryBasics.ReferenceFrequencyMhz);
            }
        }

        // Same lookup for the memory frequency.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> MemoryFrequencyMhz
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.MemoryBasics.MemoryFrequencyMhz);
            }
        }

        // Same lookup for the memory voltage.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> MemoryVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.MemoryBasics.MemoryVoltage);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.MemoryBasics.CopyInputFrom(m_PerfTune.ManualTune.MemoryBasics,
        ///     false);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneReaderMemoryBasics settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's memory basics with settings unchanged.
            m_ManualTuneInput.MemoryBasics.CopyInputFrom(settings, require_writable);
        }
        #endregion // end of IManualTuneInputMemoryBasics

        #region Intel.PerfTune.Public.IManualTuneReaderMemoryBasics

        // Explicit reader twin of MemoryMultiplier, taken through the reader field.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderMemoryBasics.MemoryMultiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.MemoryBasics.MemoryMultiplier);
            }
        }

        // TotalMemory and MemoryMode exist only on the reader interface, so they are public and
        // read from m_ManualTuneReader without input rights.
        public Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<int> TotalMemory
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<int>>(false,
                    m_ManualTuneReader.MemoryBasics.TotalMemory);
            }
        }

        // MemoryMode is the one MemoryBasics entry registered with false in _InitManualTuning.
        public Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.MemoryModes> MemoryMode
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.MemoryModes>>(false,
                    m_ManualTuneReader.MemoryBasics.MemoryMode);
            }
        }

        // Explicit reader twin of ReferenceFrequencyMhz.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderMemoryBasics.ReferenceFrequencyMhz
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.MemoryBasics.ReferenceFrequencyMhz);
            }
        }

        // Explicit reader twin of MemoryFrequencyMhz.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderMemoryBasics.MemoryFrequencyMhz
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.MemoryBasics.MemoryFrequencyMhz);
            }
        }

        // Explicit reader twin of MemoryVoltage.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderMemoryBasics.MemoryVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.MemoryBasics.MemoryVoltage);
            }
        }
        #endregion // end of IManualTuneReaderMemoryBasics

        #region Intel.PerfTune.Public.IManualTuneInputMemoryTiming

        // The input view returns a PerfTuneWrapper from _GetThis, while the explicit reader view
        // below returns the MemoryInfoWrapper registered in _InitManualTuning. It is null when
        // there is no input object or no memory timing.
        public Intel.PerfTune.Public.IMemoryTimingInput SystemMemoryTiming
        {
            get
            {
                return m_ManualTuneInput == null || m_ManualTuneInput.MemoryTiming == null ? null :
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IMemoryTimingInput>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.MemoryTiming.CopyInputFrom(m_PerfTune.ManualTune.MemoryTiming,
        ///     false);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneReaderMemoryTiming settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's memory timing section with settings unchanged.
            m_ManualTuneInput.MemoryTiming.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderMemoryTiming
        // Resolves to the MemoryInfoWrapper registered for the system timing object rather than to
        // this wrapper.
        Intel.PerfTune.Public.IMemoryTimingReader Intel.PerfTune.Public.IManualTuneReaderMemoryTiming.SystemMemoryTiming
        {
            get
            {
                return this._GetWrapper<Intel.PerfTune.Public.IMemoryTimingReader>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming);
            }
        }

        // _GetList maps each stick to its MemoryInfoWrapper, and AsReadOnly gives a view to which
        // the client cannot add items.
        public System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IMemoryStickReader> MemorySticks
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IMemoryStickReader>(false,
                    m_ManualTuneReader.MemoryTiming.MemorySticks).AsReadOnly();
            }
        }

        // The bank count is registered with false and read here without input rights.
        public Intel.GenericParameters.ReadOnly.IParameterReader<int> NumMemoryBanks
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<int>>(false,
                    m_ManualTuneReader.MemoryTiming.NumMemoryBanks);
            }
        }

        // The slots-per-bank count is registered and read the same way as the bank count.
        public Intel.GenericParameters.ReadOnly.IParameterReader<int> SlotsPerBank
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SlotsPerBank);
            }
        }
        #endregion // end of IManualTuneReaderMemoryTiming

        #region Intel.PerfTune.Public.IManualTuneInputBus
        // Resolves the bus entry registered with m_InputSupported, requesting input rights.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> PcieFrequency
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Bus.PcieFrequency);
            }
        }

        // Same for the PCI frequency.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<float> PciFrequency
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<float>>(true,
                    m_ManualTuneInput.Bus.PciFrequency);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.Bus.CopyInputFrom(m_PerfTune.ManualTune.Bus);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneReaderBus settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's bus section with settings unchanged.
            m_ManualTuneInput.Bus.CopyInputFrom(settings, require_writable);
        }
        #endregion // end of IManualTuneInputBus

        #region Intel.PerfTune.Public.IManualTuneReaderBus

        // Explicit reader twin of PcieFrequency, taken through m_ManualTuneReader.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderBus.PcieFrequency
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Bus.PcieFrequency);
            }
        }

        // Explicit reader twin of PciFrequency.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> Intel.PerfTune.Public.IManualTuneReaderBus.PciFrequency
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float>>(false,
                    m_ManualTuneReader.Bus.PciFrequency);
            }
        }
        #endregion // end of IManualTuneReaderBus

        #region Intel.PerfTune.Public.IManualTuneInputThermals
        // The thermal control mode is the one directly settable thermal value.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.ThermalControlMode> Mode
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.ThermalControlMode>>(true,
                    m_ManualTuneInput.Thermals.Mode);
            }
        }

        // Returns null only when there is no input object or no thermals. Otherwise it returns a
        // PerfTuneWrapper serving the QST input interface.
        public Intel.PerfTune.Public.IManualTuneThermalsInputQst QstAuto
        {
            get
            {
                return m_ManualTuneInput == null || m_ManualTuneInput.Thermals == null ? null :
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneThermalsInputQst>(true,
                    m_ManualTuneInput.Thermals.QstAuto);
            }
        }

        // Same tests as QstAuto, for the Heceta input view.
        public Intel.PerfTune.Public.IManualTuneThermalsInputHeceta HecetaAuto
        {
            get
            {
                return m_ManualTuneInput == null || m_ManualTuneInput.Thermals == null ? null :
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneThermalsInputHeceta>(true,
                    m_ManualTuneInput.Thermals.HecetaAuto);
            }
        }

        // Same tests, for the manual duty-cycle view.
        public Intel.PerfTune.Public.IManualTuneThermalsInputManualDutyCycle ManualThermalControl
        {
            get
            {
                return m_ManualTuneInput == null || m_ManualTuneInput.Thermals == null ? null :
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneThermalsInputManualDutyCycle>(true,
                    m_ManualTuneInput.Thermals.ManualThermalControl);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.Thermals.CopyInputFrom(m_PerfTune.ManualTune.Thermals);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneReaderThermals settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's thermal section with settings unchanged.
            m_ManualTuneInput.Thermals.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderThermals

        // Explicit reader twin of Mode, without input rights.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.ThermalControlMode> Intel.PerfTune.Public.IManualTuneReaderThermals.Mode
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.ThermalControlMode>>(false,
                    m_ManualTuneReader.Thermals.Mode);
            }
        }

        // The reader view also tests QstAuto itself and returns null when it is missing.
        Intel.PerfTune.Public.IManualTuneThermalsReaderQst Intel.PerfTune.Public.IManualTuneReaderThermals.QstAuto
        {
            get
            {
                return m_ManualTuneReader == null || m_ManualTuneReader.Thermals == null
                    || m_ManualTuneReader.Thermals.QstAuto == null ? null :
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneThermalsReaderQst>(false,
                    m_ManualTuneReader.Thermals.QstAuto);
            }
        }

        // Same three-step null test, for Heceta.
        Intel.PerfTune.Public.IManualTuneThermalsReaderHeceta Intel.PerfTune.Public.IManualTuneReaderThermals.HecetaAuto
        {
            get
            {
                return m_ManualTuneReader == null || m_ManualTuneReader.Thermals == null
                    || m_ManualTuneReader.Thermals.HecetaAuto == null ? null : 
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneThermalsReaderHeceta>(false,
                    m_ManualTuneReader.Thermals.HecetaAuto);
            }
        }

        // Same three-step null test, for the manual duty-cycle controllers.
        Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycle Intel.PerfTune.Public.IManualTuneReaderThermals.ManualThermalControl
        {
            get
            {
                return m_ManualTuneReader == null || m_ManualTuneReader.Thermals == null
                    || m_ManualTuneReader.Thermals.ManualThermalControl == null ? null :
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycle>(false,
                    m_ManualTuneReader.Thermals.ManualThermalControl);
            }
        }

        // _GetDictionary keeps the engine's sensor keys and maps each meter to the wrapper
        // registered in the Thermals region.
        public System.Collections.Generic.IDictionary<Intel.PerfTune.Public.TempUsagesSensors, Intel.PerfTune.Public.IMeterReader<float>> Sensors
        {
            get
            {
                return this._GetDictionary<Intel.PerfTune.Public.TempUsagesSensors, Intel.PerfTune.Public.IMeterReader<float>>(false,
                    m_ManualTuneReader.Thermals.Sensors);
            }
        }

        // Same mapping for fan speed meters keyed by fan usage.
        public System.Collections.Generic.IDictionary<Intel.PerfTune.Public.FanUsages, Intel.PerfTune.Public.IMeterReader<int>> FanSpeeds
        {
            get
            {
                return this._GetDictionary<Intel.PerfTune.Public.FanUsages, Intel.PerfTune.Public.IMeterReader<int>>(false,
                    m_ManualTuneReader.Thermals.FanSpeeds);
            }
        }

        // Returns null when the engine has no throttling state, matching the optional registration
        // in _InitManualTuning.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IManualTuneReaderThermals.ProcessorThermalThrottling
        {
            get
            {
                return m_ManualTuneReader == null || m_ManualTuneReader.Thermals == null
                    || m_ManualTuneReader.Thermals.ProcessorThermalThrottling == null ? null :
                    this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false,
                    m_ManualTuneReader.Thermals.ProcessorThermalThrottling);
            }
        }

        // Returns null when the engine has no throttle monitor. Otherwise it returns the read-only
        // meter wrapper.
        Intel.PerfTune.Public.IMeterReader<float> Intel.PerfTune.Public.IManualTuneReaderThermals.ProcessorThermalThrottleMonitor
        {
            get
            {
                return m_ManualTuneReader == null || m_ManualTuneReader.Thermals == null
                    || m_ManualTuneReader.Thermals.ProcessorThermalThrottleMonitor == null ? null :
                    this._GetWrapper<Intel.PerfTune.Public.IMeterReader<float>>(false,
                    m_ManualTuneReader.Thermals.ProcessorThermalThrottleMonitor);
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneReaderSummary

        // Explicit, because IManualTuneInputProcessor already provides a public Multiplier. This
        // one reads the Summary value.
        Intel.GenericParameters.ReadOnly.IParameterReader<float> Intel.PerfTune.Public.IManualTuneReaderSummary.Multiplier
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.Multiplier);
            }
        }

        // The Summary getters all read from m_ManualTuneReader.Summary without a null check and
        // resolve entries registered with false.
        public Intel.GenericParameters.ReadOnly.IParameterReader<float> HostClockFrequencyMhz
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.HostClockFrequencyMhz);
            }
        }

        // Resolves the summary CPU speed reading.
        public Intel.GenericParameters.ReadOnly.IParameterReader<float> CpuSpeed
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.CpuSpeed);
            }
        }

        // Resolves the summary maximum turbo speed reading.
        public Intel.GenericParameters.ReadOnly.IParameterReader<float> MaxTurboCpuSpeed
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.MaxTurboCpuSpeed);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> SystemBusSpeed
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.SystemBusSpeed);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> SystemMemoryMhz
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.SystemMemoryMhz);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> PCIEBusMhz
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.PCIEBusMhz);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> QPISpeed
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.QPISpeed);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> UncoreSpeed
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.UncoreSpeed);
            }
        }

        // The Input* getters return the parameter wrappers, and the Actual* getters further down
        // return meter wrappers.
        public Intel.GenericParameters.ReadOnly.IParameterReader<float> InputCpuVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.InputCpuVoltage);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> InputMchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.InputMchVoltage);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> InputIohVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.InputIohVoltage);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> InputIchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.InputIchVoltage);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> InputMemoryVoltage
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_ManualTuneReader.Summary.InputMemoryVoltage);
            }
        }

        // A meter wrapper registered in the Summary region of _InitManualTuning.
        public Intel.PerfTune.Public.IMeterReader<float> ActualCpuVoltage
        {
            get
            {
                return this._GetWrapper<Intel.PerfTune.Public.IMeterReader<float>>(false,
                    m_ManualTuneReader.Summary.ActualCpuVoltage);
            }
        }

        public Intel.PerfTune.Public.IMeterReader<float> ActualMchVoltage
        {
            get
            {
                return this._GetWrapper<Intel.PerfTune.Public.IMeterReader<float>>(false,
                    m_ManualTuneReader.Summary.ActualMchVoltage);
            }
        }

        public Intel.PerfTune.Public.IMeterReader<float> ActualIohVoltage
        {
            get
            {
                return this._GetWrapper<Intel.PerfTune.Public.IMeterReader<float>>(false,
                    m_ManualTuneReader.Summary.ActualIohVoltage);
            }
        }

        public Intel.PerfTune.Public.IMeterReader<float> ActualMemoryVoltage
        {
            get
            {
                return this._GetWrapper<Intel.PerfTune.Public.IMeterReader<float>>(false,
                    m_ManualTuneReader.Summary.ActualMemoryVoltage);
            }
        }

        // Builds a new dictionary on each call instead of returning the engine's. Each summary's
        // Actual meter and Input parameter are replaced by their registered wrappers, so the
        // client never receives the engine's own VoltageSummary objects.
        public System.Collections.Generic.IDictionary<Intel.PerfTune.Public.ConfigurableVoltages, Intel.PerfTune.Public.VoltageSummary> VoltageSummaries
        {
            get
            {
                System.Collections.Generic.IDictionary<Intel.PerfTune.Public.ConfigurableVoltages, Intel.PerfTune.Public.VoltageSummary> value
                    = m_ManualTuneReader.Summary.VoltageSummaries;
                // Capacity is preset to the source count, so three configurable voltages give
                // three entries without resizing.
                System.Collections.Generic.Dictionary<Intel.PerfTune.Public.ConfigurableVoltages, Intel.PerfTune.Public.VoltageSummary> values_replaced
                    = new System.Collections.Generic.Dictionary<Intel.PerfTune.Public.ConfigurableVoltages, Intel.PerfTune.Public.VoltageSummary>(value.Count);

                Intel.PerfTune.Public.VoltageSummary new_summary;
                foreach (Intel.PerfTune.Public.ConfigurableVoltages key in value.Keys)
                {
                    // A fresh VoltageSummary for each key leaves the engine's summaries untouched
                    // when the copy is filled in.
                    new_summary = new Intel.PerfTune.Public.VoltageSummary();

                    // Both lookups ask without input rights, matching the false flag the Summary
                    // region used when it registered them.
                    new_summary.Actual = this._GetWrapper<Intel.PerfTune.Public.IMeterReader<float>>(false, value[key].Actual);
                    new_summary.Input = this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false, value[key].Input);

                    values_replaced.Add(key, new_summary);
                }

                return values_replaced;
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IAutoTuneInputAcoustics

        // Resolves the acoustic limit registered in _InitAutoTuning, with input rights requested.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.AcousticLimits> AcousticLimit
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.AcousticLimits>>(true,
                    m_PerfTune.AutoTune.Acoustics.AcousticLimit);
            }
        }

        // Returns null when any link down to CaseFans is missing. Otherwise it returns a
        // PerfTuneWrapper serving the case-fan options.
        public Intel.PerfTune.Public.IAutoTuneInputCaseFanOptions CaseFans
        {
            get
            {
                return m_PerfTune == null || m_PerfTune.AutoTune == null || m_PerfTune.AutoTune.Acoustics == null || m_PerfTune.AutoTune.Acoustics.CaseFans == null ? null :
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IAutoTuneInputCaseFanOptions>(true,
                    m_PerfTune.AutoTune.Acoustics.CaseFans);
            }
        }

        // Same null chain, ending at ComponentCooling. The returned view exposes CoolingOptions,
        // SetCoolingType and SupportedComponents.
        public Intel.PerfTune.Public.IAutoTuneInputComponentCoolingOptions ComponentCooling
        {
            get
            {
                return m_PerfTune == null || m_PerfTune.AutoTune == null || m_PerfTune.AutoTune.Acoustics == null || m_PerfTune.AutoTune.Acoustics.ComponentCooling == null ? null :
                    (PerfTuneWrapper)this._GetThis<Intel.PerfTune.Public.IAutoTuneInputComponentCoolingOptions>(true,
                    m_PerfTune.AutoTune.Acoustics.ComponentCooling);
            }
        }

        // Explicit, so PreviewNoise is only reachable through the acoustics interface.
        Intel.GenericParameters.Input.IParameterInput<bool> Intel.PerfTune.Public.IAutoTuneInputAcoustics.PreviewNoise
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInput<bool>>(true,
                    m_PerfTune.AutoTune.Acoustics.PreviewNoise);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.Acoustics.StopFanNoisePreview();
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void StopFanNoisePreview()
        {
            // Requires input rights before it forwards to the engine's acoustics section.
            this._GeneralPreconditionTests(true);

            m_PerfTune.AutoTune.Acoustics.StopFanNoisePreview();
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.Acoustics.CopyInputFrom(m_PerfTune.AutoTune.Acoustics); //NOT VERY EXCITING.
        /// </code>
        /// </summary>
        public void CopyInputFrom(Intel.PerfTune.Public.IAutoTuneInputAcoustics settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards with settings unchanged.
            m_PerfTune.AutoTune.Acoustics.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IAutoTuneInputVoltageLimits

        // Resolves the spec limit registered with m_InputSupported.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.SpecLimits> SpecLimit
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.SpecLimits>>(true,
                    m_PerfTune.AutoTune.VoltageLimits.SpecLimit);
            }
        }

        // Maps the engine's maximum-voltage dictionary through _GetDictionary without input
        // rights, keeping its keys.
        public System.Collections.Generic.IDictionary<Intel.PerfTune.Public.ConfigurableVoltages, Intel.GenericParameters.ReadOnly.IParameterReader<float>> MaxVoltages
        {
            get
            {
                return this._GetDictionary<Intel.PerfTune.Public.ConfigurableVoltages, Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.MaxVoltages);
            }
        }

        // Same mapping for the normal voltages.
        public System.Collections.Generic.IDictionary<Intel.PerfTune.Public.ConfigurableVoltages, Intel.GenericParameters.ReadOnly.IParameterReader<float>> NormalVoltages
        {
            get
            {
                return this._GetDictionary<Intel.PerfTune.Public.ConfigurableVoltages, Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.NormalVoltages);
            }
        }

        // The single-voltage getters each pass one engine property to _GetWrapper without input
        // rights; this is the first of eight.
        public Intel.GenericParameters.ReadOnly.IParameterReader<float> MaxVoltageCPU
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.MaxVoltageCPU);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> NormalVoltageCPU
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.NormalVoltageCPU);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> MaxVoltageMemory
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.MaxVoltageMemory);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> NormalVoltageMemory
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.NormalVoltageMemory);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> MaxVoltageFSB
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.MaxVoltageFSB);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> NormalVoltageFSB
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.NormalVoltageFSB);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> MaxVoltageMCH
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.MaxVoltageMCH);
            }
        }

        public Intel.GenericParameters.ReadOnly.IParameterReader<float> NormalVoltageMCH
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<float>>(false,
                    m_PerfTune.AutoTune.VoltageLimits.NormalVoltageMCH);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.VoltageLimits.CopyInputFrom(m_PerfTune.AutoTune.VoltageLimits); //NOT VERY EXCITING.
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IAutoTuneInputVoltageLimits settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            m_PerfTune.AutoTune.VoltageLimits.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IAutoTuneInputTime

        // Explicit, so the inner TuningTime parameter does not clash with the public TuningTime
        // view property.
        Intel.GenericParameters.Input.IParameterInputDiscrete<System.TimeSpan> Intel.PerfTune.Public.IAutoTuneInputTime.TuningTime
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<System.TimeSpan>>(true,
                    m_PerfTune.AutoTune.TuningTime.TuningTime);
            }
        }

        // The engine's stage list is returned as it is; the TuningStageInfo items are not wrapped.
        public System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.TuningStageInfo> TuningStages
        {
            get
            {
                return m_PerfTune.AutoTune.TuningTime.TuningStages;
            }
        }

        // Synchronized accessors over m_OnTuningTasksChangedWrapper, which
        // _TuningTime_OnTuningStagesChanged invokes.
        public event Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IAutoTuneInputTime, System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.TuningStageInfo>> OnTuningStagesChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnTuningTasksChangedWrapper =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IAutoTuneInputTime, System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.TuningStageInfo>>)(
                    System.Delegate.Combine(m_OnTuningTasksChangedWrapper, value));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnTuningTasksChangedWrapper =
                    (Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<Intel.PerfTune.Public.IAutoTuneInputTime, System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.TuningStageInfo>>)(
                    System.Delegate.Remove(m_OnTuningTasksChangedWrapper, value));
            }
        }

        // Resolves the stage count registered in the TuningTime block of _InitAutoTuning.
        public Intel.GenericParameters.ReadOnly.IParameterReader<int> NumSelectedTuningStages
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<int>>(true,
                    m_PerfTune.AutoTune.TuningTime.NumSelectedTuningStages);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.TuningTime.CopyInputFrom(m_PerfTune.AutoTune.TuningTime); //NOT VERY EXCITING.
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IAutoTuneInputTime settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's tuning-time section with settings unchanged.
            m_PerfTune.AutoTune.TuningTime.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IAutoTuneInputTarget

        // Resolves the application target registered with m_InputSupported.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.ApplicationTargets> ApplicationTarget
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.ApplicationTargets>>(true,
                    m_PerfTune.AutoTune.TuningTarget.ApplicationTarget);
            }
        }

        // The three Optimize flags are plain boolean inputs registered in the TuningTarget block.
        public Intel.GenericParameters.Input.IParameterInput<bool> OptimizeCPU
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInput<bool>>(true,
                    m_PerfTune.AutoTune.TuningTarget.OptimizeCPU);
            }
        }

        public Intel.GenericParameters.Input.IParameterInput<bool> OptimizeMemory
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInput<bool>>(true,
                    m_PerfTune.AutoTune.TuningTarget.OptimizeMemory);
            }
        }

        public Intel.GenericParameters.Input.IParameterInput<bool> OptimizePCIE
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInput<bool>>(true,
                    m_PerfTune.AutoTune.TuningTarget.OptimizePCIE);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.TuningTarget.CopyInputFrom(m_PerfTune.AutoTune.TuningTarget); //NOT VERY EXCITING.
        /// </code>
        /// </summary>
        public void CopyInputFrom(Intel.PerfTune.Public.IAutoTuneInputTarget settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's tuning-target section with settings unchanged.
            m_PerfTune.AutoTune.TuningTarget.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IPerfTuneReaderStatistics

        // Resolves the statistics entries registered at the end of _Init. It dereferences
        // m_PerfTune.Statistics directly.
        public Intel.GenericParameters.ReadOnly.IParameterReader<bool> IsCpuTuned
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<bool>>(false,
                    m_PerfTune.Statistics.IsCpuTuned);
            }
        }

        // Same lookup for the memory-tuned flag.
        public Intel.GenericParameters.ReadOnly.IParameterReader<bool> IsMemoryTuned
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<bool>>(false,
                    m_PerfTune.Statistics.IsMemoryTuned);
            }
        }

        // Same lookup for the last improper shutdown time, a DateTime parameter.
        public Intel.GenericParameters.ReadOnly.IParameterReader<System.DateTime> LastImproperShutdown
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader<System.DateTime>>(false,
                    m_PerfTune.Statistics.LastImproperShutdown);
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IHardwareMonitorReader

        // Maps the engine's full meter list to the wrappers registered type by type in
        // _InitHardwareMonitoring.
        public System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IMeterReader> All
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IMeterReader>(false,
                    m_PerfTune.HardwareMonitor.All).AsReadOnly();
            }
        }

        // Explicit, because the thermal reader interface also declares FanSpeeds as a dictionary.
        // This one is the hardware-monitor list.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IMeterReader<int>> Intel.PerfTune.Public.IHardwareMonitorReader.FanSpeeds
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IMeterReader<int>>(false,
                    m_PerfTune.HardwareMonitor.FanSpeeds).AsReadOnly();
            }
        }

        // The temperature meters as a read-only list of wrappers, resolved without input rights.
        public System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IMeterReader<float>> Temperatures
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IMeterReader<float>>(false,
                    m_PerfTune.HardwareMonitor.Temperatures).AsReadOnly();
            }
        }

        // The voltage meters as a read-only list of wrappers.
        public System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IMeterReader<float>> Voltages
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IMeterReader<float>>(false,
                    m_PerfTune.HardwareMonitor.Voltages).AsReadOnly();
            }
        }

        // The custom meters as a read-only list of untyped meter wrappers.
        public System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IMeterReader> CustomMeters
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IMeterReader>(false,
                    m_PerfTune.HardwareMonitor.CustomMeters).AsReadOnly();
            }
        }

        /// <summary>
        /// <code>
        /// Intel.PerfTune.Public.IMeterReader<float> cpu_voltage_meter =
        ///     m_PerfTune.HardwareMonitor.GetMeter(Intel.PerfTune.Public.MeterTypes.CpuVoltage);
        /// </code> 
        /// </summary>
        public Intel.PerfTune.Public.IMeterReader GetMeter(Intel.PerfTune.Public.MeterTypes meter)
        {
            // Asks the engine for the meter and then maps the result to its registered wrapper.
            return this._GetWrapper<Intel.PerfTune.Public.IMeterReader>(false,
                m_PerfTune.HardwareMonitor.GetMeter(meter));
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneInputThermalsQst

        // The public QST input list is returned as an IList, without AsReadOnly, unlike the
        // explicit read-only variants below.
        public System.Collections.Generic.IList<Intel.PerfTune.Public.IManualTuneThermalsInputQstFanController> FanControllers
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsInputQstFanController>(true,
                    m_ManualTuneInput.Thermals.QstAuto.FanControllers);
            }
        }

        //Does not make sense to have Dictionary<TempUsages, ...> as this list can contain
        //Temp Response Unit usages multiple times.
        public System.Collections.Generic.IList<Intel.PerfTune.Public.IManualTuneThermalsInputQstTempResponseUnit> TempResponseUnits
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsInputQstTempResponseUnit>(true,
                    m_ManualTuneInput.Thermals.QstAuto.TempResponseUnits);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.Thermals.QstAuto.CopyInputFrom(m_PerfTune.ManualTune.Thermals.QstAuto);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneThermalsReaderQst settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's QST section with settings unchanged.
            m_ManualTuneInput.Thermals.QstAuto.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneThermalsReaderQst

        // Explicit reader view of the QST fan controllers, mapped to the ThermalWrappers
        // registered in _InitManualTuning.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IManualTuneThermalsReaderQstFanController> Intel.PerfTune.Public.IManualTuneThermalsReaderQst.FanControllers
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsReaderQstFanController>(false,
                    m_ManualTuneReader.Thermals.QstAuto.FanControllers).AsReadOnly();
            }
        }

        //Does not make sense to have Dictionary<TempUsages, ...> as this list can contain
        //Temp Response Unit usages multiple times.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IManualTuneThermalsReaderQstTempResponseUnit> Intel.PerfTune.Public.IManualTuneThermalsReaderQst.TempResponseUnits
        {
            // Same mapping for the temperature response units.
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsReaderQstTempResponseUnit>(false,
                    m_ManualTuneReader.Thermals.QstAuto.TempResponseUnits).AsReadOnly();
            }
        }

        public Intel.PerfTune.Public.IManualTuneThermalsReaderQstFanController GetMatchingFanController(
            Intel.PerfTune.Public.IManualTuneThermalsReaderQstFanController fan_controller,
            bool match_fan_usages,
            bool match_temp_usages)
        {
            // The client's controller and the match flags go to the engine as received, and the
            // engine's match is mapped back to its registered wrapper.
            return this._GetWrapper<Intel.PerfTune.Public.IManualTuneThermalsReaderQstFanController>(false,
                m_ManualTuneReader.Thermals.QstAuto.GetMatchingFanController(
                    fan_controller, match_fan_usages, match_temp_usages));
        }

        public Intel.PerfTune.Public.IManualTuneThermalsReaderQstTempResponseUnit GetMatchingTemperatureResponseUnit(
            Intel.PerfTune.Public.TempUsagesSensors temp_usage)
        {
            // Asks the engine for the unit matching temp_usage and returns its registered wrapper.
            return this._GetWrapper<Intel.PerfTune.Public.IManualTuneThermalsReaderQstTempResponseUnit>(false,
                m_ManualTuneReader.Thermals.QstAuto.GetMatchingTemperatureResponseUnit(temp_usage));
        }
        #endregion end of IManualTuneThermals.QstAuto

        #region Intel.PerfTune.Public.IManualTuneThermalsInputQst Members

        // Reached through the reader field and cast to the QST input interface. In engine wrappers
        // this is the same ManualTune object as m_ManualTuneInput, and in a boot-state wrapper the
        // cast applies to the boot state's QstAuto.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IManualTuneThermalsInputQstFanController> Intel.PerfTune.Public.IManualTuneThermalsInputQst.FanControllers
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsInputQstFanController>(true,
                    ((Intel.PerfTune.Public.IManualTuneThermalsInputQst)(m_ManualTuneReader.Thermals.QstAuto)).FanControllers).AsReadOnly();
            }
        }

        // Same cast through the reader field, for the temperature response units, with input
        // rights requested.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IManualTuneThermalsInputQstTempResponseUnit> Intel.PerfTune.Public.IManualTuneThermalsInputQst.TempResponseUnits
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsInputQstTempResponseUnit>(true,
                    ((Intel.PerfTune.Public.IManualTuneThermalsInputQst)(m_ManualTuneReader.Thermals.QstAuto)).TempResponseUnits).AsReadOnly();
            }
        }

        #endregion

        #region Intel.PerfTune.Public.IManualTuneThermalsInputHeceta

        // Explicit Heceta input view of the fan controllers, read from m_ManualTuneInput.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IManualTuneThermalsInputHecetaFanController> Intel.PerfTune.Public.IManualTuneThermalsInputHeceta.FanControllers
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsInputHecetaFanController>(true,
                    m_ManualTuneInput.Thermals.HecetaAuto.FanControllers).AsReadOnly();
            }
        }

        // Maps the Heceta zones by sensor usage to their ThermalWrappers, with input rights
        // requested.
        public System.Collections.Generic.IDictionary<Intel.PerfTune.Public.TempUsagesSensors, Intel.PerfTune.Public.IManualTuneThermalsInputHecetaZone> Zones
        {
            get
            {
                return this._GetDictionary<Intel.PerfTune.Public.TempUsagesSensors, Intel.PerfTune.Public.IManualTuneThermalsInputHecetaZone>(true,
                    m_ManualTuneInput.Thermals.HecetaAuto.Zones);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.Thermals.HecetaAuto.CopyInputFrom(m_PerfTune.ManualTune.Thermals.HecetaAuto);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneThermalsReaderHeceta settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's Heceta section with settings unchanged.
            m_ManualTuneInput.Thermals.HecetaAuto.CopyInputFrom(settings, require_writable);
        }
        #endregion // end of IManualTuneThermalsInputHeceta

        #region Intel.PerfTune.Public.IManualTuneThermalsReaderHeceta

        // Reader view of the Heceta fan controllers, taken through m_ManualTuneReader.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IManualTuneThermalsReaderHecetaFanController> Intel.PerfTune.Public.IManualTuneThermalsReaderHeceta.FanControllers
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsReaderHecetaFanController>(false,
                    m_ManualTuneReader.Thermals.HecetaAuto.FanControllers).AsReadOnly();
            }
        }

        // Reader view of the Heceta zones.
        System.Collections.Generic.IDictionary<Intel.PerfTune.Public.TempUsagesSensors, Intel.PerfTune.Public.IManualTuneThermalsReaderHecetaZone> Intel.PerfTune.Public.IManualTuneThermalsReaderHeceta.Zones
        {
            get
            {
                return this._GetDictionary<Intel.PerfTune.Public.TempUsagesSensors, Intel.PerfTune.Public.IManualTuneThermalsReaderHecetaZone>(false,
                    m_ManualTuneReader.Thermals.HecetaAuto.Zones);
            }
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneThermalsInputManualDutyCycle
        // Input view of the manual duty-cycle fan controllers, mapped to their ThermalWrappers.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IManualTuneThermalsInputManualDutyCycleFanController> Intel.PerfTune.Public.IManualTuneThermalsInputManualDutyCycle.FanControllers
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsInputManualDutyCycleFanController>(true,
                    m_ManualTuneInput.Thermals.ManualThermalControl.FanControllers).AsReadOnly();
            }
        }

        public void CopyInputFrom(Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycle settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);
            // Forwards to the engine's manual duty-cycle section with settings unchanged.
            m_ManualTuneInput.Thermals.ManualThermalControl.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycle
        // Reader view of the manual duty-cycle fan controllers.
        System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycleFanController> Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycle.FanControllers
        {
            get
            {
                return this._GetList<Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycleFanController>(false,
                    m_ManualTuneReader.Thermals.ManualThermalControl.FanControllers).AsReadOnly();
            }
        }

        public Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycleFanController GetMatchingFanController(
            Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycleFanController fan_controller)
        {
            // Translates the client's controller wrapper to the underlying controller through
            // m_WrapperToUnderlying before it asks the engine, then maps the engine's match back
            // through _GetWrapper.
            return this._GetWrapper<Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycleFanController>(false,
                m_ManualTuneReader.Thermals.ManualThermalControl.GetMatchingFanController(
                (Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycleFanController)(m_WrapperToUnderlying[fan_controller])));
        }
        #endregion

        #region Intel.PerfTune.Public.IAutoTuneInputCaseFanOptions

        public Intel.GenericParameters.Input.IParameterInputContinuousNumeric<int> NumCaseFans
        {
            get
            {
                // Resolves NumCaseFans through the same continuous-numeric interface it was
                // registered under.
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputContinuousNumeric<int>>(true,
                    m_PerfTune.AutoTune.Acoustics.CaseFans.NumCaseFans);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.Acoustics.CaseFans.CopyInputFrom(m_PerfTune.AutoTune.Acoustics.CaseFans); //NOT VERY EXCITING.
        /// </code>
        /// </summary>
        public void CopyInputFrom(Intel.PerfTune.Public.IAutoTuneInputCaseFanOptions settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's case-fan section with settings unchanged.
            m_PerfTune.AutoTune.Acoustics.CaseFans.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IAutoTuneInputComponentCoolingOptions
        public System.Collections.Generic.IDictionary<Intel.PerfTune.Public.CoolableComponents, Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.CoolingTypes>> CoolingOptions
        {
            get
            {
                // Maps the cooling options dictionary, which _InitAutoTuning registered through
                // the three-type-argument _Wrap overload, with input rights requested.
                return this._GetDictionary<Intel.PerfTune.Public.CoolableComponents, Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.CoolingTypes>>(true,
                    m_PerfTune.AutoTune.Acoustics.ComponentCooling.CoolingOptions);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.Acoustics.ComponentCooling.SetCoolingType(
        /// Intel.PerfTune.Public.CoolableComponents.Chipset,
        /// Intel.PerfTune.Public.CoolingTypes.Active);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void SetCoolingType(Intel.PerfTune.Public.CoolableComponents component,
            Intel.PerfTune.Public.CoolingTypes type)
        {
            this._GeneralPreconditionTests(true);

            // Requires input rights. The component and the type go to the engine as given.
            m_PerfTune.AutoTune.Acoustics.ComponentCooling.SetCoolingType(component, type);
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.CoolableComponents> SupportedComponents
        {
            get
            {
                // The engine's list of supported components is returned without a precondition
                // test.
                return m_PerfTune.AutoTune.Acoustics.ComponentCooling.SupportedComponents;
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.AutoTune.Acoustics.ComponentCooling.CopyInputFrom(m_PerfTune.AutoTune.Acoustics.ComponentCooling); //NOT VERY EXCITING.
        /// </code>
        /// </summary>
        public void CopyInputFrom(Intel.PerfTune.Public.IAutoTuneInputComponentCoolingOptions settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's component-cooling section with settings unchanged.
            m_PerfTune.AutoTune.Acoustics.ComponentCooling.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IMemoryTimingInput
        // The timing input getters resolve the per-parameter entries registered in the
        // MemoryTiming region with input rights requested. They need m_ManualTuneInput, so
        // boot-state wrappers cannot use them.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tCL
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tCL);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tRCD
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tRCD);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tRP
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tRP);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tRASmin
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tRASmin);
            }
        }

        // Same lookup for CPC, which is registered first in _InitManualTuning but has its own
        // getter like the rest.
        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> CPC
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.CPC);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tWR
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tWR);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> Static_tRD
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.Static_tRD);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tRFC
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tRFC);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tRRD
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tRRD);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tWTR
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tWTR);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tRTP
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tRTP);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tFAW
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tFAW);
            }
        }

        public Intel.GenericParameters.Input.IParameterInputDiscrete<int> tRC
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<int>>(true,
                    m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.tRC);
            }
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.MemoryTiming.SystemMemoryTiming.GetTimingParameter
        ///     (Intel.PerfTune.Public.MemoryTimingParameters.Cpc);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public Intel.GenericParameters.Input.IParameterInput GetTimingParameter(
            Intel.PerfTune.Public.MemoryTimingParameters parameter)
        {
            // Holds the engine's parameter until it is mapped to its registered wrapper below.
            object value_to_be_returned = null;

            this._GeneralPreconditionTests(true);

            value_to_be_returned = m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.GetTimingParameter(
                parameter);

            // Maps the engine's parameter to its registered wrapper with input rights requested.
            return this._GetWrapper<Intel.GenericParameters.Input.IParameterInput>(true,
                value_to_be_returned);
        }

        /// <summary>
        /// <code>
        /// m_PerfTune.ManualTune.MemoryTiming.SystemMemoryTiming.CopyInputFrom(m_PerfTune.ManualTune.MemoryTiming.SystemMemoryTiming);
        /// </code>
        /// </summary>
        /// <exception cref="System.Exception">
        /// When wrapped IPerfTune has matching exception statement.
        /// </exception>
        public void CopyInputFrom(Intel.PerfTune.Public.IMemoryTimingReader settings,
            bool require_writable)
        {
            this._GeneralPreconditionTests(true);

            // Forwards to the engine's system timing with settings unchanged.
            m_ManualTuneInput.MemoryTiming.SystemMemoryTiming.CopyInputFrom(settings, require_writable);
        }
        #endregion

        #region Intel.PerfTune.Public.IMemoryTimingReader
        // The explicit timing reader getters read through m_ManualTuneReader and resolve the same
        // per-parameter entries without input rights.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tCL
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tCL);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tRCD
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tRCD);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tRP
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tRP);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tRASmin
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tRASmin);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.CPC
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.CPC);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tWR
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tWR);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.Static_tRD
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.Static_tRD);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tRFC
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tRFC);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tRRD
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tRRD);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tWTR
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tWTR);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tRTP
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tRTP);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tFAW
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tFAW);
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int> Intel.PerfTune.Public.IMemoryTimingReader.tRC
        {
            get
            {
                return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<int>>(false,
                    m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.tRC);
            }
        }

        // Guarded by the read-only precondition test. The engine's list of supported normative
        // parameters is returned as it is.
        public System.Collections.ObjectModel.ReadOnlyCollection<Intel.PerfTune.Public.MemoryTimingParameters> SupportedNormativeParameters
        {
            get
            {
                this._GeneralPreconditionTests(false);
                return m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.SupportedNormativeParameters;
            }
        }

        // Reader counterpart of GetTimingParameter, which maps the engine's parameter to its
        // wrapper without input rights.
        Intel.GenericParameters.ReadOnly.IParameterReader Intel.PerfTune.Public.IMemoryTimingReader.GetTimingParameter(Intel.PerfTune.Public.MemoryTimingParameters parameter)
        {
            this._GeneralPreconditionTests(false);

            return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReader>(false,
                m_ManualTuneReader.MemoryTiming.SystemMemoryTiming.GetTimingParameter(parameter));
        }
        #endregion

        #region Xmp
        Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.XmpSelection> Intel.PerfTune.Public.IXmpInput.SelectedProfile
        {
            get
            {
                // The input interface's XmpSupport gives the writable SelectedProfile rather than
                // the reader's.
                if (m_ManualTuneInput.XmpSupport.SelectedProfile != null)
                {
                    // Requests the entry registered in the XMP region with input rights.
                    return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.XmpSelection>>(true,
                    m_ManualTuneInput.XmpSupport.SelectedProfile);
                }

                return null;
            }
        }

        // Null when the engine offers no such switch. Otherwise it returns the input wrapper.
        Intel.GenericParameters.Input.IParameterInputDiscrete<bool> Intel.PerfTune.Public.IXmpInput.AllowUnsupportedProfiles
        {
            get
            {
                if (m_ManualTuneInput.XmpSupport.AllowUnsupportedProfiles != null)
                {
                    return this._GetWrapper<Intel.GenericParameters.Input.IParameterInputDiscrete<bool>>(true,
                        m_ManualTuneInput.XmpSupport.AllowUnsupportedProfiles);
                }

                return null;
            }
        }
        
        // Reader view of the selected profile, null when the engine has none.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.XmpSelection> Intel.PerfTune.Public.IXmpReader.SelectedProfile
        {
            get
            {
                if (m_ManualTuneReader.XmpSupport.SelectedProfile != null)
                {
                    return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.XmpSelection>>(false,
                        m_ManualTuneReader.XmpSupport.SelectedProfile);
                }

                return null;
            }
        }

        // Reader view of the unsupported-profiles switch, null when absent.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IXmpReader.AllowUnsupportedProfiles
        {
            get
            {
                if (m_ManualTuneReader.XmpSupport.AllowUnsupportedProfiles != null)
                {
                    return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false,
                        m_ManualTuneReader.XmpSupport.AllowUnsupportedProfiles);
                }

                return null;
            }
        }

        // The engine's XMP status value is returned without wrapping.
        Intel.PerfTune.Public.XmpStatus Intel.PerfTune.Public.IXmpReader.XmpSupportStatus
        {
            get
            {
                return m_ManualTuneReader.XmpSupport.XmpSupportStatus;
            }
        }  
        
        // Only profiles the engine returns are mapped. A null from the engine stays null instead
        // of being passed to _GetWrapper.
        Intel.PerfTune.Public.IXmpProfile Intel.PerfTune.Public.IXmpReader.GetXmpProfile(Intel.PerfTune.Public.XmpSelection profile)
        {
            Intel.PerfTune.Public.IXmpProfile mapped_value = null;
            Intel.PerfTune.Public.IXmpProfile actual_underlying_value = null;

            actual_underlying_value = m_ManualTuneReader.XmpSupport.GetXmpProfile(profile);

            if (actual_underlying_value != null)
            {
                mapped_value = this._GetWrapper<Intel.PerfTune.Public.IXmpProfile>(false, actual_underlying_value);
            }

            return mapped_value;
        }

        #endregion

        #region Power Events

        // Does nothing when there is no manual-tune input object or no power-event support, as in
        // boot-state wrappers. No precondition test or input-rights check is made.
        void Intel.PerfTune.Public.IManualTuneInputPowerEvents.SaveAsPowerStateProfile(Intel.PerfTune.Public.PowerState state)
        {
            if (m_ManualTuneInput != null && m_ManualTuneInput.PowerEventSwitching != null)
            {
                m_ManualTuneInput.PowerEventSwitching.SaveAsPowerStateProfile(state);
            }
        }

        // Same silent skip when power-event support is missing.
        void Intel.PerfTune.Public.IManualTuneInputPowerEvents.ClearPowerStateProfiles()
        {
            if (m_ManualTuneInput != null && m_ManualTuneInput.PowerEventSwitching != null)
            {
                m_ManualTuneInput.PowerEventSwitching.ClearPowerStateProfiles();
            }
        }

        // Same silent skip. DoesAlignRequireReboot reports whether this call needs a reboot.
        void Intel.PerfTune.Public.IManualTuneInputPowerEvents.AlignToCurrentState()
        {
            if (m_ManualTuneInput != null && m_ManualTuneInput.PowerEventSwitching != null)
            {
                m_ManualTuneInput.PowerEventSwitching.AlignToCurrentState();
            }
        }

        // Same silent skip as the other power-event commands.
        void Intel.PerfTune.Public.IManualTuneInputPowerEvents.DisablePowerEventProfileSwitching()
        {
            if (m_ManualTuneInput != null && m_ManualTuneInput.PowerEventSwitching != null)
            {
                m_ManualTuneInput.PowerEventSwitching.DisablePowerEventProfileSwitching();
            }
        }

        // Null when the engine has no such flag. PowerEventSwitching itself is dereferenced
        // without a check.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IManualTuneReaderPowerEvents.EventSwitchingEnabled
        {
            get
            {
                if (m_ManualTuneReader.PowerEventSwitching.EventSwitchingEnabled != null)
                {
                    return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false, m_ManualTuneReader.PowerEventSwitching.EventSwitchingEnabled);
                }

                return null;
            }
        }

        // Same pattern for the aligned-to-current-state flag.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IManualTuneReaderPowerEvents.AlignedToCurrentState
        {
            get
            {
                if (m_ManualTuneReader.PowerEventSwitching.AlignedToCurrentState != null)
                {
                    return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false, m_ManualTuneReader.PowerEventSwitching.AlignedToCurrentState);
                }

                return null;
            }
        }

        // Same pattern for the valid-profile-set flag.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Intel.PerfTune.Public.IManualTuneReaderPowerEvents.ValidProfileSetPresent
        {
            get
            {
                if(m_ManualTuneReader.PowerEventSwitching.ValidProfileSetPresent != null)
                {
                    return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool>>(false, m_ManualTuneReader.PowerEventSwitching.ValidProfileSetPresent);
                }

                return null;
            }
        }

        // Same pattern for the current power state.
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.PowerState> Intel.PerfTune.Public.IManualTuneReaderPowerEvents.CurrentState
        {
            get
            {
                if(m_ManualTuneReader.PowerEventSwitching.CurrentState != null)
                {
                    return this._GetWrapper<Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.PowerState>>(false, m_ManualTuneReader.PowerEventSwitching.CurrentState);
                }

                return null;
            }
        }

        // Unlike the power-event commands, which skip quietly, this throws
        // InvalidOperationException when there is no reader or no power-event support.
        bool Intel.PerfTune.Public.IManualTuneReaderPowerEvents.DoesAlignRequireReboot()
        {
            bool requires_reboot = false;

            if (m_ManualTuneReader != null && m_ManualTuneReader.PowerEventSwitching != null)
            {
                requires_reboot = m_ManualTuneReader.PowerEventSwitching.DoesAlignRequireReboot();
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            return requires_reboot;
        }
        #endregion

        #region EventGroups
        // Identifies which client event a call to _ExecuteMulticastDelegates belongs to. Each
        // forwarding handler passes its own member, and each of the six values from 0 to 5 is used
        // by exactly one handler.
        private enum EventGroups : int
        {
            OnDisconnect = 0,
            OnAutoTuneProgress = 1,
            OnAutoTuningInProgress = 2,
            OnDirtyFlags = 3,
            OnTuningTasksChanged = 4,
            OnApplyCommitTransactionComplete = 5,
        }
        #endregion
    }
}
