using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using EvroTro.Tracing;


namespace EvroTro.PCM.Utils
{
    public static class RegistryData
    {
        public static event EventHandler RegistryDataChanged;

        private static readonly string msc_strLoc = @"Software\EvroTro\Client";
        private static readonly string msc_strLocWowNode = @"Software\Wow6432Node\EvroTro\Client";
        private static readonly string msc_strLocSounds = @"Software\EvroTro\Client\Sounds";
        private static readonly string msc_strLocRecentOfficeAnywhere = @"Software\EvroTro\Client\RecentPSTNAnyPhone";
        private static readonly string msc_strLocRecentRingAllDest1 = @"Software\EvroTro\Client\RecentRingAllDest1";
        private static readonly string msc_strLocRecentRingAllDest2 = @"Software\EvroTro\Client\RecentRingAllDest2";
        private static readonly string msc_strLocNonPersistentDockPanels = @"Software\EvroTro\Client\NonPersistentDockPanels";
        private static readonly string msc_strLocEasyRunSettings = @"Software\EasyRun\ETAS";
        private static readonly string msc_strLocWindowsRun = @"Software\Microsoft\Windows\CurrentVersion\Run";

        private static readonly string msc_strUserKey = Registry.CurrentUser + "\\" + msc_strLoc;
        private static readonly string msc_strMachineKey = Registry.LocalMachine + "\\" + msc_strLoc;
        private static readonly string msc_strMachineKeyWowNode = Registry.LocalMachine + "\\" + msc_strLocWowNode;
        private static readonly string msc_strUserKeyRecentOfficeAnywhere = Registry.CurrentUser + "\\" + msc_strLocRecentOfficeAnywhere;
        private static readonly string msc_strUserKeyRecentRingAllDest1 = Registry.CurrentUser + "\\" + msc_strLocRecentRingAllDest1;
        private static readonly string msc_strUserKeyRecentRingAllDest2 = Registry.CurrentUser + "\\" + msc_strLocRecentRingAllDest2;
        private static readonly string msc_strUserKeyNonPersistentDockPanels = Registry.CurrentUser + "\\" + msc_strLocNonPersistentDockPanels;
        private static readonly string msc_strContacts = Registry.CurrentUser + "\\" + msc_strLoc + "\\Contacts";
        private static readonly string msc_strMachineKeyEasyRunSettings = Registry.LocalMachine + "\\" + msc_strLocEasyRunSettings;

        private static readonly string msc_strLayOuts = msc_strLoc + "\\Layouts";
        private static readonly string msc_strValueNameWindowsRunPCM = "Elderix Personal Call Manager";
        private static readonly string msc_strPrimaryHQServer = "PrimaryHQ";
        private static readonly string msc_strBackupHQServer = "BackupHQ";


        private static readonly string
            msc_strShoreWareMiniDumpFolder = Registry.CurrentUser + "\\Software\\EvroTro\\Client";

        private static readonly string
            msc_strWindowsErrorReporting =
                Registry.LocalMachine + @"\SOFTWARE\Microsoft\Windows\Windows Error Reporting\LocalDumps";

        private static readonly string
            msc_strWindowsErrorReportingEvroTro =
                Registry.LocalMachine + @"\SOFTWARE\Microsoft\Windows\Windows Error Reporting\LocalDumps\Elderix.exe";

        #region RegistryData - Utilities

        public static string getLayoutRegistryLocation(string strComponentName)
        {
            return msc_strLayOuts + "\\" + strComponentName;
        }

        private static string ms_strUserDir = "";

        #region Directory Methods

        public static string ClientOutputDirectory
        {
            get
            {
                string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (string.IsNullOrEmpty(appData))
                {
                    appData = "\\Temp\\Elderix";
                }
                else
                {
                    appData += "\\ShoreWare Client";
                }

                return appData;
            }
        }

        /// <summary>
        /// The client's folder in the roaming application data, where the per-user Outlook folders
        /// (UserDN\outlookFolders) are kept.
        /// </summary>
        public static string ClientOutputRoamingDirectory
        {
            get
            {
                string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (string.IsNullOrEmpty(appData))
                {
                    return "\\Temp\\Elderix";
                }

                return appData + "\\Elderix";
            }
        }

        public static string LogfileDirectory
        {
            get
            {
                string strOutputDir = ClientOutputDirectory;
                Directory.CreateDirectory(strOutputDir);
                string strLogDir = strOutputDir + "\\Logs";
                Directory.CreateDirectory(strLogDir);
                return strLogDir;
            }
        }

        public static string ShoreWareMiniDumpFolder
        {
            get { return GetStringFromKey(msc_strShoreWareMiniDumpFolder, "MiniDumpFolder", ""); }
        }

        public static string WindowsErrorReportingDir
        {
            get { return GetStringFromKey(msc_strWindowsErrorReporting, "DumpFolder", ""); }
        }

        public static string WindowsErrorReportingEvroTroDir
        {
            get { return GetStringFromKey(msc_strWindowsErrorReportingEvroTro, "DumpFolder", ""); }
        }

        public static string WindowsErrorReportingLocalDir
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("localappdata");
                if (!String.IsNullOrEmpty(folder))
                {
                    return folder + @"\CrashDumps";
                }

