// Stand-in for the CAS server's settings services, which can't be had here: what a client reads of its user at
// sign-in and the server's version with the client upgrade ("config"), the configuration database ("system"
// "config": list, read, create and delete on its tables) and programmed toolbars ("client-toolbar": definitions,
// hiding, server actions), working on the records of the data's "settings" section, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Jayrock.Json;

namespace CASServer
{
    /// <summary>
    /// The "settings" section holds, by extension, each person's "user-info", "web-conference-settings",
    /// "ecr-forwarding-info" and call handling mode ("chm"); the "server-version" with the client versions of each
    /// client type; the database's "tables" (each with its typed "columns", its "rows" in column order and the
    /// "associations" whose rows a create carries, into the named table); and the "toolbars", each seen by its
    /// "users" or, if "global", by all, and hidden by those in its "hidden-by".
    /// </summary>
    public sealed partial class StandInServer
    {
        // The client's ClientUpgrade.Requirement.
        private const int UnknownClientType = -2, BadClientVersion = -1, UpgradeAvailable = 1, UpgradeRecommended = 2, UpgradeRequired = 3;

        // The button function with a server action here (the client's FunctionID), and the call handling mode (Available)
        // a toolbar shows for an extension whose mode it doesn't know.
        private const long ChangeCHM = 42;
        private const long DefaultCHM = 1;

        // Bits of a toolbar button's "flags" and of its status' "flags" (the client's ButtonFlags and ButtonStatusFlags).
        private const long ServerActionAvailable = 0x1, ServerSupportsName = 0x10, ServerSupportsCallHandling = 0x20, ActionRequiresTarget = 0x100;
        private const long ButtonEnabled = 0x1, ButtonPressed = 0x2;
        private const long StateIdle = 2;

        // The database's answer to an action that failed.
        private const int DatabaseError = -1;

        partial void AddSettingsHandlers()
        {
            m_handlers["config.get-user-info"] = (session, request) => PersonSettings(session, "user-info");
            m_handlers["config.get-web-conference-settings"] = (session, request) => PersonSettings(session, "web-conference-settings");
            m_handlers["config.get-ecr-forwarding-info"] = (session, request) => PersonSettings(session, "ecr-forwarding-info");
            m_handlers["config.get-server-version"] = (session, request) => ServerVersion(request);

            m_handlers["system.config"] = (session, request) => RunDatabaseActions(request);

            m_handlers["client-toolbar.get-toolbars"] = (session, request) => new JsonObject
            {
                { "toolbars", new JsonArray(Toolbars.Where(t => Sees(session, t)).Select(t => ToolbarAsSeen(session, t, request["include-buttons"] is bool && (bool)request["include-buttons"]))) }
            };
            m_handlers["client-toolbar.set-toolbar-hidden"] = (session, request) =>
            {
                JsonObject toolbar = Toolbars.FirstOrDefault(t => Number(t["toolbar-id"]) == Number(request["toolbar-id"]) && Sees(session, t));
                if (toolbar == null)
                {
                    return Failure(NotFound, "no such toolbar");
                }
                bool bHidden = request["hidden"] is bool && (bool)request["hidden"];
                JsonArray jaHiddenBy = new JsonArray(((JsonArray)toolbar["hidden-by"] ?? new JsonArray()).Cast<string>().Where(s => s != DN(session)));
                if (bHidden)
                {
                    jaHiddenBy.Add(DN(session));
                }
                toolbar.Put("hidden-by", jaHiddenBy);
                QueueEvent(new JsonObject { { "topic", "client-toolbar" }, { "message", "toolbar-hidden-evt" }, { "toolbar-id", toolbar["toolbar-id"] }, { "hidden", bHidden } }, request);
                return new JsonObject();
            };
            m_handlers["client-toolbar.perform-server-action"] = PerformServerAction;
        }

        #region User settings and server version
        private JsonObject Settings => (JsonObject)m_data["settings"];

        private static string DN(Session session) => (string)session.User["user-dn"];

