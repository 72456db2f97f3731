/*
 * Holds one user's option-page settings in memory and keeps a lock-guarded cache of escalation
 * notification profiles and their steps. ParseProfiles fills the profile cache from a server
 * rowset. The callback overload of UpdateEscalationProfileStepsCache then sends one batched step
 * query for the cached profiles, and OnProfileSteps parses each successful result into the
 * matching profile. The other UpdateEscalationProfileCache and UpdateEscalationProfileStepsCache
 * methods apply single add, modify or delete changes given as JSON strings. Profiles must be
 * loaded before steps are requested, because step queries are built only from cached profiles and
 * rowsets for uncached profiles are dropped. ECR forwarding settings are copied from UserConfig
 * once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using EvroTro.Tracing;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Config;
using Jayrock.Json;

namespace EvroTro.PCM.Utils
{
    public class OptionPageConfig
    {
        #region Class Members
        public int m_nExternalAssingmentID = 0;
        public int m_nRingAllNumberID1 = 0;
        public int m_nRingAllNumberID2 = 0;
        public int m_nFindMeNumberID1 = 0;
        public int m_nFindMeNumberID2 = 0;
        public bool m_bSendCallerID = false;
        public bool m_bEnableRecordName = false;
        public bool m_bAlwaysRecordName = false;
        public bool m_AutoFindMe = false;
        public bool m_bPlayEnvelope = false;
        public bool m_bNotifyForEachNewMessage = false;  // notify the user only once for multiple messages or once for every new message
        public int m_VMLangugeID = 0;
        public bool m_bAutoCHMMasterSwitch = false;  // default is manual, uncheck/manual
        public List<int> m_accesscodeList = new List<int>();
        public Dictionary<int, string> m_wallpapers = new Dictionary<int, string>();
        public Dictionary<int, string> m_ringtones = new Dictionary<int, string>();
        public List<string> m_chmdeligationList = new List<string>();
        // The key of this Dictionary is the CallHandlingMode which loosely corresponds to those on Button 10 & 11.
        // These are NOT used directly, these are just the key for this Dictionary.
        public Dictionary<CallHandlingMode, CallHandlerInfo> m_CHMDetails = new Dictionary<CallHandlingMode, CallHandlerInfo>();
        // The key of this Dictionary is the TimeTypeID (TimeTypeID.MyHours) and the value is the schedule in that slot (also a list as it's just easier)
        public Dictionary<TimeTypeID, List<ScheduleInfo>> m_SchedulesByTimeId = new Dictionary<TimeTypeID, List<ScheduleInfo>>();
        /// <summary>
        /// Private, and also used as the lock object for every read and write of the escalation
        /// profiles, including the step arrays hung off each profile.
        /// </summary>
        private List<EscalNotifProfile> m_EscalationProfiles = new List<EscalNotifProfile>();
        public NotifHandlerInfo m_nhi = new NotifHandlerInfo();
        public string m_strEmailAddress = "";
        public List<LanguageItem> m_Languages = new List<LanguageItem>();
        public List<LanguageItem> m_VMLanguages = new List<LanguageItem>();

        // Executive Call Routing Options Page - Variables

        // ECR - Variables related to the Forwarding Options tab of the ECR Options Page
        internal String m_sECRVMForwardExt = String.Empty;
        /// <summary>
        /// A flags value tested bitwise by HasAnyECRForwardingFlags and HasAllECRForwardingFlags
        /// rather than compared as a whole.
        /// </summary>
        internal ECRForwarding m_eECRForwardingFlags;


        // The User DN
        private string m_strUserDN = "";

        // For Posting Requests to the server
        private CASClient m_oClient;
        #endregion // Class Members

        // We need the DN of the User and the EvroTroify CAS Client
        public OptionPageConfig(CASClient client, string struserDN)
        {
            // The client is kept for every later PostRequest, and its TicketBase64 is used when
            // batching step queries.
            this.m_oClient = client;
            m_strUserDN = struserDN;
            // The null-coalesce keeps ECRVMForwardExt from ever returning null; this and the flags
            // are snapshot values, so later changes to UserConfig.Instance are not seen here.
            m_sECRVMForwardExt = UserConfig.Instance.ECRForwardToVMExt ?? String.Empty;
            m_eECRForwardingFlags = UserConfig.Instance.ECRForwardingFlags;
        }

        #region Helper Methods
        /// <summary>
        /// Traces the JSON and posts it with the login credentials; no state is handed to the
        /// callback.
        /// </summary>
        private void PostRequest(String sJson, CASResponseCallback callback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.CAS, "Option Page Config.PostRequest: " + sJson);
            this.m_oClient.PostRequest(sJson, callback, CASRequestFlags.UseLoginCredentials, null);
        }
        /// <summary>
        /// UpdateEscalationProfileStepsCache passes its EventHandler as oParams, and OnProfileSteps
        /// casts its object argument back to EventHandler, so both sides must agree on that type.
        /// </summary>
        private void PostRequest(String sJson, CASResponseCallback callback, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.CAS, "Option Page Config.PostRequest: " + sJson);
            this.m_oClient.PostRequest(sJson, callback, CASRequestFlags.UseLoginCredentials, null, oParams);
        }
        #endregion // Helper Methods


        #region Escalation Profiles Interface

        public EscalNotifProfile[] EProfiles
        {
            // The array is taken under the lock so callers can iterate it without holding the
            // lock, but its elements are the same profile objects that the cache holds.
            get { lock (m_EscalationProfiles) return m_EscalationProfiles.ToArray(); }
        }

        /// <summary>
        /// No lock is taken here, unlike the profile cache; a time id with no entry yields an empty
        /// array rather than null.
        /// </summary>
        public ScheduleInfo[] GetSchedule(TimeTypeID nTimeId)
        {
            if (m_SchedulesByTimeId.ContainsKey(nTimeId))
            {
                return m_SchedulesByTimeId[nTimeId].ToArray();
            }
            return new List<ScheduleInfo>().ToArray();
        }

        /// <summary>
        /// Applies one change notification shaped as action plus keys and values objects. It does
        /// nothing when the JSON fails to parse, keys is missing, EscalationID is 0, or the action
        /// is not modify, add or delete.
        /// </summary>
        public void UpdateEscalationProfileCache(string strJson)
        {
            JsonObject joData = JsonUtilities.ParseJsonObject(strJson);
            if (joData != null)
            {
                JsonObject joKeys = JsonUtilities.JObject(joData, "keys");
                JsonObject joValues = JsonUtilities.JObject(joData, "values");
                if (joKeys != null)
                {
                    int nID = JsonUtilities.JInt(joKeys, "EscalationID");
                    if (nID != 0)
                    {
                        string strAction = JsonUtilities.JString(joData, "action");
                        switch (strAction)
                        {
                            case "modify":
                                lock (m_EscalationProfiles)
                                {
                                    EscalNotifProfile epold = null;
                                    // The loop does not break, so if two cached profiles share an
                                    // ID, the last one is the one modified.
                                    foreach (EscalNotifProfile epitem in m_EscalationProfiles)
                                    {
                                        if (epitem.EscalationID == nID) { epold = epitem; }
                                    }
                                    if (epold != null)
                                    {
                                        // The index is saved so the replacement keeps the old
                                        // profile's position in the list.
                                        int nOldIndex = m_EscalationProfiles.IndexOf(epold);

                                        EscalNotifProfile epnew = ParseProfile(joValues);

                                        // The change carries only profile-level fields, so the
                                        // existing steps are kept and relabelled with the new name
                                        // and repeat count before moving to the new object.
                                        foreach (EscalNotifInfo item in epold.ProfileSteps)
                                        {
                                            item.ProfileName = epnew.ProfileName;
                                            item.RepeatCnt = (int)epnew.RptCnt;
                                        }

                                        epnew.ProfileSteps = epold.ProfileSteps;

                                        m_EscalationProfiles.RemoveAt(nOldIndex);
                                        m_EscalationProfiles.Insert(nOldIndex, epnew);
                                    }
                                }
                                break;

                            case "add":
                                lock (m_EscalationProfiles)
                                {
                                    EscalNotifProfile nep = ParseProfile(joValues);
                                    if (nep != null)
                                    {
                                        List<EscalNotifInfo> steps = new List<EscalNotifInfo>();
                                        // A new profile starts with ten placeholder steps, with
                                        // step IDs 1 through 10, NotificationMethod.None, and 10
                                        // passed in the slot ParseEscalationStep fills with
                                        // Timeout.
                                        for (int i = 0; i < 10; i++)
                                        {
                                            steps.Add(new EscalNotifInfo(EmailNotifyType.None, NotificationMethod.None, false, false, i + 1, 10, (int)nep.RptCnt, nep.ProfileName, "", "", "", "", ""));
                                        }
                                        nep.ProfileSteps = steps.ToArray();

                                        m_EscalationProfiles.Add(nep);
                                    }
                                }
                                break;

                            case "delete":
                                lock (m_EscalationProfiles)
                                {
                                    EscalNotifProfile epold = null;
                                    // As with modify, the last match wins; an ID that is not
                                    // cached is a no-op.
                                    foreach (EscalNotifProfile epitem in m_EscalationProfiles)
                                    {
                                        if (epitem.EscalationID == nID) { epold = epitem; }
                                    }
                                    if (epold != null)
                                    {
                                        m_EscalationProfiles.Remove(epold);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns null when values are missing. The ints are cast to uint unchecked, so a
        /// RepeatCount of -1 becomes 4294967295. Steps start as null.
        /// </summary>
        private EscalNotifProfile ParseProfile(JsonObject jValues)
        {
            if (jValues != null)
            {
                string strProfileName = JsonUtilities.JString(jValues, "ProfileName");
                int nRepeatCnt = JsonUtilities.JInt(jValues, "RepeatCount");
                int nProfileID = JsonUtilities.JInt(jValues, "ProfileNumber");
                int nEscalID = JsonUtilities.JInt(jValues, "EscalationID");
                return new EscalNotifProfile(strProfileName, (uint)nRepeatCnt, (uint)nProfileID, nEscalID, null);
            }
            return null;
        }

        // This one is called when retrieving the Escalation Profiles from the Server
        public void ParseProfiles(JsonObject joResult)
        {
            // Replaces the whole cache, so steps fetched earlier are discarded and every profile
            // has null steps until the step query runs.
            JsonDictionary jd = new JsonDictionary(joResult["rowset"] as JsonArray);
            lock (m_EscalationProfiles)
            {
                m_EscalationProfiles.Clear();
                foreach (JsonDictionaryItem dictionaryItem in jd)
                {
                    String strProfileName = dictionaryItem.GetString("ProfileName");
                    int nRepeatCnt = dictionaryItem.GetInt("RepeatCount");
                    int nProfileID = dictionaryItem.GetInt("ProfileNumber");
                    int nEscalID = dictionaryItem.GetInt("EscalationID");
                    EscalNotifProfile epProfile = new EscalNotifProfile(strProfileName, (uint)nRepeatCnt, (uint)nProfileID, nEscalID, null);
                    m_EscalationProfiles.Add(epProfile);
                }
            }
        }
        /// <summary>
        /// Replaces a single cached step. The new step's StepID is read from values, not from keys.
        /// For example, keys of EscalationID 7 and EscalationStepID 3 replace step 3 of profile 7
        /// and return false, while step 10 returns true. It returns false in every other case: the
        /// profile is not found, it has no steps, or the step is absent.
        /// </summary>
        public bool UpdateEscalationProfileStepsCache(string strJson)
        {
            JsonObject joData = JsonUtilities.ParseJsonObject(strJson);
            if (joData != null)
            {
                JsonObject joKeys = JsonUtilities.JObject(joData, "keys");
                JsonObject joValues = JsonUtilities.JObject(joData, "values");
                if (joKeys != null)
                {
                    int nID = JsonUtilities.JInt(joKeys, "EscalationID");
                    int nStep = JsonUtilities.JInt(joKeys, "EscalationStepID");

                    lock (m_EscalationProfiles)
                    {
                        // Only the first profile with a matching ID is examined, because both
                        // exits return from inside the loop.
                        foreach (EscalNotifProfile epitem in m_EscalationProfiles)
                        {
                            if (epitem.EscalationID == nID)
                            {
                                if (epitem.ProfileSteps != null)
                                {
                                    bool bFound = false;
                                    // A new array is built rather than editing in place, so arrays
                                    // already handed out by EProfiles stay unchanged.
                                    List<EscalNotifInfo> lnew = new List<EscalNotifInfo>();
                                    foreach (EscalNotifInfo eitem in epitem.ProfileSteps)
                                    {
                                        if (eitem.StepID == nStep)
                                        {
                                            bFound = true;
                                            lnew.Add(ParseEscalationStep(epitem, joValues));
                                        }
                                        else
                                        {
                                            lnew.Add(eitem);
                                        }
                                    }
                                    if (bFound)
                                    {
                                        epitem.ProfileSteps = lnew.ToArray();
                                        return (nStep == 10 ? true : false);
                                    }
                                }
                                return false;
                            }
                        }
                    }
                }
            }
            return false;
        }
        public void UpdateEscalationProfileStepsCache(EventHandler callback)
        {
            // One select per cached profile is built under the lock, and the post happens after
            // the lock is released.
            List<String> lstrSelect = new List<string>();
            lock (m_EscalationProfiles)
            {
                foreach (EscalNotifProfile epitem in m_EscalationProfiles)
                {
                    lstrSelect.Add(CASConfig.GetEscalationProfilesSteps("", epitem.EscalationID));
                }
            }
            // With no profiles cached, nothing is sent and the callback is never called.
            if (lstrSelect.Count > 0)
            {
                String strBatchJson = CASConfig.GetBatchDBCmd(this.m_oClient.TicketBase64, lstrSelect.ToArray());
                this.PostRequest(strBatchJson, OnProfileSteps, callback);
            }
        }
        /// <summary>
        /// Does nothing unless a callback was supplied and the response succeeded. The callback
        /// fires once per successful result, so a batch for three profiles can raise it up to three
        /// times, while failed results are skipped silently.
        /// </summary>
        private void OnProfileSteps(ICASResponse response, object o)
        {
            EventHandler ehCallback = o as EventHandler;
            ShoreTrace.TraceLn(ShoreTrace.Flags.CAS, "Option Page Config:OnProfileSteps " + response.JsonStr);
            if (ehCallback != null && response.Success)
            {
                String strError = null;
                JsonArray joaResults = CASConfig.GetDBResult(response.JsonStr, out strError);
                if (joaResults != null)
                {
                    for (int i = 0; i < joaResults.Length; i++)
                    {
                        JsonObject joResult = joaResults[i] as JsonObject;
                        if (CASConfig.IsResultSucessful(joResult))
                        {
                            this.ParseEscalationSteps(joResult);
                            ehCallback(this, new EventArgs());
                        }
                    }
                }
                else if (!String.IsNullOrEmpty(strError))
                {
                    ShoreTrace.TraceLn("OptionPageConfig.OnProfileSteps Bad JSON: " + strError);
                }
            }
        }
        /// <summary>
        /// Repeat count and profile name come from the owning profile, not the JSON. The
        /// description is built from the step ID, so step 3 becomes "Step3". Returns null when
        /// values are missing.
        /// </summary>
        private EscalNotifInfo ParseEscalationStep(EscalNotifProfile pf, JsonObject jValues)
        {
            if (jValues != null)
            {
                int nStepID = JsonUtilities.JInt(jValues, "EscalationStepID");
                bool bUrgentOnly = JsonUtilities.JBool(jValues, "UrgentOnly");
                EmailNotifyType nType = (EmailNotifyType)JsonUtilities.JInt(jValues, "EmailDelivery");
                string strEmail = JsonUtilities.JString(jValues, "EmailAddress");
                bool bMarkAsHeard = JsonUtilities.JBool(jValues, "MarkAsHeard");
                NotificationMethod nMethod = (NotificationMethod)JsonUtilities.JInt(jValues, "NotificationMethod");
                string strPagerID = JsonUtilities.JString(jValues, "PagerID");
                string strPagerData = JsonUtilities.JString(jValues, "PagerData");
                string strNotificationExtern = JsonUtilities.JString(jValues, "NotificationDN");
                // NotificationDN wins whenever it is non-empty; NotificationExtern is the
                // fallback.
                if (String.IsNullOrEmpty(strNotificationExtern))
                    strNotificationExtern = JsonUtilities.JString(jValues, "NotificationExtern");
                int nTimeout = JsonUtilities.JInt(jValues, "Timeout");
                int nRepeatCount = (int)pf.RptCnt;
                string strProfileName = pf.ProfileName;
                string strDescription = "" + "Step" + nStepID.ToString();
                return new EscalNotifInfo(nType, nMethod, bMarkAsHeard, bUrgentOnly, nStepID, nTimeout, nRepeatCount, strProfileName, strDescription, strEmail, strPagerID, strPagerData, strNotificationExtern);
            }
            return null;
        }
        // This one is called when retrieving the Escalation Notification Steps from the Server
        private void ParseEscalationSteps(JsonObject joResult)
        {
            // The owning profile is chosen from the first row's EscalationID only, so every row in
            // one rowset is treated as belonging to that profile.
            JsonDictionary jd = new JsonDictionary(joResult["rowset"] as JsonArray);
            List<EscalNotifInfo> lRetVal = new List<EscalNotifInfo>();
            EscalNotifProfile pf = null;
            lock (m_EscalationProfiles)
            {
                foreach (JsonDictionaryItem jdi in jd)
                {
                    int nEscalationID = jdi.GetInt("EscalationID");
                    // The lookup runs once; later rows' EscalationID values are read but never
                    // compared.
                    if (pf == null)
                    {
                        foreach (EscalNotifProfile epitem in m_EscalationProfiles)
                        {
                            if (epitem.EscalationID == nEscalationID)
                            {
                                pf = epitem;
                                break;
                            }
                        }
                        // If the first row's profile is not cached, the whole rowset is discarded
                        // and no steps change.
                        if (pf == null) { return; }
                    }
                    int nStepID = jdi.GetInt("EscalationStepID");
                    bool bUrgentOnly = jdi.GetBool("UrgentOnly");
                    EmailNotifyType nType = (EmailNotifyType)jdi.GetInt("EmailDelivery");
                    string strEmail = jdi.GetString("EmailAddress");
                    bool bMarkAsHeard = jdi.GetBool("MarkAsHeard");
                    NotificationMethod nMethod = (NotificationMethod)jdi.GetInt("NotificationMethod");
                    string strPagerID = jdi.GetString("PagerID");
                    string strPagerData = jdi.GetString("PagerData");

                    string strNotificationExtern = jdi.GetString("NotificationDN");

                    if (String.IsNullOrEmpty(strNotificationExtern))
                        strNotificationExtern = jdi.GetString("NotificationExtern");
                    int nTimeout = jdi.GetInt("Timeout");
                    int nRepeatCount = (int)pf.RptCnt;
                    string strProfileName = pf.ProfileName;
                    string strDescription = "" + "Step" + nStepID.ToString();
                    EscalNotifInfo ei = new EscalNotifInfo(nType, nMethod, bMarkAsHeard, bUrgentOnly, nStepID, nTimeout, nRepeatCount, strProfileName, strDescription, strEmail, strPagerID, strPagerData, strNotificationExtern);

                    lRetVal.Add(ei);
                }
                // An empty rowset leaves pf null, so the profile keeps its current steps instead
                // of getting an empty array.
                if (pf != null)
                {
                    pf.ProfileSteps = lRetVal.ToArray();
                }
            }
        }
        #endregion // Escalation Profiles Interface

        #region Executive Call Routing Options Page helper methods.
        // Executive Call Routing Options Page - Methods

        public string ECRVMForwardExt
        {
            get
            {
                return m_sECRVMForwardExt;
            }
        }
        /// <summary>
        /// True when at least one bit of eFlags is set. For example, stored Local|National queried
        /// with National|International gives true, and a query of 0 gives false.
        /// </summary>
        public bool HasAnyECRForwardingFlags(ECRForwarding eFlags)
        {
            return (m_eECRForwardingFlags & eFlags) == 0 ? false : true;
        }
        /// <summary>
        /// True only when every bit of eFlags is set, so stored Local queried with Local|National
        /// gives false. Because anything AND 0 equals 0, a query of 0 gives true.
        /// </summary>
        public bool HasAllECRForwardingFlags(ECRForwarding eFlags)
        {
            return (m_eECRForwardingFlags & eFlags) == eFlags ? true : false;
        }
        public bool AllowECRForwardExtern
        {
            get
            {
                // Any single one of the five external-forwarding permissions is enough to allow
                // forwarding outside.
                return (HasAnyECRForwardingFlags(ECRForwarding.AllowForwardToExternalLocal |
                                                 ECRForwarding.AllowForwardToExternalNational |
                                      ECRForwarding.AllowForwardToExternalNationalMobile |
                                                 ECRForwarding.AllowForwardToExternalInternational |
                                                 ECRForwarding.AllowForwardToExternalAll)) ? true : false;
            }
        }

        #endregion
    }   // CLASS END


}
