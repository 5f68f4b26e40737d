/*
 * Tests the stress tools and the platform check. It covers the stress program's exit code for each
 * mode and the memory test finding one planted bit error. It also covers the wrapper judging a run
 * by its exit code, and the platform check on the simulated host bridge. Run starts a program from
 * the output folder, optionally setting PERFTUNE_MACHINE for the child only, and returns the low
 * byte of its exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Intel.MemoryStressTestLogic;
using PlatformCheck;
using StressTestWrapper;
using Xunit;

namespace PerfTune.Tests
{
    public class StressToolsTests
    {
        /// <summary>
        /// Output folder of the test assembly, where the programs and machine descriptions are
        /// found.
        /// </summary>
        private static readonly string Dir = Path.GetDirectoryName(typeof(StressToolsTests).Assembly.Location);

        // Runs a program of the output folder; exit codes compare in their low byte, as Unix returns them.
        private static int Run(string exe, string args, string machine = null)
        {
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(Dir, exe), args) { UseShellExecute = false, RedirectStandardOutput = true };
            if (machine != null)
                start.EnvironmentVariables["PERFTUNE_MACHINE"] = Path.Combine(Dir, machine);
            using (Process process = Process.Start(start))
            {
                // Output is read to the end before waiting, so a full pipe cannot stall the child.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Example: an exit code of -2 becomes 254, and the test masks its expected value
                // the same way.
                return process.ExitCode & 0xFF;
            }
        }

        [Theory]
        [InlineData("TST 0", 0)]
        [InlineData("CPU 0 2", 0)]
        [InlineData("MEM 0 4096", 0)]
        [InlineData("MEM 0 0", -4)]
        [InlineData("", -2)]
        [InlineData("CPU 1", -2)]
        [InlineData("XYZ 1", -3)]
        [InlineData("TST x", -1)]
        public void StressExeReturnsTheExitCodeOfItsMode(string args, int exitCode)
        {
            Assert.Equal(exitCode & 0xFF, Run("PerfTuneStressTest.exe", args));
        }

        [Fact]
        public void MemoryTestFindsAPlantedError()
        {
            MemoryStressTest test = null;
            // Private buffer reached by reflection so the callback can corrupt it.
            FieldInfo buffer = typeof(MemoryStressTest).GetField("m_Buffer", BindingFlags.NonPublic | BindingFlags.Instance);
            // Asked for stop between writing and reading back: flip one bit of the written buffer.
            test = new MemoryStressTest(4096, TimeSpan.Zero, state => { ((uint[])buffer.GetValue(test))[100] ^= 4; return false; }, null);

            Assert.True(test.InitReset());
            test.Start();
            // One flipped bit at index 100 must count as exactly one error.
            Assert.Equal(1, test.ErrorsFound);
            test.Deallocate();
        }

        [Fact]
        public void WrapperJudgesTheRunByTheExitCode()
        {
            IStressTest cpu = new StressTestCpu(1, TimeSpan.Zero);
            cpu.Start();
            cpu.Join();
            Assert.True(cpu.TestSuccess);

            IStressTest memory = new StressTestMemory(0, TimeSpan.Zero);
            memory.Start();
            memory.Join();
            // Size 0 fails, matching the -4 exit code of "MEM 0 0" above.
            Assert.False(memory.TestSuccess);

            // A start while the run goes on (its worker sleeping between polls) leaves the stop asked for in force.
            memory = new StressTestMemory(4096, TimeSpan.FromSeconds(4));
            memory.Start();
            Thread.Sleep(1500);
            memory.Stop();
            memory.Start();
            memory.Join();
            // Ending with TestSuccess false shows the earlier Stop still applies despite the
            // second Start.
            Assert.False(memory.TestSuccess);
        }

        [Fact]
        public void PlatformCheckAcceptsAnApprovedHostBridge()
        {
            string deviceId, vendorId;
            Assert.True(new PlatformChecker().PlatformCheck(out deviceId, out vendorId));
            // IDs as reported for the simulated host bridge.
            Assert.Equal("3405", deviceId);
            Assert.Equal("8086", vendorId);
        }

        [Fact]
        public void PlatformCheckRefusesAnUnknownVendor()
        {
            // With a machine description naming an unknown vendor, the example program exits with
            // 1.
            Assert.Equal(1, Run("PlatformCheckExample.exe", "", "UnknownVendorMachine.xml"));
        }
    }
}
