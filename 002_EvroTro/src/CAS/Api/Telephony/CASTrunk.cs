/*
 * Builds JSON request strings on the "trunk" topic. Each method creates an object, adds the shared
 * headers via JsonUtilities under its message name, adds the trunk fields and returns the
 * serialized text. Trunks are addressed by integer ccoid, one at a time or as a list.
 */
using System;
using Jayrock.Json;
using System.Collections.Generic;

namespace EvroTro.CAS.Api.Telephony
{
    #region CAS Trunk Request Factory Definitions

    // Trunk: Construct and return the request that send to CAS
    // returns: Return the requested command as a string
    public static class CASTrunk
    {
        private static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "trunk", sMessage);
        }

        public static string GetTrunksJson()
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-trunks");
            return jo.ToString();
        }

        /// <summary>
        /// The whole id sequence goes into one JsonArray under "ccoids", so one request covers
        /// several trunks.
        /// </summary>
        public static string GetTrunksStatusJson(IEnumerable<Int32> ccoids)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-trunks-status");

            jo.Put("ccoids", new JsonArray(ccoids));

            return jo.ToString();
        }

        public static string GetTrunksCallsJson(IEnumerable<Int32> ccoids)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-trunks-calls");

            jo.Put("ccoids", new JsonArray(ccoids));

            return jo.ToString();
        }

        /// <summary>
        /// The command is a raw integer, put into the request as given.
        /// </summary>
        public static string GetTrunkCommandJson(int nCCOID, int nCmd)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "execute-command");
            jo.Put("ccoid", nCCOID);
            jo.Put("command", nCmd);

            return jo.ToString();
        }

        public static string GetTrunkDropCallJson(int nCCOID)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "drop-call");
            jo.Put("ccoid", nCCOID);

            return jo.ToString();
        }
        /// <summary>
        /// "source-dn" is left out entirely when null or empty rather than sent blank, while "dest"
        /// is always included.
        /// </summary>
        public static string GetTrunkMakeCallJson(int nCCOID, string sSourceDN, string sDest)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "make-call");
            jo.Put("ccoid", nCCOID);
            if (!string.IsNullOrEmpty(sSourceDN))
            {
                jo.Put("source-dn", sSourceDN);
            }
            jo.Put("dest", sDest);

            return jo.ToString();
        }
    }
    #endregion
}
