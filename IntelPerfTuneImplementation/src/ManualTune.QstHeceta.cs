/*
 * Implements the thermal-control parts of ManualTune for three fan schemes: QST fan controllers
 * weighted against temperature response units, Heceta fan controllers tied to zones keyed by
 * sensor usage, and manual fixed duty-cycle controllers. Each scheme keeps one backing collection
 * that its full-control interface exposes directly; Add methods append to it. The input and reader
 * interfaces hand out read-only snapshot copies instead. Reset methods hold the writer lock while
 * forwarding the reset operation to every non-null child, and matching lookups scan in insertion
 * order and return the first hit or null.
 */
namespace Intel.PerfTune.Implementation
{
    using Intel.PerfTune.FullControl;
    using Intel.PerfTune.Public;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Intel.Utilities;
    using GenericParametersFullControl = Intel.GenericParameters.FullControl;
    using GenericParametersReadOnly = Intel.GenericParameters.ReadOnly;

    partial class ManualTune : IManualTune
    {
        #region IManualTuneReaderThermals implementation

        GenericParametersReadOnly.IParameterReaderDiscrete<bool> IManualTuneReaderThermals.ProcessorThermalThrottling
        {
            get
            {
                // A disabled feature yields null rather than a reader, so callers of this property
                // must null-check before use.
                if (m_DisabledFeatures[ManualTuneFeatures.ProcessorThermalThrottling]) return null; 
                return _ProcessorThermalThrottling; 
            }
        }

        IMeterReader<float> IManualTuneReaderThermals.ProcessorThermalThrottleMonitor
        {
            get
            {
                // Same disabled-feature gate as the throttling reader: null means the monitor is
                // switched off.
                if (m_DisabledFeatures[ManualTuneFeatures.ProcessorThermalThrottleMonitor]) return null; 
                return _ProcessorThermalThrottleMonitor; 
            }
        }

        #endregion



        #region IManualTuneThermalsInputQst implementation

        #region IManualTuneThermalsQst

        IList<IManualTuneThermalsQstFanController> IManualTuneThermalsQst.FanControllers
        {
            // Returns the live backing list, not a copy, so changes made through it are seen by
            // every later snapshot; no lock is taken here.
            get { return _QstFanControllers; }
        }

        IList<IManualTuneThermalsQstTempResponseUnit> IManualTuneThermalsQst.TempResponseUnits
        {
            get { return _TempResponseUnits; }
        }

        IManualTuneThermalsQstFanController IManualTuneThermalsQst.AddFanController(
            float duty_cycle_range_min,
            float duty_cycle_range_max,
            float init_min_duty_cycle,
            float init_max_duty_cycle,
            IList<FanUsages> fan_usages,
            IDictionary<IManualTuneThermalsQstTempResponseUnit, byte> temp_usage_weights,
            bool modifiable_weights,
            bool off_mode,
            float on_dutycycle)
        {
            // Arguments go to QstFanController in the same order as this method's parameters.
            // There is no check for an existing controller with the same usages, so duplicates can
            // be added.
            IManualTuneThermalsQstFanController fan_controller = new QstFanController(duty_cycle_range_min,duty_cycle_range_max,init_min_duty_cycle,init_max_duty_cycle,
             fan_usages, temp_usage_weights, modifiable_weights, off_mode,  on_dutycycle);
            _QstFanControllers.Add(fan_controller);
            return fan_controller;
        }

        IManualTuneThermalsQstTempResponseUnit IManualTuneThermalsQst.AddTemperatureResponseUnit(
            TempUsagesSensors temp_usage,
            float temp_target, float temp_range_min,
            float temp_range_max,
            float? all_on_temp)
        {
            // Units are appended without checking for an existing unit with the same temperature
            // usage. GetMatchingTemperatureResponseUnit then returns whichever was added first.
            IManualTuneThermalsQstTempResponseUnit temp_response_unit = new QstTempResponseUnit(temp_usage, temp_target, temp_range_min, temp_range_max, all_on_temp);
            _TempResponseUnits.Add(temp_response_unit);
            return temp_response_unit;
        }

