/*
 * Shared static fields naming a RunOnce registry entry and an executable path with arguments.
 */
namespace PerfTuneGui
{
    public static class RestartPcInfo
    {
        public static string RegistryKeyPathRunOnce;
        public static string RegistryValueRunOnceName;
        public static string ExePathWithArgs = null;
    }
}