        private JsonObject Person(string sDN) => ((JsonObject)Settings["people"])[sDN] as JsonObject;

        /// <summary>
        /// A part of the session's user's settings, or a failure if the user has none.
        /// </summary>
        private JsonObject PersonSettings(Session session, string sPart)
        {
            JsonObject person = Person(DN(session));
            return person != null && person[sPart] is JsonObject ? Copy((JsonObject)person[sPart]) : Failure(NotFound, "no " + sPart + " for this user");
        }

        /// <summary>
        /// The server's version and, for a client that tells its type and version, what it needs to upgrade to the
        /// type's latest version: required below the type's minimum, recommended below its recommended version,
        /// available below the latest, with the location of the latest.
        /// </summary>
        private JsonObject ServerVersion(JsonObject request)
        {
            JsonObject server = (JsonObject)Settings["server-version"];
            JsonObject answer = new JsonObject { { "version", server["version"] } };
            if (!request.Contains("client-type"))
            {
                return answer;
            }

            JsonObject client = ((JsonObject)server["clients"])[Number(request["client-type"]).ToString(CultureInfo.InvariantCulture)] as JsonObject;
            Version version;
            int nRequirement = client == null ? UnknownClientType
                : !Version.TryParse(Text(request, "client-version"), out version) ? BadClientVersion
                : version < Version.Parse(Text(client, "minimum")) ? UpgradeRequired
                : version < Version.Parse(Text(client, "recommended")) ? UpgradeRecommended
                : version < Version.Parse(Text(client, "latest")) ? UpgradeAvailable : 0;
            answer.Put("upgrade-requirement", nRequirement);
            if (nRequirement > 0)
            {
                answer.Put("upgrade-location", client["location"]);
            }
            return answer;
        }
        #endregion

        #region Database
        private JsonObject Tables => (JsonObject)Settings["tables"];

        private static JsonObject Columns(JsonObject table) => (JsonObject)table["columns"];

        private static JsonArray Rows(JsonObject table) => (JsonArray)table["rows"];

        private static string IdColumn(JsonObject table) => Columns(table).Names.FirstOrDefault(n => (string)Columns(table)[n] == "id");

        /// <summary>
        /// Runs the request's actions in their order, all or none: if one fails, the tables are put back as they were.
        /// Each action has its result: "error" 0 and, for a list or read, the "rowset" (a row of the column names,
        /// then the rows).
        /// </summary>
        private JsonObject RunDatabaseActions(JsonObject request)
        {
            Dictionary<string, JsonArray> before = Tables.Names.ToDictionary(n => n, n => new JsonArray(Rows((JsonObject)Tables[n])));
            JsonArray jaResults = new JsonArray(((JsonArray)request["actions"] ?? new JsonArray()).Cast<JsonObject>().Select(RunDatabaseAction).ToList());
            if (jaResults.Cast<JsonObject>().Any(r => Number(r["error"]) != 0))
            {
                foreach (KeyValuePair<string, JsonArray> rows in before)
                {
                    ((JsonObject)Tables[rows.Key]).Put("rows", rows.Value);
                }
            }
            return new JsonObject { { "system.config.response", new JsonObject { { "results", jaResults } } } };
        }

        private JsonObject RunDatabaseAction(JsonObject action)
        {
            JsonObject table = Tables[Text(action, "object")] as JsonObject;
            if (table == null)
            {
                return DatabaseFailure("no such object: " + Text(action, "object"));
            }
            try
            {
                switch (Text(action, "action"))
                {
                    case "list":
                        return Rowset(table, Matching(table, Conditions(action["filter"] as JsonArray).Concat(Conditions(action["key"] as JsonObject))));
                    case "read":
                        return Rowset(table, Matching(table, Conditions(action["key"] as JsonObject)));
                    case "create":
                        JsonArray row = Create(table, action["values"] as JsonObject ?? new JsonObject(), action["associations"] as JsonArray);
                        string sId = IdColumn(table);
                        return new JsonObject { { "error", 0 }, { "key", sId == null ? new JsonObject() : new JsonObject { { sId, row[Column(table, sId)] } } } };
                    case "delete":
                        List<JsonArray> listRows = Matching(table, Conditions(action["key"] as JsonObject)).ToList();
                        if (listRows.Count == 0)
                        {
                            return DatabaseFailure("no such row in " + Text(action, "object"));
                        }
                        listRows.ForEach(r => Delete(table, r));
                        return new JsonObject { { "error", 0 } };
                    default:
                        return DatabaseFailure("unsupported action: " + Text(action, "action"));
                }
            }
            catch (FormatException x)
            {
                return DatabaseFailure(x.Message);
            }
        }

