/*
 * Builds JSON requests in the "presence" category for presence watches on groups of addresses and
 * for per-buddy presence alerts. Each kind has a matching cancel request. Every call builds and
 * serializes a fresh object, and the cancel calls take a cookie or token value from the caller.
 */
using Jayrock.Json;
using EvroTro.CAS.Api;


namespace EvroTro.CAS.Api.Presence
{
    public static class CASPresence
    {
        static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "presence", sMessage);
        }

        #region Register a watch for a group of addresses

        public static string GetSimplePresenceJson(string[] asAddresses)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-simple-presence");
            jo.Put("addresses", asAddresses);
            // pres-type is fixed for simple presence, so callers cannot choose it.
            jo.Put("pres-type", 6);
            return jo.ToString();
        }

        public static string CancelSimplePresenceJson(int nCookie)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "cancel-simple-presence");
            jo.Put("cookie", nCookie);
            return jo.ToString();
        }

        #endregion

        #region Alert for a specific buddy
        public static string SetPresenceAlertJson(int nBuddyID, int nSnoozeMinutes)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "set-presence-alert");
            jo.Put("buddy-id", nBuddyID);
            // Zero omits snooze-minutes; any other value, negative included, is sent.
            if (nSnoozeMinutes != 0)
            {
                jo.Put("snooze-minutes", nSnoozeMinutes);
            }
            return jo.ToString();
        }

        public static string SetPresenceAlertJson(string sName, string sExt, string sIM, int nSnoozeMinutes)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "set-presence-alert");
            // Each identifier is sent only when non-null and non-empty. With all three empty and a
            // snooze of zero, the request holds headers alone.
            if (!string.IsNullOrEmpty(sName))
            {
                jo.Put("name", sName);
            }
            if (!string.IsNullOrEmpty(sExt))
            {
                jo.Put("ext", sExt);
            }
            if (!string.IsNullOrEmpty(sIM))
            {
                jo.Put("im", sIM);
            }
            if (nSnoozeMinutes != 0)
            {
                jo.Put("snooze-minutes", nSnoozeMinutes);
            }
            return jo.ToString();
        }


        public static string CancelPresenceAlertJson(ulong ulAlertToken)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "cancel-presence-alert");
            // The token is a ulong, so the full unsigned 64-bit range is passed through.
            jo.Put("alert-token", ulAlertToken);

            return jo.ToString();
        }
        #endregion
    }
}
