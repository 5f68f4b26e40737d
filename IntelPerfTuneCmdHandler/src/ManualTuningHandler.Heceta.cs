/*
 * Turns the Heceta entries in m_Deferred into automatic thermal objects on m_ManualTune: it
 * enables four features, builds up to 16 temperature zones, then up to 7 fan controllers that
 * refer to those zones, then the thermal operating mode. Each created parameter is tied to its
 * ItemId through _AddMappings and watched through _EnableManualTuneFeature, which routes changes
 * to _OnParameterProposedValueChanged. Zones must exist before fan controllers, because each
 * controller looks its zones up in the local tempZones dictionary by temperature usage. A failing
 * zone or controller is logged as a warning and the loop moves on. Every Heceta key found, used or
 * not, is then removed from m_Deferred.
 */
namespace Intel.PerfTune.CmdHandler
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using GenericParameters.ReadOnly;
    using Intel.PerfTune.CommonDefs;
    using Intel.PerfTune.FullControl;
    using Intel.PerfTune.Public;
    using Utilities;

    public partial class ManualTuningHandler : GenericCommandHandler, ITuningFunctions, IDisposable, IProcThrottleEventDispatch
    {
        /// <summary>
        /// Works entirely from m_Deferred, so it must run after that dictionary is filled; on a
        /// second call the Heceta keys are already gone and every ContainsKey check fails, so only
        /// the four features are enabled again.
        /// </summary>
        protected void _InitializeHecetaParameters()
        {
            // Keys are gathered here and removed at the end, so m_Deferred stays unchanged while
            // later indexes are still being looked up.
            List<ItemId> itemsToRemove = new List<ItemId>();

            #region Enable Heceta features
            // These four features are enabled unconditionally, even when m_Deferred holds no
            // Heceta zone, controller or mode settings.
            m_ManualTune.EnableFeature(ManualTuneFeatures.PowerSchemeInfo, true); //enable power scheme constraints setting
            m_ManualTune.EnableFeature(ManualTuneFeatures.ThermalZoneDynamicInfo, true); //enable dynamic feedback of temperature zones
            m_ManualTune.EnableFeature(ManualTuneFeatures.ThermalFanDynamicInfo, true); //enable dynamic feedback of fan controllers
            m_ManualTune.EnableFeature(ManualTuneFeatures.ThermalFanInfo, true); //Enable thermal fan info
            #endregion

            #region Temperature Zones
            //create dictionary to store added temperature zone objects for use by fan controller initialization
            Dictionary<byte, IManualTuneThermalsHecetaZone> tempZones = new Dictionary<byte,IManualTuneThermalsHecetaZone>();

            //loop for all temperature zones (all sensors) possible to be created
            for (byte i = 0; i < 16; i++)
            {
                // A zone is built only when all three settings for index i exist, each found by
                // adding i to its index-0 ItemId; for i = 3 that is HecetaMinTemp0 + 3,
                // HecetaTempRange0 + 3 and HecetaAllFansOnFullTemp0 + 3. A partial set is skipped
                // without a log entry.
                if (m_Deferred.ContainsKey(ItemId.HecetaMinTemp0 + i) && m_Deferred.ContainsKey(ItemId.HecetaTempRange0 + i) && m_Deferred.ContainsKey(ItemId.HecetaAllFansOnFullTemp0 + i))
                {
                    #region Try
                    try
                    {

                        #region Get Deferred Initialization Data
                        IInitializedHecetaMinTempSetting minTempInit;
                        IInitializedHecetaTempRangeSetting tempRangeInit;
                        IInitializedAllOnTempSetting fansFullTempInit;
                        // The keys are known to exist, so this inner catch handles an entry of the
                        // wrong setting type; it rethrows as an ApplicationException, which the
                        // outer catch logs.
                        try
                        {
                            minTempInit = (IInitializedHecetaMinTempSetting)m_Deferred[(ItemId.HecetaMinTemp0 + i)];
                            tempRangeInit = (IInitializedHecetaTempRangeSetting)m_Deferred[(ItemId.HecetaTempRange0 + i)];
                            fansFullTempInit = (IInitializedAllOnTempSetting)m_Deferred[(ItemId.HecetaAllFansOnFullTemp0 + i)];
                        }
                        catch
                        {
                            throw new ApplicationException("Heceta Temperature Zone Initialization Failure due to incomplete deferred settings list");
                        }
                        #endregion

                        #region Add Zone
                        // The sensor usage given to AddZone comes from the temp-range setting's
                        // TempUsage, not from the loop index i.
                        IManualTuneThermalsHecetaZone tZone = m_ManualTune.Thermals.HecetaAuto.AddZone(
                           minTempInit.Minimum, minTempInit.Maximum, minTempInit.Value,
                           fansFullTempInit.Minimum, fansFullTempInit.Maximum, fansFullTempInit.Value,
                           tempRangeInit.SupportedValues, tempRangeInit.Value,
                           (TempUsagesSensors)tempRangeInit.TempUsage);
                        // The zone is stored under index i, and fan controllers later look zones
                        // up by the byte values in their TempUsages, so those values must equal
                        // the indexes of zones actually created here.
                        tempZones.Add(i, tZone);//add to temp zone dictionary
                        #endregion

                        #region Add Mappings and enable monitoring of changes
                        // For zones, monitoring of a parameter is enabled only when _AddMappings
                        // returns true for it.
                        if (_AddMappings(ItemId.HecetaMinTemp0 + i, tZone.MinTemp, minTempInit))
                            this._EnableManualTuneFeature<float>(tZone.MinTemp, minTempInit, _OnParameterProposedValueChanged);
                        if (_AddMappings(ItemId.HecetaTempRange0 + i, tZone.TempRange, tempRangeInit))
                            this._EnableManualTuneFeature<float>(tZone.TempRange, tempRangeInit, _OnParameterProposedValueChanged);
                        if (_AddMappings(ItemId.HecetaAllFansOnFullTemp0 + i, tZone.AllFansOnFullTemp, fansFullTempInit))
                            this._EnableManualTuneFeature<float>(tZone.AllFansOnFullTemp, fansFullTempInit, _OnParameterProposedValueChanged);
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // The log names the zone by casting the loop index i to TempUsagesSensors.
                        TempUsagesSensors usage = (TempUsagesSensors)i;

                        // log exception
                        ExceptionHandling.Log(EventLogEntryType.Warning, "Failure to initialize the Heceta Zone with usage of: " + usage.ToString(), ex);
                    }
                    #endregion
                }

                //Add to items to remove list to delete later
                if (m_Deferred.ContainsKey(ItemId.HecetaMinTemp0 + i))
                    itemsToRemove.Add(ItemId.HecetaMinTemp0 + i);
                // The keys of index i are queued for removal whether the zone was built, failed,
                // or had only part of its three settings.
                if (m_Deferred.ContainsKey(ItemId.HecetaTempRange0 + i))
                    itemsToRemove.Add(ItemId.HecetaTempRange0 + i);
                if (m_Deferred.ContainsKey(ItemId.HecetaAllFansOnFullTemp0 + i))
                    itemsToRemove.Add(ItemId.HecetaAllFansOnFullTemp0 + i);
            }
            #endregion

            #region Fan Controllers
            //loop for all controllers possible
            for (byte i = 0; i < 7; i++)
            {
                //if this fan controller has defined settings
                if (m_Deferred.ContainsKey(ItemId.ThermAutoCpu0TargetDutyCycle + i) &&
                    m_Deferred.ContainsKey(ItemId.HecetaAutoCpu0MinDutyCycleAtMinTemp + i) &&
                    m_Deferred.ContainsKey(ItemId.HecetaAutoCpu0MaxDutyCycle + i) &&
                    m_Deferred.ContainsKey(ItemId.HecetaAutoCpu0MinDutyCycleOff + i))
                {
                    // Declared outside the try so the catch can use minDTcpuAtMinTemp to describe
                    // the failed controller; it is still null there if the failure happened before
                    // its cast.
                    IInitializedFanControllerConfigSetting targetDuty = null;

                    IInitializedHecetaAutoFanControllerConfigSetting minDTcpuAtMinTemp = null;
                    IInitializedHecetaAutoFanControllerConfigSetting maxDutyCycle = null;
                    IInitializedHecetaDutyCycleOffSetting minDCOff = null;
                    #region Try
                    try
                    {
                        #region Get Deferred Initialization Data
                        // As with zones, a wrong setting type becomes an ApplicationException that
                        // the outer catch logs.
                        try
                        {
                            targetDuty = (IInitializedFanControllerConfigSetting)m_Deferred[ItemId.ThermAutoCpu0TargetDutyCycle + i];

                            minDTcpuAtMinTemp = (IInitializedHecetaAutoFanControllerConfigSetting)m_Deferred[ItemId.HecetaAutoCpu0MinDutyCycleAtMinTemp + i];

                            maxDutyCycle = (IInitializedHecetaAutoFanControllerConfigSetting)m_Deferred[ItemId.HecetaAutoCpu0MaxDutyCycle + i];

                            minDCOff = (IInitializedHecetaDutyCycleOffSetting)m_Deferred[ItemId.HecetaAutoCpu0MinDutyCycleOff + i];
                        }
                        catch
                        {
                            throw new ApplicationException("Heceta Fan Controller Initialization Failure due to incomplete deferred settings list");
                        }

                        #endregion

                        #region Validate Deferred Initialization Data
                        //Validate that min/max were defined the same for both parameters
                        if (minDTcpuAtMinTemp.Minimum != targetDuty.Minimum || minDTcpuAtMinTemp.Maximum != targetDuty.Maximum)
                            throw new Exception("Fan Controller ranges do not match");

                        //Validate fan usages match
                        Byte[] minDutyFanUsages = targetDuty.FanUsages;
                        // The target duty and the min-duty-at-min-temp settings must describe the
                        // same fans; the validated list is then used for both the manual and the
                        // Heceta controller.
                        Byte[] DTFanUsages = minDTcpuAtMinTemp.FanUsages;
                        List<FanUsages> fanUsages;
                        if (TypeHelperFunctions.CompareArrays<Byte>(minDutyFanUsages, DTFanUsages))
                        {

                            // Each byte must be no larger than FanUsages.CPU7 and appear only
                            // once; for example bytes {0, 2} become two FanUsages values, while
                            // {0, 0} throws and the controller is skipped.
                            fanUsages = new List<FanUsages>(minDutyFanUsages.Length);
                            foreach (Byte usage in minDutyFanUsages)
                            {

                                //Validate the fan controller indexes
                                if (usage > (Byte)FanUsages.CPU7)
                                    throw new Exception("Invalid QST Fan Controller index.");

                                FanUsages fanUsage = (FanUsages)usage;

                                //Validate that indexes are not used twice
                                if (fanUsages.Contains(fanUsage))
                                    throw new Exception("A Fan Usage cannot be associated with a specific Fan Controller multiple times.");

                                //add the validated value to the list
                                fanUsages.Add(fanUsage);

                            }
                        }
                        else
                            throw new Exception("Inconsistent Fan Usage information for Fan Controllers.");

                        //retreive the relevant temperatures zones for this fan controller
                        List<IManualTuneThermalsHecetaZone> hecetaZones = new List<IManualTuneThermalsHecetaZone>();
                        // A usage whose zone was skipped or failed in the first loop makes the
                        // dictionary indexer throw KeyNotFoundException; the catch logs it and no
                        // Heceta controller is created for this index.
                        foreach (byte usage in minDTcpuAtMinTemp.TempUsages)
                        {
                            hecetaZones.Add(tempZones[usage]);
                        }
                        #endregion
                        #region If value is out of range adjust it
                        // Only a value below Minimum is raised, and it is written back into the
                        // deferred setting; a value above Maximum is passed on unchanged. For
                        // example, Value 10 with Minimum 20 becomes 20.
                        if (targetDuty.Value < targetDuty.Minimum)
                        {
                            targetDuty.Value = targetDuty.Minimum;
                        }
                        #endregion

                        #region AddFanController
                        //add manual duty cycle and monitor changes
                        IManualTuneThermalsManualDutyCycleFanController FanController = m_ManualTune.Thermals.ManualThermalControl.AddFanController(targetDuty.Value,
                            targetDuty.Minimum, targetDuty.Maximum, fanUsages);

                        #region Value out of range adjust it
                        // The manual controller has already been added at this point, so an
                        // exception from the Heceta AddFanController below leaves it in place
                        // without mappings or monitoring.
                        if (minDTcpuAtMinTemp.Value < minDTcpuAtMinTemp.Minimum)
                        {
                            minDTcpuAtMinTemp.Value = minDTcpuAtMinTemp.Minimum;
                        }
                        #endregion
                        #region Value out of range
                        if (maxDutyCycle.Value < maxDutyCycle.Minimum)
                        {
                            maxDutyCycle.Value = maxDutyCycle.Minimum;
                        }
                        #endregion
                        // Add a Heceta Fan Controller
                        IManualTuneThermalsHecetaFanController FanCtlr = m_ManualTune.Thermals.HecetaAuto.AddFanController(fanUsages,
                            minDTcpuAtMinTemp.Minimum, minDTcpuAtMinTemp.Maximum, minDTcpuAtMinTemp.Value,
                            maxDutyCycle.Minimum, maxDutyCycle.Maximum, maxDutyCycle.Value, hecetaZones);

                        #endregion

                        #region Add Mappings and enable monitoring of changes
                        // The four settings map onto two controllers: the target duty cycle onto
                        // the manual controller, the other three onto the Heceta controller.
                        // Unlike the zone code, the results of _AddMappings are ignored here, and
                        // monitoring is enabled regardless.
                        _AddMappings(ItemId.ThermAutoCpu0TargetDutyCycle + i, FanController.DutyCycle, targetDuty);
                        _AddMappings(ItemId.HecetaAutoCpu0MinDutyCycleAtMinTemp + i, FanCtlr.MinDutyCycleAtMinTemp, minDTcpuAtMinTemp);
                        _AddMappings(ItemId.HecetaAutoCpu0MaxDutyCycle + i, FanCtlr.MaxDutyCycle, maxDutyCycle);
                        _AddMappings(ItemId.HecetaAutoCpu0MinDutyCycleOff + i, FanCtlr.MinDutyCycleOff, minDCOff);

                        this._EnableManualTuneFeature<float>(FanController.DutyCycle, targetDuty, _OnParameterProposedValueChanged);
                        this._EnableManualTuneFeature<float>(FanCtlr.MinDutyCycleAtMinTemp, minDTcpuAtMinTemp, _OnParameterProposedValueChanged);
                        this._EnableManualTuneFeature<float>(FanCtlr.MaxDutyCycle, maxDutyCycle, _OnParameterProposedValueChanged);
                        // MinDutyCycleOff is monitored as a bool, while the three duty cycle
                        // parameters are monitored as floats.
                        this._EnableManualTuneFeature<bool>(FanCtlr.MinDutyCycleOff, minDCOff, _OnParameterProposedValueChanged);

                        // Manual tune min feature on/off
                        FanCtlr.EnableMinDutyCycleOff(minDCOff.SupportedValues.Contains(true));

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Builds a list of enum names separated by ", " for the log; two
                        // temperature usages give two names with one separator and no trailing
                        // comma.
                        string usages = "";
                        if (minDTcpuAtMinTemp != null)
                        {
                            for (int j = 0; j < minDTcpuAtMinTemp.TempUsages.Length; j++)
                            {
                                TempUsagesSensors usage = (TempUsagesSensors)minDTcpuAtMinTemp.TempUsages[j];
                                usages += usage.ToString();
                                if (j != minDTcpuAtMinTemp.TempUsages.Length - 1)
                                    usages += ", ";
                            }

                            // log exception
                            ExceptionHandling.Log(EventLogEntryType.Warning, "Failure to initialize the Heceta Fan Controller with Temperature usage list of " + usages.ToString(), ex);
                        }
                        else
                        {
                            // log exception
                            ExceptionHandling.Log(EventLogEntryType.Warning, "Failure to initialize one of the Heceta Fan Controllers", ex);
                        }
                    }
                    #endregion
                }

                #region Add to items to remove list to delete later
                // The keys of index i are queued for removal whether the controller was built,
                // failed validation, or had only some of its four settings.
                if (m_Deferred.ContainsKey(ItemId.ThermAutoCpu0TargetDutyCycle + i))
                    itemsToRemove.Add(ItemId.ThermAutoCpu0TargetDutyCycle + i);
                if (m_Deferred.ContainsKey(ItemId.HecetaAutoCpu0MinDutyCycleAtMinTemp + i))
                    itemsToRemove.Add(ItemId.HecetaAutoCpu0MinDutyCycleAtMinTemp + i);
                if (m_Deferred.ContainsKey(ItemId.HecetaAutoCpu0MaxDutyCycle + i))
                    itemsToRemove.Add(ItemId.HecetaAutoCpu0MaxDutyCycle + i);
                if (m_Deferred.ContainsKey(ItemId.HecetaAutoCpu0MinDutyCycleOff + i))
                    itemsToRemove.Add(ItemId.HecetaAutoCpu0MinDutyCycleOff + i);
                #endregion
            }
            #endregion

            #region Heceta Thermal operating mode
            // The operating mode needs only this one key, and unlike zones and controllers it is
            // handled outside any try block.
            if (m_Deferred.ContainsKey(ItemId.ThermAutoThrottlingMode))
            {
                // A deferred entry of the wrong type throws out of the method here, so the removal
                // loop below never runs and every queued key stays in m_Deferred.
                IInitializedHecetaOperatingModeSetting mode = (IInitializedHecetaOperatingModeSetting)m_Deferred[ItemId.ThermAutoThrottlingMode];

                _AddMappings(ItemId.ThermAutoThrottlingMode, m_ManualTune.Thermals.Mode, mode);

                this._EnableManualTuneFeature<ThermalControlMode>(m_ManualTune.Thermals.Mode, mode, _OnParameterProposedValueChanged);

                //Add to items to remove list to delete later
                itemsToRemove.Add(ItemId.ThermAutoThrottlingMode);
            }
            #endregion

            #region Remove processed deferred initialization items from the dictionary
            // Removal happens after all lookups are finished, so the lookups above never see a
            // dictionary that has already been changed.
            foreach (ItemId Id in itemsToRemove)
                m_Deferred.Remove(Id);
            #endregion
        }
    } // class
} // ns
