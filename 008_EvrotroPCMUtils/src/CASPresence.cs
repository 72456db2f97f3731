/*
 * Keeps one shared monitor that merges the address lists of all registered clients into a single
 * presence subscription on whichever server client it was built with. It caches the latest
 * presence and call-handling mode for each address and calls each client's handler for the
 * addresses that client lists. MonitorPresence registers or removes a client under a key and
 * replays cached state to it. When the merged list changes, it posts a new subscription and
 * cancels the old one by its cookie. Request responses and pushed events both update a per-address
 * cache under m_oLock and fan out through SendEvents. InitInstance must run first, or Instance
 * stays null.
 */
using System;
using System.Collections;
using Microsoft.Win32;  //for Registry
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Api.Presence;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
	/// <summary>The presence changed events require a CASPresenceChangedEventArgs instance.</summary>
	//-------------------------------------------------
    public class CASPresenceChangedEventArgs : EventArgs
    {
        private CASPresence m_tp;
        private CallHandlingMode m_chm;
        private CHMIndicator m_chmIndicator;
        private string m_sAddress = string.Empty;
        private string m_chmString = string.Empty;

        /// <summary>
        /// With this constructor the mode and indicator keep their enum default values and
        /// CHMString stays empty.
        /// </summary>
        public CASPresenceChangedEventArgs(CASPresence tp, string strAddress)
        {
            m_tp = tp;
            m_sAddress = strAddress;
        }

        public CASPresenceChangedEventArgs(CASPresence tp, CallHandlingMode chm, string strAddress)
        {
            m_tp = tp;
            m_chm = chm;
            m_sAddress = strAddress;
        }

        /// <summary>
        /// SendEvents and GetTelePresence always use this overload, so every event they raise
        /// carries the full presence, mode, custom name and indicator.
        /// </summary>
        public CASPresenceChangedEventArgs(CASPresence tp, CallHandlingMode chm, string chmStr, CHMIndicator chmIndicator, string strAddress)
        {
            m_tp = tp;
            m_chm = chm;
            m_chmString = chmStr;
            m_chmIndicator = chmIndicator;			
            m_sAddress = strAddress;
        }

        public CASPresence TelephonyPresence
        {
            get { return m_tp; }
        }

        public CallHandlingMode CHMMode
        {
            get { return m_chm; }
        }

        public string CHMString
        {
            get { return m_chmString; }
        }

        public CHMIndicator CHMModeIndicator
        {
            get { return m_chmIndicator; }
        }

        public string Address
        {
            get { return m_sAddress; }
        }
    }

	/// <summary>
	/// Helps a client register with the SimplePresenceMonitor an list of addresses
	/// to monitor / and also the event handler that will receive notifications.
	/// </summary>
	//-------------------------------------------------
	public class SimplePresenceMonitorClient
	{
		private CASPresenceChangedEventHandler m_eventhandler		= null;
		private List<string>				   m_listMons			= new List<string>();

		public SimplePresenceMonitorClient(IEnumerable<string> listXMons, CASPresenceChangedEventHandler eventhandler)
		{
			m_eventhandler	= eventhandler;
			PopulateList(listXMons);
		}

		/// <summary>
		/// The incoming list of addresses _may_ contain duplicates...remove them here
		/// </summary>
		/// <param name="list"></param>
		//-------------------------------------------------
		private void PopulateList(IEnumerable<string> list)
		{
			// A SortedDictionary both drops duplicates and orders the keys, so ["200","100","200"]
			// becomes ["100","200"]; a null list makes the foreach throw.
			m_listMons.Clear();
			SortedDictionary<string,string> sort = new SortedDictionary<string,string>();
			foreach (string s in list)
				sort[s] = s;
			m_listMons.AddRange(sort.Keys);
		}

		public int ListXMonCount
		{
			get { return m_listMons.Count; }
		}

		/// <summary>
		/// Returns the live list, not a copy; SendEvents tests against it on every event, but the
		/// merged subscription only picks up the list's contents when MonitorPresence runs.
		/// </summary>
		public List<string> ListXMons
		{
			get { return m_listMons; }
		}

		/// <summary>
		/// An exact, case-sensitive match against the de-duplicated list.
		/// </summary>
		public bool MonitorsAddress(string sAddress)
		{
			return m_listMons.Contains(sAddress);
		}

		public CASPresenceChangedEventHandler EventHandler
		{
			get { return m_eventhandler; }
		}
	}
