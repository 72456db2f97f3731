// Stand-in for the CAS server's presence service ("presence": buddy groups and buddies, the telephony presence of
// watched addresses, recording a buddy's call) and its workgroup service ("workgroup": groups, queues, agents and
// their status, queue thresholds), which can't be had here: it works on the records of the data's "buddies"
// section, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Jayrock.Json;

namespace CASServer
{
    /// <summary>
    /// The "buddies" section holds the "config" the clients read (with the "feature-avail" of buddies that have an
    /// extension), the telephony "presence" of each extension, each user's "lists" of buddy groups and buddies, and the
    /// "workgroups" with their queues, agents and each user's "permissions". A buddy points at a contact of the
    /// "contacts" section ("linked-id"; one made from scratch gets a personal contact of its own) and has that contact's
    /// points, numbered in the order of their fields; its "number-id" and "im-id" choose its default number and IM
    /// address among them. Changes go as events to the sessions they concern: a user's buddy list to that user's
    /// sessions, an extension's presence to the buddy lists, address watches and workgroups that hold it. An extension's
    /// presence follows its phone's calls and its call handling mode as they change.
    /// The data's call and queue times ("...-secs") count back from the stand-in's start.
    /// </summary>
    public sealed partial class StandInServer
    {
        // The server's codes for refused presence requests (BuddyCodes).
        private const int BuddyExists = unchecked((int)0xF0000013), BuddyWithoutExtension = unchecked((int)0xF0000014),
            PresenceUnsupported = unchecked((int)0xF0000015);

        // The telephony presence of an extension whose call is recorded (CASPresence.RecordingCall).
        private const int RecordingCallPresence = 21;

        // The telephony presence (CASPresence) that calls give an extension, the busiest first: ConnectedCall, OnThePhone
        // (ringing back), HeldCall, RingingCall, ParkedCall; and that of an extension without calls: Online in the standard
        // call handling mode, DND in Do Not Disturb, else NonStdCHM.
        private static readonly long[] ms_anCallPresences = { 15, 5, 4, 2, 3 };
        private const long OnlinePresence = 8, DNDPresence = 6, NonStdCHMPresence = 7;

        // The call handling modes (CHM: Standard, InAMeeting, OutOfOffice, ExtendedAbsence, Custom, DND) with their
        // descriptions and status indicators (CHMIndicator: 1 available, 2 busy, 3 not available).
        private static readonly string[] ms_asCHMDescriptions = { string.Empty, "Standard", "In a Meeting", "Out of Office", "Extended Absence", "Custom", "Do Not Disturb" };
        private static readonly long[] ms_anCHMIndicators = { 0, 1, 2, 3, 3, 2, 3 };

        // Agent status bits (WGCCAgentStatus) and workgroup actions (FlagsCASWGCCActions).
        private const long AgentLoggedIn = 2, AgentInWrapUp = 8;
        private const long WgLogin = 0x1, WgLogout = 0x2, WgEnterWrap = 0x40, WgExitWrap = 0x80, WgQueueActions = 0x1000 | 0x8000 | 0x10000,
            WgSetThresholds = 0x8000;

        // The fields of a new buddy's "default-number" (1 business, 2 cell, 3 home, 4 pager, 5 fax).
        private static readonly long[] ms_anDefaultNumberFields = { 100, 200, 400, 300, 5000 };

        // The presence members a buddy and an agent carry beside "tel-presence" and "call-start".
        private static readonly string[] ms_asPresenceMembers = { "chm", "chd", "chn", "num-calls", "call-state", "call-connected-name", "call-connected-number" };

        // Address watches by cookie: the session that asked and the addresses.
        private readonly Dictionary<long, KeyValuePair<Session, JsonArray>> m_presenceWatches = new Dictionary<long, KeyValuePair<Session, JsonArray>>();
        private long m_nPresenceCookie;
        private readonly long m_lPresenceEpoch = NowMS;

