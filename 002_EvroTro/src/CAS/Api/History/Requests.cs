/*
 * Builds the JSON text of requests on the "history" topic. Each public method starts an object
 * through CreateRequest, which adds the shared headers via JsonUtilities under the given message
 * name. The method then adds that message's own fields and serializes the object. Nothing is sent
 * from here; callers receive only the string.
 */
using Jayrock.Json;

namespace EvroTro.CAS.Api.History
{
    #region CAS Request Wrappers
    public static class Requests
    {
        private static void AddRequestHeaders(JsonObject jo, string sMessage )
        {
            JsonUtilities.AddRequestHeaders(jo, "history", sMessage);
        }

        private static JsonObject CreateRequest( string sMessage )
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders( jo, sMessage );
            return jo;
        }

        public static string GetSize()
        {
            JsonObject jo = CreateRequest("get-count");
            return jo.ToString();
        }

        /// <summary>
        /// The GetRecords overloads add fields step by step: max alone, then a starting time label,
        /// then a call-type filter and a direction flag.
        /// </summary>
        public static string GetRecords(int nMaxRecs)
        {
            JsonObject jo = CreateRequest("get-recs");
            jo.Put("max", nMaxRecs);
            return jo.ToString();
        }

        public static string GetRecords(int nMaxRecs, long nRecStart)
        {
            JsonObject jo = CreateRequest("get-recs");
            jo.Put("max", nMaxRecs);
            jo.Put("timelabel-begin", nRecStart);
            return jo.ToString();
        }

        /// <summary>
        /// The filter is sent as the enum's integer, so histUnspecified goes out as -1 and
        /// histMissed as 2. The forward flag is a JSON boolean.
        /// </summary>
        public static string GetRecords(int nMaxRecs, bool bFwd, long nRecStart, EnumHistRecType eFilter)
        {
            JsonObject jo = CreateRequest( "get-recs" );
            jo.Put( "max", nMaxRecs );
            jo.Put("timelabel-begin", nRecStart);
            jo.Put( "filter-by-call-type", (int)eFilter );
            jo.Put( "forward", bFwd );
            return jo.ToString();
        }

        /// <summary>
        /// Record ids go out as a JSON array under "recids". An empty array sends an empty list,
        /// and a null array throws when the loop starts.
        /// </summary>
        public static string DeleteRecords(long[] arrayRecIDs)
        {
            JsonObject jo = CreateRequest( "delete-recs" );

            JsonArray array = new JsonArray();
            foreach( long nRecID in arrayRecIDs )
            {
                array.Add( nRecID );
            }
            jo.Put("recids", array);
            return jo.ToString();
        }

        public static string DeleteAll()
        {
            JsonObject jo = CreateRequest( "delete-all" );
            return jo.ToString();
        }

        public static string UpdateCallNote(long nRecID, string sNewNote)
        {
            JsonObject jo = CreateRequest( "update-note" );
            jo.Put("recid", nRecID);
            jo.Put("note", sNewNote);
            return jo.ToString();
        }

        /// <summary>
        /// Carries the same fields as UpdateCallNote; only the message name differs.
        /// </summary>
        public static string AppendToCallNote(long nRecID, string sNewNote)
        {
            JsonObject jo = CreateRequest("append-to-note");
            jo.Put("recid", nRecID);
            jo.Put("note", sNewNote);
            return jo.ToString();
        }

        public static string GetUserActions()
        {
            JsonObject jo = CreateRequest("get-user-actions");
            return jo.ToString();
        }

        /// <summary>
        /// Sent as integers by GetRecords: histTo starts at 0 and the rest follow in order, up to
        /// histRedirected at 4.
        /// </summary>
        public enum EnumHistRecType
        {
            histUnspecified = -1,
            histTo = 0,         // Outgoing calls
            histFrom,           // Incoming calls
            histMissed,         // Missed incoming calls
            histMissedMessage,  // Missed calls from people that left messages
            histRedirected,     // Calls delegated to someone else
        }
    }

    #endregion
}
