/*
 * Builds a command that asks for a derived item's value to be calculated. The base receives the
 * item, the CALCULATE_DERIVED type, the item's priority and the response callback, and the
 * dependency values become the parameter list.
 */
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.ItemPrioritization;
using System;
using System.Collections.Generic;

namespace Intel.PerfTune.VirtualDevices
{
    public sealed class VirtualDeviceCalculateDerivedValueCommand : BaseVirtualDeviceCommandMessage, IVirtualDeviceCommandMessage, IVirtualDeviceCommandProcessing
    {
        public VirtualDeviceCalculateDerivedValueCommand(ItemId item, VirtualDeviceResponse responseMethod, IDictionary<ItemId, IComparable> dependencyValues)
            : base(item, VirtualDeviceCommandType.CALCULATE_DERIVED, Prioritization.GetPriority(item), responseMethod)
        {
            // Only derived items may be calculated; any other item type throws before the message
            // is marked ready.
            if (ItemIdUtil.GetItemType(item) != ItemType.Derived)
            {
                throw new VirtualDeviceException("Attempting to create a VirtualDeviceCalculateDerivedValueCommand for an ItemId that isn't derived!");
            }

            m_ParameterList = dependencyValues;
            // The command processor's loop throws on a message whose MessageReady is false, and
            // the dependency dictionary is kept by reference, not copied.
            m_MessageReady = true;
        }
    }
}
