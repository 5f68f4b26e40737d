using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// This class represents the base class for all monitor values.
    /// </summary>
    /// <typeparam name="T">IComparable</typeparam>
    internal abstract class MonitorItemData<T> : NumericRangeData<T>, IMonitor<T>
        where T : struct, IComparable
    {
        /// <summary>
        /// Keep this member protected for faster access from derived classes.
        /// </summary>
        protected T m_LowWarningThreshold;

        /// <summary>
        /// Keep this member protected for faster access from derived classes.
        /// </summary>
        protected T m_NormalMin;

        /// <summary>
        /// Keep this member protected for faster access from derived classes.
        /// </summary>
        protected T m_NormalMax;

        /// <summary>
        /// Keep this member protected for faster access from derived classes.
        /// </summary>
        protected T m_HighWarningThreshold;


        /// <summary>
        /// Warning thresholds and the normal range default to the absolute range ends. No value
        /// inside min..max falls into a warning band.
        /// </summary>
        public MonitorItemData(ItemId item, T min, T max)
            : base(min, max, item, false, false, SettingModes.ReadOnly)
        {
            m_LowWarningThreshold = min;
            m_NormalMin = min;
            m_NormalMax = max;
            m_HighWarningThreshold = max;
        }

        public MonitorItemData(ItemId item, T range_min, T range_max, T normal_min, T normal_max, T warning_danger_low, T warning_danger_high)
            // Start with the absolute range
            : base(range_min, range_max, item, false, false, SettingModes.ReadOnly)
        {
            // The checks enforce range_min <= warning_danger_low <= normal_min <= normal_max <=
            // warning_danger_high <= range_max, with equality allowed. For example, 0, 20, 30, 70,
            // 80, 100 passes, but normal_min 10 with warning_danger_low 20 throws.
            if (warning_danger_low.CompareTo(range_min) < 0)
            {
                throw new ArgumentException("warning_danger_low must be >= than range_min");
            }
            if (normal_min.CompareTo(warning_danger_low) < 0)
            {
                throw new ArgumentException("normal_min must be >= than warning_danger_low");
            }
            if (normal_max.CompareTo(normal_min) < 0)
            {
                throw new ArgumentException("normal_max must be >= than normal_min");
            }
            if (warning_danger_high.CompareTo(normal_max) < 0)
            {
                throw new ArgumentException("warning_danger_high must be >= than normal_max");
            }
            if (range_max.CompareTo(warning_danger_high) < 0)
            {
                throw new ArgumentException("range_max must be >= than warning_danger_high");
            }

            // These fields are assigned only after every ordering check has passed, so a failing
            // call leaves no partial state here.
            m_LowWarningThreshold = warning_danger_low;
            m_NormalMin = normal_min;
            m_NormalMax = normal_max;
            m_HighWarningThreshold = warning_danger_high;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Warning Threshold below which the highest Warning is raised.
        /// </summary>
        public T LowWarningThreshold
        {
            get
            {
                return m_LowWarningThreshold;
            }
            // The setter stores the value without the ordering checks the constructor applies.
            // Keeping the chain ordered is left to the caller.
            set
            {
                m_LowWarningThreshold = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum value of the normal range of the sensor.
        /// If a value below this one is received, a simple warning will be raised.
        /// </summary>
        public T NormalMin
        {
            get
            {
                return m_NormalMin;
            }
            set
            {
                m_NormalMin = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of the normal range of the sensor.
        /// If a value above this one is received, a simple warning will be raised.
        /// </summary>
        public T NormalMax
        {
            get
            {
                return m_NormalMax;
            }
            set
            {
                m_NormalMax = value;
            }
        }

        /// <summary>
        /// Gets or sets the Warning Threshold above which the highest temperature warning is raised.
        /// </summary>
        public T HighWarningThreshold
        {
            get
            {
                return m_HighWarningThreshold;
            }
            set
            {
                m_HighWarningThreshold = value;
            }
        }
        #endregion

        #region IMonitor Members

        /// <summary>
        /// Explicit implementations box the typed thresholds for non-generic IMonitor callers.
        /// </summary>
        System.IComparable IMonitor.LowWarningThreshold
        {
            get { return LowWarningThreshold; }
        }

        System.IComparable IMonitor.NormalMin
        {
            get { return NormalMin; }
        }

        System.IComparable IMonitor.NormalMax
        {
            get { return NormalMax; }
        }

        System.IComparable IMonitor.HighWarningThreshold
        {
            get { return HighWarningThreshold; }
        }
        #endregion
    }
}
