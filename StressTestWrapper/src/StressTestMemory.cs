/*
 * Runs the shared stress-test executable in memory mode, using a buffer size and run time fixed at
 * construction. The defaults, 409600 and zero, give the arguments "MEM 0 409600".
 */
namespace StressTestWrapper {
    using System;

    using Intel.Utilities;
    
    public class StressTestMemory : StressTestExternal {
        private const int DEFAULT_BUFF_SIZE = 409600;

        private int m_buffer_sz;
        private TimeSpan m_runtime;
        
        public StressTestMemory() : 
                this(DEFAULT_BUFF_SIZE, TimeSpan.Zero) {
            
        }
        
        public StressTestMemory(int bufferSize, TimeSpan runTime) {
            m_runtime = runTime;
            m_buffer_sz = bufferSize;
        }
        
        public override void Start() {
            Start(m_runtime);
        }
        
        public override void Start(TimeSpan runTime) {
            // The check, reset and launch share the base start lock, so a Start while a run is
            // alive does nothing.
            lock (StartSynchLock) {
                if (IsRunning == false) {
                    ResetTest(runTime, MemoryStressTestArgs(m_buffer_sz, runTime));
                    RunStressTest();
                }
            }
        }
    }
}
