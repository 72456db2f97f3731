/*
 * Builds JSON request strings for the "admin" category of the CAS API. Each public method creates
 * a new JsonObject and has JsonUtilities.AddRequestHeaders stamp it with the category and a
 * message name. It then adds that message's fields and serializes the object, so no state is
 * shared between calls. Optional fields are left out rather than sent empty.
 */
using System.Collections.Generic;
using Jayrock.Json;


namespace EvroTro.CAS.Api.Admin
{
    public static class CASAdmin
    {
        /// <summary>
        /// This is the single place where the "admin" category is paired with each message name, so
        /// every builder here sends the same category.
        /// </summary>
        static void AddRequestHeaders(JsonObject jo, string message)
        {
            JsonUtilities.AddRequestHeaders(jo, "admin", message);
        }

        public static string GetCasConfig(bool nativeExtensions)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "cas-config");
            // Only a true value is written; false leaves the key out entirely.
            if (nativeExtensions == true)
            {
                jo.Put("native-extensions", nativeExtensions);
            }
            return jo.ToString();
        }        

        public static string GetServerFQDN(IEnumerable<string> extensions)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-server-fqdn");

            // Extensions are copied in enumeration order; an empty sequence still yields an empty
            // "extensions" array.
            JsonArray jaExtensions = new JsonArray();
            foreach (string extension in extensions)
            {
                jaExtensions.Add(extension);
            }

            jo.Put("extensions", jaExtensions);

            return (jo.ToString());
        }

        public static string QueryUserExt(IEnumerable<string> guiLoginNames)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "query-user-ext");

            JsonArray jaGuiLoginNames = new JsonArray();
            foreach (string name in guiLoginNames)
            {
                jaGuiLoginNames.Add(name);
            }

            jo.Put("names", jaGuiLoginNames);

            return (jo.ToString());
        }

        public static string QueryUserName(IEnumerable<string> extensions)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "query-user-name");

            JsonArray jaExtensions = new JsonArray();
            foreach (string ext in extensions)
            {
                jaExtensions.Add(ext);
            }

            jo.Put("extensions", jaExtensions);

            return (jo.ToString());
        }

        public static string QuerySubscription(string extContext, string evt)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "query-subscription");

            // An empty string means "not given" and omits the key. Both arguments must be
            // non-null, because Equals is called on them.
            if (!extContext.Equals(""))
            {
                jo.Put("ext-context", extContext);
            }

            if (!evt.Equals(""))
            {
                jo.Put("event", evt);
            }

            return (jo.ToString());
        }

        public static string GroupOp(IEnumerable<string> extContextList, string pattern, IEnumerable<string> operations)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "group-op");

            JsonArray jaExtContextList = new JsonArray();
            foreach (string extContextItem in extContextList)
            {
                jaExtContextList.Add(extContextItem);
            }

            jo.Put("ext-context-list", jaExtContextList);

            JsonArray jaOperations = new JsonArray();
            foreach (string op in operations)
            {
                // Each operation must be JSON object text, because it is parsed and nested as an
                // object. For example, the text {"a":1} appears in the "operation" array as an
                // object, not as a quoted string.
                JsonObject jObj = JsonUtilities.ParseJsonObject(op);                
                jaOperations.Add(jObj);
            }

            jo.Put("operation", jaOperations);

            if (!pattern.Equals(""))
            {
                jo.Put("pattern", pattern);
            }

            return (jo.ToString());
        }
    }
}
