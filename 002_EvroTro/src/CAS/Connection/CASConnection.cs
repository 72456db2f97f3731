/*
 * Wraps one CASClient behind ICASConnection as a MarshalByRefObject and passes most calls straight
 * to the client. Connection events from the client reach the registered CASConnectionMonitor
 * objects only while m_bClientActive is true. ListenToClient sets that flag on the first Login or
 * AddEventSink, and it is cleared when RemoveEventSink removes the last sink or when Dispose runs.
 * Sink state changes and internal errors are queued on the thread pool rather than delivered on
 * the caller's thread. SendRequest and SetSubscription refuse with PreconditionFailed until that
 * listening has begun.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using EvroTro.CAS.Api;
using EvroTro.Tracing.CASIntfCSharp;

namespace EvroTro.CAS.Connection
{
    internal class CASConnection :
        System.MarshalByRefObject, System.IDisposable, ICASConnection, IX509CertificateValidation
    {
        /// <summary>
        /// The client's name ends with the executing assembly's version, so each build names its
        /// client differently. The client is created with this object and is never replaced by this
        /// class.
        /// </summary>
        private CASClient m_oClient = new CASClient($"CASIntfCharp.CASConnection.{Assembly.GetExecutingAssembly().GetName().Version}", false);
        private CASUserConnectionParams m_oCcp = null;
        /// <summary>
        /// Registered monitors. The list also serves as the lock object, so adding, removing and
        /// broadcasting never overlap.
        /// </summary>
        private List<CASConnectionMonitor> m_listMonitors = new List<CASConnectionMonitor>();
        /// <summary>
        /// True while this object's handler is attached to the client's CASConnectionEvent. It is
        /// volatile so threads that read it without a lock see the latest value.
        /// </summary>
        private volatile bool m_bClientActive = false;

        #region ICASConnection Members

        /// <summary>
        /// Subscribes to the client's events before logging in, so the monitors hear the events
        /// that the login itself raises.
        /// </summary>
        public void Login( CASUserConnectionParams ccp )
        {
            m_oCcp = ccp;
            ListenToClient();
            m_oClient.Login( ccp );
        }

        /// <summary>
        /// Works like the one-argument Login, and passes the session token expiry to the client
        /// unchanged.
        /// </summary>
        public void Login( CASUserConnectionParams ccp, int sessionTokenExpiry)
        {
            m_oCcp = ccp;
            ListenToClient();
            m_oClient.Login(ccp, sessionTokenExpiry );
        }

        public void LogoutAndDisconnect()
        {
            m_oClient.LogoutAndDisconnect();
        }

        public void SetPrimaryServer(string sServer)
        {
            m_oClient.SetPrimaryServer(sServer);
        }

        public void SetBackupServer(string sServer)
        {
            m_oClient.SetBackupServer(sServer);
        }

        /// <summary>
        /// Read from the client, not from the parameters that Login stored.
        /// </summary>
        public CASUserConnectionParams CASUserConnectionParams
        {
            get
            {
                return m_oClient.CASUserConnectionParams;
            }
        }

        /// <summary>
        /// A monitor added after login has succeeded (the client holds a non-empty session ID) is
        /// first told ServerUp and then LoginSuccess with that ID. It therefore starts in the same
        /// state as monitors that saw the real events. The replay happens under the list lock
        /// before the monitor joins the list, so no broadcast can reach it in between. Adding a
        /// monitor that is already listed does nothing, including no replay.
        /// </summary>
        public void AddCASConnectionMonitor(CASConnectionMonitor monitor)
        {
            lock (m_listMonitors)
            {
                if (false == m_listMonitors.Contains(monitor))
                {
                    if(string.IsNullOrEmpty(m_oClient.CASSessionID) == false)
                    {
                        ShoreTrace.TraceLn("Already logged into CAS, triggering server up and login success events");
                        OnCASConnectionEvent(monitor, new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.ServerUp));
                        OnCASConnectionEvent(monitor, new CASConnectionEventArgs(CASConnectionEventArgs.CASConnectionEvent.LoginSuccess, System.Net.HttpStatusCode.OK, m_oClient.CASSessionID));
                    }
                    m_listMonitors.Add(monitor);
                }
            }
        }

        public void RemoveCASConnectionMonitor(CASConnectionMonitor monitor)
        {
            lock(m_listMonitors)
            {
                if (m_listMonitors.Contains(monitor))
                {
                    m_listMonitors.Remove(monitor);
                }
            }
        }

        /// <summary>
        /// Delivers one event to one monitor and swallows any exception the monitor throws.
        /// </summary>
        private void OnCASConnectionEvent(CASConnectionMonitor monitor, CASConnectionEventArgs e)
        {
            try
            {
                monitor.OnCASConnectionEvent(e);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Broadcasts under the list lock. Each monitor's exception is swallowed, so one failing
        /// monitor does not stop delivery to the rest.
        /// </summary>
        private void OnCASConnectionEvent(CASConnectionEventArgs e)
        {
            lock (m_listMonitors)
            {
                foreach (CASConnectionMonitor m in m_listMonitors)
                {
                    try
                    {
                        m.OnCASConnectionEvent(e);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        #endregion

        #region ICASIntfCSharp

        public void StartLogging(string sLoggerName)
        {
            ShoreTrace.StartLogging(sLoggerName);
        }

        public void StopLogging(string sLoggerName)
        {
            ShoreTrace.StopLogging(sLoggerName);
        }

        /// <summary>
        /// The starting response, PreconditionFailed with an error body, is returned when sink is
        /// null, when the client refuses the sink (AddEventSink returns false), or when adding
        /// throws. Only an accepted sink gets OK.
        /// </summary>
        public ICASResponse AddEventSink(CASEventSink sink)
        {
            ICASResponse ret = new CASResponse(System.Net.HttpStatusCode.PreconditionFailed,
                CASResultCode.CAS_SUCCESS, "{\"error\":\"event sink already added\"}");
            if (sink != null)
            {
                try
                {
                    if (m_oClient.AddEventSink(sink))
                    {
                        ret = new CASResponse(System.Net.HttpStatusCode.OK, CASResultCode.CAS_SUCCESS);
                        // When already logged in, the new sink is told at once. SinkAdded is
                        // queued on the thread pool while OnConnectionAvailable runs on this
                        // thread, so the sink can see the connection as available before it sees
                        // SinkAdded.
                        if (LoggedIn)
                        {
                            OnCASEventSinkStateEvent(sink, CASEventSink.State.SinkAdded);
                            sink.OnConnectionAvailable(true);
                        }
                    }
                    // Runs whether or not the client accepted the sink, so adding any non-null
                    // sink starts the monitors listening.
                    ListenToClient();
                }
                catch (System.Net.WebException ex)
                {
                    // Both failure reports are queued on the thread pool, and the method still
                    // returns the PreconditionFailed response.
                    OnCASEventSinkStateEvent(sink, CASEventSink.State.SinkAddFail);
                    OnInternalErrorEvent(sink, ex);
                }
                catch (System.Exception ex)
                {
                    OnCASEventSinkStateEvent(sink, CASEventSink.State.SinkAddFail);
                    OnInternalErrorEvent(sink, ex);
                }
            }
            return ret;
        }

        /// <summary>
        /// From the first login or event sink on, the monitors learn the client's connection events.
        /// </summary>
        private void ListenToClient()
        {
            // Attaches only once. Later calls do nothing until RemoveEventSink or Dispose clears
            // the flag, so monitors never receive one client event twice.
            if (m_bClientActive == false)
            {
                m_oClient.CASConnectionEvent += new CASConnectionEventHandler(CASClient_CASConnectionEvent);
                m_bClientActive = true;
            }
        }

        private void CASClient_CASConnectionEvent(object sender, CASConnectionEventArgs e)
        {
            OnCASConnectionEvent(e);
        }

        public void RemoveEventSink(CASEventSink sink)
        {
            try
            {
                if (sink != null)
                {
                    bool bShouldLogout = false;
                    // The removal and the count read share the client lock, which EventSinkCount
                    // also takes, so the count reflects this removal.
                    lock (m_oClient)
                    {
                        m_oClient.RemoveEventSink(sink);
                        OnCASEventSinkStateEvent(sink, CASEventSink.State.SinkRemoved);
                        bShouldLogout = (m_oClient.EventSinkCount == 0);
                    }
                    // After the last sink is removed, the client is logged out and the handler
                    // detached. A later Login or AddEventSink attaches the handler again.
                    if (bShouldLogout && m_bClientActive)
                    {
                        m_oClient.LogoutAndDisconnect();
                        // Detaching with a new delegate works because delegates that wrap the same
                        // method on the same instance compare equal.
                        m_oClient.CASConnectionEvent -= new CASConnectionEventHandler(CASClient_CASConnectionEvent);
                        m_bClientActive = false;
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // If the client's logout is what throws, the sink has already been removed and
                // told SinkRemoved before it is told SinkRemoveFail, and the handler stays
                // attached.
                OnCASEventSinkStateEvent(sink, CASEventSink.State.SinkRemoveFail);
                OnInternalErrorEvent(sink, ex);
            }
            catch (System.Exception ex)
            {
                OnCASEventSinkStateEvent(sink, CASEventSink.State.SinkRemoveFail);
                OnInternalErrorEvent(sink, ex);
            }
        }

        /// <summary>
        /// Hands the check to X509CertUtils together with the client's transport protocol and
        /// whether the server forbids plain HTTP. Without a client, a certificate passes only when
        /// it has no policy errors.
        /// </summary>
        public bool DoRemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors,
            CertificateIssueHandler delCertificateIssueHandler)
        {
            if (m_oClient != null)
                return X509CertUtils.DoRemoteCertificateValidation(sender, certificate, chain, sslPolicyErrors,
                    m_oClient.CASTransportProtocol, m_oClient.IsHttpForbiddenByServer, delCertificateIssueHandler);
            else
                return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Always true here.
        /// </summary>
        public bool IpcServiceInitialized
        {
            get
            {
                return true;
            }
        }

        public CASTransportProtocol CASTransportProtocol
        {
            get
            {
                return m_oClient.CASTransportProtocol;
            }
        }

        public bool IsHttpForbiddenByServer
        {
            get
            {
                return m_oClient.IsHttpForbiddenByServer;
            }
        }

        public bool IsUsingHttps
        {
            get
            {
                return m_oClient.IsUsingHttps;
            }
        }

        /// <summary>
        /// Takes the client lock that RemoveEventSink holds while removing, so the count is never
        /// read mid-removal.
        /// </summary>
        private int EventSinkCount
        {
            get
            {
                lock (m_oClient)
                {
                    return m_oClient.EventSinkCount;
                }
            }
        }

        /// <summary>
        /// Before the client is active (no Login or AddEventSink yet), nothing is sent and
        /// PreconditionFailed with CAS_REQUEST_INCORRECT is returned. An unsuccessful server answer
        /// is returned as is, with no state event. Only a thrown exception produces
        /// SinkSubscribeFail, and then the error goes to the sink directly on this thread rather
        /// than through the thread pool.
        /// </summary>
        public ICASResponse SetSubscription(CASEventSink sink, System.Collections.Generic.List<CASSubscription> list)
        {
            ICASResponse ret = new CASResponse(System.Net.HttpStatusCode.PreconditionFailed, CASResultCode.CAS_REQUEST_INCORRECT);

            try
            {
                if (m_bClientActive)
                {
                    ret = m_oClient.SetSubscriptionSync(sink, list);
                    if (ret.Success)
                    {
                        OnCASEventSinkStateEvent(sink, CASEventSink.State.SinkSubscribeSuccess);
                    }
                }
            }
            catch (System.Exception ex)
            {
                OnCASEventSinkStateEvent(sink, CASEventSink.State.SinkSubscribeFail);
                sink.OnInternalErrorEvent(ex);
            }

            return ret;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Uses the client's synchronous logout, where RemoveEventSink uses the plain one.
        /// Exceptions are traced and not rethrown, and logging stops whether or not logout
        /// succeeded.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_bClientActive)
                {
                    if (m_oClient != null)
                    {
                        // Logged out before the monitors stop hearing the client, so they learn of it.
                        m_oClient.LogoutAndDisconnectSync();
                        m_oClient.CASConnectionEvent -= new CASConnectionEventHandler(CASClient_CASConnectionEvent);
                    }
                    m_bClientActive = false;
                }
            }
            catch(System.Exception ex)
            {
                ShoreTrace.TraceLn($"Exception occurred in CASConnection.Dispose - {ex.ToString()}");
            }
            finally
            {
                ShoreTrace.StopLogging();
            }
        }

        #endregion

        /// <summary>
        /// Returning null gives this remoted object no lease, so remoting keeps it alive instead of
        /// releasing it after a lease timeout.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // can override this method to control lifetime service
            return null;
        }

        /// <summary>
        /// Before the client is active, returns a bare PreconditionFailed response without
        /// contacting the client. The Post methods below pass straight through with no such check.
        /// </summary>
        public ICASResponse SendRequest(String sRequest)
        {
            if(m_bClientActive == false)
            {
                return new CASResponse(System.Net.HttpStatusCode.PreconditionFailed);
            }
            return m_oClient.SendRequest(sRequest, CASRequestFlags.None, null);
        }

        /// <summary>
        /// Include more than one command in a post operation.
        /// Parameter callback receives the batch response.
        /// </summary>
        /// <param name="sRequests"></param>
        /// <param name="callback"></param>
        public void PostBatchRequest(String[] sRequests, CASBatchResponseCallback callback)
        {
            m_oClient.PostBatchRequest(sRequests, callback);
        }

        /// <summary>
        /// performs a post operation with the request data
        /// </summary>
        /// <param name="sRequest"></param>
        /// <param name="callback"></param>
        public void PostRequest(String sRequest, CASResponseCallback callback)
        {
            m_oClient.PostRequest(sRequest, callback);
        }

        /// <summary>
        /// performs a post operation with the request data with a parameter.
        /// </summary>
        /// <param name="sRequest"></param>
        /// <param name="callback"></param>
        /// <param name="oParams"></param>
        public void PostRequest(String sRequest, CASResponseCallback callback, Object oParams)
        {
            m_oClient.PostRequest(sRequest, callback, oParams);
        }

        /// <summary>
        /// performs a post operation with the request data with a parameter.
        /// </summary>
        /// <param name="sRequest"></param>
        /// <param name="callback"></param>
        /// <param name="eFlags"></param>
        /// <param name="sTag"></param>
        /// <param name="oParams"></param>

        public void PostRequest(String sRequest, CASResponseCallback callback, CASRequestFlags eFlags, String sTag, Object oParams)
        {
            m_oClient.PostRequest(sRequest, callback, eFlags, sTag, oParams);
        }

        public bool LoggedIn
        {
            get
            {
                return m_oClient.LoggedIn;
            }
        }

        public string SessionUserName
        {
            get
            {
                return m_oClient.SessionUserName;
            }
        }

        public string SessionClientIPAddress
        {
            get { return m_oClient.SessionClientIPAddress; }
        }

        public string SessionLogonServer
        {
            get
            {
                return m_oClient.LogonServer;
            }
        }

        public string SessionUserDN
        {
            get
            {
                return m_oClient.SessionUserDN;
            }
        }

        public string SessionTicketBase64
        {
            get
            {
                return m_oClient.TicketBase64;
            }
        }

        //Class functions
        public void OnInternalErrorEvent(CASEventSink sink, System.Exception error)
        {
            // Queued on the thread pool so the caller is not blocked by the sink and cannot
            // receive an exception from it. Two queued items may run in either order.
            ThreadPool.QueueUserWorkItem(new WaitCallback(InternalErrorEventAsyncHandler),
                new InternalErrorEventAsyncParam(sink, error));
        }

        private void InternalErrorEventAsyncHandler(Object obj)
        {
            try
            {
                // An argument of the wrong type becomes null through the as-cast. The resulting
                // exception, like any exception thrown by the sink, is only traced.
                InternalErrorEventAsyncParam param = (obj as InternalErrorEventAsyncParam);
                param.EventSink.OnInternalErrorEvent(param.Error);
            }
            catch(System.Exception ex)
            {
                ShoreTrace.TraceLn($"Exception occurred in InternalErrorEventAsyncHandler - {ex.ToString()}");
                ShoreTrace.TraceLn("~~~~~~~~Stack trace:" + ex.StackTrace + "\n~~~~~~~~");
            }
        }

        public void OnCASEventSinkStateEvent(CASEventSink sink, CASEventSink.State state)
        {
            // Queued the same way as internal errors, so state events for one sink are not
            // guaranteed to arrive in the order they were raised.
            ThreadPool.QueueUserWorkItem(new WaitCallback(OnCASEventSinkStateEventAsyncHandler),
                new CASEventSinkStateEventAsyncParam(sink, state));
        }

        private void OnCASEventSinkStateEventAsyncHandler(Object obj)
        {
            try
            {
                CASEventSinkStateEventAsyncParam param = (obj as CASEventSinkStateEventAsyncParam);
                param.EventSink.OnStateEvent(param.State);
            }
            catch (System.Exception ex)
            {
                ShoreTrace.TraceLn($"Exception occurred in OnCASEventSinkStateEventAsyncHandler - {ex.ToString()}");
                ShoreTrace.TraceLn("~~~~~~~~Stack trace:" + ex.StackTrace + "\n~~~~~~~~");
            }
        }
    }
}