        partial void AddBuddyHandlers()
        {
            m_handlers["presence.get-buddy-config"] = (session, request) =>
                new JsonObject { { "allow-pickup-unpark", BuddyConfigData["allow-pickup-unpark"] }, { "max-buddies", BuddyConfigData["max-buddies"] } };
            m_handlers["presence.get-buddy-groups"] = (session, request) => new JsonObject { { "buddy-groups", GroupTable(Listed(UserName(session), "groups")) } };
            m_handlers["presence.get-buddy-contacts"] = (session, request) =>
                new JsonObject { { "contacts", BuddyTable(UserName(session), Listed(UserName(session), "buddies")) } };

            m_handlers["presence.create-buddy-group"] = (session, request) =>
            {
                if (Text(request, "name").Trim().Length == 0)
                {
                    return Refusal(PresenceUnsupported);
                }
                JsonObject group = new JsonObject { { "id", NextListId(UserName(session), "groups") }, { "name", request["name"] }, { "members", new JsonArray() } };
                ((JsonArray)BuddyList(UserName(session))["groups"]).Add(group);
                GroupsChanged(UserName(session), new[] { group });
                return new JsonObject { { "id", group["id"] } };
            };
            m_handlers["presence.update-buddy-group"] = (session, request) =>
            {
                JsonObject group = Listed(UserName(session), "groups", request["id"]);
                if (group == null)
                {
                    return Failure(NotFound, "no such buddy group");
                }
                if (Text(request, "name").Trim().Length == 0)
                {
                    return Refusal(PresenceUnsupported);
                }
                group.Put("name", request["name"]);
                GroupsChanged(UserName(session), new[] { group });
                return new JsonObject();
            };
            m_handlers["presence.delete-buddy-group"] = DeleteBuddyGroup;

            m_handlers["presence.add-buddy-to-groups"] = (session, request) =>
                ChangeMembership(session, new JsonArray { request["id"] }, request["add-to-ids"] as JsonArray, new JsonArray());
            m_handlers["presence.add-buddies-to-group"] = (session, request) =>
                ChangeMembership(session, request["ids"] as JsonArray, new JsonArray { request["group-id"] }, new JsonArray());
            m_handlers["presence.move-buddies"] = (session, request) =>
                ChangeMembership(session, request["ids"] as JsonArray, new JsonArray { request["target-group-id"] }, new JsonArray { request["source-group-id"] });
            m_handlers["presence.remove-buddy-from-groups"] = (session, request) =>
                ChangeMembership(session, new JsonArray { request["id"] }, new JsonArray(), request["remove-from-ids"] as JsonArray);
            m_handlers["presence.delete-buddies"] = (session, request) => DeleteBuddies(session, request["ids"] as JsonArray);
            m_handlers["presence.delete-buddy"] = (session, request) => DeleteBuddies(session, new JsonArray { request["id"] });

            m_handlers["presence.create-buddy-pointer"] = (session, request) => NewBuddies(session, new List<JsonObject> { request },
                request["member-of"] as JsonArray, true.Equals(request["require-unique"]));
            m_handlers["presence.create-buddy-pointer-batch"] = (session, request) =>
            {
                JsonArray jaRows = request["contacts"] as JsonArray ?? new JsonArray { new JsonArray() };
                JsonArray jaHeader = (JsonArray)jaRows[0];
                List<JsonObject> pointers = jaRows.Cast<JsonArray>().Skip(1)
                    .Select(ja => Enumerable.Range(0, Math.Min(ja.Count, jaHeader.Count)).Aggregate(new JsonObject(), (jo, i) => { jo.Put((string)jaHeader[i], ja[i]); return jo; }))
                    .ToList();
                return NewBuddies(session, pointers, request["member-of"] as JsonArray, true.Equals(request["require-unique"]));
            };
            m_handlers["presence.create-buddy"] = NewPersonalBuddy;
            m_handlers["presence.update-buddy"] = UpdateBuddy;
            m_handlers["presence.record"] = (session, request) => RecordBuddyCall(session, request, true);
            m_handlers["presence.stop-record"] = (session, request) => RecordBuddyCall(session, request, false);

            m_handlers["presence.get-simple-presence"] = (session, request) =>
            {
                JsonArray jaAddresses = request["addresses"] as JsonArray ?? new JsonArray();
                m_presenceWatches[++m_nPresenceCookie] = new KeyValuePair<Session, JsonArray>(session, jaAddresses);
                return new JsonObject
                {
                    { "cookie", m_nPresenceCookie }, { "presence", Table(new JsonArray(jaAddresses.Cast<object>().Select(o => SimplePresence(o as string)).ToList())) },
                };
            };
            m_handlers["presence.cancel-simple-presence"] = (session, request) =>
            {
                KeyValuePair<Session, JsonArray> watch;
                return m_presenceWatches.TryGetValue(Number(request["cookie"]), out watch) && watch.Key == session && m_presenceWatches.Remove(Number(request["cookie"]))
                    ? new JsonObject() : Failure(NotFound, "no such presence watch");
            };

            // A buddy of a personal contact changes with it.
            Func<Session, JsonObject, JsonObject> updatePersonal;
            if (m_handlers.TryGetValue("personal-dir.update-pd-record", out updatePersonal))
            {
                m_handlers["personal-dir.update-pd-record"] = (session, request) =>
                {
                    JsonObject answer = updatePersonal(session, request);
                    if (!answer.Contains("response"))
                    {
                        BuddiesChanged(UserName(session), Listed(UserName(session), "buddies").Where(b => Text(b, "linked-id") == Text(request, "id")).ToList());
                    }
                    return answer;
                };
            }

            AddWorkgroupHandlers();
        }

