/*
 * Defines the enumerations shared across the tuning API. They cover auto-tune choices, log entry
 * types, hardware kinds, meter and sensor indexes, memory and XMP settings, and bit flags for
 * change and disconnect states. Many members are aliases that share a value with an earlier
 * member, so callers may test either name against the same number. ToString or Enum.GetName on
 * such a value may return any of the names that share it.
 */
using System;

namespace Intel.PerfTune.Public
{
    public enum AcousticLimits : int
    {
        Quiet = 0,
        Normal = 1,
        NoLimitPerformance = 2,
    }

    public enum ApplicationTargets : int
    {
        Multimedia = 0,
        Gaming = 1,
        Balanced = 2,
    }

    /// <summary>
    /// Log text writes these by number, because AutoTuningLogEntry.ToString casts the type to int.
    /// Renumbering a member therefore changes what is logged for it.
    /// </summary>
    public enum AutoTuneLogEntryTypes : int
    {
        Reserved = 0,
        EngineInterrupts = 1,
        StageStarting = 2,
        StageFinishing = 3,
        StageResuming = 4,
        StageExiting = 5,
        StageInterrupts = 6,
        TaskStarting = 7,
        TaskFinishing = 8,
        TaskResuming = 9,
        TaskExiting = 10,
        TaskInterrupts = 11,
        TuningChangeSummary = 12,
        Details = 13,
        SystemStateSnapshot = 14,
        SystemStateSnapshotOnNextBoot = 15,
        Debug = 16,
        Application = 17,
        ResourceStrings = 18,
        Status = 19,
        Info = 20,
        Major = 21,
        PerfLevel = 22,
        Instruction = 23,
        ImportantInformation = 24,
        WarningMessage = 25,
        WhatIsHappening = 26,
        TestCollection = 27,
        EnergyStats = 28,
        OperationStart = 29,
        OperationResume = 30,
        OperationPause = 31,
        OperationInformation = 32,
        OperationDetail = 33,
        OperationDone = 34,
        OperationExit = 35,
        Error = 36,
        Warning = 37,
        Separator1 = 38,
        Separator2 = 39,
        Separator3 = 40,
        Separator4 = 41,
        Separator5 = 42,
        Separator6 = 43,
        Separator7 = 44,
        Separator8 = 45,
        Separator9 = 46,
        /// <summary>
        /// Entries of this type and after it go to the log file only, not to the list on screen.
        /// </summary>
        Verbose = 47,
        /// <summary>
        /// Every member below has a value above 47, so the file-only rule in the comment above
        /// covers these debug types; a new type placed after Verbose must keep a larger value to be
        /// covered too.
        /// </summary>
        BanditInfo = 48,
        DebugTitle = 49,
        DebugProcedure = 50,
        DebugSummary = 51,
        DebugValues = 52,
        DebugValueReference = 53,
    }

    /// <summary>
    /// Stored as a byte, so every value must stay within 0 to 255.
    /// </summary>
    public enum ConfigurableVoltages : byte
    {
        CPU = 0,
        FSB = 1,
        Memory = 2,
        MCH = 3,
        ICH = 4,
        IOH = 5,
        UNCORE = 6,
        QPI = 7,
        PCH = 8,
        CpuAio = 9,
        Pcie = 10,
        Gfx = 11,
        VXR = 12,
        IMCIO = 13,
    }

    /// <summary>
    /// Used as keys of the component cooling options that PerfTuneCopy copies; a component is
    /// copied only when the destination lists it in SupportedComponents.
    /// </summary>
    public enum CoolableComponents : int
    {
        CPU = 0,
        Memory = 1,
        MCH = 2,
        ICH = 3,
        GPU1 = 4,
        GPU2 = 5,
        GPU3 = 6,
        GPU4 = 7,
        PowerSupply = 8,
        VoltageRegulators = 9,
        FETs = 10,
        HardDisk1 = 11,
        HardDisk2 = 12,
        HardDisk3 = 13,
        HardDisk4 = 14,
        HardDisk5 = 15,
        HardDisk6 = 16,
        HardDisk7 = 17,
        HardDisk8 = 18,
    }

    public enum CoolingTypes : int
    {
        HeatsinkOnly = 0,
        HeatsinkWithFan = 1,
        LiquidCooling = 2,
    }

