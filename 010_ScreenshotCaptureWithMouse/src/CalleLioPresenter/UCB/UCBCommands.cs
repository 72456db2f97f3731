using System;
using System.Collections.Generic;
using NetworkInterface;
using ScreenshotCaptureWithMouse.UCB;

namespace CalleLioPresenter.UCB
{
    /// <summary>
    /// What the launch string and the sharing server tell the presenter. The launch string
    /// names the server and the sharing:
    /// stpresent2://host[:port]/?userid=ID[&amp;sharingtype=desktop|window|rect][&amp;--client=endo&amp;lang=LL]
    /// (the desktop when no type is given; --client=endo when the EvroTro client started it).
    /// The server's sharing info gives the session the frames belong to and the milliseconds
    /// between frames; its version info gives the versions that make an upgrade optional or
    /// required and the installer's address.
    /// </summary>
    public static class UCBCommands
    {
        public enum SharingType
        {
            desktop,
            window,
            rect
        }

        public static SharingType sharingType = SharingType.desktop;
        public static bool IsEndo = false;
        public static string serverURL;
        public static string userId;
        public static string sessionId;
        public static int frameInterval = 1000;
        public static string winPresenterInstallerURL;
        public static UCBUpdater ucbUpdater = new UCBUpdater();

        public static void HandleLanchString(string launchString)
        {
            Uri uri = new Uri(launchString);
            Dictionary<string, string> values = ParseValues(uri.Query.TrimStart('?'));
            string value;

            serverURL = "http://" + uri.Authority + "/";
            userId = values["userid"];
            sharingType = values.TryGetValue("sharingtype", out value) ? (SharingType)Enum.Parse(typeof(SharingType), value) : SharingType.desktop;
            IsEndo = values.TryGetValue("--client", out value) && value == "endo";
        }

        public static void GetVersionUpdateInfo(string assemblyVersion)
        {
            Dictionary<string, string> info = new HTTPRequestManager().GetVersionInfo();
            string version;
            string minVersion;
            info.TryGetValue("mnhVersion", out version);
            info.TryGetValue("mnhMinVersion", out minVersion);
            info.TryGetValue("winPresenterInstallerURL", out winPresenterInstallerURL);

            ucbUpdater = new UCBUpdater();
            ucbUpdater.CheckVersion(version, minVersion, assemblyVersion);
        }

        /// <summary>
        /// Name=value pairs joined by '&amp;', with escaped values, as the launch string and the
        /// server's answers carry them.
        /// </summary>
        public static Dictionary<string, string> ParseValues(string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals < 0)
                {
                    values[pair] = "";
                }
                else
                {
                    values[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
            }
            return values;
        }
    }
}
