/*
 * Compares server version strings with the running assembly version to decide whether an update is
 * needed. Each version has four dotted numeric fields compared left to right. UpdateRequired means
 * the minimum version is above the current one, and UpdateOptional means the latest version is.
 * Failures log and return false, and an early return leaves both flags at their earlier values.
 */
using System;
using System.Linq;
using ScreenshotCaptureWithMouse;

namespace ScreenshotCaptureWithMouse.UCB
{
    public class UCBUpdater
    {
        public bool UpdateRequired = false;
        public bool UpdateOptional = false;

        public bool CheckVersion(String mnhVersion, String mnhMinVersion, String assemblyVersion)
        {
            try
            {
                if (mnhVersion == null || mnhMinVersion == null)
                {
                    return false;
                }
                UpdateRequired = IsFirstGreaterSecond(GetVersionArray(mnhMinVersion), GetVersionArray(assemblyVersion));
                UpdateOptional = IsFirstGreaterSecond(GetVersionArray(mnhVersion), GetVersionArray(assemblyVersion));
                return (UpdateRequired | UpdateOptional);
               
            }
            catch (Exception e)
            {
                Log.WriteLine(e.ToString()); 
                return false;
            }

        }

        private bool IsFirstGreaterSecond(int[] first, int[] second)
        {
            if (first.Count() != 4 || second.Count() != 4) return false;
            for (int i = 0; i < 4; i++)
            {
                if (first[i] > second[i]) return true;
                if (first[i] < second[i]) return false;
            }
            return false;
        }

        private int[] GetVersionArray(string version)
        {
            int[] versionArray = new int[4]{0,0,0,0};
            string[] versionString = version.Split('.');
            if (versionString.Count() != 4) return versionArray;
            for (int i = 0; i < versionString.Count(); i++)
            {
                versionArray[i] = Int32.Parse(versionString[i]);
            }
            return versionArray;
        }
        
    }
}
