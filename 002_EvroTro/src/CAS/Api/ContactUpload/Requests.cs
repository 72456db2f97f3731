/*
 * Builds the JSON request strings for the "import-contacts" topic: starting and ending an upload,
 * importing timing, reading back contact ids and data, adding and deleting contacts, and fetching
 * statistics. Every builder starts from CreateRequest, which stamps the topic and message name,
 * then puts its fields and serializes the result. Contacts are sent as tables whose first row
 * names the columns, with each contact's points nested as a smaller table. sTopic is also the
 * value ParametersEvent compares incoming events against.
 */
using Jayrock.Json;
using System;
using System.Collections.Generic;

namespace EvroTro.CAS.Api.ContactUpload
{
    public static class Requests
    {
        /// <summary>
        /// Sent as "contacts-version" by both add builders and by the import-time request.
        /// </summary>
        const string ms_sVersion = "1.0";

        public const string sTopic = "import-contacts";
        public const string sStatistics = "statistics";

        private static void AddRequestHeaders(JsonObject jo, string sMessage)
        {
            JsonUtilities.AddRequestHeaders(jo, sTopic, sMessage);
        }

        private static JsonObject CreateRequest(string sMessage)
        {
            JsonObject jo = new JsonObject();

            AddRequestHeaders(jo, sMessage);

            return jo;
        }

        public static string BeginUpload(string sSource, string sTmStamp)
        {
            JsonObject jo = CreateRequest("begin-upload");

            jo.Put("source", sSource);
            jo.Put("contacts-timestamp", sTmStamp);

            return jo.ToString();
        }

        public static string EndUpload(string sSource, bool bAbort)
        {
            JsonObject jo = CreateRequest("end-upload");

            jo.Put("source", sSource);
            jo.Put("abort", bAbort);

            return jo.ToString();
        }

        /// <summary>
        /// "start-id" is omitted when null or empty; "number" and "include-timestamps" are always
        /// sent.
        /// </summary>
        public static string GetContactIDs(string sSource, int nMaxRecs, string sStartId, bool bIncTmStamp)
        {
            JsonObject jo = CreateRequest("get-ids");

            jo.Put("source", sSource);
            jo.Put("number", nMaxRecs);
            
            if (!String.IsNullOrEmpty(sStartId))
            {
                jo.Put("start-id", sStartId);
            }
            jo.Put("include-timestamps", bIncTmStamp);

            return jo.ToString();
        }

        public static string GetContactData(string sSource, int nMaxRecs, string sStartId, bool bIncTmStamp)
        {
            JsonObject jo = CreateRequest("get-contacts");

            jo.Put("source", sSource);
            jo.Put("number", nMaxRecs);

            if (!String.IsNullOrEmpty(sStartId))
            {
                jo.Put("start-id", sStartId);
            }
            jo.Put("include-timestamps", bIncTmStamp);

            return jo.ToString();
        }

        /// <summary>
        /// An empty id array leaves out the "ids" key, so the request carries only the source and
        /// the include-timestamps flag, with no "number".
        /// </summary>
        public static string GetContactData(string sSource, string[] arrayIDs, bool bIncTmStamp)
        {
            JsonObject jo = CreateRequest("get-contacts");

            jo.Put("source", sSource);
            jo.Put("include-timestamps", bIncTmStamp);
            if (arrayIDs.Length > 0)
            {
                JsonArray jaRecIDs = new JsonArray();
                foreach (string sRecID in arrayIDs)
                {
                    jaRecIDs.Add(sRecID);
                }
                jo.Put("ids", jaRecIDs);
            }

            return jo.ToString();

        }

        /// <summary>
        /// Same as the id overload above, but the ids go under "cas-ids" instead of "ids".
        /// </summary>
        public static string GetContactDataByCasId(string sSource, string[] arrayIDs, bool bIncTmStamp)
        {
            JsonObject jo = CreateRequest("get-contacts");

            jo.Put("source", sSource);
            jo.Put("include-timestamps", bIncTmStamp);
            if (arrayIDs.Length > 0)
            {
                JsonArray jaRecIDs = new JsonArray();
                foreach (string sRecID in arrayIDs)
                {
                    jaRecIDs.Add(sRecID);
                }
                jo.Put("cas-ids", jaRecIDs);
            }

            return jo.ToString();

        }

        /// <summary>
        /// Unlike the get-contacts builders, the "contacts" array is always sent, even when it is
        /// empty.
        /// </summary>
        public static string DeleteContacts(string sSource, string[] arrayRecIDs)
        {
            JsonObject jo = CreateRequest("delete");

            jo.Put("source", sSource);

            JsonArray jaRecIDs = new JsonArray();
            foreach (string sRecID in arrayRecIDs)
            {
                jaRecIDs.Add(sRecID);
            }
            jo.Put("contacts", jaRecIDs);

            return jo.ToString();
        }

