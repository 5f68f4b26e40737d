/*
 * Keeps items of type T in three FIFO queues, one per priority, and hands them out in weighted
 * rounds in which each level may be served a set number of times, taken from the constructor or
 * from application settings. SendMessage enqueues by priority, RetrieveMessage picks a queue from
 * the remaining budgets and queue sizes, and Count sums the three queues. The queues and budget
 * counters are shared state guarded by one ReaderWriterLock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.ServerUtilities.Properties;

namespace Intel.PerfTune.ServerUtilities
{
    #region PrioritizedQueue Class
    /// <summary>
    /// A Generic Prioritized Queue that can be used to store 
    /// any type of message. Supports three levels of priority
    /// </summary>
    /// <typeparam name="T">type of object stored in the queue</typeparam>
    public class PrioritizedQueue<T>
    {
        #region Private Methods
        /// <summary>
        /// Reset the counters to their preset statuses
        /// </summary>
        private void _ResetCounts()
        {
            m_HighCurrentCounter = m_HighCounterReset;
            m_NormalCurrentCounter = m_NormalCounterReset;
            m_LowCurrentCounter = m_LowCounterReset;
        }
        #endregion  Private Methods

        #region Protected Members
        protected Queue<T> m_QueueHigh = new Queue<T>();
        protected Queue<T> m_QueueNormal = new Queue<T>();
        protected Queue<T> m_QueueLow = new Queue<T>();
        protected ProcessingState m_State = ProcessingState.Stopped;

        protected ReaderWriterLock m_Rwl = new ReaderWriterLock();
        /// <summary>
        /// Lock waits are in milliseconds, so Int32.MaxValue lets a caller block for about 24.8
        /// days before ReaderWriterLock throws ApplicationException.
        /// </summary>
        protected Int32 m_Timeout = Int32.MaxValue;

        // Counter which determines if the High Priority queue has reached its max
        protected Int32 m_HighCounterReset = Properties.Settings.Default.DefaultHighPriorityQueueCounter;
        protected Int32 m_HighCurrentCounter = 0;
        // Counter which determines if the Normal Priority queue has reached its max
        protected Int32 m_NormalCounterReset = Properties.Settings.Default.DefaultNormalPriorityQueueCounter;
        protected Int32 m_NormalCurrentCounter = 0;
        protected Int32 m_LowCounterReset = Properties.Settings.Default.DefaultLowPriorityQueueCounter;
        protected Int32 m_LowCurrentCounter = 0;
        #endregion  Protected Members

        #region Construction
        /// <summary>
        /// Live counters start at zero, so the reset is needed; without it the budgets would read
        /// as spent and the first retrievals would go to low or normal items ahead of high ones.
        /// </summary>
        public PrioritizedQueue()
        {
            // Reset the counters to status
            _ResetCounts();
        }

        public PrioritizedQueue(Int32 highPriorityCount, Int32 normalPriorityCount, Int32 lowPriorityCount)
        {
            m_HighCounterReset = highPriorityCount;
            m_NormalCounterReset = normalPriorityCount;
            m_LowCounterReset = lowPriorityCount;

            // Reset the counters to status
            _ResetCounts();
        }
        #endregion Construction

        #region Methods
        public void SendMessage(T data, MessagePriority priority)
        {
            Queue<T> queue;
            switch (priority)
            {
                case MessagePriority.High:
                    queue = m_QueueHigh;
                    break;

                case MessagePriority.Normal:
                    queue = m_QueueNormal;
                    break;

                case MessagePriority.Low:
                    queue = m_QueueLow;
                    break;
                
                default:
                    queue = m_QueueNormal;
                    break;
            }

            m_Rwl.AcquireWriterLock(m_Timeout);
            try
            {
                queue.Enqueue(data);
            }
            finally
            {
                m_Rwl.ReleaseWriterLock();
            }
        }

        public T RetrieveMessage()
        {
            // A writer lock is needed because choosing a queue, updating budgets and dequeuing
            // must happen as one step.
            m_Rwl.AcquireWriterLock(m_Timeout);
            try
            {
                Queue<T> queue;

                // Low is served only when high and normal are both spent or empty. With budgets
                // High 3, Normal 2, Low 1 and all queues full, retrievals go H, H, H, N, N, L; the
                // low step drops its counter to 0 and resets all three, so the pattern repeats.
                if ((m_HighCurrentCounter == 0 || m_QueueHigh.Count == 0) &&
                    (m_NormalCurrentCounter == 0 || m_QueueNormal.Count == 0) &&
                    m_QueueLow.Count > 0)
                {
                    // Zeroing the higher budgets makes items that arrive during the low turn wait
                    // until the low budget is spent and _ResetCounts restores every level.
                    m_HighCurrentCounter = 0;
                    m_NormalCurrentCounter = 0;
                    queue = m_QueueLow;

                    m_LowCurrentCounter--;
                    if (m_LowCurrentCounter == 0)
                        _ResetCounts();
                }
                else if ((m_HighCurrentCounter == 0 || m_QueueHigh.Count == 0) &&
                         m_QueueNormal.Count > 0)
                {
                    // Likewise, high items arriving during the normal turn wait for the next
                    // round.
                    m_HighCurrentCounter = 0;
                    queue = m_QueueNormal;

                    m_NormalCurrentCounter--;
                    // When low items wait, a spent normal budget hands the next turn to low
                    // instead of resetting; the <= also covers entering this branch with the
                    // budget already at 0 while low is empty.
                    if (m_QueueLow.Count == 0 && m_NormalCurrentCounter <= 0)
                        _ResetCounts();
                }
                else
                {
                    // Also reached when every queue is empty, in which case the count check below
                    // throws.
                    queue = m_QueueHigh;

                    m_HighCurrentCounter--;
                    if (m_QueueLow.Count == 0 && m_QueueNormal.Count == 0 && m_HighCurrentCounter <= 0)
                        _ResetCounts();
                }

                if (queue.Count > 0)
                    return queue.Dequeue();
                else
                    throw new System.ApplicationException("No items left to get from the queue.");
            }
            finally
            {
                m_Rwl.ReleaseWriterLock();
            }
        }
        #endregion Methods

        #region Public Properties
        public virtual Int32 Count
        {
            get
            {
                Int32 retVal = 0;
                // The reader lock lets Count calls overlap while excluding writers; the total may
                // be stale once the lock is released.
                m_Rwl.AcquireReaderLock(m_Timeout);
                try
                {
                    retVal += m_QueueHigh.Count;
                    retVal += m_QueueNormal.Count;
                    retVal += m_QueueLow.Count;
                }
                finally
                {
                    m_Rwl.ReleaseReaderLock();
                }

                return retVal;
            }
        }
        #endregion
    }
    #endregion PrioritizedQueue Class
}