        private void AddWorkgroupHandlers()
        {
            m_handlers["workgroup.get-actions-and-status"] = (session, request) =>
                new JsonObject { { "actions", AgentActions(session) }, { "status", OwnAgent(session) == null ? 0 : Number(OwnAgent(session)["status"]) } };
            m_handlers["workgroup.get-groups"] = (session, request) =>
            {
                IEnumerable<JsonObject> groups = (Number(request["flags"]) & 1) != 0 ? OwnWorkgroups(session) : WorkgroupItems("groups");
                return new JsonObject
                {
                    { "groups", Table(new JsonArray(groups.Select(g => new JsonObject
                        {
                            { "group-id", g["group-id"] }, { "group-ext", g["group-ext"] }, { "name", g["name"] }, { "has-mailbox", g["has-mailbox"] },
                            { "agent-membership", new JsonArray(((JsonArray)g["agents"]).Cast<object>().Select(id => new JsonObject { { "agent-id", id } }).ToList()) },
                        }).ToList())) },
                };
            };
            m_handlers["workgroup.get-queues"] = (session, request) =>
                new JsonObject { { "queues", Table(new JsonArray(OwnQueues(session).Select(q => QueueRow(session, q)).ToList())) } };
            m_handlers["workgroup.get-agents"] = (session, request) =>
            {
                IEnumerable<JsonObject> agents = WorkgroupItems("agents").Where(a => request.Contains("agent-id") ? Number(a["agent-id"]) == Number(request["agent-id"])
                    : OwnWorkgroups(session).Any(g => ((JsonArray)g["agents"]).Cast<object>().Any(id => Number(id) == Number(a["agent-id"]))));
                return new JsonObject { { "agents", Table(new JsonArray(agents.Select(AgentRow).ToList())) } };
            };

            m_handlers["workgroup.login"] = (session, request) => SetAgentStatus(session, request, WgLogin, AgentLoggedIn, "login-evt");
            m_handlers["workgroup.logout"] = (session, request) => SetAgentStatus(session, request, WgLogout, 0, "logout-evt");
            m_handlers["workgroup.enter-wrap-up"] = (session, request) => SetAgentStatus(session, request, WgEnterWrap, AgentLoggedIn | AgentInWrapUp, "enter-wrap-up-evt");
            m_handlers["workgroup.exit-wrap-up"] = (session, request) => SetAgentStatus(session, request, WgExitWrap, AgentLoggedIn, "exit-wrap-up-evt");

            m_handlers["workgroup.set-queue-thresholds"] = (session, request) =>
            {
                JsonObject queue = OwnQueues(session).FirstOrDefault(q => Number(q["queue-id"]) == Number(request["queue-id"]));
                if (queue == null)
                {
                    return Failure(NotFound, "no such queue");
                }
                if ((AgentPermissions(session) & WgSetThresholds) == 0 || Number(request["warning-threshold-calls-in-queue"]) < 0 || Number(request["warning-threshold-wait-time"]) < 0)
                {
                    return Refusal(Unsupported);
                }
                queue.Put("warning-threshold-calls-in-queue", Number(request["warning-threshold-calls-in-queue"]));
                queue.Put("warning-threshold-wait-time", Number(request["warning-threshold-wait-time"]));
                QueueEvent(new JsonObject
                {
                    { "topic", "workgroup" }, { "message", "queue-config-changed-evt" }, { "queue-id", queue["queue-id"] }, { "queue-ext", queue["queue-ext"] },
                    { "name", queue["name"] }, { "warning-threshold-calls-in-queue", queue["warning-threshold-calls-in-queue"] },
                    { "warning-threshold-wait-time", queue["warning-threshold-wait-time"] },
                }, new JsonObject());
                return new JsonObject();
            };
        }

        #region Buddy lists
        private JsonObject BuddySection => (JsonObject)m_data["buddies"];

        private JsonObject BuddyConfigData => (JsonObject)BuddySection["config"];

        /// <summary>
        /// The user's buddy list (an empty one for a user who has none yet).
        /// </summary>
        private JsonObject BuddyList(string sUser)
        {
            JsonObject lists = (JsonObject)BuddySection["lists"];
            if (!lists.Contains(sUser))
            {
                lists.Put(sUser, new JsonObject { { "groups", new JsonArray() }, { "buddies", new JsonArray() } });
            }
            return (JsonObject)lists[sUser];
        }

        private List<JsonObject> Listed(string sUser, string sKind) => ((JsonArray)BuddyList(sUser)[sKind]).Cast<JsonObject>().ToList();

        private JsonObject Listed(string sUser, string sKind, object oId) => Listed(sUser, sKind).FirstOrDefault(jo => Number(jo["id"]) == Number(oId));

        private long NextListId(string sUser, string sKind) => Listed(sUser, sKind).Select(jo => Number(jo["id"])).DefaultIfEmpty(0).Max() + 1;

        private static List<long> Members(JsonObject group) => ((JsonArray)group["members"]).Cast<object>().Select(Number).ToList();

        /// <summary>
        /// The contact a buddy of the user points at, if the user may see it.
        /// </summary>
        private JsonObject BuddyContact(string sUser, string sId)
        {
            return Records.Cast<JsonObject>().FirstOrDefault(r => Text(r, "id") == sId && (!r.Contains("owner") || Text(r, "owner") == sUser));
        }

