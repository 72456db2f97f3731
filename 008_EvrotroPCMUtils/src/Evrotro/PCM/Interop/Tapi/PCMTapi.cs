/*
 * Keeps a client-side model of the user's phone device and of the calls on it and on monitored
 * extensions. The model is built from JSON telephony events and responses that a CAS client
 * delivers, and user actions are turned into JSON requests posted through that same client. Event
 * and response handlers dispatch on the message name, update m_phoneData and m_dictCalls under
 * m_oLock, and mostly raise .NET events with clones after leaving the lock. Request ids are
 * followed from posting, through the synchronous response id, to the later completion event, so
 * errors reach the right call and action. InitInstance must run before Instance returns anything
 * but null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CASIntfCSharp;
using Jayrock.Json;
using Microsoft.Win32;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.BCA;
using EvroTro.CAS.Api.Telephony;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.BCA;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;

namespace EvroTro.PCM.Interop.Tapi
{
    public class PCMTapi : CASEventSink, ISupportsBulkInitialize, IDisposable
    {
        // for ECC
        private IEasyRunCallHandler m_oEasyRunCallHandler;
        /// <summary>
        /// Read only by ShouldUpdateDocShareAvailability, which compares it with the bridge server
        /// name from UserConfig.
        /// </summary>
        private string m_sEDialServerName;

        // Session switch handling
        private PowerModes                  m_powerMode;
        /// <summary>
        /// Set through SessionSwitchReasonCode. CreateDeviceCaps withholds AllowVideo while this is
        /// SessionLock.
        /// </summary>
        private SessionSwitchReason         m_sessionSwitchReasonCode;
        /// <summary>
        /// Set through ScreenSaverRunning. CreateDeviceCaps withholds AllowVideo while this is
        /// true.
        /// </summary>
        private bool                        m_bScreenSaverRunning;

        /// <summary>
        /// Only one of these two fields is non-null for any instance, because each private
        /// constructor sets only its own. Every post, subscription and login check below tests
        /// both, so the same code serves either kind of connection.
        /// </summary>
        private CASClient m_oClient;
        private CASSharedClient m_oSharedClient;

        /// <summary>
        /// Last soft-phone parameters accepted by UpdateSoftPhoneStartupParams. All of them are
        /// replaced together whenever any incoming value, or the client IP, differs from what is
        /// stored here.
        /// </summary>
        private bool                    m_bUserPort5004;
        private int                     m_nQOS;
        private int                     m_nDTMFLoadType;
        /// <summary>
        /// The 'qos' value from video params shifted right by two bits, so 184 is stored as 46. It
        /// is exposed through VideoQualityOfService.
        /// </summary>
        private int                     m_nVideoQOS;

        #region public events

        // just for mini-client to clean manual calls in cell support.
        public event StringEventHandler AttempManualCallCellCleanup;

        /// <summary>
        /// The args carry request id 0 for unsolicited changes, and the caller's negative local id
        /// when a call change answers a tracked call-generation request. Most paths pass a clone.
        /// ClearCalls, ClearMonitoredExtCalls and GetCalls pass the stored record itself.
        /// </summary>
        public event CallChangedEventHandler                CallChangedEvent;
        /// <summary>
        /// Raised for failed synchronous responses and for negative completion codes. The action
        /// text is null when no pending action was recorded for the response id.
        /// </summary>
        public event CallGenerationErrorEventHandler        CallGenerationErrorEvent;
        public event CallGuidChangedEventHandler            CallGuidChanged;
        public event EventHandler                           CancelConfTransferEvent;
        public event DebugInfoEventHandler                  DebugInfoEvent;
        /// <summary>
        /// Raised with a clone of m_phoneData after device data is parsed. It is also raised
        /// whenever the phone's CanSendDigits value flips while a call changes or ends.
        /// </summary>
        public event DeviceChangedEventHandler              DeviceChangedEvent;
        public event NotifyCompleteConfTransferEventHandler NotifyCompleteConfTransferEvent;
        public event QueryContinueCallActionEventHandler    QueryContinueCallActionEvent;

        public event AcceptVideoEventHandler                AcceptVideoEvent;
        public event RequestVideoEventHandler               RequestVideoEvent;
        public event RejectVideoEventHandler                RejectVideoEvent;
        public event TerminateVideoEventHandler             TerminateVideoEvent;
        /// <summary>
        /// Raised before placing, consulting on or answering a call while a video conference is
        /// running. The raising thread then blocks on m_videoTerminateReqSentEvent, so a subscriber
        /// must lead to SendVideoTerminate or that thread waits with no time limit.
        /// </summary>
        public event TriggerVideoShutDownEventHandler       TriggerVideoShutDownEvent;
        /// <summary>
        /// Raised with success false when an assignment request fails synchronously. It is raised
        /// with the completion result when a tel-completion event matches a pending assignment.
        /// </summary>
        public event AssignmentChangeCompletionEventHandler AssignmentChangeCompletionEvent;
        /// <summary>
        /// Raised only for guided conference/transfer events whose 'ccoid' equals this phone's
        /// CCOID.
        /// </summary>
        public event GuidedConfTransferChangeEventHandler   GuidedConfTransferChange;
        public event EventHandler                           GuidedConfTransferEnd;

        // Added for popout OL contact card support
        public event CallPropertiesContactIds               OnCallPropertiesContactIds;

        #endregion public events

        #region singleton-related

        /// <summary>
        /// Each InitInstance call replaces this without locking, so whichever call ran last wins.
        /// Instance returns null until the first call.
        /// </summary>
        private static PCMTapi ms_instance = null;

        public static PCMTapi Instance
        {
            get { return ms_instance; }
        }

        /// <summary>
        /// Builds the singleton around a dedicated client. The next overload is the shared-client
        /// alternative.
        /// </summary>
        public static void InitInstance(CASClient client)
        {
            ms_instance = new PCMTapi(client);
        }

        public static void InitInstance(CASSharedClient sharedClient)
        {
            ms_instance = new PCMTapi(sharedClient);
        }

        #endregion singleton-related

        #region private fields

        /// <summary>
        /// Guards m_phoneData, m_dictCalls, the monitor lists, the request-id map, the pending
        /// tables and m_reqContexts. Monitor locks are reentrant, so helpers called while it is
        /// held can lock it again on the same thread. These include HomeAddress,
        /// NextClientRequestID and FindCallByTAPICallID.
        /// </summary>
        private object m_oLock = new object();

        // extension caller monitor subscriptions are maintained in the property sheet UI awaiting save
        // m_dictXCallMon lists all of the monitors as seen by the property sheet plus mini-client
        // m_listXMons is the composite list to be sent as a ccs event subscription
        private SortedList<string,string> m_listXMons = new SortedList<string,string>();
        /// <summary>
        /// Keyed by the sKey passed to SetCallMonitor. A second registration under the same key
        /// replaces the first, and passing a null client removes the key.
        /// </summary>
        private Dictionary<string,ExtensionCallMonitorClient> m_dictXCallMon = new Dictionary<string,ExtensionCallMonitorClient>();

        // m_phoneData holds the information about the phone for the extension this client is currently logged on at
        private MutableDeviceData m_phoneData = new MutableDeviceData();

        /// <summary>
        /// Holds every call this client knows, on the home extension and on monitored ones. It is
        /// keyed by extension plus call guid or ECC call id. CallKey equality compares the
        /// formatted 'ext:id' string, so a guid key and an ECC key with the same digits find the
        /// same entry.
        /// </summary>
        private Dictionary<CallKey, MutableCallData> m_dictCalls = new Dictionary<CallKey, MutableCallData>();

        // THE PROBLEM HERE IS that we want to distinguish between errors in response to a unique user
        // action, and errors returned asynchronously.  The m_dictLocalReqIDsToCASResponses is used to
        // lookup the pending action for an error UNTIL the async response is received later in the
        // blissful knowledge that all of the stage is set to properly handling it.

        // this is simple enough for old-style TAPI calls aka the 'client requests' because we control
        // exactly how these are generated, but for the new-style 'telephony API' method calls we lose
        // all control over exactly what generates them - they could be due to direct client actions,
        // device control through tellink, or even indirectly from within CAS by other clients of CAS

        // what is needed in telephony is a flag on a per request basis about the preferred behavior
        // in response to an error to determine what do do after both sync and async error processing

        private Dictionary<int, int> m_dictLocalReqIDsToCASResponses = new Dictionary<int, int> ();


        // while mtc seems to be doing fine w/o it, we need guidedXfer enabled for CRS to work properly
        private bool m_bUseGuidedTransferConference = true;

        // video command queue
        private Dictionary<string, IAnswerCallVideoCommand> m_dictVideoCommands = new Dictionary<string, IAnswerCallVideoCommand>();
        /// <summary>
        /// Auto-reset: each Set releases one waiter and then clears itself. A Set with no waiter
        /// stays signalled, so the next WaitOne returns at once.
        /// </summary>
        private AutoResetEvent                              m_videoTerminateReqSentEvent = new AutoResetEvent(false); 

        // phone assignment processing
        private Dictionary<int, PhoneAssignment> m_dictPendingPhoneAssignments = new Dictionary<int,PhoneAssignment>();

        // map problem report
        private Dictionary<int, PendingAction> m_dictPendingActions = new Dictionary<int,PendingAction>();

        // record some operational params - new way
        private int m_nMinMediaPort = 10000;
        /// <summary>
        /// Together with m_nMinMediaPort, this is a default media port range that
        /// UpdateSoftPhoneStartupParams overwrites once soft-phone params arrive.
        /// </summary>
        private int m_nMaxMediaPort = 10550;
        /// <summary>
        /// Semicolon-joined 'config-switch-addresses' list, empty until soft-phone params are
        /// parsed.
        /// </summary>
        private string m_sSoftPhoneCfgSwitchIPs = string.Empty;

        // record last request associated 
        private int m_nNextReqID;

        // context per request id supporting popout contact
        private Dictionary<int,object> m_reqContexts = new Dictionary<int,object>();

        /// <summary>
        /// Client session IP address seen when soft-phone params were last stored. A change of
        /// address alone is enough to store the params again.
        /// </summary>
        private string m_sClientIPContextForSoftPhone = string.Empty;

        #endregion private fields

        #region ctors

        /// <summary>
        /// Private, so instances come only from InitInstance. m_oSharedClient stays null on this
        /// path.
        /// </summary>
        private PCMTapi(CASClient client)
        {
            m_oClient = client;
        }

        /// <summary>
        /// The shared-client path, which leaves m_oClient null.
        /// </summary>
        private PCMTapi(CASSharedClient sharedClient)
        {
            m_oSharedClient = sharedClient;
        }

        #endregion ctors



        #region private methods

        /// <summary>
        /// Tags each stored call whose Guid equals the request's 'call-id' with the request's
        /// 'request-id'. OnActionComplete later matches the synchronous response to that call
        /// through LastRequestId. Requests with no or empty 'call-id' touch nothing. The same guid
        /// stored under two extensions tags both records.
        /// </summary>
        private void SetCallRequestId(JsonObject jo)
        {
            lock (m_oLock)
            {
                string sCallLeg = "";
                if (jo.Contains("call-id") && jo["call-id"] != null)
                {
                    sCallLeg = jo["call-id"].ToString();
                }

                if (!String.IsNullOrEmpty(sCallLeg))
                {
                    foreach (MutableCallData cd in m_dictCalls.Values)
                    {
                        if (cd.Guid == sCallLeg)
                        {
                            // A missing 'request-id' is read through JInt. Whatever default that
                            // helper gives becomes the call's request id.
                            cd.SetReqID(JsonUtilities.JInt(jo, "request-id"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one trace line with request id, timestamp, topic and message. It reads all four
        /// keys from every request that parses.
        /// </summary>
        private void PrintLevelOneTrace(JsonObject jo)
        {
            string sTopic = jo["topic"].ToString();
            string sMsg = jo["message"].ToString();
            string sReqID = jo["request-id"].ToString();
            string sTT = jo["timestamp"].ToString();

            ShoreTrace.TraceLn(String.Format("ReqId = {0},TT={1},{2},{3}", sReqID, sTT, sTopic, sMsg));
        }

        /// <summary>
        /// The request is parsed only for tracing and call tagging; the original string is what
        /// gets sent. When parsing yields null the request is still posted, just untagged. It is
        /// forwarded to whichever client is set.
        /// </summary>
        private void PostRequest(string sJson, CASResponseCallback callback)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                //
                // Print the topic in level one ??
                //
                PrintLevelOneTrace(jo);

                SetCallRequestId(jo);
            }

            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "PCMTapi.PostRequest: " + sJson);
            if (null != m_oClient)
            {
                m_oClient.PostRequest(sJson, callback);
            }
            if (null != m_oSharedClient)
            {
                m_oSharedClient.PostRequest(sJson, callback);
            }
        }

        /// <summary>
        /// Same as the two-argument form, but oParams travels with the request and comes back as
        /// the callback's second argument. PopupOLContactOnCall, SetVideoDeviceCaps and the
        /// assignment methods use it to carry a bool or a PhoneAssignment.
        /// </summary>
        private void PostRequest(string sJson, CASResponseCallback callback, object oParams)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                //
                // Print the topic in level one ??
                //
                PrintLevelOneTrace(jo);

                SetCallRequestId(jo);
            }

            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "PCMTapi.PostRequest: " + sJson);
            if (null != m_oClient)
            {
                m_oClient.PostRequest(sJson, callback, oParams);
            }
            if (null != m_oSharedClient)
            {
                m_oSharedClient.PostRequest(sJson, callback, oParams);
            }
        }

        /// <summary>
        /// The only public post. Inside this class it is used with CASRequestFlags.Ignore to fetch
        /// calls for monitored extensions, with a null tag and null params.
        /// </summary>
        public void PostRequest(string sJson, CASResponseCallback callback, CASRequestFlags eFlags, string sTag, object oParams)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                //
                // Print the topic in level one ??
                //
                PrintLevelOneTrace(jo);

                SetCallRequestId(jo);
            }

            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, String.Format("PCMTapi.PostRequest: flag {0}, tag {1}, request {2}", eFlags, sTag, sJson));
            if (null != m_oClient)
            {
                m_oClient.PostRequest(sJson, callback, eFlags, sTag, oParams);
            }
            if (null != m_oSharedClient)
            {
                m_oSharedClient.PostRequest(sJson, callback, eFlags, sTag, oParams);
            }
        }

        /// <summary>
        /// Sends a call change to every registered monitor client whose list includes strExtension
        /// and that has a handler. The handlers run while m_oLock is held. A null call, or no
        /// registered clients, sends nothing.
        /// </summary>
        private void SendCallEvents(string strExtension, CallData cd)
        {
            lock (m_oLock)
            {
                if (m_dictXCallMon.Count > 0 && null != cd)
                {
                    foreach (ExtensionCallMonitorClient xMonCli in m_dictXCallMon.Values)
                    {
                        if (null != xMonCli.ListXMons && xMonCli.ListXMons.Contains(strExtension) && null != xMonCli.EventHandler)
                        {
                            xMonCli.EventHandler(this, new CallChangedEventArgs(0, cd));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the list and keeps a call only when the helper ranks its state above the best
        /// found so far, starting from CallIdle. An empty list gives null, as does a list where no
        /// state outranks CallIdle.
        /// </summary>
        private CallData GetCallToDisplay(List<CallData> listCalls)
        {
            CallData cd = null;
            CallState eState = CallState.CallIdle;

            // choose updated local call first if there is one
            foreach (CallData xcd in listCalls)
            {
                if (TelephonyUtils.HasHigherCallStateDisplayPriority(xcd.CallState, eState))
                {
                    cd = xcd;
                    eState = xcd.CallState;
                }
            }

            return (cd);
        }

        #endregion private methods

        #region CASMessageProcessor

        /// <summary>
        /// Called as bulk initialization starts. It drops stale popout contexts, posts a get-calls
        /// request right away for each distinct monitored extension, and returns the four startup
        /// requests. The answers to those four arrive at BulkInitializationResponseCallback.
        /// </summary>
        public string[] GetBulkInitializationRequests()
        {
            lock (m_oLock)
            {
                m_reqContexts.Clear();

                if (m_dictXCallMon.Count > 0)
                {
                    // Merges the monitor lists, so an extension watched by several clients is
                    // requested only once.
                    List<string> xMons = new List<string>();
                    foreach (ExtensionCallMonitorClient cli in m_dictXCallMon.Values)
                    {
                        foreach (string x in cli.ListXMons)
                        {
                            if (!xMons.Contains(x)) xMons.Add(x);
                        }
                    }

                    foreach (string xMon in xMons)
                    {
                        PostRequest(CASTelephony.GetCallsJson(xMon), ProcessRequestResponse, CASRequestFlags.Ignore, null, null);
                    }
                }
            }

            // Device properties, home calls, soft-phone params and video params.
            // ProcessRequestResponse handles each answer by its message name.
            return new string[] { CASTelephony.GetExtPropsJson(), 
                                  CASTelephony.GetCallsJson(), 
                                  CASTelephony.GetSoftPhoneParamsJson(), 
                                  CASTelephony.GetVideoParamsJson()
                                };
        }

        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            // Takes a fresh snapshot of the subscription list described at CASSubscriptions.
            return CASSubscriptions.ToArray();
        }

        /// <summary>
        /// Routes bulk answers into the same dispatcher used for ordinary get requests.
        /// </summary>
        public void BulkInitializationResponseCallback(ICASResponse response, object oParams)
        {
            ProcessRequestResponse(response, oParams);
        }

        public void Dispose()
        {
        }

        #endregion CASMessageProcessor

        #region CAS interface implementation

        /// <summary>
        /// Built fresh on every read from the current registry flag and monitor list, so callers
        /// must read it again after either changes. 'call.control' and 'device' are always
        /// included.
        /// </summary>
        private List<CASSubscription> CASSubscriptions
        {
            get
            {
                List <CASSubscription> lstSubscriptions = new List<CASSubscription>();
                lstSubscriptions.Add(new CASSubscription("tel", "call.control")); 
                lstSubscriptions.Add(new CASSubscription("tel", "device")); 
                
                if (RegistryData.PopOutlookContacts)
                {
                    lstSubscriptions.Add(new CASSubscription("tel", "call.properties.contact-ids")); 
                }

                lock (m_oLock)
                {
                    if (m_listXMons.Count > 0)
                    {
                        // The monitored extensions are the keys of m_listXMons. The monitor
                        // subscription is left out entirely when the set is empty.
                        lstSubscriptions.Add(new CASSubscription("tel", "monitor", m_listXMons.Keys));
                    }
                }
                return lstSubscriptions;
            }
        }

        /// <summary>
        /// Sends the whole subscription set again after the contact-popup setting changes, so
        /// 'call.properties.contact-ids' is added or dropped. Only the dedicated client gets a
        /// completion callback, and that callback only traces.
        /// </summary>
        public void OnPopupOLContactChanged()
        {
            if (null != m_oClient)
            {
                m_oClient.SetSubscription((CASEventSink)this, CASSubscriptions, OnPopupOLContactChangedCallback);
            }
            if (null != m_oSharedClient)
            {
                m_oSharedClient.SetSubscription((CASEventSink)this, CASSubscriptions);
            }
        }

        private void OnPopupOLContactChangedCallback(ICASResponse response, object context)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.ContactCard, "OnPopupOLContactChangedCallback: " + response.JsonStr);
        }

        /// <summary>
        /// Asks for the contact ids of a call. bAddAsNew rides along as oParams. On success it is
        /// parked in m_reqContexts under the response id, and it is picked up when a
        /// get-call-contact-ids event carrying that id arrives.
        /// </summary>
        public void PopupOLContactOnCall(string sCallGuid, bool bAddAsNew)
        {
            string json = CASTelephony.GetContactIdsForCall(sCallGuid);
            PostRequest(json, PopupOLContactOnCallCompletion, bAddAsNew);
        }

        private void PopupOLContactOnCallCompletion(ICASResponse response, object oParams)
        {
            // The flag is stored only for a successful answer with a non-negative response id.
            // After a failure, any later event for the request sees bAddAsNew as false.
            if (response.Success && response.Response >= 0)
            {
                lock (m_oLock)
                {
                    m_reqContexts[response.Response] = oParams;
                }
            }
            else
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.ContactCard, "PopupOLContactOnCallCompletion: response=" + response.Response);
            }
        }

        /// <summary>
        /// Posts the new default trunk access code. The completion only traces; m_phoneData changes
        /// when the next device data arrives.
        /// </summary>
        public void SetDefaultTAC(int dTAC)
        {
            string json = CASTelephony.GetSetDefaultTACJson(dTAC);
            PostRequest(json, OnSetDefaultTACComplete);
        }

        private void OnSetDefaultTACComplete(ICASResponse response, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "Tapi Response:OnSetDefaultTACComplete: " + response.JsonStr);
        }

        /// <summary>
        /// Only events with topic 'tel' are handled, and the message name picks the handler.
        /// Unknown names, and full-video-update-requested-evt, are only traced or dropped. Each
        /// handler parses evt.JsonStr on its own.
        /// </summary>
        public override void OnProcessEvent(ICASEvent evt)
        {
            if (null != evt)
            {
                string sTopic = evt.Topic;
                if (sTopic == "tel")
                {
                    sTopic = evt.Message;
                    switch (sTopic)
                    {
                        case "call-changed-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            // The event timestamp is passed on so MutableCallData can judge how
                            // current the data is against what it already holds.
                            OnCallChanged(evt.JsonStr, evt.TimeStamp);
                            break;
                        case "device-change-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnDeviceChanged(evt.JsonStr);
                            break;
                        case "call-end-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnCallEnd(evt.JsonStr);
                            break;
                        case "call-id-changed-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnCallIDChanged(evt.JsonStr);
                            break;
                        case "query-complete-conf-transfer-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnQueryCompleteConfTransfer(evt.JsonStr);
                            break;
                        case "cancel-query-complete-conf-transfer-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnCancelQueryCompleteConfTransfer(evt.JsonStr);
                            break;
                        case "query-continue-call-action-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnQueryContinueCallAction(evt.JsonStr);
                            break;
                        case "tel-completion-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnTelCompletionEvent(evt.JsonStr);
                            break;
                        case "video-requested-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnVideoRequested(evt.JsonStr);
                            break;
                        case "video-accepted-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnVideoAccepted(evt.JsonStr);
                            break;
                        case "video-rejected-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnVideoRejected(evt.JsonStr);
                            break;
                        case "video-terminated-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnVideoTerminated(evt.JsonStr);
                            break;
                        case "full-video-update-requested-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            break;
                        case "guided-conf-transfer-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnGuidedConfTransferChange(evt.JsonStr);
                            break;
                        case "guided-conf-transfer-end-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnGuidedConfTransferEnd(evt.JsonStr);
                            break;
                        case "call-properties-contact-ids-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnPopOLContact(evt.JsonStr, false);
                            break;
                        case "get-call-contact-ids":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnPopOLContact(evt.JsonStr, true);
                            break;
                        case "soft-phone-params-changed-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnSoftPhoneParamsChange(evt.JsonStr);
                            break;
                        case "video-params-changed-evt":
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Debug, "PCMTapi Event: " + evt.JsonStr);
                            OnVideoParamsChange(evt.JsonStr);
                            break;
                    }         
                }
            }
        }

        /// <summary>
        /// bAsyncResponse is true only for get-call-contact-ids, the answer to
        /// PopupOLContactOnCall. Its stored flag is taken and removed, so each request id is used
        /// once. Contact-ids events pushed through the subscription always report bAddAsNew as
        /// false.
        /// </summary>
        private void OnPopOLContact(string json, bool bAsyncResponse)
        {
            bool bAddAsNew = false;
            JsonObject jo = JsonUtilities.ParseJsonObject(json);
            CASTelephony.CallContacts responseObj = new CASTelephony.CallContacts(jo);
            if (bAsyncResponse)
            {
                object ctx = null;
                int reqid = JsonUtilities.JInt(jo, "request-id");
                lock (m_oLock)
                {
                    if (m_reqContexts.TryGetValue(reqid, out ctx))
                    {
                        // The stored context is always the bool that
                        // PopupOLContactOnCallCompletion put there.
                        bAddAsNew = (bool)ctx;
                        m_reqContexts.Remove(reqid);
                    }
                }
            }
            if (OnCallPropertiesContactIds != null)
            {
                OnCallPropertiesContactIds(this, new CallPropertiesContactIdsEventArgs(responseObj, bAddAsNew));
            }
        }

        /// <summary>
        /// Handles answers to the get requests from bulk initialization and SetCallMonitor. A
        /// get-calls answer replays each listed call through the same path as a call-changed event,
        /// but with request id 0.
        /// </summary>
        private void ProcessRequestResponse(ICASResponse response, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "Tapi Response: " + response.JsonStr);

            if (null != response)
            {
                string sTopic = response.Topic;
                if (sTopic == "tel")
                {
                    sTopic = response.Message;
                    switch (sTopic)
                    {
                        case "get-ext-props":
                            OnDeviceChanged(response.JsonStr);
                            break;
                        case "get-calls":
                            OnGetNewCalls(response.JsonStr, response.TimeStamp);
                            break;
                        case "get-soft-phone-params":
                            OnSoftPhoneParamsChange(response.JsonStr);
                            break;
                        case "get-video-params":
                            OnVideoParamsChange(response.JsonStr);
                            break;
                    }
                }
            }
        }

        private void OnVideoParamsChange(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                // Shifts right by two bits, so a 'qos' of 184 is stored as 46.
                m_nVideoQOS = JsonUtilities.JInt(jo, "qos") >> 2;
            }
        }

        /// <summary>
        /// Acts only when 'config-switch-addresses' is an array. A missing or non-array value
        /// leaves every stored soft-phone parameter unchanged, including the ports and QOS.
        /// </summary>
        private void OnSoftPhoneParamsChange(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                JsonArray oCfgSwitchIpList = jo["config-switch-addresses"] as JsonArray;
                if (null != oCfgSwitchIpList)
                {
                    StringBuilder oCfgSwitchIpListString = new StringBuilder();
                    for (int i = 0; i < oCfgSwitchIpList.Length; ++i)
                    {
                        // The separator is written only once the builder holds text, so ['a','b']
                        // becomes 'a;b' and an empty array gives an empty string.
                        if (0 < oCfgSwitchIpListString.Length)
                        {
                            oCfgSwitchIpListString.Append(";");
                        }

                        // A non-string entry appends nothing. Because of the check above, it
                        // leaves no leading separator when it comes first.
                        oCfgSwitchIpListString.Append(oCfgSwitchIpList[i] as string);
                    }

                    UpdateSoftPhoneStartupParams(oCfgSwitchIpListString.ToString(),
                                                 JsonUtilities.JBool(jo, "use-port-5004"),
                                                 JsonUtilities.JInt(jo, "qos"),
                                                 JsonUtilities.JInt(jo, "dtmf-payload-type"),
                                                 JsonUtilities.JInt(jo, "min-media-port"),
                                                 JsonUtilities.JInt(jo, "max-media-port"));
                }
            }
        }

        /// <summary>
        /// Finds the current client IP, preferring the dedicated client and falling back to the
        /// shared one, with an empty string if neither has one. It then replaces every stored value
        /// at once when the IP or any parameter differs, and otherwise leaves them all.
        /// </summary>
        private void UpdateSoftPhoneStartupParams(string sSoftPhoneCfgSwitchIPs,
                                                  bool bUserPort5004,
                                                  int nQOS,
                                                  int nDTMFLoadType,
                                                  int nMinMediaPort,
                                                  int nMaxMediaPort)
        {
            string sCurrentClientIPAddress = string.Empty;
            if (m_oClient != null && !string.IsNullOrEmpty(m_oClient.SessionClientIPAddress))
            {
                sCurrentClientIPAddress = m_oClient.SessionClientIPAddress;
            }

            if (string.IsNullOrEmpty(sCurrentClientIPAddress) && null != m_oSharedClient && !string.IsNullOrEmpty(m_oSharedClient.SessionClientIPAddress))
            {
                sCurrentClientIPAddress = m_oSharedClient.SessionClientIPAddress;
            }

            if (null == sSoftPhoneCfgSwitchIPs)
            {
                // Made empty so the ordinal comparison below never meets null.
                sSoftPhoneCfgSwitchIPs = string.Empty;
            }

            if (!m_sClientIPContextForSoftPhone.Equals(sCurrentClientIPAddress, StringComparison.Ordinal) ||
                !sSoftPhoneCfgSwitchIPs.Equals(m_sSoftPhoneCfgSwitchIPs, StringComparison.Ordinal) ||
                bUserPort5004 != m_bUserPort5004 ||
                nQOS != m_nQOS ||
                nDTMFLoadType != m_nDTMFLoadType ||
                nMinMediaPort != m_nMinMediaPort ||
                nMaxMediaPort != m_nMaxMediaPort)
            {
                m_sClientIPContextForSoftPhone = sCurrentClientIPAddress;
                m_sSoftPhoneCfgSwitchIPs = sSoftPhoneCfgSwitchIPs;
                m_bUserPort5004 = bUserPort5004;
                m_nQOS = nQOS;
                m_nDTMFLoadType = nDTMFLoadType;
                m_nMinMediaPort = nMinMediaPort;
                m_nMaxMediaPort = nMaxMediaPort;
            }
        }

        /// <summary>
        /// Accepts a message with 'ext-props', 'ext-status' or both; get-ext-props answers and
        /// device-change events share this path. Each block present overwrites its own fields, and
        /// a clone is published after the lock is released. A message with neither block changes
        /// nothing and raises nothing.
        /// </summary>
        private void OnDeviceChanged(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                bool bNotify = false;
                lock (m_oLock)
                {
                    JsonObject joXProps = jo["ext-props"] as JsonObject;
                    JsonObject joXStat = jo["ext-status"] as JsonObject;
                    if (joXProps != null)
                    {
                        m_phoneData.SetCCOID(JsonUtilities.JInt(joXProps, "ccoid"));
                        m_phoneData.SetVideoSiteID(JsonUtilities.JInt(joXProps, "video-site-id"));
                        m_phoneData.SetExtension(JsonUtilities.JString(joXProps, "ext"));
                        m_phoneData.SetOnline(JsonUtilities.JBool(joXProps, "online"));
                        m_phoneData.SetSTPhoneType((EvrotroPhoneType)JsonUtilities.JInt(joXProps, "phone-type"));

                        // phone assignment properties
                        m_phoneData.SetCurrentPhoneAssignment((PhoneAssignment)JsonUtilities.JInt(joXProps, "phone-assignment"));
                        m_phoneData.SetAssignmentDescription(JsonUtilities.JString(joXProps, "phone-assignment-descr"));
                        m_phoneData.SetOAELabel(JsonUtilities.JString(joXProps, "phone-assignment-label"));
                        m_phoneData.SetUserPhoneItem((UserPhonesItem)JsonUtilities.JInt(joXProps, "phone-assignment-field"));

                        // audio path properties
                        m_phoneData.SetDefaultAudioPath((AudioPath)JsonUtilities.JInt(joXProps, "default-audio-path"));
                        m_phoneData.SetHandsfreeMode(JsonUtilities.JBool(joXProps, "handsfree-mode"));

                        // max calls
                        m_phoneData.SetMaxCalls(JsonUtilities.JUInt(joXProps, "max-calls"));
                        m_phoneData.SetMaxCallsUpperLimit(JsonUtilities.JUInt(joXProps, "max-calls-upper-limit"));

                        m_phoneData.SetActionsAllowed((DeviceAction)JsonUtilities.JInt(joXProps, "actions"));

                        // trunk access codes
                        m_phoneData.SetDefaultTAC(JsonUtilities.JInt(joXProps, "default-trunk-access-code"));
                        // The available list is replaced only when it is non-empty, so a missing
                        // or empty list keeps the previous codes.
                        List<int> tacs = JsonUtilities.GetAsIntList(joXProps, "available-trunk-access-codes");
                        if (tacs != null && tacs.Count > 0)
                        {
                            m_phoneData.SetTACsAvailable(tacs);
                        }

                        bNotify = true;
                    }

                    if (joXStat != null)
                    {
                        m_phoneData.SetCurrentAudioPath((PhoneAudioPath)JsonUtilities.JInt(joXStat, "audio-path"));
                        m_phoneData.SetCanPlaceCall(JsonUtilities.JBool(joXStat, "can-place-call"));
                        m_phoneData.SetCanSendDigits(JsonUtilities.JBool(joXStat, "can-send-digits"));
                        m_phoneData.SetCanMute(JsonUtilities.JBool(joXStat, "can-mute-phone"));
                        m_phoneData.SetCanUnmute(JsonUtilities.JBool(joXStat, "can-unmute-phone"));
                        m_phoneData.SetIsMuted(JsonUtilities.JBool(joXStat, "muted"));
                        m_phoneData.SetSTPhoneState((EvrotroPhoneState)JsonUtilities.JInt(joXStat, "state-detail"));
                        m_phoneData.SetMissedCallCount(JsonUtilities.JUInt(joXStat, "missed-calls"));
                        m_phoneData.SetUnheardMessageCount(JsonUtilities.JUInt(joXStat, "unheard-msgs"));
                        bNotify = true;
                    }
                }

                if (bNotify)
                {
                    // Subscribers get a clone rather than the stored object.
                    OnDeviceChangedEvent(new DeviceChangedEventArgs(m_phoneData.Clone() as DeviceData));
                }
            }
        }

        /// <summary>
        /// Each object in 'calls' goes through OnCallChanged with request id 0, so get-calls
        /// results never resolve a pending local request id. Non-object entries are skipped, and a
        /// missing array does nothing.
        /// </summary>
        private void OnGetNewCalls(string sJson, long lMsgTimestamp)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                JsonArray joCalls = jo["calls"] as JsonArray;
                if (joCalls != null)
                {
                    foreach (object o in joCalls)
                    {
                        JsonObject joCall = o as JsonObject;
                        if (joCall != null)
                        {
                            OnCallChanged(joCall, 0, lMsgTimestamp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unwraps the 'call' object and passes the event's 'response' value along. OnCallChanged
        /// maps that value back to the caller's local request id.
        /// </summary>
        private void OnCallChanged(string sJson, long lMsgTimestamp)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                JsonObject joCall = jo["call"] as JsonObject;
                if (joCall != null)
                {
                    OnCallChanged(joCall, JsonUtilities.JInt(jo, "response"), lMsgTimestamp);
                }
            }
        }

        /// <summary>
        /// Creates or updates the stored call, refreshes its party list and publishes a clone when
        /// parsing reports a change. It also reads the phone's CanSendDigits before and after,
        /// because call data feeds that value, and raises a device change if it flipped.
        /// </summary>
        private void OnCallChanged(JsonObject joCall, int nReqID, long lMsgTimestamp)
        {
            if (null != joCall)
            {
                int nClientReqID = 0;

                MutableCallData   cd = null;

                bool bDataChanged = false;
                bool bCanSendDigitsCurr = false;
                bool bCanSendDigitsNew = false;

                lock (m_oLock)
                {
                    if (m_phoneData != null)
                    {
                        bCanSendDigitsCurr = m_phoneData.CanSendDigits;
                    }

                    // The key is extension plus 'call-id', so the same call seen on the home
                    // extension and on a monitored one is stored twice.
                    CallKey ck = new CallKey(JsonUtilities.JString(joCall, "ext"), JsonUtilities.JString(joCall, "call-id"));

                    if (false == m_dictCalls.TryGetValue(ck, out cd))
                    {
                        // A new record is built from this JSON and stored before the general parse
                        // below. The change flag used afterwards is the one ParseJsonAndEventSend
                        // returns.
                        cd = new MutableCallData(ck.Extension, ck.Guid, joCall, lMsgTimestamp);
                        m_dictCalls[ck] = cd;
                        bDataChanged = true;
                    }
                    else
                    {
                        string sTest = cd.DataConferenceLeaderUrl;
                    }

                    // for older messages, we get out of sync here.  If messages are processed during message queueing it shouldn’t occur 

                    bDataChanged = cd.ParseJsonAndEventSend(joCall, lMsgTimestamp);

                    // Party list rules. Conference parties other than self are used when there are
                    // any. If not, and no connected number or name is known, the first routing
                    // slip's party is used when slips exist. If neither applies, the connected
                    // number and name are used.
                    if (cd.HasCallInfo)
                    {
                        CallData.LocPartyInfo[] aParties = null;
                        if (cd.ConfParties.Length > 0)
                        {
                            // update connected party info
                            aParties = GetConfParties(cd.ConfParties);
                            cd.SetParties(aParties);
                        }
                        else
                        {
                            if ((cd.RoutingSlips.Length > 0) && 
                                string.IsNullOrEmpty(cd.ConnectedNumber) && 
                                string.IsNullOrEmpty(cd.ConnectedName))
                            {
                                string sSecondPartyName = cd.RoutingSlips[0].PartyName;
                                string sSecondPartyNumber = cd.RoutingSlips[0].PartyNum;
                                // When the slip's party is this user's own number, its second
                                // party is shown instead. So a slip from the user's DN to 201
                                // displays 201.
                                if (PhoneNumberObject.AreSamePhoneNumber(sSecondPartyNumber, UserConfig.Instance.UserDN))
                                {
                                    sSecondPartyName = cd.RoutingSlips[0].SecondPartyName;
                                    sSecondPartyNumber = cd.RoutingSlips[0].SecondPartyNum;
                                }

                                cd.SetParties(new CallData.LocPartyInfo[]{ new CallData.LocPartyInfo(sSecondPartyNumber, sSecondPartyName, 0, cd.ConnectedIM)});
                            }
                            else
                            {
                                cd.SetParties(new CallData.LocPartyInfo[]{ new CallData.LocPartyInfo(cd.ConnectedNumber, cd.ConnectedName, 0, cd.ConnectedIM)});
                            }
                        }
                    }

                    if (nReqID != 0)
                    {
                        // Only call-changed events carry a non-zero 'response'. The mapping is
                        // removed once read, so only the first change for a request reports the
                        // local id.
                        nClientReqID = GetLocalReqIDForCASReqID(nReqID);
                    }

                    // following fields can impact CanSendDigits property from phone data
                    if (m_phoneData != null)
                    {
                        // Recomputed after the call update because the stored calls can change
                        // whether digits may be sent.
                        m_phoneData.UpdateActualCanSendDigits();
                        bCanSendDigitsNew = m_phoneData.CanSendDigits;
                    }
                }

                if (bDataChanged)
                {
                    CallData cloned = cd.Clone() as CallData;

                    OnCallChangedEvent(new CallChangedEventArgs(nClientReqID, cloned));

                    SendCallEvents(cd.Extension, cloned);
                }

                // video command needs to be removed when call enters wrapup or ends
                if (cd.CallState == CallState.Wrapup)
                {
                    // A queued answer-with-video command is dropped once the call reaches Wrapup,
                    // so RetrieveVideoCommand cannot hand it out later.
                    ClearVideoCommandQueue(cd.Guid);
                }

                if (bCanSendDigitsCurr != bCanSendDigitsNew)
                {
                    OnDeviceChangedEvent(new DeviceChangedEventArgs(m_phoneData.Clone() as DeviceData));
                }
            }
        }

        /// <summary>
        /// Ends a stored call. It is removed and left idle with no valid actions, except a
        /// contact-center multi-interaction call, which stays stored in Wrapup. No call-changed
        /// event is raised here; only a CanSendDigits flip is published. An unknown key changes
        /// nothing.
        /// </summary>
        private void OnCallEnd(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                bool bCanSendDigitsCurr = false;
                bool bCanSendDigitsNew = false;

                CallKey ck = new CallKey(JsonUtilities.JString(jo, "ext"), JsonUtilities.JString(jo, "call-id"));
                MutableCallData cd = null;

                lock (m_oLock)
                {
                    if (m_phoneData != null)
                    {
                        bCanSendDigitsCurr = m_phoneData.CanSendDigits;
                    }
                    if (m_dictCalls.TryGetValue(ck, out cd))
                    {
                        if (!cd.IsContactCenterMultiInteractionCall)
                        {
                            m_dictCalls.Remove(ck);
                            cd.SetValidActions(0);
                            cd.SetCallState(CallState.CallIdle);
                        }
                        else
                        {
                            cd.SetCallState(CallState.Wrapup);
                        }
                    }

                    // following fields can impact CanSendDigits property from phone data
                    if (m_phoneData != null)
                    {
                        m_phoneData.UpdateActualCanSendDigits();
                        bCanSendDigitsNew = m_phoneData.CanSendDigits;
                    }
                }

                if (bCanSendDigitsCurr != bCanSendDigitsNew)
                {
                    OnDeviceChangedEvent(new DeviceChangedEventArgs(m_phoneData.Clone() as DeviceData));
                }
            }
        }

        /// <summary>
        /// Moves a stored call from 'call-id-prev' to 'call-id' on the same extension. Subscribers
        /// get the guid change, then an idle copy made before the move (also sent to monitors),
        /// then the moved call. An unknown previous id raises nothing.
        /// </summary>
        private void OnCallIDChanged(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                string sNumber = JsonUtilities.JString(jo, "ext");
                CallKey currCallKey = new CallKey(sNumber, JsonUtilities.JString(jo, "call-id-prev"));
                CallKey newCallKey = new CallKey(sNumber, JsonUtilities.JString(jo, "call-id"));
                MutableCallData cd = null;
                CallData cdNew = null;

                lock (m_oLock)
                {
                    // remove call with old guid and replace it with call with new guid
                    if (m_dictCalls.TryGetValue(currCallKey, out cd))
                    {
                        m_dictCalls.Remove(currCallKey);
                        // The copy is taken before ChangeCallGuid, so it is made from the record
                        // while the record still holds the previous id.
                        cdNew = cd.MakeIdleCopy();
                        cd.ChangeCallGuid(currCallKey.Guid, newCallKey.Guid);
                        m_dictCalls[newCallKey] = cd;
                    }
                }

                if (null != cd)
                {
                    CallData cloned = cd.Clone() as CallData;
                    OnCallGuidChanged(new CallGuidChangedEventArgs(sNumber, currCallKey.Guid, newCallKey.Guid));
                    if (null != cdNew)
                    {
                        OnCallChangedEvent(new CallChangedEventArgs(0, cdNew));
                        SendCallEvents(cdNew.Extension, cdNew);
                    }
                    // patch old guid call at first so we can get torn-down event.
                    OnCallChangedEvent(new CallChangedEventArgs(0, cloned));
                }
            }
        }

        private void OnCancelQueryCompleteConfTransfer(string sJson)
        {
            // The event body is not read; any cancel message produces the same empty event.
            OnCancelConfTransferEvent(new EventArgs());
        }

        private void OnQueryCompleteConfTransfer(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                // Parsed straight into event args. 'call-id-consult' names the consult leg that
                // pairs with 'call-id'.
                OnNotifyCompleteConfTransferEvent(new NotifyCompleteConfTransferEventArgs(JsonUtilities.JBool(jo, "is-conference"),
                                                                                           JsonUtilities.JString(jo, "call-id"),
                                                                                           JsonUtilities.JString(jo, "call-id-consult"),
                                                                                           JsonUtilities.JString(jo, "ext")));
            }
        }

        /// <summary>
        /// Turns a query about continuing an intercom, supervise or guide action into event flags
        /// plus the request code and call details. Actions other than the three handled cases leave
        /// all three capability flags false.
        /// </summary>
        private void OnQueryContinueCallAction(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                bool bCanSupervise = false;
                bool bCanGuide = false;
                bool bIntercom = false;
                bool bTransferConf = false;

                CallAction ca = (CallAction)JsonUtilities.JULong(jo, "action");

                switch (ca)
                {
                    // DeviceAction values are cast to CallAction, so the 'action' number is
                    // compared against the device action codes.
                    case (CallAction)DeviceAction.JoinCall:
                        bIntercom = true;
                        break;
                    case (CallAction)DeviceAction.SuperviseCall:
                        bCanGuide = true;    // super in whisper only, presumably
                        bIntercom = true;
                        break;
                    case (CallAction)DeviceAction.GuideCall:
                        bIntercom = true;
                        bCanSupervise = true;
                        break;
                }

                // transfer/conf flags value is 0x4000000000(CASMakeCall::xferConfFlag)
                if (jo.Contains("flags") && (JsonUtilities.JULong(jo, "flags") & 0x4000000000) == 0x4000000000)
                {
                    bTransferConf = true;
                }

                string sDest = JsonUtilities.JString(jo, "dest");

                OnQueryContinueCallActionEvent(new QueryContinueCallActionEventArgs(bIntercom,
                                                                                    bCanGuide,
                                                                                    bCanSupervise,
                                                                                    JsonUtilities.JInt(jo, "request"),
                                                                                    (CallState)JsonUtilities.JInt(jo, "state"),
                                                                                    JsonUtilities.JString(jo, "call-id"),
                                                                                    JsonUtilities.JString(jo, "ext"),
                                                                                    sDest,
                                                                                    JsonUtilities.JString(jo, "conn-party"),
                                                                                    bTransferConf
                                                                                   ));
            }
        }

        /// <summary>
        /// Completes a request by its CAS response id. Any pending assignment and pending action
        /// under that id are removed. An assignment completion is reported first and on its own.
        /// Otherwise negative codes are reported as errors and stamped on every stored call whose
        /// LastResponseId matches.
        /// </summary>
        private void OnTelCompletionEvent(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);

            // important note !!! dictPendingActions/respId are completed as an async response in support of the original request !!!
            // do not try to handle message.tel-completion-evt directly via client callbacks
            if (jo != null)
            {
                PhoneAssignment currentAssignment = PhoneAssignment.None;

                bool bIsPhoneAssignment = false;

                int nRespId = JsonUtilities.JInt(jo, "response");
                int nErrorCode = JsonUtilities.JInt(jo, "error");

                ShoreTrace.TraceLn("tel.tel-completion-evt: " + nRespId + " completion code: 0x" + nErrorCode.ToString("x"));

                // TryGetValue below sets this to null when the id is unknown. The null checks
                // further down therefore tell a recorded action apart from an unknown one.
                PendingAction pendingAction = new PendingAction(PCMAction.None, false);
                
                lock (m_oLock)
                {
                    if (m_dictPendingPhoneAssignments.TryGetValue(nRespId, out currentAssignment))
                    {
                        bIsPhoneAssignment = true;
                        m_dictPendingPhoneAssignments.Remove(nRespId);
                    }

                    if (m_dictPendingActions.TryGetValue(nRespId, out pendingAction))
                    {
                        m_dictPendingActions.Remove(nRespId);
                    }
                    else
                    {
                        ShoreTrace.TraceLn("tel.tel-completion-evt: " + nRespId + " not found in m_dictPendingActions");
                    }
                }

                // An assignment counts as successful only for code 0. In that case no call error
                // stamping happens, even for a negative code.
                if (bIsPhoneAssignment && null != AssignmentChangeCompletionEvent)
                {
                    AssignmentChangeCompletionEvent(this, new AssignmentChangeCompletionEventArgs(nErrorCode == 0, currentAssignment));
                }
                else if (nErrorCode < 0)
                {
                    // A recorded action with Notify false raises no error event. An unknown id
                    // raises one with a null action name.
                    if (null != pendingAction && pendingAction.PCMAction != PCMAction.None)
                    {
                        if (pendingAction.Notify)
                        {
                            OnCallGenerationErrorEvent(new CallGenerationErrorEventArgs(0, EnumFormatter.Format(pendingAction.PCMAction), (TapiError)nErrorCode));
                        }
                    }
                    else
                    {
                        OnCallGenerationErrorEvent(new CallGenerationErrorEventArgs(0, null, (TapiError)nErrorCode));
                    }

                    lock (m_oLock)
                    {
                        // need to evaluate transforming a CAS response to a CAS event
                        // also need more information in telephony error response to determine if user should be notified
                        foreach (MutableCallData cd in m_dictCalls.Values)
                        {
                            // Matches the response id that OnActionComplete copied into the call
                            // through SetRespID.
                            if (nRespId == cd.LastResponseId)
                            {
                                CallError.Severity eSeverity = CallError.Severity.Error;
                                if ((nErrorCode == -268435440) || (nErrorCode == -268435439))
                                {
                                    eSeverity = CallError.Severity.Information;
                                }

                                // I believe I see where, in some cases, the only way you get a change is in the error call fields
                                if (null != pendingAction)
                                {
                                    // A recorded action stamps the error only when Notify is set.
                                    // An unknown id always stamps it, with an empty action text.
                                    // In both cases the events are raised while m_oLock is held.
                                    if (pendingAction.Notify)
                                    {
                                        // only fields changed / stored in call data are tbe 3 error fields
                                        cd.SetCallError(new CallError(EnumFormatter.Format((TapiError)nErrorCode), "", EnumFormatter.Format(pendingAction.PCMAction), eSeverity, Environment.TickCount));

                                        // so what, if anything, do we need to notify - the action complete / error processing should have displayed any errors as needed
                                        // I believe you need to pass in this event to cure losing user feedback in bca attempts - bail code results in a tapi response for bca stuff...
                                        CallData cloned = cd.Clone() as CallData;
                                        OnCallChangedEvent(new CallChangedEventArgs(0, cloned));
                                        SendCallEvents(cd.Extension, cloned);
                                    }
                                }
                                else
                                {
                                    cd.SetCallError(new CallError(EnumFormatter.Format((TapiError)nErrorCode), "", "", eSeverity, Environment.TickCount));

                                    CallData cloned = cd.Clone() as CallData;
                                    OnCallChangedEvent(new CallChangedEventArgs(0, cloned));
                                    SendCallEvents(cd.Extension, cloned);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies every non-self conference party into LocPartyInfo with its party id, keeping
        /// their order. An empty array, or one holding only self, gives an empty result.
        /// </summary>
        private CallData.LocPartyInfo[] GetConfParties(CASIntfCSharp.CASApi.ConfParty[] cps)
        {
            List<CallData.LocPartyInfo> listInfos = new List<CallData.LocPartyInfo>();
            foreach (CASIntfCSharp.CASApi.ConfParty p in cps)
            {
                if (!p.IsSelf)
                {
                    listInfos.Add(new CallData.LocPartyInfo(p.Number, p.Name, p.PartyID, p.IM));
                }
            }
            return listInfos.ToArray();
        }

        #endregion CAS interface implementation

        #region public properties

        /// <summary>
        /// Feeds the video capability check in CreateDeviceCaps.
        /// </summary>
        public PowerModes PowerMode
        {
            get
            {
                return m_powerMode;
            }
            set
            {
                m_powerMode = value;
            }
        }

        /// <summary>
        /// Feeds the video capability check in CreateDeviceCaps.
        /// </summary>
        public SessionSwitchReason SessionSwitchReasonCode
        {
            get
            {
                return m_sessionSwitchReasonCode;
            }
            set
            {
                m_sessionSwitchReasonCode = value;
            }
        }

        /// <summary>
        /// Extension from the last 'ext-props', read under m_oLock. It is used as the address for
        /// home-extension lookups throughout this class.
        /// </summary>
        public string HomeAddress
        {
            get
            {
                string sNumber;

                lock (m_oLock)
                {
                    sNumber = m_phoneData.Extension;
                }

                return sNumber;
            }
        }

        /// <summary>
        /// Always true; no state here makes it false.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the stored m_phoneData itself, not a clone. Callers reading it after the lock is
        /// released may see OnDeviceChanged updating it.
        /// </summary>
        public DeviceData PhoneData
        {
            get
            {
                lock (m_oLock)
                {
                    return m_phoneData;
                }
            }
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Gets current status of the call for given address and its call state guid.
        /// N.B. Do not use it for extension call monitor. - Substitute for GetCallOnAddress(out bool...)
        /// </summary>
        /// <param name="sAddress">The extension address</param>
        /// <param name="sGuid">Call guid</param>
        /// <returns>Call data instance</returns>
        public CallData GetCallByAddressAndGuid(string sAddress, string sGuid)
        {
            // Returns the stored record, not a clone. For ECC calls the guid is the ECC call id in
            // decimal, since CallKey compares 'ext:id' strings.
            MutableCallData cd = null;

            lock (m_oLock)
            {
                m_dictCalls.TryGetValue(new CallKey(sAddress, sGuid), out cd);
            }

            return cd;
        }

        /// <summary>
        /// Gets current status of the call for given address and its call stack position.
        /// N.B. Do not use it except for call selection UI (jabber popout).
        /// </summary>
        /// <param name="sAddress">The extension address</param>
        /// <param name="callStackPos">Call stack position</param>
        /// <returns>Call data instance</returns>
        public CallData GetCallOnAddressAndCallStackPos(string sAddress, uint callStackPos)
        {
            lock (m_oLock)
            {
                foreach (CallData cd in m_dictCalls.Values)
                {
                    // The long? cast means a null stack position never matches.
                    if (cd.Extension == sAddress && (long?)cd.CallStackPosition == callStackPos)
                    {
                        return cd;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Empties the call table, then reports each removed call as idle to subscribers and
        /// monitors once the lock is released. The stored records themselves are passed, not
        /// clones.
        /// </summary>
        public void ClearCalls()
        {
            List<MutableCallData> cdsRemoved = new List<MutableCallData>();
            lock (m_oLock)
            {
                foreach (MutableCallData cd in m_dictCalls.Values)
                {
                    cd.SetCallState(CallState.CallIdle);
                    cdsRemoved.Add(cd);
                }

                m_dictCalls.Clear();
            }

            foreach (MutableCallData cd in cdsRemoved)
            {
                OnCallChangedEvent(new CallChangedEventArgs(0, cd));
                SendCallEvents(cd.Extension, cd);
            }
        }

        /// <summary>
        /// Reports as idle, then removes, every call not on the home extension. Keys are collected
        /// first because a Dictionary cannot be changed while it is enumerated. The events fire
        /// while m_oLock is held.
        /// </summary>
        private void ClearMonitoredExtCalls()
        {
            lock (m_oLock)
            {
                List<CallKey> cksRemoved = new List<CallKey>();
                foreach (CallKey ck in m_dictCalls.Keys)
                {
                    MutableCallData cd = m_dictCalls[ck];
                    if (cd.Extension != m_phoneData.Extension)
                    {
                        cd.SetCallState(CallState.CallIdle);
                        OnCallChangedEvent(new CallChangedEventArgs(0, cd));
                        cksRemoved.Add(ck);
                    }
                }

                foreach (CallKey ck in cksRemoved)
                {
                    m_dictCalls.Remove(ck);
                }
            }
        }

        public bool HasConnectedOrHeldCall(string sAddress)
        {
            // An empty or null address returns false without taking the lock.
            if (string.IsNullOrEmpty(sAddress)) { return (false); }

            lock (m_oLock)
            {
                foreach (CallData cd in m_dictCalls.Values)
                {
                    if (sAddress != cd.Extension) { continue; }

                    // Besides connected and held, this counts dialing, transferring, barge,
                    // conference, monitored and the active ECC states. Offering, Wrapup and idle
                    // calls do not count.
                    switch (cd.CallState)
                    {
                        case CallState.Connected:
                        case CallState.Held:
                        case CallState.Dialing:
                        case CallState.DrvDialing:
                        case CallState.Transferring1:
                        case CallState.Transferring2:
                        case CallState.Barged:
                        case CallState.BargeOffered:
                        case CallState.Conferenced:
                        case CallState.Monitored:
                        case CallState.ECCActive:
                        case CallState.ECCHeld:
                        case CallState.ECCConferenced:
                            return (true);
                    }
                }
            }

            return (false);
        }

        /// <summary>
        /// Returns the first stored call in Connected or Monitored state for the address, in
        /// dictionary order. It gives null for an empty address or when no call matches.
        /// </summary>
        public CallData GetConnectedCall(string sAddress)
        {
            if (string.IsNullOrEmpty(sAddress)) { return (null); }

            lock (m_oLock)
            {
                foreach (CallData cd in m_dictCalls.Values)
                {
                    if (sAddress != cd.Extension) { continue; }

                    CallState eCallState = cd.CallState;
                    if (eCallState == CallState.Connected || eCallState == CallState.Monitored)
                    {
                        return (cd);
                    }
                }
            }

            return (null);
        }

        /// <summary>
        /// Gets device status (called only for popout browser today)
        /// </summary>
        /// <param name="sExtension">Address</param>
        /// <returns>Device status</returns>
        public DeviceData GetDeviceStatus(string sExtension)
        {
            // Returns the live device data only for the home extension, and null for any other
            // address. HomeAddress locks m_oLock again, which is allowed because the lock is
            // reentrant.
            lock (m_oLock)
            {
                if (HomeAddress == sExtension)
                {
                    return (m_phoneData);
                }
            }

            return (null);
        }

        /// <summary>
        /// For an address other than the home extension, the handler is still called, with null
        /// device data.
        /// </summary>
        public void GetDeviceStatus(string sAddress, DeviceChangedEventHandler func)
        {
            if (null != func)
            {
                func(this, new DeviceChangedEventArgs(GetDeviceStatus(sAddress)));
            }
        }

        /// <summary>
        /// Hands out local request ids as -2, -3, -4 and so on, never overlapping positive CAS ids.
        /// The first call starts at 0, drops to -1 and is clamped to -2. If decrementing wraps past
        /// int.MinValue to int.MaxValue, the clamp starts again at -2.
        /// </summary>
        private int NextClientRequestID
        {
            get
            {
                lock (m_oLock)
                {
                    m_nNextReqID--;
                    if (m_nNextReqID > -2)
                    {
                        m_nNextReqID = -2;
                    }

                    return m_nNextReqID;
                }
            }
        }

        /// <summary>
        /// Reads the 'request-id' the JSON builder put in the request and maps it to a fresh local
        /// id. It returns 0, and records nothing, when the JSON does not parse or has no non-zero
        /// 'request-id'.
        /// </summary>
        private int GetRequestIDAndAddToDict(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            int nClientReqID = 0;

            if (jo != null)
            {
                int nCASReqID = JsonUtilities.JInt(jo, "request-id");
                if (nCASReqID != 0)
                {
                    lock (m_oLock)
                    {
                        nClientReqID = NextClientRequestID;
                        m_dictLocalReqIDsToCASResponses[nCASReqID] = nClientReqID;
                    }
                }
            }

            return (nClientReqID);
        }

        /// <summary>
        /// Looks up the local id for a CAS id and removes it, so each mapping resolves once. It
        /// returns 0 for an unknown id.
        /// </summary>
        private int GetLocalReqIDForCASReqID(int nCASReqID)
        {
            int nLocalReqID = 0;
            lock (m_oLock)
            {
                if (m_dictLocalReqIDsToCASResponses.TryGetValue(nCASReqID, out nLocalReqID))
                {
                    m_dictLocalReqIDsToCASResponses.Remove(nCASReqID);
                }
            }

            return (nLocalReqID);
        }

        /// <summary>
        /// Handles the synchronous answer to a call-generating request. On success, the local id is
        /// moved from the request id to the response id that later call-changed events carry. On
        /// failure the mapping is dropped and a generation error is raised.
        /// </summary>
        private void OnGenerateCallComplete(ICASResponse response, PCMAction eAction)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "Tapi Response:OnGenerateCallComplete " + response.JsonStr);

            // guiter send a fake request id that doesn't exist at all...work around it
            lock (this.m_oLock)
            {
                if (response.Success)
                {
                    int nLocalReqID;
                    // Example: local -2 is stored under request 17, and a success answer with
                    // Response 905 moves it to key 905. A later call-changed event with 'response'
                    // 905 then reports -2.
                    if (m_dictLocalReqIDsToCASResponses.TryGetValue(response.RequestID, out nLocalReqID))
                    {
                        m_dictLocalReqIDsToCASResponses.Remove(response.RequestID);
                        m_dictLocalReqIDsToCASResponses[response.Response] = nLocalReqID;
                    }
                }
                else
                {
                    m_dictLocalReqIDsToCASResponses.Remove(response.RequestID);
                    // The args carry the CAS request id, not the local id returned to the caller,
                    // and the Response value cast to TapiError. They are raised while m_oLock is
                    // held.
                    OnCallGenerationErrorEvent(new CallGenerationErrorEventArgs(response.RequestID, EnumFormatter.Format(eAction), (TapiError)response.Response));
                }
            }
        }

        private void OnMakeCallComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.MakeCall);
        }

        private void OnRetrieveBCACallComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.RetrieveBCACall);
            // The BCA monitor gets the same response after the request-id bookkeeping.
            BCAMonController.Instance.OnRetrieve(response, oParams);
        }

        /// <summary>
        /// Shared by every MakeCall variant, which differ only in the call type sent. It returns
        /// the local request id, or 0 when the JSON carries no request id.
        /// </summary>
        private int MakeCall(string sNumber, string sNameHint, MakeCallType eCallType)
        {
            if (VideoParticipantState.InVideoConference == true && TriggerVideoShutDownEvent != null)
            {
                TriggerVideoShutDownEvent(this);
                // Blocks until SendVideoTerminate sets the event, so the video leg is ended before
                // a new call is requested.
                m_videoTerminateReqSentEvent.WaitOne();
            }

            string json = CASTelephony.GetMakeCallJson(sNumber, sNameHint, (int)eCallType, m_bUseGuidedTransferConference);
            // Registered before posting so the mapping already exists whenever
            // OnGenerateCallComplete runs.
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnMakeCallComplete);
            return (nLocalReqID);
        }

        public int MakeCall(string sNumber, string sNameHint)
        {
            return MakeCall(sNumber, sNameHint, MakeCallType.Normal);
        }

        public int MakeIntercomCall(string sNumber)
        {
            return MakeCall(sNumber, null, MakeCallType.Intercom);
        }

        public int MakeWhisperPageCall(string sNumber)
        {
            return MakeCall(sNumber, null, MakeCallType.Whisper);
        }

        public int MakeHotlineCall(string sNumber)
        {
            return MakeCall(sNumber, null, MakeCallType.Hotline);
        }

        public int MakeHotlineIntercomCall(string sNumber)
        {
            return MakeCall(sNumber, null, MakeCallType.HotlineIntercom);
        }

        private void OnMakeVideoCallComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.MakeCall);
        }

        /// <summary>
        /// Same flow as MakeCall, with the video SDP in the request. The completion is reported as
        /// a MakeCall action.
        /// </summary>
        public int MakeVideoCall(string sNumber, string sNameHint, string sVideoSDP)
        {
            if (VideoParticipantState.InVideoConference == true && TriggerVideoShutDownEvent != null)
            {
                TriggerVideoShutDownEvent(this);
                m_videoTerminateReqSentEvent.WaitOne();
            }

            string json = CASTelephony.GetMakeVideoCallJson(sNumber, sNameHint, sVideoSDP, m_bUseGuidedTransferConference);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnMakeVideoCallComplete);
            return (nLocalReqID);
        }

        /// <summary>
        /// Completions routed here always notify. Only SetVideoDeviceCaps and SendVideoTerminate
        /// pass their own flag.
        /// </summary>
        private void OnActionComplete(ICASResponse response, PCMAction eAction)
        {
            OnActionComplete(response, eAction, true);
        }

        /// <summary>
        /// Handles the synchronous answer to a call action. A success with a non-zero Response
        /// records the action under that response id for OnTelCompletionEvent, and gives matching
        /// calls that response id. A failure with bNotify set stamps the error on calls whose
        /// LastRequestId matches and raises a generation error.
        /// </summary>
        private void OnActionComplete(ICASResponse response, PCMAction eAction, bool bNotify)
        {
            if (null != response)
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "Tapi Response:OnActionComplete " + response.JsonStr);

                // we need to distinguish between between synchronous and asynchronous responses, because CAS issues responses
                // for both requests and async operation completions.  An async response sent between the sync response and the
                // addition of the <requestId, response> in the pending action dictionary (using a rare round trip to workgroup 
                // server) can be ignored as they will resolved with reference to the callback in CASClient.DoPostRequest
                if (response.Success)
                {
                    if (response.Response != 0)
                    {
                        PendingAction pendingAction = null;

                        lock (m_oLock)
                        {
                            // A leftover entry under the same id is traced and replaced;
                            // Dictionary.Add would throw on a duplicate key.
                            if (m_dictPendingActions.TryGetValue(response.Response, out pendingAction))
                            {
                                ShoreTrace.TraceLn("***WARNING*** PCMTapi.OnActionComplete: stale pending action " + response.Response + " in table");
                                ShoreTrace.TraceLn("---Stale data: " + pendingAction.PCMAction + " " + pendingAction.Notify);
                                ShoreTrace.TraceLn("---New Data: " + eAction + " " + bNotify + " " + response.JsonStr);
                                m_dictPendingActions.Remove(response.Response);
                            }

                            m_dictPendingActions.Add(response.Response, new PendingAction(eAction, bNotify));
                        }

                        lock (m_oLock)
                        {
                            foreach (MutableCallData cd in m_dictCalls.Values)
                            {
                                // LastRequestId was set by SetCallRequestId while the request was
                                // posted.
                                if (response.RequestID == cd.LastRequestId)
                                {
                                    cd.SetRespID(response.Response);
                                }
                            }
                        }
                    }
                    else if (eAction != PCMAction.SendDigits)
                    {
                        ShoreTrace.TraceLn("Check CAS for unexpected zero (sync) response: " + response.JsonStr);
                    }
                }
                else if (bNotify)
                {
                    bool bDropCallExist = false;

                    lock (m_oLock)
                    {
                        foreach (MutableCallData cd in m_dictCalls.Values)
                        {
                            if (response.RequestID == cd.LastRequestId)
                            {
                                cd.SetCallError(new CallError(EnumFormatter.Format((TapiError)response.Response), "", EnumFormatter.Format(eAction), CallError.Severity.Error, Environment.TickCount));
                                CallData cloned = cd.Clone() as CallData;
                                OnCallChangedEvent(new CallChangedEventArgs(response.RequestID, cloned));
                                SendCallEvents(cd.Extension, cloned);
                                bDropCallExist = true;
                            }
                        }
                    }

                    // A failed hang-up with no matching stored call raises no error event.
                    if (((eAction == PCMAction.HangUp) && !bDropCallExist))
                    {
                        // Call does not exist is an error.
                        ShoreTrace.TraceLn("PCMTapi.OnActionComplete: Call does not exist.Drop call error is ignored");
                    }
                    else
                    {
                        OnCallGenerationErrorEvent(new CallGenerationErrorEventArgs(0, EnumFormatter.Format(eAction), (TapiError)response.Response));
                    }
                }
            }
        }

        private void OnAnswerCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.Answer);
        }

        /// <summary>
        /// Answers a call on the home extension, in this order: end the video conference if needed,
        /// hand ECC alerting calls to the ECC handler, run any queued video answer command, or else
        /// post an answer request.
        /// </summary>
        public void AnswerCall(string strGuid)
        {
            CallData callData = null;
            if (VideoParticipantState.InVideoConference == true)
            {
                // at this point, there is only active call. Moreover, InVideoCall is still true, irrespective of current call state.
                bool bShutDownVideo = false;
                // GetConnectedCall looks only at Connected or Monitored calls. Answering the call
                // that is already connected keeps video. Any other guid, or having no connected
                // call, shuts video down first.
                callData = GetConnectedCall(HomeAddress);
                if (callData != null)
                {                    
                    bShutDownVideo = (callData.Guid != strGuid);                    
                }
                else
                {
                    bShutDownVideo = true;
                }
                if (bShutDownVideo == true && TriggerVideoShutDownEvent != null)
                {
                    TriggerVideoShutDownEvent(this);
                    m_videoTerminateReqSentEvent.WaitOne();
                }
            }

            callData = GetCallByAddressAndGuid(HomeAddress, strGuid);

            // ECC alerting calls never reach CAS. Without a handler the answer is only traced.
            if (callData != null && callData.CallState == CallState.ECCAlerting)
            {
                if (m_oEasyRunCallHandler != null)
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "DropCall " + strGuid + " doing ECC asnwer");

                    m_oEasyRunCallHandler.AnswerCall();
                }
                else
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "DropCall " + strGuid + " no ECC asnwer - no listener");
                }

                return;
            }

            // retrieve video descriptor, if any
            IAnswerCallVideoCommand command = RetrieveVideoCommand(strGuid);
            if (command != null)
            {
                command.AnswerCall();
                return;
            }

            string json = CASTelephony.GetAnswerCallJson(strGuid);
            PostRequest(json, OnAnswerCallComplete);
        }

        private void OnAnswerVideoCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.Answer);
        }

        /// <summary>
        /// Posts an answer that carries a video SDP. Failures are reported as an Answer action.
        /// </summary>
        public void AnswerVideoCall(string strGuid, string sVideoSDP)
        {
            // video command should be removed when call ends or enters wrapup, so it is valid
            string json = CASTelephony.GetAnswerVideoCallJson(strGuid, sVideoSDP);
            PostRequest(json, OnAnswerVideoCallComplete);
        }

        private void OnCallMoveComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CallMove);
        }

        /// <summary>
        /// Posts a move request for the call. Failures are reported as a CallMove action.
        /// </summary>
        public void CallMove(string sGuid)
        {
            string json = CASTelephony.GetMoveCallJson(sGuid);
            PostRequest(json, OnCallMoveComplete);
        }

        private void OnDropCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.HangUp);
        }

        /// <summary>
        /// ECC active, alerting and conferenced calls go to the ECC handler. ECC held and reserved
        /// calls are left alone. Everything else, including guids not stored for the home
        /// extension, gets a CAS drop request.
        /// </summary>
        public void DropCall(string strGuid)
        {
            bool bDoneECC = false;

            CallData cd = GetCallByAddressAndGuid(HomeAddress, strGuid);
            if (null != cd)
            {
                switch (cd.CallState)
                {
                    case CallState.ECCActive:
                    case CallState.ECCAlerting:
                    case CallState.ECCConferenced:

                        if (m_oEasyRunCallHandler != null)
                        {
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "DropCall " + strGuid + " doing ECC drop");

                            m_oEasyRunCallHandler.DropCall();
                        }
                        else
                        {
                            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "DropCall " + strGuid + " not ECC drop - no listener");
                        }

                        bDoneECC = true;
                        
                        break;

                    case CallState.ECCHeld:
                    case CallState.ECCReserved:

                        ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "DropCall " + strGuid + " no action, non-conn ECC calls");

                        bDoneECC = true;                        
                        
                        break;
                }
            }

            if (false == bDoneECC)
            {
                string json = CASTelephony.GetDropCallJson(strGuid);
                PostRequest(json, OnDropCallComplete);
            }
        }

        private void OnDropPartyComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.HangUp);
        }

        /// <summary>
        /// Drops one party from a conference call by its party id. Failures are reported as a
        /// HangUp action.
        /// </summary>
        public void DropConfParty(string strGuid, int nPartyID)
        {
            string json = CASTelephony.GetDropPartyJson(strGuid, nPartyID);
            PostRequest(json, OnDropPartyComplete);
        }

        private void OnHoldCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.Hold);
        }

        /// <summary>
        /// Holds the call through CAS. Failures are reported as a Hold action.
        /// </summary>
        public void HoldCall(string strGuid)
        {
            string json = CASTelephony.GetHoldCallJson(strGuid);
            PostRequest(json, OnHoldCallComplete);
        }

        private void OnToAACallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ToAA);
        }

        /// <summary>
        /// Sends the call to the auto attendant through CAS. Failures are reported as a ToAA
        /// action.
        /// </summary>
        public void SendToAA(string strGuid)
        {
            string json = CASTelephony.GetToAACallJson(strGuid);
            PostRequest(json, OnToAACallComplete);
        }

        private void OnToVMCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ToVM);
        }

        /// <summary>
        /// Sends the call to voice mail through CAS. Failures are reported as a ToVM action.
        /// </summary>
        public void SendToVM(string strGuid)
        {
            string json = CASTelephony.GetToVMCallJson(strGuid);
            PostRequest(json, OnToVMCallComplete);
        }

        private void OnTransferBlindComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.TransferBlind);
        }

        /// <summary>
        /// Only an ECCActive call on the home extension goes to the ECC handler, which receives the
        /// target alone. Every other call, including unknown guids, gets a blind transfer request
        /// of Normal type.
        /// </summary>
        public void TransferBlind(string strGuid, string strTarget, string strNameHint)
        {
            CallData cd = GetCallByAddressAndGuid(HomeAddress, strGuid);
            if (null != cd)
            {
                if (cd.CallState == CallState.ECCActive)
                {
                    if (m_oEasyRunCallHandler != null)
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "TransferBlind " + strGuid + " doing ECC transfer");

                        m_oEasyRunCallHandler.TransferCall(strTarget);
                    }
                    else
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "TransferBlind " + strGuid + " no ECC transfer - no listener");
                    }
                    return;
                }
            }

            string json = CASTelephony.GetTransferCallJson(strGuid, strTarget, strNameHint, (int)MakeCallType.Normal, true, "");
            PostRequest(json, OnTransferBlindComplete);
        }

        private void OnBargeInOnCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.BargeIntoMonitored);
        }

        /// <summary>
        /// Barges into a monitored call. Failures are reported as a BargeIntoMonitored action.
        /// </summary>
        public void BargeInOnCall(string sCallGuid)
        {
            string json = CASTelephony.GetBargeIntoMonitoredJson(sCallGuid);
            PostRequest(json, OnBargeInOnCallComplete);
        }

        private void OnSilentMonitorOnCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SilentMonOnCall);
        }

        /// <summary>
        /// Starts silent monitoring on an existing call. The make-call variant further down instead
        /// tracks a local request id.
        /// </summary>
        public void SilentMonitorOnCall(string sCallGuid)
        {
            string json = CASTelephony.GetSilentMonitorOnCallJson(sCallGuid);
            PostRequest(json, OnSilentMonitorOnCallComplete);
        }

        private void OnSilentCoachOnCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SilentCoachOnCall);
        }

        /// <summary>
        /// Starts silent coaching on an existing call. Failures are reported as a SilentCoachOnCall
        /// action.
        /// </summary>
        public void SilentCoachOnCall(string sCallGuid)
        {
            string json = CASTelephony.GetSilentCoachOnCallJson(sCallGuid);
            PostRequest(json, OnSilentCoachOnCallComplete);
        }

        private void OnSilentCoachConsultComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SilentCoachConsult);
        }

        /// <summary>
        /// Switches a silent-coach session to consult. Failures are reported as a
        /// SilentCoachConsult action.
        /// </summary>
        public void SilentCoachConsult(string sCallGuid)
        {
            string json = CASTelephony.GetSilentCoachConsultJson(sCallGuid);
            PostRequest(json, OnSilentCoachConsultComplete);
        }

        private void OnSilentCoachResumeComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SilentCoachResume);
        }

        /// <summary>
        /// Resumes a silent-coach session. Failures are reported as a SilentCoachResume action.
        /// </summary>
        public void SilentCoachResume(string sCallGuid)
        {
            string json = CASTelephony.GetSilentCoachResumeJson(sCallGuid);
            PostRequest(json, OnSilentCoachResumeComplete);
        }

        /// <summary>
        /// Posts a malicious-call trace for the call, with the recording mailbox. Completion is
        /// handled as a Record action.
        /// </summary>
        public void RecordMaliciousCall(string sCallGuid, string sExt, bool bStart, string sRecMailbox)
        {
            string jmal = CASTelephony.GetMaliciousCallTraceJson(sCallGuid, sExt, sRecMailbox);
            PostRequest(jmal, OnRecordCallComplete);
        }

        /// <summary>
        /// Attaches name/value pairs to the call, naming this extension as the instant-conference
        /// leader and giving both bridge URLs. The completion only traces.
        /// </summary>
        public void BroadcastCollabBridgeData(string sCallGuid, string sSessionName, string sLeaderURL, string sParticipantURL)
        {
            Dictionary<string, object> namevalues = new Dictionary<string, object>();
            namevalues[@"_ST_InstantConf_Leader"] = m_phoneData.Extension;
            namevalues[@"_ST_ConferenceBridgeLeaderURL"] = sLeaderURL;
            namevalues[@"_ST_ConferenceBridgeURL"] = sParticipantURL;
            string json = CASTelephony.GetSetNameValuesJson(sCallGuid, namevalues);
            PostRequest(json, OnAttachBridgeInfoToCallComplete);
        }

        #region MutePhone/UnmutePhone Functions

        private void OnMutePhoneComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.MutePhone);
        }

        private void OnUnmutePhoneComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.UnmutePhone);
        }

        /// <summary>
        /// Mutes or unmutes the whole phone rather than a single call. The current state comes back
        /// through 'muted' in ext-status.
        /// </summary>
        public void MutePhone(bool bMute)
        {
            if (bMute)
            {
                string json = CASTelephony.GetMutePhoneJson();
                PostRequest(json, OnMutePhoneComplete);
            }
            else
            {
                string json = CASTelephony.GetUnmutePhoneJson();
                PostRequest(json, OnUnmutePhoneComplete);
            }
        }

        #endregion

        #region Centrex Flash function

        private void OnCentrexFlashCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CentrexFlash);
        }

        /// <summary>
        /// Sends a Centrex flash on the call. Failures are reported as a CentrexFlash action.
        /// </summary>
        public void CentrexFlashCall(string sCallGuid)
        {
            string json = CASTelephony.GetCentrexFlashJson(sCallGuid);
            PostRequest(json, OnCentrexFlashCallComplete);
        }

        #endregion

        #region guided transfer/conf functions

        private void OnCompleteConferenceComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CompleteConference);
        }

        /// <summary>
        /// Posts the same JSON as CompleteTransfer. Only the action name used for error reporting
        /// differs.
        /// </summary>
        public void CompleteConferfence(bool bComplete)
        {
            string json = CASTelephony.GetCompleteTransferConferenceJson(bComplete);
            PostRequest(json, OnCompleteConferenceComplete);
        }

        private void OnCompleteTransferComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CompleteTransfer);
        }

        /// <summary>
        /// bComplete is passed straight to the shared complete/cancel JSON builder.
        /// </summary>
        public void CompleteTransfer(bool bComplete)
        {
            string json = CASTelephony.GetCompleteTransferConferenceJson(bComplete);
            PostRequest(json, OnCompleteTransferComplete);
        }

        private void OnCancelGuidedConfTransferComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CancelGuidedConfTransfer);
        }

        /// <summary>
        /// Cancels the current guided conference/transfer. The request names no call.
        /// </summary>
        public void CancelGuidedConfTransfer()
        {
            string json = CASTelephony.GetCancelGuidedConfTransferJson();
            PostRequest(json, OnCancelGuidedConfTransferComplete);
        }

        private void OnConfCallWithConnectedComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CompleteConference);
        }

        /// <summary>
        /// Conferences the original call with the connected consult call, optionally cancelling the
        /// guided flow.
        /// </summary>
        public void ConfCallWithConnected(string strGuidOrig, bool bCancelGuidedConfTransfer)
        {
            string json = CASTelephony.GetJoinWithConnectedJson(strGuidOrig, bCancelGuidedConfTransfer);
            PostRequest(json, OnConfCallWithConnectedComplete);
        }

        private void OnConfCallWithExistingComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CompleteConference);
        }

        /// <summary>
        /// Joins two existing calls into a conference. Failures are reported as CompleteConference.
        /// </summary>
        public void ConfCallWithExisting(string strGuid1, string strGuid2)
        {
            string json = CASTelephony.GetJoinWithExistingJson(strGuid1, strGuid2);
            PostRequest(json, OnConfCallWithExistingComplete);
        }

        private void OnConferenceBlindComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ConferenceBlind);
        }

        /// <summary>
        /// The boolean true asks for a blind conference, and the call type is Normal.
        /// </summary>
        public void ConferenceBlind(string strGuid, string strTarget, string strNameHint)
        {
            string json = CASTelephony.GetConferenceCallJson(strGuid, strTarget, strNameHint, (int)MakeCallType.Normal, true);
            PostRequest(json, OnConferenceBlindComplete);
        }

        private void OnConferenceBlindMultipleComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ConferenceBlind);
        }

        /// <summary>
        /// Pairs targets with hints by position. With targets ['201','202'] and hints ['X'], the
        /// map is {201: X, 202: null}. A repeated target keeps the later hint. A null target
        /// throws, because Dictionary rejects null keys. Failures are reported as a ConferenceBlind
        /// action.
        /// </summary>
        public void ConferenceBlindMultiple(string strGuid, string[] aStrsTargets, string[] aStrsNameHints)
        {
            Dictionary<string, string> targetHintMap = new Dictionary<string, string>();
            if (aStrsTargets != null)
            {
                for (int i = 0; i < aStrsTargets.Length; i++)
                {
                    if (aStrsNameHints != null && i < aStrsNameHints.Length)
                    {
                        targetHintMap[aStrsTargets[i]] = aStrsNameHints[i];
                    }
                    else
                    {
                        targetHintMap[aStrsTargets[i]] = null;
                    }
                }
            }
            
            string json = CASTelephony.GetConferenceMultipleCallsJson(strGuid, true, targetHintMap);
            PostRequest(json, OnConferenceBlindComplete);
        }

        private void OnConferenceConsultComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ConferenceConsult);
        }

        /// <summary>
        /// Like MakeCall, this ends a running video conference first and waits for
        /// SendVideoTerminate before posting.
        /// </summary>
        public void ConferenceConsult(string strGuid, string strTarget, string strNameHint)
        {
            if (VideoParticipantState.InVideoConference == true && TriggerVideoShutDownEvent != null)
            {
                TriggerVideoShutDownEvent(this);
                m_videoTerminateReqSentEvent.WaitOne();
            }

            string json = CASTelephony.GetConferenceCallJson(strGuid, strTarget, strNameHint, (int)MakeCallType.Normal, false);
            PostRequest(json, OnConferenceConsultComplete);
        }

        private void OnConferenceConsultMultipleComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ConferenceConsult);
        }

        /// <summary>
        /// Same pairing of targets and hints as ConferenceBlindMultiple, but in consult mode.
        /// </summary>
        public void ConferenceConsultMultiple(string strGuid, string[] aStrsTargets, string[] aStrsNameHints)
        {
            Dictionary<string, string> targetHintMap = new Dictionary<string, string>();
            if (aStrsTargets != null)
            {
                for (int i = 0; i < aStrsTargets.Length; i++)
                {
                    if (aStrsNameHints != null && i < aStrsNameHints.Length)
                    {
                        targetHintMap[aStrsTargets[i]] = aStrsNameHints[i];
                    }
                    else
                    {
                        targetHintMap[aStrsTargets[i]] = null;
                    }
                }
            }
            
            string json = CASTelephony.GetConferenceMultipleCallsJson(strGuid, false, targetHintMap);
            PostRequest(json, OnConferenceConsultMultipleComplete);
        }

        private void OnConferenceIntercomComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ConferenceIntercom);
        }

        /// <summary>
        /// Consult conference using an Intercom call type.
        /// </summary>
        public void ConferenceIntercom(string strGuid, string strTarget, string strNameHint)
        {
            string json = CASTelephony.GetConferenceCallJson(strGuid, strTarget, strNameHint, (int)MakeCallType.Intercom, false);
            PostRequest(json, OnConferenceIntercomComplete);
        }

        #endregion guided transfer/conf functions

        private void OnContinueCallActionComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ContinueCallAction);
        }

        /// <summary>
        /// Replies to a query-continue-call-action event, identified by its request code, with
        /// continue or cancel.
        /// </summary>
        public void ContinueCallAction(int nReqCode, bool bComplete)
        {
            string json = CASTelephony.GetContinueCallActionJson(nReqCode, bComplete);
            PostRequest(json, OnContinueCallActionComplete);
        }

        private void OnMakeBargeInCallComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.BargeIn);
        }

        /// <summary>
        /// Like the other call-generating requests (mailbox, silent monitor or coach, overhead
        /// page, pickup, unpark), this registers the local id before posting and returns it.
        /// Completion goes through OnGenerateCallComplete.
        /// </summary>
        public int MakeBargeInCall(string sNumber)
        {
            string json = CASTelephony.GetBargeInJson(sNumber);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnMakeBargeInCallComplete);
            return (nLocalReqID);
        }

        private void OnMakeMailboxCallComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.MakeCallToMailbox);
        }

        public int MakeMailboxCall(string sNumber)
        {
            string json = CASTelephony.GetMakeCallMailboxJson(sNumber, m_bUseGuidedTransferConference);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnMakeMailboxCallComplete);
            return (nLocalReqID);
        }

        private void OnMakeSilentMonitorCallComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.SilentMonitor);
        }

        public int MakeSilentMonitorCall(string sNumber)
        {
            string json = CASTelephony.GetSilentMonitorJson(sNumber);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnMakeSilentMonitorCallComplete);
            return (nLocalReqID);
        }

        private void OnMakeSilentCoachCallComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.SilentCoach);
        }

        public int MakeSilentCoachCall(string sNumber)
        {
            string json = CASTelephony.GetSilentCoachJson(sNumber);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnMakeSilentCoachCallComplete);
            return (nLocalReqID);
        }

        #region MuteCall/Unmutecall Functions

        private void OnMuteCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.MuteCall);
        }

        private void OnUnmuteCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.UnmuteCall);
        }

        /// <summary>
        /// Mutes or unmutes one call. The 0 passed to both builders is fixed here.
        /// </summary>
        public void MuteCall(string sCallGuid, bool bMute)
        {
            if (bMute)
            {
                string json = CASTelephony.GetMuteCallJson(sCallGuid, 0);
                PostRequest(json, OnMuteCallComplete);
            }
            else
            {
                string json = CASTelephony.GetUnmuteCallJson(sCallGuid, 0);
                PostRequest(json, OnUnmuteCallComplete);
            }
        }

        #endregion

        private void OnOverheadPageComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.OverheadPage);
        }

        /// <summary>
        /// Takes no target and returns the local request id for matching later call changes.
        /// </summary>
        public int OverheadPage()
        {
            string json = CASTelephony.GetOverheadPageJson();
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnOverheadPageComplete);
            return (nLocalReqID);
        }

        private void OnParkCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.Park);
        }

        /// <summary>
        /// Parks the call at strTarget. Failures are reported as a Park action.
        /// </summary>
        public void Park(string strGuid, string strTarget)
        {
            string json = CASTelephony.GetParkCallJson(strGuid, strTarget);
            PostRequest(json, OnParkCallComplete);
        }

        private void OnParkAndIntercomComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ParkAndIntercom);
        }

        /// <summary>
        /// Parks the call and opens an intercom to strTarget in one request.
        /// </summary>
        public void ParkAndIntercom(string strGuid, string strTarget)
        {
            string json = CASTelephony.GetParkAndIntercomJson(strGuid, strTarget);
            PostRequest(json, OnParkAndIntercomComplete);
        }

        private void OnParkAndPageComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.ParkAndPage);
        }

         /// <summary>
         /// Parks the call and pages strTarget in one request.
         /// </summary>
         public void ParkAndPage(string strGuid, string strTarget)
        {
            string json = CASTelephony.GetParkAndPageJson(strGuid, strTarget);
            PostRequest(json, OnParkAndPageComplete);
        }

        private void OnPickupAddressComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.Pickup);
        }

        /// <summary>
        /// Returns the local request id. The completion also updates the BCA monitor, through
        /// OnRetrieveBCACallComplete.
        /// </summary>
        public int RetrieveBCACall(int bcaID)
        {
            // send retrieve request 
            string json = CASBCA.GetRetrieveCallJson(bcaID);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnRetrieveBCACallComplete);
            return (nLocalReqID);
        }

        /// <summary>
        /// Picks up a call ringing at sNumber, tracking the local request id.
        /// </summary>
        public int Pickup(string sNumber)
        {
            string json = CASTelephony.GetPickupAddressJson(sNumber);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnPickupAddressComplete);
            return (nLocalReqID);
        }

        private void OnPickupNightBellComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.PickupNightBell);
        }

        public int PickupNightBell()
        {
            string json = CASTelephony.GetPickupNightBellJson();
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnPickupNightBellComplete);
            return (nLocalReqID);
        }

        private void OnPickupOrUnparkComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.PickupOrUnpark);
        }

        /// <summary>
        /// Picks up or unparks by address. The 0 passed to the builder is fixed here.
        /// </summary>
        public int PickupOrUnpark(string sNumber)
        {
            string json = CASTelephony.GetPickupOrUnparkAddressJson(sNumber, 0);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnPickupOrUnparkComplete);
            return (nLocalReqID);
        }

        private void OnPickupOrUnparkCallComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.PickupOrUnpark);
        }

        /// <summary>
        /// The builder takes the extension first and the guid second, the reverse of this method's
        /// parameters.
        /// </summary>
        public int PickupOrUnparkCall(string sCallGuid, string sExt)
        {
            string json = CASTelephony.GetPickupOrUnparkCallJson(sExt, sCallGuid);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnPickupOrUnparkCallComplete);
            return (nLocalReqID);
        }

        private void OnRecordCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.Record);
        }

        private void OnStopRecordCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.StopRecord);
        }

        /// <summary>
        /// Starts recording with no mailbox, or stops recording. Start and stop failures are
        /// reported as different actions.
        /// </summary>
        public void RecordCall(string sCallGuid, string sExt, bool bStart)
        {
            if (bStart)
            {
                string json = CASTelephony.GetRecordCallJson(sCallGuid, sExt, null);
                PostRequest(json, OnRecordCallComplete);
            }
            else
            {
                string json = CASTelephony.GetStopRecordCallJson(sCallGuid, sExt);
                PostRequest(json, OnStopRecordCallComplete);
            }
        }

        /// <summary>
        /// Same as the overload above, with a recording mailbox passed on start only.
        /// </summary>
        public void RecordCall(string sCallGuid, string sExt, bool bStart, string sRecMailbox)
        {
            if (bStart)
            {
                string json = CASTelephony.GetRecordCallJson(sCallGuid, sExt, sRecMailbox);
                PostRequest(json, OnRecordCallComplete);
            }
            else
            {
                string json = CASTelephony.GetStopRecordCallJson(sCallGuid, sExt);
                PostRequest(json, OnStopRecordCallComplete);
            }
        }

        private void OnSetAccountCodeComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SetAccountCode);
        }

        /// <summary>
        /// Incoming calls use the existing-call builder, which also carries the friendly name and
        /// input code. Otherwise only the code is sent.
        /// </summary>
        public void SetAccountCode(string sCallGuid, bool bIsIncomingCall, string sAccountCode, string sACFriendlyName, string sACInputCode)
        {
            string json;
            if (bIsIncomingCall)
            {
                json = CASTelephony.GetSetAccountCodeOnExistingCallJson(sCallGuid, sAccountCode, sACFriendlyName, sACInputCode);
            }
            else
            {
                json = CASTelephony.GetSetAccountCodeJson(sCallGuid, sAccountCode);
            }
            PostRequest(json, OnSetAccountCodeComplete);
        }

        private void OnSetCallNoteComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SetCallNote);
        }

        /// <summary>
        /// Replaces the call note for the given extension's view of the call.
        /// </summary>
        public void SetCallNote(string sCallGuid, string sExt, string sNote)
        {
            string json = CASTelephony.GetSetCallNoteJson
            (
                sCallGuid, 
                sNote,
                sExt
            );

            PostRequest(json, OnSetCallNoteComplete);
        }

        /// <summary>
        /// Shares the SetCallNote completion, so failures report as SetCallNote.
        /// </summary>
        public void AppendToCallNote(string sCallGuid, string sExt, string sNote)
        {
            string json = CASTelephony.GetAppendToCallNoteJson
            (
                sCallGuid, 
                sNote,
                sExt
            );
            PostRequest(json, OnSetCallNoteComplete);
        }

        private void OnSendDigitsOnCallComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SendDigits);
        }

        /// <summary>
        /// Sends digits on the first connected or monitored home call. With none, an empty guid is
        /// sent.
        /// </summary>
        public void SendDigitsOnCall(string sDigits)
        {
            string sGuid = String.Empty;
            CallData cd = GetConnectedCall(HomeAddress);
            if (null != cd)
            {
                sGuid = cd.Guid;
            }
            string json = CASTelephony.GetSendDigitsJson(sGuid, sDigits);
            PostRequest(json, OnSendDigitsOnCallComplete);
        }

        private void OnTransferCallToConnectedComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CompleteTransfer);
        }

        /// <summary>
        /// Completes a transfer to the connected consult call, optionally cancelling the guided
        /// flow.
        /// </summary>
        public void TransferCallToConnected(string strGuidOrig, bool bCancelGuidedConfTransfer)
        {
            string json = CASTelephony.GetTransferToConnectedJson(strGuidOrig, bCancelGuidedConfTransfer);
            PostRequest(json, OnTransferCallToConnectedComplete);
        }

        private void OnTransferCallToExistingComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.CompleteTransfer);
        }

        /// <summary>
        /// Transfers one existing call to another. Failures are reported as CompleteTransfer.
        /// </summary>
        public void TransferCallToExisting(string strGuidFrom, string strGuidTo)
        {
            string json = CASTelephony.GetTransferToExistingJson(strGuidFrom, strGuidTo);
            PostRequest(json, OnTransferCallToExistingComplete);
        }

        private void OnTransferConsultComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.TransferConsult);
        }

        /// <summary>
        /// Only ECCActive home calls go to the ECC handler. For others, a non-empty SDP makes the
        /// consult transfer a Video type, and an empty one makes it Normal.
        /// </summary>
        public void TransferConsult(string strGuid, string strTarget, string strNameHint, string sVideoSDP)
        {
            CallData cd = GetCallByAddressAndGuid(HomeAddress, strGuid);
            if (null != cd)
            {
                if (cd.CallState == CallState.ECCActive)
                {
                    if (m_oEasyRunCallHandler != null)
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "TransferConsult " + strGuid + " doing ECC transfer");

                        m_oEasyRunCallHandler.TransferCall(strTarget);
                    }
                    else
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "TransferConsult " + strGuid + " no ECC transfer - no listener");
                    }                    
                    return;
                }
            }

            string json = CASTelephony.GetTransferCallJson(strGuid, strTarget, strNameHint, string.IsNullOrEmpty(sVideoSDP) ? (int)MakeCallType.Normal : (int)MakeCallType.Video, false, sVideoSDP);
            PostRequest(json, OnTransferConsultComplete);
        }

        private void OnTransferIntercomComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.TransferIntercom);
        }

        /// <summary>
        /// Consult transfer using the Intercom call type, with no SDP.
        /// </summary>
        public void TransferIntercom(string strGuid, string strTarget, string strNameHint)
        {
            string json = CASTelephony.GetTransferCallJson(strGuid, strTarget, strNameHint, (int)MakeCallType.Intercom, false, "");
            PostRequest(json, OnTransferIntercomComplete);
        }

        private void OnTransferMailboxComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.TransferToMailbox);
        }

        /// <summary>
        /// Transfers the call into a mailbox. Failures are reported as TransferToMailbox.
        /// </summary>
        public void TransferMailbox(string strGuid, string strTarget)
        {
            string json = CASTelephony.GetTransferToMailboxJson(strGuid, strTarget);
            PostRequest(json, OnTransferMailboxComplete);
        }

        private void OnTransferWhisperComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.TransferWhisperPage);
        }

        /// <summary>
        /// Consult transfer using the Whisper call type.
        /// </summary>
        public void TransferWhisperPage(string strGuid, string strTarget, string strNameHint)
        {
            string json = CASTelephony.GetTransferCallJson(strGuid, strTarget, strNameHint, (int)MakeCallType.Whisper, false, "");
            PostRequest(json, OnTransferWhisperComplete);
        }

        private void OnUnparkAddressComplete(ICASResponse response, object oParams)
        {
            OnGenerateCallComplete(response, PCMAction.Unpark);
        }

        /// <summary>
        /// Unparks a call by address and returns the local request id.
        /// </summary>
        public int Unpark(string sNumber)
        {
            string json = CASTelephony.GetUnparkAddressJson(sNumber);
            int nLocalReqID = GetRequestIDAndAddToDict(json);
            PostRequest(json, OnUnparkAddressComplete);
            return (nLocalReqID);
        }

        /// <summary>
        /// Calls the handler once for each stored call on the extension. The handler runs while
        /// m_oLock is held and receives the stored records, not clones.
        /// </summary>
        public void GetCalls(string sExtension, CallChangedEventHandler func)
        {
            if (null != func)
            {
                lock (m_oLock)
                {
                    foreach (MutableCallData cd in m_dictCalls.Values)
                    {
                        if (cd.Extension == sExtension)
                        {
                            func(this, new CallChangedEventArgs(0, cd));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True whenever the stored server name and the configured bridge server name differ. Two
        /// nulls compare equal.
        /// </summary>
        public bool ShouldUpdateDocShareAvailability
        {
            get
            {
                return (String.Compare(m_sEDialServerName, UserConfig.Instance.BridgeServerName) != 0);
            }
        }

        public int VideoQualityOfService
        {
            get
            {
                return m_nVideoQOS;
            }
        }

        /// <summary>
        /// Replays the current calls of each extension this client monitors, so a newly registered
        /// client starts with a full picture.
        /// </summary>
        private void SendCurrentStatus(ExtensionCallMonitorClient xMonCli)
        {
            if (null != xMonCli && null != xMonCli.EventHandler)
            {
                foreach (string sXMon in xMonCli.ListXMons)
                {
                    GetCalls(sXMon, xMonCli.EventHandler);
                }
            }
        }

        /// <summary>
        /// Registers, replaces or removes a monitor client, then rebuilds the monitored set as the
        /// union of all clients' lists minus the home extension. If the set changed and the client
        /// is logged in, it clears monitored calls, resubscribes and fetches calls for newly added
        /// extensions.
        /// </summary>
        public void SetCallMonitor(string sKey, ExtensionCallMonitorClient xMonCli)
        {
            bool fDataChanged = false;
            List<string> listXMonNew = new List<string>();
            SortedList<string,string> listXMonRegisterNew = new SortedList<string,string>();

            bool fLoggedIn;

            lock (m_oLock)
            {
                if (null != xMonCli)
                {
                    m_dictXCallMon[sKey] = xMonCli;
                }
                else
                {
                    m_dictXCallMon.Remove(sKey);
                }

                foreach (ExtensionCallMonitorClient xMonPurged in m_dictXCallMon.Values)
                {
                    foreach (string sXMon in xMonPurged.ListXMons)
                    {
                        listXMonRegisterNew[sXMon] = sXMon;
                    }
                }

                listXMonRegisterNew.Remove(HomeAddress); // should never subscribe to myself

                // The set counts as changed when the old and new sets differ in size, gain a name
                // or lose one. listXMonNew keeps only the gains.
                if (m_listXMons.Count != listXMonRegisterNew.Count)
                {
                    fDataChanged = true;
                }

                foreach (string s in listXMonRegisterNew.Keys)
                {
                    if (false == m_listXMons.ContainsKey(s))
                    {
                        listXMonNew.Add(s);
                        fDataChanged = true;
                    }
                }

                foreach (string s in m_listXMons.Keys)
                {
                    if (false == listXMonRegisterNew.ContainsKey(s))
                    {
                        fDataChanged = true;
                    }
                }

                m_listXMons = listXMonRegisterNew;
            }

            if (null != xMonCli)
            {
                // The client gets a snapshot of current calls even when the subscription does not
                // change.
                SendCurrentStatus(xMonCli);
            }

            fLoggedIn = ((m_oClient != null && m_oClient.LoggedIn) || (m_oSharedClient != null && m_oSharedClient.LoggedIn));

            if (fDataChanged && fLoggedIn)
            {
                // Calls of extensions no longer monitored, and of those still monitored, are
                // reported idle and removed before the new subscription goes out.
                ClearMonitoredExtCalls();

                if (null != m_oClient)
                {
                    m_oClient.SetSubscription((CASEventSink)this, CASSubscriptions, ChangeXMonSubscribeCallback);
                }

                if (null != m_oSharedClient)
                {
                    m_oSharedClient.SetSubscription((CASEventSink)this, CASSubscriptions);
                }

                // Only extensions new to the set are fetched again.
                if (listXMonRegisterNew.Count > 0)
                {
                    foreach(string sXMon in listXMonNew)
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "[PCMTapi]SetCallMonitor: request get-calls for xmon=" + sXMon);
                        PostRequest(CASTelephony.GetCallsJson(sXMon), ProcessRequestResponse, CASRequestFlags.Ignore, null, null);
                    }
                }
            }
        }

        private void ChangeXMonSubscribeCallback(ICASResponse response, object context)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "Tapi Response:ChangeXMonSubscribeCallback: " + response.JsonStr);
        }

        /// <summary>
        /// Returns stored calls on the address that have ShouldExtMon set. The array is a snapshot,
        /// but the CallData objects in it are the stored records.
        /// </summary>
        public CallData[] GetExtMonCallsOnAddress(string sAddress)
        {
            List<CallData> list = new List<CallData>();
            lock (m_oLock)
            {
                foreach (CallData cd in m_dictCalls.Values)
                {
                    if (cd.Extension == sAddress && cd.ShouldExtMon)
                    {
                        list.Add(cd);
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// True for any stored call on the address, whatever its state. The first match is traced.
        /// </summary>
        public bool GetHasActiveCalls(string sAddress)
        {
            lock (m_oLock)
            {
                foreach (CallData cd in m_dictCalls.Values)
                {
                    if (cd.Extension == sAddress)
                    {
                        ShoreTrace.TraceLn("GetHasActiveCalls: call id:" + cd.Guid + " call state:" + cd.CallState.ToString());

                        return (true);
                    }
                }
            }

            return (false);
        }

        /// <summary>
        /// Only the Offering state counts as incoming.
        /// </summary>
        public bool GetHasIncomingCalls(string sAddress)
        {
            lock (m_oLock)
            {
                foreach (CallData cd in m_dictCalls.Values)
                {
                    if (cd.Extension == sAddress)
                    {
                        switch (cd.CallState)
                        {
                            case CallState.Offering:
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when any stored call on the address has Pickable set.
        /// </summary>
        public bool GetHasPickableCalls(string sAddress)
        {
            lock (m_oLock)
            {
                foreach (CallData cd in m_dictCalls.Values)
                {
                    if (cd.Extension == sAddress && cd.Pickable)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when any stored call on the address has Unparkable set.
        /// </summary>
        public bool GetHasUnparkableCalls(string sAddress)
        {
            lock (m_oLock)
            {
                foreach (CallData cd in m_dictCalls.Values)
                {
                    if (cd.Extension == sAddress && cd.Unparkable)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Decides from the phone's detailed state alone, not from m_dictCalls. The listed
        /// connected, busy, tone, trunk-access and transfer/conference waiting states count as
        /// having calls.
        /// </summary>
        public bool GetPhoneHasCalls()
        {
            lock (m_oLock)
            {
                switch (m_phoneData.STPhoneState)
                {
                    case EvrotroPhoneState.Connected:
                    case EvrotroPhoneState.Busy:

                    case EvrotroPhoneState.ReorderTone:
                    case EvrotroPhoneState.BusyTrunkAccessCode:

                    case EvrotroPhoneState.ConnectedTrunkAccessCode:
                    case EvrotroPhoneState.TransferInitiatorWaitingOnConsult:

                    case EvrotroPhoneState.TransferInitiatorWaitingOnComplete:
                    case EvrotroPhoneState.ConferenceInitiatorWaitingOnComplete:

                        return (true);
                    default:
                        break;
                }
            }

            return (false);
        }

        /// <summary>
        /// Formats one routing-slip entry as elapsed time, then the parties and the reason. For
        /// 3725 seconds, name 'N1', number '200' and second party '300', it gives '1:02:05  N1 -
        /// 200 &lt;reason&gt; 300'. Without a first party, only the time and reason remain.
        /// </summary>
        private static string FormatRoutingEntry(JsonDictionaryItem jdi)
        {
            StringBuilder sb = new StringBuilder();

            RoutingReason rr = (RoutingReason)jdi.GetInt("reason");
            int nElapsed = jdi.GetInt("elapsed-seconds");
            string name = jdi.GetString("party-name");
            string numn = jdi.GetString("party-number");
            string name2 = jdi.GetString("party2-name");
            string numn2 = jdi.GetString("party2-number");

            // format time string
            if (nElapsed >= 3600) // secs in hour
            {
                sb.Append(nElapsed / 3600);
                sb.Append(":");
                nElapsed %= 3600;
            }
            sb.Append((nElapsed / 60).ToString("D2"));
            sb.Append(":");
            nElapsed %= 60;
            sb.Append(nElapsed.ToString("D2"));
            sb.Append(@"  ");

            // format from-name-number entry
            if (!string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(numn))
            {
                if (!string.IsNullOrEmpty(name))
                {
                    sb.Append(name);
                    sb.Append(@" ");
                }

                if (!string.IsNullOrEmpty(numn))
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        sb.Append(@"- ");
                    }
                    sb.Append(numn);
                    sb.Append(@" ");
                }

                sb.Append(EnumFormatter.Format(rr));

                // add second party info
                if (!string.IsNullOrEmpty(name2))
                {
                    sb.Append(@" ");
                    sb.Append(name2);
                }
                if (!string.IsNullOrEmpty(numn2))
                {
                    if (!string.IsNullOrEmpty(name2))
                    {
                        sb.Append(@" -");
                    }

                    sb.Append(@" ");
                    sb.Append(numn2);
                }
            }
            else
            {
                // or, add reason for entry code
                sb.Append(EnumFormatter.Format(rr));
            }

            return (sb.ToString());
        }

        /// <summary>
        /// Always an empty string.
        /// </summary>
        public string ConferenceManagerURL
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Always returns null, whatever guid is passed.
        /// </summary>
        public ConfBridgeSession OpenConfBridgeSession(string sCallGuid)
        {
            return null;
        }

        /// <summary>
        /// Always reports S_OK without contacting the bridge.
        /// </summary>
        public ComResult TestConfBridgeLogin(string sServerName, int nPortNumber, BridgeSchemeType eSchemeType, string sUserName, string sPassword)
        {
            return new ComResult(ComHResult.S_OK);
        }

        /// <summary>
        /// Always reports S_OK.
        /// </summary>
        public ComResult UpdateDocShareAvailability()
        {
            return new ComResult(ComHResult.S_OK);
        }

        private void OnAttachBridgeInfoToCallComplete(ICASResponse response, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "Tapi Response:OnAttachBridgeInfoToCallComplete: " + response.JsonStr);
        }

        /// <summary>
        /// Attaches the doc-share session name and URLs to the call. Each key ends with this
        /// extension, so extension 201 writes '_ST_DocShareSession_201'.
        /// </summary>
        public void AttachBridgeInfoToCall(string sCallGuid, string sSessionName, string sLeaderURL, string sParticipantURL)
        {
            Dictionary<string, object> namevalues = new Dictionary<string, object>();
            namevalues[@"_ST_DocShareSession_" + HomeAddress] = sSessionName;
            namevalues[@"_ST_DocShareLeaderURL_" + HomeAddress] = sLeaderURL;
            namevalues[@"_ST_DocShareURL_" + HomeAddress] = sParticipantURL;
            string json = CASTelephony.GetSetNameValuesJson(sCallGuid, namevalues);
            PostRequest(json, OnAttachBridgeInfoToCallComplete);
        }

        private void OnEndBridgeSessionComplete(ICASResponse response, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.Fast, "Tapi Response:OnEndBridgeSessionComplete: " + response.JsonStr);
        }

        /// <summary>
        /// Writes empty strings to the same three per-extension keys that AttachBridgeInfoToCall
        /// sets.
        /// </summary>
        public void EndBridgeSession(string sCallGuid)
        {
            Dictionary<string, object> namevalues = new Dictionary<string, object>();
            namevalues[@"_ST_DocShareSession_" + HomeAddress] = "";
            namevalues[@"_ST_DocShareLeaderURL_" + HomeAddress] = "";
            namevalues[@"_ST_DocShareURL_" + HomeAddress] = "";
            string json = CASTelephony.GetSetNameValuesJson(sCallGuid, namevalues);
            PostRequest(json, OnEndBridgeSessionComplete);
        }

        public IEasyRunCallHandler EasyRunCallHandler
        {
            get
            {
                return (m_oEasyRunCallHandler);
            }
            set
            {
                m_oEasyRunCallHandler = value;
            }
        }

        /// <summary>
        /// Read by the MakeCall, MakeVideoCall and MakeMailboxCall JSON builders at the moment a
        /// request is built.
        /// </summary>
        public bool UseGuidedTransferConference
        {
            get
            {
                return (m_bUseGuidedTransferConference);
            }
            set
            {
                if (m_bUseGuidedTransferConference != value)
                {
                    m_bUseGuidedTransferConference = value;
                }
            }
        }

        #endregion

        #region call-center support

        /// <summary>
        /// Clears an ECC call by its TAPI call id. A contact-center call in Wrapup or ECCWrapup, or
        /// one that is not a voice call, is removed and set idle. Multi-interaction is switched
        /// off, and a clone is published. When no call has the id, the manual-call cleanup event
        /// fires instead.
        /// </summary>
        public void OnClearERCall(long dwCallID)
        {
            ShoreTrace.TraceLn("PCMTapi.OnClearERCall " + dwCallID);

            CallChangedEventArgs ccea = null;

            lock (m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null != cd)
                {
                    // Bug #67280 revealed the call object isn't removed and is set as idle early
                    if ((cd.CallState == CallState.Wrapup) ||
                        (cd.CallState == CallState.ECCWrapup) ||
                        (cd.ContactCenterCallType != CallData.EACallType.Voice))
                    {
                        // Only contact-center calls are removed here. Others matching the states
                        // above stay stored unchanged.
                        if (cd.IsContactCenterCall == true)
                        {
                            // remove ECC call object if it's still there
                            RemoveCallbyTAPICallID(dwCallID);
                            cd.SetCallState(CallState.CallIdle);
                        }
                    }
                    else
                    {
                        ShoreTrace.TraceLn(String.Format("PCMTapi.OnClearERCall: {0}Not removed, CallState shows the call is still connected", dwCallID));
                    }

                    if (cd.IsContactCenterMultiInteractionCall == true)
                    {
                        cd.SetEAMultiInteract(false);
                    }

                    ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
                }
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }
            else
            {
                // The args carry the call id as a decimal string.
                OnAttempManualCallCellCleanup(dwCallID);
            }
        }

        private void OnAttempManualCallCellCleanup(long dwCallId)
        {
            if (AttempManualCallCellCleanup != null)
            {
                AttempManualCallCellCleanup(this, new StringEventArgs(dwCallId.ToString()));
            }
        }

        /// <summary>
        /// Matches the guid on any extension.
        /// </summary>
        public bool HasCall(string guid)
        {
            lock(m_oLock)
            {
                foreach (MutableCallData cd in m_dictCalls.Values)
                {
                    if (cd.Guid == guid)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Marks a known ECC call as conferenced and publishes a clone. An unknown id does nothing.
        /// </summary>
        public void OnConferencedERCall(long dwCallID)
        {
            CallChangedEventArgs ccea = null;

            lock (m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null != cd)
                {
                    cd.SetCallState(CallState.ECCConferenced);

                    ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
                }
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }
        }

        /// <summary>
        /// Marks a known ECC call as held and publishes a clone.
        /// </summary>
        public void OnHeldERCall(long dwCallID)
        {
            CallChangedEventArgs ccea = null;
            
            lock (m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null != cd)
                {
                    cd.SetCallState(CallState.ECCHeld);

                    // add held time so that a tick count based metric can be supported in calls widget
                    cd.SetTickLastHold(Environment.TickCount);

                    ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
                }
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }
        }

        /// <summary>
        /// Creates the ECC call on the home extension if needed, makes it ECCActive with the given
        /// details and adds CAN_HOLDCALL to its actions.
        /// </summary>
        public void OnConnectedERCall(long dwCallID, CallData.EACallType eCallType, string sAni, string sDNIS, string sService, int nPriority, string sTapiCallID, bool bMultiInteractEnabled)
        {
            CallChangedEventArgs ccea = null;

            lock (m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null == cd)
                {
                    // The record's guid is the call id in decimal, and the key uses the id form.
                    // Both give the same 'ext:id' string, so guid lookups find it.
                    cd = new MutableCallData(HomeAddress, dwCallID.ToString());
                    CallKey ck = new CallKey(HomeAddress, dwCallID);
                    m_dictCalls[ck] = cd;
                }

                cd.SetECCData(CallState.ECCActive, dwCallID, eCallType, sAni, sDNIS, sService, nPriority, sTapiCallID, bMultiInteractEnabled);
                cd.SetValidActions(cd.CallActionFlags | CallAction.CAN_HOLDCALL);

                ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }
        }

        /// <summary>
        /// Creates the ECC call on the home extension if needed, adds CAN_ANSWER and makes it
        /// ECCAlerting. AnswerCall then hands it to the ECC handler.
        /// </summary>
        public void OnIncomingERCall(long dwCallID, CallData.EACallType eCallType, string sAni, string sDNIS, string sService, int nPriority, string sTapiCallID, bool bMultiInteractEnabled)
        {
            CallChangedEventArgs ccea = null;

            lock(m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null == cd)
                {
                    cd = new MutableCallData(HomeAddress, dwCallID.ToString());
                    CallKey ck = new CallKey(HomeAddress, dwCallID);
                    m_dictCalls[ck] = cd;
                }

                cd.SetValidActions(cd.CallActionFlags | CallAction.CAN_ANSWER);

                cd.SetECCData(CallState.ECCAlerting, dwCallID, eCallType, sAni, sDNIS, sService, nPriority,
                              sTapiCallID, bMultiInteractEnabled);

                ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }
        }

        /// <summary>
        /// Creates the call if needed and marks it ECCReserved with callback type. DropCall leaves
        /// reserved calls alone.
        /// </summary>
        public void OnReservedERCall(long dwCallID)
        {
            CallChangedEventArgs ccea = null;

            lock (m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null == cd)
                {
                    cd = new MutableCallData(HomeAddress, dwCallID.ToString());
                    CallKey ck = new CallKey(HomeAddress, dwCallID);
                    m_dictCalls[ck] = cd;
                }

                cd.SetECCData(CallState.ECCReserved, dwCallID);
                cd.SetEACallType(CallData.EACallType.Callback);
                ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }
        }

        /// <summary>
        /// Returns a known ECC call to ECCActive and publishes a clone.
        /// </summary>
        public void OnRetrievedERCall(long dwCallID)
        {
            CallChangedEventArgs ccea = null;

            lock (m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null != cd)
                {
                    cd.SetCallState(CallState.ECCActive);
                                        
                    ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
                }
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }
        }

        /// <summary>
        /// Marks a known ECC call as ECCWrapup and adds the three after-call action flags before
        /// publishing.
        /// </summary>
        public void OnWrapupERCall(long dwCallID)
        {
            CallChangedEventArgs ccea = null;

            lock (m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null != cd)
                {
                    cd.SetCallState(CallState.ECCWrapup);
                    // EAAfterCallActionFlag | EAHandlingMethodFlag | EAAllowEndFlag
                    // EAAfterCallActionFlag = (1 << 61), EAHandlingMethodFlag = (1 << 59), EAAllowEndFlag = (1 << 60)
                    
                    cd.SetValidActions(cd.CallActionFlags | (CallAction)0x2000000000000000 | (CallAction)0x800000000000000 | (CallAction)0x1000000000000000);
                    ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
                }
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }
        }

        /// <summary>
        /// Marks an existing call as a voice ECC call with the given multi-interaction setting. It
        /// returns false when no call has the id.
        /// </summary>
        public bool SetECCCall(long dwCallID, bool bMultiInteractEnabled)
        {
            CallChangedEventArgs ccea = null;
            bool result = false;

            lock (m_oLock)
            {
                MutableCallData cd = FindCallByTAPICallID(dwCallID);
                if (null != cd)
                {
                    cd.SetEACallType(CallData.EACallType.Voice);
                    cd.SetEAMultiInteract(bMultiInteractEnabled);

                    ccea = new CallChangedEventArgs(0, cd.Clone() as CallData);
                    result = true;
                }
            }

            if (null != ccea)
            {
                OnCallChangedEvent(ccea);
            }

            return result;
        }

        /// <summary>
        /// Returns the first stored call with the TAPI id, in dictionary order. It locks again,
        /// which is allowed since callers already hold m_oLock.
        /// </summary>
        private MutableCallData FindCallByTAPICallID(long dwCallID)
        {
            lock (m_oLock)
            {
                foreach (MutableCallData cd in m_dictCalls.Values)
                {
                    if (cd.TapiCallID == dwCallID)
                    {
                        return (cd);
                    }
                }
            }

            return (null);
        }

        /// <summary>
        /// Finds the first key whose record has the id, stops enumerating, and then removes that
        /// key.
        /// </summary>
        private void RemoveCallbyTAPICallID(long dwCallID)
        {
            CallKey ck = null;

            lock (m_oLock)
            {
                foreach (CallKey cd in m_dictCalls.Keys)
                {
                    if (m_dictCalls[cd].TapiCallID == dwCallID)
                    {
                        ck = cd;
                        break;
                    }
                }

                m_dictCalls.Remove(ck);
            }
        }

        #endregion

        #region video-call support

        /// <summary>
        /// Takes the queued command for the guid and removes it, so it can be used only once. It
        /// locks on the dictionary itself, not on m_oLock, and returns null when nothing is queued.
        /// </summary>
        public IAnswerCallVideoCommand RetrieveVideoCommand(string strGuid)
        {
            IAnswerCallVideoCommand command = null;

            lock (m_dictVideoCommands)
            {
                if (m_dictVideoCommands.ContainsKey(strGuid))
                {
                    command = m_dictVideoCommands[strGuid];
                    m_dictVideoCommands.Remove(strGuid);
                }
            }

            return command;
        }

        private void ClearVideoCommandQueue(string strGuid)
        {
            lock (m_dictVideoCommands)
            {
                m_dictVideoCommands.Remove(strGuid);
            }
        }

        /// <summary>
        /// Builds this endpoint's video capabilities for a call. AllowVideo needs the call to
        /// permit video, a webcam name, video not refused in the registry, no suspend, no session
        /// lock, no screen saver, no video conference and a non-remote session. AllowIntersiteVideo
        /// needs only the call's permission. A null call gives DeviceInfo.Unknown.
        /// </summary>
        private VideoDeviceCaps CreateDeviceCaps(CallData cd)
        {
            VideoDeviceCaps.DeviceInfo devInfo = VideoDeviceCaps.DeviceInfo.Unknown;

            if (cd != null)
            {
                ShoreTrace.TraceLn(
                    ShoreTrace.Flags.VideoCall,
                    String.Format(
                        "PCMTapi.CreateDeviceCaps - AllowVideo={0} AllowIntersiteVideo={1} NeverAcceptVideo={2} WebCamDevice={3} PowerMode={4} SessionSwitchReasonCode={5} ScreenSaverRunning={6} InVideoConference={7}",
                        cd.ActionsIsAllowed(CallAction.AllowVideo),
                        cd.ActionsIsAllowed(CallAction.AllowIntersiteVideo),
                        RegistryData.NeverAcceptVideo,
                        RegistryData.WebCamDeviceName,
                        PowerMode,
                        SessionSwitchReasonCode,
                        ScreenSaverRunning,
                        VideoParticipantState.InVideoConference
                    )
                );

                if (cd.ActionsIsAllowed(CallAction.AllowVideo) && 
                    !RegistryData.NeverAcceptVideo && 
                    !String.IsNullOrEmpty(RegistryData.WebCamDeviceName) && 
                    PowerMode != PowerModes.Suspend &&
                    SessionSwitchReasonCode != SessionSwitchReason.SessionLock && 
                    !ScreenSaverRunning && 
                    !VideoParticipantState.InVideoConference &&
                    !SystemInformation.TerminalServerSession)
                {
                    devInfo |= VideoDeviceCaps.DeviceInfo.AllowVideo;
                }

                if (cd.ActionsIsAllowed(CallAction.AllowIntersiteVideo))
                {
                    devInfo |= VideoDeviceCaps.DeviceInfo.AllowIntersiteVideo;
                }
            }

            return VideoDeviceCaps.Create(Process.GetCurrentProcess().ProcessName, 
                                          UserConfig.Instance.UserName, 
                                          PhoneNumberObject.AsBasic(UserConfig.Instance.UserDN), 
                                          UserConfig.Instance.ClientIPAddress, 
                                          0, 
                                          devInfo,
                                          m_phoneData.VideoSiteID);
        }

        private void OnSendFullVideoUpdateComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.RequestFullVideoUpdate);
        }

        public void SendFullVideoUpdate(string sGuid)
        {
            string json = CASTelephony.GetSendFullVideoUpdateJson(sGuid);
            PostRequest(json, OnSendFullVideoUpdateComplete);
        }

        private void OnSetVideoDeviceCapsComplete(ICASResponse response, object oParams)
        {
            // oParams is the bNotify bool that SetVideoDeviceCaps passed through PostRequest.
            OnActionComplete(response, PCMAction.SetVideoDeviceCaps, (bool)oParams);
        }

        /// <summary>
        /// Posts the capabilities XML for the call. bNotify decides whether a failure is reported
        /// to the user.
        /// </summary>
        private void SetVideoDeviceCaps(string strGuid, string sVideoDevCaps, bool bNotify)
        {
            string json = CASTelephony.GetSetVideoDeviceCapsJson(strGuid, sVideoDevCaps);
            PostRequest(json, OnSetVideoDeviceCapsComplete, bNotify);
        }

        public bool ScreenSaverRunning
        {
            get
            {
                return m_bScreenSaverRunning;
            }
            set
            {
                m_bScreenSaverRunning = value;
            }
        }
        
        private void OnSendVideoAcceptComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SendVideoAccept);
        }

        /// <summary>
        /// Accepts a video request on the call with this endpoint's SDP.
        /// </summary>
        public void SendVideoAccept(string strGuid, string sVideoSDP)
        {
            string json = CASTelephony.GetSendVideoAcceptJson(strGuid, sVideoSDP);
            PostRequest(json, OnSendVideoAcceptComplete);
        }

        private void OnSendVideoRequestComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SendVideoRequest);
        }

        /// <summary>
        /// Requests video on the call with this endpoint's SDP.
        /// </summary>
        public void SendVideoRequest(string strGuid, string sVideoSDP)
        {
            string json = CASTelephony.GetSendVideoRequestJson(strGuid, sVideoSDP);
            PostRequest(json, OnSendVideoRequestComplete);
        }

        private void OnSendVideoRejectComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SendVideoReject);
        }

        /// <summary>
        /// Rejects a video request on the call.
        /// </summary>
        public void SendVideoReject(string strGuid)
        {
            string json = CASTelephony.GetSendVideoRejectJson(strGuid);
            PostRequest(json, OnSendVideoRejectComplete);
        }

        private void OnSendVideoTerminateComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.SendVideoTerminate, false);
        }

        /// <summary>
        /// Errors are never shown for this request. The event is set right after posting, which
        /// releases a thread blocked in MakeCall, MakeVideoCall, ConferenceConsult or AnswerCall.
        /// </summary>
        public void SendVideoTerminate(string strGuid)
        {
            string json = CASTelephony.GetSendVideoTerminateJson(strGuid);
            PostRequest(json, OnSendVideoTerminateComplete);
            m_videoTerminateReqSentEvent.Set();
        }

        /// <summary>
        /// Completion is handled as a Primary assignment.
        /// </summary>
        public void CleanupSoftPhone(string sSoftPhoneID)
        {
            string json = CASTelephony.GetCleanupSoftPhoneJson(4, sSoftPhoneID);
            PostRequest(json, OnAssignmentResponse, PhoneAssignment.Primary);
        }

        public void AssignToPrimary()
        {
            string json = CASTelephony.GetAssignToPrimaryJson();
            PostRequest(json, OnAssignmentResponse, PhoneAssignment.Primary);
        }

        public void AssignToPrimaryAndRemoveSoftPhone(string sSoftPhoneID)
        {
            // for softphone switching between argsent and delegate - need to remove and recreate the workclient
            // need to do it in one call because otherwise we restart the softphone on response to assign to primary
            const int X_CLEANUP_SOFT_PHONE = 4;
            string json = CASTelephony.GetAssignToPrimaryJson(X_CLEANUP_SOFT_PHONE, sSoftPhoneID);
            PostRequest(json, OnAssignmentResponse, PhoneAssignment.Primary);
        }

        public void AssignToExternal(string strNumber)
        {
            string json = CASTelephony.GetAssignExternalJson(strNumber);
            PostRequest(json, OnAssignmentResponse, PhoneAssignment.External);
        }

        public void AssignToExternal(string strNumber, UserPhonesItem item, string sLabel)
        {
            string json = CASTelephony.GetAssignExternalJson(strNumber, item, sLabel);
            PostRequest(json, OnAssignmentResponse, PhoneAssignment.External);
        }

        /// <summary>
        /// The request is reported as a SoftPhone assignment in OnAssignmentResponse.
        /// </summary>
        public void AssignToSoftphone(string strID)
        {
            const int X_CLONE = 4;
            const int X_COMMUNICATOR = 0;

            string json = CASTelephony.GetAssignToSoftPhoneJson(X_CLONE, X_COMMUNICATOR, strID);
            PostRequest(json, OnAssignmentResponse, PhoneAssignment.SoftPhone);
        }

        public void Unassign()
        {
            string json = CASTelephony.GetUnassignJson();
            PostRequest(json, OnAssignmentResponse, PhoneAssignment.Unassigned);
        }

        /// <summary>
        /// A positive response id means the change finishes later, so the requested assignment is
        /// parked until OnTelCompletionEvent reports it. A failed answer raises completion with
        /// success false. A successful answer with zero or below raises nothing.
        /// </summary>
        private void OnAssignmentResponse(ICASResponse response, object oParams)
        {
            if (oParams is PhoneAssignment)
            {
                if (response.Response > 0)
                {
                    ShoreTrace.TraceLn("Assignment " + oParams.ToString() + ": response is " + response.Response + ", waiting for async completion...");
                    lock (m_oLock)
                    {
                        PhoneAssignment tempAssignment = PhoneAssignment.None;
                        // A stale entry under the same id is traced and replaced, because Add
                        // would throw on a duplicate key.
                        if (m_dictPendingPhoneAssignments.TryGetValue(response.Response, out tempAssignment))
                        {
                            ShoreTrace.TraceLn("***WARNING*** PCMTapi.OnAssignmentResponse: stale pending assignment " + response.Response + " in table");
                            ShoreTrace.TraceLn("---Stale data: " + tempAssignment);
                            ShoreTrace.TraceLn("---New Data: " + oParams + " " + response.JsonStr);
                            m_dictPendingPhoneAssignments.Remove(response.Response);
                        }

                        m_dictPendingPhoneAssignments.Add(response.Response, (PhoneAssignment)oParams);
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("Assignment " + oParams.ToString() + ": response is " + response.Response);
                    if (false == response.Success && null != AssignmentChangeCompletionEvent)
                    {
                        AssignmentChangeCompletionEvent(this, new AssignmentChangeCompletionEventArgs(false, (PhoneAssignment)oParams));
                    }
                }
            }
        }

        /// <summary>
        /// Allows video only for a call that permits it, outside a remote session, with a webcam
        /// name and exactly one other party. If the connected party has published no capabilities,
        /// video is allowed; otherwise its AllowVideo flag decides.
        /// </summary>
        public bool AllowVideoCalls(CallData cd)
        {
            // UI Menu items and manual video calls both call this function
            // so use it to check session validity, not just call-leg validity
            // so just double check that I can send video to any part of the whole group of which I am a member
            if (cd != null &&
                cd.ActionsIsAllowed(CallAction.AllowVideo) &&
                !SystemInformation.TerminalServerSession &&
                RegistryData.WebCamDeviceName != string.Empty &&
                cd.Parties.Length == 1)     // don't make video calls in conference
            {
                VideoDeviceCaps devcaps = cd.GetVideoDevCaps(cd.ConnectedExtForVideo);

                // return this status
                return (devcaps == null) ? true : devcaps.AllowVideo;
            }

            return false;
        }

        /// <summary>
        /// A later command for the same guid replaces the earlier one.
        /// </summary>
        public void AddVideoCommand(string strGuid, IAnswerCallVideoCommand command)
        {
            lock (m_dictVideoCommands)
            {
               m_dictVideoCommands[strGuid] = command;
            }
        }

        private void OnQueryVideoDeviceCapsComplete(ICASResponse response, object oParams)
        {
            OnActionComplete(response, PCMAction.QueryVideoDeviceCaps);
        }

        /// <summary>
        /// Looks the call up on the home extension and builds capabilities from it. A guid that is
        /// not stored gives DeviceInfo.Unknown.
        /// </summary>
        public void UpdateVideoDeviceCaps(string strGuid, bool bNotify)
        {
            CallData cd = GetCallByAddressAndGuid(m_phoneData.Extension, strGuid);

            VideoDeviceCaps devCaps = CreateDeviceCaps(cd);
            SetVideoDeviceCaps(strGuid, devCaps.Xml, bNotify);
        }

        /// <summary>
        /// Uses the caller's DeviceInfo as given, skipping the checks in CreateDeviceCaps.
        /// </summary>
        public void UpdateVideoDeviceCaps(string strGuid, VideoDeviceCaps.DeviceInfo devInfo, bool bNotify)
        {
            VideoDeviceCaps devCaps = VideoDeviceCaps.Create(Process.GetCurrentProcess().ProcessName,
                                                             UserConfig.Instance.UserName,
                                                             PhoneNumberObject.AsBasic(UserConfig.Instance.UserDN),
                                                             UserConfig.Instance.ClientIPAddress,
                                                             0,
                                                             devInfo,
                                                             m_phoneData.VideoSiteID);
            SetVideoDeviceCaps(strGuid, devCaps.Xml, bNotify);
        }

        /// <summary>
        /// Passes the call id, extension and remote SDP from the event.
        /// </summary>
        private void OnVideoAccepted(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                OnAcceptVideoEvent(new AcceptVideoEventArgs(JsonUtilities.JString(jo, "call-id"),
                                                            JsonUtilities.JString(jo, "ext"),
                                                            JsonUtilities.JString(jo, "video-sdp")));
            }
        }

        /// <summary>
        /// 'incoming' tells subscribers which side asked for video.
        /// </summary>
        private void OnVideoRequested(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                OnRequestVideoEvent(new RequestVideoEventArgs(JsonUtilities.JString(jo, "call-id"),
                                                              JsonUtilities.JString(jo, "ext"),
                                                              JsonUtilities.JString(jo, "video-sdp"),
                                                              JsonUtilities.JBool(jo, "incoming")));
            }
        }

        private void OnVideoRejected(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                OnRejectVideoEvent(new RejectVideoEventArgs(JsonUtilities.JString(jo, "call-id"),
                                                            JsonUtilities.JString(jo, "ext")));
            }
        }

        private void OnVideoTerminated(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            if (jo != null)
            {
                OnTerminateVideoEvent(new TerminateVideoEventArgs(JsonUtilities.JString(jo, "call-id"),
                                                                  JsonUtilities.JString(jo, "ext")));
            }
        }

        private void OnGuidedConfTransferChange(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            // Events for other CCOIDs are ignored, and so is a message that does not parse.
            if (jo != null && m_phoneData != null && m_phoneData.CCOID == JsonUtilities.JInt(jo, "ccoid"))
            {
                OnGuidedConfTransferChange(new GuidedConfTransferChangeEventArgs(JsonUtilities.JString(jo, "call-id"), 
                                                                                 JsonUtilities.JString(jo, "call-id-consult"), 
                                                                                 (CallAction)JsonUtilities.JULong(jo, "actions")));
            }
        }

        private void OnGuidedConfTransferEnd(string sJson)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJson);
            // Ends the guided flow only for this phone's CCOID.
            if (jo != null && m_phoneData != null && m_phoneData.CCOID == JsonUtilities.JInt(jo, "ccoid"))
            {
                OnGuidedConfTransferEnd(new EventArgs());
            }
        }

        #endregion

        #region to be implemented

        /// <summary>
        /// Always false; no debug request is sent.
        /// </summary>
        public bool RequestDebugInfo()
        {
            return false;
        }

        public void SetCSDebugParams(bool bLog, int nTolerance)
        {
        }

        #endregion to be implemented

        #region event handling implementation

        /// <summary>
        /// Each raiser checks for subscribers and then runs the handlers synchronously on the
        /// calling thread.
        /// </summary>
        protected virtual void OnCallChangedEvent(CallChangedEventArgs e)
        {
            if (null != CallChangedEvent)
            {
                CallChangedEvent(this, e);
            }
        }

        protected virtual void OnCallGenerationErrorEvent(CallGenerationErrorEventArgs e)
        {
            if (null != CallGenerationErrorEvent)
            {
                CallGenerationErrorEvent(this, e);
            }
        }

        protected virtual void OnCallGuidChanged(CallGuidChangedEventArgs e)
        {
            if (null != CallGuidChanged)
            {
                CallGuidChanged(this, e);
            }
        }

        protected virtual void OnCancelConfTransferEvent(EventArgs e)
        {
            if (null != CancelConfTransferEvent)
            {
                CancelConfTransferEvent(this, e);
            }
        }

        protected virtual void OnDebugInfoEvent(DebugInfoEventArgs e)
        {
            if (null != DebugInfoEvent)
            {
                DebugInfoEvent(this, e);
            }
        }

        protected virtual void OnDeviceChangedEvent(DeviceChangedEventArgs e)
        {
            if (null != DeviceChangedEvent)
            {
                DeviceChangedEvent(this, e);
            }
        }

        protected virtual void OnNotifyCompleteConfTransferEvent(NotifyCompleteConfTransferEventArgs e)
        {
            if (null != NotifyCompleteConfTransferEvent)
            {
                NotifyCompleteConfTransferEvent(this, e);
            }
        }

        protected virtual void OnQueryContinueCallActionEvent(QueryContinueCallActionEventArgs e)
        {
            if (null != QueryContinueCallActionEvent)
            {
                QueryContinueCallActionEvent(this, e);
            }
        }

        protected virtual void OnAcceptVideoEvent(AcceptVideoEventArgs e)
        {
            if (null != AcceptVideoEvent)
            {
                AcceptVideoEvent(this, e);
            }
        }

        protected virtual void OnRequestVideoEvent(RequestVideoEventArgs e)
        {
            if (null != RequestVideoEvent)
            {
                RequestVideoEvent(this, e);
            }
        }

        protected virtual void OnRejectVideoEvent(RejectVideoEventArgs e)
        {
            if (null != RejectVideoEvent)
            {
                RejectVideoEvent(this, e);
            }
        }

        protected virtual void OnTerminateVideoEvent(TerminateVideoEventArgs e)
        {
            if (null != TerminateVideoEvent)
            {
                TerminateVideoEvent(this, e);
            }
        }

        private void OnGuidedConfTransferChange(GuidedConfTransferChangeEventArgs e)
        {
            if (GuidedConfTransferChange != null)
            {
                GuidedConfTransferChange(this, e);
            }
        }

        private void OnGuidedConfTransferEnd(EventArgs e)
        {
            if (null != GuidedConfTransferEnd)
            {
                GuidedConfTransferEnd(this, e);
            }
        }

        #endregion event handling implementation

        /// <summary>
        /// True only for a soft phone that the last ext-props reported as online.
        /// </summary>
        private bool IsSoftPhoneOnline()
        {
            return m_phoneData.IsSoftPhone && m_phoneData.Online;
        }

        #region private classes

        /// <summary>
        /// Dictionary key for m_dictCalls. Equality and hashing both use the ToString form, so keys
        /// equal by value share a hash code.
        /// </summary>
        private class CallKey
        {
            private string m_sExt;
            private string m_sGuid;
            private long   m_nECCCallID;

            public CallKey(string sExt, string sGuid)
            {
                m_sExt = sExt;
                m_sGuid = sGuid;
                m_nECCCallID = 0;
            }

           /// <summary>
           /// The ECC form leaves the guid empty. A zero id makes ToString fall back to the guid
           /// form, 'ext:'.
           /// </summary>
           public CallKey(string sExt, long nECCCallID)
            {
                m_sExt = sExt;
                m_sGuid = String.Empty;
                m_nECCCallID = nECCCallID;
            }
           
            public string Extension
            {
                get
                {
                    return (m_sExt);
                }
            }

            public string Guid
            {
                get
                {
                    return (m_sGuid);
                }
            }

            public long ECCCallID
            {
                get
                {
                    return m_nECCCallID;
                }
            }

            /// <summary>
            /// For example 'ext201:5' from the ECC constructor, or 'ext201:' followed by the guid
            /// from the guid constructor.
            /// </summary>
            public override string ToString()
            {
                if (m_nECCCallID != 0)
                {
                    return (m_sExt + ":" + m_nECCCallID);
                }
                else
                {
                    return (m_sExt + ":" + m_sGuid);
                }
            }

            public override bool Equals(object obj) 
            {
                if (obj is CallKey) 
                {
                    return (ToString() == ((CallKey)obj).ToString());
                }

                return false;
            }

            public override int GetHashCode() 
            {
                return (ToString().GetHashCode());
            }
        }

        /// <summary>
        /// A recorded action and whether its errors should reach the user. It is stored by response
        /// id until the matching completion arrives.
        /// </summary>
        private class PendingAction
        {
            private PCMAction m_ePCMAction;
            private bool m_bNotify;

            public PendingAction(PCMAction eAction, bool bNotify)
            {
                m_ePCMAction = eAction;
                m_bNotify = bNotify;
            }

            public PCMAction PCMAction { get { return (m_ePCMAction); } }
            public bool Notify { get { return (m_bNotify); } }
        }

        #endregion private classes
    }
}