    /// <summary>
    /// Combine bits with |, so ApplyNeeded | RebootNeeded is 10. Test a bit with (value &amp; flag)
    /// != 0, because HasFlag(NothingChanged) is true for every value since that flag is zero.
    /// </summary>
    [Flags]
    public enum DirtyFlags : byte
    {
        NothingChanged = 0,
        SomethingChanged = 1,
        ApplyNeeded = 2,
        CommitNeeded = 4,
        RebootNeeded = 8,
        ProposedValueNotAtManufacturerDefault = 16,
        ActiveValueNotAtManufacturerDefault = 32,
        ProposedValueNotAtBootValue = 64,
        /// <summary>
        /// The eight named bits fill the whole byte storage, so no further distinct bit can be
        /// added.
        /// </summary>
        ActiveValueNotAtBootValue = 128,
        // The names the manual-tune implementation and its callers use for the same bits.
        AtLeastOneIsDirty = SomethingChanged,
        DirtyNoReboot = ApplyNeeded,
        DirtyHotRestorable_NeedsReboot = CommitNeeded,
        DirtyHotRestorable = RebootNeeded,
        AtLeastOneParameterHasNonDefaultValue = ProposedValueNotAtManufacturerDefault,
        AtLeastOneValueIsOverridden = ActiveValueNotAtManufacturerDefault,
        AtLeastOneValueIsDirty = ProposedValueNotAtBootValue,
        AtLeastOneProposedValueIsOverridden = ActiveValueNotAtBootValue,
        /// <summary>
        /// Multiple, Single and the names after them reuse bits 2, 4 and 8. A value of 4 therefore
        /// reads as CommitNeeded, Single, Committed and StartingValues alike.
        /// </summary>
        Multiple = ApplyNeeded,
        Single = CommitNeeded,
        Committed = CommitNeeded,
        Instruction = RebootNeeded,
        ProposedValues = ApplyNeeded,
        StartingValues = CommitNeeded,
        RestartPC = RebootNeeded,
    }

    /// <summary>
    /// There are five distinct bits, 1 to 16, and every other member is an alias of one of them.
    /// Once set, ServerError and ConnectionError cannot be told apart, since both are 8.
    /// </summary>
    [Flags]
    public enum DisconnectFlags : byte
    {
        None = 0,
        ServerStopping = 1,
        AutoTuneReboot = 2,
        PreferredClient = 4,
        ServerDisappeared = 8,
        ManualTuneReboot = 16,
        GeneralExit = ServerStopping,
        ServerOutOfRange_XtuServiceShutdown = ServerStopping,
        AT_RebootRequested = AutoTuneReboot,
        MT_RebootRequested = ManualTuneReboot,
        ServerAutoStopped = ServerStopping,
        ServerIsTakenOver = PreferredClient,
        ServerError = ServerDisappeared,
        ConnectionError = ServerDisappeared,
        // Either reboot ends the session with the reboot notice.
        ServerSystemReboot = AutoTuneReboot,
        /// <summary>
        /// ServerSystemShutdown shares 16 with ManualTuneReboot, so a shutdown and a manual-tune
        /// reboot carry the same bit.
        /// </summary>
        ServerSystemShutdown = ManualTuneReboot,
    }

    /// <summary>
    /// The named usages run from 0 to 13. Values 14 to 24 have no name, and Reserved_Fan_LAST holds
    /// 25.
    /// </summary>
    public enum FanUsages : byte
    {
        Fan_UNKNOWN_OTHER = 0,
        Fan_CPU = 1,
        Fan_CPU_SYS = 2,
        Fan_MCH = 3,
        Fan_VR = 4,
        Fan_CHASSIS = 5,
        Fan_CHASSIS_INLET = 6,
        Fan_CHASSIS_OUTLET = 7,
        Fan_PSU = 8,
        Fan_PSU_INLET = 9,
        Fan_PSU_OUTLET = 10,
        Fan_HARD_DRIVE = 11,
        Fan_GPU = 12,
        Fan_AUX = 13,
        /// <summary>
        /// Shares 13 with Fan_AUX, so the QST range ends at the last named usage.
        /// </summary>
        Reserved_Fan_QST_LAST = 13,
        Reserved_Fan_LAST = 25,
        CPU_FAN = Fan_CPU,
        MCH_FAN = Fan_MCH,
        CHASSIS_FAN1 = Fan_CHASSIS,
        CHASSIS_FAN2 = Fan_CHASSIS_INLET,
        AUX_FAN = Fan_AUX,
        // The last usage a QST fan controller takes.
        CPU7 = Reserved_Fan_QST_LAST,
        FAN_13 = Reserved_Fan_QST_LAST,
    }