        void IManualTuneThermalsInputQst.ResetProposedValue(ResetOperations reset_op)
        {
            // Going through the interface picks its explicit FanControllers and TempResponseUnits,
            // which return snapshots taken at this moment. Children added during the reset are not
            // visited.
            IManualTuneThermalsInputQst settings = this;
            // The lock covers the whole walk so all children are reset under one hold. The finally
            // block releases it even if a child's reset throws.
            AcquireWriterLock(int.MaxValue);
            try
            {
                // Null entries are skipped; the live IList exposed by the full-control interface
                // can accept nulls.
                foreach (IManualTuneThermalsInputQstFanController con in settings.FanControllers)
                    if (con != null) con.ResetProposedValue(reset_op);

                foreach (IManualTuneThermalsInputQstTempResponseUnit respunit in settings.TempResponseUnits)
                    if (respunit != null) respunit.ResetProposedValue(reset_op);
            }
            finally { ReleaseWriterLock(); }
        }

        void IManualTuneThermalsQst.ResetProposedValue(ResetOperations reset_op)
        {
            // Unlike the input variant, this one enumerates the live _QstFanControllers and
            // _TempResponseUnits collections, because the full-control properties return them
            // directly.
            IManualTuneThermalsQst settings = this;
            AcquireWriterLock(int.MaxValue);
            try
            {
                foreach (IManualTuneThermalsQstFanController con in settings.FanControllers)
                    if (con != null) con.ResetProposedValue(reset_op);

                foreach (IManualTuneThermalsQstTempResponseUnit respunit in settings.TempResponseUnits)
                    if (respunit != null) respunit.ResetProposedValue(reset_op);
            }
            finally { ReleaseWriterLock(); }
        }

        #endregion



        #region IManualTuneReaderThermalsQst

        #region IManualTuneInputThermalsInputQst Members

        ReadOnlyCollection<IManualTuneThermalsInputQstFanController> IManualTuneThermalsInputQst.FanControllers
        {
            // ToArray, then a new List, then AsReadOnly produces a detached copy. Later Adds to
            // _QstFanControllers don't show up in a previously returned collection. The
            // full-control element type must convert to the input type for this constructor call
            // to compile.
            get { return new List<IManualTuneThermalsInputQstFanController>(_QstFanControllers.ToArray()).AsReadOnly(); }
        }

        ReadOnlyCollection<IManualTuneThermalsInputQstTempResponseUnit> IManualTuneThermalsInputQst.TempResponseUnits
        {
            get { return new List<IManualTuneThermalsInputQstTempResponseUnit>(_TempResponseUnits.ToArray()).AsReadOnly(); }
        }

