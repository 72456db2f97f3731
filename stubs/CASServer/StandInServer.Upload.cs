// Stand-in for the CAS server's contact import ("import-contacts"), which keeps the contacts that client
// programs upload from their users' own sources (Outlook): it keeps them in memory, by user and source,
// and obeys the import parameters of the data's "importContacts": "limit", the most contacts a user may
// keep, and "enabled". An admin changes them with "import-contacts.set-parameters", and the server tells
// the client programs in a "parameters-changed-evt".
using System.Collections.Generic;
using System.Linq;
using Jayrock.Json;

namespace CASServer
{
    public sealed partial class StandInServer
    {
        // The server's codes for refused imports (the client's CASErrorCode).
        private const int ImportOverLimit = unchecked((int)0x80000002);
        private const int ImportCancelled = unchecked((int)0x80000005);
        private const int ImportOutOfContext = unchecked((int)0x80000007);

        /// <summary>
        /// A user's contacts from one source, by their id (each with its members as the client names them),
        /// and the timestamps of the first and the last change.
        /// </summary>
        private sealed class ImportedSource
        {
            public readonly Dictionary<string, JsonObject> Contacts = new Dictionary<string, JsonObject>();
            public string First;
            public string Last;
        }

        // The sources of each user, by user name and source; the uploads under way, by session and source.
        private readonly Dictionary<string, Dictionary<string, ImportedSource>> m_imported = new Dictionary<string, Dictionary<string, ImportedSource>>();
        private readonly Dictionary<string, ImportedSource> m_importUploads = new Dictionary<string, ImportedSource>();

        partial void AddUploadHandlers()
        {
            m_handlers["import-contacts.statistics"] = (session, request) =>
            {
                JsonArray jaInfo = new JsonArray { new JsonArray { "source", "min-timestamp", "max-timestamp", "number" } };
                foreach (KeyValuePair<string, ImportedSource> source in ImportedSources(session))
                {
                    jaInfo.Add(new JsonArray { source.Key, source.Value.First, source.Value.Last, source.Value.Contacts.Count });
                }
                return new JsonObject { { "enabled", ImportParameters["enabled"] }, { "limit", ImportParameters["limit"] }, { "info", jaInfo } };
            };

            // A chunked upload replaces the source's contacts with those added until it ends (unless it aborts).
            m_handlers["import-contacts.begin-upload"] = (session, request) =>
            {
                if (!true.Equals(ImportParameters["enabled"]))
                {
                    return Refusal(ImportCancelled);
                }
                string sTimestamp = request["contacts-timestamp"] as string;
                m_importUploads[ImportKey(session, request)] = new ImportedSource { First = sTimestamp, Last = sTimestamp };
                return new JsonObject();
            };

            m_handlers["import-contacts.add"] = (session, request) =>
            {
                string sSource = request["source"] as string;
                ImportedSource target;
                bool bChunked = true.Equals(request["chunked"]);
                if (bChunked)
                {
                    if (!m_importUploads.TryGetValue(ImportKey(session, request), out target))
                    {
                        return Refusal(ImportOutOfContext);
                    }
                }
                else
                {
                    if (!true.Equals(ImportParameters["enabled"]))
                    {
                        return Refusal(ImportCancelled);
                    }
                    if (!ImportedSources(session).TryGetValue(sSource, out target))
                    {
                        target = new ImportedSource();
                        ImportedSources(session)[sSource] = target;
                    }
                }

                // The contacts come as a table whose first row names the members.
                JsonArray jaTable = request["contacts"] as JsonArray ?? new JsonArray();
                List<JsonObject> listContacts = new List<JsonObject>();
                foreach (JsonArray jaRow in jaTable.Cast<JsonArray>().Skip(1))
                {
                    JsonObject joContact = new JsonObject();
                    for (int i = 0; i < jaRow.Count; i++)
                    {
                        joContact.Put((string)((JsonArray)jaTable[0])[i], jaRow[i]);
                    }
                    listContacts.Add(joContact);
                }

                int nOthers = ImportedSources(session).Where(source => source.Key != sSource).Sum(source => source.Value.Contacts.Count);
                if (nOthers + target.Contacts.Keys.Union(listContacts.Select(jo => (string)jo["id"])).Count() > Int(ImportParameters["limit"]))
                {
                    return Refusal(ImportOverLimit);
                }
                foreach (JsonObject joContact in listContacts)
                {
                    target.Contacts[(string)joContact["id"]] = joContact;
                }
                if (!bChunked)
                {
                    target.First = target.First ?? request["contacts-timestamp"] as string;
                    target.Last = request["contacts-timestamp"] as string;
                }
                return new JsonObject();
            };

            m_handlers["import-contacts.end-upload"] = (session, request) =>
            {
                ImportedSource upload;
                if (!m_importUploads.TryGetValue(ImportKey(session, request), out upload))
                {
                    return Refusal(ImportOutOfContext);
                }
                m_importUploads.Remove(ImportKey(session, request));
                if (!true.Equals(request["abort"]))
                {
                    ImportedSources(session)[(string)request["source"]] = upload;
                }
                return new JsonObject();
            };

            m_handlers["import-contacts.delete"] = (session, request) =>
            {
                ImportedSource source;
                if (ImportedSources(session).TryGetValue((string)request["source"], out source))
                {
                    foreach (string sId in true.Equals(request["erase-all"]) ? source.Contacts.Keys.ToList() : (request["contacts"] as JsonArray ?? new JsonArray()).Cast<string>())
                    {
                        source.Contacts.Remove(sId);
                    }
                }
                return new JsonObject();
            };

            // The contacts of a source (those of "ids" only, if it is given), as a table whose first row names the members.
            m_handlers["import-contacts.get-contacts"] = (session, request) =>
            {
                ImportedSource source;
                ImportedSources(session).TryGetValue((string)request["source"], out source);
                JsonArray jaIds = request["ids"] as JsonArray;
                List<JsonObject> listContacts = (source == null ? new List<JsonObject>() : source.Contacts.Values.ToList())
                    .Where(jo => jaIds == null || jaIds.Contains(jo["id"])).ToList();
                string[] asNames = listContacts.Count == 0 ? new string[0] : listContacts[0].Names;
                JsonArray jaTable = new JsonArray { new JsonArray(asNames) };
                foreach (JsonObject joContact in listContacts)
                {
                    jaTable.Add(new JsonArray(asNames.Select(sName => joContact[sName]).ToArray()));
                }
                return new JsonObject { { "contacts", jaTable } };
            };

            // The admin's request: the parameters it gives change, for every user.
            m_handlers["import-contacts.set-parameters"] = (session, request) =>
            {
                foreach (string sName in new[] { "limit", "enabled" }.Where(request.Contains))
                {
                    ImportParameters.Put(sName, request[sName]);
                }
                QueueEvent(new JsonObject
                {
                    { "topic", "import-contacts" }, { "message", "parameters-changed-evt" },
                    { "limit", ImportParameters["limit"] }, { "enabled", ImportParameters["enabled"] },
                }, request);
                return new JsonObject();
            };
        }

        private JsonObject ImportParameters => (JsonObject)m_data["importContacts"];

        private static string ImportKey(Session session, JsonObject request) => session.Id + "\n" + request["source"];

        private Dictionary<string, ImportedSource> ImportedSources(Session session)
        {
            Dictionary<string, ImportedSource> sources;
            if (!m_imported.TryGetValue((string)session.User["username"], out sources))
            {
                sources = new Dictionary<string, ImportedSource>();
                m_imported[(string)session.User["username"]] = sources;
            }
            return sources;
        }
    }
}
