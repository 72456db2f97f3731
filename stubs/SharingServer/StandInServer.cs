// Stand-in for the sharing server that the presenter (010) shares the screen with, which can't be
// had here: it listens on this machine and answers what the presenter sends, from the data it is
// started with.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace SharingServer
{
    /// <summary>
    /// Answers the presenter with name=value pairs joined by '&amp;', or ERROR&amp;code=... :
    /// GET presenter/sharinginfo?userid= opens a session for one of the data's "users" and gives it
    /// with the data's "interval" (code 600 for anyone else); POST presenter/event and
    /// GET presenter/version take the session (code 400 without one) and record the event or give
    /// the data's mnhVersion, mnhMinVersion and winPresenterInstallerURL; POST presenter/frame takes
    /// a session's frame (a JPEG with its header in the query), counts it and keeps it in the frame file;
    /// GET at winPresenterInstallerURL gives the installer file.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> data = new Dictionary<string, string>();
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly List<string> events = new List<string>();
        private readonly string frameFile;
        private readonly object sync = new object();
        private int frameCount;
        private NameValueCollection lastFrameHeader;

        public StandInServer(string dataText, int port, string frameFile)
        {
            foreach (string line in dataText.Split('\n'))
            {
                string text = line.Trim();
                int equals = text.IndexOf('=');
                if (text.Length > 0 && !text.StartsWith("#") && equals > 0)
                {
                    data[text.Substring(0, equals)] = text.Substring(equals + 1);
                }
            }
            this.frameFile = frameFile;
            listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        /// <summary>
        /// Where each request is told; nowhere when null.
        /// </summary>
        public Action<string> Log;

        public int FrameCount
        {
            get { lock (sync) { return frameCount; } }
        }

        /// <summary>
        /// The query of the last frame received: its session, user, number, place, size and time.
        /// </summary>
        public NameValueCollection LastFrameHeader
        {
            get { lock (sync) { return lastFrameHeader; } }
        }

        public string[] Events
        {
            get { lock (sync) { return events.ToArray(); } }
        }

        /// <summary>
        /// Ends every session, as the conference's end does: their later requests are refused.
        /// </summary>
        public void EndSessions()
        {
            lock (sync)
            {
                sessions.Clear();
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "Sharing stand-in" }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(o => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            byte[] body;
            using (MemoryStream stream = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(stream);
                body = stream.ToArray();
            }

            int status = 200;
            string answer;
            lock (sync)
            {
                answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, body, ref status);
            }
            if (Log != null)
            {
                Log(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status + " " + answer);
            }

            byte[] reply = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain";
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        private string Answer(string path, NameValueCollection query, byte[] body, ref int status)
        {
            string userId = query["userid"] ?? "";
            if (path == new Uri(data["winPresenterInstallerURL"]).AbsolutePath)
            {
                // The installer of the newest presenter: a stand-in's file, which no installer takes for real.
                return "Stand-in installer of the presenter " + data["mnhVersion"];
            }
            if (path == "/presenter/sharinginfo")
            {
                if (Array.IndexOf(data["users"].Split(','), userId) < 0)
                {
                    return "ERROR&code=600";
                }
                string sessionId = Guid.NewGuid().ToString("N");
                sessions[sessionId] = userId;
                return "sessionid=" + sessionId + "&interval=" + data["interval"];
            }

            string sessionUser;
            if (!sessions.TryGetValue(query["sessionid"] ?? "", out sessionUser) || sessionUser != userId)
            {
                return "ERROR&code=400";
            }
            switch (path)
            {
                case "/presenter/event":
                    events.Add(userId + ": " + Encoding.UTF8.GetString(body));
                    return "OK";
                case "/presenter/version":
                    return "mnhVersion=" + Uri.EscapeDataString(data["mnhVersion"]) + "&mnhMinVersion=" + Uri.EscapeDataString(data["mnhMinVersion"])
                        + "&winPresenterInstallerURL=" + Uri.EscapeDataString(data["winPresenterInstallerURL"]);
                case "/presenter/frame":
                    File.WriteAllBytes(frameFile, body);
                    frameCount++;
                    lastFrameHeader = query;
                    return "OK";
                default:
                    status = 404;
                    return "ERROR&code=300";
            }
        }
    }
}