    /// <summary>
    /// The normative memory timings, in the order they are shown.
    /// </summary>
    public enum MemoryTimingParameters : int
    {
        tCL = 0,
        tRCD = 1,
        tRP = 2,
        tRASmin = 3,
        CPC = 4,
        tWR = 5,
        Static_tRD = 6,
        tRFC = 7,
        tRRD = 8,
        tWTR = 9,
        tRTP = 10,
        tFAW = 11,
        tRC = 12,
    }

    public enum MemoryModes : int
    {
        Ooo = 0,
        Unlocked = 1,
        Independent = 2,
        DDR3 = 3,
    }

    /// <summary>
    /// Meter indexes in three bands, temperatures 0 to 50, fans 51 to 76 and voltages 77 to 102,
    /// laid out as MeterTypeConversion converts them. The named members are the meters the
    /// program creates or looks up by name, each inside its band.
    /// </summary>
    public enum MeterTypes : int
    {
        Temperature0 = 0,
        Temperature1 = 1,
        Temperature2 = 2,
        Temperature3 = 3,
        Temperature4 = 4,
        Temperature5 = 5,
        Temperature6 = 6,
        Temperature7 = 7,
        Temperature8 = 8,
        Temperature9 = 9,
        Temperature10 = 10,
        Temperature11 = 11,
        Temperature12 = 12,
        Temperature13 = 13,
        Temperature14 = 14,
        Temperature15 = 15,
        Temperature16 = 16,
        Temperature17 = 17,
        Temperature18 = 18,
        Temperature19 = 19,
        Temperature20 = 20,
        Temperature21 = 21,
        Temperature22 = 22,
        Temperature23 = 23,
        Temperature24 = 24,
        Temperature25 = 25,
        Temperature26 = 26,
        Temperature27 = 27,
        Temperature28 = 28,
        Temperature29 = 29,
        Temperature30 = 30,
        Temperature31 = 31,
        Temperature32 = 32,
        Temperature33 = 33,
        Temperature34 = 34,
        Temperature35 = 35,
        Temperature36 = 36,
        Temperature37 = 37,
        Temperature38 = 38,
        Temperature39 = 39,
        Temperature40 = 40,
        Temperature41 = 41,
        Temperature42 = 42,
        Temperature43 = 43,
        Temperature44 = 44,
        Temperature45 = 45,
        Temperature46 = 46,
        Temperature47 = 47,
        Temperature48 = 48,
        Temperature49 = 49,
        Temperature50 = 50,
        /// <summary>
        /// Fan0 is 51, so fan n has the value 51 + n; voltage n is 77 + n in the same way, with
        /// Voltage0 at 77.
        /// </summary>
        Fan0 = 51,
        Fan1 = 52,
        Fan2 = 53,
        Fan3 = 54,
        Fan4 = 55,
        Fan5 = 56,
        Fan6 = 57,
        Fan7 = 58,
        Fan8 = 59,
        Fan9 = 60,
        Fan10 = 61,
        Fan11 = 62,
        Fan12 = 63,
        Fan13 = 64,
        Fan14 = 65,
        Fan15 = 66,
        Fan16 = 67,
        Fan17 = 68,
        Fan18 = 69,
        Fan19 = 70,
        Fan20 = 71,
        Fan21 = 72,
        Fan22 = 73,
        Fan23 = 74,
        Fan24 = 75,
        Fan25 = 76,
        Voltage0 = 77,
        Voltage1 = 78,
        Voltage2 = 79,
        Voltage3 = 80,
        Voltage4 = 81,
        Voltage5 = 82,
        Voltage6 = 83,
        Voltage7 = 84,
        Voltage8 = 85,
        Voltage9 = 86,
        Voltage10 = 87,
        Voltage11 = 88,
        Voltage12 = 89,
        Voltage13 = 90,
        Voltage14 = 91,
        Voltage15 = 92,
        Voltage16 = 93,
        Voltage17 = 94,
        Voltage18 = 95,
        Voltage19 = 96,
        Voltage20 = 97,
        Voltage21 = 98,
        Voltage22 = 99,
        Voltage23 = 100,
        Voltage24 = 101,
        Voltage25 = 102,
        /// <summary>
        /// The aliases below name fixed meters inside the bands. For example, PROCESSOR_FAN is Fan1
        /// (52), and VCCDDR, MemVoltage and Vccddr are all Voltage8 (85).
        /// </summary>
        TEMP_CPU = Temperature1,
        TEMP_ICH = Temperature3,
        TEMP_MCH = Temperature4,
        TEMP_AMBIENT = Temperature8,
        Graphics = Temperature16,
        PROCESSOR_FAN = Fan1,
        CHASSIS_FAN1 = Fan5,
        CHASSIS_FAN2 = Fan6,
        /// <summary>
        /// ChassisIn and CHASSIS_FAN2 are both Fan6, 57, so either name reads the same meter.
        /// </summary>
        ChassisIn = Fan6,
        CHASSIS_FAN3 = Fan7,
        VCCCPU = Voltage1,
        VcpuSa = Voltage1,
        VCCP = Voltage5,
        VCCMCH = Voltage6,
        VMchPll = Voltage6,
        VCC33 = Voltage7,
        VCCDDR = Voltage8,
        MemVoltage = Voltage8,
        Vccddr = Voltage8,
        Uncore = Voltage9,
        UncoreQpi = Voltage10,
        Vrccupll = Voltage10,
        PCH_VOLTAGE = Voltage11,
        VCC5 = Voltage12,
        VCC5SB = Voltage13,
        Vccgt = Voltage14,
        N8GbltClock = Voltage15,
        NCorePllClock = Voltage16,
    }

