/*
 * Builds client-toolbar topic requests. Each method stamps headers through JsonUtilities and adds
 * toolbar fields, leaving some optional fields out when they hold their default value.
 */
using Jayrock.Json;
using EvroTro.CAS.Api;


namespace EvroTro.CAS.Api.Toolbars
{
    public static class CASToolbars
    {
        private static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "client-toolbar", sMessage);
        }

        public static string GetToolbarsJSON(bool bIncludeButtons)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-toolbars");

            // include-buttons is sent only when true; false omits the key.
            if (bIncludeButtons)
                jo.Put("include-buttons", bIncludeButtons);

            return jo.ToString();
        }

        public static string GetToolbarButtonsJSON(int nToolbarID, int nButtonIndex)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-toolbar-buttons");

            jo.Put("toolbar-id", nToolbarID);

            // A zero index leaves button-index out, so the request names only the toolbar.
            if (nButtonIndex != 0)
                jo.Put("button-index", nButtonIndex);

            return jo.ToString();
        }

        public static string PerformServerActionJSON(int nToolbarID, int nButtonIndex, string sCallID, string sTarget)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "perform-server-action");

            jo.Put("toolbar-id", nToolbarID);
            // Here button-index is always sent, even when it is 0.
            jo.Put("button-index", nButtonIndex);

            // A null or empty call ID or target is omitted.
            if (!string.IsNullOrEmpty(sCallID))
                jo.Put("call-id", sCallID);

            if (!string.IsNullOrEmpty(sTarget))
                jo.Put("target", sTarget);

            return jo.ToString();
        }

        public static string SetToolbarHiddenJSON(int nToolbarID, bool bHidden)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "set-toolbar-hidden");

            jo.Put("toolbar-id", nToolbarID);
            jo.Put("hidden", bHidden);

            return jo.ToString();
        }
    }
}