                return "";
            }
        }

        #endregion


        #region Registry Methods

        private static void OnRegistryDataChanged()
        {
            if ((ms_uUpdateBlockCount == 0) && (null != RegistryDataChanged) && !ClosingFlag)
            {
                RegistryDataChanged(typeof (RegistryData), new EventArgs());
            }
        }

        private static
        uint ms_uUpdateBlockCount = 0;

        public static void BeginUpdate()
        {
            ms_uUpdateBlockCount++;
        }

        public static void EndUpdate()
        {
            ms_uUpdateBlockCount--;
            if (ms_uUpdateBlockCount == 0)
            {
                OnRegistryDataChanged();
            }
        }

        private static void DeleteUserValue(string /*in*/ sValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(msc_strLoc, true))
            {
                if (key != null)
                {
                    key.DeleteValue(sValue, false);
                }
            }
        }

        private static bool IsKeyExist(string /*in*/ sKey, string /*in*/ sValueName)
        {
            if (Registry.GetValue(sKey, sValueName, null) != null)
            {
                return true;
            }

            return false;
        }

        private static bool IsUserKeyExist(string /*in*/ sValueName)
        {
            return IsKeyExist(msc_strUserKey, sValueName);
        }

        private static byte[] GetBinaryFromKey(string /*in*/ sKey, string /*in*/ sValueName, byte[] /*in*/ hDefValue)
        {
            byte[] hRetVal = hDefValue;

            //BUT-57182 binary value can't be null but can return null...
            object oRetVal = Registry.GetValue(sKey, sValueName, hDefValue);
            if (oRetVal is byte[])
            {
                hRetVal = (byte[]) oRetVal;
            }

            return hRetVal;
        }

        private static byte[] GetUserBinary(string /*in*/ sValueName, byte[] /*in*/ hDefValue)
        {
            return GetBinaryFromKey(msc_strUserKey, sValueName, hDefValue);
        }

        private static void SetUserBinary(string /*in*/ sValueName, byte /*in*/[] sValue)
        {
            Registry.SetValue(msc_strUserKey, sValueName, sValue, RegistryValueKind.Binary);
            OnRegistryDataChanged();
        }

        private static Rectangle GetUserRectangle(string /*in*/ sValueName, Rectangle /*in*/ rectDefault)
        {
            byte[] hBits = GetUserBinary(sValueName, null);
            if (hBits != null)
            {
                return PCMUtilities.RectangleFromBytes(hBits);
            }

            return rectDefault;
        }

        private static void SetUserRectangle(string /*in*/ sValueName, Rectangle /*in*/ rect)
        {
            SetUserBinary(sValueName, PCMUtilities.RectangleToBytes(rect));
        }

        private static bool GetBoolFromKey(string /*in*/ sKey, string /*in*/ sValueName, bool /*in*/ bDefValue)
        {
            bool bRetVal = bDefValue;

            object oRetVal = Registry.GetValue(sKey, sValueName, bDefValue);
            if (oRetVal is Int32)
            {
                bRetVal = (int) (oRetVal) != 0;
            }

            return bRetVal;
        }

        private static bool GetUserBool(string /*in*/ sValueName, bool /*in*/ bDefValue)
        {
            return GetBoolFromKey(msc_strUserKey, sValueName, bDefValue);
        }

        private static int GetIntFromKey(string /*in*/ sKey, string /*in*/ sValueName, int /*in*/ nDefValue)
        {
            int nRetVal = nDefValue;

            object oRetVal = Registry.GetValue(sKey, sValueName, nDefValue);
            if (oRetVal is Int32)
            {
                nRetVal = (int) (oRetVal);
            }

            return nRetVal;
        }

        private static int GetUserInt(string /*in*/ sValueName, int /*in*/ nDefValue)
        {
            return GetIntFromKey(msc_strUserKey, sValueName, nDefValue);
        }

        private static object GetUserObject(string /*in*/ sValueName, object /*in*/ oDefValue)
        {
            return Registry.GetValue(msc_strUserKey, sValueName, oDefValue);
        }

        private static string GetStringFromKey(string /*in*/ sKey, string /*in*/ sValueName,
            string /*in*/ sDefValue)
        {
            object oRetVal = Registry.GetValue(sKey, sValueName, sDefValue);
            if (oRetVal != null)
            {
                return oRetVal.ToString();
            }

            return sDefValue;
        }


        private static string GetUserString(string /*in*/ sValueName, string /*in*/ sDefValue)
        {
            return GetStringFromKey(msc_strUserKey, sValueName, sDefValue);
        }

        private static void SetUserBool(string /*in*/ sValueName, bool /*in*/ bValue)
        {
            Registry.SetValue(msc_strUserKey, sValueName, bValue, RegistryValueKind.DWord);
            OnRegistryDataChanged();
        }

        private static void SetUserInt(string /*in*/ sValueName, int /*in*/ nValue)
        {
            Registry.SetValue(msc_strUserKey, sValueName, nValue, RegistryValueKind.DWord);
            OnRegistryDataChanged();
        }

        private static void SetUserString(string /*in*/ sValueName, string /*in*/ sValue)
        {
            Registry.SetValue(msc_strUserKey, sValueName, sValue, RegistryValueKind.String);
            OnRegistryDataChanged();
        }

        private static void SetUserStringDictionary(string /*in*/ sValueName,
            Dictionary<string, string> /*in*/ sValue)
        {
            string sKey = msc_strUserKey + @"\" + sValueName;
            foreach (string sValueKey in sValue.Keys)
            {
                Registry.SetValue(sKey, sValueKey, sValue[sValueKey], RegistryValueKind.String);
            }

            OnRegistryDataChanged();
        }

        private static Dictionary<string, string> GetUserStringDictionary(string /*in*/ sValueName)
        {
            Dictionary<string, string> ValueDictionary = new Dictionary<string, string>();

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(msc_strLoc + "\\" + sValueName))
            {
                if (key != null)
                {
                    string[] valueNames = key.GetValueNames();
                    foreach (string s in valueNames)
                    {
                        object value = key.GetValue(s);
                        if (value != null)
                        {
                            ValueDictionary[s] = value.ToString();
                        }
                    }
                }
            }

            return ValueDictionary;
        }

        #endregion

        #endregion

        #region RegistryData - General Properties

        public static string UserKeyName => msc_strUserKey;

        public static string MachineKeyName => Environment.Is64BitProcess ? msc_strMachineKeyWowNode : msc_strMachineKey;

        public static bool ShowCallDetails
        {
            get { return GetUserBool("ShowCallDetails", true); }
            set { SetUserBool("ShowCallDetails", value); }
        }

        public static bool ShowEmptyCallCells
        {
            get { return GetUserBool("ShowEmptyCallCells", false); }
            set { SetUserBool("ShowEmptyCallCells", value); }
        }

        public static int CallCellsGUISize
        {
            get { return GetUserInt("CallCellsGUISize", (int) CellSize.Maximized); }
            set { SetUserInt("CallCellsGUISize", value); }
        }

        public static bool IsCallCellsGUIMaximized()
        {
            return CallCellsGUISize == (int) CellSize.Maximized;
        }

        public static void SetCallCellsGUIMaximized()
        {
            CallCellsGUISize = (int) CellSize.Maximized;
        }

        public static bool IsCallCellsGUIMinimized()
        {
            return CallCellsGUISize < (int) CellSize.Maximized;
        }

        public static void SetCallCellsGUIMinimized()
        {
            CallCellsGUISize = (int) CellSize.Minimized;
        }

        // v211 - we cannot stop ourselves from running in background. This must mean the reg key should go away.
        public static bool RunInBackground
        {
            // Always run in background. PCM does not have a "main window" to close, so running only in "the
            // foreground" means the user cannot place calls, etc. So we always run in background.
            get { return true; }

            // Setting this value has no effect.
            set { }
        }

        public static bool LockWindows
        {
            get { return GetUserBool("LockWindows", false); }
            set { SetUserBool("LockWindows", value); }
        }

        public static bool LockWindowsKeyExists
        {
            get
            {
                int result = GetUserInt("LockWindows", -1);
                return result != -1;
            }
        }

        public static bool UseCustomGraphics
        {
            get { return GetUserBool("UseCustomGraphics", true); }
            set { SetUserBool("UseCustomGraphics", value); }
        }

        public static int CachedCallStackDepth
        {
            get { return GetUserInt("LastCallStackDepth", 2); }
            set { SetUserInt("LastCallStackDepth", value); }
        }

        public static bool UseWindowsXPTheme
        {
            get { return GetUserBool("UseWindowsXPTheme", false); }
            set { SetUserBool("UseWindowsXPTheme", value); }
        }

        public static int LookAndFeelStyle
        {
            get { return GetUserInt("LookAndFeelStyle", 4); }
            set { SetUserInt("LookAndFeelStyle", value); }
        }

        public static string SkinName
        {
            get { return GetUserString("SkinName", "PCM_Office_Blue"); }
            set { SetUserString("SkinName", value); }
        }

        public static bool EnableFormSkins
        {
            get { return GetUserBool("EnableFormSkins", false); }
            set { SetUserBool("EnableFormSkins", value); }
        }

        public static int QuickDialerNameMatch
        {
            get { return GetUserInt("QuickDialerNameMatch", (int) QuickDialerMatchType.ExactUpToPriority3); }
            set { SetUserInt("QuickDialerNameMatch", value); }
        }

        public static int QuickDialerFieldMatch
        {
            get { return GetUserInt("QuickDialerFieldMatch", (int) QuickDialerMatchType.ExactUpToPriority3); }
            set { SetUserInt("QuickDialerFieldMatch", value); }
        }

        public static int QuickDialerCompanyMatch
        {
            get { return GetUserInt("QuickDialerCompanyMatch", (int) QuickDialerMatchType.ExactUpToPriority3); }
            set { SetUserInt("QuickDialerCompanyMatch", value); }
        }

        public static int QuickDialerOtherMatch
        {
            get { return GetUserInt("QuickDialerOtherMatch", (int) QuickDialerMatchType.ExactUpToPriority3); }
            set { SetUserInt("QuickDialerOtherMatch", value); }
        }

        public static int QuickDialerNumberMatch
        {
            get { return GetUserInt("QuickDialerNumberMatch", (int) QuickDialerMatchType.ExactUpToPriority3); }
            set { SetUserInt("QuickDialerNumberMatch", value); }
        }

        /// <summary>
        /// True if this PC is running an URDD.
        /// Have PCM to run a scan in the shared folder
        /// </summary>
        public static bool DoNotWalkSharedFolders
        {
            get { return GetUserBool("DoNotWalkSharedFolders", true); }
            set { SetUserBool("DoNotWalkSharedFolders", value); }
        }

        public static int QuickDialerEMailMatch
        {
            get { return GetUserInt("QuickDialerEMailMatch", (int) QuickDialerMatchType.ExactUpToPriority3); }
            set { SetUserInt("QuickDialerEMailMatch", value); }
        }

        public static bool QuickDialCompany1stToken
        {
            get { return GetUserBool("QuickDialCompany1stToken", true); }
            set { SetUserBool("QuickDialCompany1stToken", value); }
        }

        public static string UserSubDirectory
        {
            get { return ms_strUserDir; }
            set { ms_strUserDir = value; }
        }

        public static string GetUserDirectory
        {
            get
            {
                //if they're not logged in yet then use a temp directory.
                //BUG:5055 - someone could be logged in and there not be a username yet.
                var strUserDir = "";
                if (ms_strUserDir.Length > 0)
                {
                    strUserDir = ms_strUserDir;
                }
                else
                {
                    strUserDir = UserNameForLoggingIntoSMandCAS;
                }


                string strUserPath =
                    ClientOutputDirectory + "\\" + strUserDir;
                Directory.CreateDirectory(strUserPath);

                return strUserPath;
            }
        }

        /// <summary>
        ///     Diagnostics settings
        /// </summary>
        public static string DebugFlags
        {
            get { return GetUserString("DebugLvl", "8059"); }
            set { SetUserString("DebugLvl", value); }
        }

        public static bool UCBAddInTracingEnabled
        {
            get { return GetUserBool("UCBAddInTracingEnabled", true); }
            set { SetUserBool("UCBAddInTracingEnabled", value); }
        }

        public static bool CyleViaTracingEnabled
        {
            get { return GetUserBool("CyleViaTracingEnabled", true); }
            set { SetUserBool("CyleViaTracingEnabled", value); }
        }

        public static bool PresenceBubbleDebug
        {
            get { return GetUserBool("PresenceBubbleDebug", false); }
            set { SetUserBool("PresenceBubbleDebug", value); }
        }


        public static string GetOverrideHistoryDirectory => GetUserString("OverrideHistoryDirectory", "");

        public static string GetHistoryDirectory
        {
            get
            {
                string strFolder = "\\temp\\Elderix History";

                string strOverrideFolder = GetOverrideHistoryDirectory;
                if (strOverrideFolder.Length == 0)
                {
                    strOverrideFolder = GetUserDirectory;
                }

                if (strOverrideFolder.Length > 0)
                {
                    strFolder = strOverrideFolder;
                }

                return strFolder;
            }
        }

        public static int FullDirectoryDownloadType => GetUserInt("FullDirectoryDownload", 0);

        /// <summary>
        /// This is hardcoded to 0 midnight of when the client will do a full direct download periodically.
        /// Value is in minutes.
        /// </summary>
        public static int FullDirectoryDownloadTime => GetUserInt("FullDirectoryDownloadTime", 0);

        /// <summary>
        ///     Maximum size of a logfile - typically set by TAC and I.T.
        /// 10MB max - if larger, truncate to 10MB. Default value set to 10MB in RunEntry() function of PCMSetup project.
        /// </summary>
        /// <returns></returns>
        public static int MaxDailyLogFileSize
        {
            get { return GetIntFromKey(MachineKeyName, "MaxDailyLogFileSize", 10485760); }
            set
            {
                Registry.SetValue(MachineKeyName, "MaxDailyLogFileSize", value);
                ShoreTrace.MaxDailyLogFileSize = (long) (uint) value;
            }
        }

        public static bool IsLocalMachineWritable()
        {
            bool bWriteable = false;

            using (RegistryKey keyHKLM = Registry.LocalMachine)
            {
                try
                {
                    using (RegistryKey subKey = keyHKLM.OpenSubKey(msc_strLoc, true))
                    {
                        bWriteable = subKey != null;
                    }
                }
                catch
                {
                    // Leave as is.
                }
            }

            return bWriteable;
        }

        /// <summary>
        ///     Maximum number of days for logfiles to keep
        /// </summary>
        /// <returns></returns>
        public static int LogFileSaveDaysMax
        {
            get { return GetIntFromKey(MachineKeyName, "LogFileSaveDaysMax", 7); }
            set
            {
                Registry.SetValue(MachineKeyName, "LogFileSaveDaysMax", value);
                OnRegistryDataChanged();
            }
        }

        /// <summary>
        ///     How many logs file slots per day - to override default roll over every log file size
        /// </summary>
        /// <returns></returns>
        public static int LogFileSavePerDay
        {
            get { return GetIntFromKey(MachineKeyName, "LogFileSavePerDay", 5); }
            set
            {
                Registry.SetValue(MachineKeyName, "LogFileSavePerDay", value);
                OnRegistryDataChanged();
            }
        }
        public static bool UseOtherDateFormat => GetUserBool("UseOtherDateFormat", false);

        public static bool PlaybackUsingPC
        {
            get { return !GetUserBool("LocalRemoteMode_Play", true); }
            set { SetUserBool("LocalRemoteMode_Play", !value); }
        }

        public static bool AllowUninstallObsoleteOutlookForms
        {
            get
            {
                if (!IsUserKeyExist("AllowUninstallObsoleteOutlookForms"))
                {
                    SetUserBool("AllowUninstallObsoleteOutlookForms", false);
                }

                return GetUserBool("AllowUninstallObsoleteOutlookForms", false);
            }
        }

        public static bool RecordUsingPC
        {
            get { return !GetUserBool("LocalRemoteMode_Rec", true); }
            set { SetUserBool("LocalRemoteMode_Rec", !value); }
        }

        /// <summary>
        /// If we log in as an SSO user we pass in our credentials and receive back an encrypted
        /// password. rather than store the encrypted password, we store the encrypted version of
        /// the string 'Hello', which when decrypted internally causes the sad dance. This isnt totally 
        /// bulletproof but it should be enough to obsfuscate the password in the registry.
        /// <returns>The obsfuscated password for SSO so I can decrypt it later</returns>
        /// </summary>
        internal static string Encrypt(string strPassword)
        {
            //create encryptor
            MemoryStream msSourceData = new MemoryStream();
            RijndaelManaged algorithm = new RijndaelManaged {Padding = PaddingMode.ISO10126, Mode = CipherMode.CBC};

            //make temp key
            var key = new byte[]
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };
            var iv = new byte[]
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };

            //create plaintext data

            byte[] plainBytes = new UnicodeEncoding().GetBytes(strPassword);
            //Write out encrypted stream
            var encryptor = new CryptoStream(msSourceData, algorithm.CreateEncryptor(key, iv), CryptoStreamMode.Write);
            encryptor.Write(plainBytes, 0, plainBytes.Length);
            encryptor.Close();
            msSourceData.Close();
            algorithm.Clear();
            //return password
            return Convert.ToBase64String(msSourceData.ToArray());
        }

        /// <summary>
        /// Decrypt the string as obfuscated by Encrypt. Note that if we were stuck
        /// in an unhandled exception loop when we called Encrypt(), this function should
        /// never be called so we can ignore the 'sad dance' thing.
        /// <param name="strEncrypted">The obsufscated password</param>
        /// <returns>the password in the clear</returns>
        /// </summary>
        internal static string Decrypt(string strEncrypted)
        {
            var strRetVal = "";

#pragma warning disable RECS0022 // A catch clause that catches 'System.Exception' and has an empty body
            try
            {
                RijndaelManaged algorithm = new RijndaelManaged();
                algorithm.Padding = PaddingMode.ISO10126;
                algorithm.Mode = CipherMode.CBC;
                byte[] bytes = Convert.FromBase64String(strEncrypted);
                if ((bytes == null) || (bytes.Length == 0))
                    return string.Empty;

                try
                {
                    // Create a source data buffer from the original encrypted string
                    MemoryStream source = new MemoryStream(bytes);

                    var decryptor = new CryptoStream(source, algorithm.CreateDecryptor(m_key, m_Iv),
                        CryptoStreamMode.Read);

                    // Read the decrypted data into the destination buffer
                    byte[] temp = new byte[bytes.Length];
                    var bytesProcessed = decryptor.Read(temp, 0, temp.Length);

                    // Close the decryptor
                    decryptor.Close();

                    // Store the decrypted string
                    strRetVal = Encoding.Unicode.GetString(temp, 0, bytesProcessed);
                    source.Close();
                }
                catch (Exception e)
                {
                    ShoreTrace.TraceLn("Corrupted Password - " + e);
                }

                // Clear the algorithm class
                algorithm.Clear();
            }
            catch (Exception)
            {
            }
#pragma warning restore RECS0022 // A catch clause that catches 'System.Exception' and has an empty body
            return strRetVal;
        } // func Decrypt()

        #region IM Client
        ///	<summary>
        ///	The IM Client user's password
        /// </summary>
        public static string IMUserPwd
        {
            get { return Decrypt(GetUserString("IMPassword", "")); }
            set { SetUserString("IMPassword", Encrypt(value)); }
        }

        /// <summary>
        /// Allow the user to always Save the Chat Transcript.
        /// </summary>
        public static bool IMAlwaysSaveChatTranscript
        {
            get { return GetUserBool("IMAlwaysSaveChatTranscript", false); }
            set { SetUserBool("IMAlwaysSaveChatTranscript", value); }
        }

        /// <summary>
        /// ChatTranscript Directory used in the AutoSave/Override case during all IM chat session
        /// </summary>
        public static string IMChatTranscriptDir
        {
            get { return GetUserString("IMChatTranscriptDir", ""); }
            set { SetUserString("IMChatTranscriptDir", value); }
        }

        public static bool IMDisplayTimestamp
        {
            get { return GetUserBool("IMDisplayTimestamp", false); }
            set { SetUserBool("IMDisplayTimestamp", value); }
        }

        /// <summary>
        /// True if user wants to auto-idle
        /// </summary>
        public static bool IMAutoIdleStatus
        {
            get { return GetUserBool("IMAutoIdleStatus", true); }
            set { SetUserBool("IMAutoIdleStatus", value); }
        }

        /// <summary>
        /// Idle timeout in Milliseconds, default to 10 mins
        /// </summary>
        public static int IMIdleTimeout
        {
            get { return GetUserInt("IMIdleTimeout", 10*60*1000); }
            set { SetUserInt("IMIdleTimeout", value); }
        }
        #endregion

        /// <summary>
        /// Presence display format
        /// </summary>
        public static PresenceDisplayOptions PresenceDisplayOption
        {
            get { return (PresenceDisplayOptions) GetUserInt("PresenceDisplayOption", (int) PresenceDisplayOptions.Icon); }
            set { SetUserInt("PresenceDisplayOption", (int) value); }
        }

        public static BuddyListDefaultAction BuddyListDefaultAction
        {
            get
            {
                return (BuddyListDefaultAction) GetUserInt("BuddyListDefaultAction",
                    (int) BuddyListDefaultAction.ActionDoubleClick);
            }
            set { SetUserInt("BuddyListDefaultAction", (int) value); }
        }

        public static int QuickDialerVersion
        {
            get { return GetUserInt("QuickDialerVersion", (int) QUICKDIALER_VERSION.QD_VERSION_QD8); }
            set { SetUserInt("QuickDialerVersion", value); }
        }

        public static bool ShowCallSupportInfoInDetails
        {
            get { return GetUserBool("ShowCallSupportInfoInDetails", false); }
            set { SetUserBool("ShowCallSupportInfoInDetails", value); }
        }

        public static bool UseGuidedTransferConference
        {
            get { return GetUserBool("UseGuidedTransferConference", true); }
            set { SetUserBool("UseGuidedTransferConference", value); }
        }

        public static string ServerName
        {
            get { return GetUserString("ServerName", ""); }
            set
            {
                if (value == null)
                    DeleteUserValue("ServerName");
                else
                    SetUserString("ServerName", value);
            }
        }

        /// <summary>
        /// Gets the User DN from the Registry (currently value is written/updated by
        /// PCM client code (PCMUtilities.cs) after succesfull authentication)
        /// </summary>
        /// <returns></returns>
        public static string UserDN => GetUserString("UserDN", "");

        public static int ServerPort
        {
            get { return GetUserInt("ServerPort", 5447); }
            set { SetUserInt("ServerPort", value); }
        }

        public static bool UserNameUpdated
        {
            get { return GetUserBool("UserNameUpdated", false); }
            set
            {
                if (!value)
                    DeleteUserValue("UserNameUpdated");
                else
                    SetUserBool("UserNameUpdated", value);
            }
        }

        #region Login Methods
        public enum LoginType
        {
            DatabaseUserNamePassword = 0,
            SSO = 1,
            WindowsUserNamePassword = 2
        };

        public static LoginType LDAPEnabled => (LoginType) GetUserInt("LDAPEnabled", (int) LoginType.DatabaseUserNamePassword);

        /// <summary>Registry key set by CAS when we login so we can use this to pass on to SM for
        /// URP login.</summary>
        public static string DomainName => GetUserString("DomainName", "");

        /// <summary>
        /// Registry key for  SSO set by CAS when we login so we can use this  
        /// to know how to log in to SM because a domain is passed to us by LDAP
        /// in non-SSO mode.  This is set by CAS in non-UI accounts to mimic  normal
        /// behaviour of the UI.
        /// </summary>
        public static bool IsSSO => GetUserBool("IsSSO", false);

        /// <summary>
        /// Registry key for  isCloudLinkUser set by CAS when we login in cloudlink
        /// If it is true we create a active session and have access to other ucmc apis. 
        /// </summary>
        public static bool IsCloudUser
        {
            get
            {
                if (GetUserString("isCloudLinkUser", "false") == "true")
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// When using SSO, will be blank - don't use for anything except External Applications like
        /// using Firefox or Toolbar Web Page etc ...
        /// When using LDAP - will always be non-blank. Don't use for anything except External Applications like
        /// using Firefox or Toolbar Web Page etc ...
        /// When using DB Account - always non-blank. Don't use for anything except External Applications like
        /// using Firefox or Toolbar Web Page etc ...
        /// </summary>
        public static string GuiLoginNameFromDBForExternalApps => GetUserString("UserName", "");

        /// <summary>
        /// Get username of login credentials to use when logging into CAS and into SM API for text and voice messages download and URP/ELT
        /// Returns blank if using SSO.
        /// Returns username without domain if using LDAP.
        /// Returns username if using DB
        /// </summary>
        public static string UserNameForLoggingIntoSMandCAS
        {
            get
            {
                // Will either be blank (SSO) or be non-blank (LDAP) - it is cached from CASMgr which
                // reads it from directory service on LDAP login
                string domain = DomainForLoggingIntoCASandSM;
                return String.IsNullOrEmpty(domain) ? GuiLoginNameFromDBForExternalApps : domain + "\\" + GuiLoginNameFromDBForExternalApps;
            }
        }

        /// <summary>
        /// Get domain to use when logging into CAS and into SM API for text and voice messages download and URP/ELT
        /// Returns blank if using DB login or if using SSO. Returns domain text if using LDAP login
        /// </summary>
        public static string DomainForLoggingIntoCASandSM
        {
            get
            {
                var domain = String.Empty;
                switch (LDAPEnabled)
                {
                    case LoginType.SSO:
                    case LoginType.WindowsUserNamePassword:
                        domain = GetUserString(nameof(DomainForLoggingIntoCASandSM), String.Empty);
                        break;
                    case LoginType.DatabaseUserNamePassword:
                        break;
                }

                return domain;
            }
        }

        /// <summary>
        /// Cache these credentials in registry so next time we login we can pass this information
        /// down to CAS in the connection string instead of the CAS SSO dialog popping up.
        /// Pass in the username with the domain because this function figures out if we have to pass in  
        /// a domain (in the case of SSO and LDAP) or a null domain (in the case of DB)
        /// </summary>
        /// <param name="eLoginType">Whether DB, SSO or LDAP login credentials</param>
        /// <param name="sUserNameContainsDomainIfApplicable">
        ///     Username with optional domain. If non-empty domain is passed, it
        ///     is assumed that the domain and username (with slash separator) into one blob. Therefor
        ///     domains cannot have slashes in them.
        /// </param>
        public static void SetCachedCredentials(LoginType eLoginType,
            string sUserNameContainsDomainIfApplicable)
        {

            string sDomainIfApplicable = null;
            string sUserNameWithoutDomain = null;

            // See if we have a valid domain and a valid username+domain input parameter. If so, split
            // the domain and the username up for ease of use in this function.
            if (!String.IsNullOrEmpty(sUserNameContainsDomainIfApplicable))
            {
                int nIndexOfSeparator = sUserNameContainsDomainIfApplicable.IndexOf('\\');
                if (nIndexOfSeparator >= 0)
                {
                    sDomainIfApplicable = sUserNameContainsDomainIfApplicable.Substring(0, nIndexOfSeparator);
                    sUserNameWithoutDomain = sUserNameContainsDomainIfApplicable.Substring(nIndexOfSeparator + 1);
                }
                else
                {
                    sUserNameWithoutDomain = sUserNameContainsDomainIfApplicable;
                }
            }

            // Call the implementation function.
            SetCachedCredentials(eLoginType, sDomainIfApplicable, sUserNameWithoutDomain);
        }


        /// <summary>
        /// Cache these credentials in registry so next time we login we can pass this information
        /// down to CAS in the connection string instead of the CAS SSO dialog popping up.
        /// </summary>
        /// <param name="eLoginType">Whether DB, SSO or LDAP login credentials</param>
        /// <param name="sUserNameWithoutDomain">
        ///     Just username. Use other overloaded function
        ///     if you want to pass in a domain that for sure contains a slash in it.
        /// </param>
        /// <param name="sDomainIfApplicable">Domain if SSO or LDAP. Use blank or null if not SSO or LDAP.</param>
        private static void SetCachedCredentials(LoginType eLoginType, string sDomainIfApplicable,
            string sUserNameWithoutDomain)
        {
            // Always set the login type.
            // Always set the username we're going to use to login into SM API for text and voice messages download and URP/ELT
            SetUserInt("LDAPEnabled", (int) eLoginType);
            SetUserString("UserName", sUserNameWithoutDomain ?? String.Empty);

            // Set the domain only if we're SSO or LDAP, otherwise delete it
            switch (eLoginType)
            {
                case LoginType.DatabaseUserNamePassword:
                    DeleteUserValue("DomainForLoggingIntoCASandSM");
                    break;
                case LoginType.SSO:
                case LoginType.WindowsUserNamePassword:
                    if (String.IsNullOrEmpty(sDomainIfApplicable))
                        DeleteUserValue("DomainForLoggingIntoCASandSM");
                    else
                        SetUserString("DomainForLoggingIntoCASandSM", sDomainIfApplicable);
                    break;
                default:
                    DeleteUserValue("DomainForLoggingIntoCASandSM");
                    break;
            }
        }

        /// <summary>
        /// Cache these credentials in registry so next time we login we can pass this information
        /// down to CAS in the connection string instead of the CAS SSO dialog popping up.
        /// Pass in the username with the domain because this function figures out if we have to pass in  
        /// a domain (in the case of SSO and LDAP) or a null domain (in the case of DB)
        /// </summary>
        /// <param name="bSSOIfDomainUser">
        ///     User as opposed to DB user - true if SSO user, false if
        ///     LDAP/Windows user.
        /// </param>
        /// <param name="sUserNameContainsDomainIfApplicable">
        ///     Username with optional domain. If non-empty domain is passed, it
        ///     is assumed that the domain and username (with slash separator) into one blob. Therefor
        ///     domains cannot have slashes in them.
        /// </param>
        /// <remarks>
        /// In the login process CAS will determine if this is an SSO user or not, and this 
        /// function will not be used. This function is just for interacting with a legacy toolbar, 
        /// that is why layering the entire SSO / LDAP paradigm is not necesarry.
        /// </remarks>
        public static void SetCachedCredentials(bool bSSOIfDomainUser, string sUserNameContainsDomainIfApplicable)
        {
            // What we are doing here is Translating the parameters of the caller here to the parameters that
            // the real function is expecting. Presumably in the future all callers of this function will be
            // updated to instead call the real function and this function can be eliminated. But this was nice
            // because no one had to change any source code, only the recompiled callers *did* have to change.

            string sDomainIfApplicable = null;
            string sUserNameWithoutDomain = null;

            // See if we have a valid domain and a valid username+domain input parameter. If so, split
            // the domain and the username up for ease of use in this function.
            if (!String.IsNullOrEmpty(sUserNameContainsDomainIfApplicable))
            {
                int nIndexOfSeparator = sUserNameContainsDomainIfApplicable.IndexOf('\\');
                if (nIndexOfSeparator >= 0)
                {
                    sDomainIfApplicable = sUserNameContainsDomainIfApplicable.Substring(0, nIndexOfSeparator);
                    sUserNameWithoutDomain = sUserNameContainsDomainIfApplicable.Substring(nIndexOfSeparator + 1);
                }
                else
                {
                    sUserNameWithoutDomain = sUserNameContainsDomainIfApplicable;
                }
            }

            LoginType eLoginType = LoginType.DatabaseUserNamePassword;
            if (!String.IsNullOrEmpty(sDomainIfApplicable))
            {
                eLoginType = bSSOIfDomainUser ? LoginType.SSO : LoginType.WindowsUserNamePassword;
            }

            // Call the implementation function.
            SetCachedCredentials(eLoginType, sDomainIfApplicable, sUserNameWithoutDomain);
        }

        #endregion

        /// <summary>
        ///  Generate a Md5 Hash of the user name  (which could include the domain.)
        /// </summary>
        /// <param name="input">User name, optionally prefixed by a domain and a backslash</param>
        /// <returns></returns>
        internal static string GetMd5Hash(string input)
        {
            // Compute the MD5 hash.  
            byte[] data = MD5.Create().ComputeHash(Encoding.Default.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes  
            // and create a string.  
            StringBuilder sb = new StringBuilder();

            // Loop through each byte of the hashed data and format each one as a hexadecimal string.  
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.  
            return sb.ToString();
        }

        public static string UserPassword
        {
            get
            {
                if (string.IsNullOrEmpty(m_strUserPassword))
                {
                    return "";
                }

                return Decrypt(m_strUserPassword);
            }
            set
            {
                if (value == null)
                    m_strUserPassword = "";
                else
                    m_strUserPassword = Encrypt(value);
            }
        }

        public static string DatabasePassword
        {
            get { return Decrypt(GetUserString("Password", "")); }
            set
            {
                if (value == null)
                    DeleteUserValue("Password");
                else
                    SetUserString("Password", Encrypt(value));
            }
        }

        public enum EnumReadMAPIContacts
        {
            ReadMAPINo = 0,
            ReadMAPIYes = 1,
            ReadMAPIUnknown = 2
        };

        public static EnumReadMAPIContacts ReadMAPIContacts
        {
            get { return (EnumReadMAPIContacts) GetUserInt("LoadOutlookPhoneNumbers", (int) EnumReadMAPIContacts.ReadMAPIYes); }
            set { SetUserInt("LoadOutlookPhoneNumbers", (int) value); }
        }

        public static EnumReadMAPIContacts ReadImportContact
        {
            get { return (EnumReadMAPIContacts) GetUserInt("LoadImportContactStatus", (int) EnumReadMAPIContacts.ReadMAPIUnknown); }
            set { SetUserInt("LoadImportContactStatus", (int) value); }
        }

        public static EnumReadMAPIContacts ReadRadioStartup
        {
            get { return (EnumReadMAPIContacts) GetUserInt("LoadRadioStartupStatus", (int) EnumReadMAPIContacts.ReadMAPIUnknown); }
            set { SetUserInt("LoadRadioStartupStatus", (int) value); }
        }

        public static EnumReadMAPIContacts ReadRadioEveryday
        {
            get { return (EnumReadMAPIContacts) GetUserInt("LoadRadioEverydayStatus", (int) EnumReadMAPIContacts.ReadMAPIUnknown); }
            set { SetUserInt("LoadRadioEverydayStatus", (int) value); }
        }

        public static EnumReadMAPIContacts ReadRadioManually
        {
            get { return (EnumReadMAPIContacts) GetUserInt("LoadRadioManuallyStatus", (int) EnumReadMAPIContacts.ReadMAPIUnknown); }
            set { SetUserInt("LoadRadioManuallyStatus", (int) value); }
        }

        public static string ReadTimeEditValue
        {
            get { return GetUserString("LoadTimeEditValue", "120000"); }
            set { SetUserString("LoadTimeEditValue", value); }
        }

        public static bool RestoreOutlookIntegration => GetUserBool("FixOL", true);

        public static bool OfferToInstallOutlookIntegration
        {
            get { return false; }
            set { }
        }

        public static bool PopOutlookContacts
        {
            get { return GetUserBool("PopOutlookContacts", false); }
            set { SetUserBool("PopOutlookContacts", value); }
        }

        public static string ClientInstallDir
        {
            get
            {
                string strDir = GetStringFromKey(MachineKeyName, "Location", "");
                if (!string.IsNullOrEmpty(strDir) && !strDir.EndsWith("\\"))
                {
                    strDir += "\\";
                }

                return strDir;
            }
        }

        public static bool StartPCMWithWindows
        {
            get
            {
                return !string.IsNullOrEmpty(GetStringFromKey(Registry.CurrentUser + "\\" + msc_strLocWindowsRun,
                    msc_strValueNameWindowsRunPCM, null));
            }
            set
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(msc_strLocWindowsRun, true))
                {
                    if (key != null)
                    {
                        if (value)
                            key.SetValue(msc_strValueNameWindowsRunPCM, ClientInstallDir + "Elderix.exe");
                        else
                            key.DeleteValue(msc_strValueNameWindowsRunPCM, false);
                        key.Close();
                    }
                }
            }
        }

        public static void FixAutoStartOption()
        {
            if (StartPCMWithWindows)
            {
                StartPCMWithWindows = true;
            }
        }

        public static RedialFilter RedialFilter
        {
            get { return (RedialFilter) GetUserInt("ShowRedials", 2); }
            set { SetUserInt("ShowRedials", (int) value); }
        }

        public static int WarnLevel
        {
            get { return GetUserInt("ClientWarnLevel", 3); }
            set { SetUserInt("ClientWarnLevel", value); }
        }

        public static int PCMLanguage
        {
            get { return GetUserInt("PCMLanguage", 0); }
            set { SetUserInt("PCMLanguage", value); }
        }

        public static bool OutlookDefaultVMClient
        {
            get { return GetUserBool("OutlookDefVMClient", false); }
            set { SetUserBool("OutlookDefVMClient", value); }
        }

        public static bool QuickDialerShowAltFunctions
        {
            get { return GetUserBool("QuickDialerShowAltFunctions", false); }
            set { SetUserBool("QuickDialerShowAltFunctions", value); }
        }

        public static bool CacheOutlookContacts
        {
            get { return GetUserBool("CacheOutlookContacts", true); }
            set { SetUserBool("CacheOutlookContacts", value); }
        }

        public static uint CacheOutlookContactUpdateParam
        {
            get { return (uint) GetUserInt("CacheOutlookContactUpdateParam", 0); }
            set { SetUserInt("CacheOutlookContactUpdateParam", (int) value); }
        }

        public static bool ShowMainMenu
        {
            get { return GetUserBool("ShowMainMenu", true); }
            set { SetUserBool("ShowMainMenu", value); }
        }

        public static bool ShowStatusBar
        {
            get { return GetUserBool("ShowStatusBar", false); }
            set { SetUserBool("ShowStatusBar", value); }
        }

        public static bool GetShowCallToolbar(string sViewKey, bool bDefValue)
        {
            return GetBoolFromKey(msc_strUserKey + "\\Toolbars\\" + sViewKey, "PCMNativeCallToolbar", bDefValue);
        }

        public static bool GetShowECCStatusbar(string sViewKey, bool bDefValue)
        {
            return GetBoolFromKey(msc_strUserKey + "\\Toolbars\\" + sViewKey, "PCMNativeECCStatusbar", bDefValue);
        }

        public static void SetShowCallToolbar(string sViewKey, bool bValue)
        {
            Registry.SetValue(msc_strUserKey + "\\Toolbars\\" + sViewKey, "PCMNativeCallToolbar", bValue,
                RegistryValueKind.DWord);
        }

        public static void SetShowECCStatusbar(string sViewKey, bool bValue)
        {
            Registry.SetValue(msc_strUserKey + "\\Toolbars\\" + sViewKey, "PCMNativeECCStatusbar", bValue,
                RegistryValueKind.DWord);
        }

        public static bool GetProgToolbarVisible(string sViewKey, string sTBName, bool bDefValue)
        {
            return GetBoolFromKey(msc_strUserKey + "\\Toolbars\\" + sViewKey, sTBName, bDefValue);
        }

        public static void SetProgToolbarVisible(string sViewKey, string sTBName, bool bValue)
        {
            Registry.SetValue(msc_strUserKey + "\\Toolbars\\" + sViewKey, sTBName, bValue, RegistryValueKind.DWord);
        }

        public static bool AutoStartSoftPhone
        {
            get { return GetUserBool("AutoStartSoftPhone", false); }
            set { SetUserBool("AutoStartSoftPhone", value); }
        }

        public static int PCMAppBarEdge
        {
            get { return GetUserInt("PCMAppBarEdge", 5); }
            set { SetUserInt("PCMAppBarEdge", value); }
        }

        public static bool PCMMiniMode
        {
            get { return GetUserBool("PCMMiniMode", false); }
            set { SetUserBool("PCMMiniMode", value); }
        }

        public static Rectangle PCMNormalModeBounds
        {
            get { return GetUserRectangle("PCMNormalModeBounds", Rectangle.Empty); }
            set { SetUserRectangle("PCMNormalModeBounds", value); }
        }

        public static Rectangle PCMMiniModeBounds
        {
            get { return GetUserRectangle("PCMMiniModeBounds", Rectangle.Empty); }
            set { SetUserRectangle("PCMMiniModeBounds", value); }
        }

        public static bool DisableAcctCodeDialog => GetUserBool("DisableACCDialog", false);

        public static int MaxRecentOfficeAnywhereDestinations
        {
            get { return 10; }
            set { }
        }

        public static string LastOfficeAnywhereDestination
        {
            get { return GetUserString("LastOAE", ""); }
            set { SetUserString("LastOAE", value); }
        }

        public static Guid[] NonPersistentDockPanels
        {
            get
            {
                List<Guid> panels = new List<Guid>();
                int nCount = GetIntFromKey(msc_strUserKeyNonPersistentDockPanels, "ValueCount", 0);
                for (int i = 0; i < nCount; i++)
                {
                    try
                    {
                        Guid guid = new Guid(GetStringFromKey(msc_strUserKeyNonPersistentDockPanels, i.ToString(), ""));
                        if (guid != Guid.Empty)
                        {
                            panels.Add(guid);
                        }
                    }
                    catch
                    {
                        // Skip entries that are not valid guids.
                    }
                }

                if (panels.Count > 0)
                {
                    return panels.ToArray();
                }

                return null;
            }
            set
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(msc_strLocNonPersistentDockPanels))
                {
                    if (key != null)
                    {
                        string[] valueNames = key.GetValueNames();
                        if (valueNames != null)
                        {
                            foreach (string s in valueNames)
                            {
                                key.DeleteValue(s, false);
                            }
                        }

                        if (value != null && value.Length > 0)
                        {
                            Registry.SetValue(msc_strUserKeyNonPersistentDockPanels, "ValueCount",
                                Math.Min(10, value.Length), RegistryValueKind.DWord);
                            int i = 0;
                            foreach (Guid guid in value)
                            {
                                Registry.SetValue(msc_strUserKeyNonPersistentDockPanels, i.ToString(), guid.ToString(),
                                    RegistryValueKind.String);
                                i++;
                            }

                            OnRegistryDataChanged();
                        }
                    }
                }
            }
        }

        public static void AddNonPersistentDockPanel(Guid guid)
        {
            if (guid != Guid.Empty)
            {
                List<Guid> panels = new List<Guid>();
                Guid[] existing = NonPersistentDockPanels;
                if (existing != null && existing.Length > 0)
                {
                    panels.AddRange(existing);
                }

                if (panels.Count >= 10)
                {
                    panels.RemoveRange(0, panels.Count - 9);
                }

                panels.Add(guid);
                NonPersistentDockPanels = panels.ToArray();
            }
        }

        public static string QMonGroups2 => GetUserString("QMonGroups2", null);

        public static string AMonGroups2 => GetUserString("AMonGroups2", null);

        public static bool WorkGroupUpgradedFromPCM2
        {
            get { return GetUserBool("WGrpUpgradedFromPCM2", false); }
            set { SetUserBool("WGrpUpgradedFromPCM2", value); }
        }

        public static bool XMonListUpgraded
        {
            get { return GetUserBool("XMonListUpgraded", false); }
            set { SetUserBool("XMonListUpgraded", value); }
        }

        public static string[] XMonListUpgrade
        {
            get
            {
                if (!XMonListUpgraded)
                {
                    string strSettings = GetUserString("ExtMonSettings2", null);
                    if (!string.IsNullOrEmpty(strSettings))
                    {
                        List<string> list = new List<string>();
                        foreach (string s in new StringTokenizer(strSettings, ','))
                        {
                            list.Add(s);
                        }

                        if (list.Count > 0)
                        {
                            return list.ToArray();
                        }
                    }
                }

                return null;
            }
        }

        public static bool AlwaysRequestVideo
        {
            get { return GetUserBool("AlwaysRequestVideo", false); }
            set { SetUserBool("AlwaysRequestVideo", value); }
        }

        public static bool AlwaysAcceptVideo
        {
            get { return GetUserBool("AlwaysAcceptVideo", false); }
            set { SetUserBool("AlwaysAcceptVideo", value); }
        }

        public static bool NeverAcceptVideo
        {
            get { return GetUserBool("NeverAcceptVideo", false); }
            set { SetUserBool("NeverAcceptVideo", value); }
        }

        public static bool AlwaysAskVideo
        {
            get { return GetUserBool("AlwaysAskVideo", true); }
            set { SetUserBool("AlwaysAskVideo", value); }
        }

        public static string WebCamDeviceName
        {
            get { return GetUserString("WebCamDeviceName", ""); }
            set { SetUserString("WebCamDeviceName", value); }
        }

        public static int VideoPipLocation
        {
            get { return GetUserInt("VideoPipLocation", 4); }
            set { SetUserInt("VideoPipLocation", value); }
        }

        public static bool VideoPipVisible
        {
            get { return GetUserBool("VideoPipVisible", true); }
            set { SetUserBool("VideoPipVisible", value); }
        }

        public static bool UseVS2005Docking
        {
            get { return GetUserBool("UseVS2005Docking", true); }
            set { SetUserBool("UseVS2005Docking", value); }
        }

        public static bool ShowBridgeConferenceWhenInvited
        {
            get
            {
                if (UserConfig.Instance.WebConfType == WebConferenceType.EvroTroUCB)
                {
                    return true;
                }

                return GetUserBool("ShowBridgeConferenceWhenInvited", true);
            }
            set { SetUserBool("ShowBridgeConferenceWhenInvited", value); }
        }

        public static bool UseExternalBrowser
        {
            get { return true; }
            set { }
        }

        public static List<string> InVisibleWorkgroups
        {
            get
            {
                string strGroups = GetUserString("InVisibleWorkGroups", "");
                if (!string.IsNullOrEmpty(strGroups))
                {
                    List<string> list = new List<string>();
                    foreach (string s in new StringTokenizer(strGroups, ','))
                    {
                        list.Add(s);
                    }

                    if (list.Count > 0)
                    {
                        return list;
                    }
                }

                return null;
            }
            set
            {
                string strGroups = "";
                foreach (string s in value)
                {
                    if (strGroups.Length > 0)
                    {
                        strGroups += ",";
                    }

                    strGroups += s;
                }

                SetUserString("InVisibleWorkGroups", strGroups);
            }
        }

        public static bool QueueMonitorSoundsEnabled
        {
            get { return GetUserBool("PlayQMonAlertSound", false); }
            set { SetUserBool("PlayQMonAlertSound", value); }
        }

        public static string EasyRunAgentID
        {
            get { return GetUserString("AgentID", ""); }
            set { SetUserString("AgentID", value); }
        }

        public static string EasyRunAgentPassword
        {
            get
            {
                string strEncrypted = GetUserString("AgentPassword", "");
                string strPassword = string.Empty;
                try
                {
                    strPassword = Decrypt(strEncrypted);
                }
                catch
                {
                    strPassword = string.Empty;
                    SetUserString("AgentPassword", string.Empty);
                }

                return strPassword;
            }
            set { SetUserString("AgentPassword", Encrypt(value)); }
        }

        public static string EasyRunServerIP
        {
            get { return GetUserString("ECCServerIP", ""); }
            set { SetUserString("ECCServerIP", value); }
        }

        public static string EasyRunAgentLanguage
        {
            get { return GetUserString("AgentLanguage", ""); }
            set { SetUserString("AgentLanguage", value); }
        }

        public static bool EasyRunShowToolbar
        {
            get { return GetUserBool("ShowEasyRunToolbar", false); }
            set { SetUserBool("ShowEasyRunToolbar", value); }
        }

        public static bool EasyRunShowAllCalls
        {
            get { return GetUserBool("ShowAllEasyRunCalls", false); }
            set { SetUserBool("ShowAllEasyRunCalls", value); }
        }

        public static EasyRunClientType EasyRunClientType
        {
            get
            {
                string strApp = GetStringFromKey(msc_strMachineKeyEasyRunSettings, "cacApplication", null);
                if (!string.IsNullOrEmpty(strApp))
                {
                    strApp = strApp.ToUpper();
                    if (strApp.Equals("NO"))
                    {
                        return EasyRunClientType.Agent;
                    }

                    if (strApp.Equals("YES"))
                    {
                        return EasyRunClientType.Supervisor;
                    }
                }

                return EasyRunClientType.NotInstalled;
            }
        }

        public static bool IncomingCallAlert
        {
            get { return GetUserBool("IncomingCallAlert", true); }
            set { SetUserBool("IncomingCallAlert", value); }
        }

        public static bool IncomingIMAlert
        {
            get { return GetUserBool("IncomingIMAlert", true); }
            set { SetUserBool("IncomingIMAlert", value); }
        }

        public static bool IMWndCloseWarning
        {
            get { return GetUserBool("IMWndCloseWarning", true); }
            set { SetUserBool("IMWndCloseWarning", value); }
        }

        public static bool DoubleClickNotifierAnswers
        {
            get { return false; }
            set { }
        }

        public static bool IncomingIMAlertShowMessageText
        {
            get { return GetUserBool("IncomingIMAlertShowMessageText", true); }
            set { SetUserBool("IncomingIMAlertShowMessageText", value); }
        }

        public static int IncomingIMAlertTimeoutSecs
        {
            get { return GetUserInt("IncomingIMAlertTimeoutSecs", 15); }
            set { SetUserInt("IncomingIMAlertTimeoutSecs", value); }
        }

        public static bool ShowAllEasyRunCalls
        {
            get { return GetUserBool("ShowAllEasyRunCalls", false); }
            set { SetUserBool("ShowAllEasyRunCalls", value); }
        }

        public static int PCMFormDockedHeightTop
        {
            get { return GetUserInt("PCMFormDockedHeightTop", 160); }
            set { SetUserInt("PCMFormDockedHeightTop", value); }
        }

        public static int PCMFormDockedHeightBottom
        {
            get { return GetUserInt("PCMFormDockedHeightBottom", 160); }
            set { SetUserInt("PCMFormDockedHeightBottom", value); }
        }

        public static int PCMFormDockedWidthLeft
        {
            get { return GetUserInt("PCMFormDockedWidthLeft", 270); }
            set { SetUserInt("PCMFormDockedWidthLeft", value); }
        }

        public static int PCMFormDockedWidthRight
        {
            get { return GetUserInt("PCMFormDockedWidthRight", 270); }
            set { SetUserInt("PCMFormDockedWidthRight", value); }
        }

        public static string HelpFileName
        {
            get { return GetUserString("HelpFileName", null); }
            set { SetUserString("HelpFileName", value); }
        }

        public static bool ExtMonAllDNTypes => GetUserBool("ExtMonAllDNTypes", false);

        public static int BuddyListView
        {
            get { return GetUserInt("BuddyListView", 0); }
            set { SetUserInt("BuddyListView", value); }
        }

        public static int AgentMonView
        {
            get { return GetUserInt("AgentMonView", 0); }
            set { SetUserInt("AgentMonView", value); }
        }

        public static int BCAView
        {
            get { return GetUserInt("BCAView", 0); }
            set { SetUserInt("BCAView", value); }
        }

        public static bool HistoryGroupedFromTo
        {
            get { return GetUserBool("HistoryGroupedFromTo", false); }
            set { SetUserBool("HistoryGroupedFromTo", value); }
        }

        public static int PCMHandle
        {
            get { return GetUserInt("PCMHandle", 0); }
            set
            {
                if (value != 0)
                    SetUserInt("PCMHandle", value);
                else
                    DeleteUserValue("PCMHandle");
            }
        }

        public static bool IsSoundEventDeafult(SoundEvent e)
        {
            string strFileName = GetSoundEventFileName(e);
            return strFileName != null && strFileName.Equals("default");
        }

        public static string GetSoundEventFileName(SoundEvent e)
        {
            string strFileName = "default";
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(msc_strLocSounds))
            {
                if (key != null)
                {
                    object value = key.GetValue(e.ToString(), strFileName);
                    if (value != null)
                    {
                        strFileName = value.ToString();
                    }
                }
            }

            return strFileName;
        }

        public static void SetSoundEventDefault(SoundEvent e)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(msc_strLocSounds))
            {
                if (key != null)
                {
                    key.SetValue(e.ToString(), "default", RegistryValueKind.String);
                    OnRegistryDataChanged();
                }
            }
        }

        public static void SetSoundEventFileName(SoundEvent e, string s)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(msc_strLocSounds))
            {
                if (key != null)
                {
                    key.SetValue(e.ToString(), s, RegistryValueKind.String);
                    OnRegistryDataChanged();
                }
            }
        }

        public static bool CallCellDrawFocusRect => GetUserBool("DrawCallCellFocusRect", true);

        public static Color CallCellSelectedColor1 => Color.FromArgb(GetUserInt("CallCellSelectedColor1", -1045));

        public static Color CallCellSelectedColor2 => Color.FromArgb(GetUserInt("CallCellSelectedColor2", -7276));

        public static Color CallCellSelectedColorText =>
            Color.FromArgb(GetUserInt("CallCellSelectedColorText", Color.Black.ToArgb()));

        public static LinearGradientMode CallCellLinearGradientMode
        {
            get
            {
                int nMode = GetUserInt("CallCellLinearGradientMode", (int) LinearGradientMode.Vertical);
                if (nMode < (int) LinearGradientMode.Horizontal || nMode > (int) LinearGradientMode.BackwardDiagonal)
                {
                    nMode = (int) LinearGradientMode.Vertical;
                }

                return (LinearGradientMode) nMode;
            }
        }

        public static int GetFoldersExpanded(string sMailboxName)
        {
            return GetUserInt("VMFoldersExpanded" + sMailboxName, 1);
        }

        public static void SetFoldersExpanded(string sMailboxName, int n)
        {
            SetUserInt("VMFoldersExpanded" + sMailboxName, n);
        }


        public static bool m_closingFlag = false;

        public static byte[] m_key = new byte[0];

        public static byte[] m_Iv = new byte[0];

        internal static string m_strUserPassword = "";

        public static bool ClosingFlag
        {
            get { return m_closingFlag; }
            set { m_closingFlag = value; }
        }

        /// <summary>
        /// For QA testing - lets us bring up the GUI even if CS/IS connection isn't available
        /// </summary>
        public static bool NoCSISConnection
        {
            get { return GetUserBool("NoCSISConnection", false); }
        }

        public static bool NoTAPIConnection
        {
            get { return GetUserBool("NoTAPIConnection", false); }
        }

        public static bool NoIMConnection
        {
            get { return GetUserBool("NoIMConnection", false); }
        }

        public static bool NoEasyRunConnection
        {
            get { return GetUserBool("NoEasyRunConnection", false); }
        }

        public static bool NoVideo
        {
            get { return GetUserBool("NoVideo", false); }
        }

        public static bool NoHistory
        {
            get { return GetUserBool("NoHistory", false); }
        }

        public static bool NoVoiceMail
        {
            get { return GetUserBool("NoVoiceMail", false); }
        }

        public static bool NoContacts
        {
            get { return GetUserBool("NoContacts", false); }
        }

        public static bool NoBuddyList
        {
            get { return GetUserBool("NoBuddyList", false); }
        }

        public static bool NoAgentMon
        {
            get { return GetUserBool("NoAgentMon", false); }
        }

        public static bool NoQueueMon
        {
            get { return GetUserBool("NoQueueMon", false); }
        }

        public static bool NoBCAMon
        {
            get { return GetUserBool("NoBCAMon", false); }
        }

        /// <summary>
        /// For QA testing - determines whether PCM traps any unhandled exceptions or lets them pass to the next layer 
        /// (e.g., so you can use an unmanaged JIT debugger)
        /// </summary>
        public static bool DontHandleUnhandledExceptions
        {
            get { return GetUserBool("DontHandleUnhandledExceptions", false); }
        }

        public static bool UseUnmanagedJITDebugger
        {
            get { return GetUserBool("UseUnmanagedJITDebugger", false); }
        }

        public static bool AlwaysShowCallCellsInMini
        {
            get { return GetUserBool("AlwaysShowCallCellsInMini", false); }
            set { SetUserBool("AlwaysShowCallCellsInMini", value); }
        }

        public static bool ShowQuickDialerGoButton
        {
            get { return GetUserBool("ShowQuickDialerGoButton", true); }
            set { SetUserBool("ShowQuickDialerGoButton", value); }
        }

        public static bool EvroTroButtonTipShown
        {
            get { return GetUserBool("EvroTroButtonTipShown", false); }
            set { SetUserBool("EvroTroButtonTipShown", value); }
        }

        public static int HistFileSize => GetUserInt("HistFileSize", 1000);

        public static bool PCMTopmost
        {
            get { return GetUserBool("PCMTopmost", false); }
            set { SetUserBool("PCMTopmost", value); }
        }

        public static string VidyoLogCategoriesAndLevels
        {
            get { return GetUserString("VidyoLogCategoriesAndLevels", ""); }
            set { SetUserString("VidyoLogCategoriesAndLevels", value); }
        }

        /// <summary>
        /// Location of Divider Line For Quickdialer - used with MinimumSize to Enforce 
        /// a specific height for Quickdialer same as in Quick Set
        /// </summary>
        public static int SplitPositionQD
        {
            get { return GetUserInt("SplitPositionQD", 315); }
            set { SetUserInt("SplitPositionQD", value); }
        }

        public static int SplitPositionMainBar
        {
            get { return GetUserInt("SplitPositionMainBar", 150); }
            set { SetUserInt("SplitPositionMainBar", value); }
        }

        public static int GetSplitPositionProgrammedBar(int nBarIndex)
        {
            return GetUserInt("SplitPositionProgrammedBar:" + nBarIndex, 25);
        }

        public static void SetSplitPositionProgrammedBar(int nBarIndex, int nPos)
        {
            SetUserInt("SplitPositionProgrammedBar:" + nBarIndex, nPos);
        }

        public static string MaxVideoResolution
        {
            get { return GetUserString("MaxVideoResolution", ""); }
            set { SetUserString("MaxVideoResolution", value); }
        }

        public static int MaxVideoFPS
        {
            get { return GetUserInt("MaxVideoFPS", 0); }
            set { SetUserInt("MaxVideoFPS", value); }
        }

        public static bool VideoResolutionAdjusterEnabled
        {
            get { return GetUserBool("VideoResolutionAdjusterEnabled", true); }
            set { SetUserBool("VideoResolutionAdjusterEnabled", value); }
        }
        #region Tabbed Chat Tabs
        public static bool IsTabbedChat
        {
            get { return GetUserBool("TabbedChat", true); }
            set { SetUserBool("TabbedChat", value); }
        }
        #endregion Tabbed Chat Tabs

        #region Contact Management
        public static string ContactImportLocation => GetUserString("ContactImportLocation", "");

        #endregion Contact Management

        #region CallAlert
        /// <summary>
        /// Alert window
        /// </summary>
        public static bool QueueAlertEnabled
        {
            get { return GetUserBool("QueueAlertEnabled", false); }
            set { SetUserBool("QueueAlertEnabled", value); }
        }
        /// <summary>
        /// minutes
        /// </summary>
        public static int QueueAlertDispTime
        {
            get { return GetUserInt("QueueAlertDispTime", 3); }
            set { SetUserInt("QueueAlertDispTime", value); }
        }

        private static bool? _isAutoHideEnabled;
        
        public static bool IsAutoHideEnabled
        {
            get
            {
                if (_isAutoHideEnabled != null)
                {
                    return _isAutoHideEnabled.Value;
                }

                // Handle a previous version of the Elderix client.
                if (!IsUserKeyExist("AutoHideEnabled") && IsUserKeyExist("AutoHideDelay"))
                {
                    _isAutoHideEnabled = (AutoHideDelay > 0);
                }
                else
                {
                    _isAutoHideEnabled = GetUserBool("AutoHideEnabled", false);
                }
                return _isAutoHideEnabled.Value;
            }
            set
            {
                SetUserBool("AutoHideEnabled", value);
                _isAutoHideEnabled = value;
            }
        }

        /// <summary>
        /// Automatically hide this form after a period of time.
        /// </summary>
        public static int AutoHideDelay
        {
            get { return GetUserInt("AutoHideDelay", 0); }
            set { SetUserInt("AutoHideDelay", value); }
        }
        #endregion

        public static bool IsQuickDialerFocusEnabled
        {
            get { return GetUserBool("QuickDialerFocusEnabled", true); }
            set { SetUserBool("QuickDialerFocusEnabled", value); }
        }


        #region Obsolete Keys

        public static int MachineAutoCHMFormVersion => GetIntFromKey(MachineKeyName, "AutoCHM.oft.Version", (int) VersionOfAutoCHM_OFT.Unknown);

        public static int UserAutoCHMFormVersion
        {
            get { return GetUserInt("AutoCHM.oft.Version", 0); }
            set { SetUserInt("AutoCHM.oft.Version", value); }
        }

        public static int OutlookCallHandling
        {
            get { return GetUserInt("Outlook Call Handling", 0); }
            set { SetUserInt("Outlook Call Handling", value); }
        }

        public static bool OutlookCalendarAdminEnabled
        {
            get { return GetUserBool("OutlookCalendarAdminEnabled", true); }
            set { SetUserBool("OutlookCalendarAdminEnabled", value); }
        }

        public static bool DoVoiceMailIntegrationInstallation => GetUserInt("Outlook Voice Mail", 0) == 1;

        public static void DeleteObsoleteVoiceMailKey()
        {
            DeleteUserValue("Outlook Voice Mail");
        }
        #endregion

        /// <summary>
        /// NOT IMPLEMENTED NOT USED, but here for compatibility reasons for ECC3.2
        /// </summary>
        public static string ECCVersion => GetUserString("ECCVersion", null);

        /// <summary>
        /// Turn off all Telephony Presence display on Quick Dialer GUI,
        /// Telephony Presence Settings Popup Menu item will also disappear,
        /// and all Presence related popup menu items will also disappear.
        /// </summary>
        public static bool NoTelephonyPresenceInQuickDialerCheckPCMCfgAllowQDTelephonyPresenceInstead
        {
            get { return GetUserBool("NoTelephonyPresenceInQuickDialer", false); }
            set { SetUserBool("NoTelephonyPresenceInQuickDialer", value); }
        }

        public static string UCBServer
        {
            get => GetUserString("UCBServer", string.Empty);
            set => SetUserString("UCBServer", value);
        }

        public static string PrimaryHQServer
        {
            get => GetUserString(msc_strPrimaryHQServer, string.Empty);
            set => SetUserString(msc_strPrimaryHQServer, value);
        }

        public static string BackupHQServer
        {
            get => GetUserString(msc_strBackupHQServer, string.Empty);
            set => SetUserString(msc_strBackupHQServer, value);
        }

        public static bool AllowIV => GetUserInt("AllowIV", 0) == 1;

        public static bool ContactUploadAllowed
        {
            get => GetBoolFromKey(msc_strContacts, "ContactUpload", true);
            set
            {
                Registry.SetValue(msc_strContacts, "ContactUpload", value, RegistryValueKind.DWord);
            }
        }

        public static int ContactUploadLimit
        {
            get => GetIntFromKey(msc_strContacts, "ContactUploadLimit", 0);
            set
            {
                Registry.SetValue(msc_strContacts, "ContactUploadLimit", value, RegistryValueKind.DWord);
            }
        }

        public static void SaveContactsUploadExclusions(Dictionary<string, int> exclusions)
        {
            string[] array = new string[exclusions.Count];
            int i = 0;
            foreach (string s in exclusions.Keys)
            {
                array[i] = s;
                i++;
            }
            Registry.SetValue(msc_strContacts, "Exclusions", array);
        }


        public static Dictionary<string, int> GetContactsImportInclusions()
        {
            Dictionary<string, int> Inclusions = new Dictionary<string, int>();

            string[] Keys = Registry.GetValue(msc_strContacts, "ImportExclusions", null) as string[];
            if (Keys != null)
            {
                foreach (string Key in Keys)
                {
                    try
                    {
                        Inclusions.Add(Key, 0);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return Inclusions;
        }

        public static void SaveContactsImportInclusions(Dictionary<string, int> exclusions)
        {
            string[] array = new string[exclusions.Count];
            int i = 0;
            foreach (string s in exclusions.Keys)
            {
                array[i] = s;
                i++;
            }
            Registry.SetValue(msc_strContacts, "ImportExclusions", array);
        }

        public static Dictionary<string, int> GetPartiallyUploadedSources()
        {
            Dictionary<string, int> Sources = new Dictionary<string, int>();

            string[] Keys = Registry.GetValue(msc_strContacts, "PartialSources", null) as string[];
            if (Keys != null)
            {
                foreach (string Key in Keys)
                {
                    try
                    {
                        Sources.Add(Key, 0);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return Sources;
        }

        public static void SavePartiallyUploadedSources(Dictionary<string, int> sources)
        {
            string[] array = new string[sources.Count];
            int i = 0;
            foreach (string s in sources.Keys)
            {
                array[i] = s;
                i++;
            }
            Registry.SetValue(msc_strContacts, "PartialSources", array);
        }


        public static bool HistoryOfflineOnly
        {
            get { return GetUserBool("OfflineHistory", false); }
            set { SetUserBool("OfflineHistory", value); }
        }

        public static bool IsContactImportEnabled => !GetUserBool("disableOutlookContactSync", false);

        public static bool HideCallCellButtons => GetUserBool("HideCallCellButtons", false);

        // Allows us to hide 'Create Contact' and 'Relink Contact' tools from Elderix Contacts TabbedForm
        public static bool HideContactTools => GetUserBool("HideContactTools", false);

        public static int ContactsSmallIconColumnWidth => GetUserInt("ContactsSmallIconColumnWidth", 0);

        public static int ContactsLargeIconColumnWidth
        {
            get
            {
                var column = GetUserInt("ContactsLargeIconColumnWidth", 32);
                if ((column < 1) || (column > 256))
                {
                    ShoreTrace.TraceLn(
                        $"Column width {column} for large icon view is out of range (1-256). Defaulting to 32.");
                    column = 32;
                }
                return column;
            }
        }

        public static bool UseSmallCallCell => GetUserBool("UseSmallCallCell", false);

        public static int BuddyListDockedWidth
        {
            get { return GetUserInt("BuddyListDockedWidth", 369); }
            set { SetUserInt("BuddyListDockedWidth", value); }
        }

        ///<summary>
        ///Get the Current setting for Buddy List Window, either Normal,Docked to Left, or Docked to Right.  
        /// The Set is used by the BuddyList routines exclusively.
        /// </summary>
        /// <returns>Returns one of three (0: normal, 1: left, 2: right, -1: undefined ) </returns>
        public static readonly BuddyListDock BuddyListDockingOnce = BuddyListDocking;

        public static BuddyListDock BuddyListDocking
        {
            get
            {
                switch (GetUserInt("BuddyListDocking", (int) BuddyListDock.Undefined))
                {
                    case (int) BuddyListDock.Undefined:
                        return BuddyListDock.Undefined;
                    case (int) BuddyListDock.Left:
                        return BuddyListDock.Left;
                    case (int) BuddyListDock.Right:
                        return BuddyListDock.Right;
                    default:
                        return BuddyListDock.Normal;
                }
            }
            set { SetUserInt("BuddyListDocking", (int) value); }
        }

        public static CallAlertOptions OptionsToCloseAlert
        {
            get
            {
                int value = GetUserInt("OptionsToCloseAlert", (int) CallAlertOptions.FadeToClose);
                if (value == (int) CallAlertOptions.Close)
                    return CallAlertOptions.Close;
                else return CallAlertOptions.FadeToClose;
            }
            set { SetUserInt("OptionsToCloseAlert", (int) value); }
        }
        public static string CachedUserDN4ProfSvcs
        {
            get { return GetUserString("LastLoggedOnExtn4ProfSvcs", ""); }
            set
            {
                if (value == null)
                    DeleteUserValue("LastLoggedOnExtn4ProfSvcs");
                else
                    SetUserString("LastLoggedOnExtn4ProfSvcs", value);
            }
        }

        public static bool CurrentOutlookIs64Bit
        {
            get => GetUserBool("Is64BitOutlook", false);
            set => SetUserBool("Is64BitOutlook", value);
        }

        public static bool IsUCBHttps => GetUserBool("IsUCBHttps", true);

        #region Layouts

        /// <summary>
        /// Get the layout of a component
        /// This access the specific location of the master tab persistance
        /// </summary>
        /// <param name="sControlName"></param>
        /// <param name="sGroupName"></param>
        public static void SaveMasterRowLayout(string /*in*/ sControlName, string /*in*/sGroupName,
            bool /*in*/bExpanded)
        {
            Registry.SetValue(Registry.CurrentUser + "\\" + getLayoutRegistryLocation(sControlName), sGroupName,
                bExpanded, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Get the layout of a component
        /// This access the specific location of the master tab persistance
        /// </summary>
        /// <param name="sControlName"></param>
        /// <param name="sGroupName"></param>
        public static bool GetMasterRowLayout(string /*in*/ sControlName, string /*in*/sGroupName)
        {
            bool bRetVal = true;

            object oRetVal = Registry.GetValue(Registry.CurrentUser + "\\" +
                                               getLayoutRegistryLocation(sControlName), sGroupName, bRetVal);

            if (oRetVal is Int32)
            {
                bRetVal = (int) (oRetVal) != 0;
            }

            return bRetVal;
        }
        #endregion

        public static int EdgeOnRestore
        {
            get { return GetUserInt("EdgeOnRestore", 4); }
            set { SetUserInt("EdgeOnRestore", value); }
        }

        /// <summary>
        /// Checks to see if user has a version of PCM prior to the Quick Set architecture. 
        /// This would mean that Button/Programmable data would have to be migrated to the newer database
        /// </summary>
        /// <returns>
        /// True if there is a pre-Quick Set version of the PCM client and the Quick Wizard was NEVER run
        /// for this user.
        /// False if this is a fresh install or a user has started running the new client
        /// </returns>
        public static bool DoQBUpgradeWizard()
        {
            bool bCheckForUpgrade;

            bCheckForUpgrade = !GetUserBool("QBUpgradeWizardDone", false);

            if (bCheckForUpgrade)
            {
                using (RegistryKey userKey = Registry.CurrentUser.OpenSubKey(msc_strLoc, false))
                {
                    if (userKey != null && userKey.GetValue("StartupApps") != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Marks the upgrade wizard as done for this user.
        /// </summary>
        public static void SetQBUpgradeWizardDone()
        {
            SetUserBool("QBUpgradeWizardDone", true);
        }

        public static void SetClassicDefaults()
        {
            ShowEmptyCallCells = true;
            UseGuidedTransferConference = false;
            UseExternalBrowser = true;
            AlwaysRequestVideo = false;
            AlwaysAcceptVideo = false;
            NeverAcceptVideo = false;
            AlwaysAskVideo = true;
        }

        public static void SetModernDefaults()
        {
            ShowEmptyCallCells = false;
            UseGuidedTransferConference = true;
            UseExternalBrowser = true;
            AlwaysRequestVideo = true;
            AlwaysAcceptVideo = false;
            NeverAcceptVideo = false;
            AlwaysAskVideo = true;
        }

        /// <summary>
        /// Take Performance measurements of Elderix Events. This adds events to the tracelog output.
        /// </summary>
        public static bool LogCSPerformance
        {
            get { return GetUserBool("LogCSPerformance", true); }
            set { SetUserBool("LogCSPerformance", value); }
        }

        /// <summary>
        /// Only show Elderix events that take longer than this number of milliseconds.
        /// </summary>
        public static int LogCSPerformanceThreshold
        {
            get { return GetUserInt("LogCSPerformanceThreshold", 250); }
            set { SetUserInt("LogCSPerformanceThreshold", value); }
        }
    }

    #endregion
}
