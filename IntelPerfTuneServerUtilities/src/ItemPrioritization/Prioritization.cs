using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.ItemPrioritization
{
    /// <summary>
    /// Helper utility class that helps to set priority for each kind of messages/operations 
    /// received from public API
    /// </summary>
    public class Prioritization
    {
        /// <summary>
        /// Returns the priority for the item.
        /// </summary>
        /// <param name="item">item whose priority is requested</param>
        /// <returns>Priority of the item</returns>
        public static MessagePriority GetPriority(ItemId item)
        {
            // The lists are built lazily without a lock. Two threads racing here only build the
            // same list twice, because the source arrays are static.
            if (_HighPriorityList == null)
            {
                _HighPriorityList = new List<ItemId>(_High);
            }
            if (_LowPriorityList == null)
            { 
                _LowPriorityList = new List<ItemId>(_Low); 
            }

            // When an item appears in both arrays, High wins because it is checked first.
            if (_HighPriorityList.Contains(item))
                return MessagePriority.High;
            if (_LowPriorityList.Contains(item))
                return MessagePriority.Low;
            // Any item not listed in either array gets Normal. With both arrays empty, every item
            // is Normal.
            return MessagePriority.Normal;
        }

        // High and low priority items can be specified here.
        protected static ItemId[] _High =
        {
            // move here the ItemId items that have high priority
        };
        protected static ItemId[] _Low =
        {
            // move here the ItemId items that have low priority
        };


        // Don't change the below variables.
        protected static List<ItemId> _HighPriorityList = null;
        protected static List<ItemId> _LowPriorityList = null;
    }
}                 
