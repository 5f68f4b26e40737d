/*
 * Script operations get a read-only ID from their parent's ID and position.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
namespace Intel.PerfTune.CmdHandler
{
	public interface IScriptOperation
	{
		ReadOnlyCollection<uint> ID { get; }
		void AssignID(ICollection<uint> parent_id, uint order_within_parent);
	}
}
