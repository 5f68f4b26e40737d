/*
 * Wraps one of five kinds of fan or temperature object behind a single class that implements both
 * the reader and input interface for every kind. Each constructor stores its argument in the
 * matching field, leaving the other four null, and registers that object's parameters with _Wrap.
 * Fan-controller constructors also build a nested ThermalWrapper for each zone or temperature
 * response unit. Getters hand the underlying parameter or dictionary to _GetWrapper,
 * _GetDictionary or _GetDictionaryWrapperKeys, passing true for input-interface members and false
 * for reader members. Members belonging to a kind other than the one constructed read a null
 * field.
 */
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;

namespace Intel.PerfTune.RemotingServer
{
    sealed class ThermalWrapper : BaseMultiObjectWrapper, IManualTuneThermalsInputQstFanController, IManualTuneThermalsReaderQstFanController, IManualTuneThermalsInputQstTempResponseUnit, IManualTuneThermalsReaderQstTempResponseUnit, IManualTuneThermalsInputHecetaFanController, IManualTuneThermalsReaderHecetaFanController, IManualTuneThermalsInputHecetaZone, IManualTuneThermalsReaderHecetaZone, IManualTuneThermalsInputManualDutyCycleFanController, IManualTuneInputProperty, IManualTuneReaderProperty, IManualTuneThermalsReaderManualDutyCycleFanController, ICloneable
    {
        /// <summary>
        /// Each constructor assigns just one of these five fields; Clone tests which one is
        /// non-null to decide which constructor to rerun.
        /// </summary>
        private IManualTuneThermalsReaderManualDutyCycleFanController m_ManualDutyCycleFanController;
        private IManualTuneThermalsReaderHecetaZone m_HecetaZone;
        private IManualTuneThermalsReaderHecetaFanController m_HecetaFanController;
        private IManualTuneThermalsReaderQstTempResponseUnit m_QstTempResponseUnit;
        private IManualTuneThermalsReaderQstFanController m_QstFanController;

