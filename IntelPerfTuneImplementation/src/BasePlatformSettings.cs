namespace Intel.PerfTune.Settings.Platform
{
    /// <summary>
    /// The XML namespace of the serialized platform settings (memory sticks and their timings).
    /// </summary>
    public static class BasePlatformSettings
    {
        public const string PlatformSettingsNamespace = "urn:PerfTune:Settings:Platform";
    }
}
