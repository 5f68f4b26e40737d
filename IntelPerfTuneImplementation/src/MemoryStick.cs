/*
 * Describes one memory module, with its bank, slot, size, frequency, RAM type, timing data and
 * performance profiles, as a serializable data contract. Callers read it through the reader
 * interface or change it through the full-control interface. Both interfaces return the custom RAM
 * type parameter only while Type is CUSTOM. SyncRoot serializes the lazy creation of TimingInfo,
 * profile appends and cloning.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Intel.Utilities;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Implementation;
using System.ServiceModel;
using Intel.PerfTune.Settings.Platform;

namespace Intel.PerfTune.Implementation
{
	[DataContract(Namespace = BasePlatformSettings.PlatformSettingsNamespace)]
	class MemoryStick : Public.IMemoryStickReader, FullControl.IMemoryStick, ICloneable
	{
		#region Members & Properties

		public Object SyncRoot = new Object();

		/// <summary>
		/// Deserialization skips field initializers, so without this SyncRoot would be null and the
		/// first lock would throw.
		/// </summary>
		[OnDeserializing]
		private void OnDeserializing(StreamingContext context)
		{
			this.SyncRoot = new Object();
		}

		[DataMember(Name = "Bank")]
		public Int32 Bank;

		[DataMember(Name = "PerformanceMemoryProfiles", EmitDefaultValue = false)]
		public List<FullControl.IMemoryTiming> PerformanceMemoryProfiles = new List<FullControl.IMemoryTiming>();

		[DataMember(Name = "Slot")]
		public Int32 Slot;

		[DataMember(Name = "Size")]
		public Int32 Size;

		[DataMember(Name = "Frequency")]
		public Single Mhz;

		[DataMember(Name = "Type")]
		public Intel.PerfTune.Public.RamTypes Type;

		[DataMember(Name = "CustomRamType")]
		private GenericParameters.FullControl.IParameter<String> m_CustomRamTypes = ParameterFactory.CreateSimple<String>();

		[DataMember(Name = "TimingInfo", EmitDefaultValue = false)]
		public MemoryTiming TimingInfo;

		Int32 Public.IMemoryStickReader.Bank { get { return this.Bank; } }
		Int32 Public.IMemoryStickReader.Slot { get { return this.Slot; } }
		Int32 Public.IMemoryStickReader.Size { get { return this.Size; } }
		Single Public.IMemoryStickReader.Mhz { get { return this.Mhz; } }
		Intel.PerfTune.Public.RamTypes Public.IMemoryStickReader.Type { get { return this.Type; } }
		/// <summary>
		/// When Type is not CUSTOM the stored parameter is hidden and null is returned, but its
		/// value is kept.
		/// </summary>
		IParameterReader<String> Public.IMemoryStickReader.CustomRamType { get { return (((FullControl.IMemoryStick)this).Type == Intel.PerfTune.Public.RamTypes.CUSTOM ? m_CustomRamTypes : null); } }
		Public.IMemoryTimingReader Public.IMemoryStickReader.TimingInfo { get { return this.TimingInfo; } }
		/// <summary>
		/// Copies the list on each call, so profiles added later do not appear in a collection
		/// already returned, though the profile objects themselves are shared.
		/// </summary>
		ReadOnlyCollection<Public.IMemoryTimingReader> Public.IMemoryStickReader.PerformanceMemoryProfiles { get { return new List<Public.IMemoryTimingReader>(this.PerformanceMemoryProfiles.ToArray()).AsReadOnly(); } }

		Int32 FullControl.IMemoryStick.Bank { get { return this.Bank; } set { this.Bank = value; } }
		Int32 FullControl.IMemoryStick.Slot { get { return this.Slot; } set { this.Slot = value; } }
		Int32 FullControl.IMemoryStick.Size { get { return this.Size; } set { this.Size = value; } }
		Single FullControl.IMemoryStick.Mhz { get { return this.Mhz; } set { this.Mhz = value; } }
		Intel.PerfTune.Public.RamTypes FullControl.IMemoryStick.Type { get { return this.Type; } set { this.Type = value; } }
		GenericParameters.FullControl.IParameter<String> FullControl.IMemoryStick.CustomRamType { get { return (((FullControl.IMemoryStick)this).Type == Intel.PerfTune.Public.RamTypes.CUSTOM ? m_CustomRamTypes : null); } }
		FullControl.IMemoryTiming FullControl.IMemoryStick.TimingInfo { get { return TimingInfo; } }
		/// <summary>
		/// Returns the stored list itself, so changes made through it alter this stick directly.
		/// </summary>
		IList<FullControl.IMemoryTiming> FullControl.IMemoryStick.PerformanceMemoryProfiles { get { return this.PerformanceMemoryProfiles; } }

		#endregion

		#region Methods

		FullControl.IMemoryTiming FullControl.IMemoryStick.EnableTimingInfo()
		{
			lock (this.SyncRoot)
			{
				// The first call creates the timing object, and every later call returns that same
				// instance.
				if (this.TimingInfo == null) this.TimingInfo = new MemoryTiming();
				return TimingInfo;
			}
		}

		FullControl.IMemoryTiming FullControl.IMemoryStick.AddPerformanceMemoryProfile()
		{
			// The profile is built outside the lock and only the append is locked; the caller
			// fills in the returned object.
			MemoryTiming mem_profile = new MemoryTiming();

			lock (this.SyncRoot) this.PerformanceMemoryProfiles.Add(mem_profile);

			return mem_profile;
		}

		#region ICloneable Members

		public object Clone()
		{
			MemoryStick clone = new MemoryStick();

			lock (this.SyncRoot)
			{
				clone.Bank = this.Bank;
				clone.PerformanceMemoryProfiles = TypeHelperFunctions.CloneCollection<FullControl.IMemoryTiming>(this.PerformanceMemoryProfiles);
				clone.Mhz = this.Mhz;
				clone.Size = this.Size;
				clone.Slot = this.Slot;
				// TimingInfo is copied through its own Clone, and a missing TimingInfo stays null
				// in the copy.
				clone.TimingInfo = (this.TimingInfo == null ? null : (MemoryTiming)this.TimingInfo.Clone());
				clone.Type = this.Type;
				clone.m_CustomRamTypes = (GenericParameters.FullControl.IParameter<String>)this.m_CustomRamTypes.Clone();
			}

			return clone;
		}

		/// <summary>
		/// The explicit interface member forwards to the public Clone, so both paths produce the
		/// same copy.
		/// </summary>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion

		#endregion
	}
}
