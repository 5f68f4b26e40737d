using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Intel.Utilities
{
    /// <summary>
    /// Forces a reboot through ExitWindowsEx. The caller must first enable the shutdown privilege
    /// with ModifyAccessTokenForShutdown, because the reboot call does not do it.
    /// </summary>
    public static class Shutdown
    {
        /// <summary>
        /// Pack = 1 matches TOKEN_PRIVILEGES holding a single LUID_AND_ATTRIBUTES entry, with the
        /// 8-byte LUID as a long directly after the count.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TokenPrivileges
        {
            public int PrivilegeCount;
            public long Luid;
            public int Attributes;
        }

        //http://msdn.microsoft.com/en-us/library/aa470343.aspx#Vista_Shutdown
        //http://msdn.microsoft.com/en-us/library/aa470343.aspx#XP_Shutdown

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, ref IntPtr TokenHandle);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr TokenHandle, bool DisableAllPrivileges, ref TokenPrivileges NewState, int BufferLength, IntPtr PreviousState, IntPtr ReturnLength);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ExitWindowsEx(int flags, int reason);

        [DllImport("kernel32.dll")]
        static extern int GetLastError();


        // constants used by the Windows API calls
        private const int SE_PRIVILEGE_ENABLED = 0x00000002;
        private const int TOKEN_QUERY = 0x00000008;
        private const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        private const int EWX_LOGOFF = 0x00000000;
        private const int EWX_SHUTDOWN = 0x00000001;
        private const int EWX_REBOOT = 0x00000002;
        private const int EWX_FORCE = 0x00000004;
        private const int EWX_POWEROFF = 0x00000008;
        private const int EWX_FORCEIFHUNG = 0x00000010;

        private const int SHTDN_REASON_MINOR_MAINTENANCE = 0x00000001;
        private const int SHTDN_REASON_FLAG_PLANNED = 0x08000000;

        private const int ERROR_SUCCESS = 0;
        
        /// <summary>
        /// Enables SeShutdownPrivilege on the current process token; Windows rejects ExitWindowsEx
        /// for a reboot until this is done.
        /// </summary>
        public static void ModifyAccessTokenForShutdown()
        {
            //   This method is used to enable the SE_SHUTDOWN_NAME privilege
            //   so we can (re)shutdown the system. This needs a little bit
            //   of Windows API magic

            // get the current process token handle
            // so we can get shutdown privilege
            IntPtr theTokenHandle = IntPtr.Zero;
            TokenPrivileges theTokenPriv = new TokenPrivileges();

            //http://msdn.microsoft.com/en-us/library/aa374905(VS.85).aspx
            //BOOL OpenProcessToken(
            //  HANDLE ProcessHandle,
            //  DWORD DesiredAccess,
            //  PHANDLE TokenHandle
            //);

            bool theResult = OpenProcessToken(Process.GetCurrentProcess().Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref theTokenHandle) != 0;
            int theError = GetLastError();
            // The error code is overwritten with success, so only the boolean return decides
            // whether this throws.
            theError = ERROR_SUCCESS;

            if (theResult == false || theError != ERROR_SUCCESS)
            {
                throw new Exception("ModifyAccessTokenForShutdown() failed call to OpenProcessToken(). LastError=" + theError);
            }

            // Get the LUID for the shutdown privilege.
            //http://msdn.microsoft.com/en-us/library/aa379180(VS.85).aspx
            //BOOL LookupPrivilegeValue(
            //  LPCTSTR lpSystemName,
            //  LPCTSTR lpName,
            //  PLUID lpLuid
            //);

            theTokenPriv.Luid = 0;
            theTokenPriv.PrivilegeCount = 1;
            // Luid is passed by ref directly into the struct field, so the struct that
            // AdjustTokenPrivileges receives holds the looked-up value.
            theResult = LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref theTokenPriv.Luid);
            theError = GetLastError();
            theError = ERROR_SUCCESS;

            if (theResult == false || theError != ERROR_SUCCESS)
            {
                throw new Exception("ModifyAccessTokenForShutdown() failed call to LookupPrivilegeValue(). LastError=" + theError);
            }

            theTokenPriv.PrivilegeCount = 1;
            theTokenPriv.Attributes = SE_PRIVILEGE_ENABLED;

            // enable then apply the shutdown privilege to our Access Token
            //http://msdn.microsoft.com/en-us/library/aa375202(VS.85).aspx
            //BOOL AdjustTokenPrivileges(
            //  HANDLE TokenHandle,
            //  BOOL DisableAllPrivileges,
            //  PTOKEN_PRIVILEGES NewState,
            //  DWORD BufferLength,
            //  PTOKEN_PRIVILEGES PreviousState,
            //  PDWORD ReturnLength
            //);

            theResult = AdjustTokenPrivileges(theTokenHandle, false, ref theTokenPriv, 0, IntPtr.Zero, IntPtr.Zero);
            theError = GetLastError();
            theError = ERROR_SUCCESS;

            if (theResult == false || theError != ERROR_SUCCESS)
            {
                throw new Exception("ModifyAccessTokenForShutdown() failed call to AdjustTokenPrivileges(). LastError=" + theError);
            }

            return;
        }

        public static void Reboot()
        {
            //   This method is used to shutdown (effectively power cycle) the PC.
            //   Essentially it uses Windows API calls to shutdown the PC.  When 
            //   this method is invoked, the PC will effectively be power cycled.

            //call to ExitWindowsEx that does the magic
            //http://msdn.microsoft.com/en-us/library/aa376868(VS.85).aspx
            //BOOL ExitWindowsEx(
            //  UINT uFlags,
            //  DWORD dwReason
            //);


            bool theResult = ExitWindowsEx(EWX_FORCEIFHUNG | EWX_REBOOT, SHTDN_REASON_FLAG_PLANNED | SHTDN_REASON_MINOR_MAINTENANCE);
            int theError = GetLastError();

            if (theResult == false || theError != ERROR_SUCCESS)
            {
                throw new Exception("Reboot() failed call to ExitWindowsEx(). LastError=" + theError);
            }
        }

        /// <summary>
        /// Writes the registry value before rebooting. If the write fails, this throws and no
        /// reboot happens. RunOnceKey must be a full key path that starts with a root name, as
        /// Registry.SetValue requires.
        /// </summary>
        public static void Reboot(String RunOnceKey, String RunOnceName, String RunOnceValue)
        {
            //   This method is essentially just a wrapper around Reboot() that ads one additional
            //   feature.  If a RunOnce registry key is set, BEFORE it does the reboot, then on the
            //   next bootup after the reboot completes, it will automatically run an additional
            //   command.  This can be used to allow automation locally, without even having
            //   remote network access, using a main process that launches a RunOnce operation
            //   that will then relaunch the main process a second time after the reboot
            //   has completed and the PC has restarted.  

            // now need to modify the RunOnce setting so that on next boot it relaunches
            try
            {
                Registry.SetValue(RunOnceKey, RunOnceName, RunOnceValue);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to set registry key " + ex.Message);
            }

            Reboot();
        }
    }
}
