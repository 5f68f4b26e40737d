using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;

namespace Intel.PerfTune.VirtualDevices
{
    /// <summary>
    /// Processor items are read straight from device detection rather than through hardware
    /// commands.
    /// </summary>
    internal class VirtualProcessorDevice : DefaultVirtualDeviceImpl
    {
        /// <summary>
        /// Class constructor.  This initializes the class.
        /// </summary>
        /// <param name="hwCommandProcessor">The hardware command processor for this instance of the
        /// PerfTune application.</param>
        public VirtualProcessorDevice(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
            : base(hwCommandProcessor, vdCommandProcessor)
        {
            // One handler set is shared by every processor item below, serving both float and bool
            // reads.
            OverrideHandlers handlers = new OverrideHandlers();
            handlers.GetItemDataFloat = new DelegateGetItemData<float>(m_DeviceDetection.GetProcessorData);
            handlers.GetItemDataBool = new DelegateGetItemData<bool>(m_DeviceDetection.GetProcessorData);
            
            m_Overrides.Add(ItemId.BootFrequency, handlers);
            m_Overrides.Add(ItemId.BootPstate, handlers);
            m_Overrides.Add(ItemId.BusFrequency, handlers);
            m_Overrides.Add(ItemId.ProcessorFamily, handlers);
            m_Overrides.Add(ItemId.ProcessorModel, handlers);
            m_Overrides.Add(ItemId.ProcessorStepping, handlers);
            // The other two processor items the processor detection serves: the turbo current
            // limit and the processor ratio (item 1, the maximum non-turbo ratio).
            m_Overrides.Add(ItemId.ThermalDesignPowerRatio, handlers);
            m_Overrides.Add(ItemId.CpuOneCoreRatioDisabled, handlers);

            // Must run after the overrides are filled in, since it registers the commands for
            // those items with the command processor.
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
    }
}
