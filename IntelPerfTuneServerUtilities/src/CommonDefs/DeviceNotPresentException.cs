using System;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// An exception that is generated when an operation fails due to the underlying device not being present (e.g., an SMbus
    /// device does not respond properly, or an MSR that exists on one model of processor may not exist on another).
    /// </summary>
	public class DeviceNotPresentException : Exception
	{
		/// <summary>
		/// Use this when the hardware is absent, as distinct from HardwareException, which is for a
		/// failed access to hardware that is present.
		/// </summary>
		public DeviceNotPresentException(string message) : base(message)
		{
		}

		public DeviceNotPresentException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