        private static List<JsonObject> SortedPoints(JsonObject record) => Points(record).OrderBy(p => Number(p["field"])).ToList();

        private static string ExtensionOf(JsonObject record)
        {
            JsonObject point = record == null ? null : Points(record).FirstOrDefault(p => Number(p["type"]) == InternalNumber);
            return point == null ? null : Text(point, "addr");
        }

        /// <summary>
        /// The number (from 1) of the point that an id chooses among the points, if it is of the kind; else the first of the kind; 0 for none.
        /// </summary>
        private static long PointId(List<JsonObject> points, object oId, Func<JsonObject, bool> isKind)
        {
            long nId = Number(oId);
            return nId >= 1 && nId <= points.Count && isKind(points[(int)nId - 1]) ? nId : points.FindIndex(p => isKind(p)) + 1;
        }

        /// <summary>
        /// A buddy as the wire carries it: its contact with the contact's points, its default number and IM address,
        /// and the presence of its extension; null if the user may not see its contact.
        /// </summary>
        private JsonObject BuddyWire(string sUser, JsonObject buddy)
        {
            JsonObject record = BuddyContact(sUser, Text(buddy, "linked-id"));
            if (record == null)
            {
                return null;
            }
            List<JsonObject> points = SortedPoints(record);
            string sExtension = ExtensionOf(record);
            JsonObject wire = new JsonObject
            {
                { "id", buddy["id"] }, { "linked-id", record["id"] }, { "source-flags", Number(record["source-type"]) }, { "source-name", Text(record, "source-name") },
                { "first", Text(record, "first") }, { "mid", Text(record, "mid") }, { "last", Text(record, "last") }, { "co", Text(record, "co") },
                { "dept", Text(record, "dept") }, { "contact-detail-flags", Number(record["flags"]) },
                { "number-id", PointId(points, buddy["number-id"], IsNumber) }, { "im-id", PointId(points, buddy["im-id"], p => Number(p["type"]) == Sip) },
                { "contact-points", new JsonArray(points.Select((p, i) => new JsonObject
                    { { "id", i + 1 }, { "type", p["type"] }, { "field", p["field"] }, { "addr", p["addr"] }, { "features", Number(p["features"]) } }).ToList()) },
                { "feature-avail", sExtension == null ? 0 : Number(BuddyConfigData["feature-avail"]) },
            };
            JsonObject presence = PresenceMembers(sExtension);
            foreach (string sName in presence.Names)
            {
                wire.Put(sName, presence[sName]);
            }
            return wire;
        }

        private JsonArray BuddyTable(string sUser, IEnumerable<JsonObject> buddies)
        {
            return Table(new JsonArray(buddies.Select(b => BuddyWire(sUser, b)).Where(jo => jo != null).ToList()));
        }

        private static JsonArray GroupTable(IEnumerable<JsonObject> groups)
        {
            JsonArray jaTable = new JsonArray { new JsonArray { "id", "name", "members" } };
            jaTable.AddRange(groups.Select(g => new JsonArray { g["id"], g["name"], new JsonArray(Members(g)) }).ToList());
            return jaTable;
        }

        /// <summary>
        /// The sessions of a user that are subscribed to a topic.
        /// </summary>
        private List<Session> SessionsOf(string sUser, string sTopic)
        {
            return m_sessions.Values.Where(s => UserName(s) == sUser && s.Subscriptions.Exists(ja => Equals(ja[0], sTopic))).ToList();
        }

        /// <summary>
        /// Queues an event for the given sessions that are still signed in.
        /// </summary>
        private void QueueFor(IEnumerable<Session> sessions, JsonObject joEvent)
        {
            lock (m_sync)
            {
                joEvent.Put("timestamp", NowMS);
                joEvent.Put("sequence-id", ++m_nSequence);
                foreach (Session session in sessions.Where(s => m_sessions.ContainsKey(s.Id)))
                {
                    session.Events.Add(joEvent);
                }
                Monitor.PulseAll(m_sync);
            }
        }

        private void BuddiesChanged(string sUser, List<JsonObject> buddies)
        {
            if (buddies.Count > 0)
            {
                QueueFor(SessionsOf(sUser, "presence"), new JsonObject { { "topic", "presence" }, { "message", "buddy-contact-update-evt" }, { "contacts", BuddyTable(sUser, buddies) } });
            }
        }

        private void GroupsChanged(string sUser, IEnumerable<JsonObject> groups)
        {
            QueueFor(SessionsOf(sUser, "presence"), new JsonObject { { "topic", "presence" }, { "message", "buddy-group-update-evt" }, { "buddy-groups", GroupTable(groups) } });
        }

