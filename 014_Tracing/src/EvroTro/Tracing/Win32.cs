/*
 * Wraps two Win32 calls used by the log headers: the millisecond tick count since boot, which
 * wraps around, and a system-metrics query that reports whether the process runs in a remote
 * session.
 */
using System.Runtime.InteropServices;

namespace EvroTro.Tracing
{
    static class Win32
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetSystemMetrics(int nIndex);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int GetTickCount(); // will wrap

        private static int SM_REMOTESESSION = 0x1000;

        public static bool WindowsTerminalServicesRunning
        {
            get
            {
                return (GetSystemMetrics( SM_REMOTESESSION ) > 0);
            }
        }
    }

}
