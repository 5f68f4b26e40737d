/*
 * Three initialization outcomes: initialized, not yet initialized, or not supported at all.
 */
using Intel.PerfTune.Public;
using Intel.PerfTune.CommonDefs;
using Intel.Utilities;
using CmnDefs = Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.CmdHandler
{
	public enum InitStatus { INITIALIZED, NOT_INITIALIZED, NOT_SUPPORTED };

}
