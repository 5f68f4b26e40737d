using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using ItemId=Intel.PerfTune.CommonDefs.ItemId;
using Intel.PerfTune.Public;
using Intel.PerfTune.Profile;
using Intel.Utilities;

namespace Intel.PerfTune.CmdHandler
{
	/// <summary>
	/// Represents a set of state values relevant for autotuning.
	/// </summary>
	public interface IAutoTuneState
	{
		/// <summary>
		/// SnapshotAtStart and SnapshotAtEnd are keyed by string rather than ItemId, matching what
		/// GetSystemStateSnapshot returns.
		/// </summary>
		SerializableDictionary<string, IComparable> SnapshotAtStart { get; set; }
		SerializableDictionary<string, IComparable> SnapshotAtEnd { get; set; }
		ManualTuneProfile StateAtStart { get; set; }
		DateTime? TimeScriptCompleted { get; set; }

		bool StopRequested { get; set; }
		bool StopRequestedDone { get; set; }
		bool CriticalErrorStopped { get; set; }
		DateTime TimeStarted { get; set; }

		AutoTuneProfile AutoTuneInput { get; }
		/// <summary>
		/// Each entry is an argument array; entries are read by the Launch Stage operation only.
		/// </summary>
		IList<object[]> StageArguments { get; } // used by the Launch Stage operation only

		int CurrentStage { get; set; }

		IDictionary<ConstraintTypes, IComparable> Constraints { get; }

		/// <summary>
		/// OriginalValues, WorkingValues and ExpectedValuesOnReboot are keyed by ItemId, so each
		/// item holds at most one value per dictionary.
		/// </summary>
		IDictionary<ItemId, IComparable> OriginalValues { get; }
		IDictionary<ItemId, IComparable> WorkingValues { get; }
		IDictionary<ItemId, IComparable> ExpectedValuesOnReboot { get; }

		IDictionary<string, object> CustomData { get; }

		// this is a bit of a hack. we set a flag before rebooting if we want to be able to restore
		// the system back at the starting state before tuning started in case testing fails.
		// we ping this flag to ensure it is still in effect during reboot process.
		bool RestoreRebootRequested { get; set; }
		int TotalAllowedAttempts { get; }
		/// <summary>
		/// AttemptsRemaining and TotalAllowedAttempts are read-only here; the implementation
		/// decides how they change.
		/// </summary>
		int AttemptsRemaining { get; }
		void Reset();
		void Lock();
		void UnLock();

		// The log of autotuning events is maintain by the CmdHandler, then exported to an ST as an Execution Log Artifact
		List<AutoTuningLogEntry> AutoTuningLog { get; }
		/// <summary>
		/// author_id takes the hierarchical ID of the script operation, as given by
		/// IScriptOperation.ID.
		/// </summary>
		void AddLogEntry(ICollection<uint> author_id, AutoTuneLogEntryTypes entry_type, string text);

		// this timespan accumulates the total time added by a Delay operation.
		TimeSpan TotalElapsedDelays { get; set; }
	}
}