    /// <summary>
    /// There are only two values; AcPower, DcPower and Battery are alias names, with Battery at 1
    /// like DC.
    /// </summary>
    public enum PowerState : int
    {
        AC = 0,
        DC = 1,
        AcPower = AC,
        DcPower = DC,
        Battery = DC,
    }

    /// <summary>
    /// DDR3 and DDr3 are both 8. Invalid is 0, which is the value any RamTypes field holds before
    /// it is assigned.
    /// </summary>
    public enum RamTypes : int
    {
        Invalid = 0,
        Unknown = 1,
        DRam = 2,
        SGRam = 3,
        DDr = 4,
        SODDR = 5,
        DDr2 = 6,
        SODDR2 = 7,
        DDr3 = 8,
        CUSTOM = 9,
        DDR3 = DDr3,
    }

    /// <summary>
    /// ToDefaultValues, ResetAllAttempted and UseManufacturerDefaults are all 1. A switch over this
    /// enum can therefore hold cases only for 0, 1 and 2, because repeated case labels do not
    /// compile.
    /// </summary>
    public enum ResetOperations : int
    {
        ToCurrentValue = 0,
        ToDefaultValue = 1,
        ToBootupValue = 2,
        ToDefaultValues = ToDefaultValue,
        // The GUI's reset popup starts from it and takes only its two choices.
        ResetAllAttempted = ToDefaultValue,
        UseManufacturerDefaults = ToDefaultValue,
        UseBootConfiguration = ToBootupValue,
    }

    /// <summary>
    /// Ordered by how far voltages may go; None is below every limit.
    /// </summary>
    public enum SpecLimits : int
    {
        None = 0,
        WithinSpec = 1,
        BeyondSpec = 2,
        WayBeyondSpec = 3,
    }

    /// <summary>
    /// Temperature sensor kinds 0 to 50; each is the temperature meter of the same number.
    /// </summary>
    public enum TempUsagesSensors : int
    {
        UNKNOWN_OTHER = 0,
        CPU_CORE = 1,
        CPU_DIE = 2,
        ICH = 3,
        MCH = 4,
        VR = 5,
        MEM = 6,
        MOBO_AMBIENT = 7,
        CHASSIS = 8,
        CPU_INLET = 9,
        SYS_INLET = 10,
        SYS_OUTLET = 11,
        PSU = 12,
        PSU_INLET = 13,
        PSU_OUTLET = 14,
        HDD = 15,
        GPU = 16,
        AUX = 17,
        /// <summary>
        /// Named kinds stop at 17, and 18 to 49 have no names. The value 50 matches Temperature50,
        /// the last temperature meter.
        /// </summary>
        Reserved_Temp_LAST = 50,
    }

