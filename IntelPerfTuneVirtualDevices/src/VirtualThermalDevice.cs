
/*
 * Serves live thermal items, SMARTDIMS test items and a range of firmware items through
 * detection-layer getters, chosen by each item's value type (float, ushort, bool or
 * ThermalControlMode). The constructor builds one OverrideHandlers and registers it for the same
 * inclusive ItemId ranges that VirtualDiskStoreDevice registers. It then initializes the device as
 * input only, so committed values for these items are kept by that disk-store device instead.
 */
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.VirtualDevices
{
    class VirtualThermalDevice : DefaultVirtualDeviceImpl
    {
          public VirtualThermalDevice(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
            : base(hwCommandProcessor, vdCommandProcessor)
        {
            OverrideHandlers itemOverride = new OverrideHandlers();
            //------------------------------------------------------
            // Setup default APIs based on Virtual Device type (We list 'InputOnly' types first)

            itemOverride.GetItemDataFloat = m_DeviceDetection.GetThermalFloat;
            // Fan speeds come back as ushort through their own getter, and ThermalControlMode
            // through a getter of that type, so each item's value type finds a matching delegate.
            itemOverride.GetItemDataUShort = m_DeviceDetection.GetThermalDataFanSpeed;
            itemOverride.GetItemDataBool = m_DeviceDetection.GetThermalBool;
            itemOverride.GetItemDataTcm = m_DeviceDetection.GetThermalTcm;
           

            //------------------------------------------------------
            // Add API overrides related to specific ItemIds
            for (ItemId item = ItemId.Cpu_Temperature; item <= ItemId.Ccc_HighFanSpeed; item++)
            {            
                // Each loop bound is inclusive, so an ItemId added between Cpu_Temperature and
                // Ccc_HighFanSpeed is registered here too. VirtualDiskStoreDevice repeats these
                // ranges, so the two must be changed together.
                m_Overrides.Add(item, itemOverride);
            }
            for (ItemId item = ItemId.System_Temperature; item <= ItemId.System_Temperature_8; item++)
            {
                m_Overrides.Add(item, itemOverride);
            }
            m_Overrides.Add(ItemId.ThermalControlMode, itemOverride);
            for (ItemId item = ItemId.SMARTDIMS_DriverTest; item <= ItemId.SMARTDIMS_EndUserApp_ProtectionTest; item++)
            {
                m_Overrides.Add(item, itemOverride);
            }
            for (ItemId item = ItemId.Virtual_LatestBiosVersion; item <= ItemId.PlatformFirmwareType; item++)
            {
                m_Overrides.Add(item, itemOverride);
            }
        
            //------------------------------------------------------

            _DefaultInit(Input:true, Output:false, Derived: false);  // In many cases we are a 'piggy back' device, we don't actually store the data.
        }

        //======================================================

        public override void InitializeDerivedItems()
        {
            // in this case we don't have dervied values
        }
    }
}
