using System;
using System.Collections.Generic;

using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;

namespace Test
{
    /// <summary>
    /// Console output of the simulator: after each update of a meter group, one line per meter
    /// with its type and its new reading.
    /// </summary>
    public static class Output
    {
        public static void WriteInfo<T>(IList<IMeter<T>> meters) where T : IComparable
        {
            foreach (IMeterReader<T> meter in meters)
            {
                Console.WriteLine("  {0}={1}", meter.MeterType, meter.Value);
            }
        }
    }
}
