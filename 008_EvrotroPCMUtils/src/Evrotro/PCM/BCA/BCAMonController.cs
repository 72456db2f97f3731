/*
 * Maintains one shared model of monitored BCA positions and keeps it in step with CAS traffic on
 * the "bca-mon" topic. At login, the bulk-initialization members supply one retrieve request and
 * one "bca-mon" subscription. The reply to that request reaches BulkInitializationResponseCallback
 * and replaces the whole model, and later "monitored-bcas-evt" events do the same through
 * OnProcessEvent. Single-position status events update one entry in place, and alert events only
 * notify listeners. Each kind raises its own event after any model change. Call-note edits go out
 * as CAS requests, while retrieving a call goes through the telephony layer instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jayrock.Json;

using EvroTro.CAS.Connection;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.BCA;
using EvroTro.Tracing;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Utils;
using EvroTro.PCM.Interop.Tapi;


namespace EvroTro.PCM.BCA
{
    public class BCAMonController : ICASEventSink, ISupportsBulkInitialize, IDisposable
    {
        public event EventHandler ModelUpdated;
        public event BCAItemUpdateEventHandler BCAItemUpdate;
        public event BCAItemAlertEventHandler BCAItemAlert;

        /// <summary>
        /// Null until InitInstance runs. The Instance getter returns it as it is, so any caller
        /// that reads Instance before InitInstance gets null.
        /// </summary>
        private static BCAMonController ms_instance;
        /// <summary>
        /// Created together with the controller and never replaced. Updates clear, refill or change
        /// entries of this one object, so holders of the Model reference always see current data.
        /// </summary>
        BCAMonModel m_model = new BCAMonModel();

        bool m_bActive;

        private CASClient m_oClient;

        public static BCAMonController Instance
        {
            get { return ms_instance; }
        }

        static BCAMonController()
        {
        }

        // you need to call this from main thread once upon CAS login success
        // before using Instance from other threads
        // better not to instantiate object from static constructor
        public static void InitInstance(CASClient client)
        {
            // Each call builds a new controller and replaces the previous one. Event subscribers
            // and model contents of the old instance stay with the old object.
            ms_instance = new BCAMonController(client);
        }

        protected BCAMonController(CASClient client)
        {
            m_oClient = client;
        }

        /// <summary>
        /// Only stored and read back here. Assigning the current value changes nothing.
        /// </summary>
        public bool Active
        {
            get
            {
                return m_bActive;
            }

            set
            {
                if (m_bActive != value)
                {
                    m_bActive = value;
                }
            }
        }

        public BCAMonModel Model
        {
            get { return m_model; }
        }

        /// <summary>
        /// All three overloads trace the request JSON under the BCA flag and then pass it unchanged
        /// to the client overload with the same extra arguments.
        /// </summary>
        private void PostRequest(string sJson, CASResponseCallback callback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, "BCAMonController.PostRequest: " + sJson);
            m_oClient.PostRequest(sJson, callback);
        }

        private void PostRequest(string sJson, CASResponseCallback callback, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, "BCAMonController.PostRequest: " + sJson);
            m_oClient.PostRequest(sJson, callback, oParams);
        }
        

        public void PostRequest(string sJson, CASResponseCallback callback, CASRequestFlags eFlags, string sTag, object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, string.Format("BCAMonController.PostRequest: fag {0},tag {1} request {2}", eFlags, sTag, sJson));
            m_oClient.PostRequest(sJson, callback, eFlags, sTag, oParams);
        }

        /// <summary>
        /// Only traces the response JSON. No model change or event follows from it.
        /// </summary>
        public void OnRetrieve(ICASResponse response, object o)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, "BCAMonController.OnRetrieve: " + response.JsonStr);
        }


        /// <summary>
        /// Uses the telephony layer with the position's item id rather than a CAS request, so no
        /// CAS response callback is involved.
        /// </summary>
        public void Retrieve(BCAPositionData bpd)
        {
            PCMTapi.Instance.RetrieveBCACall(bpd.ItemID);
        }

        private void OnSetCallNote(ICASResponse response, object o)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, "BCAMonController.OnSetCallNote: " + response.JsonStr);
        }

        /// <summary>
        /// Both note methods pass OnSetCallNote as the callback, which only traces the reply. A
        /// rejected note change is therefore logged but not reported to the caller.
        /// </summary>
        public void SetCallNote(BCAPositionData bpd, string sNote)
        {
            PostRequest(CASBCA.GetSetCallNoteJson(bpd.ItemID, sNote), OnSetCallNote);
        }

        public void AppendToCallNote(BCAPositionData bpd, string sNote)
        {
            PostRequest(CASBCA.GetAppendToCallNoteJson(bpd.ItemID, sNote), OnSetCallNote);
        }

        /// <summary>
        /// Only the "get-monitored-bcas" reply on topic "bca-mon" is acted on. Null responses and
        /// any other topic or message are ignored without a trace.
        /// </summary>
        private void ProcessRequestResponse(ICASResponse response)
        {
            if (response != null && response.Topic == "bca-mon")
            {
                string sMessage = response.Message;
                if (sMessage == "get-monitored-bcas")
                {
                    ProcessBCAItemsUpdate(response.JsonStr);
                }
            }
        }

        /// <summary>
        /// Each of the three handled "bca-mon" messages is traced and then parsed by its own
        /// method. Events with other topics or messages are dropped.
        /// </summary>
        public void OnProcessEvent(ICASEvent evt)
        {
            if (evt != null && evt.Topic == "bca-mon")
            {
                string sMessage = evt.Message;
                if (sMessage == "monitored-bcas-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, "BCAMonController.event: " + evt.JsonStr);
                    ProcessBCAItemsUpdate(evt.JsonStr);
                }
                else if (sMessage == "bca-position-status-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, "BCAMonController.event: " + evt.JsonStr);
                    ProcessBCAPositionStatus(evt.JsonStr);
                }
                else if (sMessage == "bca-position-alert-evt")
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, "BCAMonController.event: " + evt.JsonStr);
                    ProcessBCAPositionAlert(evt.JsonStr);
                } 
            }
        }

        /// <summary>
        /// Returns null with BCAActions.None when the call object is missing or its "call-id" is
        /// empty. Otherwise it builds call data from the call JSON and the event timestamp, with an
        /// empty first argument, and reads the allowed actions back from that data.
        /// </summary>
        private static CallData ProcessCallBCAMon(JsonObject joCall, long lTSEvent, out BCAActions eBCAAtions)
        {
            eBCAAtions = BCAActions.None;
            MutableCallData data = null;
            if (joCall != null)
            {
                string sCallId = JsonUtilities.JString(joCall, "call-id");
                if (!String.IsNullOrEmpty(sCallId))
                {
                    data = new MutableCallData(String.Empty, sCallId, joCall, lTSEvent);
                    eBCAAtions = data.BCAActions;
                }
            }
            return (CallData)data;
        }

        /// <summary>
        /// Builds the complete list first and only then clears and refills the model. An exception
        /// while reading items therefore leaves the previous model in place. If the text does not
        /// parse as a JSON object, nothing changes and no event is raised. For example, three
        /// entries in "bca-items" leave the model holding exactly those three, in array order,
        /// followed by a single ModelUpdated.
        /// </summary>
        private void ProcessBCAItemsUpdate(string sJson)
        {
            JsonObject joBCAItems = JsonUtilities.ParseJsonObject(sJson);
            if (joBCAItems != null)
            {
                List<BCAPositionData> listItems = new List<BCAPositionData>();

                // The message's top-level timestamp is shared by the call data of every item in
                // this update.
                long lCurrentTimestamp = JsonUtilities.JLong(joBCAItems, "timestamp");

                JsonArray jaItems = joBCAItems["bca-items"] as JsonArray;
                JsonDictionary jsonDictionaryItems = new JsonDictionary(jaItems);
                foreach (JsonDictionaryItem itemData in jsonDictionaryItems)
                {
                    BCAActions eBCAActions;
                    CallData callData = ProcessCallBCAMon(itemData.GetJsonObject("call"),
                        lCurrentTimestamp, out eBCAActions);
                    
                    BCAPositionData item = new BCAPositionData(itemData.GetInt("bca-id"),
                                                               itemData.GetString("label"),
                                                               itemData.GetString("ext"),
                                                               itemData.GetInt("position"),
                                                               eBCAActions,
                                                               callData);

                    listItems.Add(item);
                }
                m_model.Clear();
                m_model.AddRange(listItems);

                OnModelUpdated(new EventArgs());
            }
        }

        /// <summary>
        /// The event's own timestamp is given to its call data. When the event has no usable call,
        /// the model receives null call data with BCAActions.None for that bca-id. BCAItemUpdate is
        /// raised with the id after the model call returns.
        /// </summary>
        private void ProcessBCAPositionStatus(string sJson)
        {
            JsonObject joBCAEvent = JsonUtilities.ParseJsonObject(sJson);
            if (joBCAEvent != null)
            {
                //voiceSummary	company	extension	device	timestamp	position	name	id	bca-id	device	label	ext	call	policy
                int bcaId = JsonUtilities.JInt(joBCAEvent, "bca-id");
                long lCurrentTimestamp = JsonUtilities.JLong(joBCAEvent, "timestamp");

                BCAActions eBCAActions;
                CallData callData = ProcessCallBCAMon(joBCAEvent["call"] as JsonObject,
                    lCurrentTimestamp, out eBCAActions);

                m_model.UpdateCallAndActions(bcaId, eBCAActions, callData);
                OnBCAItemUpdate(new BCAItemUpdateEventArgs(bcaId));
            }
        }

        /// <summary>
        /// Only the bca-id is read, and the model is not touched. Listeners receive just the id and
        /// must look the position up in Model.
        /// </summary>
        private void ProcessBCAPositionAlert(string sJson)
        {
            JsonObject joBCAEvent = JsonUtilities.ParseJsonObject(sJson);
            if (joBCAEvent != null)
            {
                //voiceSummary	company	extension	alert	device	timestamp	position	name	id	bca-id	device	label	ext	call	policy
                int bcaId = JsonUtilities.JInt(joBCAEvent, "bca-id");
                OnBCAItemAlert(new BCAItemAlertEventArgs(bcaId));
            }
        }

        /// <summary>
        /// The three On* methods raise their event only when it has subscribers. They are virtual,
        /// so a subclass can intercept notifications before or instead of raising them.
        /// </summary>
        protected virtual void OnModelUpdated(EventArgs e)
        {
            if (ModelUpdated != null)
            {
                ModelUpdated(this, e);
            }
        }

        protected virtual void OnBCAItemUpdate(BCAItemUpdateEventArgs e)
        {
            if (BCAItemUpdate != null)
            {
                BCAItemUpdate(this, e);
            }
        }

        protected virtual void OnBCAItemAlert(BCAItemAlertEventArgs e)
        {
            if (BCAItemAlert != null)
            {
                BCAItemAlert(this, e);
            }
        }

        /// <summary>
        /// Returns exactly one request and, below, one subscription. Both use the "bca-mon" topic
        /// that ProcessRequestResponse and OnProcessEvent filter on.
        /// </summary>
        public string[] GetBulkInitializationRequests()
        {
            return new string[] { CASBCA.GetRetrieveBCAItemsJson() };
        }

        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            return new CASSubscription[] { new CASSubscription("bca-mon") };
        }

        public void BulkInitializationResponseCallback(ICASResponse response, Object oParams)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.BCA, "BCAMonController.BulkInitializationResponseCallback: " + response.JsonStr);
            ProcessRequestResponse(response);
        }

        public void Dispose()
        {
        }
    }
}
