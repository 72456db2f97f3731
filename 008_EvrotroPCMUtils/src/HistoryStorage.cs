/*
 * Keeps an in-memory cache of call-history records for one CAS client and keeps it in step with
 * the server. The cache is indexed three ways: by record ID, by name, and by the basic form of the
 * phone number. At startup the cache is filled from a local SQLite file. After bulk initialization
 * returns the user-action flags, a background thread downloads every record in chunks and swaps
 * them into the indexes; server events then add, update or delete records. Deletes and note edits
 * that callers request are only posted to the server, while a static lock guards indexes and flags
 * and connection events drive read-only mode and timed retries.
 */
using System;
using System.Collections.Generic;
using Jayrock.Json;
using System.Threading;
using System.IO;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Api;
using History = EvroTro.CAS.Api.History;
using EvroTro.PCM.Utils.Properties;
using EvroTro.Tracing;
using System.Globalization;

namespace EvroTro.PCM.Utils
{    
    /// <summary>
    /// As an ICASEventSink it receives topic events through OnProcessEvent. As an
    /// ISupportsBulkInitialize it supplies the requests and subscriptions used when the client
    /// initializes, and it gets those responses back through BulkInitializationResponseCallback.
    /// </summary>
    public sealed class HistoryStorage : ICASEventSink, ISupportsBulkInitialize, IDisposable
    {
        /// <summary>
        /// Static, so one lock covers the singleton reference and every instance's indexes and
        /// status flags. StartDownloadThread briefly releases it with Monitor.Exit while it waits
        /// for an old download thread to end.
        /// </summary>
        private static Object m_oSyncObject = new Object();
        private static HistoryStorage ms_instance = null;    //If this is set, the object has been initialized
        /// <summary>
        /// Creates the single instance and then subscribes it to connection changes. The
        /// constructor has already loaded the local file by the time the handler is attached.
        /// </summary>
        public static void InitInstance(CASClient client)
        {
            ms_instance = new HistoryStorage(client);
            client.CASConnectionEvent += ms_instance.HistoryStorage_CASConnectionEvent;
        }
        /// <summary>
        /// Returns null until InitInstance has run.
        /// </summary>
        public static HistoryStorage Instance
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return ms_instance;
                }
            }
        }

        /// <summary>
        /// Primary index. Every record here is also in the name list and the number list for its
        /// keys when those keys are non-empty. MapRecord and UnmapRecord keep all three
        /// dictionaries in step.
        /// </summary>
        Dictionary<long, HistoryRecord> m_dictRecsById = new Dictionary<long, HistoryRecord>();
        /// <summary>
        /// Groups records by exact Name. UnmapRecord removes a list once it becomes empty, so no
        /// key maps to an empty list.
        /// </summary>
        Dictionary<string, List<HistoryRecord>> m_dictRecsByName = new Dictionary<string, List<HistoryRecord>>();
        /// <summary>
        /// Keyed by the AsBasic form of PhoneNumber, so numbers written differently but with the
        /// same basic form share one list.
        /// </summary>
        Dictionary<string, List<HistoryRecord>> m_dictRecsByNumber = new Dictionary<string, List<HistoryRecord>>();

        /// <summary>
        /// Cleared only through MakeReadonly(false), after a successful download or a ServerUp with
        /// no failed load pending. Readonly also reports true for offline-only mode and for a
        /// failed load.
        /// </summary>
        bool m_bReadonlyStatus = true;      //We start in Readonly mode
        /// <summary>
        /// Set by ServerDown and cleared by ServerUp. While it is true, no retry timer is created
        /// and RetryDownloadCallback does nothing.
        /// </summary>
        bool m_bServerDown = true;          // Assume server is down

        /// <summary>
        /// OnProcessEvent and ProcessResponse act only on this topic; anything else is ignored.
        /// </summary>
        const string sHistoryTopic = "history";
        const string sConfigTopic = "config";
        const string sHomeServerChange = "home-server-change";

        /// <summary>
        /// Captured on the constructing thread and given to each download thread, so work done
        /// there uses the same UI culture.
        /// </summary>
        readonly CultureInfo m_currentUICulture = Thread.CurrentThread.CurrentUICulture;

        private HistoryStorage(CASClient client)
        {
            m_oClient = client;
            
          	// A PCMLanguage of 0 leaves HistoryRecordCreator.m_ci unchanged. Any other value is
          	// passed to CultureInfo as a culture identifier.
          	if (RegistryData.PCMLanguage != 0)
            {
                HistoryRecordCreator.m_ci = new CultureInfo(RegistryData.PCMLanguage);
            }
            // When true, server events, connection changes and status changes are all ignored, so
            // the instance works only from the local file and stays read-only.
            m_bOfflineOnly = RegistryData.HistoryOfflineOnly;
            // Runs synchronously and without the lock. No other thread can reach the instance yet,
            // because ms_instance is assigned only after the constructor returns.
            LoadLocalHistory();
        }

        /// <summary>
        /// Fills the indexes from history.sq3 in the user directory. Nothing is loaded if the file
        /// is missing or marked read-only. m_bHistoryLoaded is set only when at least one record
        /// came back, so an empty file leaves IsHistoryLoaded false.
        /// </summary>
        private void LoadLocalHistory()
        {
            string sFilePath = RegistryData.GetUserDirectory + "\\history.sq3";
            if (File.Exists(sFilePath))
            {
                if ((File.GetAttributes(sFilePath) & FileAttributes.ReadOnly) == 0)
                {
                    SQLiteHistory db = new SQLiteHistory(sFilePath);
                    List<HistoryRecord> recs = db.GetHistory();
                    if (recs.Count > 0)
                    {
                        m_bHistoryLoaded = true;
                        foreach (HistoryRecord rec in recs)
                        {
                            // MapRecord adds each ID with Dictionary.Add, so two rows with the
                            // same ID make it throw ArgumentException.
                            MapRecord(rec);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All of these events are raised outside the lock, on the thread that handled the server
        /// event, the response or the download.
        /// </summary>
        public delegate void RecordsDeletedEventHandler(object sender, List<long> recIds);
        public event RecordsDeletedEventHandler RecordsDeleted;
        public delegate void AllRecordsDeletedEventHandler(object sender);
        public event AllRecordsDeletedEventHandler AllRecordsDeleted;
        public delegate void ChangeRecordEventHandler(object sender, HistoryRecord record);
        public event ChangeRecordEventHandler RecordChanged;
        public delegate void StatusChangedEventHandler(object sender, bool bReadonly);
        public event StatusChangedEventHandler StatusChanged;
        public delegate void AllRecordsLoadedEventHandler(object sender);
        /// <summary>
        /// Raised after every completed download attempt, whether or not it succeeded. It is not
        /// raised when the thread is aborted or an exception escapes the download.
        /// </summary>
        public event AllRecordsLoadedEventHandler RecordsLoaded;
        public delegate void AddRecordLegacyEventHandler(object sender, HistoryRecord record);
        /// <summary>
        /// Raised only when a record was new to the cache, once for each record returned by
        /// GetLegacyHistoryRecords.
        /// </summary>
        public event AddRecordLegacyEventHandler LegacyRecordAdded;
        public delegate void RequestFailedEventHandler(object sender, object context);
        /// <summary>
        /// The context is either the object the caller passed to a delete or note request, or the
        /// localized load-failure message string.
        /// </summary>
        public event RequestFailedEventHandler RequestFailed;
        public delegate void UserActionsChangedEventHandler(object sender);
        public event UserActionsChangedEventHandler UserActionsChanged;
        /// <summary>
        /// True while any one of three conditions holds: offline-only mode, the status that
        /// MakeReadonly sets, or a failed load.
        /// </summary>
        public bool Readonly
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return m_bOfflineOnly || m_bReadonlyStatus || m_bLoadHistoryFailed;
                }
            }
        }
        public bool HistoryLoadFail
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return m_bLoadHistoryFailed;
                }
            }
        }
        /// <summary>
        /// Only posts a delete-all request and does nothing when Readonly. The cache is cleared
        /// later, when the server sends all-deleted-evt. A non-zero response only raises
        /// RequestFailed with the caller's context.
        /// </summary>
        public void DeleteAll(Object context)
        {
            if (!Readonly)
            {
                string sJsonReq = History.Requests.DeleteAll();
                m_oClient.PostRequest(sJsonReq, OnDeleteRecordsComplete, context);
            }
        }

        /// <summary>
        /// Clears all three indexes together. AllRecordsDeleted is raised only if something was
        /// cached, so a delete-all event on an empty cache stays silent.
        /// </summary>
        private void DoDeleteAllRecords()
        {
            bool bAnyDeleted = false;

            lock (m_oSyncObject)
            {
                if (m_dictRecsById.Count > 0)
                {
                    m_dictRecsById.Clear();
                    m_dictRecsByName.Clear();
                    m_dictRecsByNumber.Clear();
                    bAnyDeleted = true;
                }
            }

            if (bAnyDeleted && AllRecordsDeleted != null)
            {
                AllRecordsDeleted(this);
            }
        }

        /// <summary>
        /// Files a record under all applicable indexes, and ignores null. The caller must hold the
        /// lock and must first remove any record with the same ID, because the ID index uses Add. A
        /// record with an empty Name or an empty basic number is left out of that grouping index.
        /// </summary>
        private void MapRecord(HistoryRecord record)
        {
            if (null != record)
            {
                m_dictRecsById.Add(record.ID, record);

                List<HistoryRecord> groupRecs = null;

                if (!String.IsNullOrEmpty(record.Name))
                {
                    if (!m_dictRecsByName.TryGetValue(record.Name, out groupRecs))
                    {
                        groupRecs = new List<HistoryRecord>();
                        m_dictRecsByName.Add(record.Name, groupRecs);
                    }
                    groupRecs.Add(record);
                }

                string sNumberBasic = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AsBasic(record.PhoneNumber);
                if (!String.IsNullOrEmpty(sNumberBasic))
                {
                    if (!m_dictRecsByNumber.TryGetValue(sNumberBasic, out groupRecs))
                    {
                        groupRecs = new List<HistoryRecord>();
                        m_dictRecsByNumber.Add(sNumberBasic, groupRecs);
                    }
                    groupRecs.Add(record);
                }
            }
        }
        /// <summary>
        /// Looks up the stored copy by ID and removes it everywhere. AddOrUpdateRecord uses the
        /// returned flag to tell an update from a new record.
        /// </summary>
        private bool UnmapRecordByID(long id)
        {
            HistoryRecord recRemove = null;
            if (m_dictRecsById.TryGetValue(id, out recRemove))
            {
                UnmapRecord(recRemove);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the stored record's own Name and PhoneNumber to find its lists. That is why callers
        /// fetch the cached record by ID first: an incoming changed record may carry keys that
        /// differ from those it was filed under.
        /// </summary>
        private void UnmapRecord(HistoryRecord recRemove)
        {
            if (null != recRemove)
            {
                m_dictRecsById.Remove(recRemove.ID);

                List<HistoryRecord> groupRecs = null;
                if (!String.IsNullOrEmpty(recRemove.Name) && m_dictRecsByName.TryGetValue(recRemove.Name, out groupRecs))
                {
                    // Matches by ID rather than by reference, and removes only the first match
                    // found from the end of the list.
                    for (int i = groupRecs.Count - 1; i >= 0; --i)
                    {
                        if (recRemove.ID == groupRecs[i].ID)
                        {
                            groupRecs.RemoveAt(i);
                            break;
                        }
                    }
                    if (0 == groupRecs.Count)
                    {
                        m_dictRecsByName.Remove(recRemove.Name);
                    }
                }

                // Uses the same AsBasic normalization as MapRecord, so the key here equals the key
                // the record was filed under.
                string sNumberBasic = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AsBasic(recRemove.PhoneNumber);
                if (!String.IsNullOrEmpty(sNumberBasic))
                {
                    List<HistoryRecord> groupRecs1 = null;
                    if (m_dictRecsByNumber.TryGetValue(sNumberBasic, out groupRecs1))
                    {
                        for (int i = groupRecs1.Count - 1; i >= 0; --i)
                        {
                            if (recRemove.ID == groupRecs1[i].ID)
                            {
                                groupRecs1.RemoveAt(i);
                                break;
                            }
                        }
                        if (0 == groupRecs1.Count)
                        {
                            m_dictRecsByNumber.Remove(sNumberBasic);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Replaces any cached record with the same ID in one locked step, so readers never see the
        /// record missing. The incoming object itself is stored, while listeners receive a clone.
        /// </summary>
        private void AddOrUpdateRecord(HistoryRecord record)
        {
            bool bUpdated = false;
            lock (m_oSyncObject)
            {
                bUpdated = UnmapRecordByID(record.ID);
                MapRecord(record);
            }
            if (RecordChanged != null)
            {
                // Raised for both new and updated records.
                RecordChanged(this, record.Clone() as HistoryRecord);
            }
            if (!bUpdated && LegacyRecordAdded != null)
            {
                foreach (HistoryRecord rs in record.GetLegacyHistoryRecords())
                {
                    LegacyRecordAdded(this, rs);
                }
            }
        }
        
        /// <summary>
        /// Does nothing for an empty list or when Readonly. It posts the IDs as an array and leaves
        /// the cache unchanged until recs-deleted-evt arrives.
        /// </summary>
        public void DeleteRecords(List<long> ids, Object context)
        {
            if (!Readonly && ids.Count > 0)
            {
                string sJsonReq = History.Requests.DeleteRecords(ids.ToArray());
                m_oClient.PostRequest(sJsonReq, OnDeleteRecordsComplete, context);
            }
        }

        /// <summary>
        /// IDs not in the cache are skipped, so RecordsDeleted lists only the records actually
        /// removed and is not raised when none were. Example: ids {4, 9} with only 9 cached raises
        /// RecordsDeleted with {9}.
        /// </summary>
        private void DoDeleteRecords(List<long> ids)
        {
            List<long> deletedRecIds = new List<long>();

            lock (m_oSyncObject)
            {
                foreach (long id in ids)
                {
                    HistoryRecord record = null;
                    if (m_dictRecsById.TryGetValue(id, out record))
                    {
                        UnmapRecord(record);
                        deletedRecIds.Add(record.ID);
                    }
                }
            }
            if (RecordsDeleted != null && deletedRecIds.Count > 0)
            {
                RecordsDeleted(this, deletedRecIds);
            }
        }
        /// <summary>
        /// Returns a clone, so callers cannot alter the cached record. Returns null for an unknown
        /// ID.
        /// </summary>
        public HistoryRecord GetRecordById(long recId)
        {
            lock (m_oSyncObject)
            {
                HistoryRecord rec = null;
                if (m_dictRecsById.TryGetValue(recId, out rec))
                {
                    return rec.Clone() as HistoryRecord;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns clones in dictionary enumeration order, which is not sorted.
        /// </summary>
        public List<HistoryRecord> GetRecordList()
        {
            List<HistoryRecord> recs = new List<HistoryRecord>();
            lock (m_oSyncObject)
            {
                foreach (KeyValuePair<long, HistoryRecord> _kvp in m_dictRecsById)
                {
                    recs.Add(_kvp.Value.Clone() as HistoryRecord);
                }
            }
            return recs;
        }

        /// <summary>
        /// Clones every record under the lock, then sorts newest first by StartTime and filters
        /// outside it. It keeps the first nCount matches. Example: with OutboundOnly, nCount 3, and
        /// calls newest first of outgoing, incoming, outgoing, outgoing, outgoing, it returns the
        /// 1st, 3rd and 4th. An nCount of 0 returns an empty list. A negative nCount is never equal
        /// to the counter, so every match is returned.
        /// </summary>
        public List<HistoryRecord> GetRecordList(RedialFilter eFilter, int nCount)
        {
            List<HistoryRecord> recs = new List<HistoryRecord>();
            List<HistoryRecord> allRecs = new List<HistoryRecord>();

            lock (m_oSyncObject)
            {
                foreach (KeyValuePair<long, HistoryRecord> _kvp in m_dictRecsById)
                {
                    allRecs.Add(_kvp.Value.Clone() as HistoryRecord);
                }
            }
            // Comparing rec2 to rec1 reverses the usual order, which gives descending start times.
            allRecs.Sort((HistoryRecord rec1, HistoryRecord rec2) => { return rec2.StartTime.CompareTo(rec1.StartTime); });

            int nCounted = 0;
            foreach (HistoryRecord rec in allRecs)
            {
                if (nCounted == nCount)
                    break;

                bool bMatch = false;
                switch (eFilter)
                {
                    case RedialFilter.Everything:
                        bMatch = true;
                        break;
                    case RedialFilter.OutboundAndMissed:
                        // Keeps every call type except Incoming.
                        bMatch = rec.CallType != HistoryRecord.EnumCallType.Incoming;
                        break;
                    case RedialFilter.OutboundOnly:
                    // Any filter value not listed above is treated as OutboundOnly.
                    default:
                        bMatch = rec.CallType == HistoryRecord.EnumCallType.Outgoing;
                        break;
                }
                if (bMatch)
                {
                    recs.Add(rec);
                    ++nCounted;
                }
            }
            return recs;
        }
        /// <summary>
        /// Adds clones of the records filed under this exact name to the caller's dictionary, keyed
        /// by CallGuid. Keys already present are kept, so running both Collate methods into one
        /// dictionary merges them without duplicates. A null or empty name adds nothing.
        /// </summary>
        public void CollateByName(string sName, Dictionary<string, HistoryRecord> dictRecs)
        {
            lock (m_oSyncObject)
            {
                if (!String.IsNullOrEmpty(sName))
                {
                    List<HistoryRecord> groupRecs = null;
                    if (m_dictRecsByName.TryGetValue(sName, out groupRecs))
                    {
                        foreach (HistoryRecord rec in groupRecs)
                        {
                            if (!dictRecs.ContainsKey(rec.CallGuid))
                            {
                                dictRecs.Add(rec.CallGuid, rec.Clone() as HistoryRecord);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Normalizes the input with AsBasic before the lookup, so it matches the key MapRecord
        /// used. Like CollateByName, it never overwrites entries already in dictRecs.
        /// </summary>
        public void CollateByNumber(string sNumberIn, Dictionary<string, HistoryRecord> dictRecs)
        {
            lock (m_oSyncObject)
            {
                string sNumber = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AsBasic(sNumberIn);
                if (!String.IsNullOrEmpty(sNumber))
                {
                    List<HistoryRecord> groupRecs = null;
                    if (m_dictRecsByNumber.TryGetValue(sNumber, out groupRecs))
                    {
                        foreach (HistoryRecord rec in groupRecs)
                        {
                            if (!dictRecs.ContainsKey(rec.CallGuid))
                            {
                                dictRecs.Add(rec.CallGuid, rec.Clone() as HistoryRecord);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Sends only the record's ID and the new note, and does nothing when Readonly. The cached
        /// record is not changed here.
        /// </summary>
        public void UpdateCallNote(HistoryRecord record, string sNote, Object context)
        {
            if (!Readonly)
            {
                string sJsonReq = History.Requests.UpdateCallNote(record.ID, sNote);
                Tracing.ShoreTrace.TraceLn("[HistoryStorage]UpdateCallNote: send " + sJsonReq);
                m_oClient.PostRequest(sJsonReq, OnUpdateCallNoteComplete, context);
            }
        }

        /// <summary>
        /// Same as UpdateCallNote, but the request asks the server to append sNote rather than
        /// replace the note.
        /// </summary>
        public void AppendToCallNote(HistoryRecord record, string sNote, Object context)
        {
            if (!Readonly)
            {
                string sJsonReq = History.Requests.AppendToCallNote(record.ID, sNote);
                Tracing.ShoreTrace.TraceLn("[HistoryStorage]AppendToCallNote: send " + sJsonReq);
                m_oClient.PostRequest(sJsonReq, OnUpdateCallNoteComplete, context);
            }
        }

        /// <summary>
        /// Reads the flags from the get-user-actions response or the latest
        /// user-actions-changed-evt. Until one of them arrives, the flags hold the enum's default
        /// value.
        /// </summary>
        public bool AllowCallNote
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return (FlagsHistoryUserActions.AllowNote == (m_flagsHistoryUserActions & FlagsHistoryUserActions.AllowNote));
                }
            }
        }

        /// <summary>
        /// Dispatches history-topic events by message name on the calling thread. Other topics,
        /// unparsable JSON, unknown messages and every event in offline-only mode are ignored.
        /// </summary>
        public void OnProcessEvent(ICASEvent evt)
        {
            if (m_bOfflineOnly)
                return;

            if (evt != null && evt.Topic == sHistoryTopic)
            {
                JsonObject jsonEvent = JsonUtilities.ParseJsonObject(evt.JsonStr);
                if (jsonEvent != null)
                {
                    switch (evt.Message)
                    {
                        case "rec-changed-evt":
                            {
                                long lTotalCount = 0;
                                // Only the first parsed record is applied.
                                var recs = HistoryRecordCreator.CreateFromJson(jsonEvent, "record", out lTotalCount);
                                if (recs.Count > 0)
                                {
                                    AddOrUpdateRecord(recs[0]);
                                }
                                break;
                            }
                        case "recs-deleted-evt":
                            {
                                List<long> recIds = JsonUtilities.GetAsLongList(jsonEvent, "recids");
                                DoDeleteRecords(recIds);
                                break;
                            }
                        case "all-deleted-evt":
                            {
                                DoDeleteAllRecords();
                                break;
                            }
                        case "all-updated-evt":
                            {
                                // Passing true skips the initial wait for the server's record
                                // count.
                                StartDownloadThread(true);
                                break;
                            }
                        case "user-actions-changed-evt":
                            {
                                ProcessUserActionsChangedEvent(evt);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Handles responses to bulk-initialization requests. get-count with Response 0 stores the
        /// count and starts a download, while a non-zero result marks the load failed and reports
        /// the localized message. get-user-actions stores the flags and then starts a download. The
        /// other known messages are only traced.
        /// </summary>
        private void ProcessResponse(ICASResponse response)
        {
            if (response != null && response.Topic == sHistoryTopic)
            {
                JsonObject jsonResp = JsonUtilities.ParseJsonObject(response.JsonStr);
                if (jsonResp != null)
                {
                    switch (response.Message)
                    {
                        case "get-count":       //We're starting a load
                            {
                                if (0 == response.Response)
                                {
                                    //Put the history length in a safe place
                                    lock (m_oSyncObject)
                                    {
                                        m_nHistoryLength = JsonUtilities.JInt(jsonResp, "count");
                                    }                                  
                                    
                                    StartDownloadThread(false);
                                }
                                else
                                {
                                    // Once this is set, Readonly and IsHistoryLoaded both report
                                    // true.
                                    m_bLoadHistoryFailed = true;
                                    if (RequestFailed != null)
                                    {
                                        string sMessage = LocalizableStrings.LoadHistoryFailed;
                                        RequestFailed(this, sMessage);
                                    }
                                }
                                break;
                            }
                        case "get-recs":
                            {
                                break;
                            }
                        case "delete-recs":
                            {
                                Tracing.ShoreTrace.TraceLn("resp-delete-recs");
                                break;
                            }
                        case "delete-all":
                            {
                                Tracing.ShoreTrace.TraceLn("resp-delete-all");
                                break;
                            }
                        case "update-note":
                            {
                                Tracing.ShoreTrace.TraceLn("[HistoryStorage]ProcessResponse: ignore " + jsonResp.ToString());
                                break;
                            }

                        case "get-user-actions":
                            {
                                Tracing.ShoreTrace.TraceLn("[HistoryStorage]ProcessResponse: " + jsonResp.ToString());
                                lock (m_oSyncObject)
                                {
                                    m_flagsHistoryUserActions = (FlagsHistoryUserActions)JsonUtilities.JInt(jsonResp, "user-actions");                        
                                }                                
                                StartDownloadThread(false);
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Parses the event's JSON again and acts only when the flags differ from those already
        /// held. UserActionsChanged is raised outside the lock.
        /// </summary>
        private void ProcessUserActionsChangedEvent(ICASEvent evt)
        {
            JsonObject jsonEvent = JsonUtilities.ParseJsonObject(evt.JsonStr);
            if (jsonEvent == null)
                return;

            var flagsHistoryUserActionsJust = (FlagsHistoryUserActions)JsonUtilities.JInt(jsonEvent, "user-actions");
            if (flagsHistoryUserActionsJust != m_flagsHistoryUserActions)
            {
                lock (m_oSyncObject)
                {
                    m_flagsHistoryUserActions = flagsHistoryUserActionsJust;
                }
                if (UserActionsChanged != null)
                {
                    UserActionsChanged(this);
                }
            }
        }
        
        /// <summary>
        /// Aborts and joins any running download before starting a new one, so one download fills
        /// the indexes at a time. The lock is released during Join because the old thread takes the
        /// same lock, and holding it would deadlock. After the lock is reacquired, the loop checks
        /// again in case another caller started a thread in the meantime.
        /// </summary>
        private void StartDownloadThread(bool bSkipDelay)
        {
            lock (m_oSyncObject)
            {
                while (m_downloadThrd != null && m_downloadThrd.IsAlive)
                {
                    Thread oldThrd = m_downloadThrd;
                    oldThrd.Abort();
                    Monitor.Exit(m_oSyncObject);                
                    try
                    {
                        oldThrd.Join();
                    }
                    finally
                    {
                        Monitor.Enter(m_oSyncObject);
                    }
                }
                m_downloadThrd = new System.Threading.Thread(DownloadHistoryCacheThread);
                // A background thread does not keep the process alive on exit.
                m_downloadThrd.IsBackground = true;
                m_downloadThrd.Name = "HistoryStorage.DownloadThread";
                m_downloadThrd.CurrentUICulture = m_currentUICulture;  
                // DownloadCache is static and works only from this context and the list it is
                // given.
                m_downloadThrd.Start(new DownloadHistoryCacheContext(bSkipDelay, m_oClient));
            }
        }

        /// <summary>
        /// In offline-only mode this changes nothing and raises nothing. Otherwise StatusChanged is
        /// raised even when the value has not changed.
        /// </summary>
        private void MakeReadonly(bool bReadonly)
        {
            lock (m_oSyncObject)
            {
                if (m_bOfflineOnly)
                    return;
                m_bReadonlyStatus = bReadonly;
            }
            if (StatusChanged != null)
            {
                StatusChanged(this, bReadonly);
            }
        }

        /// <summary>
        /// Runs on whatever thread the client raises connection events on. Every case is skipped in
        /// offline-only mode.
        /// </summary>
        private void HistoryStorage_CASConnectionEvent(object sender, CASConnectionEventArgs e)
        {
            if (m_bOfflineOnly)
                return;

            Tracing.ShoreTrace.TraceLn("[HIST]CAS: " + e.Event + " " + e.HttpStatusCode);
            
            switch (e.Event)
            {
                case CASConnectionEventArgs.CASConnectionEvent.ServerDown:
                    {
                        // History is offline
                        lock (m_oSyncObject)
                        {
                            m_bServerDown = true;
                            m_bReLogin = false; // Not trying to relogin, so if it goes back up, we should try to reconnect to history
                            if (m_retryTimer != null)
                            {
                                m_retryTimer.Dispose();
                                m_retryTimer = null;
                            }
                        }
                        MakeReadonly(true);
                        break;
                    }
                case CASConnectionEventArgs.CASConnectionEvent.ServerUp:
                    {
                        bool bCheckHistory = false;
                        lock (m_oSyncObject)
                        {
                            m_bServerDown = false;
                            // After a LoggedOut, ServerUp leaves both the status and any retry
                            // alone. The flag is cleared only by a later ServerDown.
                            if(!m_bReLogin)
                            {
                                if(m_bLoadHistoryFailed)
                                {
                                    // Let's wait a bit to try again
                                    if(m_retryTimer == null)
                                    {
                                        // After a failed load, this schedules one retry in
                                        // RetryInterval rather than leaving read-only. A period of
                                        // 0 makes the timer fire only once.
                                        m_retryTimer = new Timer(RetryDownloadCallback, null, RetryInterval, 0);
                                    }
                                }
                                else
                                {
                                    bCheckHistory = true;
                                }                                
                            }
                        }
                        if (bCheckHistory)
                        {
                            // Leaves read-only only when the last load did not fail.
                            MakeReadonly(false);
                        }
                        break;
                    }
                case CASConnectionEventArgs.CASConnectionEvent.LoggedOut:
                    {
                        // WHen this CAS gets told to relogin it goes to a logged out event state. 
                        // So we'll set the state in here so we know not to retry history. 
                        lock (m_oSyncObject)
                        {
                            m_bReLogin = true; // Set our flag, we are trying to re-login
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Leaves the cache unchanged, since deletes are applied only from server events. A
        /// non-zero Response is reported as RequestFailed with the caller's context.
        /// </summary>
        private void OnDeleteRecordsComplete(ICASResponse response, Object oParam)
        {
            // Delete in the model was initiated locally, not as the result of an event
            if (0 != response.Response && RequestFailed != null)
            {
                Tracing.ShoreTrace.TraceLn("OnDeleteRecordsComplete failed. Response: " + response.Response);
                RequestFailed(this, oParam);
            }
        }

        /// <summary>
        /// Reports a non-zero Response as RequestFailed with the caller's context, and traces
        /// anything else. The cache is not touched.
        /// </summary>
        private void OnUpdateCallNoteComplete(ICASResponse response, Object oParam)
        {
            if (0 != response.Response && RequestFailed != null)
            {
                Tracing.ShoreTrace.TraceLn("OnUpdateCallNoteComplete failed. Response: " + response.Response);
                RequestFailed(this, oParam);
            }
            else
            {
                Tracing.ShoreTrace.TraceLn("OnUpdateCallNoteComplete: response=" + response.JsonStr.ToString());
            }
        }

        /// <summary>
        /// True once a download attempt has finished, or has failed, or the local file supplied
        /// records.
        /// </summary>
        public bool IsHistoryLoaded() 
        {       
            lock (m_oSyncObject)
            {
                return m_bHistoryLoaded || m_bLoadHistoryFailed;
            }          
        }
        /// <summary>
        /// Runs on a thread-pool thread when the one-shot retry timer fires. While the server is
        /// down it does nothing. Otherwise it starts a full download that includes the initial
        /// wait. A successful download then disposes the timer.
        /// </summary>
        private void RetryDownloadCallback(object state)
        {            
            lock(m_oSyncObject)
            {
                if(m_bServerDown)
                {
                    return;
                }
            }
            Tracing.ShoreTrace.TraceLn("~~~~Retrying download...");
            StartDownloadThread(false);
        }
        
        /// <summary>
        /// Carries the skip-wait flag and the client into the thread start, which takes a single
        /// object.
        /// </summary>
        private class DownloadHistoryCacheContext
        {
            internal bool SkipDelay;
            internal CASClient CASClient;
            internal DownloadHistoryCacheContext(bool bSkipDelay, CASClient client)
            {
                SkipDelay = bSkipDelay;
                CASClient = client;
            }
        }
        /// <summary>
        /// Goes read-only, then downloads into a temporary list. Only on success are all three
        /// indexes replaced under one lock, so a failed download keeps the records already cached.
        /// Success disposes any retry timer and leaves read-only. Failure sets
        /// m_bLoadHistoryFailed, arms a retry unless one exists or the server is down, and reports
        /// the localized message.
        /// </summary>
        private void DownloadHistoryCacheThread(object o)
        {
            DownloadHistoryCacheContext context = o as DownloadHistoryCacheContext;
            MakeReadonly(true);
            bool bDownloadSucceed;
            try
            {
                List<HistoryRecord> tempRecs = new List<HistoryRecord>();
                
                bool bSkipDelay = context.SkipDelay;
                // Reset so that IsHistoryLoaded and Readonly describe this attempt while it runs.
                lock (m_oSyncObject)
                {
                    m_bHistoryLoaded = false;
                    m_bLoadHistoryFailed = false;
                }

                bDownloadSucceed = DownloadCache(context.CASClient, bSkipDelay, tempRecs);

                lock (m_oSyncObject)
                {
                    // Set whether or not the download succeeded. A failure also sets
                    // m_bLoadHistoryFailed below, so IsHistoryLoaded is true either way.
                    m_bHistoryLoaded = true;
                    if (bDownloadSucceed)
                    {
                        m_dictRecsById.Clear();
                        m_dictRecsByName.Clear();
                        m_dictRecsByNumber.Clear();

                        m_nHistoryLength = tempRecs.Count;
                        foreach (HistoryRecord record in tempRecs)
                        {
                            MapRecord(record);
                        }
                    }
                }
                if (RecordsLoaded != null) RecordsLoaded(this);
                if (bDownloadSucceed)
                {
                    lock (m_oSyncObject)
                    {
                        if (m_retryTimer != null)
                        {
                            m_retryTimer.Dispose();
                            m_retryTimer = null;
                        }
                    }
                    MakeReadonly(false);
                }
                else
                {
                    // The retry timer stuff has to be in a lock or they trip over each other.
                    lock (m_oSyncObject)
                    {
                        m_bLoadHistoryFailed = true;
                        if ((m_retryTimer == null) && !m_bServerDown)
                        {
                            m_retryTimer = new Timer(RetryDownloadCallback, null, RetryInterval, 0);
                        }
                    }
                    if (RequestFailed != null)
                    {
                        string sMessage = LocalizableStrings.LoadHistoryFailed;
                        RequestFailed(this, sMessage);
                    }
                }                
            }
            catch (ThreadAbortException)
            {
                Tracing.ShoreTrace.TraceLn("~~~~Aborting...");
            }
            catch (Exception e)
            {
                Tracing.ShoreTrace.TraceLn("~~~~Aborting due to exception"+e);
                lock (m_oSyncObject)
                {
                    m_bLoadHistoryFailed = true;
                    if ((m_retryTimer == null) && !m_bServerDown)
                    {
                        m_retryTimer = new Timer(RetryDownloadCallback, null, RetryInterval, 0);
                    }
                }
                if (RequestFailed != null)
                {
                    string sMessage = LocalizableStrings.LoadHistoryFailed;
                    RequestFailed(this, sMessage);
                }
            }
            Tracing.ShoreTrace.TraceLn("~~~~All done. Finished...");
        }

        /// <summary>
        /// Unless bSkipDelay is set, polls the record count every 10 seconds until it exceeds
        /// EmptyHistoryThreshold or more than MaxWaitForHistory seconds have passed. Then it
        /// downloads in pages of ChunkToLoad records. Example: a count of 6 ends the wait at once,
        /// while a count that stays at 5 or less ends it at the first check after 30 seconds.
        /// Records from earlier pages stay in loadedRecs even when a later page fails.
        /// </summary>
        static bool DownloadCache(CASClient oClient, bool bSkipDelay, List<HistoryRecord> loadedRecs)
        {
            string sJsonReq = "";
            
            bool bDownloadSucceed = true;

            if (!bSkipDelay)
            {
                DateTime dtStart = DateTime.Now;

                while (true)
                {
                    // Check immediately
                    sJsonReq = History.Requests.GetSize();
                    ICASResponse getCount = oClient.SendRequestWithTimeout(15000, sJsonReq, CASRequestFlags.All);
                    if (getCount.Success)
                    {
                        Jayrock.Json.JsonObject jsonGetCount = JsonUtilities.ParseJsonObject(getCount.JsonStr);
                        if (null != jsonGetCount)
                        {
                            // Get count of history records
                            int nHistoryCount = JsonUtilities.JInt(jsonGetCount, "count");
                            // A failed or unparsable count request does not end the wait; it only
                            // uses up time toward MaxWaitForHistory.
                            if (nHistoryCount > EmptyHistoryThreshold)
                            {
                                break;
                            }
                        }
                    }
                    // wait at most MaxWaitForHistory seconds, at that time we would break from the loop and do the download anyway
                    TimeSpan ts = DateTime.Now - dtStart;
                    if (ts.TotalSeconds > MaxWaitForHistory)
                    {
                        break;
                    }
                    //Put opperation to sleep for 10 seconds
                    Thread.Sleep(10000);  
                }
            }
            ShoreTrace.TraceLn("~~~~Start history download");
            sJsonReq = History.Requests.GetRecords(ChunkToLoad);
            bool bDone = false;

            while (!bDone)
            {
                ICASResponse resp = null;
                // Tries each page up to RetryCount times, 100 ms apart, and stops at the first
                // Success or HTTP 200. After all attempts fail, the last response is still
                // examined below.
                for (int i = 0; i < RetryCount; ++i)
                {
                    // 15 seconds per request because these are high value items
                    resp = oClient.SendRequestWithTimeout(15000, sJsonReq, CASRequestFlags.All);
                    if (resp.Success || (resp.StatusCode == System.Net.HttpStatusCode.OK))
                    {
                        break;
                    }
                    else
                    {
                        if (i == 0)
                        {
                            ShoreTrace.TraceLn("[HIST]Retrying chunked request at least once. HTTP response " + resp.StatusCode);
                        }
                        Thread.Sleep(100); // Whats 100 ms between a attempt.
                    }
                }

                // Process the response to this chunk
                if (resp.Response == 0)
                {
                    Jayrock.Json.JsonObject jsonGetRecs = JsonUtilities.ParseJsonObject(resp.JsonStr);
                    if (null != jsonGetRecs)
                    {
                        long lStartFrom = 0;
                        // The out value is where the next page starts. A value above 0 requests
                        // the next ChunkToLoad records from that point, while 0 or less ends the
                        // download, as does an empty page.
                        List<HistoryRecord> recs = HistoryRecordCreator.CreateFromJson(jsonGetRecs, "records", out lStartFrom);
                        if (recs.Count > 0)
                        {
                            ShoreTrace.TraceLn("~~~~Downloaded chunk:" + recs.Count);
                            loadedRecs.AddRange(recs);

                            if (lStartFrom > 0)
                            {
                                sJsonReq = History.Requests.GetRecords(ChunkToLoad, lStartFrom);
                            }
                            else
                            {
                                bDone = true;
                            }
                        }
                        else
                        {
                            bDone = true;
                        }
                    }
                    else
                    {
                        ShoreTrace.TraceLn("~~~~ERROR loading history. Response code is 0. But content is null.");
                        bDone = true;
                        bDownloadSucceed = false;
                    }
                }
                else
                {
                    // A non-zero result ends the download as a failure, and the caller then
                    // discards the partial list.
                    ShoreTrace.TraceLn("~~~~ERROR loading history. Response code:" + resp.Response);
                    bDone = true;
                    bDownloadSucceed = false;
                }
            }
            ShoreTrace.TraceLn("~~~~End history download. Size:" + loadedRecs.Count);
            return bDownloadSucceed;
        }
        /// <summary>
        /// Offline-only mode returns no requests. Otherwise get-user-actions is the only request.
        /// Its response reaches ProcessResponse through BulkInitializationResponseCallback and
        /// starts the first download.
        /// </summary>
        public string[] GetBulkInitializationRequests()
        {
            if (m_bOfflineOnly)
                return new string[0];
            
            string[] requests = new string[] {History.Requests.GetUserActions()};
            Tracing.ShoreTrace.TraceLn("[HIST]GetBulkInitializationRequests: List Start <<<<<<<<<<");
            foreach (string request in requests)
            {
                Tracing.ShoreTrace.TraceLn(request);
            }
            Tracing.ShoreTrace.TraceLn("[HIST]GetBulkInitializationRequests: List End >>>>>>>>>>");            
            return requests;
        }
        /// <summary>
        /// Subscribes to the history topic and to the home-server-change message of the config
        /// topic; offline-only mode subscribes to nothing. OnProcessEvent acts only on the history
        /// topic.
        /// </summary>
        public CASSubscription[] GetBulkInitializationSubscriptions()
        {
            Tracing.ShoreTrace.TraceLn("[HIST]GetBulkInitializationSubscriptions executed");
            
            return Subscriptions().ToArray();
        }

        public void BulkInitializationResponseCallback(ICASResponse response, object o)
        {
            Tracing.ShoreTrace.TraceLn("[HIST]BulkInitializationResponseCallback executed");
            ProcessResponse(response);
        }

        /// <summary>
        /// Unregisters from the client's events and connection changes, then disposes any retry
        /// timer under the lock. The timer is also used by RetryDownloadCallback and the download
        /// thread.
        /// </summary>
        public void Dispose()
        {
 	        m_oClient.RemoveEventSink(this);
            m_oClient.CASConnectionEvent -= HistoryStorage_CASConnectionEvent;
            lock (m_oSyncObject)
            {
                if (m_retryTimer != null)
                {
                    m_retryTimer.Dispose();
                    m_retryTimer = null;
                }
            }
        }

        /// <summary>
        /// Builds a new list on each call, empty in offline-only mode.
        /// </summary>
        private List<CASSubscription> Subscriptions()
        {
            List<CASSubscription> subs = new List<CASSubscription>();

            if (!m_bOfflineOnly)
            {
                subs.Add(new CASSubscription(HistoryStorage.sHistoryTopic));
                subs.Add(new CASSubscription(sConfigTopic, sHomeServerChange));
            }
            
            return subs;
        }
        /// <summary>
        /// Replaced only inside StartDownloadThread while the lock is held.
        /// </summary>
        private Thread m_downloadThrd = null;
        private int m_nHistoryLength = 0;

        /// <summary>
        /// The number of records requested per page in DownloadCache.
        /// </summary>
        private const int ChunkToLoad = 50;
        /// <summary>
        /// The maximum number of attempts per page before the last response is used anyway.
        /// </summary>
        private const int RetryCount = 10;
        private bool m_bHistoryLoaded = false;
        /// <summary>
        /// DownloadCache keeps waiting while the server's count is at or below this, and stops
        /// waiting once it is exceeded.
        /// </summary>
        private const int EmptyHistoryThreshold = 5;
        /// <summary>
        /// The limit in seconds for that wait; the download proceeds anyway once it has passed.
        /// </summary>
        private const int MaxWaitForHistory = 30;
        private bool m_bLoadHistoryFailed = false;

        private CASClient m_oClient = null;

        /// <summary>
        /// Set by LoggedOut and cleared by ServerDown. While it is set, ServerUp neither schedules
        /// a retry nor leaves read-only.
        /// </summary>
        private bool m_bReLogin = false;

        /// <summary>
        /// At most one retry timer exists at a time. Every place that creates or disposes it does
        /// so under the lock and checks for null first.
        /// </summary>
        private Timer m_retryTimer = null;
        private const int RetryInterval = 900000; // 15 minutes

        /// <summary>
        /// Flags that indicates restrictions for current user
        /// </summary>
        private FlagsHistoryUserActions m_flagsHistoryUserActions;

        /// <summary>
        /// If true then to work with DB file only - do not try to get and keep history from server
        /// </summary>
        private bool m_bOfflineOnly;

    }
}
