/*
 * Keeps a client-side cache of the user's speed dials, fed from the server through the CAS
 * connection. During bulk initialization the class subscribes to the speed-dial topic and requests
 * the full list; the response is parsed into the cache and OnModelInitialized is raised. Later
 * update events on that topic replace the whole cache and raise OnModelUpdated. Changes go out
 * through UpdateAllSpeedDials, which posts the complete list and leaves the cache untouched, so
 * the cache changes only when ParseResults runs.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Windows.Forms;

using EvroTro.CAS.Connection;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.SpeedDial;
using EvroTro.CAS.Definitions;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Summary description for SpeedDialConfig.
    /// </summary>
    /// 
    /// High level summary of SpeedDialConfig class
    /// 
    /// The SpeedDialConfig provides the data model for PCM to use for all SpeedDial and 
    /// phone number information. The data is stored on the server. 
    /// 
    /// A list of references usually stores the data model. The data is initially populated during CAS synch
    /// and is updated automatically.
    /// 
    ///  GetAllSpeedDials()
    ///  
    ///  UpdateAllSpeedDials(List<LabeledNumberRec> list)
    /// 
    public class SpeedDialConfig : ICASEventSink, ISupportsBulkInitialize
    {
        CASClient m_oClient;
        static readonly string msr_topic = "speed-dial";
        public event EventHandler OnModelUpdated;
        public event EventHandler OnModelInitialized;
        private List<LabeledNumberRec> m_oExistingSpeedDialRecs = new List<LabeledNumberRec>();

        /// <summary>
        /// Set by InitInstance, which replaces any earlier instance; Instance returns null until
        /// InitInstance has been called.
        /// </summary>
        static SpeedDialConfig ms_instance = null;

        SpeedDialConfig(CASClient client)
        {
            m_oClient = client;
        }

        public static SpeedDialConfig InitInstance(CASClient client)
        {
            ms_instance = new SpeedDialConfig(client);
            return ms_instance;
        }
        public static SpeedDialConfig Instance
        {
            get
            {
                return ms_instance;
            }
        }


        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            return new CASSubscription[] 
                                                  { 
                                                      new CASSubscription(msr_topic)
                                                  };
        }


        public string[] GetBulkInitializationRequests()
        {
            string sJson = SpeedDialJsonCmds.GetAllSpeedDialsJson();
            ShoreTrace.TraceLn(ShoreTrace.Flags.SanityFilter, "SpeedDialConfig.GetBulkInitializationRequests: " + sJson);
            return new string[] { sJson };
        }

        public void BulkInitializationResponseCallback(ICASResponse response, object o)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.SanityFilter, "SpeedDialConfig.BulkInitializationResponseCallback: " + response.JsonStr);

            ParseResults(response.JsonStr);
            if (OnModelInitialized != null)
                OnModelInitialized(this, new EventArgs());
        }

        void PostRequest(string sJson, CASResponseCallback callback)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.SanityFilter, "SpeedDialConfig.PostRequest: " + sJson);
            m_oClient.PostRequest(sJson, callback);
        }
        public void UpdateAllSpeedDials(List<LabeledNumberRec> list)
        {
            List<SpeedDialRec> recs = new List<SpeedDialRec>();
            // The LabeledNumberRec items go into a SpeedDialRec list, so the whole list is sent in
            // one request rather than one request per entry.
            recs.AddRange(list);
            string json = SpeedDialJsonCmds.UpdateAllSpeedDialsJson(recs);
            PostRequest(json, OnAllSpeedDialUpdateComplete);
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate or change it while ParseResults swaps in a new
        /// list.
        /// </summary>
        public List<LabeledNumberRec> GetAllSpeedDials()
        {
            lock (m_oExistingSpeedDialRecs)
            {
                return new List<LabeledNumberRec>(m_oExistingSpeedDialRecs);
            }
        }

        /// <summary>
        /// Only traces the reply; no state changes here.
        /// </summary>
        void OnAllSpeedDialUpdateComplete(ICASResponse response, object o)
        {
            ShoreTrace.TraceLn(ShoreTrace.Flags.SanityFilter, "SpeedDialConfig.OnAllSpeedDialUpdateComplete: " + response.JsonStr);
        }

        public void OnProcessEvent(ICASEvent evt)
        {
            Jayrock.Json.JsonObject obj = JsonUtilities.ParseJsonObject(evt.JsonStr);
            if (obj != null)
            {

                string topic = JsonUtilities.JString(obj, "topic");
                string message = JsonUtilities.JString(obj, "message");
                
                // Other topics and messages are ignored. An update event is parsed the same way as
                // the initial response and replaces the whole cache.
                if ((topic == msr_topic) && (message == "update-evt"))
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.SanityFilter, "SpeedDialConfig.OnProcessEvent: " + evt.JsonStr);
                    ParseResults(evt.JsonStr);
                    if (OnModelUpdated != null)
                        OnModelUpdated(this, new EventArgs());
                }

            }
        }

        /// <summary>
        /// Builds a fresh list and swaps the reference under the lock, so readers see either the
        /// old list or the new one, never a partly filled one. If the JSON does not parse into an
        /// object, the cache becomes empty.
        /// </summary>
        void ParseResults(string sJson)
        {
            List<LabeledNumberRec> existingLabeledNumbers = new List<LabeledNumberRec>();

            Jayrock.Json.JsonObject obj = JsonUtilities.ParseJsonObject(sJson);
            if (obj != null)
            {
                List<SpeedDialRec> records = SpeedDialRec.Parse(new JsonDictionary(obj["records"] as Jayrock.Json.JsonArray));

                foreach (SpeedDialRec speedDialRec in records)
                {
                    existingLabeledNumbers.Add(new LabeledNumberRec(speedDialRec));
                }


            }
            lock (m_oExistingSpeedDialRecs)
            {
                m_oExistingSpeedDialRecs = existingLabeledNumbers;
            }
        }
    }

}
