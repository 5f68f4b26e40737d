/*
 * Holds one set of manual tuning settings, for bus, memory, processor and thermal fan control, as
 * ProfileParameter fields exposed through explicit input and reader interfaces whose section
 * accessors mostly return this instance. Settings arrive through the copying constructor or the
 * CopyInputFromEx overloads, which walk a source reader section by section, or through
 * LoadProfile, which parses XML by reflection and then runs DeserializePostProcess to relink
 * shared thermal objects. SaveProfile writes a SystemInfo hardware block first, and loading
 * refuses a file whose block does not match. The static ChangesRequiresReboot methods report
 * whether any differing bus, memory or processor value needs a reboot.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Text;

using Intel.Utilities;
using Intel.PerfTune.Public;
using IParameterReader = Intel.GenericParameters.ReadOnly.IParameterReader;

namespace Intel.PerfTune.Profile
{
    /// <summary>
    /// Implements each section's input and reader interface on one class, so a profile can serve as
    /// both the destination and the source of a copy. The section accessors below return this
    /// instance, so edits made through any section land in the public fields. The XmlRoot name is
    /// the same as the root element SaveProfile writes from the runtime type name. Saving and
    /// loading here use the reflection helpers with XmlTextWriter and XmlTextReader.
    /// </summary>
    [Serializable()]
    [XmlRoot("ManualTuneProfile", Namespace = "urn:schemas-intel-com:Intel-PerfTuneProfile-ManualTuneProfile")]
    public class ManualTuneProfile : 
        IManualTuneInputProperties, IManualTuneReader, IDisposable,
        IManualTuneInputBus, IManualTuneReaderBus,
        IManualTuneInputMemoryBasics, IManualTuneReaderMemoryBasics,
        IManualTuneInputMemoryTiming, IManualTuneReaderMemoryTiming,
        IManualTuneInputProcessor, IManualTuneReaderProcessor,
        IManualTuneInputThermals, IManualTuneReaderThermals,
        IManualTuneThermalsInputQst, IManualTuneThermalsReaderQst,
        IManualTuneThermalsInputHeceta, IManualTuneThermalsReaderHeceta,
        IManualTuneThermalsInputManualDutyCycle, IManualTuneInputProperty,
        IManualTuneReaderProperty, IManualTuneThermalsReaderManualDutyCycle,
        IManualTuneReaderSummary
    {
        /// <summary>
        /// Carries the second profile's parameter and the reference parameter for the three-way
        /// comparison. compareDict keys it by the first profile's parameter, so each key yields the
        /// value to compare against and the parameter that decides whether a reboot is involved.
        /// </summary>
        private class ReferencedComparisonItem
        {
            /// <summary>
            /// Only AddToCompareDictWithRef builds these, and only after checking that both
            /// arguments and the first profile's parameter are non-null, so neither property is
            /// null when ChangesRequiresReboot reads it.
            /// </summary>
            public ReferencedComparisonItem(IParameterReader profileParameter, IParameterReader referenceParameter)
            {
                m_ProfileParameter = profileParameter;
                m_ReferenceParameter = referenceParameter;
            }

            public IParameterReader ProfileParameter
            {
                get { return m_ProfileParameter; }
            }

            public IParameterReader ReferenceParameter
            {
                get { return m_ReferenceParameter; }
            }

            private readonly IParameterReader m_ProfileParameter;
            private readonly IParameterReader m_ReferenceParameter;
        }

        /// <summary>
        /// Splits CLR generic type names at the backtick, so List`1 becomes List and
        /// SerializableDictionary`2 becomes SerializableDictionary. Those bare names are the XML
        /// element names, and the reader appends `1 or `2 again before it resolves a type.
        /// </summary>
        private readonly char[] GENERIC_SEPARATOR = new char[] { '`' };
        /// <summary>
        /// Set only from _ValidatePlatform's result when a SystemInfo element is read. Every other
        /// element handler in _ReadProfileParameters requires it, so elements before SystemInfo are
        /// ignored and a file without it loads nothing. LoadProfile clears it at the end, so every
        /// load must validate again.
        /// </summary>
        private bool m_platformValidated = false;

        /// <summary>
        /// The summary values are private, so _WriteProfileParameters, which reads public fields
        /// only, never saves them, and LoadProfile never fills them. Only the copying constructor
        /// sets them; otherwise the summary readers return null.
        /// </summary>
        private ProfileParameter<float> m_CpuSpeed;
        private ProfileParameter<float> m_MaxTurboCpuSpeed;
        private ProfileParameter<float> m_QpiSpeed;
        private ProfileParameter<float> m_UncoreSpeed;
        private ProfileParameter<float> m_SystemBusSpeed;
        private ProfileParameter<float> m_SystemMemoryMhz;
        /// <summary>
        /// Read by the MemoryBasics reader properties, which throw InvalidOperationException while
        /// these are null. That is the case for a profile built by the default constructor or
        /// filled by LoadProfile.
        /// </summary>
        private ProfileParameter<int> m_TotalMemory;
        private ProfileParameter<MemoryModes> m_MemoryMode;
        
        /// <summary>
        /// The settings are public fields because the XML saver enumerates public fields and the
        /// loader sets them by name through InvokeMember. The Name attribute in a saved file is the
        /// field name, so renaming a field stops files saved under the old name from reaching it.
        /// Any field may be null until a copy or load sets it.
        /// </summary>
        public ProfileParameter<float> PcieFrequency;
        public ProfileParameter<float> PciFrequency;
        public ProfileParameter<float> MemoryFrequencyMhz;
        public ProfileParameter<float> ReferenceFrequencyMhz;
        public ProfileParameter<float> MemoryVoltage;
        /// <summary>
        /// Replaced as a whole by the memory timing copy, and set to null when the source has no
        /// timing. ChangesRequiresReboot skips every timing comparison while it is null.
        /// </summary>
        public MemoryTimingProfile SystemMemoryTiming;
        public ProfileParameter<float> Multiplier;
        public ProfileParameter<float> HostClockFrequency;
        public ProfileParameter<float> CpuVoltage;
        public ProfileParameter<float> FsbVoltage;
        public ProfileParameter<float> MchVoltage;
        public ProfileParameter<float> IchVoltage;
        public ProfileParameter<float> PchVoltage;
        public ProfileParameter<bool> EISTEnable;

        //Begin thermal
        public ProfileParameter<ThermalControlMode> Mode;
        /// <summary>
        /// Null until a QST copy or load. The QstAuto reader reports null while this is null, and
        /// the QST input accessors and matching methods need it non-null.
        /// </summary>
        public List<QstFanController> QstFanControllers;
        /// <summary>
        /// The weight dictionaries of QstFanControllers use these objects as keys. Replacing an
        /// entry here without rebuilding those weights leaves the keys pointing at the old objects.
        /// </summary>
        public List<QstTempResponseUnit> TempResponseUnits;
        /// <summary>
        /// Each controller's Zones values are the same HecetaZone objects as in HecetaZones. The
        /// Heceta copy sets this up, and DeserializePostProcessHeceta sets it up again after a
        /// load.
        /// </summary>
        public List<HecetaFanController> HecetaFanControllers;
        /// <summary>
        /// The profile-level zone objects, keyed by temperature usage. A change to a zone here is
        /// seen through every fan controller that lists that usage.
        /// </summary>
        public SerializableDictionary<TempUsagesSensors, HecetaZone> HecetaZones;
        public List<ManualFanController> ManualFanControllers;
        //End thermal

        //Begin processor
        public ProfileParameter<bool> TurboModeEnable;
        public ProfileParameter<float> TurboCurrentMax;
        public ProfileParameter<float> TurboPowerMax;
        public ProfileParameter<bool> TurboCurrentLimiter;
        public ProfileParameter<float> OneCoreMaxTurboRatio;
        public ProfileParameter<float> TwoCoreMaxTurboRatio;
        public ProfileParameter<float> ThreeCoreMaxTurboRatio;
        public ProfileParameter<float> FourCoreMaxTurboRatio;
        public ProfileParameter<float> UncoreVoltage;
        public ProfileParameter<float> QpiVoltage;
        public ProfileParameter<float> IohVoltage;
        public ProfileParameter<bool> PllSwitch;
        public ProfileParameter<float> QpiMultiplier;
        public ProfileParameter<float> UncoreMultiplier;
        public ProfileParameter<float> MemoryMultiplier;
        //End processor
        protected ProfileSource m_ValueSource = ProfileSource.ProposedState;   

        /// <summary>
        /// Leaves every parameter null. Such a profile is filled by LoadProfile or the
        /// CopyInputFromEx overloads, but its TotalMemory and MemoryMode readers keep throwing,
        /// since only the copying constructor sets those.
        /// </summary>
        public ManualTuneProfile()
        {
        }

		/// <summary>
		/// Copies the proposed state of each source parameter.
		/// </summary>
		public ManualTuneProfile(IManualTuneReader source) : this(source, ProfileSource.ProposedState)
		{
		}

		/// <summary>
		/// Runs the default constructor, copies the writable sections, and then copies the summary
		/// values and the two read-only memory values that the CopyInputFromEx overloads leave
		/// alone. source, its Summary and its MemoryBasics are read without null checks after the
		/// section copy, so this path needs all three non-null. CopyInputFromEx, by contrast,
		/// simply returns on a null reader.
		/// </summary>
		public ManualTuneProfile(IManualTuneReader source, ProfileSource valSource) : this()
		{
            m_ValueSource = valSource;

			CopyInputFromEx(source, m_ValueSource);

			// one-off summary section
			ProfileParameter<float>.CopyValueFrom(ref m_CpuSpeed, source.Summary.CpuSpeed, m_ValueSource);
			ProfileParameter<float>.CopyValueFrom(ref m_MaxTurboCpuSpeed, source.Summary.MaxTurboCpuSpeed, m_ValueSource);
			ProfileParameter<float>.CopyValueFrom(ref m_SystemBusSpeed, source.Summary.SystemBusSpeed, m_ValueSource);
			ProfileParameter<float>.CopyValueFrom(ref m_SystemMemoryMhz, source.Summary.SystemMemoryMhz, m_ValueSource);
            ProfileParameter<float>.CopyValueFrom(ref m_UncoreSpeed, source.Summary.UncoreSpeed, m_ValueSource);
            ProfileParameter<float>.CopyValueFrom(ref m_QpiSpeed, source.Summary.QPISpeed, m_ValueSource);
			// TotalMemory and MemoryMode come from the memory section, not the summary. They back
			// the MemoryBasics reader properties that throw while they are null.
			ProfileParameter<int>.CopyValueFrom(ref m_TotalMemory, source.MemoryBasics.TotalMemory, m_ValueSource);
			ProfileParameter<MemoryModes>.CopyValueFrom(ref m_MemoryMode, source.MemoryBasics.MemoryMode, m_ValueSource);
		}


        #region IManualTuneInputProperties Members

        /// <summary>
        /// Returns this instance, so writes through the processor section change the public fields
        /// directly. The other input section accessors below work the same way.
        /// </summary>
        IManualTuneInputProcessor IManualTuneInputProperties.Processor
        {
            get { return this; }
        }

        IManualTuneInputMemoryBasics IManualTuneInputProperties.MemoryBasics
        {
            get { return this; }
        }

        IManualTuneInputMemoryTiming IManualTuneInputProperties.MemoryTiming
        {
            get { return this; }
        }

        IManualTuneInputBus IManualTuneInputProperties.Bus
        {
            get { return this; }
        }

        IManualTuneInputThermals IManualTuneInputProperties.Thermals
        {
            get { return this; }
        }

        /// <summary>
        /// The profile keeps no XmpSupport or power event data, so both accessors return null and
        /// callers have to skip those sections.
        /// </summary>
        IXmpInput IManualTuneInputProperties.XmpSupport
        {
            get { return null; }
        }

        Intel.PerfTune.Public.IManualTuneInputPowerEvents Intel.PerfTune.Public.IManualTuneInputProperties.PowerEventSwitching
        {
            get { return null; }
        }

        /// <summary>
        /// Hands the copy to PerfTuneCopy with this instance as the destination and the caller's
        /// require_writable flag. CopyInputFromEx is the path that replaces this object's fields
        /// directly.
        /// </summary>
        void IManualTuneInputProperties.CopyInputFrom(IManualTuneReader settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        /// <summary>
        /// Copies the proposed state, the same default the one-argument constructor uses.
        /// </summary>
        public void CopyInputFromEx(IManualTuneReader settings)
        {
            CopyInputFromEx(settings, ProfileSource.ProposedState);
        }

        /// <summary>
        /// Returns without change on a null reader. Each section overload also returns on a null
        /// section, so a reader that reports no bus or no processor leaves those fields as they
        /// were. The sections hold no references to one another, so their order here is free; only
        /// the order inside the thermal and QST overloads matters.
        /// </summary>
        public void CopyInputFromEx(IManualTuneReader settings, ProfileSource prf_src)
        {
            if (settings == null)
                return;

            CopyInputFromEx(settings.Bus, prf_src);
            CopyInputFromEx(settings.MemoryBasics, prf_src);
            CopyInputFromEx(settings.MemoryTiming, prf_src);
            CopyInputFromEx(settings.Processor, prf_src);
            CopyInputFromEx(settings.Thermals, prf_src); 
        }

        #endregion

        #region IManualTuneReader Members

        /// <summary>
        /// The profile offers no property collection, so callers get null.
        /// </summary>
        IPropertiesCollection IManualTuneReader.Properties
        {
            get { return null; }
        }

        /// <summary>
        /// Returns this instance. The summary reads the private summary fields plus a few public
        /// input fields.
        /// </summary>
        IManualTuneReaderSummary IManualTuneReader.Summary
        {
            get { return this; }
        }

        IManualTuneReaderProcessor IManualTuneReader.Processor
        {
            get { return this; }
        }

        IManualTuneReaderMemoryBasics IManualTuneReader.MemoryBasics
        {
            get { return this; }
        }

        IManualTuneReaderMemoryTiming IManualTuneReader.MemoryTiming
        {
            get { return this; }
        }

        IManualTuneReaderBus IManualTuneReader.Bus
        {
            get { return this; }
        }

        IManualTuneReaderThermals IManualTuneReader.Thermals
        {
            get { return this; }
        }

        IXmpReader IManualTuneReader.XmpSupport
        {
            get { return null; }
        }

        IManualTuneReaderPowerEvents IManualTuneReader.PowerEventSwitching
        {
            get { return null; }
        }

        /// <summary>
        /// The profile stores a single value per parameter, with no default, committed or boot-time
        /// value behind it, so these three lookups throw.
        /// </summary>
        IComparable IManualTuneReader.GetDefaultValue(IParameterReader parameter)
        {
            throw new Exception("This method is intentionally not implemented.");
        }

        IComparable IManualTuneReader.GetLastCommittedValue(IParameterReader parameter)
        {
            throw new Exception("This method is intentionally not implemented.");
        }

        IComparable IManualTuneReader.GetValueAtBoot(IParameterReader parameter)
        {
            throw new Exception("This method is intentionally not implemented.");
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Nothing to release: LoadProfile and SaveProfile close their own stream and writer.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion

        #region IManualTuneInputBus Members

        /// <summary>
        /// Like every ResetProposedValue in this file, this throws an Exception instead of
        /// resetting anything.
        /// </summary>
        void IManualTuneInputBus.ResetProposedValue(ResetOperations reset_op)
        {
            throw new Exception("This method is intentionally not implemented");
        }

        /// <summary>
        /// Returns the public field itself, which is null until a copy or load sets it. The
        /// matching reader accessor returns the same object.
        /// </summary>
        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputBus.PcieFrequency
        {
            get { return PcieFrequency; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputBus.PciFrequency
        {
            get { return PciFrequency; }
        }

        void IManualTuneInputBus.CopyInputFrom(IManualTuneReaderBus settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        /// <summary>
        /// Each field is passed by ref so CopyValueFrom can replace it, including when it starts
        /// out null. prf_src selects which state of the source parameter is taken.
        /// </summary>
        public void CopyInputFromEx(IManualTuneReaderBus settings, ProfileSource prf_src)
        {
            if (settings == null)
                return;

            ProfileParameter<float>.CopyValueFrom(ref PcieFrequency, settings.PcieFrequency, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref PciFrequency, settings.PciFrequency, prf_src);
        }

        #endregion

        #region IManualTuneReaderBus Members

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderBus.PcieFrequency
        {
            get { return PcieFrequency; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderBus.PciFrequency
        {
            get { return PciFrequency; }
        }

        #endregion

        #region IManualTuneInputMemoryBasics Members

        void IManualTuneInputMemoryBasics.ResetProposedValue(ResetOperations reset_op)
        {
            throw new Exception("This method is intentionally not implemented");
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputMemoryBasics.MemoryMultiplier
        {
            get { return MemoryMultiplier; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputMemoryBasics.MemoryFrequencyMhz
        {
            get { return MemoryFrequencyMhz; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputMemoryBasics.ReferenceFrequencyMhz
        {
            get { return ReferenceFrequencyMhz; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputMemoryBasics.MemoryVoltage
        {
            get { return MemoryVoltage; }
        }

        void IManualTuneInputMemoryBasics.CopyInputFrom(IManualTuneReaderMemoryBasics settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        /// <summary>
        /// Copies the four writable memory values. TotalMemory and MemoryMode are left to the
        /// copying constructor.
        /// </summary>
        public void CopyInputFromEx(IManualTuneReaderMemoryBasics settings, ProfileSource prf_src)
        {
            if (settings == null)
                return;

            ProfileParameter<float>.CopyValueFrom(ref MemoryFrequencyMhz, settings.MemoryFrequencyMhz, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref ReferenceFrequencyMhz, settings.ReferenceFrequencyMhz, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref MemoryVoltage, settings.MemoryVoltage, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref MemoryMultiplier, settings.MemoryMultiplier, prf_src);
        }

        #endregion

        #region IManualTuneReaderMemoryBasics Members

        /// <summary>
        /// Throws InvalidOperationException instead of returning null when the profile was not
        /// built by the copying constructor, for example after LoadProfile.
        /// </summary>
        Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<int> IManualTuneReaderMemoryBasics.TotalMemory
        {
            get
            {
				if (m_TotalMemory == null)
					throw (new InvalidOperationException("This instance not initialized to support this property."));
                return m_TotalMemory;
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<MemoryModes> IManualTuneReaderMemoryBasics.MemoryMode
        {
            get
            {
				if (m_MemoryMode == null)
					throw (new InvalidOperationException("This instance not initialized to support this property."));
				return m_MemoryMode;
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderMemoryBasics.MemoryMultiplier
        {
            get { return MemoryMultiplier; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderMemoryBasics.MemoryFrequencyMhz
        {
            get { return MemoryFrequencyMhz; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderMemoryBasics.ReferenceFrequencyMhz
        {
            get { return ReferenceFrequencyMhz; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderMemoryBasics.MemoryVoltage
        {
            get { return MemoryVoltage; }
        }

        #endregion

        #region IManualTuneInputMemoryTiming Members

        void IManualTuneInputMemoryTiming.ResetProposedValue(ResetOperations reset_op)
        {
            throw new Exception("This method is intentionally not implemented");
        }

        IMemoryTimingInput IManualTuneInputMemoryTiming.SystemMemoryTiming
        {
            get { return SystemMemoryTiming; }
        }

        void IManualTuneInputMemoryTiming.CopyInputFrom(IManualTuneReaderMemoryTiming settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        /// <summary>
        /// Builds a fresh MemoryTimingProfile each time, so no value from an earlier timing section
        /// survives the copy. A source without timing sets the field to null.
        /// </summary>
        public void CopyInputFromEx(IManualTuneReaderMemoryTiming settings, ProfileSource prf_src)
        {
            if (settings == null)
                return;

            if (settings.SystemMemoryTiming != null)
            {
                SystemMemoryTiming = new MemoryTimingProfile ();

                SystemMemoryTiming.CopyInputFromEx(settings.SystemMemoryTiming, prf_src);
            }
            else
            {
                SystemMemoryTiming = null;
            }
        }

        #endregion

        #region IManualTuneReaderMemoryTiming Members

        IMemoryTimingReader IManualTuneReaderMemoryTiming.SystemMemoryTiming
        {
            get { return SystemMemoryTiming; }
        }

        /// <summary>
        /// The profile does not store memory stick or bank layout, so these three readers throw
        /// InvalidOperationException.
        /// </summary>
        ReadOnlyCollection<IMemoryStickReader> IManualTuneReaderMemoryTiming.MemorySticks
        {
            get { throw new InvalidOperationException("The property is intentionally not implemented."); }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<int> IManualTuneReaderMemoryTiming.NumMemoryBanks
        {
            get { throw new InvalidOperationException("The property is intentionally not implemented."); }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<int> IManualTuneReaderMemoryTiming.SlotsPerBank
        {
            get { throw new InvalidOperationException("The property is intentionally not implemented."); }
        }

        #endregion

        #region IManualTuneInputProcessor Members

        void IManualTuneInputProcessor.ResetProposedValue(ResetOperations reset_op)
        {
            throw new Exception("This method is intentionally not implemented");
        }

        /// <summary>
        /// The processor input and reader accessors hand out the same public field objects, so a
        /// value set through the input side is what the reader side returns.
        /// </summary>
        Intel.GenericParameters.Input.IParameterInputDiscrete<bool> IManualTuneInputProcessor.TurboModeEnable
        {
            get { return TurboModeEnable; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.TurboCurrentMax
        {
            get { return TurboCurrentMax; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.TurboPowerMax
        {
            get { return TurboPowerMax; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<bool> IManualTuneInputProcessor.TurboCurrentLimiter
        {
            get { return TurboCurrentLimiter; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.OneCoreMaxTurboRatio
        {
            get { return OneCoreMaxTurboRatio; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.TwoCoreMaxTurboRatio
        {
            get { return TwoCoreMaxTurboRatio; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.ThreeCoreMaxTurboRatio
        {
            get { return ThreeCoreMaxTurboRatio; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.FourCoreMaxTurboRatio
        {
            get { return FourCoreMaxTurboRatio; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.UncoreVoltage
        { 
            get { return UncoreVoltage; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.QpiVoltage
        { 
            get { return QpiVoltage; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.IohVoltage
        {
            get { return IohVoltage; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<bool> IManualTuneInputProcessor.PllSwitch
        {
            get { return PllSwitch; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.QpiMultiplier
        {
            get { return QpiMultiplier; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.UncoreMultiplier
        {
            get { return UncoreMultiplier; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.Multiplier
        {
            get { return Multiplier; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.HostClockFrequency
        {
            get { return HostClockFrequency; }
        }
        
        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.CpuVoltage
        {
            get { return CpuVoltage; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.FsbVoltage
        {
            get { return FsbVoltage; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.MchVoltage
        {
            get { return MchVoltage; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.IchVoltage
        {
            get { return IchVoltage; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneInputProcessor.PchVoltage
        {
            get { return PchVoltage; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<bool> IManualTuneInputProcessor.EISTEnable
        {
            get { return EISTEnable; }
        }

        void IManualTuneInputProcessor.CopyInputFrom(IManualTuneReaderProcessor settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        /// <summary>
        /// Copies each of the 22 parameters the processor input interface exposes, each by ref into
        /// its field with the chosen state. MemoryMultiplier belongs to the memory section and is
        /// copied there instead.
        /// </summary>
        public void CopyInputFromEx(IManualTuneReaderProcessor settings, ProfileSource prf_src)
        {
            if (settings == null)
                return;

            ProfileParameter<float>.CopyValueFrom(ref CpuVoltage, settings.CpuVoltage, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref FsbVoltage, settings.FsbVoltage, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref HostClockFrequency, settings.HostClockFrequency, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref MchVoltage, settings.MchVoltage, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref IchVoltage, settings.IchVoltage, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref Multiplier, settings.Multiplier, prf_src);
            ProfileParameter<bool>.CopyValueFrom(ref TurboModeEnable, settings.TurboModeEnable, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref TurboCurrentMax, settings.TurboCurrentMax, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref TurboPowerMax, settings.TurboPowerMax, prf_src);
            ProfileParameter<bool>.CopyValueFrom(ref TurboCurrentLimiter, settings.TurboCurrentLimiter, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref OneCoreMaxTurboRatio, settings.OneCoreMaxTurboRatio, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref TwoCoreMaxTurboRatio, settings.TwoCoreMaxTurboRatio, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref ThreeCoreMaxTurboRatio, settings.ThreeCoreMaxTurboRatio, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref FourCoreMaxTurboRatio, settings.FourCoreMaxTurboRatio, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref UncoreVoltage, settings.UncoreVoltage, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref QpiVoltage, settings.QpiVoltage, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref IohVoltage, settings.IohVoltage, prf_src);
            ProfileParameter<bool>.CopyValueFrom(ref PllSwitch, settings.PllSwitch, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref QpiMultiplier, settings.QpiMultiplier, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref UncoreMultiplier, settings.UncoreMultiplier, prf_src);
            ProfileParameter<float>.CopyValueFrom(ref PchVoltage, settings.PchVoltage, prf_src);
            ProfileParameter<bool>.CopyValueFrom(ref EISTEnable, settings.EISTEnable, prf_src);
        }

        #endregion

        #region IManualTuneReaderProcessor Members

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> IManualTuneReaderProcessor.TurboModeEnable
        {
            get { return TurboModeEnable; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.TurboCurrentMax
        {
            get { return TurboCurrentMax; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.TurboPowerMax
        {
            get { return TurboPowerMax; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> IManualTuneReaderProcessor.TurboCurrentLimiter
        {
            get { return TurboCurrentLimiter; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.OneCoreMaxTurboRatio
        {
            get { return OneCoreMaxTurboRatio; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.TwoCoreMaxTurboRatio
        {
            get { return TwoCoreMaxTurboRatio; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.ThreeCoreMaxTurboRatio
        {
            get { return ThreeCoreMaxTurboRatio; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.FourCoreMaxTurboRatio
        {
            get { return FourCoreMaxTurboRatio; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.UncoreVoltage
        {
            get { return UncoreVoltage; } 
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.QpiVoltage
        {
            get { return QpiVoltage; } 
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.IohVoltage
        {
            get { return IohVoltage; } 
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> IManualTuneReaderProcessor.PllSwitch
        {
            get { return PllSwitch; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.QpiMultiplier
        {
            get { return QpiMultiplier; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.UncoreMultiplier
        {
            get { return UncoreMultiplier; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.Multiplier
        {
            get { return Multiplier; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.HostClockFrequency
        {
            get { return HostClockFrequency; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.CpuVoltage
        {
            get { return CpuVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.FsbVoltage
        {
            get { return FsbVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.MchVoltage
        {
            get { return MchVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.IchVoltage
        {
            get { return IchVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneReaderProcessor.PchVoltage
        {
            get { return PchVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> IManualTuneReaderProcessor.EISTEnable
        {
            get { return EISTEnable; }
        }

        #endregion

        #region IManualTuneInputThermals Members

        void IManualTuneInputThermals.ResetProposedValue(ResetOperations reset_op)
        {
            throw new Exception("This method is intentionally not implemented");
        }

        /// <summary>
        /// Returns the Mode field. The thermal copy builds that field from the source's Value
        /// directly, not through CopyValueFrom.
        /// </summary>
        Intel.GenericParameters.Input.IParameterInputDiscrete<ThermalControlMode> IManualTuneInputThermals.Mode
        {
            get { return Mode; }
        }

        /// <summary>
        /// Returns this instance whether or not QstFanControllers is set. The reader accessor is
        /// the one that reports null when the QST lists are empty.
        /// </summary>
        IManualTuneThermalsInputQst IManualTuneInputThermals.QstAuto
        {
            get { return this; }
        }

        IManualTuneThermalsInputHeceta IManualTuneInputThermals.HecetaAuto
        {
            get { return this; }
        }

        IManualTuneThermalsInputManualDutyCycle IManualTuneInputThermals.ManualThermalControl
        {
            get { return this; }
        }

        void IManualTuneInputThermals.CopyInputFrom(IManualTuneReaderThermals settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        #region IManualTuneReaderThermals Members

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<ThermalControlMode> IManualTuneReaderThermals.Mode
        {
            get { return Mode; }
        }

        /// <summary>
        /// Null when the profile holds no QST section (its thermal section was skipped for a null
        /// Mode), as a manual tuning state without QST reports it, so a copy from the profile
        /// leaves the destination's QST settings alone.
        /// </summary>
        IManualTuneThermalsReaderQst IManualTuneReaderThermals.QstAuto
        {
            get { return QstFanControllers == null ? null : (this as IManualTuneThermalsReaderQst); }
        }

        /// <summary>
        /// Unlike the QstAuto reader, these return this instance whatever the Heceta and manual
        /// lists hold.
        /// </summary>
        IManualTuneThermalsReaderHeceta IManualTuneReaderThermals.HecetaAuto
        {
            get { return this; }
        }

        IManualTuneThermalsReaderManualDutyCycle IManualTuneReaderThermals.ManualThermalControl
        {
            get { return this; }
        }

        /// <summary>
        /// The profile holds no sensor readings, fan speeds or throttle state, so these four
        /// readers throw.
        /// </summary>
        IDictionary<TempUsagesSensors, IMeterReader<float>> IManualTuneReaderThermals.Sensors
        {
            get { throw new Exception("The method or operation is intentionally not implemented."); }
        }

        IDictionary<FanUsages, IMeterReader<int>> IManualTuneReaderThermals.FanSpeeds
        {
            get { throw new Exception("The method or operation is intentionally not implemented."); }
        }
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> IManualTuneReaderThermals.ProcessorThermalThrottling
        {
            get { throw new Exception("The method or operation is intentionally not implemented."); }
        }

        IMeterReader<float> IManualTuneReaderThermals.ProcessorThermalThrottleMonitor
        {
            get { throw new Exception("The method or operation is intentionally not implemented."); }
        }

        /// <summary>
        /// Does nothing when the source reader or its Mode is null, so every thermal field keeps
        /// its previous value. Mode is rebuilt from the source's current Value, without using
        /// prf_src. A source whose QstAuto is null leaves QstFanControllers and TempResponseUnits
        /// untouched.
        /// </summary>
        public void CopyInputFromEx(IManualTuneReaderThermals settings, ProfileSource prf_src)
        {
            if (settings == null || settings.Mode == null)
                return;

            this.Mode = new ProfileParameter<ThermalControlMode>(settings.Mode.Value);
            // Each sub-copy returns early on a null sub-reader. The QST, Heceta and manual parts
            // write separate fields, so the order of these three calls is free.
            CopyInputFromEx(settings.QstAuto, prf_src);
            CopyInputFromEx(settings.HecetaAuto, prf_src);
            CopyInputFromEx(settings.ManualThermalControl, prf_src);
        }

        #endregion

        #region IManualTuneThermalsInputQst Members

        void IManualTuneThermalsInputQst.ResetProposedValue(ResetOperations reset_op)
        {
            throw new Exception("This method is intentionally not implemented");
        }

        ReadOnlyCollection<IManualTuneThermalsInputQstFanController> IManualTuneThermalsInputQst.FanControllers
        {
            // Builds a new read-only list on each call over the same controller objects. Changes
            // made through an item reach QstFanControllers, but the returned list cannot add or
            // remove controllers. It needs QstFanControllers to be non-null.
            get { return new List<IManualTuneThermalsInputQstFanController>(QstFanControllers.ToArray()).AsReadOnly(); }
        }

        ReadOnlyCollection<IManualTuneThermalsInputQstTempResponseUnit> IManualTuneThermalsInputQst.TempResponseUnits
        {
            get { return new List<IManualTuneThermalsInputQstTempResponseUnit>(TempResponseUnits.ToArray()).AsReadOnly(); }
        }

        void IManualTuneThermalsInputQst.CopyInputFrom(IManualTuneThermalsReaderQst settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        /// <summary>
        /// Returns on a null reader but requires both collections when the reader is present. The
        /// temperature response units are rebuilt first, because each fan controller copy looks up
        /// its weight keys in the new TempResponseUnits list by usage. For example, with source
        /// units for usages A and B and a controller weighting B, the copied controller's weight
        /// key is the second new unit. A weight whose usage has no unit makes the controller copy
        /// throw ArgumentException.
        /// </summary>
        public void CopyInputFromEx(IManualTuneThermalsReaderQst settings, ProfileSource prf_src)
        {
		    if (settings == null)
			    return;

            if (settings.FanControllers == null || settings.TempResponseUnits == null)
                throw new ArgumentException("If settings is non-null, then settings.FanControllers and settings.TempResponseUnits must be non-null.", "settings");

            TempResponseUnits = new List<QstTempResponseUnit>(settings.TempResponseUnits.Count);
            foreach (IManualTuneThermalsReaderQstTempResponseUnit tru_item in settings.TempResponseUnits)
            {
                QstTempResponseUnit dest_item = new QstTempResponseUnit();
                TempResponseUnits.Add(dest_item);
                dest_item.CopyInputFromEx(tru_item, prf_src);
            }

            // A fresh list replaces the old one, so controllers from an earlier copy are dropped
            // together with their weights on the old units.
            QstFanControllers = new List<QstFanController>(settings.FanControllers.Count);
            foreach (IManualTuneThermalsReaderQstFanController fanController_item in settings.FanControllers)
            {
                QstFanController dest_item = new QstFanController();
                dest_item.CopyInputFromEx(fanController_item, TempResponseUnits, prf_src);
                QstFanControllers.Add(dest_item);
            }
        }

        /// <summary>
        /// After a load, each weight key is a bare QstTempResponseUnit carrying only its usage, not
        /// an entry of TempResponseUnits. This rebuilds every controller's weights, keyed by the
        /// first TempResponseUnits entry with the same usage. A weight whose usage has no entry is
        /// dropped. DeserializePostProcess calls this after the Heceta step, and TempResponseUnits
        /// must be non-null whenever a controller has weights.
        /// </summary>
        public void DeserializePostProcessQst()
        {
            if (this.QstFanControllers != null)
            {
                //  We don't distinguish between adding QST usages to the TempResponseUnits list and the
                //  weights dictionary.  Likewise, when we use sensor A for usage A and usage B, we aren't
                //  ensuring that instances of QstTempResponseUnit for both usage A were converted to 
                //  usage A at the same time.  We hence don't have a way of know if QstTempResponseUnit
                //  makes sense in the absence of fan control built on that sensor.
                //  We "correct" this by simply reducing down to unique sensors.
                foreach (QstFanController fanController in this.QstFanControllers)
                {
                    // A new dictionary, sized to the old one, replaces the controller's weights at
                    // the end, so the bare keys read from the file do not remain.
                    SerializableDictionary<QstTempResponseUnit, ProfileParameter<byte>> weights = new SerializableDictionary<QstTempResponseUnit,ProfileParameter<byte>>(fanController.TemperatureResponseUnitWeights.Count);
                    foreach (QstTempResponseUnit weight_key in fanController.TemperatureResponseUnitWeights.Keys)
                    {
                        foreach (QstTempResponseUnit tru in this.TempResponseUnits)
                        {
                            // Usages are matched with CompareTo on their values. The break keeps
                            // the first matching unit, so for each old key only one unit receives
                            // the weight.
                            if (tru.Usage.Value.CompareTo(weight_key.Usage.Value) == 0)
                            {
                                weights.Add(tru, fanController.TemperatureResponseUnitWeights[weight_key]);
                                break;
                            }
                        }
                    }
                    fanController.TemperatureResponseUnitWeights = weights;
                }
            }

        }

        #endregion

        #region IManualTuneThermalsReaderQst Members

        ReadOnlyCollection<IManualTuneThermalsReaderQstFanController> IManualTuneThermalsReaderQst.FanControllers
        {
            // Same as the input accessor: a fresh read-only view on each call over the shared
            // controller objects.
            get { return new List<IManualTuneThermalsReaderQstFanController>(QstFanControllers.ToArray()).AsReadOnly(); }
        }

        ReadOnlyCollection<IManualTuneThermalsReaderQstTempResponseUnit> IManualTuneThermalsReaderQst.TempResponseUnits
        {
            get { return new List<IManualTuneThermalsReaderQstTempResponseUnit>(TempResponseUnits.ToArray()).AsReadOnly(); }
        }

        /// <summary>
        /// Returns the first controller that passes each requested check. A check that is not
        /// requested counts as passed, so with both flags false the first controller is returned,
        /// or null when the list is empty. When the fan usages match but the temperature usages do
        /// not, the loop moves on to the next controller. For example, with match_fan_usages true
        /// and match_temp_usages false, the result is the first controller whose fan usage
        /// collection matches.
        /// </summary>
        IManualTuneThermalsReaderQstFanController IManualTuneThermalsReaderQst.GetMatchingFanController(IManualTuneThermalsReaderQstFanController fan_controller, bool match_fan_usages, bool match_temp_usages)
        {
            foreach (IManualTuneThermalsReaderQstFanController fanController in this.QstFanControllers)
            {
                bool match = !match_fan_usages;
                bool tempMatch = !match_temp_usages;
                if (!match)
                {
                    match = PerfTuneCopy.CollectionsMatch<FanUsages>(fanController.FanUsages, fan_controller.FanUsages);
                }
                if (match)
                {
                    if (!tempMatch)
                    {
                        // Temperature usages are compared as the key sets of the two controllers'
                        // TemperatureResponseUnits maps.
                        tempMatch = PerfTuneCopy.CollectionsMatch<TempUsagesSensors>(fanController.TemperatureResponseUnits.Keys, fan_controller.TemperatureResponseUnits.Keys);
                        if (!tempMatch)
                            continue;
                        else
                            return fanController;
                    }
                    else
                        return fanController;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search that returns the first unit whose usage equals temp_usage, or null when
        /// there is none. It needs TempResponseUnits to be non-null.
        /// </summary>
        IManualTuneThermalsReaderQstTempResponseUnit IManualTuneThermalsReaderQst.GetMatchingTemperatureResponseUnit(TempUsagesSensors temp_usage)
        {
            foreach (IManualTuneThermalsReaderQstTempResponseUnit tru in this.TempResponseUnits)
            {
                if (tru.Usage.Value == temp_usage)
                {
                    return tru;
                }
            }

            return null;
        }

        #endregion

        #region QSTTempResponseUnit
        /// <summary>
        /// One QST temperature response unit. It declares no Equals or GetHashCode override, so the
        /// weight dictionaries that use these objects as keys compare by reference, and two units
        /// with the same usage are still different keys. The weight keys therefore have to be the
        /// TempResponseUnits instances themselves. The copy and DeserializePostProcessQst arrange
        /// this by looking units up by usage.
        /// </summary>
        [Serializable()]
        public class QstTempResponseUnit : IManualTuneThermalsInputQstTempResponseUnit, IManualTuneInputProperty,
            IManualTuneReaderProperty, IManualTuneThermalsReaderQstTempResponseUnit, ICloneable
        {
            public ProfileParameter<TempUsagesSensors> Usage;
            public ProfileParameter<float> TargetTemp;
            public ProfileParameter<float> AllOnTemp;

            #region IManualTuneThermalsInputQstTempResponseUnit Members

            void IManualTuneThermalsInputQstTempResponseUnit.ResetProposedValue(ResetOperations reset_op)
            {
                throw new Exception("This method is intentionally not implemented");
            }

            Intel.GenericParameters.Input.IParameterInput<TempUsagesSensors> IManualTuneThermalsInputQstTempResponseUnit.Usage
            {
                get { return this.Usage; }
            }

            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstTempResponseUnit.TargetTemp
            {
                get { return this.TargetTemp; }
            }

            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstTempResponseUnit.AllOnTemp
            {
                get { return this.AllOnTemp; }
            }

            void IManualTuneThermalsInputQstTempResponseUnit.CopyInputFrom(IManualTuneThermalsReaderQstTempResponseUnit settings, bool require_writable)
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }

            /// <summary>
            /// Copies the usage and both temperatures by ref with the chosen state. A null reader
            /// leaves the unit unchanged.
            /// </summary>
            public void CopyInputFromEx(IManualTuneThermalsReaderQstTempResponseUnit settings, ProfileSource prf_src)
            {
                if (settings == null)
                    return;

                ProfileParameter<TempUsagesSensors>.CopyValueFrom(ref Usage, settings.Usage, prf_src);
                ProfileParameter<float>.CopyValueFrom(ref TargetTemp, settings.TargetTemp, prf_src);
                ProfileParameter<float>.CopyValueFrom(ref AllOnTemp, settings.AllOnTemp, prf_src);
            }

            #endregion

            #region IManualTuneThermalsReaderQstTempResponseUnit Members

            Intel.GenericParameters.ReadOnly.IParameterReader<TempUsagesSensors> IManualTuneThermalsReaderQstTempResponseUnit.Usage
            {
                get { return this.Usage; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstTempResponseUnit.TargetTemp
            {
                get { return this.TargetTemp; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstTempResponseUnit.AllOnTemp
            {
                get { return this.AllOnTemp; }
            }

            #endregion

            #region ICloneable Members

            public object Clone()
            {
                QstTempResponseUnit rv = new QstTempResponseUnit();

                rv.Usage = (ProfileParameter<TempUsagesSensors>)this.Usage.Clone();
                rv.TargetTemp = this.TargetTemp;
                rv.AllOnTemp = this.AllOnTemp;

                return rv;
            }

            #endregion

            #region IParametersCollection Members

            /// <summary>
            /// Returns the three parameters in a fixed order. An unset parameter appears as a null
            /// entry.
            /// </summary>
            public ReadOnlyCollection<Intel.GenericParameters.ReadOnly.IParameterReader> GetParameters()
            {
                List<Intel.GenericParameters.ReadOnly.IParameterReader> rv = new List<Intel.GenericParameters.ReadOnly.IParameterReader>();

                rv.Add(Usage);
                rv.Add(TargetTemp);
                rv.Add(AllOnTemp);

                return rv.AsReadOnly();
            }

            #endregion
        }
        #endregion

        #region QSTFanController
        /// <summary>
        /// One QST fan controller: the fans it drives, its duty cycle limits, and a weight per
        /// temperature response unit. After a copy, the weight keys are the unit objects of the
        /// owning profile's TempResponseUnits.
        /// </summary>
        [Serializable()]
        public class QstFanController : IManualTuneThermalsInputQstFanController, IManualTuneInputProperty,
            IManualTuneReaderProperty, IManualTuneThermalsReaderQstFanController, ICloneable
        {
            /// <summary>
            /// These fan usages identify the controller: GetMatchingFanController compares these
            /// collections.
            /// </summary>
            public List<FanUsages> FanUsages;
            public ProfileParameter<float> MinDutyCycle;
            public ProfileParameter<float> MaxDutyCycle;
            public ProfileParameter<bool> OffMode;
            public ProfileParameter<float> OnDutyCycle;
            /// <summary>
            /// Keys are the profile's TempResponseUnits objects. After a load they are bare units
            /// until DeserializePostProcessQst replaces them.
            /// </summary>
            public SerializableDictionary<QstTempResponseUnit, ProfileParameter<byte>> TemperatureResponseUnitWeights;

            #region IManualTuneThermalsInputQstFanController Members

            void IManualTuneThermalsInputQstFanController.ResetProposedValue(ResetOperations reset_op)
            {
                throw new Exception("This method is intentionally not implemented");
            }

            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstFanController.MinDutyCycle
            {
                get { return MinDutyCycle; }
            }

            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstFanController.MaxDutyCycle
            {
                get { return MaxDutyCycle; }
            }

            Intel.GenericParameters.Input.IParameterInput<bool> IManualTuneThermalsInputQstFanController.OffMode
            {
                get { return OffMode; }
            }

            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputQstFanController.OnDutyCycle
            {
                get { return OnDutyCycle; }
            }

            IDictionary<IManualTuneThermalsInputQstTempResponseUnit, Intel.GenericParameters.Input.IParameterInputContinuousNumeric<byte>> IManualTuneThermalsInputQstFanController.TempResponseUnitWeights
            {
                // Built on every call from TemperatureResponseUnitWeights by
                // TypeHelperFunctions.CopyDictionaryByRef and typed to the input interfaces.
                get { return TypeHelperFunctions.CopyDictionaryByRef<SerializableDictionary<IManualTuneThermalsInputQstTempResponseUnit, Intel.GenericParameters.Input.IParameterInputContinuousNumeric<byte>>, IManualTuneThermalsInputQstTempResponseUnit, QstTempResponseUnit, Intel.GenericParameters.Input.IParameterInputContinuousNumeric<byte>, ProfileParameter<byte>>(this.TemperatureResponseUnitWeights); }
            }

            IDictionary<TempUsagesSensors, IManualTuneThermalsInputQstTempResponseUnit> IManualTuneThermalsInputQstFanController.TemperatureResponseUnits
            {
                get
                {
                    // Re-keys the weight keys by their usage. Dictionary.Add throws
                    // ArgumentException if two keys share a usage. For example, weights on units
                    // with usages A and B give a two-entry map from A and B to those units.
                    Dictionary<TempUsagesSensors, IManualTuneThermalsInputQstTempResponseUnit> rv = new Dictionary<TempUsagesSensors, IManualTuneThermalsInputQstTempResponseUnit>(this.TemperatureResponseUnitWeights.Count);
                    foreach (IManualTuneThermalsInputQstTempResponseUnit tru in this.TemperatureResponseUnitWeights.Keys)
                    {
                        rv.Add(tru.Usage.Value, tru);
                    }
                    return rv;
                }
            }

            void IManualTuneThermalsInputQstFanController.CopyInputFrom(IManualTuneThermalsReaderQstFanController settings, bool require_writable)
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }

            /// <summary>
            /// Replaces FanUsages with a copy of the source list and copies the duty cycle values,
            /// then rebuilds the weights. Each source weight key is matched by usage against
            /// dest_tru; the QST copy passes its freshly built TempResponseUnits here, so the keys
            /// become those shared objects. A usage with no unit in dest_tru throws
            /// ArgumentException, and a weight that CopyValueFrom leaves null throws too.
            /// </summary>
            public void CopyInputFromEx(IManualTuneThermalsReaderQstFanController settings, IList<QstTempResponseUnit> dest_tru, ProfileSource prf_src)
            {
                if (settings == null)
                    return;

                if (settings.FanUsages == null)
                    throw new ArgumentException("If settings is non-null, then settings.FanUsages must be non-null.", "settings");

                // The List constructor copies the items, so later changes to the source's list do
                // not reach this controller.
                this.FanUsages = new List<FanUsages>(settings.FanUsages);
                ProfileParameter<float>.CopyValueFrom(ref MaxDutyCycle, settings.MaxDutyCycle, prf_src);
                ProfileParameter<float>.CopyValueFrom(ref MinDutyCycle, settings.MinDutyCycle, prf_src);
                ProfileParameter<bool>.CopyValueFrom(ref OffMode, settings.OffMode, prf_src);
                ProfileParameter<float>.CopyValueFrom(ref OnDutyCycle, settings.OnDutyCycle, prf_src);

                // A fresh weights dictionary sized to the source. settings.TempResponseUnitWeights
                // is read here without a null check, so it must be non-null.
                this.TemperatureResponseUnitWeights = new SerializableDictionary<QstTempResponseUnit, ProfileParameter<byte>>(settings.TempResponseUnitWeights.Count);
                foreach (IManualTuneThermalsReaderQstTempResponseUnit key_item in settings.TempResponseUnitWeights.Keys)
                {
                    QstTempResponseUnit key_dest_item = null;

                    // The first unit in dest_tru with the same usage value wins.
                    foreach (QstTempResponseUnit dest_item in dest_tru)
                    {
                        if (dest_item.Usage.Value.CompareTo(key_item.Usage.Value) == 0)
                        {
                            key_dest_item = dest_item;
                            break;
                        }
                    }
                    
                    if (key_dest_item == null)
                        throw new ArgumentException("dest_tru does not have a temperature response unit where the Usage == " + key_item.Usage.Value.ToString(), "dest_tru");

                    ProfileParameter<byte> value_dest_item = null;
                    // The weight parameter starts as null, and the ref call is expected to create
                    // it. The check below turns a null result into an exception that names the
                    // usage.
                    ProfileParameter<byte>.CopyValueFrom(ref value_dest_item, settings.TempResponseUnitWeights[key_item], prf_src);
                    if (value_dest_item == null)
                        throw new Exception("Could not copy QST weight information for " + key_item.Usage.Value);

                    this.TemperatureResponseUnitWeights.Add(key_dest_item, value_dest_item); 
                 }
            }

            #endregion

            #region IManualTuneThermalsReaderQstFanController Members

            ReadOnlyCollection<FanUsages> IManualTuneThermalsReaderQstFanController.FanUsages
            {
                // AsReadOnly wraps the list without copying and needs FanUsages to be non-null.
                // The manual fan controller's reader substitutes an empty list instead.
                get { return this.FanUsages.AsReadOnly(); }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstFanController.MinDutyCycle
            {
                get { return this.MinDutyCycle; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstFanController.MaxDutyCycle
            {
                get { return this.MaxDutyCycle; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReader<bool> IManualTuneThermalsReaderQstFanController.OffMode
            {
                get { return this.OffMode; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderQstFanController.OnDutyCycle
            {
                get { return this.OnDutyCycle; }
            }

            IDictionary<IManualTuneThermalsReaderQstTempResponseUnit, Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<byte>> IManualTuneThermalsReaderQstFanController.TempResponseUnitWeights
            {
                get { return TypeHelperFunctions.CopyDictionaryByRef<Dictionary<IManualTuneThermalsReaderQstTempResponseUnit, Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<byte>>, IManualTuneThermalsReaderQstTempResponseUnit, QstTempResponseUnit, Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<byte>, ProfileParameter<byte>>(this.TemperatureResponseUnitWeights); }
            }

            /// <summary>
            /// Same re-keying as the input view: duplicate usages among the weight keys make
            /// Dictionary.Add throw.
            /// </summary>
            IDictionary<TempUsagesSensors, IManualTuneThermalsReaderQstTempResponseUnit> IManualTuneThermalsReaderQstFanController.TemperatureResponseUnits
            {
                get
                {
                    Dictionary<TempUsagesSensors, IManualTuneThermalsReaderQstTempResponseUnit> rv = new Dictionary<TempUsagesSensors, IManualTuneThermalsReaderQstTempResponseUnit>(this.TemperatureResponseUnitWeights.Count);
                    foreach (IManualTuneThermalsReaderQstTempResponseUnit tru in this.TemperatureResponseUnitWeights.Keys)
                    {
                        rv.Add(tru.Usage.Value, tru);
                    }
                    return rv;
                }
            }

            #endregion

            #region ICloneable Members

            public object Clone()
            {
                QstFanController rv = new QstFanController();

                rv.FanUsages = new List<FanUsages>(this.FanUsages);
                rv.MinDutyCycle = this.MinDutyCycle;
                rv.MaxDutyCycle = this.MaxDutyCycle;
                rv.OffMode = this.OffMode;
                rv.OnDutyCycle = this.OnDutyCycle;
                rv.TemperatureResponseUnitWeights = TypeHelperFunctions.CopyDictionaryCloneableKeysValues<SerializableDictionary<QstTempResponseUnit, ProfileParameter<byte>>, QstTempResponseUnit, ProfileParameter<byte>>(this.TemperatureResponseUnitWeights); 

                return rv;
            }

            #endregion

            #region IParametersCollection Members

            /// <summary>
            /// Lists the four duty cycle parameters, then each weight in the dictionary's
            /// enumeration order. FanUsages are not parameters and are left out.
            /// </summary>
            public ReadOnlyCollection<Intel.GenericParameters.ReadOnly.IParameterReader> GetParameters()
            {
                List<Intel.GenericParameters.ReadOnly.IParameterReader> rv = new List<Intel.GenericParameters.ReadOnly.IParameterReader>();

                rv.Add(this.MinDutyCycle);
                rv.Add(this.MaxDutyCycle);
                rv.Add(this.OffMode);
                rv.Add(this.OnDutyCycle);

                foreach (ProfileParameter<byte> tru in this.TemperatureResponseUnitWeights.Values)
                {
                    rv.Add(tru);
                }

                return rv.AsReadOnly();
            }

            #endregion
        }
        #endregion

        #region HECETAFanController
        /// <summary>
        /// One Heceta fan controller. Its Zones map usages to the same HecetaZone objects the
        /// profile keeps in HecetaZones, so a zone value changed through either path is seen by
        /// both.
        /// </summary>
        [Serializable()]
        public class HecetaFanController : IManualTuneThermalsInputHecetaFanController, IManualTuneInputProperty, 
            IManualTuneReaderProperty, IManualTuneThermalsReaderHecetaFanController, ICloneable
        {
            public ProfileParameter<float> MinDutyCycleAtMinTemp;
			public ProfileParameter<bool> MinDutyCycleOff;
			public ProfileParameter<float> MaxDutyCycle;
			public SerializableDictionary<TempUsagesSensors, HecetaZone> Zones;
            public List<FanUsages> FanUsages;

			#region IManualTuneThermalsInputHecetaFanController Members

            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputHecetaFanController.MinDutyCycleAtMinTemp
            {
                get { return this.MinDutyCycleAtMinTemp; }
            }

            Intel.GenericParameters.Input.IParameterInputDiscrete<bool> IManualTuneThermalsInputHecetaFanController.MinDutyCycleOff
            {
                get { return this.MinDutyCycleOff; }
            }

			Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputHecetaFanController.MaxDutyCycle
            {
                get { return this.MaxDutyCycle; }
            }

			IDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone> IManualTuneThermalsInputHecetaFanController.Zones
            {
                // A fresh dictionary typed to the input interface, built from Zones by
                // CopyDictionaryByRef on each call.
                get { return TypeHelperFunctions.CopyDictionaryByRef<SerializableDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone>, TempUsagesSensors, IManualTuneThermalsInputHecetaZone, HecetaZone>(this.Zones); }
            }

			void IManualTuneThermalsInputHecetaFanController.CopyInputFrom(IManualTuneThermalsReaderHecetaFanController settings, bool require_writable)
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }

			void IManualTuneThermalsInputHecetaFanController.ResetProposedValue(ResetOperations reset_op)
			{
				throw new Exception("The method or operation is intetionally not implemented.");
			}

			#endregion

			#region COPY LOGIC

			/// <summary>
			/// Copies MinDutyCycleAtMinTemp only. The profile-level Heceta copy sets FanUsages and
			/// Zones itself before calling this. settings is read without a null check, so callers
			/// pass a non-null reader.
			/// </summary>
			public void CopyInputFromEx(IManualTuneThermalsReaderHecetaFanController settings, ProfileSource prf_src)
			{
			    ProfileParameter<float>.CopyValueFrom(ref MinDutyCycleAtMinTemp, settings.MinDutyCycleAtMinTemp, prf_src);
			}
			#endregion

			#region IManualTuneThermalsReaderHECETAFanController Members

			ReadOnlyCollection<FanUsages> IManualTuneThermalsReaderHecetaFanController.FanUsages
            {
				get { return this.FanUsages.AsReadOnly(); }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderHecetaFanController.MinDutyCycleAtMinTemp
            {
                get { return this.MinDutyCycleAtMinTemp; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> IManualTuneThermalsReaderHecetaFanController.MinDutyCycleOff
            {
                get { return this.MinDutyCycleOff; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderHecetaFanController.MaxDutyCycle
            {
                get { return this.MaxDutyCycle; }
            }

            IDictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone> IManualTuneThermalsReaderHecetaFanController.Zones
            {
                get { return TypeHelperFunctions.CopyDictionaryByRef<SerializableDictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone>, TempUsagesSensors, IManualTuneThermalsReaderHecetaZone, HecetaZone>(this.Zones); }
            }
			#endregion

			#region ICloneable Members

			object ICloneable.Clone()
			{
				HecetaFanController rv = new HecetaFanController();

				rv.MinDutyCycleAtMinTemp = (ProfileParameter<float>)this.MinDutyCycleAtMinTemp.Clone();
				rv.FanUsages = new List<FanUsages>(this.FanUsages);
				rv.Zones = TypeHelperFunctions.CopyDictionaryCloneableValues<SerializableDictionary<TempUsagesSensors, HecetaZone>, TempUsagesSensors, HecetaZone>(this.Zones);              

				return rv;
			}
			#endregion

			#region IParametersCollection Members

			/// <summary>
			/// Holds the one parameter that the copy fills.
			/// </summary>
			public ReadOnlyCollection<Intel.GenericParameters.ReadOnly.IParameterReader> GetParameters()
			{
				List<Intel.GenericParameters.ReadOnly.IParameterReader> rv = new List<Intel.GenericParameters.ReadOnly.IParameterReader>();

				rv.Add(this.MinDutyCycleAtMinTemp);
			    
				return rv.AsReadOnly();
			}

			#endregion
		}
        #endregion

        #region HECETAZone
        /// <summary>
        /// One Heceta temperature zone. The profile keeps one instance per usage in HecetaZones,
        /// and fan controllers reference those same instances.
        /// </summary>
        [Serializable()]
        public class HecetaZone : IManualTuneThermalsInputHecetaZone, IManualTuneInputProperty, 
            IManualTuneReaderProperty, IManualTuneThermalsReaderHecetaZone, ICloneable
        {
            public ProfileParameter<float> MinTemp;
            public ProfileParameter<float> TempRange;
            public ProfileParameter<float> AllFansOnFullTemp;
            private TempUsagesSensors? m_TempUsage = null;

            #region IManualTuneThermalsInputHecetaZone Members

            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputHecetaZone.MinTemp
            {
                get { return this.MinTemp; }
            }

            Intel.GenericParameters.Input.IParameterInputDiscrete<float> IManualTuneThermalsInputHecetaZone.TempRange
            {
                get { return this.TempRange; }
            }

			Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputHecetaZone.AllFansOnFullTemp
            {
                get { return this.AllFansOnFullTemp; }
            }

            void IManualTuneThermalsInputHecetaZone.CopyInputFrom(IManualTuneThermalsReaderHecetaZone settings, bool require_writable)
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }

            void IManualTuneThermalsInputHecetaZone.ResetProposedValue(ResetOperations reset_op)
            {
                throw new Exception("This method is intentionally not implemented");
            }

            #endregion

            #region COPY LOGIC

            /// <summary>
            /// Copies MinTemp and TempRange by ref with the chosen state. A null reader leaves the
            /// zone unchanged.
            /// </summary>
            public void CopyInputFromEx(IManualTuneThermalsReaderHecetaZone settings, ProfileSource prf_src)
            {
                if (settings == null)
                    return;

                ProfileParameter<float>.CopyValueFrom(ref MinTemp, settings.MinTemp, prf_src);
                ProfileParameter<float>.CopyValueFrom(ref TempRange, settings.TempRange, prf_src);
            }
            #endregion

            #region IManualTuneThermalsReaderHecetaZone

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderHecetaZone.MinTemp
            {
                get { return this.MinTemp; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<float> IManualTuneThermalsReaderHecetaZone.TempRange
            {
                get { return this.TempRange; }
            }

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderHecetaZone.AllFansOnFullTemp
            {
                get { return this.AllFansOnFullTemp; }
            }
            
            TempUsagesSensors IManualTuneThermalsReaderHecetaZone.TempUsage
            {
                get 
                {
                    if (!this.m_TempUsage.HasValue)
                        throw new Exception("This method is intentionally not implemented");
                    return this.m_TempUsage.Value;
                }
            }

            #endregion

            #region ICloneable Members

            object ICloneable.Clone()
            {
                HecetaZone rv = new HecetaZone();

                rv.MinTemp = this.MinTemp;
                rv.TempRange = this.TempRange;

                return rv;
            }
            #endregion

            #region IParametersCollection Members

            /// <summary>
            /// Returns MinTemp and TempRange, the two values the copy fills.
            /// </summary>
            public ReadOnlyCollection<Intel.GenericParameters.ReadOnly.IParameterReader> GetParameters()
            {
                List<Intel.GenericParameters.ReadOnly.IParameterReader> rv = new List<Intel.GenericParameters.ReadOnly.IParameterReader>();

                rv.Add(this.MinTemp);
                rv.Add(this.TempRange);

                return rv.AsReadOnly();
            }

            #endregion
        }
        #endregion

        #region Manual Duty Cycle
        /// <summary>
        /// One manually driven fan controller: a duty cycle and the fans it applies to.
        /// </summary>
        [Serializable()]
        public class ManualFanController : IManualTuneThermalsInputManualDutyCycleFanController, IManualTuneInputProperty, 
            IManualTuneReaderProperty, IManualTuneThermalsReaderManualDutyCycleFanController, ICloneable
        {
            public ProfileParameter<float> DutyCycle;
            public List<FanUsages> FanUsages;

            #region IManualTuneThermalsInputFanController Members

            void IManualTuneThermalsInputManualDutyCycleFanController.ResetProposedValue(ResetOperations reset_op)
            {
                throw new Exception("This method is intentionally not implemented");
            }

            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<float> IManualTuneThermalsInputManualDutyCycleFanController.DutyCycle
            {
                get { return this.DutyCycle; }
            }

            void IManualTuneThermalsInputManualDutyCycleFanController.CopyInputFrom(IManualTuneThermalsReaderManualDutyCycleFanController settings, bool require_writable)
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
            #endregion

            #region IManualTuneThermalsReaderFanController Members

            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<float> IManualTuneThermalsReaderManualDutyCycleFanController.DutyCycle
            {
                get { return this.DutyCycle; }
            }

            /// <summary>
            /// A null FanUsages reads as an empty collection, so matching against this controller
            /// and copying from it still work before the list is set.
            /// </summary>
            ReadOnlyCollection<FanUsages> IManualTuneThermalsReaderManualDutyCycleFanController.FanUsages
            {
                get 
                {
                    if (FanUsages == null)
                        return new ReadOnlyCollection<FanUsages>(new List<FanUsages>());
                    return this.FanUsages.AsReadOnly(); 
                }
            }

            #endregion

            #region ICloneable Members

            /// <summary>
            /// Clones DutyCycle and copies the fan usage list into a new list; both must be
            /// non-null.
            /// </summary>
            public object Clone()
            {
                ManualFanController rv = new ManualFanController();

                rv.DutyCycle = (ProfileParameter<float>)this.DutyCycle.Clone();
                rv.FanUsages = new List<FanUsages>(this.FanUsages.ToArray());
                return rv;
            }

            #endregion

            #region IParametersCollection Members

            /// <summary>
            /// Returns only DutyCycle, since the fan usages are not parameters.
            /// </summary>
            public ReadOnlyCollection<Intel.GenericParameters.ReadOnly.IParameterReader> GetParameters()
            {
                List<Intel.GenericParameters.ReadOnly.IParameterReader> rv = new List<Intel.GenericParameters.ReadOnly.IParameterReader>();

                rv.Add(this.DutyCycle);

                return rv.AsReadOnly();
            }

            #endregion

            /// <summary>
            /// Returns on a null reader and throws ArgumentException when the reader's FanUsages is
            /// null. Otherwise it replaces FanUsages with a copy and copies DutyCycle with the
            /// chosen state.
            /// </summary>
            public void CopyInputFromEx(IManualTuneThermalsReaderManualDutyCycleFanController settings, ProfileSource prf_src)
            {
			    if (settings == null)
				    return;

                if (settings.FanUsages == null)
                    throw new ArgumentException("If settings is non-null, then settings.FanUsages must be non-null.", "settings");

                this.FanUsages = new List<FanUsages>(settings.FanUsages);
                ProfileParameter<float>.CopyValueFrom(ref DutyCycle, settings.DutyCycle, prf_src);
            }
        }
        #endregion

        #region IManualTuneInput Members

        void IManualTuneThermalsInputManualDutyCycle.ResetProposedValue(ResetOperations reset_op)
        {
            throw new Exception("This method is intentionally not implemented");
        }

        ReadOnlyCollection<IManualTuneThermalsInputManualDutyCycleFanController> IManualTuneThermalsInputManualDutyCycle.FanControllers
        {
            // Each call returns a read-only list over the same items, so changes made through
            // these items reach ManualFanControllers.
            get { return new List<IManualTuneThermalsInputManualDutyCycleFanController>(ManualFanControllers.ToArray()).AsReadOnly(); }
        }

        void IManualTuneThermalsInputManualDutyCycle.CopyInputFrom(IManualTuneThermalsReaderManualDutyCycle settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        /// <summary>
        /// Replaces ManualFanControllers with a new list holding one new controller per source
        /// controller, in source order. A null reader leaves the list as it was, and a null
        /// FanControllers collection throws ArgumentException.
        /// </summary>
        public void CopyInputFromEx(IManualTuneThermalsReaderManualDutyCycle settings, ProfileSource prf_src)
        {
		    if (settings == null)
			    return;

            if (settings.FanControllers == null)
                throw new ArgumentException("If settings is non-null, then settings.FanController must be non-null.", "settings");

            this.ManualFanControllers = new List<ManualFanController>(settings.FanControllers.Count);
            foreach (IManualTuneThermalsReaderManualDutyCycleFanController fc_item in settings.FanControllers)
            {
                ManualFanController dest_item = new ManualFanController();

                dest_item.CopyInputFromEx(fc_item, prf_src);

                this.ManualFanControllers.Add(dest_item);
            }
        }

        #endregion

        #region IManualTuneReaderManualDutyCycle Members
        
        /// <summary>
        /// LoadProfile runs this once the file is read, to relink the thermal objects: the Heceta
        /// step first, then QST. The two steps touch separate fields, so their order does not
        /// matter. Skipping either leaves fan controllers holding objects that differ from the
        /// profile-level zones or units.
        /// </summary>
        public void DeserializePostProcess()
        {
            DeserializePostProcessHeceta();
            DeserializePostProcessQst();
        }

        ReadOnlyCollection<IManualTuneThermalsReaderManualDutyCycleFanController> IManualTuneThermalsReaderManualDutyCycle.FanControllers
        {
            get 
            {
                // Needs ManualFanControllers to be non-null. Each call gives a new read-only view
                // over the same controllers.
                return new List<IManualTuneThermalsReaderManualDutyCycleFanController>(ManualFanControllers.ToArray()).AsReadOnly();
            }
        }

        /// <summary>
        /// Returns the first controller whose fan usage collection matches the argument's, as
        /// judged by PerfTuneCopy.CollectionsMatch. Returns null when the list or the argument is
        /// null or when nothing matches.
        /// </summary>
        IManualTuneThermalsReaderManualDutyCycleFanController IManualTuneThermalsReaderManualDutyCycle.GetMatchingFanController(IManualTuneThermalsReaderManualDutyCycleFanController fan_controller)
        {
            if (this.ManualFanControllers != null && fan_controller != null)
            {
                foreach (IManualTuneThermalsReaderManualDutyCycleFanController fanController in this.ManualFanControllers)
                {
                    if (PerfTuneCopy.CollectionsMatch<FanUsages>(fanController.FanUsages, fan_controller.FanUsages))
                        return fanController;
                }
            }
            return null;
        }

        #endregion

        #region IManualTuneReaderHeceta Members

        /// <summary>
        /// After a load, the zone objects in a controller's Zones were read from the file and are
        /// separate from those in HecetaZones. This replaces each of them with the HecetaZones
        /// entry for the same usage, restoring the sharing that the copy sets up. The keys are
        /// collected first so the loop does not walk the live key collection while values are
        /// reassigned. Each key must exist in HecetaZones.
        /// </summary>
        internal void DeserializePostProcessHeceta()
        {
            if (this.HecetaFanControllers != null)
            {
                foreach (HecetaFanController hfc in this.HecetaFanControllers)
                {
                    if (hfc.Zones != null)
                    {
                        List<TempUsagesSensors> keys = new List<TempUsagesSensors>(hfc.Zones.Keys);
                        foreach (TempUsagesSensors tuc in keys)
                        {
                            hfc.Zones[tuc] = this.HecetaZones[tuc];
                        }
                    }
                }
            }
        }

        ReadOnlyCollection<IManualTuneThermalsReaderHecetaFanController> IManualTuneThermalsReaderHeceta.FanControllers
        {
            get 
            {
                // Needs HecetaFanControllers to be non-null. Each call gives a new read-only view
                // over the shared controllers.
                return new List<IManualTuneThermalsReaderHecetaFanController>(HecetaFanControllers.ToArray()).AsReadOnly();
            }
        }

		IDictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone> IManualTuneThermalsReaderHeceta.Zones
        {
            // A fresh dictionary typed to the reader interface, built from HecetaZones on each
            // call.
            get { return TypeHelperFunctions.CopyDictionaryByRef<Dictionary<TempUsagesSensors, IManualTuneThermalsReaderHecetaZone>, TempUsagesSensors, IManualTuneThermalsReaderHecetaZone, HecetaZone>(this.HecetaZones); }
        }

        #endregion

        #region IManualTuneThermalsInputHeceta Members

		void IManualTuneThermalsInputHeceta.ResetProposedValue(ResetOperations reset_op)
		{
			throw new Exception("This method is intentionally not implemented");
		}

        ReadOnlyCollection<IManualTuneThermalsInputHecetaFanController> IManualTuneThermalsInputHeceta.FanControllers
        {
            get { return new List<IManualTuneThermalsInputHecetaFanController>(HecetaFanControllers.ToArray()).AsReadOnly(); }
        }

		IDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone> IManualTuneThermalsInputHeceta.Zones
        {
            get 
            {
				Intel.Utilities.SerializableDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone> rv = TypeHelperFunctions.CopyDictionaryByRef<SerializableDictionary<TempUsagesSensors, IManualTuneThermalsInputHecetaZone>, TempUsagesSensors, IManualTuneThermalsInputHecetaZone, HecetaZone>(this.HecetaZones); 
                return rv;
            }
        }

        void IManualTuneThermalsInputHeceta.CopyInputFrom(IManualTuneThermalsReaderHeceta settings, bool require_writable)
        {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        /// <summary>
        /// Returns on a null reader and requires its FanControllers and Zones. Zones are rebuilt
        /// first, because each controller's Zones is filled by looking up the new HecetaZones by
        /// key, so controller and profile share zone objects. For example, with source zones for
        /// usages A and B and a controller using B, that controller's Zones[B] is the same object
        /// as HecetaZones[B]. A controller usage that is not among the source zones fails that
        /// lookup.
        /// </summary>
        public void CopyInputFromEx(IManualTuneThermalsReaderHeceta settings, ProfileSource prf_src)
        {
		    if (settings == null)
			    return;

            if (settings.FanControllers == null || settings.Zones == null)
                throw new ArgumentException("If settings is non-null, then settings.FanControllers and settings.Zones must be non-null.");

            this.HecetaZones = new SerializableDictionary<TempUsagesSensors, HecetaZone>(settings.Zones.Count);
            foreach (TempUsagesSensors key in settings.Zones.Keys)
            {
                HecetaZone value = new HecetaZone();
				value.CopyInputFromEx(settings.Zones[key], prf_src);
                this.HecetaZones.Add(key, value);
            }

            this.HecetaFanControllers = new List<HecetaFanController>(settings.FanControllers.Count);
            foreach (IManualTuneThermalsReaderHecetaFanController fc_item in settings.FanControllers)
            {
                HecetaFanController fc = new HecetaFanController();

                // FanUsages is copied into a new list, and the controller's Zones are filled with
                // the shared zone objects before its own copy runs.
                fc.FanUsages = new List<FanUsages>(fc_item.FanUsages);
                fc.Zones = new SerializableDictionary<TempUsagesSensors, HecetaZone>(fc_item.Zones.Count);

                foreach (TempUsagesSensors key in fc_item.Zones.Keys)
                {
                    // Looks the key up in the new HecetaZones, so both maps hold one object per
                    // usage.
                    fc.Zones.Add(key, this.HecetaZones[key]);
                }

				// Called after FanUsages and Zones are set, since this copy fills only
				// MinDutyCycleAtMinTemp.
				fc.CopyInputFromEx(fc_item, prf_src);
                this.HecetaFanControllers.Add(fc);
            }
        }

        #endregion
        #region LOAD/SAVE

        /// <summary>
        /// Reads a file written by SaveProfile into this instance. The SystemInfo block must match
        /// the current hardware, or ProfileHardwareChangedException ends the load. Fields absent
        /// from the file keep their values, and lists named in it are cleared and refilled.
        /// DeserializePostProcess then relinks the thermal objects, and the platform flag is
        /// cleared for the next load.
        /// </summary>
        public void LoadProfile(string file_name)
        {
            Stream profileStream = File.OpenRead(file_name);
            // The reader works over the file stream, which is closed once the read finishes.
            XmlTextReader tr = new XmlTextReader(profileStream);
            // With DTD processing prohibited, a document containing a DOCTYPE declaration makes
            // the reader throw XmlException instead of processing it.
            tr.DtdProcessing = DtdProcessing.Prohibit;

            // The owner type string is this class's name, which _GetType resolves in this class's
            // namespace.
            _ReadProfileParameters(tr, this, this.GetType().Name);
            profileStream.Close();
            DeserializePostProcess();
            m_platformValidated = false;
        }

        /// <summary>
        /// Writes the root element named after the runtime type, then the SystemInfo block, then
        /// the public fields. SystemInfo must come first, because the loader ignores parameter
        /// elements until it has validated that block. XmlTextWriter given a file name creates or
        /// overwrites the file, here in UTF-8.
        /// </summary>
        public void SaveProfile(string file_name)
        {
            XmlTextWriter writer = new XmlTextWriter(file_name, System.Text.Encoding.UTF8);
            writer.Formatting = System.Xml.Formatting.Indented;

            // START ManualTuneProfile
            writer.WriteStartElement(this.GetType().Name);

            // SystemInfo first, then the fields.
            _WriteSystemInfo(writer);
            _WriteProfileParameters(writer, this);

            // END ManualTuneProfile
            writer.WriteEndElement();
            writer.Close();
        }

        /// <summary>
        /// Walks the elements under the current one, applies each to owner, and returns owner.
        /// groupCount starts at one for the enclosing element and drops by one at each end tag, so
        /// the loop stops at that element's end tag. Leaf handlers read past their own end tags, so
        /// those tags are never counted. Elements are told apart by name: SystemInfo,
        /// ProfileParameter, SerializableDictionary, List, and any other name, which is taken as a
        /// nested class whose field is named by the Name attribute.
        /// </summary>
        private object _ReadProfileParameters(XmlTextReader profileReader, object owner, string ownerType)
        {
            object[] parameters;
            BindingFlags bflags;
            Type type;
            int groupCount = 1;

            // Read returns false at the end of the document, which also ends the loop.
            while (groupCount > 0 && profileReader.Read())
            {
                switch (profileReader.NodeType)
                {
                    case XmlNodeType.Element:
                        //  Member variables of CLR classes are always placed in Element XML blocks
                        if (profileReader.LocalName == "SystemInfo")
                        {
                            // Counted because _ValidatePlatform stops inside SystemInfo, and this
                            // loop later sees its end tag.
                            groupCount++;
                            m_platformValidated = _ValidatePlatform(profileReader);
                            // If the platform info isn't the same, then throw an exception..
                            if (!m_platformValidated)
                                throw new ProfileHardwareChangedException("The system hardware has changed since the profile was originally saved!");
                        }
                        else if (m_platformValidated && profileReader.LocalName == typeof(ProfileParameter).Name)
                        {
                            // The parameter's Name attribute names the owner's field to set. The
                            // handler reads through the element's end tag.
                            _ApplyProfileParameter(profileReader, owner, ownerType, profileReader.GetAttribute("Name"), profileReader.LocalName);
                        }
                        else if (m_platformValidated && profileReader.LocalName == typeof(SerializableDictionary<,>).Name.Split(GENERIC_SEPARATOR)[0])
                        {
                            // An empty one is written without an end tag and holds nothing to read.
                            if (!profileReader.IsEmptyElement)
                                _ApplySerializeableDictionary(profileReader, owner, ownerType,  profileReader.GetAttribute("Name"), profileReader.LocalName);
                        }
                        else if (m_platformValidated && profileReader.LocalName == typeof(List<>).Name.Split(GENERIC_SEPARATOR)[0])
                        {
                            if (!profileReader.IsEmptyElement)
                                _ApplyList(profileReader, owner, ownerType, profileReader.GetAttribute("Name"), profileReader.LocalName);
                        }
                        //  There are some top-level elements that aren't CLR classes: we want to ignore those.
                        else if (m_platformValidated && profileReader.LocalName != this.GetType().Name)
                        {
                            // Resolves the owner's type from its name string, then reads the named
                            // public field with InvokeMember so that an existing object is filled
                            // in place.
                            type = _GetType(ownerType);
                            parameters = new object[] { };
                            bflags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField;
                           
							//  childParam is the value within that member (field).
							//  We recursively add values to the childParam, then set the client's value.
							object childParam;
							string parameterName = profileReader.GetAttribute("Name");

							childParam = type.InvokeMember(
								parameterName,
								bflags,
								null,
                                owner,
                                parameters);
                            // When the field is empty, a new object of the element's type is made.
                            // The element name must resolve through _GetType, and the type needs a
                            // public parameterless constructor.
                            if (childParam == null)
                                childParam = Activator.CreateInstance(_GetType(profileReader.LocalName));
                            
                            // Recurses with the element name as the owner type, so the child's own
                            // fields are resolved against that type.
                            childParam = _ReadProfileParameters(profileReader, childParam, profileReader.LocalName);

							parameters = new object[] { childParam };
							bflags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetField;
							// Writes the object back to the field, which matters when it was newly
							// created above.
							type.InvokeMember(
								parameterName,
                                bflags,
                                null,
                                owner,
                                parameters);
                            groupCount++;
                        } // Else, we don't handle it
						break;
                    // Whitespace and text nodes fall through the switch untouched; only end tags
                    // change the count.
                    case XmlNodeType.EndElement:
                        groupCount--;
                        break;
                }
            }
            return owner;
        }

        /// <summary>
        /// Assigns parameter to the public instance field parameterName of owner. The owner's type
        /// comes from the ownerType string, so that string must name the owner's actual type.
        /// </summary>
        private void _SetFieldValue(object owner, string ownerType, object parameter, string parameterName)
        {
            Type type;
            BindingFlags bflags;
            object[] parameters = new object[] { parameter };

            type = _GetType(ownerType);

            bflags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetField;
            type.InvokeMember(
                parameterName,
                bflags,
                null,
                owner,
                parameters);

        }

        /// <summary>
        /// Compares the four elements after SystemInfo, in the order _WriteSystemInfo writes them,
        /// against PlatformDetection's current strings. Returns true only when none of the compared
        /// strings differ and no exception occurred. Any exception while reading yields false,
        /// which the caller turns into ProfileHardwareChangedException. For example, a file saved
        /// on the same machine gives four equal strings and true, while a changed memory string
        /// gives false.
        /// </summary>
        private bool _ValidatePlatform(XmlTextReader profileReader)
        {
            bool rv = false;
            bool flag = false;

            try
            {
                // Skips whitespace and other nodes up to the next element start.
                do
                    profileReader.Read();
                while (profileReader.NodeType != XmlNodeType.Element);
                string dataString;

                if (profileReader.LocalName == "CpuData")
                {
                    // Reading the content moves the reader past the element's end tag, so the next
                    // skip loop starts after it.
                    dataString = profileReader.ReadElementContentAsString();
                    if (dataString != PlatformDetection.GetCpuString())
                        flag = true;
                }

                do
                    profileReader.Read();
                while (profileReader.NodeType != XmlNodeType.Element);
                if (profileReader.LocalName == "PlatformData")
                {
                    dataString = profileReader.ReadElementContentAsString();
                    if (dataString != PlatformDetection.GetPlatformString())
                        flag = true;
                }

                do
                    profileReader.Read();
                while (profileReader.NodeType != XmlNodeType.Element);
                if (profileReader.LocalName == "MotherboardData")
                {
                    dataString = profileReader.ReadElementContentAsString();
                    if (dataString != PlatformDetection.GetMotherboardString())
                        flag = true;
                }

                do
                    profileReader.Read();
                while (profileReader.NodeType != XmlNodeType.Element);
                if (profileReader.LocalName == "MemoryData")
                {
                    dataString = profileReader.ReadElementContentAsString();
                    if (dataString != PlatformDetection.GetMemoryString())
                        flag = true;
                }

                if (!flag)
                    rv = true;
            }
            catch
            {
                //  No need to print/log an error for this
            }

            return rv;
        }

        /// <summary>
        /// Builds one ProfileParameter from an element written by _WriteProfileEntry and returns
        /// it. The GenericType attribute picks the type argument, the element text is parsed to
        /// that type and stored through the Value property, and when parameterName is given the
        /// result is assigned to that field of owner. For example, an element with GenericType
        /// Single, Name CpuVoltage and text 1.25 becomes a ProfileParameter&lt;Single&gt; holding
        /// 1.25f, assigned to CpuVoltage.
        /// </summary>
        private object _ApplyProfileParameter(XmlTextReader profileReader, object owner, string ownerType, string parameterName, string parameterType)
        {
            object param = null;
            object paramValue = null;
            string paramValueString;
            string genType = null;
            string parameterClassType;
            object[] parameters;
            BindingFlags bflags;
            Type classType;
            Type genTypeObj = null;
            Type[] genTypes = null;

            parameterClassType = profileReader.Name;
            if (profileReader.HasAttributes)
            {
                genType = profileReader.GetAttribute("GenericType");
                if (genType != null)
                {
                    // Appending `1 turns the element name into the CLR name of the one-argument
                    // generic type, which _GetType can resolve.
                    parameterClassType += "`1";
                    genTypeObj = _GetType(genType);
                    genTypes = new Type[] { genTypeObj };
                }
            }
            
            classType = _GetType(parameterClassType);
            if (genTypes != null)
                classType = classType.MakeGenericType (genTypes);
            param = Activator.CreateInstance(classType);

            // Reading the content consumes the element's end tag, so the calling loop never counts
            // it.
            paramValueString = profileReader.ReadElementContentAsString();

            // Enums are tested before other value types because an enum is also a value type, and
            // Convert.ChangeType cannot turn a string into an enum; Enum.Parse reads a member
            // name.
            if (genTypeObj.IsEnum)
            {
                paramValue = Enum.Parse(genTypeObj, paramValueString);
            }
            else if (genTypeObj.IsValueType)
            {
                // Other value types such as Single, Int32, Boolean and Byte are converted from the
                // text with Convert.ChangeType.
                paramValue = Convert.ChangeType(paramValueString, genTypeObj);
            }
            else
            {
                throw new Exception("Unexpected type encountered within ProfileParameter parsing");
            }

            parameters = new object[] { paramValue };
            // Value is set as a property, not a field.
            bflags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty;
            classType.InvokeMember(
                "Value",
                bflags,
                null,
                param,
                parameters);
            
            if (parameterName != null) 
            {
                // A null name, as the dictionary reader passes, returns the parameter without
                // assigning any field.
                _SetFieldValue(owner, ownerType, param, parameterName);
            }

            return param;
        }

        /// <summary>
        /// Reads a SerializableDictionary element into the owner's field and returns it. Each child
        /// element is a key, named by the key type, with the key text in its Key attribute. Each
        /// grandchild is the value: either a ProfileParameter or a class marked with a Value
        /// attribute of Class. When the field already holds a dictionary, entries are added to it;
        /// otherwise one is created from the first entry's key and value types.
        /// </summary>
        private object _ApplySerializeableDictionary(XmlTextReader profileReader, object owner, string ownerType, 
            string parameterName, string parameterType)
        {
            object sdict = null;
            object sdictKey = null;
            object sdictKeyValue = null;
            string sdictKeyString, sdictKeyValueString, valueClassString, openString = "";              
            object[] parameters;
            BindingFlags bflags;
			Type type = null, u1Type = null;
            Type u2Type = null;
            Type[] genTypes = null;
            bool foundLevel2 = false;

            type = _GetType(ownerType);        
            
            parameters = new object[] { };           
            bflags = BindingFlags.Instance | BindingFlags.Public | System.Reflection.BindingFlags.GetField;
            sdict = type.InvokeMember(
                parameterName,
                bflags,
                null,
                owner,
                parameters);
            
            // An existing dictionary supplies the type used for the reflective Add calls.
            if (sdict != null)
                type = sdict.GetType();

            //  This should be a SerializableDictionary<K, V>

            int groupCount = 1;

            // Keeps the element name so that a closed dictionary type can be formed as
            // SerializableDictionary`2 if none exists yet.
            openString = profileReader.Name;
            // groupCount starts at one for the dictionary element. Depth two is a key and depth
            // three a value, and the loop stops at the dictionary's own end tag.
            while (groupCount != 0 && profileReader.Read())
            {
                switch (profileReader.NodeType)
                {
                    case XmlNodeType.Element:
                        groupCount++;
                        if (groupCount == 2)
                        {
                            sdictKeyString = profileReader.LocalName;
                            u1Type = _GetType(sdictKeyString);
                            // The key type needs a public parameterless constructor here, even
                            // when the key is then parsed from text.
                            sdictKey = Activator.CreateInstance(u1Type);

                            sdictKeyValueString = profileReader.GetAttribute("Key");
                            if (sdictKeyValueString == "Class")
                            {
                                _ReadProfileParameters(profileReader, sdictKey, sdictKeyValueString);
                            }
                            else if (u1Type.IsEnum)
                            {
                                // Enum keys are parsed by member name; other value types are
                                // converted from text.
                                sdictKey = Enum.Parse(u1Type, sdictKeyValueString);
                            }
                            else if (u1Type.IsValueType)
                            {
                                sdictKey = Convert.ChangeType(sdictKeyValueString, u1Type);
                            }
                            else if (u1Type == typeof(QstTempResponseUnit))
                            {
                                // A QST weight's key holds only its usage, until
                                // DeserializePostProcessQst joins it to the TempResponseUnits entry.
                                ((QstTempResponseUnit)sdictKey).Usage = new ProfileParameter<TempUsagesSensors>((TempUsagesSensors)Enum.Parse(typeof(TempUsagesSensors), sdictKeyValueString));
                            }
                            else
                            {
                                throw new Exception("Unexpected type encountered within SerializableDictionary Key parsing");
                            }
                        }
                        else if (groupCount == 3)
                        {
                            //  We didn't go through the trouble of finding the type, and storing it
                            //  locally, since this is an "immediate" nesting - we know exactly what
                            //  it should be.  However, when we are generalizing, it will need to be dynamic.

                            //  At the moment, therefore, I'm testing for the types we know:  this is at best inefficient and 
                            //  more likely to cause issues down the road.

                            valueClassString = profileReader.Name;

                            // A ProfileParameter value is parsed with no field name, so it is only
                            // returned. Its content read consumes its end tag, so groupCount is
                            // lowered here to balance the increment made for its start tag. For a
                            // weight entry from a file, the key is a unit holding only its usage
                            // and the value is a ProfileParameter<Byte>.
                            if (valueClassString == typeof(ProfileParameter<>).Name.Split (GENERIC_SEPARATOR)[0])
                            {
                                //  ProfileParameter<T>
                                string genericTypeName = profileReader.GetAttribute("GenericType");
                                sdictKeyValue = _ApplyProfileParameter(profileReader, sdictKeyValue, valueClassString, null, genericTypeName);
                                valueClassString += "`1";
                                u2Type = _GetType(valueClassString);
                                genTypes = new Type[] { _GetType(genericTypeName) };
                                u2Type = u2Type.MakeGenericType (genTypes);
                                groupCount--;
                            }
                            else if (profileReader.GetAttribute("Value") == "Class")
                            {
                                // A class value is read recursively, which also consumes its end
                                // tag; hence the same decrement.
                                u2Type = _GetType(valueClassString);
                                sdictKeyValue = Activator.CreateInstance(u2Type);
                                sdictKeyValue = _ReadProfileParameters(profileReader, sdictKeyValue, profileReader.Name);
                                groupCount--;
                            }

                            // With no existing dictionary, the first entry fixes the closed type
                            // from its key and value types, so every later entry must match them.
                            if (!foundLevel2 && sdict == null)
                            {
                                openString += "`2";
                                type = _GetType(openString);
                                genTypes = new Type[] { u1Type, u2Type };
                                type = type.MakeGenericType(genTypes);
                                sdict = Activator.CreateInstance(type);
                            }
                            foundLevel2 = true;

                            parameters = new object[] { sdictKey, sdictKeyValue };
                            bflags = BindingFlags.Instance | BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod;
                            // Add is called by reflection because the dictionary's type arguments
                            // are known only at run time.
                            type.InvokeMember(
                                "Add",
                                bflags,
                                null,
                                sdict,
                                parameters);
                        }
						break;
                    case XmlNodeType.EndElement:
                        //  This also exists so we know when we should stop retrieving values
                        groupCount--;
                        break;
                }
                
            }

            // Assigns the dictionary to the owner's field, which covers a dictionary created here.
            if (parameterName != null)
            {
                _SetFieldValue(owner, ownerType, sdict, parameterName);
            }
            
            return sdict;
        }

        /// <summary>
        /// Reads a List element into the owner's field and returns it. Each Entry child carries an
        /// Index attribute and starts a fresh element object. The elements that follow fill that
        /// object's fields or, for an enum list, give its value. List.Insert throws
        /// ArgumentOutOfRangeException for an index past the count, so entries must arrive in order
        /// 0, 1, 2 and so on, as the saver writes them.
        /// </summary>
        private object _ApplyList(XmlTextReader profileReader, object owner, string ownerType,
            string parameterName, string parameterTypeString)
        {
            object param = null;
            object childParam = null;
            object classParam = null;
		    string paramValueString = null;

		    string typeString = "";

            //  Slightly bad use of notation - this is liked to the ManualTuneProfile's members, not to the top
            //  level members, which is weird.
            typeString = profileReader.Name + "`1";

            Type type;
            Type elementType = null;
            Type classType;
		    string groupTypeString;
		    object[] parameters;
		    BindingFlags bflags;

            type = _GetType(ownerType);
            parameters = new object[] { };
            bflags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField;
            param = type.InvokeMember(
                parameterName,
                bflags,
                null,
                owner,
                parameters);
		    if (param != null)
            {
                // An existing list fixes the element type from its own generic argument.
                type = param.GetType();
                elementType = type.GetGenericArguments()[0];
                paramValueString = profileReader.GetAttribute("GenericType");
                // The loaded entries replace what the list held.
                ((System.Collections.IList)param).Clear();
            }
            else
            {
                // Without an existing list, the element type comes from the GenericType attribute,
                // and a List`1 over that type is created.
                type = _GetType(typeString);
                paramValueString = profileReader.GetAttribute("GenericType");
                elementType = _GetType(paramValueString);
                Type[] tyArr = new Type[] { elementType };
                type = type.MakeGenericType(tyArr);

                param = Activator.CreateInstance(type);
            }

            object[] methodParams;
            int idx = 0;
            int groupCount = 1;
            // groupCount starts at one for the List element and counts nested starts and ends, so
            // the loop stops at the List's own end tag.
            while (groupCount != 0 && profileReader.Read())
            {
                switch (profileReader.NodeType)
                {
                    case XmlNodeType.Element:
                        groupCount++;
                        // The start of an Entry inserts the previous element. With two entries,
                        // the start of the second inserts the first at index 0, and the end of the
                        // loop inserts the second at index 1.
                        if (profileReader.LocalName == "Entry")
                        {
                            if (childParam != null)
                            {
							    // defining parameters
                                methodParams = new object[] { idx, childParam };
                                bflags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod;
							    type.InvokeMember("Insert",
								    bflags,
								    null,
                                    param,
								    methodParams);
                            }

                            idx = Convert.ToInt32(profileReader.GetAttribute("Index"));

                            // A new element per entry; for an enum list this is a placeholder that
                            // the parsed value replaces.
                            childParam = Activator.CreateInstance(elementType);
                        }
                        else
                        {
                            groupTypeString = profileReader.Name;

                            typeString = profileReader.GetAttribute("Name");
                            // In an enum list the element text is the member name. The content
                            // read consumes the end tag, so groupCount is lowered to balance its
                            // start.
                            if (elementType.IsEnum)
                            {
                                childParam = Enum.Parse(elementType, profileReader.ReadElementContentAsString());
                                groupCount--;
                            }
                            else if (groupTypeString == typeof(ProfileParameter<>).Name.Split (GENERIC_SEPARATOR)[0])
                            {
                                // Handles a ProfileParameter field of the current element. The
                                // list's GenericType string is passed as the owner type so
                                // _SetFieldValue resolves the element's class, and the Name
                                // attribute names the field.
                                _ApplyProfileParameter(profileReader, childParam, paramValueString, typeString, groupTypeString);
                                groupCount--;
                            }
                            else if (groupTypeString == typeof(SerializableDictionary<,>).Name.Split (GENERIC_SEPARATOR)[0])
                            {
                                // Nested dictionaries and lists inside an element are read into
                                // the current element. Empty ones are skipped, since they have no
                                // end tag. In either case the decrement balances the start tag
                                // counted above.
                                if (!profileReader.IsEmptyElement)
                                    _ApplySerializeableDictionary(profileReader, childParam, paramValueString, typeString, groupTypeString);
                                groupCount--;
                            }
                            else if (groupTypeString == typeof(List<>).Name.Split (GENERIC_SEPARATOR)[0])
                            {
                                if (!profileReader.IsEmptyElement)
                                    _ApplyList(profileReader, childParam, paramValueString, typeString, groupTypeString);
                                groupCount--;
                            }
                            else if (groupTypeString == "Class")
                            {
                                classType = _GetType(groupTypeString);
                                classParam = Activator.CreateInstance(classType);
                                classParam = _ReadProfileParameters(profileReader, classParam, groupTypeString);
                                methodParams = new object[]{classParam};
                                bflags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetField;
                                elementType.InvokeMember(

                                    typeString,
                                    bflags,
                                    null,
                                    childParam,
                                    methodParams);
                            }

                        }
						break;
                    case XmlNodeType.EndElement:
                        groupCount--;
                        break;
                }
            }
            // Inserts the last element, which no following Entry start has inserted.
            if (childParam != null)
            {
		        methodParams = new object[] { idx, childParam };

		        bflags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod;
		        type.InvokeMember("Insert",
			        bflags,
			        null,
                    param,
			        methodParams);
            }

            // Assigns the list to the owner's field, which covers a list created here.
            if (parameterName != null)
            {
                _SetFieldValue(owner, ownerType, param, parameterName);
            }
            
            return param;
        }

        /// <summary>
        /// Writes the four hardware description strings in the order _ValidatePlatform expects. The
        /// Indentation changes here and in the other writer helpers only change how many indent
        /// characters each nesting level gets. The loader ignores whitespace nodes, so these
        /// changes do not affect reading.
        /// </summary>
        private void _WriteSystemInfo(XmlTextWriter profileWriter)
        {
            profileWriter.Indentation += 1;

            profileWriter.WriteStartElement("SystemInfo");
            profileWriter.Indentation += 1;
            profileWriter.WriteStartElement("CpuData");
            profileWriter.WriteValue(Utilities.PlatformDetection.GetCpuString());
            profileWriter.WriteEndElement();

            profileWriter.WriteStartElement("PlatformData");
            profileWriter.WriteValue(Utilities.PlatformDetection.GetPlatformString());
            profileWriter.WriteEndElement();

            profileWriter.WriteStartElement("MotherboardData");
            profileWriter.WriteValue(Utilities.PlatformDetection.GetMotherboardString());
            profileWriter.WriteEndElement();

            profileWriter.WriteStartElement("MemoryData");
            profileWriter.WriteValue(Utilities.PlatformDetection.GetMemoryString());
            profileWriter.WriteEndElement();

            profileWriter.Indentation -= 1;
            profileWriter.WriteEndElement();
            profileWriter.Indentation -= 1;
        }

        /// <summary>
        /// Writes each public field of parseItem through _HandleSingleProfileEntry. Private fields,
        /// such as the summary values, are never saved. Items inside lists and dictionaries come
        /// back here for their own fields.
        /// </summary>
        private void _WriteProfileParameters(XmlTextWriter profileWriter, Object parseItem)
        {
            Type type = parseItem.GetType();
            FieldInfo[] fields = type.GetFields();

            foreach (FieldInfo field in fields)
            {
                if (field != null)
                {
                    _HandleSingleProfileEntry(profileWriter, parseItem, field);
                }
            }
        }

        /// <summary>
        /// Writes one field according to its type. A ProfileParameter becomes a leaf element, a
        /// collection goes through one of the list or dictionary branches, and another class with
        /// parameter fields becomes a nested element. Null fields are skipped, so loading that file
        /// leaves such a field untouched. Fields of other kinds, such as plain values, are not
        /// written.
        /// </summary>
        private void _HandleSingleProfileEntry(XmlTextWriter profileWriter, object parseItem, FieldInfo field)      
        {            
            List<string> interfaceList = new List<string>();            
            string paramTypeNameString = null;
            string genConversion = null;
            bool recurse = false;
            bool genIt = false;
            bool foundGenIt = false;
            Type[] genTypes;

            // valueObject is the field's current value; when it is null, nothing is written.
            object valueObject = field.GetValue(parseItem);
            if (valueObject == null)
            {
                //  Note:  If we're going to add a default-no save variable, then it's here
                return;
            }

            // Interface names are collected so the collection test below can match ICollection`1
            // by name.
            Type[] interfaces = field.FieldType.GetInterfaces();

            interfaceList.Clear();
            foreach (Type itemType in interfaces)
            {
                interfaceList.Add(itemType.Name);
            }

            // A closed generic type's Name, such as ProfileParameter`1 for
            // ProfileParameter<float>, is the same as the open type's Name, so every
            // ProfileParameter<T> field lands here. For CpuVoltage this writes a ProfileParameter
            // element with GenericType Single and Name CpuVoltage. The element text is the
            // parameter object's ToString(), which the loader parses as the value, so that string
            // must be the bare value.
            if (field.FieldType.Name == typeof(ProfileParameter<>).Name)
            {
                genTypes = field.FieldType.GetGenericArguments();
                paramTypeNameString = typeof(ProfileParameter<>).Name.Split (GENERIC_SEPARATOR)[0];
                _WriteProfileEntry(profileWriter, paramTypeNameString, valueObject, recurse, field.Name, genTypes[0].Name);

            }
            else if (field.FieldType.Name == typeof(ProfileParameter).Name)
            {
                // A non-generic ProfileParameter is written without a GenericType attribute.
                _WriteProfileEntry(profileWriter, typeof(ProfileParameter).Name, valueObject, recurse, field.Name, null);
            }
            else if (interfaceList.Contains(typeof(ICollection<>).Name))
            {
                genTypes = field.FieldType.GetGenericArguments();
                foreach (Type type in genTypes)
                {
                    recurse = _CheckForRelevantClass(type);
                    if (recurse)
                    {
                        paramTypeNameString = type.Name;
                        break;
                    }
                }
                if (!recurse)
                {
                    foreach (Type type in genTypes)
                    {
                        genIt = _CheckForRelevantFields(type);
                        if (genIt)
                        {
                            paramTypeNameString = type.Name;
                            break;
                        }
                    }
                }
                if (!recurse && !genIt)
                {
                    foreach (Type type in genTypes)
                    {
                        if (type.IsEnum)
                        {
                            foundGenIt = true;
                            paramTypeNameString = type.Name;
                            break;
                        }
                    }
                }
                
                if (genIt && genTypes.Length == 1 && valueObject.GetType().Name == typeof(List<>).Name)
                {
                    if (genTypes[0].Name == typeof(ProfileParameter).Name)
                    {

                        List<ProfileParameter> head;
                        head = (List<ProfileParameter>)(valueObject);
                        paramTypeNameString = head.GetType().Name.Split(GENERIC_SEPARATOR)[0];

                        profileWriter.WriteAttributeString("GenericType", typeof(ProfileParameter).Name);
                        if (head[0] is ProfileParameter<int>)
                        {
                            genConversion = typeof(int).Name.ToString ();
                        }
                        else if (head[0] is ProfileParameter<bool>)
                        {
                            genConversion = typeof(bool).Name.ToString ();
                        }
                        else if (head[0] is ProfileParameter<float>)
                        {
                            genConversion = typeof(float).Name.ToString ();
                        }
                        else
                        {
                            genConversion = null;
                        }

                        int count = 0;
                        foreach (ProfileParameter p in head)
                        {
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement("Entry");
                            profileWriter.WriteElementString("Index", count.ToString());
                            _WriteProfileEntry(profileWriter, paramTypeNameString, valueObject, 
                                false, "Value", genConversion);
                            profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                            count++;
                        }
                    }
                    else if (genTypes[0].Name == typeof(FanUsages).Name)
                    {
                        List<FanUsages> head;
                        head = (List<FanUsages>)(valueObject);
                        paramTypeNameString = head.GetType().Name.Split(GENERIC_SEPARATOR)[0];

                        profileWriter.WriteAttributeString("GenericType", typeof (FanUsages).Name);
                        int count = 0;
                        foreach (FanUsages p in head)
                        {
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement("Entry");
                            profileWriter.WriteElementString("Index", count.ToString());
                            _WriteProfileEntry(profileWriter, typeof(FanUsages).Name, 
                                valueObject, false, "Value", null);
                            profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                            count++;
                        }
                    }
                }
                else if (recurse && genTypes.Length == 1 && valueObject.GetType().Name == typeof(List<>).Name)
                {
                    int count = 0;
                    if (genTypes[0].Name == typeof(HecetaFanController).Name)
                    {                        
                        List<HecetaFanController> fcList;
						fcList = (List<HecetaFanController>)(valueObject);
                        paramTypeNameString = fcList.GetType().Name.Split(GENERIC_SEPARATOR)[0];
                        profileWriter.Indentation += 1;
                        profileWriter.WriteStartElement(paramTypeNameString);
                        profileWriter.WriteAttributeString("GenericType", fcList.GetType().GetGenericArguments()[0].Name);
                        profileWriter.WriteAttributeString("Name", field.Name);                        
                        foreach (HecetaFanController head in fcList)
                        {
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement("Entry");
                            profileWriter.WriteAttributeString("Index", count.ToString());                                               
                            _WriteProfileParameters(profileWriter, head);
                            profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                            count++;
                        }
                        profileWriter.WriteEndElement();
                        profileWriter.Indentation -= 1;
                        return;
                    }
                    else if (genTypes[0].Name == typeof(HecetaZone).Name)
                    {                        
                        List<HecetaZone> hzList;
						hzList = (List<HecetaZone>)(valueObject);
                        paramTypeNameString = hzList.GetType().Name.Split(GENERIC_SEPARATOR)[0];
                        profileWriter.Indentation += 1;
                        profileWriter.WriteStartElement(paramTypeNameString);
                        profileWriter.WriteAttributeString("GenericType", hzList.GetType().GetGenericArguments()[0].Name);
                        profileWriter.WriteAttributeString("Name", field.Name);
                        foreach (HecetaZone head in hzList)
                        {                            
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement("Entry");
                            profileWriter.WriteAttributeString("Index", count.ToString());                                              
							_WriteProfileParameters(profileWriter, head);
							profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                            count++;
                        }
                        profileWriter.WriteEndElement();
                        profileWriter.Indentation -= 1;
                        return;
                    }
                    else if (genTypes[0].Name == typeof(ManualFanController).Name)
                    {                        
                        List<ManualFanController> mfcList;
						mfcList = (List<ManualFanController>)(valueObject);
                        paramTypeNameString = mfcList.GetType().Name.Split(GENERIC_SEPARATOR)[0];
                        profileWriter.Indentation += 1;
                        profileWriter.WriteStartElement(paramTypeNameString);
                        profileWriter.WriteAttributeString("GenericType", mfcList.GetType().GetGenericArguments()[0].Name);
                        profileWriter.WriteAttributeString("Name", field.Name);
                        foreach (ManualFanController head in mfcList)
                        {                            
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement("Entry");
                            profileWriter.WriteAttributeString("Index", count.ToString());                                              
							_WriteProfileParameters(profileWriter, head);
							profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                            count++;
                        }
                        profileWriter.WriteEndElement();
                        profileWriter.Indentation -= 1;
                        return;
                    }
                    else if (genTypes[0].Name == typeof(QstFanController).Name)
                    {                        
                        List<QstFanController> qfcList;
						qfcList = (List<QstFanController>)(valueObject);
                        paramTypeNameString = qfcList.GetType().Name.Split(GENERIC_SEPARATOR)[0];
                        profileWriter.Indentation += 1;
                        profileWriter.WriteStartElement(paramTypeNameString);
                        profileWriter.WriteAttributeString("GenericType", qfcList.GetType().GetGenericArguments()[0].Name);
                        profileWriter.WriteAttributeString("Name", field.Name);
                        foreach (QstFanController head in qfcList)
                        {                            
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement("Entry");
                            profileWriter.WriteAttributeString("Index", count.ToString());                                               
							_WriteProfileParameters(profileWriter, head);
							profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                            count++;
                        }
                        profileWriter.WriteEndElement();
                        profileWriter.Indentation -= 1;
                        return;
                    }
                    else if (genTypes[0].Name == typeof(QstTempResponseUnit).Name)
                    {                        
                        List<QstTempResponseUnit> qtruList;
						qtruList = (List<QstTempResponseUnit>)(valueObject);
                        paramTypeNameString = qtruList.GetType().Name.Split(GENERIC_SEPARATOR)[0];
                        profileWriter.Indentation += 1;
                        profileWriter.WriteStartElement(paramTypeNameString);
                        profileWriter.WriteAttributeString("GenericType", qtruList.GetType().GetGenericArguments()[0].Name);
                        profileWriter.WriteAttributeString("Name", field.Name);
                        foreach (QstTempResponseUnit head in qtruList)
                        {                            
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement("Entry");
                            profileWriter.WriteAttributeString("Index", count.ToString());                                               
							_WriteProfileParameters(profileWriter, head);
							profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                            count++;
                        }
                        profileWriter.WriteEndElement();
                        profileWriter.Indentation -= 1;
                        return;
                    }
                }
                else if ((genIt || recurse) && genTypes.Length == 2 && valueObject.GetType().Name == typeof(SerializableDictionary<,>).Name)
                {
                    profileWriter.Indentation += 1;
                    profileWriter.WriteStartElement(valueObject.GetType().Name.Split(GENERIC_SEPARATOR)[0]);
                    profileWriter.WriteAttributeString("Name", field.Name);

                    if (valueObject is SerializableDictionary<QstTempResponseUnit, ProfileParameter<byte>>)
                    {
                        SerializableDictionary<QstTempResponseUnit, ProfileParameter<byte>> dict =
                            (SerializableDictionary<QstTempResponseUnit, ProfileParameter<byte>>)(valueObject);
                        foreach (QstTempResponseUnit q in dict.Keys)
                        {
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement(q.GetType().Name);
                            // A weight's key is written as its usage; DeserializePostProcessQst
                            // joins it to the TempResponseUnits entry of that usage.
                            profileWriter.WriteAttributeString("Key", q.Usage.Value.ToString());

                            // The weights are ProfileParameter<byte>, so their generic type is Byte.
                            paramTypeNameString = dict[q].GetType().Name.Split (GENERIC_SEPARATOR)[0];
                            _WriteProfileEntry(profileWriter, paramTypeNameString, dict[q].Value.ToString(),
                                false, "Value", typeof(byte).Name);
                            profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                        }
                        
                    }
                    else if (valueObject is SerializableDictionary<TempUsagesSensors, HecetaZone>)
                    {
                        SerializableDictionary<TempUsagesSensors, HecetaZone> dict =
                            (SerializableDictionary<TempUsagesSensors, HecetaZone>)(valueObject);
                        foreach (TempUsagesSensors q in dict.Keys)
                        {
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement(q.GetType().Name);
                            // The key element carries the usage name. The zone is written as a
                            // nested HecetaZone element marked with a Value attribute of Class,
                            // which sends the loader down its class branch.
                            profileWriter.WriteAttributeString("Key", q.ToString());
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement(dict[q].GetType().Name);
                            profileWriter.WriteAttributeString("Value", "Class");                            
							_WriteProfileParameters(profileWriter, dict[q]);
							profileWriter.WriteEndElement();
                            profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                        }
                    }
                    else if (valueObject is SerializableDictionary<MemoryTimingParameters, ProfileParameter>)
                    {
                        SerializableDictionary<MemoryTimingParameters, ProfileParameter> dict =
                            (SerializableDictionary<MemoryTimingParameters, ProfileParameter>)(valueObject);
                        foreach (MemoryTimingParameters q in dict.Keys)
                        {
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement(q.GetType().Name);
                            profileWriter.WriteAttributeString("Key", q.ToString());

                            // Each timing value's generic type is taken from its runtime type:
                            // Int32, Boolean or Single. Any other ProfileParameter type stops the
                            // save with ApplicationException.
                            paramTypeNameString = dict[q].GetType().Name.Split(GENERIC_SEPARATOR)[0];

                            if (dict[q] is ProfileParameter<int>)
                            {
                                genConversion = typeof(int).Name.ToString ();
                            }
                            else if (dict[q] is ProfileParameter<bool>)
                            {
                                genConversion = typeof(bool).Name.ToString ();
                            }
                            else if (dict[q] is ProfileParameter<float>)
                            {
                                genConversion = typeof(float).Name.ToString ();
                            }
                            else
                            {
                                throw new ApplicationException("New ProfileParameter generic type added to the MemoryTimingProfile class");
                            }
                            // The text written is the parameter's Value.ToString(), which the
                            // loader converts back using the GenericType written beside it.
                            _WriteProfileEntry(profileWriter, paramTypeNameString, dict[q].Value.ToString(),
                                false, "Value", genConversion);
                            profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                        }

                    }
                    profileWriter.WriteEndElement();
                    profileWriter.Indentation -= 1;
                    return;
                }
                else if (foundGenIt && genTypes.Length == 1 && valueObject.GetType().Name == typeof(List<>).Name)
                {
                    // Resolves the enum name picked above back to its Type.
                    Type fType = _GetType (paramTypeNameString);
                    if (fType.Name == typeof(FanUsages).Name)
                    {
                        List<FanUsages> head;
                        head = (List<FanUsages>)(valueObject);
                        int count = 0;

                        paramTypeNameString = head.GetType().Name.Split(GENERIC_SEPARATOR)[0];
                        profileWriter.Indentation += 1;
                        profileWriter.WriteStartElement(paramTypeNameString);

                        profileWriter.WriteAttributeString("GenericType", fType.Name);
                        profileWriter.WriteAttributeString("Name", field.Name);
                        foreach (FanUsages p in head)
                        {
                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement("Entry");
                            profileWriter.WriteAttributeString("Index", count.ToString());

                            profileWriter.Indentation += 1;
                            profileWriter.WriteStartElement(fType.Name);
                            profileWriter.WriteAttributeString("Name", field.Name);
                            profileWriter.WriteValue(p.ToString());
                            profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;

                            profileWriter.WriteEndElement();
                            profileWriter.Indentation -= 1;
                            count++;
                        }
                        profileWriter.WriteEndElement();
                        profileWriter.Indentation -= 1;
                        return;
                    }
                }
            }
            else if (field.FieldType.IsClass)            
            {
                recurse = _CheckForRelevantClass(field.FieldType);
                if (recurse)
                {
                    _WriteProfileEntry(profileWriter, field.FieldType.Name, valueObject, recurse, field.Name, null);
                }
            }
            
            return;
        }

        /// <summary>
        /// Writes one element named paramTypeName with an optional GenericType and a Name attribute
        /// holding paramName, which the loader uses as the field name. The content is either the
        /// fields of value, written recursively, or value.ToString() as text.
        /// </summary>
        private void _WriteProfileEntry(XmlTextWriter profileWriter, string paramTypeName, object value, bool recurse, string paramName, string genericType)
        {
            profileWriter.Indentation += 1;
            profileWriter.WriteStartElement(paramTypeName);
            if (genericType != null)
            {
                profileWriter.WriteAttributeString("GenericType", genericType);
            }
            profileWriter.WriteAttributeString("Name", paramName);

            if (recurse)
            {
                _WriteProfileParameters(profileWriter, value);
            }
            else
            {
                profileWriter.Indentation += 1;
                profileWriter.WriteValue(value.ToString());
                profileWriter.Indentation -= 1;
            }

            profileWriter.WriteEndElement();
            profileWriter.Indentation -= 1;
        }

        /// <summary>
        /// Returns true when any public field of the class is a ProfileParameter, or a
        /// SerializableDictionary with a ProfileParameter type argument. A class whose only
        /// parameters sit inside lists is not counted.
        /// </summary>
        private bool _CheckForRelevantClass(Type classType)
        {
            bool rv = false;
            FieldInfo[] fields = classType.GetFields();

            foreach (FieldInfo field in fields)
            {
                if (_CheckForRelevantFields(field.FieldType))
                {
                    rv = true;
                }
            }
            return rv;
        }

        /// <summary>
        /// Compares type names, so a closed ProfileParameter&lt;T&gt; matches the open
        /// ProfileParameter`1 name. A dictionary counts only when one of its type arguments is a
        /// parameter type.
        /// </summary>
        private bool _CheckForRelevantFields(Type typeCheck)
        {
            bool rv = false;

            if (typeCheck.Name == typeof(ProfileParameter<>).Name || typeCheck.Name == typeof(ProfileParameter).Name)
                rv = true;
            else if (typeCheck.Name == typeof(SerializableDictionary<,>).Name)
            {
                foreach (Type item in typeCheck.GetGenericArguments ())
                {
                    if (item.Name == typeof(ProfileParameter<>).Name || item.Name == typeof(ProfileParameter).Name)
                        rv = true;
                }
            }
            return rv;
        }

        /// <summary>
        /// Turns a saved type name into a Type and returns null when nothing matches. It tries this
        /// class's namespace, then the System namespace, which covers Single, Int32, Boolean and
        /// Byte, then a fixed list matched by short name. The list is needed for the nested
        /// classes, whose full names contain ManualTuneProfile+, for List`1 and
        /// SerializableDictionary`2, and for types in other namespaces. A new type that the profile
        /// saves by name has to be reachable by one of these paths.
        /// </summary>
        private Type _GetType (string typeString)
        {
            Type[] preTypes = {typeof(MemoryTimingParameters), typeof(TempUsagesSensors),
								typeof(SerializableDictionary<,>), typeof(List<>),
								typeof(HecetaFanController), typeof(ThermalControlMode), 
								typeof(HecetaZone), typeof(ManualFanController), typeof(FanUsages),
								typeof(QstFanController), typeof(QstTempResponseUnit)};
            Type classType = null;
            int cnt;
            string qualifiedTypeName;

            classType = Type.GetType(this.GetType().Namespace + Type.Delimiter + typeString);
            if (classType != null)
            {
                return classType;
            }

            classType = Type.GetType("System." + typeString);
            if (classType != null)
            {
                return classType;
            }

            for (cnt = 0; cnt < preTypes.Length; cnt++)
            {
                if (preTypes[cnt].Name == typeString)
                {
                    // The assembly-qualified name lets Type.GetType load the type from the
                    // assembly that defines it, not only from the calling assembly and the core
                    // library.
                    qualifiedTypeName = Assembly.CreateQualifiedName(Assembly.GetAssembly(preTypes[cnt]).FullName, preTypes[cnt].FullName);
                    classType = Type.GetType(qualifiedTypeName);
                    if (classType != null)
                    return classType;
                }
            }

            return classType; 
        }

        #endregion

        /// <summary>
        /// Returns 27 profile-level parameters in a fixed order. Unset ones appear as null entries.
        /// The thermal controllers, memory timing and summary values are not included.
        /// </summary>
        public ReadOnlyCollection<Intel.GenericParameters.ReadOnly.IParameterReader> GetParameters()
        {
            List<Intel.GenericParameters.ReadOnly.IParameterReader> rv = new List<Intel.GenericParameters.ReadOnly.IParameterReader>();

            rv.Add(CpuVoltage);
            rv.Add(FourCoreMaxTurboRatio);
            rv.Add(FsbVoltage);
            rv.Add(HostClockFrequency);
            rv.Add(IchVoltage);
            rv.Add(IohVoltage);
            rv.Add(MchVoltage);
            rv.Add(MemoryFrequencyMhz);
            rv.Add(MemoryMultiplier);
            rv.Add(MemoryVoltage);
            rv.Add(Mode);
            rv.Add(Multiplier);
            rv.Add(OneCoreMaxTurboRatio);
            rv.Add(PllSwitch);
            rv.Add(PcieFrequency);
            rv.Add(PciFrequency);
            rv.Add(QpiMultiplier);
            rv.Add(ReferenceFrequencyMhz);
            rv.Add(ThreeCoreMaxTurboRatio);
            rv.Add(TurboCurrentLimiter);
            rv.Add(TurboCurrentMax);
            rv.Add(TurboModeEnable);
            rv.Add(TurboPowerMax);
            rv.Add(TwoCoreMaxTurboRatio);
            rv.Add(UncoreMultiplier);
            rv.Add(UncoreVoltage);
            rv.Add(QpiVoltage);

            return rv.AsReadOnly();
        }

        #region IManualTuneReaderSummary Members

        /// <summary>
        /// Multiplier and host clock come from the input fields. The speed values come from the
        /// private summary fields, which are null unless the copying constructor filled them.
        /// </summary>
        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.Multiplier
        {
            get { return Multiplier; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.HostClockFrequencyMhz
        {
            get { return HostClockFrequency; }
        }
       
        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.CpuSpeed
        {
            get { return m_CpuSpeed; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.MaxTurboCpuSpeed
        {
            get { return m_MaxTurboCpuSpeed; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.SystemBusSpeed
        {
            get { return m_SystemBusSpeed; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.SystemMemoryMhz
        {
            get { return m_SystemMemoryMhz; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.QPISpeed
        {
            get { return m_QpiSpeed; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.UncoreSpeed
        {
            get { return m_UncoreSpeed; }
        }

        /// <summary>
        /// The PCIe bus speed is read from the PcieFrequency input field.
        /// </summary>
        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.PCIEBusMhz
        {
            get { return this.PcieFrequency; }
        }

        /// <summary>
        /// Maps one voltage kind to its input field. Actual is always null, since the profile
        /// stores no measured voltages. The five kinds grouped together have no field here and
        /// leave Input null, and any kind not named in the switch throws ArgumentException.
        /// </summary>
        private VoltageSummary _GetVoltageSummary(ConfigurableVoltages cv)
        {
            VoltageSummary rv = new VoltageSummary();

            rv.Actual = null;
            switch (cv)
            {
                case ConfigurableVoltages.CPU:
                    rv.Input = this.CpuVoltage;
                    break;
                case ConfigurableVoltages.FSB:
                    rv.Input = this.FsbVoltage;
                    break;
                case ConfigurableVoltages.ICH:
                    rv.Input = this.IchVoltage;
                    break;
                case ConfigurableVoltages.MCH:
                    rv.Input = this.MchVoltage;
                    break;
                case ConfigurableVoltages.Memory:
                    rv.Input = this.MemoryVoltage;
                    break;
                case ConfigurableVoltages.IOH:
                    rv.Input = this.IohVoltage;
                    break;
                case ConfigurableVoltages.UNCORE:
                    rv.Input = this.UncoreVoltage;
                    break;
                case ConfigurableVoltages.QPI:
                    rv.Input = this.QpiVoltage;
                    break;
                case ConfigurableVoltages.PCH:
                    rv.Input = this.PchVoltage;
                    break;
                case ConfigurableVoltages.CpuAio:
                case ConfigurableVoltages.Pcie:
                case ConfigurableVoltages.Gfx:
                case ConfigurableVoltages.VXR:
                case ConfigurableVoltages.IMCIO:
                    break;
                default:
                    throw new ArgumentException("Unhandled configurable voltage: " + cv.ToString());
            }

            return rv;
        }

        /// <summary>
        /// Builds a new dictionary over every value of ConfigurableVoltages and keeps those whose
        /// Input is non-null. For example, a profile with only CpuVoltage and MemoryVoltage set
        /// yields two entries. A kind added to the enum without a case in _GetVoltageSummary makes
        /// this getter throw.
        /// </summary>
        IDictionary<ConfigurableVoltages, VoltageSummary> IManualTuneReaderSummary.VoltageSummaries
        {
            get 
            {
                Dictionary<ConfigurableVoltages, VoltageSummary> rv = new Dictionary<ConfigurableVoltages,VoltageSummary>();
                VoltageSummary summaryItem;

                foreach (ConfigurableVoltages item in Enum.GetValues(typeof(ConfigurableVoltages)))
                {
                    summaryItem = _GetVoltageSummary(item);
                    if (summaryItem.Input != null)
                    {
                        rv.Add(item, summaryItem);
                    }
                }
                return rv; 
            }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.InputCpuVoltage
        {
            get { return this.CpuVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.InputMchVoltage
        {
            get { return this.MchVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.InputIohVoltage
        {
            get { return this.IohVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.InputIchVoltage
        {
            get { return this.IchVoltage; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReader<float> IManualTuneReaderSummary.InputMemoryVoltage
        {
            get { return this.MemoryVoltage; }
        }

        /// <summary>
        /// The profile holds no measured voltages, so these four readers throw
        /// InvalidOperationException.
        /// </summary>
        IMeterReader<float> IManualTuneReaderSummary.ActualCpuVoltage
        {
            get { throw new InvalidOperationException("This property is intentionally not implemented."); }
        }

        IMeterReader<float> IManualTuneReaderSummary.ActualMchVoltage
        {
            get { throw new InvalidOperationException("This property is intentionally not implemented."); }
        }

        IMeterReader<float> IManualTuneReaderSummary.ActualIohVoltage
        {
            get { throw new InvalidOperationException("This property is intentionally not implemented."); }
        }

        IMeterReader<float> IManualTuneReaderSummary.ActualMemoryVoltage
        {
            get { throw new InvalidOperationException("This property is intentionally not implemented."); }
        }
        
        #endregion


        /// <summary>
        /// Treats this profile as the source applied onto dest, without making every parameter
        /// count as needing a reboot.
        /// </summary>
        public bool RequiresReboot(IManualTuneInput dest)
        {
            return this.RequiresReboot(dest, false);
        }

        /// <summary>
        /// With applyAsRebootReqd true, every compared parameter counts as needing a reboot, so any
        /// differing value returns true.
        /// </summary>
        public bool RequiresReboot(IManualTuneInput dest, bool applyAsRebootReqd)
        {
            return ChangesRequiresReboot(dest, this, applyAsRebootReqd);
        }

        /// <summary>
        /// Compares this profile with profileB and asks reference which parameters need a reboot.
        /// </summary>
        public bool RequiresReboot(IManualTuneReader profileB, IManualTuneInput reference, bool applyAsRebootRequired)
        {
            return ChangesRequiresReboot(this, profileB, reference, applyAsRebootRequired);
        }


		/// <summary>
		/// Adds a pair only when both sides are non-null, so a parameter that one side does not
		/// offer is never compared.
		/// </summary>
		private static void AddToCompareDict (Dictionary<IParameterReader, IParameterReader>  dict, 
            IParameterReader src, IParameterReader dst)
		{
            if (dict == null)
                throw new ArgumentNullException("dict");

            if (src != null && dst != null)
            {
                dict.Add (src, dst);
            }
		}

        /// <summary>
        /// Keys the entry by the first profile's parameter and stores the second profile's and the
        /// reference's parameters with it. A triple with any null member is left out.
        /// </summary>
        private static void AddToCompareDictWithRef(Dictionary<IParameterReader, ReferencedComparisonItem> dict,
            IParameterReader paramA, IParameterReader paramB, IParameterReader paramRef)
        {
            if (dict == null)
                throw new ArgumentNullException("dict");

            if (paramA != null && paramB != null && paramRef != null)
            {
                dict.Add(paramA, new ReferencedComparisonItem (paramB, paramRef));
            }
        }

        /// <summary>
        /// Collects matching parameters from the two profiles and the reference: the PCIe
        /// frequency, four memory values, 13 memory timings and 22 processor values. A section
        /// absent from any of the three is skipped. For each triple whose reference parameter needs
        /// a reboot, or every triple when applyAsRebootReqd is set, the two profile values are
        /// compared, and the first difference returns true. For example, CpuVoltage 1.20 in
        /// profileA and 1.25 in profileB, with the reference reporting that CpuVoltage needs a
        /// reboot, gives true.
        /// </summary>
        public static bool ChangesRequiresReboot(IManualTuneReader profileA, IManualTuneReader profileB, IManualTuneInput reference,
            bool applyAsRebootReqd)
        {
            if (profileA == null)
                throw new ArgumentNullException("profileA");
            if (profileB == null)
                throw new ArgumentNullException("profileB");
            if (reference == null)
                throw new ArgumentNullException("reference");

            //  We don't actually want to compare each "stage", after all, they are actually artificial
            //  constructs:  anything that needs to be changed quickly is changed.
            Dictionary<IParameterReader, ReferencedComparisonItem> compareDict = new Dictionary<IParameterReader, ReferencedComparisonItem>();
            // Stays false unless a compared pair differs where a reboot counts.
            bool DoForce = false;
            
            if (profileA.Bus != null && profileB.Bus != null && reference.Bus != null)
            {
                AddToCompareDictWithRef(compareDict, profileA.Bus.PcieFrequency, profileB.Bus.PcieFrequency, 
                    reference.Bus.PcieFrequency);
            }

            if (profileA.MemoryBasics != null && profileB.MemoryBasics != null && reference.MemoryBasics != null)
            {
                AddToCompareDictWithRef(compareDict, profileA.MemoryBasics.MemoryFrequencyMhz, profileB.MemoryBasics.MemoryFrequencyMhz, reference.MemoryBasics.MemoryFrequencyMhz);
                AddToCompareDictWithRef(compareDict, profileA.MemoryBasics.MemoryMultiplier, profileB.MemoryBasics.MemoryMultiplier, reference.MemoryBasics.MemoryMultiplier);
                AddToCompareDictWithRef(compareDict, profileA.MemoryBasics.MemoryVoltage, profileB.MemoryBasics.MemoryVoltage, reference.MemoryBasics.MemoryVoltage);
                AddToCompareDictWithRef(compareDict, profileA.MemoryBasics.ReferenceFrequencyMhz, profileB.MemoryBasics.ReferenceFrequencyMhz, reference.MemoryBasics.ReferenceFrequencyMhz);
            }

            // Timing is compared only when all three sources carry a SystemMemoryTiming object.
            if (profileA.MemoryTiming != null && profileB.MemoryTiming != null && reference.MemoryTiming != null &&
                profileA.MemoryTiming.SystemMemoryTiming != null && profileB.MemoryTiming.SystemMemoryTiming != null &&
                reference.MemoryTiming.SystemMemoryTiming != null)
            {
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.CPC, profileB.MemoryTiming.SystemMemoryTiming.CPC, reference.MemoryTiming.SystemMemoryTiming.CPC);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.Static_tRD, profileB.MemoryTiming.SystemMemoryTiming.Static_tRD, reference.MemoryTiming.SystemMemoryTiming.Static_tRD);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tCL, profileB.MemoryTiming.SystemMemoryTiming.tCL, reference.MemoryTiming.SystemMemoryTiming.tCL);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tRASmin, profileB.MemoryTiming.SystemMemoryTiming.tRASmin, reference.MemoryTiming.SystemMemoryTiming.tRASmin);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tRCD, profileB.MemoryTiming.SystemMemoryTiming.tRCD, reference.MemoryTiming.SystemMemoryTiming.tRCD);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tRFC, profileB.MemoryTiming.SystemMemoryTiming.tRFC, reference.MemoryTiming.SystemMemoryTiming.tRFC);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tRP, profileB.MemoryTiming.SystemMemoryTiming.tRP, reference.MemoryTiming.SystemMemoryTiming.tRP);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tRRD, profileB.MemoryTiming.SystemMemoryTiming.tRRD, reference.MemoryTiming.SystemMemoryTiming.tRRD);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tRTP, profileB.MemoryTiming.SystemMemoryTiming.tRTP, reference.MemoryTiming.SystemMemoryTiming.tRTP);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tWR, profileB.MemoryTiming.SystemMemoryTiming.tWR, reference.MemoryTiming.SystemMemoryTiming.tWR);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tWTR, profileB.MemoryTiming.SystemMemoryTiming.tWTR, reference.MemoryTiming.SystemMemoryTiming.tWTR);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tFAW, profileB.MemoryTiming.SystemMemoryTiming.tFAW, reference.MemoryTiming.SystemMemoryTiming.tFAW);
                AddToCompareDictWithRef(compareDict, profileA.MemoryTiming.SystemMemoryTiming.tRC, profileB.MemoryTiming.SystemMemoryTiming.tRC, reference.MemoryTiming.SystemMemoryTiming.tRC);
            }
            
            if (profileA.Processor != null && profileB.Processor != null && reference.Processor != null)
            {
                AddToCompareDictWithRef(compareDict, profileA.Processor.CpuVoltage, profileB.Processor.CpuVoltage, reference.Processor.CpuVoltage);
                AddToCompareDictWithRef(compareDict, profileA.Processor.FourCoreMaxTurboRatio, profileB.Processor.FourCoreMaxTurboRatio, reference.Processor.FourCoreMaxTurboRatio);
                AddToCompareDictWithRef(compareDict, profileA.Processor.FsbVoltage, profileB.Processor.FsbVoltage, reference.Processor.FsbVoltage);
                AddToCompareDictWithRef(compareDict, profileA.Processor.HostClockFrequency, profileB.Processor.HostClockFrequency, reference.Processor.HostClockFrequency);
                AddToCompareDictWithRef(compareDict, profileA.Processor.IchVoltage, profileB.Processor.IchVoltage, reference.Processor.IchVoltage);
                AddToCompareDictWithRef(compareDict, profileA.Processor.IohVoltage, profileB.Processor.IohVoltage, reference.Processor.IohVoltage);
                AddToCompareDictWithRef(compareDict, profileA.Processor.MchVoltage, profileB.Processor.MchVoltage, reference.Processor.MchVoltage);
                AddToCompareDictWithRef(compareDict, profileA.Processor.Multiplier, profileB.Processor.Multiplier, reference.Processor.Multiplier);
                AddToCompareDictWithRef(compareDict, profileA.Processor.OneCoreMaxTurboRatio, profileB.Processor.OneCoreMaxTurboRatio, reference.Processor.OneCoreMaxTurboRatio);
                AddToCompareDictWithRef(compareDict, profileA.Processor.PllSwitch, profileB.Processor.PllSwitch, reference.Processor.PllSwitch);
                AddToCompareDictWithRef(compareDict, profileA.Processor.QpiMultiplier, profileB.Processor.QpiMultiplier, reference.Processor.QpiMultiplier);
                AddToCompareDictWithRef(compareDict, profileA.Processor.ThreeCoreMaxTurboRatio, profileB.Processor.ThreeCoreMaxTurboRatio, reference.Processor.ThreeCoreMaxTurboRatio);
                AddToCompareDictWithRef(compareDict, profileA.Processor.TurboCurrentLimiter, profileB.Processor.TurboCurrentLimiter, reference.Processor.TurboCurrentLimiter);
                AddToCompareDictWithRef(compareDict, profileA.Processor.TurboCurrentMax, profileB.Processor.TurboCurrentMax, reference.Processor.TurboCurrentMax);
                AddToCompareDictWithRef(compareDict, profileA.Processor.TurboModeEnable, profileB.Processor.TurboModeEnable, reference.Processor.TurboModeEnable);
                AddToCompareDictWithRef(compareDict, profileA.Processor.TurboPowerMax, profileB.Processor.TurboPowerMax, reference.Processor.TurboPowerMax);
                AddToCompareDictWithRef(compareDict, profileA.Processor.TwoCoreMaxTurboRatio, profileB.Processor.TwoCoreMaxTurboRatio, reference.Processor.TwoCoreMaxTurboRatio);
                AddToCompareDictWithRef(compareDict, profileA.Processor.UncoreMultiplier, profileB.Processor.UncoreMultiplier, reference.Processor.UncoreMultiplier);
                AddToCompareDictWithRef(compareDict, profileA.Processor.UncoreVoltage, profileB.Processor.UncoreVoltage, reference.Processor.UncoreVoltage);
                AddToCompareDictWithRef(compareDict, profileA.Processor.QpiVoltage, profileB.Processor.QpiVoltage, reference.Processor.QpiVoltage);
                AddToCompareDictWithRef(compareDict, profileA.Processor.PchVoltage, profileB.Processor.PchVoltage, reference.Processor.PchVoltage);
                AddToCompareDictWithRef(compareDict, profileA.Processor.EISTEnable, profileB.Processor.EISTEnable, reference.Processor.EISTEnable);                
            }

            //  Go through the comparison list 
            foreach (KeyValuePair<IParameterReader, ReferencedComparisonItem> kvp in compareDict)
            {
                if (kvp.Key != null && kvp.Value != null)
                {
                    // The reference decides for each parameter; applyAsRebootReqd makes every
                    // triple count regardless.
                    if (reference.RequiresReboot(kvp.Value.ReferenceParameter) || applyAsRebootReqd)
                    {
                        // Values are compared by TypeHelperFunctions.CompareNumericIComparable
                        // using profileA's parameter type. A non-zero result means the values
                        // differ.
                        if (TypeHelperFunctions.CompareNumericIComparable(kvp.Key.DataType, kvp.Key.Value, 
                            kvp.Value.ProfileParameter.Value) != 0)
                        {
                            DoForce = true;
                            break;
                        }
                    }
                }
            }

            return DoForce;
        }
        
        /// <summary>
        /// Pairs each parameter of src with the matching one of dest, over the same sections as the
        /// three-way version but without a reference. For each pair whose dest parameter needs a
        /// reboot, or every pair when applyAsRebootReqd is set, dest's current value is compared
        /// with src's, and the first difference returns true. For example, src Multiplier 40
        /// against dest Multiplier 38, with dest reporting that Multiplier needs a reboot, gives
        /// true.
        /// </summary>
        public static bool ChangesRequiresReboot(IManualTuneInput dest, IManualTuneReader src, bool applyAsRebootReqd)
		{
            if (dest == null)
                throw new ArgumentNullException("dest");
            if (src == null)
                throw new ArgumentNullException("src");

			//  We don't actually want to compare each "stage", after all, they are actually artificial
			//  constructs:  anything that needs to be changed quickly is changed.
			Dictionary<IParameterReader, IParameterReader> compareDict = new Dictionary<IParameterReader, IParameterReader>();
			bool DoForce = false;

            if (src.Bus != null && dest.Bus != null)
            {
                AddToCompareDict (compareDict, src.Bus.PcieFrequency, dest.Bus.PcieFrequency);
            }

            if (src.MemoryBasics != null && dest.MemoryBasics != null)
			{
				AddToCompareDict (compareDict, src.MemoryBasics.MemoryFrequencyMhz, dest.MemoryBasics.MemoryFrequencyMhz);
                AddToCompareDict (compareDict, src.MemoryBasics.MemoryMultiplier, dest.MemoryBasics.MemoryMultiplier);
                AddToCompareDict (compareDict, src.MemoryBasics.MemoryVoltage, dest.MemoryBasics.MemoryVoltage);
                AddToCompareDict (compareDict, src.MemoryBasics.ReferenceFrequencyMhz, dest.MemoryBasics.ReferenceFrequencyMhz);
			}

			// Timing is compared only when both sides carry a SystemMemoryTiming object.
			if (src.MemoryTiming != null && dest.MemoryTiming != null &&
				src.MemoryTiming.SystemMemoryTiming != null && dest.MemoryTiming.SystemMemoryTiming != null)
			{
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.CPC, dest.MemoryTiming.SystemMemoryTiming.CPC);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.Static_tRD, dest.MemoryTiming.SystemMemoryTiming.Static_tRD);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tCL, dest.MemoryTiming.SystemMemoryTiming.tCL);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tRASmin, dest.MemoryTiming.SystemMemoryTiming.tRASmin);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tRCD, dest.MemoryTiming.SystemMemoryTiming.tRCD);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tRFC, dest.MemoryTiming.SystemMemoryTiming.tRFC);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tRP, dest.MemoryTiming.SystemMemoryTiming.tRP);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tRRD, dest.MemoryTiming.SystemMemoryTiming.tRRD);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tRTP, dest.MemoryTiming.SystemMemoryTiming.tRTP);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tWR, dest.MemoryTiming.SystemMemoryTiming.tWR);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tWTR, dest.MemoryTiming.SystemMemoryTiming.tWTR);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tFAW, dest.MemoryTiming.SystemMemoryTiming.tFAW);
				AddToCompareDict (compareDict, src.MemoryTiming.SystemMemoryTiming.tRC, dest.MemoryTiming.SystemMemoryTiming.tRC);
			}
			if (src.Processor != null && dest.Processor != null)
			{
				//  The Processor is not always marked reboot required, but we still find cases where
				//	it should be.

                AddToCompareDict (compareDict, src.Processor.CpuVoltage, dest.Processor.CpuVoltage);
                AddToCompareDict (compareDict, src.Processor.FourCoreMaxTurboRatio, dest.Processor.FourCoreMaxTurboRatio);
                AddToCompareDict (compareDict, src.Processor.FsbVoltage, dest.Processor.FsbVoltage);
                AddToCompareDict (compareDict, src.Processor.HostClockFrequency, dest.Processor.HostClockFrequency);
                AddToCompareDict (compareDict, src.Processor.IchVoltage, dest.Processor.IchVoltage);
                AddToCompareDict (compareDict, src.Processor.IohVoltage, dest.Processor.IohVoltage);
                AddToCompareDict (compareDict, src.Processor.MchVoltage, dest.Processor.MchVoltage);
                AddToCompareDict (compareDict, src.Processor.Multiplier, dest.Processor.Multiplier);
                AddToCompareDict (compareDict, src.Processor.OneCoreMaxTurboRatio, dest.Processor.OneCoreMaxTurboRatio);
                AddToCompareDict (compareDict, src.Processor.PllSwitch, dest.Processor.PllSwitch);
                AddToCompareDict (compareDict, src.Processor.QpiMultiplier, dest.Processor.QpiMultiplier);
                AddToCompareDict (compareDict, src.Processor.ThreeCoreMaxTurboRatio, dest.Processor.ThreeCoreMaxTurboRatio);
                AddToCompareDict (compareDict, src.Processor.TurboCurrentLimiter, dest.Processor.TurboCurrentLimiter);
                AddToCompareDict (compareDict, src.Processor.TurboCurrentMax, dest.Processor.TurboCurrentMax);
                AddToCompareDict (compareDict, src.Processor.TurboModeEnable, dest.Processor.TurboModeEnable);
                AddToCompareDict (compareDict, src.Processor.TurboPowerMax, dest.Processor.TurboPowerMax);
                AddToCompareDict (compareDict, src.Processor.TwoCoreMaxTurboRatio, dest.Processor.TwoCoreMaxTurboRatio);
                AddToCompareDict (compareDict, src.Processor.UncoreMultiplier, dest.Processor.UncoreMultiplier);
                AddToCompareDict (compareDict, src.Processor.UncoreVoltage, dest.Processor.UncoreVoltage);
                AddToCompareDict (compareDict, src.Processor.QpiVoltage, dest.Processor.QpiVoltage);
                AddToCompareDict (compareDict, src.Processor.PchVoltage, dest.Processor.PchVoltage);
                AddToCompareDict (compareDict, src.Processor.EISTEnable, dest.Processor.EISTEnable);
            }
			
			//  Go through the comparison list 
			foreach (KeyValuePair<IParameterReader, IParameterReader> kvp in compareDict)
			{
				if (kvp.Key != null && kvp.Value != null)
				{
					// dest itself reports whether changing this parameter needs a reboot.
					if (dest.RequiresReboot (kvp.Value) || applyAsRebootReqd)
					{
						// The comparison uses dest's parameter type, with dest's value passed
						// first.
						if (TypeHelperFunctions.CompareNumericIComparable(kvp.Value.DataType, kvp.Value.Value, kvp.Key.Value) != 0)
						{
							DoForce = true;
							break;
						}
					}
				}
			}

			return DoForce;
		}
    }
}
