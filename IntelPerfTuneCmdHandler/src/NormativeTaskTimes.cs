/*
 * Holds serializable integer times for apply-commit and reboot tasks.
 */
using System;

namespace Intel.PerfTune.CmdHandler
{
	[Serializable]
	public struct NormativeTaskTimes
	{
		public int ApplyCommitTime;
		public int RebootTime;
	}
}
