/*
 * Routes BIOS, platform, firmware-version, camera and memory-setting items to the detection
 * layer's GetBiosData readers. The constructor fills one OverrideHandlers with float, int and bool
 * getters and registers it in m_Overrides under each listed ItemId. Only after every override is
 * in place does it call _DefaultInit, which sets the device up for both input and output with no
 * derived items.
 */
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.VirtualDevices
{
    class VirtualBiosDevice : DefaultVirtualDeviceImpl
    {
        public VirtualBiosDevice(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
            : base(hwCommandProcessor, vdCommandProcessor)
        {
            // One handler set is built here and passed for every ItemId below, so all of those
            // items read through the same three getters.
            OverrideHandlers itemOverride = new OverrideHandlers();

            //------------------------------------------------------
            // Setup default item get API based on Virtual Device type
            itemOverride.GetItemDataFloat = m_DeviceDetection.GetBiosData;
            // The same GetBiosData method group is assigned to three delegate types, and the
            // compiler picks the overload matching each delegate's signature. No getter is
            // assigned here for ushort or ThermalControlMode values.
            itemOverride.GetItemDataInt = m_DeviceDetection.GetBiosData;
            itemOverride.GetItemDataBool = m_DeviceDetection.GetBiosData;

            //------------------------------------------------------
            // Add API overrides related to specific ItemIds
            m_Overrides.Add(ItemId.Platform_Type, itemOverride);
            m_Overrides.Add(ItemId.Platform_Family, itemOverride);
            m_Overrides.Add(ItemId.Machine_Type, itemOverride);
            m_Overrides.Add(ItemId.Machine_Model, itemOverride);
            m_Overrides.Add(ItemId.Machine_Model_ID, itemOverride);
            m_Overrides.Add(ItemId.Manufacturer_Name, itemOverride);
            m_Overrides.Add(ItemId.Machine_Manufacturer_Name, itemOverride);
            m_Overrides.Add(ItemId.BIOS_Version, itemOverride);
            m_Overrides.Add(ItemId.BIOS_Vendor, itemOverride);
            m_Overrides.Add(ItemId.BIOS_Released_Date, itemOverride);
            m_Overrides.Add(ItemId.BIOS_Installed_Date, itemOverride);
            m_Overrides.Add(ItemId.BIOS_Release_Type, itemOverride);
            m_Overrides.Add(ItemId.BIOS_Summary, itemOverride);
            m_Overrides.Add(ItemId.QUICKBIOS_VERSION, itemOverride);
            m_Overrides.Add(ItemId.MANFUAL_VALUES, itemOverride);
            m_Overrides.Add(ItemId.Platform_Build_Date, itemOverride);
            m_Overrides.Add(ItemId.Platform_Release, itemOverride);
            m_Overrides.Add(ItemId.Vendor_Name, itemOverride);
            m_Overrides.Add(ItemId.NVMe_Version, itemOverride);
            m_Overrides.Add(ItemId.RST_Optane_SW_Version, itemOverride);
            m_Overrides.Add(ItemId.QuickBIOS_Profile, itemOverride);
            m_Overrides.Add(ItemId.QuickBIOSToolVersion, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CAMERA_INFO_SN, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CAMERA_INFO_FW_VER, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CAMERA_INFO_ISP_VER, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CAMERA_INFO_CAM_MOD_ID, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CAMERA_INFO_CAM_MOD_VER, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CAMERA_INFO_MDI_VER, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CAMERA_INFO_OEM_VER, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CAMERA_INFO_MPI_VER, itemOverride);
            m_Overrides.Add(ItemId.IUNIT_CSI_CLOCK, itemOverride);
            m_Overrides.Add(ItemId.BIOS_Minor_Release, itemOverride);
            m_Overrides.Add(ItemId.BIOS_Major_Release, itemOverride);
            m_Overrides.Add(ItemId.EC_Minor_Release, itemOverride);
            m_Overrides.Add(ItemId.EC_Major_Release, itemOverride);
            m_Overrides.Add(ItemId.Virtual_BiosVersion, itemOverride);
            m_Overrides.Add(ItemId.Virtual_EcVersion, itemOverride);
            // Memory timings, BIOS settings read and written through the int getter.
            for (ItemId item = ItemId.TCL; item <= ItemId.TRC; item++)
            {
                // The loop walks the enum's numeric values from TCL to TRC inclusive, so every
                // value between them is registered as well. An ItemId later placed between TCL and
                // TRC is picked up here without editing this loop, and one placed outside that
                // span is not.
                m_Overrides.Add(item, itemOverride);
            }
            // The memory multiplier, a BIOS setting read and written through the float getter.
            m_Overrides.Add(ItemId.MEM_MULT, itemOverride);
            // The memory reference frequency, a BIOS setting read and written through the float getter.
            m_Overrides.Add(ItemId.MEM_REF_CLOCK, itemOverride);
            // EIST, a BIOS setting read and written through the bool getter.
            m_Overrides.Add(ItemId.EIST_ENABLE, itemOverride);

            //------------------------------------------------------

            _DefaultInit(Input: true, Output: true, Derived: false);  
        }

        //======================================================

        
        public override void InitializeDerivedItems()
        {
            // Empty because this device has no derived items, matching Derived: false passed to
            // _DefaultInit in the constructor.
            return;  // Nothing to do here.
        }
    }
}
