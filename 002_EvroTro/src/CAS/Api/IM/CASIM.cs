/*
 * Builds JSON request strings on the "im" topic. Each method creates an object, adds the shared
 * headers through JsonUtilities under its message name, puts any message fields, and returns the
 * serialized text.
 */
using Jayrock.Json;

namespace EvroTro.CAS.Api.IM
{
    #region CAS IM Request Factory Definitions

    // IM: Construct and return the request that send to CAS
    // returns: Return the requested command as a string
    public static class CASIM
    {
        private static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "im", sMessage);
        }

        /// <summary>
        /// The three get requests carry only headers and differ in message name alone.
        /// </summary>
        public static string GetIMSettingsJson()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-self-config");

            return jo.ToString();
        }

        public static string GetIMStatusJson()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-self-status");

            return jo.ToString();
        }

        public static string GetIMConnectionStatusJson()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-im-connection-status");

            return jo.ToString();
        }

        /// <summary>
        /// The presence value is put as given, with no range check; the note goes under "note".
        /// </summary>
        public static string GetIMSelfPresenceChangeJson(int presence, string sNotes)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "set-im-presence");
            jo.Put("presence", presence);
            jo.Put("note", sNotes);

            return jo.ToString();
        }

        public static string GetSaveIMAccountNameJson(string strAccountName, string strAddress)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "save-account-name");
            jo.Put("account-name", strAccountName);
            jo.Put("address", strAddress);


            return jo.ToString();
        }

        /// <summary>
        /// Sends only the note text, under "status-note", with no presence value.
        /// </summary>
        public static string GetSaveStatusNoteJson(string strStatusNote)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "save-status-note");
            jo.Put("status-note", strStatusNote);

            return jo.ToString();
        }
    }
    #endregion
}
