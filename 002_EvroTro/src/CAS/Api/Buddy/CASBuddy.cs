/*
 * Builds JSON request strings for buddy-list operations in the "presence" category. These cover
 * reading groups and buddies, creating, updating and deleting them, managing group membership,
 * recording calls, and loading or unloading data. Every builder starts a fresh JsonObject, adds
 * headers through the shared helper, puts its fields and serializes, so calls share no state.
 * Short overloads fill in defaults and forward to fuller ones. Optional values are omitted rather
 * than sent, marked by null for collections, empty strings for names, and zero or negative numbers
 * for IDs, though the cut-off differs between methods.
 */
using Jayrock.Json;
using System.Collections.Generic;
using EvroTro.CAS.Api;

namespace EvroTro.CAS.Api.Buddy
{
    public static class CASBuddy
    {
        /// <summary>
        /// Input row for a pointer batch: the linked contact ID plus optional phone and IM contact
        /// point IDs, where a missing ID is sent as JSON null.
        /// </summary>
        public class BuddyPointerInfo
        {
            private string m_sLinkedID;
            private int? m_nPhoneID;
            private int? m_nIMID;

            public BuddyPointerInfo(string sLinkedID, int? nPhoneID, int? nIMID)
            {
                m_sLinkedID = sLinkedID;
                m_nIMID = nIMID;
                m_nPhoneID = nPhoneID;
            }

            public string LinkedID
            {
                get { return m_sLinkedID; }
            }

            public int? IMID
            {
                get { return m_nIMID; }
            }

            public int? PhoneID
            {
                get { return m_nPhoneID; }
            }
        }

