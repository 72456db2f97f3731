/*
 * Reads trace settings from the registry. Machine-wide values (console output, file size, backups
 * per day, retention) live under HKEY_LOCAL_MACHINE\Software\EvroTro\Client. Per-user debug flags
 * live under the same path in HKEY_CURRENT_USER, with defaults used when values are absent or of
 * the wrong type. It also builds and creates the log directory.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace EvroTro.Tracing
{

    internal class RegistryData
    {

        # region private data

        // The name of the main EvroTro branch of keys
        static private readonly string msc_strLoc       = "Software\\EvroTro" + "\\" + "Client";

        // The full name of the Machine specific profile keys
        static private readonly string msc_strMachineKey = Registry.LocalMachine.ToString() + @"\" + msc_strLoc;

        // The full name of the User specific profile keys
        static private readonly string msc_strUserKey    = Registry.CurrentUser.ToString() + @"\" + msc_strLoc;
        #endregion

        /// <summary>
        /// Registry.GetValue returns null when the key itself does not exist, and the default when
        /// only the value is missing; both cases end in sDefValue.
        /// </summary>
        private static string GetStringFromKey(string sKey, string sValueName, string sDefValue)
        {
            object rsTemp = Registry.GetValue(sKey, sValueName, sDefValue);
            if (rsTemp != null)
            {
                return rsTemp.ToString();
            }

            return sDefValue;
        }

        /// <summary>
        /// Only a REG_DWORD value comes back as Int32. Any other stored type, such as the string
        /// "5", falls back to the default.
        /// </summary>
        private static int GetIntFromKey(string sKey, string sValueName, int nDefValue)
        {
            int nTemp = nDefValue;
            object oTemp = Registry.GetValue(sKey, sValueName, nDefValue);
            if (oTemp is Int32)
            {
                nTemp = (Int32)oTemp;
            }

            return nTemp;
        }

        /// <summary>
        /// A DWORD counts as true when nonzero; any other stored type keeps the default.
        /// </summary>
        private static bool GetBoolFromKey(string sKey, string sValueName, bool bDefValue)
        {
            bool bTemp = bDefValue;
            object oTemp = Registry.GetValue(sKey, sValueName, bDefValue);
            if (oTemp is Int32)
            {
                bTemp = ( (Int32)oTemp != 0 );
            }

            return bTemp;
        }

        private static string GetUserString(string sValueName, string sDefValue)
        {
            return (GetStringFromKey( msc_strUserKey, sValueName, sDefValue ));
        }

        private static void SetUserString(string sValueName, string sValue)
        {
            Registry.SetValue(msc_strUserKey, sValueName, sValue, RegistryValueKind.String);
        }

        public static bool LogToConsole
        {
            get
            {
                return (GetBoolFromKey( msc_strMachineKey, "LogToConsole", false ));
            }
        }

        public static int MaxBackupsPerDay
        {
            get
            {
                // Stored under the value name "LogFileSavePerDay", with a default of 5.
                return (GetIntFromKey( msc_strMachineKey, "LogFileSavePerDay", 5 ));
            }
        }

        public static int MaxRetentionPeriod
        {
            get
            {
                // 7 day retention.
                return (GetIntFromKey( msc_strMachineKey, "LogFileSaveDaysMax", 7 ));
            }
        }

        public static int MaxDailyLogFileSize
        {
            get
            {
                // 10 MB max log file size.
                return (GetIntFromKey( msc_strMachineKey, "MaxDailyLogFileSize", 10*1024*1024 ));
            }
        }

        public static string CMWinDebugFlags
        {
            get
            {
                // The value is stored as text and parsed by the CMWin trace; the default text is
                // used when no user value exists.
                return (GetUserString( "DebugLvl", "8059" ));
            }
            set
            {
                SetUserString("DebugLvl", value);
            }
        }

        public static int SoftPhoneDebugFlags
        {
            get
            {
                // The default is SoftPhoneFlags.Errors, which equals 1.
                return (GetIntFromKey( msc_strUserKey, "SoftPhoneDebugFlags", (int)ShoreTrace.SoftPhoneFlags.Errors ));
            }
            set
            {
                // Written as a DWORD so that GetIntFromKey reads it back as Int32.
                Registry.SetValue(msc_strUserKey, "SoftPhoneDebugFlags", value, RegistryValueKind.DWord);
            }
        }

        public static string LogfileDirectory
        {
            get
            {


                // The result is LocalApplicationData\Elderix\Logs. If the folder path is empty, it
                // is the rooted path \Temp\Elderix\Logs on the current drive.
                string baseLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                if (string.IsNullOrEmpty(baseLocation))
                {
                    baseLocation = "\\Temp\\Elderix";
                }
                else
                {
                    baseLocation += "\\Elderix";
                }
                

                // CreateDirectory does nothing if the folder exists, so every read of this
                // property makes sure both levels are present.
                Directory.CreateDirectory(baseLocation);

                baseLocation += "\\Logs";

                Directory.CreateDirectory(baseLocation);

                

                return baseLocation;
            }
        }

    }
}
