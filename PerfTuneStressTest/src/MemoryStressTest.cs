namespace Intel.MemoryStressTestLogic
{
    using System;

    /// <summary>
    /// Memory test over one buffer of the given size in bytes: each pass writes a pattern mixed
    /// with the word's index into every word and reads it back; every word read back different
    /// counts as an error. Passes repeat until the run time is over or stop is requested, at
    /// least one pass.
    /// </summary>
    public class MemoryStressTest
    {
        private static readonly uint[] s_Patterns = { 0x00000000, 0xFFFFFFFF, 0x55555555, 0xAAAAAAAA };

        private int m_BufferSize;
        private TimeSpan m_RunTime;
        private Predicate<object> m_StopRequested;
        private object m_State;
        private uint[] m_Buffer = null;
        private int m_ErrorsFound = 0;

        public MemoryStressTest(int bufferSize, TimeSpan runTime, Predicate<object> stopRequested, object state)
        {
            m_BufferSize = bufferSize;
            m_RunTime = runTime;
            m_StopRequested = stopRequested;
            m_State = state;
        }

        public int ErrorsFound { get { return m_ErrorsFound; } }

        /// <summary>
        /// Allocates the buffer if it is not yet and clears the error count; false when the size
        /// holds no whole word or the memory cannot be had.
        /// </summary>
        public bool InitReset()
        {
            if (m_BufferSize < sizeof(uint))
            {
                return false;
            }
            try
            {
                if (m_Buffer == null)
                {
                    m_Buffer = new uint[m_BufferSize / sizeof(uint)];
                }
            }
            catch (OutOfMemoryException)
            {
                return false;
            }
            m_ErrorsFound = 0;
            return true;
        }

        /// <summary>
        /// Runs the passes in the calling thread. Stop is also asked for between writing and
        /// reading back, so a large buffer does not delay it by a whole pass.
        /// </summary>
        public void Start()
        {
            DateTime endTime = DateTime.Now + m_RunTime;
            int pass = 0;

            do
            {
                uint pattern = s_Patterns[pass % s_Patterns.Length];
                for (int i = 0; i < m_Buffer.Length; i++)
                {
                    m_Buffer[i] = pattern ^ (uint)i;
                }
                if (m_StopRequested(m_State))
                {
                    break;
                }
                for (int i = 0; i < m_Buffer.Length; i++)
                {
                    if (m_Buffer[i] != (pattern ^ (uint)i))
                    {
                        m_ErrorsFound++;
                    }
                }
                pass++;
            }
            while (DateTime.Now < endTime && !m_StopRequested(m_State));
        }

        public void Deallocate()
        {
            m_Buffer = null;
        }
    }
}
