/*
 * Builds JSON requests for the "bca-mon" category: one parameterless listing request and three
 * that target a single item by its integer "bca-id". Each call makes and serializes a fresh
 * object.
 */
using Jayrock.Json;

namespace EvroTro.CAS.Api.BCA
{
    public class CASBCA
    {
        private static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "bca-mon", sMessage);
        }

        #region BCA Commands

        /// <summary>
        /// The request carries no fields beyond those added by the shared header helper.
        /// </summary>
        public static string GetRetrieveBCAItemsJson()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-monitored-bcas");

            return (jo.ToString());
        }

        public static string GetRetrieveCallJson(int nBCAID)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "retrieve-call");
            jo.Put("bca-id", nBCAID);
            return (jo.ToString());
        }

        /// <summary>
        /// Set and append produce identical bodies, bca-id plus note, and differ only in the
        /// message name.
        /// </summary>
        public static string GetSetCallNoteJson(int nBCAID, string sNote)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "set-call-note");
            jo.Put("bca-id", nBCAID);
            jo.Put("note", sNote);
            return (jo.ToString());
        }

        public static string GetAppendToCallNoteJson(int nBCAID, string sNote)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "append-to-call-note");
            jo.Put("bca-id", nBCAID);
            jo.Put("note", sNote);
            return (jo.ToString());
        }

        #endregion
    }
}
