namespace Intel.PerfTune.DeviceData.Thermals
{
    /// <summary>
    /// Counts and register addresses of the Heceta fan and temperature controller that the reads
    /// use; the writes in HecetaDeviceData use the same registers.
    /// </summary>
    internal enum HecetaCommon : byte
    {
        FanControllerFanCount = HecetaInfo.Constants.MaxHecetaPwmCount,
        ThermalZoneCountNum = HecetaInfo.Constants.MaxHecetaZones,
        FanDutyCycleLevel1Register = 0x30,
        FanMaxDutyCycleRegister = 0x38,
        FanMinDutyCycleRegister = 0x64,
        CpuTemperatureTripPoint1Register = 0x67,
        CpuTemperatureTripPoint2Register = 0x6A,
        MemoryTemperatureTripPoint1Register = 0x3B,
        MemoryTemperatureTripPoint2Register = 0x3D,
    }

    /// <summary>
    /// Usage of a Heceta thermal zone by its zone index; zone 4 senses the memory.
    /// </summary>
    internal enum HecetaTzUsage : byte
    {
        Memory = 4,
    }
}
