/*
 * Process-wide singleton that gives callers one CAS connection, either a local CASConnection or a
 * remote one reached over .NET remoting IPC. Setting HostType picks the mode: Local creates the
 * connection at once, while Ipc only registers an IPC channel and leaves the connection null. In
 * that case WaitForIpcHostAvailAsync polls once a second, finds a service that reports
 * IpcServiceInitialized, and reports the outcome through the supplied handler. Most members
 * forward to the connection through the Connection property, which throws until a connection
 * exists. The client registers itself as the connection's monitor, relays connection events to
 * CASConnectionEvent, and keeps its own list of added sinks so they can be removed when the host
 * type changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Security;
using System.Diagnostics;
using System.Timers;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using EvroTro.Tracing.CASIntfCSharp;

namespace EvroTro.CAS.Connection
{
    /// <summary>
    /// CASSharedClient class provides a shared client-side interface to a EvroTro CAS connection.
    ///
    /// It connects to and uses the CAS Client Dll to connect to the CAS layer.
    /// </summary>

    public sealed class CASSharedClient : CASConnectionMonitor, IDisposable
    {
        /// <summary>
        /// Created eagerly by the static initializer, so Instance always returns this one object.
        /// </summary>
        private static CASSharedClient m_instance = new CASSharedClient();
        private ICASConnection m_connection;
        /// <summary>
        /// Sinks the connection accepted; used to check membership and to remove them all when the
        /// host type changes.
        /// </summary>
        private List<CASEventSink> m_listEventSink = new List<CASEventSink>();
        /// <summary>
        /// The logger name is kept so that logging can be started on an IPC connection that appears
        /// later.
        /// </summary>
        private string m_sLoggerName = string.Empty;
        private System.Timers.Timer m_startUpTimer;
        /// <summary>
        /// Polling limit, and ticks used so far, for the one-second start-up timer.
        /// </summary>
        private int m_timeOutSecs = 0;
        private int m_elapsedSecs = 0;
        private HostType m_type;
        private IpcChannel m_ipc = null;

        /// <summary>
        /// A single handler set by WaitForIpcHostAvailAsync; each call replaces the previous one.
        /// </summary>
        private event OnIpcHostAvailableHandler OnIpcHostAvailable = null;
        public event CASConnectionEventHandler CASConnectionEvent = null;


        // This class is a singleton so the constructor is private
        private CASSharedClient()
        {
        }

        public static CASSharedClient Instance
        {
            get
            {
                return m_instance;
            }
        }

        public int EventSinkCount
        {
            get
            {
                if (m_listEventSink != null)
                {
                    return m_listEventSink.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns false rather than throwing when no connection exists yet; the Session*
        /// properties below return null in the same case.
        /// </summary>
        public bool LoggedIn
        {
            get
            {
                if (m_connection == null)
                {
                    return false;
                }
                else
                {
                    return Connection.LoggedIn;
                }
            }
        }

        public string SessionUserName
        {
            get
            {
                if (m_connection != null)
                {
                    return Connection.SessionUserName;
                }
                return null;
            }
        }

        public string SessionClientIPAddress
        {
            get
            {
                if (m_connection != null)
                {
                    return Connection.SessionClientIPAddress;
                }
                return null;
            }
        }

        public string SessionLogonServer
        {
            get
            {
                if (m_connection != null)
                {
                    return Connection.SessionLogonServer;
                }
                return null;
            }
        }

        public string SessionUserDN
        {
            get
            {
                if (m_connection != null)
                {
                    return Connection.SessionUserDN;
                }
                return null;
            }
        }

        public string SessionTicketBase64
        {
            get
            {
                if (m_connection != null)
                {
                    return Connection.SessionTicketBase64;
                }
                return null;
            }
        }

        public void Login(CASUserConnectionParams ccp)
        {
            Connection.Login(ccp);
        }

        public void Login(CASUserConnectionParams ccp, int sessionTokenExpiry)
        {
            Connection.Login(ccp, sessionTokenExpiry);
        }

        public void LogoutAndDisconnect()
        {
            Connection.LogoutAndDisconnect();
        }

        public CASUserConnectionParams CASUserConnectionParams
        {
            get
            {
                return Connection.CASUserConnectionParams;
            }
        }

        /// <summary>
        /// Switching first tears down any existing connection: each recorded sink is removed from
        /// it, the IPC channel is stopped and unregistered, and this client stops monitoring it.
        /// The teardown runs only when a connection exists. Then Ipc registers a fresh channel (the
        /// connection arrives later via WaitForIpcHostAvailAsync), and any other value creates a
        /// local CASConnection monitored by this client. Setting the same type again still rebuilds
        /// the connection.
        /// </summary>
        public HostType HostType
        {
            get
            {
                return m_type;
            }
            set
            {
                if (m_type == HostType.Ipc || m_connection != null)
                {
                    if (m_connection != null)
                    {
                        foreach (CASEventSink sink in m_listEventSink)
                        {
                            Connection.RemoveEventSink(sink);
                        }
                        // Cleared because the sinks belonged to the old connection; callers must
                        // add them again.
                        m_listEventSink.Clear();

                        #region Removes the dot Net IPC Channel and the IPCCASConnectionSink
                        if (m_ipc != null)
                        {
                            m_ipc.StopListening(null);

                            // Unregistering only while the channel is still registered avoids the
                            // exception UnregisterChannel raises for an unknown channel.
                            if (ChannelServices.GetChannel(m_ipc.ChannelName) != null)
                            {
                                ChannelServices.UnregisterChannel(m_ipc);
                            }

                            m_ipc = null;
                        }
                        #endregion Removes the dot Net IPC Channel and the IPCCASConnectionSink

                        m_connection.RemoveCASConnectionMonitor(this);
                        m_connection = null;
                    }
                }

                if (value == HostType.Ipc)
                {
                    RegisterIpcChannel();
                }
                else
                {
                    m_connection = new CASConnection();
                    m_connection.AddCASConnectionMonitor(this);
                }

                m_type = value;
            }
        }

        /// <summary>
        /// Forwards straight to m_connection, so the host type must be set first.
        /// </summary>
        public void SetPrimaryServer(string sServer)
        {
            m_connection.SetPrimaryServer(sServer);
        }

        public void SetBackupServer(string sServer)
        {
            m_connection.SetBackupServer(sServer);
        }

        #region IPC Channel
        /// <summary>
        /// Errors are traced and swallowed, so m_ipc can stay null and no channel exists
        /// afterwards.
        /// </summary>
        private void RegisterIpcChannel()
        {
            try
            {
                //   IPC Channel registration require default permission to allow the incoming connection from the remote application.
                //   The authorizedGroup is a security identifier. setting Ipc Channel Properties： 
                //       Key         - "authorizedGroup"
                //       Value       - the current user's account name
                Dictionary<string, string> IpcServerChannelProperties = new Dictionary<string, string>();

                // snippet to address IPC random start up failure: a unique port name per instance
                IpcServerChannelProperties["portName"] = Process.GetCurrentProcess().ProcessName + Guid.NewGuid().ToString();

                IpcServerChannelProperties["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
                IpcServerChannelProperties["exclusiveAddressUse"] = "false";


                BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();
                BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider();
                // Low filtering restricts which types the server formatter will deserialize for
                // incoming calls.
                serverSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

                m_ipc = new IpcChannel(IpcServerChannelProperties, clientSinkProvider, serverSinkProvider);
                ChannelServices.RegisterChannel(m_ipc, false);
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn("CASSharedClient.RegisterIpcChannel - Exception occurred " + e.ToString());
            }
        }

        #endregion IPC Channel

        #region HOST Type

        /// <summary>
        /// Starts or restarts polling for the IPC host. The counters are reset, any previous timer
        /// is stopped and disposed, and a new one-second timer calls m_startUpTimer_Elapsed. The
        /// method returns at once; eventHandler later receives true or false a single time.
        /// </summary>
        public void WaitForIpcHostAvailAsync(int timeoutSeconds, OnIpcHostAvailableHandler eventHandler)
        {
            OnIpcHostAvailable = eventHandler;

            m_elapsedSecs = 0;
            m_timeOutSecs = timeoutSeconds;

            if (m_startUpTimer != null)
            {
                m_startUpTimer.Stop();
                m_startUpTimer.Dispose();
            }

            m_startUpTimer = new System.Timers.Timer();
            m_startUpTimer.Interval = 1000;
            m_startUpTimer.Elapsed += new ElapsedEventHandler(m_startUpTimer_Elapsed);

            m_startUpTimer.Start();
        }

        void m_startUpTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Timer ticks run on thread-pool threads and can overlap; the lock keeps the counter
            // and the connection hand-over serialized.
            lock (m_startUpTimer)
            {
                m_elapsedSecs++;

                if (m_elapsedSecs < m_timeOutSecs)
                {
                    try
                    {
                        string sURI = string.Format("ipc://{0}/EvroTroConnectCASConnection", 
                            System.Diagnostics.Process.GetCurrentProcess().Id.ToString());

                        ICASConnection connection = (ICASConnection)Activator.GetObject(typeof(ICASConnection), sURI);
                            
                        if (connection.IpcServiceInitialized)
                        {
                            // Service is now available
                            m_connection = connection;

                            if (string.IsNullOrEmpty(m_sLoggerName) == false)
                            {
                                m_connection.StartLogging(m_sLoggerName);
                            }

                            m_connection.AddCASConnectionMonitor(this);

                            // Forces any later tick into the else branch, where the disabled timer
                            // keeps the handler from being called again.
                            m_elapsedSecs = m_timeOutSecs;

                            // Checking Enabled before disabling the timer makes the handler fire
                            // once, even if another tick was already queued.
                            if ((OnIpcHostAvailable != null) && (m_startUpTimer.Enabled == true))
                            {
                                m_startUpTimer.Enabled = false;
                                OnIpcHostAvailable(true);
                            }
                        }
                    }
                    catch ( System.Runtime.Remoting.RemotingException)
                    {
                        //no-op - Keep this exception handling
                    }
                }
                else
                {
                    // Host timed out trying to connect to Service

                    m_elapsedSecs = m_timeOutSecs;

                    if ((OnIpcHostAvailable != null) && (m_startUpTimer.Enabled == true))
                    {
                        m_startUpTimer.Enabled = false;
                        OnIpcHostAvailable(false);
                    }
                }
            }
        }

        /// <summary>
        /// True only when a connection exists and reports its IPC service ready; this property
        /// never throws.
        /// </summary>
        public bool IpcServiceInitialized
        {
           get
            {
                return (( m_connection != null ) && ( m_connection.IpcServiceInitialized ));
            }
        }

        #endregion HOST Type

        #region CAS Connection Utilities

        public CASTransportProtocol CASTransportProtocol
        {
            get
            {
                return Connection.CASTransportProtocol;
            }
        }

        public bool IsHttpForbiddenByServer
        {
            get
            {
                return Connection.IsHttpForbiddenByServer;
            }
        }

        public bool IsUsingHttps
        {
            get
            {
                return Connection.IsUsingHttps;
            }
        }

        /// <summary>
        /// Central guard for the forwarding members: it throws NullReferenceException with a
        /// message until HostType has created, or polling has found, a connection.
        /// </summary>
        private ICASConnection Connection
        {
            get
            {
                if (m_connection == null)
                {
                    throw new NullReferenceException("Need to initialize CASSharedClient host type to IPC or Local");
                }
                return m_connection;
            }
        }
        #endregion CAS Connection Utilities

        #region Logging
        /// <summary>
        /// Stops any logger currently running, then stores the new name; if the connection is not
        /// ready yet, the name is kept and started when the IPC host is found.
        /// </summary>
        public void StartLogging(string sLoggerName)
        {
            this.StopLogging();
            m_sLoggerName = sLoggerName;

            if (m_connection != null && m_connection.IpcServiceInitialized == true)
            {
                m_connection.StartLogging(m_sLoggerName);
            }
        }

        public void StopLogging()
        {
            // The name is cleared only when logging was actually stopped on a ready connection.
            if ((string.IsNullOrEmpty(m_sLoggerName) == false) && (m_connection != null) && (m_connection.IpcServiceInitialized == true))
            {
                m_connection.StopLogging(m_sLoggerName);
                m_sLoggerName = "";
            }
        }
        #endregion Logging

        #region Event Sink
        /// <summary>
        /// Adds the sink on the connection and records it locally only when the returned response
        /// reports Success, so the local list mirrors the sinks the connection accepted.
        /// </summary>
        public bool AddEventSink(CASEventSink sink)
        {
            bool bSuccess = Connection.AddEventSink(sink).Success;
            if (bSuccess == true)
            {
                m_listEventSink.Add(sink);
            }
            return bSuccess;
        }

        /// <summary>
        /// Unknown sinks are ignored, and the connection is not called for them.
        /// </summary>
        public void RemoveEventSink(CASEventSink sink)
        {
            if (m_listEventSink.Contains(sink) == true)
            {
                m_listEventSink.Remove(sink);
                Connection.RemoveEventSink(sink);
            }
        }

        /// <summary>
        /// Subscriptions are allowed only for sinks added through this client; any other sink
        /// raises ArgumentException.
        /// </summary>
        public ICASResponse SetSubscription(CASEventSink sink, List<CASSubscription> list)
        {
            if (m_listEventSink.Contains(sink) == false)
            {
                throw new ArgumentException("Event sink has not been added");
            }
            return Connection.SetSubscription(sink, list);
        }
        #endregion Event Sink

        #region Sending Requests
        public ICASResponse SendRequest(string sRequest)
        {
            return Connection.SendRequest(sRequest);
        }

        public void PostRequest(string sJson, CASResponseCallback callback)
        {
            Connection.PostRequest(sJson, callback);
        }

        public void PostRequest(string sJson, CASResponseCallback callback, Object oParams)
        {
            Connection.PostRequest(sJson, callback, oParams);
        }

        public void PostRequest(string sJson, CASResponseCallback callback, CASRequestFlags eFlags, string sTag, Object oParams)
        {
            Connection.PostRequest(sJson, callback, eFlags, sTag, oParams);
        }

        public void PostBatchRequest(String[] sRequests, CASBatchResponseCallback callback)
        {
            Connection.PostBatchRequest(sRequests, callback);
        }

        #endregion Sending Requests

        #region Certificates

        /// <summary>
        /// Delegates to X509CertUtils with the connection's transport protocol and HTTP-forbidden
        /// flag; it throws through Connection if no host type is set.
        /// </summary>
        public bool DoRemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors, CertificateIssueHandler delCertificateIssueHandler)
        {
            return X509CertUtils.DoRemoteCertificateValidation(sender, certificate, chain, sslPolicyErrors, Connection.CASTransportProtocol, Connection.IsHttpForbiddenByServer, delCertificateIssueHandler);
        }

        #endregion Certificates

        #region IDisposable Members

        /// <summary>
        /// Stops the start-up timer and removes the IPC channel; the connection, its monitor
        /// registration and the sinks are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (m_startUpTimer != null)
            {
                m_startUpTimer.Stop();
                m_startUpTimer.Dispose();
            }

            if (m_ipc != null)
            {
                m_ipc.StopListening(null);

                if (ChannelServices.GetChannel(m_ipc.ChannelName) != null)
                {
                    ChannelServices.UnregisterChannel(m_ipc);
                }

                m_ipc = null;
            }
        }

        #endregion IDisposable Members

        #region CASConnectionMonitor Members

        /// <summary>
        /// Relays events from the connection to subscribers, with this client as sender; nothing
        /// happens when there are no subscribers.
        /// </summary>
        public override void OnCASConnectionEvent(CASConnectionEventArgs e)
        {
            if (this.CASConnectionEvent != null)
            {
                CASConnectionEvent(this, e);
            }
        }

        #endregion CASConnectionMonitor Members
    }
}