        /// <summary>
        /// Takes the buddies out of some groups and puts them in others; refused whole if a buddy or group is not the user's.
        /// </summary>
        private JsonObject ChangeMembership(Session session, JsonArray jaBuddies, JsonArray jaAddTo, JsonArray jaRemoveFrom)
        {
            string sUser = UserName(session);
            List<JsonObject> addTo = (jaAddTo ?? new JsonArray()).Cast<object>().Select(id => Listed(sUser, "groups", id)).ToList();
            List<JsonObject> removeFrom = (jaRemoveFrom ?? new JsonArray()).Cast<object>().Select(id => Listed(sUser, "groups", id)).ToList();
            List<long> buddyIds = (jaBuddies ?? new JsonArray()).Cast<object>().Select(Number).ToList();
            if (addTo.Contains(null) || removeFrom.Contains(null) || buddyIds.Any(id => Listed(sUser, "buddies", id) == null))
            {
                return Failure(NotFound, "no such buddy or buddy group");
            }
            foreach (JsonObject group in removeFrom)
            {
                group.Put("members", new JsonArray(Members(group).Except(buddyIds).ToList()));
            }
            foreach (JsonObject group in addTo)
            {
                group.Put("members", new JsonArray(Members(group).Union(buddyIds).ToList()));
            }
            GroupsChanged(sUser, removeFrom.Union(addTo));
            return new JsonObject();
        }

        private JsonObject DeleteBuddies(Session session, JsonArray jaIds)
        {
            string sUser = UserName(session);
            List<JsonObject> buddies = (jaIds ?? new JsonArray()).Cast<object>().Select(id => Listed(sUser, "buddies", id)).ToList();
            if (buddies.Count == 0 || buddies.Contains(null))
            {
                return Failure(NotFound, "no such buddy");
            }
            List<long> ids = buddies.Select(b => Number(b["id"])).ToList();
            foreach (JsonObject buddy in buddies)
            {
                ((JsonArray)BuddyList(sUser)["buddies"]).Remove(buddy);
            }
            List<JsonObject> groups = Listed(sUser, "groups").Where(g => Members(g).Intersect(ids).Any()).ToList();
            foreach (JsonObject group in groups)
            {
                group.Put("members", new JsonArray(Members(group).Except(ids).ToList()));
            }
            QueueFor(SessionsOf(sUser, "presence"), new JsonObject { { "topic", "presence" }, { "message", "buddy-contact-delete-evt" }, { "ids", new JsonArray(ids) } });
            GroupsChanged(sUser, groups);
            return new JsonObject();
        }

        /// <summary>
        /// Deletes a group, and the buddies that it leaves in no group unless the request keeps them.
        /// </summary>
        private JsonObject DeleteBuddyGroup(Session session, JsonObject request)
        {
            string sUser = UserName(session);
            JsonObject group = Listed(sUser, "groups", request["id"]);
            if (group == null)
            {
                return Failure(NotFound, "no such buddy group");
            }
            ((JsonArray)BuddyList(sUser)["groups"]).Remove(group);
            QueueFor(SessionsOf(sUser, "presence"), new JsonObject { { "topic", "presence" }, { "message", "buddy-group-delete-evt" }, { "ids", new JsonArray { group["id"] } } });
            List<long> orphans = Members(group).Where(id => !Listed(sUser, "groups").Any(g => Members(g).Contains(id))).ToList();
            return orphans.Count == 0 || true.Equals(request["keep-buddies-not-in-any-group"]) ? new JsonObject() : DeleteBuddies(session, new JsonArray(orphans));
        }

        /// <summary>
        /// Makes buddies of contacts (each a "linked-id", and maybe its "number-id" and "im-id") in the groups named;
        /// refused whole if a contact or group is not the user's, if one is a buddy already and the request wants
        /// only new ones, or if the list would grow past its maximum.
        /// </summary>
        private JsonObject NewBuddies(Session session, List<JsonObject> pointers, JsonArray jaMemberOf, bool bUnique)
        {
            string sUser = UserName(session);
            List<JsonObject> groups = (jaMemberOf ?? new JsonArray()).Cast<object>().Select(id => Listed(sUser, "groups", id)).ToList();
            if (groups.Contains(null) || pointers.Any(p => BuddyContact(sUser, Text(p, "linked-id")) == null))
            {
                return Failure(NotFound, "no such contact or buddy group");
            }
            if (bUnique && pointers.Any(p => Listed(sUser, "buddies").Any(b => Text(b, "linked-id") == Text(p, "linked-id"))))
            {
                return Refusal(BuddyExists);
            }
            if (Listed(sUser, "buddies").Count + pointers.Count > Number(BuddyConfigData["max-buddies"]))
            {
                return Refusal(PresenceUnsupported);
            }

            List<JsonObject> buddies = new List<JsonObject>();
            foreach (JsonObject pointer in pointers)
            {
                JsonObject buddy = new JsonObject { { "id", NextListId(sUser, "buddies") }, { "linked-id", pointer["linked-id"] } };
                foreach (string sName in new[] { "number-id", "im-id" }.Where(s => pointer[s] != null))
                {
                    buddy.Put(sName, pointer[sName]);
                }
                ((JsonArray)BuddyList(sUser)["buddies"]).Add(buddy);
                buddies.Add(buddy);
            }
            foreach (JsonObject group in groups)
            {
                group.Put("members", new JsonArray(Members(group).Union(buddies.Select(b => Number(b["id"]))).ToList()));
            }
            BuddiesChanged(sUser, buddies);
            GroupsChanged(sUser, groups);
            return new JsonObject { { "ids", new JsonArray(buddies.Select(b => b["id"]).ToList()) } };
        }

