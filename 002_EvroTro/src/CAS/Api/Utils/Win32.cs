/*
 * Imports the kernel32 time-zone query; the class is internal to this assembly.
 */
using System;
using System.Runtime.InteropServices;

namespace EvroTro.CAS.Api.Utils
{
    class Win32
    {
        [DllImport("kernel32.dll")]
        public extern static UInt32 GetTimeZoneInformation(out TIME_ZONE_INFORMATION lpTimeZoneInformation);
    }
}
