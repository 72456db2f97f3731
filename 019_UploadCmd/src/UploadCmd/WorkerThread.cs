/*
 * Runs one background thread that applies contact changes in order. Callers post WorkerThreadItem
 * entries to a synchronized queue, and the thread applies each entry to a local SQLite contacts
 * store. While connected and not in chunked mode, the thread also sends each change to the server
 * as a single-contact request. Server replies and uploader results arrive on other threads and are
 * queued again, so store access stays on the worker thread. Failures switch to chunked mode, which
 * leads about ten seconds later to a full upload of the stored set through CASUploader. The
 * process-wide singleton needs SetClient before Connected is set or items are processed.
 */
using System;
using System.Collections.Generic;
using EvroTro.Tracing;
using EvroTro.PCM.Utils;
using EvroTro.PCM.ContactUpload;
using EvroTro.CAS.Api.ContactUpload;
using EvroTro.CAS.Connection;

namespace UploadCmd
{
    /// <summary>
    /// Holds a kind plus an untyped payload whose type depends on the kind. Add, Update and Delete
    /// carry ContactData, Resync carries List&lt;ContactData&gt; and CheckID carries a string id.
    /// ProcessCASResponse and PostprocessUpload carry an object[] pair, and UpdateUploadStatus
    /// carries ParametersEvent.
    /// </summary>
    internal class WorkerThreadItem
    {
        /// <summary>
        /// Nothing, and any kind without a case in ProcessWorkItem, is accepted and ignored once
        /// the store is open.
        /// </summary>
        public enum ItemType
        {
            Nothing,
            Add,
            Update,
            Delete,
            DeleteAll,
            Resync,
            ProcessCASResponse,
            PostprocessUpload,
            StopRunning,
            UpdateUploadStatus,
            CheckID
        }

        private ItemType m_type;
        private object m_params; // context

        public WorkerThreadItem(ItemType t, object c)
        {
            m_type = t;
            m_params = c;
        }

        public ItemType type
        {
            get { return m_type; }
        }

        public object Parameters
        {
            get
            {
                return m_params;
            }
        }
    }

    /// <summary>
    /// Serves as the IUploadCallback target of the CASUploader it starts. As a MarshalByRefObject
    /// it can be referenced across application domains.
    /// </summary>
    internal class WorkerThread : MarshalByRefObject, CASUploader.IUploadCallback
    {
        /// <summary>
        /// The only handoff between producers (UI thread, network callbacks, uploader) and the
        /// single consumer loop in WorkerThreadRoutine.
        /// </summary>
        private Evrotro.Generics.SyncQueue<WorkerThreadItem> m_SyncEvents = new Evrotro.Generics.SyncQueue<WorkerThreadItem>();
        private System.Threading.Thread m_Thread;
        /// <summary>
        /// Created at type initialization; no thread runs until Start.
        /// </summary>
        private static WorkerThread ms_instance = new WorkerThread();
        /// <summary>
        /// Opened by the first non-stop item and closed when the loop ends. It stays null while
        /// opening fails, so the next item tries again.
        /// </summary>
        private SQLiteStoreInterface.IContactsFile m_persistedContacts;
        private bool m_bConnected;
        private CASUploader m_oUploader;
        /// <summary>
        /// Set by a valid statistics reply and cleared on disconnect. A full upload waits until
        /// this is true.
        /// </summary>
        private bool m_bHaveServerStatistics = false;
        /// <summary>
        /// Requests a full upload; the loop reads it and clears it after each item.
        /// </summary>
        private bool m_bResync;
        /// <summary>
        /// While true, single-contact requests are not sent. It starts true, so no incremental
        /// request goes out until a full upload has been started.
        /// </summary>
        private bool m_bChunkedUpdate = true;
        /// <summary>
        /// Replaced by each statistics reply and each UpdateUploadStatus event.
        /// </summary>
        private int m_nUploadLimit = 500;
        private bool m_bUploadEnabledByAdmin = true;
        private bool m_bUploadWantedByUser = true;
        /// <summary>
        /// Keeps LIMIT_EXCEEDED from being traced on every upload until another result or a raised
        /// limit resets it.
        /// </summary>
        private bool m_bLimitExceededReported = false;
        /// <summary>
        /// Last timestamp issued or adopted from the server; GetTimestamp keeps new values strictly
        /// after it.
        /// </summary>
        private string m_sServerTimestamp = Timestamp.CurrTimeFormatted(true);
        /// <summary>
        /// Checked after each dequeue, so Stop ends the loop even when other items sit ahead of
        /// StopRunning.
        /// </summary>
        private bool m_bStopNow = false;
        private CASClient m_oClient;