        private static JsonObject DatabaseFailure(string sError) => new JsonObject { { "error", DatabaseError }, { "error-desc", sError } };

        private static int Column(JsonObject table, string sName)
        {
            int nColumn = Array.IndexOf(Columns(table).Names, sName);
            if (nColumn < 0)
            {
                throw new FormatException("no such column: " + sName);
            }
            return nColumn;
        }

        /// <summary>
        /// The (column, value) pairs of a filter: "column=?" followed by the value.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> Conditions(JsonArray jaFilter)
        {
            for (int i = 0; jaFilter != null && i + 1 < jaFilter.Count; i += 2)
            {
                string sCondition = Convert.ToString(jaFilter[i], CultureInfo.InvariantCulture);
                if (!sCondition.EndsWith("=?", StringComparison.Ordinal))
                {
                    throw new FormatException("unsupported filter: " + sCondition);
                }
                yield return new KeyValuePair<string, object>(sCondition.Substring(0, sCondition.Length - 2), jaFilter[i + 1]);
            }
        }

        private static IEnumerable<KeyValuePair<string, object>> Conditions(JsonObject joKey)
        {
            return joKey == null ? Enumerable.Empty<KeyValuePair<string, object>>() : joKey.Names.Select(n => new KeyValuePair<string, object>(n, joKey[n]));
        }

        /// <summary>
        /// A value as the database compares it: text, with a boolean as 1 or 0.
        /// </summary>
        private static string ValueText(object o) => o == null ? null : o is bool ? ((bool)o ? "1" : "0") : Convert.ToString(o, CultureInfo.InvariantCulture);

        private static IEnumerable<JsonArray> Matching(JsonObject table, IEnumerable<KeyValuePair<string, object>> conditions)
        {
            List<KeyValuePair<int, string>> listColumns = conditions.Select(c => new KeyValuePair<int, string>(Column(table, c.Key), ValueText(c.Value))).ToList();
            return Rows(table).Cast<JsonArray>().Where(r => listColumns.All(c => ValueText(r[c.Key]) == c.Value));
        }

        private static JsonObject Rowset(JsonObject table, IEnumerable<JsonArray> rows)
        {
            JsonArray jaRowset = new JsonArray { new JsonArray(Columns(table).Names) };
            jaRowset.AddRange(rows.ToList());
            return new JsonObject { { "error", 0 }, { "rowset", jaRowset } };
        }

