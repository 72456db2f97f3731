/*
 * Sequential-layout copies of the Win32 SYSTEMTIME and TIME_ZONE_INFORMATION structures for
 * marshaling to and from native code. Field order and types must match the native layout exactly:
 * the zone names are inline buffers of 32 UTF-16 characters (CharSet.Unicode) and the biases are
 * 32-bit integers in minutes.
 */
using Jayrock.Json;
using System;
using System.Runtime.InteropServices;

namespace EvroTro.CAS.Api.Utils
{
    [StructLayoutAttribute(LayoutKind.Sequential)]
    internal struct SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct TIME_ZONE_INFORMATION
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 Bias;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String StandardName;

        public SYSTEMTIME StandardDate;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 StandardBias;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String DaylightName;

        public SYSTEMTIME DaylightDate;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 DaylightBias;
    }
}
