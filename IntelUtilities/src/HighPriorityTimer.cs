/*
 * Runs a timer loop on its own thread at the highest thread priority. Setting Enabled to true
 * creates a loop state and starts a thread that sleeps Interval milliseconds, raises Elapsed with
 * the current time, and repeats. When AutoReset is false, the loop stops itself after one tick.
 * Setting Enabled to false clears the keep-running flag on the current loop state and drops the
 * reference, so that thread exits after its current sleep and a later enable starts a fresh loop.
 * Each thread checks only its own state object, so a stopping loop cannot be revived by a new one.
 */
using System;
using System.Threading;

namespace Intel.Utilities
{
    public class HighPriorityTimer : IDisposable
    {
        /// <summary>
        /// Delegates and methods
        /// </summary>
        public delegate void HighPriorityElapsedEventHandler(Object sender, DateTime signal_time);

        /// <summary>
        /// for locking access to Enabled property
        /// </summary>
        private Object m_Lock = new Object();

        /// <summary>
        /// State for one loop, handed to its thread as the start argument, so replacing m_LoopState
        /// never changes what an already-running thread checks.
        /// </summary>
        private class _TimerLoopState
        {
            public Thread m_TimerThread;
            public bool m_KeepRunning;
        }

        /// <summary>
        /// Milliseconds, read again before every sleep, so a change applies from the next tick; 250
        /// gives roughly four ticks a second plus handler time.
        /// </summary>
        public double Interval;
        HighPriorityTimer._TimerLoopState m_LoopState;

        /// <summary>
        /// The sleep comes before the first signal, so enabling fires nothing at once. The next
        /// sleep starts only after the handlers return, so their run time adds to the period.
        /// </summary>
        private void _TimerLoop(Object timer_loop_state)
        {
            _TimerLoopState loopState = (_TimerLoopState)timer_loop_state;

            while (true == loopState.m_KeepRunning)
            {
                // sleep
                Thread.Sleep(TimeSpan.FromMilliseconds(this.Interval));
                // signal event
                if (null != hpe)
                {
                    // Handlers run on the timer thread, not on the thread that enabled the timer.
                    hpe(this, DateTime.Now);
                }

                // if we only need to be enabled once, then shut it down now
                lock (this.m_Lock)
                {
                    // Taken under the same lock as the Enabled setter.
                    if (AutoReset == false)
                    {
                        loopState.m_KeepRunning = false;
                    }
                }
            }

            // we're done, so signify it
            loopState.m_TimerThread = null;
        }

        HighPriorityTimer.HighPriorityElapsedEventHandler hpe;
        /// <summary>
        /// Synchronized add and remove lock on the instance, so concurrent subscribers do not lose
        /// each other's delegates.
        /// </summary>
        public event HighPriorityTimer.HighPriorityElapsedEventHandler Elapsed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { hpe += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { hpe -= value; }
        }

        public Boolean AutoReset;
        public Boolean Enabled
        {
            get 
            {
                // After a one-shot loop stops itself, m_LoopState is still set but its flag is
                // false, so this reads false.
                return (m_LoopState != null) && m_LoopState.m_KeepRunning;
            }
            set 
            {
                lock (m_Lock)
                {
                    if (value == false)
                    {
                        if (null != m_LoopState)
                        {
                            m_LoopState.m_KeepRunning = false;
                            // make sure we forget old loop states, also one that a one-shot loop
                            // has already stopped itself, so that enabling starts a new loop
                            m_LoopState = null;
                        }
                    }
                    else
                    {
                        // An existing loop state blocks a restart, even one from a finished
                        // one-shot loop. Restarting therefore needs Enabled = false first.
                        if (null == m_LoopState)
                        {
                            m_LoopState = new _TimerLoopState();
                            m_LoopState.m_KeepRunning = true;
                            m_LoopState.m_TimerThread = new Thread(_TimerLoop);
                            m_LoopState.m_TimerThread.Priority = ThreadPriority.Highest;
                            m_LoopState.m_TimerThread.Start(m_LoopState);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stops the loop; the thread ends after its current sleep and handler call.
        /// </summary>
        public void Dispose()
        {
            this.Enabled = false;
        }
    }
}
