/*
 * Adds voltage items and fan-speed monitor items to the override table with one shared handler
 * set. Reads go to the device detection's voltage data. Applies go through a step-size lookup and
 * then the base stepped-apply routine. The table is filled before _DefaultInit is called, and no
 * derived items are defined.
 */
using Intel.PerfTune.CommonDefs;
using System;
using Intel.PerfTune.HardwareAbstraction;

namespace Intel.PerfTune.VirtualDevices
{
    internal class VirtualVoltageDevice : DefaultVirtualDeviceImpl
    {
        /// <summary>
        /// Class constructor.  This initializes the class.
        /// </summary>
        /// <param name="hwCommandProcessor">The hardware command processor for this instance of the
        /// PerfTune application.</param>
        public VirtualVoltageDevice(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
            : base(hwCommandProcessor, vdCommandProcessor)
        {
            // Every item added below shares this one handler set, so changing a delegate here
            // changes it for all of them.
            OverrideHandlers handlers = new OverrideHandlers();
            handlers.GetItemDataFloat = new DelegateGetItemData<float>(m_DeviceDetection.GetVoltageData);
            handlers.ProcessApply = new DelegateProcessApplyItem(this._ProcessApplyVoltageItem);

            // Voltage items
            m_Overrides.Add(ItemId.AUXVoltage, handlers);
            m_Overrides.Add(ItemId.Battery1Voltage, handlers);
            m_Overrides.Add(ItemId.CoreVoltage, handlers);
            m_Overrides.Add(ItemId.CoreVoltageOffset, handlers);
            m_Overrides.Add(ItemId.DRAM1Voltage, handlers);
            m_Overrides.Add(ItemId.DRAM2Voltage, handlers);
            m_Overrides.Add(ItemId.GTVoltage, handlers);
            m_Overrides.Add(ItemId.GTVoltageOffset, handlers);
            m_Overrides.Add(ItemId.PCHVoltage, handlers);
            
            
            // Virtual Monitor temp items
            for (ItemId item = ItemId.FanSpeedMonitor1; item <= ItemId.FanSpeedMonitor20; ++item)
            {
                // The loop covers every ItemId value from FanSpeedMonitor1 through
                // FanSpeedMonitor20 inclusive, so any item whose enum value falls inside that
                // range is included too.
                m_Overrides.Add(item, handlers);
            }

            _DefaultInit(true, false, false);
        }

        /// <summary>
        /// Sets up the derived dependency list for all the items in the inheriting class.
        /// 
        /// This routine must be filled in for all derived classes.
        /// </summary>
        public override void InitializeDerivedItems()
        {

        }

        /// <summary>
        /// Chooses the step size for the item being applied, then hands the command to the shared
        /// stepped-apply routine.
        /// </summary>
        protected void _ProcessApplyVoltageItem(IVirtualDeviceCommandProcessing cmdMsg)
        {
            const float perfTuneVoltageStepValue = 0.2F; // in volts
            IComparable perfTuneStepValue;

            // The cast throws InvalidCastException if the message is not a
            // VirtualDeviceApplyCommand.
            VirtualDeviceApplyCommand fullCmd = (VirtualDeviceApplyCommand)cmdMsg;

            switch (fullCmd.IdOfItem)
            {
                case ItemId.AUXVoltage:
                case ItemId.Battery1Voltage:
                case ItemId.CoreVoltage:
                case ItemId.CoreVoltageOffset:
                case ItemId.DRAM1Voltage:
                case ItemId.DRAM2Voltage:
                case ItemId.GTVoltage:
                case ItemId.GTVoltageOffset:
                case ItemId.PCHVoltage:
                    // All nine voltage items share a 0.2 V step, boxed as a float IComparable for
                    // the stepped-apply routine.
                    perfTuneStepValue = perfTuneVoltageStepValue;
                    break;
                default:
                    // Any item that is not one of the nine voltage items, including the fan-speed
                    // monitors that share these handlers, throws here instead of being stepped.
                    throw new VirtualDeviceException("Unknown ItemId is requesting to be stepped during Apply processing: " + fullCmd.IdOfItem.ToString());
            }

            _ProcessApplySteppedItem(cmdMsg, perfTuneStepValue);
        }
    }
}
