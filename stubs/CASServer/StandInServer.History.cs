// Stand-in for the CAS server's call history service, which keeps each user's call log: it answers the
// clients' "history" requests from the records of the data's "history" section, kept in memory.
using System;
using System.Collections.Generic;
using Jayrock.Json;

namespace CASServer
{
    /// <summary>
    /// The data's "history" section: "user-actions" (what users may do: 1 clear all, 2 delete, 4 edit notes),
    /// "chunk" (the most records one answer holds), "columns" (the names of a record's fields) and "records"
    /// (each user's records as rows of those fields, in the order of their "time-label").
    /// Records go out as the server sends tables: the column names, then one row for each record.
    /// </summary>
    public sealed partial class StandInServer
    {
        partial void AddHistoryHandlers()
        {
            m_handlers["history.get-user-actions"] = (session, request) => new JsonObject { { "user-actions", HistorySection["user-actions"] } };
            m_handlers["history.get-count"] = (session, request) => new JsonObject { { "count", HistoryRecords(session).Count } };
            m_handlers["history.get-recs"] = GetHistoryRecords;
            m_handlers["history.delete-recs"] = DeleteHistoryRecords;
            m_handlers["history.delete-all"] = (session, request) =>
            {
                HistoryRecords(session).Clear();
                QueueEvent(new JsonObject { { "topic", "history" }, { "message", "all-deleted-evt" } }, request);
                return new JsonObject();
            };
            m_handlers["history.update-note"] = (session, request) => ChangeCallNote(session, request, false);
            m_handlers["history.append-to-note"] = (session, request) => ChangeCallNote(session, request, true);
        }

        private JsonObject HistorySection => (JsonObject)m_data["history"];

        private int HistoryColumn(string sName) => ((JsonArray)HistorySection["columns"]).IndexOf(sName);

        /// <summary>
        /// The session user's records (rows), kept in the data.
        /// </summary>
        private JsonArray HistoryRecords(Session session)
        {
            JsonObject joRecords = (JsonObject)HistorySection["records"];
            string sUser = (string)session.User["username"];
            if (!joRecords.Contains(sUser))
            {
                joRecords.Put(sUser, new JsonArray());
            }
            return (JsonArray)joRecords[sUser];
        }

        /// <summary>
        /// A table of copies of the rows, as they are now.
        /// </summary>
        private JsonArray HistoryTable(IEnumerable<JsonArray> rows)
        {
            JsonArray jaTable = new JsonArray { HistorySection["columns"] };
            foreach (JsonArray jaRow in rows)
            {
                jaTable.Add(new JsonArray(jaRow));
            }
            return jaTable;
        }

        /// <summary>
        /// "max" records (no more than the data's "chunk") after the one of "timelabel-begin", if given.
        /// </summary>
        private JsonObject GetHistoryRecords(Session session, JsonObject joRequest)
        {
            long nBegin = Number(joRequest["timelabel-begin"]);
            long nMax = Math.Min(Number(joRequest["max"]), Number(HistorySection["chunk"]));
            int nTimeLabel = HistoryColumn("time-label");
            List<JsonArray> rows = new List<JsonArray>();
            foreach (JsonArray jaRow in HistoryRecords(session))
            {
                if (rows.Count < nMax && Number(jaRow[nTimeLabel]) > nBegin)
                {
                    rows.Add(jaRow);
                }
            }
            return new JsonObject { { "records", HistoryTable(rows) } };
        }

        private JsonArray FindHistoryRecord(Session session, long nRecId)
        {
            int nRecIdColumn = HistoryColumn("recid");
            foreach (JsonArray jaRow in HistoryRecords(session))
            {
                if (Number(jaRow[nRecIdColumn]) == nRecId)
                {
                    return jaRow;
                }
            }
            return null;
        }

        private static JsonObject NoSuchRecord(object recid) => new JsonObject { { "response", -1 }, { "error", "no record " + recid } };

        private JsonObject DeleteHistoryRecords(Session session, JsonObject joRequest)
        {
            List<JsonArray> rows = new List<JsonArray>();
            foreach (object recid in (JsonArray)joRequest["recids"])
            {
                JsonArray jaRow = FindHistoryRecord(session, Number(recid));
                if (jaRow == null)
                {
                    return NoSuchRecord(recid);
                }
                rows.Add(jaRow);
            }
            foreach (JsonArray jaRow in rows)
            {
                HistoryRecords(session).Remove(jaRow);
            }
            QueueEvent(new JsonObject { { "topic", "history" }, { "message", "recs-deleted-evt" }, { "recids", "$recids" } }, joRequest);
            return new JsonObject();
        }

        /// <summary>
        /// Sets the record's note to "note", or adds "note" at its end; the clients get the changed record.
        /// </summary>
        private JsonObject ChangeCallNote(Session session, JsonObject joRequest, bool bAppend)
        {
            JsonArray jaRow = FindHistoryRecord(session, Number(joRequest["recid"]));
            if (jaRow == null)
            {
                return NoSuchRecord(joRequest["recid"]);
            }
            int nNote = HistoryColumn("note");
            jaRow[nNote] = (bAppend ? (string)jaRow[nNote] : string.Empty) + (string)joRequest["note"];
            QueueEvent(new JsonObject { { "topic", "history" }, { "message", "rec-changed-evt" }, { "record", HistoryTable(new[] { jaRow }) } }, joRequest);
            return new JsonObject();
        }
    }
}
