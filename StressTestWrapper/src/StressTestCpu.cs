/*
 * Runs the shared stress-test executable in CPU mode, using a thread count and run time fixed at
 * construction. By default it uses the CpuInfo.GetNumCpus count and a zero run time.
 */
namespace StressTestWrapper {
    using System;

    using Intel.Utilities;
    
    public class StressTestCpu : StressTestExternal {
        private uint m_numThreads;
        private TimeSpan m_runTime;
        
        public StressTestCpu() 
            : this((uint)CpuInfo.GetNumCpus(), TimeSpan.Zero) {
        }
        
        public StressTestCpu(uint numThreads, TimeSpan runTime) {
            m_runTime = runTime;
            m_numThreads = numThreads;            
        }
        
        public override void Start() { 
            Start(m_runTime);
        }
        
        public override void Start(TimeSpan execTime) {
            // The IsRunning check, reset and launch all hold the base start lock, so two
            // concurrent Start calls cannot both launch a run.
            lock (StartSynchLock) {
                if (IsRunning == false) {
                    ResetTest(execTime, CpuStressTestArgs(m_numThreads, execTime));
                    RunStressTest();
                }
            }
        }
    }
}
