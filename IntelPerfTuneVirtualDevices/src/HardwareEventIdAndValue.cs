/*
 * Plain data holders with public fields and empty constructors: one pairs an event id with a
 * value, two sets group such pairs (the derived-monitor set also carries an item id per entry and
 * a response handler), and one ties a command to a list of event ids.
 */
using System;

namespace Intel.PerfTune.VirtualDevices
{
    internal class HardwareEventIdAndValue
    {
        public Intel.PerfTune.CommonDefs.EventId localEvent;
        public object value;

        public HardwareEventIdAndValue()
        {
        }
    }

    internal class HwCommandCompletionSet
    {
        public int eventCounter;
        /// <summary>
        /// The empty constructor leaves this null, so whoever builds the set must assign a list
        /// before adding entries.
        /// </summary>
        public System.Collections.Generic.List<HardwareEventIdAndValue> eventidValues;
        
        public HwCommandCompletionSet()
        {
        }
    }

    internal class DerivedMonitorEventIdItemIdAndValue
    {
        public Intel.PerfTune.CommonDefs.EventId localEvent;
        public Intel.PerfTune.CommonDefs.ItemId localItemId;
        public IComparable value;

        public DerivedMonitorEventIdItemIdAndValue()
        {
        }
    }

    internal class DerivedMonitorCommandCompletionSet
    {
        public int eventCounter;
        public VirtualDeviceResponse eventHandler;
        public System.Collections.Generic.List<DerivedMonitorEventIdItemIdAndValue> eventIdItemIdValues;

        public DerivedMonitorCommandCompletionSet()
        {
        }
    }

    internal class MessageCount
    {
        public IVirtualDeviceCommandProcessing cmd;
        /// <summary>
        /// Unlike the lists in the other holders, this one is created at construction, so event ids
        /// can be added at once.
        /// </summary>
        public System.Collections.Generic.List<Intel.PerfTune.CommonDefs.EventId> eventIdList = new System.Collections.Generic.List<Intel.PerfTune.CommonDefs.EventId>();

        public MessageCount(IVirtualDeviceCommandProcessing myCmd)
        {
            cmd = myCmd;
        }
    }
}
