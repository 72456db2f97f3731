/*
 * Bridges a COM presence adapter to the phone system's contact search and presence monitoring, and
 * runs all adapter work on one private background thread. When the adapter asks for contact info,
 * the addresses are collected and looked up as one batch once a second passes with no new request.
 * Each contact found is pushed back to the adapter, and its extension joins a shared list that is
 * handed to the presence monitor. Presence-change events are turned into a status value plus a
 * note and sent to the adapter. Every method that touches the adapter first checks which thread it
 * is on and, if needed, queues itself as a delegate request that the worker runs in order. Start
 * creates the single instance and looks up the user's own contact; Stop disposes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Interop.Tapi;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;
using OutlookPresenceProviderLib;
using PresenceBubbleApp.Utils;


namespace EvroTro.App.MicrosoftOfficeAppsPresenceProvider
{
    internal class STCommunicator : ISTCommunicator, IDisposable
    {
        ////////////////////////////////////////////////////////////////
        #region Constants and Data Members

            /// <summary>
            /// timeout for synchronously waiting for CAS to respond to a request. (10000 ms == 10 s).
            /// </summary>
            private const int TIMEOUT_CAS_SYNC_REQUEST = 10000;

            /// <summary>
            /// Single instance of STCommunicator 
            /// </summary>
            private static STCommunicator sm_oSTCommunicator; 

            /// <summary>
            /// Object for synchronizing access to sm_oSTCommunicator.
            /// </summary>
            private static object sm_oLock = new object();

            /// <summary>
            /// Object for synchronizing access to STCommunicator members.
            /// </summary>
            private object m_oLock;

            /// <summary>
            /// Flag indicating whether or not this object has been disposed.
            /// </summary>
            private bool m_fDisposed;

            /// <summary>
            /// Thread on which this STCommunicator object runs.
            /// </summary>
            private Thread m_oThread;

            /// <summary>
            /// Event used to stop STCommunicator's thread.     
            /// </summary>
            private EventWaitHandle m_oStopEvent;

            /// <summary>
            /// Event used to signal when to process requests.  
            /// </summary>
            private EventWaitHandle m_oProcessRequestEvent;

            /// <summary>
            /// Queue of requests.  
            /// </summary>
            private Queue m_oRequestQueue;

            /// <summary>
            /// STCommunicatorAdapter object.
            /// </summary>
            private STCommunicatorAdapterClass m_oSTCommunicatorAdapter;


            //private,Timer for Monitoring
            private System.Timers.Timer m_PendingLookUpTimer;
            /// <summary>
            /// Addresses waiting for the next batched lookup, with repeats skipped on add. The list
            /// is also its own lock object, because both adapter calls and the timer's thread-pool
            /// callback use it.
            /// </summary>
            private List<String> m_PendingLookUps = new List<string>();

            /// <summary>
            /// Restarted on each removal, so several removals within one second lead to a single
            /// re-issue of presence monitoring with the reduced extension list.
            /// </summary>
            private System.Timers.Timer m_ConactRemoveTimer;

            //Active Extnsion List
            private List<string> m_ExtnList = new List<string>();
        #endregion

        #region ISTCommunicator Methods

            #region ISTCommunicator COM API

                /// <summary>
                /// make call
                /// </summary> 
                /// <param name="sNumber"></param>
                /// <param name="sName"></param>
                /// <returns></returns>
                public void MakeCall(string sNumber, string sName)
                {
                    ShoreTrace.TraceLn("OutlookPresenceProviderClient.MakeCall: number=" + sNumber + ", name=" + sName);

                    // A null or empty number places no call and is only traced. Otherwise the call
                    // is placed, and the init-call action's text form, with an empty payload, is
                    // written to standard output.
                    if (!String.IsNullOrEmpty(sNumber))
                    {
                        //  Call number.
                        PCMTapi.Instance.MakeCall(sNumber, sName);
                        Console.WriteLine(new ActionSend(ActionSend.MANHATTAN_ACTION_INIT_CALL, "").ToString());
                    }
                    else
                    {
                        ShoreTrace.TraceLn("OutlookPresenceProviderClient.MakeCall: no sNumber param, name=" + sName);
                    }
                }

                /// <summary>
                /// send instant message.
                /// </summary>
                /// <param name="oParticipants">array of EvroTro In-Call IM-enabled contact addresses</param>
                /// <param name="hWndIM">Pointer to IM window (not used) </param>
                /// <returns></returns>
                public void SendIM(object oParticipants, out int hWndIM)
                {
                    ShoreTrace.TraceLn("OutlookPresenceProviderClient.SendIM: called");
                    // The window handle is always reported as 0, whatever the participants are.
                    hWndIM = 0; 

                    string sParticipants = "";

                    // Only an object array whose first element is a string is handled. Any other
                    // input, including an empty array, sends nothing and returns normally.
                    if ( oParticipants.GetType().IsArray )
                    {
                        object[] cnrParticipants = (object[])oParticipants;

                        if ( cnrParticipants.Length > 0 )
                        {
                            if ( cnrParticipants[0].GetType() == typeof(string) )
                            {
                                // Joins the addresses with semicolons and no trailing separator;
                                // the separator goes before every address except the first. For
                                // example, {"a@x", "b@x"} gives "a@x;b@x".
                                foreach (string sAddress in cnrParticipants)
                                {
                                    if (sParticipants.Equals(String.Empty) == false)
                                    {
                                        sParticipants += ";";
                                    }

                                    sParticipants += sAddress;
                                }

                                // The joined list becomes the payload of an init-conversation
                                // action, which is traced and then written to standard output in
                                // its text form.
                                ActionSend oActionSend = new ActionSend(ActionSend.MANHATTAN_ACTION_INIT_CONVERSATION, sParticipants);

                                ShoreTrace.TraceLn("OutlookPresenceProviderClient.SendIM: sending action=" + oActionSend.ToString());

                                Console.WriteLine(oActionSend.ToString());
                            }
                        }
                    }
                }

                /// <summary>
                /// Set/clear a contact's tagged status, used for backward compatibility with Communicator 9.2 only.
                /// </summary>
                /// <param name="sNumber"></param>
                /// <param name="sIMAddress"></param>
                /// <param name="fTag"></param>
                /// <returns></returns>
                public void Tag(string sNumber, string sIMAddress, string sName, bool fTag)
                {
                }

                /// <summary>
                /// Get information for contact(s) from specified address.
                /// </summary>
                /// <param name="sAddress"></param>
                /// <param name="oContact"></param>
                /// <returns></returns>
                public void GetContact(string sAddress, out CONTACT oContact)
                {
                    ShoreTrace.TraceLn("OutlookPresenceProviderClient.GetContact: sAddress=" + sAddress);                    

                    // The returned contact is only a placeholder built from the address, and it is
                    // offline unless it is the current user. Real details reach the adapter later,
                    // through GetContactsCallback, once the batched lookup completes.
                    oContact = new CONTACT();
                    oContact.sName = sAddress;
                    oContact.sEMailAddress = sAddress;
                    oContact.sEvroTroIMAddress = sAddress;
                    oContact.eStatus = MISTATUS.DISPID_eMoffline;

                    //self user, do nothing
                    if ( (oContact.sEMailAddress != null) &&
                         (UserConfig.Instance.EmailAddr != null) && 
                         (oContact.sEMailAddress.ToLower().Equals(UserConfig.Instance.EmailAddr.ToLower())))
                    {
                        oContact.eStatus = MISTATUS.DISPID_eMonline;
                    }

                    // Adds the address to the next batch, ignoring repeats, so each address is
                    // looked up at most once per batch.
                    lock (m_PendingLookUps)
                    {
                        if (m_PendingLookUps.IndexOf(sAddress) < 0)
                        {
                            m_PendingLookUps.Add(sAddress);
                        }
                    }

                    // Each call stops and restarts a one-second timer, so the lookup fires only
                    // after a full second with no new request. Example: addresses arriving at 0 s,
                    // 0.4 s and 0.8 s produce one batch of three at about 1.8 s.
                    if (m_PendingLookUpTimer == null)
                    {
                        m_PendingLookUpTimer = new System.Timers.Timer();
                        m_PendingLookUpTimer.Interval = 1000;
                        m_PendingLookUpTimer.Elapsed += new System.Timers.ElapsedEventHandler(PendingLookUpTimer_Elapsed);
                    }
                    else
                    {
                        //Stop already running timer
                        m_PendingLookUpTimer.Stop();
                    }
                    //Start Timer again...otherwise 
                    m_PendingLookUpTimer.Start();

                    return;
                }

                private void PendingLookUpTimer_Elapsed(Object sender,System.Timers.ElapsedEventArgs e)
                {
                    // System.Timers.Timer repeats by default; stopping it first makes it fire once
                    // per burst, and the next GetContact call starts it again.
                    m_PendingLookUpTimer.Stop();

                    string[] ContactAddress = new string[0];

                    // The whole pending list is copied and cleared under its lock. Addresses that
                    // arrive while the lookup runs therefore go into the next batch and are
                    // neither lost nor sent twice.
                    lock (m_PendingLookUps)
                    {
                        ContactAddress = m_PendingLookUps.ToArray();
                        //clear list.
                        m_PendingLookUps.Clear();
                    }

                    TraceLn("Contact lookup batch is requested for total address  " + ContactAddress.Length);

                    // This runs on a timer thread. Results come back to GetContactsCallback, which
                    // moves itself onto the worker thread before touching the adapter.
                    ContactSearch.Instance.LookupByIMAddressExact(
                                 true,
                                 false,
                                 ContactAddress,
                                 new GetContactCallbackDelegate(GetContactsCallback)
                                 );

                }


                /// <summary>
                /// Signature matching GetContactsCallback, so the callback can be queued as a
                /// Request and replayed on the worker thread.
                /// </summary>
                private delegate void GetContactCallbackDelegate(List<ContactSearchResult> cnrSearchResult);

                private void GetContactsCallback(List<ContactSearchResult> cnrSearchResult)
                {

                    // Search results may arrive on any thread. When not on the worker, the same
                    // call is queued with its argument list and this invocation returns at once.
                    if (InvokeRequired())
                    {
                        Enqueue(new GetContactCallbackDelegate(GetContactsCallback),
                        new object[] { cnrSearchResult });

                        return;
                    }

                    //search call back group by search items
                    foreach (ContactSearchResult srchRslt in cnrSearchResult)
                    {
                        // Every contact in every result is pushed to the adapter as offline, with
                        // the self, tagged, buddy and blocked flags cleared. Its real presence
                        // arrives later through monitoring events keyed by extension.
                        foreach (string sID in srchRslt.ContactsById.Keys)
                        {
                            CONTACT oContact = new CONTACT();

                            ContactItem oContactItem = srchRslt.ContactsById[sID];


                            GetAddresses(oContactItem.ContactPoints, ref oContact);
                            oContact.sName = oContactItem.Name;
                            oContact.eStatus = MISTATUS.DISPID_eMoffline;
                            oContact.sExtension = oContactItem.Extension;
                            oContact.sDefaultPhoneNumber = oContactItem.DefaultPhoneNumber;
                            oContact.sGroup = "";
                            oContact.fIsSelf = 0;
                            oContact.fIsTagged = 0;
                            oContact.fIsBuddy = 0;
                            oContact.fBlocked = 0;
                            oContact.eSource = (CONTACTSOURCE)oContactItem.ContactSource;
                            // Private contacts are sent hidden (1) and all others visible (0); a
                            // null item counts as not private.
                            oContact.fHidden = (short)(IsPrivateContact(oContactItem) ? 1 : 0);

                            // Without an adapter, for example after its COM creation failed, the
                            // update is skipped, but the extension is still added to the monitored
                            // list below.
                            if ( m_oSTCommunicatorAdapter != null )
                                m_oSTCommunicatorAdapter.UpdateContactInfo(ref oContact);

                            // The extension list is shared with ContactRemoved, which runs on the
                            // caller's thread, so it is locked here. Adding only unseen extensions
                            // keeps each one once, so a single Remove drops it completely.
                            lock (m_ExtnList)
                            {
                                if (m_ExtnList.IndexOf(oContactItem.Extension) < 0)
                                {
                                    //it adds only if extension is unique   add extnlist
                                    m_ExtnList.Add(oContactItem.Extension);
                                }
                            }
                        }
                    }

                    // Monitoring is re-issued once per batch with the whole updated extension
                    // list, not once per contact.
                    MonitorContactPresence();
                }

                /// <summary>
                /// Parameterless signature so MonitorContactPresence can be queued from the removal
                /// timer's thread.
                /// </summary>
                private delegate void MonitoringContactPresenceDelegate();

                private void MonitorContactPresence()
                {
                    // Queued when reached from the removal timer's thread; from
                    // GetContactsCallback it already runs on the worker and continues directly.
                    if (InvokeRequired())
                    {
                        Enqueue(new MonitoringContactPresenceDelegate(MonitorContactPresence));
                        return;
                    }

                    lock (m_ExtnList)
                    {
                        // When no extensions remain, the monitor is called with null instead of a
                        // client, under the same "OutlookPresence" key used on every call.
                        SimplePresenceMonitorClient JabberPresencePollingReq = null;

                        if ((m_ExtnList != null) && (m_ExtnList.Count > 0))
                        {
                            // The client is given the shared list object itself and routes
                            // presence changes to Tapi_TelephonyPresenceChangedEvent.
                            JabberPresencePollingReq = new SimplePresenceMonitorClient(m_ExtnList,new CASPresenceChangedEventHandler(Tapi_TelephonyPresenceChangedEvent));
                        }

                        SimplePresenceMonitor.Instance.MonitorPresence("OutlookPresence", JabberPresencePollingReq);

                        TraceLn("Total active extn monitor are " + m_ExtnList.Count);
                    }

                }


                /// <summary>
                /// Matches the presence event handler so the event can be queued together with its
                /// sender and arguments.
                /// </summary>
                private delegate void CASPresenceChangedDelegate(object sender, CASPresenceChangedEventArgs e);

                private void Tapi_TelephonyPresenceChangedEvent(object sender, CASPresenceChangedEventArgs e)
                {
                    // Monitor events are moved onto the worker thread before anything reaches the
                    // adapter.
                    if (InvokeRequired())
                    {
                        Enqueue(new CASPresenceChangedDelegate(Tapi_TelephonyPresenceChangedEvent),
                        new object[] { sender, e });
                        return;
                    }

                    // The note sent with the status is the custom text in Custom mode, the
                    // formatted Vacation name in Vacation mode, and empty in every other mode.
                    string sCustomStatus = "";
                    if (e.CHMMode == CallHandlingMode.Custom)
                    {
                        sCustomStatus = e.CHMString;
                    }
                    if (e.CHMMode == CallHandlingMode.Vacation)
                    {
                        sCustomStatus = EnumFormatter.Format(CallHandlingMode.Vacation);
                    }
                    // sStatusMsg receives the descriptive text from the conversion but only
                    // appears in the trace line; the adapter receives sCustomStatus as its note.
                    string sStatusMsg = "";
                    CONTACT oContact = new CONTACT();
                    oContact.eStatus = ConvertStatusByCASPresenceChangedEventArgs(e, ref sStatusMsg);
                    TraceLn("Presence Update received for : " + e.Address + " status:" + sStatusMsg);
                    // The event address is passed in the extension position, with flags telling
                    // the adapter to match by extension and apply the status; tagging is always
                    // passed as false.
                    UpdateStatus(e.Address, UPDATEFLAGS.UPDATEFLAGS_USE_EXTENSION | UPDATEFLAGS.UPDATEFLAGS_USE_STATUS, oContact.eStatus, sCustomStatus, false);
                }

            #endregion

            #region ISTCommunicator Callbacks

                /// <summary>
                /// Output text to debug
                /// </summary>
                /// <param name="sMessage"></param>
                /// <returns></returns>
                public void Trace( string sMessage )
                {
                    ShoreTrace.TraceLn(sMessage);
                }

                /// <summary>
                /// Returns whether or not there's a valid IM account.
                /// </summary> 
                /// <param name="fValidIMAccount"></param>
                /// <returns></returns>
                public void HasValidIMAccount(out System.Boolean fValidIMAccount)
                {
                    // Always reports a valid IM account; nothing is checked.
                    fValidIMAccount = true;
                }

                /// <summary>
                /// Get presence state display string.
                /// </summary>
                /// <param name="eStatus"></param>
                /// <param name="sDescription"></param>
                /// <returns></returns>
                public void GetStatusDescription( MISTATUS eStatus, out string sDescription)
                {
                    // Mapping happens in two steps: the adapter status becomes an IMPresenceState,
                    // and that state's formatted name is returned. For example,
                    // DISPID_eMdonotdisturb gives the text for OnThePhone.
                    sDescription = EnumFormatter.Format( ConvertStatus( eStatus ) );
                }

                public void ContactRemoved(string sAddress, string sExt)
                {
                    TraceLn("Contact removed : " + sAddress + " - " + sExt);
                    // Only the extension is removed; the address is only traced. Remove drops the
                    // first match, which is the only one, because extensions are added once.
                    lock (m_ExtnList)
                    {
                        m_ExtnList.Remove(sExt);
                    }
                    // Uses the same one-second restart pattern as lookups, so removals within a
                    // second of each other lead to one monitoring re-issue.
                    if (m_ConactRemoveTimer == null)
                    {
                        m_ConactRemoveTimer = new System.Timers.Timer();
                        m_ConactRemoveTimer.Interval = 1000;
                        m_ConactRemoveTimer.Elapsed += new System.Timers.ElapsedEventHandler(ConactRemoveTimer_Elapsed);
                    }
                    else
                    {
                        //Stop already running timer
                        m_ConactRemoveTimer.Stop();
                    }
                    //Start Timer again...otherwise 
                    m_ConactRemoveTimer.Start();
                }

                private void ConactRemoveTimer_Elapsed(Object sender, System.Timers.ElapsedEventArgs e)
                {
                    // Stops the repeating timer so it fires once per burst, then re-issues
                    // monitoring with the extensions that remain.
                    m_ConactRemoveTimer.Stop();
                    MonitorContactPresence();
                }


            #endregion

        #endregion

        #region Manager functions


            /// <summary>
            /// Retrieves the single instance of STCommunicator.
            /// </summary> 
            /// <returns></returns>
            public static void Start()
            {
                ShoreTrace.TraceLn("STCommunicator.Start");

                // Creates the single instance once, under the static lock; later calls do nothing.
                // The self lookup starts only if both services are already connected; otherwise
                // this call never adds the user's own contact.
                lock (sm_oLock)
                {
                    if (sm_oSTCommunicator == null)
                    {
                        sm_oSTCommunicator = new STCommunicator();

                        //init by self lookup.
                        sm_oSTCommunicator.SelfUserLookUp();
                    }
                }

                return;
            }
            /// <summary>
            /// Stops the single instance of STCommunicatorgrates.
            /// </summary> 
            /// <returns></returns>
            public static void Stop()
            {
                ShoreTrace.TraceLn("STCommunicator.Stop");

                lock (sm_oLock)
                {
                    if (sm_oSTCommunicator != null)
                    {
                        // Disposing signals the worker to stop, and clearing the field lets a
                        // later Start build a fresh instance.
                        sm_oSTCommunicator.Dispose();
                        sm_oSTCommunicator = null;
                    }
                }

                return;
            }
            /// <summary>
            /// Destructor
            /// </summary>
            ~STCommunicator()
            {
                // The finalizer takes the same once-only path as Dispose: it unsubscribes from
                // registry changes and signals the worker to stop.
                Dispose(false);
            }

            /// <summary>
            /// Called to Dispose.
            /// </summary> 
            /// <returns></returns>
            public void Dispose()
            {
                Dispose(true);

                GC.SuppressFinalize(this);
            }

            private void RegistryData_RegistryDataChanged(object sender, EventArgs e)
            {
                SetTraceFlag();
            }
            private STCommunicator()
            {
                m_oLock = new object();

                lock (m_oLock)
                {
                    m_fDisposed = false;

                    // Both events start unsignalled and are manual-reset. The stop event stays set
                    // once it is set, and the request event stays set until Dequeue finds the
                    // queue empty.
                    m_oStopEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
                    m_oProcessRequestEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
                    m_oRequestQueue = new Queue();

                    // The worker copies the creating thread's UI culture, so culture-dependent
                    // text produced there matches it. It is a background thread, so it does not
                    // keep the process alive.
                    m_oThread = new Thread(new ThreadStart(ProcessRequests));
                    m_oThread.Name = "OutlookPresenceProviderClientThread";
                    m_oThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    m_oThread.IsBackground = true;

                    m_oThread.Start();
                    // Registry changes re-apply the trace settings. Dispose removes this handler
                    // with an equal delegate, which unsubscribes it because delegate equality
                    // compares target and method.
                    RegistryData.RegistryDataChanged += new System.EventHandler(RegistryData_RegistryDataChanged);
                }
            }

            private void SelfUserLookUp()
            {
                // Only proceed when UserConfig and ContactSearch are 'connected'.
                if (UserConfig.IsConnected && ContactSearch.IsConnected)
                {
                    // Lookup Self by IM Address.
                    ContactSearch.Instance.LookupByIMAddressNoPartial(
                        new string[]{UserConfig.Instance.IMUri},
                        new ContactSearch.OnSearchResultHandler(AddSelfAndContacts));
                }

                return;
            }

            private void AddSelfAndContacts(List<ContactSearchResult> cnrSearchResult)
            {
                // Moves the search results onto the worker. GetFirstContact then picks one contact
                // as the user's own entry; if it finds none, nothing is added.
                if (InvokeRequired())
                {
                    Enqueue(
                        new AddSelfAndContactsDelegate(AddSelfAndContacts),
                        new object[] { cnrSearchResult });

                    return;
                }

                ContactItem oContactItem = this.GetFirstContact(cnrSearchResult);

                if ( oContactItem != null )
                {
                        AddSelf(oContactItem);
                }
            }

            private delegate void AddSelfAndContactsDelegate(List<ContactSearchResult> cnrSearchResult);

            private int AddSelf(ContactItem oContactItem)
            {
                // Off the worker, the call is queued and 0 is returned at once; every path returns
                // 0.
                if (InvokeRequired())
                {
                    Enqueue(
                        new AddSelfDelegate(AddSelf), new Object[] { oContactItem });

                    return 0;
                }

                CONTACT oContact = new CONTACT();

                //Possibility Extension may not set already
                //so extract details from contact point.
                GetAddresses(oContactItem.ContactPoints, ref oContact);


                oContact.sName = oContactItem.Name;
                oContact.eStatus = MISTATUS.DISPID_eMoffline;
                oContact.sExtension = oContactItem.Extension;
                oContact.sDefaultPhoneNumber = oContactItem.DefaultPhoneNumber;
                oContact.sGroup = "";
                // The self entry is flagged as self and buddy and is never hidden, unlike
                // batch-lookup contacts, which get 0 for both flags and may be hidden.
                oContact.fIsSelf = 1;
                oContact.fIsTagged = 0;
                oContact.fIsBuddy = 1;
                oContact.fBlocked = 0;
                oContact.eSource = (CONTACTSOURCE)oContactItem.ContactSource;
                //self user, show always
                oContact.fHidden = 0;

                // Self is sent through SetSelfContactInfo rather than UpdateContactInfo and is
                // skipped when no adapter exists. Its extension is not added to the monitored list
                // here.
                if ( m_oSTCommunicatorAdapter != null )
                    m_oSTCommunicatorAdapter.SetSelfContactInfo(ref oContact);

                return 0;
            }


            private delegate int AddSelfDelegate(ContactItem oContactItem);

            /// <summary>
            /// Disposes of this object.
            /// </summary> 
            /// <param name="fDisposing"></param>
            /// <returns></returns>
            private void Dispose( bool fDisposing )
            {
                Thread oThread = null;

                // Under the member lock, and only once, this unsubscribes, signals the worker to
                // stop and forgets it. The thread is kept for joining only if it is still alive
                // and is not the calling thread, since a thread joining itself would never return.
                lock ( m_oLock )
                {
                    if ( !m_fDisposed )
                    {
                        RegistryData.RegistryDataChanged -= new System.EventHandler(RegistryData_RegistryDataChanged);
                        if (m_PendingLookUpTimer != null)
                        {
                            m_PendingLookUpTimer.Dispose();
                        }
                        if (m_ConactRemoveTimer != null)
                        {
                            m_ConactRemoveTimer.Dispose();
                        }
                        if (fDisposing)
                        {
                            SimplePresenceMonitor.Instance.MonitorPresence("OutlookPresence", null);
                        }
                        if ( m_oThread != null )
                        {
                            if (!m_oThread.Equals(Thread.CurrentThread) && m_oThread.IsAlive)
                            {
                                oThread = m_oThread;
                            }
                            
                            m_oStopEvent.Set();
                            m_oThread = null;
                        }

                        m_fDisposed = true;
                    }
                }

                // The join happens outside the lock, because the worker takes m_oLock while
                // draining and finalizing; joining while holding the lock could block both
                // threads. The join is made only when the caller is a background thread; a
                // foreground caller returns without waiting.
                if (oThread != null)
                {
                    if (Thread.CurrentThread.IsBackground)
                    {
                        oThread.Join();
                    }
                }
            }

            /// <summary>
            /// Enqueues the specified request object.
            /// </summary> 
            /// <param name="oRequest"></param>
            private void Enqueue( Request oRequest ) 
            {
                lock ( m_oLock ) 
                {
                    // Queues and signals under the same lock that Dequeue uses to reset the event.
                    // A request added while the worker empties the queue therefore cannot leave
                    // the event reset with work still pending.
                    m_oRequestQueue.Enqueue( oRequest ); 
            
                    m_oProcessRequestEvent.Set();
                } 
            }

            /// <summary>
            /// Enqueues the specified request object.
            /// </summary> 
            /// <param name="oDelegate"></param>
            /// <param name="cnrArg"></param>
            private void Enqueue( System.Delegate oDelegate, params Object[] cnrArg ) 
            {
                lock ( m_oLock ) 
                {
                    // The lock is re-entrant, so the other overload taking m_oLock again on this
                    // thread does not block.
                    Enqueue(new Request(oDelegate, cnrArg));
                } 
            }

            /// <summary>
            /// Dequeues the next request object, or null if the queue is empty.
            /// </summary> 
            private Request Dequeue() 
            {
                Request oRequest = null;

                lock ( m_oLock ) 
                {
                    if ( m_oRequestQueue.Count > 0 ) 
                    {
                        oRequest = (Request)m_oRequestQueue.Dequeue();
                    } 
 
                    // Resets the event only when this call leaves the queue empty, so the worker's
                    // outer wait blocks until the next Enqueue.
                    if ( m_oRequestQueue.Count == 0 ) 
                    {
                        m_oProcessRequestEvent.Reset();
                    } 
                }

                return oRequest;
            }

            /// <summary>
            /// Processes requests received on the queue.
            /// </summary>
            private void ProcessRequests()
            {
                // The adapter is created and released on this worker thread, and every adapter
                // call elsewhere is routed here, so only this thread touches the COM object.
                InitializeCommunicatorAdapter();

                WaitHandle[] cnrWait = new WaitHandle[] { m_oStopEvent, m_oProcessRequestEvent };

                // WaitAny returns the lowest signalled index. A set stop event (0) therefore ends
                // the loop even while requests are pending, and index 1 means requests are ready.
                while ( WaitHandle.WaitAny( cnrWait ) == 1 ) 
                { 
                    Request oRequest;

                    // Drains every queued request in arrival order before waiting again.
                    while ( ( oRequest = Dequeue() ) != null )
                    {
                        // An exception from one request is caught and its message is traced, so
                        // later requests still run.
                        try
                        {
                            oRequest.Delegate.DynamicInvoke(oRequest.Args);
                        }
                        catch ( Exception oException )
                        {
                            TraceLn("Queued request failed: " + oException);
                        }
                    } 
                } 

                // Runs once the stop event ends the loop; requests still queued at that point are
                // not executed.
                FinalizeCommunicatorAdapter();
            }

            /// <summary>
            /// Returns whether or not execution is on the communicator adapter thread.
            /// </summary> 
            /// <returns></returns>
            private bool InvokeRequired()
            {
                bool fInvokeRequired;

                lock (m_oLock)
                {
                    // True on any thread other than the worker. The comparison is made under
                    // m_oLock because Dispose clears m_oThread.
                    fInvokeRequired = !Thread.CurrentThread.Equals(m_oThread);
                }
                return fInvokeRequired;
            }

            /// <summary>
            /// Initializes the communicator adapter.
            /// </summary> 
            private void InitializeCommunicatorAdapter()
            {
                try
                {
                    lock (m_oLock)
                    {
                        // Registers this object with the adapter as its service provider. The
                        // SetTraceFlag call that follows runs directly, because this is the worker
                        // thread and the adapter now exists.
                        m_oSTCommunicatorAdapter = new STCommunicatorAdapterClass();

                        this.m_oSTCommunicatorAdapter.SetCommunicatorServiceProvider(this);

                        SetTraceFlag();
                    }
                }
                catch ( System.Runtime.InteropServices.COMException e )
                {
                    // If COM creation fails, the adapter stays null and every method that needs it
                    // skips the adapter call, but the worker keeps processing requests.
                    ShoreTrace.TraceLn("Failed to create STCommunicatorAdapterClass. Error = " + e.Message);
                }

            }

            /// <summary>
            /// Finalize the communicator adapter.
            /// </summary> 
            private void FinalizeCommunicatorAdapter()
            {
                lock ( m_oLock )
                {
                    if ( m_oSTCommunicatorAdapter != null )
                    {
                        // Clears the adapter's reference back to this object before releasing the
                        // COM object, then nulls the field so later calls skip it.
                        m_oSTCommunicatorAdapter.SetCommunicatorServiceProvider(null);

                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_oSTCommunicatorAdapter);

                        m_oSTCommunicatorAdapter = null;
                    }
                }
            }

            enum EContactGroup
            {
                GROUP_PERMANENT,
                GROUP_TRANSIENT
            };

            private static MISTATUS ConvertStatusByCASPresenceChangedEventArgs( CASPresenceChangedEventArgs args , ref string strStatus)
            {
                // The text defaults to "On the phone". It keeps that value for the five telephony
                // states below and for any call-handling mode the switch does not list, which
                // yields offline.
                strStatus = "On the phone";
                // These five telephony states are checked before the call-handling mode, and all
                // of them give DISPID_eMdonotdisturb, which ConvertStatus shows as OnThePhone.
                if (args.TelephonyPresence == CASPresence.Online_Available)
                {
                    return MISTATUS.DISPID_eMdonotdisturb;
                }

                if (args.TelephonyPresence == CASPresence.Online_DispatchableBusy)
                {
                    return MISTATUS.DISPID_eMdonotdisturb;
                }

                if (args.TelephonyPresence == CASPresence.Online_DispatchableAvailable)
                {
                    return MISTATUS.DISPID_eMdonotdisturb;
                }

                if (args.TelephonyPresence == CASPresence.Online_ACDAgent_Available)
                {
                    return MISTATUS.DISPID_eMdonotdisturb;
                }
                if (args.TelephonyPresence == CASPresence.Online_ACDAgent_WrapUp)
                {
                    return MISTATUS.DISPID_eMdonotdisturb;
                }

                MISTATUS eStatus = MISTATUS.DISPID_eMoffline;

                // Otherwise the call-handling mode decides. For example, Metting gives
                // DISPID_eMinameeting, while Break and Vacation both give
                // DISPID_eMawayfromcomputer.
                switch (args.CHMMode)
                {
                    case CallHandlingMode.Unknown:
                        strStatus = "Unknown";
                        eStatus = MISTATUS.DISPID_eMoffline;
                        break;
                
                    case CallHandlingMode.Present:
                        strStatus = "Availabale";
                        eStatus = MISTATUS.DISPID_eMonline;
                        break;
                
                    case CallHandlingMode.Metting:
                        strStatus = " In A Meeting";
                        eStatus = MISTATUS.DISPID_eMinameeting;
                        break;
                
                    case CallHandlingMode.Break:
                        strStatus = " Out of office";
                        eStatus = MISTATUS.DISPID_eMawayfromcomputer;
                        break;
                
                    case CallHandlingMode.Vacation:
                        strStatus = "Vacation";
                        eStatus = MISTATUS.DISPID_eMawayfromcomputer;
                        break;
                
                    case CallHandlingMode.Custom:
                        // Custom starts as busy and is refined by its indicator. An unlisted
                        // indicator keeps busy and leaves the "On the phone" text in front of the
                        // appended custom text.
                        eStatus = MISTATUS.DISPID_eMbusy;

                        switch (args.CHMModeIndicator)
                        {
                            case CHMIndicator.CHM_PRESENT:
                                strStatus=" Custom Available";
                                eStatus = MISTATUS.DISPID_eMonline;
                                break;

                            case CHMIndicator.CHM_METTING:
                                strStatus=" Custom Busy";
                                eStatus = MISTATUS.DISPID_eMbusy;
                                break;

                            case CHMIndicator.CHM_NEW:
                                strStatus=" Custom Not Available";
                                eStatus = MISTATUS.DISPID_eMpresenting;
                                break;

                           default:
                                break;
                        }

                        // The custom text is always appended. For example, indicator CHM_PRESENT
                        // with text "Lunch" gives " Custom Available - Lunch" and an online
                        // status.
                        strStatus += " - " + args.CHMString;

                        break;

                    case CallHandlingMode.LimitedActions:
                        // LimitedActions maps to DISPID_eMpresenting, which ConvertStatus shows as
                        // DND.
                        eStatus = MISTATUS.DISPID_eMpresenting;
                        strStatus=" Do not distrurb";
                        break;

                }

                return eStatus;
            }

            private static IMPresenceState ConvertStatus( MISTATUS eStatus )
            {
                IMPresenceState eIMPresenceState;

                // Maps the adapter status to the display enum, pairing DISPID_eMdonotdisturb with
                // OnThePhone and DISPID_eMpresenting with DND. Any unlisted value becomes Offline.
                switch ( eStatus )
                {
                    case MISTATUS.DISPID_eMoffline:
                        eIMPresenceState = IMPresenceState.Offline;
                        break;

                    case MISTATUS.DISPID_eMminimized:
                        eIMPresenceState = IMPresenceState.Present;
                        break;

                    case MISTATUS.DISPID_eMonline:
                        eIMPresenceState = IMPresenceState.Available;
                        break;

                    case MISTATUS.DISPID_eMbusy:
                        eIMPresenceState = IMPresenceState.Busy;
                        break;

                    case MISTATUS.DISPID_eMberightback:
                        eIMPresenceState = IMPresenceState.BeRightBack;
                        break;

                    case MISTATUS.DISPID_eMidle:
                        eIMPresenceState = IMPresenceState.Idle;
                        break;

                    case MISTATUS.DISPID_eMaway:
                        eIMPresenceState = IMPresenceState.Away;
                        break;

                    case MISTATUS.DISPID_eMdonotdisturb:
                        eIMPresenceState = IMPresenceState.OnThePhone;
                        break;

                    case MISTATUS.DISPID_eMinameeting:
                        eIMPresenceState = IMPresenceState.Meeting;
                        break;

                    case MISTATUS.DISPID_eMpresenting:
                        eIMPresenceState = IMPresenceState.DND;
                        break;

                    default:
                        eIMPresenceState = IMPresenceState.Offline;
                        break;
                }

                return eIMPresenceState;
            }

            private static void GetAddresses(IList<IContactPoint> oContactPoints, ref CONTACT oContact)
            {
                // A null list leaves the contact unchanged. Later points of the same kind
                // overwrite earlier ones, so with two business numbers the last one wins.
                if (oContactPoints != null)
                {
                    foreach (IContactPoint contactPoint in oContactPoints)
                    {
                        switch (contactPoint.ContactPointType)
                        {
                            // Direct and External points are sorted the same way by field priority
                            // into work, mobile, home or custom numbers; points with any other
                            // priority are dropped.
                            case ContactPointType.Direct:
                                            switch(contactPoint.FieldPriority)
                                            {
                                                case FieldPriorityEnum.BUSINESS_FIELD_PRIORITY:
                                                    oContact.sWorkPhoneNumber = contactPoint.Address;
                                                    break;
                                                case FieldPriorityEnum.MOBILE_FIELD_PRIORITY:
                                                    oContact.sMobilePhoneNumber = contactPoint.Address;
                                                    break;
                                                case FieldPriorityEnum.HOME_FIELD_PRIORITY:
                                                    oContact.sHomePhoneNumber = contactPoint.Address;
                                                    break;
                                                case FieldPriorityEnum.CUSTOM_FIELD_PRIORITY:
                                                    oContact.sCustomPhoneNumber = contactPoint.Address;
                                                    break;
                                            }

                                break;

                            case ContactPointType.Email:
                                oContact.sEMailAddress = contactPoint.Address;
                                break;

                            case ContactPointType.InCall:
                                // The InCall point supplies the IM address that conversations use;
                                // ACD points are ignored.
                                oContact.sEvroTroIMAddress = contactPoint.Address; 
                                break;

                            case ContactPointType.ACD:
                                break;

                            case ContactPointType.External:
                                
                                switch (contactPoint.FieldPriority)
                                {
                                    case FieldPriorityEnum.BUSINESS_FIELD_PRIORITY:
                                        oContact.sWorkPhoneNumber = contactPoint.Address;
                                        break;
                                    case FieldPriorityEnum.MOBILE_FIELD_PRIORITY:
                                        oContact.sMobilePhoneNumber = contactPoint.Address;
                                        break;
                                    case FieldPriorityEnum.HOME_FIELD_PRIORITY:
                                        oContact.sHomePhoneNumber = contactPoint.Address;
                                        break;
                                    case FieldPriorityEnum.CUSTOM_FIELD_PRIORITY:
                                        oContact.sCustomPhoneNumber = contactPoint.Address;
                                        break;
                                }
                                break;
                        }
                    }
                }
               
                /////////////////////////////////////////////////
                /// EXTENSION IS NOT REQUIRED FOR MONITORING  
                /// BECAUSE I WILL SEND NOTIFICATION TO SAME PRESENCE TIGHT ADDRESS
                /// I RECIEVED FOR MONITORING
                /////////////////////////////////////////////////
            }

            private int UpdateStatus(string sExt, UPDATEFLAGS eUpdateFlags, MISTATUS eStatus, string sNote, bool fTagged)
            {
                // Queued when off the worker, returning 0 at once. The first argument is whatever
                // key the caller gives; the presence handler passes the monitored address together
                // with the extension flag.
                if (InvokeRequired())
                {
                    Enqueue(new UpdateStatusDelegate(UpdateStatus),
                        new object[] { sExt, eUpdateFlags, eStatus, sNote, fTagged });

                    return 0;
                }

                if ( this.m_oSTCommunicatorAdapter != null )
                    this.m_oSTCommunicatorAdapter.UpdateContactStatus(sExt, eUpdateFlags, eStatus, sNote, fTagged);

                return 0;
            }

            /// <summary>
            /// Parameter order must match UpdateStatus, because the queued object array is built in
            /// this order and replayed positionally.
            /// </summary>
            private delegate int UpdateStatusDelegate(string sAddress, UPDATEFLAGS eUpdateFlags, MISTATUS eStatus, string sNote, bool fTagged);


            private int SetTraceFlag()
            {
                // Queued when off the worker. It does nothing until the adapter exists, which is
                // why InitializeCommunicatorAdapter calls it once the adapter has been created.
                if (InvokeRequired())
                {
                    Enqueue(new SetTraceFlagDelegate(SetTraceFlag));

                    return 0;
                }

                if (this.m_oSTCommunicatorAdapter != null)
                {

                    // The debug registry value selects either the CTI, base, popup and policy
                    // trace flags or popup only, and the same value is passed on to the adapter.
                    if (RegistryData.PresenceBubbleDebug)
                    {
                        ShoreTrace.DebugFlags = ShoreTrace.Flags.Flag_CTI |
                                                ShoreTrace.Flags.Flag_Base |
                                                ShoreTrace.Flags.Flag_Popup |
                                                ShoreTrace.Flags.Flag_Policy;
                    }
                    else
                    {
                        ShoreTrace.DebugFlags = ShoreTrace.Flags.Flag_Popup;
                    }

                    this.m_oSTCommunicatorAdapter.SetTraceFlag(RegistryData.PresenceBubbleDebug);
                }
                return 0;
            }

            private delegate int SetTraceFlagDelegate();

            private void TraceLn(string sMessage)
            {
                //Trace with special pre text
                ShoreTrace.TraceLn("[PresenceProv] " + sMessage );
            }


            private ContactItem GetFirstContact(List<ContactSearchResult> cnrSearchResult)
            {
                //Empty Check 
                if ((cnrSearchResult == null) || (cnrSearchResult.Count < 1))
                {
                    //No Contact
                    return null;
                }

                //We need only first contant because Only First Item is Intersted In Itself - Contact
                ContactItem OutItem = null; //private 
                ContactItem InItem = null;//public
                // Only the first search result is examined. A contact with an InCall point wins
                // and stops the scan; otherwise the last contact seen with an Email point is
                // returned. Example: A (Email) then B (InCall) gives B, and A (Email) then C
                // (Email) gives C.
                ContactSearchResult FirstRule = cnrSearchResult[0];
                Dictionary<string, ContactItem>.ValueCollection.Enumerator itContactSearchResult = FirstRule.ContactsById.Values.GetEnumerator();

                while (itContactSearchResult.MoveNext())
                {
                    // A contact that holds both kinds of point becomes both candidates.
                    foreach (IContactPoint oContactPoint in itContactSearchResult.Current.ContactPoints)
                    {
                        if (oContactPoint.ContactPointType==ContactPointType.InCall)
                        {
                            OutItem = itContactSearchResult.Current;
                        }
                        else if (oContactPoint.ContactPointType == ContactPointType.Email)
                        {
                            InItem = itContactSearchResult.Current;                        
                        }
                    } //end of contact points
                    
                    if (OutItem != null)
                    {
                        //we got private contact nothing to do user win private contact over public in same case
                        break;

                    }//end of out points

                 }//emd of contact rule

                //set private priority if avalable
                return (OutItem == null) ? InItem : OutItem ;
            }

            private bool IsPrivateContact(ContactItem oContactItem)
            {
                return( (oContactItem != null) && (oContactItem.Private==true) );
            }

            /// <summary>
            /// A queued call of a delegate with its arguments.
            /// </summary>
            private class Request
            {
                /// <summary>
                /// Holds the target delegate and its argument array exactly as they were passed to
                /// Enqueue. ProcessRequests replays them with DynamicInvoke, so the arguments must
                /// match the delegate's parameters in number and type.
                /// </summary>
                private System.Delegate m_oDelegate;
                private object[] m_cnrArg;

                public Request(System.Delegate oDelegate, params object[] cnrArg)
                {
                    m_oDelegate = oDelegate;
                    m_cnrArg = cnrArg;
                }

                public System.Delegate Delegate
                {
                    get
                    {
                        return m_oDelegate;
                    }
                }

                public object[] Args
                {
                    get
                    {
                        return m_cnrArg;
                    }
                }
            }
        #endregion


    }
}
