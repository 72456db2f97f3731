/*
 * Reads and writes per-user client settings in the Windows registry under HKEY_CURRENT_USER. Each
 * setting returns a fixed default when its value is absent or has an unexpected type. Each public
 * property maps to one value name and goes through the GetUser/SetUser helpers, which call the
 * static Registry.GetValue and SetValue with the full path in ms_strUserKey. A separate subkey
 * records the servers where an https connection has succeeded, as one value name per lowercased
 * host. All paths come from shared static strings that SetRegistrySubKeyLocation rebuilds, so it
 * must run before the first read or write it should affect.
 */
using Microsoft.Win32;
using EvroTro.ABCConnect.Utils;
using EvroTro.Tracing;
using System;

namespace EvroTro.CAS.Connection
{
    public static class CASRegistryData
    {
        #region //----------------------------  Registry Location management
        private static readonly string msc_strLocBase = @"Software\EvroTro";
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; the base for both paths below.
        /// </summary>
        private static string ms_strLoc = msc_strLocBase + @"\Client";
        /// <summary>
        /// Prefixed with the root name from Registry.CurrentUser.ToString() because the static
        /// Registry.GetValue and SetValue need a full path that starts with a root key name.
        /// </summary>
        private static string ms_strUserKey = Registry.CurrentUser.ToString() + @"\" + ms_strLoc;

        private static readonly string msc_strSuccessfulHttpsKeyName = @"Login\Secure Connections";
        /// <summary>
        /// Kept relative because it is opened through Registry.CurrentUser, not through the static
        /// Registry methods.
        /// </summary>
        private static string ms_strSuccessfulHttpsKey = ms_strLoc + @"\" + msc_strSuccessfulHttpsKeyName;

        /// <summary>
        /// The argument is appended with no separator, so it must begin with a backslash; passing
        /// @"\Client" reproduces the default location. All three derived paths are rebuilt together
        /// so they stay consistent.
        /// </summary>
        public static void SetRegistrySubKeyLocation(string sSubKeyLocation)
        {
            ms_strLoc = msc_strLocBase + sSubKeyLocation;
            ms_strUserKey = Registry.CurrentUser.ToString() + @"\" + ms_strLoc;
            ms_strSuccessfulHttpsKey = ms_strLoc + @"\" + msc_strSuccessfulHttpsKeyName;
        }


        /// <summary>
        /// Registry.GetValue returns null when the key is missing and defaultValue when only the
        /// value is missing; both cases, and any non-DWORD value such as a string, end at
        /// defaultValue.
        /// </summary>
        private static int GetUserInt(string value, int defaultValue)
        {
            int ret = defaultValue;
            object valObject = Registry.GetValue(ms_strUserKey, value, defaultValue);
            if (valObject is int)
            {
                ret = (int)valObject;
            }
            return ret;
        }

        /// <summary>
        /// Accepts an int, where any nonzero value is true, or the bool default that GetValue hands
        /// back for a missing value; values written by SetUserBool come back as int.
        /// </summary>
        private static bool GetUserBool(string value, bool defaultValue)
        {
            bool ret = defaultValue;
            object valObject = Registry.GetValue(ms_strUserKey, value, defaultValue);
            if (valObject is int)
            {
                ret = ((int)valObject == 0 ? false : true);
            }
            else if (valObject is bool)
            {
                ret = (bool)valObject;
            }
            return ret;
        }

        /// <summary>
        /// Any stored kind is turned into text by ToString, so a DWORD 5 reads as "5"; a missing
        /// key gives null from GetValue and falls back to sDefValue.
        /// </summary>
        private static string GetUserString(string sValueName, string sDefValue)
        {
            object oValue = Registry.GetValue(ms_strUserKey, sValueName, sDefValue);
            if (null != oValue)
            {
                return oValue.ToString();
            }
            return sDefValue;
        }

        private static void SetUserInt(string sValueName, int nValue)
        {
            // Registry.SetValue creates the key path if it does not exist yet.
            Registry.SetValue(ms_strUserKey, sValueName, nValue, RegistryValueKind.DWord);
        }

        private static void SetUserBool(string sValueName, bool bValue)
        {
            // Written with kind DWord, so GetUserBool reads it back through its int branch.
            Registry.SetValue(ms_strUserKey, sValueName, bValue, RegistryValueKind.DWord);
        }

        private static void SetUserString(string sValueName, string sValue)
        {
            Registry.SetValue(ms_strUserKey, sValueName, sValue, RegistryValueKind.String);
        }

        private static readonly string msc_strUserNameValueName = "UserName";
        public static string UserName
        {
            get
            {
                return GetUserString(msc_strUserNameValueName, String.Empty);
            }
            set
            {
                SetUserString(msc_strUserNameValueName, value);
            }
        }

