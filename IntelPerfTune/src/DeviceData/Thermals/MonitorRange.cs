/*
 * Stores six fixed bounds of one type and hands them out boxed as objects through IRange.
 */
using System;

namespace Intel.PerfTune.DeviceData.Thermals
{
    /// <summary>
    /// The range of a thermal item: absolute limits, the normal band and the two warning
    /// thresholds. Bounds not given default to the absolute limits.
    /// </summary>
    internal class MonitorRange<T> : IRange where T : struct, IComparable
    {
        /// <summary>
        /// Readonly, so a range never changes after construction.
        /// </summary>
        private readonly T m_Minimum, m_Maximum, m_NormalMin, m_NormalMax, m_LowWarning, m_HighWarning;

        /// <summary>
        /// Example: MonitorRange(0, 100) gives a normal band of 0 to 100 and warnings at 0 and 100.
        /// </summary>
        public MonitorRange(T min, T max)
            : this(min, max, min, max, min, max)
        { }

        /// <summary>
        /// Takes its arguments in ascending order (min, normal_min, normal_max, max), unlike the
        /// six-argument form, which takes both absolute limits first.
        /// </summary>
        public MonitorRange(T min, T normal_min, T normal_max, T max)
            : this(min, max, normal_min, normal_max, min, max)
        { }

        public MonitorRange(T range_min, T range_max, T normal_min, T normal_max, T warning_danger_low, T warning_danger_high)
        {
            m_Minimum = range_min;
            m_Maximum = range_max;
            m_NormalMin = normal_min;
            m_NormalMax = normal_max;
            m_LowWarning = warning_danger_low;
            m_HighWarning = warning_danger_high;
        }

        /// <summary>
        /// Each getter boxes the stored T, so callers must unbox to that same T.
        /// </summary>
        public object Minimum { get { return m_Minimum; } }
        public object Maximum { get { return m_Maximum; } }
        public object NormalMin { get { return m_NormalMin; } }
        public object NormalMax { get { return m_NormalMax; } }
        public object LowDangerWarningThreshold { get { return m_LowWarning; } }
        public object HighDangerWarningThreshold { get { return m_HighWarning; } }
    }
}