        public static WorkerThread Instance { get { return ms_instance; } }

        /// <summary>
        /// The Connected setter, the incremental requests and GetConnectionParams all use m_oClient
        /// directly, so the client must be set before any of them run.
        /// </summary>
        public void SetClient(CASClient oClient)
        {
            m_oClient = oClient;
        }

        /// <summary>
        /// Locked because other threads set it while the worker reads it. Going online requests
        /// statistics unless they are already held. Going offline clears them, so a reconnect asks
        /// again and full uploads wait for the answer.
        /// </summary>
        public bool Connected
        {
            get
            {
                lock (this)
                {
                    return m_bConnected;
                }
            }
            set
            {
                lock (this)
                {
                    m_bConnected = value;
                    ShoreTrace.TraceLn("Connected:" + m_bConnected);
                    if (m_bConnected)
                    {
                        if (!m_bHaveServerStatistics)
                        {
                            string sRequestJson = Requests.GetStatistics();
                            // The reply arrives on a network thread, and CASStatisticsCallback
                            // queues it for the worker.
                            m_oClient.PostRequest(sRequestJson, CASStatisticsCallback);
                        }
                    }
                    else
                    {
                        m_bHaveServerStatistics = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only a real change has an effect. Turning upload off queues a DeleteAll that clears the
        /// local store for the source; turning it back on queues nothing.
        /// </summary>
        public bool UploadAllowed // called in UI thread
        {
            get
            {
                lock (this)
                {
                    return m_bUploadWantedByUser;
                }
            }
            set
            {
                lock (this)
                {
                    if (value != m_bUploadWantedByUser)
                    {
                        m_bUploadWantedByUser = value;
                        if (!m_bUploadWantedByUser)
                        {
                            // delete all contacts locally
                            EnqueueWork(new WorkerThreadItem(WorkerThreadItem.ItemType.DeleteAll, null));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A second call finds the thread already created and does nothing. The thread is a
        /// background thread, so it does not keep the process alive.
        /// </summary>
        public void Start()
        {
            if (m_Thread == null)
            {
                m_Thread = new System.Threading.Thread(WorkerThreadRoutine);
                m_Thread.IsBackground = true;
                m_Thread.Name = "UploadContactsAddInWrkThrd";
                m_Thread.Start();
            }
        }

        /// <summary>
        /// Sets the stop flag first, so whatever item the loop dequeues next ends it. StopRunning
        /// is queued to wake a Dequeue that is waiting. Join then blocks until the uploader is
        /// stopped and the store is closed. Stop does nothing if Start was never called.
        /// </summary>
        public void Stop()
        {
            if (m_Thread != null)
            {
                lock (this)
                {
                    m_bStopNow = true;
                }
                EnqueueWork(new WorkerThreadItem(WorkerThreadItem.ItemType.StopRunning, null));
                m_Thread.Join();
            }
        }

        // instance methods

        public void EnqueueWork(WorkerThreadItem item)
        {
            m_SyncEvents.Enqueue(item);
        }

        #region CASUploader.IUploadCallback

        public void Aborted(object context)
        {
            // not interested
            ShoreTrace.TraceLn(string.Format("Upload aborted for timestamp {0}.", (string)context));
        }

        /// <summary>
        /// Runs on the uploader's thread. The result and context are queued so that
        /// PostprocessUpload, which treats the context as the upload timestamp, runs on the worker
        /// thread.
        /// </summary>
        public void Finished(CASUploader.UploadResult eResult, string sSource, object context)
        {
            WorkerThread.Instance.EnqueueWork(new WorkerThreadItem(
            WorkerThreadItem.ItemType.PostprocessUpload, new object[] { eResult, context }));
        }

        public void Started(object context)
        {
            // not interested
        }

        public void Completed(object context)
        {
            // not interested
        }

        /// <summary>
        /// Uploader diagnostics go to the same trace, with errors prefixed.
        /// </summary>
        public void TraceHook(bool bError, string str)
        {
            if (bError) ShoreTrace.TraceLn("ERROR: " + str);
            else ShoreTrace.TraceLn(str);
        }
        #endregion

        #region private
        /// <summary>
        /// A success result only resets the limit-report flag. Any other result stores the upload
        /// timestamp plus one second for the source. Every failure except TOKEN_EXPIRED and
        /// LIMIT_EXCEEDED also sets Resync. For example, a failed upload at T stores T+1s, and the
        /// loop schedules a new full upload about ten seconds later.
        /// </summary>
        private void PostprocessUpload(CASUploader.UploadResult eResult, string sTimestamp)
        {
            ShoreTrace.TraceLn(string.Format("Upload has completed with result {0}, timestamp {1}",
                eResult, sTimestamp));
            if (eResult == CASUploader.UploadResult.NOTHING_TO_DO ||
                eResult == CASUploader.UploadResult.NO_ERROR)
            {
                // call succeeded. nothing else to do.
                System.Diagnostics.Trace.TraceError("Total number for import contact exceeded limit");
                m_bLimitExceededReported = false;
            }
            else
            {
                bool bSetTimestamp = true;
                if (eResult == CASUploader.UploadResult.TOKEN_EXPIRED)
                {
                    bSetTimestamp = false;
                    System.Diagnostics.Trace.TraceError("Abc token is expired. Will re-try after refreshing token");
                }
                else if (eResult == CASUploader.UploadResult.LIMIT_EXCEEDED)
                {
                    if (!m_bLimitExceededReported)
                    {
                        ShoreTrace.TraceLn(ErrorFormatter.FormatLimitExceeded(m_nUploadLimit, "Outlook"));
                        m_bLimitExceededReported = true;
                        System.Diagnostics.Trace.TraceError("Total number for import contact exceeded limit");
                    }
                    bSetTimestamp = false;
                }
                else
                {
                    System.Diagnostics.Trace.TraceError("Total number for import contact exceeded limit");
                    m_bLimitExceededReported = false;
                }

                // Stored whether or not bSetTimestamp is set; the flag only decides the resync
                // request.
                sTimestamp = Timestamp.AddSeconds(sTimestamp, 1);
                m_persistedContacts.SetTimestamp("Outlook", sTimestamp);
                if (bSetTimestamp)
                {
                    Resync = true;
                }
            }
        }

        // these functions are set by worker thread
        private bool Resync
        {
            get
            {
                return m_bResync;
            }
            set
            {
                m_bResync = value;
            }
        }

        /// <summary>
        /// Any assignment, even of the same value, stops and drops the running uploader, so each
        /// switch into chunked mode cancels a full upload in progress.
        /// </summary>
        private bool ChunkedUpdate
        {
            get { return m_bChunkedUpdate; }
            set
            {
                if (m_oUploader != null)
                {
                    m_oUploader.StopUpload();
                    m_oUploader = null;
                }
                m_bChunkedUpdate = value;
            }
        }

        // called inside Contact Upload Worker Thread
        private string GetTimestamp()
        {
            // Returns a timestamp strictly after the last one. If the clock is at or behind
            // m_sServerTimestamp, the result is that value plus one second; otherwise it is the
            // current time. For example, with last 10:00:05 and clock 10:00:05 the result is
            // 10:00:06; with clock 10:00:09 it is 10:00:09.
            string currDateTime = Timestamp.CurrTimeFormatted(true);
            if (Timestamp.IsSameOrBefore(currDateTime, m_sServerTimestamp))
            {
                m_sServerTimestamp = Timestamp.AddSeconds(m_sServerTimestamp, 1);
                return m_sServerTimestamp;
            }
            else
            {
                m_sServerTimestamp = currDateTime;
                return currDateTime;
            }
        }

        /// <summary>
        /// Removes the contact locally; an id that is not stored ends the call with no server
        /// request. In incremental mode one delete is posted, and a throw while posting falls back
        /// to chunked mode. Whenever nothing was posted, the new timestamp is saved for the source.
        /// </summary>
        private void DeleteContact(ContactData cd)
        {
            string sTimestamp = GetTimestamp();
            bool bCASFailed = true;
            if (!m_persistedContacts.DeleteContact("Outlook", cd))
            {
                // contact not found in local db
                return;
            }
            // Going offline turns chunked mode on. If chunked mode was off, the change makes the
            // loop schedule a full upload.
            if (!Connected)
            {
                ChunkedUpdate = true;
            }
            if (!ChunkedUpdate)
            {
                if (!CASDeleteIncrementally("Outlook", cd.m_sContactId))
                {
                    ChunkedUpdate = true;
                }
                else
                {
                    bCASFailed = false;
                }
            }
            if (bCASFailed)
            {
                // we incremented timestamp but update did not get to CAS
                // save timestamp as it is otherwise folder will lag behind one 
                // timestamp value
                m_persistedContacts.SetTimestamp("Outlook", sTimestamp);
            }
        }

        /// <summary>
        /// Add and Update follow the same path.
        /// </summary>
        private void AddOrUpdateContact(ContactData cd)
        {
            IncrementalUpdate(cd);
        }

        /// <summary>
        /// Follows the same flow as DeleteContact, except the store records the contact under the
        /// new timestamp and the request carries that timestamp. A false return from UpdateContact
        /// ends the call with no request.
        /// </summary>
        private void IncrementalUpdate(ContactData cd)
        {
            string sTimestamp = GetTimestamp();
            bool bCASFailed = true;
            if (!m_persistedContacts.UpdateContact("Outlook",
                sTimestamp, cd))
            {
                // the contact has not been updated in local storage
                return;
            }
            if (!Connected)
            {
                ChunkedUpdate = true;
            }
            if (!ChunkedUpdate)
            {
                if (!CASUpdateIncrementally("Outlook", sTimestamp, cd))
                {
                    ChunkedUpdate = true;
                }
                else
                {
                    bCASFailed = false;
                }
            }
            if (bCASFailed)
            {
                // we incremented timestamp but update did not get to CAS
                // save timestamp as it is otherwise folder will lag behind one 
                // timestamp value
                m_persistedContacts.SetTimestamp("Outlook", sTimestamp);
            }
        }

        private void ResyncContacts(List<ContactData> contacts)
        {
            // sets fresh batch of contacts, resulting in enforced chunged upload
            // CAS will check contents of the database with this contacts' set,
            // deleting leftovers.
            string sTimestamp = GetTimestamp();
            // The whole list is stored under one timestamp. Setting Resync as well as
            // ChunkedUpdate makes the loop schedule a full upload even when chunked mode was
            // already on.
            m_persistedContacts.UpdateContacts("Outlook", sTimestamp, contacts);
            ShoreTrace.TraceLn( 
                string.Format("ResyncContacts for {0} contacts", contacts.Count));
            ChunkedUpdate = true;
            Resync = true;
        }

        /// <summary>
        /// Statistics replies and incremental replies use the same item kind; ProcessCASResponse
        /// tells them apart by the reply's Message.
        /// </summary>
        private void CASStatisticsCallback(ICASResponse response, object oParams)
        {
            // called in some system thread
            EnqueueWork(new WorkerThreadItem(
                WorkerThreadItem.ItemType.ProcessCASResponse, new object[] { response, oParams }));
        }

        /// <summary>
        /// Update replies are handled exactly like delete replies.
        /// </summary>
        private void CASUpdateIncrementallyCallback(ICASResponse response, object oParams)
        {
            CASDeleteIncrementallyCallback(response, oParams);
        }

        private void CASDeleteIncrementallyCallback(ICASResponse response, object oParams)
        {
            // called in some system thread
            EnqueueWork(new WorkerThreadItem(
                WorkerThreadItem.ItemType.ProcessCASResponse, new object[] { response, oParams }));
        }

        /// <summary>
        /// Null replies and other topics are ignored. A valid statistics reply marks statistics as
        /// held and takes the server's timestamp, limit and enable flag. Any other reply that fails
        /// at the HTTP or error-code level issues a new timestamp, switches to chunked mode and
        /// saves that timestamp for the source.
        /// </summary>
        private void ProcessCASResponse(ICASResponse response, object oParams)
        {
            if (response == null) return;
            if (response.Topic != "import-contacts") return; // not for us
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (response.Message == "statistics")
                {
                    CASStatistics stat = new CASStatistics(response.JsonStr);
                    if (stat.IsValid)
                    {
                        lock (this)
                        {
                            m_bHaveServerStatistics = true;
                        }
                        string sFirstTimestamp = "n/a";
                        string sLastTimestamp = "n/a";
                        string sStatContacts = "n/a";
                        CASStatistics.StatBySource sourceStats = stat.GetStatistics("Outlook");
                        if (sourceStats != null)
                        {
                            sFirstTimestamp = sourceStats.m_sTimestampBegin;
                            sLastTimestamp = sourceStats.m_sTimestampEnd;
                            sStatContacts = sourceStats.m_nContacts.ToString();
                            // Adopting the server's end timestamp makes later GetTimestamp values
                            // follow it when the local clock is behind, the case the warning below
                            // traces.
                            m_sServerTimestamp = sLastTimestamp;
                            string currDateTime = Timestamp.CurrTimeFormatted(true);
                            if (Timestamp.IsBefore(currDateTime, m_sServerTimestamp))
                            {
                                ShoreTrace.TraceLn(string.Format("WARNING: timestamp on user machine {0} is in past in relation to server's={1}",
                                    currDateTime, m_sServerTimestamp));
                            }
                        }
                        // The limit and the enable flag are taken even when the source has no
                        // statistics.
                        m_nUploadLimit = stat.UploadLimit;
                        m_bUploadEnabledByAdmin = stat.UploadEnabled;
                        ShoreTrace.TraceLn(string.Format("CAS Statistics: upload enabled={0}, limit={1}, count={2}, range:{3}-{4}.",
                            m_bUploadEnabledByAdmin, m_nUploadLimit, sStatContacts, sFirstTimestamp, sLastTimestamp));
                    }
                    else
                    {
                        ShoreTrace.TraceLn("ERROR: no valid statistics from CAS! Response: " + response.JsonStr);
                    }
                    return;
                }
                if (CASErrorCode.ConvertErrorCode(response.Response) != CASErrorCode.ErrorValues.OK)
                {
                    // this is a failed response from CAS
                    string sTimestamp = GetTimestamp();
                    ChunkedUpdate = true;
                    m_persistedContacts.SetTimestamp("Outlook", sTimestamp);
                    ShoreTrace.TraceLn(string.Format("Request failed. Bumped timestamp to {0}. CAS response: {1}",
                        sTimestamp, response.JsonStr));

                }
                else
                {
                    ShoreTrace.TraceLn(
                            string.Format("Request '{0}' done OK.", response.Message));
                }
            }
            else
            {
                string sTimestamp = GetTimestamp();
                ChunkedUpdate = true;
                m_persistedContacts.SetTimestamp("Outlook", sTimestamp);
                ShoreTrace.TraceLn(string.Format("Request failed. Bumped timestamp to {0}. CAS response: {1}",
                    sTimestamp, response.JsonStr));
            }
        }

        /// <summary>
        /// Returns false only when posting throws. The server's answer comes later through the
        /// callback.
        /// </summary>
        private bool CASDeleteIncrementally(string sSource, string sContactId)
        {
            // called in worker thread

            string sRequestJson = Requests.DeleteContacts(sSource, new string[] { sContactId });
            try
            {
                m_oClient.PostRequest(sRequestJson, CASDeleteIncrementallyCallback);
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn("ERROR: in CASDeleteIncrementally: " + e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Posts an add request for a one-element list under the given timestamp; it fails only the
        /// same way as CASDeleteIncrementally.
        /// </summary>
        private bool CASUpdateIncrementally(string sSource, string sTimestamp, ContactData cd)
        {
            List<ContactData> alSingleContact = new List<ContactData>();
            alSingleContact.Add(cd);
            string sRequestJson = Requests.AddContacts(sSource, sTimestamp, alSingleContact);
            try
            {
                m_oClient.PostRequest(sRequestJson, CASUpdateIncrementallyCallback);
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn("ERROR: in CASUpdateIncrementally: " + e);
                return false;
            }
            return true;
        }

        // called in worker thread
        private bool SafeProcessWorkItem(WorkerThreadItem item)
        {
            try
            {
                return ProcessWorkItem(item);
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn("ERROR: in ProcessWorkItem: " + e);
                // return true to keep the worker loop running
                return true;
            }
        }

        // return true to continue running, false to exit
        private bool ProcessWorkItem(WorkerThreadItem item)
        {
            if (item.type == WorkerThreadItem.ItemType.StopRunning)
            {
                // do not check if storage is OK. We need to stop.
                return false;
            }

            // The store is opened here rather than at Start, under the application-data folder in
            // a per-user subfolder named from RegistryData.UserDN. If the store reports bad, the
            // item is dropped.
            if (m_persistedContacts == null)
            {
                string sFullPath = Environment.GetFolderPath(
                        Environment.SpecialFolder.ApplicationData) + "\\Elderix\\" +
                        RegistryData.UserDN + "\\outlookFolders\\Contacts.sq3";

                ShoreTrace.TraceLn("Sqlite full file path: " + sFullPath);

                m_persistedContacts = new SQLiteStoreInterface.IContactsFile(sFullPath);
                if (m_persistedContacts.IsBad())
                {
                    ShoreTrace.TraceLn("ERROR: accessing local storage");
                    m_persistedContacts = null;
                    return true;
                }
            }
            // Kinds without a case fall through to return true.
            switch (item.type)
            {
                case WorkerThreadItem.ItemType.Add:
                    {
                        ContactData cdAdd = item.Parameters as ContactData;
                        if (cdAdd != null)
                        {
                            AddOrUpdateContact(cdAdd);
                        }
                        break;
                    }
                case WorkerThreadItem.ItemType.Delete:
                    {
                        ContactData cd = item.Parameters as ContactData;
                        if (cd != null)
                        {
                            DeleteContact(cd);
                        }
                        break;
                    }
                // Only the local store is cleared here; no server request is made.
                case WorkerThreadItem.ItemType.DeleteAll:
                    m_persistedContacts.DeleteAllContacts("Outlook");
                    break;
                // A failed store is reinitialized before the new set is written.
                case WorkerThreadItem.ItemType.Resync:
                    if (m_persistedContacts.Failed())
                    {
                        m_persistedContacts.Reinit();
                    }
                    {
                        List<ContactData> contacts = item.Parameters as List<ContactData>;
                        if (contacts != null)
                        {
                            ResyncContacts(contacts);
                        }
                    }
                    break;
                // Deletes by id only when the store still holds that id, using a ContactData that
                // carries just the id.
                case WorkerThreadItem.ItemType.CheckID:
                    {
                        string sOlContactID = item.Parameters as string;
                        if (!string.IsNullOrEmpty(sOlContactID) && 
                            m_persistedContacts.CheckContactById("Outlook", sOlContactID))
                        {
                            ContactData cd = new ContactData();
                            cd.m_sContactId = sOlContactID;
                            DeleteContact(cd);
                       }
                    }
                    break;
                case WorkerThreadItem.ItemType.Update:
                    {
                        ContactData cdUpdate = item.Parameters as ContactData;
                        AddOrUpdateContact(cdUpdate);
                        break;
                    }
                // The payload is the { response, params } pair built by the response callbacks.
                case WorkerThreadItem.ItemType.ProcessCASResponse:
                    {
                        object[] param = item.Parameters as object[];
                        ProcessCASResponse(
                            param[0] as ICASResponse, param[1]);
                    }
                    break;
                case WorkerThreadItem.ItemType.PostprocessUpload:
                    {
                        object[] param = item.Parameters as object[];
                        PostprocessUpload((CASUploader.UploadResult)param[0],
                            param[1] as string);
                    }
                    break;
                // A raised limit clears the limit report and, if upload is enabled, requests a
                // full upload. For example, 500 to 1000 while enabled sets Resync, while 1000 to
                // 500 only stores the limit.
                case WorkerThreadItem.ItemType.UpdateUploadStatus:
                    ParametersEvent parametersEvent = item.Parameters as ParametersEvent;
                    if (parametersEvent != null)
                    {
                        m_bUploadEnabledByAdmin = parametersEvent.UploadEnabled;
                        bool bLimitIncreased = parametersEvent.Limit > m_nUploadLimit;
                        m_nUploadLimit = parametersEvent.Limit;
                        if (bLimitIncreased)
                        {
                            if (m_bUploadEnabledByAdmin)
                            {
                                Resync = true;
                            }
                            m_bLimitExceededReported = false;
                        }
                        ShoreTrace.TraceLn(
                            string.Format("Event from CAS:UploadEnabledByAdmin={0}, limit={1}",
                            m_bUploadEnabledByAdmin, m_nUploadLimit));
                    }
                    break;
            }
            return true;
        }

        private CASUserConnectionParams GetConnectionParams()
        {
            return m_oClient.CASUserConnectionParams;
        }

        /// <summary>
        /// Each pass waits up to five seconds for an item; on a timeout it tells MainForm the
        /// worker is idle. If an item changed ChunkedUpdate or set Resync, the full-upload check is
        /// armed with its start time, and a check already armed keeps its earlier time. Once the
        /// check is armed, statistics are held and ten seconds have passed, the loop reads every
        /// stored contact for the source and starts a CASUploader.
        /// </summary>
        private void WorkerThreadRoutine()
        {
            try
            {
                DateTime timeFull = DateTime.Now;
                TimeSpan fullWaitTime = new TimeSpan(0, 0, 10);
                bool bCheckFull = false;
                while (true)
                {
                    try
                    {
                    WorkerThreadItem item = null;
                    if (m_SyncEvents.Dequeue(ref item, 5000))
                    {
                        lock (this)
                        {
                            // Once Stop has run, the dequeued item is discarded unprocessed.
                            if (m_bStopNow) break;
                        }
                        bool bChunkedUpdate = ChunkedUpdate;
                        if (!SafeProcessWorkItem(item)) break;
                        // Comparing with the value from before the item catches any switch,
                        // including one made by an error path inside it.
                        if (bChunkedUpdate != ChunkedUpdate || Resync)
                        {
                            ShoreTrace.TraceLn("ChunkUpdate requested. Prev.value=" + bCheckFull);
                            Resync = false;
                            if (!bCheckFull)
                            {
                                bCheckFull = true;
                                timeFull = DateTime.Now;
                            }
                        }
                    }
                    else
                    {
                        MainForm.OnWorkerThreadIdle();
                    }

                    // For example, if the check is armed at 12:00:00, passes at 12:00:05 do
                    // nothing. The first pass after 12:00:10 with statistics held starts the
                    // upload.
                    if (bCheckFull && m_bHaveServerStatistics && DateTime.Now - timeFull > fullWaitTime)
                    {
                        ShoreTrace.TraceLn("ChunkUpdate check. UploadEnabled=" + m_bUploadEnabledByAdmin);
                        if (m_bUploadEnabledByAdmin)
                        {
                            List<ContactData> alContacts = null;
                            string sFirstTimestamp, sLastTimestamp;
                            m_persistedContacts.GetContacts("Outlook", out sFirstTimestamp, 
                                out sLastTimestamp, out alContacts);
                            // Without connection parameters the check stays armed and is tried
                            // again on the next pass.
                            if (GetConnectionParams() != null)
                            {
                                bCheckFull = false;
                                ShoreTrace.TraceLn(
                                    string.Format("Started chunked upload. Number of contact {0}, range:{1}-{2}",
                                        alContacts.Count, sFirstTimestamp, sLastTimestamp));
                                m_oUploader = new CASUploader("CUAddIn", GetConnectionParams(), "Outlook",
                                    sLastTimestamp, false, ContactUploadAddInCertificateIssueHandler);
                                m_oUploader.StartUploadContacts(alContacts, this, sLastTimestamp);
                                // Set on the field directly, because the ChunkedUpdate setter
                                // would stop the uploader just created. This turns incremental
                                // requests back on.
                                m_bChunkedUpdate = false;
                            }
                        }
                        else
                        {
                            // While the admin has upload disabled, the wait restarts, so the check
                            // repeats every ten seconds.
                            timeFull = DateTime.Now;
                        }
                    }
                    }
                    catch (Exception e)
                    {
                        ShoreTrace.TraceLn("ERROR: in WorkerThreadRoutine: " + e);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Any running upload is stopped before the store is closed.
                if (m_oUploader != null)
                {
                    m_oUploader.StopUpload();
                }
            }
            if (m_persistedContacts != null)
            {
                m_persistedContacts.Close();
            }
        }

        /// <summary>
        /// Returns false for every certificate issue, after tracing that the upload was not
        /// started.
        /// </summary>
        private bool ContactUploadAddInCertificateIssueHandler(CertificateIssue issue)
        {
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            System.Windows.Forms.NativeWindow parent = new System.Windows.Forms.NativeWindow();
            parent.AssignHandle(currentProcess.MainWindowHandle);
            parent.ReleaseHandle();

            ShoreTrace.TraceLn("ERROR: server certificate could not be validated, upload contacts not started");
            return false;
        }

        #endregion

        /// <summary>
        /// Returning null gives the object an unlimited remoting lease, so the singleton is not
        /// disconnected for inactivity.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }


    }
}
