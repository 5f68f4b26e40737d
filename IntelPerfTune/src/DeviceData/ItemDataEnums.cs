namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// Clock implementation types.
    /// </summary>
    public enum ClockImplementationType : byte
    {
        /// <summary>CPU/Host clock.</summary>
        HOST,

        /// <summary>PCI Express clock.</summary>
        PCI_EXPRESS,

        /// <summary>PCI clock.</summary>
        PCI,

        // The names the clock device data uses for them.
        IoClock = HOST,
        CoreBaseRatio = PCI_EXPRESS,
        MemoryClock = PCI,
    }

    /// <summary>
    /// Voltage implementation type.
    /// </summary>
    public enum VoltageImplementationType: byte
    {
        /// <summary>CPU Voltage Regulator.</summary>
        CPU,

        /// <summary>Memory Controller Hub Voltage Regulator.</summary>
        MCH,

        /// <summary>Front-side Bus Voltage Regulator.</summary>
        FSB,

        /// <summary>I/O Control Hub Voltage Regulator.</summary>
        ICH,

        /// <summary>Memory Voltage Regulator.</summary>
        MEMORY,

        /// <summary>I/O Hub Voltage Regulator.</summary>
        IOH,

        /// <summary>QPI Voltage Regulator.</summary>
        QPI,

        /// <summary>Uncore Voltage Regulator.</summary>
        UNCORE,

        /// <summary>CPU VR Voltage Offset.</summary>
        CPU_VOLTAGE_OFFSET,

        /// <summary>Platform Controller Hub Voltage Regulator.</summary>
        PCH,

        // The names the voltage device data uses, each the implementation type of the voltage its
        // ItemId stands for.
        CfgRoGpioGtCpuVcc = CPU,
        CfgRoSmbusGtGpuVidMsr = MCH,
        CfgRoGpioGtCpuVtt = FSB,
        CfgRoSmbusGtGpuVidMsrBoot = ICH,
        CfgRoGpioGtCpuVid = MEMORY,
        CfgRoGpioGtCpuVccBoot = IOH,
        CfgRoGpioGtCpuVttBoot = QPI,
        CfgRoGpioGtCpuVidBoot = UNCORE,
        CfgRoSmbusGtGpuVidMsrOv = PCH
    }

    /// <summary>
    /// BIOS implementation type.
    /// </summary>
    public enum BiosImplementationType: byte
    {
        /// <summary>Processor multiplier.</summary>
        PROCESSOR_MULTIPLIER,

        /// <summary>Host clock frequency.</summary>
        HOST_CLOCK_FREQUENCY,

        /// <summary>CPU Voltage.</summary>
        CPU_VOLTAGE,

        /// <summary>Front-side Bus Voltage.</summary>
        FSB_VOLTAGE,

        /// <summary>Memory Control Hub Voltage.</summary>
        MCH_VOLTAGE,

        /// <summary>Memory Voltage.</summary>
        MEMORY_VOLTAGE,

        /// <summary>Memory Frequency.</summary>
        MEMORY_FREQUENCY,

        /// <summary>Column Access Strobe (CAS) Latency.</summary>
        CAS_LATENCY,

        /// <summary>Row Cycle Time (TRCD) Latency.</summary>
        TRCD_LATENCY,

        /// <summary>Process Reduction Strobe (TRP) Latency.</summary>
        TRP_LATENCY,

        /// <summary>Read to Precharge (TRAS) Latency.</summary>
        TRAS_LATENCY,

        /// <summary>Write Recovery Time (TWR) Latency.</summary>
        TWR_LATENCY,

        /// <summary>Write to Read Delay (TRD) Latency.</summary>
        TRD_LATENCY,

        /// <summary>PCI Express Frequency clock.</summary>
        PCI_EXPRESS_FREQUENCY,

        /// <summary>PCI Frequency.</summary>
        PCI_FREQUENCY,

        /// <summary>Reference Frequency.</summary>
        REFERENCE_FREQUENCY,

        /// <summary>I/O Control Hub Voltage.</summary>
        ICH_VOLTAGE,

        /// <summary>I/O Hub Voltage.</summary>
        IOH_VOLTAGE,

        /// <summary>QPI Voltage.</summary>
        QPI_VOLTAGE,

        /// <summary>Memory Multiplier.</summary>
        MEMORY_MULTIPLIER,

        /// <summary>QPI Multiplier.</summary>
        QPI_MULTIPLIER,

        /// <summary>Refresh to Row Latency.</summary>
        TRFC_LATENCY,

        /// <summary>Row-to-Row Delay Latency.</summary>
        TRRD_LATENCY,

        /// <summary>Read to Write Delay</summary>
        TWTR_LATENCY,

        /// <summary>Command Rate.</summary>
        COMMAND_RATE,

        /// <summary>Read To Precharge Delay.</summary>
        TRTP_LATENCY,

        /// <summary>Turbo Mode Enable.</summary>
        TURBO_MODE_ENABLE,

        /// <summary>Turbo Mode Max Current.</summary>
        TURBO_MODE_CURRENT_MAX,

        /// <summary>Turbo Mode Max Power.</summary>
        TURBO_MODE_POWER_MAX,

        /// <summary>Turbo Mode One Core Ratio.</summary>
        TURBO_MODE_ONE_CORE_MAX_RATIO,

        /// <summary>Turbo Mode Two Core Ratio.</summary>
        TURBO_MODE_TWO_CORE_MAX_RATIO,

        /// <summary>Turbo Mode Three Core Ratio.</summary>
        TURBO_MODE_THREE_CORE_MAX_RATIO,

        /// <summary>Turbo Mode Four Core Ratio.</summary>
        TURBO_MODE_FOUR_CORE_MAX_RATIO,

        /// <summary>PLL Switch.</summary>
        PLL_SWITCH,

        /// <summary>Dynamic CPU VR Vboot Voltage offset capability.</summary>
        DYNAMIC_CPU_VOLTAGE_OFFSET,

        /// <summary>CPU VR current limit override.</summary>
        CPU_VR_CURRENT_LIMIT_OVERRIDE,

        /// <summary>Uncore multiplier (encoded).</summary>
        UNCORE_MULTIPLIER,

        /// <summary>Uncore voltage.</summary>
        UNCORE_VOLTAGE,

        /// <summary>Platform controller hub voltage.</summary>
        PCH_VOLTAGE,

        /// <summary>Row cycle latency.</summary>
        TRC_LATENCY,

        /// <summary>tFAW (Four Activate Command Window).</summary>
        TFAW_LATENCY,

        /// <summary>Energy Efficient Turbo (EET).</summary>
        EIST_ENABLE,

        // The names the BIOS device data uses: those whose ItemId stands for a setting above are
        // its aliases; the others are settings of their own.
        CFG_RW_TEST_FrequencyCoreBase = PCI_EXPRESS_FREQUENCY,
        CFG_RW_TEST_ClockAdc = HOST_CLOCK_FREQUENCY,
        CFG_RW_TEST_GpioGtCpuVcc = CPU_VOLTAGE,
        CFG_RW_TEST_GpioGtCpuVtt = FSB_VOLTAGE,
        CFG_RW_TEST_SmbusGtGpuVidMsr = MCH_VOLTAGE,
        CFG_RW_TEST_CPU_VccIOVID = MEMORY_VOLTAGE,
        CFG_RW_TEST_ClockPci = PCI_FREQUENCY,
        CFG_RW_TEST_SmbusGtGpuVidMsrBoot = ICH_VOLTAGE,
        CFG_RW_TEST_GpioGtCpuVccBoot = IOH_VOLTAGE,
        CFG_RW_TEST_GpioGtCpuVttBoot = QPI_VOLTAGE,
        CFG_RW_TEST_GpioGtCpuVidBoot = UNCORE_VOLTAGE,
        CFG_RW_TEST_SmbusGtGpuVidMsrOv = PCH_VOLTAGE,
        CFG_RO_TEST_MemoryMonitor2 = EIST_ENABLE + 1,
        CFG_RW_TEST_SmbusClockSlewUpDocked,
        CFG_RW_TEST_SmbusClockSlewDownDocked,
        CFG_RW_TEST_PowerClass1,
        CFG_RW_TEST_CpuOcRatio,
        CFG_RW_TEST_FrequencyDmi,
        CFG_RW_TEST_FrequencyDmi2,
        CFG_RW_TEST_SmbusRatioDimms,
        CFG_RW_TEST_SmbusRatioGtGpu,
        CFG_RW_TEST_SmbusClockSlewRate,
        CFG_RW_TEST_SmbusClockSsc,
        CFG_RW_TEST_AcLoadline,
        CFG_RW_TEST_DcLoadline,
        CFG_RW_TEST_FLEX_RATIO,
        CFG_RW_TEST_FrequencyGt,
        CFG_RW_TEST_FrequencyCoreTurbo_01C,
        CFG_RW_TEST_CpuOcSsRatio,
        CFG_RW_TurboBoostDynamicDeltaRatioFrequencyCore,
        CFG_RW_TEST_MaximumNumberCoresInRatio,
        CFG_RW_TEST_MaximumNumberCoresInRatio_01C,
        CFG_RW_TEST_TurboBoostThermalDesign,
        CFG_RW_TEST_DisableTurboBoostProcHot,
        CFG_RW_TEST_GpioGtCpuVccSlewRate,
        CFG_RW_TEST_GpioGtCpuVttSlewRate,
        CFG_RW_TEST_GpioGtCpuVidSlewRate,
        CFG_RW_TEST_SmbusGtGpuVidSlewRate,
        CFG_RW_SmbusGtGpuVidSlewUpDocked,
        CFG_RW_SmbusGtGpuVidSlewDownDocked,
        CFG_RW_TEST_MaximumNumberSliceInRatio

    }

    /// <summary>
    /// BIOS data type.
    /// </summary>
    public enum BiosDataType : byte
    {
        /// <summary>Nothing.</summary>
        DATA_TYPE_NONE,

        /// <summary>Megahertz data type.</summary>
        DATA_TYPE_MHZ,

        /// <summary>Gigahertz data type.</summary>
        DATA_TYPE_GHZ,

        /// <summary>Volts data type.</summary>
        DATA_TYPE_VOLTS,

        /// <summary>Clock cycles data type.</summary>
        DATA_TYPE_CLOCKS,

        /// <summary>Enable data type.</summary>
        DATA_TYPE_ENABLE,

        /// <summary>Disable data type.</summary>
        DATA_TYPE_DISABLE,

        /// <summary>Amp data type.</summary>
        DATA_TYPE_AMPS,

        /// <summary>Watts data type.</summary>
        DATA_TYPE_WATTS,

        BIOS_DATA_TYPE_ENABLE_ENABLED = DATA_TYPE_ENABLE,
        BIOS_DATA_TYPE_ENABLE_DISABLED = DATA_TYPE_DISABLE
    }
}
