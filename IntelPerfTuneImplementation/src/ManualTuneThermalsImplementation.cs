///////////////////////////////////////////////////////////////////////////////
//! @file ManualTuneThermalsImplementation.cs
//! @brief Manual tuning thermals objects full control implementations
///////////////////////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using System.Diagnostics;

// Library dependencies
using Intel.PerfTune.FullControl;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;
using Intel.Utilities;
using IP = Intel.PerfTune.Public;
using IG = Intel.GenericParameters.Input;
using RG = Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.Implementation
{
    partial class ManualTune
    {
        /// \name Private classes to implement QST fan controller.

        /// \{
        private partial class QstFanController : ThermalData,
            IManualTuneThermalsQstFanController,
            IP.IManualTuneThermalsReaderQstFanController,
            IP.IManualTuneThermalsInputQstFanController
        {
            /// IP.IManualTuneThermalsInputQstFanController Members.

            /// \{
            IG.IParameterInputContinuousNumeric<float> IP.IManualTuneThermalsInputQstFanController.MinDutyCycle
            {
                // The input and reader views each return this same parameter object, so a value
                // proposed through the input interface is the value the reader interface reports.
                get { return m_MinDutyCycle; }
            }

            IG.IParameterInputContinuousNumeric<float> IP.IManualTuneThermalsInputQstFanController.MaxDutyCycle
            {
                get { return m_MaxDutyCycle; }
            }

            IG.IParameterInput<bool> IP.IManualTuneThermalsInputQstFanController.OffMode
            {
                get { return m_OffMode; }
            }

            IG.IParameterInputContinuousNumeric<float> IP.IManualTuneThermalsInputQstFanController.OnDutyCycle
            {
                get { return m_OnDutyCycle; }
            }

            /// <summary>
            /// Exposes the temperature response unit weights through the input-facing interfaces,
            /// so callers can propose new weights without reaching the full-control types.
            /// </summary>
            IDictionary<IP.IManualTuneThermalsInputQstTempResponseUnit, IG.IParameterInputContinuousNumeric<byte>>
                IP.IManualTuneThermalsInputQstFanController.TempResponseUnitWeights
            {
                get
                {
                    // The generic arguments name the returned dictionary type, the input key and
                    // value types, and the stored key and value types, so m_TruWeights is returned
                    // re-typed under the input interfaces.
                    return TypeHelperFunctions.CopyDictionaryByRef
                        <Dictionary<IP.IManualTuneThermalsInputQstTempResponseUnit, IG.IParameterInputContinuousNumeric<byte>>,
                        IP.IManualTuneThermalsInputQstTempResponseUnit,
                        IManualTuneThermalsQstTempResponseUnit,
                        IG.IParameterInputContinuousNumeric<byte>,
                        IParameterContinuousNumeric<byte>>(
                            m_TruWeights);
                }
            }

            /// <summary>
            /// Builds a lookup from each unit's temperature usage to the unit itself, derived from
            /// the keys of m_TruWeights.
            /// </summary>
            IDictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsInputQstTempResponseUnit>
                IP.IManualTuneThermalsInputQstFanController.TemperatureResponseUnits
            {
                get
                {
                    // Capacity is preset to the number of units, since the dictionary gets exactly
                    // one entry per key of m_TruWeights or fails.
                    Dictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsInputQstTempResponseUnit> temp_resp_units =
                        new Dictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsInputQstTempResponseUnit>(m_TruWeights.Count);
                    // Dictionary.Add throws ArgumentException if two units report the same Usage
                    // value, so this getter needs every unit to have a distinct usage.
                    foreach (IP.IManualTuneThermalsInputQstTempResponseUnit tru in m_TruWeights.Keys)
                        temp_resp_units.Add(tru.Usage.Value, tru);
                    return temp_resp_units;
                }
            }

            /// <summary>
            /// The copy is handed to the shared PerfTuneCopy helper with this object as the target,
            /// and require_writable is passed through unchanged.
            /// </summary>
            void IP.IManualTuneThermalsInputQstFanController.CopyInputFrom(
                IP.IManualTuneThermalsReaderQstFanController settings,
                bool require_writable)
            { IP.PerfTuneCopy.CopyInputFrom(this, settings, require_writable); }
            /// \}

            /// IP.IManualTuneThermalsReaderQstFanController Members.

            /// \{
            System.Collections.ObjectModel.ReadOnlyCollection<IP.FanUsages> IP.IManualTuneThermalsReaderQstFanController.FanUsages
            {
                // AsReadOnly wraps the live list rather than copying it, so callers cannot add or
                // remove usages through it but do see later changes to m_FanUsages.
                get { return m_FanUsages.AsReadOnly(); }
            }

            RG.IParameterReaderContinuousNumeric<float> IP.IManualTuneThermalsReaderQstFanController.MinDutyCycle
            {
                get { return m_MinDutyCycle; }
            }

            RG.IParameterReaderContinuousNumeric<float> IP.IManualTuneThermalsReaderQstFanController.MaxDutyCycle
            {
                get { return m_MaxDutyCycle; }
            }

            RG.IParameterReader<bool> IP.IManualTuneThermalsReaderQstFanController.OffMode
            {
                get { return m_OffMode; }
            }

            RG.IParameterReaderContinuousNumeric<float> IP.IManualTuneThermalsReaderQstFanController.OnDutyCycle
            {
                get { return m_OnDutyCycle; }
            }

            /// <summary>
            /// The reader view of the weights, re-typed the same way as the input view but to the
            /// read-only parameter interfaces.
            /// </summary>
            IDictionary<IP.IManualTuneThermalsReaderQstTempResponseUnit, RG.IParameterReaderContinuousNumeric<byte>>
                IP.IManualTuneThermalsReaderQstFanController.TempResponseUnitWeights
            {
                get
                {
                    return TypeHelperFunctions.CopyDictionaryByRef
                        <Dictionary<IP.IManualTuneThermalsReaderQstTempResponseUnit, RG.IParameterReaderContinuousNumeric<byte>>,
                        IP.IManualTuneThermalsReaderQstTempResponseUnit,
                        IManualTuneThermalsQstTempResponseUnit,
                        RG.IParameterReaderContinuousNumeric<byte>,
                        IParameterContinuousNumeric<byte>>(
                            m_TruWeights);
                }
            }

            /// <summary>
            /// Same construction as the input-side lookup; a repeated usage among the units again
            /// makes Add throw.
            /// </summary>
            IDictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsReaderQstTempResponseUnit>
                IP.IManualTuneThermalsReaderQstFanController.TemperatureResponseUnits
            {
                get
                {
                    Dictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsReaderQstTempResponseUnit> temp_resp_units =
                        new Dictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsReaderQstTempResponseUnit>(m_TruWeights.Count);
                    foreach (IP.IManualTuneThermalsReaderQstTempResponseUnit tru in m_TruWeights.Keys)
                        temp_resp_units.Add(tru.Usage.Value, tru);
                    return temp_resp_units;
                }
            }
            /// \}

            public QstFanController(
                float duty_cycle_range_low,
                float duty_cycle_range_high,
                float min_dutycycle,
                float max_dutycycle,
                IList<IP.FanUsages> fan_usages,
                IDictionary<IManualTuneThermalsQstTempResponseUnit, byte> temp_response_unit_weights,
                bool modifiable_weights,
                bool off_mode,
                float on_dutycyle)
            {
                // Check arguments.
                if (duty_cycle_range_low > duty_cycle_range_high)
                    throw new ArgumentException(
                        "duty_cycle_range_low must be <= duty_cycle_range_high");
                // The range check above and this one only compare bounds with each other; each
                // value is then placed in the shared range low..high by the factory calls below.
                if (min_dutycycle > max_dutycycle)
                    throw new ArgumentException(
                        "min_dutycycle must be <= max_dutycycle");
                // The controller needs at least one fan usage and one weighted temperature
                // response unit, so a null or empty argument is rejected before any parameter is
                // created.
                if (fan_usages == null || fan_usages.Count == 0)
                    throw new ArgumentException(
                        "fan_usages must be non-null and Count > 0");
                if (temp_response_unit_weights == null ||
                    temp_response_unit_weights.Count == 0)
                    throw new ArgumentException(
                        "temp_response_unit_weights must be non-null and Count > 0");
                // The on duty cycle must be strictly above the minimum; with min_dutycycle 20, an
                // on_dutycyle of 20 throws while 25 is accepted.
                if (on_dutycyle <= min_dutycycle)
                    throw new ArgumentException(
                        "on_dutycycle must be > min_dutycycle");

                // Create parameters.
                m_MinDutyCycle = ParameterFactory.CreateContinuousNumeric
                    <float>(min_dutycycle, duty_cycle_range_low, duty_cycle_range_high);
                // Each parameter goes into m_Parameters as soon as it is created, giving the order
                // min, max, off mode, on duty cycle, then the weights; Clone rebuilds the list in
                // the same order.
                m_Parameters.Add(m_MinDutyCycle);

                m_MaxDutyCycle = ParameterFactory.CreateContinuousNumeric
                    <float>(max_dutycycle, duty_cycle_range_low, duty_cycle_range_high);
                m_Parameters.Add(m_MaxDutyCycle);

                // Off mode is a plain parameter with no range, so it is created empty and then
                // given its starting value.
                m_OffMode = ParameterFactory.CreateSimple<bool>();
                m_OffMode.Value = off_mode;
                m_Parameters.Add(m_OffMode);

                // The on duty cycle shares the duty cycle range with min and max, for example 0 to
                // 100 when duty_cycle_range_low is 0 and duty_cycle_range_high is 100.
                m_OnDutyCycle = ParameterFactory.CreateContinuousNumeric
                    <float>(on_dutycyle, duty_cycle_range_low, duty_cycle_range_high);
                m_Parameters.Add(m_OnDutyCycle);

                // Copying into a new List keeps the controller's fan usages apart from later edits
                // to the caller's list.
                m_FanUsages = new List<IP.FanUsages>(fan_usages);

                m_TruWeights = new Dictionary<IManualTuneThermalsQstTempResponseUnit, IParameterContinuousNumeric<byte>>(
                    temp_response_unit_weights.Count);
                byte temp_resp_unit_weight;
                IParameterContinuousNumeric<byte> weight;
                IParameterContinuousNumeric<byte> weight2;
                // Each unit's byte weight becomes its own parameter, stored both in m_TruWeights
                // under the unit and in m_Parameters with the other parameters.
                foreach (IManualTuneThermalsQstTempResponseUnit temp_resp_unit in temp_response_unit_weights.Keys)
                {
                    temp_resp_unit_weight = temp_response_unit_weights[temp_resp_unit];
                    // Modifiable weights get the range 0 to 100, so a starting weight of 40 can
                    // later be moved anywhere from 0 to 100.
                    if (modifiable_weights)
                    {
                        weight = ParameterFactory.CreateContinuousNumeric
                            <byte>(temp_resp_unit_weight, 0, 100);
                        m_TruWeights.Add(temp_resp_unit, weight);
                        m_Parameters.Add(weight);
                    }
                    else
                    {
                        // Fixed weights get a range whose minimum and maximum both equal the
                        // starting value; a weight of 40 gets the range 40..40, so 40 is the only
                        // value that fits.
                        weight2 = ParameterFactory.CreateContinuousNumeric
                            <byte>(temp_resp_unit_weight, temp_resp_unit_weight, temp_resp_unit_weight);
                        m_TruWeights.Add(temp_resp_unit, weight2);
                        m_Parameters.Add(weight2);
                    }
                }
            }
            
            /// <summary>
            /// Used only by Clone, which fills in every field itself instead of going through the
            /// argument checks of the public constructor.
            /// </summary>
            private QstFanController()
            {
            }

            /// <summary>
            /// Rebuilds each parameter from the current Value, Minimum and Maximum, so the copy's
            /// parameters are separate objects from this controller's.
            /// </summary>
            public object Clone()
            {
                QstFanController new_qfc = new QstFanController();
                // The fan usage list is copied element by element into a new list sized to match.
                new_qfc.m_FanUsages = new List<IP.FanUsages>(m_FanUsages.Count);
                new_qfc.m_FanUsages.AddRange(m_FanUsages);
                new_qfc.m_MinDutyCycle = ParameterFactory.CreateContinuousNumeric<float>(
                    m_MinDutyCycle.Value,
                    m_MinDutyCycle.Minimum,
                    m_MinDutyCycle.Maximum);
                new_qfc.m_MaxDutyCycle = ParameterFactory.CreateContinuousNumeric<float>(
                    m_MaxDutyCycle.Value,
                    m_MaxDutyCycle.Minimum,
                    m_MaxDutyCycle.Maximum);
                // Off mode has no range, so only its current value is carried over.
                new_qfc.m_OffMode = ParameterFactory.CreateSimple<bool>();
                new_qfc.m_OffMode.Value = m_OffMode.Value;
                new_qfc.m_OnDutyCycle = ParameterFactory.CreateContinuousNumeric<float>(
                    m_OnDutyCycle.Value,
                    m_OnDutyCycle.Minimum,
                    m_OnDutyCycle.Maximum);
                // The copied parameters are added in the same order the public constructor uses,
                // so the two parameter lists line up position by position.
                new_qfc.m_Parameters.Add(new_qfc.m_MinDutyCycle);
                new_qfc.m_Parameters.Add(new_qfc.m_MaxDutyCycle);
                new_qfc.m_Parameters.Add(new_qfc.m_OffMode);
                new_qfc.m_Parameters.Add(new_qfc.m_OnDutyCycle);
                // The weights dictionary is rebuilt by the cloning helper, and its values are then
                // added to m_Parameters so the copied weights are registered like the other
                // parameters.
                new_qfc.m_TruWeights = TypeHelperFunctions.CopyDictionaryCloneableKeysValues
                    <Dictionary<IManualTuneThermalsQstTempResponseUnit, IParameterContinuousNumeric<byte>>,
                    IManualTuneThermalsQstTempResponseUnit,
                    IParameterContinuousNumeric<byte>>(m_TruWeights);
                // Weights are appended in the order the new dictionary enumerates them.
                foreach (IParameterContinuousNumeric<byte> cloned_weight in new_qfc.m_TruWeights.Values)
                    new_qfc.m_Parameters.Add(cloned_weight);
                return new_qfc;
            }
        }
        /// \}

        /// \{
        private class HecetaZone : ThermalData,
            IManualTuneThermalsHecetaZone,
            IP.IManualTuneThermalsReaderHecetaZone,
            IP.IManualTuneThermalsInputHecetaZone, ICloneable
        {
            /// <summary>
            /// Each of the three parameter fields stays null if the constructor could not create
            /// it, and only the created ones are added to m_Parameters.
            /// </summary>
            private IParameterContinuousNumeric<float> m_MinTemp;
            private IParameterDiscrete<float> m_TempRange;
            /// <summary>
            /// The temperature usage is a plain value rather than a parameter, so it is exposed
            /// only through the reader interface and is never reset or copied as an input.
            /// </summary>
            private IP.TempUsagesSensors m_TempUsage;
            private IParameterContinuousNumeric<float> m_AllFansOnFullTemp;

            IParameterContinuousNumeric<float> IManualTuneThermalsHecetaZone.MinTemp
            {
                get { return m_MinTemp; }
            }

            IParameterDiscrete<float> IManualTuneThermalsHecetaZone.TempRange
            {
                get { return m_TempRange; }
            }

            public IParameterContinuousNumeric<float> AllFansOnFullTemp
            {
                get { return m_AllFansOnFullTemp; }
            }

            // IP.IManualTuneThermalsInputHecetaZone Members

            /// \{
            IG.IParameterInputContinuousNumeric<float> IP.IManualTuneThermalsInputHecetaZone.MinTemp
            {
                get { return m_MinTemp; }
            }

            IG.IParameterInputDiscrete<float> IP.IManualTuneThermalsInputHecetaZone.TempRange
            {
                get { return m_TempRange; }
            }

            IG.IParameterInputContinuousNumeric<float> IP.IManualTuneThermalsInputHecetaZone.AllFansOnFullTemp
            {
                get { return m_AllFansOnFullTemp; }
            }

            void IP.IManualTuneThermalsInputHecetaZone.CopyInputFrom(
                IP.IManualTuneThermalsReaderHecetaZone settings,
                bool require_writable)
            { IP.PerfTuneCopy.CopyInputFrom(this, settings, require_writable); }

            /// <summary>
            /// Resets the proposed value of each parameter this zone returns from GetParameters,
            /// applying the same reset_op to each.
            /// </summary>
            void IP.IManualTuneThermalsInputHecetaZone.ResetProposedValue(IP.ResetOperations reset_op)
            {
                foreach (IParameter param in GetParameters())
                    _ResetInputParameterProposedValue(param, reset_op);
            }
            /// \}

            /// IP.IManualTuneThermalsReaderHecetaZone Members.

            /// \{
            RG.IParameterReaderContinuousNumeric<float> IP.IManualTuneThermalsReaderHecetaZone.MinTemp
            {
                get { return m_MinTemp; }
            }

            RG.IParameterReaderDiscrete<float> IP.IManualTuneThermalsReaderHecetaZone.TempRange
            {
                get { return m_TempRange; }
            }

            IP.TempUsagesSensors IP.IManualTuneThermalsReaderHecetaZone.TempUsage
            {
                get { return m_TempUsage; }
            }

            RG.IParameterReaderContinuousNumeric<float> IP.IManualTuneThermalsReaderHecetaZone.AllFansOnFullTemp
            {
                get { return m_AllFansOnFullTemp; }
            }
            /// \}

            public object Clone()
            {
                // Rebuilds the zone from the current bounds and values; each of the three
                // parameters is read here, so cloning needs all of them to have been created.
                return new HecetaZone(
                    m_MinTemp.Minimum,
                    m_MinTemp.Maximum,
                    m_MinTemp.Value,
                    m_TempRange.SupportedValues,
                    m_TempRange.Value,
                    m_TempUsage,
                    m_AllFansOnFullTemp.Minimum,
                    m_AllFansOnFullTemp.Maximum,
                    m_AllFansOnFullTemp.Value);
            }

            /// <summary>
            /// Each parameter is created in its own try block, so a failure in one is logged as a
            /// warning and the zone is still built with the remaining ones.
            /// </summary>
            public HecetaZone(
                float mt_range_min,
                float mt_range_max,
                float mt_range_init,
                IEnumerable<float> allowed_temp_ranges,
                float temp_range_init,
                IP.TempUsagesSensors temp_usage,
                float af_range_min,
                float af_range_max,
                float af_range_init)
            {
                try 
                {
                    // Arguments are ordered as starting value, then minimum, then maximum.
                    m_MinTemp = ParameterFactory.CreateContinuousNumeric<float>(mt_range_init, mt_range_min, mt_range_max);
                }
                catch (Exception e)
                {
                    // Log this exception if the parameter cannot be created.
                    ExceptionHandling.Log(
                        EventLogEntryType.Warning,
                        string.Format("{0}.{1} is null. Unable to create parameter.", temp_usage, "MinTemp"),
                        e);
                    // A failed parameter is left null and is not added to m_Parameters below, so
                    // the getters can return null for it.
                    m_MinTemp = null;
                }
                if (m_MinTemp != null)
                    m_Parameters.Add(m_MinTemp);

                try
                {
                    // The allowed ranges are copied into a read-only list; a null
                    // allowed_temp_ranges makes the List constructor throw ArgumentNullException,
                    // which the catch below logs.
                    m_TempRange = ParameterFactory.CreateDiscrete<float>(
                    temp_range_init, new List<float>(allowed_temp_ranges).AsReadOnly());
                }
                catch (Exception e)
                {
                    // Log this exception if the parameter cannot be created.
                    ExceptionHandling.Log(
                        EventLogEntryType.Warning,
                        string.Format("{0}.{1} is null. Unable to create parameter.", temp_usage, "TempRange"),
                        e);
                    m_TempRange = null;
                }
                if (m_TempRange != null)
                    m_Parameters.Add(m_TempRange);

                try
                {
                    // A starting value outside the range is replaced by the minimum; with
                    // af_range_min 50, af_range_max 90 and af_range_init 100, the parameter starts
                    // at 50.
                    if (af_range_init < af_range_min || af_range_init > af_range_max)
                        m_AllFansOnFullTemp = ParameterFactory.CreateContinuousNumeric<float>(af_range_min, af_range_min, af_range_max);
                    else
                        m_AllFansOnFullTemp = ParameterFactory.CreateContinuousNumeric<float>(af_range_init, af_range_min, af_range_max);
                }
                catch (Exception e)
                {
                    // Log this exception if the parameter cannot be created.
                    ExceptionHandling.Log(
                        EventLogEntryType.Warning,
                        string.Format("{0}.{1} is null. Unable to create parameter.", temp_usage, "AllFansOnFullTemp"),
                        e);
                    m_AllFansOnFullTemp = null;
                }
                if (m_AllFansOnFullTemp != null)
                    m_Parameters.Add(m_AllFansOnFullTemp);
                
                // Assigned after the parameters are built; the log messages above take temp_usage
                // from the argument instead of this field.
                m_TempUsage = temp_usage;
            }
        }
        /// \}

        /// \{
        private partial class HecetaFanController : ThermalData,
            IManualTuneThermalsHecetaFanController,
            IP.IManualTuneThermalsReaderHecetaFanController,
            IP.IManualTuneThermalsInputHecetaFanController, ICloneable
        {
            /// <summary>
            /// Holds this controller's fan usages, returned to readers as a read-only wrapper.
            /// </summary>
            private List<IP.FanUsages> m_FanUsages;
            private IParameterContinuousNumeric<float> m_MinDutyCycleAtMinTemp;
            private IParameterContinuousNumeric<float> m_MaxDutyCycle;
            /// <summary>
            /// A discrete bool parameter whose list of supported values decides whether the off
            /// state can be chosen: containing only false means disabled, and containing false and
            /// true means enabled.
            /// </summary>
            private IParameterDiscrete<bool> m_MinDutyCycleOff;

            IParameterContinuousNumeric<float> IManualTuneThermalsHecetaFanController.MinDutyCycleAtMinTemp
            {
                get { return m_MinDutyCycleAtMinTemp; }
            }

            IDictionary<IP.TempUsagesSensors, IManualTuneThermalsHecetaZone> IManualTuneThermalsHecetaFanController.Zones
            {
                get { return m_Zones; }
            }

            /// <summary>
            /// Full-control access to the min duty cycle off parameter; EnableMinDutyCycleOff
            /// changes which values it accepts.
            /// </summary>
            public IParameterDiscrete<bool> MinDutyCycleOff
            {
                get { return m_MinDutyCycleOff; }
            }
            
            /// <summary>
            /// Set true_is_enabled to true to enable m_MinDutyCycleOff.
            /// </summary>
            public void EnableMinDutyCycleOff(bool true_is_enabled)
            {
                // m_MinDutyCycleOff.SupportedValues must be a non-empty
                // discrete list so we'll use it to enable/disable this parameter.
                List<bool> new_supported_values = new List<bool>(2);
                // False stays supported in both states, so the list of supported values is never
                // empty.
                new_supported_values.Add(false);
                // The list is replaced only when the state changes: with supported values {false},
                // enabling gives {false, true}; with {false, true}, disabling gives {false}. The
                // method reads m_MinDutyCycleOff without a null check, so it needs the parameter
                // to exist.
                if (true_is_enabled)
                {
                    if (!m_MinDutyCycleOff.SupportedValues.Contains(true))
                    {
                        new_supported_values.Add(true);
                        // A fresh read-only list is assigned rather than editing the current one
                        // in place.
                        m_MinDutyCycleOff.SupportedValues = new_supported_values.AsReadOnly();
                    }
                    // else m_MinDutyCycleOff is already enabled.
                }
                else
                {
                    // Disable m_MinDutyCycleOff if it's enabled.
                    if (m_MinDutyCycleOff.SupportedValues.Contains(true))
                    {
                        // new_supported_values holds only false at this point, so the true option
                        // is removed.
                        m_MinDutyCycleOff.SupportedValues = new_supported_values.AsReadOnly();
                    }
                    // else m_MinDutyCycleOff is already disabled.
                }
            }

            public IParameterContinuousNumeric<float> MaxDutyCycle
            {
                get { return m_MaxDutyCycle; }
            }

            /// IP.IManualTuneThermalsInputHecetaFanController Members.

            /// \{
            IG.IParameterInputContinuousNumeric<float> IP.IManualTuneThermalsInputHecetaFanController.MinDutyCycleAtMinTemp
            {
                get { return m_MinDutyCycleAtMinTemp; }
            }

            /// <summary>
            /// Exposes the zones under the input interface, re-typed from the full-control zone
            /// type by the helper.
            /// </summary>
            IDictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsInputHecetaZone> IP.IManualTuneThermalsInputHecetaFanController.Zones
            {
                get
                {
                    return TypeHelperFunctions.CopyDictionaryByRef
                        <Dictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsInputHecetaZone>,
                        IP.TempUsagesSensors,
                        IP.IManualTuneThermalsInputHecetaZone,
                        IManualTuneThermalsHecetaZone>(
                            m_Zones);
                }
            }

            IG.IParameterInputDiscrete<bool> IP.IManualTuneThermalsInputHecetaFanController.MinDutyCycleOff
            {
                get { return m_MinDutyCycleOff; }
            }

            IG.IParameterInputContinuousNumeric<float> IP.IManualTuneThermalsInputHecetaFanController.MaxDutyCycle
            {
                get { return m_MaxDutyCycle; }
            }

            /// <summary>
            /// Hands the copy to the shared PerfTuneCopy helper with this controller as the target
            /// and require_writable unchanged.
            /// </summary>
            void IP.IManualTuneThermalsInputHecetaFanController.CopyInputFrom(
                IP.IManualTuneThermalsReaderHecetaFanController settings,
                bool require_writable)
            { IP.PerfTuneCopy.CopyInputFrom(this, settings, require_writable); }

            // Full input implementation of IP.IManualTuneThermalsInputHecetaFanController.ResetProposedValue
            void IP.IManualTuneThermalsInputHecetaFanController.ResetProposedValue(IP.ResetOperations reset_op)
            {
                // Walks every parameter from GetParameters and resets its proposed value with the
                // given reset_op.
                foreach (IParameter param in GetParameters())
                    _ResetInputParameterProposedValue(param, reset_op);
            }
            /// \}

            /// IP.IManualTuneThermalsReaderHecetaFanController Members.

            /// \{
            System.Collections.ObjectModel.ReadOnlyCollection<IP.FanUsages> IP.IManualTuneThermalsReaderHecetaFanController.FanUsages
            {
                // A read-only wrapper over the live list: callers cannot change it, but they see
                // later changes to m_FanUsages.
                get { return m_FanUsages.AsReadOnly(); }
            }

            RG.IParameterReaderContinuousNumeric<float> IP.IManualTuneThermalsReaderHecetaFanController.MinDutyCycleAtMinTemp
            {
                get { return m_MinDutyCycleAtMinTemp; }
            }

            /// <summary>
            /// The reader view of the zones, re-typed in the same way as the input view.
            /// </summary>
            IDictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsReaderHecetaZone> IP.IManualTuneThermalsReaderHecetaFanController.Zones
            {
                get
                {
                    return TypeHelperFunctions.CopyDictionaryByRef
                        <Dictionary<IP.TempUsagesSensors, IP.IManualTuneThermalsReaderHecetaZone>,
                        IP.TempUsagesSensors,
                        IP.IManualTuneThermalsReaderHecetaZone,
                        IManualTuneThermalsHecetaZone>(
                            m_Zones);
                }
            }

            RG.IParameterReaderDiscrete<bool> IP.IManualTuneThermalsReaderHecetaFanController.MinDutyCycleOff
            {
                get { return m_MinDutyCycleOff; }
            }

            RG.IParameterReaderContinuousNumeric<float> IP.IManualTuneThermalsReaderHecetaFanController.MaxDutyCycle
            {
                get { return m_MaxDutyCycle; }
            }
            /// \}

            object ICloneable.Clone()
            {
                // m_MinDutyCycleOff may be null, so the clone defaults to null supported values
                // and false, and reads the real ones only when the parameter exists.
                IEnumerable<bool> min_duty_cycle_off_supported_values = null;
                bool min_duty_cycle_off_value = false;
                if (m_MinDutyCycleOff != null)
                {
                    min_duty_cycle_off_supported_values = m_MinDutyCycleOff.SupportedValues;
                    min_duty_cycle_off_value = m_MinDutyCycleOff.Value;
                }
                
                // The copy is built through the public constructor from the current usages,
                // values, bounds and zones; because it is an explicit ICloneable member, it can
                // only be called through an ICloneable reference.
                HecetaFanController new_hfc = new HecetaFanController(
                    m_FanUsages,
                    m_MinDutyCycleAtMinTemp.Value,
                    m_MinDutyCycleAtMinTemp.Minimum,
                    m_MinDutyCycleAtMinTemp.Maximum,
                    m_Zones.Values,
                    m_MaxDutyCycle.Value,
                    m_MaxDutyCycle.Minimum,
                    m_MaxDutyCycle.Maximum,
                    min_duty_cycle_off_supported_values,
                    min_duty_cycle_off_value);
                return new_hfc;
            }
        }
        /// \}
    }
}
