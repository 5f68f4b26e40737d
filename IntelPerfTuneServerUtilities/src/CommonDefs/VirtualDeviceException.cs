/*
 * Exception for virtual device failures, plus static helpers that build its message text by
 * composite formatting of an item id and string arguments.
 */
using System;
using System.Text;

namespace Intel.PerfTune.CommonDefs
{
	public class VirtualDeviceException : Exception
	{
		public VirtualDeviceException(string message) : base(message)
		{
		}

		public VirtualDeviceException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public static string GetMessageFailedToSend(ItemId item_id, object message)
		{
			StringBuilder builder = new StringBuilder();
			// Uses only the runtime type name of message, which must not be null.
			builder.AppendFormat("Failed to send {0} message for {1}.", message.GetType().Name, item_id);
			return builder.ToString();
		}

		public static string GetMessage(string format, string parm1)
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat(format, parm1);
			return builder.ToString();
		}

		public static string GetMessage(string format, ItemId item_id)
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat(format, item_id);
			return builder.ToString();
		}

		public static string GetMessage2(string format, ItemId item_id, string parm2)
		{
			StringBuilder builder = new StringBuilder();
			// Format placeholder {0} takes item_id and {1} takes parm2; a higher index throws
			// FormatException.
			builder.AppendFormat(format, item_id, parm2);
			return builder.ToString();
		}
	}
}
