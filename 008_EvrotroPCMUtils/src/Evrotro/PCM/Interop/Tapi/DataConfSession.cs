/*
 * Runs at most one DocShare conference session per process, shared by the calls whose GUIDs it
 * holds, and drives the DocShare COM helper on a dedicated worker thread.
 * GetOrCreateDocShareSession first tries to join the session name stored on the call, then falls
 * back to starting a new one. Both paths go through StartSession, which starts RunThread and
 * blocks until the worker reports its startup result. The worker then waits on an event until
 * EndThread or EndSessionAsync sets the end flag, and ends the server session only if asked to.
 * The static helpers build a separate short-lived helper object for one-off server queries and
 * login checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;

namespace EvroTro.PCM.Interop.Tapi
{
    /// <summary>
    /// Instances are published to ms_instance by GetOrCreateDocShareSession only after a join or
    /// start succeeds.
    /// </summary>
    internal class DataConfSession
    {
        /// <summary>
        /// Guards the GUID list and the end flags set by EndThread and EndSessionAsync; RunThread
        /// reads those flags without taking it.
        /// </summary>
        private object m_oLock = new Object();

        /// <summary>
        /// Set by JoinSession before the worker starts, and read by RunThread to choose join over
        /// StartSessionEx. StartSession clears it on failure, so a later StartSession on the same
        /// object starts a new session.
        /// </summary>
        private bool m_bJoined = false; // for joining an existing session
        /// <summary>
        /// Only EndSessionAsync sets this; without it the worker exits without calling EndSession
        /// on the server.
        /// </summary>
        private bool m_bTerminateSession = false;
        /// <summary>
        /// When set, the worker skips the per-call EndBridgeSession notifications after ending the
        /// session.
        /// </summary>
        private bool m_bReleaseOnEndThread = false;
        /// <summary>
        /// Signalled once by the worker after the startup result and session details are stored,
        /// which releases StartSession's wait.
        /// </summary>
        private AutoResetEvent m_oEventNotifyStarted = new AutoResetEvent(false);
        /// <summary>
        /// Wakes the worker's wait loop; the loop checks m_bEndLoop again, so a signal without the
        /// flag set keeps it waiting.
        /// </summary>
        private AutoResetEvent m_oEventNotifyThread = new AutoResetEvent(false);
        /// <summary>
        /// The constructor adds the first call; IsAssociatedWithCallHandle looks up membership
        /// here.
        /// </summary>
        private List<string> m_listCallGuids = new List<string>();
        private string m_sSessionName = String.Empty;
        private string m_sServerName = String.Empty;
        private string m_sUserName = String.Empty;
        private string m_sPassword = String.Empty;
        private string m_sSessionComment = String.Empty;

        private bool m_bNoAudio = false;

        private DocShareHelper m_oSession;
        private bool m_bEndLoop = false;
        private string m_sLeaderURL = String.Empty;
        private string m_sParticipantURL = String.Empty;
        private Thread m_thread;
        /// <summary>
        /// Starts as E_UNEXPECTED and is overwritten by RunThread before it signals
        /// m_oEventNotifyStarted.
        /// </summary>
        private ComHResult m_hrStartup;
        private int m_nPortNumber;
        private BRIDGESCHEMETYPE m_eSchemeType;

        /// <summary>
        /// Only stores settings; no thread or COM object exists until StartSession.
        /// </summary>
        protected DataConfSession(string sCallGuid, string sServerName, int nPortNumber, BRIDGESCHEMETYPE eSchemeType, string sUserName, string sPassword, bool bNoAudio)
        {
            m_bNoAudio = bNoAudio;
            m_eSchemeType = eSchemeType;
            m_hrStartup = ComHResult.E_UNEXPECTED;
            m_nPortNumber = nPortNumber;
            m_sServerName = sServerName;
            m_sUserName = sUserName;
            m_sPassword = sPassword;
            m_listCallGuids.Add(sCallGuid);
            ShoreTrace.TraceLn("DocShare object created: " + sCallGuid);
        }

        private void RunThread()
        {
            // Only a COMException from join or start changes this; other exception types leave the
            // thread unhandled.
            ComHResult hrStartup = ComHResult.S_OK;

            try
            {
                m_oSession = new DocShareHelper();

                if (m_bJoined)
                {
                    m_oSession.JoinSession(m_sServerName, m_nPortNumber, m_eSchemeType, m_sUserName, m_sPassword, m_sSessionName);
                }
                else
                {
                    GenerateSessionComment();
                    m_oSession.StartSessionEx(m_sServerName, m_nPortNumber, m_eSchemeType, m_sUserName, m_sPassword, m_sSessionComment, m_bNoAudio);
                }
            }
            catch (COMException ex)
            {
                hrStartup = (ComHResult)ex.ErrorCode;
                ShoreTrace.TraceLn("DocShare startup error: " + ex.ErrorCode + " " + ex.Message);
            }

            // Stored before the startup event at 92, so StartSession reads the final value once it
            // wakes.
            m_hrStartup = hrStartup;
            ComResult res = new ComResult(hrStartup);
            if (res.Succeeded)
            {
                // A failure here is only traced; startup still counts as succeeded, and the fields
                // keep their earlier values (the name stays set after a join).
                try
                {
                    m_sSessionName = m_oSession.session;
                    m_sLeaderURL = m_oSession.LeaderURL;
                    m_sParticipantURL = m_oSession.ParticipantURL;
                }
                catch (COMException ex)
                {
                    ShoreTrace.TraceLn("Error getting names etc: " + ex.ErrorCode + " " + ex.Message);
                }
            }

            // Set after the name and URLs are stored, so callers can read SessionName and the URLs
            // as soon as StartSession returns.
            m_oEventNotifyStarted.Set();

            if (res.Succeeded)
            {
                // Bridge info is attached to the calls only for sessions started without audio.
                if (m_bNoAudio)
                {
                    SetDocShareProperties();
                }

                // Loops until the end flag is set, so the thread stays alive for the whole
                // session.
                while (!m_bEndLoop)
                {
                    m_oEventNotifyThread.WaitOne(); // once the docshare session started, its job is done to appear in FTA, wait until the call's drop to end the session
                }
            }

            // stop docshare if required
            if (m_bTerminateSession && !string.IsNullOrEmpty(m_sSessionName))
            {
                // Runs only when EndSessionAsync asked for termination and a session name is
                // known.
                ShoreTrace.TraceLn("Ending DocShare session...");
                try
                {
                    m_oSession.EndSession(m_sServerName, m_nPortNumber, m_eSchemeType, m_sUserName, m_sPassword, m_sSessionName);
                    ShoreTrace.TraceLn("Ending DocShare session succeeds");
                }
                catch (COMException ex)
                {
                    ShoreTrace.TraceLn("Ending DocShare session returns "+ex.ErrorCode+" "+ex.Message);
                    hrStartup = (ComHResult)ex.ErrorCode;
                }

                // EndSessionAsync always sets both flags together, so on that path the per-call
                // notifications are skipped.
                if (!m_bReleaseOnEndThread)
                {
                    foreach (string sGuid in m_listCallGuids) { PCMTapi.Instance.EndBridgeSession(sGuid); }
                }
            }

            ShoreTrace.TraceLn("Releasing docshare session object...");
            // Drops the helper reference before the thread exits; the object is not reused.
            m_oSession = null;
            ShoreTrace.TraceLn("docshare session object released");
            ShoreTrace.TraceLn("DocShare thread ends.");
        }

        /// <summary>
        /// For example, with a known call the result is "PCM " + NameAndNumber + " " + the time.
        /// Without a matching call it is "PCM" followed directly by the time, with no space.
        /// </summary>
        private void GenerateSessionComment()
        {
            StringBuilder sbComment = new StringBuilder();
            sbComment.Append("PCM");

            if (m_listCallGuids.Count > 0)
            {
                CallData cd = PCMTapi.Instance.GetCallByAddressAndGuid(PCMTapi.Instance.HomeAddress, m_listCallGuids[0]);
                if (cd != null)
                {
                    sbComment.Append(" ");
                    sbComment.Append(cd.NameAndNumber);
                    sbComment.Append(" ");
                }
            }

            // The time text follows the current culture's default format.
            sbComment.Append(DateTime.Now.ToLocalTime().ToString());

            m_sSessionComment = sbComment.ToString();
        }

        /// <summary>
        /// Attach the session name and URLs to every call associated with this session.
        /// </summary>
        private void SetDocShareProperties()
        {
            // The GUIDs are copied under the lock, and AttachBridgeInfoToCall then runs without
            // holding m_oLock.
            List<string> listGuids = new List<string>();
            bool bLockTaken = false;

            try
            {
                // The ref flag becomes true only once the lock is taken, so the finally block
                // releases only a lock it holds.
                System.Threading.Monitor.Enter(m_oLock, ref bLockTaken);

                foreach (string sGuid in m_listCallGuids)
                {
                    listGuids.Add(sGuid);
                }
            }
            finally
            {
                if (bLockTaken)
                    System.Threading.Monitor.Exit(m_oLock);
            }

            foreach (string sGuid in listGuids)
            {
                PCMTapi.Instance.AttachBridgeInfoToCall(sGuid, m_sSessionName, m_sLeaderURL, m_sParticipantURL);
            }
        }

        /// <summary>
        /// End thread loop, if thread's running, used when exiting PCM.
        /// </summary>
        protected void EndThread()
        {
            // Does not set m_bTerminateSession, so the server session is left running and calls
            // are not notified.
            if (m_thread != null)
            {
                bool bLockTaken = false;

                try
                {
                    System.Threading.Monitor.Enter(m_oLock,ref bLockTaken);

                    m_bEndLoop = true;
                    m_oEventNotifyThread.Set();
                }
                finally
                {
                    if (bLockTaken)
                        System.Threading.Monitor.Exit(m_oLock);
                }

                // Blocks the caller until RunThread returns.
                m_thread.Join();
            }
        }

        /// <summary>
        /// Hang up running docshare session, if any.
        /// </summary>
        protected void EndSessionAsync()
        {
            // Returns without waiting; the worker ends the server session on its own thread.
            bool bLockTaken = false;

            try
            {
                System.Threading.Monitor.Enter(m_oLock,ref bLockTaken);

                // Only proceed if there is actually a running thread to end
                if (m_thread != null)
                {
                    m_bTerminateSession = true;
                    m_bEndLoop = true;
                    m_bReleaseOnEndThread = true;
                    m_oEventNotifyThread.Set();
                }
            }
            finally
            {
                if (bLockTaken)
                    System.Threading.Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Get the singleton docshare instance. If not already created, create it and set the call handle.
        /// </summary>
        /// <returns>null if existing instance not the same as sGuid</returns>
        public static DataConfSession GetOrCreateDocShareSession(string sGuid, string sServerName, int nPortNumber, BRIDGESCHEMETYPE eSchemeType,
            string sUserName, string sPassword, bool bNoAudio)
        {
            // Only one session may exist: a different call gets null while the current session is
            // alive.
            if (ms_instance != null)
            {
                if (ms_instance.IsAssociatedWithCallHandle(sGuid))
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "GetOrCreateDocShareSession " + sGuid + ": Found existing");
                    return ms_instance;
                }
                
                ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "GetOrCreateDocShareSession " + sGuid + ": Existing not associated with HCALL, returning NULL");
                return null;
            }

            ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "GetOrCreateDocShareSession " + sGuid + ": Create new");

            // Not published until a join or start succeeds.
            DataConfSession oSession = new DataConfSession(sGuid, sServerName, nPortNumber,
                eSchemeType, sUserName, sPassword, bNoAudio);
            bool bJoined = false;
            COMException rescomex = null;

            // Find session name from existing call
            CallData callData = PCMTapi.Instance.GetCallByAddressAndGuid(PCMTapi.Instance.HomeAddress, sGuid);
            // A call that already carries a bridge session name is joined instead of starting a
            // new session; a failed join is traced and falls through.
            if (callData != null)
            {
                string sSessionName = callData.BridgeSessionName;
                if (!string.IsNullOrEmpty(sSessionName))
                {
                    try
                    {
                        oSession.JoinSession(sSessionName);
                        bJoined = true;
                        ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "JoinSession " + sSessionName + " succeeds");
                    }
                    catch (COMException ex)
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "JoinSession " + sSessionName + "fails " + ex.ErrorCode + " " + ex.Message + " trying StartSession for call " + sGuid);
                    }
                }
            }

            // If that failed, start new session
            if (!bJoined)
            {
                // After a failed join, m_thread is null and m_bJoined is false, so StartSession
                // starts a new worker that calls StartSessionEx.
                try
                {
                    oSession.StartSession();
                    bJoined = true;
                    ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "StartSession: success");
                }
                catch (COMException ex)
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "StartSession fail: " + ex.ErrorCode + " " + ex.Message);
                    rescomex = ex;
                }
            }

            if (bJoined)
            {
                ms_instance = oSession;
            }
            else
            {
                // After a failed StartSession, m_thread is already null, so this call does
                // nothing.
                oSession.EndThread();
                oSession = null;
                ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "GetOrCreateDocShareSession Call " + sGuid + "returns null");
            }

            // Only the start error is rethrown; a failed join followed by a successful start
            // returns normally.
            if (rescomex != null)
                throw rescomex;

            // Reached after a successful join or start, so this is the newly created session.
            return ms_instance;
        }

        public static DataConfSession Session { get { return ms_instance; } }
        public static readonly int msr_nFileUploadingNone = -1;
        private static DataConfSession ms_instance = null;

        /// <summary>
        /// End docshare session for sCallGuid. Will kill off the singleton session entirely, if that is the
        /// only call. returns FALSE if the singleton instance isn't associated with the call.
        /// </summary>
        public static bool EndDocShareSessionAsync(string sCallGuid)
        {
            bool bCallIsAssociated = HasSessionAssociatedWithCallHandle(sCallGuid);
            ShoreTrace.TraceLn(ShoreTrace.Flags.dbgSvr, "EndDocShareSessionAsync " + sCallGuid + " " + bCallIsAssociated);

            if (bCallIsAssociated)
            {
                // Clears the singleton before teardown, so a new session can be created while the
                // old worker is still ending.
                DataConfSession session = ms_instance;
                ms_instance = null;
                session.EndSessionAsync();
            }
            return bCallIsAssociated;
        }

        /// <summary>
        /// To parse docshare server info.
        /// </summary>
        public static string GetDocShareData(string sServerName, int nPortNumber, BRIDGESCHEMETYPE eSchemeType, out bool bSupportsDragDrop, out bool bSupportsNoPhoneSession)
        {
            // The document extensions are always read. The version check runs only for the Legacy
            // conference type; otherwise both flags stay false.
            string sDocumentExtensions = string.Empty;
            bSupportsDragDrop = false;
            bSupportsNoPhoneSession = false;
            try
            {
                DocShareHelper oSession = new DocShareHelper();
                sDocumentExtensions = oSession.DocumentExtensions;

                // NOTE
                // Do not call CheckLogin in 213, 213 server might not accessible from client.
                if (UserConfig.Instance.WebConfType == WebConferenceType.Legacy)
                {
                    oSession.CheckVersion(sServerName, nPortNumber, eSchemeType);

                    string sBridgeVersion = oSession.BridgeVersion;
                    ShoreTrace.TraceLn("BridgeVersion: " + sBridgeVersion);
                    if (!string.IsNullOrEmpty(sBridgeVersion))
                    {
                        // BridgeVersion is First digit version number plus minor number parts. For V4.0, returns "4"
                        bSupportsDragDrop = sBridgeVersion.StartsWith("4");

                        // Undefined files only work in docshare 7 or higher.
                        int nVer = int.Parse(sBridgeVersion[0].ToString());
                        bSupportsNoPhoneSession = nVer > 6;
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Returns any extensions already read (empty if the failure came first); each flag
                // stays false unless it was set before the throw.
                ShoreTrace.TraceLn("COMException caught in DataConfSession.GetDocShareData " + ex.ToString());
            }

            return sDocumentExtensions;
        }

        /// <summary>
        /// Returns URL for server's web conference panel.
        /// </summary>
        public static string GetConfManagerURL(string sServerName, int nPortNumber, BRIDGESCHEMETYPE eSchemeType, string sUserName, string sPassword)
        {
            DocShareHelper oSession = new DocShareHelper();
            // COM errors pass through to the caller.
            return oSession.get_ConferenceManagerURL(sServerName, nPortNumber, eSchemeType, sUserName, sPassword);
        }

        /// <summary>
        /// Test user name and password with docshare server. No return value indicates success, otherwise, exception will send.
        /// </summary>
        public static void TestLogin(string sServerName, int nPortNumber, BRIDGESCHEMETYPE eSchemeType, string sUserName, string sPassword)
        {
            DocShareHelper oSession = new DocShareHelper();
            oSession.CheckLogin(sServerName, nPortNumber, eSchemeType, sUserName, sPassword);
        }

        /// <summary>
        /// Returns true if there is no session or if the singleton session's associated call handle is the same as our own
        /// </summary>
        public static bool CanGetOrCreateSession(string sCallGuid)
        {
            // Used to check in advance whether GetOrCreateDocShareSession would return null for
            // this call.
            return (ms_instance == null || ms_instance.IsAssociatedWithCallHandle(sCallGuid));
        }

        /// <summary>
        /// Returns true if the singleton docshare session exists, and if the associated call handle is the same as our own
        /// </summary>
        public static bool HasSessionAssociatedWithCallHandle(string sCallGuid)
        {
            return ms_instance != null && ms_instance.IsAssociatedWithCallHandle(sCallGuid);
        }

        /// <summary>
        /// Linear scan under the lock using String.Equals, which is an ordinal, case-sensitive
        /// comparison.
        /// </summary>
        public bool IsAssociatedWithCallHandle(string sCallGuid)
        {
            bool bLockTaken = false;

            try
            {
                System.Threading.Monitor.Enter(m_oLock,ref bLockTaken);

                foreach (string sGuid in m_listCallGuids)
                {
                    if (sGuid.Equals(sCallGuid))
                        return true;
                }
            }
            finally
            {
                if (bLockTaken)
                    System.Threading.Monitor.Exit(m_oLock);
            }
            return false;
        }

        public string LeaderURL { get { return m_sLeaderURL; } }
        public string ParticipantURL { get { return m_sParticipantURL; } }
        public string SessionName { get { return m_sSessionName; } }

        public void StartSession()
        {
            // Does nothing if a worker already exists, so repeated calls do not start a second
            // session.
            if (m_thread == null) 
            {
                m_thread = new Thread(new ThreadStart(RunThread));
                ShoreTrace.TraceLn("DocShare thread created.");
                m_thread.Start();

                if (!m_oEventNotifyStarted.WaitOne())
                {
                    throw new COMException("Couldn't start DocShareSession Thread", unchecked((int)0x8000FFFF));
                }

                // On failure the worker has skipped its wait loop, so Join returns. Clearing
                // m_thread and m_bJoined allows a retry, and the HRESULT becomes the exception's
                // error code.
                ComResult comResult = new ComResult(m_hrStartup);
                if (!comResult.Succeeded)
                {
                    m_thread.Join();
                    m_thread = null;
                    m_bJoined = false;
                    throw new COMException(String.Format("{0}", m_hrStartup), (Int32)m_hrStartup);
                }
            }
        }

        public void JoinSession(string sSessionName)
        {
            // Must be set before StartSession so the worker joins this session name.
            m_sSessionName = sSessionName;
            m_bJoined = true;
            StartSession();
        }
    }
}
