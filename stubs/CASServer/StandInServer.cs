// Stand-in for the CAS server with its authenticator and bootstrap services, which command phones and
// can't be had here: it listens on this machine on the ports the clients use and answers what they send,
// from the data it is started with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace CASServer
{
    /// <summary>
    /// The authenticator issues tickets to the data's users and renews them within each user's
    /// "maxTicketLife" (seconds); the bootstrap service gives the CAS service location to a ticket's holder;
    /// the CAS service logs a ticket's holder in (unless the data marks the user "refuseLogin"), answers each request
    /// from the data's "requests"
    /// ("topic.message": {"response": {...}, "events": [...]}), queues the events a request causes for the
    /// sessions subscribed to their topic, hands them out on GetEvents and ends a session on Logout.
    /// In an event, a string value "$name" is replaced by the request's member of that name.
    /// Topics that need more than a fixed answer have a handler (in the files beside this one) that
    /// works on the data's records and adds its answer's members to the response.
    /// </summary>
    public sealed partial class StandInServer : IDisposable
    {
        public const int AuthPort = 5471;
        public const int BootstrapPort = 5474;

        // The server's codes for a refused login (CASLoginResult): a ticket it doesn't know, a user whose logins the data refuses.
        private const int InvalidCredentials = unchecked((int)0x80000002), AuthenticationFailure = unchecked((int)0x80000004);

        private class Ticket
        {
            public string Id;
            public JsonObject User;
            public long FirstCreated;
            public long Expiry;
        }

        private class Session
        {
            public string Id;
            public JsonObject User;
            public readonly List<JsonArray> Subscriptions = new List<JsonArray>();
            public readonly List<JsonObject> Events = new List<JsonObject>();
        }

        private readonly HttpListener m_listener = new HttpListener();
        private readonly JsonObject m_data;
        private readonly string m_sHost;
        private readonly object m_sync = new object();
        private readonly Dictionary<string, Ticket> m_tickets = new Dictionary<string, Ticket>();
        private readonly Dictionary<string, Session> m_sessions = new Dictionary<string, Session>();
        private int m_nSequence;

        // Handlers by "topic.message": given the session and the request, they return the members
        // to add to the response (or null to answer from the data).
        private readonly Dictionary<string, Func<Session, JsonObject, JsonObject>> m_handlers = new Dictionary<string, Func<Session, JsonObject, JsonObject>>();

        // Handlers of the paths on the CAS port that carry files rather than JSON: they answer the request themselves.
        private readonly Dictionary<string, Action<HttpListenerContext>> m_fileHandlers = new Dictionary<string, Action<HttpListenerContext>>();

        partial void AddContactHandlers();
        partial void AddHistoryHandlers();
        partial void AddVoiceMailHandlers();
        partial void AddCallHandlers();
        partial void AddBuddyHandlers();
        partial void AddSettingsHandlers();
        partial void AddUploadHandlers();

        public StandInServer(string sData, string sHost)
        {
            AddContactHandlers();
            AddHistoryHandlers();
            AddVoiceMailHandlers();
            AddCallHandlers();
            AddBuddyHandlers();
            AddSettingsHandlers();
            AddUploadHandlers();
            m_data = (JsonObject)JsonConvert.Import(sData);
            m_sHost = sHost;
            CASPort = m_data.Contains("casPort") ? ((JsonNumber)m_data["casPort"]).ToInt32() : 5447;
            foreach (int nPort in new[] { AuthPort, BootstrapPort, CASPort })
            {
                m_listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", sHost, nPort));
            }
        }

        public int CASPort { get; }

        public void Start()
        {
            m_listener.Start();
            Thread thread = new Thread(Listen) { IsBackground = true, Name = "CAS stand-in" };
            thread.Start();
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
            Action<HttpListenerContext> fileHandler;
            if (context.Request.Url.Port == CASPort && m_fileHandlers.TryGetValue(context.Request.Url.AbsolutePath, out fileHandler))
            {
                fileHandler(context);
                return;
            }

            string sBody;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                sBody = reader.ReadToEnd();
            }

            int nStatus = 200;
            object reply;
            try
            {
                reply = Answer(context.Request, sBody, ref nStatus);
            }
            catch (Exception x)
            {
                nStatus = 400;
                reply = new JsonObject { { "shortDesc", x.Message } };
            }

            byte[] abReply = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.StatusCode = nStatus;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = abReply.Length;
            context.Response.OutputStream.Write(abReply, 0, abReply.Length);
            context.Response.Close();
        }

        private object Answer(HttpListenerRequest request, string sBody, ref int nStatus)
        {
            int nPort = request.Url.Port;
            string sPath = request.Url.AbsolutePath;
            if (nPort == AuthPort && sPath == "/userauth")
            {
                return Authenticate((JsonObject)JsonConvert.Import(sBody), ref nStatus);
            }
            if (nPort == AuthPort && sPath == "/renew")
            {
                return Renew((JsonObject)JsonConvert.Import(sBody), ref nStatus);
            }
            if (nPort == BootstrapPort && sPath == "/start")
            {
                return Bootstrap((JsonObject)JsonConvert.Import(sBody), ref nStatus);
            }
            if (nPort == CASPort && sPath == "/cas/Login")
            {
                return Login((JsonObject)JsonConvert.Import(sBody), request.RemoteEndPoint.Address.ToString());
            }

            Session session;
            lock (m_sync)
            {
                m_sessions.TryGetValue(request.QueryString["SessionId"] ?? string.Empty, out session);
            }
            if (nPort != CASPort || session == null)
            {
                nStatus = session == null ? 401 : 404;
                return new JsonObject { { "shortDesc", "no such session or resource" } };
            }

            switch (sPath)
            {
                case "/cas/Execute":
                    return Execute(session, JsonConvert.Import(sBody));

                case "/cas/GetEvents":
                    int nTimeout;
                    int.TryParse(request.QueryString["timeout"], out nTimeout);
                    return GetEvents(session, Math.Max(0, nTimeout - 2) * 1000);

                case "/cas/Logout":
                    lock (m_sync)
                    {
                        m_sessions.Remove(session.Id);
                        Monitor.PulseAll(m_sync);
                    }
                    return new JsonObject { { "error", 0 } };

                default:
                    nStatus = 404;
                    return new JsonObject { { "shortDesc", "unknown resource " + sPath } };
            }
        }

        #region Authenticator and bootstrap
        private static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private JsonObject FindUser(string sUserName)
        {
            foreach (JsonObject user in (JsonArray)m_data["users"])
            {
                if (string.Equals(user["username"] as string, sUserName, StringComparison.OrdinalIgnoreCase))
                {
                    return user;
                }
            }
            return null;
        }

        private static long MaxTicketLife(JsonObject user) => user.Contains("maxTicketLife") ? ((JsonNumber)user["maxTicketLife"]).ToInt64() : 259200;

        private object Authenticate(JsonObject joRequest, ref int nStatus)
        {
            JsonObject user = FindUser(joRequest["username"] as string);
            string sPassword = Encoding.UTF8.GetString(Convert.FromBase64String(joRequest["password64"] as string ?? string.Empty));
            if (user == null || sPassword != (string)user["password"])
            {
                nStatus = 401;
                return new JsonObject { { "shortDesc", "wrong user name or password" } };
            }

            Ticket ticket = new Ticket { Id = Guid.NewGuid().ToString("N"), User = user, FirstCreated = Now };
            return Issue(ticket, RequestedExpiry(joRequest));
        }

        private static long RequestedExpiry(JsonObject joRequest)
        {
            long nExpiry;
            return long.TryParse(joRequest["expiry"] as string, out nExpiry) ? nExpiry : 1800;
        }

        /// <summary>
        /// Gives the ticket a life of nSeconds, within its user's maximum from its first issue, and returns it.
        /// </summary>
        private JsonObject Issue(Ticket ticket, long nSeconds)
        {
            long nCreated = Now;
            ticket.Expiry = Math.Min(nCreated + nSeconds, ticket.FirstCreated + MaxTicketLife(ticket.User));
            lock (m_sync)
            {
                m_tickets[ticket.Id] = ticket;
            }

            JsonObject joPayload = new JsonObject
            {
                { "id", ticket.Id },
                { "authUri", string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/userauth", m_sHost, AuthPort) },
                { "identity", new JsonObject { { "username", ticket.User["username"] } } },
                { "created", nCreated.ToString(CultureInfo.InvariantCulture) },
                { "expiry", ticket.Expiry.ToString(CultureInfo.InvariantCulture) },
                { "renewBy", (nCreated + Math.Max(1, (ticket.Expiry - nCreated) * 3 / 4)).ToString(CultureInfo.InvariantCulture) },
            };
            return new JsonObject { { "payload", joPayload } };
        }

        /// <summary>
        /// The live ticket that a request carries, as a base-64 "ticket" or a "ticketJson" object; null if none.
        /// </summary>
        private Ticket TicketOf(JsonObject joRequest)
        {
            JsonObject joTicket = joRequest["ticketJson"] as JsonObject;
            if (joTicket == null && joRequest["ticket"] is string)
            {
                joTicket = JsonConvert.Import(Encoding.UTF8.GetString(Convert.FromBase64String((string)joRequest["ticket"]))) as JsonObject;
            }
            JsonObject joPayload = joTicket == null ? null : joTicket["payload"] as JsonObject;
            Ticket ticket = null;
            lock (m_sync)
            {
                if (joPayload != null && m_tickets.TryGetValue(joPayload["id"] as string ?? string.Empty, out ticket) && ticket.Expiry <= Now)
                {
                    ticket = null;
                }
            }
            return ticket;
        }

        private object Renew(JsonObject joRequest, ref int nStatus)
        {
            Ticket ticket = TicketOf(joRequest);
            if (ticket == null || ticket.FirstCreated + MaxTicketLife(ticket.User) <= Now)
            {
                nStatus = 401;
                return new JsonObject { { "shortDesc", "the ticket can't be renewed" } };
            }
            return Issue(ticket, RequestedExpiry(joRequest));
        }

        private object Bootstrap(JsonObject joRequest, ref int nStatus)
        {
            if (TicketOf(joRequest) == null)
            {
                nStatus = 401;
                return new JsonObject { { "shortDesc", "no valid ticket" } };
            }
            if ((joRequest["svc"] as string) != "cas")
            {
                nStatus = 481;
                return new JsonObject { { "shortDesc", "unknown service" } };
            }
            return new JsonObject
            {
                { "svcLocation", string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/cas", m_sHost, CASPort) },
                { "addr", m_sHost },
                { "ttl", 3600 },
            };
        }
        #endregion

        #region CAS service
        private object Login(JsonObject joRequest, string sClientAddress)
        {
            Ticket ticket = TicketOf(joRequest);
            if (ticket == null)
            {
                return new JsonObject { { "error", InvalidCredentials } };
            }
            if (true.Equals(ticket.User["refuseLogin"]))
            {
                return new JsonObject { { "error", AuthenticationFailure } };
            }

            Session session = new Session { Id = Guid.NewGuid().ToString("N"), User = ticket.User };
            lock (m_sync)
            {
                m_sessions[session.Id] = session;
            }
            return new JsonObject
            {
                { "error", 0 },
                { "SessionId", session.Id },
                { "home-cas", m_sHost },
                { "user-dn", ticket.User["user-dn"] },
                { "client-ip", sClientAddress },
            };
        }

        /// <summary>
        /// Answers a batch of requests, which may hold batches itself, with an array of their answers in their places.
        /// </summary>
        private object Execute(Session session, object oRequest)
        {
            JsonArray jaRequests = oRequest as JsonArray;
            return jaRequests == null ? Execute(session, (JsonObject)oRequest) : new JsonArray(jaRequests.Cast<object>().Select(o => Execute(session, o)).ToList());
        }

        private JsonObject Execute(Session session, JsonObject joRequest)
        {
            string sTopic = joRequest["topic"] as string;
            string sMessage = joRequest["message"] as string;
            JsonObject joResponse = new JsonObject
            {
                { "topic", sTopic },
                { "message", sMessage },
                { "timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "sequence-id", joRequest["sequence-id"] },
                { "request-id", joRequest["request-id"] },
                { "response", 0 },
            };

            if (sTopic == "subscribe")
            {
                lock (m_sync)
                {
                    Subscribe(session, joRequest["unsubscribe"] as JsonArray, false);
                    Subscribe(session, joRequest["subscribe"] as JsonArray, true);
                    joResponse.Put("subscriptions", new JsonArray(session.Subscriptions));
                }
                return joResponse;
            }

            Func<Session, JsonObject, JsonObject> handler;
            if (m_handlers.TryGetValue(sTopic + "." + sMessage, out handler))
            {
                JsonObject joMembers;
                lock (m_sync)
                {
                    try
                    {
                        joMembers = handler(session, joRequest);
                    }
                    catch (Exception x)
                    {
                        // A request the data has nothing for fails alone, beside the others of its batch.
                        joMembers = new JsonObject { { "response", -1 }, { "error", x.Message } };
                    }
                }
                if (joMembers != null)
                {
                    foreach (string sName in joMembers.Names)
                    {
                        joResponse.Put(sName, joMembers[sName]);
                    }
                    return joResponse;
                }
            }

            JsonObject joAnswer = ((JsonObject)m_data["requests"])[sTopic + "." + sMessage] as JsonObject;
            if (joAnswer == null)
            {
                joResponse.Put("response", -1);
                joResponse.Put("error", "unknown request " + sTopic + "." + sMessage);
                return joResponse;
            }

            foreach (string sName in ((JsonObject)joAnswer["response"] ?? new JsonObject()).Names)
            {
                joResponse.Put(sName, ((JsonObject)joAnswer["response"])[sName]);
            }
            foreach (JsonObject joEvent in (JsonArray)joAnswer["events"] ?? new JsonArray())
            {
                QueueEvent(joEvent, joRequest);
            }
            return joResponse;
        }

        private static void Subscribe(Session session, JsonArray jaTopics, bool bSubscribe)
        {
            foreach (JsonArray jaTopic in jaTopics ?? new JsonArray())
            {
                session.Subscriptions.RemoveAll(ja => Equals(ja[0], jaTopic[0]) && Equals(ja.Count > 1 ? ja[1] : null, jaTopic.Count > 1 ? jaTopic[1] : null));
                if (bSubscribe)
                {
                    session.Subscriptions.Add(jaTopic);
                }
            }
        }

        private void QueueEvent(JsonObject joTemplate, JsonObject joRequest)
        {
            lock (m_sync)
            {
                JsonObject joEvent = new JsonObject();
                foreach (string sName in joTemplate.Names)
                {
                    string sValue = joTemplate[sName] as string;
                    joEvent.Put(sName, sValue != null && sValue.StartsWith("$") ? joRequest[sValue.Substring(1)] : joTemplate[sName]);
                }
                joEvent.Put("timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                joEvent.Put("sequence-id", ++m_nSequence);

                foreach (Session session in m_sessions.Values)
                {
                    if (session.Subscriptions.Exists(ja => Equals(ja[0], joEvent["topic"])))
                    {
                        session.Events.Add(joEvent);
                    }
                }
                Monitor.PulseAll(m_sync);
            }
        }

        private JsonArray GetEvents(Session session, int nWaitMS)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(nWaitMS);
            lock (m_sync)
            {
                TimeSpan left;
                while (session.Events.Count == 0 && m_sessions.ContainsKey(session.Id) && (left = end - DateTime.UtcNow) > TimeSpan.Zero)
                {
                    Monitor.Wait(m_sync, left);
                }
                JsonArray jaEvents = new JsonArray(session.Events);
                session.Events.Clear();
                return jaEvents;
            }
        }
        #endregion
    }
}
