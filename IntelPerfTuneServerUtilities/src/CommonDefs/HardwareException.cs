using System;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// An exception that is generated when a failure occurs relating to hardware access.  This is normally encapsulated
    /// by a virtual device exception (see VirtualDeviceException).
    /// </summary>
	public class HardwareException : Exception
	{
		/// <summary>
		/// Normally wrapped in a VirtualDeviceException before reaching callers; see the class
		/// summary.
		/// </summary>
		public HardwareException(string message) : base(message)
		{
		}

		public HardwareException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