        /// <summary>
        /// A buddy made from scratch: its details go into a new personal contact, which the buddy points at, its default number chosen by field.
        /// </summary>
        private JsonObject NewPersonalBuddy(Session session, JsonObject request)
        {
            JsonObject personal = Copy(request);
            personal.Put("co", request["company-name"]);
            personal.Put("dept", request["department"]);
            string sId = "pd-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            JsonObject saved = SavePersonal(session, personal, sId);
            if (saved.Contains("response"))
            {
                return saved;
            }
            long nDefault = Number(request["default-number"]);
            JsonObject pointer = new JsonObject { { "linked-id", sId } };
            if (nDefault >= 1 && nDefault <= ms_anDefaultNumberFields.Length)
            {
                pointer.Put("number-id", SortedPoints(PersonalRecord(session, sId)).FindIndex(p => Number(p["field"]) == ms_anDefaultNumberFields[nDefault - 1]) + 1);
            }
            return NewBuddies(session, new List<JsonObject> { pointer }, request["member-of"] as JsonArray, true.Equals(request["require-unique"]));
        }

        /// <summary>
        /// Chooses a buddy's default number or IM address among its contact's points (by their numbers).
        /// </summary>
        private JsonObject UpdateBuddy(Session session, JsonObject request)
        {
            string sUser = UserName(session);
            JsonObject buddy = Listed(sUser, "buddies", request["id"]);
            JsonObject record = buddy == null ? null : BuddyContact(sUser, Text(buddy, "linked-id"));
            if (record == null)
            {
                return Failure(NotFound, "no such buddy");
            }
            List<JsonObject> points = SortedPoints(record);
            foreach (KeyValuePair<string, Func<JsonObject, bool>> choice in new Dictionary<string, Func<JsonObject, bool>>
                { { "number-id", IsNumber }, { "im-id", p => Number(p["type"]) == Sip } }.Where(c => request.Contains(c.Key)))
            {
                long nId = Number(request[choice.Key]);
                if (nId < 1 || nId > points.Count || !choice.Value(points[(int)nId - 1]))
                {
                    return Refusal(PresenceUnsupported);
                }
                buddy.Put(choice.Key, nId);
            }
            BuddiesChanged(sUser, new List<JsonObject> { buddy });
            return new JsonObject();
        }
        #endregion

        #region Presence
        private JsonObject PresenceOf(string sExtension)
        {
            return sExtension == null ? null : ((JsonObject)BuddySection["presence"])[sExtension] as JsonObject;
        }

        private static long TelPresence(JsonObject presence) => presence.Contains("recording") ? RecordingCallPresence : Number(presence["tel-presence"]);

        /// <summary>
        /// An extension's presence as buddies and agents carry it (nothing for none).
        /// </summary>
        private JsonObject PresenceMembers(string sExtension)
        {
            JsonObject presence = PresenceOf(sExtension);
            JsonObject members = new JsonObject();
            if (presence != null)
            {
                members.Put("tel-presence", TelPresence(presence));
                foreach (string sName in ms_asPresenceMembers.Where(presence.Contains))
                {
                    members.Put(sName, presence[sName]);
                }
                if (presence.Contains("call-secs"))
                {
                    members.Put("call-start", m_lPresenceEpoch - Number(presence["call-secs"]) * 1000);
                }
            }
            return members;
        }

        private JsonObject SimplePresence(string sAddress)
        {
            JsonObject presence = PresenceOf(sAddress) ?? new JsonObject();
            return new JsonObject
            {
                { "addr", sAddress }, { "presence", TelPresence(presence) }, { "chm", Number(presence["chm"]) },
                { "chm-custom-name", Text(presence, "chm-custom-name") }, { "chm-status-indicator", Number(presence["chm-status-indicator"]) },
            };
        }