//------------------------------------

	public class SimplePresenceMonitor : CASEventSink, ISupportsBulkInitialize, IDisposable
    {
		private CASClient		    m_oClient;
		private CASSharedClient	    m_oSharedClient;

		/// <summary>
		/// The union of all clients' addresses, replaced as a whole by MonitorPresence; the current
		/// subscription and GetBulkInitializationRequests both cover exactly this set.
		/// </summary>
		private SortedList<string,string> m_listMons = new SortedList<string,string>();
		
		// Each client 
		// To any given client, we report the telephony presence of ALL addresses they have monitored,
		// whether in bulk, or sporadically.
		private Dictionary<string,SimplePresenceMonitorClient> m_dictPresenceMon = new Dictionary<string,SimplePresenceMonitorClient>();
		/// <summary>
		/// Guards m_dictPresenceMon, m_listMons and m_dictCASPresence; the lock is re-entrant, so
		/// SendEvents can take it again while OnGetSimplePresence already holds it.
		/// </summary>
		private object				m_oLock = new object();
		/// <summary>
		/// Cookie from the last get-simple-presence response; zero means no live subscription, and
		/// pushed events are applied only when their cookie equals this value.
		/// </summary>
		private volatile int		m_nPresenceCookie	= 0;
		/// <summary>
		/// Identifies the latest subscription posted by MonitorPresence; a response carrying an
		/// older one is cancelled by its own cookie, and its presence still applies.
		/// </summary>
		private int				m_nSubscribeToken	= 0;

		// Combination of CAS presence and CHM for address to be easily accessible
		private class CASFullPresence
		{
			public CASFullPresence(string strAddress, CASPresence cp, CallHandlingMode chm, string chmCustomStr, CHMIndicator chmIndicator)
			{
				Address = strAddress;
				casPresence = cp;
				CHM = chm;
				CustomString = chmCustomStr;
				CustomIndicator = chmIndicator;
			}

			public CASPresence casPresence { get; set; }
			public string Address { get; set; }
			public CallHandlingMode CHM { get; set; }
			public string CustomString { get; set; }
			public CHMIndicator CustomIndicator { get; set; }
		}
		/// <summary>
		/// Latest presence per address; an entry is dropped once no client monitors the address, so
		/// an address added again has no cached state until the server reports it.
		/// </summary>
		private Dictionary<string, CASFullPresence> m_dictCASPresence = new Dictionary<string, CASFullPresence>();

		//-------------------------------------------------
        private static SimplePresenceMonitor ms_instance = null;

		static SimplePresenceMonitor()                                     
		{ }		// as we have no other static constructors having static constructor invokes lazy initialization.

        public static SimplePresenceMonitor Instance
        {
			// Returns null until one of the InitInstance overloads has run.
			get { return ms_instance; }
		}

		//-------------------------------------------------
		private SimplePresenceMonitor(CASClient client)
		{
			m_oClient  = client;
		}

		//-------------------------------------------------
		private SimplePresenceMonitor(CASSharedClient sharedClient)
		{
			m_oSharedClient = sharedClient;
		}

		//-------------------------------------------------
		public static void InitInstance(CASClient client)
		{
			// Each call replaces the singleton, so clients registered with an earlier instance are
			// not carried over.
			ms_instance = new SimplePresenceMonitor(client);
		}

		//-------------------------------------------------
		public static void InitInstance(CASSharedClient sharedClient)
		{
			ms_instance = new SimplePresenceMonitor(sharedClient);
		}

		//-------------------------------------------------
		public void MonitorPresence(string sKey, SimplePresenceMonitorClient xMonCli)
		{
			// Set when the merged address set differs from the set that is already subscribed.
			bool b = false;
			SortedList<string,string> tmpMons = new SortedList<string,string>();
            lock (m_oLock)
			{
				if (xMonCli != null)
				{
					// One client per key: registering again under the same key replaces the
					// earlier client and its address list.
					m_dictPresenceMon[sKey] = xMonCli;
				}
				else
				{
					// remove if we have the client for this recorder entry already
					m_dictPresenceMon.Remove(sKey); 
				}

				// Rebuilds the union from every registered client. Example: A watches {100,200}
				// and B watches {200,300}, giving {100,200,300}.
				foreach (SimplePresenceMonitorClient cli in m_dictPresenceMon.Values)
				{
					foreach (string addr in cli.ListXMons)
						tmpMons[addr] = addr;
				}

				// A count difference alone proves a change; the two loops below catch equal-sized
				// sets whose members differ.
				if (m_listMons.Count != tmpMons.Count)
					b = true;

				foreach (string s in tmpMons.Keys)
				{
					if (!(m_listMons.ContainsKey(s)))
					{
						b = true;
						break;
					}
				}

				foreach (string s in m_listMons.Keys)
				{
					if (!(tmpMons.ContainsKey(s)))
					{
						b = true;
						// Continuing the example, removing B leaves {100,200}, so the cached state
						// for 300 is discarded here.
						m_dictCASPresence.Remove(s);
					}
				}
				m_listMons = tmpMons; 
			}

			// Runs outside the lock and replays only addresses that are already cached; the rest
			// reach the client later through SendEvents.
			if (xMonCli != null)
				SendCurrentStatus(xMonCli);

			bool bLoggedIn = ((m_oClient != null && m_oClient.LoggedIn) || 
							  (m_oSharedClient != null && m_oSharedClient.LoggedIn));

			// While logged out nothing is posted, but m_listMons already holds the new set, so the
			// bulk initialization requests cover it later.
			if (b && bLoggedIn) // The monitored list has changed...
			{
				string sUnsubscribeJson = null;
				string sSubscribeJson = null;
				int nToken;
				// Zeroing the cookie now makes OnSimplePresenceEvent drop any events still tagged
				// with the old subscription until the new response sets a fresh cookie.
				lock (m_oLock)
				{
					nToken = ++m_nSubscribeToken;
					if (m_nPresenceCookie != 0)
					{
						sUnsubscribeJson = EvroTro.CAS.Api.Presence.CASPresence.CancelSimplePresenceJson(m_nPresenceCookie);
						m_nPresenceCookie = 0;
					}
				}

				// The updated list after the client monitoring change above...
				if (tmpMons.Count > 0)
				{
					List<string> list = new List<string>(tmpMons.Keys);
					sSubscribeJson = EvroTro.CAS.Api.Presence.CASPresence.GetSimplePresenceJson(list.ToArray());
				}

				// If no address remains, only the cancel is posted; otherwise the new subscription
				// is sent before the old one is cancelled.
				if (!(string.IsNullOrEmpty(sSubscribeJson))) 
					PostRequest(sSubscribeJson, ProcessRequestResponse, nToken);

				if (!string.IsNullOrEmpty(sUnsubscribeJson)) 
					PostRequest(sUnsubscribeJson, ProcessRequestResponse);
			}
		}

		//-------------------------------------------------
		public string[] GetBulkInitializationRequests()
		{
			string[] results = null;
			// Builds a single subscription request for the whole current set, or an empty array
			// when nothing is monitored.
			if (m_listMons.Count > 0)
			{
				List<string> list = new List<string>(m_listMons.Keys);
				results = new string[] { EvroTro.CAS.Api.Presence.CASPresence.GetSimplePresenceJson(list.ToArray()) };
			}
			else
			{
				results = new string[] { };
			}
			return results;
		}

		//-------------------------------------------------
		public CASSubscription[] GetBulkInitializationSubscriptions()
		{
			//Would rather not have to subscribe to get the data events
			return new CASSubscription[] { };
		}

		//-------------------------------------------------
		public void BulkInitializationResponseCallback(ICASResponse response, object oParams)
		{
			// Bulk responses go through the same path as MonitorPresence responses, so they also
			// reset the cookie and refill the cache.
			ProcessRequestResponse(response, oParams);
		}

		//-------------------------------------------------
		public void Dispose()
		{

		}

		//-------------------------------------------------
		private CASFullPresence GenerateTelephonyPresence(string strAddress)
		{
			CASFullPresence retVal = null;
			lock (m_oLock)
			{
				// Returns null when the address has no cached state yet.
				m_dictCASPresence.TryGetValue(strAddress, out retVal);
			}
			return retVal;
		}

		//-------------------------------------------------
		private void SendCurrentStatus(SimplePresenceMonitorClient MonCli)
		{
			if (MonCli != null && MonCli.EventHandler != null)
			{
				foreach (string s in MonCli.ListXMons)
				{
					// Each call invokes the handler synchronously with the cached state for that
					// one address.
					GetTelePresence(s, MonCli.EventHandler);
				}
			}
		}

		//-------------------------------------------------
		private void ProcessRequestResponse(ICASResponse response, object oParams)
		{
			// Only responses with topic presence and message get-simple-presence are acted on; all
			// others are only traced.
			if (response != null)
			{
				ShoreTrace.TraceLn(ShoreTrace.Flags.ETLAPI, "SimplePresence Response: " + response.JsonStr);
				string sTopic = response.Topic;
				switch (sTopic)
				{
					case "presence": // CASPresence.TopicSimplePresence:
					{ 
						string sMessage = response.Message;
						switch (sMessage)
						{
							case "get-simple-presence": // CASPresence.MessageGetSimplePresence:
							{
								lock (m_oLock)
								{
									bool bLatest = !(oParams is int) || (int)oParams == m_nSubscribeToken;
									if (!bLatest)
									{
										JsonObject ojsonOld = JsonUtilities.ParseJsonObject(response.JsonStr);
										int nOldCookie = (ojsonOld != null) ? JsonUtilities.JInt(ojsonOld, "cookie") : 0;
										if (nOldCookie != 0)
											PostRequest(EvroTro.CAS.Api.Presence.CASPresence.CancelSimplePresenceJson(nOldCookie), ProcessRequestResponse);
									}
									OnGetSimplePresence(response.JsonStr, bLatest);
								}
							} break;
						}
					} break;
				}
			}
		}

		//-------------------------------------------------
		private void OnGetSimplePresence(string sJson, bool bLatest)
		{
			JsonObject ojson = JsonUtilities.ParseJsonObject(sJson);
			if (ojson != null)
			{
				lock(m_oLock)
				{
					// The stored cookie is overwritten with the one in the latest subscription's response,
					// which lets the events of the new subscription pass the check in OnSimplePresenceEvent.
					if (bLatest)
						m_nPresenceCookie = JsonUtilities.JInt(ojson, "cookie");
					JsonDictionary jsondict = new JsonDictionary(ojson["presence"] as JsonArray);
					foreach (JsonDictionaryItem item in jsondict)
					{
						string address = item.GetString("addr");
						if (!string.IsNullOrEmpty(address))
						{
							// The integers from the JSON are cast straight to the enums, so values
							// outside the defined members are kept as they are.
							CASPresence cp = (CASPresence) item.GetInt("presence");
							CallHandlingMode chm = (CallHandlingMode)item.GetInt("chm");
							string chmCustomString = item.GetString("chm-custom-name");
							CHMIndicator chmIndicator = (CHMIndicator)item.GetInt("chm-status-indicator");

							// Both branches leave exactly one entry per address, holding the
							// newest values.
							if (m_dictCASPresence.ContainsKey(address))
							{
								m_dictCASPresence[address] = new CASFullPresence(address, cp, chm, chmCustomString, chmIndicator);
							}
							else
							{
								m_dictCASPresence.Add(address, new CASFullPresence(address, cp, chm, chmCustomString, chmIndicator));
							}
							// Handlers run while m_oLock is held, so they execute synchronously on
							// the thread that delivered the response.
							SendEvents(address, cp, chm, chmCustomString, chmIndicator);			// Send simple and full events
						}
					}
				}
			}
		}

		//-------------------------------------------------
		private void OnSimplePresenceEvent(string sJson)
		{
			JsonObject ojson = JsonUtilities.ParseJsonObject(sJson);
			if (ojson != null)
			{
				lock (m_oLock)
				{
					// An event whose cookie differs from the current subscription's is ignored,
					// and so is every event while the cookie is zero.
					if (m_nPresenceCookie == JsonUtilities.JInt(ojson, "cookie"))
					{
						string address = JsonUtilities.JString(ojson, "addr");
						if (!string.IsNullOrEmpty(address))
						{
							CASPresence cp = (CASPresence)JsonUtilities.JInt(ojson, "presence");
							CallHandlingMode chm = (CallHandlingMode)JsonUtilities.JInt(ojson, "chm");
							string chmCustomString = JsonUtilities.JString(ojson, "chm-custom-name");
							CHMIndicator chmIndicator = (CHMIndicator)JsonUtilities.JInt(ojson, "chm-status-indicator");

							if (m_dictCASPresence.ContainsKey(address))
							{
								m_dictCASPresence[address] = new CASFullPresence(address, cp, chm, chmCustomString, chmIndicator);
							}
							else
							{
								m_dictCASPresence.Add(address, new CASFullPresence(address, cp, chm, chmCustomString, chmIndicator));
							}
							SendEvents(address, cp, chm, chmCustomString, chmIndicator);		// Send simple and full events
						}
					}
				}
			}
		}

		//--------------------------------------------------
		public override void OnProcessEvent(EvroTro.CAS.Connection.ICASEvent evt)
		{
			if (evt != null)
			{
				string sTopic = evt.Topic;
				switch (sTopic)
				{
					case "presence": // CASPresence.TopicSimplePresence:
					{ 
						string sMessage = evt.Message;
						switch (sMessage)
						{
							case "simple-presence-evt": // CASPresence.EventSimplePresenceEvt:        // Send simple only
							{
								ShoreTrace.TraceLn(ShoreTrace.Flags.ETLPORT, "SimplePresence Event: " + evt.JsonStr);
								// Pushed changes follow the same cache-then-notify path as full
								// responses, one address per event.
								OnSimplePresenceEvent(evt.JsonStr);
							} break;
						}
					} break;
				}
			}
		}

		//-------------------------------------------------
		private void SendEvents(string strAddress, CASPresence cp, CallHandlingMode chm, string chmCustomStr, CHMIndicator chmIndicator)
		{
			lock (m_oLock)
			{
				if (m_dictPresenceMon.Count > 0)
				{
					// The values are copied first because a handler may re-enter MonitorPresence
					// on this thread, and changing the dictionary while enumerating its values
					// would throw.
					SimplePresenceMonitorClient[] rgValues = new SimplePresenceMonitorClient[m_dictPresenceMon.Values.Count];
					m_dictPresenceMon.Values.CopyTo(rgValues, 0);
					foreach (SimplePresenceMonitorClient MonCli in rgValues)
					{
						if (m_dictPresenceMon.ContainsValue(MonCli))							// Since we're using a copy, may have been removed from monitors list, if so - skip it
						{
							if (MonCli.ListXMons != null)
							{
								if (MonCli.ListXMons.Contains(strAddress))
								{
									if (MonCli.EventHandler != null)
									{
										// A client gets an event only if the changed address is in
										// its own list, even when other clients caused the
										// subscription to include it.
										MonCli.EventHandler(this, new CASPresenceChangedEventArgs(cp, chm, chmCustomStr, chmIndicator, strAddress));
									}
								}
							}
						}
					}
				}
			}
			
		}	


		//-------------------------------------------------
        private void PrintLevelOneTrace(string strJson)
        {
            // Writes a one-line summary of request id, timestamp, topic and message before the
            // full JSON is traced.
            JsonObject ojson = JsonUtilities.ParseJsonObject(strJson);
            if (ojson != null)
            {
                string sTopic = ojson["topic"].ToString();
                string sMsg = ojson["message"].ToString();
                string sReqId = ojson["request-id"].ToString();
                string sTimeStamp = ojson["timestamp"].ToString();
                ShoreTrace.TraceLn(string.Format("ReqId = {0},TT={1},{2},{3}", sReqId, sTimeStamp, sTopic, sMsg));
            }
        }

		//-------------------------------------------------
		private void PostRequest(string sJson, CASResponseCallback callback)
		{
            PrintLevelOneTrace(sJson);
			ShoreTrace.TraceLn(ShoreTrace.Flags.ETLAPI, "SimplePresence.PostRequest: " + sJson);
			// Each constructor sets only one of the two clients, so normally just one branch runs.
			if (m_oClient != null)
			{
				m_oClient.PostRequest(sJson, callback);
			}
			if (m_oSharedClient != null)
			{
				m_oSharedClient.PostRequest(sJson, callback);
			}
		}

		//-------------------------------------------------
		private void PostRequest(string sJson, CASResponseCallback callback, object oParams)
		{
            PrintLevelOneTrace(sJson);
			ShoreTrace.TraceLn(ShoreTrace.Flags.ETLAPI, "SimplePresence.PostRequest: " + sJson);
			if (m_oClient != null)
			{
				m_oClient.PostRequest(sJson, callback, oParams);
			}
			if (m_oSharedClient != null)
			{
				m_oSharedClient.PostRequest(sJson, callback, oParams);
			}
		}

		//-------------------------------------------------
		public void PostRequest(string sJson, CASResponseCallback callback, CASRequestFlags eFlags, string sTag, object oParams)
		{
            PrintLevelOneTrace(sJson);
			ShoreTrace.TraceLn(ShoreTrace.Flags.ETLAPI, string.Format("SimplePresence.PostRequest: flag {0}, tag {1}, request {2}", eFlags, sTag, sJson));
			if (m_oClient != null)
			{
				m_oClient.PostRequest(sJson, callback, eFlags, sTag, oParams);
			}
			if (m_oSharedClient != null)
			{
				m_oSharedClient.PostRequest(sJson, callback, eFlags, sTag, oParams);
			}
		}

		//-------------------------------------------------
		public void GetTelePresence(string sAddress, CASPresenceChangedEventHandler func)
		{
			if (func != null)
			{
				// If the address is not cached or func is null, no callback is made.
				CASFullPresence cp = GenerateTelephonyPresence(sAddress);
				if (cp != null)
				{
					func(this, new CASPresenceChangedEventArgs(cp.casPresence, cp.CHM, cp.CustomString, cp.CustomIndicator, cp.Address));
				}
			}
		}

	}		// class SimplePresenceMonitor

}		// namespace