        /// <summary>
        /// Uses the same "presence" category as CASPresence; only the message names tell buddy
        /// requests apart.
        /// </summary>
        static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, "presence", sMessage);
        }



        #region Commands to Buddy List

        public static string GetBuddyConfigParamJson()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-buddy-config");

            return (jo.ToString());
        }

        public static string GetGroupsJson()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-buddy-groups");

            return (jo.ToString());
        }

        public static string GetGroupBuddyJson(int nGroupId)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-buddy-contacts-in-group");
            jo.Put("group-id", nGroupId);
            // The fields value and pres-type are fixed here and in the parameterless
            // GetBuddiesJson. Callers needing other values use GetBuddyJson or the paging overload
            // of GetBuddiesJson.
            jo.Put("fields", 65535);
            jo.Put("pres-type", 1);

            return (jo.ToString());
        }

        /// <summary>
        /// Unlike the fixed variants, the caller chooses fields and pres-type for one buddy,
        /// selected by ID.
        /// </summary>
        public static string GetBuddyJson(int nBuddyID, int nFields, int nPresType)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-buddy-contact");
            jo.Put("id", nBuddyID);
            jo.Put("fields", nFields);
            jo.Put("pres-type", nPresType);

            return (jo.ToString());
        }

        public static string GetBuddiesJson()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-buddy-contacts");
            jo.Put("fields", 65535);
            jo.Put("pres-type", 1);
            return (jo.ToString());
        }


        /// <summary>
        /// Paging form: every parameter is always written, including a false sort-last, so nothing
        /// here supplies defaults for max or recid-begin.
        /// </summary>
        public static string GetBuddiesJson(
                bool bSortLast, int nFields, int nPresType, int nMax, int nRecIDBegin)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "get-buddy-contacts");
            jo.Put("sort-last", bSortLast);
            jo.Put("fields", nFields);
            jo.Put("pres-type", nPresType);
            jo.Put("max", nMax);
            jo.Put("recid-begin", nRecIDBegin);

            return (jo.ToString());
        }

        public static string GetCreateGroupJson(string sGroupName)
        {
            // Forwards a null member list, so the request carries only the name.
            return GetCreateGroupJson(sGroupName, null);
        }

        public static string GetCreateGroupJson(string sGroupName, IEnumerable<int> memberIDs)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "create-buddy-group");
            jo.Put("name", sGroupName);
            if (memberIDs != null)
            {
                // Member IDs go in as given. An empty sequence still yields an empty "members"
                // array, whereas null omits the key.
                jo.Put("members", new JsonArray(memberIDs));
            }

            return (jo.ToString());
        }

        /// <summary>
        /// Sends the same "update-buddy-group" message as GetUpdateGroupJson, but always writes the
        /// name and never writes members.
        /// </summary>
        public static string GetRenameGroupJson(int nGroupId, string sGroupName)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "update-buddy-group");
            jo.Put("id", nGroupId);
            jo.Put("name", sGroupName);

            return (jo.ToString());
        }

        public static string GetUpdateGroupJson(int nGroupId, string sGroupName, IEnumerable<int> memberIDs)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "update-buddy-group");
            jo.Put("id", nGroupId);
            // A null or empty name omits the key, so the request can carry members alone.
            if (!string.IsNullOrEmpty(sGroupName))
            {
                jo.Put("name", sGroupName);
            }
            if (memberIDs != null)
            {
                jo.Put("members", new JsonArray(memberIDs));
            }

            return (jo.ToString());
        }
        
        public static string GetDeleteBuddyGroupJson(int nGroupId)
        {
            // Defaults keep-buddies-not-in-any-group to false; the flag is always written, never
            // omitted.
            return GetDeleteBuddyGroupJson(nGroupId, false);
        }

        public static string GetDeleteBuddyGroupJson(int nGroupId, bool bKeepBuddiesNotInAnyGroup)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "delete-buddy-group");
            jo.Put("id", nGroupId);
            jo.Put("keep-buddies-not-in-any-group", bKeepBuddiesNotInAnyGroup);

            return (jo.ToString());
        }

        public static string GetAddBuddyToGroupsJson(int nBuddyID, int[] anGroupIDs)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "add-buddy-to-groups");
            jo.Put("id", nBuddyID);
            jo.Put("add-to-ids", anGroupIDs);

            return (jo.ToString());
        }

        /// <summary>
        /// The reverse shape of GetAddBuddyToGroupsJson: many buddy IDs and a single group ID.
        /// </summary>
        public static string GetAddBuddiesToGroupJson(int[] anBuddyIDs, int nBGID)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "add-buddies-to-group");
            jo.Put("ids", anBuddyIDs);
            jo.Put("group-id", nBGID);

            return (jo.ToString());
        }

        /// <summary>
        /// Source and target group IDs are both always written; nothing here checks that they
        /// differ.
        /// </summary>
        public static string GetMoveBuddiesJson(int[] anBuddyIDs, int nBGIDSource, int nBGIDDest)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "move-buddies");
            jo.Put("ids", anBuddyIDs);
            jo.Put("source-group-id", nBGIDSource);
            jo.Put("target-group-id", nBGIDDest);

            return (jo.ToString());
        }

        /// <summary>
        /// Mirrors GetAddBuddyToGroupsJson, with one buddy ID and an array of group IDs, but uses
        /// remove-from-ids instead of add-to-ids.
        /// </summary>
        public static string GetRemoveBuddyFromGroupsJson(int nBuddyID, int[] anGroupIDs)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "remove-buddy-from-groups");
            jo.Put("id", nBuddyID);
            jo.Put("remove-from-ids", anGroupIDs);

            return (jo.ToString());
        }

        public static string GetRemoveBuddiesFromGroupsJson(Dictionary<int, List<int>> dictListsOfBuddiesPerGroup)
        {
            // Forwards with both flags false; they are still written to the request.
            return GetRemoveBuddiesFromGroupsJson(dictListsOfBuddiesPerGroup, false, false);
        }
            public static string GetRemoveBuddiesFromGroupsJson(Dictionary<int, List<int>> dictListsOfBuddiesPerGroup, bool bKeepBuddiesNotInAnyGroup, bool bDeleteEmptyGroups)
        {
            // Builds a table: the first row names the columns, and each further row is [group ID,
            // array of buddy IDs]. For {5: [1, 2], 7: []} the result is
            // [["group-id","ids"],[5,[1,2]]]. An empty dictionary leaves only the header row.
            JsonArray jsonArrayRemovalList = new JsonArray();
            JsonArray jrow = new JsonArray(new object[] { "group-id", "ids" });
            jsonArrayRemovalList.Add(jrow);

            // Row order follows the dictionary's key enumeration, which Dictionary does not
            // promise to match insertion order.
            foreach (int nGroupID in dictListsOfBuddiesPerGroup.Keys)
            {
                List<int> listOfBuddiesPerGroup = null;

                // Only include non-empty lists
                if (dictListsOfBuddiesPerGroup.TryGetValue(nGroupID, out listOfBuddiesPerGroup) && listOfBuddiesPerGroup.Count > 0)
                {
                    // The list is wrapped in its own JsonArray so the ids cell nests as an array
                    // inside the row.
                    jrow = new JsonArray(new object[] { nGroupID, new JsonArray(listOfBuddiesPerGroup) });
                    jsonArrayRemovalList.Add(jrow);
                }
            }

            JsonObject jo = new JsonObject();
            
            AddRequestHeaders(jo, "remove-buddies-from-groups");
            jo.Put("buddy-removals", jsonArrayRemovalList);
            jo.Put("keep-buddies-not-in-any-group", bKeepBuddiesNotInAnyGroup);
            jo.Put("delete-empty-groups", bDeleteEmptyGroups);

            return (jo.ToString());
        }

        public static string GetDeleteBuddiesJson(int[] anBuddyIDs)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "delete-buddies");
            jo.Put("ids", anBuddyIDs);

            return (jo.ToString());
        }

        /// <summary>
        /// Create a new buddy
        /// </summary>
        /// <param name="oNameValue">Name / value pairs put into the request</param>
        /// <param name="nGroupId">Buddy group membership to become a member of, or 0 for none.</param>
        /// <param name="bRequireUnique">Create only a unique buddy</param>
        /// <param name="nDefaultNumber">Value of the default number</param>
        /// <returns></returns>
        public static string GetCreateBuddyFromScatchJson(Dictionary<string, string> oNameValue, int nGroupId, bool bRequireUnique, int nDefaultNumber = 0)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "create-buddy");

            // Each pair is written as a top-level field, with the key used unchanged as its name.
            // For example, a key "first" sets the same field that the other overload sets from
            // sFirst.
            foreach (string key in oNameValue.Keys)
            {
                jo.Put(key, oNameValue[key]);
            }

            // Only a positive group ID is sent, wrapped as a one-element "member-of" array. Zero,
            // which the summary gives as "none", and negative values omit it.
            if (nGroupId > 0)
            {
                int[] anGroupID = new int[1] { nGroupId };
                jo.Put("member-of", anGroupID);  
            }

            jo.Put("require-unique", bRequireUnique);

            // Here only a positive default number is sent, so 0 means none. The field-by-field
            // overload instead sends 0 and treats only negative values as absent.
            if (nDefaultNumber > 0)
            {
                jo.Put("default-number", nDefaultNumber);
            }
            return (jo.ToString());
        }

        public static string GetCreateBuddyFromScatchJson(string sFirst, string sMid, string sLast, string sBusinessNumber, string sHomeNumber, string sCellNumber, string sFaxNumber, string sPagerNumber, string sIM, string sEmail, string sCoName, string sDept, int nDefaultNumber, IEnumerable<int> memberOfIDs, bool bRequireUnique)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "create-buddy");
            // All name, number and contact fields are written unconditionally, whatever their
            // value, unlike the optional fields below.
            jo.Put("first", sFirst);
            jo.Put("mid", sMid);
            jo.Put("last", sLast);
            jo.Put("business-number", sBusinessNumber);
            jo.Put("home-number", sHomeNumber);
            jo.Put("cell-number", sCellNumber);
            jo.Put("fax-number", sFaxNumber);
            jo.Put("pager-number", sPagerNumber);
            jo.Put("im", sIM);
            jo.Put("email", sEmail);
            jo.Put("company-name", sCoName);
            jo.Put("department", sDept);

            // A negative value omits default-number; 0 and above are sent.
            if (nDefaultNumber >= 0)
            {
                jo.Put("default-number", nDefaultNumber);
            }

            jo.Put("require-unique", bRequireUnique);
            // Null omits member-of; any sequence, even an empty one, is sent as an array.
            if (memberOfIDs != null)
            {
                jo.Put("member-of", new JsonArray(memberOfIDs));
            }

            return (jo.ToString());
        }
        
        public static string GetCreateBuddyPointerJson(string strLinkContactId, int nGroupId, bool bRequireUnique)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "create-buddy-pointer");
            jo.Put("linked-id", strLinkContactId);
            // Non-positive group IDs omit member-of. require-unique is written only when true, so
            // false leaves the key out rather than sending false.
            if (nGroupId > 0)
            {
                jo.Put("member-of", new int[] { nGroupId });
            }
            if (bRequireUnique)
            {
                jo.Put("require-unique", true);
            }
            return (jo.ToString());
        }
        
        public static string GetCreateBuddyPointerJson(string strLinkContactId, int nNumberID, int nIMID, IEnumerable<int> memberOfIDs, bool bRequireUnique)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "create-buddy-pointer");
            jo.Put("linked-id", strLinkContactId);

            // Negative number and IM IDs are left out, so -1 marks "none" while 0 is sent.
            if (nNumberID >= 0)
            {
                jo.Put("number-id", nNumberID);
            }
            
            if (nIMID >= 0)
            {
                jo.Put("im-id", nIMID);
            }
            
            if (memberOfIDs != null)
            {
                jo.Put("member-of", new JsonArray(memberOfIDs));
            }

            if (bRequireUnique)
            {
                jo.Put("require-unique", true);
            }

            return (jo.ToString());
        }


        public static string GetCreateBuddyPointerBatchJson(IEnumerable<string> strsLinkContactId, int nGroupId)
        {
            // Pointer batches use a table: a header row naming linked-id, number-id and im-id,
            // then one row per contact.
            JsonArray ja = new JsonArray();
            ja.Add(new JsonArray(new object[] { "linked-id", "number-id", "im-id" }));

            foreach (string strLinkContactId in strsLinkContactId)
            {
                // This overload never supplies contact point IDs, so both cells are JSON null.
                ja.Add(new JsonArray(new object[] { strLinkContactId, null, null }));
            }

            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "create-buddy-pointer-batch");
            jo.Put("contacts", ja);
            // The group ID is always sent, even 0, and require-unique is always true here. The
            // single-pointer overloads, by contrast, drop non-positive groups.
            jo.Put("member-of", new int[] { nGroupId } );
            jo.Put("require-unique", true); 

            return (jo.ToString());
        }

        public static string GetCreateBuddyPointerBatchJson(IEnumerable<BuddyPointerInfo> infos, IEnumerable<int> memberOfIDs, bool bRequireUnique)
        {
            JsonArray ja = new JsonArray();
            ja.Add(new JsonArray(new object[] { "linked-id", "number-id", "im-id" }));

            foreach (BuddyPointerInfo info in infos)
            {
                // Boxing to object lets an absent nullable become a plain null cell. For example,
                // PhoneID 4 and IMID null give the row [linked, 4, null].
                object nPhoneID = info.PhoneID.HasValue ? (object) info.PhoneID.Value : null;
                object nIMID = info.IMID.HasValue ? (object)info.IMID.Value : null;
                ja.Add(new JsonArray(new object[] { info.LinkedID, nPhoneID, nIMID }));
            }

            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "create-buddy-pointer-batch");
            jo.Put("contacts", ja);
            // member-of is written unconditionally here; require-unique is written only when true.
            jo.Put("member-of", new JsonArray(memberOfIDs));
            if (bRequireUnique)
            {
                jo.Put("require-unique", true); 
            }

            return (jo.ToString());
        }

        public static string GetDeleteBuddyJson(int nBuddyId)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "delete-buddy");
            jo.Put("id", nBuddyId);

            return (jo.ToString());
        }


        // only set the default phone contact point.
        public static string GetUpdateBuddyJson(int nBuddyId, int nDefaultPhoneContactPointID)
        {
            // Passes -1 for the IM ID and null for groups, so only id and, when non-negative,
            // number-id are sent. For example, (12, 3) gives id 12 and number-id 3, while (12, -1)
            // gives id alone.
            return GetUpdateBuddyJson(nBuddyId, nDefaultPhoneContactPointID, -1, null);
        }

        public static string GetUpdateBuddyJson(int nBuddyId, int nDefaultPhoneContactPointID, int nDefaultIMContactPointID, IEnumerable<int> memberOfIDs)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "update-buddy");
            jo.Put("id", nBuddyId);

            // Each optional part has its own sentinel: negative IDs and a null group list are
            // omitted, so a caller can send any subset.
            if (nDefaultPhoneContactPointID >= 0)
            {
                jo.Put("number-id", nDefaultPhoneContactPointID);
            }
            if (nDefaultIMContactPointID >= 0)
            {
                jo.Put("im-id", nDefaultIMContactPointID);
            }
            if (memberOfIDs != null)
            {
                jo.Put("member-of", new JsonArray(memberOfIDs));
            }

            return (jo.ToString());
        }


        public static string GetSetBuddyCHMJson(int nBuddyId, int nCHM)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "set-buddy-chm");
            jo.Put("id", nBuddyId);
            jo.Put("mode", nCHM);

            return (jo.ToString());
        }

        public static string ReloadBuddiesOnServerJson()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "reload-buddies");

            return (jo.ToString());
        }
        #endregion

        #region Record and Unrecord calls 

        /// <summary>
        /// Record and stop-record send the same body, the buddy ID under "id", and differ only in
        /// the message name.
        /// </summary>
        public static string GetRecordCallJson(int nBuddyID)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "record");
            jo.Put("id", nBuddyID);
            return (jo.ToString());
        }

        public static string GetStopRecordCallJson(int nBuddyID)
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "stop-record");
            jo.Put("id", nBuddyID);
            return (jo.ToString());
        }
        #endregion

        #region Load Buddy data

        /// <summary>
        /// Load and unload requests carry nothing beyond the headers.
        /// </summary>
        public static string LoadData()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "load-data");

            return (jo.ToString());
        }

        #endregion

        #region Unload Buddy data

        public static string UnLoadData()
        {
            JsonObject jo = new JsonObject();
            AddRequestHeaders(jo, "unload-data");

            return (jo.ToString());
        }
        #endregion
    }
}
