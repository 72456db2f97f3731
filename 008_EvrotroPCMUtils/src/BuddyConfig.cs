/*
 * Keeps a client-side cache of buddy groups, buddies and their linked contact items, loads it from
 * the server through a CASClient, and patches it from pushed events. Bulk initialization supplies
 * the config, group and buddy requests plus the presence subscriptions; those responses replace
 * whole dictionaries, while OnProcessEvent sends each event message to a handler that patches
 * entries and raises change events. Every dictionary read or swap is done under m_oSync, and
 * callers get array snapshots. The public API methods only post JSON commands and report success
 * through a callback; the cache changes later, when the server pushes the matching update or
 * delete event. Two pending collections link multi-step operations: group deletes that wait for
 * the group's members to be moved out, and default-number updates that wait for a contact-update
 * event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvroTro.CAS.Connection;
using Jayrock.Json;
using System.Collections;
using EvroTro.Tracing;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Interop.PhoneNumbers;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Works as a process-wide singleton: InitInstance builds it, and the event sink and
    /// bulk-initialize interfaces are how the connection layer feeds it responses and pushed
    /// events.
    /// </summary>
    public class BuddyConfig : ICASEventSink, ISupportsBulkInitialize
    {
        #region members

        /// <summary>
        /// Serves both as the subscription topic in GetBulkInitializationSubscriptions and as the
        /// filter that OnProcessEvent and BulkInitializationResponseCallback use to accept
        /// messages.
        /// </summary>
        private static readonly string msr_topic = "presence";
        /// <summary>
        /// Null until InitInstance runs, and replaced on each later call. BuddyGroups, Buddies and
        /// MaxBuddiesAllowedToAdd read through this field rather than through this, so on an older
        /// instance they return the newest instance's data.
        /// </summary>
        private static BuddyConfig ms_instance = null;
        /// <summary>
        /// Holds 500 until processConfig overwrites it with the server's "max-buddies" value.
        /// </summary>
        private int m_nMaxBuddy = 500;
        private CASClient m_oClient;

        /// <summary>
        /// Guards the three dictionaries below. Bulk and refresh responses replace the dictionary
        /// references themselves, so they must be read under this lock and not cached outside it.
        /// </summary>
        private object m_oSync = new object();
        /// <summary>
        /// Keyed by group id. Entries are replaced whole on group update events, never edited in
        /// place.
        /// </summary>
        private Dictionary<int, BuddyGroup> m_dictBuddyGroups = new Dictionary<int, BuddyGroup>();
        /// <summary>
        /// Keyed by buddy id. Every entry built by parseBuddy is a BuddyDataWithParkCall, which is
        /// what the park-call casts elsewhere rely on.
        /// </summary>
        private Dictionary<int, BuddyData> m_dictBuddies = new Dictionary<int, BuddyData>();
        /// <summary>
        /// Keyed by the linked contact id, and holds only non-empty ids (processBuddies and
        /// processBuddyUpdate both skip empty keys).
        /// </summary>
        private Dictionary<string, ContactItem> m_dictLinkedContact = new Dictionary<string, ContactItem>();
        //Pending buddy group delete
        private List<int> m_pendingGroupDelete = new List<int>();
        //Pending buddy record default number update
        private Dictionary<int, string> m_PendingBuddyUpdate = new Dictionary<int, string>();
        //Allow friend's call pickup and unpark call
        private bool m_bAllowPickupUnPark = false;

        #endregion

        #region utilities

        /// <summary>
        /// Private, so instances come only from InitInstance.
        /// </summary>
        private BuddyConfig(CASClient client)
        {
            m_oClient = client;
        }

        /// <summary>
        /// Creates a new instance on every call and overwrites the shared one, so any state held by
        /// an earlier instance is no longer reachable through Instance.
        /// </summary>
        public static BuddyConfig InitInstance(CASClient client)
        {
            ms_instance = new BuddyConfig(client);

            return ms_instance;
        }

        public static BuddyConfig Instance
        {
            get
            {
                return ms_instance;
            }
        }
        /// <summary>
        /// Traces the JSON, then hands it to the client together with the callback and an opaque
        /// parameter; the client passes that parameter back as the callback's second argument.
        /// </summary>
        private void PostRequest(string sJson, CASResponseCallback callback, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.PostRequest: " + sJson);
            m_oClient.PostRequest(sJson, callback, oParams);
        }

        /// <summary>
        /// Same as the overload above, without a callback parameter.
        /// </summary>
        private void PostRequest(string sJson, CASResponseCallback callback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.PostRequest: " + sJson);
            m_oClient.PostRequest(sJson, callback);
        }

        /// <summary>
        /// Post a command to server and do not process the request
        /// </summary>
        /// <param name="sJson">Command that use to pass to the server</param>
        public void PostRequest(string sJson, CASResponseCallback callback, CASRequestFlags eFlags, string sTag, object oParams)
        {
            // Public overload that also passes request flags and a tag through to the client
            // unchanged.
            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, string.Format("BuddyConfig.PostRequest: fag {0},tag {1} request {2}", eFlags, sTag, sJson));
            m_oClient.PostRequest(sJson, callback, eFlags, sTag, oParams);
        }

        /// <summary>
        /// Writes two trace lines of "id = name," pairs, built from snapshot copies so the lock is
        /// not held while the strings are built. Each list ends with a trailing comma, and an empty
        /// cache gives an empty line.
        /// </summary>
        public void DumpConfigInfo()
        {
            string buffer1 = "";
            ShoreTrace.TraceLn("**BuddyMap start -Buddyid-Name**");
            foreach (var item in Buddies)
            {
                buffer1 = buffer1 + item.BuddyID.ToString() + " = " + item.Name + ",";

            }
            ShoreTrace.TraceLn(buffer1);
            ShoreTrace.TraceLn("**BuddyMap end**");
            buffer1 = "";
            ShoreTrace.TraceLn("**Buddy Group Map Start -BuddyGroupid-Name**");
            foreach (var item in BuddyGroups)
            {
                buffer1 = buffer1 + item.GroupID.ToString() + " = " + item.Name + ",";
            }
            ShoreTrace.TraceLn(buffer1);
            ShoreTrace.TraceLn("**Buddy Group Map End ** ");
        }
        #endregion

        #region properties

        /// <summary>
        /// Copies the group values under the lock into a new array, so callers can enumerate it
        /// while events change the dictionary. The BuddyGroup objects in it are the same ones the
        /// cache holds.
        /// </summary>
        public BuddyGroup[] BuddyGroups
        {
            get
            {
                lock (ms_instance.m_oSync)
                {
                    List<BuddyGroup> list = new List<BuddyGroup>(ms_instance.m_dictBuddyGroups.Values);
                    return list.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns null when the id is not cached; callers must check before reading members.
        /// </summary>
        public BuddyGroup GetBuddyGroup(int nId)
        {
            lock (m_oSync)
            {
                BuddyGroup bg = null;
                m_dictBuddyGroups.TryGetValue(nId, out bg);
                return bg;
            }
        }

        /// <summary>
        /// Get contact item for given contactid
        /// </summary>
        /// <param name="strContactID"> Contact Id</param>
        /// <returns>Contact Item</returns>
        public ContactItem GetLinkedContact(string strContactID)
        {
            // Returns null for an unknown contact id. TryGetValue throws on a null key, so a null
            // id is not accepted.
            lock (m_oSync)
            {
                ContactItem item = null;
                m_dictLinkedContact.TryGetValue(strContactID, out item);
                return item;
            }
        }

        /// <summary>
        /// Get buds for a given contactid
        /// </summary>
        public BuddyData FindBuddyWithContactLink(string strContactID)
        {
            // Linear scan over all buddies that returns the first whose link id equals the
            // argument. Monitor locks are re-entrant, so callers that already hold m_oSync
            // (processBuddyDelete) can call this.
            lock (m_oSync)
            {
                foreach (var item in m_dictBuddies.Values)
                {
                    if (item.ContactLink.ContactID == strContactID)
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Check, if given group contains member having given contact id
        /// </summary>
        /// <returns></returns>
        public bool BuddyGroupContainsBuddyWithContactLink(BuddyGroup bg, string strContactID)
        {
            // Only member ids that are still in m_dictBuddies are checked, so group members that
            // have no cached buddy are skipped rather than treated as a match.
            lock (m_oSync)
            {
                foreach (int nMemberID in bg.MemberIDs)
                {
                    if (m_dictBuddies.ContainsKey(nMemberID) && m_dictBuddies[nMemberID].ContactLink.ContactID == strContactID)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Snapshot copy of the buddies, taken under the lock.
        /// </summary>
        public BuddyData[] Buddies
        {
            get
            {
                lock (ms_instance.m_oSync)
                {
                    List<BuddyData> list = new List<BuddyData>(ms_instance.m_dictBuddies.Values);
                    return list.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown id. The lookup is locked, but the returned object is shared
        /// and may be changed later by presence events.
        /// </summary>
        public BuddyData GetBuddy(int nId)
        {
            BuddyData bd = null;
            lock (m_oSync)
            {
                m_dictBuddies.TryGetValue(nId, out bd);
            }
            return bd;
        }

        /// <summary>
        /// Returns the cached parked-call array for a park-capable buddy. For an unknown id or any
        /// other buddy type it returns a new empty array, never null.
        /// </summary>
        public CallSummary[] GetBuddsParkCall(int nId)
        {
            lock (m_oSync)
            {
                BuddyData bd = null;
                m_dictBuddies.TryGetValue(nId, out bd);
                if (bd != null)
                {
                    BuddyDataWithParkCall bdpc = bd as BuddyDataWithParkCall;
                    if (bdpc != null)
                        return bdpc.ParkedCalls;
                }
                List<CallSummary> cs = new List<CallSummary>();
                return cs.ToArray();
            }
        }

        /// <summary>
        /// Buddy events
        /// </summary>
        public event IntEventHandler OnBuddyPresenceChange;
        /// <summary>
        /// Raised after any change to which buddies or groups exist, or to their IM addresses.
        /// Several handlers raise it while still holding m_oSync.
        /// </summary>
        public event EventHandler OnBuddyModelUpdated;
        public event BuddyEvents.BuddyUpdateHandler OnBuddyUpdated;
        public event BuddyEvents.BuddyDeleteHandler OnBuddyDeleted;

        /// <summary>
        /// Get remaining buddies available to add
        /// </summary>
        public int MaxBuddiesAllowedToAdd
        {
            get
            {
                lock (m_oSync)
                {
                    // Remaining capacity is the configured maximum minus the cached buddy count;
                    // for example 500 - 498 gives 2. The result can be zero or negative when the
                    // server already holds that many buddies.
                    return (ms_instance.m_nMaxBuddy - ms_instance.m_dictBuddies.Keys.Count);
                }
            }
        }

        /// <summary>
        /// Check if buddy support pick up or unpark
        /// </summary>
        public bool AllowPickupUnparkFromBuddyList
        {
            get
            {
                // Set only by processConfig from the server's "allow-pickup-unpark" flag; false
                // until then.
                return m_bAllowPickupUnPark;
            }
        }

        #endregion

        #region handlers

        /// <summary>
        /// Applies a partial presence update: only keys present in the JSON overwrite buddy
        /// properties, and absent keys leave the old values. An id that is not cached is ignored
        /// and raises no event. The lTSEvent timestamp is the reference point for the relative
        /// "call-start" value.
        /// </summary>
        public void ProcessPresenceChange(JsonObject jo, long lTSEvent)
        {
            int nBuddyId = CAS.Api.JsonUtilities.JInt(jo, "id");
            BuddyData bd = null;
            lock (m_oSync)
            {
                if (m_dictBuddies.TryGetValue(nBuddyId, out bd))
                {
                    // The whole update, including the event below, runs under m_oSync, so it
                    // cannot interleave with a dictionary swap from a bulk response.
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "Buddy Presence Update for " + bd.BuddyID.ToString() + "-" + bd.Name);
                    // Set the properties.
                    if (jo.Contains("tel-presence"))
                        bd.ExtensionPresenceState = (CASPresence)CAS.Api.JsonUtilities.JInt(jo, "tel-presence");

                    if (jo.Contains("chm"))
                        bd.CallHandlingMode = (CallHandlingMode)CAS.Api.JsonUtilities.JInt(jo, "chm");

                    if (jo.Contains("chn"))
                        bd.CallHandlingNote = CAS.Api.JsonUtilities.JString(jo, "chn");

                    if (jo.Contains("chd"))
                        bd.CallHandlingDescriptor = CAS.Api.JsonUtilities.JString(jo, "chd");

                    // A call count above one starts an async unparkable-call query whose result
                    // arrives later as a tel event. A count of zero or one clears the parked list
                    // right away, for example "num-calls": 1 gives an empty array.
                    if (jo.Contains("num-calls"))
                    {
                        bd.TotalCalls = CAS.Api.JsonUtilities.JInt(jo, "num-calls");
                        if (bd.TotalCalls > 1)
                            GetParkedCall(bd.Extension);
                        else
                        {
                            List<CallSummary> cs = new List<CallSummary>();
                            ((BuddyDataWithParkCall)bd).ParkedCalls = cs.ToArray();
                        }
                    }

                    if (jo.Contains("call-connected-name"))
                        bd.ConnectedName = CAS.Api.JsonUtilities.JString(jo, "call-connected-name");

                    if (jo.Contains("call-connected-number"))
                        bd.ConnectedNumber = CAS.Api.JsonUtilities.JString(jo, "call-connected-number");

                    if (jo.Contains("call-state"))
                        bd.CallState = (EvroTro.CAS.Definitions.CallState)CAS.Api.JsonUtilities.JInt(jo, "call-state");

                    // "call-start" is relative to the event's own timestamp; it is converted to a
                    // DateTime and then to a tick value.
                    if (jo.Contains("call-start"))
                        bd.TickStart = PCMUtilities.DateTimeToTick(PCMUtilities.RelativeCASTimestampToDateTime(
                            CAS.Api.JsonUtilities.JLong(jo, "call-start"), lTSEvent));

                    if (jo.Contains("feature-avail"))
                        bd.Features = (BuddyData.BuddyFeatures)CAS.Api.JsonUtilities.JInt(jo, "feature-avail");

                    if (jo.Contains("co"))
                        bd.CompanyName = CAS.Api.JsonUtilities.JString(jo, "co");

                    if (jo.Contains("dept"))
                        bd.Department = CAS.Api.JsonUtilities.JString(jo, "dept");

                    // Raised while m_oSync is held, so handlers that call back into this class
                    // will re-enter the lock on the same thread.
                    if (OnBuddyPresenceChange != null)
                        OnBuddyPresenceChange(this, new IntEventArgs(nBuddyId));
                }
            }
        }

        /// <summary>
        /// Parses the pushed event and compares its topic and message against each known pair in
        /// turn. A message that matches none is ignored, as is a body that does not parse as a JSON
        /// object.
        /// </summary>
        public void OnProcessEvent(ICASEvent evt)
        {
            JsonObject jo = CAS.Api.JsonUtilities.ParseJsonObject(evt.JsonStr);
            if (jo != null)
            {
                string strTopic = CAS.Api.JsonUtilities.JString(jo, "topic");
                string strMessage = CAS.Api.JsonUtilities.JString(jo, "message");

                if (strTopic == msr_topic && strMessage == "buddy-config-change-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnProcessEvent: " + evt.JsonStr);
                    processConfig(jo);
                }

                if (strTopic == msr_topic && strMessage == "buddy-presence-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnProcessEvent: " + evt.JsonStr);
                    ProcessPresenceChange(jo, CAS.Api.JsonUtilities.JLong(jo, "timestamp"));
                }

                if (strTopic == msr_topic && strMessage == "buddy-contact-update-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnProcessEvent: " + evt.JsonStr);
                    processBuddyUpdate(jo);
                }

                if (strTopic == msr_topic && strMessage == "buddy-contact-delete-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnProcessEvent: " + evt.JsonStr);
                    processBuddyDelete(jo);
                }

                if (strTopic == msr_topic && strMessage == "buddy-group-update-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnProcessEvent: " + evt.JsonStr);
                    processGroupUpdate(jo);
                }

                if (strTopic == msr_topic && strMessage == "buddy-group-delete-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnProcessEvent: " + evt.JsonStr);
                    processGroupDelete(jo);
                }

                // Completion of a query started by GetParkedCall; the "response" value is the
                // request id that GetParkedCall's callback stored on the buddy.
                if (strTopic == "tel" && strMessage == "get-calls-unparkable-completion-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnProcessEvent: " + evt.JsonStr);
                    ProcessParkedCallList(CAS.Api.JsonUtilities.JInt(jo, "response"), jo["call-summary"] as JsonArray);
                }

                //Clear all buffered information
                if (strTopic == msr_topic && strMessage == "buddy-refresh-evt")
                {
                    // A refresh drops both pending collections before re-fetching, because the
                    // groups and buddies they refer to may no longer exist after the reload. Each
                    // collection is locked on itself, not on m_oSync.
                    lock (m_pendingGroupDelete) { m_pendingGroupDelete.Clear(); }
                    lock (m_PendingBuddyUpdate) { m_PendingBuddyUpdate.Clear(); }

                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnProcessEvent: " + evt.JsonStr);
                    // Re-fetches groups and buddies in one batch; OnGroupAndBuddiesData replaces
                    // the cache when the answer arrives.
                    GetGroupsAndBuddies();
                }
            }
        }
        /// <summary>
        /// Builds the call list once, then gives every buddy whose stored requestID equals
        /// nRequestId its own array copy. A null call array leaves all buddies as they are; an
        /// empty one clears their parked calls.
        /// </summary>
        private void ProcessParkedCallList(int nRequestId, JsonArray jCalls)
        {
            if (jCalls != null)
            {
                List<CallSummary> cs = new List<CallSummary>();

                foreach (CAS.Api.JsonDictionaryItem jdi in new CAS.Api.JsonDictionary(jCalls))
                    cs.Add(new CallSummary(jdi.GetString("call-id"), jdi.GetString("conn-name"), jdi.GetString("conn-num")));

                lock (m_oSync)
                {
                    foreach (int nId in m_dictBuddies.Keys)
                    {
                        BuddyDataWithParkCall bdpc = m_dictBuddies[nId] as BuddyDataWithParkCall;
                        if (bdpc != null && bdpc.requestID == nRequestId)
                            bdpc.ParkedCalls = cs.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Removes each listed buddy, collecting the removed buddies and their linked contact items
        /// for the delete event, and drops any pending default-number update for them. Ids that are
        /// not cached are skipped.
        /// </summary>
        private void processBuddyDelete(JsonObject jo)
        {
            List<int> list = CAS.Api.JsonUtilities.GetAsIntList(jo, "ids");

            Dictionary<int, BuddyData> delList = new Dictionary<int, BuddyData>();
            Dictionary<string, ContactItem> delCInfo = new Dictionary<string, ContactItem>();
            lock (m_oSync)
            {
                BuddyData bd = null;
                foreach (int nId in list)
                {
                    if (m_dictBuddies.TryGetValue(nId, out bd))
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "Delete Buddy for " + bd.BuddyID.ToString() + "-" + bd.Name);

                        //Buffer the delete operation
                        delList[bd.BuddyID] = bd;
                        // The contact map sent with the event is keyed by the buddy's own link id
                        // but holds its LinkedContactItem.
                        if (bd.ContactLink != null)
                            delCInfo[bd.ContactLink.ContactID] = bd.LinkedContactItem;

                        // The lookup runs before this buddy is removed from m_dictBuddies, so the
                        // buddy itself still counts as a match while the linked contact id is
                        // checked.
                        if (bd.LinkedContactItem != null && bd.LinkedContactItem.ContactLink != null)
                        {
                            // Check that the cached linked contact's ID
                            // isn't now dangling.
                            if (FindBuddyWithContactLink(bd.LinkedContactItem.ContactLink.ContactID) == null)
                                m_dictLinkedContact.Remove(bd.LinkedContactItem.ContactLink.ContactID);
                        }

                        // Remove from member's collection
                        m_dictBuddies.Remove(nId);

                        // Dropping the pending entry keeps processBuddyUpdate from sending a
                        // default-number update for a buddy that no longer exists.
                        lock (m_PendingBuddyUpdate)
                        {
                            if (m_PendingBuddyUpdate.ContainsKey(nId))
                                m_PendingBuddyUpdate.Remove(nId);
                        }
                    }
                }
            }

            // Raised after the lock is released and whenever the id list is non-null, even if none
            // of the ids were cached (the maps are then empty).
            if (OnBuddyDeleted != null && list != null)
                OnBuddyDeleted(this, new BuddyEvents.BuddyUpdateEventArgs(delList, delCInfo));

            if (OnBuddyModelUpdated != null)
                OnBuddyModelUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Parses the pushed buddies, merges them into the cache by id, and merges their linked
        /// contacts by contact id. It then runs any default-number update that UpdateBuddy deferred
        /// until this event arrived.
        /// </summary>
        private void processBuddyUpdate(JsonObject jo)
        {
            Dictionary<int, BuddyData> dictBuddy = null;
            Dictionary<string, ContactItem> dictContactItem = null;
            processBuddies(jo, out dictBuddy, out dictContactItem);

            // Runs before the merge below, so the IM lookup it starts covers the private buddies
            // already cached, not those in this event.
            UpdatePrivateBuddyIMAddress();
            lock (m_oSync)
            {
                foreach (int nId in dictBuddy.Keys)
                {
                    m_dictBuddies.Remove(nId);
                    // Remove then Add replaces an existing entry; Add alone would throw for an id
                    // that is already cached.
                    m_dictBuddies.Add(nId, dictBuddy[nId]);
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "Add Buddy for " + nId.ToString() + "-" + dictBuddy[nId].Name);
                }

                foreach (string s in dictContactItem.Keys)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        m_dictLinkedContact.Remove(s);
                        m_dictLinkedContact.Add(s, dictContactItem[s]);
                    }
                }

                //Check if default number change to contact point is pending due to buddy creation
                lock (m_PendingBuddyUpdate)
                {
                    // The pending map is locked inside m_oSync here; UpdateBuddy locks it alone,
                    // so the two never take the locks in opposite order.
                    foreach (int nId in dictBuddy.Keys)
                    {
                        if (m_PendingBuddyUpdate.ContainsKey(nId))
                        {
                            string sDefaultNumber = m_PendingBuddyUpdate[nId];
                            m_PendingBuddyUpdate.Remove(nId);
                            BuddyDataWriter bdw = new BuddyDataWriter(m_dictBuddies[nId]);
                            if (bdw.LinkedContactItem != null)
                            {
                                // Converts the stored label into a 1-based position in the
                                // contact's points. For labels [Work, Mobile, Home] and a pending
                                // "Mobile", the loop breaks with id 2. If no label matches, id
                                // ends as the count plus one.
                                int id = 1;
                                foreach (ContactPoint cPoint in bdw.LinkedContactItem.ContactPoints)
                                {
                                    if (cPoint.Label == sDefaultNumber)
                                    {
                                        break;
                                    }
                                    id++;
                                }
                                ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.processBuddyUpdate: Executing pending buddy default number update for buddy id " + nId.ToString());
                                // Passes a null callback: nobody waits on this deferred step, and
                                // the next buddy-contact-update event will show the result.
                                UpdateOnlyBuddyRec(bdw.BuddyID, id, null);
                            }
                        }
                    }
                }
            }

            if (OnBuddyUpdated != null)
                OnBuddyUpdated(this, new BuddyEvents.BuddyUpdateEventArgs(dictBuddy, dictContactItem));

            if (OnBuddyModelUpdated != null)
                OnBuddyModelUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Removes each listed group that is cached and skips unknown ids. The model event is
        /// raised even when nothing was removed.
        /// </summary>
        private void processGroupDelete(JsonObject jo)
        {
            List<int> list = CAS.Api.JsonUtilities.GetAsIntList(jo, "ids");
            lock (m_oSync)
            {
                foreach (int nId in list)
                {
                    if (m_dictBuddyGroups.ContainsKey(nId))
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "Removing group " + nId.ToString() + "-" + m_dictBuddyGroups[nId].Name);
                        m_dictBuddyGroups.Remove(nId);
                    }
                }
            }
            if (OnBuddyModelUpdated != null)
                OnBuddyModelUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Replaces each pushed group whole. A group waiting in m_pendingGroupDelete is deleted on
        /// the server once an update shows it has no members, which is the second step of the
        /// move-then-delete flow in DeleteBuddiesAndGroups.
        /// </summary>
        private void processGroupUpdate(JsonObject jo)
        {
            Dictionary<int, BuddyGroup> groups = processBuddyGroups(jo);

            lock (m_oSync)
            {
                foreach (int nId in groups.Keys)
                {
                    m_dictBuddyGroups.Remove(nId);
                    m_dictBuddyGroups.Add(nId, groups[nId]);
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "Updating group " + nId.ToString() + "-" + m_dictBuddyGroups[nId].Name);

                    //process pending delete group since temporary moving group buddy is completed
                    lock (m_pendingGroupDelete)
                    {
                        // A pending group that still has members stays pending until a later
                        // update reports it empty.
                        if (m_pendingGroupDelete.Contains(nId) &&
                            groups[nId].MemberCount <= 0)
                        {
                            m_pendingGroupDelete.Remove(nId);
                            DeletePendingGroup(nId);
                        }
                    }
                }
                // Raised once per event, after all groups are merged and while m_oSync is still
                // held.
                if (OnBuddyModelUpdated != null)
                    OnBuddyModelUpdated(this, new EventArgs());
            }
        }

        #endregion

        #region local functions

        private void GetGroupsAndBuddies()
        {
            // Sends the two requests as a JSON array, and the response array comes back in the
            // same order: groups at index 0, buddies at index 1.
            string sJson = "[" + CAS.Api.Buddy.CASBuddy.GetGroupsJson() + "," + CAS.Api.Buddy.CASBuddy.GetBuddiesJson() + "]";
            PostRequest(sJson, new CASResponseCallback(OnGroupAndBuddiesData));
        }

        /// <summary>
        /// Needs a successful response that parses into at least two elements; otherwise the cache
        /// is left as it was. Both dictionaries are built before the lock is taken and then swapped
        /// in, so readers see either the old set or the new set.
        /// </summary>
        private void OnGroupAndBuddiesData(ICASResponse response, object o)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.OnGroupAndBuddiesData: " + response.JsonStr);
            if ((response != null) && response.Success)
            {
                JsonArray ja = CAS.Api.JsonUtilities.ParseJsonArray(response.JsonStr);
                if (ja != null && ja.Count >= 2)
                {
                    Dictionary<int, BuddyGroup> groups = processBuddyGroups(ja[0] as JsonObject);
                    Dictionary<int, BuddyData> list = null;
                    Dictionary<string, ContactItem> dictLinkedContact = null;
                    processBuddies(ja[1] as JsonObject, out list, out dictLinkedContact);

                    lock (m_oSync)
                    {
                        this.m_dictBuddyGroups = groups;
                        this.m_dictBuddies = list;
                        ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "Total Buddies:" + m_dictBuddies.Count);
                        this.m_dictLinkedContact = dictLinkedContact;
                    }

                    // Check whether to trigger async communication to
                    // get private buddy's IM address.
                    if (OnBuddyModelUpdated != null)
                        OnBuddyModelUpdated(this, new System.EventArgs());
                    UpdatePrivateBuddyIMAddress();
                }
            }
        }

        #endregion

        #region implementation of ISupportsBulkInitialize
        /// <summary>
        /// Order matters only for reading the trace: each response is routed by its message name in
        /// BulkInitializationResponseCallback, not by its position.
        /// </summary>
        public string[] GetBulkInitializationRequests()
        {
            string[] list ={CAS.Api.Buddy.CASBuddy.GetBuddyConfigParamJson(),CAS.Api.Buddy.CASBuddy.GetGroupsJson(),CAS.Api.Buddy.CASBuddy.GetBuddiesJson()
            };

            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.GetBulkInitializationRequests:List Start <<<<<<<<<<");
            foreach (string str in list)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, str);
            }
            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.GetBulkInitializationRequests:List End >>>>>>>>>>");

            return list;
        }

        /// <summary>
        /// Subscribes to every "data." and "buddy." subject under the presence topic;
        /// OnProcessEvent then picks out the messages it handles.
        /// </summary>
        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            return new CASSubscription[]
            {
                new CASSubscription(msr_topic, "data.>"),
                new CASSubscription(msr_topic, "buddy.>")
            };
        }
        #endregion

        #region IM address
        /// <summary>
        /// Query contact service to get private buddy's IM address.
        /// </summary>
        private void UpdatePrivateBuddyIMAddress()
        {
            // Collects the distinct contact ids of private buddies under the lock, then starts the
            // lookup outside it, so the async call does not run while m_oSync is held. Results
            // arrive in OnIMLookup.
            List<string> listIds = new List<string>();

            lock (m_oSync)
            {
                // while this runs in the ms thread and we didn't AddRef the
                // buddies (all presence updates arrive in the ms thread) we need to copy
                // the buddies becaue if a buddyconfig.getbuddies request arrives it
                // instantiates a new BuddyData so suddenly our references are out of sync
                foreach (int nId in m_dictBuddies.Keys)
                {
                    BuddyData bd = m_dictBuddies[nId];
                    // Check that it is a private buddy and query its IM address.
                    if (bd.Private && !string.IsNullOrEmpty(bd.ContactLink.ContactID))
                    {
                        if (!listIds.Contains(bd.ContactLink.ContactID))
                            listIds.Add(bd.ContactLink.ContactID);
                    }
                }
            }

            // With no private buddies, no lookup is sent and OnIMLookup is never called.
            if (listIds.Count > 0)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils,
                    "Updating private buddy IM address queried for total " + listIds.Count.ToString());

                // Async communication.
                ContactSearch.Instance.LookupByIdForIMs(listIds.ToArray(),
                    new ContactSearch.LookupByIdsCallback(OnIMLookup));
            }
        }

        /// <summary>
        /// Maps each returned contact id to its first Sip contact point; later Sip points for the
        /// same id are ignored. Every cached private buddy linked to that id gets the address, so
        /// buddies that share a contact all update.
        /// </summary>
        private void OnIMLookup(List<ContactItem> results)
        {
            Dictionary<string, string> dictData = new Dictionary<string, string>();
            foreach (ContactItem item in results)
            {
                foreach (ContactPoint cPoint in item.ContactPoints)
                {
                    if ((cPoint.ContactPointType == ContactPointType.Sip)
                        && (!dictData.ContainsKey(item.ContactLink.ContactID)))
                        dictData.Add(item.ContactLink.ContactID, cPoint.Address);
                }
            }

            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils,
                    "Updating private buddy IM address received for total " + dictData.Count.ToString());

            bool bModified = false;

            lock (m_oSync)
            {
                foreach (int nId in m_dictBuddies.Keys)
                {
                    BuddyData bd = m_dictBuddies[nId];

                    // Check that it is a private buddy and query its IM address.
                    if (bd.Private && !string.IsNullOrEmpty(bd.ContactLink.ContactID))
                    {
                        if (dictData.ContainsKey(bd.ContactLink.ContactID))
                        {
                            bd.PrivateIMAddress = dictData[bd.ContactLink.ContactID];
                            bModified = true;
                        }
                    }
                }
            }


            // The model event is raised only when at least one buddy received an address, and only
            // after the lock is released.
            if (bModified)
            {
                if (OnBuddyModelUpdated != null)
                    OnBuddyModelUpdated(this, new EventArgs());
            }
        }

        #endregion

        #region ISupportsBulkInitialize Members
        /// <summary>
        /// Each bulk response is routed by its message name and replaces only its own part of the
        /// cache. Responses on other topics are ignored. No model event is raised here; only the
        /// buddy response starts the private IM lookup.
        /// </summary>
        public void BulkInitializationResponseCallback(ICASResponse response, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.BulkInitializationResponseCallback: " + response.JsonStr);

            if ((response != null) && (response.Topic == msr_topic))
            {
                JsonObject jo = CAS.Api.JsonUtilities.ParseJsonObject(response.JsonStr);

                if (response.Message == "get-buddy-config")
                {
                    processConfig(jo);
                }

                if (response.Message == "get-buddy-groups")
                {
                    Dictionary<int, BuddyGroup> groups = processBuddyGroups(jo);

                    lock (m_oSync)
                    {
                        // Groups and buddies arrive as separate responses, so for a while the
                        // cache can hold new groups whose member ids have no matching buddies yet.
                        this.m_dictBuddyGroups = groups;
                    }
                }

                if (response.Message == "get-buddy-contacts")
                {
                    Dictionary<int, BuddyData> list = null;
                    Dictionary<string, ContactItem> dictLinkedContact = null;
                    processBuddies(jo, out list, out dictLinkedContact);

                    lock (m_oSync)
                    {
                        this.m_dictBuddies = list;
                        ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "Total Buddies:" + m_dictBuddies.Count);
                        this.m_dictLinkedContact = dictLinkedContact;
                    }
                    UpdatePrivateBuddyIMAddress();
                }
            }
        }
        #endregion

        /// <summary>
        /// Asks for the unparkable calls on an extension. The extension goes in as oParams so the
        /// callback gets it back as o. On success the returned request id is stored on every buddy
        /// with that extension, and ProcessParkedCallList later uses it to find them.
        /// </summary>
        private void GetParkedCall(string strExt)
        {
            PostRequest(CAS.Api.Telephony.CASTelephony.GetGetCallsUnparkableJson(strExt),
                (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.GetParkedCall: " + response.JsonStr);
                    string ext = o as string;
                    if (response.Success)
                    {
                        lock (m_oSync)
                        {
                            foreach (int nId in m_dictBuddies.Keys)
                            {
                                BuddyData bd = m_dictBuddies[nId];
                                if (bd.Extension == ext)
                                {
                                    JsonObject jo = CAS.Api.JsonUtilities.ParseJsonObject(response.JsonStr);
                                    if (jo != null)
                                        ((BuddyDataWithParkCall)bd).requestID = CAS.Api.JsonUtilities.JInt(jo, "response");
                                }
                            }
                        }
                    }
                },
                CASRequestFlags.Silent,
                null,
                strExt);
        }

        /// <summary>
        /// Overwrites both settings on every config event or response; JBool and JInt decide the
        /// values when a key is absent.
        /// </summary>
        private void processConfig(JsonObject jo)
        {
            //Allow buddy pickup and unpark action
            m_bAllowPickupUnPark = CAS.Api.JsonUtilities.JBool(jo, "allow-pickup-unpark");

            //Get max buddy this is org can have
            m_nMaxBuddy = CAS.Api.JsonUtilities.JInt(jo, "max-buddies");
        }

        /// <summary>
        /// Builds a fresh dictionary from the "buddy-groups" array and returns an empty one when
        /// the array is missing. Member ids are converted with Convert.ToInt32, because JSON
        /// numbers come back as general numeric objects. A repeated group id makes Add throw.
        /// </summary>
        private Dictionary<int, BuddyGroup> processBuddyGroups(JsonObject jo)
        {
            Dictionary<int, BuddyGroup> buddyGroups = new Dictionary<int, BuddyGroup>();

            JsonArray ja = CAS.Api.JsonUtilities.JArray(jo, "buddy-groups");
            if (ja != null)
            {
                foreach (CAS.Api.JsonDictionaryItem jdi in new CAS.Api.JsonDictionary(ja))
                {
                    JsonArray jaMembers = jdi.GetArray("members");
                    List<int> listMembers = new List<int>();
                    foreach (object x in jaMembers.ToArray())
                        listMembers.Add(Convert.ToInt32(x));

                    BuddyGroup bg = new BuddyGroup(
                        jdi.GetInt("id"), jdi.GetString("name"),
                        listMembers);

                    buddyGroups.Add(bg.GroupID, bg);
                }
            }
            return buddyGroups;
        }

        /// <summary>
        /// Formats only the field priority; parseLinkedContact uses
        /// ContactSearch.ContactPointLabel, which also takes the point type.
        /// </summary>
        public static string ContactPointLabel(EvroTro.CAS.Definitions.FieldPriorityEnum field)
        {
            return EnumFormatter.Format(field);
        }

        /// <summary>
        /// Picks the buddy's default number and IM address by matching contact-point ids to
        /// "number-id" and "im-id". For number-id 3 and im-id 0, the scan sets the number and its
        /// label from the point whose id is 3 and leaves the IM address empty. When both ids are
        /// zero the scan is skipped.
        /// </summary>
        private BuddyData parseBuddy(CAS.Api.JsonDictionaryItem jdi, long lTSEvent)
        {
            string sPN = "";
            string sIM = "";
            string sPNLabel = "";
            int nPN = jdi.GetInt("number-id");
            int nIM = jdi.GetInt("im-id");
            if ((nIM + nPN) != 0)
            {
                CAS.Api.JsonDictionary jaCP = new CAS.Api.JsonDictionary(jdi.GetArray("contact-points"));
                foreach (CAS.Api.JsonDictionaryItem i in jaCP)
                {
                    int id = i.GetInt("id");
                    if (nPN == id)
                    {
                        sPN = i.GetString("addr");
                        sPNLabel = ContactPointLabel((CAS.Definitions.FieldPriorityEnum)i.GetInt("field"));
                    }
                    if (nIM == id)
                        sIM = i.GetString("addr");
                }
            }
            // True only when the Private bit is set in "contact-detail-flags"; other bits do not
            // affect the result.
            bool bPrivate = ((jdi.GetInt("contact-detail-flags") & (int)ContactDetailFlags.Private) == (int)ContactDetailFlags.Private);
            ContactLink c = new ContactLink(
                jdi.GetString("linked-id"),
                (ContactSource)jdi.GetInt("source-flags"),
                "Buddy");

            // A buddy counts as a contact link when its source is 0, or when it is External with
            // an empty contact id.
            bool bIsContactLink = (c.ContactSource == 0);
            if (bIsContactLink == false && c.ContactSource == ContactSource.External
                && String.IsNullOrEmpty(c.ContactID))
                bIsContactLink = true;

            // Every parsed buddy is created as the park-capable subtype, so the casts in the
            // presence and parked-call code hold for buddies that came from this method.
            BuddyDataWithParkCall bd = new BuddyDataWithParkCall(
                jdi.GetInt("id"),
                jdi.GetString("first"),
                jdi.GetString("last"),
                sPN,
                sIM,
                c,
                sPNLabel,
            "",
            (BuddyData.BuddyFeatures)jdi.GetInt("feature-avail"),
            bIsContactLink,
            bPrivate);

            // The server sends no IM presence here, so every buddy starts Offline until a presence
            // source updates it.
            bd.IMPresenceState = IMPresenceState.Offline;
            bd.CallHandlingMode = (CallHandlingMode)jdi.GetInt("chm");
            bd.CallHandlingDescriptor = jdi.GetString("chd");
            bd.CallHandlingNote = jdi.GetString("chn");
            bd.TickStart = PCMUtilities.DateTimeToTick(PCMUtilities.RelativeCASTimestampToDateTime(jdi.GetLong("call-start"), lTSEvent));
            bd.TotalCalls = jdi.GetInt("num-calls");
            bd.ConnectedName = jdi.GetString("call-connected-name");
            bd.ConnectedNumber = jdi.GetString("call-connected-number");
            bd.ExtensionPresenceState = (CASPresence)jdi.GetInt("tel-presence");
            bd.CallState = (EvroTro.CAS.Definitions.CallState)jdi.GetInt("call-state");
            bd.CompanyName = jdi.GetString("co");
            bd.Department = jdi.GetString("dept");

            // Same rule as the presence handler: more than one call starts an async park query;
            // otherwise the buddy starts with an empty parked list.
            if (bd.TotalCalls > 1)
                GetParkedCall(bd.Extension);
            else
            {
                List<CallSummary> cs = new List<CallSummary>();
                bd.ParkedCalls = cs.ToArray();
            }

            // IM presence message - send-back-message from client or com-presencenote clock in case of mobility
            bd.IMPresenceMsg = jdi.GetString("im-status-note");
            return bd;
        }

        /// <summary>
        /// Builds the linked contact from the same JSON entry as the buddy, including every contact
        /// point. Points get an empty extension, and their presence starts as Unknown.
        /// </summary>
        private ContactItem parseLinkedContact(CAS.Api.JsonDictionaryItem jdi)
        {
            CAS.Api.JsonDictionary jaCP = new CAS.Api.JsonDictionary(jdi.GetArray("contact-points"));

            ContactLink contactLink = new ContactLink(
                jdi.GetString("linked-id"),
                (ContactSource)jdi.GetInt("source-flags"),
                jdi.GetString("source-name"));

            ContactItem ci = new ContactItem(
                jdi.GetString("first"),
                jdi.GetString("mid"),
                jdi.GetString("last"),
                jdi.GetString("co"),
                jdi.GetString("dept"),
                jdi.GetString("source-name"),
                null,//Since we never get Route Point list for buddies
                "",//Since we dont need owner extension for buddy
                (ContactSource)jdi.GetInt("source-flags"),
                (ContactDetailFlags)jdi.GetInt("contact-detail-flags"),
                contactLink
            );

            foreach (CAS.Api.JsonDictionaryItem contactPointInfo in jaCP)
            {
                CAS.Definitions.FieldPriorityEnum field = (CAS.Definitions.FieldPriorityEnum)contactPointInfo.GetInt("field");
                ContactPointType type = (ContactPointType)contactPointInfo.GetInt("type");
                string sLabel = ContactSearch.ContactPointLabel(type, field);

                ci.AddContactPoint(
                    type,
                    contactPointInfo.GetString("addr"),
                    sLabel,
                    "",//Setting extension so we dont display any extenion info for buddy
                    field,
                    contactPointInfo.GetInt("id"),
                    (CAS.Definitions.FlagsFindFeatures)contactPointInfo.GetInt("features"),
                    CASPresence.Unknown);
            }
            return ci;
        }

        /// <summary>
        /// Both output dictionaries are always new, even when the JSON holds no contacts. The outer
        /// object's "timestamp" is the reference for each buddy's relative call start. A repeated
        /// buddy id makes Add throw, while repeated or empty contact ids are skipped.
        /// </summary>
        private void processBuddies(JsonObject jo,
            out Dictionary<int, BuddyData> list, out Dictionary<string, ContactItem> LinkedContact)
        {
            list = new Dictionary<int, BuddyData>();
            LinkedContact = new Dictionary<string, ContactItem>();

            JsonArray ja = jo["contacts"] as JsonArray;

            foreach (CAS.Api.JsonDictionaryItem jdi in new CAS.Api.JsonDictionary(ja))
            {
                BuddyData bd = parseBuddy(jdi, CAS.Api.JsonUtilities.JLong(jo, "timestamp"));
                list.Add(bd.BuddyID, bd);

                ContactItem ci = parseLinkedContact(jdi);
                if (!LinkedContact.ContainsKey(ci.Id) && !string.IsNullOrEmpty(ci.Id))
                    LinkedContact.Add(ci.Id, ci);
            }
        }

        #region Buddy API
        /// <summary>
        /// Only posts the create request; the new group reaches the cache later through a
        /// buddy-group-update event. The callback receives the success flag of the response.
        /// </summary>
        public void AddBuddyGroup(string strGroupName, BooleanEventHandler callback)
        {
            PostRequest(CAS.Api.Buddy.CASBuddy.GetCreateGroupJson(strGroupName),
                (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.AddBuddyGroup: " + response.JsonStr);

                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });
        }

        /// <summary>
        /// Same pattern as AddBuddyGroup: the cached name changes only when the server pushes the
        /// group update.
        /// </summary>
        public void RenameBuddyGroup(int nGroupId, string strNewGroupName, BooleanEventHandler callback)
        {
            PostRequest(CAS.Api.Buddy.CASBuddy.GetRenameGroupJson(nGroupId, strNewGroupName),
               (response, o) =>
               {
                   ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.RenameBuddyGroup: " + response.JsonStr);

                   if (response.Success)
                       callback(this, new BooleanEventArgs(true));
                   else
                       callback(this, new BooleanEventArgs(false));
               });
        }

        /// <summary>
        /// Joins the commands into a JSON array by adding a comma after each one and then
        /// collapsing ",]". For ["a", "b"], "[a,b,]" becomes "[a,b]"; an empty list gives "[]".
        /// </summary>
        private string generateBatchCmd(List<string> cmds)
        {
            string strCmd = "[";
            foreach (string s in cmds)
            {
                strCmd += s + ",";
            }
            strCmd += "]";
            strCmd = strCmd.Replace(",]", "]");

            return strCmd;
        }

        /// <summary>
        /// Posts the delete without a caller callback; the group leaves the cache when the server
        /// pushes the group-delete event.
        /// </summary>
        private void DeletePendingGroup(int nGroupId)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.DeletePendingGroup:  group id " + nGroupId.ToString());

            PostRequest(CAS.Api.Buddy.CASBuddy.GetDeleteBuddyGroupJson(nGroupId),
            (response, oParams) =>
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.DeleteBuddiesAndGroups: " + response.JsonStr);
            });
        }

        /// <summary>
        /// Builds one batch: a group that has members and a nonzero target gets a move command and
        /// is parked in m_pendingGroupDelete, so that processGroupUpdate deletes it once it is
        /// empty. Other groups are deleted directly, and buddy deletes are appended after them. If
        /// no command is built, nothing is posted and the callback never runs.
        /// </summary>
        public void DeleteBuddiesAndGroups(List<int> listBIDs, List<int> listGIDs, int nGroupIDMoveTo, BooleanEventHandler callback)
        {
            List<string> cmds = new List<string>();

            if (listGIDs != null)
            {
                foreach (int gid in listGIDs)
                {
                    var bg = GetBuddyGroup(gid);
                    // GetBuddyGroup returns null for an id that is not cached, so every id in
                    // listGIDs must be a cached group.
                    if (bg.MemberCount > 0)
                    {
                        if (nGroupIDMoveTo != 0)
                        {
                            // Move buddies from group id
                            cmds.Add(CAS.Api.Buddy.CASBuddy.GetMoveBuddiesJson(bg.MemberIDs, gid, nGroupIDMoveTo));

                            // Add to group which would be deleted after all buddies are moved out of it
                            lock (m_pendingGroupDelete)
                            {
                                ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.DeleteBuddiesAndGroups: Member found for group id " + gid.ToString() + ". Deleting member now and group delete is pending");
                                // Remove then Add keeps a single entry per group even if the same
                                // delete is requested twice.
                                m_pendingGroupDelete.Remove(gid);
                                m_pendingGroupDelete.Add(gid);
                            }
                        }
                        else
                        {
                            cmds.Add(CAS.Api.Buddy.CASBuddy.GetDeleteBuddyGroupJson(gid));
                        }
                    }
                    else
                    {
                        cmds.Add(CAS.Api.Buddy.CASBuddy.GetDeleteBuddyGroupJson(gid));
                    }
                }
            }

            if (listBIDs != null)
            {
                foreach (int bid in listBIDs)
                    cmds.Add(CAS.Api.Buddy.CASBuddy.GetDeleteBuddyJson(bid));
            }

            if (cmds.Count > 0)
            {
                PostRequest(generateBatchCmd(cmds),
                (response, oParams) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.DeleteBuddiesAndGroups: " + response.JsonStr);
                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });
            }
        }

        /// <summary>
        /// Checks whether the buddy belongs to any group other than nGroupId. If it does, only its
        /// membership in nGroupId is removed; if not, the buddy is deleted outright. For example,
        /// buddy 7 in groups 1 and 2, removed from group 1, stays in group 2; if it was only in
        /// group 1 it is deleted.
        /// </summary>
        public void DeleteBuddyFromGroup(int nBuddyId, int nGroupId, BooleanEventHandler callback)
        {
            string strCmd = string.Empty;

            // This loop locks the group dictionary object itself rather than m_oSync.
            lock (m_dictBuddyGroups)
            {
                foreach (int key in m_dictBuddyGroups.Keys)
                {
                    BuddyGroup buddyGroup = m_dictBuddyGroups[key];
                    // Continue if groupid is not same as current group id
                    if (buddyGroup.GroupID != nGroupId)
                    {
                        foreach (int minBuddyGroup in buddyGroup.MemberIDs)
                        {
                            if (minBuddyGroup == nBuddyId)
                            {
                                ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.DeleteBuddyFromGroup: last group so instead of removing from group it is deleting that buddy");
                                strCmd = CAS.Api.Buddy.CASBuddy.GetRemoveBuddyFromGroupsJson(nBuddyId, new int[]
							    { nGroupId });

                                // The break leaves only the member loop; the outer loop keeps
                                // going, which gives the same command again for any other group
                                // that also holds the buddy.
                                break;
                            }
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(strCmd))
                strCmd = CAS.Api.Buddy.CASBuddy.GetDeleteBuddiesJson(new int[]
							    { nBuddyId });

            PostRequest(strCmd,
                (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.DeleteBuddyFromGroup: " + response.JsonStr);
                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });
        }

        /// <summary>
        /// Posts a single-buddy move; group membership in the cache changes when the server pushes
        /// the group updates.
        /// </summary>
        public void MoveBuddyToGroup(int nBuddyId, int nOldGroupId, int nNewGroupId, BooleanEventHandler callback)
        {
            PostRequest(CAS.Api.Buddy.CASBuddy.GetMoveBuddiesJson(new int[]{nBuddyId}, nOldGroupId, nNewGroupId),
                (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.MoveBuddyToGroup: " + response.JsonStr);
                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });

        }

        /// <summary>
        /// Adds the listed buddies to the group without removing them from their current groups.
        /// </summary>
        public void CopyBuddiesToGroup(List<int> listBuddyIds, int nGroupId, BooleanEventHandler callback)
        {
            PostRequest(CAS.Api.Buddy.CASBuddy.GetAddBuddiesToGroupJson(listBuddyIds.ToArray(), nGroupId),
                (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.CopyBuddiesToGroup: " + response.JsonStr);
                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });
        }

        /// <summary>
        /// Builds the field map for creating a buddy from scratch. Without a linked contact it
        /// returns an empty map. A default-number code is set only for the five priorities listed;
        /// for any other priority the key is left out. For each kind, the last matching contact
        /// point wins.
        /// </summary>
        private Dictionary<string, string> getBuddyDict(BuddyDataWriter bd)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (bd.LinkedContactItem != null)
            {
                ContactItem ci = bd.LinkedContactItem;

                // Set the various buddy attributes in the dictionary.
                dict["first"] = ci.FirstName;
                dict["mid"] = ci.MiddleName;
                dict["last"] = ci.LastName;
                dict["company-name"] = ci.CompanyName;
                dict["department"] = ci.Department;

                if (bd.DefaultPhoneContactPoint != null)
                {// 1-business,2-cell,3-home,4-pager,5-fax
                    switch (bd.DefaultPhoneContactPoint.FieldPriority)
                    {
                        case CAS.Definitions.FieldPriorityEnum.Work: dict["default-number"] = "1"; break;
                        case CAS.Definitions.FieldPriorityEnum.Mobile: dict["default-number"] = "2"; break;
                        case CAS.Definitions.FieldPriorityEnum.Home: dict["default-number"] = "3"; break;
                        case CAS.Definitions.FieldPriorityEnum.Pager: dict["default-number"] = "4"; break;
                        case CAS.Definitions.FieldPriorityEnum.Fax: dict["default-number"] = "5"; break;
                    }
                }

                // Email and Sip points are sorted by type first; every other point goes by field
                // priority, and priorities outside the five cases are dropped.
                foreach (ContactPoint cp in ci.ContactPoints)
                {
                    if (cp.ContactPointType == ContactPointType.Email)
                        dict["email"] = cp.Address;
                    else if (cp.ContactPointType == ContactPointType.Sip)
                        dict["im"] = cp.Address;
                    else
                    {
                        switch (cp.FieldPriority)
                        {
                            case CAS.Definitions.FieldPriorityEnum.Work:
                                dict["business-number"] = cp.Address;
                                break;
                            case CAS.Definitions.FieldPriorityEnum.Mobile:
                                dict["cell-number"] = cp.Address;
                                break;
                            case CAS.Definitions.FieldPriorityEnum.Home:
                                dict["home-number"] = cp.Address;
                                break;
                            case CAS.Definitions.FieldPriorityEnum.Pager:
                                dict["pager-number"] = cp.Address;
                                break;
                            case CAS.Definitions.FieldPriorityEnum.Fax:
                                dict["fax-number"] = cp.Address;
                                break;
                        }
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// For each writer: if its linked contact already has a buddy, that buddy is added to the
        /// group; if it has a link but no buddy, a pointer buddy is created; a writer with no link
        /// becomes a from-scratch buddy. All of this is sent as one batch with one callback.
        /// </summary>
        public void CreateNewBuddy(List<BuddyDataWriter> bdList, int nGroupId, BooleanEventHandler callback)
        {
            List<string> cmds = new List<string>();
            foreach (BuddyDataWriter bd in bdList)
            {
                if (bd.LinkedContactItem != null && bd.LinkedContactItem.ContactLink != null)
                {
                    BuddyData buddy = FindBuddyWithContactLink(bd.LinkedContactItem.ContactLink.ContactID);
                    if (buddy == null)
                        cmds.Add(CAS.Api.Buddy.CASBuddy.GetCreateBuddyPointerJson(bd.LinkedContactItem.ContactLink.ContactID, nGroupId, false));
                    else
                    {
                        //already buddy exist and hence add that into new group
                        ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.CreateNewBuddy: Buddy already exist on one group so adding into new group");
                        cmds.Add(CAS.Api.Buddy.CASBuddy.GetAddBuddyToGroupsJson(buddy.BuddyID, new int[] { nGroupId }));
                    }
                }
                else
                    cmds.Add(CAS.Api.Buddy.CASBuddy.GetCreateBuddyFromScatchJson(getBuddyDict(bd), nGroupId, false, 0));
            }

            if (cmds.Count > 0)
            {
                PostRequest(generateBatchCmd(cmds), (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.CreateNewBuddy: " + response.JsonStr);
                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });
            }
        }

        /// <summary>
        /// Always creates from scratch, even when a buddy for the same contact already exists.
        /// </summary>
        public void CreateNewBuddy(BuddyDataWriter bd, int nGroupId, BooleanEventHandler callback)
        {
            PostRequest(CAS.Api.Buddy.CASBuddy.GetCreateBuddyFromScatchJson(getBuddyDict(bd), nGroupId, false, 0),
                (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.CreateNewBuddy: " + response.JsonStr);
                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });
        }

        /// <summary>
        /// Use this API only to update buddy record and do not call UpdatePersonalDirJson before this call.
        /// If personal Dir has to be called then use version of this API which has BuddyDataWriter argument
        /// This fuction could be called if user is changing default contact point of buddy
        /// </summary>
        /// <param name="nBuddyId">buddy id</param>
        /// <param name="nDefaultNumberContactPoint">contact point that need to be assigned as default number</param>
        /// <param name="callback">to be called after operation complete with true or false as param</param>
        private void UpdateOnlyBuddyRec(int nBuddyId, int nDefaultNumberContactPoint, BooleanEventHandler callback)
        {
            // The callback is optional; the deferred path in processBuddyUpdate passes null and
            // only the trace records the result.
            PostRequest(CAS.Api.Buddy.CASBuddy.GetUpdateBuddyJson(nBuddyId, nDefaultNumberContactPoint),
               (response, o) =>
               {
                   ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.UpdateOnlyBuddyRec: " + response.JsonStr);

                   if (callback != null)
                   {
                       if (response.Success)
                           callback(this, new BooleanEventArgs(true));
                       else
                           callback(this, new BooleanEventArgs(false));
                   }
               });
        }

        /// <summary>
        /// Turns the default phone point's label into the 1-based position the server expects. For
        /// points [Work, Mobile, Home] with default Home the index is 3. With no matching label the
        /// index becomes the count plus one. Without a linked contact nothing is sent and the
        /// callback never runs.
        /// </summary>
        private void UpdateOnlyBuddyRec(BuddyDataWriter bd, BooleanEventHandler callback)
        {
            if (bd.LinkedContactItem != null)
            {
                int nDefaultNumberContactPoint = 1;
                foreach (IContactPoint cPoint in bd.LinkedContactItem.ContactPoints)
                {
                    if (((ContactPoint)cPoint).Label == bd.DefaultPhoneContactPoint.Label)
                    {
                        break;
                    }
                    //We want to send the index from cas side so +1 in index is required
                    nDefaultNumberContactPoint++;
                }
                UpdateOnlyBuddyRec(bd.BuddyID, nDefaultNumberContactPoint, callback);
            }
        }

        /// <summary>
        /// Sends only the personal-directory update; the buddy record is refreshed by the
        /// buddy-contact-update event that follows, which is also when any pending default-number
        /// change is applied.
        /// </summary>
        private void UpdatePersonalDirectoryItemAndBuddy(BuddyDataWriter bd, BooleanEventHandler callback)
        {
            PostRequest(ContactSearch.Instance.UpdatePersonalDirJson(bd.LinkedContactItem),
                (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.UpdatePersonalDirectoryItemAndBuddy: " + response.JsonStr);
                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });
        }

        /// <summary>
        /// Check if phone number has been changed
        /// </summary>
        /// <param name="bdNew">Edited contact point - Type ContactPoint</param>
        /// <param name="bdOld">Current Buddy - Type ContactPoint</param>
        /// <returns> true - if any phone number has been changed
        ///                   false - Phone number not changed</returns>
        private bool IsPhoneNumberChanged(BuddyDataWriter bdNew, BuddyData bdOld)
        {
            // Pairs old and new contact points by index, so both must have the same count
            // (UpdateBuddy checks this first). New external numbers are turned into their
            // displayable form before the compare, while old addresses are used as stored. A label
            // that repeats in either list makes Add throw.
            Dictionary<string, string> dictNew = new Dictionary<string, string>();
            Dictionary<string, string> dictOld = new Dictionary<string, string>();

            //Fetch old and new contact point (label, phone number) and (label, phone number)
            for (int index = 0; index < bdNew.LinkedContactItem.ContactPoints.Count; index++)
            {
                IContactPoint cPoint = bdNew.LinkedContactItem.ContactPoints[index];
                string address = cPoint.Address;
                if (cPoint.ContactPointType == ContactPointType.ExternalPhoneNumber)
                {
                    PhoneNumberObject phoneObject = PhoneNumberObject.ParsePhoneNumber(address, false);
                    if (phoneObject != null)
                        address = phoneObject.Displayable;
                }
                dictNew.Add(cPoint.Label, address);

                cPoint = bdOld.LinkedContactItem.ContactPoints[index];
                address = cPoint.Address;
                dictOld.Add(cPoint.Label, address);
            }

            //Iterate to find difference in phone number
            foreach (string label in dictNew.Keys)
            {
                // Reports a change when a new label is missing from the old points or its address
                // differs; labels found only in the old points are not checked.
                string sOldPhone;
                if (dictOld.TryGetValue(label, out sOldPhone))
                {
                    if (dictNew[label] != sOldPhone)
                        return true;//Number changed while label is same Implies number change
                }
                else
                {
                    return true;//Number not found so implies number change
                }
            }
            return false;//number not changed
        }

        /// <summary>
        /// Use this API to update buddy and personal directory them check the request type and do not send request for one
        /// for which it is not necessary
        /// Call this function only for personal directory buddies
        /// </summary>
        /// <param name="bd">Buddy Data with updated info</param>
        /// <param name="callback">Call back to notify completion result as true or false</param>
        public void UpdateBuddy(BuddyDataWriter bd, BooleanEventHandler callback)
        {
            // Chooses between a directory update and a buddy-record update. For a
            // personal-directory contact: a new default label with no other change goes to
            // UpdateOnlyBuddyRec; other changes go to a directory update; both together go to a
            // directory update with the default number deferred. Non-directory contacts go
            // straight to UpdateOnlyBuddyRec, and a writer without a linked contact sends nothing.
            List<string> cmds = new List<string>();
            if (bd.LinkedContactItem != null)
            {
                //For personal directory contact we need to check whether to update dir first or directly go for buddy update
                if (bd.LinkedContactItem.ContactSource == ContactSource.PersonalDir)
                {
                    bool bUpdateOnlyDefNumber = false;
                    bool bUpdateDirTrue = false;

                    // The buddy is expected to be cached and to have a default phone point and a
                    // linked contact; the comparisons below dereference all three.
                    BuddyData bdOld = GetBuddy(bd.BuddyID);
                    //Need to update only default number and do not modify personal dir
                    if (bdOld.DefaultPhoneContactPoint.Label != bd.DefaultPhoneContactPoint.Label)
                        bUpdateOnlyDefNumber = true;
                    //check if number of contact points has changed
                    if (bdOld.LinkedContactItem.ContactPoints.Count != bd.LinkedContactItem.ContactPoints.Count)
                        bUpdateDirTrue = true;//number count modified then must modify personal dir
                    else
                        bUpdateDirTrue = IsPhoneNumberChanged(bd, bdOld);//check if any phone number change has been done
                    if (!bUpdateDirTrue)
                    {//Do a few more checks if we dont need to update personal dir yet since if daefault number and phone number has not changed
                        // String.Equals on the old values, so each of these old fields must be
                        // non-null here.
                        if (!bdOld.CompanyName.Equals(bd.CompanyName)
                            || !bdOld.Department.Equals(bd.Department)
                            || !bdOld.FirstName.Equals(bd.FirstName)
                            || !bdOld.LastName.Equals(bd.LastName))
                            bUpdateDirTrue = true;//some more change has been done which are supported in current limit of personal dir so update it
                    }

                    // The default-number index must be computed against the directory contact as
                    // it is after the update, so the label is stored and processBuddyUpdate sends
                    // the record update when the server pushes the changed buddy.
                    if (bUpdateOnlyDefNumber && bUpdateDirTrue)
                    {
                        // Add this operation in pending list so that when updating contact record is done, then update contact point
                        lock (m_PendingBuddyUpdate)
                        {
                            m_PendingBuddyUpdate.Remove(bd.BuddyID);
                            m_PendingBuddyUpdate.Add(bd.BuddyID, bd.DefaultPhoneContactPoint.Label);
                        }
                        UpdatePersonalDirectoryItemAndBuddy(bd, callback);
                    }
                    else if (bUpdateDirTrue)//Update Contact info
                        UpdatePersonalDirectoryItemAndBuddy(bd, callback);
                    else//Update default number only
                        UpdateOnlyBuddyRec(bd, callback);
                }
                else
                    UpdateOnlyBuddyRec(bd, callback);
            }
        }

        /// <summary>
        /// If a buddy already exists for the contact, it is added to the group instead of being
        /// created again; otherwise a pointer buddy is created. Either way a command is built, so
        /// the empty-string check always passes.
        /// </summary>
        public void CreateNewBuddy(string strLinkedContactId, int nGroupId, BooleanEventHandler callback)
        {
            string strCmd = string.Empty;

            BuddyData buddy = FindBuddyWithContactLink(strLinkedContactId);
            if (buddy == null)
                strCmd = CAS.Api.Buddy.CASBuddy.GetCreateBuddyPointerJson(strLinkedContactId, nGroupId, false);
            else
            {
                //already buddy exist and hence add that into new group
                ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.CreateNewBuddy: Buddy already exist on one group so adding into new group");
                strCmd = CAS.Api.Buddy.CASBuddy.GetAddBuddyToGroupsJson(buddy.BuddyID, new int[] { nGroupId });
            }

            if (!string.IsNullOrEmpty(strCmd))
            {
                PostRequest(strCmd, (response, o) =>
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.CreateNewBuddy: " + response.JsonStr);
                    if (response.Success)
                        callback(this, new BooleanEventArgs(true));
                    else
                        callback(this, new BooleanEventArgs(false));
                });
            }
        }

        /// <summary>
        /// Splits the ids into contacts with no buddy yet, which are created as pointers in one
        /// batch, and existing buddies not yet in the group, which are added to it. Each non-empty
        /// command is posted separately and each calls the callback, so it can run twice, or not at
        /// all when both lists are empty.
        /// </summary>
        public void CreateNewBuddies(IEnumerable<string> listLinkedContactIds, int nGroupId, BooleanEventHandler callback)
        {
            BuddyGroup bg;
            bg = GetBuddyGroup(nGroupId);

            List<string> notabuddy = new List<string>();
            List<int> existingbuddy = new List<int>();
            foreach (string sId in listLinkedContactIds)
            {
                var buddy = FindBuddyWithContactLink(sId);
                // When nGroupId is not cached, bg is null and existing buddies are skipped; only
                // new pointer buddies are requested.
                if (buddy == null)
                    notabuddy.Add(sId);
                else if (bg != null && !bg.ContainsMemberID(buddy.BuddyID))
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.CreateNewBuddies: Buddy for ContactID " + sId + " already exists on one group so adding into new group ID" + nGroupId);
                    existingbuddy.Add(buddy.BuddyID);
                }
            }

            List<string> cmds = new List<string>();

            if (notabuddy.Count > 0)
                cmds.Add(CAS.Api.Buddy.CASBuddy.GetCreateBuddyPointerBatchJson(notabuddy, nGroupId));
            if (existingbuddy.Count > 0)
                cmds.Add(CAS.Api.Buddy.CASBuddy.GetAddBuddiesToGroupJson(existingbuddy.ToArray(), nGroupId));

            foreach (string strCmd in cmds)
            {
                if (!string.IsNullOrWhiteSpace(strCmd))
                {
                    PostRequest(strCmd, (response, o) =>
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.CreateNewBuddies: " + response.JsonStr);
                        if (response.Success)
                            callback(this, new BooleanEventArgs(true));
                        else
                            callback(this, new BooleanEventArgs(false));
                    });
                }
            }
        }

        /// <summary>
        /// start or stop recording call that are in call history
        /// </summary>
        /// <param name="bd"></param>
        /// <param name="bStart"></param>
        /// <param name="callback"></param>
        public void RecordCall(BuddyData bd, bool bStart, BooleanEventHandler callback)
        {
            // Picks the start or stop command from bStart. Both are keyed by the buddy id, and the
            // callback receives the server's success flag.
            string strCmd = "";
            if (bStart)
                strCmd = CAS.Api.Buddy.CASBuddy.GetRecordCallJson(bd.BuddyID);
            else
                strCmd = CAS.Api.Buddy.CASBuddy.GetStopRecordCallJson(bd.BuddyID);

            PostRequest(strCmd, (response, oParams) =>
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.PCMUtils, "BuddyConfig.RecordCall: " + response.JsonStr);
                if (response.Success)
                    callback(this, new BooleanEventArgs(true));
                else
                    callback(this, new BooleanEventArgs(false));
            });
        }
        #endregion
    }
}
