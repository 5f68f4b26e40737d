/*
 * Builds a catalogue of the hardware described by the BIOS tables and hands out item-data objects
 * for individual ItemId values on request. The hardware covered is SMBus clock and voltage
 * devices, GPIO voltage devices, BIOS setting devices and one thermal controller. The constructor
 * asks for a device of every implementation type and stores each one, or null when it is absent,
 * in per-kind dictionaries. It then fills fixed maps from ItemId to implementation type. Each Get
 * method looks the item up in its map or range, picks the device, and has a private _Initialize
 * helper copy the device's setting table into a new item object. The thermal getters try m_Qst
 * before m_Heceta, the float temperature, voltage and fan-speed getters can fall back to the ACPI
 * thermal device, and GetThermalFloat keeps a flag that changes how later DIMM temperature
 * requests are answered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BiosAccessLib;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.ServerUtilities.ProcessorDetails;
using Intel.PerfTune.DeviceData.Thermals;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.Public;
using Intel.Utilities;
using Intel.PerfTune.Config;


namespace Intel.PerfTune.DeviceData
{
    //! DeviceDetection class provides device specific enumerating capabilities
    public class DeviceDetection
    {
        #region Private Fields
        /// <summary>
        /// IO Types as indicated by the Bios
        /// </summary>
        const uint IoTypePortBased = 0x0002;
        /// <summary>
        /// Both constants are compared against the ioType byte the BIOS reports in
        /// _InitializeIoVoltageData. Value 2 selects port I/O and 1 selects memory-mapped I/O. When
        /// the legacy-port flag is not set, any other value makes that method throw.
        /// </summary>
        const uint IoTypeMemoryMapped = 0x0001;
        /// <summary>
        /// BIOS Interface for clocks, voltages and features (settings)
        /// </summary>
        BiosTableAccess m_BiosTables = new BiosTableAccessClass();

        /// <summary>
        /// Set by the constructor only when the BIOS table entry exists and reports DevicePresent.
        /// When non-null, it takes precedence over m_Heceta and the ACPI path in the float thermal
        /// and fan-speed getters.
        /// </summary>
        private QstInfo m_Qst = null;
        /// <summary>
        /// Built only when m_Qst was not chosen and the BIOS returned a device, so at most one of
        /// m_Qst and m_Heceta is set by the constructor. It can still be null if GetHecetaInfo
        /// returns null.
        /// </summary>
        private HecetaInfo m_Heceta = null;
        /// <summary>
        /// Holds per-item range records (minimum, maximum, normal band and low/high danger
        /// thresholds). Both the ACPI monitors and the DIMM sensor monitors take their limits from
        /// these Ranges.
        /// </summary>
        private AcpiThermalInfo m_AcpiThermalInfo = null;
        /// <summary>
        /// Created in the constructor whether or not another thermal controller was found. The ACPI
        /// branches query it for temperature, voltage and fan device instances.
        /// </summary>
        BiosAccessLib.ACPIThermalDevice m_AcpiThermalDevice = null;
        /// <summary>
        /// TheLock and SeenHwDetect are static, so they are shared by every instance in the
        /// process. Together they make the launch-progress update in the constructor run for the
        /// first instance only, even when instances are built on several threads.
        /// </summary>
        private static object TheLock = new Object();
        private static bool SeenHwDetect = false;
        //DIMM Temperature Sensor info
        private ThermalSensorInfo m_DimmThermalSensorInfo = null;

        /// <summary>
        /// Stored only after all device dictionaries are filled, and may be null. When it is null,
        /// the thermal info objects are built with null in place of ManualTune.
        /// </summary>
        PerfTuneConfig m_PerfTuneConfig = null;
        /// <summary>
        /// Set once the BIOS reports the DIMM temperature sensors
        /// </summary>
        bool m_IsTSonDimmSupportedinBios = false;

        /// <summary>
        /// Each dictionary gets one entry for every value of its implementation enum, including
        /// null for devices the BIOS does not report. Indexing with any enum value therefore finds
        /// a key, and a null value means "absent".
        /// </summary>
        private Dictionary<ClockImplementationType, SmbusClockDevice> m_SmbusClockDevices = new Dictionary<ClockImplementationType, SmbusClockDevice>();
        private Dictionary<BiosImplementationType, BiosSettingDevice> m_BiosSettingDevices = new Dictionary<BiosImplementationType, BiosSettingDevice>();
        private Dictionary<VoltageImplementationType, SmbusVoltageDevice> m_SmbusVoltageDevices = new Dictionary<VoltageImplementationType, SmbusVoltageDevice>();
        /// <summary>
        /// The constructor throws if the same voltage type has a device in both this dictionary and
        /// m_SmbusVoltageDevices, so for any type at most one of the two is non-null.
        /// </summary>
        private Dictionary<VoltageImplementationType, GpioVoltageDevice> m_GpioVoltageDevices = new Dictionary<VoltageImplementationType, GpioVoltageDevice>();

        /// <summary>
        /// These are fixed maps from ItemId to the implementation type that backs the item, filled
        /// in the constructor. A key may appear in several maps; for example, CFG_RO_ClockAdc is
        /// both a clock item and a float BIOS item. Which map applies depends only on which Get
        /// method the caller uses.
        /// </summary>
        private Dictionary<ItemId, ClockImplementationType> m_FloatClockItems = new Dictionary<ItemId, ClockImplementationType>();
        /// <summary>
        /// Clock items listed here have no backing device. GetClockData serves them as derived
        /// monitors.
        /// </summary>
        private List<ItemId> m_FloatClockMonitors = new List<ItemId>();
        private Dictionary<ItemId, VoltageImplementationType> m_FloatVoltageItems = new Dictionary<ItemId, VoltageImplementationType>();
        private Dictionary<ItemId, BiosImplementationType> m_FloatBiosItems = new Dictionary<ItemId, BiosImplementationType>();
        /// <summary>
        /// Integer BIOS items. The float setting values of their entries are truncated to int when
        /// loaded.
        /// </summary>
        private Dictionary<ItemId, BiosImplementationType> m_IntBiosItems = new Dictionary<ItemId, BiosImplementationType>();
        /// <summary>
        /// Boolean BIOS items. Their entries are turned into true or false from each entry's data
        /// type or value.
        /// </summary>
        private Dictionary<ItemId, BiosImplementationType> m_BoolBiosItems = new Dictionary<ItemId, BiosImplementationType>();
        /// <summary>
        /// Used only by the GetProcessorData overloads to fill MSR-backed item objects.
        /// </summary>
        private ProcessorTypeDetection m_ProcessorDetection = new ProcessorTypeDetection();
        #endregion



        /*! The constructor initializes the internal dictionary of implementation type objects. 

            \exception VirtualDeviceException Thrown during any error condition in Constructor

        */
        #region DeviceDetection
        public DeviceDetection(PerfTuneConfig perfTuneConfigObject)
        {
            // The ENTER log line and the progress update run outside the try below. A failure in
            // either escapes without being wrapped in VirtualDeviceException.
            ExceptionHandling.Log(EventLogEntryType.Information, "HW_DETECT: ENTER");
            // The flag is tested and set under the static lock. Two constructors racing here
            // therefore cannot both run the progress update.
            lock (TheLock)
            {
                if (SeenHwDetect == false)
                {
                    Intel.Utilities.XtuServiceLaunchProgress.UpdateProgressInfo(false);
                    SeenHwDetect = true;
                }
            }
            // Everything inside this try must succeed for detection to complete. Any failure,
            // including the voltage-conflict check and a repeated key in any Add call, is rethrown
            // as VirtualDeviceException, so a partly built instance is never returned.
            try
            {
                // Initalize all BIOS hardware access specific devices
                // clocks
                SmbusClockDevice clockDevice;
                BiosSettingDevice biosDevice;
                SmbusVoltageDevice smbusVoltageDevice;
                GpioVoltageDevice gpioVoltageDevice;
                //Initialize Bios To Disk access
                DiskStoreDevice.InitializeDataFile();
                // Each enum value is passed to the table lookup as its byte value. The result is
                // stored even when the out parameter is null, so later lookups can tell "device
                // absent" apart from "unknown item".
                foreach (ClockImplementationType clocktype in Enum.GetValues(typeof(ClockImplementationType)))
                {
                    m_BiosTables.GetSmbusClockDevice((byte)clocktype, out clockDevice);
                    m_SmbusClockDevices[clocktype] = clockDevice;
                    ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HW_DETECT: SMBUS_CLOCK_DEVICE[{0}]={1}", clocktype, m_SmbusClockDevices[clocktype] != null));

                }
                // BIOS setting devices are collected the same way. GetBiosData returns null for
                // items whose device is stored as null here.
                foreach (BiosImplementationType biostype in Enum.GetValues(typeof(BiosImplementationType)))
                {
                    m_BiosTables.GetBiosSettingDevice((byte)biostype, out biosDevice);
                    m_BiosSettingDevices[biostype] = biosDevice;
                    ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HW_DETECT: BIOS_SETTING[{0}]={1}", biostype, m_BiosSettingDevices[biostype] != null));
                }
                // For every voltage type, both an SMBus and a GPIO device are requested. If both
                // come back non-null, detection throws. GetVoltageData relies on this rule to
                // serve whichever single device exists.
                foreach (VoltageImplementationType volttype in Enum.GetValues(typeof(VoltageImplementationType)))
                {
                    m_BiosTables.GetSmbusVoltageDevice((byte)volttype, out smbusVoltageDevice);
                    m_SmbusVoltageDevices[volttype] = smbusVoltageDevice;
                    ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HW_DETECT: SMBUS_VOLTAGE_DEVICE[{0}]={1}", volttype, m_SmbusVoltageDevices[volttype] != null));
                    m_BiosTables.GetGpioVoltageDevice((byte)volttype, out gpioVoltageDevice);
                    m_GpioVoltageDevices[volttype] = gpioVoltageDevice;
                    ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HW_DETECT: GPIO_VOLTAGE_DEVICE[{0}]={1}", volttype, m_GpioVoltageDevices[volttype] != null));
                    if ((m_SmbusVoltageDevices[volttype] != null) && (m_GpioVoltageDevices[volttype] != null))
                    {
                        throw new DeviceNotPresentException("Multiple Voltage Control Types are implementing the same Implementation Type!");
                    }
                }

                // Assigned only after device enumeration, so a failure above leaves it unset. The
                // null checks below allow a null configuration object.
                m_PerfTuneConfig = perfTuneConfigObject;

                // thermals - QST
                BiosAccessLib.QstThermalDevice qstBiosDevice;
                // Only instance 0 is requested from the tables for each of the two thermal device
                // kinds.
                m_BiosTables.GetQstThermalDevice(0 /*ONLY ONE*/, out qstBiosDevice);
                ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HW_DETECT: QST={0}", qstBiosDevice != null));

                // thermals - Heceta
                BiosAccessLib.HecetaThermalDevice hecetaBiosDevice;
                m_BiosTables.GetHecetaThermalDevice(0 /*ONLY ONE*/, out hecetaBiosDevice);
                ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HW_DETECT: HECETA={0}", hecetaBiosDevice != null));

                // At most one thermal controller is chosen. The m_Qst path wins when its table
                // entry exists and reports DevicePresent; otherwise m_Heceta is built from the
                // other device if one was returned. When neither applies, both fields stay null
                // and the getters fall back to the ACPI device.
                if ((qstBiosDevice != null) && (qstBiosDevice.DevicePresent))
                {
                    m_Qst = QstInfo.GetQstInfo(null);
                    ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HW_DETECT: QST_CONFIRM={0}", qstBiosDevice.DevicePresent));

                }
                else if (hecetaBiosDevice != null)
                {
                    // ManualTune is passed through only when a configuration object was supplied.
                    // Otherwise null is passed and the device object alone is used.
                    if (m_PerfTuneConfig != null)
                    {
                        m_Heceta = HecetaInfo.GetHecetaInfo(m_PerfTuneConfig.ManualTune, hecetaBiosDevice);
                    }
                    else
                    {
                        m_Heceta = HecetaInfo.GetHecetaInfo(null, hecetaBiosDevice);
                    }
                    ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HW_DETECT: HECETA_CONFIRM={0}", m_Heceta != null));
                }


                // Only these keys reach the SMBus clock path in GetClockData. CFG_RO_ClockPci is
                // backed by MemoryClock, the device whose absence GetDerivedClockData tests.
                m_FloatClockItems.Add(ItemId.CFG_RO_ClockAdc, ClockImplementationType.IoClock);
                m_FloatClockItems.Add(ItemId.CFG_RO_ClockPci, ClockImplementationType.MemoryClock);

                // These monitor items have no device mapping. GetClockData returns a derived
                // monitor for each of them.
                m_FloatClockMonitors.Add(ItemId.CFG_RO_ClockAdcAllCore);
                m_FloatClockMonitors.Add(ItemId.CFG_RO_ClockCore00);
                m_FloatClockMonitors.Add(ItemId.CFG_RO_ClockCore02);
                m_FloatClockMonitors.Add(ItemId.CFG_RO_ClockCore04);
                m_FloatClockMonitors.Add(ItemId.CFG_RO_ClockCore06);
                m_FloatClockMonitors.Add(ItemId.CFG_RO_ClockCore08);
                m_FloatClockMonitors.Add(ItemId.CFG_RO_ClockCore10);



                // CoreBaseRatio also serves GetDerivedClockData, which prefers it as the source
                // when the MemoryClock device is missing.
                m_FloatClockItems.Add(ItemId.CFG_RO_FrequencyCoreBase, ClockImplementationType.CoreBaseRatio);

                // Voltage items resolve to an SMBus or a GPIO device of the same implementation
                // type. Several of these keys also appear in m_FloatBiosItems, where GetBiosData
                // serves them as BIOS settings instead.
                m_FloatVoltageItems.Add(ItemId.CFG_RO_GpioGtCpuVcc, VoltageImplementationType.CfgRoGpioGtCpuVcc);
                m_FloatVoltageItems.Add(ItemId.CFG_RO_GpioGtCpuVcc_Boot, VoltageImplementationType.CfgRoGpioGtCpuVccBoot);
                m_FloatVoltageItems.Add(ItemId.CFG_RO_GpioGtCpuVid, VoltageImplementationType.CfgRoGpioGtCpuVid);
                m_FloatVoltageItems.Add(ItemId.CFG_RO_GpioGtCpuVid_Boot, VoltageImplementationType.CfgRoGpioGtCpuVidBoot);
                m_FloatVoltageItems.Add(ItemId.CFG_RO_GpioGtCpuVtt, VoltageImplementationType.CfgRoGpioGtCpuVtt);
                m_FloatVoltageItems.Add(ItemId.CFG_RO_GpioGtCpuVtt_Boot, VoltageImplementationType.CfgRoGpioGtCpuVttBoot);
                m_FloatVoltageItems.Add(ItemId.CFG_RO_SmbusGtGpuVidMsr, VoltageImplementationType.CfgRoSmbusGtGpuVidMsr);
                m_FloatVoltageItems.Add(ItemId.CFG_RO_SmbusGtGpuVidMsr_Boot, VoltageImplementationType.CfgRoSmbusGtGpuVidMsrBoot);
                m_FloatVoltageItems.Add(ItemId.CFG_RO_SmbusGtGpuVidMsrOv, VoltageImplementationType.CfgRoSmbusGtGpuVidMsrOv);

                // Dictionary.Add throws on a repeated key. Adding an ItemId twice to the same map
                // therefore fails the whole detection.
                m_BoolBiosItems.Add(ItemId.CFG_RO_MemoryMonitor2, BiosImplementationType.CFG_RO_TEST_MemoryMonitor2);
                m_BoolBiosItems.Add(ItemId.CFG_RW_SmbusClockSlewUpDocked, BiosImplementationType.CFG_RW_TEST_SmbusClockSlewUpDocked);
                m_BoolBiosItems.Add(ItemId.CFG_RW_SmbusClockSlewDownDocked, BiosImplementationType.CFG_RW_TEST_SmbusClockSlewDownDocked);
                m_BoolBiosItems.Add(ItemId.CFG_RW_PowerClass1, BiosImplementationType.CFG_RW_TEST_PowerClass1);


                // Float BIOS items. Their setting values are loaded unchanged, with the entry
                // index as key.
                m_FloatBiosItems.Add(ItemId.CFG_RO_GpioGtCpuVcc, BiosImplementationType.CFG_RW_TEST_GpioGtCpuVcc);
                m_FloatBiosItems.Add(ItemId.CFG_RO_GpioGtCpuVcc_Boot, BiosImplementationType.CFG_RW_TEST_GpioGtCpuVccBoot);
                m_FloatBiosItems.Add(ItemId.CFG_RO_GpioGtCpuVid, BiosImplementationType.CFG_RW_TEST_CPU_VccIOVID);
                m_FloatBiosItems.Add(ItemId.CFG_RO_GpioGtCpuVid_Boot, BiosImplementationType.CFG_RW_TEST_GpioGtCpuVidBoot);
                m_FloatBiosItems.Add(ItemId.CFG_RO_GpioGtCpuVtt, BiosImplementationType.CFG_RW_TEST_GpioGtCpuVtt);
                m_FloatBiosItems.Add(ItemId.CFG_RO_ClockPci, BiosImplementationType.CFG_RW_TEST_ClockPci);
                m_FloatBiosItems.Add(ItemId.CFG_RO_ClockAdc, BiosImplementationType.CFG_RW_TEST_ClockAdc);
                m_FloatBiosItems.Add(ItemId.CFG_RW_FrequencyCore, BiosImplementationType.CFG_RW_TEST_CpuOcRatio);
                m_FloatBiosItems.Add(ItemId.CFG_RW_FrequencyDmi, BiosImplementationType.CFG_RW_TEST_FrequencyDmi);
                m_FloatBiosItems.Add(ItemId.CFG_RW_FrequencyDmi2, BiosImplementationType.CFG_RW_TEST_FrequencyDmi2);
                m_FloatBiosItems.Add(ItemId.CFG_RW_SmbusRatioDimms, BiosImplementationType.CFG_RW_TEST_SmbusRatioDimms);
                m_FloatBiosItems.Add(ItemId.CFG_RW_SmbusRatioGtGpu, BiosImplementationType.CFG_RW_TEST_SmbusRatioGtGpu);
                m_FloatBiosItems.Add(ItemId.CFG_RW_SmbusClockSlewRate, BiosImplementationType.CFG_RW_TEST_SmbusClockSlewRate);
                m_FloatBiosItems.Add(ItemId.CFG_RW_SmbusClockSsc, BiosImplementationType.CFG_RW_TEST_SmbusClockSsc);
                m_FloatBiosItems.Add(ItemId.CFG_RW_AcLoadline, BiosImplementationType.CFG_RW_TEST_AcLoadline);
                m_FloatBiosItems.Add(ItemId.CFG_RO_GpioGtCpuVtt_Boot, BiosImplementationType.CFG_RW_TEST_GpioGtCpuVttBoot);
                m_FloatBiosItems.Add(ItemId.CFG_RO_SmbusGtGpuVidMsr, BiosImplementationType.CFG_RW_TEST_SmbusGtGpuVidMsr);
                m_FloatBiosItems.Add(ItemId.CFG_RO_SmbusGtGpuVidMsr_Boot, BiosImplementationType.CFG_RW_TEST_SmbusGtGpuVidMsrBoot);
                m_FloatBiosItems.Add(ItemId.CFG_RW_DcLoadline, BiosImplementationType.CFG_RW_TEST_DcLoadline);
                m_FloatBiosItems.Add(ItemId.CFG_RW_FLEX_RATIO, BiosImplementationType.CFG_RW_TEST_FLEX_RATIO);
                m_FloatBiosItems.Add(ItemId.CFG_RO_SmbusGtGpuVidMsrOv, BiosImplementationType.CFG_RW_TEST_SmbusGtGpuVidMsrOv);
                m_FloatBiosItems.Add(ItemId.CFG_RO_FrequencyCoreBase, BiosImplementationType.CFG_RW_TEST_FrequencyCoreBase);
                m_FloatBiosItems.Add(ItemId.CFG_RW_FrequencyGt, BiosImplementationType.CFG_RW_TEST_FrequencyGt);
                m_FloatBiosItems.Add(ItemId.CFG_RW_FrequencyCoreTurbo_01C, BiosImplementationType.CFG_RW_TEST_FrequencyCoreTurbo_01C);


                // Integer BIOS items. _InitializeBiosData truncates each float setting for these:
                // 3.7 loads as 3.
                m_IntBiosItems.Add(ItemId.CFG_RW_SsFrequencyCore, BiosImplementationType.CFG_RW_TEST_CpuOcSsRatio);
                m_IntBiosItems.Add(ItemId.CFG_RW_TurboBoostDynamicDeltaRatioFrequencyCore, BiosImplementationType.CFG_RW_TurboBoostDynamicDeltaRatioFrequencyCore);
                m_IntBiosItems.Add(ItemId.CFG_RW_MaximumNumberCoresInRatio, BiosImplementationType.CFG_RW_TEST_MaximumNumberCoresInRatio);
                m_IntBiosItems.Add(ItemId.CFG_RW_MaximumNumberCoresInRatio_01C, BiosImplementationType.CFG_RW_TEST_MaximumNumberCoresInRatio_01C);
                m_IntBiosItems.Add(ItemId.CFG_RW_TurboBoostThermalDesign, BiosImplementationType.CFG_RW_TEST_TurboBoostThermalDesign);
                m_IntBiosItems.Add(ItemId.CFG_RW_DisableTurboBoostProcHot, BiosImplementationType.CFG_RW_TEST_DisableTurboBoostProcHot);
                m_IntBiosItems.Add(ItemId.CFG_RW_GpioGtCpuVccSlewRate, BiosImplementationType.CFG_RW_TEST_GpioGtCpuVccSlewRate);
                m_IntBiosItems.Add(ItemId.CFG_RW_GpioGtCpuVttSlewRate, BiosImplementationType.CFG_RW_TEST_GpioGtCpuVttSlewRate);
                m_IntBiosItems.Add(ItemId.CFG_RW_GpioGtCpuVidSlewRate, BiosImplementationType.CFG_RW_TEST_GpioGtCpuVidSlewRate);
                m_IntBiosItems.Add(ItemId.CFG_RW_SmbusGtGpuVidSlewRate, BiosImplementationType.CFG_RW_TEST_SmbusGtGpuVidSlewRate);
                m_IntBiosItems.Add(ItemId.CFG_RW_SmbusGtGpuVidSlewUpDocked, BiosImplementationType.CFG_RW_SmbusGtGpuVidSlewUpDocked);
                m_IntBiosItems.Add(ItemId.CFG_RW_SmbusGtGpuVidSlewDownDocked, BiosImplementationType.CFG_RW_SmbusGtGpuVidSlewDownDocked);
                m_IntBiosItems.Add(ItemId.CFG_RW_MaximumNumberSliceInRatio, BiosImplementationType.CFG_RW_TEST_MaximumNumberSliceInRatio);
                // Memory timings: BIOS settings for the next boot, under the handler's timing items.
                m_IntBiosItems.Add(ItemId.TCL, BiosImplementationType.CAS_LATENCY);
                m_IntBiosItems.Add(ItemId.TRCD, BiosImplementationType.TRCD_LATENCY);
                m_IntBiosItems.Add(ItemId.TRP, BiosImplementationType.TRP_LATENCY);
                m_IntBiosItems.Add(ItemId.TRAS, BiosImplementationType.TRAS_LATENCY);
                m_IntBiosItems.Add(ItemId.MEM_COMMANDS_PER_CLOCK, BiosImplementationType.COMMAND_RATE);
                m_IntBiosItems.Add(ItemId.TWR, BiosImplementationType.TWR_LATENCY);
                m_IntBiosItems.Add(ItemId.STATIC_TRD, BiosImplementationType.TRD_LATENCY);
                m_IntBiosItems.Add(ItemId.TRFC, BiosImplementationType.TRFC_LATENCY);
                m_IntBiosItems.Add(ItemId.TRRD, BiosImplementationType.TRRD_LATENCY);
                m_IntBiosItems.Add(ItemId.TWTR, BiosImplementationType.TWTR_LATENCY);
                m_IntBiosItems.Add(ItemId.TRTP, BiosImplementationType.TRTP_LATENCY);
                m_IntBiosItems.Add(ItemId.TFAW, BiosImplementationType.TFAW_LATENCY);
                m_IntBiosItems.Add(ItemId.TRC, BiosImplementationType.TRC_LATENCY);
                // Memory multiplier: a BIOS setting for the next boot, under the handler's item.
                m_FloatBiosItems.Add(ItemId.MEM_MULT, BiosImplementationType.MEMORY_MULTIPLIER);
                // Memory reference frequency: a BIOS setting for the next boot, under the handler's item.
                m_FloatBiosItems.Add(ItemId.MEM_REF_CLOCK, BiosImplementationType.REFERENCE_FREQUENCY);
                // EIST: a BIOS setting for the next boot, under the handler's item (CPU_EXTRA_TURBO_MODE_ENABLED).
                m_BoolBiosItems.Add(ItemId.EIST_ENABLE, BiosImplementationType.EIST_ENABLE);

                // ACPI thermal device 
                m_AcpiThermalDevice = new ACPIThermalDeviceClass();
                // The ACPI thermal info is built even when m_Qst or m_Heceta exists. Its Ranges
                // supply the limits for the ACPI voltage monitors and for the DIMM sensor
                // monitors.
                if (m_PerfTuneConfig != null) {
                    m_AcpiThermalInfo = AcpiThermalInfo.GetAcpiThermalInfo(m_PerfTuneConfig.ManualTune, m_AcpiThermalDevice);
                }
                else {
                    m_AcpiThermalInfo = AcpiThermalInfo.GetAcpiThermalInfo(null, m_AcpiThermalDevice);

                }

                //get DIMM temperature sensor info
                m_DimmThermalSensorInfo = Intel.PerfTune.DeviceData.Thermals.ThermalSensorInfo.GetThermalSensorInfo();

            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception. Because this throws, the
                // EXIT log line below is reached only after a successful detection.
                throw new VirtualDeviceException("Device Detection Failure", e);
            }
            ExceptionHandling.Log(EventLogEntryType.Information, "HW_DETECT: EXIT");
        }
        #endregion // DeviceDetection

        #region Clock Data Retrieve
        /*! Provide access to different clock types ranging from base frequencies 
            (BCLK) to Cores.

        \param item
                The item_id is used to retrieve static shared clock data.

         \param itemData 
                 out: Returns an item object that encapsulates the ItemId specific
                      data.
               
        */
        public void GetClockData(ItemId item, out IItemData<float> itemData)
        {

            // There are three outcomes. A mapped item gets an SMBus block item filled from its
            // clock device, or null when that device is absent. A monitor item gets a derived
            // monitor, and any other item throws DeviceNotPresentException.
            if (m_FloatClockItems.ContainsKey(item))
            {
                // A known item whose device was not reported is answered with null rather than an
                // exception.
                if (m_SmbusClockDevices[m_FloatClockItems[item]] == null)
                {
                    itemData = null;
                    return;
                }
                SmbusBlockItemData<float> floatItem;
                // With exactly one setting entry the second constructor argument is false;
                // otherwise it is true. The GPIO voltage path names the same choice isWritable.
                // For example, a clock device with 4 entries yields a block item built with true.
                if (m_SmbusClockDevices[m_FloatClockItems[item]].SettingsEntryCount == 1)
                {
                    floatItem = new SmbusBlockItemData<float>(item, false, false, SettingModes.READ_WRITE);
                }
                else
                {
                    floatItem = new SmbusBlockItemData<float>(item, true, false, SettingModes.READ_WRITE);
                }
                // intItem is passed as null, so the helper fills floatItem and loads each
                // frequency unchanged as a float.
                _InitializeSmbusClockData(null, floatItem, m_FloatClockItems[item]);
                itemData = floatItem;
            }
            
            else if (m_FloatClockMonitors.Contains(item))
            {
                // No hardware limits are known for a derived monitor, so the whole float range is
                // allowed.
                DerivedMonitorItemData<float> data = new DerivedMonitorItemData<float>(item, float.MinValue, float.MaxValue);
                itemData = data;
            }
            else
            {
                // Any item outside both clock collections is rejected here.
                throw new DeviceNotPresentException("Unknown or Unsupported clock ItemId requested");
            }
        }


        #region Derived Clock Data Retrieve

        /// <summary>
        /// Returns true only when the MemoryClock device is absent and a fallback clock device is
        /// flagged PciDerivedClock. In that case it reports which item to derive from, the ratio to
        /// apply and a display precision.
        /// </summary>
        public bool GetDerivedClockData(ItemId item, out ItemId derivingItem, out float ratio, out int precision)
        {
            // All outputs are reset first. A false result therefore always comes with derivingItem
            // 0, ratio 0 and precision 0.
            bool isDerived = false;
            derivingItem = 0;
            ratio = 0.0f;
            precision = 0;
            // Derivation is considered only when the MemoryClock device, which backs
            // CFG_RO_ClockPci, is missing. With that device present, the method returns false at
            // once.
            if (m_SmbusClockDevices[ClockImplementationType.MemoryClock] == null)
            {
                // CoreBaseRatio is tried before IoClock. When both are flagged PciDerivedClock,
                // CFG_RO_FrequencyCoreBase is chosen with the CoreBaseRatio device's
                // PciClockRatio.
                if (m_SmbusClockDevices[ClockImplementationType.CoreBaseRatio] != null &&
                    m_SmbusClockDevices[ClockImplementationType.CoreBaseRatio].PciDerivedClock == true) 
                {
                    derivingItem = ItemId.CFG_RO_FrequencyCoreBase;
                    ratio = m_SmbusClockDevices[ClockImplementationType.CoreBaseRatio].PciClockRatio;
                    // Precision is fixed at 2 for either source.
                    precision = 2;
                    isDerived = true;
                }
                else if (m_SmbusClockDevices[ClockImplementationType.IoClock] != null &&
                    m_SmbusClockDevices[ClockImplementationType.IoClock].PciDerivedClock == true) 
                {
                    // The IoClock fallback derives from CFG_RO_ClockAdc, the item mapped to
                    // IoClock in the constructor.
                    derivingItem = ItemId.CFG_RO_ClockAdc;
                    ratio = m_SmbusClockDevices[ClockImplementationType.IoClock].PciClockRatio;
                    precision = 2;
                    isDerived = true;

                }
            }
            return isDerived;
        }

        #endregion



        #endregion // Clock Data Retrieve


        #region Processor Data Retrieve
        /*! Provide access to float, integer and Boolean Processor ranges.

        \param item
                The item_id is used to retrieve item specific Processor data.

        \param itemData
                 out: Returns an item object that encapsulates the ItemId specific
                      data.

        */

        public void GetProcessorData(ItemId item, out IItemData<float> itemData)
        {
            // Null is returned when turbo mode is not supported. Exceptions from
            // InitializeProcessorData are not caught in this overload.
            itemData = null;
            if (ProcessorDetails.IsTurboModeSupported())
            {
                // The object created here is passed as an out argument. InitializeProcessorData
                // must therefore assign the instance that is actually returned.
                MsrItemData<float> floatItem = new MsrItemData<float>(item, false, false, SettingModes.READ_WRITE);
                m_ProcessorDetection.InitializeProcessorData(item, out floatItem);
                itemData = floatItem;
            }
        }


        public void GetProcessorData(ItemId item, out IItemData<bool> itemData)
        {
            itemData = null;
            // Unlike the float overload, this one logs a DeviceNotPresentException as a warning
            // and turns it into a null result. Other exceptions still propagate.
            try
            {
                if (ProcessorDetails.IsTurboModeSupported())
                {
                    MsrItemData<bool> boolItem = new MsrItemData<bool>(item, false, false, SettingModes.READ_WRITE);
                    // As in the float overload, the out call supplies the object that is returned.
                    m_ProcessorDetection.InitializeProcessorData(item, out boolItem);
                    itemData = boolItem;
                }
            }
            catch (DeviceNotPresentException e)
            {
                ExceptionHandling.Log(EventLogEntryType.Warning,
                                      String.Format("GetProcessorData(item_id={0}): Device not present", item), e);
                itemData = null;
            }
        }

        #endregion// Processor Data Retrieve

        #region Initialize SMBus Clock Data
        /// <summary>
        /// Exactly one of intItem and floatItem is expected to be non-null. intItem is tested first
        /// each time, so if both were given only intItem would be filled. The device for clockType
        /// must be non-null; GetClockData checks this before calling.
        /// </summary>
        private void _InitializeSmbusClockData(SmbusBlockItemData<int> intItem, SmbusBlockItemData<float> floatItem, ClockImplementationType clockType)
        {
            SmbusBlockSettingsInitData settingItem;

            byte initBlockSize;
            byte initCmd;
            byte initPointer;
            // Block-size initialization data and the SMBus address are loaded before any setting
            // pairs.
            m_SmbusClockDevices[clockType].GetInitByteCountData(out initBlockSize, out initCmd, out initPointer);

            if (intItem != null)
            {
                intItem.LoadSmbusBlockSizeInit(initBlockSize, initCmd, initPointer);
                intItem.LoadSmbusAddress(m_SmbusClockDevices[clockType].SmbusAddress);
            }
            else
            {
                floatItem.LoadSmbusBlockSizeInit(initBlockSize, initCmd, initPointer);
                floatItem.LoadSmbusAddress(m_SmbusClockDevices[clockType].SmbusAddress);
            }
            UInt16 totalSettingEntries = m_SmbusClockDevices[clockType].SettingsEntryCount;
            System.Array devices = null;
            System.Array regAddrs = null;
            System.Array startBits = null;
            System.Array lens = null;
            ushort flags = 0;
            float freq = 0;
            // One setting/value pair is loaded per table entry, in entry order. Zero entries load
            // no pairs, but the auto-mode data below is still loaded.
            for (UInt16 i = 0; i < totalSettingEntries; i++)
            {

                // The same ref variables are reused for each entry. Each iteration wraps whatever
                // the call left in the four arrays.
                m_SmbusClockDevices[clockType].GetSettingEntryEx(i, ref freq, ref flags, ref devices, ref regAddrs, ref startBits, ref lens);
                settingItem = new SmbusBlockSettingsInitData(devices, regAddrs, startBits, lens);
                if (intItem != null)
                {
                    // The cast truncates toward zero: 133.9 becomes 133.
                    int intfreq = (int)(freq);
                    intItem.LoadNewSettingValuePair(settingItem, intfreq);
                }
                else
                {
                    floatItem.LoadNewSettingValuePair(settingItem, freq);
                }
            }
            // Auto-mode data is fetched once, after all entries, reusing freq and the array
            // variables.
            m_SmbusClockDevices[clockType].GetAutoModeInfoEx(ref freq, ref devices, ref regAddrs, ref startBits, ref lens);
            settingItem = new SmbusBlockSettingsInitData(devices, regAddrs, startBits, lens);
            if (intItem != null)
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, unlike the cast
                // used for entries. 133.5 becomes 134, 132.5 becomes 132, and 133.9 becomes 134.
                int intval = System.Convert.ToInt32(freq);
                intItem.LoadAutoModeData(settingItem, intval);
            }
            else
            {
                floatItem.LoadAutoModeData(settingItem, freq);
            }

        }

        #endregion //Initialize SMBus Clock Data

        #region Voltage Data Retrieve
        /*! Provide access to SMBus, GPIO and ACPI thermal voltages.

        \param item
                The item_id is used to retrieve static voltages.

         \param itemData 
                 out: Returns an item object that encapsulates the ItemId specific
                      data.
               
        */
        public void GetVoltageData(ItemId item, out IItemData<float> itemData)
        {
            SmbusByteItemData<float> floatItem;
            itemData = null;
            // Only the ACPI branch uses this value. An item whose numeric value is 209 + n is
            // passed to the ACPI voltage calls as n, with instance index 0.
            uint AcpiThermalItem = (uint)item - 209U; //Offset for common enumeration start for Voltages PerfTune -> ACPI Thermal format

            // A mapped voltage item is served from the SMBus or the GPIO device for its type; the
            // constructor guarantees that at most one of them exists. If neither exists, the
            // result is null.
            if (m_FloatVoltageItems.ContainsKey(item))
            {
                if ((m_SmbusVoltageDevices[m_FloatVoltageItems[item]] == null) && (m_GpioVoltageDevices[m_FloatVoltageItems[item]] == null))
                {
                    itemData = null;
                    return;
                }

                if (m_SmbusVoltageDevices[m_FloatVoltageItems[item]] != null)
                {
                    // One setting entry gives false for the second argument and more entries give
                    // true, as in GetClockData.
                    if (m_SmbusVoltageDevices[m_FloatVoltageItems[item]].SettingsEntryCount == 1)
                    {
                        floatItem = new SmbusByteItemData<float>(item, false, false, SettingModes.READ_WRITE);
                    }
                    else
                    {
                        floatItem = new SmbusByteItemData<float>(item, true, false, SettingModes.READ_WRITE);
                    }
                    _InitializeSmbusVoltageData(floatItem, m_FloatVoltageItems[item]);
                    itemData = floatItem; 
                }
                else if (m_GpioVoltageDevices[m_FloatVoltageItems[item]] != null)
                {
                    // A GPIO voltage with a single setting entry is exposed as not writable; with
                    // more entries it is writable.
                    bool isWritable = true;
                    if (m_GpioVoltageDevices[m_FloatVoltageItems[item]].SettingEntryCount == 1)
                    {
                        isWritable = false;
                    }
                    // The helper assigns itemData itself, choosing the item's register width from
                    // the device data.
                    _InitializeIoVoltageData(m_FloatVoltageItems[item], item, isWritable, out itemData);
                }

            }
            else if ((item >= ItemId.ATD_RW_AcpiThermalVoltageData_00) && (item <= ItemId.ATD_RW_AcpiThermalVoltageData_19))
            {
                // For ACPI-range voltages, m_Heceta answers from its own Ranges when present,
                // giving null for items it does not list. m_Qst is not consulted here. When
                // m_Heceta is null, the ACPI thermal device is asked.
                if (m_Heceta != null)
                {
                    if (m_Heceta.Ranges.ContainsKey(item))
                    {
                        itemData = new HecetaTempVoltageMonitor(item, (float)m_Heceta.Ranges[item].Minimum, (float)m_Heceta.Ranges[item].Maximum,
                                                                (float)m_Heceta.Ranges[item].NormalMin, (float)m_Heceta.Ranges[item].NormalMax,
                                                                (float)m_Heceta.Ranges[item].LowDangerWarningThreshold, (float)m_Heceta.Ranges[item].HighDangerWarningThreshold);
                    }
                }
                else if (m_AcpiThermalDevice != null)
                {
                    // If the ACPI device does not report this voltage index, the result stays null
                    // and no exception is raised.
                    if (AcpiThermalInfo._IsDevicePresent(AcpiThermalItem, AcpiThermalInfo.AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_VOLTAGE_DEVICES, 0))
                    {
                        if (item >= ItemId.ATD_RW_AcpiThermalVoltageData_00 && item <= ItemId.ATD_RW_AcpiThermalVoltageData_19)
                        {
                            System.Array voltageDeviceInst = null;
                            try
                            {
                                // Any exception inside this try is replaced by the generic "Unable
                                // to retrieve" exception, and the original is not kept. This
                                // includes the empty-instance check below and a missing key in
                                // m_AcpiThermalInfo.Ranges.
                                m_AcpiThermalDevice.GetVoltageDeviceData(AcpiThermalItem, ref voltageDeviceInst);
                                if ((voltageDeviceInst == null) || (voltageDeviceInst.Length == 0))
                                {
                                    throw new Exception("No ACPI Thermal voltage devices found with ItemId: " + item);
                                }
                                // The instance array is only checked for being non-empty. The
                                // monitor's limits and thresholds come from
                                // m_AcpiThermalInfo.Ranges.
                                itemData = new AcpiThermalFloatMonitor(item, (float)m_AcpiThermalInfo.Ranges[item].Minimum, (float)m_AcpiThermalInfo.Ranges[item].Maximum,
                                                            (float)m_AcpiThermalInfo.Ranges[item].NormalMin, (float)m_AcpiThermalInfo.Ranges[item].NormalMax,
                                                            (float)m_AcpiThermalInfo.Ranges[item].LowDangerWarningThreshold, (float)m_AcpiThermalInfo.Ranges[item].HighDangerWarningThreshold);
                            }
                            catch
                            {
                                throw new Exception("Unable to retrieve voltage devices for ItemId: " + item);
                            }
                        }
                        else
                        {
                            throw new Exception("Unhandled ItemId: " + item);
                        }
                    }
                }
            }
            else
            {
                // Items that are neither mapped nor in the ACPI voltage range are rejected.
                throw new DeviceNotPresentException("Unknown or Unsupported Voltage ItemId requested");
            }
        }

        /// <summary>
        /// Initialize voltage data for GPIO Based voltages
        /// </summary>
        /// <param name="voltageType"></param>
        /// <param name="itemId"></param>
        /// <param name="isWritable"></param>
        /// <param name="itemData"></param>
        private void _InitializeIoVoltageData(VoltageImplementationType voltageType, ItemId itemId, bool isWritable, out IItemData<float> itemData)
        {
            IIoItemData ioItem;
            IoItemData<byte, float> byteItem;
            IoItemData<ushort, float> ushortItem;
            IoItemData<uint, float> uintItem;
            

            float setting = 0;
            ushort numValues = 0;
            uint portAddress = 0, index = 0, value = 0;
            
            UInt16 settingEntryCount;

            UInt32 ioAddress = 0;
            Byte ioType = 0;
            Boolean isLegacyPortBased = false;
            UInt32 legacyPortIndex = 0;
            Byte readStep = 0;

            // Reads the I/O address, its type, the legacy-port flag and index, and readStep.
            // readStep is used below as the access width in bits.
            m_GpioVoltageDevices[voltageType].GetGpioVoltageData(ref ioAddress, ref ioType, ref isLegacyPortBased, ref legacyPortIndex, ref readStep);
            // readStep is divided by 8 to get a byte count: 8 selects byte access, 16 word and 32
            // dword. With integer division, 9 also selects byte access, while 24 gives 3 and
            // throws.
            switch (readStep / 8)
            {
                // Each case builds an item of the matching register width and loads one
                // setting/value pair per setting entry. Each entry contributes numValues (index,
                // value, port) triples to that pair.
                case 1:
                    // Byte Data
                    byteItem = new IoItemData<byte, float>(itemId, isWritable, false, SettingModes.READ_WRITE);
                    itemData = byteItem;
                    ioItem = byteItem;
                    settingEntryCount = m_GpioVoltageDevices[voltageType].SettingEntryCount;
                    for (ushort i = 0; i < settingEntryCount; i++)
                    {
                        IoSettingsInitData<byte> settingItem = new IoSettingsInitData<byte>();
                        m_GpioVoltageDevices[voltageType].GetSettingEntry(i, ref setting, ref numValues);
                        // The entry's value triples are read in order and appended to this
                        // setting's hwValueEntries.
                        for (byte k = 0; k < numValues; k++)
                        {
                            m_GpioVoltageDevices[voltageType].GetValueEntry(i, k, ref index, ref value, ref portAddress);
                            // value and portAddress are read as uint and narrowed by cast to the
                            // register width. In the default unchecked context only the low bits
                            // survive, so 0x1234 becomes 0x34 here.
                            settingItem.hwValueEntries.Add(new IoDataEntry<byte>(index, (byte)value, (byte)portAddress));
                        }
                        byteItem.LoadNewSettingValuePair(settingItem, setting);
                    }
                    break;

                // Word access narrows value and portAddress to ushort, keeping the low 16 bits.
                case 2:
                    // Word Data
                    ushortItem = new IoItemData<ushort, float>(itemId, isWritable, false, SettingModes.READ_WRITE);
                    itemData = ushortItem;
                    ioItem = ushortItem;
                    settingEntryCount = m_GpioVoltageDevices[voltageType].SettingEntryCount;
                    for (ushort i = 0; i < settingEntryCount; i++)
                    {
                        IoSettingsInitData<ushort> settingItem = new IoSettingsInitData<ushort>();
                        m_GpioVoltageDevices[voltageType].GetSettingEntry(i, ref setting, ref numValues);
                        for (byte k = 0; k < numValues; k++)
                        {
                            m_GpioVoltageDevices[voltageType].GetValueEntry(i, k, ref index, ref value, ref portAddress);
                            settingItem.hwValueEntries.Add(new IoDataEntry<ushort>(index, (ushort)value, (ushort)portAddress));
                        }
                        ushortItem.LoadNewSettingValuePair(settingItem, setting);
                    }
                    break;

                case 4:
                    // Dword Data
                    uintItem = new IoItemData<uint, float>(itemId, isWritable, false, SettingModes.READ_WRITE);
                    itemData = uintItem;
                    ioItem = uintItem;
                    settingEntryCount = m_GpioVoltageDevices[voltageType].SettingEntryCount;
                    for (ushort i = 0; i < settingEntryCount; i++)
                    {
                        IoSettingsInitData<uint> settingItem = new IoSettingsInitData<uint>();
                        m_GpioVoltageDevices[voltageType].GetSettingEntry(i, ref setting, ref numValues);
                        for (byte k = 0; k < numValues; k++)
                        {
                            m_GpioVoltageDevices[voltageType].GetValueEntry(i, k, ref index, ref value, ref portAddress);
                            // Dword access needs no narrowing; the uint values are stored as read.
                            settingItem.hwValueEntries.Add(new IoDataEntry<uint>(index, value, portAddress));
                        }
                        uintItem.LoadNewSettingValuePair(settingItem, setting);
                    }
                    break;
                // Widths other than 1, 2 or 4 bytes are rejected before any I/O type is loaded.
                default:
                    throw new Exception("Invalid size requested during IO Voltage Data initialization");

            }

            // set the types of IO
            if (isLegacyPortBased)
            {
                // The legacy-port flag takes precedence over ioType. Otherwise ioType 2 selects
                // port I/O and 1 selects memory-mapped I/O. Any other value throws after itemData
                // has already been assigned, so callers only see the exception.
                ioItem.LoadLegacyPortIndexIoData(ioAddress, legacyPortIndex);
            }
            else if (ioType == IoTypePortBased)
            {
                ioItem.LoadLegacyPortIoData(ioAddress);
            }
            else if (ioType == IoTypeMemoryMapped)
            {
                ioItem.LoadMemoryMappedIoData(ioAddress);
            }
            else
            {
                throw new Exception("IO Voltage Structure provided by BIOS is invalid!");
            }
        }

        /// <summary>
        /// Loads the device's SMBus address, then one byte-register setting per table entry. Each
        /// setting is a list of register bit fields. The device for voltageType must be non-null;
        /// GetVoltageData checks this first.
        /// </summary>
        private void _InitializeSmbusVoltageData(SmbusByteItemData<float> voltageItem, VoltageImplementationType voltageType)
        {
            voltageItem.LoadSmbusAddress(m_SmbusVoltageDevices[voltageType].SmbusAddress);
            SmbusSettingsInitData<byte> settingItem;
            UInt32 totalSettingEntries = m_SmbusVoltageDevices[voltageType].SettingsEntryCount;
            System.Array regIndex = null;
            System.Array beginBit = null;
            System.Array lenBits = null;
            System.Array settingBits = null;

            float setting = 0;
            // Entries are loaded in index order. Zero entries leave the item with only its
            // address.
            for (UInt32 i = 0; i < totalSettingEntries; i++)
            {
                settingItem = new SmbusSettingsInitData<byte>();
                // The four returned arrays are parallel, with one element per register field.
                m_SmbusVoltageDevices[voltageType].GetByteSettingEntryEx(i, ref setting, ref regIndex, ref beginBit, ref lenBits, ref settingBits);
                // Copying into typed arrays lets each element be read as a byte or an int below.
                byte[] TempRegIndex = new byte[regIndex.Length];
                byte[] TempBeginbit = new byte[beginBit.Length];
                byte[] TempLenbit = new byte[lenBits.Length];
                int[] TempSettingBit = new int[settingBits.Length];
                regIndex.CopyTo(TempRegIndex, 0);
                beginBit.CopyTo(TempBeginbit, 0);
                lenBits.CopyTo(TempLenbit, 0);
                settingBits.CopyTo(TempSettingBit, 0);
                // regIndex drives the loop, so the other three arrays must be at least as long.
                for (int j = 0; j < regIndex.Length; j++)
                {
                    // Convert.ToBoolean maps 0 to false and any other integer to true, so a
                    // setting bit of 2 counts as set.
                    settingItem.settings.Add(new SmbusSetting<byte>(TempRegIndex[j], TempBeginbit[j], TempLenbit[j], System.Convert.ToBoolean(TempSettingBit[j])));
                }
                voltageItem.LoadNewSettingValuePair(settingItem, setting);
            }



        }
        #endregion // Voltage Data

        #region BIOS Data Retrieve

        /*! Provide access to feature and power control.
        \param item
                The item_id is used to retrieve static shared bios data.
        \param itemData
                 out: Returns an item object that encapsulates the ItemId specific
                      data.

        */
        /// <summary>
        /// Retrieves Boolean bios specific data
        /// </summary>
        /// <param name="item">Item ID for which data is requested</param>
        /// <param name="itemData">Bios Boolean Item data</param>
        public void GetBiosData(ItemId item, out IItemData<bool> itemData)
        {
            BiosItemData<bool> boolItem;
            // Unknown items throw, and known items whose BIOS device is absent return null. A
            // DeviceNotPresentException during initialization is logged and also gives null.
            if (m_BoolBiosItems.ContainsKey(item))
            {
                if (m_BiosSettingDevices[m_BoolBiosItems[item]] == null)
                {
                    itemData = null;
                    return;
                }
                // A single entry gives BiosItemData(item, false, false); several entries give
                // (item, true, true).
                if (m_BiosSettingDevices[m_BoolBiosItems[item]].SettingEntryCount == 1)
                {
                    boolItem = new BiosItemData<bool>(item, false, false);
                }
                else
                {
                    boolItem = new BiosItemData<bool>(item, true, true);
                }
                try
                {
                    // Only the boolean target is passed, so _InitializeBiosData takes its boolean
                    // branch.
                    _InitializeBiosData(null, null, boolItem, m_BoolBiosItems[item]);
                }
                catch (DeviceNotPresentException e)
                {
                    // Setting boolItem to null discards the partly filled object. itemData is
                    // assigned from it once, after the if.
                    boolItem = null;
                    ExceptionHandling.Log(EventLogEntryType.Information,
                                          String.Format("BIOS_SETTING[{0}, BOOL] failed initialization.", item), e); 
                    
                }
            }
            else
            {
                throw new DeviceNotPresentException("Unknown ItemId requested from GetBiosData: " + item);
            }
            itemData = boolItem;
        }


        /// <summary>
        /// Retrieves Float bios specific data
        /// </summary>
        /// <param name="item">Item ID for which data is requested</param>
        /// <param name="itemData">Bios Float Item data</param>
        public void GetBiosData(ItemId item, out IItemData<float> itemData)
        {
            BiosItemData<float> floatItem;
            // Same flow as the boolean overload, using m_FloatBiosItems and the float target.
            if (m_FloatBiosItems.ContainsKey(item))
            {
                if (m_BiosSettingDevices[m_FloatBiosItems[item]] == null)
                {
                    itemData = null;
                    return;
                }
                if (m_BiosSettingDevices[m_FloatBiosItems[item]].SettingEntryCount == 1)
                {
                    floatItem = new BiosItemData<float>(item, false, false);
                }
                else
                {
                    floatItem = new BiosItemData<float>(item, true, true);
                }
                try
                {
                    // Only the float target is passed, so entries are loaded as float settings
                    // without conversion.
                    _InitializeBiosData(floatItem, null, null, m_FloatBiosItems[item]);
                }
                catch (DeviceNotPresentException e)
                {
                    floatItem = null;
                    ExceptionHandling.Log(EventLogEntryType.Information,
                                          String.Format("BIOS_SETTING[{0}, FLOAT] failed initialization.", item), e);
                }
            }
            else
            {
                throw new DeviceNotPresentException("Unknown ItemId requested from GetBiosData:" + item);
            }
            itemData = floatItem;
        }

        /// <summary>
        /// Retrieves Integer bios specific data.
        /// </summary>
        /// <param name="item">Item ID for which data is requested</param>
        /// <param name="itemData">Bios Integer Item data</param>
        public void GetBiosData(ItemId item, out IItemData<int> itemData)
        {
            BiosItemData<int> intItem;
            // Same flow again for integer items. The truncation to int happens in
            // _InitializeBiosData.
            if (m_IntBiosItems.ContainsKey(item))
            {
                if (m_BiosSettingDevices[m_IntBiosItems[item]] == null)
                {
                    itemData = null;
                    return;
                }
                if (m_BiosSettingDevices[m_IntBiosItems[item]].SettingEntryCount == 1)
                {
                    intItem = new BiosItemData<int>(item, false, false);
                }
                else
                {
                    intItem = new BiosItemData<int>(item, true, true);
                }
                try
                {
                    // Only the integer target is passed, so each float setting is truncated before
                    // loading.
                    _InitializeBiosData(null, intItem, null, m_IntBiosItems[item]);
                }
                catch (DeviceNotPresentException e)
                {
                    intItem = null;
                    ExceptionHandling.Log(EventLogEntryType.Information,
                                          String.Format("BIOS_SETTING[{0}, INT] failed initialization.", item), e);
                }
            }
            else
            {
                throw new DeviceNotPresentException("Unknown ItemId requested from GetBiosData");
            }
            itemData = intItem;
        }


        /// <summary>
        /// Initializes BIOS settings from one of the supported BIOS Setting Device. 
        /// Encapsulates implementation type, default setting and the 
        /// value at boot time.
        /// </summary>
        /// <param name="biosFloatItem">Targetted returned item for float BIOS settings</param>
        /// <param name="biosIntItem">Targetted returned item for integer BIOS settings</param>
        /// <param name="biosBoolItem">Targetted returned item for boolean BIOS settings</param>
        /// <param name="biosType">Implmentation specific BIOS types</param>
        private void _InitializeBiosData(BiosItemData<float> biosFloatItem, BiosItemData<int> biosIntItem, BiosItemData<bool> biosBoolItem, BiosImplementationType biosType)
        {
            // The entry count comes from the device, which must be non-null; every caller checks
            // this first.
            UInt16 settingEntryCount = m_BiosSettingDevices[biosType].SettingEntryCount;
            float setting;
            // dataType keeps the value of the last entry read, and that value is what
            // LoadBiosDataType receives below. With zero entries it stays 0.
            byte dataType = 0;
            UInt16 valueAtBoot;
            Boolean bitVal;
            for (UInt16 i = 0; i < settingEntryCount; i++)
            {
                // Each entry's index i becomes the key of its setting/value pair.
                m_BiosSettingDevices[biosType].GetSettingEntry(i, out setting, out dataType);
                // The first non-null target decides the branch. The callers pass exactly one.
                if (biosFloatItem != null)
                {
                    biosFloatItem.LoadNewSettingValuePair(i, setting);
                }
                else if (biosIntItem != null)
                {
                    biosIntItem.LoadNewSettingValuePair(i, (int)setting);
                }
                else if (biosBoolItem != null)
                {
                    bitVal = false;
                    // An explicit enable or disable data type fixes the boolean. Any other type
                    // uses the value, which is true when nonzero after truncation. For example,
                    // 0.6 truncates to 0 and loads false, while 1.0 loads true.
                    switch (dataType)
                    {
                        case (byte)BiosDataType.BIOS_DATA_TYPE_ENABLE_ENABLED: bitVal = true; break;
                        case (byte)BiosDataType.BIOS_DATA_TYPE_ENABLE_DISABLED: bitVal = false; break;
                        default:
                            if ((int)setting == 0) bitVal = false;
                            else bitVal = true;
                            break;
                    }
                    biosBoolItem.LoadNewSettingValuePair(i, bitVal);
                }
                else
                {
                    // Thrown only when every target is null and there is at least one entry. With
                    // zero entries and no target, the method returns without error.
                    throw new DeviceNotPresentException("Unknown BIOS type.");
                }
            }

            // Everything after the entry loop is inside a try that rewraps any failure as
            // DeviceNotPresentException naming the implementation type. The GetBiosData overloads
            // catch that, log it and return null.
            try
            {
                // A new setting-control object reads the value active at boot for this
                // implementation type, passed as its byte value.
                BiosSettingControl control = new BiosSettingControlClass();
                if (biosFloatItem != null)
                {
                    // Data type, implementation type, default setting and boot value are loaded in
                    // that order for each target kind. The log line then reads SystemDefaultValue
                    // and ValueOnBoot back through IInitializedSetting, to show how the item
                    // interpreted the raw numbers.
                    biosFloatItem.LoadBiosDataType((BiosDataType)dataType);
                    biosFloatItem.LoadBiosImplementationType(biosType);
                    biosFloatItem.LoadDefaultSetting(m_BiosSettingDevices[biosType].DefaultSetting);
                    control.ReadSettingActiveAtBoot((byte)biosType, out valueAtBoot);
                    biosFloatItem.LoadValueAtBoot(valueAtBoot);
                    ExceptionHandling.Log(EventLogEntryType.Information,
                        String.Format("INIT_BIOS_DATA_FLOAT (biostype={0}, DefaultValue=[{1},{2}], ValueAtBoot=[{3},{4}])",
                                      biosType,
                                      m_BiosSettingDevices[biosType].DefaultSetting,
                                      ((IInitializedSetting)biosFloatItem).SystemDefaultValue != null ? ((IInitializedSetting)biosFloatItem).SystemDefaultValue.ToString() : "null",
                                      valueAtBoot,
                                      ((IInitializedSetting)biosFloatItem).ValueOnBoot != null ? ((IInitializedSetting)biosFloatItem).ValueOnBoot.ToString() : "null"));
                }
                else if (biosIntItem != null)
                {
                    biosIntItem.LoadBiosDataType((BiosDataType)dataType);
                    biosIntItem.LoadBiosImplementationType(biosType);
                    biosIntItem.LoadDefaultSetting(m_BiosSettingDevices[biosType].DefaultSetting);
                    control.ReadSettingActiveAtBoot((byte)biosType, out valueAtBoot);
                    biosIntItem.LoadValueAtBoot(valueAtBoot);
                    ExceptionHandling.Log(EventLogEntryType.Information,
                        String.Format("INIT_BIOS_DATA_INT (biostype={0}, DefaultValue=[{1},{2}], ValueAtBoot=[{3},{4}])",
                                      biosType,
                                      m_BiosSettingDevices[biosType].DefaultSetting,
                                      ((IInitializedSetting)biosIntItem).SystemDefaultValue != null ? ((IInitializedSetting)biosIntItem).SystemDefaultValue.ToString() : "null",
                                      valueAtBoot,
                                      ((IInitializedSetting)biosIntItem).ValueOnBoot != null ? ((IInitializedSetting)biosIntItem).ValueOnBoot.ToString() : "null"));
                }
                else if (biosBoolItem != null)
                {
                    biosBoolItem.LoadBiosDataType((BiosDataType)dataType);
                    biosBoolItem.LoadBiosImplementationType(biosType);
                    biosBoolItem.LoadDefaultSetting(m_BiosSettingDevices[biosType].DefaultSetting);
                    control.ReadSettingActiveAtBoot((byte)biosType, out valueAtBoot);
                    biosBoolItem.LoadValueAtBoot(valueAtBoot);
                    ExceptionHandling.Log(EventLogEntryType.Information,
                        String.Format("INIT_BIOS_DATA_BOOL (biostype={0}, DefaultValue=[{1},{2}], ValueAtBoot=[{3},{4}])",
                                      biosType,
                                      m_BiosSettingDevices[biosType].DefaultSetting,
                                      ((IInitializedSetting)biosBoolItem).SystemDefaultValue != null ? ((IInitializedSetting)biosBoolItem).SystemDefaultValue.ToString() : "null",
                                      valueAtBoot,
                                      ((IInitializedSetting)biosBoolItem).ValueOnBoot != null ? ((IInitializedSetting)biosBoolItem).ValueOnBoot.ToString() : "null"));
                }
            }
            catch (Exception e)
            {
                throw new DeviceNotPresentException("BIOS Setting Initialization Failure for Implementation Type: " + biosType, e);
            }
        }

        #endregion // BIOS Data Retrieve

        #region Disk Data Retrieve

        /// <summary>
        /// Retrieves data from the appdata file which the persistent storage of the XTU.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item_id"></param>
        /// <param name="itemData"></param>
        public void GetFromDisk<T>(ItemId item_id, out IItemData<T> itemData) where T : struct, IComparable
        {
            // No device lookup is done here. Every item is accepted and wrapped in a DiskItemData
            // with the flags true and false.
            itemData = new DiskItemData<T>(item_id, true, false);
        }
        #endregion

        /// <param name="item">item ID of requested data</param>
        /// <param name="itemData">Bool Item_Data</param>
        public void GetThermalBool(ItemId item, out IItemData<bool> itemData)
        {
            // Returns null without checking the item when neither m_Qst nor m_Heceta was set.
            itemData = null;
            if (m_Qst != null || m_Heceta != null)
            {
                // Only the fan duty-percent range is handled. Any other item throws while a
                // controller exists.
                if (item >= ItemId.CFG_RO_FAN_TURBO_DUTY_PCT_01 && item <= ItemId.CFG_RO_FAN_QUIET_DUTY_PCT_04)
                {
                    if (m_Qst != null)
                    {
                        // Both IsWritable and RebootRequired must list the item, or the result
                        // stays null.
                        if (m_Qst.IsWritable.ContainsKey(item) && m_Qst.RebootRequired.ContainsKey(item))
                        {
                            itemData = new QstBoolSetting(item, m_Qst.IsWritable[item], m_Qst.RebootRequired[item]);
                        }
                    }
                    // Checked after m_Qst, so if both controllers were set, the m_Heceta setting
                    // would replace the m_Qst one.
                    if (m_Heceta != null)
                    {
                        if (m_Heceta.IsWritable.ContainsKey(item) && m_Heceta.RebootRequired.ContainsKey(item))
                        {
                            itemData = new HecetaDutyCycleOffSetting(item, m_Heceta.IsWritable[item], m_Heceta.RebootRequired[item]);
                        }
                    }
                }
                else
                {
                    throw new Exception("Unhandled ItemId: " + item);
                }
            }
        }


        /*!  

         \param item
                The item_id is used to retrieve item specific THERMAL TCM DATA.\n
                Only the thermal throttle control is supported.
                    
        */
        public void GetThermalTcm(ItemId item, out IItemData<ThermalControlMode> itemData)
        {
            itemData = null;
            // Returns null when neither controller was set. Otherwise only
            // CFG_RW_THERMAL_THROTTLE_CONTROL is accepted, and other items throw.
            if (m_Heceta != null || m_Qst != null)
            {
                if (item == ItemId.CFG_RW_THERMAL_THROTTLE_CONTROL)
                {
                    // m_Heceta is checked first and returns as soon as it lists both flags for the
                    // item.
                    if (m_Heceta != null)
                    {
                        if (m_Heceta.IsWritable.ContainsKey(item) && m_Heceta.RebootRequired.ContainsKey(item))
                        {
                            itemData = new HecetaOperatingModeSetting(item, m_Heceta.IsWritable[item], m_Heceta.RebootRequired[item]);
                            return;
                        }
                    }
                    if (m_Qst != null)
                    {
                        if (m_Qst.IsWritable.ContainsKey(item) && m_Qst.RebootRequired.ContainsKey(item))
                        {
                            throw new Exception("GetThermalTcm is not currently implemented for QST...");
                        }
                    }
                }
                else
                {
                    throw new Exception("Unhandled ItemId: " + item);
                }
            }
        }
        /*!  

         \param item
                The item_id is used to retrieve item specific THERMAL DATA.

         \param itemData 
                 out: Returns an item object that encapsulates the ItemId specific
                      data.
               
        */
        public void GetThermalFloat(ItemId item, out IItemData<float> itemData)
        {
            itemData = null;
            // This is the default ACPI device number: the item's numeric value minus 174, with
            // instance 0. The switch below overrides it for items that share one ACPI temperature
            // device.
            uint AcpiThermalItem = (uint)item - 174U; //Offset for common enumeration start for Temperature PerfTune -> ACPI Thermal format
            int AcpiIndex = 0;
            QstInfo.Weight[] TempWeights;
            Dictionary<byte, byte> weightMap;
            ItemId fanControlUnit;

            // Grouped items map to one ACPI device number plus an instance index within it. Items
            // 01-04 map to 1 with indexes 0-3; 09, 17, 18 and 19 map to 8 with 0-3; 07 and 10-16
            // map to 6 with 0-7. For example, _12 becomes device 6, instance 3.
            switch (item)
            {
                case ItemId.ATD_RW_AcpiThermalTemperatureData_01: AcpiThermalItem = 1U; AcpiIndex = 0; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_02: AcpiThermalItem = 1U; AcpiIndex = 1; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_03: AcpiThermalItem = 1U; AcpiIndex = 2; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_04: AcpiThermalItem = 1U; AcpiIndex = 3; break;

                case ItemId.ATD_RW_AcpiThermalTemperatureData_09: AcpiThermalItem = 8U; AcpiIndex = 0; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_17: AcpiThermalItem = 8U; AcpiIndex = 1; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_18: AcpiThermalItem = 8U; AcpiIndex = 2; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_19: AcpiThermalItem = 8U; AcpiIndex = 3; break;

                case ItemId.ATD_RW_AcpiThermalTemperatureData_07: AcpiThermalItem = 6U; AcpiIndex = 0; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_10: AcpiThermalItem = 6U; AcpiIndex = 1; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_11: AcpiThermalItem = 6U; AcpiIndex = 2; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_12: AcpiThermalItem = 6U; AcpiIndex = 3; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_13: AcpiThermalItem = 6U; AcpiIndex = 4; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_14: AcpiThermalItem = 6U; AcpiIndex = 5; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_15: AcpiThermalItem = 6U; AcpiIndex = 6; break;
                case ItemId.ATD_RW_AcpiThermalTemperatureData_16: AcpiThermalItem = 6U; AcpiIndex = 7; break;

                // Ungrouped items keep the subtraction result with instance 0.
                default:
                    AcpiIndex = 0; break;
            }

            // The first non-null controller handles the item entirely. Without either controller,
            // the ACPI device is used when it reports the computed device and instance; otherwise
            // the DIMM sensor fallback may be tried.
            if (m_Qst != null)
            {
                // These are the later instances of each grouped temperature item (indexes 1 and up
                // in the switch). This controller returns null for them and exposes only the first
                // instance.
                if ((item == ItemId.ATD_RW_AcpiThermalTemperatureData_02) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_03) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_04) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_17) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_18) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_19) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_10) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_11) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_12) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_13) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_14) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_15) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_16))
                {
                    return;
                }
                else if ((item >= ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_01) && (item <= ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_08))
                {
                    // The controller index is the offset from DEVICE_INDEX_01, cast to byte:
                    // DEVICE_INDEX_03 gives 2, and that index must have a fan mapping. Ranges,
                    // IsWritable and RebootRequired must also list the item, or the result is
                    // null.
                    if (m_Qst.Ranges.ContainsKey(item) && m_Qst.IsWritable.ContainsKey(item) && m_Qst.RebootRequired.ContainsKey(item) && m_Qst.MappingFanControllerToFans.ContainsKey((byte)(item - ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_01)))
                    {
                        itemData = new QstDataManualFanControllerConfigSetting((float)m_Qst.Ranges[item].Minimum,
                                                                     (float)m_Qst.Ranges[item].Maximum,
                                                                     item, m_Qst.IsWritable[item], m_Qst.RebootRequired[item],
                                                                     m_Qst.MappingFanControllerToFans[(byte)(item - ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_01)]);
                    }
                }
                else if ((item >= ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_01) && (item <= ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_08) ||
                         (item >= ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01) && (item <= ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_08))
                {
                    // Active and quiet speed items share controller numbering. The base item of
                    // whichever range matched is subtracted, so ACTIVE_SPEED_02 and QUIET_SPEED_02
                    // both use controller 1.
                    fanControlUnit = ((item >= ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_01 && item <= ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_08) ?
                                      ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_01 : ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01);
                    if (m_Qst.Ranges.ContainsKey(item) && m_Qst.IsWritable.ContainsKey(item) && m_Qst.RebootRequired.ContainsKey(item) && m_Qst.MappingFanControllerToFans.ContainsKey((byte)(item - fanControlUnit)))
                    {
                        // Without a weight mapping for the controller, the result stays null even
                        // when every other table lists the item.
                        if (m_Qst.MappingFanControllerToWeights.ContainsKey((byte)(item - fanControlUnit)))
                        {
                            TempWeights = m_Qst.MappingFanControllerToWeights[(byte)(item - fanControlUnit)];

                            // The weights become a map from temperature response unit to weight.
                            // Two weights with the same unit would make Add throw.
                            weightMap = new Dictionary<byte, byte>(TempWeights.Length);
                            foreach (QstInfo.Weight weight in TempWeights)
                                weightMap.Add(weight.TempResponseUnit, weight.TempWeight);

                            itemData = new QstDataAutoFanControllerConfigSetting((float)m_Qst.Ranges[item].Minimum,
                                                                       (float)m_Qst.Ranges[item].Maximum,
                                                                       item, m_Qst.IsWritable[item], m_Qst.RebootRequired[item],
                                                                       m_Qst.MappingFanControllerToFans[(byte)(item - fanControlUnit)],
                                                                       weightMap, false);
                        }
                    }
                }
                else if ((item >= ItemId.CFG_RW_ZONE_1_TJMAX) && (item <= ItemId.CFG_RW_ZONE_4_TJMAX) ||
                         (item >= ItemId.CFG_RW_ZONE_1_FAN1_ALLON_SPEED) && (item <= ItemId.CFG_RW_ZONE_4_FAN2_ALLON_SPEED))
                {
                    // TJMAX items and all-on speed zone items are both exposed as temperature
                    // settings, using the controller's range for the item.
                    if (m_Qst.Ranges.ContainsKey(item) && m_Qst.IsWritable.ContainsKey(item) && m_Qst.RebootRequired.ContainsKey(item))
                    {
                        itemData = new QstDataSettingTemperature((float)m_Qst.Ranges[item].Minimum,
                                                     (float)m_Qst.Ranges[item].Maximum,
                                                     item, m_Qst.IsWritable[item], m_Qst.RebootRequired[item]);
                    }
                }
                else if ((item >= ItemId.CFG_RW_TEMP_RESPONSE_SENSOR_01) && (item <= ItemId.CFG_RW_TEMP_RESPONSE_SENSOR_08))
                {
                    // Temperature response sensor items become plain float settings under the same
                    // three table checks.
                    if (m_Qst.Ranges.ContainsKey(item) && m_Qst.IsWritable.ContainsKey(item) && m_Qst.RebootRequired.ContainsKey(item))
                    {
                        itemData = new QstDataSettingFloat((float)m_Qst.Ranges[item].Minimum,
                                                 (float)m_Qst.Ranges[item].Maximum,
                                                 item, m_Qst.IsWritable[item], m_Qst.RebootRequired[item]);
                    }
                }
                else if (item >= ItemId.ATD_RW_AcpiThermalTemperatureData_00 && item <= ItemId.ATD_RW_AcpiThermalTemperatureData_19)
                {
                    // Temperature monitor items need only a Ranges entry. The normal band and
                    // danger thresholds all come from that entry.
                    if (m_Qst.Ranges.ContainsKey(item))
                    {
                        itemData = new QstDataMonitor<float>(item, (float)m_Qst.Ranges[item].Minimum, (float)m_Qst.Ranges[item].Maximum,
                            (float)m_Qst.Ranges[item].NormalMin, (float)m_Qst.Ranges[item].NormalMax,
                            (float)m_Qst.Ranges[item].LowDangerWarningThreshold, (float)m_Qst.Ranges[item].HighDangerWarningThreshold);
                    }

                }
                else if (item >= ItemId.ATD_RW_AcpiThermalVoltageData_00 && item <= ItemId.ATD_RW_AcpiThermalVoltageData_19)
                {
                    // Voltage monitor items are built the same way, even though GetVoltageData
                    // does not consult m_Qst.
                    if (m_Qst.Ranges.ContainsKey(item))
                    {
                        itemData = new QstDataMonitor<float>(item, (float)m_Qst.Ranges[item].Minimum, (float)m_Qst.Ranges[item].Maximum,
                            (float)m_Qst.Ranges[item].NormalMin, (float)m_Qst.Ranges[item].NormalMax,
                            (float)m_Qst.Ranges[item].LowDangerWarningThreshold, (float)m_Qst.Ranges[item].HighDangerWarningThreshold);
                    }
                }
                else if ((item >= ItemId.CFG_RW_ZONE_1_TMIN) && (item <= ItemId.CFG_RW_ZONE_4_TMIN))
                {
                    // Zone minimum-temperature items and zone fan-control items are not exposed
                    // through this controller and return null.
                    return;
                }
                else if ((item >= ItemId.CFG_RW_ZONE_1_FAN1_CONTROL) && (item <= ItemId.CFG_RW_ZONE_4_FAN2_CONTROL))
                {
                    return;
                }
                else
                {
                    // Any other item throws while m_Qst is set.
                    throw new Exception("Unhandled ItemId: " + item);
                }
            }
            else if (m_Heceta != null)
            {
                // The same early null return applies to the later instances of grouped temperature
                // items.
                if ((item == ItemId.ATD_RW_AcpiThermalTemperatureData_02) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_03) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_04) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_17) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_18) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_19) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_10) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_11) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_12) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_13) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_14) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_15) ||
                    (item == ItemId.ATD_RW_AcpiThermalTemperatureData_16))
                {
                    return;
                }
                else if ((item >= ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_01) && (item <= ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_08))
                {
                    // The fan controller index is the offset from DEVICE_INDEX_01, as in the m_Qst
                    // branch, and the same three per-item tables must list the item.
                    if (m_Heceta.Ranges.ContainsKey(item) && m_Heceta.IsWritable.ContainsKey(item) && m_Heceta.RebootRequired.ContainsKey(item) && m_Heceta.MappingFanControllerToFans.ContainsKey((byte)(item - ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_01)))
                    {
                        itemData = new HecetaFanControllerSetting((float)m_Heceta.Ranges[item].Minimum, 
                                                                  (float)m_Heceta.Ranges[item].Maximum, 
                                                                  item, m_Heceta.IsWritable[item], m_Heceta.RebootRequired[item], 
                                                                  m_Heceta.MappingFanControllerToFans[(byte)(item - ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_01)]);
                    }
                }
                else if ((item >= ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_01) && (item <= ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_08))
                {
                    // Active and quiet speed ranges are handled separately here. Each also
                    // requires a temperature-usage mapping for the controller, which the automatic
                    // setting receives alongside the fan mapping.
                    if (m_Heceta.Ranges.ContainsKey(item) && m_Heceta.IsWritable.ContainsKey(item) && m_Heceta.RebootRequired.ContainsKey(item) && m_Heceta.MappingFanControllerToFans.ContainsKey((byte)(item - ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_01)) && m_Heceta.MappingFanControllerToTempUsages.ContainsKey((byte)(item - ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_01)))
                    {
                        itemData = new HecetaAutoFanControllerSetting((float)m_Heceta.Ranges[item].Minimum, (float)m_Heceta.Ranges[item].Maximum,
                                                                item, m_Heceta.IsWritable[item], m_Heceta.RebootRequired[item],
                                                                m_Heceta.MappingFanControllerToFans[(byte)(item - ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_01)],
                                                                m_Heceta.MappingFanControllerToTempUsages[(byte)(item - ItemId.CFG_RW_FAN_CONTROL_GENERIC_ACTIVE_SPEED_01)]);
                    }
                }
                else if
                    ((item >= ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01) && (item <= ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_08))
                {
                    if (m_Heceta.Ranges.ContainsKey(item) && m_Heceta.IsWritable.ContainsKey(item) && m_Heceta.RebootRequired.ContainsKey(item) && m_Heceta.MappingFanControllerToFans.ContainsKey((byte)(item - ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01)) && m_Heceta.MappingFanControllerToTempUsages.ContainsKey((byte)(item - ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01)))
                    {
                        itemData = new HecetaAutoFanControllerSetting((float)m_Heceta.Ranges[item].Minimum, (float)m_Heceta.Ranges[item].Maximum,
                                                                item, m_Heceta.IsWritable[item], m_Heceta.RebootRequired[item],
                                                                m_Heceta.MappingFanControllerToFans[(byte)(item - ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01)],
                                                                m_Heceta.MappingFanControllerToTempUsages[(byte)(item - ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01)]);
                    }
                }
                else if ((item >= ItemId.CFG_RW_ZONE_1_TMIN) && (item <= ItemId.CFG_RW_ZONE_4_TMIN))
                {
                    // Zone indexes are offsets from ZONE_1_TMIN, so ZONE_3_TMIN gives 2. The zone
                    // mapping must contain that offset, although only the range and flags are
                    // passed on.
                    if (m_Heceta.Ranges.ContainsKey(item) && m_Heceta.IsWritable.ContainsKey(item) && m_Heceta.RebootRequired.ContainsKey(item) && m_Heceta.MappingTempUsageToZoneIndex.ContainsKey((byte)(item - ItemId.CFG_RW_ZONE_1_TMIN)))
                    {

                        itemData = new HecetaZoneMinTempSetting((float)m_Heceta.Ranges[item].Minimum,
                                                     (float)m_Heceta.Ranges[item].Maximum,
                                                     item, m_Heceta.IsWritable[item], m_Heceta.RebootRequired[item]);
                    }
                }
                else if ((item >= ItemId.CFG_RW_ZONE_1_FAN1_CONTROL) && (item <= ItemId.CFG_RW_ZONE_4_FAN2_CONTROL))
                {
                    // Fan-control zone items need no range, only the two flags and a zone mapping
                    // at the offset from ZONE_1_FAN1_CONTROL.
                    if (m_Heceta.IsWritable.ContainsKey(item) && m_Heceta.RebootRequired.ContainsKey(item) && m_Heceta.MappingTempUsageToZoneIndex.ContainsKey((byte)(item - ItemId.CFG_RW_ZONE_1_FAN1_CONTROL)))
                    {
                        itemData = new HecetaZoneTempRangeSetting(item, m_Heceta.IsWritable[item], m_Heceta.RebootRequired[item]);
                    }
                }
                else if (item >= ItemId.ATD_RW_AcpiThermalTemperatureData_00 && item <= ItemId.ATD_RW_AcpiThermalTemperatureData_19)
                {
                    // Temperature and voltage monitors both become the same monitor type, built
                    // from the item's Ranges entry.
                    if (m_Heceta.Ranges.ContainsKey(item))
                    {
                        itemData = new HecetaTempVoltageMonitor(item, (float)m_Heceta.Ranges[item].Minimum, (float)m_Heceta.Ranges[item].Maximum,
                                                                (float)m_Heceta.Ranges[item].NormalMin, (float)m_Heceta.Ranges[item].NormalMax,
                                                                (float)m_Heceta.Ranges[item].LowDangerWarningThreshold, (float)m_Heceta.Ranges[item].HighDangerWarningThreshold);
                    }
                }
                else if (item >= ItemId.ATD_RW_AcpiThermalVoltageData_00 && item <= ItemId.ATD_RW_AcpiThermalVoltageData_19)
                {
                    if (m_Heceta.Ranges.ContainsKey(item))
                    {
                        itemData = new HecetaTempVoltageMonitor(item, (float)m_Heceta.Ranges[item].Minimum, (float)m_Heceta.Ranges[item].Maximum,
                                                                (float)m_Heceta.Ranges[item].NormalMin, (float)m_Heceta.Ranges[item].NormalMax,
                                                                (float)m_Heceta.Ranges[item].LowDangerWarningThreshold, (float)m_Heceta.Ranges[item].HighDangerWarningThreshold);
                    }
                }
                else if ((item >= ItemId.CFG_RW_ZONE_1_FAN1_ALLON_SPEED) && (item <= ItemId.CFG_RW_ZONE_4_FAN2_ALLON_SPEED))
                {
                    // All-on speed zone items become temperature settings under the same checks,
                    // with the offset taken from ZONE_1_FAN1_ALLON_SPEED.
                    if (m_Heceta.Ranges.ContainsKey(item) && m_Heceta.IsWritable.ContainsKey(item) && m_Heceta.RebootRequired.ContainsKey(item) && m_Heceta.MappingTempUsageToZoneIndex.ContainsKey((byte)(item - ItemId.CFG_RW_ZONE_1_FAN1_ALLON_SPEED)))
                    {
                        itemData = new HecetaZoneAllOnTempSetting((float)m_Heceta.Ranges[item].Minimum,
                            (float)m_Heceta.Ranges[item].Maximum,
                            item, m_Heceta.IsWritable[item], m_Heceta.RebootRequired[item]);
                    }
                }
                else if ((item >= ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01) && (item <= ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_08) ||
                    (item >= ItemId.CFG_RW_TEMP_RESPONSE_SENSOR_01) && (item <= ItemId.CFG_RW_TEMP_RESPONSE_SENSOR_08) ||
                    (item >= ItemId.CFG_RW_ZONE_1_TJMAX) && (item <= ItemId.CFG_RW_ZONE_4_TJMAX))
                {
                    //These are intentionally not exposed. 
                }
                else
                {
                    // Items not listed above throw while m_Heceta is set.
                    throw new Exception("Unhandled ItemId: " + item);
                }
            }
            else if (m_AcpiThermalDevice != null && AcpiThermalInfo._IsDevicePresent(AcpiThermalItem, AcpiThermalInfo.AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_TEMPERATURE_DEVICES, AcpiIndex))
            {
                // Reached only when neither controller is set and the ACPI device reports the
                // computed device number and instance index. If the device does not report them,
                // control moves to the DIMM fallback instead.
                if (item >= ItemId.ATD_RW_AcpiThermalTemperatureData_00 && item <= ItemId.ATD_RW_AcpiThermalTemperatureData_19)
                {
                    System.Array temperatureDeviceInstances = null;
                    try
                    {
                        // Any failure in this try, including an empty instance array or a missing
                        // Ranges entry, is replaced by the "Unable to retrieve" exception.
                        m_AcpiThermalDevice.GetTemperatureDeviceData(AcpiThermalItem, ref temperatureDeviceInstances);
                        if ((temperatureDeviceInstances == null) || (temperatureDeviceInstances.Length == 0))
                        {
                            throw new Exception("No ACPI Thermal temperature devices found with ItemId: " + item);
                        }
                        // Serving item 07 or items 10-16 from ACPI sets
                        // m_IsTSonDimmSupportedinBios for the life of this instance, which turns
                        // off the DIMM sensor fallback for later requests. The flag is set before
                        // the monitor is built, so it stays set even if building the monitor then
                        // fails.
                        if ((item == ItemId.ATD_RW_AcpiThermalTemperatureData_07) ||
                            (item >= ItemId.ATD_RW_AcpiThermalTemperatureData_10) && (item <= ItemId.ATD_RW_AcpiThermalTemperatureData_16))
                        {
                            m_IsTSonDimmSupportedinBios = true;
                        }
                        itemData = new AcpiThermalFloatMonitor(item, (float)m_AcpiThermalInfo.Ranges[item].Minimum, (float)m_AcpiThermalInfo.Ranges[item].Maximum,
                                                               (float)m_AcpiThermalInfo.Ranges[item].NormalMin, (float)m_AcpiThermalInfo.Ranges[item].NormalMax,
                                                               (float)m_AcpiThermalInfo.Ranges[item].LowDangerWarningThreshold, (float)m_AcpiThermalInfo.Ranges[item].HighDangerWarningThreshold);
                    }
                    catch
                    {
                        throw new Exception("Unable to retrieve temperature devices for ItemId: " + item);
                    }
                }
                else
                {
                    throw new Exception("Unhandled ItemId: " + item);
                }
            }
            else if (!m_IsTSonDimmSupportedinBios)
            {
                // DIMM sensors are tried only for item 07 and items 10-16, and only while no ACPI
                // request has set the flag. For example, if _07 was served from ACPI earlier, a
                // later _10 that the ACPI device does not report returns null instead of reaching
                // the DIMM sensors.
                if (item >= ItemId.ATD_RW_AcpiThermalTemperatureData_10 && item <= ItemId.ATD_RW_AcpiThermalTemperatureData_16 ||
                    item == ItemId.ATD_RW_AcpiThermalTemperatureData_07)
                {
                    // try to access DIMM Temperature Sensors
                    if (m_DimmThermalSensorInfo._IsDevicePresent(item))
                    {
                        // The DIMM monitor reuses the ACPI thermal ranges for its limits. A sensor
                        // that is not reported present leaves the result null.
                        itemData = new DimmTemperatureFloatMonitor(item, (float)m_AcpiThermalInfo.Ranges[item].Minimum, (float)m_AcpiThermalInfo.Ranges[item].Maximum,
                                                                   (float)m_AcpiThermalInfo.Ranges[item].NormalMin, (float)m_AcpiThermalInfo.Ranges[item].NormalMax,
                                                                   (float)m_AcpiThermalInfo.Ranges[item].LowDangerWarningThreshold, (float)m_AcpiThermalInfo.Ranges[item].HighDangerWarningThreshold);
                    }
                }
            }

        }


        /*! Provide access to various fan speed sensor.

        \param item
                The item_id is used to retrieve fan speed units.

         \param itemData
                 out: Returns an item object that encapsulates the ItemId specific
                      data.

        */
        public void GetThermalDataFanSpeed(ItemId item, out IItemData<ushort> itemData)
        {
            itemData = null;
            // Only the ACPI branch uses this value. An item whose numeric value is 160 + n is
            // passed to the ACPI fan calls as n, with instance index 0.
            uint AcpiThermalItem = (uint)item - 160U; //Offset for common enumeration start for FAN PerfTune -> ACPI Thermal format

            if (m_Qst != null)
            {
                // Only RPM items 1-14 are accepted. m_Qst's Ranges must contain the item, because
                // it is indexed without a check.
                if (item >= ItemId.CFG_RO_FAN_UNIT_RPM_1 && item <= ItemId.CFG_RO_FAN_UNIT_RPM_14)
                {
                    itemData = new QstDataMonitor<ushort>(item, (ushort)m_Qst.Ranges[item].Minimum, (ushort)m_Qst.Ranges[item].Maximum,
                                                          (ushort)m_Qst.Ranges[item].NormalMin, (ushort)m_Qst.Ranges[item].NormalMax,
                                                          (ushort)m_Qst.Ranges[item].LowDangerWarningThreshold, (ushort)m_Qst.Ranges[item].HighDangerWarningThreshold);
                }
                else
                {
                    throw new Exception("Unhandled ItemId: " + item);
                }
            }
            else if (m_Heceta != null)
            {
                if (item >= ItemId.CFG_RO_FAN_UNIT_RPM_1 && item <= ItemId.CFG_RO_FAN_UNIT_RPM_14)
                {
                    // m_Heceta returns null for RPM items missing from its Ranges, and throws for
                    // items outside 1-14.
                    if (m_Heceta.Ranges.ContainsKey(item))
                    {
                        itemData = new HecetaFanSpeedMonitor(item, (ushort)m_Heceta.Ranges[item].Minimum, (ushort)m_Heceta.Ranges[item].Maximum,
                                                      (ushort)m_Heceta.Ranges[item].NormalMin, (ushort)m_Heceta.Ranges[item].NormalMax,
                                                      (ushort)m_Heceta.Ranges[item].LowDangerWarningThreshold, (ushort)m_Heceta.Ranges[item].HighDangerWarningThreshold);
                    }
                }
                else
                {
                    throw new Exception("Unhandled ItemId: " + item);
                }
            }
            else if (m_AcpiThermalDevice != null)
            {
                // The ACPI fan path applies only when neither controller is set. A fan the device
                // does not report gives null, not an exception.
                if (AcpiThermalInfo._IsDevicePresent(AcpiThermalItem, AcpiThermalInfo.AcpiThermalDeviceEnumeration.ENUM_ACPI_THERMAL_FAN_DEVICES, 0))
                {
                    if (item >= ItemId.CFG_RO_FAN_UNIT_RPM_1 && item <= ItemId.CFG_RO_FAN_UNIT_RPM_14)
                    {
                        System.Array FanDeviceInst = null;
                        try
                        {
                            // Any exception here, including the empty-instance case, becomes the
                            // "Unable to retrieve" exception. A missing Ranges entry, by contrast,
                            // leaves the result null.
                            m_AcpiThermalDevice.GetFanDeviceData(AcpiThermalItem, ref FanDeviceInst);
                            if ((FanDeviceInst == null) || (FanDeviceInst.Length == 0))
                            {
                                throw new Exception("No ACPI Thermal Fan devices found with ItemId: " + item);
                            }
                            if (m_AcpiThermalInfo.Ranges.ContainsKey(item))
                            {

                                // Range values are cast to ushort to match the RPM monitor's
                                // element type.
                                itemData = new AcpiThermalIntegerMonitor(item, (ushort)m_AcpiThermalInfo.Ranges[item].Minimum, (ushort)m_AcpiThermalInfo.Ranges[item].Maximum,
                                                             (ushort)m_AcpiThermalInfo.Ranges[item].NormalMin, (ushort)m_AcpiThermalInfo.Ranges[item].NormalMax,
                                                             (ushort)m_AcpiThermalInfo.Ranges[item].LowDangerWarningThreshold, (ushort)m_AcpiThermalInfo.Ranges[item].HighDangerWarningThreshold);
                            }
                        }
                        catch
                        {
                            throw new Exception("Unable to retrieve Fan Devices for ItemId: " + item);
                        }
                    }
                    else
                    {
                        throw new Exception("Unhandled ItemId: " + item);
                    }
                }
            }
        }
    }
}
