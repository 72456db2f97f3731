// Stand-in for the CAS server's contact import ("import-contacts"), beyond the uploads of
// StandInServer.Contacts.cs: what a client program that keeps the server in step with its user's own
// contacts needs besides: the statistics of the user's sources, contacts added and deleted one at a time,
// the contacts of a source, and the admin's import parameters: the contacts section's "uploadLimit" and
// "uploadEnabled" (while it is false, uploads and additions are refused), which an admin sets with
// "import-contacts.set-parameters" and the server announces in a "parameters-changed-evt".
using System;
using System.Collections.Generic;
using System.Linq;
using Jayrock.Json;

namespace CASServer
{
    public sealed partial class StandInServer
    {
        private const int ImportCancelled = unchecked((int)0x80000005);

        // The timestamps of the first and the last change of each user's source, by user and source;
        // the timestamps of the uploads under way, by session and source.
        private readonly Dictionary<string, string[]> m_importTimestamps = new Dictionary<string, string[]>();
        private readonly Dictionary<string, string> m_importBegun = new Dictionary<string, string>();

        partial void AddUploadHandlers()
        {
            Func<Session, JsonObject, JsonObject> beginUpload = m_handlers["import-contacts.begin-upload"];
            m_handlers["import-contacts.begin-upload"] = (session, request) =>
            {
                if (false.Equals(Contacts["uploadEnabled"]))
                {
                    return Failure(ImportCancelled, "the import is turned off");
                }
                m_importBegun[UploadKey(session, request)] = Text(request, "contacts-timestamp");
                return beginUpload(session, request);
            };

            Func<Session, JsonObject, JsonObject> endUpload = m_handlers["import-contacts.end-upload"];
            m_handlers["import-contacts.end-upload"] = (session, request) =>
            {
                JsonObject joResult = endUpload(session, request);
                string sTimestamp;
                if (!joResult.Contains("response") && !true.Equals(request["abort"]) && m_importBegun.TryGetValue(UploadKey(session, request), out sTimestamp))
                {
                    m_importTimestamps[UserName(session) + "\n" + Text(request, "source")] = new[] { sTimestamp, sTimestamp };
                }
                m_importBegun.Remove(UploadKey(session, request));
                return joResult;
            };

            Func<Session, JsonObject, JsonObject> addChunk = m_handlers["import-contacts.add"];
            m_handlers["import-contacts.add"] = (session, request) => true.Equals(request["chunked"]) ? addChunk(session, request) : AddOneByOne(session, request, addChunk);

            m_handlers["import-contacts.delete"] = (session, request) =>
            {
                JsonArray jaIds = request["contacts"] as JsonArray ?? new JsonArray();
                foreach (JsonObject record in Uploaded(session, Text(request, "source")).Where(r => true.Equals(request["erase-all"]) || jaIds.Contains(ContactId(r))).ToList())
                {
                    Records.Remove(record);
                }
                return new JsonObject();
            };

            m_handlers["import-contacts.statistics"] = (session, request) =>
            {
                JsonArray jaInfo = new JsonArray { new JsonArray { "source", "min-timestamp", "max-timestamp", "number" } };
                foreach (IGrouping<string, JsonObject> source in Uploaded(session, null).GroupBy(r => Text(r, "source-name")))
                {
                    string[] asTimestamps;
                    m_importTimestamps.TryGetValue(UserName(session) + "\n" + source.Key, out asTimestamps);
                    jaInfo.Add(new JsonArray { source.Key, asTimestamps?[0], asTimestamps?[1], source.Count() });
                }
                return new JsonObject { { "enabled", !false.Equals(Contacts["uploadEnabled"]) }, { "limit", Contacts["uploadLimit"] }, { "info", jaInfo } };
            };

            // A source's contacts (those of "ids" only, if it is given), as a table whose first row names the members.
            m_handlers["import-contacts.get-contacts"] = (session, request) =>
            {
                JsonArray jaIds = request["ids"] as JsonArray;
                JsonArray jaTable = new JsonArray { new JsonArray { "id", "1st-name", "mid-name", "last-name", "company", "department", "contact-points" } };
                foreach (JsonObject record in Uploaded(session, Text(request, "source")).Where(r => jaIds == null || jaIds.Contains(ContactId(r))))
                {
                    JsonArray jaPoints = new JsonArray { new JsonArray { "addr", "field" } };
                    jaPoints.AddRange(Points(record).Select(point => new JsonArray { point["addr"], point["field"] }).ToList());
                    jaTable.Add(new JsonArray { ContactId(record), record["first"], record["mid"], record["last"], record["co"], record["dept"], jaPoints });
                }
                return new JsonObject { { "contacts", jaTable } };
            };

            m_handlers["import-contacts.set-parameters"] = (session, request) =>
            {
                if (request.Contains("limit"))
                {
                    Contacts.Put("uploadLimit", request["limit"]);
                }
                if (request.Contains("enabled"))
                {
                    Contacts.Put("uploadEnabled", request["enabled"]);
                }
                QueueEvent(new JsonObject
                {
                    { "topic", "import-contacts" }, { "message", "parameters-changed-evt" },
                    { "limit", Contacts["uploadLimit"] }, { "enabled", !false.Equals(Contacts["uploadEnabled"]) },
                }, request);
                return new JsonObject();
            };
        }

