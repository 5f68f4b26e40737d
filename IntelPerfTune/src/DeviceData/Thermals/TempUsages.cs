namespace Intel.PerfTune.DeviceData.Thermals
{
    /// <summary>
    /// The temperature usages of the ACPI thermal devices; usage i is read into the temperature
    /// monitor item CPU_TEMP + i, whose names these follow.
    /// </summary>
    internal enum TempUsages : byte
    {
        UNKNOWN_OTHER, CPU_CORE, CPU_DIE, ICH, MCH, VR, MEM, MOBO_AMBIENT, SYS_AMBIENT, CPU_INLET,
        SYS_INLET, SYS_OUTLET, PSU, PSU_INLET, PSU_OUTLET, HDD, GPU, SKIN, OPTICAL_DISKDRIVE,
        PCMCIA_SLOT, PCH, BATTERY, CPU_CORE2, CPU_CORE3, CPU_CORE4, MEM2, MEM3, MEM4, MEM5, MEM6,
        MEM7, MEM8, SYS_AMBIENT2, SYS_AMBIENT3, SYS_AMBIENT4,
    }
}