        #region IManualTuneThermalsReaderManualDutyCycleFanController Members
        /// <summary>
        /// Hands the single duty-cycle parameter to _Wrap together with input_supported; the
        /// DutyCycle getters below later pass the same parameter object to _GetWrapper.
        /// </summary>
        public ThermalWrapper(IManualTuneThermalsReaderManualDutyCycleFanController underlying, bool input_supported, RemotingClient client_object)
            : base(input_supported, client_object)
        {
            m_ManualDutyCycleFanController = underlying;
            _Wrap<IParameterReader<float>, float>(m_ManualDutyCycleFanController.DutyCycle, input_supported);
        }
        /// <summary>
        /// Registers the zone's three parameters; TempRange goes in as a discrete reader, while
        /// MinTemp and AllFansOnFullTemp go in as continuous-numeric readers.
        /// </summary>
        public ThermalWrapper(IManualTuneThermalsReaderHecetaZone underlying, bool input_supported, RemotingClient client_object)
            : base(input_supported, client_object)
        {
            m_HecetaZone = underlying;
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_HecetaZone.MinTemp, input_supported);
            _Wrap<IParameterReaderDiscrete<float>, float>(m_HecetaZone.TempRange, input_supported);
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_HecetaZone.AllFansOnFullTemp, input_supported);
        }
        /// <summary>
        /// Registers the controller's own three parameters, then its zones, so a fan controller
        /// wrapper carries one child wrapper per zone.
        /// </summary>
        public ThermalWrapper(IManualTuneThermalsReaderHecetaFanController underlying, bool input_supported, RemotingClient client_object)
            : base(input_supported, client_object)
        {
            m_HecetaFanController = underlying;
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_HecetaFanController.MinDutyCycleAtMinTemp, input_supported);
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_HecetaFanController.MaxDutyCycle, input_supported);
            _Wrap<IParameterReaderDiscrete<bool>, bool>(m_HecetaFanController.MinDutyCycleOff, input_supported);
            // Only the dictionary values are wrapped; each zone gets its own ThermalWrapper
            // sharing the base's m_InputSupported flag and this client object, and _Wrap pairs the
            // zone with that child.
            foreach (IManualTuneThermalsReaderHecetaZone zone in m_HecetaFanController.Zones.Values)
                _Wrap<IManualTuneThermalsReaderHecetaZone>(zone, new ThermalWrapper(zone, m_InputSupported, client_object));
        }
        /// <summary>
        /// Usage is registered as a plain IParameterReader of the sensor enum, while AllOnTemp and
        /// TargetTemp are registered as continuous-numeric readers.
        /// </summary>
        public ThermalWrapper(IManualTuneThermalsReaderQstTempResponseUnit underlying, bool input_supported, RemotingClient client_object)
            : base(input_supported, client_object)
        {
            m_QstTempResponseUnit = underlying;
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_QstTempResponseUnit.AllOnTemp, input_supported);
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_QstTempResponseUnit.TargetTemp, input_supported);
            _Wrap<IParameterReader<TempUsagesSensors>, TempUsagesSensors>(m_QstTempResponseUnit.Usage, input_supported);
        }
        /// <summary>
        /// Registers four controller parameters, then one child wrapper per temperature response
        /// unit, then one byte wrapper per weight.
        /// </summary>
        public ThermalWrapper(IManualTuneThermalsReaderQstFanController underlying, bool input_supported, RemotingClient client_object)
            : base(input_supported, client_object)
        {
            m_QstFanController = underlying;
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_QstFanController.MaxDutyCycle, input_supported);
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_QstFanController.MinDutyCycle, input_supported);
            _Wrap<IParameterReader<bool>, bool>(m_QstFanController.OffMode, input_supported);
            _Wrap<IParameterReaderContinuousNumeric<float>, float>(m_QstFanController.OnDutyCycle, input_supported);
            // Each response unit gets a nested ThermalWrapper built the same way as the Heceta
            // zones above.
            foreach (IManualTuneThermalsReaderQstTempResponseUnit unit in m_QstFanController.TemperatureResponseUnits.Values)
                _Wrap<IManualTuneThermalsReaderQstTempResponseUnit>(unit, new ThermalWrapper(unit, m_InputSupported, client_object));
            // Weights use ParameterWrapper<byte> directly, with neither input_supported nor the
            // client object.
            foreach (IParameterReaderContinuousNumeric<byte> weight in m_QstFanController.TempResponseUnitWeights.Values)
                _Wrap<IParameterReaderContinuousNumeric<byte>>(weight, new ParameterWrapper<byte>(weight));
        }
        #region Input Interfaces
        #region IManualTuneThermalsInputManualDutyCycleFanController Members

        /// <summary>
        /// Casts the reader field to the input interface before reading DutyCycle; if the
        /// underlying object lacks that interface the cast throws InvalidCastException.
        /// </summary>
        public IParameterInputContinuousNumeric<float> DutyCycle
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, ((IManualTuneThermalsInputManualDutyCycleFanController)m_ManualDutyCycleFanController).DutyCycle); }
        }

        /// <summary>
        /// Runs the input-support precondition test before forwarding; settings and
        /// require_writable pass through unchanged to the underlying controller.
        /// </summary>
        public void CopyInputFrom(IManualTuneThermalsReaderManualDutyCycleFanController settings, bool require_writable)
        {
            _GeneralPreconditionTests(true);
            ((IManualTuneThermalsInputManualDutyCycleFanController)m_ManualDutyCycleFanController).CopyInputFrom(settings, require_writable);
        }

        /// <summary>
        /// Forwards the reset operation straight to the manual duty-cycle field's input interface,
        /// so it reaches an object only on instances built with that kind.
        /// </summary>
        public void ResetProposedValue(ResetOperations reset_op)
        {
            ((IManualTuneThermalsInputManualDutyCycleFanController)m_ManualDutyCycleFanController).ResetProposedValue(reset_op);
        }

        #endregion IManualTuneThermalsInputManualDutyCycleFanController Members
        #endregion Input Interfaces
        #region Reader Interfaces
        #region IManualTuneThermalsReaderManualDutyCycleFanController Members

        /// <summary>
        /// Explicit implementation lets the reader's DutyCycle coexist with the public input
        /// DutyCycle of a different type; it passes false and the uncast reader parameter.
        /// </summary>
        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderManualDutyCycleFanController.DutyCycle
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_ManualDutyCycleFanController.DutyCycle); }
        }

        /// <summary>
        /// FanUsages is returned as the underlying collection itself after the read precondition
        /// test, without going through any wrapper.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<FanUsages> IManualTuneThermalsReaderManualDutyCycleFanController.FanUsages
        {
            get
            {
                _GeneralPreconditionTests(false);
                return m_ManualDutyCycleFanController.FanUsages;
            }
        }

        #endregion IManualTuneThermalsReaderManualDutyCycleFanController Members
        #endregion Reader Interfaces
        #endregion IManualTuneThermalsReaderManualDutyCycleFanController Members
        #region ICloneable Members

        /// <summary>
        /// Rebuilds a fresh wrapper of the same kind from the same underlying object, input flag
        /// and client. Rerunning the constructor also rebuilds any nested zone, unit and weight
        /// wrappers. For example, a wrapper built from a Heceta zone has only m_HecetaZone set, so
        /// the first four tests fail and the fifth returns a new zone wrapper.
        /// </summary>
        public object Clone()
        {
            if (m_ManualDutyCycleFanController != null)
                return new ThermalWrapper(m_ManualDutyCycleFanController, m_InputSupported, m_ClientObject);
            if (m_QstFanController != null)
                return new ThermalWrapper(m_QstFanController, m_InputSupported, m_ClientObject);
            if (m_QstTempResponseUnit != null)
                return new ThermalWrapper(m_QstTempResponseUnit, m_InputSupported, m_ClientObject);
            if (m_HecetaFanController != null)
                return new ThermalWrapper(m_HecetaFanController, m_InputSupported, m_ClientObject);
            if (m_HecetaZone != null)
                return new ThermalWrapper(m_HecetaZone, m_InputSupported, m_ClientObject);
            // Reached only when every field is null.
            throw new Exception("Cannot clone this type of a ThermalWrapper.");
        }

        #endregion ICloneable Members
        #region IManualTuneThermalsInputHecetaZone, IManualTuneThermalsReaderHecetaZone Members
        #region IManualTuneThermalsInputHecetaZone Members

        /// <summary>
        /// Unlike the fan-controller kinds, which cast the container to its input interface, the
        /// zone's input getters cast each parameter itself to the input parameter type.
        /// </summary>
        IParameterInputContinuousNumeric<float> IManualTuneThermalsInputHecetaZone.MinTemp
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, (IParameterInputContinuousNumeric<float>)m_HecetaZone.MinTemp); }
        }

        IParameterInputDiscrete<float> IManualTuneThermalsInputHecetaZone.TempRange
        {
            get { return _GetWrapper<IParameterInputDiscrete<float>>(true, (IParameterInputDiscrete<float>)m_HecetaZone.TempRange); }
        }

        IParameterInputContinuousNumeric<float> IManualTuneThermalsInputHecetaZone.AllFansOnFullTemp
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, (IParameterInputContinuousNumeric<float>)m_HecetaZone.AllFansOnFullTemp); }
        }

        /// <summary>
        /// Overload resolution on the settings type picks which CopyInputFrom runs, and so which
        /// underlying field is used.
        /// </summary>
        public void CopyInputFrom(IManualTuneThermalsReaderHecetaZone settings, bool require_writable)
        {
            _GeneralPreconditionTests(true);
            ((IManualTuneThermalsInputHecetaZone)m_HecetaZone).CopyInputFrom(settings, require_writable);
        }

        #endregion IManualTuneThermalsInputHecetaZone Members
        #region IManualTuneThermalsReaderHecetaZone Members

        /// <summary>
        /// Reader getters pass false and the uncast reader parameter to _GetWrapper.
        /// </summary>
        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderHecetaZone.MinTemp
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_HecetaZone.MinTemp); }
        }

        IParameterReaderDiscrete<float> IManualTuneThermalsReaderHecetaZone.TempRange
        {
            get { return _GetWrapper<IParameterReaderDiscrete<float>>(false, m_HecetaZone.TempRange); }
        }

        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderHecetaZone.AllFansOnFullTemp
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_HecetaZone.AllFansOnFullTemp); }
        }

        /// <summary>
        /// A plain enum value read from the zone after the read precondition test, with no wrapper
        /// involved.
        /// </summary>
        public TempUsagesSensors TempUsage
        {
            get
            {
                _GeneralPreconditionTests(false);
                return m_HecetaZone.TempUsage;
            }
        }

        #endregion IManualTuneThermalsReaderHecetaZone Members
        #endregion IManualTuneThermalsInputHecetaZone, IManualTuneThermalsReaderHecetaZone Members
        #region IManualTuneThermalsInputHecetaFanController, IManualTuneThermalsReaderHecetaFanController Members
        #region IManualTuneThermalsInputHecetaFanController Members

        /// <summary>
        /// The input version is public and the reader version is explicit, so a caller holding the
        /// class type sees the input type.
        /// </summary>
        public IParameterInputContinuousNumeric<float> MinDutyCycleAtMinTemp
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, ((IManualTuneThermalsInputHecetaFanController)m_HecetaFanController).MinDutyCycleAtMinTemp); }
        }

        IParameterInputDiscrete<bool> IManualTuneThermalsInputHecetaFanController.MinDutyCycleOff
        {
            get { return _GetWrapper<IParameterInputDiscrete<bool>>(true, ((IManualTuneThermalsInputHecetaFanController)m_HecetaFanController).MinDutyCycleOff); }
        }

        IParameterInputContinuousNumeric<float> IManualTuneThermalsInputHecetaFanController.MaxDutyCycle
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, ((IManualTuneThermalsInputHecetaFanController)m_HecetaFanController).MaxDutyCycle); }
        }

        /// <summary>
        /// Passes the underlying input dictionary, keyed by the sensor enum, to _GetDictionary with
        /// true; the reader Zones below passes the reader dictionary with false.
        /// </summary>
        public IDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone> Zones
        {
            get { return _GetDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone>(true, ((IManualTuneThermalsInputHecetaFanController)m_HecetaFanController).Zones); }
        }

        /// <summary>
        /// Same pattern as the other CopyInputFrom overloads: input-support test, then a forward
        /// through the input-interface cast.
        /// </summary>
        public void CopyInputFrom(IManualTuneThermalsReaderHecetaFanController settings, bool require_writable)
        {
            _GeneralPreconditionTests(true);
            ((IManualTuneThermalsInputHecetaFanController)m_HecetaFanController).CopyInputFrom(settings, require_writable);
        }

        #endregion IManualTuneThermalsInputHecetaFanController Members
        #region IManualTuneThermalsReaderHecetaFanController Members

        /// <summary>
        /// Returns the controller's collection directly after the read precondition test.
        /// </summary>
        ReadOnlyCollection<FanUsages> IManualTuneThermalsReaderHecetaFanController.FanUsages
        {
            get
            {
                _GeneralPreconditionTests(false);
                return m_HecetaFanController.FanUsages;
            }
        }

        /// <summary>
        /// The three reader parameter getters mirror the input ones but pass false and use the
        /// field without a cast.
        /// </summary>
        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderHecetaFanController.MinDutyCycleAtMinTemp
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_HecetaFanController.MinDutyCycleAtMinTemp); }
        }

        IParameterReaderDiscrete<bool> IManualTuneThermalsReaderHecetaFanController.MinDutyCycleOff
        {
            get { return _GetWrapper<IParameterReaderDiscrete<bool>>(false, m_HecetaFanController.MinDutyCycleOff); }
        }

        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderHecetaFanController.MaxDutyCycle
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_HecetaFanController.MaxDutyCycle); }
        }

        IDictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone> IManualTuneThermalsReaderHecetaFanController.Zones
        {
            get { return _GetDictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone>(false, m_HecetaFanController.Zones); }
        }

        #endregion IManualTuneThermalsReaderHecetaFanController Members
        #endregion IManualTuneThermalsInputHecetaFanController, IManualTuneThermalsReaderHecetaFanController Members
        #region IManualTuneThermalsInputQstTempResponseUnit, IManualTuneThermalsReaderQstTempResponseUnit Members
        #region IManualTuneThermalsInputQstTempResponseUnit Members

        /// <summary>
        /// Usage is typed as IParameterInput of the sensor enum, matching the plain reader it was
        /// registered as in the constructor.
        /// </summary>
        public IParameterInput<TempUsagesSensors> Usage
        {
            get { return _GetWrapper<IParameterInput<TempUsagesSensors>>(true, ((IManualTuneThermalsInputQstTempResponseUnit)m_QstTempResponseUnit).Usage); }
        }

        public IParameterInputContinuousNumeric<float> TargetTemp
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, ((IManualTuneThermalsInputQstTempResponseUnit)m_QstTempResponseUnit).TargetTemp); }
        }

        public IParameterInputContinuousNumeric<float> AllOnTemp
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, ((IManualTuneThermalsInputQstTempResponseUnit)m_QstTempResponseUnit).AllOnTemp); }
        }

        /// <summary>
        /// Forwards to the response unit's input interface after the input-support test.
        /// </summary>
        public void CopyInputFrom(IManualTuneThermalsReaderQstTempResponseUnit settings, bool require_writable)
        {
            _GeneralPreconditionTests(true);
            ((IManualTuneThermalsInputQstTempResponseUnit)m_QstTempResponseUnit).CopyInputFrom(settings, require_writable);
        }

        #endregion IManualTuneThermalsInputQstTempResponseUnit Members
        #region IManualTuneThermalsReaderQstTempResponseUnit Members

        /// <summary>
        /// Explicit reader implementations sit beside the public input properties of the same
        /// names, each passing false.
        /// </summary>
        IParameterReader<TempUsagesSensors> IManualTuneThermalsReaderQstTempResponseUnit.Usage
        {
            get { return _GetWrapper<IParameterReader<TempUsagesSensors>>(false, m_QstTempResponseUnit.Usage); }
        }

        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstTempResponseUnit.TargetTemp
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_QstTempResponseUnit.TargetTemp); }
        }

        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstTempResponseUnit.AllOnTemp
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_QstTempResponseUnit.AllOnTemp); }
        }

        #endregion IManualTuneThermalsReaderQstTempResponseUnit Members
        #endregion IManualTuneThermalsInputQstTempResponseUnit, IManualTuneThermalsReaderQstTempResponseUnit Members
        #region IManualTuneThermalsInputQstFanController, IManualTuneThermalsReaderQstFanController Members
        #region IManualTuneThermalsInputQstFanController Members

        /// <summary>
        /// MinDutyCycle and OffMode are public on the input side; OnDutyCycle and MaxDutyCycle are
        /// explicit on both sides.
        /// </summary>
        public IParameterInputContinuousNumeric<float> MinDutyCycle
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, ((IManualTuneThermalsInputQstFanController)m_QstFanController).MinDutyCycle); }
        }

        public IParameterInput<bool> OffMode
        {
            get { return _GetWrapper<IParameterInput<bool>>(true, ((IManualTuneThermalsInputQstFanController)m_QstFanController).OffMode); }
        }

        IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstFanController.OnDutyCycle
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, ((IManualTuneThermalsInputQstFanController)m_QstFanController).OnDutyCycle); }
        }

        IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstFanController.MaxDutyCycle
        {
            get { return _GetWrapper<IParameterInputContinuousNumeric<float>>(true, ((IManualTuneThermalsInputQstFanController)m_QstFanController).MaxDutyCycle); }
        }

        /// <summary>
        /// Uses _GetDictionaryWrapperKeys because the keys here are response unit objects, which
        /// have their own nested wrappers, rather than enum values as in TemperatureResponseUnits.
        /// </summary>
        public IDictionary<IManualTuneThermalsInputQstTempResponseUnit, IParameterInputContinuousNumeric<byte>> TempResponseUnitWeights
        {
            get { return _GetDictionaryWrapperKeys<IManualTuneThermalsInputQstTempResponseUnit, IParameterInputContinuousNumeric<byte>>(true, ((IManualTuneThermalsInputQstFanController)m_QstFanController).TempResponseUnitWeights); }
        }

        /// <summary>
        /// The enum-keyed units dictionary goes through _GetDictionary, like the Heceta Zones.
        /// </summary>
        public IDictionary<TempUsagesSensors, IManualTuneThermalsInputQstTempResponseUnit> TemperatureResponseUnits
        {
            get { return _GetDictionary<TempUsagesSensors, IManualTuneThermalsInputQstTempResponseUnit>(true, ((IManualTuneThermalsInputQstFanController)m_QstFanController).TemperatureResponseUnits); }
        }

        /// <summary>
        /// Forwards the whole fan controller's input copy after the input-support test; settings
        /// and require_writable pass through unchanged.
        /// </summary>
        public void CopyInputFrom(IManualTuneThermalsReaderQstFanController settings, bool require_writable)
        {
            _GeneralPreconditionTests(true);
            ((IManualTuneThermalsInputQstFanController)m_QstFanController).CopyInputFrom(settings, require_writable);
        }

        #endregion IManualTuneThermalsInputQstFanController Members
        #region IManualTuneThermalsReaderQstFanController Members

        /// <summary>
        /// Returns the controller's collection directly after the read precondition test.
        /// </summary>
        ReadOnlyCollection<FanUsages> IManualTuneThermalsReaderQstFanController.FanUsages
        {
            get
            {
                _GeneralPreconditionTests(false);
                return m_QstFanController.FanUsages;
            }
        }

        /// <summary>
        /// The four reader parameter getters below pass false and the uncast field's parameter.
        /// </summary>
        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstFanController.MinDutyCycle
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_QstFanController.MinDutyCycle); }
        }

        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstFanController.MaxDutyCycle
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_QstFanController.MaxDutyCycle); }
        }
        
        IParameterReader<bool> IManualTuneThermalsReaderQstFanController.OffMode
        {
            get { return _GetWrapper<IParameterReader<bool>>(false, m_QstFanController.OffMode); }
        }

        IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstFanController.OnDutyCycle
        {
            get { return _GetWrapper<IParameterReaderContinuousNumeric<float>>(false, m_QstFanController.OnDutyCycle); }
        }

        /// <summary>
        /// Reader side of the weights, passing false; its keys are reader response unit objects.
        /// </summary>
        IDictionary<IManualTuneThermalsReaderQstTempResponseUnit, IParameterReaderContinuousNumeric<byte>> IManualTuneThermalsReaderQstFanController.TempResponseUnitWeights
        {
            get { return _GetDictionaryWrapperKeys<IManualTuneThermalsReaderQstTempResponseUnit, IParameterReaderContinuousNumeric<byte>>(false, m_QstFanController.TempResponseUnitWeights); }
        }

        /// <summary>
        /// Reader side of the units dictionary, passing false and the uncast field's dictionary.
        /// </summary>
        IDictionary<TempUsagesSensors, IManualTuneThermalsReaderQstTempResponseUnit> IManualTuneThermalsReaderQstFanController.TemperatureResponseUnits
        {
            get { return _GetDictionary<TempUsagesSensors, IManualTuneThermalsReaderQstTempResponseUnit>(false, m_QstFanController.TemperatureResponseUnits); }
        }

        #endregion IManualTuneThermalsReaderQstFanController Members
        #endregion IManualTuneThermalsInputQstFanController, IManualTuneThermalsReaderQstFanController Members
    }
}
