using System;
using System.Threading;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Public;
using Intel.Utilities;

namespace Intel.PerfTune.CmdHandler
{
	public enum SetOperations
	{
		/// <summary>
		/// Relative, RelativeToBoot and FromItemIDPlus1Index appear to be the operations that read
		/// the offset argument.
		/// </summary>
		Min,
		Max,
		ValueOnBoot,
		Relative,
		RelativeToBoot,
		Default,
		Absolute,
		FromItemID,
		FromItemIDPlus1Index,
	}

	// multi-purpose. Used in a variety of situations and also for testing modes.

	public enum TestingModes
	{
		/// <summary>
		/// Values are explicit, so keep them stable if they are stored or exchanged as integers.
		/// </summary>
		Cpu = 0,
		Disk = 1,
		CpuMemory = 2,
	};

	public interface ITuningFunctions
	{
		// Parameter is either a SET operation member or ItemId member
		//
		// - If a SET operation, apply them via WMI to our internal WorkingValues and return last
		// committed value.
		// - If an ItemId, look up its value by SETting it to LastCommittedValue, then return that LastCommittedValue and
		// store the requested value locally to our internal WorkingValues dictionary
		// - If an ItemId, we optionally invoke the WaitCallback method specified in the script, passing it the
		// context data specified in the script. This callback is not used during Commit, only during DialogMode requests.

		void SetValue(ItemId item_id, bool apply, SetOperations operation, Nullable<int> offset,
			WaitCallback callback, object user_context);

		// Used to "set" ValueOnBoot, MinValue, MaxValue, Default
		IComparable TranslateSetOperation(ItemId item_id, SetOperations operation, Nullable<int> offset);

		/// <summary>
		/// Returns the setting's description as this system initializes it, not a working value.
		/// </summary>
		IInitializedSetting RetrieveParameter(ItemId item_id);

		IList<ItemId> GetSupportedItemIds(); // return a list of supported ItemIds on this system

		// Allow Script to store a system constraint that should not be exceeded. The constraints
		// are global for the session. Providing an id that already exists will overwrite the
		// stored value.

		void StoreConstraint(ConstraintTypes constraint, object value);

		// Some script actions (delays, measurements) can be long. This allows a script to register an object and a corresponding
		// "kick the dog" function to ping the registered WDT timer during these operations.
		void RegisterWatchdogTimerObject(object obj, DelegatePingWatchdogTimer wdt_ping_method);
		void UnregisterWatchdogTimerObject(object obj);

		/// <summary>
		/// Allows the next boot to run with the watchdog timer still enabled, so a hang during a
		/// reboot test can be recovered.
		/// </summary>
		void EnableSystemBootWithWdtEnabled();

		IManualTuneReader GetCurrentState();
		/// <summary>
		/// Subscribers are notified through this event when the state that GetCurrentState reports
		/// changes.
		/// </summary>
		event DelegateCurrentStateChanged OnCurrentStateChanged;

		bool RestoreSystemDefaults();

		IComparable GetLastCommittedValue(ItemId id);
		IComparable GetDefaultValue(ItemId id);

		/// <summary>
		/// Set snapshot_on_next_boot to ask for values that take effect after the next reboot
		/// rather than the current ones.
		/// </summary>
		SerializableDictionary<string, IComparable> GetSystemStateSnapshot
			(bool snapshot_on_next_boot);

		// this event is raised from the CPU thermal throttling monitor thread. It is received
		// through the tuning functions interface rather than on the autotune state interface because
		// there is no single instance of state object lifetime.

		event DelegateProcThermalThrottle OnProcessorThermalThrottle;

	}
}
