using System;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// An exception that is generated when auto tuning cannot go on.
    /// </summary>
    public class AutoTuneException : Exception
    {
        public AutoTuneException(string message) : base(message)
        {
        }

        public AutoTuneException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
