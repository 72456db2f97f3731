/*
 * Wraps a CAS connection to run contact searches, account-code lookups, redial retrieval and
 * personal-directory edits, and relays server events about search presence and personal-directory
 * records. InitInstance creates a static instance around either a CASClient or a CASSharedClient,
 * and every request goes through PostRequest to whichever client that instance holds. Lookup
 * methods choose source, search-field, result-field and flag enums, build one JSON command per
 * token through CASContactSearch, join several into a JSON array with generateBatchCmd, and post
 * them with a callback. When the response arrives, ParseSearchResult and ParseSingleSearchResult
 * turn it into ContactSearchResult objects keyed by event token and contact id, and hand them to
 * the caller's delegate. OnProcessEvent handles pushed events on the find and personal-dir topics
 * and raises the matching C# events.
 */
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.ContactSearch;
using EvroTro.CAS.Definitions;
using EvroTro.CAS.Connection;
using EvroTro.PCM.Utils;
using Jayrock.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace EvroTro.PCM.Contacts
{
    /// <summary>
    /// Acts as a CAS event sink through OnProcessEvent and as a bulk-initialization participant. It
    /// is disposable so that it can detach itself from the CASClient's event sinks.
    /// </summary>
    public class ContactSearch
        : CASEventSink
        , ISupportsBulkInitialize
        , IDisposable
    {
        /// <summary>
        /// Receives the parsed results of a search. The list is empty rather than null when the
        /// response failed.
        /// </summary>
        public delegate void OnSearchResultHandler(List<ContactSearchResult> results);
        /// <summary>
        /// Raised for each pres-evt push. nSearchToken is the evt-token of the search the update
        /// belongs to, the same value ParseSingleSearchResult uses as its outer key.
        /// </summary>
        public delegate void OnSearchUpdateHandler(int nSearchToken,QuickDialerPresenceEventArgs evt);

        /// <summary>
        /// Receives the account codes from LookupAccountCodes, numbered from 1 in response order.
        /// sender is this ContactSearch.
        /// </summary>
        public delegate void OnAccCode(object sender, List<AccountCode> lst);

        /// <summary>
        /// Receives true when the server reported success for a personal-directory create, update
        /// or delete, and false otherwise.
        /// </summary>
        public delegate void OnPersonalDirectorySave(bool bSucess);
        /// <summary>
        /// Receives one record id per call. OnProcessEvent calls it once for each record in a
        /// pd-record-update-evt.
        /// </summary>
        public delegate void OnPDContactUpdateHandler(string sIdResults);

        /// <summary>
        /// Event topic for personal-directory pushes. It is also the only subscription returned for
        /// bulk initialization.
        /// </summary>
        static readonly String msr_topic_pd = "personal-dir";
        /// <summary>
        /// Event topic whose pres-evt messages carry presence updates for earlier searches.
        /// </summary>
        static readonly String msr_topic = "find";
        /// <summary>
        /// Result cap sent with every lookup, redial and special search built in this class.
        /// </summary>
        static readonly int m_nTotalSearchResult = 25;
        /// <summary>
        /// Only one of these two clients is set, by whichever private constructor ran. PostRequest,
        /// IsConnected and Dispose each test them for null.
        /// </summary>
        CASClient m_oClient = null;
        CASSharedClient m_oSharedClient = null;

        /// <summary>
        /// Raised from OnProcessEvent for each id in a personal-directory update event.
        /// </summary>
        public event OnPDContactUpdateHandler OnPDContactUpdateEvt;
        /// <summary>
        /// Raised from OnProcessEvent for presence updates. A pres-evt that arrives while nobody is
        /// subscribed is not parsed at all.
        /// </summary>
        public event OnSearchUpdateHandler OnSearchUpdateEvt;

        /// <summary>
        /// The constructors are private, so instances come only from InitInstance.
        /// </summary>
        private ContactSearch(CASClient client) { m_oClient = client; }
        private ContactSearch(CASSharedClient client) { m_oSharedClient = client; }
        /// <summary>
        /// Shared instance returned by Instance and read by IsConnected. It stays null until
        /// InitInstance runs.
        /// </summary>
        private static ContactSearch ms_instance = null;
        /// <summary>
        /// Each call builds a new instance and makes it the shared one. The previous instance is
        /// left as it was.
        /// </summary>
        public static ContactSearch InitInstance(CASClient client)
        {
            return ms_instance = new ContactSearch(client);
        }
        public static ContactSearch InitInstance(CASSharedClient client)
        {
            return ms_instance = new ContactSearch(client);
        }

        /// <summary>
        /// True when the shared instance holds a CASClient in the Connected state, or a
        /// CASSharedClient that reports LoggedIn. It is false before InitInstance has run. Many
        /// public methods check it and return early, posting nothing, when it is false.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                if (ms_instance != null)
                {
                    // A CASClient that exists but is not connected falls through. Because only one
                    // client field is ever set, the shared-client branch is then skipped, and the
                    // result is false.
                    if (ms_instance.m_oClient != null && ms_instance.m_oClient.ClientState == CASClient.CASClientState.Connected)
                    {
                        return true;
                    }
                    else if (ms_instance.m_oSharedClient != null)
                    {
                        return ms_instance.m_oSharedClient.LoggedIn;
                    }
                }
                return false;
            }
        }
        public static ContactSearch Instance
        {
            get { return ms_instance; }
        }

        /// <summary>
        /// Logs the request, then hands it to whichever client is set. With neither client set, the
        /// request is dropped and the callback never runs.
        /// </summary>
        private void PostRequest(String sJson, CASResponseCallback callback)
        {
            Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.PostRequest: " + sJson);
            if (m_oClient != null) m_oClient.PostRequest(sJson, callback);
            if (m_oSharedClient != null) m_oSharedClient.PostRequest(sJson, callback);
        }
        /// <summary>
        /// Callers pass their result delegate as oParams and read it back from the callback's
        /// object argument. This lets a single anonymous callback serve any caller.
        /// </summary>
        private void PostRequest(String sJson, CASResponseCallback callback, Object oParams)
        {
            Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.PostRequest: " + sJson);
            if (m_oClient != null) m_oClient.PostRequest(sJson, callback, oParams);
            if (m_oSharedClient != null) m_oSharedClient.PostRequest(sJson, callback, oParams);
        }
        /// <summary>
        /// Public overload that also carries request flags and a tag. Lookups here pass
        /// TagNonVolatile or OnlyNewestTag through it, and both the flag and the tag appear in the
        /// log line.
        /// </summary>
        public void PostRequest(String sJson, CASResponseCallback callback, CASRequestFlags eFlags, String sTag, Object oParams)
        {
            Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.PostRequest: flag " + eFlags.ToString() + ",tag " + sTag + " request " + sJson);
            if (m_oClient != null) m_oClient.PostRequest(sJson, callback, eFlags, sTag, oParams);
            if (m_oSharedClient != null) m_oSharedClient.PostRequest(sJson, callback, eFlags, sTag, oParams);
        }

        #region ISupportsBulkInitialize Members

        /// <summary>
        /// Bulk initialization only subscribes to the personal-dir topic. It sends no requests.
        /// </summary>
        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            return new CASSubscription[] { new CASSubscription(msr_topic_pd) };
        }
        public string[] GetBulkInitializationRequests()
        {
            return new string[] { };
        }

        /// <summary>
        /// Nothing is done with a bulk response, because no bulk requests are sent.
        /// </summary>
        public void BulkInitializationResponseCallback(ICASResponse response, Object o) { }

        #endregion

        #region Account codes
        /// <summary>
        /// Posts an account-code lookup limited to nMax entries that match sFilter. The callback
        /// delegate travels as the request context. On success, each element of acct-codes becomes
        /// an AccountCode numbered from 1, so three codes become 1, 2 and 3. A failed response or
        /// an unparsable body still calls back, with an empty list.
        /// </summary>
        public void LookupAccountCodes(string sFilter, int nMax, OnAccCode callback)
        {
            PostRequest(
                CASContactSearch.GetLookupAccJson(sFilter, nMax),
                delegate (ICASResponse response, Object o)
                {
                    EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.Cas, "ContactSearch.getAccountCodes Response " + response.JsonStr);
                    // o is the callback passed below. When it is null, the response is only
                    // logged.
                    OnAccCode c = o as OnAccCode;
                    List<AccountCode> result = new List<AccountCode>();
                    if (response.Success)
                    {
                        // A body that does not parse as a JSON object yields null here and leaves
                        // the list empty.
                        JsonObject jooResult = JsonUtilities.ParseJsonObject(response.JsonStr);
                        if (jooResult != null)
                        {
                            int nIndex = 1;
                            // The number, name, input-code and code fields of each account code
                            // come straight from that element of the acct-codes array.
                            foreach (JsonDictionaryItem dictItem in new JsonDictionary(JsonUtilities.JArray(jooResult, "acct-codes")))
                            {
                                AccountCode ac = new AccountCode(
                                    nIndex++
                                    , dictItem.GetString("name")
                                    , dictItem.GetString("input-code")
                                    , dictItem.GetString("code"));
                                result.Add(ac);
                            }
                        }
                    }
                    if (c != null)
                    {
                        c(this, result);
                    }
                },
                callback);
        }
        #endregion

        #region Formatting Functions
        /// <summary>
        /// Builds a display string made of a prefix, a separator and a number. The known labels
        /// (Business, Mobile, Pager, Home, Fax, Extension, Email) are replaced by the EnumFormatter
        /// text for the matching field; any other label is used as it is. For example, a contact
        /// point labelled Mobile with an external number gives the Mobile text, then " - ", then
        /// the parsed displayable number. It returns an empty string when the address is null or
        /// empty.
        /// </summary>
        public static string FormatContactPoint(IContactPoint cp)
        {
            string sPhone = cp.Address;
            string prefix = string.Empty;
            if (string.IsNullOrEmpty(sPhone))
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();

            string label2 = cp.Label;

            switch (label2)
            {
                case "Business":
                    prefix = EnumFormatter.Format(FieldPriorityEnum.Business);
                    break;
                case "Mobile":
                    prefix = EnumFormatter.Format(FieldPriorityEnum.Mobile);
                    break;
                case "Pager":
                    prefix = EnumFormatter.Format(FieldPriorityEnum.Pager);
                    break;
                case "Home":
                    prefix = EnumFormatter.Format(FieldPriorityEnum.Home);
                    break;
                case "Fax":
                    prefix = EnumFormatter.Format(FieldPriorityEnum.Fax);
                    break;
                case "Extension":
                    prefix = EnumFormatter.Format(FieldPriorityEnum.Extension);
                    break;
                case "Email":
                    prefix = EnumFormatter.Format(FieldPriorityEnum.Email);
                    break;
                default:
                    prefix = cp.Label;
                    break;
            }

            sb.Append(prefix);
            // The address is already known to be non-empty here, so the separator is added
            // whenever the prefix produced any text.
            if (sb.Length > 0 && cp.Address.Length > 0)
            {
                sb.Append(" - ");
            }
            // Only internal and external phone numbers are reparsed. Other types, such as email,
            // keep the raw address, and so does a phone number whose parse fails or gives no
            // displayable text.
            if (cp.ContactPointType == ContactPointType.ExternalPhoneNumber || cp.ContactPointType == ContactPointType.InternalPhoneNumber)
            {
                Interop.PhoneNumbers.PhoneNumberObject pno = Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(cp.Address, false) as Interop.PhoneNumbers.PhoneNumberObject;
                if (pno != null && !string.IsNullOrEmpty(pno.Displayable))
                {
                    sPhone = pno.Displayable;
                }
            }
            sb.Append(sPhone);
            return sb.ToString();
        }


        /// <summary>
        /// True only when cp exists, has an address, and has every bit of feature set in its
        /// Features. Asking for several flags at once therefore requires all of them.
        /// </summary>
        public static bool IsContactPointFeatureAllowed(IContactPoint cp, FlagsFindFeatures feature)
        {
            return ((cp != null) && !string.IsNullOrEmpty(cp.Address) && ((cp.Features & feature) == feature));
        }

        /// <summary>
        /// PDL numbers get the fixed label PDL whatever field they carry. Every other type is
        /// labelled by the formatted field.
        /// </summary>
        public static string ContactPointLabel(ContactPointType cptype, FieldPriorityEnum field)
        {
            if (cptype == ContactPointType.PDLNumber)
            {
                return ("PDL");
            }
            return (EnumFormatter.Format(field));
        }

        #endregion

        // see CASContactSearch.DoSearch for message format
        Dictionary<Int32, Dictionary<String, ContactItem>> ParseSingleSearchResult(JsonObject joResult, bool bRedial, out Int32 nReqId)
        {
            // Parses one find response object. The returned map always holds exactly one entry,
            // keyed by the response's evt-token, whose value maps contact ids to ContactItems.
            // nReqId is set to the response's request-id.
            Dictionary<Int32, Dictionary<String, ContactItem>> resultsBySearchAndId = new Dictionary<Int32, Dictionary<String, ContactItem>>();

            nReqId = JsonUtilities.JInt(joResult, "request-id");
            int nEventToken = JsonUtilities.JInt(joResult, "evt-token");

            // Each element of the contacts array becomes one ContactItem, built together with its
            // contact points.
            JsonDictionary contacts = new JsonDictionary(joResult["contacts"] as JsonArray);
            Dictionary<String, ContactItem> resultsById = new Dictionary<string, ContactItem>();
            // Counter for contacts that have no id. The first such contact becomes unassign_0 and
            // the next unassign_1, so they stay distinct keys.
            int nId = 0;

            foreach (JsonDictionaryItem contact in contacts)
            {
                ContactSource cstype = (ContactSource)contact.GetInt("source-type");
                string sId = contact.GetString("id");
                if (string.IsNullOrEmpty(sId)) 
                {
                    sId = "unassign_" + nId.ToString();
                    nId++;
                }

                // A non-redial parse fixes the call type to Outgoing. Only redial parsing reads
                // rec-type from the contact.
                HistoryRecord.EnumCallType rt = HistoryRecord.EnumCallType.Outgoing;
                string sMID = contact.GetString("msg-id");
                if (bRedial)
                {
                    rt = (HistoryRecord.EnumCallType)contact.GetInt("rec-type");
                }
                string sLastName = contact.GetString("last");

                // remove PlaceHolder (usually added in server, when there is no last name)
                if (!String.IsNullOrEmpty(sLastName))
                {
                    sLastName = sLastName.Replace("_NamePlaceholder_", "");
                }

                // The link keeps the raw id, taken before any redial prefix is added below.
                ContactLink cl = new ContactLink(sId, rt, sMID
                    , cstype, contact.GetString("source-name"));
                ContactItem result = new ContactItem(
                    contact.GetString("first")
                    , contact.GetString("mid")
                    , sLastName
                    , contact.GetString("co")
                    , contact.GetString("dept")
                    , contact.GetString("source-name")
                    , null
                    , contact.GetString("native-id")
                    , cstype
                    , (ContactDetailFlags)contact.GetInt("flags")
                    , cl);

                // enumerate thru contact-points
                JsonArray cps = contact.GetArray("contact-points");
                // Each contact point's label comes from ContactPointLabel, so PDL numbers read PDL
                // and all others are labelled by their field. The point's id, features and
                // presence are copied onto the contact.
                foreach (JsonDictionaryItem cp in new JsonDictionary(cps))
                {
                    FieldPriorityEnum field = (FieldPriorityEnum)cp.GetInt("field");
                    ContactPointType cpt = (ContactPointType)cp.GetInt("type");
                    string sLabel = ContactPointLabel(cpt, field);
                    string sAddress = cp.GetString("addr");
                    result.AddContactPoint(cpt, sAddress, sLabel, "", field, cp.GetInt("id"), (FlagsFindFeatures)cp.GetInt("features"), (CASPresence)cp.GetInt("pres"));
                }

                // In redial mode, entries are keyed by call type and id. For example, id 42 parsed
                // as Outgoing becomes redial_Outgoing_42, and the same contact under another call
                // type gets a separate entry.
                if (bRedial) sId = "redial_" + rt.ToString() + "_" + sId;

                // When two contacts share a key, the first one parsed is kept and later ones are
                // dropped.
                if (!resultsById.ContainsKey(sId))
                {
                    resultsById.Add(sId, result);
                }
            }

            resultsBySearchAndId.Add(nEventToken, resultsById);

            return resultsBySearchAndId;
        }

        /// <summary>
        /// Accepts either a single response object or a JSON array of them, as produced for batched
        /// commands. Each array element yields one ContactSearchResult per event token, carrying
        /// that element's own JSON as context. For a single object, the whole input string is the
        /// context. Results stay in response order, which LookupByNameNumberPostprocess relies on
        /// to match them to its inputs.
        /// </summary>
        private List<ContactSearchResult> ParseSearchResult(String strJson, bool bRedial)
        {
            // helper data structure
            List<ContactSearchResult> results = new List<ContactSearchResult>();
            // Reset by every ParseSingleSearchResult call and read right after it, so each result
            // carries the request-id of its own element.
            Int32 nReqId = 0;

            // parse message
            object oJson = JsonUtilities.ParseObject(strJson);

            // if it is a batched command
            // seach for each search result if there is one...
            JsonObject jo = oJson as JsonObject;
            JsonArray joa = oJson as JsonArray;
            if (joa != null)
            {
                // Every element is cast to JsonObject, so a batched response is expected to hold
                // only objects.
                foreach (JsonObject joResult in joa)
                {
                    // parse one search result
                    Dictionary<Int32, Dictionary<String, ContactItem>> resultsBySearchAndId = ParseSingleSearchResult(joResult, bRedial, out nReqId);

                    // add one help search result (per contact first/last/number)
                    foreach (int nSearchId in resultsBySearchAndId.Keys)
                    {
                        ContactSearchResult oneSearchResult = new ContactSearchResult(
                            nSearchId,
                            joResult.ToString(), // context!
                            resultsBySearchAndId[nSearchId],
                            nReqId);

                        results.Add(oneSearchResult);
                    }
                }
            }
            else
            {
                //parse a single search result
                Dictionary<Int32, Dictionary<String, ContactItem>> resultsBySearchAndId = ParseSingleSearchResult(jo, bRedial, out nReqId);

                // add one help search result (per contact first/last/number)
                foreach (int nSearchId in resultsBySearchAndId.Keys)
                {
                    ContactSearchResult oneSearchResult = new ContactSearchResult(
                        nSearchId,
                        strJson, // context!
                        resultsBySearchAndId[nSearchId],
                        nReqId);

                    results.Add(oneSearchResult);
                }
            }

            // return list of QuickDialerSearchResults
            return results;
        }

        /// <summary>
        /// A null or failed response gives an empty list, so callbacks always receive a list rather
        /// than null.
        /// </summary>
        private List<ContactSearchResult> ParseSearchResult(ICASResponse response, bool bRedial)
        {
            List<ContactSearchResult> results = new List<ContactSearchResult>();

            if (response != null && response.Success)
            {
                results = ParseSearchResult(response.JsonStr, bRedial);
            }

            return results;
        }

        /// <summary>
        /// Requests the redial list, using the redial filter from registry settings:
        /// OutboundAndMissed and Outbound map to the matching find filter, and any other setting
        /// maps to All. IM result fields are removed unless bIncludeIM is set. The response is
        /// parsed in redial mode, so ids carry the call-type prefix and contacts carry their
        /// rec-type.
        /// </summary>
        public void RetriveRedial(bool bIncludeIM, OnSearchResultHandler resultCallback)
        {
            EnumFindRedialFilter fileterSearch = EnumFindRedialFilter.All;
            if (RegistryData.RedialFilter == RedialFilter.OutboundAndMissed)
            {
                fileterSearch = EnumFindRedialFilter.OutboundAndMissed;
            }            
            else if (RegistryData.RedialFilter == RedialFilter.Outbound)
            {
                fileterSearch = EnumFindRedialFilter.Outbound;
            }
			
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.All;
            if (!bIncludeIM)
            {
                eResultFields &= ~FlagsFindFieldResults.IM;
            }

            PostRequest(
                CASContactSearch.GetRetrieveRedialJson((int)fileterSearch, (int)eResultFields, 1, m_nTotalSearchResult, 0),
                delegate (ICASResponse response, Object o)
                {
                    Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.RetriveRedial: " + response.JsonStr);
                    // The callback delegate comes back as the context. Without one, the response
                    // is only logged.
                    if (o != null) ((OnSearchResultHandler)o)(ParseSearchResult(response, true));
                },
                resultCallback);
        }

        #region Lookup from Quick Dialer

        /// <summary>
        /// Search by name or extension using QuickDialerDisplayFilter
        /// </summary>
        /// <param name="strSearchToken"></param>
        /// <param name="QDFilter"></param>
        /// <param name="resultCallback"></param>
        /// <param name="sTagForSkippingOutdatedRequests"></param>
        public int LookupByNameUsingFilter(string strSearchToken, QuickDialerFilter QDFilter, OnSearchResultHandler resultCallback, string sTagForSkippingOutdatedRequests, int nCancelEventToken)
        {
            // Single-token search. It returns 0 without posting when disconnected or when the
            // token is null or empty. Otherwise it returns the first request-id read from the
            // built command.
            List<int> nTokens = new List<int>();

            if (IsConnected == false)
            {
                return 0;
            }

            if (string.IsNullOrEmpty(strSearchToken))
            {
                return 0;
            }
            // These seven filters map to server-side special searches handled by
            // LookUpSpecialUsingFilter. Every other filter goes through LookUpUsingFilter with
            // source and field masks.
            if (QDFilter == QuickDialerFilter.BuddyLinkable
                || QDFilter == QuickDialerFilter.CallForwarding
                || QDFilter == QuickDialerFilter.FindMe
                || QDFilter == QuickDialerFilter.Notification
                || QDFilter == QuickDialerFilter.OfficeAnywhere
                || QDFilter == QuickDialerFilter.PersonalAssistants
                || QDFilter == QuickDialerFilter.ParkableExtensions)
            {
                nTokens = LookUpSpecialUsingFilter(new string[] { strSearchToken }, QDFilter, resultCallback, sTagForSkippingOutdatedRequests, nCancelEventToken);
            }
            else
            {
                nTokens = LookUpUsingFilter(new string[] { strSearchToken }, QDFilter, resultCallback, sTagForSkippingOutdatedRequests, nCancelEventToken);
            }
            // Only the first id is returned, because exactly one token was wrapped into the array.
            return nTokens[0];
        }

        /// <summary>
        /// Multi-token variant. It returns an empty list without posting when disconnected or when
        /// given a null or empty array, and it always passes 0 as the cancel token.
        /// </summary>
        public List<int> LookupByNameUsingFilter(string[] strMultiSearchToken, QuickDialerFilter QDFilter, OnSearchResultHandler resultCallback, string sTagForSkippingOutdatedRequests)
        {
            List<int> nTokens = new List<int>();

            if (IsConnected == false)
            {
                return nTokens;
            }

            if (strMultiSearchToken == null)
            {
                return nTokens;
            }
            if (strMultiSearchToken.Length == 0)
            {
                return nTokens;
            }
            if (QDFilter == QuickDialerFilter.BuddyLinkable
                || QDFilter == QuickDialerFilter.CallForwarding
                || QDFilter == QuickDialerFilter.FindMe
                || QDFilter == QuickDialerFilter.Notification
                || QDFilter == QuickDialerFilter.OfficeAnywhere
                || QDFilter == QuickDialerFilter.PersonalAssistants
                || QDFilter == QuickDialerFilter.ParkableExtensions)

            {
                nTokens = LookUpSpecialUsingFilter(strMultiSearchToken, QDFilter, resultCallback, sTagForSkippingOutdatedRequests, 0);
            }
            else
            {
                nTokens = LookUpUsingFilter(strMultiSearchToken, QDFilter, resultCallback, sTagForSkippingOutdatedRequests, 0);
            }
            return nTokens;
        }

        /// <summary>
        /// This generates the JSON for the CMD_FIND.
        /// </summary>
        /// <param name="strMultiSearchToken"></param>
        /// <param name="QDFilter"></param>
        /// <param name="resultCallback"></param>
        /// <param name="sTagForSkippingOutdatedRequests"></param>
        /// <param name="cancelEventToken"></param>
        private List<int> LookUpUsingFilter(string[] strMultiSearchToken, QuickDialerFilter QDFilter, OnSearchResultHandler resultCallback, string sTagForSkippingOutdatedRequests, int nCancelEventToken)
        {
            // Builds one find command per token from the filter, posts them as one request, and
            // returns the request ids read back from the commands.
            List<int> nTokens = new List<int>();

            // prepare and parse parameters
            ContactSearchSearchFields eSearchFields = ContactSearchSearchFields.Name | ContactSearchSearchFields.Number | ContactSearchSearchFields.Extension | ContactSearchSearchFields.PhoneticName
                | ContactSearchSearchFields.CompanyName | ContactSearchSearchFields.IM | ContactSearchSearchFields.Email;
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.None;
            ContactSource eSource = ContactSource.All;
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.All;

            // Each filter narrows the source mask and the result fields. For example,
            // JustPhoneNumbers drops IM sources and asks only for extension and contact-point
            // fields, Mailboxes asks only for mailbox fields from system mailboxes, and Default
            // leaves every source and field in place.
            switch (QDFilter)
            {
                case QuickDialerFilter.DefaultNoSpeedDial:
                    eSource = ContactSource.All & ~ContactSource.SpeedDial;
                    break;
                case QuickDialerFilter.DefaultNoIM:
                    eSource = ContactSource.All & ~ContactSource.IM;
                    eResultFields &= ~FlagsFindFieldResults.IM;
                    break;
                case QuickDialerFilter.JustPhoneNumbers:
                    eSource = ContactSource.All & ~ContactSource.IM;
                    eResultFields = FlagsFindFieldResults.Extension | FlagsFindFieldResults.ContactPoints;
                    break;
                case QuickDialerFilter.Extensions:
                    eSource = ContactSource.SystemDirAll;
                    eResultFields &= ~(FlagsFindFieldResults.IM | FlagsFindFieldResults.GenericContactOtherItem);
                    break;
                case QuickDialerFilter.Mailboxes:
                    eSource = ContactSource.SystemDirMB;
                    eResultFields = FlagsFindFieldResults.Mailbox;
                    break;
                case QuickDialerFilter.MailboxesAndAllDLs:
                    eSource = ContactSource.SystemDirMB | ContactSource.SystemDL | ContactSource.PersonalDL;
                    eResultFields = FlagsFindFieldResults.CompanyName | FlagsFindFieldResults.DepartmentName | FlagsFindFieldResults.Extension | FlagsFindFieldResults.Mailbox;
                    break;
                case QuickDialerFilter.UserExtensions:
                    eSource = ContactSource.SystemDirUser;
                    eResultFields = FlagsFindFieldResults.Extension;
                    break;
                case QuickDialerFilter.JustIMAddress:
                    eResultFields = FlagsFindFieldResults.IM;
                    break;
                case QuickDialerFilter.PhoneNumberAndUserExt:
                    eSource = ContactSource.SystemDirUser | ContactSource.SystemDirOther | ContactSource.PersonalDir | ContactSource.External | ContactSource.SpeedDial;
                    eResultFields = FlagsFindFieldResults.Extension | FlagsFindFieldResults.ContactPoints;
                    break;
                case QuickDialerFilter.Default:
                default:
                    break;
            }

            // always return extended extension information, since we (also) display it
            eResultFields |= FlagsFindFieldResults.ExtensionDetails;

            // Fax numbers are included unless the user config hides them. Company names are
            // searched only when the user config enables it.
            if (!(EvroTro.PCM.Utils.UserConfig.Instance.SkipFAXInQuickDialer))
                eOtherFlags |= ContactSearchOtherFlags.InclFax;


            if (!(EvroTro.PCM.Utils.UserConfig.Instance.SearchCompanyNamesInQuickDialer))
                eSearchFields &= ~ContactSearchSearchFields.CompanyName;
            
            //volatile
            CASRequestFlags eFlags = CASRequestFlags.None;
            // A non-empty tag is posted together with TagNonVolatile. Without a tag, the request
            // goes out with no flags and an empty tag.
            if (!string.IsNullOrEmpty(sTagForSkippingOutdatedRequests))
            {
                eFlags |= CASRequestFlags.TagNonVolatile;
            }

            // finalize JSON messages
            List<String> cmds = new List<string>();
            // With several tokens, extension details are removed again and each command passes 0
            // in the argument after the result cap. A single token keeps the details and passes 1.
            if (strMultiSearchToken.Length > 1)
            {
                eResultFields &= ~FlagsFindFieldResults.ExtensionDetails;
                foreach (string token in strMultiSearchToken)
                {
                    // Source flags are cast to uint before int, which keeps the same bit pattern
                    // in the int sent to the server.
                    cmds.Add(CASContactSearch.GetLookUpContactJson(token, (int)(uint)eSource, (int)eSearchFields, (int)eResultFields, (int)eOtherFlags, 0, m_nTotalSearchResult, 0, nCancelEventToken));
                }
            }
            else
            {
                cmds.Add(CASContactSearch.GetLookUpContactJson(strMultiSearchToken[0], (int)(uint)eSource, (int)eSearchFields, (int)eResultFields, (int)eOtherFlags, 0, m_nTotalSearchResult, 1, nCancelEventToken));
            }

            if (cmds.Count > 0)
            {
                // The ids are read from the command JSON before posting, so they are returned at
                // once while the response arrives later through the callback.
                nTokens = getRequestIds(cmds);
                PostRequest(
                    generateBatchCmd(cmds),
                    delegate (ICASResponse response, Object o)
                    {
                        Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.LookUp: " + response.JsonStr);
                        // Responses are parsed in redial mode here as well, so contact ids gain
                        // the redial_ prefix built from each contact's rec-type.
                        if (o != null) ((OnSearchResultHandler)o)(ParseSearchResult(response, true));
                    },
                    eFlags,
                    sTagForSkippingOutdatedRequests,
                    resultCallback);
            }
            return nTokens;
        }

        /// <summary>
        /// Parses the list of requests and extracts the request ids for batched cmds
        /// </summary>
        /// <param name="cmds"></param>
        /// <returns></returns>
        private List<int> getRequestIds(List<string> cmds)
        {
            // Commands that do not parse as an object, or that lack a request-id, are skipped, so
            // the list can be shorter than cmds.
            List<int> result = new List<int>();
            foreach (var cmd in cmds)
            {
                var jsonObject = JsonUtilities.ParseJsonObject(cmd);
                if (jsonObject != null && jsonObject.Contains("request-id"))
                {
                    result.Add(JsonUtilities.JInt(jsonObject, "request-id"));
                }
            }
            return result;
        }

        /// <summary>
        /// Converts the list of requests into valid json for batched cmd or annulls a comma in the case there is only one...
        /// </summary>
        /// <param name="cmds"></param>
        /// <returns></returns>
        private string generateBatchCmd(List<string> cmds)
        {
            // Several commands are wrapped in a JSON array: [{a},{b}] is first formed as
            // [{a},{b},], and the comma before ] is then removed. One command is sent as it is,
            // and no commands give an empty string.
            if (cmds.Count > 1)
            {
                string result = "[";
                foreach (var cmd in cmds)
                {
                    result = result + cmd + ",";
                }
                result += "]";
                result = result.Replace(",]", "]");//remove  a comma for the last element.
                return result;
            }
            else if (cmds.Count == 1)
            {
                return cmds[0];
            }
            return "";
        }

        /// <summary>
        /// Applies the same search-field and fax rules as LookUpUsingFilter, but maps the filter to
        /// a special search type instead of source and result masks. Any filter outside the seven
        /// listed cases leaves the type at None.
        /// </summary>
        private List<int> LookUpSpecialUsingFilter(string[] strMultiSearchToken, QuickDialerFilter QDFilter, OnSearchResultHandler resultCallback, string sTagForSkippingOutdatedRequests, int nCancelEventToken)
        {
            //set flags that are applicable and ignored for the rest of the method.
            ContactSearchSearchFields eSearchFields = ContactSearchSearchFields.Name | ContactSearchSearchFields.Number | ContactSearchSearchFields.Extension | ContactSearchSearchFields.PhoneticName
                | ContactSearchSearchFields.CompanyName | ContactSearchSearchFields.IM | ContactSearchSearchFields.Email;
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.None;

            if (!(PCM.Utils.UserConfig.Instance.SkipFAXInQuickDialer))
                eOtherFlags |= ContactSearchOtherFlags.InclFax;


            if (!(PCM.Utils.UserConfig.Instance.SearchCompanyNamesInQuickDialer))
                eSearchFields &= ~ContactSearchSearchFields.CompanyName;
            
            EnumFindSpecialSearch nSpecialSearchType = EnumFindSpecialSearch.None;
            switch (QDFilter)
            {
                case QuickDialerFilter.BuddyLinkable:
                    nSpecialSearchType = EnumFindSpecialSearch.BuddyByAccountCode;
                    break;
                case QuickDialerFilter.CallForwarding:
                    nSpecialSearchType = EnumFindSpecialSearch.CallHandling;
                    break;
                case QuickDialerFilter.FindMe:
                    nSpecialSearchType = EnumFindSpecialSearch.FindMe;
                    break;
                case QuickDialerFilter.Notification:
                    nSpecialSearchType = EnumFindSpecialSearch.Notification;
                    break;
                case QuickDialerFilter.OfficeAnywhere:
                    nSpecialSearchType = EnumFindSpecialSearch.OfficeAnywhere;
                    break;
                case QuickDialerFilter.PersonalAssistants:
                    nSpecialSearchType = EnumFindSpecialSearch.PersonalAssistant;
                    break;
                case QuickDialerFilter.ParkableExtensions:
                    nSpecialSearchType = EnumFindSpecialSearch.ParkableExtension;
                    break;
            }

            //volatile
            CASRequestFlags eFlags = CASRequestFlags.None;
            if (!string.IsNullOrEmpty(sTagForSkippingOutdatedRequests))
            {
                eFlags |= CASRequestFlags.TagNonVolatile;
            }

            // Sort is always 0 for filter-driven special searches.
            return LookUpSpecial(strMultiSearchToken, nSpecialSearchType, eSearchFields, eOtherFlags, eFlags, 0, nCancelEventToken, resultCallback, sTagForSkippingOutdatedRequests);
        }
        #endregion

        #region Lookup

        // Find New Matches
        private List<int> LookUpSpecial(String[] strMultiSearchToken, EnumFindSpecialSearch nType, ContactSearchSearchFields searchFlag, ContactSearchOtherFlags otherFlag, CASRequestFlags eFlags, int nSort, int nCancelEventToken, OnSearchResultHandler resultCallback, string sTagForSkippingOutdatedRequests)
        {
            // Mirrors LookUpUsingFilter: one command per token, 0 or 1 in the argument after the
            // result cap depending on the token count, ids read back from the commands, and
            // responses parsed in redial mode.
            List<int> nTokens = new List<int>();

            // finalize JSON messages
            List<String> cmds = new List<string>();
            if (strMultiSearchToken.Length > 1)
            {
                foreach (string token in strMultiSearchToken)
                {
                    cmds.Add(CASContactSearch.GetLookUpSpecialContactJson(token, (int)nType, (int)searchFlag, (int)otherFlag, nSort, m_nTotalSearchResult, 0, nCancelEventToken));
                }
            }
            else
            {
                cmds.Add(CASContactSearch.GetLookUpSpecialContactJson(strMultiSearchToken[0], (int)nType, (int)searchFlag, (int)otherFlag, nSort, m_nTotalSearchResult, 1, nCancelEventToken));
            }

            if (cmds.Count > 0)
            {
                nTokens = getRequestIds(cmds);
                PostRequest(
                        generateBatchCmd(cmds),
                        delegate (ICASResponse response, Object o)
                        {
                            { Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.LookUpSpecial: " + response.JsonStr); }
                            if (o != null) ((OnSearchResultHandler)o)(ParseSearchResult(response, true));
                        },
                        eFlags,
                        sTagForSkippingOutdatedRequests,
                        resultCallback);
            }
            return nTokens;
        }

        /// <summary>
        /// Searches only IM addresses, asks the server to return status, and includes fax as the
        /// user config allows. Lookup passes the result list as the first argument to
        /// resultCallback, followed by callbackParams, so the delegate's signature must match that
        /// order.
        /// </summary>
        public void LookupByIMAddressNoPartial(String[] strMultiToken, Delegate resultCallback, params object[] callbackParams)
        {
            ContactSearchSearchFields eSearchFields = ContactSearchSearchFields.IM;
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.ReturnStatus;
            ContactSource eSource = ContactSource.All;
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.All;

            // if not hidden, send other flag
            if (!(PCM.Utils.UserConfig.Instance.SkipFAXInQuickDialer))
                eOtherFlags |= ContactSearchOtherFlags.InclFax;

            Lookup(strMultiToken, eSource, eSearchFields, eResultFields, eOtherFlags, m_nTotalSearchResult, true, resultCallback, callbackParams);
        }

        /// <summary>
        /// Same as LookupByIMAddressNoPartial, but searches extensions only.
        /// </summary>
        public void LookupByExt(String[] strMultiToken, Delegate resultCallback, params object[] callbackParams)
        {
            ContactSearchSearchFields eSearchFields = ContactSearchSearchFields.Extension;
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.ReturnStatus;
            ContactSource eSource = ContactSource.All;
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.All;

            // if not hidden, send other flag
            if (!(PCM.Utils.UserConfig.Instance.SkipFAXInQuickDialer))
                eOtherFlags |= ContactSearchOtherFlags.InclFax;

            Lookup(strMultiToken, eSource, eSearchFields, eResultFields, eOtherFlags, m_nTotalSearchResult, true, resultCallback, callbackParams);
        }

        /// <summary>
        /// After the removals below, only name, number and extension are searched. It runs as a
        /// CallHandling special search under the fixed tag CHMDestinationLookup, with no request
        /// flag added alongside that tag.
        /// </summary>
        public void LookupNameForForwardingDestination(String[] strMultiToken, OnSearchResultHandler resultCallback)
        {
            ContactSearchSearchFields eSearchFields = ContactSearchSearchFields.Name | ContactSearchSearchFields.Number | ContactSearchSearchFields.Extension | ContactSearchSearchFields.PhoneticName
                | ContactSearchSearchFields.CompanyName | ContactSearchSearchFields.IM | ContactSearchSearchFields.Email;
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.ReturnStatus ;
            if (!(PCM.Utils.UserConfig.Instance.SkipFAXInQuickDialer))
                eOtherFlags |= ContactSearchOtherFlags.InclFax;

            eSearchFields &= ~(ContactSearchSearchFields.Email | ContactSearchSearchFields.IM | ContactSearchSearchFields.PhoneticName | ContactSearchSearchFields.CompanyName);

            EnumFindSpecialSearch nSpecialSearchType = EnumFindSpecialSearch.CallHandling;
            
            CASRequestFlags eFlags = CASRequestFlags.None;

            LookUpSpecial(strMultiToken, nSpecialSearchType, eSearchFields, eOtherFlags, eFlags, 0, 0, resultCallback, "CHMDestinationLookup");
        }

        /// <summary>
        /// Pairs a name and a number to look up with a caller-supplied context. Contacts is filled
        /// by LookupByNameNumberPostprocess and stays null when the response count does not match
        /// the input count.
        /// </summary>
        public class NameNumberContextContacts
        {
            private String m_sName = "";
            private String m_sNumber = "";
            private object m_oCtx;
            private List<ContactItem> m_foundContacts;

            public NameNumberContextContacts(String sName, String sNumber, object ctx)
            {
                m_sName = sName;
                m_sNumber = sNumber;
                m_oCtx = ctx;
            }
            public String Name
            {
                get { return m_sName; }
            }
            public String Number
            {
                get { return m_sNumber; }
            }
            public object Context
            {
                get { return m_oCtx; }
            }
            public List<ContactItem> Contacts
            {
                get { return m_foundContacts; }
                set { m_foundContacts = value; }
            }
        }
        public delegate void LookupByNameNumberCallback(List<NameNumberContextContacts> results);
        /// <summary>
        /// Sends one name-and-number command per entry, batched, and asks for native ids only when
        /// bIncludeNID is set. More than one entry adds OnlyNewestTag. The callback and the list
        /// travel as a two-element context array, callback first. An empty list posts nothing, so
        /// the callback is never called.
        /// </summary>
        public void LookupByNameNumber(List<NameNumberContextContacts> lookup, LookupByNameNumberCallback resultCallback, bool bIncludeNID)
        {
            // prepare and parse parameters
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.ReturnStatus | (bIncludeNID ? ContactSearchOtherFlags.NIdsOnly : ContactSearchOtherFlags.None);
            ContactSource eSource = ContactSource.All;
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.All;
            eResultFields &= ~FlagsFindFieldResults.ExtensionDetails;

            if (!(PCM.Utils.UserConfig.Instance.SkipFAXInQuickDialer))
                eOtherFlags |= ContactSearchOtherFlags.InclFax;

            CASRequestFlags cf = CASRequestFlags.None; // asynch

            if (lookup.Count > 1)
            {
                cf |= CASRequestFlags.OnlyNewestTag;  
            }
            List<String> cmds = new List<string>();
            foreach (var item in lookup)
            {
                cmds.Add(CASContactSearch.GetQDLookupByNameNumberJson(item.Name, item.Number, (int)eSource, (int)eResultFields, (int)eOtherFlags, 0, 0));
            }

            if (cmds.Count > 0)
            {
                PostRequest(generateBatchCmd(cmds), LookupByNameNumberPostprocess, cf, "", new object[] { resultCallback, lookup });
            }
        }

        /// <summary>
        /// Results are matched to inputs by position; for example, the third result fills the third
        /// entry. If the counts differ, no entry is filled. The callback runs in either case with
        /// the same list object.
        /// </summary>
        private void LookupByNameNumberPostprocess(ICASResponse response, Object context)
        {
            Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.LookupByNameNumber: " + response.JsonStr);
            Object[] objs = (Object[])context;
            List<NameNumberContextContacts> items = (List<NameNumberContextContacts>)objs[1];
            LookupByNameNumberCallback cb = (LookupByNameNumberCallback)objs[0];
            // Parsed outside redial mode, so ids stay as the server sent them.
            var results = ParseSearchResult(response, false);
            if (results != null && results.Count == items.Count)
            {
                //all is good all data matches index counts packed by CAS.
                for (int i = 0; i < items.Count; i++)
                {
                    var resultItems = new List<ContactItem>();
                    resultItems.AddRange(results[i].ContactsById.Values);
                    items[i].Contacts = resultItems;
                }
            }

            cb(items);
        }
        public delegate void LookupByIdsCallback(List<ContactItem> results);

        /// <summary>
        /// Used by PartcipantContactAC to retrieve presense using the indivdual contact IDs for each device. Different from LookupByIMAddressNoPartial though
        /// which is used for QuickDialerAC, ConvoCenterAC and CallPropertiesAC.
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="resultCallback"></param>
        public void LookupByIdForIMs(String[] ids, LookupByIdsCallback resultCallback)
        {
            // Looks up each id for IM fields, including hidden contacts, without the fax or
            // native-id options. The batched response goes to LookupByIdsPostprocess, with the
            // delegate as context.
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.InclHidden;

            // results fields
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.IM;
            eResultFields &= ~FlagsFindFieldResults.ExtensionDetails;

            // serve command
            List<String> cmds = new List<string>();
            foreach (var item in ids)
            {
                cmds.Add(CASContactSearch.GetQDLookupByIDJson(item, (int)eResultFields, (int)eOtherFlags, 0, 0));
            }

            if (cmds.Count > 0)
            {
                PostRequest(generateBatchCmd(cmds), LookupByIdsPostprocess, CASRequestFlags.None, "", resultCallback);
            }
        }

        /// <summary>
        /// Looks up contacts by id, asking for native ids only, with fax as the user config allows.
        /// More than one id adds OnlyNewestTag, and an empty array posts nothing.
        /// </summary>
        public void LookupByIds(String[] ids, LookupByIdsCallback resultCallback)
        {
            // prepare and parse parameters
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.NIdsOnly;
            if (!(PCM.Utils.UserConfig.Instance.SkipFAXInQuickDialer))
                eOtherFlags |= ContactSearchOtherFlags.InclFax;
            //results fields
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.All;
            CASRequestFlags cf = CASRequestFlags.None;
            if (ids.Length > 1)
            {
                cf |= CASRequestFlags.OnlyNewestTag;
            }


            eResultFields &= ~FlagsFindFieldResults.ExtensionDetails;
            //serve command
            List<String> cmds = new List<string>();
            foreach (var item in ids)
            {
                cmds.Add(CASContactSearch.GetQDLookupByIDJson(item, (int)eResultFields, (int)eOtherFlags, 0, 0));
            }


            if (cmds.Count > 0)
            {
                PostRequest(generateBatchCmd(cmds), LookupByIdsPostprocess, cf, "", resultCallback);
            }
        }

        /// <summary>
        /// Flattens all results into one list of contacts in response order. ParseSearchResult
        /// never returns null, so the callback runs for failed responses as well, then with an
        /// empty list.
        /// </summary>
        private void LookupByIdsPostprocess(ICASResponse response, Object context)
        {
            Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "LookupByIdsPostprocess: " + response.JsonStr);
            LookupByIdsCallback cb = (LookupByIdsCallback)context;
            var results = ParseSearchResult(response, false);
            if (results != null)
            {
                List<ContactItem> items = new List<ContactItem>();
                foreach (ContactSearchResult result in results)
                {
                    items.AddRange(result.ContactsById.Values);
                }
                cb(items);
            }
        }



        /// <summary>
        /// Exact IM search that can also cover email and hidden contacts. Results are delivered
        /// through the same delegate convention as Lookup.
        /// </summary>
        public void LookupByIMAddressExact(bool fIncludeEMail, bool fIncludeHidden, String[] strMultiToken, Delegate callback, params object[] callbackParams)
        {
            ContactSearchSearchFields eSearchFields = ContactSearchSearchFields.IM;
            if (fIncludeEMail)
            {
                eSearchFields |= ContactSearchSearchFields.Email;
            }

            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.DoExactSearch;
            if (fIncludeHidden)
            {
                eOtherFlags |= ContactSearchOtherFlags.InclHidden;
            }

            ContactSource eSource = ContactSource.All;
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.All;

            Lookup(strMultiToken, eSource, eSearchFields, eResultFields, eOtherFlags, m_nTotalSearchResult, true, callback, callbackParams);
        }

        /// <summary>
        /// Shared path for the delegate-based lookups. Extension details are always removed, more
        /// than one token adds OnlyNewestTag, and one find command per token is batched. The
        /// context array holds the callback and its params. On response, the callback gets the
        /// parsed list followed by those params, so with params {x, y} it is invoked as (results,
        /// x, y).
        /// </summary>
        private void Lookup(String[] sTokens, ContactSource eSource, ContactSearchSearchFields eSearchFlags, FlagsFindFieldResults eResultFields, ContactSearchOtherFlags eOtherFlags, 
            int nMaxSearchResult, bool bRedial, Delegate callback, params object[] callbackParams)
        {

            CASRequestFlags eFlags = CASRequestFlags.None;
            eResultFields &= ~FlagsFindFieldResults.ExtensionDetails;

            if (sTokens.Length > 1)
            {
                eFlags |= CASRequestFlags.OnlyNewestTag;
            }


            List<String> cmds = new List<string>();
            foreach (var item in sTokens)
            {
                cmds.Add(CASContactSearch.GetLookUpContactJson(item, (int)(uint)eSource, (int)eSearchFlags, (int)eResultFields, (int)eOtherFlags, 0, nMaxSearchResult, 0, 0));
            }

            if (cmds.Count > 0)
            {
                PostRequest(
                    generateBatchCmd(cmds),
                    delegate (ICASResponse response, Object context)
                    {
                        Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.Lookup: " + response.JsonStr);
                        Delegate d = ((Object[])context)[0] as Delegate;
                        Object[] cba = (Object[])(((Object[])context)[1]);
                        Object[] arrHelp = new Object[1 + cba.Length];
                        // bRedial is captured from the outer call, and every caller in this class
                        // passes true.
                        arrHelp[0] = ParseSearchResult(response, bRedial);
                        cba.CopyTo(arrHelp, 1);
                        // DynamicInvoke matches arguments at run time, so a delegate whose
                        // parameters do not fit (results, params...) fails here rather than at
                        // compile time.
                        d.DynamicInvoke(arrHelp);
                    },
                    eFlags,
                    "",
                    new object[] { callback, callbackParams });
            }
        }

        /// <summary>
        /// Chunked search over all sources plus the user's own record. sCursor and nChunkSize page
        /// through the results, and nothing is posted while disconnected.
        /// </summary>
        public void LookUpChunk(String strToken, String sCursor, int nSort, int nChunkSize, OnSearchResultHandler resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            LookUpChunk(ContactSource.All | ContactSource.SelfRecord, strToken, sCursor, nSort, nChunkSize, resultCallback);
        }

        /// <summary>
        /// The chunk variants differ only in source mask: both list kinds here, then personal
        /// lists, system lists, system mailboxes, and finally mailboxes together with both list
        /// kinds.
        /// </summary>
        public void LookUpDLChunk(String strToken, String sCursor, int nSort, int nChunkSize, OnSearchResultHandler resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            LookUpChunk(ContactSource.SystemDL | ContactSource.PersonalDL, strToken, sCursor, nSort, nChunkSize, resultCallback);
        }

        public void LookUpPDLChunk(String strToken, String sCursor, int nSort, int nChunkSize, OnSearchResultHandler resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            LookUpChunk(ContactSource.PersonalDL, strToken, sCursor, nSort, nChunkSize, resultCallback);
        }

        public void LookUpSysDLChunk(String strToken, String sCursor, int nSort, int nChunkSize, OnSearchResultHandler resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            LookUpChunk(ContactSource.SystemDL, strToken, sCursor, nSort, nChunkSize, resultCallback);
        }

        public void LookUpMemberSourceChunk(String strToken, String sCursor, int nSort, int nChunkSize, OnSearchResultHandler resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            LookUpChunk(ContactSource.SystemDirMB, strToken, sCursor, nSort, nChunkSize, resultCallback);
        }

        public void LookUpDLMemberSourceChunk(String strToken, String sCursor, int nSort, int nChunkSize, OnSearchResultHandler resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            LookUpChunk(ContactSource.SystemDirMB | ContactSource.SystemDL | ContactSource.PersonalDL, strToken, sCursor, nSort, nChunkSize, resultCallback);
        }

        /// <summary>
        /// Searches all fields with the user's fax and company-name settings and asks for all
        /// result fields. The response is logged only on success, and is parsed in redial mode
        /// before it reaches the callback.
        /// </summary>
        private void LookUpChunk(ContactSource eSource, String strToken, String sCursor, int nSort, int nChunkSize, OnSearchResultHandler resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            // prepare and parse parameters
            ContactSearchSearchFields eSearchFields = ContactSearchSearchFields.Name | ContactSearchSearchFields.Number | ContactSearchSearchFields.Extension | ContactSearchSearchFields.PhoneticName
                    | ContactSearchSearchFields.CompanyName | ContactSearchSearchFields.IM | ContactSearchSearchFields.Email;
            ContactSearchOtherFlags eOtherFlags = ContactSearchOtherFlags.None;
            FlagsFindFieldResults eResultFields = FlagsFindFieldResults.All;

            if (!(PCM.Utils.UserConfig.Instance.SkipFAXInQuickDialer))
                eOtherFlags |= ContactSearchOtherFlags.InclFax;

            if (!(PCM.Utils.UserConfig.Instance.SearchCompanyNamesInQuickDialer))
                eSearchFields &= ~ContactSearchSearchFields.CompanyName;


            PostRequest(
                CASContactSearch.GetLookUpChunkContactJson(strToken, sCursor, (int)(uint)eSource, (int)eSearchFields, (int)eResultFields, (int)eOtherFlags, nChunkSize, 0, nSort, 0),
                delegate (ICASResponse response, Object o)
                {
                    if (response.Success)
                    {
                        { Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.LookUpChunk: " + response.JsonStr); }
                    }
                    if (o != null) ((OnSearchResultHandler)o)(ParseSearchResult(response, true));
                },
                resultCallback);
        }
        #endregion

        #region Read/Write search results
        /// <summary>
        /// Reads an XML-serialized list of strings, with DTD processing prohibited and no resolver.
        /// Each string is parsed as a find response, and every contact from every result is
        /// returned in one flat list. An empty list in the file yields an empty result.
        /// </summary>
        public List<ContactItem> LoadContactFromFile(String strFileName)
        {
            List<ContactItem> cls = new List<ContactItem>();

            List<String> helpObj;
            using (StreamReader file = new StreamReader(strFileName, true))
            {
                XmlSerializer SerializerObj = new XmlSerializer(typeof(List<String>));
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(file, settings))
                {
                    helpObj = (List<String>)SerializerObj.Deserialize(reader);
                }
                file.Close();
            }

            // add the retrieved json strings to a ContactSearchResult class
            foreach (String strJson in helpObj)
            {
                // Parsed outside redial mode, so the stored ids come back as written in each
                // string.
                var parsedSR = ParseSearchResult(strJson, false);
                foreach (ContactSearchResult oneSearchResult in parsedSR)
                {
                    Dictionary<String, ContactItem> dic = oneSearchResult.ContactsById;
                    foreach (String sId in dic.Keys)
                    {
                        cls.Add(dic[sId]);
                    }
                }
            }

            return cls;
        }

        /// <summary>
        /// Writes the strings in UTF-8 as an XML-serialized List&lt;String&gt;, overwriting any
        /// existing file. LoadContactFromFile reads this format back and expects each string to be
        /// find-response JSON.
        /// </summary>
        public void SaveContactInFile(String strFileName, List<String> results)
        {
            System.IO.StreamWriter file = new System.IO.StreamWriter(strFileName, false, System.Text.Encoding.UTF8);
            XmlTextWriter textWriter = new XmlTextWriter(file);
            XmlSerializer SerializerObj = new XmlSerializer(typeof(List<String>));
            SerializerObj.Serialize(file, results);
            file.Close();
        } 
        #endregion

        #region Cancle QuickDialer events
        /// <summary>
        /// Cancels update events for the given track ids in a single request. Nothing is sent while
        /// disconnected or for a null or empty array, and more than one id adds OnlyNewestTag.
        /// </summary>
        public void CancleQDUpdateEvents(Int32[] nTrackIds)
        {
            if (IsConnected == false)
            {
                return;
            }

            if (nTrackIds == null)
            {
                return;
            }

            if (nTrackIds.Length == 0)
            {
                return;
            }

            CASRequestFlags eFlags = CASRequestFlags.None;
            if (nTrackIds.Length > 1)
            {
                eFlags |= CASRequestFlags.OnlyNewestTag;
            }

            PostRequest(CASContactSearch.CancelEvents(nTrackIds), OnCancelQDEvents, eFlags, "", null);
        }

        /// <summary>
        /// The cancel response is only logged.
        /// </summary>
        private void OnCancelQDEvents(ICASResponse response, Object o)
        {
            Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.OnCancleQDEvents: " + response.JsonStr);
        }
        #endregion

        #region Personal Directory
        /// <summary>
        /// Creates a personal-directory entry from the contact's names; its Business, Home, Mobile,
        /// Fax and Pager addresses in address-book format; its default SIP URL and email; and its
        /// company and department. The callback gets the response's Success as true or false. While
        /// disconnected, nothing is posted and the callback is never called.
        /// </summary>
        public void CreatePersonalDir(ContactItem ci, OnPersonalDirectorySave resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            String strCmd = CASContactSearch.GetPDCreateJson(ci.FirstName, ci.MiddleName, ci.LastName, ci.GetAddressFieldAddressBookFormat("Business"),
                ci.GetAddressFieldAddressBookFormat("Home"), ci.GetAddressFieldAddressBookFormat("Mobile"), ci.GetAddressFieldAddressBookFormat("Fax"),
                ci.GetAddressFieldAddressBookFormat("Pager"), ci.DefaultSipUrl, ci.DefaultEmail, ci.CompanyName, ci.Department);
            PostRequest(strCmd,
                delegate (ICASResponse response, Object o)
                {
                    Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.CreatePersonalDir: " + response.JsonStr);
                    if (o != null)
                    {
                        OnPersonalDirectorySave callback = (OnPersonalDirectorySave)o;
                        if (response.Success) callback(true);
                        else callback(false);
                    }
                },
                resultCallback);
        }

        /// <summary>
        /// Builds the update command from the same fields as create, plus the contact's Id, which
        /// selects the record to change.
        /// </summary>
        public String UpdatePersonalDirJson(ContactItem ci)
        {
            return CASContactSearch.GetPDUpdateJson(ci.Id, ci.FirstName, ci.MiddleName, ci.LastName, ci.GetAddressFieldAddressBookFormat("Business"),
                ci.GetAddressFieldAddressBookFormat("Home"), ci.GetAddressFieldAddressBookFormat("Mobile"), ci.GetAddressFieldAddressBookFormat("Fax"),
                ci.GetAddressFieldAddressBookFormat("Pager"), ci.DefaultSipUrl, ci.DefaultEmail, ci.CompanyName, ci.Department);
        }


        /// <summary>
        /// Posts the JSON from UpdatePersonalDirJson, with the same callback and disconnected
        /// behaviour as CreatePersonalDir.
        /// </summary>
        public void UpdatePersonalDir(ContactItem ci, OnPersonalDirectorySave resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            String cmd = UpdatePersonalDirJson(ci);
            PostRequest(cmd,
                delegate (ICASResponse response, Object o)
                {
                    Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.UpdatePersonalDir: " + response.JsonStr);
                    if (o != null)
                    {
                        OnPersonalDirectorySave callback = (OnPersonalDirectorySave)o;
                        if (response.Success) callback(true);
                        else callback(false);
                    }
                },
                resultCallback);
        }

        /// <summary>
        /// Deletes the record with id sId, with the same callback and disconnected behaviour as
        /// CreatePersonalDir.
        /// </summary>
        public void DeletePersonalDir(String sId, OnPersonalDirectorySave resultCallback)
        {
            if (IsConnected == false)
            {
                return;
            }

            String strCmd = CASContactSearch.GetPDDeleteJson(sId);
            PostRequest(strCmd,
                 delegate (ICASResponse response, Object o)
                 {
                     Tracing.ShoreTrace.TraceLn(Tracing.ShoreTrace.Flags.Cas, "ContactSearch.DeletePersonalDir: " + response.JsonStr);
                     if (o != null)
                     {
                         OnPersonalDirectorySave callback = (OnPersonalDirectorySave)o;
                         if (response.Success) callback(true);
                         else callback(false);
                     }
                 },
                 resultCallback);
        }
        #endregion

        #region VoipClient overrides
        /// <summary>
        /// Dispatches pushed events by topic. On find, a pres-evt that has a subscriber becomes one
        /// QuickDialerPresenceEventArgs. On personal-dir, a pd-record-update-evt is split into one
        /// event per record id. Other topics and messages are ignored.
        /// </summary>
        public override void OnProcessEvent(ICASEvent evt)
        {
            if (evt.Topic == msr_topic)
            {
                // it assumes the presence update is only relevant for a search listener
                if (evt.Message == "pres-evt" && OnSearchUpdateEvt != null)
                {
                    JsonObject joResult = JsonUtilities.ParseJsonObject(evt.JsonStr);
                    if (joResult != null)
                    {
                        // evt-token ties the update to the search that produced it, and id names
                        // the contact whose presence changed.
                        int nEventToken = JsonUtilities.JInt(joResult, "evt-token");
                        String sId = JsonUtilities.JString(joResult, "id");
                        CASPresence tps = (CASPresence)JsonUtilities.JInt(joResult, "tel-presence");
                        CASPresence ips = (CASPresence)JsonUtilities.JInt(joResult, "im-presence");
                        CASPresence ap = (CASPresence)JsonUtilities.JInt(joResult, "combined-presence"); //combined presense computed by server.

                        // Holds presence and features for each contact point, ordered by
                        // contact-point id. Ids must be unique within one event, because
                        // SortedDictionary.Add throws on a repeated key.
                        SortedDictionary<Int32, QuickDialerPresenceEventArgs.PresenceAndFeatures> cpToFeatures = new SortedDictionary<Int32, QuickDialerPresenceEventArgs.PresenceAndFeatures>();
                        JsonDictionary contactPoints = new JsonDictionary(joResult["contact-points"] as JsonArray);
                        foreach (JsonDictionaryItem contactPoint in contactPoints)
                        {
                            cpToFeatures.Add(contactPoint.GetInt("id"), new QuickDialerPresenceEventArgs.PresenceAndFeatures((CASPresence)contactPoint.GetInt("pres"), (FlagsFindFeatures)contactPoint.GetInt("features")));
                        }

                        OnSearchUpdateEvt(nEventToken, new QuickDialerPresenceEventArgs(sId, tps, ips, ap, cpToFeatures));
                    }
                }
            }
            else if (evt.Topic == msr_topic_pd)
            {
                if (evt.Message == "pd-record-update-evt")
                {
                    if (OnPDContactUpdateEvt != null)
                    {
                        // Holds the previous record's id, so each id is raised only once the next
                        // record has been read.
                        String sIdResults = string.Empty;
                        JsonObject joResult = JsonUtilities.ParseJsonObject(evt.JsonStr);
                        JsonDictionary records = new JsonDictionary(joResult["records"] as JsonArray);

                        // For records A, B and C, the event fires with A, then B inside the loop,
                        // and with C after the loop. With no records it still fires once, with an
                        // empty string.
                        foreach (JsonDictionaryItem rec in records)
                        {
                            if (!string.IsNullOrEmpty(sIdResults)) OnPDContactUpdateEvt(sIdResults);
                            sIdResults = rec.GetString("id");
                        }
                        OnPDContactUpdateEvt(sIdResults);
                    }
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Detaches from the CASClient's event sinks. An instance built on a CASSharedClient has
        /// nothing removed here.
        /// </summary>
        public void Dispose()
        {
            if (m_oClient != null) m_oClient.RemoveEventSink(this);
        }

        #endregion
    }
}
