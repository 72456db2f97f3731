/*
 * Logs the runtime version, the application's file version and the OS version. It also downloads
 * an installer to the temp folder and starts msiexec on it. AppAssemblyVersion stays empty until
 * GetInfo has run, because only GetAppAssemblyVersion assigns it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace ScreenshotCaptureWithMouse.utils
{
    public class OSInfo
    {
        public string AppAssemblyVersion = "";

        private string GetAppAssemblyVersion()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(a.Location);
            return AppAssemblyVersion = fv.FileVersion;

        }

        public void GetInfo()
        {
            Log.WriteLine(String.Format(".Net framework: {0}", System.Environment.Version.ToString()));
            Log.WriteLine("Application Version: " + GetAppAssemblyVersion());
            Log.WriteLine(String.Format("OS: {0}", System.Environment.OSVersion.ToString()));
           
        }


        /// <summary>
        /// The local name comes from the URL path. For example, ".../files/setup.msi?x=1" has
        /// LocalPath "/files/setup.msi", which saves "setup.msi" in the temp folder. The download
        /// blocks and its exceptions reach the caller. msiexec is started without waiting for it.
        /// </summary>
        public void RunPresenterMSI(String downloadURL)
        {
            String localFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(downloadURL).LocalPath));
            using (WebClient Client = new WebClient())
            {
                Client.DownloadFile(downloadURL, localFile);
            }

            Log.WriteLine(String.Format("Downloaded to {0} from {1}",localFile,downloadURL));
            Process pprs = new Process();
            pprs.StartInfo.FileName = "msiexec";
            pprs.StartInfo.Arguments = "/i \"" + localFile + "\"";
            pprs.Start();
        }

    }
}