        private static readonly string msc_strPasswordValueName = "Password";
        public static string Password
        {
            get
            {
                return GetUserString(msc_strPasswordValueName, String.Empty);
            }
            set
            {
                SetUserString(msc_strPasswordValueName, value);
            }
        }

        private static readonly string msc_strServerValueName = "Server";
        public static string Server
        {
            get
            {
                return GetUserString(msc_strServerValueName, String.Empty);
            }
            set
            {
                SetUserString(msc_strServerValueName, value);
            }
        }

        private static readonly string msc_strServerPortValueName = "ServerPort";
        public static int ServerPort
        {
            get
            {
                //#5447 default to CAS port, we should no longer be allowing CTI
                return GetUserInt(msc_strServerPortValueName, 5447);
            }
            set
            {
                SetUserInt(msc_strServerPortValueName, value);
            }
        }

        private static readonly string msc_strHomeServer = "HomeServer";
        public static string HomeServer
        {
            get
            {
                return GetUserString(msc_strHomeServer, String.Empty);
            }
            set
            {
                SetUserString(msc_strHomeServer, value);
            }
        }


        private static readonly string msc_strServerUCBValueName = "UCBServer";
        public static string UCBServer
        {
            get
            {
                return GetUserString(msc_strServerUCBValueName, String.Empty);
            }
            set
            {
                SetUserString(msc_strServerUCBValueName, value);
            }
        }

        private static readonly string msc_strLoginRetryAttempts = "LoginRetryAttempts";
        public static int LoginRetryAttempts
        {
            get
            {
                return GetUserInt(msc_strLoginRetryAttempts, 3);
            }
            set
            {
                SetUserInt(msc_strLoginRetryAttempts, value);
            }
        }

        /// <summary>
        /// Stored under the value name LDAPEnabled, not the property name, so manual registry edits
        /// must use that name.
        /// </summary>
        private static readonly string msc_strUsingSSOValueName = "LDAPEnabled";
        public static bool UsingSSO
        {
            get
            {
                return GetUserBool(msc_strUsingSSOValueName, false);
            }
            set
            {
                SetUserBool(msc_strUsingSSOValueName, value);
            }
        }

        private static readonly string msc_strHomeServerPingInterval = "HSPingInterval";
        /// <summary>
        /// Returns 300000 when the value is unset or is not a DWORD.
        /// </summary>
        public static int HSPingInterval
        {
            get
            {
                return GetUserInt(msc_strHomeServerPingInterval, 300000);
            }
            set
            {
                SetUserInt(msc_strHomeServerPingInterval, value);
            }
        }

        private static readonly string msc_strUseFQDN= "UseFQDN";
        public static bool UseFQDN
        {
            get
            {
                // Defaults to true, unlike UsingSSO, so a missing value leaves the option on.
                return GetUserBool(msc_strUseFQDN, true);
            }
            set
            {
                SetUserBool(msc_strUseFQDN, value);
            }
        }

        /// <summary>
        /// Returns true if the sServerName is in the key that we note
        /// when we successfully make an 'https' connecton through any means.
        /// This is important because for the next connection to the server we must be
        /// able to operate in secure mode, even if it's forbidden, otherwise things get confused when you step out
        /// of your office (and become not forbidden to operate on http)
        /// </summary>
        /// <returns></returns>
        internal static bool HasHttpsWorkedPrevisouly(string sServerName)
        {
            // Lowercasing matches the form SetHttpsWorked writes, because the loop below uses
            // ordinal, case-sensitive Equals.
            sServerName = sServerName.ToLowerInvariant();
            // OpenSubKey returns null while no https success has been recorded, which gives false.
            using (RegistryKey oServerKey = Registry.CurrentUser.OpenSubKey(ms_strSuccessfulHttpsKey))
            {
                if (null != oServerKey)
                {
                    string[] values = oServerKey.GetValueNames();
                    foreach (string sValue in values)
                    {
                        if (sValue.Equals(sServerName))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Notes in the registry that the have successfully made an 'https' connection through any mechanism
        /// See above for more details
        /// </summary>
        internal static void SetHttpsWorked(string sServerName)
        {
            // CreateSubKey opens the key or creates it with its parents; recording the same host
            // again overwrites its empty value, leaving a single entry.
            using (RegistryKey oServerKey = Registry.CurrentUser.CreateSubKey(ms_strSuccessfulHttpsKey))
            {
                if (null != oServerKey)
                {
                    oServerKey.SetValue(sServerName.ToLowerInvariant(), ""); //value here is blank.  What is interesting is it's presence of absence
                }
            }
        }
        #endregion
    }
}
