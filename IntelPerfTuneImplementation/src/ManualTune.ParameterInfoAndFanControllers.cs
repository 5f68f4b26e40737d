/*
 * Keeps per-parameter bookkeeping for ManualTune and defines the two fan-controller kinds it
 * tunes. _ParameterInfo wraps one IParameter along with its reboot and derived flags, its default
 * value and two event-moderation handles. When it is built, it snapshots the parameter's current
 * and proposed values. Each fan controller creates its tunable values through ParameterFactory and
 * adds them to m_Parameters. Users then reach those values through separate full-control, input
 * and reader interface views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.PerfTune.Profile;
using System.Collections;
 
namespace Intel.PerfTune.Implementation
{
	partial class ManualTune :
		 Intel.PerfTune.FullControl.IManualTune
		,Intel.PerfTune.Public.IManualTuneInput
		,Intel.PerfTune.Public.IManualTuneInputProperties
		,Intel.PerfTune.Public.IManualTuneReader
        ,Intel.PerfTune.FullControl.IManualTuneSummary
        ,Intel.PerfTune.Public.IManualTuneReaderSummary
        ,Intel.PerfTune.FullControl.IManualTuneBus
        ,Intel.PerfTune.Public.IManualTuneInputBus
        ,Intel.PerfTune.Public.IManualTuneReaderBus
        ,Intel.PerfTune.FullControl.IManualTuneMemoryBasics
        ,Intel.PerfTune.Public.IManualTuneInputMemoryBasics
        ,Intel.PerfTune.Public.IManualTuneReaderMemoryBasics
        ,Intel.PerfTune.FullControl.IManualTuneMemoryTiming
        ,Intel.PerfTune.Public.IManualTuneInputMemoryTiming
        ,Intel.PerfTune.Public.IManualTuneReaderMemoryTiming
        ,Intel.PerfTune.FullControl.IManualTuneProcessor
        ,Intel.PerfTune.Public.IManualTuneInputProcessor
        ,Intel.PerfTune.Public.IManualTuneReaderProcessor
        ,Intel.PerfTune.FullControl.IManualTuneThermals
        ,Intel.PerfTune.Public.IManualTuneInputThermals
        ,Intel.PerfTune.Public.IManualTuneReaderThermals
        ,Intel.PerfTune.FullControl.IManualTuneThermalsQst
        ,Intel.PerfTune.Public.IManualTuneThermalsInputQst
        ,Intel.PerfTune.Public.IManualTuneThermalsReaderQst
        ,Intel.PerfTune.FullControl.IManualTuneThermalsHeceta
        ,Intel.PerfTune.Public.IManualTuneThermalsInputHeceta
        ,Intel.PerfTune.Public.IManualTuneThermalsReaderHeceta
        ,Intel.PerfTune.FullControl.IManualTuneThermalsManualDutyCycle
        ,Intel.PerfTune.FullControl.IManualTuneProperty
        ,Intel.PerfTune.Public.IManualTuneThermalsInputManualDutyCycle
        ,Intel.PerfTune.Public.IManualTuneInputProperty
        ,Intel.PerfTune.Public.IManualTuneReaderProperty
        ,Intel.PerfTune.Public.IManualTuneThermalsReaderManualDutyCycle
        ,System.ICloneable
        ,System.IDisposable
	{
		// Every member has an explicit value, running without gaps from 0 to 18, so reordering the
		// source lines does not change any member's integer value.
		enum _ImpliedFeatures
		{
			 TotalMemory = 0
			,MemoryMode = 1
			,ThermalControlMode = 2
			,TempUsageMeters = 3
			,NumMemoryBanks = 4
			,SlotsPerBank = 5
			,ActualCpuVoltage = 6
			,ActualMchVoltage = 7
			,ActualIohVoltage = 8
			,ActualMemoryVoltage = 9
			,HardwareMonitor = 10
			,SystemMemoryTiming = 11
			,QstFanControllers = 12
			,QstTempResponseUnits = 13
			,HecetaFanControllers = 14
			,HecetaZones = 15
			,ManualDutyCycleFanControllers = 16
			,MemorySticks= 17
			,XmpSupport = 18
		};

		// Holds the state ManualTune tracks beside one parameter: whether it is inactive, whether
		// a change needs a reboot, whether it is derived rather than input, and the reference
		// values for later comparison or reset.
		class _ParameterInfo : ICloneable
		{
			public bool InActive;
			public IParameter Parameter;
			public bool RequiresReboot;
			public bool DerivedNonInput;
			public System.IComparable DefaultValue;
			public System.IComparable ValueAtBoot;
			/// <summary>
			/// This is the proposed value, not the applied value, read from the parameter when this
			/// object is constructed.
			/// </summary>
			public System.IComparable LastCommitted;
			/// <summary>
			/// Both handles are typed IDisposable, but Clone casts them to
			/// ParameterValueChangedModerator, so any non-null value must be that type or Clone
			/// throws InvalidCastException.
			/// </summary>
			internal IDisposable _ExternalEventHandlerModeration;
			internal IDisposable _InternalEventHandlerModeration;
            #region Constructors
            /// <summary>
            /// Used only by Clone, which fills every field it copies itself.
            /// </summary>
            private _ParameterInfo() { }
			public _ParameterInfo(IParameter p, bool requires_reboot, bool derived, IDisposable dp, IDisposable dp2, IComparable default_value)
			{
				this.InActive = false;
				this.Parameter = p;
				this.RequiresReboot = requires_reboot;
				this.DerivedNonInput = derived;
				this.DefaultValue = default_value;

				// These snapshots are taken once, here; later changes to the parameter do not
				// update ValueAtBoot or LastCommitted.
				this.ValueAtBoot = p.Value;
				this.LastCommitted = p.ProposedValue;
				this._ExternalEventHandlerModeration = dp;
				this._InternalEventHandlerModeration = dp2;
			}
			/// <summary>
			/// Carries the bookkeeping of pi over to a different parameter p, but leaves both
			/// moderation handles null, so the new info has no event moderation unless it is
			/// assigned afterwards.
			/// </summary>
			internal _ParameterInfo (IParameter p, _ParameterInfo pi)
            {
                this.InActive = pi.InActive;
                this.Parameter = p;
                this.RequiresReboot = pi.RequiresReboot;
                this.DerivedNonInput = pi.DerivedNonInput;
                this.DefaultValue = pi.DefaultValue;
                this.ValueAtBoot = pi.ValueAtBoot;
                this.LastCommitted = pi.LastCommitted;
                this._ExternalEventHandlerModeration = null;
                this._InternalEventHandlerModeration = null;
            }
            #endregion

            /// <summary>
            /// Makes a copy that owns a cloned parameter. The reference-value fields are assigned,
            /// so both copies share the same value objects.
            /// </summary>
            public object Clone()
			{
				_ParameterInfo _p = new _ParameterInfo();
				// The copy gets a clone of the parameter, not the same one.
				_p.Parameter = (IParameter)Parameter.Clone();
				// Each moderator is cloned against the new parameter, so the copy's moderation is
				// tied to its own parameter and not to the original's.
				if (_ExternalEventHandlerModeration != null)
				{
					_p._ExternalEventHandlerModeration = ((ParameterValueChangedModerator)(object)_ExternalEventHandlerModeration).Clone(_p.Parameter);
				}
				if (_InternalEventHandlerModeration != null)
				{
					_p._InternalEventHandlerModeration = ((ParameterValueChangedModerator)(object)_InternalEventHandlerModeration).Clone(_p.Parameter);
				}
				_p.InActive = InActive;
				_p.RequiresReboot = RequiresReboot;
				_p.DefaultValue = DefaultValue;
				_p.ValueAtBoot = ValueAtBoot;
				_p.LastCommitted = LastCommitted;

				return _p;
			}
		}
		partial class HecetaFanController : ThermalData, IManualTuneThermalsHecetaFanController
		{
			/// <summary>
			/// Shared constructor body. The List constructor throws on null fan_usages, and
			/// enumerating zones requires it to be non-null.
			/// </summary>
			void _Init(IEnumerable<FanUsages> fan_usages, float mindc_at_mintemp_init, float mindc_at_mintemp_range_min, float mindc_at_mintemp_range_max, IEnumerable<IManualTuneThermalsHecetaZone> zones, float maxdc_init, float maxdc_min, float maxdc_max, IEnumerable<bool> allowed_dc_off, bool dc_off_init)
			{
				m_FanUsages = new List<FanUsages>(fan_usages);
				// Arguments are the initial value, then the range minimum and maximum. For
				// example, (20, 0, 100) gives a parameter that starts at 20 and has a range of 0
				// to 100.
				m_MinDutyCycleAtMinTemp = ParameterFactory.CreateContinuousNumeric<float>(mindc_at_mintemp_init, mindc_at_mintemp_range_min, mindc_at_mintemp_range_max);
				m_Parameters.Add(m_MinDutyCycleAtMinTemp);
				m_MaxDutyCycle = ParameterFactory.CreateContinuousNumeric<float>(maxdc_init, maxdc_min, maxdc_max);
				m_Parameters.Add(m_MaxDutyCycle);
				// Builds the set of allowed values for the off flag. With allowed_dc_off null, the
				// only allowed value is false, so the flag cannot be switched on.
				List<bool> p = new List<bool>(2);
				if (allowed_dc_off != null)
				{
					p.AddRange(allowed_dc_off);
				}
				else
				{
					p.Add(false);
				}
				m_MinDutyCycleOff = ParameterFactory.CreateDiscrete<bool>(dc_off_init, p.AsReadOnly());
				m_Parameters.Add(m_MinDutyCycleOff);
				// Zones are keyed by TempUsage, and Dictionary.Add throws ArgumentException when
				// two zones share a TempUsage. By then the three parameters have already been
				// added to m_Parameters.
				foreach (var i in zones)
				{
					m_Zones.Add(i.TempUsage, i);
				}
			}
			/// <summary>
			/// A field initializer runs before any constructor body, so m_Zones already exists when
			/// _Init adds to it.
			/// </summary>
			Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> m_Zones = new Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone>();
			/// <summary>
			/// This is the only constructor that takes the off-flag options. The public one below
			/// passes null and false, which fixes the off flag at false.
			/// </summary>
			private HecetaFanController(IEnumerable<FanUsages> fan_usages, float mindc_at_mintemp_init, float mindc_at_mintemp_range_min, float mindc_at_mintemp_range_max, IEnumerable<IManualTuneThermalsHecetaZone> zones, float maxdc_init, float maxdc_min, float maxdc_max, IEnumerable<bool> allowed_dc_off, bool dc_off_init)
			{
				_Init(fan_usages, mindc_at_mintemp_init, mindc_at_mintemp_range_min, mindc_at_mintemp_range_max, zones, maxdc_init, maxdc_min, maxdc_max, allowed_dc_off, dc_off_init);
			}
			public HecetaFanController(IEnumerable<FanUsages> fan_usages, float mindc_at_mintemp_init, float mindc_at_mintemp_range_min, float mindc_at_mintemp_range_max, IEnumerable<IManualTuneThermalsHecetaZone> zones, float maxdc_init, float maxdc_min, float maxdc_max)
			{
				_Init(fan_usages, mindc_at_mintemp_init, mindc_at_mintemp_range_min, mindc_at_mintemp_range_max, zones, maxdc_init, maxdc_min, maxdc_max, null, false);
			}
		}
		// A fan controller with a single duty-cycle parameter. It exposes the same parameter
		// object through its full-control, input and reader interfaces.
		class ManualFanController : ThermalData
			, IManualTuneThermalsManualDutyCycleFanController
			, IManualTuneProperty
			, IManualTuneThermalsInputManualDutyCycleFanController
			, IManualTuneInputProperty
			, IManualTuneReaderProperty
			, IManualTuneThermalsReaderManualDutyCycleFanController
			, ICloneable
		{
			#region Member Data
			List<FanUsages> m_FanUsages;
			IParameterContinuousNumeric<float> m_DutyCycle;
			IParameterContinuousNumeric<float> IManualTuneThermalsManualDutyCycleFanController.DutyCycle
			{
				get { return m_DutyCycle; }
			}
			/// <summary>
			/// Passes the duty-cycle parameter and the reset operation on to
			/// _ResetInputParameterProposedValue.
			/// </summary>
			void IManualTuneThermalsInputManualDutyCycleFanController.ResetProposedValue(ResetOperations reset_op)
			{
				_ResetInputParameterProposedValue((this as IManualTuneThermalsManualDutyCycleFanController).DutyCycle, reset_op);
			}
			IParameterInputContinuousNumeric<float> IManualTuneThermalsInputManualDutyCycleFanController.DutyCycle
			{
				get { return m_DutyCycle; }
			}
			/// <summary>
			/// Hands the copy over to PerfTuneCopy.CopyInputFrom, with this controller as the
			/// target.
			/// </summary>
			void IManualTuneThermalsInputManualDutyCycleFanController.CopyInputFrom(IManualTuneThermalsReaderManualDutyCycleFanController settings, bool require_writable)
			{
				PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
			}
			IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderManualDutyCycleFanController.DutyCycle
			{
				get { return m_DutyCycle; }
			}
			ReadOnlyCollection<FanUsages> IManualTuneThermalsReaderManualDutyCycleFanController.FanUsages
			{
				// AsReadOnly wraps the live list rather than copying it. Because the constructor
				// always builds m_FanUsages, the empty-list branch does not run after normal
				// construction.
				get { if (m_FanUsages == null) { return new List<FanUsages>().AsReadOnly(); } else { return m_FanUsages.AsReadOnly(); } }
			}
			#endregion
			/// <summary>
			/// Only the current Value, Minimum, Maximum and the fan-usage list are passed on, so
			/// the copy's parameter is created fresh from those three numbers.
			/// </summary>
			public object Clone()
			{
				ManualFanController _c = new ManualFanController(m_DutyCycle.Value, m_DutyCycle.Minimum, m_DutyCycle.Maximum, this.m_FanUsages);
				return _c;
			}
			/// <summary>
			/// For example, (50, 0, 100, usages) gives a duty cycle that starts at 50 with a range
			/// of 0 to 100. It throws on a null usage list.
			/// </summary>
			public ManualFanController(float init_duty_cycle, float min_duty_cycle, float max_duty_cycle, IList<FanUsages> fan_usages)
			{
				m_FanUsages = new List<FanUsages>(fan_usages);
				m_DutyCycle = ParameterFactory.CreateContinuousNumeric<float>(init_duty_cycle, min_duty_cycle, max_duty_cycle);
				m_Parameters.Add(m_DutyCycle);
			}
		}
	}
	
}
