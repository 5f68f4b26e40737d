using System;
using PlatformCheck;

namespace PlatformCheckExample
{
    /// <summary>
    /// Calls the platform check the way an installer does and prints what it found; the exit code
    /// is 0 for an approved platform and 1 otherwise.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            string deviceId;
            string vendorId;
            bool approved = new PlatformChecker().PlatformCheck(out deviceId, out vendorId);
            Console.WriteLine("Platform approved: {0}, vendor {1}, device {2}", approved, vendorId, deviceId);
            return approved ? 0 : 1;
        }
    }
}