        /// <summary>
        /// Tells an extension's presence change to the buddy lists that hold it, the watches of its address and the workgroups.
        /// </summary>
        private void PresenceChanged(string sExtension, JsonObject changes)
        {
            foreach (string sUser in ((JsonObject)BuddySection["lists"]).Names)
            {
                foreach (JsonObject buddy in Listed(sUser, "buddies").Where(b => ExtensionOf(BuddyContact(sUser, Text(b, "linked-id"))) == sExtension))
                {
                    JsonObject joEvent = new JsonObject { { "topic", "presence" }, { "message", "buddy-presence-evt" }, { "id", buddy["id"] } };
                    foreach (string sName in changes.Names)
                    {
                        joEvent.Put(sName, changes[sName]);
                    }
                    QueueFor(SessionsOf(sUser, "presence"), joEvent);
                }
            }
            foreach (KeyValuePair<long, KeyValuePair<Session, JsonArray>> watch in m_presenceWatches.Where(w => w.Value.Value.Contains(sExtension)).ToList())
            {
                JsonObject joEvent = SimplePresence(sExtension);
                joEvent.Put("topic", "presence");
                joEvent.Put("message", "simple-presence-evt");
                joEvent.Put("cookie", watch.Key);
                QueueFor(new[] { watch.Value.Key }, joEvent);
            }
            foreach (JsonObject agent in WorkgroupItems("agents").Where(a => Text(a, "agent-ext") == sExtension))
            {
                JsonObject joEvent = new JsonObject { { "topic", "workgroup" }, { "message", "agent-presence-evt" }, { "agent-id", agent["agent-id"] } };
                foreach (string sName in changes.Names)
                {
                    joEvent.Put(sName, changes[sName]);
                }
                QueueEvent(joEvent, new JsonObject());
            }
        }

        /// <summary>
        /// The telephony presence that a call in the given state gives its extension.
        /// </summary>
        private static long CallPresence(int nState)
        {
            switch (nState)
            {
                case Tel.Offering: return ms_anCallPresences[3];
                case Tel.Ringback: return ms_anCallPresences[1];
                case Tel.OnHold: case Tel.OnHoldPendXfer: case Tel.OnHoldPendConf: return ms_anCallPresences[2];
                case Tel.Parked: return ms_anCallPresences[4];
                default: return ms_anCallPresences[0];
            }
        }

        /// <summary>
        /// Brings an extension's presence in line with its phone's calls (the busiest of them tells) and its call handling
        /// mode, and tells it if it changed; a recording ends with the calls.
        /// </summary>
        private void UpdatePresence(string sExtension)
        {
            JsonObject presence = PresenceOf(sExtension);
            if (presence == null)
            {
                return;
            }
            long nCHM = Number(presence["chm"]);
            TelLeg leg = TelLegsAt(sExtension).OrderBy(l => Array.IndexOf(ms_anCallPresences, CallPresence(TelStateOf(l)))).FirstOrDefault();
            JsonObject info = leg == null ? new JsonObject() : (JsonObject)TelCallJson(leg)["info"];
            JsonObject now = new JsonObject
            {
                { "chd", ms_asCHMDescriptions[nCHM] }, { "chm-status-indicator", ms_anCHMIndicators[nCHM] }, { "num-calls", TelLegsAt(sExtension).Count() },
                { "tel-presence", leg != null ? CallPresence(TelStateOf(leg)) : nCHM == 1 ? OnlinePresence : nCHM == 6 ? DNDPresence : NonStdCHMPresence },
                { "call-state", leg == null ? 0 : TelStateOf(leg) }, { "call-connected-name", Text(info, "conn-name") }, { "call-connected-number", Text(info, "conn-num") },
            };
            bool bChanged = false;
            foreach (string sGone in leg == null ? new[] { "recording", "call-secs" } : leg.Connected == 0 ? new[] { "call-secs" } : new string[0])
            {
                bChanged |= presence.Contains(sGone);
                presence.Remove(sGone);
            }
            if (leg != null && leg.Connected != 0)
            {
                now.Put("call-secs", (m_lPresenceEpoch - leg.Connected) / 1000);
            }
            foreach (string sName in now.Names.Where(n => Convert.ToString(presence[n], CultureInfo.InvariantCulture) != Convert.ToString(now[n], CultureInfo.InvariantCulture)))
            {
                presence.Put(sName, now[sName]);
                bChanged = true;
            }
            if (bChanged)
            {
                PresenceChanged(sExtension, PresenceMembers(sExtension));
            }
        }

        /// <summary>
        /// Starts or stops recording the call of a buddy's extension: refused for a buddy without an extension, an
        /// extension without a call, or a recording already started (or not started).
        /// </summary>
        private JsonObject RecordBuddyCall(Session session, JsonObject request, bool bRecord)
        {
            string sUser = UserName(session);
            JsonObject buddy = Listed(sUser, "buddies", request["id"]);
            JsonObject record = buddy == null ? null : BuddyContact(sUser, Text(buddy, "linked-id"));
            if (record == null)
            {
                return Failure(NotFound, "no such buddy");
            }
            JsonObject presence = PresenceOf(ExtensionOf(record));
            if (presence == null)
            {
                return Refusal(BuddyWithoutExtension);
            }
            if (Number(presence["num-calls"]) == 0 || presence.Contains("recording") == bRecord)
            {
                return Refusal(PresenceUnsupported);
            }
            if (bRecord)
            {
                presence.Put("recording", true);
            }
            else
            {
                presence.Remove("recording");
            }
            PresenceChanged(ExtensionOf(record), new JsonObject { { "tel-presence", TelPresence(presence) } });
            return new JsonObject();
        }
        #endregion

        #region Workgroups
        private JsonObject Workgroups => (JsonObject)BuddySection["workgroups"];

