/*
 * Handles the asynchronous apply/commit responses from the virtual device and prepares
 * manual-tuning parameters, including memory timing parameters built from SMBIOS memory device
 * records. A pending request stored in m_Requests under m_Lock is matched to its response in
 * _ChangeRequestResponse. That method updates the parameter and m_InitializedSettings, reports the
 * result to the caller's callback or to OnUnhandledError, schedules watchdog unregistration and
 * broadcasts the current state. The enable methods copy ranges, supported values, and current,
 * proposed, default and boot values from an initialized setting into a parameter, then register it
 * with m_ManualTune as reboot-required or not. Memory sticks must be built by
 * _InitMemoryTuningFeature before _EnableMemoryStickTuningFeature walks m_MemoryStickArray. Each
 * item's setup ends in _FinalizeManualTuneItemInit, which records the item as initialized under
 * m_InitObject.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Intel.Utilities;
using Intel.Utilities.Smbios;
using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.VirtualDevices;
using Intel.PerfTune.CommonDefs;
namespace Intel.PerfTune.CmdHandler
{
    public partial class ManualTuningHandler : GenericCommandHandler, ITuningFunctions, IDisposable, IProcThrottleEventDispatch
    {
        /// <summary>
        /// Handles one apply or commit response and does not let an exception escape, since it runs
        /// as an asynchronous event handler. Every problem is folded into error_info and exceptions
        /// and logged in the finally block. The outcome reaches the caller through the request's
        /// callback context if one was registered, otherwise through OnUnhandledError.
        /// </summary>
        protected void _ChangeRequestResponse(IVirtualDeviceCommandMessage sender, EventId IdOfEvent, ItemId IdOfItem, ErrorTypes status, object ReturnValue, List<Exception> ErrorInfo)
        {
            ExceptionHandling.Log(EventLogEntryType.Information, String.Format("Virtual Device Apply/Commit Response: eventid={0} item_id={1} status={2} return_value={3} error_count={4}",
                IdOfEvent, IdOfItem, status, ReturnValue != null ? ReturnValue.ToString() : "null", ErrorInfo != null ? ErrorInfo.Count : 0), ErrorInfo);

            // sanitize the input - compose the full exception log for this response (all errors/exceptions). If request happens to be null
            // there shoulf at least be a corresponding exception in the list
            List<Exception> exceptions = new List<Exception>();

            // error_info starts as the status the device reported and only ever gains flags; any
            // value other than None blocks the parameter update further down.
            ErrorTypes error_info = status;
            RequestInfo request = null;
            // Records whether a request was taken out of m_Requests, which alone decides whether a
            // delayed watchdog unregistration is scheduled later.
            bool removed_from_map = false;
            // Despite its name, this is set only when the parameter update path ran, and it is
            // used solely to decide whether the current state is broadcast.
            bool bSucceededButWithException = false;

            // Becomes true only when the device returned a boxed bool equal to true and no error
            // flag was set before that check.
            bool bCommitItemRetValTrue = false;

            // Stays null unless the update path below looks the parameter up.
            IParameter parameter = null;

            try
            {
                // Device-supplied exceptions go in first, so the final list keeps them ahead of
                // the ones detected in this method.
                if (ErrorInfo != null && ErrorInfo.Count > 0) exceptions.AddRange(ErrorInfo);

                // get the request context
                lock (m_Lock)
                {
                    // The lookup and removal happen together under m_Lock, so two concurrent
                    // responses for the same event id cannot both take the entry.
                    if (m_Requests.ContainsKey(IdOfEvent))
                    {
                        request = m_Requests[IdOfEvent];

                        // always remove from the map
                        m_Requests.Remove(request.EventId);
                        // The entry is removed even when the checks below fail, so a response is
                        // consumed exactly once.
                        removed_from_map = true;

                        // double check the match
                        if (request.ItemId != IdOfItem || request.EventId != IdOfEvent)
                        {
                            // The request is kept after a mismatch, so the caller still gets its
                            // callback, but the update path is skipped because error_info is no
                            // longer None.
                            error_info |= ErrorTypes.InternalChecksum;

                            exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: request mismatch: args[event_id={0}, item_id={1}] request[event_id={2}, item_id={3}].",
                                IdOfEvent, IdOfItem, request.EventId, request.ItemId)));
                        }
                    }
                    else
                    {
                        // this is both a logic error and internal checksum error - but not really a virtual device error
                        error_info |= ErrorTypes.InternalChecksum;
                        // Without a request there is no callback context, so these errors can only
                        // leave through OnUnhandledError further down.
                        exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: cannot find request for event_id={0} item_id={1}", IdOfEvent, IdOfItem)));
                    }
                }
                // A device that reports success but returns no value is treated as a functional
                // device failure rather than a success.
                if (error_info == ErrorTypes.None && ReturnValue == null)
                {
                    //
                    // VirtualDevice doesn't indicate failure in error_info but ReturnValue==null
                    //
                    error_info |= ErrorTypes.FunctionalVirtualDevice;
                    exceptions.Add(new System.ArgumentException(String.Format("Virtual Device Apply/Commit Response: change of {0} failed for event_id={1}.", IdOfItem, IdOfEvent)));
                }
                // Only a boxed bool is accepted as a return value: true allows the update, false
                // is a functional device failure, and any other type is an internal checksum
                // error. For example, a ReturnValue of (object)1 lands in the type-mismatch
                // branch.
                if (error_info == ErrorTypes.None)
                {
                    if (ReturnValue != null)
                    {
                        bool? result = ReturnValue as bool?;
                        if (result != null)
                        {
                            if ((bool)result)
                            {
                                bCommitItemRetValTrue = result.Value;
                            }
                            else
                            {
                                error_info |= ErrorTypes.FunctionalVirtualDevice;
                                // A false result leaves bCommitItemRetValTrue false, so neither
                                // the parameter nor the cached setting changes.
                                exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: ReturnValue.Value==false for event_id={0} item_id={1}", IdOfEvent, IdOfItem)));
                            }
                        }
                        else
                        {
                            error_info |= ErrorTypes.InternalChecksum;
                            exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: ReturnValue is non-null with type={0}. Expection (bool?). for event_id={1} item_id={2}", ReturnValue.GetType().FullName, IdOfEvent, IdOfItem)));
                        }
                    }
                    else
                    {
                        error_info |= ErrorTypes.InternalChecksum;
                        exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: ReturnValue==null. Expecting (bool?). for event_id={0} item_id={1}", IdOfEvent, IdOfItem)));
                    }
                }

                if (bCommitItemRetValTrue)
                {
                    if (request == null)
                    {
                        error_info |= ErrorTypes.InternalChecksum;
                        exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: logic error - operation marked OK but request is null for event_id={0} item_id={1}", IdOfEvent, IdOfItem)));
                    }

                    //
                    // find the parameter - now update needed internal data
                    //
                    parameter = (IParameter)m_ItemParameterList[request.ItemId];
                    if (parameter == null)
                    {
                        error_info |= ErrorTypes.InternalChecksum;
                        exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: cannot find parameter for event_id={0} item_id={1}", IdOfEvent, IdOfItem)));
                    }

                    // The update runs only when every check so far has passed.
                    if (error_info == ErrorTypes.None)
                    {
                        switch (request.RequestType)
                        {
                            case RequestTypes.Apply:
                                // Apply changes the live value, so both the parameter and the
                                // cached initialized setting take the requested value.
                                parameter.Value = request.Value;
                                m_InitializedSettings[request.ItemId].Value = request.Value;
                                break;
                            case RequestTypes.Commit:
                                // Commit records the committed value in m_ManualTune; the cached
                                // initialized setting is changed only for parameters that
                                // m_ManualTune reports as needing a reboot.
                                m_ManualTune.UpdateCommittedValue(parameter, request.Value);
                                if (m_ManualTune.RequiresReboot(parameter))
                                {
                                    m_InitializedSettings[request.ItemId].Value = request.Value;
                                }
                                break;
                            // anything else is a coding/logic error
                            default:
                                // An unexpected request type is flagged here, but execution still
                                // reaches the monitor refresh and the broadcast flag below.
                                error_info |= ErrorTypes.InternalChecksum;
                                exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: unexpected request type {0}", request.RequestType)));
                                break;
                        }
                        // Derived settings are refreshed after the switch on this path, before the
                        // state broadcast further down reads GetCurrentState.
                        HwMonitorHandler.UpdateHardwareMonitors(HwMonitorHandler.UpdateHardwareMonitorFlags.DerivedSettings);

                        // this is ultimately used to broadcast the current setting state
                        bSucceededButWithException = true;
                    }
                }

                // now invoke the callback
                if (request != null && request.CallbackContext != null && request.CallbackContext.Callback != null)
                {
                    ((IReturnValue<bool>)request.CallbackContext.CallerContext).ReturnValue = (error_info == ErrorTypes.None && exceptions.Count == 0) ? true : false;
                    // Just above, the caller's context must implement IReturnValue<bool>, and it
                    // is set to true only with no error flags and an empty exception list, so
                    // device exceptions in ErrorInfo alone make it false. Here, when errors exist,
                    // the context must also implement IReturnExceptions to receive them.
                    if (exceptions.Count > 0)
                    {
                        IReturnExceptions target = (IReturnExceptions)request.CallbackContext.CallerContext;
                        foreach (Exception e in exceptions) target.Exceptions.Add(e);
                    }
                    // Errors raised by the callback itself are added after the caller's context
                    // was filled in, so they only reach the final log.
                    try
                    {
                        // *should* have set its own return status code.
                        request.CallbackContext.Callback(request.CallbackContext.CallerContext);
                    }
                    catch (Exception e)
                    {
                        // this should never happen, but ... callback generates an error. do our best to report to the application
                        error_info |= ErrorTypes.InternalChecksum;
                        exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: uncaught exception during callback for eventid={0} item_id={1} status={2}.", IdOfEvent, IdOfItem, status), e));
                    }
                }
                else if (exceptions.Count > 0 || error_info != ErrorTypes.None)
                {
                    // Without a callback, errors are pushed to OnUnhandledError; an exception from
                    // that handler is caught and only logged.
                    if (OnUnhandledError != null)
                    {
                        try
                        {
                            OnUnhandledError(this, exceptions);
                        }
                        catch (Exception e)
                        {
                            error_info |= ErrorTypes.InternalChecksum;
                            exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: uncaught exception during OnUnhandledError for eventid={0} item_id={1} status={2}.", IdOfEvent, IdOfItem, status), e));
                        }
                    }
                    else
                    {
                        error_info |= ErrorTypes.InternalChecksum;
                        // With no handler attached, the collected errors can only appear in the
                        // finally log.
                        exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: Unable to forward errors for EventId={0} ItemId={1} because OnUnhandledError is null.", IdOfEvent, IdOfItem)));
                    }
                }
                // *should not* throw!! this method is an asynchronous event handler. we don't want to die....

                //
                // timed removal from watchdog timer
                //
                if (removed_from_map)
                {
                    // The request leaves the watchdog only after WdtStabilityTimeout, on a
                    // single-use timer, and this happens whether the response succeeded or failed.
                    TimerSingleUse.CreateAndFire(UnregisterWatchdogTimerObject, request, (int)WdtStabilityTimeout.TotalMilliseconds);
                }

                if (m_DelegateCurrentStateChanged != null)
                {
                    // The current state is broadcast only after the update path ran, using
                    // whatever GetCurrentState returns at that moment.
                    if (bSucceededButWithException)
                    {
                        try
                        {
                            m_DelegateCurrentStateChanged(this, GetCurrentState());
                        }
                        catch (Exception e)
                        {
                            error_info |= ErrorTypes.InternalChecksum;
                            exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: unexpected exception in OnCurrentStateChanged handler for event_id={0} item_id={1}", IdOfEvent, IdOfItem), e));
                        }
                    }
                }
            }
            // should never happen - domething seriously wrong if this section hits
            catch (Exception e)
            {
                // Any failure inside the try block, including a failed cast of the caller context,
                // is caught here and still reaches the finally log.
                error_info |= ErrorTypes.InternalChecksum;
                exceptions.Add(new VirtualDeviceException(String.Format("Virtual Device Apply/Commit Response: unexpected exception caught for event_id={0} item_id={1}", IdOfEvent, IdOfItem), e));
            }
            finally
            {
                // Logs only when something went wrong; the list holds the device-supplied
                // exceptions followed by those added in this method.
                if (exceptions != null && exceptions.Count > 0)
                {
                    ExceptionHandling.Log(EventLogEntryType.Error, String.Format("Virtual Device Apply/Commit Response: errors encountered for eventid={0} item_id={1} status={2} return_value={3} error_count={4}. Final exception list is: ",
                        IdOfEvent, IdOfItem, status, ReturnValue != null ? ReturnValue.ToString() : "null", ErrorInfo != null ? ErrorInfo.Count : 0), exceptions);
                }
            }
        }

        /// <summary>
        /// Copies one initialized setting into a parameter and registers it with m_ManualTune.
        /// Continuous settings supply Minimum and Maximum; discrete settings supply a copied
        /// supported-value list wrapped read-only, so later changes to the setting's own list are
        /// not seen. Any other mode throws before the parameter is changed.
        /// </summary>
        private void _EnableManualTuneFeature<T>(IParameter<T> parameter, IInitializedSetting<T> init_setting, GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<T>, T> value_change_handler) where T : IComparable
        {
            if (parameter == null) throw new ArgumentNullException("parameter");
            if (init_setting == null) throw new ArgumentNullException("init_setting");

            switch (init_setting.Mode)
            {
                case SettingModes.Continuous:
                    ((IParameterContinuousNumeric<T>)parameter).Minimum = ((IInitializedContinuousSetting<T>)init_setting).Minimum;
                    ((IParameterContinuousNumeric<T>)parameter).Maximum = ((IInitializedContinuousSetting<T>)init_setting).Maximum;
                    break;
                case SettingModes.Discrete:
                    List<T> spv = new List<T>(((IInitializedDiscreteSetting<T>)init_setting).SupportedValues);
                    ((IParameterDiscrete<T>)parameter).SupportedValues = spv.AsReadOnly();
                    break;
                default:
                    throw new Exception("Attempting to enable an unexpected setting type.");
            }
            // For a reboot-required setting, the current value is the one in force since boot and
            // the proposed value is the pending setting. For example, with Value 5 and ValueOnBoot
            // 3 the parameter shows 3 and proposes 5; otherwise both come from Value.
            parameter.Value = init_setting.IsRebootRequired ? (T)init_setting.ValueOnBoot : init_setting.Value;
            parameter.ProposedValue = init_setting.Value;

            parameter.IsValueWritable = init_setting.IsValueWritable;
            // The reboot flag picks which m_ManualTune registration the parameter gets; both calls
            // pass the same 1000f argument and the caller's change handler.
            if (init_setting.IsRebootRequired)
            {
                m_ManualTune.AddParameterAsRequiresReboot(parameter, 1000f, value_change_handler);
            }
            else
            {
                m_ManualTune.AddParameterAsNoRebootRequired(parameter, 1000f, value_change_handler);
            }

            // Default and boot values are passed on only when the setting carries them.
            if (init_setting.SystemDefaultValue != null)
            {
                m_ManualTune.SetParameterDefault(parameter, init_setting.SystemDefaultValue);
            }

            if (init_setting.ValueOnBoot != null)
            {
                m_ManualTune.SetParameterValueAtBoot(parameter, init_setting.ValueOnBoot);
            }
        }

        /// <summary>
        /// Reads fresh SMBIOS memory device records on every call and stores both the reader and
        /// the list in fields before returning the list; _InitMemoryTuningFeature reads the field
        /// rather than the return value.
        /// </summary>
        private List<SmbiosTypeData> _SystemProvidedItems()
        {
            m_SmbiosStructure = new SmbiosData();
            m_SmbiosMemoryData = new List<SmbiosTypeData>();
            m_SmbiosMemoryData = m_SmbiosStructure.GetStructureList((byte)SmbiosTypes.MemoryDevice);

            return m_SmbiosMemoryData;
        }

        /// <summary>
        /// Maps the SMBIOS memory type of the record at smbiosIndex to a RamTypes value. DDR and
        /// DDR2 split on form factor: an SO-DIMM DDR2 record gives SODDR2, and any other form
        /// factor gives DDr2. DDR3 ignores form factor, Other becomes Unknown, and every type not
        /// listed becomes Invalid.
        /// </summary>
        private RamTypes _SetMemoryType(int smbiosIndex, List<SmbiosType17> memoryData)
        {
            switch (memoryData[smbiosIndex].MemoryType)
            {
                case MemoryDeviceType.Other:
                    return RamTypes.Unknown;
                case MemoryDeviceType.Dram:
                    return RamTypes.DRam;
                case MemoryDeviceType.Sgram:
                    return RamTypes.SGRam;
                case MemoryDeviceType.Ddr:
                    if (memoryData[smbiosIndex].FormFactor != MemoryFormFactor.SoDimm)
                    {
                        return RamTypes.DDr;
                    }
                    return RamTypes.SODDR;
                case MemoryDeviceType.Ddr2:
                    if (memoryData[smbiosIndex].FormFactor != MemoryFormFactor.SoDimm)
                    {
                        return RamTypes.DDr2;
                    }
                    return RamTypes.SODDR2;
                case MemoryDeviceType.Ddr3:
                    return RamTypes.DDr3;
                default:
                    return RamTypes.Invalid;
            }
        }
        /// <summary>
        /// Builds the memory timing and memory basics features from SMBIOS: one bank whose slots
        /// are all the SMBIOS memory device records, with a memory stick created only for records
        /// whose Size is greater than zero. The whole build runs under m_Lock, and
        /// m_MemoryTimingsEnabled is set last, so it is true only after the sticks and totals
        /// exist.
        /// </summary>
        private void _InitMemoryTuningFeature()
        {
            lock (m_Lock)
            {
                // Despite its name, this is the next free position in m_MemoryStickArray, counting
                // populated slots rather than banks.
                int numBanksPopulated = 0;
                // Running sum of the Size of each populated stick, written to TotalMemory at the
                // end.
                int sticksAdded = 0;
                int numSticksPopulated = 0;
                List<SmbiosType17> memoryData = new List<SmbiosType17>();

                m_ManualTune.EnableFeature(ManualTuneFeatures.MemoryTimings);
                //Creating the number of Banks, Slot Per Bank and Creating Memory Sticks
                _SystemProvidedItems();
                // Each record is cast to SmbiosType17, so the list must hold only the memory
                // device records requested in _SystemProvidedItems.
                foreach (SmbiosTypeData itemArrayIndex in m_SmbiosMemoryData)
                {
                    memoryData.Add((SmbiosType17)itemArrayIndex);
                }

                // For now restricting Bank to 1
                m_ManualTune.MemoryTiming.NumMemoryBanks.Value = 1;

                for (int i = 0; i < memoryData.Count; i++)
                {
                    if (memoryData[i].Size > 0)
                    {
                        numSticksPopulated++;
                    }
                }

                // Every record counts as a slot, including empty ones, while the array below holds
                // only the populated ones.
                m_ManualTune.MemoryTiming.SlotsPerBank.Value = memoryData.Count;

                m_MemoryStickArray = new IMemoryStick[numSticksPopulated];

                // Holds the bank count, 1, and serves as the stride in bank * stride + slot; with
                // a single bank the index is just the slot.
                int numStickPerBank = m_ManualTune.MemoryTiming.NumMemoryBanks.Value;

                for (int bankIndex = 0; bankIndex < m_ManualTune.MemoryTiming.NumMemoryBanks.Value; bankIndex++)
                {
                    for (int slotsPerBank = 0; slotsPerBank < m_ManualTune.MemoryTiming.SlotsPerBank.Value; slotsPerBank++)
                    {
                        // Example: sizes [4096, 0, 8192, 0] give SlotsPerBank 4 and an array of 2.
                        // Slot 0 goes to position 0, slot 2 to position 1, and sticksAdded ends at
                        // 12288.
                        if (memoryData[((bankIndex) * numStickPerBank) + slotsPerBank].Size > 0)
                        {
                            m_MemoryStickArray[numBanksPopulated] = m_ManualTune.MemoryTiming.CreateMemoryStick();
                            m_MemoryStickArray[numBanksPopulated].Bank = bankIndex;
                            m_MemoryStickArray[numBanksPopulated].Slot = slotsPerBank;
                            m_MemoryStickArray[numBanksPopulated].Mhz = memoryData[((bankIndex) * numStickPerBank) + slotsPerBank].Speed;
                            m_MemoryStickArray[numBanksPopulated].Size = memoryData[((bankIndex) * numStickPerBank) + slotsPerBank].Size;
                            m_MemoryStickArray[numBanksPopulated].Type = _SetMemoryType(((bankIndex) * numStickPerBank) + slotsPerBank, memoryData);

                            //default memory stick sub timings added
                            m_MemoryStickArray[numBanksPopulated].EnableTimingInfo();
                            // Each stick gets default timing info and is added to MemorySticks in
                            // array order, which _EnableMemoryStickTuningFeature relies on when it
                            // indexes MemorySticks by array position.
                            m_ManualTune.MemoryTiming.MemorySticks.Add(m_MemoryStickArray[numBanksPopulated]);
                            

                            sticksAdded += m_MemoryStickArray[numBanksPopulated].Size;
                            numBanksPopulated++;
                        }
                    }
                }
                // Memory basics are enabled only after the sticks exist. TotalMemory's Maximum is
                // raised to Int32.MaxValue before the sum is written, and the mode defaults to
                // Independent from the list returned by TypeHelperFunctions.GetList.
                m_ManualTune.EnableFeature(ManualTuneFeatures.MemoryBasics);

                m_ManualTune.MemoryBasics.TotalMemory.Maximum = Int32.MaxValue;
                m_ManualTune.MemoryBasics.TotalMemory.Value = sticksAdded;
                m_ManualTune.MemoryBasics.MemoryMode.SupportedValues = TypeHelperFunctions.GetList<MemoryModes>().AsReadOnly();

                m_ManualTune.MemoryBasics.MemoryMode.Value = MemoryModes.Independent;

                // now signal that it feature is ready
                m_MemoryTimingsEnabled = true;
            }
        }

        /// <summary>
        /// Adds one timing item to every populated stick, each with the same value and the same
        /// supported-value list. The value is ValueOnBoot for reboot-required settings and Value
        /// otherwise. initSetting must be an IInitializedDiscreteSetting&lt;T&gt;, and
        /// m_MemoryStickArray must already have been built by _InitMemoryTuningFeature.
        /// </summary>
        private void _EnableMemoryStickTuningFeature<T>(ItemId idOfItem, IInitializedSetting initSetting) where T : IComparable
        {
            IParameterDiscrete<T> valueSystemTimings;
            List<T> supportedValues = new List<T>();
            for (int supportedValuesIndex = 0; supportedValuesIndex < ((IInitializedDiscreteSetting<T>)initSetting).SupportedValues.Count; supportedValuesIndex++)
            {
                supportedValues.Add(((IInitializedDiscreteSetting<T>)initSetting).SupportedValues[supportedValuesIndex]);
            }

            // The loop bound comes from m_MemoryStickArray, but the sticks are read from
            // MemorySticks; the positions match because both were filled in the same order.
            for (int index = 0; index < m_MemoryStickArray.Length; index++)
            {
                T value = initSetting.IsRebootRequired ? (T)initSetting.ValueOnBoot : (T)initSetting.Value;
                // Each case adds the timing to the stick's TimingInfo, then reads back the added
                // parameter so its supported values can be set; MemSubtimingtRD maps to
                // Static_tRD. Any other item id throws DeviceNotPresentException on the first
                // stick, and with no populated sticks nothing is thrown.
                switch (idOfItem)
                {
                    case ItemId.MemSubtimingtCL:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tCL, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tCL;
                        break;
                    case ItemId.MemSubtimingtRASmin:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tRASmin, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tRASmin;
                        break;
                    case ItemId.MemSubtimingtRCD:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tRCD, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tRCD;
                        break;
                    case ItemId.MemSubtimingtRP:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tRP, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tRP;
                        break;
                    case ItemId.MemSubtimingtWR:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tWR, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tWR;
                        break;
                    case ItemId.MemSubtimingCPC:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.CPC, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.CPC;
                        break;
                    case ItemId.MemSubtimingtRD:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.Static_tRD, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.Static_tRD;
                        break;
                    case ItemId.MemSubtimingtRFC:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tRFC, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tRFC;
                        break;
                    case ItemId.MemSubtimingtRRD:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tRRD, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tRRD;
                        break;
                    case ItemId.MemSubtimingtWTR:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tWTR, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tWTR;
                        break;
                    case ItemId.MemSubtimingtRTP:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tRTP, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tRTP;
                        break;
                    case ItemId.MemSubtimingtRC:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tRC, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tRC;
                        break;
                    case ItemId.MemSubtimingtFAW:
                        m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.AddTimingParameter(MemoryTimingParameters.tFAW, value);
                        valueSystemTimings = (IParameterDiscrete<T>)m_ManualTune.MemoryTiming.MemorySticks[index].TimingInfo.tFAW;
                        break;
                    default:
                        throw new DeviceNotPresentException("Unsupported Memory Timing Device");
                }
                // Every stick gets its own read-only wrapper over the one shared supportedValues
                // list.
                valueSystemTimings.SupportedValues = supportedValues.AsReadOnly();
            }
        }

        /// <summary>
        /// Sets up the system-wide timing parameter for one item. Supported values are copied only
        /// when both the parameter and the setting are discrete; otherwise that step is skipped
        /// without error. Unlike _EnableManualTuneFeature, only ProposedValue is set here, not the
        /// current Value, and changes are routed to _OnParameterProposedValueChanged.
        /// </summary>
        void _EnableMemoryTuningFeature<T>(ItemId itemId, GenericParameters.FullControl.IParameter<T> parameterSystemTimings, IInitializedSetting<T> initSetting) where T : IComparable
        {
            IParameterDiscrete<T> sticksAndTimings = parameterSystemTimings as IParameterDiscrete<T>;
            IInitializedDiscreteSetting<T> sticksAndTimingsInit = initSetting as IInitializedDiscreteSetting<T>;
            if (sticksAndTimings != null && sticksAndTimingsInit != null)
            {
                List<T> spv = new List<T>(sticksAndTimingsInit.SupportedValues);
                sticksAndTimings.SupportedValues = spv.AsReadOnly();
            }

            parameterSystemTimings.IsValueWritable = initSetting.IsValueWritable;
            parameterSystemTimings.ProposedValue = initSetting.Value;

            if (initSetting.IsRebootRequired)
            {
                m_ManualTune.AddParameterAsRequiresReboot(parameterSystemTimings, 1000f, this._OnParameterProposedValueChanged);
            }
            else
            {
                m_ManualTune.AddParameterAsNoRebootRequired(parameterSystemTimings, 1000f, this._OnParameterProposedValueChanged);
            }

            if (initSetting.SystemDefaultValue != null)
            {
                m_ManualTune.SetParameterDefault(parameterSystemTimings, initSetting.SystemDefaultValue);
            }
            if (initSetting.ValueOnBoot != null)
            {
                m_ManualTune.SetParameterValueAtBoot(parameterSystemTimings, initSetting.ValueOnBoot);
            }
            // Called once registration and the default and boot values are in place, and before
            // the item is finalized.
            m_ManualTune.MemoryTiming.SyncSystemMemoryTimingToMemorySticks();

            // timings are handled as a group, so they share the initializer status
            _FinalizeManualTuneItemInit(itemId, parameterSystemTimings, initSetting);
        }

        /// <summary>
        /// Records one item's initialization result under m_InitObject. A deferred setting must
        /// come with a null parameter and is stored in m_Deferred; any other setting needs a
        /// parameter and goes through _AddMappings. Either way the item is marked INITIALIZED and
        /// _FinalizeManualTuneInit is called after each item.
        /// </summary>
        void _FinalizeManualTuneItemInit<T>(ItemId item_id, IParameter<T> parameter, IInitializedSetting<T> init_setting) where T : IComparable
        {
            lock (m_InitObject)
            {
                IInitializedSettingDeferred deferred = init_setting as IInitializedSettingDeferred;
                if (deferred != null)
                {
                    // Both argument checks run before anything is stored, so a rejected call
                    // leaves m_Deferred and m_ItemInitList unchanged.
                    if (parameter != null) throw new ArgumentException("parameter must be null if init_setting can be cast to IInitializedSettingDeferred");
                    m_Deferred.Add(item_id, deferred);
                }
                else
                {
                    if (parameter == null) throw new ArgumentException("parameter must be non-null if init_setting cannot be cast to IInitializedSettingDeferred");
                    _AddMappings(item_id, parameter, init_setting);
                }
                m_ItemInitList[item_id] = InitStatus.INITIALIZED;
                _FinalizeManualTuneInit();
            }
        }
    }
}
