/*
 * Handles a virtual device's reply to an initialization request for one tuning item and either
 * records the item as unsupported or binds it to the manual-tuning model. The first reply updates
 * launch progress once, guarded by TheLock and SeenVdInit. Every reply is logged with a
 * completed/sent counter and, when a setting came back, its values and constraints. A failed
 * status removes the item from m_Deferred, marks it NOT_SUPPORTED, calls _FinalizeManualTuneInit
 * and throws. A successful deferred setting is finalized by ItemId range without a manual-tune
 * parameter. Any other setting goes through a switch that enables features on m_ManualTune, binds
 * the matching parameter and finalizes the item; memory timing items first set up memory tuning
 * under m_Lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Public;
using Intel.PerfTune.ServerUtilities;
using Intel.PerfTune.VirtualDevices;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.Utilities;
using Intel.PerfTune.FullControl;
using System.Linq;
using System.Text;

namespace Intel.PerfTune.CmdHandler
{
    public partial class ManualTuningHandler : GenericCommandHandler, ITuningFunctions, IDisposable, IProcThrottleEventDispatch
    {
        /// <summary>
        /// Runs once for each initialization reply for one item. What it does depends on status and
        /// on the runtime type of ReturnValue. A failed status ends in an exception after cleanup.
        /// A deferred setting is finalized without a manual-tune parameter. Any other setting is
        /// bound to the matching m_ManualTune parameter. ErrorInfo.Count is read on every path, so
        /// ErrorInfo must not be null.
        /// </summary>
        protected override void _InitializationResponse(IVirtualDeviceCommandMessage sender, EventId IdOfEvent, ItemId IdOfItem, ErrorTypes status, object ReturnValue, List<Exception> ErrorInfo)
        {
            // TheLock makes the read and the write of SeenVdInit one step. When replies arrive on
            // several threads, only the first one reaches the progress update.
            lock (TheLock)
            {
                if (!SeenVdInit)
                {
                    // Called with false on the first reply only. The flag is set after this call,
                    // so if UpdateProgressInfo throws, SeenVdInit stays false and the next reply
                    // tries again.
                    XtuServiceLaunchProgress.UpdateProgressInfo(false);
                    SeenVdInit = true;
                }
            }

            // The message is built in pieces because how much is appended depends on whether a
            // setting came back and on its constraint type.
            StringBuilder logMsg = new StringBuilder();
            // A failed reply may carry no setting, so its details are logged only when it has one.
            if (ReturnValue != null)
            {
                // Placeholders 10 and 11 show progress as completed/sent; for example, the third
                // reply after 40 requests logs 3/40. The Interlocked increment gives each reply
                // its own number even when replies are handled concurrently. Both branches
                // increment the counter, so each reply is counted once. Every field is read
                // through a cast to IInitializedSetting, so a non-null ReturnValue of another type
                // throws InvalidCastException here, before anything is logged.
                logMsg.AppendFormat("Virtual Device Initialization Response {10}/{11} (ManualTune) (ItemId={0}, status={1}, DefaultValue={2}, ValueOnBoot={3}, CurrentValue={4}, ApplySupported={5}, CommitSupported={6}, DataType={7}, IsRebootRequired={8}, ErrorCount={9}",
                    IdOfItem.ToString(),
                    status,
                    ((IInitializedSetting)ReturnValue).SystemDefaultValue,
                    ((IInitializedSetting)ReturnValue).ValueOnBoot,
                    ((IInitializedSetting)ReturnValue).Value,
                    ((IInitializedSetting)ReturnValue).ApplySupported,
                    ((IInitializedSetting)ReturnValue).CommitSupported,
                    ((IInitializedSetting)ReturnValue).DataType.FullName,
                    ((IInitializedSetting)ReturnValue).IsRebootRequired,
                    ErrorInfo.Count,
                    Interlocked.Increment(ref m_TotalInitMsgCompleted),
                    Interlocked.Read(ref m_TotalInitMsgSent));

                // ConstraintType is logged for every returned setting. Only Continuous and
                // Discrete add more detail; any other constraint type leaves the message as it is
                // at this point.
                logMsg.AppendFormat(" ConstrainType={0}", ((IInitializedSetting)ReturnValue).ConstraintType);
                if(((IInitializedSetting)ReturnValue).ConstraintType == ParameterConstraintTypes.Continuous)
                {
                    // The as-cast covers a setting that reports Continuous without implementing
                    // IInitializedContinuousSetting; such a setting simply logs no range.
                    IInitializedContinuousSetting minMax=ReturnValue as IInitializedContinuousSetting;
                    if(minMax!=null)
                        logMsg.AppendFormat(" Min={0}, Max={1}", minMax.Minimum, minMax.Maximum);
                }
                else if (((IInitializedSetting)ReturnValue).ConstraintType == ParameterConstraintTypes.Discrete)
                {
                    // As with the continuous case, a setting that reports Discrete but does not
                    // implement IInitializedDiscreteSetting logs no value list.
                    IInitializedDiscreteSetting discreteParams=ReturnValue as IInitializedDiscreteSetting;
                    if(discreteParams!=null)
                    {
                        logMsg.Append(" SupportedValues={");
                        // count is the 1-based position of the value and is compared with the list
                        // size to choose the separator. For the values 1, 2 and 3 the output is "
                        // SupportedValues={1, 2, 3}", with the brace closing after the last value.
                        int count = 0;
                        IList<IComparable> supportedValues = discreteParams.SupportedValues;
                        foreach (IComparable value in supportedValues)
                        {
                            count++;
                            // The list is read once: a setting may build it anew on every read.
                            logMsg.AppendFormat("{0}{1}", value, ((count == supportedValues.Count) ? "}" : ", "));
                        }
                    }
                }
            }
            else
                logMsg.AppendFormat("Virtual Device Initialization Response {3}/{4} (ManualTune) (ItemId={0}, status={1}, ErrorCount={2}",
                    IdOfItem.ToString(), status, ErrorInfo.Count,
                    Interlocked.Increment(ref m_TotalInitMsgCompleted), Interlocked.Read(ref m_TotalInitMsgSent));

            // Any exception in ErrorInfo raises the entry from Information to Warning, and only
            // then is the application name passed; otherwise it is null. The exceptions go with
            // the entry. Logging happens before the status check, so failed replies are recorded
            // too.
            ExceptionHandling.Log(ErrorInfo.Count > 0 ? System.Diagnostics.EventLogEntryType.Warning : System.Diagnostics.EventLogEntryType.Information,
                                            logMsg.ToString(),
                                            ErrorInfo,
                                            ErrorInfo.Count>0?ExceptionHandling.DefaultAppName:null,
                                            ExceptionHandling.DefaultFileName);

            // Any status other than noError marks the item as unusable for manual tuning and ends
            // the handler with an exception; nothing below runs for that item.
            if (status != ErrorTypes.noError)
            {
                // A failed item's deferred entry is dropped here, so m_Deferred no longer lists an
                // item that is about to be marked NOT_SUPPORTED.
                if (m_Deferred.Keys.Contains(IdOfItem))
                    m_Deferred.Remove(IdOfItem);
                // The item's status is written before _FinalizeManualTuneInit is called, so that
                // call runs with this item already recorded as NOT_SUPPORTED.
                m_ItemInitList[IdOfItem] = InitStatus.NOT_SUPPORTED;
                _FinalizeManualTuneInit();

                // The first collected exception, if there is one, becomes the inner exception;
                // with an empty ErrorInfo the inner exception is null. The throw comes after
                // logging and bookkeeping, so the caller sees the failure with the item's state
                // already settled.
                throw (new ApplicationException("Error during initialization",(ErrorInfo.Count>0)?ErrorInfo[0]:null));
            }

            // A successful setting that implements IInitializedSettingDeferred takes the
            // range-based path below; any other setting goes to the per-item switch.
            IInitializedSettingDeferred settingDeferred = ReturnValue as IInitializedSettingDeferred;

            if (settingDeferred != null)
            {
                bool processed = false;
                // The ranges are inclusive and rely on the declared order of the ItemId values.
                // Inserting or reordering members of that enum changes which value type an item is
                // finalized with. A deferred item gets null in place of a manual-tune parameter,
                // so nothing on m_ManualTune is bound for it.
                if (IdOfItem >= ItemId.CPU_BF_CLOCK && IdOfItem <= ItemId.CPU_TURBO_ONLY_NON_ACP)
                {
                    // The cast must match the setting's real value type. A deferred item in this
                    // range whose setting is not IInitializedSetting<bool> throws
                    // InvalidCastException.
                    _FinalizeManualTuneItemInit<bool>(IdOfItem, null, (IInitializedSetting<bool>)ReturnValue);
                    processed = true;
                }
                else if (IdOfItem == ItemId.CPU_THERMAL_CTRL_MODE)
                {
                    // CPU_THERMAL_CTRL_MODE is tested on its own, with ThermalControlMode as its
                    // value type. The float range below starts strictly after it, so it never
                    // falls into both branches.
                    _FinalizeManualTuneItemInit<ThermalControlMode>(IdOfItem, null, (IInitializedSetting<ThermalControlMode>)ReturnValue);
                    processed = true;
                }
                else if ((IdOfItem >= ItemId.CPU_VCCIN_AUX && IdOfItem <= ItemId.OTHER_IA_VCCSFR) ||
                         (IdOfItem > ItemId.CPU_THERMAL_CTRL_MODE && IdOfItem <= ItemId.OTHER_DDRT))
                {
                    _FinalizeManualTuneItemInit<float>(IdOfItem, null, (IInitializedSetting<float>)ReturnValue);
                    processed = true;
                }

                // processed stays false only when the item lies in none of the ranges. Such a
                // deferred item is rejected with the same message as the switch default.
                if (!processed)
                    throw new Exception("Unrecognized Item returned to Manual Tuning Initialization: " + IdOfItem.ToString());
            }
            else
            {
                // Each case enables a group feature and then the item's own feature on
                // m_ManualTune. It then binds that parameter to the returned setting, with
                // _OnParameterProposedValueChanged as the change handler, and finalizes the item
                // with the same parameter. The generic argument must match the setting's value
                // type (float, bool or int), or the cast throws InvalidCastException.
                switch (IdOfItem)
                {
                    // BUS_PCI_FREQ and BUS_PCIE_FREQ both enable BusFrequency, so the group
                    // feature is requested once for each bus item that replies.
                    case ItemId.BUS_PCI_FREQ:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.BusFrequency);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.PciFrequency);
                            _EnableManualTuneFeature<float>(m_ManualTune.Bus.PciFrequency, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Bus.PciFrequency, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.BUS_PCIE_FREQ:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.BusFrequency);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.PcieFrequency);
                            _EnableManualTuneFeature<float>(m_ManualTune.Bus.PcieFrequency, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Bus.PcieFrequency, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // CPU items enable CpuInfo before their own feature. The base clock reply
                    // binds to Processor.HostClockFrequency as a float.
                    case ItemId.CPU_BCLK_FREQUENCY:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.HostClockFrequency);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.HostClockFrequency, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.HostClockFrequency, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // Memory clock items enable the Memory group and bind to parameters under
                    // MemoryBasics rather than Processor.
                    case ItemId.MEM_REF_CLOCK:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.Memory);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.ReferenceFrequencyMhz);
                            _EnableManualTuneFeature<float>(m_ManualTune.MemoryBasics.ReferenceFrequencyMhz, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.MemoryBasics.ReferenceFrequencyMhz, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.MEM_FREQ_MULT_X_REF_CLOCK:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.Memory);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.MemoryFrequencyMhz);
                            _EnableManualTuneFeature<float>(m_ManualTune.MemoryBasics.MemoryFrequencyMhz, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.MemoryBasics.MemoryFrequencyMhz, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // The CPU voltage-offset items each bind one float parameter on Processor
                    // under the CpuInfo group.
                    case ItemId.CPU_VCC_CORE_VOLT_OFFSET:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.CpuVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.CpuVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_UNCORE_VCCS_VOLT_OFFSET:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.FsbVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.FsbVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.FsbVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_MCH_VOLT_OFFSET:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.MchVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.MchVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.MchVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // MEM_TOTAL_VOLT_OFFSET enables the Memory group and binds to
                    // MemoryBasics.MemoryVoltage, unlike the Processor voltage items around it.
                    case ItemId.MEM_TOTAL_VOLT_OFFSET:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.Memory);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.MemoryVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.MemoryBasics.MemoryVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.MemoryBasics.MemoryVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_IO_VOLT_OFFSET:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.IchVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.IchVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.IchVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // OTHER_PCH_VOLTAGE enables CpuInfo and binds to Processor.PchVoltage as a
                    // float.
                    case ItemId.OTHER_PCH_VOLTAGE:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.PchVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.PchVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.PchVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // CPU_MAX_NON_TURBO_RATIO binds to Processor.Multiplier as a float.
                    case ItemId.CPU_MAX_NON_TURBO_RATIO:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.Multiplier);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.Multiplier, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.Multiplier, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // CPU_TURBO_MODE_ENABLED is a bool setting, so the cast, the handler and the
                    // finalize call all use bool; a float argument here would fail at the cast.
                    case ItemId.CPU_TURBO_MODE_ENABLED:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.TurboModeEnable);
                            _EnableManualTuneFeature<bool>(m_ManualTune.Processor.TurboModeEnable, (IInitializedSetting<bool>)ReturnValue, _OnParameterProposedValueChanged<bool>);
                            _FinalizeManualTuneItemInit<bool>(IdOfItem, m_ManualTune.Processor.TurboModeEnable, (IInitializedSetting<bool>)ReturnValue);
                        }
                        break;
                    // The turbo current and turbo power items bind to TurboCurrentMax and
                    // TurboPowerMax, both as float.
                    case ItemId.CPU_TURBO_CURRENT:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.TurboCurrentMax);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.TurboCurrentMax, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.TurboCurrentMax, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_TURBO_POWER:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.TurboPowerMax);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.TurboPowerMax, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.TurboPowerMax, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // CPU_TURBO_LIMITER is a bool setting bound to Processor.TurboCurrentLimiter.
                    case ItemId.CPU_TURBO_LIMITER:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.TurboCurrentLimiter);
                            _EnableManualTuneFeature<bool>(m_ManualTune.Processor.TurboCurrentLimiter, (IInitializedSetting<bool>)ReturnValue, _OnParameterProposedValueChanged<bool>);
                            _FinalizeManualTuneItemInit<bool>(IdOfItem, m_ManualTune.Processor.TurboCurrentLimiter, (IInitializedSetting<bool>)ReturnValue);
                        }
                        break;
                    // CPU_UCORE_MAX through CPU_4CORE_MAX bind to OneCoreMaxTurboRatio through
                    // FourCoreMaxTurboRatio respectively, all as float. The four cases differ only
                    // in the item and the feature.
                    case ItemId.CPU_UCORE_MAX:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.OneCoreMaxTurboRatio);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.OneCoreMaxTurboRatio, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.OneCoreMaxTurboRatio, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_2CORE_MAX:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.TwoCoreMaxTurboRatio);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.TwoCoreMaxTurboRatio, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.TwoCoreMaxTurboRatio, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_3CORE_MAX:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.ThreeCoreMaxTurboRatio);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.ThreeCoreMaxTurboRatio, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.ThreeCoreMaxTurboRatio, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_4CORE_MAX:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.FourCoreMaxTurboRatio);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.FourCoreMaxTurboRatio, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.FourCoreMaxTurboRatio, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // CPU_EXTRA_TURBO_MODE_ENABLED maps to the EISTEnable feature and parameter,
                    // as a bool setting.
                    case ItemId.CPU_EXTRA_TURBO_MODE_ENABLED:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.EISTEnable);
                            _EnableManualTuneFeature<bool>(m_ManualTune.Processor.EISTEnable, (IInitializedSetting<bool>)ReturnValue, _OnParameterProposedValueChanged<bool>);
                            _FinalizeManualTuneItemInit<bool>(IdOfItem, m_ManualTune.Processor.EISTEnable, (IInitializedSetting<bool>)ReturnValue);
                        }
                        break;
                    // MEM_MULT enables Memory and binds to MemoryBasics.MemoryMultiplier as a
                    // float.
                    case ItemId.MEM_MULT:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.Memory);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.MemoryMultiplier);
                            _EnableManualTuneFeature<float>(m_ManualTune.MemoryBasics.MemoryMultiplier, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.MemoryBasics.MemoryMultiplier, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // The uncore and QPI voltage offsets bind to UncoreVoltage and QpiVoltage
                    // under CpuInfo, both as float.
                    case ItemId.CPU_UNCORE_MAX_VOLT_OFFSET:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.UncoreVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.UncoreVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.UncoreVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_QPI_MAX_VOLT_OFFSET:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.QpiVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.QpiVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.QpiVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // CPU_IOH_VOLTAGE binds to Processor.IohVoltage as a float.
                    case ItemId.CPU_IOH_VOLTAGE:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.IohVoltage);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.IohVoltage, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.IohVoltage, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // CPU_PLL_VCO_ENABLE is a bool setting bound to Processor.PllSwitch.
                    case ItemId.CPU_PLL_VCO_ENABLE:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.PllSwitch);
                            _EnableManualTuneFeature<bool>(m_ManualTune.Processor.PllSwitch, (IInitializedSetting<bool>)ReturnValue, _OnParameterProposedValueChanged<bool>);
                            _FinalizeManualTuneItemInit<bool>(IdOfItem, m_ManualTune.Processor.PllSwitch, (IInitializedSetting<bool>)ReturnValue);
                        }
                        break;
                    // The QPI and uncore multipliers bind to QpiMultiplier and UncoreMultiplier as
                    // float.
                    case ItemId.CPU_QPI_MULTIPLIER:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.QpiMultiplier);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.QpiMultiplier, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.QpiMultiplier, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    case ItemId.CPU_UNCORE_MULTIPLIER:
                        {
                            m_ManualTune.EnableFeature(ManualTuneFeatures.CpuInfo);
                            m_ManualTune.EnableFeature(ManualTuneFeatures.UncoreMultiplier);
                            _EnableManualTuneFeature<float>(m_ManualTune.Processor.UncoreMultiplier, (IInitializedSetting<float>)ReturnValue, _OnParameterProposedValueChanged<float>);
                            _FinalizeManualTuneItemInit<float>(IdOfItem, m_ManualTune.Processor.UncoreMultiplier, (IInitializedSetting<float>)ReturnValue);
                        }
                        break;
                    // Memory timing items follow a different pattern with int settings. The flag
                    // test and _InitMemoryTuningFeature run together under m_Lock, so timing
                    // replies handled at the same time cannot interleave within this step. The
                    // three calls after it run outside that lock.
                    case ItemId.MEM_TCL_TREFI:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            // The setting is first registered per memory stick, then added as a
                            // timing parameter under its MemoryTimingParameters key, then bound to
                            // the matching system-wide timing. Every timing case keeps this order.
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tCL, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tCL, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    // MEM_TRAS_TREF is keyed as tRASmin in both the timing parameter and the
                    // system timing.
                    case ItemId.MEM_TRAS_TREF:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tRASmin, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRASmin, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    case ItemId.MEM_TRCD_TREFI:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tRCD, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRCD, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    // MEM_TRP_TREFI_BASE is keyed as tRP.
                    case ItemId.MEM_TRP_TREFI_BASE:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tRP, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRP, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    case ItemId.MEM_TRD_TREFI:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            // MEM_TRD_TREFI is keyed as Static_tRD in both the timing parameter
                            // and the system timing.
                            _AddTimingParameter<int>(MemoryTimingParameters.Static_tRD, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.Static_tRD, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    case ItemId.MEM_TWR_TREFI:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tWR, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tWR, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    // MEM_TRFC_TREFI is keyed as tRFC and goes through the same lazy setup as the
                    // other timing items.
                    case ItemId.MEM_TRFC_TREFI:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tRFC, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRFC, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    case ItemId.MEM_TRRD_REFPI:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tRRD, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRRD, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    case ItemId.MEM_TWTR_TREFI:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tWTR, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tWTR, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    case ItemId.MEM_TRTP_TREFI:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tRTP, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRTP, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    // MEM_CPC is keyed as CPC and goes through the same lazy setup and three
                    // registration steps as the timing cases above.
                    case ItemId.MEM_CPC:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.CPC, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.CPC, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    // MEM_TFAW_REFSB is keyed as tFAW.
                    case ItemId.MEM_TFAW_REFSB:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tFAW, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tFAW, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    // MEM_TRC is the last timing case and is keyed as tRC.
                    case ItemId.MEM_TRC:
                        {
                            lock (m_Lock)
                            {
                                if (!m_MemoryTimingsEnabled)
                                    _InitMemoryTuningFeature();
                            }
                            _EnableMemoryStickTuningFeature<int>(IdOfItem, (IInitializedSetting<int>)ReturnValue);
                            _AddTimingParameter<int>(MemoryTimingParameters.tRC, (IInitializedSetting<int>)ReturnValue);
                            _EnableMemoryTuningFeature<int>(IdOfItem, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRC, (IInitializedSetting<int>)ReturnValue);
                        }
                        break;
                    // Any non-deferred item without a case lands here and throws. It has already
                    // been logged and counted by this point.
                    default:
                        throw new Exception("Unrecognized Item returned to Manual Tuning Initialization: " + IdOfItem.ToString());
                }
            }
        }
    }
}
