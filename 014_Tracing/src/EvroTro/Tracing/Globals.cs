/*
 * Supplies two text values for the log headers. One is a Windows release name derived from
 * Environment.OSVersion's platform and version numbers. The other is the Outlook major version,
 * taken from the CurVer entry under HKEY_CLASSES_ROOT. Each falls back to a fixed string,
 * "Unknown" or "9", when nothing matches or the registry read fails.
 */
using System;
using Microsoft.Win32;

namespace EvroTro.Tracing
{
    internal static class Globals
    {
        /// <summary>
        /// Any platform or version pair not listed below yields "Unknown", for example NT 5.3 or
        /// Win32S.
        /// </summary>
        internal static string OperatingSystem
        {

            get
            {
                OperatingSystem osVersion = Environment.OSVersion;
                string strOSVersion = "Unknown";
                switch (osVersion.Platform)
                {
                        // The Windows 9x family is told apart by the minor version alone: 0, 10 or
                        // 90.
                        case PlatformID.Win32Windows:
                        switch (osVersion.Version.Minor)
                        {
                                case 0:
                                strOSVersion = "Windows 95";
                                break;
                                case 10:
                                strOSVersion = "Windows 98";
                                break;
                                case 90:
                                strOSVersion = "Windows ME";
                                break;
                        }

                        break;
                        case PlatformID.Win32NT:

                        // NT releases are matched on major version and then minor; for example,
                        // 6.1 maps to "Windows 7".
                        switch (osVersion.Version.Major)
                        {
                                case 3:
                                strOSVersion = "Windws NT 3.51";
                                break;
                                case 4:
                                strOSVersion = "Windows NT 4";
                                break;
                                case 5:
                                if (osVersion.Version.Minor == 0)
                                {
                                    strOSVersion = "Windows 2000";
                                }
                                else if (osVersion.Version.Minor == 1)
                                {
                                    strOSVersion = "Windows XP";
                                }
                                else if (osVersion.Version.Minor == 2)
                                {
                                    strOSVersion = "Windows Server 2003";
                                }

                                break;
                                case 6:
                                // Default for major version 6, so a minor version above 3, such as
                                // 6.4, is reported as Vista.
                                strOSVersion = "Windows Vista";
                                if (osVersion.Version.Minor == 0)
                                {
                                    strOSVersion = "Windows Vista";
                                }
                                else if (osVersion.Version.Minor == 1)
                                {
                                    strOSVersion = "Windows 7";
                                }
                                else if (osVersion.Version.Minor == 2)
                                {
                                    strOSVersion = "Windows 8";
                                }
                                else if (osVersion.Version.Minor == 3)
                                {
                                    strOSVersion = "Windows 8.1";
                                }

                                break;
                                case 10:
                                strOSVersion = "Windows 10";
                                break;
                        }

                        break;
                }

                return strOSVersion;
            }
        }

        /// <summary>
        /// Takes the default value of CurVer, for example "Outlook.Application.16", and keeps the
        /// text after the last dot: LastIndexOf finds index 19, and Remove(0, 20) leaves "16".
        /// </summary>
        internal static string OutlookVersion
        {
            get
            {
                RegistryKey rk = null;
                try
                {
                    rk = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer", false);
                    if (rk != null)
                    {
                        // The empty value name reads the key's default value. If that value is
                        // missing, "Outlook.Application.9" is used, which yields "9".
                        string value = rk.GetValue(@"", "Outlook.Application.9").ToString();
                        rk.Close();
                        int where = value.LastIndexOf(".");
                        // A value with no dot skips this branch and ends at the "9" fallback.
                        if (where >= 0)
                        {
                            value = value.Remove(0, where + 1);
                            return value;
                        }
                    }
                }
                catch (Exception)
                {
                    // On the success path the key was already closed before parsing, so this close
                    // covers only failures inside the try block.
                    if (rk != null)
                    {
                        rk.Close();
                    }
                }

                // Reached when the key is absent, the value has no dot, or reading threw.
                return "9";
            }
        }
    }
}
