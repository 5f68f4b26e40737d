//-----------------------------------------------------------------------------
// <summary>
// Exception thrown when failing to acquire a lock.
// </summary>
//-----------------------------------------------------------------------------

namespace Intel.PerfTune.Public
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception thrown when trying to acquire a lock and failing.
    /// </summary>
    [Serializable]
    public class PerfTuneAppLockUnavailableException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PerfTuneAppLockUnavailableException"/> class.
        /// </summary>
        /// <remarks>Default constructor</remarks>
        public PerfTuneAppLockUnavailableException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PerfTuneAppLockUnavailableException"/> class.
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Serialization context</param>
        /// <remarks>Serialized exception constructor</remarks>
        protected PerfTuneAppLockUnavailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
