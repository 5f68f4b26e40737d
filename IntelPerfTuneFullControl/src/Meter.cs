/*
 * Every write to a meter goes through _SetReading, which stores the unclamped reading, clamps it
 * into the gauge for Value and raises OnMeterStateChanged. MeterState is worked out on each read
 * from the raw reading and the four bounds fixed at construction. The enum constructor chains to
 * the name-based one and then replaces the meter type.
 */
using System;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// A hardware reading on a gauge from min to max. The server writes each reading through the
    /// full-control Value: RawValue keeps the reading as read, Value keeps it inside the gauge
    /// range, and every reading raises OnMeterStateChanged with its state (normal inside the normal
    /// band, danger beyond a warning-danger threshold, warning between them).
    /// </summary>
    public class Meter<T> : ContinuousNumericParameter<T>, IMeter<T> where T : IComparable
    {
        readonly MeterTypes m_MeterType;
        readonly string m_Name;
        readonly T m_NormalMin;
        readonly T m_NormalMax;
        readonly T m_ThresholdLow;
        readonly T m_ThresholdHigh;
        T m_RawValue;
        DelegatePropertyChanged<IMeterReader<T>, MeterState<T>> m_OnMeterStateChanged;

        /// <summary>
        /// The chained constructor runs first and sets the type to (MeterTypes)(-1); the assignment
        /// in this body then replaces it, while the name stays the enum's ToString text.
        /// </summary>
        public Meter(MeterTypes meter_type, T value, T min, T max, T normal_min, T normal_max, T threshold_warning_danger_low, T threshold_warning_danger_high)
            : this(meter_type.ToString(), value, min, max, normal_min, normal_max, threshold_warning_danger_low, threshold_warning_danger_high)
        {
            m_MeterType = meter_type;
        }

        /// <summary>
        /// A custom meter, known by its name only; its MeterType is no member of MeterTypes.
        /// </summary>
        public Meter(string meter_type, T value, T min, T max, T normal_min, T normal_max, T threshold_warning_danger_low, T threshold_warning_danger_high)
            : base(_Clamp(value, min, max), min, max)
        {
            // The base parameter got the clamped value while m_RawValue keeps the given one: with
            // min 0, max 100 and value 120, Value starts at 100 and RawValue at 120.
            m_MeterType = (MeterTypes)(-1);
            m_Name = meter_type;
            m_RawValue = value;
            m_NormalMin = normal_min;
            m_NormalMax = normal_max;
            m_ThresholdLow = threshold_warning_danger_low;
            m_ThresholdHigh = threshold_warning_danger_high;
        }

        public MeterTypes MeterType { get { return m_MeterType; } }
        /// <summary>
        /// Inclusive checks on the enum's numeric order, so each flag holds only for a type whose
        /// value falls between the first and last member of its group.
        /// </summary>
        public bool IsFanSpeed { get { return m_MeterType >= MeterTypes.Fan0 && m_MeterType <= MeterTypes.Fan25; } }
        public bool IsTemperature { get { return m_MeterType >= MeterTypes.Temperature0 && m_MeterType <= MeterTypes.Temperature50; } }
        public bool IsVoltage { get { return m_MeterType >= MeterTypes.Voltage0 && m_MeterType <= MeterTypes.Voltage25; } }
        public T RawValue { get { return m_RawValue; } }
        public T NormalMin { get { return m_NormalMin; } }
        public T NormalMax { get { return m_NormalMax; } }
        public T ThresholdWarningDangerLow { get { return m_ThresholdLow; } }
        public T ThresholdWarningDangerHigh { get { return m_ThresholdHigh; } }

        public MeterState<T> MeterState
        {
            get
            {
                // Warning is the default, and danger is tested first, so a reading past a
                // threshold is Danger even inside the normal band. With thresholds 10 and 90 and a
                // normal band of 30 to 70, raw 5 gives Danger, 50 gives Normal and 80 gives
                // Warning. The raw reading is used, so values clipped by the gauge can still reach
                // Danger.
                NumericParameterStates state = NumericParameterStates.Warning;
                if (m_RawValue.CompareTo(m_ThresholdLow) < 0 || m_RawValue.CompareTo(m_ThresholdHigh) > 0)
                    state = NumericParameterStates.Danger;
                else if (m_RawValue.CompareTo(m_NormalMin) >= 0 && m_RawValue.CompareTo(m_NormalMax) <= 0)
                    state = NumericParameterStates.Normal;
                return new MeterState<T>(m_RawValue, state);
            }
        }

        /// <summary>
        /// True while someone watches the meter, so the server keeps polling its hardware.
        /// </summary>
        public bool KeepUpdated { get { return m_OnMeterStateChanged != null; } }

        /// <summary>
        /// Handlers are kept in m_OnMeterStateChanged so that KeepUpdated and _DetachHandlers can
        /// test and clear the list.
        /// </summary>
        public event DelegatePropertyChanged<IMeterReader<T>, MeterState<T>> OnMeterStateChanged
        {
            add { m_OnMeterStateChanged += value; }
            remove { m_OnMeterStateChanged -= value; }
        }

        public override string ToString()
        {
            return m_Name;
        }

        void _SetReading(T reading)
        {
            m_RawValue = reading;
            // Inside the class, Value names the inherited property, not the explicit
            // implementations below, so this assignment does not re-enter _SetReading.
            Value = _Clamp(reading, Minimum, Maximum);
            // Copied to a local before the null test so a handler removed in between cannot leave
            // a null delegate to invoke.
            DelegatePropertyChanged<IMeterReader<T>, MeterState<T>> handlers = m_OnMeterStateChanged;
            if (handlers != null)
                handlers(this, MeterState);
        }

        static T _Clamp(T value, T min, T max)
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        /// <summary>
        /// After this, KeepUpdated turns false as well.
        /// </summary>
        protected override void _DetachHandlers()
        {
            base._DetachHandlers();
            m_OnMeterStateChanged = null;
        }

        #region Readings written by the server
        /// <summary>
        /// All three interface views write through _SetReading and read back the clamped Value. A
        /// reading set through any of them therefore updates RawValue and notifies watchers alike,
        /// with the untyped view converting through the inherited _Convert first.
        /// </summary>
        T IParameterContinuousNumeric<T>.Value
        {
            get { return Value; }
            set { _SetReading(value); }
        }
        T IParameter<T>.Value
        {
            get { return Value; }
            set { _SetReading(value); }
        }
        IComparable IParameter.Value
        {
            get { return Value; }
            set { _SetReading(_Convert(value)); }
        }
        #endregion
    }
}
