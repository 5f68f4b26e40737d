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
    }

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
    }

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
    /// Bit flags meant to be combined with |; NothingChanged is the zero value, not a bit.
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
        ActiveValueNotAtBootValue = 128,
    }

    /// <summary>
    /// Bit flags; several disconnect reasons can be set at the same time.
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
    }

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
        /// Shares the value 13 with Fan_AUX, so converting 13 to a name may give either one.
        /// </summary>
        Reserved_Fan_QST_LAST = 13,
        Reserved_Fan_LAST = 25,
    }
}
