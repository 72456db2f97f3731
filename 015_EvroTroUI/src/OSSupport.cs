/*
 * Declares Win32 privilege structures with sequential, one-byte-packed layout so they can be
 * handed to native calls. It also declares enums for actions needed after a change and for ways to
 * end a session.
 */
using System;
using System.Runtime.InteropServices;

namespace EvroTro.UI
{
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    internal struct LUID
    {
        public int LowPart;
        public int HighPart;
    }

    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    internal struct LUID_AND_ATTRIBUTES
    {
        public LUID pLuid;
        public int Attributes;
    };

    /// <summary>
    /// A flags enum, so actions combine: RestartApp | RebootMachine is 5.
    /// </summary>
    [Flags]
    public enum RequiredActions
    {
        None = 0,
        RestartApp = 1,
        LogOffWindows = 2,
        RebootMachine = 4,
        UpdateWGRegistryData = 8
    }

    public enum RestartOptions
    {
        LogOff = 0,
        PowerOff = 8,
        Reboot = 2,
        ShutDown = 1,
        Suspend = -1,
        Hibernate = -2
    }

    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    internal struct TOKEN_PRIVILEGES
    {
        public int PrivilegeCount;
        /// <summary>
        /// Holds one entry inline rather than an array.
        /// </summary>
        public LUID_AND_ATTRIBUTES Privileges;
    }
}