        /// <summary>
        /// Uses the same "delete" message as DeleteContacts, with "erase-all" set to true and no
        /// contacts list.
        /// </summary>
        public static string DeleteAll(string sSource)
        {
            JsonObject jo = CreateRequest("delete");

            jo.Put("source", sSource);
            jo.Put("erase-all", true);

            return jo.ToString();
        }

        public static string GetStatistics()
        {
            return CreateRequest(sStatistics).ToString();
        }

        /// <summary>
        /// Produces a table: the first row holds the column names and each later row holds one
        /// contact's values in the same order, so the header and the Put calls below must stay
        /// aligned. The last cell of each row is a nested table with the header ["addr","field"]
        /// followed by one row per contact point.
        /// </summary>
        private static JsonArray CreateContacts(List<ContactData> contactList)
        {
            JsonArray jaContacts = new JsonArray();

            JsonArray ja = new JsonArray();
            ja.Put("id");
            ja.Put("1st-name");
            ja.Put("last-name");
            ja.Put("mid-name");
            ja.Put("company");
            ja.Put("categories");
            ja.Put("department");
            ja.Put("title");
            ja.Put("street-address");
            ja.Put("city");
            ja.Put("state");
            ja.Put("country");
            ja.Put("postal-code");
            ja.Put("contact-points");
            jaContacts.Add(ja);

            foreach (ContactData cdata in contactList)
            {
                ja = new JsonArray();
                ja.Put(cdata.m_sContactId);
                ja.Put(cdata.m_s1stName);
                ja.Put(cdata.m_sLastName);
                ja.Put(cdata.m_sMidName);
                ja.Put(cdata.m_sCompany);
                ja.Put(cdata.m_sCategories);
                ja.Put(cdata.m_sDepartment);
                ja.Put(cdata.m_sTitle);
                ja.Put(cdata.m_sStreet);
                ja.Put(cdata.m_sCity);
                ja.Put(cdata.m_sState);
                ja.Put(cdata.m_sCountry);
                ja.Put(cdata.m_sPostalCode);

				// Contact Points
				JsonArray jaPoints = new JsonArray();
				JsonArray jaPointsHeader = new JsonArray();
				jaPointsHeader.Put("addr");
				jaPointsHeader.Put("field");
				jaPoints.Add(jaPointsHeader);
				foreach (ContactPoint cpoint in cdata.ContactPoints)
				{
					JsonArray jaCp = new JsonArray();
					jaCp.Put(cpoint.m_sAddress);
					// The field enum goes out as a plain integer; under default unchecked
					// arithmetic, an underlying value of 2^31 or more comes out negative.
					jaCp.Put((int)(UInt32)cpoint.m_eField);
					jaPoints.Add(jaCp);
				}
				ja.Put(jaPoints);

				jaContacts.Add(ja);
            }

            return jaContacts;
        }

        /// <summary>
        /// The non-chunked add sends "contacts-timestamp" and chunked false.
        /// </summary>
        public static string AddContacts(string sSource, string sTmStamp, List<ContactData> contactList)
        {
            JsonObject jo = CreateRequest("add");

            jo.Put("source", sSource);
            jo.Put("contacts-timestamp", sTmStamp);
            jo.Put("chunked", false);
            jo.Put("contacts-version", ms_sVersion);

            JsonArray jaContacts = CreateContacts(contactList);
            jo.Put("contacts", jaContacts);

            return jo.ToString();
        }

        /// <summary>
        /// The chunked add sends chunked true and omits "contacts-timestamp".
        /// </summary>
        public static string AddContactsChunked(string sSource, List<ContactData> contactList)
        {
            JsonObject jo = CreateRequest("add");

            jo.Put("source", sSource);
            jo.Put("chunked", true);
            jo.Put("contacts-version", ms_sVersion);

            JsonArray jaContacts = CreateContacts(contactList);
            jo.Put("contacts", jaContacts);

            return jo.ToString();
        }

        /// <summary>
        /// The number argument is sent as given under "number", together with the source, timestamp
        /// and contacts version.
        /// </summary>
        public static string RequestImportTime(string sSource, int number, string sTmStamp)
        {
            JsonObject jo = CreateRequest("import-time");

            jo.Put("source", sSource);
            jo.Put("contacts-timestamp", sTmStamp);
            jo.Put("contacts-version", ms_sVersion);
            jo.Put("number", number);

            return jo.ToString();
        }
    }

}
