/*
 * Wraps Registry.GetValue and Registry.SetValue for values under HKEY_CURRENT_USER, plus one read
 * from HKEY_CLASSES_ROOT. The public methods turn an optional relative path into a full key name,
 * defaulting to a fixed client subkey. Reads then go through two private helpers that fall back to
 * the caller's default. RemoveString instead opens the subkey itself with a relative path.
 */
using Microsoft.Win32;

namespace SybeRel
{
	class RegistryData
	{
		static readonly string msc_strLoc = @"Software\EvroTro\Client";
		static readonly string msc_strPresenterLoc = @"stpresent2\shell\open\command";
		
		/// <summary>
		/// Registry.GetValue and SetValue need key names that start with a root hive, so the hive's
		/// ToString, "HKEY_CURRENT_USER", is prefixed.
		/// </summary>
		static readonly string msc_strUserKey = Registry.CurrentUser.ToString() + @"\" + msc_strLoc;
        static readonly string msc_strUserPresenter = Registry.ClassesRoot.ToString() + @"\" + msc_strPresenterLoc;

        public static int GetUserInt(string sValueName, string sPath, int nDefValue)
        {
            if (sPath == null) sPath = msc_strUserKey;
            else sPath = Registry.CurrentUser.ToString() + @"\" + sPath;
            return GetIntFromKey(sPath, sValueName, nDefValue);
        }

        public static string GetUserStringforPresenter(string sValueName, string sDefValue)
        {
            return GetStringFromKey(msc_strUserPresenter, sValueName, sDefValue);
        }

        public static string GetUserString(string sPath, string sValueName, string sDefValue)
		{
			if (sPath == null)
				sPath = msc_strUserKey;
			else
				sPath = Registry.CurrentUser.ToString() + @"\" + sPath;
			return GetStringFromKey(sPath, sValueName, sDefValue);
		}

		static int GetIntFromKey(string sKey, string sValueName, int nDefValue)
		{
			int nRetVal = nDefValue; // assume failure
			object oValue = Registry.GetValue(sKey, sValueName, nDefValue);
			// GetValue returns null when the key is missing and the default when only the value is
			// missing. A value stored as a string such as "5" is not an int, so the default is
			// returned.
			if (oValue is int) // found some data
				nRetVal = (int)oValue;
			return nRetVal;
		}

		static string GetStringFromKey(string sKey, string sValueName, string sDefValue)
		{
			object oValue = Registry.GetValue(sKey, sValueName, sDefValue);
			// Null means the key does not exist. Any other kind is returned as text, e.g. a DWORD
			// 7 becomes "7".
			if (oValue != null)
				return oValue.ToString();
			return sDefValue;
		}

        // =============================================================================
        // Sets a new value into the key
        public static void SetUserInt(string sPath, string sValueName, int nValue)
        {
            if (sPath == null)
                sPath = msc_strUserKey;
            else
                sPath = Registry.CurrentUser.ToString() + @"\" + sPath;

            // Registry.SetValue creates any missing subkeys along the path before writing.
            Registry.SetValue(sPath, sValueName, nValue, RegistryValueKind.DWord);
        }

        public static void SetUserString(string sPath, string sValueName, string sValue)
		{
			if (sPath == null)
				sPath = msc_strUserKey;
			else
				sPath = Registry.CurrentUser.ToString() + @"\" + sPath;

			Registry.SetValue(sPath, sValueName, sValue, RegistryValueKind.String);
		}

		public static void RemoveString(string sPath, string sValueName)
		{
			// Here sPath is relative to HKEY_CURRENT_USER, so the default is the bare subkey
			// without the hive prefix.
			if (sPath == null)
				sPath = msc_strLoc;

			// The key is opened writable because DeleteValue needs it. DeleteValue throws if the
			// value does not exist, and Main prints that exception.
			using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(sPath, true))
			{
				if (rk == null)
				{
					System.Console.WriteLine("subkey not found");
					return;
				}

				rk.DeleteValue(sValueName);
				rk.Close();
			}
		}
	} // END Class RegistryData 
}