    /// <summary>
    /// DutyCycle is Manual (0), and Auto and Automatic are both HecetaAuto (2); no alias names
    /// QstAuto.
    /// </summary>
    public enum ThermalControlMode : int
    {
        Manual = 0,
        QstAuto = 1,
        HecetaAuto = 2,
        AlwaysOn = 3,
        DutyCycle = Manual,
        Auto = HecetaAuto,
        Automatic = HecetaAuto,
    }

    /// <summary>
    /// Voltage kinds 0 to 25; each is the voltage meter of the same number.
    /// </summary>
    public enum VoltageUsages : int
    {
        /// <summary>
        /// Only the two ends of the 0 to 25 range have names; values between them are valid casts
        /// with no name.
        /// </summary>
        Voltage_UNKNOWN_OTHER = 0,
        Reserved_Voltage_LAST = 25,
    }

    public enum XmpCasSupported : ushort
    {
        None = 0,
    }

    public enum XmpProfileSettings : int
    {
        /// <summary>
        /// Values 0 to 26 are the distinct settings. Every name after FreqIncrement repeats one of
        /// them; for example, RasMin and tRASminz are both TRAS, 8.
        /// </summary>
        XMPVERSION = 0,
        XmpSelection = 1,
        TCK = 2,
        TAA = 3,
        TCWL = 4,
        TRP = 5,
        TRCD = 6,
        TWR = 7,
        TRAS = 8,
        TRC = 9,
        TREF = 10,
        TRFC1 = 11,
        TRTP = 12,
        TRRD = 13,
        TFAW = 14,
        TWTR = 15,
        RWTR1 = 16,
        RWTR2 = 17,
        WTRTR = 18,
        COMMAND_RATE = 19,
        MODULE_VOLTAGE = 20,
        MEMCTRL_VOLTAGE = 21,
        TCasLatency = 22,
        ClMin = 23,
        TWrMin = 24,
        Frequency = 25,
        FreqIncrement = 26,
        // The names the XMP support code reads the values above under, before and after it turns
        // times into clock counts in place.
        MaxRefClock = TCK,
        MinCasLatency = TAA,
        TCwlMin = TCWL,
        TRpMin = TRP,
        TRcdMin = TRCD,
        MinTRasTTiming = TWR,
        RasMin = TRAS,
        RcMin = TRC,
        TRfcMin = TRFC1,
        TRtpMin = TRTP,
        TRrdMin = TRRD,
        TFawTimingMin = TFAW,
        TWtrMin = TWTR,
        MvddMin = MODULE_VOLTAGE,
        CpuVol = MEMCTRL_VOLTAGE,
        // The names the memory dialog shows them under.
        VDD = MODULE_VOLTAGE,
        FrequencyMHz = Frequency,
        tCLz = ClMin,
        tRCDz = TRCD,
        tRPz = TRP,
        tRASminz = TRAS,
    }

    public enum XmpReadWriteOptimizations : byte
    {
        None = 0,
    }

    /// <summary>
    /// XMP profile choice. Profile 1 (A) is the XMP 1.3 profile and profile 2 (B) the 1.4 one.
    /// </summary>
    public enum XmpSelection : int
    {
        None = 0,
        A = 1,
        B = 2,
        /// <summary>
        /// Each profile has four alias names, and all of them cast to 0, 1 or 2.
        /// </summary>
        NoProfile = None,
        SelectManual = None,
        Profile1 = A,
        SelectProfile1 = A,
        XmpProfile1 = A,
        XmpVersion1_3 = A,
        Profile2 = B,
        SelectProfile2 = B,
        XmpProfile2 = B,
        XmpVersion1_4 = B,
    }

    /// <summary>
    /// Bit flags of the XMP support state; errors and loaded profiles combine with |.
    /// </summary>
    [Flags]
    public enum XmpStatus : int
    {
        None = 0,
        /// <summary>
        /// Success together with a loaded profile A is Success | AprofileLoaded, which is 3.
        /// </summary>
        Success = 1,
        AprofileLoaded = 2,
        BprofileLoaded = 4,
        UnsupportedProfilesExist = 8,
        NonMatchingProfiles = 16,
        FailedXmpInitialization = 32,
        XmpIdNotPresent = 64,
        UnexpectedErrorEncountered = 128,
        Supported = Success,
        /// <summary>
        /// SupportIntelVirtualizationTech shares 8 with UnsupportedProfilesExist, so setting either
        /// name sets the same bit.
        /// </summary>
        SupportIntelVirtualizationTech = UnsupportedProfilesExist,
    }
}
