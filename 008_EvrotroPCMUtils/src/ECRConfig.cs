/*
 * Keeps a process-wide cache of enhanced call routing rules and synchronizes it with the server
 * through asynchronous UserConfig requests. A download first fetches the rule rows, then issues
 * one parameter, one action and one number request per rule. Each of those callbacks attaches its
 * rows to the cached rule and bumps its own counter; once all three counters match the rule count,
 * DownloadComplete is raised with a priority-sorted list. An upload sends the cached rules as the
 * old set together with the caller's new set, and UploadComplete is raised when the server
 * answers. m_syncFlags, guarded by lock(this), records which operation is running and how far it
 * got, and Download or Upload is ignored while either is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Config;

namespace EvroTro.PCM.Utils
{

    /// <summary>
    /// Helper class for downloading and uploading ECR rules to/from the database. 
    /// </summary>
    public class ECRConfig
    {
        /// <summary>
        /// Combined in m_syncFlags. Downloading or Uploading marks the running operation, the
        /// Complete bits record finished stages, and the Error bits make the matching error event
        /// fire at completion; Ready (zero) means idle.
        /// </summary>
        [FlagsAttribute]
        private enum SyncFlags
        {
            Ready                       = 0x0,
            Downloading                 = 0x1,
            Uploading                   = 0x2,
            ParameterDownloadComlete    = 0x4,
            ActionDownloadComplete      = 0x8,
            NumberDownloadComplete      = 0x10,
            UploadNewRulesComplete      = 0x20,
            ErrorDownloading            = 0x40,
            ErrorUploading              = 0x80

            // You can combine The download and upload flags if you're doing a download-upload-download...
        }

        /// <summary>
        /// Single shared instance; the private constructor leaves Instance as the only way to reach
        /// it.
        /// </summary>
        private static ECRConfig m_instance = new ECRConfig();
        private SyncFlags m_syncFlags;

        /// <summary>
        /// Handed to each PlayRingTone action built during a download; it holds whatever dictionary
        /// RulesName last set.
        /// </summary>
        private Dictionary<int, string>             m_lstRuleNames = new Dictionary<int, string>();
        /// <summary>
        /// Cached rules keyed by DatabaseID; a later row with the same id replaces the earlier
        /// rule.
        /// </summary>
        private Dictionary<int,EnhancedCallRoutingRule>  m_dictRules = new Dictionary<int, EnhancedCallRoutingRule>();

        /// <summary>
        /// m_listCount is the target that the three per-kind counters below are compared with; each
        /// detail callback adds one to its counter whether or not it succeeded.
        /// </summary>
        private int m_listCount;            // Number of rules in the processed list
        private int m_parameterCount;       // Number of parameter lists processed
        private int m_actionCount;          // Number of actin lists processed
        private int m_numberCount;          // Number of number lists processed

        /// <summary>
        /// All four are raised from the request callbacks, never directly by Download or Upload.
        /// </summary>
        public event DownloadCompleteEventHandler   DownloadComplete;
        public event UploadCompleteEventHandler     UploadComplete;
        public event UploadError                    UploadError;
        public event DownloadError                  DownloadError;

        public Dictionary<int, string> RulesName
        {
            set { m_lstRuleNames = value; }
        }

        /// <summary>
        /// This and the flag properties below read m_syncFlags under the same lock the callbacks
        /// use to write it; the initial true is always overwritten.
        /// </summary>
        private bool HasDownloadErrors
        {
            get
            {
                bool bErrors = true;

                lock (this)
                {
                    bErrors = (m_syncFlags & SyncFlags.ErrorDownloading) != 0;
                }

                return bErrors;
            }
        }

        private bool HasUploadErrors
        {
            get
            {
                bool bErrors = true;

                lock (this)
                {
                    bErrors = (m_syncFlags & SyncFlags.ErrorUploading) != 0;
                }

                return bErrors;
            }
        }

        /// <summary>
        /// Requires Downloading as well as the three stage bits, so once OnDownloadComplete resets
        /// the flags to Ready this reads false again.
        /// </summary>
        private bool IsDownloadComplete
        {
            get
            {
                bool bComplete = true;

                lock (this)
                {
                    bComplete = ((m_syncFlags & SyncFlags.Downloading) != 0 &&
                                 (m_syncFlags & SyncFlags.ParameterDownloadComlete) != 0 &&
                                 (m_syncFlags & SyncFlags.ActionDownloadComplete) != 0 &&
                                 (m_syncFlags & SyncFlags.NumberDownloadComplete) != 0);
                }

                return bComplete;
            }
        }

        private bool IsDownloading
        {
            get
            {
                bool bDownloading = true;

                lock (this)
                {
                    bDownloading = (m_syncFlags & SyncFlags.Downloading) != 0;
                }

                return bDownloading;
            }
        }

        private bool IsUploading
        {
            get
            {
                bool bUploading = true;

                lock (this)
                {
                    bUploading = (m_syncFlags & SyncFlags.Uploading) != 0;
                }

                return bUploading;
            }
        }

        /// <summary>
        /// Same pattern for uploads: Uploading plus the single UploadNewRulesComplete stage.
        /// </summary>
        private bool IsUploadComplete
        {
            get
            {
                bool bComplete = true;

                lock (this)
                {
                    bComplete = ((m_syncFlags & SyncFlags.Uploading) != 0 && 
                                 (m_syncFlags & SyncFlags.UploadNewRulesComplete) != 0);
                }

                return bComplete;
            }
        }

        private ECRConfig()
        {
        }

        /// <summary>
        /// Also zeroes m_listCount, so it must run before a new rule list is counted; lock(this) is
        /// re-entrant, so Upload can call it while already holding the lock.
        /// </summary>
        private void ResetCounters()
        {
            lock (this)
            {
                m_listCount = 0;
                m_parameterCount = 0;
                m_actionCount = 0;
                m_numberCount = 0;
            }
        }

        public static ECRConfig Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Starts an asynchronous download whose outcome arrives through DownloadComplete and
        /// DownloadError. When not connected, or while a download or upload is running, the call
        /// only traces.
        /// </summary>
        public void Download()
        {
            if (UserConfig.IsConnected)
            {
                EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                    string.Format("ECRConfig.Download - flags={0}", m_syncFlags));

                if (!IsDownloading && !IsUploading)
                {
                    lock (this)
                    {
                        // Set before the request goes out, so a second Download arriving meanwhile
                        // is ignored and IsDownloadComplete can later see the bit.
                        m_syncFlags |= SyncFlags.Downloading;
                    }

                    UserConfig.Instance.GetAllECRRules(OnGetAllECRRules);
                }
            }
            else
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("ECRConfig.Download - Cannot download ECR rules, not connected to server");
            }
        }

        /// <summary>
        /// Sends ruleList as the new rule set, with the current cache from the last download as the
        /// old set. The cache itself is not changed here, so RuleList keeps the old rules until a
        /// Download runs.
        /// </summary>
        public void Upload(List<EnhancedCallRoutingRule> ruleList)
        {
            if (UserConfig.IsConnected)
            {
                EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                    string.Format("ECRConfig.Upload - flags={0}", m_syncFlags));

                if (!IsDownloading && !IsUploading)
                {
                    lock (this)
                    {
                        m_syncFlags |= SyncFlags.Uploading;

                        ResetCounters();

                        // Make a copy of the rules list...
                        List<EnhancedCallRoutingRule> oldRuleList = new List<EnhancedCallRoutingRule>();
                        // Copying the values gives RecreateECRRules its own list, separate from
                        // later changes to m_dictRules.
                        foreach (var kvp in m_dictRules)
                        {
                            oldRuleList.Add(kvp.Value);
                        }

                        // With nothing old and nothing new there is no server call: the flags go
                        // straight back to Ready and neither UploadComplete nor UploadError fires.
                        if (ruleList.Count == 0 && oldRuleList.Count == 0)
                        {
                            m_syncFlags = SyncFlags.Ready;
                            EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                                string.Format("ECRConfig.Upload - No Rules to upload - flags={0}", m_syncFlags));
                            return;
                        }

                        UserConfig.Instance.RecreateECRRules(oldRuleList, ruleList, OnRecreateECRRules);
                    }


                }
            }
            else
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("ECRConfig.Upload - Cannot upload ECR rules, not connected to server");
            }
        }

        /// <summary>
        /// The list is new on every read, but its entries are the cached rule objects themselves,
        /// in dictionary order and not sorted by priority.
        /// </summary>
        public List<EnhancedCallRoutingRule> RuleList
        {
            get
            {
                List<EnhancedCallRoutingRule> lstRules = new List<EnhancedCallRoutingRule>();

                lock (this)
                {
                    foreach (var kvp in m_dictRules)
                    {
                        lstRules.Add(kvp.Value);
                    }
                }

                return lstRules;
            }
        }

        /// <summary>
        /// UploadNewRulesComplete is set even on failure, so the upload always finishes. A failure
        /// only adds ErrorUploading, which makes OnUploadComplete raise UploadError before
        /// UploadComplete.
        /// </summary>
        private void OnRecreateECRRules(bool bSuccess)
        {
            EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                string.Format("ECRConfig.OnRecreateECRRules - success={0}", bSuccess));

            if (!bSuccess)
            {
                lock (this) { m_syncFlags |= SyncFlags.ErrorUploading; }
            }

            lock (this)
            {
                m_syncFlags |= SyncFlags.UploadNewRulesComplete;
            }

            if (IsUploadComplete)
            {
                OnUploadComplete();
            }
        }

        private void OnUploadComplete()
        {
            EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                "ECRConfig.OnUploadComplete");

            // Order is UploadError when flagged, then the reset to Ready, then UploadComplete, so
            // an UploadComplete handler can start a new Download or Upload.
            if (UploadError != null && HasUploadErrors)
            {
                UploadError(this);
            }

            lock (this)
            {
                m_syncFlags = SyncFlags.Ready;
            }

            if (UploadComplete != null)
            {
                UploadComplete(this);
            }
        }

        /// <summary>
        /// Handles the first download stage. Success is judged from the parsed result, not from
        /// bSuccess, which is only traced.
        /// </summary>
        private void OnGetAllECRRules(bool bSuccess, string strJson)
        {
            string strError = "";
            EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                "ECRConfig.OnGetAllECRRules - success=" + bSuccess.ToString());
            // A null array ends the download. With an error text it sets ErrorDownloading and
            // raises DownloadError; without one it only returns to Ready. In both cases
            // DownloadComplete does not fire.
            JsonArray jarray = CASConfig.GetDBResult(strJson, out strError);
            if (jarray != null)
            {
                lock (this)
                {
                    // The cache is rebuilt from scratch, so rules no longer returned by the server
                    // drop out of it.
                    m_dictRules.Clear();
                }
                // The counters must be zero before m_listCount is incremented below.
                ResetCounters();

                // run through all the results
                for (int i = 0; i < jarray.Length; ++i)
                {
                    JsonObject jobj = jarray[i] as JsonObject;
                    if (CASConfig.IsResultSucessful(jobj))
                    {
                        JsonDictionary dictResult = new JsonDictionary(jobj["rowset"] as JsonArray);

                        foreach (JsonDictionaryItem item in dictResult)
                        {
                            int id = item.GetInt("RuleID");
                            String description = item.GetString("Description");
                            int priority = item.GetInt("Priority");

                            // Some servers return this value as a bool and others as an integer.
                            // Handle both cases for this boolean value...
                            object oenabled = item.GetObject("IsRuleEnabled");
                            // An integer value counts as enabled only when it is exactly 1; 0 or
                            // any other number gives false.
                            bool enabled = false;
                            if (oenabled is bool)
                            {
                                enabled = item.GetBool("IsRuleEnabled");
                            }
                            else
                            {
                                enabled = (item.GetInt("IsRuleEnabled") == 1);
                            }

                            EnhancedCallRoutingRule rule = new EnhancedCallRoutingRule(id, description, priority, enabled);
                            lock (this)
                            {
                                // m_listCount rises once per row, while the dictionary holds one
                                // entry per distinct DatabaseID.
                                m_dictRules[rule.DatabaseID] = rule;
                                m_listCount += 1;
                            }
                        }
                    }
                }

                // Requests are issued inside the lock, so a callback running on another thread
                // waits until all requests are sent and m_listCount is final. For example, three
                // rules produce nine requests, and the download completes once the parameter,
                // action and number counters have each reached 3.
                lock (this)
                {
                    foreach (var kvp in m_dictRules)
                    {
                        EnhancedCallRoutingRule rule = kvp.Value;

                        UserConfig.Instance.GetECRParameter(rule.DatabaseID, OnGetECRParameter);
                        UserConfig.Instance.GetECRAction(rule.DatabaseID, OnGetECRAction);
                        UserConfig.Instance.GetECRNumber(rule.DatabaseID, OnGetECRNumber);
                    }

                    // With no rules, no detail callback will ever arrive, so completion is raised
                    // here and DownloadComplete receives an empty list.
                    if (m_dictRules.Count == 0)
                    {
                        OnDownloadComplete();
                    }
                }
            }
            else if (!String.IsNullOrEmpty(strError))
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("ECRConfig.OnGetAllECRRules Bad JSON: " + strError);
                lock (this)
                {
                    m_syncFlags |= SyncFlags.ErrorDownloading;
                }

                if (DownloadError != null)
                {
                    DownloadError(this);
                }
            }

            // Clears Downloading so that a later Download is accepted again after a failed fetch.
            if (jarray == null)
            {
                lock (this)
                {
                    m_syncFlags = SyncFlags.Ready;
                }
            }
        }

        /// <summary>
        /// Orders by ascending Priority, lowest value first. Equal priorities compare as 0, and
        /// List.Sort is not stable, so their relative order is not fixed.
        /// </summary>
        private static int CompareRules(EnhancedCallRoutingRule rule1, EnhancedCallRoutingRule rule2)
        {
            // Compare by priority
            if (rule1.Priority < rule2.Priority)
            {
                return -1;
            }
            else if (rule1.Priority > rule2.Priority)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Adds criteria from parameter rows to their rules. Parsing and counting happen under the
        /// lock; the completion check runs after the lock is released.
        /// </summary>
        private void OnGetECRParameter(bool bSuccess, string strJson)
        {
            lock (this)
            {
                String strError = "";
                JsonArray jarray = CASConfig.GetDBResult(strJson, out strError);
                if (jarray != null)
                {
                    for (int i = 0; i < jarray.Length; ++i)
                    {
                        JsonObject jobj = jarray[i] as JsonObject;
                        if (CASConfig.IsResultSucessful(jobj))
                        {
                            JsonArray jrows = jobj["rowset"] as JsonArray;
                            // Rowset index 0 is not read as data. Column 1 holds the rule ID and
                            // column 2 the criteria type.
                            for (int row = 1; row < jrows.Length; ++row)
                            {
                                JsonArray cols = jrows.GetArray(row);

                                int id = cols.GetInt32(1);
                                // The indexer throws KeyNotFoundException if the row's rule ID is
                                // not in the cache.
                                EnhancedCallRoutingRule rule = m_dictRules[id];

                                ECRCriteriaID type = (ECRCriteriaID)cols.GetInt32(2);
                                // Each criteria object receives the whole row as JSON text;
                                // criteria types not listed here are skipped.
                                switch (type)
                                {
                                    case ECRCriteriaID.CalleeOnPhone:
                                        {
                                            ECRCriteriaCalleeOnPhone criteria = new ECRCriteriaCalleeOnPhone();
                                            criteria.JsonStr = cols.ToString();
                                            rule.Add(criteria);
                                        }
                                        break;
                                        
                                    case ECRCriteriaID.CallHandlingMode:
                                        {
                                            ECRCriteriaCallHandlingMode criteria = new ECRCriteriaCallHandlingMode();
                                            criteria.JsonStr = cols.ToString();
                                            rule.Add(criteria);
                                        }
                                        break;                                    
                                    
                                    case ECRCriteriaID.TimeOfDay:
                                        {
                                            ECRCriteriaTimeOfDay criteria = new ECRCriteriaTimeOfDay();
                                            criteria.JsonStr = cols.ToString();
                                            rule.Add(criteria);
                                        }
                                        break;

                                    case ECRCriteriaID.DayOfWeek:                                    
                                        {
                                            ECRCriteriaDayOfWeek criteria = new ECRCriteriaDayOfWeek();
                                            criteria.JsonStr = cols.ToString();
                                            rule.Add(criteria);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

                // Counted once per callback, success or not, so a failed request still moves the
                // download toward completion; the failure only sets ErrorDownloading.
                m_parameterCount += 1;

                EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                    string.Format("ECRConfig.OnGetECRParameter - bSuccess={0} {1} of {2}", bSuccess, m_parameterCount, m_listCount));
                // Only the callback that brings the count to m_listCount sets this stage bit.
                if (m_parameterCount == m_listCount)
                {
                    m_syncFlags |= SyncFlags.ParameterDownloadComlete;
                }
                // An error text from parsing also marks the download as failed, even when bSuccess
                // is true.
                if (!bSuccess || !String.IsNullOrEmpty(strError) )
                {
                    if (!String.IsNullOrEmpty(strError))
                    {
                        EvroTro.Tracing.ShoreTrace.TraceLn("ECRConfig.OnGetECRParameter Bad JSON: " + strError);
                    }
                    m_syncFlags |= SyncFlags.ErrorDownloading;
                }
            }

            if (IsDownloadComplete)
            {
                OnDownloadComplete();
            }
        }

        /// <summary>
        /// Same flow as OnGetECRParameter, but for action rows, where the action type sits in
        /// column 3.
        /// </summary>
        private void OnGetECRAction(bool bSuccess, string strJson)
        {
            lock (this)
            {
                String strError = "";
                JsonArray jarray = CASConfig.GetDBResult(strJson, out strError);
                if (jarray != null)
                {
                    for (int i = 0; i < jarray.Length; ++i)
                    {
                        JsonObject jobj = jarray[i] as JsonObject;
                        if (CASConfig.IsResultSucessful(jobj))
                        {
                            JsonArray jrows = jobj["rowset"] as JsonArray;
                            // cycle through the results
                            for (int row = 1; row < jrows.Length; ++row)
                            {
                                JsonArray cols = jrows.GetArray(row);

                                int id = cols.GetInt32(1);
                                EnhancedCallRoutingRule rule = m_dictRules[id];

                                ECRActionID type = (ECRActionID)cols.GetInt32(3);

                                switch (type)
                                {
                                    case ECRActionID.ForwardCall:
                                        {
                                            ECRActionForwardCall action = new ECRActionForwardCall();
                                            action.JsonStr = cols.ToString();
                                            rule.Add(action);
                                        }
                                        break;

                                    case ECRActionID.PlayRingTone:
                                        {
                                            // Ring-tone actions receive the dictionary that was
                                            // set through RulesName at the time this row is
                                            // processed.
                                            ECRActionPlayRingTone action = new ECRActionPlayRingTone(m_lstRuleNames);
                                            action.JsonStr = cols.ToString();
                                            rule.Add(action);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

                m_actionCount += 1;

                EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                    string.Format("ECRConfig.OnGetECRAction - bSuccess={0} {1} of {2}", bSuccess, m_actionCount, m_listCount));
                if (m_actionCount == m_listCount)
                {
                    m_syncFlags |= SyncFlags.ActionDownloadComplete;
                }
                if (!bSuccess || !String.IsNullOrEmpty(strError))
                {
                    if (!String.IsNullOrEmpty(strError))
                    {
                        EvroTro.Tracing.ShoreTrace.TraceLn("ECRConfig.OnGetECRAction Bad JSON: " + strError);
                    }
                    m_syncFlags |= SyncFlags.ErrorDownloading;
                }
            }

            if (IsDownloadComplete)
            {
                OnDownloadComplete();
            }
        }

        /// <summary>
        /// rule.Get looks up an existing criteria of the row's type, so the first number row
        /// creates the criteria and later rows for the same rule extend or replace it.
        /// </summary>
        private void OnGetECRNumber(bool bSuccess, string strJson)
        {
            lock (this)
            {
                String strError = "";
                JsonArray jarray = CASConfig.GetDBResult(strJson, out strError);
                if (jarray != null)
                {
                    for (int i = 0; i < jarray.Length; ++i)
                    {
                        JsonObject jobj = jarray[i] as JsonObject;
                        if (CASConfig.IsResultSucessful(jobj))
                        {
                            JsonArray jrows = jobj["rowset"] as JsonArray;

                            // cycle through the results
                            for (int row = 1; row < jrows.Length; ++row)
                            {
                                JsonArray cols = jrows.GetArray(row);

                                int id = cols.GetInt32(1);
                                EnhancedCallRoutingRule rule = m_dictRules[id];

                                ECRCriteriaID type = (ECRCriteriaID)cols.GetInt32(2);

                                switch (type)
                                {
                                    case ECRCriteriaID.CallerIDMatch:
                                        {
                                            // Caller-ID criteria collect every matching row in
                                            // NumberList; for example, three rows for one rule
                                            // yield one criteria holding three numbers.
                                            ECRCriteriaCallerIDMatch criteria = (ECRCriteriaCallerIDMatch)rule.Get(type);
                                            if (criteria == null)
                                            {
                                                criteria = new ECRCriteriaCallerIDMatch();
                                                ECRNumberType number = new ECRNumberType();
                                                number.JsonStr = cols.ToString();
                                                criteria.NumberList.Add(number);
                                                rule.Add(criteria);
                                            }
                                            else
                                            {
                                                ECRNumberType number = new ECRNumberType();
                                                number.JsonStr = cols.ToString();
                                                criteria.NumberList.Add(number);
                                            }
                                        }
                                        break;

                                    case ECRCriteriaID.DNISMatch:
                                        {
                                            // A DNIS criteria holds a single number, so each
                                            // further row overwrites the previous one and the last
                                            // row wins.
                                            ECRCriteriaDNISMatch criteria = (ECRCriteriaDNISMatch)rule.Get(type);
                                            if (criteria == null)
                                            {
                                                criteria = new ECRCriteriaDNISMatch();
                                                criteria.Number.JsonStr = cols.ToString();
                                                rule.Add(criteria);
                                            }
                                            else
                                            {
                                                // We should only have one entry, but go ahead and set it again anyways...
                                                criteria.Number.JsonStr = cols.ToString();
                                            }
                                        }
                                        break;

                                    // Other criteria types found in number rows are ignored.
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }

                m_numberCount += 1;

                EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                    string.Format("ECRConfig.OnGetECRNumber - bSuccess={0} {1} of {2}", bSuccess, m_numberCount, m_listCount));
                if (m_numberCount == m_listCount)
                {
                    m_syncFlags |= SyncFlags.NumberDownloadComplete;
                }
                if (!bSuccess || !String.IsNullOrEmpty(strError))
                {
                    if (!String.IsNullOrEmpty(strError))
                    {
                        EvroTro.Tracing.ShoreTrace.TraceLn("ECRConfig.OnGetECRNumber Bad JSON: " + strError);
                    }
                    m_syncFlags |= SyncFlags.ErrorDownloading;
                }
            }
            // The check runs outside the lock, and IsDownloadComplete reads the flags under its
            // own lock.
            if (IsDownloadComplete)
            {
                OnDownloadComplete();
            }
        }

        /// <summary>
        /// Ends a download: raises DownloadError if any stage failed, resets the flags to Ready,
        /// then raises DownloadComplete regardless. A DownloadComplete that follows a DownloadError
        /// may therefore carry rules missing some of their parts.
        /// </summary>
        private void OnDownloadComplete()
        {
            EvroTro.Tracing.ShoreTrace.TraceLn(EvroTro.Tracing.ShoreTrace.Flags.All,
                "ECRConfig.OnDownloadComplete");

            if (DownloadError != null && HasDownloadErrors)
            {
                DownloadError(this);
            }

            lock (this)
            {
                m_syncFlags = SyncFlags.Ready;
            }

            if (DownloadComplete != null)
            {
                // Fire an event with the completed rule list
                List<EnhancedCallRoutingRule> lstRules = new List<EnhancedCallRoutingRule>();
                // Each rule passes through Clone before it is handed out, and the list is then
                // sorted with CompareRules, lowest Priority first.
                foreach (var kvp in m_dictRules)
                {
                    EnhancedCallRoutingRule rule = kvp.Value;
                    lstRules.Add((EnhancedCallRoutingRule)rule.Clone());
                }

                // FB6507: Sort the rules set by the database priority
                lstRules.Sort(CompareRules);

                DownloadComplete(this, lstRules);
            }
        }
    }
}
