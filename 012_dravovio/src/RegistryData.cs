namespace dravovio
{
    using Microsoft.Win32;

    class RegistryData
    {
        static readonly string msc_strLoc = @"Software\EvroTro\Client";
        static readonly string msc_strUserKey = Microsoft.Win32.Registry.CurrentUser.ToString() + "\\" + msc_strLoc;


        /*
		 * Private member functions
		 */
        static int GetUserInt(string key, string value, int defaultValue)
        {
            int nRet = defaultValue;

            object obj = Microsoft.Win32.Registry.GetValue(
                Microsoft.Win32.Registry.CurrentUser.ToString() + @"\" + key,
                value, defaultValue);

            if (obj is int)
                nRet = (int)obj;

            return nRet;
        }

        static int GetIntFromKey(string key, string value, int defaultValue)
        {
            int nRet = defaultValue;

            object obj = Microsoft.Win32.Registry.GetValue(key, value, defaultValue);

            if (obj is int)
                nRet = (int)obj;

            return nRet;
        }

        static string GetStringFromKey(string sKey, string sValueName, string sDefValue)
        {
            object obj = Microsoft.Win32.Registry.GetValue(sKey, sValueName, sDefValue);

            if (obj != null)
                return obj.ToString();

            return sDefValue;
        }

        static void SetUserInt(string key, string sValueName, int nValue)
        {
            Microsoft.Win32.Registry.SetValue(
                Microsoft.Win32.Registry.CurrentUser.ToString() + @"\" + key,
                sValueName,
                nValue, Microsoft.Win32.RegistryValueKind.DWord);
        }

        static bool GetBoolFromKey(string sKey, string sValueName, bool bDefValue)
        {
            bool bRet = bDefValue;
            object obj = Microsoft.Win32.Registry.GetValue(sKey, sValueName, bDefValue);

            if (obj is int)
                bRet = ((int)obj != 0);

            return bRet;
        }

        // Get the Registry Value from Default client.
        public static int MaxAttendeePictures
        {
            get
            {
                return GetIntFromKey(msc_strUserKey, "MaxAttendeePictures", 50);
            }
        }

        public static bool DoNotWalkSharedFolders
        {
            get
            {
                return GetBoolFromKey(msc_strUserKey, "DoNotWalkSharedFolders", true);
            }
        }
    }
}
