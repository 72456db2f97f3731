/*
 * Stand-in for Windows' kernel32.dll, for Mono on Linux: only the functions that the
 * suite calls through DllImport.
 */
#include <time.h>

/* Milliseconds since the machine started; wraps like the Windows call. */
unsigned int GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (unsigned int)(ts.tv_sec * 1000ULL + ts.tv_nsec / 1000000);
}

/* The system's id of the calling thread. */
#include <unistd.h>
#include <sys/syscall.h>

unsigned int GetCurrentThreadId(void)
{
    return (unsigned int)syscall(SYS_gettid);
}

/*
 * The system's version (007's CustomTrackBar): reported as a Windows 7 workstation, a plain
 * desktop, whatever the kernel's own version is.
 */
typedef struct
{
    int dwOSVersionInfoSize;
    int dwMajorVersion;
    int dwMinorVersion;
    int dwBuildNumber;
    int dwPlatformId;
    char szCSDVersion[128];
    short wServicePackMajor;
    short wServicePackMinor;
    short wSuiteMask;
    unsigned char wProductType;
    unsigned char wReserved;
} OSVERSIONINFOEXA;

int GetVersionEx(OSVERSIONINFOEXA *info)
{
    if (info->dwOSVersionInfoSize < (int)sizeof(OSVERSIONINFOEXA))
        return 0;
    info->dwMajorVersion = 6;
    info->dwMinorVersion = 1;
    info->dwBuildNumber = 7601;
    info->dwPlatformId = 2;
    info->szCSDVersion[0] = 0;
    info->wServicePackMajor = 1;
    info->wServicePackMinor = 0;
    info->wSuiteMask = 0;
    info->wProductType = 1;
    info->wReserved = 0;
    return 1;
}
