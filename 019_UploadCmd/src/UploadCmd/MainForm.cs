/*
 * Runs as a hidden form that takes a login token from its first command-line argument and logs in
 * to the server on a separate thread. On each successful login it attaches to Outlook and builds
 * one FolderListener per contact folder under the default Contacts folder and the shared people
 * folders. A resync thread then reads every selected folder in small batches through Invoke and
 * hands the gathered contacts to WorkerThread as one Resync item. Between resyncs, folder events
 * queue single Add, Update, CheckID or Delete items. Registry changes and Outlook starting trigger
 * rebuilds, and an "exit" line on standard input stops everything and ends the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Management;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using EvroTro.CAS.Api;
using EvroTro.CAS.Connection;
using EvroTro.PCM.Utils;
using Outlook = Microsoft.Office.Interop.Outlook;
using EvroTro.ABCConnect.Utils;
using EvroTro.Tracing;
using Jayrock.Json;
using EvroTro.CAS.Api.ContactUpload;
using System.Linq;
using UploadCmd.Utils;

namespace UploadCmd
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// MAPI namespace set by CreateAppBridge; GetKnownFolder and every FolderListener use it,
        /// and it is null until CreateAppBridge has run.
        /// </summary>
        private Outlook.NameSpace m_MapiNamespace;
        private RegistryMonitor m_RegMonitor;
        /// <summary>
        /// Created in MainForm_Load, where its connection and shutdown handlers are attached;
        /// MainForm_FormClosed detaches them.
        /// </summary>
        private CASClient m_oClient;
        /// <summary>
        /// Set on the first LoginSuccess so that later logins do not add m_eventSink to the client
        /// a second time.
        /// </summary>
        private bool m_bCASSinksAdded;
        /// <summary>
        /// Built once by ManageCASConnection and reused for every later login attempt, including
        /// the retry after LoginFailed.
        /// </summary>
        private CASUserConnectionParams _credentials;
        private IContainer components;
        private Label lb_log;
        private BackgroundWorker backgroundWaitThread;

        /// <summary>
        /// Listeners currently subscribed to folder events. It is replaced only through Reassign,
        /// which unsubscribes the old set before subscribing the new one, and ResyncThreadProc
        /// walks it.
        /// </summary>
        private List<FolderListener> m_Listeners = new List<FolderListener>();
        /// <summary>
        /// Folder names, not IDs, that ProcessFolder refuses and WalkFolders does not enter: the
        /// Deleted Items and all-public-folders roots, plus any folder whose processing threw. It
        /// is only appended to, so repeated hook builds can add a name again; IndexOf still finds
        /// it.
        /// </summary>
        private List<string> m_ProhibitedFolders = new List<string>();
        private EventSink m_eventSink = new EventSink();
        /// <summary>
        /// EntryIDs of the folders chosen for upload, from the selection file or from
        /// auto-selection. ProcessFolder blacklists contact folders missing from it, and
        /// RegMonitor_RegistryChanged compares new selections against it.
        /// </summary>
        private List<string> m_UserSelectedList = new List<string>();
        /// <summary>
        /// Holds the userToken from the startup argument; it is used as the password when single
        /// sign-on is off, and an empty value means no credentials can be built.
        /// </summary>
        private string m_loginPassword = string.Empty;

        /// <summary>
        /// Holds a counter that ResyncThreadProc resets, that every conversion during a resync
        /// updates by reference, and that is logged when the resync ends.
        /// </summary>
        private class EmailTranslation
        {
            public static int m_nCount;
        }

        private partial class FolderListener
        {
            /// <summary>
            /// Each FolderListener wraps one contact folder, its Items event source and a flag
            /// saying whether its contacts are ignored; the static members below are shared by all
            /// listeners.
            /// </summary>
            private Outlook.Folder m_folder;
            private Outlook.ItemsEvents_Event m_sink;
            /// <summary>
            /// Cached hash of the folder EntryID; 0 means it has not been computed yet.
            /// </summary>
            private int m_hash;
            private bool m_blacklisted;
            private bool m_bDirty;
            /// <summary>
            /// Enumerator over the folder's Items, opened by InitIterator and dropped by
            /// CloseIterator; AddBunchOfContacts advances it a few items per call, so one folder is
            /// read across many calls.
            /// </summary>
            private System.Collections.IEnumerator m_oEnumerator;
            private Outlook.NameSpace m_Otl;

            /// <summary>
            /// Contacts gathered during a resync, keyed by m_sContactId and shared by every
            /// listener. All access takes m_staticObjectsGuard because folder events and the resync
            /// thread both change it.
            /// </summary>
            private static Dictionary<string, ContactData> m_ShortTermStorage = new Dictionary<string, ContactData>();
            /// <summary>
            /// EntryID of the Deleted Items folder, set by InitCommonFolders.
            /// </summary>
            public static string m_DeletedFolderID = "";
            private static bool m_bStop = false;
            /// <summary>
            /// True from just before a resync thread starts until it has collected its contacts.
            /// While set, folder events write to the short-term store instead of queuing work, and
            /// ResetShortTermStorage leaves the store alone.
            /// </summary>
            private static bool m_bResyncInProgress = false;
            private static object m_staticObjectsGuard = new object();

            /// <summary>
            /// Only records its arguments; event wiring happens later, when Reassign calls
            /// Subscribe.
            /// </summary>
            public FolderListener(Outlook.NameSpace otl, Outlook.Folder f, Outlook.ItemsEvents_Event s, bool blacklisted)
            {
                m_Otl = otl;
                m_folder = f;
                m_sink = s;
                m_blacklisted = blacklisted;

                ShoreTrace.TraceLn("Folder is " + (m_blacklisted ? "BlackListed" : "WhiteListed"));
            }

            public Outlook.Folder Folder
            {
                get { return m_folder; }
            }

            /// <summary>
            /// Returns "n/a" when there is no folder, so trace lines can always be built.
            /// </summary>
            public string Name
            {
                get
                {
                    if (m_folder != null)
                    {
                        return m_folder.Name;
                    }
                    else
                    {
                        return "n/a";
                    }
                }
            }

            /// <summary>
            /// Computes the EntryID hash on first use and caches it; a listener without a folder
            /// hashes to 0. ReassignFolderListeners sums these values to decide whether the folder
            /// set changed.
            /// </summary>
            public int HashCode()
            {
                if (m_folder == null)
                {
                    return 0;
                }
                if (m_hash == 0)
                {
                    m_hash = m_folder.EntryID.GetHashCode();
                }
                return m_hash;
            }

            public bool Dirty
            {
                get { return m_bDirty; }
            }

            /// <summary>
            /// Copies the stored values under the lock, so the caller can iterate the result while
            /// events keep changing the store.
            /// </summary>
            public static List<ContactData> GetContacts()
            {
                List<ContactData> list = new List<ContactData>();
                lock (m_staticObjectsGuard)
                {
                    list.AddRange(m_ShortTermStorage.Values);
                }

                return list;
            }

            /// <summary>
            /// Does nothing while a resync is running, so clearing can never drop contacts that a
            /// running resync is still collecting.
            /// </summary>
            public static void ResetShortTermStorage()
            {
                lock (m_staticObjectsGuard)
                {
                    if (m_bResyncInProgress == false)
                    {
                        m_ShortTermStorage.Clear();
                    }
                }
            }

            public static bool ResyncInProgress
            {
                get
                {
                    lock (m_staticObjectsGuard)
                    {
                        return m_bResyncInProgress;
                    }
                }

                set
                {
                    lock (m_staticObjectsGuard)
                    {
                        m_bResyncInProgress = value;
                    }
                }
            }

            /// <summary>
            /// Set by StopOutlookReader; AddBunchOfContacts, AddContacts and ResyncThreadProc check
            /// it to leave their loops early.
            /// </summary>
            public static bool Stop
            {
                get { lock (m_staticObjectsGuard) { return m_bStop; } }
                set { lock (m_staticObjectsGuard) { m_bStop = true; } }
            }

            /// <summary>
            /// Opens a fresh enumerator over the folder's items and always returns false, which
            /// AddContacts reads as "not finished", so at least one batch always runs.
            /// </summary>
            public bool InitIterator()
            {
                m_oEnumerator = m_folder.Items.GetEnumerator();
                m_oEnumerator.Reset();
                return false;
            }

            public void CloseIterator()
            {
                m_oEnumerator = null;
            }

            /// <summary>
            /// Stores a contact unless an equal one is already held under its id. A differing
            /// contact with the same id replaces the old one, so when two folders hold the same id,
            /// the last one read wins.
            /// </summary>
            private void AddContact(ContactData cd)
            {
                lock (m_staticObjectsGuard)
                {
                    ContactData oldCd = null;
                    if (m_ShortTermStorage.TryGetValue(cd.m_sContactId, out oldCd))
                    {
                        if (oldCd.IsEqual(cd))
                        {
                            return;
                        }
                        m_ShortTermStorage[cd.m_sContactId] = cd;
                    }
                    else
                    {
                        m_ShortTermStorage.Add(cd.m_sContactId, cd);
                    }
                }
            }

            /// <summary>
            /// Reads at most five items and stops early after one second or when Stop is set. It
            /// returns true once the enumerator is exhausted, or when the enumerator throws, so the
            /// caller gives up on the folder; blacklisted folders return true at once. Example: 12
            /// contacts take three calls reading 5, 5 and 2, and only the third returns true. With
            /// exactly 10 contacts, the third call finds nothing and returns true.
            /// </summary>
            public bool AddBunchOfContacts()
            {
                ShoreTrace.TraceLn("AddBunchOfContacts for folder:" + this.Name);
                if (m_blacklisted)
                {
                    ShoreTrace.TraceLn("Folder skipped");
                    return true;
                }
                bool bResult = false;

                DateTime nowTime = DateTime.Now;
                // Time budget for one batch, checked before each item is read.
                TimeSpan myTimeout = new TimeSpan(0, 0, 1);
                for (int i = 0; i < 5; ++i)
                {
                    if (m_bStop || DateTime.Now - nowTime > myTimeout)
                    {
                        break;
                    }
                    object item = null;
                    try
                    {
                        // MoveNext returning false means the folder is done; bResult then becomes
                        // true and is the method's result.
                        bResult = !m_oEnumerator.MoveNext();
                        if (bResult)
                        {
                            break;
                        }
                        item = m_oEnumerator.Current;
                    }
                    catch (System.Exception e)
                    {
                        // A failing enumerator ends this folder: returning true stops AddContacts
                        // from asking for more batches.
                        ShoreTrace.TraceLn("ERROR: exception in AddContacts: " + e);
                        return true;
                    }

                    try
                    {
                        // Items that are not contacts are skipped, but they are still released in
                        // the finally block.
                        Outlook.ContactItem contactItem = item as Outlook.ContactItem;
                        if (contactItem != null)
                        {
                            // Uses the shared EmailTranslation counter, so the resync can report
                            // its total at the end; a null result adds nothing.
                            ContactData newData = Utilities.CASContactFromOutlookContact(m_Otl, contactItem, 
                                ref MainForm.EmailTranslation.m_nCount);
                            if (newData != null)
                            {
                                AddContact(newData);
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        ShoreTrace.TraceLn("ERROR: exception in AddContacts: " + e);
                    }
                    finally
                    {
                        // Releases each enumerated item's COM wrapper, even when conversion threw,
                        // so items already read are freed during the walk rather than left to the
                        // garbage collector.
                        if (Marshal.IsComObject(item))
                        {
                            Marshal.ReleaseComObject(item);
                        }
                    }
                }
                return bResult;
            }

            /// <summary>
            /// Converts a newly added contact. During a resync it only goes into the short-term
            /// store, which the final Resync item will carry; otherwise it is queued as an Add for
            /// the worker thread. A local counter keeps live events out of the resync total.
            /// </summary>
            public void sink_ItemAdd(Object Item)
            {
                ShoreTrace.TraceLn("sink_ItemAdd for folder:" + this.Name);
                if (m_blacklisted)
                {
                    ShoreTrace.TraceLn("Folder skipped");
                    return;
                }

                Outlook.ContactItem contactItem = Item as Outlook.ContactItem;
                if (contactItem == null)
                {
                    return;
                }

                int countTranslation = 0;
                ContactData newData = Utilities.CASContactFromOutlookContact(m_Otl, contactItem, ref countTranslation);
                if (newData == null)
                {
                    return;
                }

                if (ResyncInProgress)
                {
                    AddContact(newData);
                }
                else
                {
                    WorkerThread.Instance.EnqueueWork(new WorkerThreadItem(WorkerThreadItem.ItemType.Add, newData));
                }
            }

            /// <summary>
            /// Handles edits the same way sink_ItemAdd handles additions, but outside a resync it
            /// queues an Update.
            /// </summary>
            public void sink_ItemChange(Object Item)
            {
                ShoreTrace.TraceLn("sink_ItemChange for folder:" + this.Name);
                if (m_blacklisted)
                {
                    ShoreTrace.TraceLn("Folder skipped");
                    return;
                }

                Outlook.ContactItem contactItem = Item as Outlook.ContactItem;
                if (contactItem == null)
                {
                    return;
                }

                int countTranslation = 0;
                ContactData newData = Utilities.CASContactFromOutlookContact(m_Otl, contactItem, ref countTranslation);
                if (newData == null)
                {
                    // This replaces the logic: is email removed?
                    // CASContactFromOutlookContact cannot translate addresses 
                    // and returns null when user moves contact to any other folder (deletion not involved).

                    if (ResyncInProgress)
                    {
                        // During a resync the contact is removed from the store itself, keyed by
                        // EntryID, because the final Resync item is built from that store.
                        lock (m_staticObjectsGuard)
                        { 
                            m_ShortTermStorage.Remove(contactItem.EntryID);
                        }
                    }
                    else
                    {
                        // Outside a resync only the EntryID is sent, as a CheckID item, because
                        // there is no converted contact to pass.
                        WorkerThread.Instance.EnqueueWork(new WorkerThreadItem(WorkerThreadItem.ItemType.CheckID, contactItem.EntryID));
                    }
                    return;
                }

                if (ResyncInProgress)
                {
                    AddContact(newData);
                }
                else
                {
                    WorkerThread.Instance.EnqueueWork(new WorkerThreadItem(WorkerThreadItem.ItemType.Update, newData));
                }
            }

            /// <summary>
            /// Runs before an item leaves this folder. The converted contact is dropped from the
            /// short-term store in every case and, outside a resync, queued as a Delete. A contact
            /// that fails conversion is ignored, and Cancel is never set, so the move always goes
            /// ahead.
            /// </summary>
            private void folder_BeforeItemMove(object Item, Outlook.MAPIFolder MoveTo, ref bool Cancel)
            {
                ShoreTrace.TraceLn("folder_BeforeItemMove. Folder " + m_folder.Name);
                Outlook.ContactItem contactItem = Item as Outlook.ContactItem;
                if (contactItem == null)
                {
                    return;
                }
                int countTranslation = 0;
                ContactData newData = Utilities.CASContactFromOutlookContact(m_Otl, contactItem, ref countTranslation);

                if (newData == null)
                {
                    return;
                }

                lock (m_staticObjectsGuard)
                {
                    m_ShortTermStorage.Remove(newData.m_sContactId);
                }
                if (!ResyncInProgress)
                {
                    WorkerThread.Instance.EnqueueWork(new WorkerThreadItem(WorkerThreadItem.ItemType.Delete, newData));
                }
            }
        }

        /// <summary>
        /// Receives server events for the subscription that GetSubscriptions returns and passes
        /// each valid parameters event to the worker thread as an UpdateUploadStatus item.
        /// </summary>
        private class EventSink : CASEventSink
        {
            public override void OnProcessEvent(ICASEvent evt)
            {
                ParametersEvent pe = new ParametersEvent(evt);
                if (pe.IsValid)
                {
                    WorkerThread.Instance.EnqueueWork(new WorkerThreadItem(WorkerThreadItem.ItemType.UpdateUploadStatus, pe));
                }
            }

            public List<CASSubscription> GetSubscriptions()
            {
                return new List<CASSubscription>()
                {
                    new EvroTro.CAS.Connection.CASSubscription("import-contacts", "parameters")
                };
            }
        }

        /// <summary>
        /// Parses the startup argument before building the form, so a missing or non-login argument
        /// ends the process before any window or connection exists; the form starts minimized.
        /// </summary>
        public MainForm(string[] args)
        {
            WindowState = FormWindowState.Minimized;
            ShoreTrace.StartLogging("ContactUploadCmd");
            if (args.Length != 0)
            {
                ParseConnectData(args[0]);
            }
            else
            {
                ShoreTrace.TraceLn("MainForm: no arguments");
                ParseConnectData("");
            }
            InitializeComponent();
        }

        /// <summary>
        /// Hide is queued with BeginInvoke so that it runs after Load returns and the form has been
        /// shown. The client is then named with this assembly's version, its events are attached,
        /// and the login thread and the standard-input listener are started.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            BeginInvoke(new MethodInvoker(() => { Hide(); }));
            ShoreTrace.TraceLn("ContactUpload OnLoad");
            m_oClient = new CASClient("WinContactUploadCmd." + Assembly.GetExecutingAssembly().GetName().Version.ToString(), true);
            m_oClient.CASConnectionEvent += CAS_CASConnectionEvent;
            m_oClient.CASClientShutdown += CASClientShutdown;
            StartLoging();
            backgroundWaitThread.DoWork += backgroundWaitThread_DoWork;
            backgroundWaitThread.RunWorkerAsync();
        }

        /// <summary>
        /// Blocks on standard input on a worker thread. Only a line exactly equal to "exit" ends
        /// the loop; any other line is ignored. OnExit is marshalled to the form's thread with
        /// Invoke because it closes the form.
        /// </summary>
        private void backgroundWaitThread_DoWork(object sender, DoWorkEventArgs e)
        {
            ShoreTrace.TraceLn("[MainForm] backgroundWorker1_DoWork: Entry");
            BackgroundWorker worker = sender as BackgroundWorker;
            while (!worker.CancellationPending)
            {
                string line = Console.ReadLine();
                if (!string.IsNullOrWhiteSpace(line) && line == "exit")
                {
                    ShoreTrace.TraceLn("ContactUploadCmd Got exit message");
                    Invoke(new MethodInvoker(() => { OnExit(); }));
                    break;
                }
            }
            ShoreTrace.TraceLn("[MainForm] backgroundWorker1_DoWork: Exit");
        }

        /// <summary>
        /// Expects a JSON object whose "action" is "login" and whose "userToken" becomes the login
        /// password. Example: {"action":"login","userToken":"t"} stores "t", while
        /// {"action":"logout"} makes the process exit with code 1.
        /// </summary>
        private void ParseConnectData(string msg)
        {
            ShoreTrace.TraceLn("[MainForm] ParseConnectData: msg length=" + (msg == null ? 0 : msg.Length));
            JsonObject jsonObject = JsonUtilities.ParseJsonObject(msg);
            string action = JsonUtilities.JString(jsonObject, "action");
            ShoreTrace.TraceLn("[MainForm] ParseConnectData: action=" + action);
            if (action.Equals("login"))
            {
                ShoreTrace.TraceLn("Intial Credential received");
                m_loginPassword = JsonUtilities.JString(jsonObject, "userToken");
                return;
            }
            ShoreTrace.TraceLn("No credential received from Connect client");
            ShoreTrace.TraceLn("Exiting ContactUploadCmd");
            Environment.Exit(1);
        }

        public void StartLoging()
        {
            StartConnectionThread();
        }

        /// <summary>
        /// Stops the folder listeners, the worker thread and the registry monitor before closing;
        /// MainForm_FormClosed then ends the process.
        /// </summary>
        public void OnExit()
        {
            StopOutlookReader();
            ShoreTrace.TraceLn("Application Exited gracefully!!");
            Close();
        }

        /// <summary>
        /// Keeps the login call off the form's thread.
        /// </summary>
        private void StartConnectionThread()
        {
            Thread connectionThread = new Thread(StartConnection);
            connectionThread.Start();
        }

        /// <summary>
        /// Detaches the client handlers and ends the process with code 1, the same code used when
        /// no credentials arrive.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ShoreTrace.TraceLn("ContactUploadCmd MainForm Closed");
            m_oClient.CASConnectionEvent -= CAS_CASConnectionEvent;
            m_oClient.CASClientShutdown -= CASClientShutdown;
            Environment.Exit(1);
        }

        /// <summary>
        /// Installs the process-wide certificate check before the first login, so HTTPS connections
        /// made through ServicePointManager use the callback below.
        /// </summary>
        private void StartConnection()
        {
            ShoreTrace.TraceLn("[MainForm] StartConnection: called");
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CMWinRemoteCertificateValidationCallback);
            ManageCASConnection(false);
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reported no policy errors; a name
        /// mismatch or chain error fails the connection.
        /// </summary>
        public bool CMWinRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            ShoreTrace.TraceLn("[MainForm] CertificateValidationCallback called");
            ShoreTrace.TraceLn("[MainForm] CertificateValidationCallback: ssPolicyErrors =" + sslPolicyErrors);
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private void ManageCASConnection(bool bForceCollectCredentials)
        {
            string domainName = RegistryData.DomainName.Trim();
            bool isSSO = RegistryData.IsSSO;
            ShoreTrace.TraceLn("[ManageCASConnection] -IsSSO :" + isSSO.ToString());
            string serverName = string.Empty;
            // One fixed hosted-service name, compared case-insensitively through ToUpper, is
            // replaced by a different fixed start host; any other name is used as configured.
            if (RegistryData.ServerName.ToUpper() == "CLOUD.VENDOR.EXAMPLE")
            {
                serverName = "clientstart.cloud.vendor.example";
            }
            else
            {
                serverName = RegistryData.ServerName;
            }

            if (_credentials == null)
            {
                ShoreTrace.TraceLn("[MainForm] ManageCASConnection: _credentials = null");
                if (isSSO)
                {
                    _credentials = new CASUserConnectionParams(serverName, RegistryData.PrimaryHQServer, RegistryData.BackupHQServer, RegistryData.ServerPort);
                }
                else if (!string.IsNullOrEmpty(m_loginPassword))
                {
                    string strUserName = RegistryData.UserNameForLoggingIntoSMandCAS;
                    ShoreTrace.TraceLn("[MainForm] ManageCASConnection: LoggingIntoSMandCAS strUserName=" + strUserName);
                    if (!string.IsNullOrEmpty(domainName))
                    {
                        if (domainName.IndexOf('.') == -1)
                        {
                            strUserName = domainName + "\\" + strUserName;
                        }
                        else
                        {
                            strUserName = strUserName + "@" + domainName;
                        }
                        ShoreTrace.TraceLn("MainForm.ManageCASConnection: domainName strUserName=" + strUserName);
                    }
                    _credentials = new CASUserConnectionParams(serverName, RegistryData.PrimaryHQServer, RegistryData.BackupHQServer, RegistryData.ServerPort, strUserName, m_loginPassword, null, true);
                }
                else
                {
                    ShoreTrace.TraceLn("[MainForm] ManageCASConnection: m_loginPassword = null or empty");
                }
            }

            if (_credentials != null)
            {
                ShoreTrace.TraceLn("Login, please wait...");
                m_oClient.Login(_credentials, ABCTicketExpiry.Max, CASTransportProtocol.Default);
            }
            else
            {
                ShoreTrace.TraceLn("Can't find credentials");
            }
        }

        /// <summary>
        /// Ends the process with code 100, which differs from the code 1 used by the other exit
        /// paths.
        /// </summary>
        private void TokenExpired()
        {
            Environment.Exit(100);
        }

        /// <summary>
        /// LoginSuccess adds the event sink only the first time, subscribes it for this session,
        /// hands the client to WorkerThread, marks it connected and starts the Outlook reader.
        /// LoginFailed retries with the stored credentials, and Disconnected only clears
        /// WorkerThread's Connected flag.
        /// </summary>
        private void CAS_CASConnectionEvent(object sender, CASConnectionEventArgs e)
        {
            ShoreTrace.TraceLn("[MainForm] CAS_CASConnectionEvent: event=" + e.Event);
            switch (e.Event)
            {
                case CASConnectionEventArgs.CASConnectionEvent.LoginSuccess:
                    ShoreTrace.TraceLn("CAS_CASConnectionEvent - LoginSuccess");
                    if (!m_bCASSinksAdded)
                    {
                        AddSink();
                        m_bCASSinksAdded = true;
                    }
                    m_oClient.SetSubscription(m_eventSink, m_eventSink.GetSubscriptions(), null);
                    WorkerThread.Instance.SetClient(m_oClient);
                    WorkerThread.Instance.Connected = true;
                    StartOutlookReader();
                    break;
                case CASConnectionEventArgs.CASConnectionEvent.TokenExpired:
                    TokenExpired();
                    break;
                case CASConnectionEventArgs.CASConnectionEvent.LoginFailed:
                    ManageCASConnection(true);
                    break;
                case CASConnectionEventArgs.CASConnectionEvent.Disconnected:
                    WorkerThread.Instance.Connected = false;
                    break;
            }
        }

        private void CASClientShutdown(object sender, EventArgs e)
        {
            ShoreTrace.TraceLn("[MainForm] CASClientShutdown: called");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the small hidden form with its status label and background worker, and wires the
        /// Load and FormClosed handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.lb_log = new System.Windows.Forms.Label();
            this.backgroundWaitThread = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // lb_log
            // 
            this.lb_log.AutoSize = true;
            this.lb_log.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_log.Location = new System.Drawing.Point(222, 9);
            this.lb_log.Name = "lb_log";
            this.lb_log.Size = new System.Drawing.Size(58, 16);
            this.lb_log.TabIndex = 2;
            this.lb_log.Text = "waiting...";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(521, 39);
            this.Controls.Add(this.lb_log);
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.Text = "Elderix Contact Import";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Folder Processing

        /// <summary>
        /// Returns null instead of throwing when the default folder is missing or Outlook throws,
        /// so every caller must check for null.
        /// </summary>
        private Outlook.MAPIFolder GetKnownFolder(Outlook.OlDefaultFolders fldType)
        {
            ShoreTrace.TraceLn("GetKnownFolder: fldType=" + fldType);
            try
            {
                Outlook.MAPIFolder folder = m_MapiNamespace.GetDefaultFolder(fldType);
                if (folder == null)
                {
                    ShoreTrace.TraceLn("WARNING: can't get folder " + fldType);
                }
                return folder;
            }
            catch (System.Exception e)
            {
                ShoreTrace.TraceLn(String.Format("WARNING: exception while getting folder {0}. Contects: {1}", fldType, e));
                return null;
            }
        }

        /// <summary>
        /// Opens the contacts module of the active explorer's navigation pane and returns the
        /// folders of the first people-folders group. Navigation groups are indexed from 1, like
        /// other Outlook collections, and with no such group the list is empty.
        /// </summary>
        private List<Outlook.MAPIFolder> GetSharedFolders()
        {
            /// Issue: When there are multiple best friend folder configured outlook add-in is failing
            /// Even if tried with Interop.Outlook it is failing with the same issue.
            /// Solution: : Iterate and look for “Contacts” Group.
            Microsoft.Office.Interop.Outlook.ContactsModule contactsModule = null;
            List<Outlook.MAPIFolder> sharedFolderList = new List<Outlook.MAPIFolder>();
            Outlook.Application _app = new Microsoft.Office.Interop.Outlook.Application();
            Outlook.Explorer explorer = _app.ActiveExplorer();
            if (explorer == null)
            {
                ShoreTrace.TraceLn("INFO: Cannot get shared folder. There is no active explorer");
                return sharedFolderList;
            }
            Outlook.NavigationModules navigationModules = explorer.NavigationPane.Modules;
            contactsModule = (Microsoft.Office.Interop.Outlook.ContactsModule)navigationModules.GetNavigationModule(Outlook.OlNavigationModuleType.olModuleContacts);
            for (int i = 1; i <= contactsModule.NavigationGroups.Count; i++)
            {
                if (contactsModule.NavigationGroups[i].GroupType == Microsoft.Office.Interop.Outlook.OlGroupType.olPeopleFoldersGroup)
                {
                    foreach (Outlook.NavigationFolder item in contactsModule.NavigationGroups[i].NavigationFolders)
                    {
                        sharedFolderList.Add(item.Folder);
                        ShoreTrace.TraceLn("INFO: get shared folder: " + item.Folder.Name);
                    }
                    return sharedFolderList;
                }
            }
            ShoreTrace.TraceLn("INFO: Cannot get shared folder. There are no any shared folders");
            return sharedFolderList;
        }


        /// <summary>
        /// Adds the Deleted Items and all-public-folders roots to the prohibited names, so folder
        /// walks never enter them, and records the Deleted Items EntryID. It runs on every hook
        /// build.
        /// </summary>
        private void InitCommonFolders()
        {
            Outlook.MAPIFolder folder = GetKnownFolder(Outlook.OlDefaultFolders.olFolderDeletedItems);
            if (folder != null)
            {
                m_ProhibitedFolders.Add(folder.Name);
                FolderListener.m_DeletedFolderID = folder.EntryID;
            }

            folder = GetKnownFolder(Outlook.OlDefaultFolders.olPublicFoldersAllPublicFolders);
            if (folder != null)
            {
                m_ProhibitedFolders.Add(folder.Name);
            }
        }

        

        /// <summary>
        /// Walks the selection tree depth first and collects the id of every node whose "selected"
        /// is true; a missing "selected" counts as false. Example: a selected root with an
        /// unselected child that has a selected grandchild yields the ids of the root and the
        /// grandchild.
        /// </summary>
        private void GetContactsUploadInclusions(JsonArray jFolders, ref List<string> list)
        {
            foreach (JsonObject jsonObject in jFolders)
            {
                bool isSelected = false;

                if (jsonObject.Contains("selected"))
                {
                    isSelected = JsonUtilities.JBool(jsonObject, "selected");
                }

                if (isSelected)
                {
                    list.Add(JsonUtilities.JString(jsonObject, "id"));
                }

                JsonArray jsonArr = JsonUtilities.JArray(jsonObject, "children");
                GetContactsUploadInclusions(jsonArr, ref list);
            }
        }

        /// <summary>
        /// Returns the EntryIDs of all descendants, each parent before its children.
        /// </summary>
        private List<string> GetChildFolders(Outlook.Folders childFolders)
        {
            List<string> childIDList = new List<string>();

            foreach (Outlook.Folder f in childFolders)
            {
                childIDList.Add(f.EntryID);
                childIDList.AddRange(GetChildFolders(f.Folders));
            }

            return childIDList;
        }
        /// <summary>
        /// Function: GetContactsUploadInclusions()
        /// Purpose: We elaborately thought on this requirement rather than simplistically implementing a solution.  
        ///          Let’s enumerate all the scenarios, first new upgrade and second upgraded workflow, 
        /// - First come first serve after upgrade
        /// - New installation we don’t have outlookFolder.json but we have registry key for contacts import enabled. 
        ///   As folder is not selected by user we need to auto select all contact folders which should 
        ///   be done only once and new folders under contacts folder when found it will be automatically appended 
        ///   along with already selected folders since its disclosed by use.
        /// - After upgrade
        ///    - Case of upgraded user, enable and deselect/unselect folder whatever so only once under upgrade condition 
        ///      it will read selected folders and if registry key found change we will read again from registry in 
        ///      “RegMonitor_RegistryChanged()”
        ///    - Case of new user. We will auto select as mentioned in above as function is called from registry callback
        ///      code which identifies change in folder selection.
        ///    - Case of contact import enabled/disabled, we will pass selected folders if file exist or auto select contact folders
        ///      both works well.
        /// </summary>
        private List<string> GetContactsUploadInclusions()
        {
            List<String> list = new List<string>();
                // The selection file is kept per user under the roaming application data folder,
                // and when it exists it alone decides the selection.
                string localpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Elderix\\" + RegistryData.UserDN + "\\outlookFolders\\outlookFolders.json";
                if (File.Exists(localpath))
                {
                    string sJson = File.ReadAllText(localpath);

                    try
                    {
                        JsonArray jFolders = JsonUtilities.ParseJsonArray(sJson);
                        if (jFolders != null)
                        {
                            GetContactsUploadInclusions(jFolders, ref list);
                        }
                        else
                        {
                            ShoreTrace.TraceLn("Not a valid JSON in outlookfolders.json");
                        }
                    }
                    catch (Exception e)
                    {
                        // A malformed file is logged and yields only the ids collected before the
                        // error, which may be none.
                        ShoreTrace.TraceLn("" + e);
                    }
                }
                else
                {
                    try
                    {
                        ShoreTrace.TraceLn("folder selection file does not exist. New user so enable contact import for all folders is enabled by default");
                        // Without a selection file, the default Contacts folder, all its
                        // subfolders and, unless turned off in the registry, the shared people
                        // folders are all selected. An exception here, such as a missing Contacts
                        // folder, leaves the ids gathered so far.
                        Outlook.MAPIFolder folder = GetKnownFolder(Outlook.OlDefaultFolders.olFolderContacts);
                        list.Add(folder.EntryID);
                        list.AddRange(GetChildFolders(folder.Folders));
                        //Fetch the shared folders unless the DoNotWalkSharedFolders key is enabled
                        if (RegistryData.DoNotWalkSharedFolders == false)
                        {
                            foreach (Outlook.Folder folderentry in GetSharedFolders())
                            {
                                list.Add(folderentry.EntryID);
                            }
                        }
                        ShoreTrace.TraceLn("Total folder auto selected :" + list.Count);
                    }
                    catch (Exception e)
                    {
                        ShoreTrace.TraceLn("" + e);
                    }
                }
                ShoreTrace.TraceLn("Total folder selected = " + list.Count);
            return list;
        }

        #endregion Folder Processing

        /// <summary>
        /// Reads the upload switch, starts watching the user's registry key, starts the worker
        /// thread, and builds hooks at once if Outlook is already running. Otherwise the first hook
        /// build waits until the process watcher sees Outlook start.
        /// </summary>
        private void StartOutlookReader()
        {
            ShoreTrace.TraceLn("Start: Entry");

            WorkerThread.Instance.UploadAllowed = RegistryData.IsContactImportEnabled;

            bool bFirstStart = m_RegMonitor == null;
            if (bFirstStart)
            {
                m_RegMonitor = new RegistryMonitor(RegistryData.UserKeyName);
                m_RegMonitor.RegChanged += RegMonitor_RegistryChanged;
                m_RegMonitor.Start();
            }

            WorkerThread.Instance.Start();

            if (Process.GetProcessesByName("Outlook").Length != 0)
            {
                ShoreTrace.TraceLn("Init check: outlook is running");
                CreateAppBridge();
            }
            else
            {
                ShoreTrace.TraceLn("Init check: outlook is not running");
            }

            if (bFirstStart)
            {
                WatchOutLookProcess();
            }
        }

        /// <summary>
        /// Attaches to Outlook, reloads the folder selection and rebuilds the listeners; bForce
        /// makes InitOutlookFolderHooks resync even when the folder set looks unchanged.
        /// </summary>
        private void CreateAppBridge(bool bForce = false)
        {
            Outlook.Application app = new Outlook.Application();
            m_MapiNamespace = app.GetNamespace("MAPI");
            m_UserSelectedList = GetContactsUploadInclusions();
            InitOutlookFolderHooks(bForce);
        }

        /// <summary>
        /// Forces a rebuild only if the upload switch flipped or the selection differs from
        /// m_UserSelectedList. Example: old {A,B} and new {B,C} have equal counts, but C is not
        /// found, so a rebuild follows. Old {A,B} against new {B,A} returns without any change.
        /// </summary>
        private void RegMonitor_RegistryChanged(object sender, EventArgs e)
        {
            bool isUploadAllowed = WorkerThread.Instance.UploadAllowed;
            bool isImportEnabled = RegistryData.IsContactImportEnabled;
            List<string> list = GetContactsUploadInclusions();

            bool bForce = isUploadAllowed != isImportEnabled;
            if (!bForce)
            {
                // Folders may change even if contact upload enabled
                if (m_UserSelectedList.Count != list.Count)
                {
                    bForce = true;
                }
                else
                {
                    foreach (var item in list)
                    {
                        if (m_UserSelectedList.IndexOf(item) < 0)
                        {
                            bForce = true;
                            break;
                        }
                    }
                }
                if (!bForce)
                {
                    ShoreTrace.TraceLn("Got registry change event but no folder selection diff found");
                    return;
                }
            }
            // The new selection and switch are stored before the rebuild because ProcessFolder
            // reads both to decide which folders to blacklist.
            m_UserSelectedList = list;
            WorkerThread.Instance.UploadAllowed = isImportEnabled;

            ShoreTrace.TraceLn("INFO: Registry changed, Starting Resync.");
            InitOutlookFolderHooks(true);
        }

        /// <summary>
        /// Unsubscribes every listener in the old list, then installs and subscribes the new list;
        /// passing null leaves no listeners and no subscriptions.
        /// </summary>
        private void Reassign(ref List<FolderListener> oldList, List<FolderListener> newList)
        {
            if (oldList != null)
            {
                foreach (FolderListener fld in oldList)
                {
                    fld.Unsubscribe();
                }
            }
            oldList = newList;
            if (oldList != null)
            {
                foreach (FolderListener fld in oldList)
                {
                    fld.Subscribe();
                }
            }
        }

        /// <summary>
        /// Listeners are unsubscribed first so that no new events queue work; then the worker and
        /// the batch loops are told to stop, and finally the registry monitor is detached.
        /// </summary>
        private void StopOutlookReader()
        {
            Reassign(ref m_Listeners, null);
            WorkerThread.Instance.Stop();
            FolderListener.Stop = true;
            if (m_RegMonitor != null)
            {
                m_RegMonitor.RegChanged -= RegMonitor_RegistryChanged;
                m_RegMonitor.Stop();
            }
        }

        /// <summary>
        /// Clears the shared contact store when the worker has nothing left to do;
        /// ResetShortTermStorage ignores the call while a resync is running.
        /// </summary>
        public static void OnWorkerThreadIdle()
        {
            FolderListener.ResetShortTermStorage();
        }

        /// <summary>
        /// Signatures for running folder steps on the form's thread through Control.Invoke, whose
        /// object result is cast back to bool.
        /// </summary>
        delegate bool BoolDelegate(FolderListener fl);
        delegate void VoidDelegate(FolderListener fl);

        bool BeginProcessFolder(FolderListener fl)
        {
            return fl.InitIterator();
        }

        void EndProcessFolder(FolderListener fl)
        {
            fl.CloseIterator();
        }

        bool AddBunchOfContacts(FolderListener fl)
        {
            return fl.AddBunchOfContacts();
        }

        /// <summary>
        /// Reads one folder in batches. Each batch runs on the form's thread through Invoke, and
        /// the resync thread sleeps 500 ms after each one, so the form's thread is free between
        /// batches. The loop ends when a batch reports the folder done or Stop is set, and the
        /// enumerator is always closed afterwards.
        /// </summary>
        void AddContacts(FolderListener fl)
        {
            ShoreTrace.TraceLn("AddContacts from Folder:" + fl.Name);
            bool result = (bool)Invoke(new BoolDelegate(BeginProcessFolder), fl);
            while (result == false)
            {
                result = (bool)Invoke(new BoolDelegate(AddBunchOfContacts), fl);
                if (FolderListener.Stop)
                {
                    break;
                }
                System.Threading.Thread.Sleep(500);
                if (FolderListener.Stop)
                {
                    break;
                }
            }
            Invoke(new VoidDelegate(EndProcessFolder), fl);
        }

        /// <summary>
        /// Reads every listener's folder into the shared store, then takes a copy with duplicates
        /// removed by ContactData equality. It clears ResyncInProgress and, unless stopping, queues
        /// the whole list as one Resync item. Because the flag is cleared first, later events are
        /// queued as single items rather than going into the store.
        /// </summary>
        private void ResyncThreadProc()
        {
            EmailTranslation.m_nCount = 0;

            foreach (FolderListener fld in m_Listeners)
            {
                AddContacts(fld);
                if (FolderListener.Stop)
                {
                    break;
                }
            }

            List<ContactData> list = FolderListener.GetContacts();
            list = list.Distinct().ToList();

            FolderListener.ResyncInProgress = false;
            if (FolderListener.Stop == false)
            {
                WorkerThread.Instance.EnqueueWork(new WorkerThreadItem(WorkerThreadItem.ItemType.Resync, list));
            }
            ShoreTrace.TraceLn("ResyncFolders ended. Translated e-mails:" + EmailTranslation.m_nCount);
        }

        /// <summary>
        /// Returns true when the folder's hidden-attribute property, named by the constant, is set.
        /// If the property cannot be read, v stays false and the folder is treated as a normal one.
        /// </summary>
        private bool SkipSpecialFolder(Outlook.MAPIFolder folder)
        {
            bool? v = false;
            try
            {
                const string PR_ATTRIBUTE_HIDDEN_PROPTAG = "http://schemas.microsoft.com/mapi/proptag/0x10F4000B";
                v = (bool)folder.PropertyAccessor.GetProperty(PR_ATTRIBUTE_HIDDEN_PROPTAG);
            }
            catch (System.Exception e)
            { }
            return v.Value;
        }
        /// <summary>
        /// Recursively walks the folders below a root; level is used only for tracing. Hidden
        /// folders are skipped with their whole subtree, and prohibited folders are not entered. A
        /// folder kept by a new listener is not released, since the listener still uses it; all
        /// others are released after their subtree is walked. If a folder throws, its name joins
        /// the prohibited list, so later walks skip it.
        /// </summary>
        private void WalkFolders(Outlook.Folders folders, ref List<FolderListener> list, int level)
        {
            if (folders == null)
            {
                return;
            }

            foreach (Outlook.Folder fldr in folders)
            {
                bool bRelease = true;
                try
                {
                    if (!SkipSpecialFolder(fldr))
                    {
                        bool bProhibited = false;
                        ShoreTrace.TraceLn(String.Format("Walk folder at level {0}, name={1}, prohibited={2}", level, fldr.Name, bProhibited));
                        ShoreTrace.TraceLn("ID:" + fldr.EntryID);

                        // ProcessFolder returns true only when it created a listener that now
                        // holds fldr.
                        bRelease = !ProcessFolder(fldr, ref list, ref bProhibited);
                        if (!bProhibited)
                        {
                            WalkFolders(fldr.Folders, ref list, level + 1);
                        }
                    }
                    else
                    {
                        ShoreTrace.TraceLn("Special folder is skipped foldername : " + fldr.Name);
                    }
                }
                catch (System.Exception e)
                {
                    try
                    {
                        m_ProhibitedFolders.Add(fldr.Name);
                    }
                    catch (System.Exception _e)
                    {
                    }
                    ShoreTrace.TraceLn("ERROR: exception " + e + " on folder " + fldr.Name);
                    ShoreTrace.TraceLn("ERROR: folder " + fldr.Name + " was blacklisted (count=" + m_ProhibitedFolders.Count + ").");
                }
                finally
                {
                    if (bRelease)
                    {
                        if (Marshal.IsComObject(fldr))
                        {
                            Marshal.ReleaseComObject(fldr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a listener for a contact folder whose name is not prohibited. The listener is
        /// blacklisted, so its events and batches are ignored, when uploads are off or its EntryID
        /// is not in the user's selection, but it is still added to the list. Folders of other item
        /// types return false and are still walked.
        /// </summary>
        private bool ProcessFolder(Outlook.Folder fldr, ref List<FolderListener> list, ref bool bProhibited)
        {
            bool bResult = false;
            if (fldr == null)
            {
                return bResult;
            }

            if (m_ProhibitedFolders.IndexOf(fldr.Name) >= 0)
            {
                bProhibited = true;
                return bResult;
            }
            bProhibited = false;
            if (fldr.DefaultItemType == Outlook.OlItemType.olContactItem)
            {
                Outlook.ItemsEvents_Event sink = fldr.Items;
                if (sink != null)
                {
                    bool bBlackList = !WorkerThread.Instance.UploadAllowed;
                    if (!bBlackList && m_UserSelectedList.IndexOf(fldr.EntryID) < 0)
                    {
                        bBlackList = true;
                    }
                    ShoreTrace.TraceLn("Looking contacts folder: " + fldr.Name);
                    ShoreTrace.TraceLn(" Path:" + fldr.FolderPath);
                    ShoreTrace.TraceLn(" EntryID:" + fldr.EntryID);
                    FolderListener item = new FolderListener(m_MapiNamespace, fldr, sink, bBlackList);
                    list.Add(item);
                    ShoreTrace.TraceLn("Done Adding contacts folder: " + fldr.Name);
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Builds listeners for a root folder and everything below it, and a null root yields an
        /// empty list. A root that throws is blacklisted by name, but its subfolders are still
        /// walked.
        /// </summary>
        private List<FolderListener> CreateFolderListeners(Outlook.MAPIFolder folder)
        {
            List<FolderListener> list = new List<FolderListener>();
            if (folder == null)
            {
                return list;
            }

            try
            {
                bool bProhibited = false;

                ProcessFolder(folder as Outlook.Folder, ref list, ref bProhibited);
            }
            catch (System.Exception e)
            {
                try
                {
                    m_ProhibitedFolders.Add(folder.Name);
                }
                catch (System.Exception _e)
                {
                }
                ShoreTrace.TraceLn("ERROR: exception " + e + " on folder " + folder.Name);
                ShoreTrace.TraceLn("ERROR: folder " + folder.Name + " was blacklisted (count=" + m_ProhibitedFolders.Count + ").");
            }
            Outlook.Folders folders = folder.Folders;
            WalkFolders(folders, ref list, 1);
            if (Marshal.IsComObject(folders))
            {
                Marshal.ReleaseComObject(folders);
            }

            return list;
        }

        /// <summary>
        /// Installs the new listeners when forced, when the count changed, or when the sums of
        /// EntryID hashes differ, and reports whether it did so. Because sums are compared, order
        /// does not matter: [A,B] and [B,A] give the same sum, so the old listeners stay and the
        /// new list is dropped.
        /// </summary>
        private bool ReassignFolderListeners(bool bDirty, List<FolderListener> listeners)
        {
            if (bDirty || m_Listeners.Count != listeners.Count)
            {
                Reassign(ref m_Listeners, listeners);
                return true;
            }
            int oldHash = 0;
            int newHash = 0;
            foreach (FolderListener fld in m_Listeners)
            {
                oldHash += fld.HashCode();
            }
            foreach (FolderListener fld in listeners)
            {
                newHash += fld.HashCode();
            }
            if (oldHash != newHash)
            {
                Reassign(ref m_Listeners, listeners);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the listener set from the default Contacts tree and the shared people folders,
        /// and starts a resync thread only when ReassignFolderListeners has swapped the new set in.
        /// </summary>
        private void InitOutlookFolderHooks(bool bForce)
        {
            // If a resync is still running, this waits in 60 second steps until it ends before rebuilding.
            while (FolderListener.ResyncInProgress)
            {
                ShoreTrace.TraceLn("Previous sync is in progress. We will wait for previous sync to complete");
                Thread.Sleep(60000);
            }

            InitCommonFolders();

            ShoreTrace.TraceLn("Looking into personal folders and it's subfolders");
            Outlook.MAPIFolder folder = GetKnownFolder(Outlook.OlDefaultFolders.olFolderContacts);
            List<FolderListener> list = CreateFolderListeners(folder);

            ShoreTrace.TraceLn("Looking into shared folders");
            List<Outlook.MAPIFolder> sharedFolders = new List<Outlook.MAPIFolder>();
            //Check the flag to determine if the Shared folders should be walked or not.
            if (RegistryData.DoNotWalkSharedFolders == false)
            {
                sharedFolders = GetSharedFolders();
            }

            foreach (Outlook.MAPIFolder fld in sharedFolders)
            {
                list.AddRange(CreateFolderListeners(fld));
            }

            if (ReassignFolderListeners(bForce, list))
            {
                ShoreTrace.TraceLn("ResyncFolders started.");
                // The store is cleared and the flag is set before the thread starts, so events
                // arriving from now on go into the store that the resync will send.
                FolderListener.ResetShortTermStorage();
                FolderListener.ResyncInProgress = true;

                Thread newThread = new Thread(ResyncThreadProc);
                newThread.Name = "CUAddIn_ResyncThrd";
                // A background thread, so a resync that is still running does not keep the process
                // alive at exit.
                newThread.IsBackground = true;
                newThread.Start();
            }
            else
            {
                ShoreTrace.TraceLn("ResyncFolders skipped.");
            }
        }

        private void AddSink()
        {
            m_oClient.AddEventSink(m_eventSink);
        }

        /// <summary>
        /// Starts two WMI watchers that poll every second for an Outlook.exe process being created
        /// or ending; both report to OnEventArrived, which tells them apart by the event class.
        /// </summary>
        private void WatchOutLookProcess()
        {
            string processName = "Outlook.exe";
            WqlEventQuery creationQuery = new WqlEventQuery(
              "__InstanceCreationEvent",
              new TimeSpan(0, 0, 1),
              "TargetInstance isa 'Win32_Process' AND TargetInstance.Name = '" + processName + "'");

            WqlEventQuery deletionQuery = new WqlEventQuery(
              "__InstanceDeletionEvent",
              new TimeSpan(0, 0, 1),
              "TargetInstance isa 'Win32_Process' AND TargetInstance.Name = '" + processName + "'");


            ManagementEventWatcher processStartEventWatcher = new ManagementEventWatcher(creationQuery);

            processStartEventWatcher.EventArrived += new EventArrivedEventHandler(OnEventArrived);
            processStartEventWatcher.Start();

            ManagementEventWatcher processStopEventWatcher = new ManagementEventWatcher(deletionQuery);

            processStopEventWatcher.EventArrived += new EventArrivedEventHandler(OnEventArrived);
            processStopEventWatcher.Start();
        }

        /// <summary>
        /// Runs on a WMI thread. A new Outlook process triggers a forced rebuild with a fresh MAPI
        /// namespace; an Outlook exit is only logged, so the existing listeners stay as they are.
        /// </summary>
        private void OnEventArrived(object sender, EventArrivedEventArgs e)
        {
            if (e.NewEvent.ClassPath.ClassName.Contains("InstanceCreationEvent"))
            {
                ShoreTrace.TraceLn("Outlook started.");
                CreateAppBridge(true);
            }
            else if (e.NewEvent.ClassPath.ClassName.Contains("InstanceDeletionEvent"))
            {
                ShoreTrace.TraceLn("Outlook Exited.");
            }
        }
    }
}
