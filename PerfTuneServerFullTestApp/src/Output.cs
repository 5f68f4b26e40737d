using System;
using System.Collections.Generic;

using Intel.PerfTune.Public;

namespace Test
{
    /// <summary>
    /// The simulator's console output: one line per meter, its type and reading.
    /// </summary>
    public static class Output
    {
        public static void WriteInfo(IEnumerable<IMeterReader> meters)
        {
            foreach (IMeterReader meter in meters)
            {
                Console.WriteLine("  {0} = {1}", meter.MeterType, meter.Value);
            }
        }
    }
}
