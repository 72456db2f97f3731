/*
 * Runs one user's session with the CAS service end to end. Login moves the state from Disconnected
 * to Connecting and hands the work to a background thread, which tries each server and transport
 * in turn: authenticate, bootstrap to find the service, then a CAS login whose session ID goes
 * into m_oCcp. Once Connected, a one-shot timer renews the ticket and an event thread long-polls
 * for events and passes them to the sinks; any thread that finds the session gone calls
 * EndSession, and only the first such call proceeds. Requests read a snapshot of m_oCcp under
 * m_oSync, and their responses run on per-depth callback threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Threading;

using Jayrock.Json;
using EvroTro.ABCConnect;
using EvroTro.ABCConnect.Utils;
using EvroTro.CAS.Api;
using EvroTro.Tracing.CASIntfCSharp;

namespace EvroTro.CAS.Connection
{
   /// <summary>
   /// Client is an alias for ContactProvider, so both are the value 4; the type is passed to
   /// GetCASLoginJSON at login.
   /// </summary>
   public enum CASClientType
   {
      Unknown = -1,
      WebBrowser = 3,
      ContactProvider = 4,
      Client = ContactProvider,
      Admin = 7
   }

   public delegate void CASClientShutdownEventHandler(object sender, EventArgs e);
   public delegate void CASBatchResponseCallback(ICASResponse[] responses, object context);
   public delegate void CASConnectionEventHandler(object sender, CASConnectionEventArgs e);

   /// <summary>
   /// A client's connection to the CAS server: authenticates with the authenticator, finds the CAS service
   /// through the bootstrap service, logs in, posts and sends requests through the request queue, keeps the
   /// event sinks' subscriptions on the server, receives their events and renews the ticket until logout.
   /// </summary>
   public class CASClient
   {
      /// <summary>
      /// Disconnected to Connecting in Login, to Connected when LoginTo succeeds or back to
      /// Disconnected when every attempt fails; Connected to Disconnecting to Disconnected in
      /// EndSession. CASClientStateRunning is another name for Connected.
      /// </summary>
      public enum CASClientState
      {
         Disconnected,
         Connecting,
         Connected,
         Disconnecting,

         CASClientStateRunning = Connected
      }

      /// <summary>
      /// Sent as the bootstrap svc name.
      /// </summary>
      private const string msc_sServiceName = "cas";
      private const string msc_sAccessLevel = "user";
      /// <summary>
      /// Passed as the timeout of each GetEvents long poll.
      /// </summary>
      private const int msc_nEventWaitMS = 20000;
      /// <summary>
      /// Longest wait for each authenticator or bootstrap reply in WaitFor; a later reply is
      /// ignored.
      /// </summary>
      private const int msc_nAbcWaitMS = 30000;

      private readonly string m_sAppID;
      private readonly CASClientType m_eClientType;
      private readonly bool m_bAutoRelogin;
      private readonly ABCConnection m_oAbc;
      private readonly CASRequestManager m_oRequests = new CASRequestManager();
      /// <summary>
      /// Event polls use a manager of their own, separate from the one for login, logout and
      /// ordinary requests.
      /// </summary>
      private readonly CASRequestManager m_oEventRequests = new CASRequestManager();
      private readonly EventSinkManager m_oSinks = new EventSinkManager();
      /// <summary>
      /// Guards the state and session fields below; no network call is made while it is held.
      /// </summary>
      private readonly object m_oSync = new object();

      private CASClientState m_eState = CASClientState.Disconnected;
      private CASUserConnectionParams m_oUserParams;
      private int m_nTicketExpiry = ABCTicketExpiry.Default;
      private CASTransportProtocol m_eProtocol = CASTransportProtocol.Default;
      private string m_sPrimaryServer;
      private string m_sBackupServer;
      private bool m_bHttpForbiddenByServer;
      /// <summary>
      /// Auto-relogins since the last successful login; LoginTo resets it to 0.
      /// </summary>
      private int m_nReloginAttempts;

      private AuthenticateRequestParams m_oAuthParams;
      private BootstrapResponseInfo m_oBootInfo;
      private CASConnectionParams m_oCcp;
      private string m_sUserDN = string.Empty;
      private string m_sClientIPAddress = string.Empty;
      /// <summary>
      /// One-shot: each renewal schedules the next, and EndSession disposes it.
      /// </summary>
      private Timer m_oRenewTimer;
      private Thread m_oEventThread;
      /// <summary>
      /// Entry k is the response queue for requests posted at callback depth k, drained by a thread
      /// of depth k + 1.
      /// </summary>
      private readonly List<BlockingCollection<Action>> m_listCallbacks = new List<BlockingCollection<Action>>();
      /// <summary>
      /// 0 on every thread except the callback threads, each of which sets its own depth once at
      /// start.
      /// </summary>
      [ThreadStatic] private static int ts_nCallbackDepth;

      public event CASConnectionEventHandler CASConnectionEvent;
      public event CASClientShutdownEventHandler CASClientShutdown;

      public CASClient(string sAppID, bool bAutoRelogin)
         : this(CASClientType.Unknown, sAppID, bAutoRelogin)
      {
      }

      /// <param name="bAutoRelogin">Log in again, up to CASRegistryData.LoginRetryAttempts times, when the server goes down.</param>
      public CASClient(CASClientType eClientType, string sAppID, bool bAutoRelogin)
      {
         m_eClientType = eClientType;
         m_sAppID = sAppID;
         m_bAutoRelogin = bAutoRelogin;
         // One ABCConnection, built with the app ID, serves authentication, bootstrap and every
         // renewal.
         m_oAbc = new ABCConnection(sAppID);
      }

      #region Session properties
      public CASClientState ClientState { get { lock (m_oSync) { return m_eState; } } }

      public bool LoggedIn { get { return ClientState == CASClientState.Connected; } }

      public string CASSessionID { get { lock (m_oSync) { return m_oCcp == null ? null : m_oCcp.CASSessionID; } } }

      public string SessionUserName { get { lock (m_oSync) { return m_oBootInfo == null ? null : m_oBootInfo.UserName; } } }

      public string SessionUserDN { get { lock (m_oSync) { return m_sUserDN; } } }

      public string SessionClientIPAddress { get { lock (m_oSync) { return m_sClientIPAddress; } } }

      public string LogonServer { get { lock (m_oSync) { return m_oBootInfo == null ? null : m_oBootInfo.LogonHost; } } }

      public string TicketBase64 { get { lock (m_oSync) { return m_oBootInfo == null ? null : m_oBootInfo.TicketBase64; } } }

      public CASUserConnectionParams CASUserConnectionParams { get { lock (m_oSync) { return m_oUserParams; } } }

      public CASTransportProtocol CASTransportProtocol { get { lock (m_oSync) { return m_eProtocol; } } }

      public bool IsHttpForbiddenByServer { get { lock (m_oSync) { return m_bHttpForbiddenByServer; } } }

      public bool IsUsingHttps
      {
         get
         {
            lock (m_oSync)
            {
               // Follows the scheme of the service URL from bootstrap, which can differ from the
               // transport used for authentication.
               return m_oCcp != null && m_oCcp.ServiceUri.StartsWith("https:", StringComparison.OrdinalIgnoreCase);
            }
         }
      }

      /// <summary>
      /// Overrides ccp.PrimaryHQServer in the server list of the next login; the backup setter does
      /// the same for BackupHQServer.
      /// </summary>
      public void SetPrimaryServer(string sServer) { lock (m_oSync) { m_sPrimaryServer = sServer; } }

      public void SetBackupServer(string sServer) { lock (m_oSync) { m_sBackupServer = sServer; } }
      #endregion

      #region Login and logout
      public void Login(CASUserConnectionParams ccp)
      {
         Login(ccp, ABCTicketExpiry.Default);
      }

      public void Login(CASUserConnectionParams ccp, int nTicketExpirySecs)
      {
         Login(ccp, nTicketExpirySecs, CASTransportProtocol.Default);
      }

      /// <summary>
      /// Starts logging in; the result arrives as CASConnectionEvent (LoginSuccess or LoginFailure, after
      /// TokenExpired when the refused password is an encoded token, and after LoginFailureCASRefusedNewSession
      /// when the CAS server refused the session).
      /// </summary>
      public void Login(CASUserConnectionParams ccp, int nTicketExpirySecs, CASTransportProtocol eProtocol)
      {
         lock (m_oSync)
         {
            // Only a Disconnected client starts a login; a call during login or while connected is
            // traced and ignored.
            if (m_eState != CASClientState.Disconnected)
            {
               ShoreTrace.TraceLn("CASClient.Login: already " + m_eState);
               return;
            }
            // Set before the thread starts, so a second call made meanwhile is already refused.
            m_eState = CASClientState.Connecting;
            m_oUserParams = ccp;
            m_nTicketExpiry = nTicketExpirySecs;
            m_eProtocol = eProtocol;
         }

         Thread oThread = new Thread(DoLogin);
         oThread.Name = "CAS Login Thread";
         oThread.IsBackground = true;
         oThread.Start();
      }

      private void DoLogin()
      {
         CASUserConnectionParams ccp = CASUserConnectionParams;
         List<string> listServers = new List<string>();
         lock (m_oSync)
         {
            // Servers in order: the given server, then primary and backup, a set value taking
            // precedence over the user params; empties and repeats are dropped. E.g. Server "a",
            // no primary set and PrimaryHQServer "a", backup "b" gives ["a","b"].
            foreach (string s in new string[] { ccp.Server, m_sPrimaryServer ?? ccp.PrimaryHQServer, m_sBackupServer ?? ccp.BackupHQServer })
            {
               if (!string.IsNullOrEmpty(s) && !listServers.Contains(s))
               {
                  listServers.Add(s);
               }
            }
         }

         // Also the reported failure if the list ends up empty.
         CASConnectionEventArgs failure = new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginFailure, HttpStatusCode.ServiceUnavailable);
         foreach (string sServer in listServers)
         {
            // LoginTryAlternate announces every server after the first.
            if (sServer != listServers[0])
            {
               RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginTryAlternate, sServer));
            }

            foreach (bool bHttps in TransportsToTry)
            {
               bool bRefused;
               failure = LoginTo(sServer, bHttps, out bRefused);
               if (failure == null)
               {
                  return;
               }
               // The server answered over this transport, so another transport to it is not tried.
               if (bRefused)
               {
                  break;
               }
            }
            // 401 means the credentials were rejected, so the remaining servers are skipped.
            if (failure.HttpStatusCode == HttpStatusCode.Unauthorized)
            {
               break;
            }
         }

         lock (m_oSync)
         {
            // State returns to Disconnected before the events, so a handler can call Login again
            // at once.
            m_eState = CASClientState.Disconnected;
         }
         if (failure.HttpStatusCode == HttpStatusCode.Unauthorized && ccp.PasswordIsMD5Encoded)
         {
            // The encoded password is a token that the program was started with: refused, it has expired.
            RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.TokenExpired, failure.HttpStatusCode));
         }
         if (failure.Exception is CASLoginException)
         {
            // The CAS server refused a session to the ticket that the authenticator gave.
            RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginFailureCASRefusedNewSession, failure.HttpStatusCode,
               failure.WebExceptionStatus, failure.Exception, failure.Data));
         }
         // The plain failure always comes last, after any TokenExpired or
         // LoginFailureCASRefusedNewSession.
         RaiseEvent(failure);
      }

      private bool[] TransportsToTry
      {
         get
         {
            // Default tries https first, then http.
            switch (CASTransportProtocol)
            {
               case CASTransportProtocol.HttpsOnly:
                  return new bool[] { true };
               case CASTransportProtocol.HttpOnly:
                  return new bool[] { false };
               default:
                  return new bool[] { true, false };
            }
         }
      }

      /// <summary>
      /// Authenticates, bootstraps and logs in to one server; returns null on success, else the failure to report.
      /// bRefused tells that the server answered (so another transport to it is no use).
      /// </summary>
      private CASConnectionEventArgs LoginTo(string sServer, bool bHttps, out bool bRefused)
      {
         CASUserConnectionParams ccp = CASUserConnectionParams;
         // SSO when the user params say so, standard name and password otherwise; the same mode
         // serves authentication and bootstrap.
         AuthMode eMode = ccp.IsSSO ? AuthMode.SSO : AuthMode.Standard;
         bRefused = false;

         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.AuthRequest, sServer));
         AuthenticateRequestParams authParams = new AuthenticateRequestParams(eMode, RequestMethod.PostJson, sServer, bHttps, false,
            ccp.UserName, ccp.Password, ccp.NewPassword, false, m_nTicketExpiry.ToString(CultureInfo.InvariantCulture), false);
         // The callback's context argument is dropped; WaitFor blocks this login thread for up to
         // 30 s and gives null on timeout.
         ABCResponse auth = WaitFor(cb => m_oAbc.Authenticate(authParams, (r, c) => cb(r)));
         CASConnectionEventArgs failure = CheckAbcResponse(auth, CASConnectionEventArgs.CASConnectionEvent.AuthResponse, bHttps, out bRefused);
         if (failure != null)
         {
            return failure;
         }

         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.BootRequest, sServer));
         // The ticket JSON from authentication is handed to the bootstrap params, which use
         // PostJsonBase64.
         BootstrapRequestParams bootParams = new BootstrapRequestParams(eMode, RequestMethod.PostJsonBase64, sServer, auth.JsonObj,
            msc_sServiceName, bHttps, false, false);
         ABCResponse boot = WaitFor(cb => m_oAbc.Bootstrap(bootParams, (r, c) => cb(r)));
         failure = CheckAbcResponse(boot, CASConnectionEventArgs.CASConnectionEvent.BootResponse, bHttps, out bRefused);
         if (failure != null)
         {
            return failure;
         }
         BootstrapResponseInfo bootInfo = new BootstrapResponseInfo(new BootstrapSvcURL(boot.JsonObj), bootParams);

         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginRequest, bootInfo.LogonHost));
         // The session ID is empty until the CAS login answers.
         CASConnectionParams loginCcp = new CASConnectionParams(bootInfo.BootstrapSvcURL.ServiceUrl, bootInfo.LogonHost,
            ccp.PrimaryHQServer, ccp.BackupHQServer, ccp.Port, string.Empty);
         string sResponse;
         WebExceptionStatus eStatus;
         // Synchronous and unbatched; the https flag comes from the service URL rather than
         // bHttps.
         HttpStatusCode eCode = m_oRequests.WebPostRequestSync(loginCcp, CASRequestType.Login, CASRequestFlags.NoBatch, null,
            CASConnectionUtils.GetCASLoginJSON(bootInfo.TicketBase64, m_sAppID, m_eClientType, msc_sAccessLevel),
            0, bootInfo.BootstrapSvcURL.IsHttps, out sResponse, out eStatus);
         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginResponse, eCode, eStatus, sResponse));
         // A non-OK HTTP reply leaves bRefused false, so the next transport is still tried.
         if (eCode != HttpStatusCode.OK)
         {
            return new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginFailure, eCode, eStatus, sResponse);
         }

         CASLoginResponseData loginData;
         try
         {
            loginData = CASConnectionUtils.ParseLoginResponse(sResponse);
         }
         catch (CASLoginException x)
         {
            // A refused session counts as a 401 refusal: DoLogin then skips the other transports
            // and servers, and raises LoginFailureCASRefusedNewSession because the exception is a
            // CASLoginException.
            bRefused = true;
            return new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginFailure, HttpStatusCode.Unauthorized, eStatus, x, sResponse);
         }

         JsonObject jo = JsonUtilities.ParseJsonObject(sResponse);
         // All session fields change together under the lock, with the state becoming Connected in
         // the same step, so the locked readers never see a half-set session.
         lock (m_oSync)
         {
            m_oAuthParams = authParams;
            m_oBootInfo = bootInfo;
            m_oCcp = new CASConnectionParams(loginCcp.ServiceUri, loginCcp.Server, loginCcp.PrimaryHQServer, loginCcp.BackupHQServer,
               loginCcp.Port, loginData.CASSessionID);
            m_sUserDN = jo.JString("user-dn") ?? string.Empty;
            m_sClientIPAddress = jo.JString("client-ip") ?? string.Empty;
            m_eState = CASClientState.Connected;
            m_nReloginAttempts = 0;
         }
         m_oSinks.UserDN = SessionUserDN;
         // Renewal is scheduled from the authentication ticket, whose payload carries renewBy.
         ScheduleTicketRenewal(auth.JsonObj);

         // The event loop keeps a request open on the service all the time: leave room beside it, and beside
         // the event loops of the process's other clients (a program and its uploader).
         ServicePointManager.FindServicePoint(new Uri(loginCcp.ServiceUri)).ConnectionLimit = 10;
         // Started only after the state is Connected, since the loop ends as soon as it sees any
         // other state.
         m_oEventThread = new Thread(EventLoop);
         m_oEventThread.Name = "CAS Event Thread";
         m_oEventThread.IsBackground = true;
         m_oEventThread.Start();

         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.ServerUp, bootInfo.LogonHost));
         // ServerUp, then LoginSuccess carrying the new session ID.
         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginSuccess, HttpStatusCode.OK, loginData.CASSessionID));
         return null;
      }

      private CASConnectionEventArgs CheckAbcResponse(ABCResponse response, CASConnectionEventArgs.CASConnectionEvent eEvent, bool bHttps, out bool bRefused)
      {
         // No reply within the wait counts as 408; a WebException maps to its HTTP status, or 503
         // when it carries none; otherwise 200.
         HttpStatusCode eCode = (response == null) ? HttpStatusCode.RequestTimeout :
            (response.ExceptionOccurred ? HttpUtils.WebExceptionToHttpStatusCode(response.Exception) : HttpStatusCode.OK);
         RaiseEvent(new CASConnectionEventArgs(eEvent, eCode));

         // Refused means the server did reply, with an error status.
         bRefused = response != null && response.ExceptionOccurred && response.Exception.Response != null;
         // A 403 over plain http is recorded for IsHttpForbiddenByServer and not counted as a
         // refusal.
         if (bRefused && !bHttps && eCode == HttpStatusCode.Forbidden)
         {
            lock (m_oSync)
            {
               m_bHttpForbiddenByServer = true;
            }
            bRefused = false;
         }
         // Success needs both a parsed JSON object and no exception.
         if (response != null && response.JsonObj != null && !response.ExceptionOccurred)
         {
            return null;
         }
         // With no reply at all, the failure carries WebExceptionStatus.Timeout and no exception.
         return new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginFailure, eCode,
            response == null ? WebExceptionStatus.Timeout : WebExceptionStatus.Success,
            response == null ? null : response.Exception, string.Empty);
      }

      /// <summary>
      /// Turns a callback-style call into a blocking one. The callback may run on any thread; if it
      /// arrives after the 30 s wait, its result is not read.
      /// </summary>
      private static ABCResponse WaitFor(Action<Action<ABCResponse>> request)
      {
         ABCResponse result = null;
         ManualResetEvent done = new ManualResetEvent(false);
         request(r => { result = r; done.Set(); });
         done.WaitOne(msc_nAbcWaitMS);
         return result;
      }

      public void LogoutAndDisconnect()
      {
         // Runs LogoutAndDisconnectSync on the thread pool and returns at once.
         ThreadPool.QueueUserWorkItem(o => LogoutAndDisconnectSync());
      }

      public void LogoutAndDisconnectSync()
      {
         // Logout is raised only when there was a session to end; CASClientShutdown is raised
         // either way.
         if (EndSession(true))
         {
            RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.Logout));
         }
         if (CASClientShutdown != null)
         {
            CASClientShutdown(this, EventArgs.Empty);
         }
      }

      /// <summary>
      /// Leaves the Connected state, logs out of the server if bLogout, and forgets the session.
      /// Returns false if there was no session.
      /// </summary>
      private bool EndSession(bool bLogout)
      {
         CASConnectionParams ccp;
         lock (m_oSync)
         {
            // Only the first caller out of Connected proceeds; the event loop, the renewal timer
            // and a logout can all race here, and the others get false.
            if (m_eState != CASClientState.Connected)
            {
               return false;
            }
            m_eState = CASClientState.Disconnecting;
            ccp = m_oCcp;
            if (m_oRenewTimer != null)
            {
               // Disposed under the lock; ScheduleTicketRenewal also checks for Connected, so a
               // renewal already running does not start a new timer.
               m_oRenewTimer.Dispose();
               m_oRenewTimer = null;
            }
         }

         if (bLogout)
         {
            RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LogoutRequest));
            string sResponse;
            WebExceptionStatus eStatus;
            // The logout request goes out after the lock is released, using the session captured
            // above.
            HttpStatusCode eCode = m_oRequests.WebPostRequestSync(ccp, CASRequestType.Logout, CASRequestFlags.NoBatch, null, ccp.JsonStr,
               0, IsUsingHttps, out sResponse, out eStatus);
            RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LogoutResponse, eCode, eStatus, sResponse));
         }

         m_oSinks.ClearSubscriptionsToCAS();
         lock (m_oSync)
         {
            // Clearing m_oCcp also tells a running event poll, when it returns, that its session
            // is gone.
            m_oCcp = null;
            m_eState = CASClientState.Disconnected;
         }
         return true;
      }
      #endregion

      #region Ticket renewal
      private void ScheduleTicketRenewal(JsonObject joTicket)
      {
         // renewBy is read as a string of seconds; the delay is renewBy times 1000 minus
         // JsonUtilities.Timestamp. E.g. renewBy "1000" at Timestamp 999500 gives 500 ms; a time
         // already past gives 0, firing at once. The delay is capped at int.MaxValue ms, about
         // 24.8 days.
         JsonObject joPayload = joTicket["payload"] as JsonObject;
         long nRenewBy;
         // A ticket without a payload object or a numeric renewBy string gets no renewal.
         if (joPayload == null || !long.TryParse(joPayload["renewBy"] as string, out nRenewBy))
         {
            return;
         }

         long nDueMS = Math.Max(0, nRenewBy * 1000 - JsonUtilities.Timestamp);
         lock (m_oSync)
         {
            // No timer is created once the session has left Connected.
            if (m_eState == CASClientState.Connected)
            {
               m_oRenewTimer = new Timer(RenewTicket, null, Math.Min(nDueMS, int.MaxValue), Timeout.Infinite);
            }
         }
      }

      private void RenewTicket(object state)
      {
         AuthenticateRequestParams authParams;
         BootstrapResponseInfo bootInfo;
         lock (m_oSync)
         {
            // Snapshot under the lock; the network call below runs without it.
            authParams = m_oAuthParams;
            bootInfo = m_oBootInfo;
         }

         ABCResponse renewed = WaitFor(cb => m_oAbc.RenewTicket(authParams, bootInfo.Ticket, (r, c) => cb(r)));
         if (renewed != null && renewed.JsonObj != null && !renewed.ExceptionOccurred)
         {
            // The renewed fields are merged into the bootstrap ticket, the object that later
            // renewals send.
            bootInfo.UpdateTicket(renewed.JsonObj);
            ScheduleTicketRenewal(renewed.JsonObj);
         }
         else if (renewed != null && renewed.ExceptionOccurred && renewed.Exception.Response != null)
         {
            // The authenticator refuses to renew: the ticket, and with it the session, has ended.
            ShoreTrace.TraceLn("CASClient.RenewTicket: refused, " + HttpUtils.WebExceptionToHttpStatusCode(renewed.Exception));
            // EndSession(true) still sends a logout before SessionEnd is raised.
            if (EndSession(true))
            {
               RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.SessionEnd, HttpUtils.WebExceptionToHttpStatusCode(renewed.Exception)));
            }
         }
         else
         {
            // No reply, or a failure without an HTTP response: rescheduled from the unchanged
            // ticket, whose renewBy has passed, so the next attempt starts at once.
            ScheduleTicketRenewal(bootInfo.Ticket);
         }
      }
      #endregion

      #region Event sinks and events
      public int EventSinkCount { get { return m_oSinks.SinkCount; } }

      public bool AddEventSink(ICASEventSink sink)
      {
         return m_oSinks.AddEventSink(sink);
      }

      public void AddEventSinks(IEnumerable<ICASEventSink> sinks)
      {
         foreach (ICASEventSink sink in sinks)
         {
            m_oSinks.AddEventSink(sink);
         }
      }

      public void RemoveEventSink(ICASEventSink sink)
      {
         // The removal reaches the server only when the sink was known and a session is up; the
         // request comes from the sink manager given an empty per-sink map.
         if (m_oSinks.RemoveEventSink(sink) && LoggedIn)
         {
            PostRequest(m_oSinks.SetSinkSubscriptions(new Dictionary<ICASEventSink, List<CASSubscription>>()), OnSubscriptionResponse);
         }
      }

      public void SetSubscription(ICASEventSink sink, List<CASSubscription> list, CASResponseCallback callback)
      {
         PostRequest(m_oSinks.SetSinkSubscription(sink, list), (response, context) =>
         {
            // The client's own bookkeeping runs before the caller's callback.
            OnSubscriptionResponse(response, context);
            if (callback != null)
            {
               callback(response, context);
            }
         });
      }

      public ICASResponse SetSubscriptionSync(ICASEventSink sink, List<CASSubscription> list)
      {
         // Blocks until the reply; a client that is not logged in gets a not-sent response at
         // once.
         ICASResponse response = SendRequest(m_oSinks.SetSinkSubscription(sink, list), CASRequestFlags.None, null);
         OnSubscriptionResponse(response, null);
         return response;
      }

      private void OnSubscriptionResponse(ICASResponse response, object context)
      {
         // Only a successful reply is passed on to the sink manager.
         if (response.Success)
         {
            m_oSinks.OnCASResponse(response.JsonStr);
         }
      }

      /// <summary>
      /// Subscribes every sink to what it asks for and sends all the sinks' initial requests in one batch;
      /// each sink gets its responses, then the callback gets them all.
      /// </summary>
      public void BulkInitialize(CASBatchResponseCallback callback)
      {
         // listOwners[i] is the sink that produced listRequests[i]; a sink with two requests
         // appears twice.
         List<string> listRequests = new List<string>();
         List<ISupportsBulkInitialize> listOwners = new List<ISupportsBulkInitialize>();
         Dictionary<ICASEventSink, List<CASSubscription>> dictSubscriptions = new Dictionary<ICASEventSink, List<CASSubscription>>();
         foreach (ICASEventSink sink in m_oSinks.Sinks)
         {
            ISupportsBulkInitialize oInit = sink as ISupportsBulkInitialize;
            if (oInit != null)
            {
               foreach (string sRequest in oInit.GetBulkInitializationRequests() ?? new string[0])
               {
                  listRequests.Add(sRequest);
                  listOwners.Add(oInit);
               }
               // Null request or subscription arrays count as empty; sinks without
               // ISupportsBulkInitialize get no entry.
               dictSubscriptions[sink] = new List<CASSubscription>(oInit.GetBulkInitializationSubscriptions() ?? new CASSubscription[0]);
            }
         }
         // The subscription request goes first, shifting every sink request up one: with sinks
         // giving 2 and 1 requests the batch has 4, responses[1] and [2] go to the first sink and
         // [3] to the second.
         listRequests.Insert(0, m_oSinks.SetSinkSubscriptions(dictSubscriptions));

         PostBatchRequest(listRequests.ToArray(), (responses, context) =>
         {
            OnSubscriptionResponse(responses[0], null);
            ICASResponse[] sinkResponses = new ICASResponse[responses.Length - 1];
            Array.Copy(responses, 1, sinkResponses, 0, sinkResponses.Length);
            for (int i = 0; i < sinkResponses.Length; i++)
            {
               try
               {
                  // A throwing sink is traced and the others still get their responses.
                  listOwners[i].BulkInitializationResponseCallback(sinkResponses[i], null);
               }
               catch (Exception x)
               {
                  ShoreTrace.TraceLn("CASClient.BulkInitialize: exception in a sink's response callback: " + x);
               }
            }
            if (callback != null)
            {
               // The callback gets the sink responses only, without the subscription reply.
               callback(sinkResponses, context);
            }
         });
      }

      private void EventLoop()
      {
         // Runs on its own thread for one session and ends when the state leaves Connected or the
         // session object changes.
         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.EventLoopStart));
         while (true)
         {
            CASConnectionParams ccp;
            lock (m_oSync)
            {
               if (m_eState != CASClientState.Connected)
               {
                  break;
               }
               ccp = m_oCcp;
            }

            string sResponse;
            WebExceptionStatus eStatus;
            // Long poll on the event manager, waiting up to 20 s.
            HttpStatusCode eCode = m_oEventRequests.WebPostRequestSync(ccp, CASRequestType.GetEvents, CASRequestFlags.NoBatch, null, ccp.JsonStr,
               msc_nEventWaitMS, IsUsingHttps, out sResponse, out eStatus);
            lock (m_oSync)
            {
               // If the session ended or was replaced during the poll, the reply belongs to the
               // old session and is dropped.
               if (ccp != m_oCcp)
               {
                  break;
               }
            }
            if (eCode == HttpStatusCode.OK)
            {
               DispatchEvents(CASEvent.MakeCASEvents(sResponse));
            }
            else if (eCode == HttpStatusCode.Unauthorized || eCode == HttpStatusCode.NotFound)
            {
               // The server no longer knows the session.
               if (EndSession(false))
               {
                  // Raised only by the caller that actually ended the session; no logout request
                  // was sent.
                  RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.SessionEnd, eCode, eStatus, sResponse));
               }
            }
            else if (eStatus != WebExceptionStatus.Timeout && eStatus != WebExceptionStatus.RequestCanceled)
            {
               // Poll timeouts and cancelled requests just loop again; any other failure is
               // treated as the server being down.
               OnServerDown(eCode, eStatus);
            }
         }
         // Raised on every exit, whatever ended the loop.
         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.EventLoopEnd));
      }

      private void OnServerDown(HttpStatusCode eCode, WebExceptionStatus eStatus)
      {
         // Returns unless this call ended the session, so a down server is handled once.
         if (!EndSession(false))
         {
            return;
         }
         RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.ServerDown, eCode, eStatus));

         int nRetryMS = 5000;
         // Relogin needs m_bAutoRelogin and a count below CASRegistryData.LoginRetryAttempts; the
         // 5 s wait runs on the event thread, after which Login starts a fresh login thread.
         if (m_bAutoRelogin && m_nReloginAttempts++ < CASRegistryData.LoginRetryAttempts)
         {
            RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.WillAutoRelogin, eCode, eStatus, null, string.Empty, nRetryMS));
            Thread.Sleep(nRetryMS);
            RaiseEvent(new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginRetry));
            Login(CASUserConnectionParams, m_nTicketExpiry, CASTransportProtocol);
         }
      }

      private void DispatchEvents(List<ICASEvent> listEvents)
      {
         // Runs on the event thread, so a slow sink delays the next poll.
         if (listEvents.Count == 0)
         {
            return;
         }
         foreach (ICASEventSink sink in m_oSinks.Sinks)
         {
            try
            {
               // Batch-capable sinks get the whole list in one call, others one event at a time; a
               // sink that throws misses the rest of this batch, but later sinks still get theirs.
               ICASEventSinkSupportsBatchedEvents batchSink = sink as ICASEventSinkSupportsBatchedEvents;
               if (batchSink != null)
               {
                  batchSink.OnProcessEventBatch(listEvents);
               }
               else
               {
                  foreach (ICASEvent evt in listEvents)
                  {
                     sink.OnProcessEvent(evt);
                  }
               }
            }
            catch (Exception x)
            {
               ShoreTrace.TraceLn("CASClient.DispatchEvents: exception in an event sink: " + x);
            }
         }
      }

      private void RaiseEvent(CASConnectionEventArgs e)
      {
         ShoreTrace.TraceLn("CASClient: " + e.Event + " " + e.HttpStatusCode + " " + e.Data);
         // Copied to a local so an unsubscribe between the check and the call cannot leave it
         // null.
         CASConnectionEventHandler handler = CASConnectionEvent;
         if (handler != null)
         {
            // Handler exceptions are traced and swallowed, so login, event and timer threads keep
            // running.
            try
            {
               handler(this, e);
            }
            catch (Exception x)
            {
               ShoreTrace.TraceLn("CASClient: exception in a connection event handler: " + x);
            }
         }
      }
      #endregion

      #region Requests
      /// <summary>
      /// Carries the caller's callback and params with the callback depth of the posting thread.
      /// </summary>
      private class PostContext
      {
         internal PostContext(CASResponseCallback callback, object oParams, int nDepth)
         {
            Callback = callback;
            Params = oParams;
            Depth = nDepth;
         }

         internal readonly CASResponseCallback Callback;
         internal readonly object Params;
         internal readonly int Depth;
      }

      public void PostRequest(string sRequest, CASResponseCallback callback)
      {
         PostRequest(sRequest, callback, CASRequestFlags.None, null, null);
      }

      public void PostRequest(string sRequest, CASResponseCallback callback, object oParams)
      {
         PostRequest(sRequest, callback, CASRequestFlags.None, null, oParams);
      }

      public void PostRequest(string sRequest, CASResponseCallback callback, CASRequestFlags eFlags, string sTag)
      {
         PostRequest(sRequest, callback, eFlags, sTag, null);
      }

      /// <summary>
      /// Queues a request; the callback gets its response (or a response that says why it was not sent).
      /// </summary>
      public void PostRequest(string sRequest, CASResponseCallback callback, CASRequestFlags eFlags, string sTag, object oParams)
      {
         CASConnectionParams ccp;
         lock (m_oSync)
         {
            ccp = (m_eState == CASClientState.Connected) ? m_oCcp : null;
         }
         // Without a session the callback runs at once on the caller's thread with
         // RequestNotSentUserNotLoggedIn.
         if (ccp == null)
         {
            if (callback != null)
            {
               callback(new CASResponse(CASRequestStatus.RequestNotSentUserNotLoggedIn), oParams);
            }
            return;
         }
         // ts_nCallbackDepth is captured now: 0 from an ordinary thread, k from callback thread k.
         m_oRequests.BeginWebPostRequest(ccp, CASRequestType.Execute, sRequest, OnPostResponse, new PostContext(callback, oParams, ts_nCallbackDepth),
            eFlags, sTag, 0, IsUsingHttps);
      }

      /// <summary>
      /// Runs when the request manager completes; the caller's callback is queued, not run here.
      /// </summary>
      private void OnPostResponse(HttpStatusCode eCode, WebExceptionStatus eStatus, string sResponse, object context, bool bTimedOutWaitingForCertificateValidation)
      {
         PostContext oContext = (PostContext)context;
         if (oContext.Callback != null)
         {
            DispatchCallback(oContext.Depth, () => oContext.Callback(new CASResponse(eCode, eStatus, sResponse), oContext.Params));
         }
      }

      /// <summary>
      /// Responses reach their callbacks in order on a thread of their own, not on the request thread: a callback
      /// may then send a request and wait for its answer (a number parsed by the server, say). The responses to
      /// requests that a callback posted go to the thread of the next depth, as the waiting callback holds its own.
      /// </summary>
      private void DispatchCallback(int nDepth, Action callback)
      {
         // Queues are created up to the needed depth on first use, each with a background thread
         // that runs its callbacks one after another in arrival order. E.g. a response to a
         // request posted from an ordinary thread (depth 0) runs on thread 1; if that callback
         // posts a request and waits, its response goes to queue 1 and thread 2, so thread 1 is
         // never waiting on itself.
         BlockingCollection<Action> queue;
         lock (m_listCallbacks)
         {
            while (m_listCallbacks.Count <= nDepth)
            {
               BlockingCollection<Action> newQueue = new BlockingCollection<Action>();
               // Declared inside the loop, so each new thread captures its own depth.
               int nThreadDepth = m_listCallbacks.Count + 1;
               Thread oThread = new Thread(() =>
               {
                  ts_nCallbackDepth = nThreadDepth;
                  // CompleteAdding is never called here, so each callback thread lives as long as
                  // the process.
                  foreach (Action oCallback in newQueue.GetConsumingEnumerable())
                  {
                     try
                     {
                        oCallback();
                     }
                     catch (Exception x)
                     {
                        ShoreTrace.TraceLn("CASClient: exception in a response callback: " + x);
                     }
                  }
               });
               oThread.Name = "CAS Callback Thread " + nThreadDepth;
               oThread.IsBackground = true;
               oThread.Start();
               m_listCallbacks.Add(newQueue);
            }
            queue = m_listCallbacks[nDepth];
         }
         queue.Add(callback);
      }

      /// <summary>
      /// Sends the requests together; the callback gets one response for each, in their order.
      /// </summary>
      public void PostBatchRequest(string[] sRequests, CASBatchResponseCallback callback)
      {
         // One unbatched request carries all of them; its reply is split into one response per
         // request.
         PostRequest(CASConnectionUtils.MakeBatchRequestString(sRequests), (response, context) =>
         {
            List<int> listErrors;
            List<ICASResponse> listResponses = new List<ICASResponse>(
               CASConnectionUtils.MakeResponseArray(response.StatusCode, response.WebExceptionStatus, response.JsonStr, out listErrors));
            // Missing responses are padded: with 3 requests and 2 parsed responses, the third
            // becomes 206 PartialContent after a successful batch, or the batch's own failing
            // response otherwise.
            while (listResponses.Count < sRequests.Length)
            {
               listResponses.Add(response.Success ? new CASResponse(HttpStatusCode.PartialContent) : response);
            }
            if (callback != null)
            {
               // The context here is always null, as the batch is posted without params.
               callback(listResponses.ToArray(), context);
            }
         }, CASRequestFlags.NoBatch, null, null);
      }

      public ICASResponse SendRequest(string sRequest, CASRequestFlags eFlags, string sTag)
      {
         // A timeout of 0 is passed on unchanged to the request manager.
         return SendRequestWithTimeout(0, sRequest, eFlags, sTag);
      }

      public ICASResponse SendRequestWithTimeout(int nTimeoutMS, string sRequest, CASRequestFlags eFlags)
      {
         return SendRequestWithTimeout(nTimeoutMS, sRequest, eFlags, null);
      }

      /// <summary>
      /// Sends a request and waits for its response.
      /// </summary>
      public ICASResponse SendRequestWithTimeout(int nTimeoutMS, string sRequest, CASRequestFlags eFlags, string sTag)
      {
         // Blocks the calling thread until the request manager returns; without a session the
         // not-sent response comes back at once.
         CASConnectionParams ccp;
         lock (m_oSync)
         {
            ccp = (m_eState == CASClientState.Connected) ? m_oCcp : null;
         }
         if (ccp == null)
         {
            return new CASResponse(CASRequestStatus.RequestNotSentUserNotLoggedIn);
         }

         string sResponse;
         WebExceptionStatus eStatus;
         HttpStatusCode eCode = m_oRequests.WebPostRequestSync(ccp, CASRequestType.Execute, eFlags, sTag, sRequest, nTimeoutMS,
            IsUsingHttps, out sResponse, out eStatus);
         return new CASResponse(eCode, eStatus, sResponse);
      }
      #endregion
   }
}