        /// <summary>
        /// A value stored in a column of the type: "int" (a number, or null for an empty text), "bool" (from a
        /// boolean, a number or its text) or "text".
        /// </summary>
        private static object ColumnValue(string sType, object o)
        {
            string sText = ValueText(o);
            if (o == null || (sType != "text" && sText.Length == 0))
            {
                return null;
            }
            switch (sType)
            {
                case "bool":
                    return o is bool ? o : sText == "1" || sText.Equals("true", StringComparison.OrdinalIgnoreCase) ? true
                        : sText == "0" || sText.Equals("false", StringComparison.OrdinalIgnoreCase) ? (object)false
                        : throw new FormatException("not a boolean: " + sText);
                case "text":
                    return sText;
                default:
                    return new JsonNumber(long.Parse(sText, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Adds a row of the values (its "id" column numbered after the table's highest), and the rows of its
        /// associations (each a row of column names, then rows of values) to their tables, each child row with
        /// the new row's id.
        /// </summary>
        private JsonArray Create(JsonObject table, JsonObject joValues, JsonArray jaAssociations)
        {
            string[] asColumns = Columns(table).Names;
            foreach (string sName in joValues.Names.Where(n => Array.IndexOf(asColumns, n) < 0))
            {
                throw new FormatException("no such column: " + sName);
            }
            string sId = IdColumn(table);
            JsonArray row = new JsonArray(asColumns.Select(c => c == sId
                ? new JsonNumber((Rows(table).Cast<JsonArray>().Select(r => Number(r[Column(table, sId)])).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture))
                : ColumnValue((string)Columns(table)[c], joValues[c])).ToList());
            Rows(table).Add(row);

            foreach (JsonObject association in (jaAssociations ?? new JsonArray()).Cast<JsonObject>())
            {
                foreach (string sName in association.Names)
                {
                    string sChild = ((JsonObject)table["associations"] ?? new JsonObject())[sName] as string;
                    if (sChild == null)
                    {
                        throw new FormatException("no such association: " + sName);
                    }
                    JsonArray jaChildRows = (JsonArray)association[sName];
                    JsonArray jaHeader = (JsonArray)jaChildRows[0];
                    foreach (JsonArray jaValues in jaChildRows.Cast<JsonArray>().Skip(1))
                    {
                        JsonObject joChild = new JsonObject { { sId, row[Column(table, sId)] } };
                        for (int i = 0; i < jaHeader.Count; i++)
                        {
                            joChild.Put((string)jaHeader[i], jaValues[i]);
                        }
                        Create((JsonObject)Tables[sChild], joChild, null);
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Removes the row and, with it, the rows of its associations.
        /// </summary>
        private void Delete(JsonObject table, JsonArray row)
        {
            Rows(table).Remove(row);
            string sId = IdColumn(table);
            foreach (string sChild in ((JsonObject)table["associations"] ?? new JsonObject()).Names.Select(n => (string)((JsonObject)table["associations"])[n]))
            {
                JsonObject child = (JsonObject)Tables[sChild];
                Matching(child, new[] { new KeyValuePair<string, object>(sId, row[Column(table, sId)]) }).ToList().ForEach(r => Delete(child, r));
            }
        }
        #endregion

        #region Programmed toolbars
        private IEnumerable<JsonObject> Toolbars => ((JsonArray)Settings["toolbars"]).Cast<JsonObject>();

        private static IEnumerable<JsonObject> Buttons(JsonObject toolbar) => ((JsonArray)toolbar["buttons"] ?? new JsonArray()).Cast<JsonObject>();

        private static bool Sees(Session session, JsonObject toolbar) =>
            (toolbar["global"] is bool && (bool)toolbar["global"]) || ((JsonArray)toolbar["users"] ?? new JsonArray()).Contains(DN(session));

        private long CallHandlingMode(string sDN)
        {
            JsonObject person = Person(sDN);
            return person != null && person.Contains("chm") ? Number(person["chm"]) : DefaultCHM;
        }

        /// <summary>
        /// The toolbar as the session's user sees it: hidden or not, and its buttons (if asked for) with their status.
        /// </summary>
        private JsonObject ToolbarAsSeen(Session session, JsonObject toolbar, bool bButtons)
        {
            JsonObject seen = new JsonObject
            {
                { "toolbar-id", toolbar["toolbar-id"] },
                { "name", toolbar["name"] },
                { "global", toolbar["global"] is bool && (bool)toolbar["global"] },
                { "hidden", ((JsonArray)toolbar["hidden-by"] ?? new JsonArray()).Contains(DN(session)) },
            };
            if (bButtons)
            {
                seen.Put("buttons", new JsonArray(Buttons(toolbar).Select(b =>
                {
                    JsonObject button = Copy(b);
                    button.Put("toolbar-id", toolbar["toolbar-id"]);
                    button.Put("status", ButtonStatus(b, Subject(b, DN(session))));
                    return button;
                }).ToList()));
            }
            return seen;
        }

        /// <summary>
        /// The extension a button shows and acts on: its target, or else the extension of the user who sees it.
        /// </summary>
        private static string Subject(JsonObject button, string sViewerDN) => Text(button, "target").Length > 0 ? Text(button, "target") : sViewerDN;

        /// <summary>
        /// A button's status for its extension: enabled; a call handling mode button pressed while the extension is
        /// in its mode; and the extension's name and mode where the button shows them.
        /// </summary>
        private JsonObject ButtonStatus(JsonObject button, string sSubject)
        {
            long nCHM = CallHandlingMode(sSubject);
            JsonObject status = new JsonObject
            {
                { "flags", ButtonEnabled | (Number(button["function"]) == ChangeCHM && Number(button["chm"]) == nCHM ? ButtonPressed : 0) },
                { "state-detail", StateIdle },
            };
            if ((Number(button["flags"]) & ServerSupportsName) != 0)
            {
                JsonObject info = Person(sSubject)?["user-info"] as JsonObject;
                status.Put("name", info == null ? sSubject : (Text(info, "first-name") + " " + Text(info, "last-name")).Trim());
            }
            if ((Number(button["flags"]) & ServerSupportsCallHandling) != 0)
            {
                status.Put("chm", nCHM);
            }
            return status;
        }

        /// <summary>
        /// Runs a button's server action: a call handling mode button puts its extension (the target, or the user's
        /// own) in its mode, if the user is that extension or has been authorized by it; its presence follows, and the
        /// buttons that show that extension get their new status.
        /// </summary>
        private JsonObject PerformServerAction(Session session, JsonObject request)
        {
            JsonObject toolbar = Toolbars.FirstOrDefault(t => Number(t["toolbar-id"]) == Number(request["toolbar-id"]) && Sees(session, t));
            JsonObject button = toolbar == null ? null : Buttons(toolbar).FirstOrDefault(b => Number(b["button-index"]) == Number(request["button-index"]));
            if (button == null)
            {
                return Failure(NotFound, "no such toolbar button");
            }
            if ((Number(button["flags"]) & ServerActionAvailable) == 0 || Number(button["function"]) != ChangeCHM)
            {
                return Failure(Unsupported, "the button has no server action");
            }
            string sTarget = Text(request, "target").Length > 0 ? Text(request, "target") : Text(button, "target");
            if ((Number(button["flags"]) & ActionRequiresTarget) != 0 && sTarget.Length == 0)
            {
                return Failure(-1, "the action needs a target");
            }

            string sSubject = sTarget.Length > 0 ? sTarget : DN(session);
            JsonObject person = Person(sSubject);
            if (person == null)
            {
                return Failure(NotFound, "no such extension");
            }
            if (sSubject != DN(session) && !Matching((JsonObject)Tables["CallHandlingModeDelegation"], new[]
                {
                    new KeyValuePair<string, object>("GrantorDN", sSubject), new KeyValuePair<string, object>("AuthorizedDN", DN(session))
                }).Any())
            {
                return Failure(-1, "not authorized to change the call handling mode of " + sSubject);
            }

            person.Put("chm", button["chm"]);
            PresenceOf(sSubject)?.Put("chm", button["chm"]);
            UpdatePresence(sSubject);
            foreach (JsonObject shown in Toolbars)
            {
                // A button without a target shows the extension of each user who sees it: only a toolbar of the
                // extension's own user shows it.
                foreach (JsonObject b in Buttons(shown).Where(b => Text(b, "target") == sSubject || (Text(b, "target").Length == 0
                    && !(shown["global"] is bool && (bool)shown["global"]) && ((JsonArray)shown["users"] ?? new JsonArray()).Contains(sSubject))))
                {
                    QueueEvent(new JsonObject
                    {
                        { "topic", "client-toolbar" }, { "message", "toolbar-button-status-evt" }, { "toolbar-id", shown["toolbar-id"] },
                        { "button-index", b["button-index"] }, { "button-status", ButtonStatus(b, sSubject) },
                    }, request);
                }
            }
            return new JsonObject();
        }
        #endregion
    }
}