        private List<JsonObject> WorkgroupItems(string sKind) => ((JsonArray)Workgroups[sKind]).Cast<JsonObject>().ToList();

        private JsonObject OwnAgent(Session session) => WorkgroupItems("agents").FirstOrDefault(a => Text(a, "agent-ext") == Text(session.User, "user-dn"));

        private List<JsonObject> OwnWorkgroups(Session session)
        {
            JsonObject agent = OwnAgent(session);
            return WorkgroupItems("groups").Where(g => agent != null && ((JsonArray)g["agents"]).Cast<object>().Any(id => Number(id) == Number(agent["agent-id"]))).ToList();
        }

        private List<JsonObject> OwnQueues(Session session)
        {
            List<long> groupIds = OwnWorkgroups(session).Select(g => Number(g["group-id"])).ToList();
            return WorkgroupItems("queues").Where(q => groupIds.Contains(Number(q["group-id"]))).ToList();
        }

        private long AgentPermissions(Session session) => OwnAgent(session) == null ? 0 : Number(((JsonObject)Workgroups["permissions"])[UserName(session)]);

        /// <summary>
        /// What the user may do now: the permitted actions that the agent's status leaves open.
        /// </summary>
        private long AgentActions(Session session)
        {
            long nStatus = OwnAgent(session) == null ? 0 : Number(OwnAgent(session)["status"]);
            long nClosed = (nStatus & AgentInWrapUp) != 0 ? WgLogin | WgEnterWrap : nStatus != 0 ? WgLogin | WgExitWrap : WgLogout | WgEnterWrap | WgExitWrap;
            return AgentPermissions(session) & ~nClosed;
        }

        private JsonObject QueueRow(Session session, JsonObject queue)
        {
            List<JsonObject> calls = ((JsonArray)queue["queued-calls"]).Cast<JsonObject>().ToList();
            Func<string, long> since = s => calls.Count == 0 ? 0 : m_lPresenceEpoch - calls.Max(c => Number(c[s])) * 1000;
            return new JsonObject
            {
                { "queue-id", queue["queue-id"] }, { "queue-ext", queue["queue-ext"] }, { "name", queue["name"] },
                { "warning-threshold-calls-in-queue", queue["warning-threshold-calls-in-queue"] }, { "warning-threshold-wait-time", queue["warning-threshold-wait-time"] },
                { "queued-call-count", calls.Count }, { "timestamp-longest-queued", since("queued-secs") }, { "timestamp-oldest-call", since("call-secs") },
                { "chm", queue["chm"] }, { "actions", AgentPermissions(session) & WgQueueActions },
            };
        }

        /// <summary>
        /// An agent as the wire carries it: the user's names and IM address from the directory, the status and the extension's presence.
        /// </summary>
        private JsonObject AgentRow(JsonObject agent)
        {
            string sExtension = Text(agent, "agent-ext");
            JsonObject user = Records.Cast<JsonObject>().FirstOrDefault(r => Number(r["source-type"]) == 1 && ExtensionOf(r) == sExtension) ?? new JsonObject();
            JsonObject im = Points(user).FirstOrDefault(p => Number(p["type"]) == Sip);
            JsonObject row = new JsonObject
            {
                { "agent-id", agent["agent-id"] }, { "agent-ext", sExtension }, { "first-name", Text(user, "first") }, { "last-name", Text(user, "last") },
                { "im-address", im == null ? string.Empty : Text(im, "addr") }, { "status", Number(agent["status"]) },
            };
            JsonObject presence = PresenceMembers(sExtension);
            foreach (string sName in presence.Names)
            {
                row.Put(sName, presence[sName]);
            }
            return row;
        }

        /// <summary>
        /// Changes the status of the user's own agent, if the action is open to it now, and tells the workgroups'
        /// sessions (the agent's own ones as agent 0) and the agent's sessions the actions now open.
        /// </summary>
        private JsonObject SetAgentStatus(Session session, JsonObject request, long nAction, long nStatus, string sEvent)
        {
            JsonObject agent = OwnAgent(session);
            if (agent == null || (request.Contains("agent-id") && Number(request["agent-id"]) != Number(agent["agent-id"])) || (AgentActions(session) & nAction) == 0)
            {
                return Refusal(Unsupported);
            }
            agent.Put("status", nStatus);
            foreach (Session other in m_sessions.Values.Where(s => s.Subscriptions.Exists(ja => Equals(ja[0], "workgroup"))).ToList())
            {
                QueueFor(new[] { other }, new JsonObject
                    { { "topic", "workgroup" }, { "message", sEvent }, { "agent-id", Text(other.User, "user-dn") == Text(agent, "agent-ext") ? 0 : agent["agent-id"] } });
            }
            QueueFor(SessionsOf(UserName(session), "workgroup"), new JsonObject { { "topic", "workgroup" }, { "message", "actions-changed-evt" }, { "actions", AgentActions(session) } });
            return new JsonObject();
        }
        #endregion
    }
}
