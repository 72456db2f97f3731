/*
 * Reads add-in and calendar settings from the current user's registry hive and writes back the
 * call-handling mode values. Each public static property wraps one named value and returns a fixed
 * default when the key or value is absent or has an unexpected type. Keys come in two forms. The
 * full path msc_strUserKey goes to GetIntFromKey and GetStringFromKey, while hive-relative paths
 * such as m_strCalendarKey go to GetUserInt(key, ...), SetUserInt and the bool helpers, which
 * prepend HKEY_CURRENT_USER. Nothing is cached, so every property access reads the registry again.
 */
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace UCBAddIn
{
    class RegistryData
    {
        static readonly string msc_strLoc = @"Software\EvroTro\Client";

        /// <summary>
        /// Built once during static initialization from AppVersion, so the version inside this path
        /// is fixed for the life of the process.
        /// </summary>
        static readonly string m_strOutlookCalendarKey = @"Software\Microsoft\Office\" + AppVersion + "\\Outlook\\Options\\Calendar";

        /// <summary>
        /// RegistryKey.ToString gives the hive name, so this is HKEY_CURRENT_USER\ followed by
        /// msc_strLoc. Pass it only to helpers that do not add the hive themselves, or the prefix
        /// appears twice.
        /// </summary>
        static readonly string msc_strUserKey = Microsoft.Win32.Registry.CurrentUser.ToString() + "\\" + msc_strLoc;

        static readonly string m_strWorkDayKey = "WorkDay";
        static readonly string m_strWorkDayStartKey = "CalDefStart";
        static readonly string m_strWorkDayEndKey = "CalDefEnd";
        static readonly string m_strOnHoursCHMKey = "OnHoursCHM";
        static readonly string m_strOffHoursCHMKey = "OffHoursCHM";
        static readonly string m_strCalBusyCHMKey = "CalBusyCHM";
        static readonly string m_strCalOutofOfficeKey = "CalOutofOfficeCHM";

        static readonly string m_strProcessDataInterval = "ProcessDataInterval";
        static readonly string m_strCalendarKey = @"Software\Evrotro\MAPI Client\Calendar";
        static readonly string m_strDaysToQuery = "DaysToQuery";
        static readonly string m_strDaysToQueryIdle = "DaysToQueryIdle";

        /// <summary>
        /// Each day owns one bit, with Sunday the top bit of the byte, Saturday bit 1 and bit 0
        /// unused. The values differ from System.DayOfWeek, so convert explicitly. Because the bits
        /// are distinct, adding flags equals OR-ing them, which WorkWeek relies on.
        /// </summary>
        [Flags]
        public enum DayOfWeek
        {
            Sunday = 0x80,//10000000
            Monday = 0x40,//01000000
            Tuesday = 0x20,//00100000
            Wednesday = 0x10,//00010000
            Thursday = 0x08,//00001000
            Friday = 0x04,//00000100
            Saturday = 0x02//00000010
        }

        /// <summary>
        /// Registry.GetValue returns null when the key is missing and the supplied default when
        /// only the value is missing. The Int32 test sends null and non-DWORD data, such as a
        /// string, back to defaultValue. The key must be hive-relative.
        /// </summary>
        private static int GetUserInt(string key, string value, int defaultValue)
        {
            int ret = defaultValue;

            object obj = Registry.GetValue(Registry.CurrentUser.ToString() + "\\" + key, value, defaultValue);

            if (obj is Int32)
            {
                ret = (Int32)obj;
            }

            return ret;
        }

        private static int GetUserInt(string sValueName, int nDefValue)
        {
            return GetIntFromKey(msc_strUserKey, sValueName, nDefValue);
        }

        private static int GetIntFromKey(string key, string value, int defaultValue)
        {
            int ret = defaultValue;

            object obj = Registry.GetValue(key, value, defaultValue);

            if (obj is Int32)
            {
                ret = (Int32)obj;
            }

            return ret;
        }

        private static string GetUserString(string sValueName, string sDefValue)
        {
            return GetStringFromKey(msc_strUserKey, sValueName, sDefValue);
        }

        /// <summary>
        /// Any stored kind is converted with ToString, so a DWORD 5 comes back as "5". A missing
        /// key gives null and falls back to sDefValue.
        /// </summary>
        private static string GetStringFromKey(string sKey, string sValueName, string sDefValue)
        {
            var value = Registry.GetValue(sKey, sValueName, sDefValue);

            if (value != null)
                return value.ToString();
            else
                return sDefValue;
        }

        /// <summary>
        /// Registry.SetValue creates the key if it does not exist, so the first write of a setting
        /// needs no setup.
        /// </summary>
        private static void SetUserInt(string key, string sValueName, int nValue)
        {
            Registry.SetValue(Registry.CurrentUser.ToString() + "\\" + key,
                sValueName, nValue, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Any nonzero DWORD reads as true and 0 as false. A missing value returns the boxed bool
        /// default, which fails the Int32 test, so bDefValue is used; string data is treated the
        /// same way.
        /// </summary>
        private static bool GetBoolFromKey(string sKey, string sValueName, bool bDefValue)
        {
            bool bRetVal = bDefValue;

            object obj = Registry.GetValue(sKey, sValueName, bDefValue);

            if (obj is Int32)
            {
                bRetVal = ((Int32)obj == 0) ? false : true;
            }

            return bRetVal;
        }

        private static bool GetUserBool(string sValueName, bool bDefValue)
        {
            return GetBoolFromKey(Registry.CurrentUser.ToString() + "\\" + m_strCalendarKey, sValueName, bDefValue);
        }

        private static void SetUserBool(string sValueName, bool bValue)
        {            
            Registry.SetValue(Registry.CurrentUser.ToString() + "\\" + m_strCalendarKey, sValueName, bValue, RegistryValueKind.DWord);
         }

        /// <summary>
        /// Takes the first match of the pattern in the host application's product version. For
        /// example, 16.0.4266.1001 gives 16.0, which makes the calendar key
        /// Software\Microsoft\Office\16.0\Outlook\Options\Calendar.
        /// </summary>
        private static string AppVersion
        {
            get
            {
                string version = "";
                Regex ver = new Regex(@"\d{1,3}.\d{1,3}");
                Match match = ver.Match(Application.ProductVersion);
                if (match != null)
                {
                    version = match.Value;
                }
                return version;
            }
        }

        public static int WorkWeek
        {
            get
            {
                // The default is Monday through Friday: 0x40+0x20+0x10+0x08+0x04 = 0x7C (124).
                // Test the result against the DayOfWeek flags, for example (WorkWeek & 0x80) != 0
                // for Sunday.
                return GetUserInt(RegistryData.m_strOutlookCalendarKey, RegistryData.m_strWorkDayKey, (int)RegistryData.DayOfWeek.Monday + (int)RegistryData.DayOfWeek.Tuesday + (int)RegistryData.DayOfWeek.Wednesday + (int)RegistryData.DayOfWeek.Thursday + (int)RegistryData.DayOfWeek.Friday);
            }
        }
        public static int WorkDayStart
        {
            get
            {
                return GetUserInt(RegistryData.m_strOutlookCalendarKey, RegistryData.m_strWorkDayStartKey, 480);
            }
        }

        public static int WorkDayEnd
        {
            get
            {
                return GetUserInt(RegistryData.m_strOutlookCalendarKey, RegistryData.m_strWorkDayEndKey, 1020);
            }
        }

        public static int DaysToQuery
        {
            get
            {
                return GetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strDaysToQuery, 4);
            }
        }

        public static int DaysToQueryIdle
        {
            get
            {
                return GetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strDaysToQueryIdle, 14);
            }
        }

        public static int ProcessDataInterval
        {
            get
            {
                return GetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strProcessDataInterval, 1500);
            }
        }

        /// <summary>
        /// The getter and setter use the same value name under m_strCalendarKey, so a written value
        /// is what the next read returns. Until the first write, the getter returns FakeAvailable
        /// cast to int. The other three CHM properties follow the same pattern with their own
        /// defaults.
        /// </summary>
        public static int OnHoursCHM
        {
            get
            {
                return GetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strOnHoursCHMKey, (int)EvroTro.CAS.Api.Outlook.CallHandlingMode.FakeAvailable);
            }

            set
            {
                SetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strOnHoursCHMKey, value);
            }
        }

        public static int OffHoursCHM
        {
            get
            {
                return GetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strOffHoursCHMKey, (int)EvroTro.CAS.Api.Outlook.CallHandlingMode.FakeOutOfOffice);
            }

            set
            {
                SetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strOffHoursCHMKey, value);
            }
        }

        public static int CalBusyCHM
        {
            get
            {
                return GetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strCalBusyCHMKey, (int)EvroTro.CAS.Api.Outlook.CallHandlingMode.InAMeeting);
            }

            set
            {
                SetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strCalBusyCHMKey, value);
            }
        }

        public static int CalOutofOfficeCHM
        {
            get
            {
                return GetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strCalOutofOfficeKey, (int)EvroTro.CAS.Api.Outlook.CallHandlingMode.OutOfOffice);
            }

            set
            {
                SetUserInt(RegistryData.m_strCalendarKey, RegistryData.m_strCalOutofOfficeKey, value);
            }
        }

        public static string UserName
        {
            get
            {
                // Read through the full-path helper, so an absent value gives an empty string
                // rather than null.
                return GetStringFromKey(msc_strUserKey, "UserName", "");
            }
        }

        public static string UserEmail
        {
            get
            {
                return GetStringFromKey(msc_strUserKey, "UserEmail", "");
            }
        }

        public static string ServerName
        {
            get
            {
                string serverName = GetUserString("ServerName", "");

                // An exact, case-sensitive comparison against one stored name, which is replaced
                // by a fixed host name. Any other value, including the empty default, is returned
                // unchanged.
                if (serverName == "SKY.CLOUDPBX.EXAMPLE")
                {
                    serverName = "clientstart.sky.cloudpbx.example";
                }
                return serverName;
            }
        }

        public static int ServerPort
        {
            get
            {
                // Uses the hive-relative msc_strLoc because this GetUserInt overload prepends
                // HKEY_CURRENT_USER, so it reads the same key as msc_strUserKey.
                return GetUserInt(RegistryData.msc_strLoc, "ServerPort", 4040);
            }
        }

        public static bool IsExchangeEnabled
        {
            get
            {
                // Both conditions must hold: a non-empty host name, and an exchangeNotInstalled
                // value other than 1. A value of 2 or a string value counts as installed, since
                // GetIntFromKey turns non-DWORD data into 0.
                return !string.IsNullOrEmpty(ExchangeHostName) && !ExchangeNotInstalled;
            }
        }

        static bool ExchangeNotInstalled
        {
            get
            {
                return GetIntFromKey(msc_strUserKey, "exchangeNotInstalled", 0) == 1;
            }
        }

        static string ExchangeHostName
        {
            get
            {
                return GetStringFromKey(msc_strUserKey, "exchangeHostName", "");
            }
        }

        public static string UCBServer
        {
            get
            {
                return GetUserString("UCBServer", string.Empty);
            }
        }

        public static bool UCBAddInTracingEnabled
        {
            get
            {
                // Read from the calendar key through GetUserBool, not from msc_strUserKey like the
                // other user strings, and true when unset.
                return GetUserBool("UCBAddInTracingEnabled", true);
            }
        }

        /**
        * Get protocol to use for all communication to the server (browser, ajax calls).
        * Registry key stores as bool, where true is https enabled.
        * Returns true as default since deployment 4.1 standard port for UCB is 443
        * and will work without extra configuration.
        */
        public static bool IsUCBHttps
        {
            get
            {
                return GetUserBool("IsUCBHttps", true);
            }
        }

        public static bool IsCloudUser
        {
            get
            {
                // Stored as a string, not a DWORD. Only the exact lowercase text true enables it,
                // so True or a DWORD 1 (read back as "1") gives false.
                if (GetUserString("isCloudLinkUser", "false") == "true")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public static string UserDN
        {
            get
            {
                return GetUserString("UserDN", "");
            }
        }
    }
}
