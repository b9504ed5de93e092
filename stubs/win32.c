/* Stand-in for the Windows calls in NativeMethods (kernel32, advapi32, user32), so that Shutdown
 * runs under Mono on Linux. stubs/run builds it once as libwin32.so and links libkernel32.so,
 * libadvapi32.so and libuser32.so to it. It shuts nothing down. A failure sets errno, which Mono
 * reads as the last Win32 error. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>

#define ERROR_NO_SUCH_PRIVILEGE 1313
#define ERROR_PRIVILEGE_NOT_HELD 1314
#define SE_PRIVILEGE_ENABLED 2
#define SHUTDOWN_PRIVILEGE_LUID 19

typedef struct { uint32_t LowPart; int32_t HighPart; } LUID;
typedef struct { uint32_t PrivilegeCount; LUID Luid; uint32_t Attributes; } TOKEN_PRIVILEGES;

static int shutdownPrivilegeEnabled;

void *GetCurrentProcess(void) { return (void *)(intptr_t)-1; }

int OpenProcessToken(void *process, uint32_t desiredAccess, void **token)
{
    *token = (void *)(intptr_t)4;
    return 1;
}

int CloseHandle(void *handle) { return 1; }

int LookupPrivilegeValueW(const uint16_t *systemName, const uint16_t *name, LUID *luid)
{
    static const char shutdownName[] = "SeShutdownPrivilege";
    for (int i = 0; i < (int)sizeof shutdownName; ++i)
    {
        if (name[i] != (uint16_t)shutdownName[i])
        {
            errno = ERROR_NO_SUCH_PRIVILEGE;
            return 0;
        }
    }
    luid->LowPart = SHUTDOWN_PRIVILEGE_LUID;
    luid->HighPart = 0;
    return 1;
}

int AdjustTokenPrivileges(void *token, int disableAll, const TOKEN_PRIVILEGES *newState, uint32_t bufferLength,
                          TOKEN_PRIVILEGES *previousState, uint32_t *returnLength)
{
    previousState->PrivilegeCount = 1;
    previousState->Luid.LowPart = SHUTDOWN_PRIVILEGE_LUID;
    previousState->Luid.HighPart = 0;
    previousState->Attributes = shutdownPrivilegeEnabled ? SE_PRIVILEGE_ENABLED : 0;
    *returnLength = sizeof *previousState;
    if (disableAll)
        shutdownPrivilegeEnabled = 0;
    else if (newState->PrivilegeCount == 1 && newState->Luid.LowPart == SHUTDOWN_PRIVILEGE_LUID && newState->Luid.HighPart == 0)
        shutdownPrivilegeEnabled = (newState->Attributes & SE_PRIVILEGE_ENABLED) != 0;
    return 1;
}

int ExitWindowsEx(uint32_t type, uint32_t reason)
{
    if (!shutdownPrivilegeEnabled)
    {
        errno = ERROR_PRIVILEGE_NOT_HELD;
        return 0;
    }
    printf("ExitWindowsEx: type %u, reason 0x%08x\n", type, reason);
    fflush(stdout);
    return 1;
}
