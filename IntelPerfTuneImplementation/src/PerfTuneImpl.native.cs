/*
 * Keeps the registry of hardware meters. Meters created from a MeterTypes value are placed in the
 * fan, temperature or voltage list according to which enum range the value falls in. Meters
 * created from a string name go to the custom list. Every meter is also indexed by name in
 * m_Meters, which GetMeter searches. The reader views return snapshot copies taken under m_Lock.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using System.Collections.ObjectModel;

namespace Intel.PerfTune.Implementation
{
	/// <summary>
	/// Base class that only supplies a lock object to derived classes.
	/// </summary>
	class _Meter
	{
		protected object m_Lock = new object();
	}
	class HardwareMonitor
		:
		 Intel.PerfTune.FullControl.IHardwareMonitor
		,Intel.PerfTune.Public.IHardwareMonitorReader

	{
		#region Member Data
		object m_Lock = new object();
		List<IMeter<int>> m_FanSpeeds = new List<IMeter<int>>();
		List<IMeter<float>> m_Temperatures = new List<IMeter<float>>();
		List<IMeter<float>> m_Voltages = new List<IMeter<float>>();
		List<IMeter> m_Custom = new List<IMeter>();
		/// <summary>
		/// Keys are the enum name for typed meters and the given string for custom meters, so both
		/// kinds share one namespace.
		/// </summary>
		Dictionary<string, IMeter> m_Meters = new Dictionary<string, IMeter>();
		#endregion
		#region IHardwareMonitor Members

		/// <summary>
		/// Returns the live list itself, unlike the reader properties below, which return copies.
		/// </summary>
		IList<IMeter<int>> IHardwareMonitor.FanSpeeds
		{
			get { return m_FanSpeeds; }
		}

		IList<IMeter<float>> IHardwareMonitor.Temperatures
		{
			get { return m_Temperatures; }
		}

		IList<IMeter<float>> IHardwareMonitor.Voltages
		{
			get { return m_Voltages; }
		}

		IList<IMeter> IHardwareMonitor.CustomMeters
		{
			get { return m_Custom; }
		}

		IMeter<T> IHardwareMonitor.CreateMeter<T>(MeterTypes meter_type, T value, T min, T max, T normal_min, T normal_max, T threshold_warning_danger_low, T threshold_warning_danger_high)
		{
			IMeter<T> _Meter = new Meter<T>(meter_type, value, min, max, normal_min, normal_max, threshold_warning_danger_low, threshold_warning_danger_high);
			lock (m_Meters)
			{
				// The key is meter_type.ToString(), so creating a second meter of the same type
				// throws ArgumentException from Dictionary.Add.
				m_Meters.Add(meter_type.ToString(), _Meter);
				// Sorts by range. For example, Fan3 lies between Fan0 and Fan25, so it goes into
				// m_FanSpeeds. A type outside all three ranges throws.
				if ((int)meter_type >= (int)MeterTypes.Fan0 && (int)meter_type <= (int)MeterTypes.Fan25)
				{
					m_FanSpeeds.Add(_Meter as IMeter<int>);
				}
				else if ((int)meter_type >= (int)MeterTypes.Temperature0 && (int)meter_type <= (int)MeterTypes.Temperature50)
				{
					m_Temperatures.Add(_Meter as IMeter<float>);
				}
				else if ((int)meter_type >= (int)MeterTypes.Voltage0 && (int)meter_type <= (int)MeterTypes.Voltage25)
				{
					m_Voltages.Add(_Meter as IMeter<float>);
				}
				else
				{
					throw new ArgumentException("Unhandled meter_type");
				}
			}
			return _Meter;
		}

		IMeter<T> IHardwareMonitor.CreateMeter<T>(string meter_type, T value, T min, T max, T normal_min, T normal_max, T threshold_warning_danger_low, T threshold_warning_danger_high)
		{
			IMeter<T> _Meter;
			lock (m_Lock)
			{
				_Meter = new Meter<T>(meter_type, value, min, max, normal_min, normal_max, threshold_warning_danger_low, threshold_warning_danger_high);
				// A custom name equal to an existing key, including a MeterTypes name already
				// used, throws ArgumentException.
				m_Meters.Add(meter_type, _Meter);
				m_Custom.Add(_Meter);
			}
			return _Meter;
		}

		#endregion

		#region IHardwareMonitorReader Members

		ReadOnlyCollection<IMeterReader> Intel.PerfTune.Public.IHardwareMonitorReader.All
		{
			get
			{
				List<IMeterReader> l;
				ReadOnlyCollection<IMeterReader> l_ro;
				lock (m_Lock)
				{
					// Concatenates all four lists in a fixed order: fans, temperatures, voltages,
					// then custom. The result is a snapshot, so meters created later do not appear
					// in it.
					l = new List<IMeterReader>(m_FanSpeeds.Count + m_Temperatures.Count + m_Voltages.Count + m_Custom.Count);
					l.AddRange(m_FanSpeeds.ToArray());
					l.AddRange(m_Temperatures.ToArray());
					l.AddRange(m_Voltages.ToArray());
					l.AddRange(m_Custom.ToArray());
					l_ro = l.AsReadOnly();
				}
				return l_ro;
			}
		}

		ReadOnlyCollection<IMeterReader<int>> Intel.PerfTune.Public.IHardwareMonitorReader.FanSpeeds
		{
			get 
			{
				ReadOnlyCollection<IMeterReader<int>> l_ro;
				lock (m_Lock)
				{
					// Copies the list under the lock, so the returned collection does not change
					// when meters are added later.
					l_ro = new List<IMeterReader<int>>(m_FanSpeeds.ToArray()).AsReadOnly();
				}
				return l_ro;
			}
		}

		ReadOnlyCollection<IMeterReader<float>> Intel.PerfTune.Public.IHardwareMonitorReader.Temperatures
		{
			get
			{
				ReadOnlyCollection<IMeterReader<float>> l_ro;
				lock (m_Lock)
				{
					l_ro = new List<IMeterReader<float>>(m_Temperatures.ToArray()).AsReadOnly();
				}
				return l_ro;
			}
		}

		ReadOnlyCollection<IMeterReader<float>> Intel.PerfTune.Public.IHardwareMonitorReader.Voltages
		{
			get
			{
				ReadOnlyCollection<IMeterReader<float>> l_ro;
				lock (m_Lock)
				{
					l_ro = new List<IMeterReader<float>>(m_Voltages.ToArray()).AsReadOnly();
				}
				return l_ro;
			}
		}

		ReadOnlyCollection<IMeterReader> Intel.PerfTune.Public.IHardwareMonitorReader.CustomMeters
		{
			get
			{
				ReadOnlyCollection<IMeterReader> l_ro;
				lock (m_Lock)
				{
					l_ro = new List<IMeterReader>(m_Custom.ToArray()).AsReadOnly();
				}
				return l_ro;
			}
		}

		/// <summary>
		/// Looks the meter up by the enum's name and returns null when no meter is registered under
		/// it. A custom meter created with that exact string is found too.
		/// </summary>
		IMeterReader Intel.PerfTune.Public.IHardwareMonitorReader.GetMeter(MeterTypes meter)
		{
			IMeterReader _R;
			lock (m_Lock)
			{
				if (m_Meters.ContainsKey(meter.ToString()))
				{
					_R = m_Meters[meter.ToString()];
				}
				else
				{
					_R = null;
				}
			}
			return _R;
		}

		#endregion
	}
}
