using System;
using System.Collections.Generic;
using Jayrock.Json;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Config;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// The signed-in user's settings. The data is stored on the server: it is read during CAS
    /// synch (bulk initialization) and kept here; the enhanced call routing rules are read and
    /// written on request.
    /// </summary>
    public class UserConfig : ICASEventSink, ISupportsBulkInitialize
    {
        /// <summary>
        /// Receives the result of a database request: whether it succeeded, and the response.
        /// </summary>
        public delegate void DBResponseHandler(bool bSuccess, string strJson);

        CASClient m_oClient;
        CASSharedClient m_oSharedClient;
        static UserConfig ms_instance = null;
        readonly List<string> m_listOSEs = new List<string>();

        UserConfig(CASClient client)
        {
            m_oClient = client;
            AllowTelephonyPresence = true;
            SearchCompanyNamesInQuickDialer = true;
            VideoCallResolution = VideoResolution.Standard;
        }

        public static UserConfig InitInstance(CASClient client)
        {
            ms_instance = new UserConfig(client);
            return ms_instance;
        }

        /// <summary>
        /// For an add-in that shares another's connection: the session's user.
        /// </summary>
        public static UserConfig InitInstance(CASSharedClient client)
        {
            ms_instance = new UserConfig(null);
            ms_instance.m_oSharedClient = client;
            return ms_instance;
        }

        public static UserConfig Instance
        {
            get
            {
                return ms_instance;
            }
        }

        public static bool IsConnected
        {
            get
            {
                return ms_instance != null && ms_instance.m_oClient != null
                    && ms_instance.m_oClient.ClientState == CASClient.CASClientState.Connected;
            }
        }

        #region Settings
        /// <summary>
        /// The user's extension.
        /// </summary>
        public string UserDN { get { return m_oClient != null ? m_oClient.SessionUserDN : m_oSharedClient.SessionUserDN; } }
        public string UserName { get { return m_oClient != null ? m_oClient.SessionUserName : m_oSharedClient.SessionUserName; } }
        public string ClientIPAddress { get { return m_oClient.SessionClientIPAddress; } }
        public string UserFullName { get; private set; }
        public string EmailAddr { get; private set; }
        public string IMUri { get; private set; }
        public string ServerVersion { get; set; }
        public bool InitializationCompleted { get; set; }
        public WebConferenceType WebConfType { get; private set; }
        public string BridgeServerName { get; private set; }
        public string ECRForwardToVMExt { get; private set; }
        public ECRForwarding ECRForwardingFlags { get; private set; }
        public bool AllowTelephonyPresence { get; private set; }
        public bool SkipFAXInQuickDialer { get; private set; }
        public bool SearchCompanyNamesInQuickDialer { get; private set; }
        public VideoResolution VideoCallResolution { get; private set; }

        /// <summary>
        /// Whether the number is one of the system's off-system extensions.
        /// </summary>
        public bool IsOSE(string sNumber)
        {
            lock (m_listOSEs)
            {
                return m_listOSEs.Contains(sNumber);
            }
        }
        #endregion

        #region ISupportsBulkInitialize
        public string[] GetBulkInitializationRequests()
        {
            string sTicket = m_oClient.TicketBase64;
            return new string[]
            {
                CASConfig.GetUserInfoJson(),
                CASConfig.GetWebConferenceSettingsJson(),
                CASConfig.GetECRForwardinfoInfoJson(),
                CASConfig.GetBatchDBCmd(sTicket, new string[] { CASConfig.GetPCMPropertiesJson(sTicket, UserDN), CASConfig.GetListOSEsJson(sTicket) })
            };
        }

        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            return new CASSubscription[0];
        }

        public void BulkInitializationResponseCallback(ICASResponse response, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Config, "UserConfig.BulkInitializationResponseCallback: " + response.JsonStr);
            JsonObject jo = JsonUtilities.ParseJsonObject(response.JsonStr);
            if (!response.Success || jo == null)
            {
                return;
            }

            switch (response.Topic + "." + response.Message)
            {
                case "config.get-user-info":
                    UserFullName = (jo.JString("first-name") + " " + jo.JString("last-name")).Trim();
                    EmailAddr = jo.JString("email");
                    IMUri = jo.JString("im-address");
                    break;
                case "config.get-web-conference-settings":
                    WebConfType = (WebConferenceType)jo.JInt("web-conf-type");
                    BridgeServerName = jo.JString("bridge-server-name");
                    break;
                case "config.get-ecr-forwarding-info":
                    ECRForwardToVMExt = jo.JString("forward-to-vm-ext");
                    ECRForwardingFlags = (ECRForwarding)jo.JInt("forwarding-flags");
                    break;
                case "system.config":
                    string sBadJson;
                    JsonArray jaResults = CASConfig.GetDBResult(response.JsonStr, out sBadJson);
                    if (jaResults != null && jaResults.Length == 2)
                    {
                        ReadPCMPreferences(jaResults[0] as JsonObject);
                        ReadOSEs(jaResults[1] as JsonObject);
                    }
                    break;
            }
        }

        void ReadPCMPreferences(JsonObject joResult)
        {
            if (CASConfig.IsResultSucessful(joResult))
            {
                foreach (JsonDictionaryItem item in new JsonDictionary(joResult["rowset"] as JsonArray))
                {
                    AllowTelephonyPresence = item.GetInt("AllowQDTelephonyPresence") != 0;
                    SkipFAXInQuickDialer = item.GetInt("QDSkipFax") != 0;
                    SearchCompanyNamesInQuickDialer = item.GetInt("QDSearchCompanyName") != 0;
                    VideoCallResolution = (VideoResolution)item.GetInt("VideoResolution");
                }
            }
        }

        void ReadOSEs(JsonObject joResult)
        {
            if (CASConfig.IsResultSucessful(joResult))
            {
                lock (m_listOSEs)
                {
                    m_listOSEs.Clear();
                    foreach (JsonDictionaryItem item in new JsonDictionary(joResult["rowset"] as JsonArray))
                    {
                        m_listOSEs.Add(item.GetString("DN"));
                    }
                }
            }
        }
        #endregion

        #region ICASEventSink
        public void OnProcessEvent(ICASEvent evt)
        {
        }
        #endregion

        #region Enhanced call routing rules
        void PostDBRequest(string sJson, DBResponseHandler callback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Config, "UserConfig.PostDBRequest: " + sJson);
            m_oClient.PostRequest(sJson, delegate(ICASResponse response, object o)
            {
                callback(response.Success && !CASConnectionUtils.CheckForResponseError(response.JsonStr), response.JsonStr);
            });
        }

        public void GetAllECRRules(DBResponseHandler callback)
        {
            PostDBRequest(CASConfig.GetListECRRules(m_oClient.TicketBase64, UserDN), callback);
        }

        public void GetECRParameter(int nRuleID, DBResponseHandler callback)
        {
            PostDBRequest(CASConfig.GetListECRParameter(m_oClient.TicketBase64, nRuleID), callback);
        }

        public void GetECRAction(int nRuleID, DBResponseHandler callback)
        {
            PostDBRequest(CASConfig.GetListECRAction(m_oClient.TicketBase64, nRuleID), callback);
        }

        public void GetECRNumber(int nRuleID, DBResponseHandler callback)
        {
            PostDBRequest(CASConfig.GetListECRNumber(m_oClient.TicketBase64, nRuleID), callback);
        }

        /// <summary>
        /// Replaces the old rules with the new ones on the server, in one request.
        /// </summary>
        public void RecreateECRRules(List<EnhancedCallRoutingRule> oldRules, List<EnhancedCallRoutingRule> newRules, Action<bool> callback)
        {
            string sTicket = m_oClient.TicketBase64;
            List<string> listCmds = new List<string>();
            foreach (EnhancedCallRoutingRule rule in oldRules)
            {
                listCmds.Add(CASConfig.GetDeleteECRRule(sTicket, UserDN, rule.DatabaseID));
            }
            foreach (EnhancedCallRoutingRule rule in newRules)
            {
                listCmds.Add(rule.JsonStr);
            }
            PostDBRequest(CASConfig.GetBatchDBCmd(sTicket, listCmds.ToArray()), (bSuccess, strJson) => callback(bSuccess));
        }
        #endregion
    }
}
