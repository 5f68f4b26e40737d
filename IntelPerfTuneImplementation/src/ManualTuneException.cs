/*
 * Exception type that passes its message, and optionally an inner exception, straight to the base
 * Exception.
 */
using System;

namespace Intel.PerfTune.Implementation
{
    public class ManualTuneException : Exception
    {
        public ManualTuneException( string msg )
            : base( msg )
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so its stack trace stays available.
        /// </summary>
        public ManualTuneException( string msg, Exception inner_exception )
            : base( msg, inner_exception )
        {
        }
    }
}
