/*
 * Rate-limits a stream of values for a callback. Changed calls the callback at once when nothing
 * has been passed yet or the interval since the last pass is over. Otherwise it records the value
 * and arms a one-shot timer for the rest of the interval, and further changes meanwhile only
 * overwrite the recorded value. The lock guards the pending flag, the stopwatch and the latest
 * value, while the callback itself always runs outside it.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Intel.GenericParameters.Implementation
{
    /// <summary>
    /// Passes on at most one change per interval. A change that comes sooner is held and
    /// passed on, with the latest value, when the interval is over, from a timer thread.
    /// </summary>
    internal sealed class ChangeThrottle<T> : IDisposable
    {
        readonly object m_Lock = new object();
        readonly float m_IntervalMs;
        readonly Action<T> m_Pass;
        readonly Timer m_Timer;
        readonly Stopwatch m_SinceLastPass = new Stopwatch();
        bool m_Pending;
        bool m_Disposed;
        T m_Latest;

        internal ChangeThrottle(float interval_ms, Action<T> pass)
        {
            m_IntervalMs = interval_ms;
            m_Pass = pass;
            m_Timer = new Timer(_OnTimer);
        }

        internal void Changed(T new_value)
        {
            lock (m_Lock)
            {
                if (m_Disposed)
                    return;
                m_Latest = new_value;
                if (m_Pending)
                    return;
                // A stopped stopwatch means nothing has been passed yet, so wait is 0. Example
                // with a 100 ms interval: with the last pass at 0 ms, a change at 30 ms gives wait
                // 70, so the timer is set for 70 ms.
                double wait = m_SinceLastPass.IsRunning ? m_IntervalMs - m_SinceLastPass.Elapsed.TotalMilliseconds : 0;
                if (wait > 0)
                {
                    m_Pending = true;
                    m_Timer.Change((long)Math.Ceiling(wait), Timeout.Infinite);
                    return;
                }
                m_SinceLastPass.Restart();
            }
            m_Pass(new_value);
        }

        void _OnTimer(object state)
        {
            T value;
            lock (m_Lock)
            {
                if (m_Disposed || !m_Pending)
                    return;
                m_Pending = false;
                m_SinceLastPass.Restart();
                value = m_Latest;
            }
            m_Pass(value);
        }

        public void Dispose()
        {
            lock (m_Lock)
                m_Disposed = true;
            m_Timer.Dispose();
        }
    }
}
