using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvroTro.CAS.Connection;
using EvroTro.Tracing;
using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Voicemail;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    public partial class VoiceMailStorage : CASEventSink, ISupportsBulkInitialize, IDisposable
    {

        #region Events

        public event VoiceMailEvents.ErrorEventHandler ErrorOccured;
        public event VoiceMailEvents.MailboxStatusChangedEventHandler MailboxStatusChanged;
        public event VoiceMailEvents.VoiceMailUserActionsChangedEventHandler VoiceMailUserActionsChanged;
        public event VoiceMailEvents.MessageAddedEventHandler MessageAdded;
        public event VoiceMailEvents.MessageAddedEventHandler MessageModified;
        public event VoiceMailEvents.MessageDeletedEventHandler MessageDeleted;
        public event VoiceMailEvents.PlayingPausedEventHandler PlayingPaused;
        public event VoiceMailEvents.PlayingResumedEventHandler PlayingResumed;
        public event VoiceMailEvents.PlayingStartedEventHandler PlayingStarted;
        public event VoiceMailEvents.PlayingStoppedEventHandler PlayingStopped;
        public event VoiceMailEvents.RecordingStartedEventHandler RecordingStarted;
        public event VoiceMailEvents.RecordingStoppedEventHandler RecordingStopped;
        public event VoiceMailEvents.DownloadLocationEventHandler DownloadLocation;
        public event VoiceMailEvents.UploadFileSavedEventHandler UploadFileSaved;
        public event EventHandler TotalWGUnheardCountChanged;

        public static void InitInstance(EvroTro.CAS.Connection.CASClient client)
        {
            ms_instance = new VoiceMailStorage(client);
        }
        public static void InitInstance(EvroTro.CAS.Connection.CASSharedClient client)
        {
            ms_instance = new VoiceMailStorage(client);
        }

        private static VoiceMailStorage ms_instance = null;
        private static Object m_oSyncObject = new Object();

        public static VoiceMailStorage Instance
        {
            get
            {
                lock(m_oSyncObject)
                {
                    return ms_instance;
                }
            }
        }

        /// <summary>
        /// All messages of all known mailboxes.
        /// </summary>
        public IVoiceMessageData[] Items
        {
            get
            {
                lock (m_oSyncObject)
                {
                    List<IVoiceMessageData> messages = new List<IVoiceMessageData>();
                    foreach (string mbox in m_MailBoxes.Keys)
                    {
                        messages.AddRange(m_MailBoxes[mbox].getMsgs());
                    }
                    return messages.ToArray();
                }
            }
        }
        #endregion

        #region Delegate Definitions

        /// <summary>
        /// Called by request functions where the response contains a simple response code.
        /// </summary>
        /// <param name="responseCode">Response from the CAS</param>
        public delegate void ResponseHandler(int responseCode);
        /// <summary>
        /// Called when sender chooses Send Voicemail from main menu.
        /// </summary>
        /// <param name="responseCode">Response from the CAS</param>
        /// <param name="badAddresses">No longer used.</param>
        /// <param name="fullMailboxes">List of mailbox numbers that were full.</param>
        /// <param name="noMailboxes">List of mailbox numbers that didn't exist.</param>
        public delegate void SendMessageResponseHandler(int responseCode, List<string> badAddresses, List<string> fullMailboxes, List<string> noMailboxes);
        /// <summary>
        /// Called by responses to request functions asking for message buffer length.
        /// </summary>
        /// <param name="responseCode">Response from the CAS</param>
        /// <param name="durationMsecs">Length of message buffer in milliseconds.</param>
        public delegate void GetLengthResponseHandler(int responseCode, int durationMsecs);
        /// <summary>
        /// Called by responses to request functions asking for a message file transfer location.
        /// </summary>
        /// <param name="responseCode">Response from the CAS</param>
        /// <param name="strUploadLocation">URI containing a path to the file.</param>
        public delegate void GetUploadLocationResponseHandler(int responseCode, string strUploadLocation);
        /// <summary>
        /// Called by SaveUploadedFile response handler.
        /// </summary>
        /// <param name="responseCode">response from the CAS</param>
        public delegate void SaveUploadedFileResponseHandler(int responseCode);

        /// <summary>
        /// Server status change notification
        /// </summary>
        /// <param name="bCASIsRunning">True if CAS is running</param>
        public delegate void ServerStatusHandler(bool bCASIsRunning); 
        #endregion

        #region Member variables
        private VoiceMailUserActions m_eUserActions;
        private CASClient m_oClient;
        private CASSharedClient m_oSharedClient;
        private string m_sSelfboxId = string.Empty;
        private bool m_bSelfOnly;
        private int m_nTotalWGUnheardMsg;
        private bool m_bCASIsRunning;
        //The listMailboxesWaitingForGetMsgsResponse contains list of mailboxes for which we are currently waiting for get-msgs response
        private List<string> m_listMailboxesWaitingForGetMsgsResponse = new List<string>();

        //The MessagesAddedWhileWaitingForGetMsgsResponse contains list of mailbox and messages added through 
        //OnMessageAdded event processing while we are waiting for get-msgs response for the same mailbox
        private Dictionary<string, VoiceMailbox> m_MessagesAddedWhileWaitingForGetMsgsResponse = new Dictionary<string, VoiceMailbox>();

        //Dictionary of accessible mailboxes and their associated properties (online, mboxStatus, messages).
        private Dictionary<string, VoiceMailbox> m_MailBoxes = new Dictionary<string, VoiceMailbox>();
        #endregion

        #region Private methods
        /// <summary>
        /// Constructor used by desktop PCM for PCM users
        /// </summary>
        /// <param name="client">Client to use for messaging</param>
        private VoiceMailStorage(CASClient client)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage constructor: set m_oClient");
            m_oClient = client;
            m_bSelfOnly = false;
            IsServerRunning = (m_oClient.ClientState == EvroTro.CAS.Connection.CASClient.CASClientState.CASClientStateRunning);
            m_oClient.CASConnectionEvent += new CASConnectionEventHandler(CASConnectionEvent);
        }
        /// <summary>
        /// Constructor used by desktop PCM for UCC users
        /// </summary>
        /// <param name="client">Client to use for messaging</param>
        private VoiceMailStorage(CASSharedClient client)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage constructor: set m_oSharedClient");
            m_oSharedClient = client;
            m_bSelfOnly = true;
            IsServerRunning = m_oSharedClient.LoggedIn;
            m_oSharedClient.CASConnectionEvent += new CASConnectionEventHandler(CASConnectionEvent);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Total count of unheard messages in all mailboxes other than the user's own
        /// </summary>
        public int TotalWGUnheardMsg
        {
            get { return m_nTotalWGUnheardMsg; }
        }

        public bool IsServerRunning
        {
            get
            {
                return m_bCASIsRunning;
            }
            set
            {
                ShoreTrace.TraceLn("VoiceMailStorage.IsServerRunning: set=" + value.ToString());
                m_bCASIsRunning = value;
            }
        }

        void CASConnectionEvent(Object sender, EvroTro.CAS.Connection.CASConnectionEventArgs e)
        {
            switch (e.Event)
            {
                case CASConnectionEventArgs.CASConnectionEvent.CASClientException:
                    IsServerRunning = false;
                    break;
                case CASConnectionEventArgs.CASConnectionEvent.CASClientCASNowRunning:
                    IsServerRunning = true;
                    break;
                default:
                    break;
            }
            if(ServerStatus != null)
            {
                ServerStatus(IsServerRunning);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sums the TotalUnheard count for all mailboxes other than the user's own and updates
        /// the m_nTotalWGUnheardMsg if it changes.
        /// If the sum does change, a TotalWGUnheardCountChanged event is raised.
        /// </summary>
        private void UpdateTotalWGUnheardMsg()
        {
            int count = 0;
            lock (m_oSyncObject)
            {
                foreach (string s in m_MailBoxes.Keys)
                {
                    if (s != m_sSelfboxId)
                    {
                        count += m_MailBoxes[s].TotalUnheardCount;
                    }
                }
            }
            if (count != m_nTotalWGUnheardMsg)
            {
                m_nTotalWGUnheardMsg = count;
                if (TotalWGUnheardCountChanged != null)
                {
                    TotalWGUnheardCountChanged(this, new EventArgs());
                }
            }
        }

        private void PrintLevelOneTrace(String strJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(strJson);
            if (jo != null)
            {
                string topic = jo["topic"].ToString();
                string message = jo["message"].ToString();
                string reqId = jo["request-id"].ToString();
                string timeStamp = jo["timestamp"].ToString();

                string strSend = String.Format("ReqId = {0}," +
                    "TT={1},{2},{3}", reqId, timeStamp, topic, message);

                if (jo.Contains("mbox-id"))
                {
                    strSend = strSend + ", MailBoxId=" + jo["mbox-id"].ToString();
                }
                if (jo.Contains("grtg-type"))
                {
                    strSend = strSend + ", GreetingType=" + jo["grtg-type"].ToString();
                }
                if (jo.Contains("msg-id"))
                {
                    strSend = strSend + ", MessageId=" + jo["msg-id"].ToString();
                }
                if (jo.Contains("rec-id"))
                {
                    strSend = strSend + ", RecordingId=" + jo["rec-id"].ToString();
                }
                if (jo.Contains("msg-ids"))
                {
                    strSend = strSend + ", MessageIds=" + jo["msg-ids"].ToString();
                }
                ShoreTrace.TraceLn(strSend);
            }
        }

        /// <summary>
        /// Hides the session ticket in a request string before it is traced.
        /// </summary>
        private string MaskSessionTicket(String sJson)
        {
            if (m_oSharedClient == null || string.IsNullOrEmpty(sJson))
            {
                return sJson;
            }
            string sTicket = m_oSharedClient.SessionTicketBase64;
            return string.IsNullOrEmpty(sTicket) ? sJson : sJson.Replace(sTicket, "***");
        }

        private void PostRequest(String sJson,CASResponseCallback callback)
        {
            PrintLevelOneTrace(sJson);
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "[VoiceMailStorage]PostRequest: " + MaskSessionTicket(sJson));
            if (m_oClient != null) { m_oClient.PostRequest(sJson, callback); }
            if (m_oSharedClient != null) { m_oSharedClient.PostRequest(sJson, callback); }
        }

        private void PostRequest(String sJson,CASResponseCallback callback,Object oParams)
        {
            PrintLevelOneTrace(sJson);
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.PostRequest: "+MaskSessionTicket(sJson));
            if (m_oClient != null) { m_oClient.PostRequest(sJson, callback, oParams); }
            if (m_oSharedClient != null) { m_oSharedClient.PostRequest(sJson, callback, oParams); }
        }
        #endregion

        #region Private properties
        // The session's ticket, from whichever client the storage uses.
        private string SessionTicketBase64
        {
            get { return (m_oClient != null) ? m_oClient.TicketBase64 : m_oSharedClient.SessionTicketBase64; }
        }

        /// <summary>
        /// Returns the online status of a mailbox
        /// </summary>
        /// <param name="strMailBoxId">Mailbox Id to to look for</param>
        /// <returns>true if the mailbox is online</returns>
        public Boolean IsMailBoxOnline(String strMailBoxId)
        {
            lock (m_oSyncObject)
            {
                if (m_MailBoxes.ContainsKey(strMailBoxId))
                {
                    return m_MailBoxes[strMailBoxId].MailBoxOnline;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the fullness of the logged in user's mailbox
        /// </summary>
        public MailboxFullness MailboxFullness
        {
            get
            {
                lock (m_oSyncObject)
                {
                    if (m_MailBoxes.ContainsKey(m_sSelfboxId))
                    {
                        return m_MailBoxes[m_sSelfboxId].MailboxFullness;
                    }
                    return MailboxFullness.Unknown;
                }
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Returns all user actions the server is allowing at the current time. Binary flag.
        /// Check this property to determine whether to allow certain user actions, e.g. Record.
        /// </summary>
        public VoiceMailUserActions VoiceMailUserActions
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return m_eUserActions;
                }
            }
        }

        /// <summary>
        /// Call IsActionAllowed to asssess if a specific user action is allowed.
        /// </summary>
        /// <param name="eActions">Specific action being queried</param>
        /// <returns>True if allowed.</returns>
        public Boolean IsActionAllowed(VoiceMailUserActions eActions)
        {
            return ((m_eUserActions & eActions) == eActions); // order of flags is important. 
        }
        #endregion

        #region Public methods - CASEventSink members
        /// <summary>
        /// Called when a CAS event corresponding to a subscription made by ths object is received.
        /// When an event is received it is fully parsed and memebers are updated to reflect the
        /// new state. In addition, an event is propogated by VoiceMailUtilities. Because of the
        /// object oriented design of VoiceMailUtilities, it is not necessary to derive other
        /// objects from VoiceMailUtilities. They can simply sink the events they are interested in.
        /// </summary>
        /// <param name="evt">Event received from CAS</param>
        public override void OnProcessEvent(ICASEvent evt)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailUtilities:OnProcessEvent " + evt.Message);
            switch (evt.Message)
            {
                case "error-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnError(evt);
                    break;
                case "mbox-online-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnMailboxOnline(evt);
                    break;
                case "msg-added-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnMessageAdded(evt);
                    break;
                case "msg-deleted-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnMessageDeleted(evt);
                    break;
                case "msg-modified-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnMessageModified(evt);
                    break;
                case "play-pause-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnPlayingPaused(evt);
                    break;
                case "play-resume-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnPlayingResumed(evt);
                    break;
                case "play-start-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnPlayingStarted(evt);
                    break;
                case "play-stop-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnPlayingStopped(evt);
                    break;
                case "record-start-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnRecordingStarted(evt);
                    break;
                case "record-stop-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnRecordingStopped(evt);
                    break;
                case "vm-call-drop-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    break;
                case "mbox-status-change-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnMailboxStatusChange(evt);
                    break;
                case "user-actions-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    OnUserActionsChange(evt);
                    break;
                case "download-location-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent:" + evt.JsonStr);
                    OnDownloadLocation(evt);
                    break;
                case "upload-file-saved-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent:" + evt.JsonStr);
                    OnUploadFileSaved(evt);
                    break;
                case "accessible-mailboxes-changed-evt":
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnProcessEvent: " + evt.JsonStr);
                    UpdateSubscription(evt.JsonStr);
                    break;
                default:
                    break;
            }
        }

        public event ServerStatusHandler ServerStatus;
        # endregion //CASEventSink Members

        #region Public methods - ISupportsBulkInitializeMembers
        /// <summary>
        /// Called when subscribing to CAS events. A bulk initialization request is made up of one call
        /// to Get Online and, unless only the own mailbox is used, one call to Get Accessible Mailboxes.
        ///
        /// The strings returned are sent when the client first logs in and when the tickle keep-alive times out, 
        /// at which time a new CAS session is established and we need to re-subscribe.
        /// </summary>
        /// <returns>Bulk initialization requests to be sent at login and timeout/reconnect.</returns>
        public string[] GetBulkInitializationRequests()
        {
            //When we re-connect to the CAS server, set all the mailboxes to be offline
            //Once we find out they are online again, we will update that value
            foreach (String sMailBox in m_MailBoxes.Keys)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetBulkInitializationRequests: set m_MailBoxes[" + sMailBox + "].Online=false");
                m_MailBoxes[sMailBox].MailBoxOnline = false;
            }

            List<string> requests = new List<string>();
            requests.Add(VoiceMailRequests.GetJsonGetOnline(m_sSelfboxId));
            if (!m_bSelfOnly)
            {
                requests.Add(VoiceMailRequests.GetJsonGetAccessibleMailboxes());
            }
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetBulkInitializationRequests:List Start <<<<<<<<<");
            foreach (string s in requests)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, s);
            }
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.GetBulkInitializationRequests:List End >>>>>>>>>>");
            return requests.ToArray();
        }

        /// <summary>
        /// Called when subscribing to CAS events. The strings returned are sent when the client
        /// first logs in and when the tickle keep-alive times out, at which time a new CAS session is
        /// established and we need to re-subscribe.
        /// </summary>
        /// <returns>Set of subscriptions that are to active when the client logs in and when the user reconnects.</returns>
        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            if (m_oClient != null)
            {
                m_sSelfboxId = m_oClient.SessionUserDN;
            }

            if (m_oSharedClient != null)
            {
                m_sSelfboxId = m_oSharedClient.SessionUserDN;
            }

            List<CASSubscription> subscriptions = new List<CASSubscription>();
            subscriptions.Add(new CASSubscription("vm", new string[] { m_sSelfboxId }));
            if (!m_bSelfOnly)
            {
                subscriptions.Add(new CASSubscription("vm", "accessible-mailboxes"));
            }
            return subscriptions.ToArray();
        }

        /// <summary>
        /// Called when an individual response to a bulk initialization request has been returned.
        /// </summary>
        /// <param name="response">CAS response to an individual bulk request</param>
        public void BulkInitializationResponseCallback(ICASResponse response, Object oParams)
        {
            if (response == null)
            {
                ShoreTrace.TraceLn("VoiceMailStorage.BulkInitializationResponseCallback: response is null");
                return;
            }
            if (response.Topic != "vm")
            {
                ShoreTrace.TraceLn(String.Format("VoiceMailStorage.BulkInitializationResponseCallback: response topic is {0}", response.Topic));
                return;
            }
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.BulkInitializationResponseCallback: " + response.JsonStr);
            switch (response.Message)
            {
                case "get-online":
                    // response can contain multiple objects
                    JsonObject jo = ImportJsonObject(response.JsonStr);
                    if (jo == null)
                    {
                        return;
                    }
                    Boolean mailboxOnline = JsonUtilities.JBool(jo, "online");
                    ProcessOnlineStatus(m_sSelfboxId, mailboxOnline);
                    break;
                case "get-accessible-mailboxes":
                    // response contains a key/value pair of accessible mailboxes, a single key with multiple values
                    UpdateSubscription(response.JsonStr);
                    break;
            }
        }
        /// <summary>
        /// Called when a response to a message set has been returned
        /// </summary>
        /// <param name="responses">CAS response to messages</param>
        public void BulkInitializationResponseCallback(ICASResponse[] responses, Object oParams)
        {
            foreach (ICASResponse response in responses)
            {
                BulkInitializationResponseCallback(response, oParams);
            }
        }

        private void GetMailBoxStatus(String strMailBox)
        {
             PostRequest(VoiceMailRequests.GetJsonGetOnline(strMailBox),
                    delegate(ICASResponse response, Object o)
                    {
                        String sMailboxNumber = o as String;
                        ShoreTrace.TraceLn("VoiceMailStorage.GetMailBoxStatus: mbox="+sMailboxNumber+" response=" + response.JsonStr.ToString());
                        if (response.Success && !string.IsNullOrEmpty(sMailboxNumber))
                        {
                            // response can contain multiple objects
                            JsonObject jo = ImportJsonObject(response.JsonStr);
                            if (jo == null)
                            {
                                return;
                            }
                            Boolean mailboxOnline = JsonUtilities.JBool(jo, "online");
                            ProcessOnlineStatus(sMailboxNumber, mailboxOnline);
                        }
                    }, strMailBox);
        }

        /// <summary>
        /// Processes responses and Events for accessibl mailboxes
        /// </summary>
        /// <param name="strJson"> response string in the format:
        /// {"accessible-mailboxes":["14025551234"]}
        /// </param>
        private void UpdateSubscription(String strJson)
        {
            JsonObject jo = ImportJsonObject(strJson);
            if (jo != null)
            {
                JsonArray jsonAccessibleMailboxes
                    = jo["accessible-mailboxes"] as JsonArray;
                if (jsonAccessibleMailboxes != null)
                {
                    List<string> mailBoxesThatNeedInfo = new List<string>();
                    foreach (String systemsMailbox in m_MailBoxes.Keys)
                    {
                        if (!jsonAccessibleMailboxes.Contains(systemsMailbox))
                        {
                            mailBoxesThatNeedInfo.Add(systemsMailbox);
                        }
                    }
                    if(mailBoxesThatNeedInfo.Count > 0)
                    {
                        lock(m_oSyncObject)
                        {
                            foreach(string mbox in mailBoxesThatNeedInfo)
                            {
                                ShoreTrace.TraceLn("[VoiceMailStorage]UpdateSubscription: remove mbox=" + mbox + " from m_MailBoxes");
                                m_MailBoxes.Remove(mbox);
                            }
                        }
                    }
                    mailBoxesThatNeedInfo = new List<string>();
                    List<CASSubscription> toSubscribe = new List<CASSubscription>();
                    toSubscribe.Add(new CASSubscription("vm", "accessible-mailboxes"));
                    bool bHasChanged = false;
                    foreach (string mbox in jsonAccessibleMailboxes)
                    {
                        toSubscribe.Add(new CASSubscription("vm", new string[] { mbox }));
                        ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.UpdateSubscription: Subscribing for mailbox" + mbox);
                        if (!m_MailBoxes.ContainsKey(mbox))
                        {
                            bHasChanged = true;
                        }
                        else
                        {
                            if (m_MailBoxes[mbox].MailBoxOnline)
                            {
                                bHasChanged = false;
                            }
                            else
                            {
                                bHasChanged = true;
                            }
                        }
                        if (bHasChanged)
                        {
                            mailBoxesThatNeedInfo.Add(mbox);
                        }
                    }
                    if (toSubscribe.Count > 1)
                    {
                        m_oClient.SetSubscription(this, toSubscribe,
                            delegate(ICASResponse response, Object o)
                            {
                                ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.UpdateSubscription: Update response" + response.JsonStr);
                                if (response.Success)
                                {
                                    foreach (String sMbox in mailBoxesThatNeedInfo)
                                    {
                                        GetMailBoxStatus(sMbox);
                                    }
                                }
                            });
                    }
                    else
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.UpdateSubscription: there are no new mailboxes to add");
                    }
                }
            }
        }
        #endregion

        #region Public methods - IDisposable members
        /// <summary>
        /// Dispose the VoiceMailUtilities object. Unsubscribes from all events and removes itself from CAS event sink.
        /// </summary>
        public void Dispose()
        {
            if (m_oClient != null)
            {
                m_oClient.RemoveEventSink(this);
                m_oClient.CASConnectionEvent -= CASConnectionEvent;
            }
            if (m_oSharedClient != null)
            {
                m_oSharedClient.CASConnectionEvent -= CASConnectionEvent;
            }
        }
        #endregion

        #region Public Methods - Accessors
        public VoiceMessage FindMessageWithLinkedCall(string sMailbox, string sCallGuid, DateTime? dateTime, VoiceMailFolder eFolder, bool bUnheardOnly)
        {
            lock(m_oSyncObject)
            {
                if (m_MailBoxes.ContainsKey(sMailbox))
                {
                    return m_MailBoxes[sMailbox].FindMessageWithLinkedCall(sCallGuid, dateTime, eFolder, bUnheardOnly);
                }
            }
            return null;
        }
        
        /// <summary>
        /// Finds a message in a specified mailbox with the message guid.
        /// </summary>
        /// <param name="sMailBox">Mailbox to look in</param>
        /// <param name="sMsgGuid">MessageGuid to search for.</param>
        /// <returns>The message if found else null</returns>
        public VoiceMessage FindMessage(string sMailBox,string sMsgGuid)
        {
            lock (m_oSyncObject)
            {
                if (m_MailBoxes.ContainsKey(sMailBox))
                {
                    return m_MailBoxes[sMailBox].FindMessage(sMsgGuid);
                }
            }
            return null;
        }
        #endregion

        #region Private methods - Parsing and processing events

        /// <summary>
        /// Parses a get-msgs response or msg-added event string.
        /// </summary>
        /// <param name="json">get-msgs response or msg-added event string</param>
        /// <returns>Messages grouped by mailbox</returns>
        private Dictionary<string, List<IVoiceMessageData>> ParseMessages(String json)
        {
            Dictionary<string, List<IVoiceMessageData>> dictMessages = new Dictionary<string, List<IVoiceMessageData>>();

            JsonObject jo = JsonUtilities.ParseJsonObject(json);
            if (jo == null)
            {
                ShoreTrace.TraceLn("VoiceMailStorage.ParseMessages: could not import a valid JsonObject from response string.");
                return dictMessages;
            }

            JsonDictionary jd = new JsonDictionary(jo["vm-messages"] as JsonArray);
            foreach (JsonDictionaryItem item in jd)
            {
                List<VoiceMessage.Party> recipients = new List<VoiceMessage.Party>();
                List<VoiceMessage.Party> senders = new List<VoiceMessage.Party>();

                JsonDictionary recipientDict = new JsonDictionary(item.GetArray("recipients-list"));
                foreach (JsonDictionaryItem recipient in recipientDict)
                {
                    recipients.Add(new VoiceMessage.Party(recipient.GetString("name"),
                        recipient.GetString("number"),
                        recipient.GetString("number-canonical"),
                        recipient.GetBool("has-mbox")));
                }

                JsonDictionary senderDict = new JsonDictionary(item.GetArray("senders-list"));
                foreach (JsonDictionaryItem sender in senderDict)
                {
                    VoiceMessage.Party party = new VoiceMessage.Party(sender.GetString("name"), 
                        sender.GetString("number"), sender.GetString("number-canonical"), sender.GetBool("has-mbox"));
                    senders.Add(party);
                    foreach (JsonDictionaryItem contactPoint in new JsonDictionary(sender.GetArray("contact-points")))
                    {
                        FieldPriorityEnum fieldPriority = (FieldPriorityEnum)contactPoint.GetInt("field");
                        ContactPointType contactPointType = (ContactPointType)contactPoint.GetInt("type");
                        string label = EvroTro.PCM.Contacts.ContactSearch.ContactPointLabel(contactPointType, fieldPriority);
                        string address = contactPoint.GetString("addr");
                        party.AddContactPoint(contactPointType, address, label, fieldPriority, contactPoint.GetInt("id"));
                    }
                }
                // if the mailbox number is absent, default to our own mailboxes since that's what it's from
                string mailboxId = item.GetString("mbox-id");
                if (string.IsNullOrEmpty(mailboxId))
                {
                    mailboxId = m_sSelfboxId;
                }

                if (!dictMessages.ContainsKey(mailboxId))
                {
                    dictMessages[mailboxId] = new List<IVoiceMessageData>();
                }

                dictMessages[mailboxId].Add(new VoiceMessage(item.GetString("msg-id"),
                    mailboxId,
                    item.GetInt("dur-msec"),
                    (VoiceMailFolder)item.GetInt("vm-folder"),
                    item.GetString("subject"),
                    item.GetLong("rcvd-timestamp"),
                    recipients,
                    senders,
                    item.GetString("call-id"),
                     (MessageSendFlags)item.GetInt("send-props"),
                     (MessageFlags)item.GetInt("msg-flags"),
                     item.GetString("sender-name"),
                     item.GetString("sender-number"),
                     item.GetString("sender-canonical"),
                     item.GetBool("sender-has-mbox")));
            }
            return dictMessages;
        }

        private void CheckForError(ICASEvent evt)
        {
        }

        /// <summary>
        /// Helper method. Imports a JSON string creating a JsonObject. Check for null return.
        /// </summary>
        /// <param name="sJson">JSON object to import</param>
        /// <returns>A JsonObject value or null if input string is malformed.</returns>
        private JsonObject ImportJsonObject(String sJson)
        {
            JsonObject result = JsonUtilities.ParseJsonObject(sJson);
            if (result == null)
            {
                ShoreTrace.TraceLn(String.Format("VoiceMailStorage.ImportJsonObject: Malformed JSON, cannot import JsonStr into JsonObject: |{0}|", sJson));
            }
            return result;
        }
        #endregion

        #region Private methods - Handling Responses and Events

        #region Handling method list responses --> get-msgs
        ///<summary>
        /// Note: The callback registered when making the get-msgs calls is OnGetMessages. When a response matching
        ///       this call is received, this method is invoked to parse the response. Note that the result of this call is presented
        ///       to the UI layer in an event.
        ///       In addition to the callback methods, any events associated with the call will also be received depending on the subscriptions in place.
        /// </summary>
        /// <param name="response">CAS response received from the CAS server</param>
        /// <param name="context">User object specified when registering this callback method. Here it contains the mailbox passed to the get-msgs call.</param>
        private void OnGetMessages(ICASResponse response, Object context)
        {
            if (String.IsNullOrEmpty(response.Message) == false)
            {
                if (response.Message == "get-msgs")
                {
                    List<VoiceMailEvents.MessageAddedEventArgs> eventList = new List<VoiceMailEvents.MessageAddedEventArgs>();
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnGetMessages:" + response.JsonStr);
                    lock (m_oSyncObject)
                    {
                        string sMailBox = context as string;
                        if (m_listMailboxesWaitingForGetMsgsResponse.Contains(sMailBox))
                        {
                            m_listMailboxesWaitingForGetMsgsResponse.Remove(sMailBox);
                        }
                        Dictionary<string, List<IVoiceMessageData>> dictMessages = response.Success ? ParseMessages(response.JsonStr) : new Dictionary<string, List<IVoiceMessageData>>();
                        if (!response.Success || !m_MailBoxes.ContainsKey(sMailBox))
                        {
                            ShoreTrace.TraceLn("VoiceMailStorage.OnGetMessages: get-msgs unsuccessful or unknown mbox=" + sMailBox);
                        }
                        else if (dictMessages.Count > 0)
                        {
                            foreach (string s in dictMessages.Keys)
                            {
                                if (m_MailBoxes.ContainsKey(sMailBox))
                                {
                                    m_MailBoxes[sMailBox].ClearItems();
                                    m_MailBoxes[sMailBox].AddRange(dictMessages[s]);
                                    eventList.Add(new VoiceMailEvents.MessageAddedEventArgs(sMailBox,dictMessages[s].ToArray(),true));
                                }
                            }
                        }
                        else //this means the mailbox exists but has no unheard messages
                        {
                            m_MailBoxes[sMailBox].ClearItems();
                            eventList.Add(new VoiceMailEvents.MessageAddedEventArgs(sMailBox, new List<IVoiceMessageData>().ToArray(), true));
                        }
                        if (m_MessagesAddedWhileWaitingForGetMsgsResponse.ContainsKey(sMailBox) && m_MailBoxes.ContainsKey(sMailBox))
                        {
                            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnGetMessages: messages were added before response for mbox=" + sMailBox);
                            List<IVoiceMessageData> listMsgsToAdd = new List<IVoiceMessageData>();
                            List<IVoiceMessageData> listMsgsAdded = m_MessagesAddedWhileWaitingForGetMsgsResponse[sMailBox].getMsgs();
                            foreach (VoiceMessage vmMessage in listMsgsAdded)
                            {
                                if (m_MailBoxes[sMailBox].FindMessage(vmMessage.Guid) == null)
                                {
                                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnGetMessages: add to listMsgsToAdd msg guid=" + vmMessage.Guid);
                                    listMsgsToAdd.Add(vmMessage);
                                }
                            }
                            if (listMsgsToAdd.Count > 0)
                            {
                                ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnGetMessages: add " + listMsgsToAdd.Count + " listMsgsToAdd messages to m_MailBoxes["+sMailBox+"]");
                                m_MailBoxes[sMailBox].AddRange(listMsgsToAdd);
                                eventList.Add(new VoiceMailEvents.MessageAddedEventArgs(sMailBox, listMsgsToAdd.ToArray()));
                            }
                            m_MessagesAddedWhileWaitingForGetMsgsResponse[sMailBox].ClearItems();
                        }
                    }     
                    if (MessageAdded != null)
                    {
                        foreach (VoiceMailEvents.MessageAddedEventArgs messageAddedEvent in eventList)
                        {
                            MessageAdded(this, messageAddedEvent);
                        }
                    }
                    UpdateTotalWGUnheardMsg();
                }
                else
                {
                    ShoreTrace.TraceLn("VoiceMailStorage.OnGetMessages: WARNING-unexpected msg=" + response.Message);
                }
            }
            else
            {
                ShoreTrace.TraceLn("VoiceMailStorage.OnGetMessages: WARNING-empty msg");
            }
        }
        #endregion

        /// <summary>
        /// Callback to handle callback to a get-user-actions request.
        /// </summary>
        /// <param name="response">Response item</param>
        /// <param name="context">User object specified when making the call</param>
        private void OnGetUserActions(ICASResponse response, Object context)
        {
            if (String.IsNullOrEmpty(response.Message) == false)
            {
                if (response.Message == "get-user-actions")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnGetUserActions:" + response.JsonStr);
                    JsonObject jo = JsonUtilities.ParseJsonObject(response.JsonStr);
                    if (jo != null)
                    {
                        ProcessUserActionsResponseOrEvent(jo);
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("VoiceMailStorage.OnGetUserActions: WARNING-unexpected msg=" + response.Message);
                }
            }
            else
            {
                ShoreTrace.TraceLn("VoiceMailStorage.OnGetUserActions: WARNING-empty msg");
            }
        }

        private void OnPrepareDownloadResponse(ICASResponse response, Object context)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(response.JsonStr);
            if (jo != null)
            {
                int iResponse = JsonUtilities.JInt(jo, "response");
                if (iResponse != 0 && ErrorOccured != null)
                {
                    int iSequenceId = JsonUtilities.JInt(jo, "req-sequence-id");
                    ErrorOccured(this, new VoiceMailEvents.ErrorEventArgs(iSequenceId, iResponse, null));
                }
            }
        }

        private void ProcessUserActionsResponseOrEvent(JsonObject jo)
        {
            VoiceMailUserActions eActions = (VoiceMailUserActions)JsonUtilities.JInt(jo, "user-actions");
            Boolean bActionsChanged = false;
            lock (m_oSyncObject)
            {
                if (m_eUserActions != eActions)
                {
                    m_eUserActions = eActions;
                    bActionsChanged = true;
                }
            }
            if ((bActionsChanged) && (VoiceMailUserActionsChanged != null))
            {
                VoiceMailUserActionsChanged(this, new VoiceMailEvents.VoiceMailUserActionsChangedEventArgs(eActions));
            }
        }

        /// <summary>
        /// Callback to handle callback to a get-mbox-status request.
        /// </summary>
        /// <param name="response">Response item</param>
        /// <param name="context">User object specified when making the call</param>
        private void OnGetMailboxStatus(ICASResponse response, Object context)
        {
            if (String.IsNullOrEmpty(response.Message) == false)
            {
                if (response.Message == "get-mbox-status")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnGetMailboxStatus:" + response.JsonStr);
                    string sMailBoxId = context as string;
                    JsonObject jo = JsonUtilities.ParseJsonObject(response.JsonStr);
                    if (jo != null)
                    {
                        ProcessMailboxStatusResponseOrEvent(jo, sMailBoxId);
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("VoiceMailStorage.OnGetMailboxStatus: WARNING-unexpected msg=" + response.Message);
                }
            }
            else
            {
                ShoreTrace.TraceLn("VoiceMailStorage.OnGetMailboxStatus: WARNING-empty msg");
            }
        }

        private void ProcessMailboxStatusResponseOrEvent(JsonObject jo, string sMailBoxId)
        {
            MailboxFullness eMailBoxStatus = MailboxFullness.Unknown;
            string sTmpMailBoxId = JsonUtilities.JString(jo, "mbox-id");
            if(String.IsNullOrEmpty(sTmpMailBoxId))
            {
                sTmpMailBoxId = sMailBoxId;
            }
            if (JsonUtilities.JBool(jo, "mbox-zero-size")) eMailBoxStatus = MailboxFullness.ZeroLengthMailbox;
            else if (JsonUtilities.JBool(jo, "mbox-full")) eMailBoxStatus = MailboxFullness.Full;
            else if (JsonUtilities.JBool(jo, "mbox-almost-full")) eMailBoxStatus = MailboxFullness.AlmostFull;
            else eMailBoxStatus = MailboxFullness.OK;

            Boolean bChanged = false;
            lock (m_oSyncObject)
            {
                if (m_MailBoxes.ContainsKey(sTmpMailBoxId)
                        && (m_MailBoxes[sTmpMailBoxId].MailboxFullness != eMailBoxStatus))
                {
                    m_MailBoxes[sTmpMailBoxId].MailboxFullness = eMailBoxStatus;
                    bChanged = true;
                }
            }
                
            if ((bChanged) && (MailboxStatusChanged != null))
            {
                MailboxStatusChanged(this, new VoiceMailEvents.MailboxStatusChangedEventArgs(sTmpMailBoxId, eMailBoxStatus));
            }
        }

        /// <summary>
        /// Callback to handle callback to a get-length request.
        /// We don't need to process the actual response - we'll catch the
        /// playback events.
        /// </summary>
        /// <param name="response">Response item</param>
        /// <param name="context">User object specified when making the call</param>
        private void OnGetLength(EvroTro.CAS.Connection.ICASResponse response, object context)
        {
        }


        #region Handling event callbacks - OnError
        /// <summary>
        /// This callback is used for all failed operations that resulted in an error-evt
        /// </summary>
        /// <param name="evt">CAS error event received from the CAS server</param>
        private void OnError(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            int iSequenceId = JsonUtilities.JInt(jo, "req-sequence-id");
            int iError = JsonUtilities.JInt(jo, "error");
            int? iValue1 = null;
            Object o1 = jo["value1"];
            // some error responses contain extra data or no data
            if (o1 is JsonNumber)
            {
                iValue1 = (o1 as JsonNumber).ToInt32();
            }

            // other error responses identify which action failed. We can be more specific in handling and reporting errors. 
            string sAction = null;
            o1 = jo["action"];
            if (o1 is string)
            {
                sAction = o1.ToString();
            }
            if (ErrorOccured != null)
            {
                if (String.IsNullOrEmpty(sAction))
                {
                    ErrorOccured(this, new VoiceMailEvents.ErrorEventArgs(iSequenceId, iError, iValue1));
                }
                else switch (sAction)
                {
                    case "download":
                        {
                            string sMailBoxId = JsonUtilities.JString(jo, "mbox-id");
                            if (jo["msg-id"] is string) // got error for message
                            {
                                string sMsgId = jo["msg-id"].ToString();
                                ErrorOccured(this, new VoiceMailEvents.ErrorEventMessageArgs(iSequenceId, iError, sAction, sMailBoxId, sMsgId));
                            }
                            else if (jo["grtg-type"] is JsonNumber) // got error for greeting
                            {
                                GreetingKind kind = (GreetingKind)((JsonNumber)jo["grtg-type"]).ToInt32();
                                ErrorOccured(this, new VoiceMailEvents.ErrorEventGreetingArgs(iSequenceId, iError, sAction, sMailBoxId, kind));
                            }
                            else if (jo["pdl-num"] is JsonNumber) // got error for PDL prompt
                            {
                                int iPDLNum = ((JsonNumber)jo["pdl-num"]).ToInt32();
                                ErrorOccured(this, new VoiceMailEvents.ErrorEventPDLArgs(iSequenceId, iError, sAction, sMailBoxId, iPDLNum));
                            }
                            else if (jo["rec-id"] is string) // got error for saved recording
                            {
                                string sRecId = jo["rec-id"].ToString();
                                ErrorOccured(this, new VoiceMailEvents.ErrorEventRecordingArgs(iSequenceId, iError, sAction, sMailBoxId, sRecId));
                            }
                            else
                            {
                                ShoreTrace.TraceLn("VoiceMailStorage.OnError: ERR-missing identifier in DownloadLocation error=" + iError.ToString());
                            }
                        }
                        break;
                    case "upload":
                        {
                            string sMailBoxId = JsonUtilities.JString(jo, "mbox-id");
                            if (jo["location"] is string) // got error for upload location
                            {
                                string sLocation = jo["location"].ToString();
                                ErrorOccured(this, new VoiceMailEvents.ErrorEventLocationArgs(iSequenceId, iError, sAction, sMailBoxId, sLocation));
                            }
                            else
                            {
                                ShoreTrace.TraceLn("VoiceMailStorage.OnError: ERR-missing location for UploadFileSaved error=" + iError.ToString());
                            }
                        }
                        break;
                    default:
                        ShoreTrace.TraceLn("VoiceMailStorage.OnError: ERR-missing action for error=" + iError.ToString());
                        break;
                }
            }
            else
            {
                ShoreTrace.TraceLn("VoiceMailStorage.OnError: err="+evt.Error.ToString()+" received but not propagated");
            }
        }
        #endregion

        #region Handling event callbacks -- MailboxOnlineEvent
        /// <summary>
        /// This event is received when a mailbox comes online (probably because calls arrive for it)
        /// </summary>
        /// <param name="evt">CAS event request when a mailbox come online</param>
        /// <remarks>
        /// Many applications will ignore this event.
        /// </remarks>
        private void OnMailboxOnline(ICASEvent evt)
        {
            CheckForError(evt);
            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            string sMailBoxNumber = JsonUtilities.JString(jo, "mbox-id");
            Boolean mailboxOnline = JsonUtilities.JBool(jo, "online");
            ProcessOnlineStatus(sMailBoxNumber, mailboxOnline);
        }

        private void ProcessOnlineStatus(String mboxID, Boolean mailboxOnline)
        {
            Boolean bMboxChanged = false;
            lock (m_oSyncObject)
            {
                if (!m_MailBoxes.ContainsKey(mboxID))
                {
                    bMboxChanged = true;
                    ShoreTrace.TraceLn("VoiceMailStorage.ProcessOnlineStatus: m_MailBoxes add mbox=" + mboxID);
                    m_MailBoxes.Add(mboxID, new VoiceMailbox(mboxID));
                }
                else if (mailboxOnline == true)
                {
                    if (m_MailBoxes[mboxID].MailBoxOnline != mailboxOnline)
                    {
                        bMboxChanged = true;
                    }
                }
                m_MailBoxes[mboxID].MailBoxOnline = mailboxOnline;
            }

            if (mailboxOnline == true)
            {
                if (bMboxChanged)
                {
                    if (mboxID == m_sSelfboxId)
                    {
                        // request user actions permitted
                        PostRequest(VoiceMailRequests.GetJsonGetUserActions(), OnGetUserActions);
                    }
                    // request mailbox status
                    PostRequest(VoiceMailRequests.GetJsonGetMailboxStatus(mboxID), OnGetMailboxStatus, mboxID);

                    if (!m_listMailboxesWaitingForGetMsgsResponse.Contains(mboxID))
                    {
                        m_listMailboxesWaitingForGetMsgsResponse.Add(mboxID);
                    }
                    PostRequest(VoiceMailRequests.GetJsonGetMessages(mboxID), OnGetMessages, mboxID);
                }
                else
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.ProcessOnlineStatus: mbox=" + mboxID + " is already online, we don't need to perform online tasks");
                }
            }
            else
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.ProcessOnlineStatus: mbox=" + mboxID + " is offline, we need to wait for the mailbox-online event.");
            }
        }
        #endregion

        #region Handling event callbacks -- OnMessageAdded

        private void OnMessageAdded(ICASEvent evt)
        {
            CheckForError(evt);
            List<VoiceMailEvents.MessageAddedEventArgs> eventList = new List<VoiceMailEvents.MessageAddedEventArgs>();
            lock (m_oSyncObject)
            {
                Dictionary<string, List<IVoiceMessageData>> dictMessages = ParseMessages(evt.JsonStr);
                if (dictMessages.Count > 0)
                {
                    foreach (string s in dictMessages.Keys)
                    {
                        if (m_MailBoxes.ContainsKey(s))
                        {
                            if (m_listMailboxesWaitingForGetMsgsResponse.Contains(s))
                            {
                                if (!m_MessagesAddedWhileWaitingForGetMsgsResponse.ContainsKey(s))
                                {
                                    m_MessagesAddedWhileWaitingForGetMsgsResponse.Add(s, new VoiceMailbox(s));
                                }
                                ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "VoiceMailStorage.OnMessageAdded: adding " + dictMessages[s].Count + " messages to m_MessagesAddedWhileWaitingForGetMsgsResponse for mbox="+s);
                                m_MessagesAddedWhileWaitingForGetMsgsResponse[s].AddRange(dictMessages[s]);
                            }
                            else
                            {
                                m_MailBoxes[s].AddRange(dictMessages[s]);
                                eventList.Add(new VoiceMailEvents.MessageAddedEventArgs(s, dictMessages[s].ToArray()));
                            }
                        }
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("VoiceMailStorage.OnMessageAdded: no messages parsed from evt=" + evt.JsonStr);
                }
            }
            if (MessageAdded != null)
            {
                foreach (VoiceMailEvents.MessageAddedEventArgs messageAddedEvent in eventList)
                {
                    MessageAdded(this, messageAddedEvent);
                }
            }
            UpdateTotalWGUnheardMsg();
        }
        #endregion

        #region Handling event callbacks -- OnMessageModified
        /// <summary>
        /// This event is received when a message item is updated
        /// </summary>
        /// <param name="evt">The CAS event containing the new message item</param>
        private void OnMessageModified(ICASEvent evt)
        {
            CheckForError(evt);
            List<VoiceMailEvents.MessageAddedEventArgs> eventList = new List<VoiceMailEvents.MessageAddedEventArgs>();
            lock (m_oSyncObject)
            {
                Dictionary<string, List<IVoiceMessageData>> dictMessages = ParseMessages(evt.JsonStr);
                if (dictMessages.Count > 0)
                {
                    foreach (string s in dictMessages.Keys)
                    {
                        if (m_MailBoxes.ContainsKey(s))
                        {
                            m_MailBoxes[s].UpdateItems(dictMessages[s]);
                            eventList.Add(new VoiceMailEvents.MessageAddedEventArgs(s, dictMessages[s].ToArray()));
                        }
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("VoiceMailStorage.OnMessageModified: no messages parsed from evt=" + evt.JsonStr);
                }
            }
            if (MessageModified != null)
            {
                foreach (VoiceMailEvents.MessageAddedEventArgs messageModifiedEvent in eventList)
                {
                    MessageModified(this, messageModifiedEvent);
                }
            }
            UpdateTotalWGUnheardMsg();
        }
        #endregion

        #region Handling event callbacks -- OnMessageDeleted
        /// <summary>
        /// This event is received when a message item is deleted.
        /// </summary>
        /// <param name="evt">CAS event received when a message is deleted.</param>
        private void OnMessageDeleted(ICASEvent evt)
        {
            CheckForError(evt);
            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            string sMailBoxId = JsonUtilities.JString(jo, "mbox-id");
            string sMsgId = JsonUtilities.JString(jo, "msg-id");
            if(string.IsNullOrEmpty(sMailBoxId) || string.IsNullOrEmpty(sMsgId))
            {
                ShoreTrace.TraceLn("VoiceMailStorage.OnMessageDeleted: Could not read a valid mailbox ID or message ID from the JSON object.");
                return;
            }

            lock(m_oSyncObject)
            {
                if(m_MailBoxes.ContainsKey(sMailBoxId))
                {
                    m_MailBoxes[sMailBoxId].DeleteItem(sMsgId);
                }
            }

            if (MessageDeleted != null)
            {
                MessageDeleted(this, new VoiceMailEvents.MessageDeletedEventArgs(sMailBoxId, sMsgId));
            }
            UpdateTotalWGUnheardMsg();
        }
        #endregion

        #region Handling event callbacks -- OnPlayingStarted
        /// <summary>
        /// This event is received when a message begins playing. The event normally arrives
        /// after streaming has begun so do not delay playback.
        /// </summary>
        /// <param name="evt">CAS Event received when a message or buffer starts playing</param>
        private void OnPlayingStarted(ICASEvent evt)
        {
            CheckForError(evt);
            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            string sMsgId = JsonUtilities.JString(jo, "msg-id");
            string sRecId = JsonUtilities.JString(jo, "rec-id");

            Object o = jo["grtg-type"];
            GreetingKind? eGrtgKind = null;
            if (o is JsonNumber)
            {
                eGrtgKind = (GreetingKind)(o as JsonNumber).ToInt32();
            }

            o = jo["pdl-num"];
            int? iPDLNum = null;
            if (o is JsonNumber)
            {
                iPDLNum = (o as JsonNumber).ToInt32();
            }
            int iPos = JsonUtilities.JInt(jo, "pos");
            if (PlayingStarted != null)
            {
                PlayingStarted(this, new VoiceMailEvents.PlayingStartedEventArgs(sMsgId, eGrtgKind, iPDLNum, sRecId, iPos));
            }
        }

        #endregion

        #region Handling event callbacks -- OnPlayingStopped
        /// <summary>
        /// This event is received when a message has stopped playing either because an explicit
        /// stop command was sent, the message ended or because the caller hung up during playback.
        /// </summary>
        /// <param name="evt">CAS Event Received when a message or buffer played ends</param>
        private void OnPlayingStopped(ICASEvent evt)
        {
            CheckForError(evt);
            if (PlayingStopped != null)
            {
                PlayingStopped(this, new EventArgs());
            }
        }

        #endregion

        #region Handling event callbacks -- OnPlayingPaused
        /// <summary>
        /// This event is received when playback is paused.
        /// </summary>
        /// <param name="evt">Event received when playback pauses</param>
        private void OnPlayingPaused(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            int iPos = JsonUtilities.JInt(jo, "pos");
            if (PlayingPaused != null)
            {
                PlayingPaused(this, new VoiceMailEvents.PlayingEventArgs(iPos));
            }
        }
        #endregion

        #region Handling event callbacks -- OnPlayingResumed
        /// <summary>
        /// This event is received when playback resumes after being paused.
        /// </summary>
        /// <param name="evt">CAS Event when playing resumes after pausing</param>
        private void OnPlayingResumed(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            int iPos = JsonUtilities.JInt(jo, "pos");
            if (PlayingResumed != null)
            {
                PlayingResumed(this, new VoiceMailEvents.PlayingEventArgs(iPos));
            }
        }
        #endregion

        #region Handling event callbacks -- OnRecordingStarted
        /// <summary>
        /// This event is received when a recording begins. 
        /// </summary>
        /// <param name="evt">CAS event received when recording starts</param>
        private void OnRecordingStarted(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            string sRecId = JsonUtilities.JString(jo, "rec-id");
            if (RecordingStarted != null)
            {
                RecordingStarted(this, new VoiceMailEvents.RecordingStartedEventArgs(sRecId));
            }
        }
        #endregion

        #region Handling event callbacks -- OnRecordingStopped
        /// <summary>
        /// This event is received when a recording stops another event will be received if the
        /// recording is subsequently saved. The duration of the recording is passed on with the event.
        /// </summary>
        /// <param name="evt">CAS event received when recording stops</param>
        private void OnRecordingStopped(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            string sRecId = JsonUtilities.JString(jo, "rec-id");
            int iDuration = JsonUtilities.JInt(jo, "dur-msec");
            if (RecordingStopped != null)
            {
                RecordingStopped(this, new VoiceMailEvents.RecordingStoppedEventArgs(sRecId, iDuration));
            }
        }
        #endregion

        #region Handling event callbacks -- OnMailboxStatusChange
        /// <summary>
        /// This event is received when there's been a change in the mailbox status.
        /// Check VoiceMailUtilities.MailboxFullness for notification.
        /// </summary>
        /// <param name="evt">CAS event received when mailbox status changes</param>
        private void OnMailboxStatusChange(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            ProcessMailboxStatusResponseOrEvent(jo,"");
        }
        #endregion

        #region Handling event callbacks -- OnUserActionsChange
        /// <summary>
        /// This event is received when there's a change in the user actions notifications
        /// Check VoiceMailUtilities.MailboyUserActions for notifications.
        /// </summary>
        /// <param name="evt">CAS event received when user actions changed</param>
        private void OnUserActionsChange(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            ProcessUserActionsResponseOrEvent(jo);
        }
        #endregion

        #region Handling event callbacks -- OnDownloadLocation
        /// <summary>
        /// This event is received when the location of a file for downloading is ready.
        /// </summary>
        /// <param name="evt">CAS event received when download location is ready</param>
        private void OnDownloadLocation(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            string sLocation = JsonUtilities.JString(jo, "location");
            string sMailboxId = JsonUtilities.JString(jo, "mbox-id");
            string sMsgId = JsonUtilities.JString(jo, "msg-id");

            Object o = jo["grtg-type"];
            GreetingKind? eGrtgKind = null;
            if (o is JsonNumber)
            {
                eGrtgKind = (GreetingKind)(o as JsonNumber).ToInt32();
            }
            o = jo["pdl-num"];
            int? iPDLNum = null;
            if (o is JsonNumber)
            {
                iPDLNum = (o as JsonNumber).ToInt32();
            }

            if (DownloadLocation != null)
            {
                DownloadLocation(this, new VoiceMailEvents.DownloadLocationEventArgs(sLocation, sMailboxId, sMsgId, eGrtgKind, iPDLNum));
            }
        }
        #endregion

        #region Handling event callbacks -- OnUploadFileSaved
        /// <summary>
        /// This event is received when a file associated with a message buffer has been uploaded and saved. The application can then play this buffer back to the caller or send this.
        /// </summary>
        /// <param name="evt">CAS event received when a recording is saved or failed</param>
        private void OnUploadFileSaved(ICASEvent evt)
        {
            CheckForError(evt);

            JsonObject jo = ImportJsonObject(evt.JsonStr);
            if (jo == null)
            {
                return;
            }
            int iError = JsonUtilities.JInt(jo, "error");
            string sLocation = "";
            string sRecId = "";
            if (iError == 0)
            {
                sLocation = JsonUtilities.JString(jo, "location");
                sRecId = JsonUtilities.JString(jo, "rec-id");
            }
            if (UploadFileSaved != null)
            {
                UploadFileSaved(this, new VoiceMailEvents.UploadFileSavedEventArgs(iError, sLocation, sRecId));
            }
        }
        #endregion
        #endregion
    }
}