        /// <summary>
        /// The user's uploaded records from the source (from every source if null).
        /// </summary>
        private IEnumerable<JsonObject> Uploaded(Session session, string sSource)
        {
            return Records.Cast<JsonObject>().Where(r => Text(r, "owner") == UserName(session) && Number(r["source-type"]) == External
                && (sSource == null || Text(r, "source-name") == sSource));
        }

        // An uploaded record's id is its source's name and the contact's id in the source.
        private static string ContactId(JsonObject record) => Text(record, "id").Substring(Text(record, "source-name").Length + 1);

        /// <summary>
        /// Contacts added outside an upload take the place of those of their ids: they are read as a chunk of an
        /// upload of their own (which leaves out those it can't take), and refused whole if the user's contacts
        /// would pass the "uploadLimit".
        /// </summary>
        private JsonObject AddOneByOne(Session session, JsonObject request, Func<Session, JsonObject, JsonObject> addChunk)
        {
            if (false.Equals(Contacts["uploadEnabled"]))
            {
                return Failure(ImportCancelled, "the import is turned off");
            }
            string sKey = UploadKey(session, request);
            List<JsonObject> listUnderWay;
            bool bUnderWay = m_uploads.TryGetValue(sKey, out listUnderWay);
            m_uploads[sKey] = new List<JsonObject>();
            JsonObject joResult = addChunk(session, request);
            List<JsonObject> listAdded = m_uploads[sKey];
            if (bUnderWay)
            {
                m_uploads[sKey] = listUnderWay;
            }
            else
            {
                m_uploads.Remove(sKey);
            }
            if (joResult.Contains("response") && Number(joResult["response"]) != ImportBadInputData)
            {
                return joResult;
            }

            List<JsonObject> listReplaced = Uploaded(session, Text(request, "source")).Where(r => listAdded.Any(a => Text(a, "id") == Text(r, "id"))).ToList();
            if (Uploaded(session, null).Count() - listReplaced.Count + listAdded.Count > Number(Contacts["uploadLimit"]))
            {
                return Failure(ImportLimitExceeded, "more contacts than the limit of " + Number(Contacts["uploadLimit"]));
            }
            foreach (JsonObject record in listReplaced)
            {
                Records.Remove(record);
            }
            Records.AddRange(listAdded);

            string sSourceKey = UserName(session) + "\n" + Text(request, "source");
            string[] asTimestamps;
            m_importTimestamps.TryGetValue(sSourceKey, out asTimestamps);
            m_importTimestamps[sSourceKey] = new[] { asTimestamps?[0] ?? Text(request, "contacts-timestamp"), Text(request, "contacts-timestamp") };
            return joResult;
        }
    }
}
