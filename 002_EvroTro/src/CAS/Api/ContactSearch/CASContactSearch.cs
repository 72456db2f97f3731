/*
 * Builds the JSON request strings for contact search, speed dials, redials, account-code lookup
 * and the personal directory, returning each as a serialized string for the caller to send. Every
 * public method creates a fresh JsonObject, stamps it with a topic and message name through one of
 * the two private header helpers, puts its fields, and serializes it. Most builders add
 * "cancel-evt-token" only when the token is nonzero, and the text-search lookups add "tokens" only
 * when the text is non-empty. The class is static and keeps no state, so the builders can be
 * called in any order and from any thread without affecting each other.
 */
using Jayrock.Json;
using System;
using System.Collections.Generic;

namespace EvroTro.CAS.Api.ContactSearch
{
    public static class CASContactSearch
    {
        /// <summary>
        /// All builders that don't target the personal directory go through here, including the
        /// account-code lookup and the reload request, so their topic is always "find" and only the
        /// message name varies.
        /// </summary>
        private static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "find", sMessage);
        }

        /// <summary>
        /// Used by the GetPD* builders, giving their requests the "personal-dir" topic instead of
        /// "find".
        /// </summary>
        private static void AddPersonalDirRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "personal-dir", sMessage);
        }

        /// <summary>
        /// Short form of the single-id lookup: besides the headers it sends only "id" and, when
        /// nonzero, the cancel token; result-fields, flags and pres are left out of the request
        /// entirely.
        /// </summary>
        public static string GetQDLookupByIDJson(string sID, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-by-id");
            
            jo.Put("id", sID);

			// No other required fields for lookup by id

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Full form of the single-id lookup: result-fields, flags and pres are always put, even
        /// when they are 0, so a caller can't leave them out by passing 0.
        /// </summary>
        public static string GetQDLookupByIDJson(string sID, int nResultFields, int nFlags, int nPres, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-by-id");

            jo.Put("id", sID);
            jo.Put("result-fields", nResultFields);
            jo.Put("flags", nFlags);
            jo.Put("pres", nPres);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        public static string GetQDLookupByIDsJson(IEnumerable<string> sIDs, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-by-ids");

            // The id sequence is wrapped in a JsonArray and sent under "ids" in enumeration order;
            // duplicates are not removed here.
            JsonArray ja = new JsonArray(sIDs);

            jo.Put("ids", ja);

			// No other required fields for lookup by id

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        public static string GetQDLookupByIDsJson(IEnumerable<string> sIDs, int nResultFields, int nFlags, int nPres, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-by-ids");

            JsonArray ja = new JsonArray(sIDs);

            jo.Put("ids", ja);
            jo.Put("result-fields", nResultFields);
            jo.Put("flags", nFlags);
            jo.Put("pres", nPres);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Name and number are put unconditionally, even when null or empty, unlike the "tokens"
        /// field of the text lookups further down.
        /// </summary>
        public static string GetQDLookupByNameNumberJson(string sName, string sNumber, int nSourceFlags, int nResultFields, 
			int nFlags, int nPres, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-by-name-and-number");
			
            jo.Put("name", sName);
            jo.Put("number", sNumber);
            jo.Put("source-flags", nSourceFlags);
            jo.Put("result-fields", nResultFields);
            jo.Put("flags", nFlags);
            jo.Put("pres", nPres);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Minimal name-and-number lookup with no flags, result fields, presence or cancel token;
        /// it sends the same message name as the full overload above.
        /// </summary>
        public static string GetQDLookupByNameNumberJson(string sName, string sNumber)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-by-name-and-number");
			
            jo.Put("name", sName);
            jo.Put("number", sNumber);

            return jo.ToString();
        }

        /// <summary>
        /// The nFalgs argument is what ends up under "flags", and nresultFields under
        /// "result-fields"; max is sent as given with no range check.
        /// </summary>
        public static string GetRetrieveRedialJson(int nFalgs, int nresultFields, int nPres, int nMax, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-redials");

            jo.Put("result-fields", nresultFields);
            jo.Put("max", nMax);
            jo.Put("flags", nFalgs);
            jo.Put("pres", nPres);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// The search-flag argument is written under the key "search-fields"; all fields other than
        /// tokens and the cancel token are always sent, even when 0.
        /// </summary>
        public static string GetLookUpContactJson(string sTokens, int nSourceFlags, int nSearchFlags, int nresultFields, 
			int nFlags, int nSort, int nMax, int nPres, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-contacts");

            // Null or empty search text drops the "tokens" key instead of sending an empty string;
            // every builder below that sends "tokens" applies the same rule.
            if (!String.IsNullOrEmpty(sTokens))
            {
                jo.Put("tokens", sTokens);
            }

			jo.Put("source-flags", nSourceFlags);
            jo.Put("search-fields", nSearchFlags);
            jo.Put("result-fields", nresultFields);
            jo.Put("flags", nFlags);
            jo.Put("sort", nSort);
            jo.Put("max", nMax);
            jo.Put("pres", nPres);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Same fields as lookup-contacts plus "cursor", which is put with no empty check, so a
        /// null or empty cursor is still sent under its key.
        /// </summary>
        public static string GetLookUpChunkContactJson(string sTokens, string sCursor, int nSourceFlags, int nSearchFlags, int nresultFields, 
			int nFlags, int nMax, int nPres, int nSort, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-chunked");

            if (!String.IsNullOrEmpty(sTokens))
            {
                jo.Put("tokens", sTokens);
            }
			
			jo.Put("source-flags", nSourceFlags);
            jo.Put("search-fields", nSearchFlags);
            jo.Put("result-fields", nresultFields);
            jo.Put("flags", nFlags);
            jo.Put("max", nMax);
            jo.Put("pres", nPres);
            jo.Put("sort", nSort);
            jo.Put("cursor", sCursor);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Special lookups send "type" in place of "source-flags" and "result-fields"; the
        /// remaining fields and the tokens and cancel-token rules match lookup-contacts.
        /// </summary>
        public static string GetLookUpSpecialContactJson(string sTokens, int nType, int nSearchFlags, int nFlags, 
			int nSort, int nMax, int nPres, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-special");

			if (!String.IsNullOrEmpty(sTokens))
			{
				jo.Put("tokens", sTokens);
			}
			
            jo.Put("type", nType);
            jo.Put("search-fields", nSearchFlags);
            jo.Put("flags", nFlags);
            jo.Put("sort", nSort);
            jo.Put("max", nMax);
            jo.Put("pres", nPres);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Same fields as lookup-special plus an unconditional "cursor"; the search text parameter
        /// is named sText here but still goes out under "tokens".
        /// </summary>
        public static string GetQDLookupSpecialChunkedJson(string sText, int nType, int nSearchFields, int nFlags, 
			int nSort, int nMaxResults, int nPres, string sCursor, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-special-chunked");

            if (!String.IsNullOrEmpty(sText))
            {
                jo.Put("tokens", sText);
            }
			
            jo.Put("type", nType);
            jo.Put("search-fields", nSearchFields);
            jo.Put("flags", nFlags);
            jo.Put("sort", nSort);
            jo.Put("max", nMaxResults);
            jo.Put("pres", nPres);
            jo.Put("cursor", sCursor);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// The four "-points" message names mirror the four lookups above field for field:
        /// lookup-contact-points matches lookup-contacts, lookup-special-points matches
        /// lookup-special, lookup-chunked-points matches lookup-chunked and
        /// lookup-special-chunked-points matches lookup-special-chunked.
        /// </summary>
        public static string GetQDLookupFlattenedJson(string sText, int nSourceFlags, int nSearchFields, int nResultFields, 
			int nFlags, int nSort, int nMaxResults, int nPres, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-contact-points");

            if (!String.IsNullOrEmpty(sText))
            {
                jo.Put("tokens", sText);
            }
			
            jo.Put("source-flags", nSourceFlags);
            jo.Put("search-fields", nSearchFields);
            jo.Put("result-fields", nResultFields);
            jo.Put("flags", nFlags);
            jo.Put("sort", nSort);
            jo.Put("max", nMaxResults);
            jo.Put("pres", nPres);
			
            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        public static string GetQDLookupSpecialFlattenedJson(string sText, int nType, int nSearchFields, int nFlags, 
			int nSort, int nMaxResults, int nPres, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-special-points");

            if (!String.IsNullOrEmpty(sText))
            {
                jo.Put("tokens", sText);
            }
			
            jo.Put("type", nType);
            jo.Put("search-fields", nSearchFields);
            jo.Put("flags", nFlags);
            jo.Put("sort", nSort);
            jo.Put("max", nMaxResults);
            jo.Put("pres", nPres);

			if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// As with lookup-chunked, "cursor" is put even when null or empty, while "tokens" is
        /// dropped when empty.
        /// </summary>
        public static string GetQDLookupChunkedFlattenedJson(string sText, int nSourceFlags, int nSearchFields, int nResultFields, 
			int nFlags, int nSort, int nMaxResults, int nPres, string sCursor, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-chunked-points");

            if (!String.IsNullOrEmpty(sText))
            {
                jo.Put("tokens", sText);
            }

            jo.Put("source-flags", nSourceFlags);
            jo.Put("search-fields", nSearchFields);
            jo.Put("result-fields", nResultFields);
            jo.Put("flags", nFlags);
            jo.Put("sort", nSort);
            jo.Put("max", nMaxResults);
            jo.Put("pres", nPres);
            jo.Put("cursor", sCursor);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        public static string GetQDLookupSpecialFlattenedChunkedJson(string sText, int nType, int nSearchFields, int nFlags,
           int nSort, int nMaxResults, int nPres, string sCursor, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-special-chunked-points");

            if (!String.IsNullOrEmpty(sText))
            {
                jo.Put("tokens", sText);
            }

            jo.Put("type", nType);
            jo.Put("search-fields", nSearchFields);
            jo.Put("flags", nFlags);
            jo.Put("sort", nSort);
            jo.Put("max", nMaxResults);
            jo.Put("pres", nPres);
            jo.Put("cursor", sCursor);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// The index is sent as given; no range check is made on it here.
        /// </summary>
        public static string GetQDGetSpeedDialJson(int nIndex, int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-speed-dial");

            jo.Put("index", nIndex);

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Requests every speed dial at once, so apart from the headers only the optional cancel
        /// token is sent.
        /// </summary>
        public static string GetQDGetSpeedDialsJson(int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "get-speed-dials");

            if (nCancelEventToken != 0)
            {
                jo.Put("cancel-evt-token", nCancelEventToken);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Here the token goes under "evt-token", not "cancel-evt-token", and it is put
        /// unconditionally, so a 0 is sent as 0.
        /// </summary>
        public static string GetQDCancelEventsJson(int nCancelEventToken)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "cancel-events");
			jo.Put("evt-token", nCancelEventToken);

            return jo.ToString();
        }

        /// <summary>
        /// The output shape depends on the count: two or more ids give a JSON array holding one
        /// complete cancel-events object per id, for example {5, 7} gives [{…"evt-token":5},
        /// {…"evt-token":7}]; one id gives a single bare object like GetQDCancelEventsJson; zero
        /// ids give an empty string.
        /// </summary>
        public static string CancelEvents(int[] nTrackIds)
        {
            if (nTrackIds.Length > 1)
            {
                JsonArray arrayOfRequests = new JsonArray();
                // Each element carries its own headers, so every entry in the array is a complete
                // request on its own.
                foreach (int nTrackId in nTrackIds)
                {

                    JsonObject jo = new JsonObject();

                    AddRequestHeaders(jo, "cancel-events");
					jo.Put("evt-token", nTrackId);
                    
                    arrayOfRequests.Add(jo);
                }

                return arrayOfRequests.ToString();
            }

            // A single id is sent as a plain object rather than a one-element array, so the
            // receiver sees the same shape GetQDCancelEventsJson produces.
            if (nTrackIds.Length == 1)
            {
                JsonObject jo = new JsonObject();

                AddRequestHeaders(jo, "cancel-events");
                jo.Put("evt-token", nTrackIds[0]);
                
                return jo.ToString();
            }

            // An empty array yields String.Empty rather than "[]", so a caller should check the
            // result before sending it.
            return String.Empty;
        }

        /// <summary>
        /// Only the headers are sent; the request has no filter or paging fields.
        /// </summary>
        public static string GetPDAllJson()
        {
            JsonObject jo = new JsonObject();

            AddPersonalDirRequestHeaders(jo, "get-all");

            return jo.ToString();
        }

        /// <summary>
        /// The id is put unconditionally here, unlike in GetPDUpdateJson, where an empty id is
        /// dropped.
        /// </summary>
        public static string GetPDByIDJson(string sID)
        {
            JsonObject jo = new JsonObject();

            AddPersonalDirRequestHeaders(jo, "get-by-id");
			
			jo.Put("id", sID);

            return jo.ToString();
        }

        public static string GetPDDeleteJson(string sId)
        {
            JsonObject jo = new JsonObject();

            AddPersonalDirRequestHeaders(jo, "delete-pd-record");
			
			jo.Put("id", sId);

            return jo.ToString();
        }

        /// <summary>
        /// Null and "" are both skipped, so an empty value leaves its key out of the request
        /// instead of sending an empty string.
        /// </summary>
        private static void AddIfNonEmpty(JsonObject jo, string sValue, string sField)
        {
            if (!String.IsNullOrEmpty(sValue))
            {
                jo.Put(sField, sValue);
            }
        }

        /// <summary>
        /// Every field is optional; if all arguments are empty the request carries only the
        /// headers.
        /// </summary>
        public static string GetPDCreateJson(string sFirst, string sMid, string sLast, string sBusinessNumber, string sHomeNumber,
            string sCellNumber, string sFaxNumber, string sPagerNumber, string sIM, string sEmail, string sCoName, string sDept)
        {
            JsonObject jo = new JsonObject();

            AddPersonalDirRequestHeaders(jo, "create-pd-record");

            AddIfNonEmpty(jo, sFirst, "first");
            AddIfNonEmpty(jo, sMid, "mid");
            AddIfNonEmpty(jo, sLast, "last");
            AddIfNonEmpty(jo, sBusinessNumber, "business-number");
            AddIfNonEmpty(jo, sHomeNumber, "home-number");
            AddIfNonEmpty(jo, sCellNumber, "cell-number");
            AddIfNonEmpty(jo, sFaxNumber, "fax-number");
            AddIfNonEmpty(jo, sPagerNumber, "pager-number");
            AddIfNonEmpty(jo, sIM, "im");
            AddIfNonEmpty(jo, sEmail, "email");
            AddIfNonEmpty(jo, sCoName, "co");
            AddIfNonEmpty(jo, sDept, "dept");

            return jo.ToString();
        }

        /// <summary>
        /// Because every field goes through AddIfNonEmpty, an empty argument omits its key, so this
        /// request can't set a field to an empty value.
        /// </summary>
        public static string GetPDUpdateJson(string sID, string sFirst, string sMid, string sLast, string sBusinessNumber, string sHomeNumber,
            string sCellNumber, string sFaxNumber, string sPagerNumber, string sIM, string sEmail, string sCoName, string sDept)
        {
            JsonObject jo = new JsonObject();

            AddPersonalDirRequestHeaders(jo, "update-pd-record");

            // Even the record id is optional here; an empty sID produces an update request with no
            // "id" key.
            AddIfNonEmpty(jo, sID, "id");
            AddIfNonEmpty(jo, sFirst, "first");
            AddIfNonEmpty(jo, sMid, "mid");
            AddIfNonEmpty(jo, sLast, "last");
            AddIfNonEmpty(jo, sBusinessNumber, "business-number");
            AddIfNonEmpty(jo, sHomeNumber, "home-number");
            AddIfNonEmpty(jo, sCellNumber, "cell-number");
            AddIfNonEmpty(jo, sFaxNumber, "fax-number");
            AddIfNonEmpty(jo, sPagerNumber, "pager-number");
            AddIfNonEmpty(jo, sIM, "im");
            AddIfNonEmpty(jo, sEmail, "email");
            AddIfNonEmpty(jo, sCoName, "co");
            AddIfNonEmpty(jo, sDept, "dept");

            return jo.ToString();
        }

        /// <summary>
        /// Goes out under the "find" topic; "max" is sent only when it has a value and is nonzero,
        /// so null or 0 omit it and 25 sends "max":25.
        /// </summary>
        public static string GetLookupAccJson(string sFilter, int? nMaxResults)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "lookup-acct-codes");

            AddIfNonEmpty(jo, sFilter, "filter");
            if (nMaxResults.HasValue && nMaxResults.Value != 0)
            {
                jo.Put("max", nMaxResults.Value);
            }

            return jo.ToString();
        }

        /// <summary>
        /// Uses the "find" topic, not "personal-dir", and sends only the headers.
        /// </summary>
        public static string ReloadPersonalContactsOnServerJson()
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, "reload-personal-contacts");

            return jo.ToString();
        }
    }
}
