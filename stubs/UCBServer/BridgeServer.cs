// Stand-in for the conference bridge, a server that can't be had here: it listens on this machine (port
// and web address from its data file) and takes the JSON posts that 018's CollabBridgeSession sends to
// /teleconf/pcm_access.php. A "login" carries the user's CAS ticket (base-64 JSON whose payload names the
// user and its expiry): a live ticket of the user logging in opens a session, whose cookie the other
// messages carry. The sessions' users create ("request-conf"), update ("update-conf") and release
// ("release-conf") conferences with a leader and a participant access code, and ask for the bridge's
// information ("get-bridge-info"). Each answer is one line of JSON whose "response" is 0 or the bridge's
// error code: -100 not logged in, -102 authentication failed, -107 meeting not found, -116 access code
// unavailable, -117 meeting in the past, -119 too many meetings.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UCBServer
{
    public sealed class BridgeServer : IDisposable
    {
        private readonly object m_sync = new object();
        private readonly JArray m_logins = new JArray();
        private readonly HttpListener m_listener = new HttpListener();
        private readonly JObject m_data;
        private readonly JObject m_sessions = new JObject();
        private readonly JObject m_meetings = new JObject();
        private readonly Random m_random = new Random();
        private int m_nLastMeeting;

        public BridgeServer(string sData)
        {
            m_data = JObject.Parse(sData);
            m_listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://localhost:{0}/teleconf/", Port));
        }

        public int Port => (int?)m_data["port"] ?? 8090;

        /// <summary>
        /// The conferences held, by meeting id: "owner", the codes, the URLs and what the client sent.
        /// </summary>
        public JObject Meetings
        {
            get
            {
                lock (m_sync)
                {
                    return (JObject)m_meetings.DeepClone();
                }
            }
        }

        /// <summary>
        /// The users the bridge has logged in, in order (the last login's "browser-ip" with each).
        /// </summary>
        public JArray Logins
        {
            get
            {
                lock (m_sync)
                {
                    return (JArray)m_logins.DeepClone();
                }
            }
        }

        /// <summary>
        /// The most meetings one user may hold.
        /// </summary>
        public int MaxMeetingsPerUser
        {
            get => (int?)m_data["maxMeetingsPerUser"] ?? 20;
            set => m_data["maxMeetingsPerUser"] = value;
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "Conference bridge stand-in" }.Start();
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        private void Listen()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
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
            JObject reply;
            int nStatus = 200;
            try
            {
                string sBody;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    sBody = reader.ReadToEnd();
                }
                if (context.Request.Url.AbsolutePath != "/teleconf/pcm_access.php")
                {
                    nStatus = 404;
                    reply = new JObject { ["response"] = -1 };
                }
                else
                {
                    reply = Answer(JObject.Parse(sBody), SessionOf(context.Request), context.Response);
                }
            }
            catch (JsonException x)
            {
                nStatus = 400;
                reply = new JObject { ["response"] = -1, ["error"] = x.Message };
            }

            byte[] abReply = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None) + "\n");
            context.Response.StatusCode = nStatus;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = abReply.Length;
            context.Response.OutputStream.Write(abReply, 0, abReply.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The session the request's cookie names; null if none.
        /// </summary>
        private JObject SessionOf(HttpListenerRequest request)
        {
            string sCookie = request.Headers["Cookie"];
            if (string.IsNullOrEmpty(sCookie))
            {
                return null;
            }
            string sId = sCookie.Split(';')[0].Trim();
            sId = sId.StartsWith("UCBSESSID=", StringComparison.Ordinal) ? sId.Substring("UCBSESSID=".Length) : sId;
            lock (m_sync)
            {
                return m_sessions[sId] as JObject;
            }
        }

        private static JObject Code(int nCode)
        {
            return new JObject { ["response"] = nCode };
        }

        private JObject Answer(JObject request, JObject session, HttpListenerResponse response)
        {
            string sMessage = (string)request["message"];
            if (sMessage == "login")
            {
                return Login(request, response);
            }
            if (session == null)
            {
                return Code(-100);
            }
            lock (m_sync)
            {
                switch (sMessage)
                {
                    case "get-bridge-info":
                        JObject info = (JObject)m_data["bridgeInfo"].DeepClone();
                        info["response"] = 0;
                        return info;
                    case "request-conf":
                        return Create(request, (string)session["user"]);
                    case "update-conf":
                        return Update(request, (string)session["user"]);
                    case "release-conf":
                        JObject meeting = MeetingOf(request, (string)session["user"]);
                        if (meeting == null)
                        {
                            return Code(-107);
                        }
                        m_meetings.Remove((string)request["mtg-id"]);
                        return Code(0);
                    case "logout":
                        m_sessions.Remove((string)session["id"]);
                        return Code(0);
                    default:
                        return Code(-1);
                }
            }
        }

        /// <summary>
        /// Opens a session for the user whose live CAS ticket the request carries.
        /// </summary>
        private JObject Login(JObject request, HttpListenerResponse response)
        {
            string sUser = (string)request["user-id"] ?? string.Empty;
            JObject payload;
            try
            {
                JObject ticket = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)request["ticket"] ?? string.Empty)));
                payload = (JObject)ticket["payload"];
            }
            catch (Exception)
            {
                return Code(-102);
            }
            long nExpiry;
            if (payload == null || !string.Equals((string)payload["identity"]?["username"], sUser, StringComparison.OrdinalIgnoreCase)
                || !long.TryParse((string)payload["expiry"], out nExpiry) || nExpiry <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return Code(-102);
            }

            string sId = Guid.NewGuid().ToString("N");
            lock (m_sync)
            {
                m_sessions[sId] = new JObject { ["id"] = sId, ["user"] = sUser.ToLowerInvariant() };
                m_logins.Add(new JObject { ["user-id"] = sUser, ["user-name"] = request["user-name"], ["browser-ip"] = request["browser-ip"] });
            }
            response.Headers.Add("Set-Cookie", "UCBSESSID=" + sId + "; path=/");
            return new JObject { ["response"] = 0, ["session-id"] = sId };
        }

        private JObject MeetingOf(JObject request, string sUser)
        {
            JObject meeting = m_meetings[(string)request["mtg-id"] ?? string.Empty] as JObject;
            return meeting != null && (string)meeting["owner"] == sUser ? meeting : null;
        }

        private JObject Create(JObject request, string sUser)
        {
            int nHeld = 0;
            foreach (JProperty meeting in m_meetings.Properties())
            {
                if ((string)meeting.Value["owner"] == sUser)
                {
                    nHeld++;
                }
            }
            if (nHeld >= MaxMeetingsPerUser)
            {
                return Code(-119);
            }
            if (IsPast(request))
            {
                return Code(-117);
            }

            string sId = "m" + (++m_nLastMeeting).ToString(CultureInfo.InvariantCulture);
            JObject created = new JObject { ["owner"] = sUser, ["leader-code"] = NewCode() };
            m_meetings[sId] = created;
            created["participant-code"] = NewCode();
            Apply(created, request, sId);

            JObject reply = Code(0);
            reply["mtg-id"] = sId;
            foreach (string sName in new[] { "leader-code", "leader-url", "participant-code", "participant-url" })
            {
                reply[sName] = created[sName];
            }
            reply["local-dial-in"] = m_data["bridgeInfo"]["global-external-number"];
            return reply;
        }

        private JObject Update(JObject request, string sUser)
        {
            JObject meeting = MeetingOf(request, sUser);
            if (meeting == null)
            {
                return Code(-107);
            }
            if (IsPast(request))
            {
                return Code(-117);
            }
            foreach (string sName in new[] { "leader-code", "participant-code" })
            {
                string sCode = (string)request[sName];
                if (string.IsNullOrEmpty(sCode) || sCode == (string)meeting[sName])
                {
                    continue;
                }
                if (!IsValidCode(sCode) || IsCodeUsed(sCode))
                {
                    return Code(-116);
                }
                meeting[sName] = sCode;
            }
            Apply(meeting, request, (string)request["mtg-id"]);

            JObject reply = Code(0);
            reply["leader-url"] = meeting["leader-url"];
            reply["participant-url"] = meeting["participant-url"];
            return reply;
        }

        /// <summary>
        /// Keeps what the client sent of the meeting, and its join addresses.
        /// </summary>
        private void Apply(JObject meeting, JObject request, string sId)
        {
            foreach (JProperty property in request.Properties())
            {
                if (property.Name != "message" && property.Name != "leader-code" && property.Name != "participant-code")
                {
                    meeting[property.Name] = property.Value.DeepClone();
                }
            }
            string sWeb = (string)m_data["webUrl"];
            meeting["leader-url"] = sWeb + "/" + sId + "/host";
            meeting["participant-url"] = sWeb + "/" + sId + "/join";
        }

        private static bool IsPast(JObject request)
        {
            long nEnd = (long?)request["end-time"] ?? 0;
            return nEnd > 0 && nEnd < DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private bool IsValidCode(string sCode)
        {
            JToken info = m_data["bridgeInfo"];
            int nPrefix = (int?)info["cluster-prefix-length"] ?? 0;
            foreach (char c in sCode)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return sCode.Length >= ((int?)info["min-access-code-length"] ?? 4) + nPrefix && sCode.Length <= ((int?)info["max-access-code-length"] ?? 7) + nPrefix;
        }

        private bool IsCodeUsed(string sCode)
        {
            foreach (JProperty meeting in m_meetings.Properties())
            {
                if ((string)meeting.Value["leader-code"] == sCode || (string)meeting.Value["participant-code"] == sCode)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A new access code of the longest length, used by no meeting.
        /// </summary>
        private string NewCode()
        {
            int nLength = ((int?)m_data["bridgeInfo"]["max-access-code-length"] ?? 7) + ((int?)m_data["bridgeInfo"]["cluster-prefix-length"] ?? 0);
            string sCode;
            do
            {
                StringBuilder code = new StringBuilder();
                code.Append((char)('1' + m_random.Next(9)));
                while (code.Length < nLength)
                {
                    code.Append((char)('0' + m_random.Next(10)));
                }
                sCode = code.ToString();
            }
            while (IsCodeUsed(sCode));
            return sCode;
        }
    }
}
