/*
 * Contract for a stress test that can be started, stopped, awaited and checked for success.
 */
using System;

namespace StressTestWrapper
{
    public interface IStressTest
    {
        void Start();
        void Start(TimeSpan execTime);
        void Join();
        void Stop();
        bool TestSuccess { get; }
        bool IsRunning { get; }
    }
}
