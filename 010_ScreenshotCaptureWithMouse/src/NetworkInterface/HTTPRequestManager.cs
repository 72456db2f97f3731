using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using CalleLioPresenter.UCB;
using ScreenshotCaptureWithMouse;
using ScreenshotCaptureWithMouse.UCB;

namespace NetworkInterface
{
    /// <summary>
    /// The presenter's requests to the sharing server that the launch string names
    /// (UCBCommands.serverURL): its sharing info, the started event, its version info and the
    /// frames. The server answers name=value pairs joined by '&amp;', or ERROR&amp;code=... when it
    /// refuses, which is thrown as the UCBFrameResponse's exception (a frame's answer is given
    /// back for the frame thread to judge).
    /// </summary>
    public class HTTPRequestManager
    {
        private const int TimeoutMilliseconds = 10000;

        public void GetSharingInfo()
        {
            Dictionary<string, string> info = Answer(Request("GET", "presenter/sharinginfo", "userid=" + Uri.EscapeDataString(UCBCommands.userId), null, null));
            UCBCommands.sessionId = info["sessionid"];
            UCBCommands.frameInterval = int.Parse(info["interval"]);
        }

        public void PostPresenterStartedEvent()
        {
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            byte[] body = Encoding.UTF8.GetBytes("event=started&version=" + Uri.EscapeDataString(version));
            Answer(Request("POST", "presenter/event", SessionQuery(), body, "application/x-www-form-urlencoded"));
        }

        public Dictionary<string, string> GetVersionInfo()
        {
            return Answer(Request("GET", "presenter/version", SessionQuery(), null, null));
        }

        public string SendFrame(UCBPacketHeader header, byte[] frame)
        {
            return Request("POST", "presenter/frame", SessionQuery() + "&" + header.ToQueryString(), frame, "image/jpeg");
        }

        /// <summary>
        /// The text to show for a failed request; it is logged as well.
        /// </summary>
        public static string HandleWebException(WebException e)
        {
            string message = e.Response == null ? e.Message + " (" + e.Status + ")" : e.Message;
            Log.WriteLine("ERROR: " + message);
            return message;
        }

        private static string SessionQuery()
        {
            return "sessionid=" + Uri.EscapeDataString(UCBCommands.sessionId) + "&userid=" + Uri.EscapeDataString(UCBCommands.userId);
        }

        private static string Request(string method, string path, string query, byte[] body, string contentType)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(UCBCommands.serverURL + path + "?" + query);
            request.Method = method;
            request.Timeout = TimeoutMilliseconds;
            if (body != null)
            {
                request.ContentType = contentType;
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static Dictionary<string, string> Answer(string response)
        {
            UCBFrameResponse answer = new UCBFrameResponse(response);
            if (answer.IsError)
            {
                throw answer.exception;
            }
            return UCBCommands.ParseValues(response);
        }
    }
}