        void IManualTuneThermalsInputQst.CopyInputFrom(IManualTuneThermalsReaderQst settings, bool require_writable)
        {
            // Copying is delegated to PerfTuneCopy with this object as the target;
            // require_writable is passed through unchanged.
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        #region IManualTuneReaderThermalsQst Members

        ReadOnlyCollection<IManualTuneThermalsReaderQstFanController> IManualTuneThermalsReaderQst.FanControllers
        {
            // Same snapshot copy as the input view, typed for readers.
            get { return new List<IManualTuneThermalsReaderQstFanController>(
                _QstFanControllers.ToArray()).AsReadOnly(); }
        }

        ReadOnlyCollection<IManualTuneThermalsReaderQstTempResponseUnit> IManualTuneThermalsReaderQst.TempResponseUnits
        {
            get { return new List<IManualTuneThermalsReaderQstTempResponseUnit>(
                _TempResponseUnits.ToArray()).AsReadOnly(); }
        }

        IManualTuneThermalsReaderQstFanController IManualTuneThermalsReaderQst.GetMatchingFanController(
            IManualTuneThermalsReaderQstFanController fan_controller, 
            bool match_fan_usages, 
            bool match_temp_usages)
        {
            // Returns the first controller in insertion order that passes the enabled checks. With
            // both flags false, any controller passes, so the first one is returned, or null if
            // the list is empty. fan_controller is read only when a flag is set, so it must be
            // non-null in that case.
            foreach (IManualTuneThermalsReaderQstFanController cont in _QstFanControllers)
            {
                // The temperature check compares only the Keys of TemperatureResponseUnits,
                // meaning which units are linked, not their weights. For example, match_fan_usages
                // true and match_temp_usages false compares FanUsages alone.
                if ((!match_fan_usages || PerfTuneCopy.CollectionsMatch(cont.FanUsages, fan_controller.FanUsages)) &&
                    (!match_temp_usages || PerfTuneCopy.CollectionsMatch(cont.TemperatureResponseUnits.Keys, fan_controller.TemperatureResponseUnits.Keys)))
                {
                    return cont;
                }
            }
            return null;
        }

        IManualTuneThermalsReaderQstTempResponseUnit IManualTuneThermalsReaderQst.GetMatchingTemperatureResponseUnit(TempUsagesSensors temp_usage)
        {
            foreach (IManualTuneThermalsReaderQstTempResponseUnit t in _TempResponseUnits)
            {
                // The comparison uses the unit's current Usage value, and the first unit added
                // with that usage wins.
                if (t.Usage.Value == temp_usage)
                    return t;
            }
            return null;
        }

        #endregion

        #endregion



        #endregion

        #region IManualTuneThermalsInputHeceta implementation

        #region IManualTuneThermalsHeceta

        IList<IManualTuneThermalsHecetaFanController> IManualTuneThermalsHeceta.FanControllers
        {
            // Live list, same as the QST controllers; no copy and no lock.
            get { return _HecetaFanControllers; }
        }

        IDictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> IManualTuneThermalsHeceta.Zones
        {
            // Live dictionary keyed by sensor usage. That key is what the zone's own TempUsage
            // returned when it was added.
            get { return _Zones; }
        }

        IManualTuneThermalsHecetaZone IManualTuneThermalsHeceta.AddZone(
            float mt_range_min,
            float mt_range_max,
            float mt_range_init,
            float af_range_min,
            float af_range_max,
            float af_range_init,
            IEnumerable<float> allowed_temp_ranges,
            float temp_range_init, 
            TempUsagesSensors temp_usage)
        {
            // HecetaZone takes its arguments in a different order from this method: mt range, then
            // allowed ranges, initial temperature range and usage, and the af range last. Keep
            // that order when editing either signature.
            IManualTuneThermalsHecetaZone z = new HecetaZone(mt_range_min,mt_range_max,mt_range_init,allowed_temp_ranges,temp_range_init, 
                    temp_usage, af_range_min,  af_range_max,  af_range_init);
            // The key is read back from the new zone rather than taken from temp_usage.
            // IDictionary.Add rejects a key that is already present, so there is at most one zone
            // per sensor usage.
            _Zones.Add(z.TempUsage, z);
            return z;
        }

        IManualTuneThermalsHecetaFanController IManualTuneThermalsHeceta.AddFanController(
            IEnumerable<FanUsages> fan_usages, 
            float mindc_min, float mindc_max, float mindc_init, 
            float maxdc_min, float maxdc_max, float maxdc_init, 
            IEnumerable<IManualTuneThermalsHecetaZone> zones)
        {
            // HecetaFanController expects the initial value before min and max for each duty-cycle
            // range, the reverse of this method's min, max, init order. The zones are passed into
            // the controller and are not checked against _Zones here.
            IManualTuneThermalsHecetaFanController h = new HecetaFanController(fan_usages,mindc_init,mindc_min, mindc_max,  
                zones, maxdc_init, maxdc_min,  maxdc_max);
            _HecetaFanControllers.Add(h);
            return h;
        }

        void IManualTuneThermalsInputHeceta.ResetProposedValue(ResetOperations reset_op)
        {
            // Goes through the input interface, so both collections are snapshots taken when the
            // loops start.
            IManualTuneThermalsInputHeceta settings = this;
            AcquireWriterLock(int.MaxValue);
            try
            {
                foreach (IManualTuneThermalsInputHecetaFanController con in settings.FanControllers)
                    if (con != null) con.ResetProposedValue(reset_op);

                // Zones are reached through the dictionary's Values; null values are skipped like
                // null controllers.
                foreach (IManualTuneThermalsInputHecetaZone z in settings.Zones.Values)
                    if (z != null) z.ResetProposedValue(reset_op);
            }
            finally { ReleaseWriterLock(); }
        }

        void IManualTuneThermalsHeceta.ResetProposedValue(ResetOperations reset_op)
        {
            // Full-control variant: enumerates the live controller list and the live zone
            // dictionary under the writer lock.
            IManualTuneThermalsHeceta settings = this;
            AcquireWriterLock(int.MaxValue);
            try
            {
                foreach (IManualTuneThermalsHecetaFanController con in settings.FanControllers)
                    if (con != null) con.ResetProposedValue(reset_op);

                foreach (IManualTuneThermalsHecetaZone z in settings.Zones.Values)
                    if (z != null) z.ResetProposedValue(reset_op);
            }
            finally { ReleaseWriterLock(); }
        }

        #endregion



        #region IManualTuneReaderThermalsHeceta

        #region IManualTuneInputThermalsInputHeceta Members

        ReadOnlyCollection<IManualTuneThermalsInputHecetaFanController> IManualTuneThermalsInputHeceta.FanControllers
        {
            // Detached read-only copy; later AddFanController calls don't change it.
            get { return new  List<IManualTuneThermalsInputHecetaFanController>(_HecetaFanControllers.ToArray()).AsReadOnly(); }
        }

        IDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone> IManualTuneThermalsInputHeceta.Zones
        {
            // Built with CopyDictionaryByRef from _Zones, retyping the values from the
            // full-control zone interface to the input zone interface, so callers get a dictionary
            // object separate from _Zones.
            get { return _Zones.CopyDictionaryByRef<Dictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone>, 
                TempUsagesSensors,IManualTuneThermalsInputHecetaZone,IManualTuneThermalsHecetaZone>(); }
        }

        void IManualTuneThermalsInputHeceta.CopyInputFrom(IManualTuneThermalsReaderHeceta settings, bool require_writable)
        {
            // Delegates to PerfTuneCopy with this object as the target, as the other schemes do.
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        #region IManualTuneReaderThermalsHeceta Members

        ReadOnlyCollection<IManualTuneThermalsReaderHecetaFanController> IManualTuneThermalsReaderHeceta.FanControllers
        {
            // Snapshot copy for readers, built the same way as the input view.
            get { return new List<IManualTuneThermalsReaderHecetaFanController>(_HecetaFanControllers.ToArray()).AsReadOnly(); }
        }

        IDictionary<TempUsagesSensors,IManualTuneThermalsReaderHecetaZone> IManualTuneThermalsReaderHeceta.Zones
        {
            // Same CopyDictionaryByRef conversion as the input view, with values typed for
            // readers.
            get { return _Zones.CopyDictionaryByRef<Dictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone>,
                TempUsagesSensors,IManualTuneThermalsReaderHecetaZone,IManualTuneThermalsHecetaZone>(); }
        }

        #endregion

        #endregion

        #endregion



        #region IManualTuneThermalsInputManualDutyCycle implementation

        #region IManualTuneThermalsManualDutyCycle

        IList<IManualTuneThermalsManualDutyCycleFanController> IManualTuneThermalsManualDutyCycle.FanControllers
        {
            // Live backing list for manual duty-cycle controllers; callers can modify it directly.
            get { return _ManualFanControllers; }
        }

        IManualTuneThermalsManualDutyCycleFanController IManualTuneThermalsManualDutyCycle.AddFanController(
            float init_duty_cycle, 
            float min_duty_cycle, 
            float max_duty_cycle, 
            IList<FanUsages> fan_usages)
        {
            // The constructor takes the initial duty cycle first, then min and max, in the same
            // order as this method's parameters. No duplicate check is made.
            IManualTuneThermalsManualDutyCycleFanController c = new ManualFanController(init_duty_cycle, min_duty_cycle, max_duty_cycle, fan_usages);
            _ManualFanControllers.Add(c);
            return c;
        }

        void IManualTuneThermalsInputManualDutyCycle.ResetProposedValue(ResetOperations reset_op)
        {
            // Only fan controllers exist in this scheme, so the reset walks a single snapshot list
            // under the writer lock.
            IManualTuneThermalsInputManualDutyCycle settings = this;
            AcquireWriterLock(int.MaxValue);
            try
            {
                foreach (IManualTuneThermalsInputManualDutyCycleFanController con in settings.FanControllers)
                    if (con != null) con.ResetProposedValue(reset_op);
            }
            finally { ReleaseWriterLock(); }
        }

        void IManualTuneThermalsManualDutyCycle.ResetProposedValue(ResetOperations reset_op)
        {
            // Enumerates the live _ManualFanControllers list, skipping null entries.
            IManualTuneThermalsManualDutyCycle settings = this;
            AcquireWriterLock(int.MaxValue);
            try
            {
                foreach (IManualTuneThermalsManualDutyCycleFanController con in settings.FanControllers)
                    if (con != null) con.ResetProposedValue(reset_op);
            }
            finally { ReleaseWriterLock(); }
        }

        #endregion



        #region IManualTuneThermalsInputManualDutyCycle

        ReadOnlyCollection<IManualTuneThermalsInputManualDutyCycleFanController> IManualTuneThermalsInputManualDutyCycle.FanControllers
        {
            get
            {
                // Detached read-only copy of the controllers at call time.
                return new List<IManualTuneThermalsInputManualDutyCycleFanController>(_ManualFanControllers.ToArray()).AsReadOnly();
            }
        }

        void IManualTuneThermalsInputManualDutyCycle.CopyInputFrom(IManualTuneThermalsReaderManualDutyCycle settings, bool require_writable)
        {
            // Delegates to PerfTuneCopy with this object as the target, passing require_writable
            // through.
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion



        #region IManualTuneThermalsReaderManualDutyCycle
        ReadOnlyCollection<IManualTuneThermalsReaderManualDutyCycleFanController>
                IManualTuneThermalsReaderManualDutyCycle.FanControllers
        {
            get
            {
                // Snapshot copy for readers, built the same way as the input view.
                return new List<IManualTuneThermalsReaderManualDutyCycleFanController>(_ManualFanControllers.ToArray()).AsReadOnly();
            }
        }

        IManualTuneThermalsReaderManualDutyCycleFanController IManualTuneThermalsReaderManualDutyCycle.GetMatchingFanController(
            IManualTuneThermalsReaderManualDutyCycleFanController fan_controller)
        {
            // A null backing list or a null fan_controller returns null instead of throwing.
            // Matching uses FanUsages only, and the first controller added with matching usages is
            // returned.
            if (_ManualFanControllers != null    &&    fan_controller != null)
                foreach (IManualTuneThermalsReaderManualDutyCycleFanController con in _ManualFanControllers)
                    if (PerfTuneCopy.CollectionsMatch(con.FanUsages, fan_controller.FanUsages))
                        return con;
            return null;
        }

        #endregion

        #endregion
    }
}
