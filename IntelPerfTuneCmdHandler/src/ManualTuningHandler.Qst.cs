/*
 * Finishes the manual-tuning side of initialization once every tracked item has answered, and
 * builds the QST thermal and fan controls from settings held back in m_Deferred.
 * _FinalizeManualTuneInit waits until no entry in m_ItemInitList is NOT_INITIALIZED, hands
 * deferred QST or Heceta items to their initializer, replays dependency values, and starts XMP
 * reading, throttle monitoring and power-event switching before raising OnInitialized.
 * _InitializeQstParameters turns deferred settings into temperature response units and fan
 * controllers on m_ManualTune, tying each to its item through _EnableManualTuneFeature and
 * _AddMappings. Items it cannot build are reported through _UnsupportedItemResponse, and every QST
 * item it visits is removed from m_Deferred, so the deferred-count check in finalization can pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.PerfTune.ServerUtilities.XMP;
using Intel.Utilities;

namespace Intel.PerfTune.CmdHandler {
    /// <summary>
    /// This Handler implements the Tuning Api using Manual tuning
    /// </summary>
    public partial class ManualTuningHandler : GenericCommandHandler, ITuningFunctions, IDisposable, IProcThrottleEventDispatch {
        /// <summary>
        /// Called when the virtual devices instantiated by members of m_Deferred
        /// have all been initialized.
        /// </summary>
        private void _FinalizeManualTuneInit() {
            // Nothing below runs while any item still waits for its device reply; an item counts
            // as answered once it is INITIALIZED or NOT_SUPPORTED, so the last reply of either
            // kind triggers the rest of the setup.
            if (!m_ItemInitList.ContainsValue(InitStatus.NOT_INITIALIZED)) {

                //Check any items that have been deferred and finish instantiating them
                foreach (ItemId item in m_Deferred.Keys) {
                    // The QST range is half-open and ends where the Heceta range begins, so each
                    // deferred item falls into at most one of the two groups.
                    if ((ItemId.QST_TEMP_TARGET_0 <= item) &&
                        (item < ItemId.CT_CONTROL_TEMP_ENABLE_DIMM)) {
                        // The break right after is required: the initializer removes entries from
                        // m_Deferred, and continuing to enumerate its Keys after that change would
                        // throw.
                        _InitializeQstParameters();
                        break;
                    }
                    else if ((ItemId.CT_CONTROL_TEMP_ENABLE_DIMM <= item) &&
                        (item <= ItemId.CT_CONTROL_TEMP_DIMM_ENABLE_XMP)) {
                        _InitializeHecetaParameters();
                        break;
                    }
                }

                //Record the parameters whose values must be obtained from virtual deivces
                IParameterReader param;
                // Replays each dependency source's current proposed value through
                // _OnDependencyValueChanged, so items that depend on it start from a value that
                // agrees with it. Sources that have no entry in m_ItemParameterList are skipped.
                foreach (ItemId item in m_ItemDepedentDictionary.Keys) {
                    param = null;
                    m_ItemParameterList.TryGetValue(item, out param);
                    if (param != null) {
                        _OnDependencyValueChanged(item, ((IParameter)param).ProposedValue);
                    }
                }

                // Any item still left in m_Deferred here was never built by an initializer, so
                // initialization is aborted rather than reported as complete.
                if (m_Deferred.Count > 0) {
                    throw new Exception(string.Format("One or more parameters have not been instantiated."));
                }

                // Obtain current XMP data
                m_Xmp.JoinReadXmpData(m_ManualTune);

                // Initialize Proc Throttle monitoring using a Power Limit Device
                m_ProcThrottleMonitor.InitializeProcThrottleMonitor(this, m_ManualTune, m_Config);

                // Initialize the Power Event Switching object
                if (m_PowerEventSwitching != null) {
                    // The switching object is only initialized when it exists and reports itself
                    // enabled; it is given the current power state as its starting point.
                    if(m_PowerEventSwitching.IsEnabled) {
                        m_PowerEventSwitching.InitializePowerEventSwitching(m_ManualTune, _GetCurrentPowerState());
                    }
                }

                ExceptionHandling.Log(EventLogEntryType.Information,
                    "Initialization/Finalization: Virtual Devices are Initialized (in Manual Tuning)");
                // The status is set before the event is raised, so handlers of OnInitialized
                // already see the handler as INITIALIZED.
                m_Complete = InitStatus.INITIALIZED;
                if (OnInitialized != null) {
                    OnInitialized(this);
                }
            }
        }

        /// <summary>
        /// A notice that an item's hardware is missing marks the item unsupported; when it was the
        /// last one pending, _FinalizeManualTuneInit finishes the initialization, as after a failed
        /// reply. Notices for items already answered (the QST setup marks those it cannot build)
        /// or for other handlers' items finish nothing, so OnInitialized is raised once.
        /// </summary>
        protected override void _UnsupportedItemResponse(ItemId IdOfItem) {
            // The lock serializes device replies with finalization. Because C# locks are reentrant
            // on the same thread, the calls made from inside _InitializeQstParameters, which runs
            // under finalization, do not block here.
            lock (m_InitObject) {
                if (!m_ItemInitList.ContainsKey(IdOfItem)) return;
                ExceptionHandling.Log(EventLogEntryType.Warning, String.Format("Unsupported Response: {0}. Virtual Device failed to initialize itself with underlying hardware.", IdOfItem),
                    null, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                // The previous status is read before it is overwritten, because only a change away
                // from NOT_INITIALIZED can make this the last pending item.
                bool pending = m_ItemInitList[IdOfItem] == InitStatus.NOT_INITIALIZED;
                m_ItemInitList[IdOfItem] = InitStatus.NOT_SUPPORTED;
                if (pending) _FinalizeManualTuneInit();
            }
        }

        /// <summary>
        /// Initializes QST parameters
        /// </summary>
        protected void _InitializeQstParameters() {
            // Collects every QST item visited, whether it was built or failed, so all of them can
            // be removed from m_Deferred together at the end.
            List<ItemId> finish = new List<ItemId>(); //Track the items to be finalize
            
            //Enable the necessary Virtual Devices
            m_ManualTune.EnableFeature(ManualTuneFeatures.THERMALS, true);
            // Each feature is switched on before any unit or controller is added under Thermals,
            // QstAuto or ManualThermalControl.
            m_ManualTune.EnableFeature(ManualTuneFeatures.THERMAL_QST_AUTO, true);
            m_ManualTune.EnableFeature(ManualTuneFeatures.THERMAL_QST_FAN_CTRL, true);
            m_ManualTune.EnableFeature(ManualTuneFeatures.THROTTLE_MONITOR, true);

            /// Instantiate by temperature usage IDs.
            for (byte index = 0; index < 16; index ++) {
                // Each of the 16 indices pairs a target item with an all-on item at the same
                // offset. For example, index 3 uses QST_TEMP_TARGET_0 + 3 and QST_TEMP_ALL_ON_0 +
                // 3, and 3 is cast to a TempUsagesSensors value.
                try { 
                    IInitializedContinuousSetting<float> itemTargetTemp =
                        (IInitializedContinuousSetting<float>) m_Deferred[(ItemId.QST_TEMP_TARGET_0 + index)];
                    IInitializedContinuousSetting<float> itemAllOnTemp =
                        (IInitializedContinuousSetting<float>) m_Deferred[(ItemId.QST_TEMP_ALL_ON_0 + index)];
                    // A response unit takes a single minimum and maximum, so the two settings must
                    // report identical ranges. If they differ, the exception sends both items to
                    // the catch.
                    if (itemTargetTemp.Minimum != itemAllOnTemp.Minimum ||
                        itemTargetTemp.Maximum != itemAllOnTemp.Maximum) {
                        throw new Exception("Target and All-On Temperature Ranges do not match.");
                    }
                    IManualTuneThermalsQstTempResponseUnit temperatureResponseUnit =
                        m_ManualTune.Thermals.QstAuto.AddTemperatureResponseUnit(
                            (TempUsagesSensors)index, itemTargetTemp.Value, itemTargetTemp.Minimum, 
                            itemTargetTemp.Maximum, itemAllOnTemp.Value);

                    // Each setting is tied to its device value with
                    // _OnParameterProposedValueChanged as the callback, and then registered under
                    // its ItemId.
                    _EnableManualTuneFeature(temperatureResponseUnit.TargetTemp, itemTargetTemp, _OnParameterProposedValueChanged);
                    _EnableManualTuneFeature(temperatureResponseUnit.AllOnTemp, itemAllOnTemp, _OnParameterProposedValueChanged);

                    _AddMappings(ItemId.QST_TEMP_TARGET_0 + index, temperatureResponseUnit.TargetTemp, itemTargetTemp);
                    _AddMappings(ItemId.QST_TEMP_ALL_ON_0 + index, temperatureResponseUnit.AllOnTemp, itemAllOnTemp);

                } catch {
                    // Any failure at this index, whether a cast, a lookup or a range mismatch,
                    // marks both items of the pair unsupported. The pair is handled as a unit, so
                    // neither item is kept alone.
                    _UnsupportedItemResponse(ItemId.QST_TEMP_TARGET_0 + index);
                    _UnsupportedItemResponse(ItemId.QST_TEMP_ALL_ON_0 + index);
                } finally {
                    // The finally runs on success and on failure alike, so the pair always leaves
                    // m_Deferred.
                    finish.Add(ItemId.QST_TEMP_TARGET_0 + index);
                    finish.Add(ItemId.QST_TEMP_ALL_ON_0 + index);
                }
            }

            /// Instantiate by the fan number.
            for (byte index = 0; index < 7; index++) {
                // The fan loop runs after the temperature loop because its weights look up the
                // temperature response units created above. Seven controllers are built, each from
                // five items at the same offset.
                try {
                    IInitializedFanControllerConfigSetting itemMinDutyCycleThermal = 
                        (IInitializedFanControllerConfigSetting)m_Deferred[ItemId.THERM_FAN_DUTY_CYCLE_MIN_0 + index];
                    IInitializedQstAutoFanControllerConfigSetting itemMinDutyCycleQst = 
                        (IInitializedQstAutoFanControllerConfigSetting)m_Deferred[ItemId.QST_FAN_DUTY_CYCLE_MIN_0 + index];
                    IInitializedQstAutoFanControllerConfigSetting itemMaxDutyCycleQst =
                        (IInitializedQstAutoFanControllerConfigSetting)m_Deferred[ItemId.QST_FAN_DUTY_CYCLE_MAX_0 + index];
                    IInitializedSetting<bool> itemFanOff = 
                        (IInitializedSetting<bool>)m_Deferred[ItemId.QST_FAN_CTRL_OFF + index];
                    IInitializedContinuousSetting<float> itemFanOn = 
                        (IInitializedContinuousSetting<float>)m_Deferred[ItemId.QST_FAN_CTRL_ON + index];

                    // The QST minimum and maximum duty-cycle settings must share one range, and
                    // the thermal minimum must match it too. Together these checks give all three
                    // settings the same range.
                    if(itemMinDutyCycleQst.Minimum != itemMaxDutyCycleQst.Minimum ||
                        itemMinDutyCycleQst.Maximum != itemMaxDutyCycleQst.Maximum) {
                        throw new Exception("Fan Controller ranges do not max");
                    }

                    if (itemMinDutyCycleThermal.Minimum != itemMaxDutyCycleQst.Minimum ||
                        itemMinDutyCycleThermal.Maximum != itemMaxDutyCycleQst.Maximum) {
                        throw new Exception("Fan Controller ranges do not max");
                    }

                    //Assemble a list of fan usages that apply to the fan controller.
                    List<FanUsages> associatedFanUsages;
                    byte[] thermFanUsages = itemMinDutyCycleThermal.FanUsages;
                    byte[] qstMinFanUsages = itemMinDutyCycleQst.FanUsages;
                    byte[] qstMaxFanUsages = itemMaxDutyCycleQst.FanUsages;
                    // All three settings must list the same fan usages. For example, bytes {1, 4}
                    // become [(FanUsages)1, (FanUsages)4], while {4, 4} throws on the duplicate
                    // and any byte above FAN_13 throws as invalid.
                    if ((TypeHelperFunctions.CompareArrays(thermFanUsages, qstMinFanUsages)) &&
                        (TypeHelperFunctions.CompareArrays(qstMinFanUsages, qstMaxFanUsages))) {
                        associatedFanUsages = new List<FanUsages>(thermFanUsages.Length);
                        foreach (byte fanUsage in thermFanUsages) {
                            if (fanUsage > (byte)FanUsages.FAN_13) {
                                throw new Exception("Invalid QST Fan Controller index.");
                            }
                            FanUsages associatedFanUsage = (FanUsages)fanUsage;
                            if (associatedFanUsages.Contains(associatedFanUsage)) {
                                throw new Exception("A Fan Usage cannot be associated with "
                                    + "a specific Fan Controller multiple times.");
                            }
                            associatedFanUsages.Add(associatedFanUsage);
                        }
                    } else {
                        throw new Exception("Inconsistent Fan Usage information for Fan Controllers.");
                    }

                    IDictionary<IManualTuneThermalsQstTempResponseUnit, byte> thermsToWeights =
                        new Dictionary<IManualTuneThermalsQstTempResponseUnit, byte>();
                    // Both QST settings must carry equal maps from temperature usage to weight.
                    // Each key is then resolved to its response unit, so a usage whose unit was
                    // not created above makes this controller fail.
                    IDictionary<byte, byte> thermUsageToWeights = itemMinDutyCycleQst.TempUsageToWeights;
                    IDictionary<byte, byte> qstUsageToWeights = itemMaxDutyCycleQst.TempUsageToWeights;
                    if (!TypeHelperFunctions.CompareDictionaries(thermUsageToWeights, qstUsageToWeights)) {
                        throw new Exception("Weighting information is not consistent.");
                    }
                    foreach (byte thermUsage in thermUsageToWeights.Keys) {
                        IManualTuneThermalsQstTempResponseUnit thermalResponseUnit =
                            (IManualTuneThermalsQstTempResponseUnit)m_ManualTune.Thermals.QstAuto.
                            GetMatchingTemperatureResponseUnit((TempUsagesSensors)thermUsage);
                        if (thermalResponseUnit != null) {
                            thermsToWeights.Add(thermalResponseUnit, thermUsageToWeights[thermUsage]);
                        } else {
                            throw new Exception("Failed to find Temperature Response Unit");
                        }
                    }

                    // The manual controller gets the thermal setting's own range. The QST
                    // controller gets the minimum of the min setting and the maximum of the max
                    // setting, which equal each other after the checks above.
                    IManualTuneThermalsManualDutyCycleFanController thermalManualDutyCycle =
                        m_ManualTune.Thermals.ManualThermalControl.AddFanController(itemMinDutyCycleThermal.Value,
                        itemMinDutyCycleThermal.Minimum, itemMinDutyCycleThermal.Maximum, associatedFanUsages);
                    IManualTuneThermalsQstFanController thermalQstFanController = 
                        m_ManualTune.Thermals.QstAuto.AddFanController(itemMinDutyCycleQst.Minimum,
                        itemMaxDutyCycleQst.Maximum, itemMinDutyCycleQst.Value, itemMaxDutyCycleQst.Value,
                        associatedFanUsages, thermsToWeights, itemMinDutyCycleQst.ModifiableWeights,
                        itemFanOff.Value, itemFanOn.Value);

                    // Each of the five settings is tied to its own device value on one of the two
                    // controllers, then mapped to its ItemId below.
                    _EnableManualTuneFeature(thermalManualDutyCycle.DutyCycle, itemMinDutyCycleThermal, _OnParameterProposedValueChanged);
                    _EnableManualTuneFeature(thermalQstFanController.MinDutyCycle, itemMinDutyCycleQst, _OnParameterProposedValueChanged);
                    _EnableManualTuneFeature(thermalQstFanController.MaxDutyCycle, itemMaxDutyCycleQst, _OnParameterProposedValueChanged);
                    _EnableManualTuneFeature(thermalQstFanController.OffMode, itemFanOff, _OnParameterProposedValueChanged);
                    _EnableManualTuneFeature(thermalQstFanController.OnDutyCycle, itemFanOn, _OnParameterProposedValueChanged);

                    _AddMappings(ItemId.THERM_FAN_DUTY_CYCLE_MIN_0 + index, thermalManualDutyCycle.DutyCycle, itemMinDutyCycleThermal);
                    _AddMappings(ItemId.QST_FAN_DUTY_CYCLE_MIN_0 + index, thermalQstFanController.MinDutyCycle, itemMinDutyCycleQst);
                    _AddMappings(ItemId.QST_FAN_DUTY_CYCLE_MAX_0 + index, thermalQstFanController.MaxDutyCycle, itemMaxDutyCycleQst);
                    _AddMappings(ItemId.QST_FAN_CTRL_OFF + index, thermalQstFanController.OffMode, itemFanOff);
                    _AddMappings(ItemId.QST_FAN_CTRL_ON + index, thermalQstFanController.OnDutyCycle, itemFanOn);
                } catch {
                    // Any failure marks all five items for this fan unsupported, including the
                    // manual duty-cycle item, because they are validated and built together.
                    _UnsupportedItemResponse(ItemId.THERM_FAN_DUTY_CYCLE_MIN_0 + index);
                    _UnsupportedItemResponse(ItemId.QST_FAN_DUTY_CYCLE_MIN_0 + index);
                    _UnsupportedItemResponse(ItemId.QST_FAN_DUTY_CYCLE_MAX_0 + index);
                    _UnsupportedItemResponse(ItemId.QST_FAN_CTRL_OFF + index);
                    _UnsupportedItemResponse(ItemId.QST_FAN_CTRL_ON + index);
                } finally {
                    finish.Add(ItemId.THERM_FAN_DUTY_CYCLE_MIN_0 + index);
                    finish.Add(ItemId.QST_FAN_DUTY_CYCLE_MIN_0 + index);
                    finish.Add(ItemId.QST_FAN_DUTY_CYCLE_MAX_0 + index);
                    finish.Add(ItemId.QST_FAN_CTRL_OFF + index);
                    finish.Add(ItemId.QST_FAN_CTRL_ON + index);
                }
            }

            //Remove finalized parameters
            foreach (ItemId item in finish) {
                // Clearing these entries is what allows the m_Deferred.Count check in
                // _FinalizeManualTuneInit to pass after a QST initialization.
                m_Deferred.Remove(item);
            }
        }
    }
}
