/*
 * Runs one stress test chosen by the command line and returns its result as the process exit code.
 * Main rejects one platform type, then matches the first argument to a timed sleep test, a CPU
 * test in a native library or a memory test, and parses the remaining arguments as numbers. Each
 * test returns one of the codes below, and any exception in parsing or testing becomes E_ERROR.
 */
namespace PerfTuneStressTest
{
    using Intel.MemoryStressTestLogic;
    using Intel.Utilities;
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal static class Program
    {
        private const int E_SUCCESS = 0;
        private const int E_ERROR = -1;
        private const int E_NO_TESTS_RAN = -2;
        private const int E_TEST_NOT_FOUND = -3;
        private const int E_ERROR_DURING_TEST = -4;
        private const int E_ERROR_UNSUPPORTED_PLATFORM = -5;

        [DllImport("CpuStressTest.dll")]
        private static extern void BeginCpuStressTest(uint numThreads, uint runTime);
        [DllImport("CpuStressTest.dll")]
        private static extern void InitStressTest();

        /// <summary>
        /// Sleeps in one-second steps until the end time has passed, so it returns up to about a
        /// second late: runTime 30 takes roughly 30 to 31 seconds, and runTime 0 still sleeps once.
        /// </summary>
        private static int DoTestStressTest(uint runTime)
        {
            DateTime endTime = DateTime.Now + TimeSpan.FromSeconds(runTime);

            while (DateTime.Now <= endTime)
            {
                Thread.Sleep(1000);
            }

            return E_SUCCESS;
        }

        private static int DoCpuStressTest(uint numThreads, uint runTime)
        {
            // The init call always runs before each native run. The result is E_SUCCESS whatever
            // the native calls do, because they return nothing.
            InitStressTest();

            BeginCpuStressTest(numThreads, runTime);

            return E_SUCCESS;
        }

        private static int DoMemoryTest(int buffSize, uint runTime)
        {
            MemoryStressTest mst = null;
            int rv = E_SUCCESS;

            try
            {
                // If the constructor throws, mst stays null, so the finally block skips
                // Deallocate.
                mst = new MemoryStressTest(buffSize, TimeSpan.FromSeconds(runTime), MstStopRequested, null);
                if (!mst.InitReset())
                {
                    rv = E_ERROR_DURING_TEST;
                }
                else
                {
                    mst.Start();

                    // Any found error gives E_ERROR_DURING_TEST, the same code as a failed init or
                    // an exception.
                    rv = (mst.ErrorsFound == 0) ? E_SUCCESS : E_ERROR_DURING_TEST;
                }
            }
            catch
            {
                rv = E_ERROR_DURING_TEST;
            }
            finally
            {
                // Deallocate runs after a failed init, a thrown exception or a normal run alike.
                if (mst != null)
                {
                    mst.Deallocate();
                }
            }

            return rv;
        }

        /// <summary>
        /// Passed to the memory test as its stop callback, and it always returns false.
        /// </summary>
        private static bool MstStopRequested(object state)
        {
            bool rv = false;

            return rv;
        }

        private static bool ValidatePlatform()
        {
            bool isValid = false;

            // Every platform except this one type is accepted.
            if (PlatformDetection.GetPlatformType() != PlatformDetection.Platform.BAYTRAIL)
            {
                isValid = true;
            }
            return isValid;
        }

        [STAThread]
        private static int Main(string[] args)
        {
            // This code is returned for no arguments, or for a known command given too few
            // arguments.
            int rv = E_NO_TESTS_RAN;

            try
            {
                uint runTime = 0;
                uint numThreads = 0;
                int buffSize = 0;

                // Check if platform is valid
                if (!ValidatePlatform()) {
                    rv = E_ERROR_UNSUPPORTED_PLATFORM;
                }
                else {
                    if (args.Length > 0)
                    {
                        // ToUpper makes commands case-insensitive, so "tst" and "Tst" both match.
                        switch (args[0].ToUpper())
                        {
                            // TST Test Time(sec)                      => TST 30
                            case "TST":
                                if (args.Length >= 2)
                                {
                                    // Convert throws on text that is not a number or on a negative
                                    // value, and Main's catch turns that into E_ERROR.
                                    runTime = Convert.ToUInt32(args[1]);
                                    rv = DoTestStressTest(runTime);
                                }
                                break;
                            // CPU Test runTime numThreads             => CPU 30 1
                            case "CPU":
                                if (args.Length >= 3)
                                {
                                    runTime = Convert.ToUInt32(args[1]);
                                    numThreads = Convert.ToUInt32(args[2]);
                                    rv = DoCpuStressTest(numThreads, runTime);
                                }
                                break;
                            // MEM Test runTime memSize                => MEM 30 1000
                            case "MEM":
                                if (args.Length >= 3) {
                                    runTime = Convert.ToUInt32(args[1]);
                                    // The size is parsed as a signed int, unlike the run time, and
                                    // is passed unchecked to the memory test.
                                    buffSize = Convert.ToInt32(args[2]);                                  
                                    rv = DoMemoryTest(buffSize, runTime);
                                }
                                break;
                            default:
                                rv = E_TEST_NOT_FOUND;
                                break;
                        }
                    }
                }
            }
            catch
            {
                rv = E_ERROR;
            }

            return rv;
        }
    }
}
