/*
 * Issues process-wide event ids by atomically incrementing a shared counter, first id 1.
 */
using System.Threading;

namespace Intel.PerfTune.CommonDefs
{
	public static class EventIdGenerator
	{
		private static long TheIdNumber;

		public static EventId GenerateEventId()
		{
			return (EventId)Interlocked.Increment(ref TheIdNumber);
		}
	}
}
