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
