using System;
using System.Security.Cryptography.X509Certificates;


using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.Public;


namespace Intel.PerfTune.VirtualDevices
{
    /// <summary>
    /// Registers the same item ranges as the thermal device, and the tuning items read live, but
    /// reads and writes the values from disk storage, as an output-only device.
    /// </summary>
    class VirtualDiskStoreDevice : DefaultVirtualDeviceImpl
    {
        public VirtualDiskStoreDevice(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
            : base(hwCommandProcessor, vdCommandProcessor)
        {
            // The disk getter is generic, so each value type gets its own instantiation matching
            // the requested type.
            OverrideHandlers itemOverride = new OverrideHandlers();
            //------------------------------------------------------
            // Setup default item get API based on Virtual Device type
            itemOverride.GetItemDataFloat = m_DeviceDetection.GetFromDisk<Single>;
            itemOverride.GetItemDataUShort = m_DeviceDetection.GetFromDisk<UInt16>;
            itemOverride.GetItemDataBool = m_DeviceDetection.GetFromDisk<Boolean>;
            // Thermal control mode is stored and read back as its enum type rather than as a
            // number.
            itemOverride.GetItemDataTcm = m_DeviceDetection.GetFromDisk<ThermalControlMode>;

            //------------------------------------------------------
            // Add API overrides related to specific ItemIds
            for (ItemId item = ItemId.Cpu_Temperature; item <= ItemId.Ccc_HighFanSpeed; item++)
            {
                // These ranges must stay the same as in the thermal device so every item read live
                // can also be stored; a duplicate key makes Add throw.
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
            // The tuning items the clock, voltage and processor devices (built before this one)
            // read and apply live keep their committed values here too, as those devices store
            // nothing; an item no device reads stays absent.
            for (ItemId item = ItemId.RESERVED_ITEM_TUNE_START; item < ItemId.THERMAL_MODE; item++)
            {
                if (m_VdCommandProcessor.CheckDevicePresence(item))
                    m_Overrides.Add(item, itemOverride);
            }
            //------------------------------------------------------
            _DefaultInit(Input: false, Output: true, Derived:false);
        }

        //======================================================
       
        public override void InitializeDerivedItems()
        {
            // in this case we don't have dervied values
        }
    }
}
