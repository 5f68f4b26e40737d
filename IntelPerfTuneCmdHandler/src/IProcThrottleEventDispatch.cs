/*
 * Declares an internal contract for dispatching processor throttle events.
 */
namespace Intel.PerfTune.CmdHandler
{
	internal interface IProcThrottleEventDispatch
	{
		void DispatchProcThrottleEvent();
	}
}
