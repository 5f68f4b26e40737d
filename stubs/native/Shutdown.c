/*
 * Stand-in for the Windows calls of Intel.Utilities.Shutdown (advapi32 OpenProcessToken,
 * LookupPrivilegeValue, AdjustTokenPrivileges; user32 ExitWindowsEx; kernel32 GetLastError), which
 * do not exist here. Built with gcc into bin/libPerfTuneShutdown.so; IntelUtilities.dll.config maps
 * the three library names to it. The machine is never restarted: ExitWindowsEx records the request,
 * one line "<time> ExitWindowsEx flags=<hex> reason=<hex>", in the file PERFTUNE_REBOOT_FILE
 * (default /tmp/PerfTuneReboot.log).
 */
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

static int s_lastError = 0;

int OpenProcessToken(void *process, int access, void **token)
{
    *token = process;
    return 1;
}

int LookupPrivilegeValue(const char *host, const char *name, long long *luid)
{
    *luid = 19; /* the shutdown privilege's number on Windows */
    return 1;
}

int AdjustTokenPrivileges(void *token, int disableAll, void *newState, int length, void *previous, void *returnLength)
{
    return 1;
}

int ExitWindowsEx(unsigned int flags, unsigned int reason)
{
    const char *path = getenv("PERFTUNE_REBOOT_FILE");
    FILE *file = fopen(path ? path : "/tmp/PerfTuneReboot.log", "a");
    if (file == NULL)
    {
        s_lastError = 5; /* access denied */
        return 0;
    }
    fprintf(file, "%ld ExitWindowsEx flags=0x%x reason=0x%x\n", (long)time(NULL), flags, reason);
    fclose(file);
    s_lastError = 0;
    return 1;
}

int GetLastError(void)
{
    return s_lastError;
}
