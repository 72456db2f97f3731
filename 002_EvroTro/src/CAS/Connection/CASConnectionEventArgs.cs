/*
 * Carries one connection event from the client to monitors: the event kind, the HTTP status, the
 * web exception status, an optional exception, text data and a retry delay. Every constructor
 * chains to the six-argument one. Omitted values become OK, Success, a null exception, an empty
 * string and a retry of 0 ms. Both classes are marked serializable, so instances can be copied by
 * value.
 */
using System;
using System.Net;

namespace EvroTro.CAS.Connection
{
    [Serializable]
    public class CASConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Members without explicit values are numbered from 0 in order, so LoginSuccess is 0.
        /// Inserting a member shifts every later value and every alias built on it. Each alias has
        /// its target's value, so comparing an event to Connected gives the same result as
        /// comparing it to LoginSuccess. A switch cannot have case labels for both, since they
        /// would be duplicates. ToString on such a value may return either name.
        /// </summary>
        public enum CASConnectionEvent
        {
            LoginSuccess,
            LoginFailure,
            LoginFailureCASRefusedNewSession,
            LoginFailureCertificateError,
            LoginRetry,
            Logout,
            EventLoopStart,
            EventLoopEnd,
            ServerUp,
            ServerDown,
            AuthRequest,
            AuthResponse,
            BootRequest,
            BootResponse,
            SessionEnd,
            LoginRequest,
            LoginRequestCancel,
            LoginResponse,
            LogoutRequest,
            LogoutResponse,
            SubscribeRequest,
            SubscribeResponse,
            IPAddressChange,
            NetworkOffline,
            NetworkOnline,
            ServerUpRequestLogin,
            LoginTryAlternate,
            WillAutoRelogin,

            // Events that callers of other versions name, which this connection does not raise.
            FilmstripReduced,
            /// <summary>
            /// These members follow WillAutoRelogin and take the values after it; nothing in this
            /// class raises them.
            /// </summary>
            FilmstripVisible,
            IconIndicate,
            LoggedOffUserChanged,
            LogonSucceeded,
            OutlookIpcHostAvailable,
            ConnectCompleted,
            AlreadyConnected,
            ConnectionTimeout,
            OracleConnectionPendingEvent,
            LivenessFailure,
            CASClientException,

            // The names that callers of other versions give the events above.
            ServerContacted = LoginSuccess,
            LoginCompleted = LoginSuccess,
            Connected = LoginSuccess,
            LogonFailed = LoginFailure,
            LoginFailed = LoginFailure,
            LoginFailedCASRefusedToken = LoginFailureCASRefusedNewSession,
            LoginBlocked = LoginFailureCASRefusedNewSession,
            LoggedOff = Logout,
            LoggedOut = Logout,
            ClientLoggedOut = Logout,
            SystemNormal = ServerUp,
            CASClientCASNowRunning = ServerUp,
            SystemError = ServerDown,
            Diconnect = ServerDown,
            Disconnected = ServerDown,
            CASDisconnected = ServerDown,
            TokenExpired = SessionEnd,
            CASSessionEnded = SessionEnd,
            CASConnecting = LoginRequest
        };

        /// <summary>
        /// Data is set to an empty string here, not null. Data is null only when a caller passes
        /// null as sData.
        /// </summary>
        public CASConnectionEventArgs(CASConnectionEvent eEvent)
            : this(eEvent, System.Net.HttpStatusCode.OK, System.Net.WebExceptionStatus.Success, null, string.Empty, 0)
        {
        }

        public CASConnectionEventArgs(CASConnectionEvent eEvent, string sData)
            : this(eEvent, System.Net.HttpStatusCode.OK, System.Net.WebExceptionStatus.Success, null, sData, 0)
        {
        }

        public CASConnectionEventArgs(CASConnectionEvent eEvent, System.Net.HttpStatusCode eCode)
            : this(eEvent, eCode, System.Net.WebExceptionStatus.Success, null, string.Empty, 0)
        {
        }

        public CASConnectionEventArgs(CASConnectionEvent eEvent, System.Net.HttpStatusCode eCode, System.Net.WebExceptionStatus eStatus)
            : this(eEvent, eCode, eStatus, null, string.Empty, 0)
        {
        }

        public CASConnectionEventArgs(CASConnectionEvent eEvent, System.Net.HttpStatusCode eCode, string sData)
            : this(eEvent, eCode, System.Net.WebExceptionStatus.Success, null, sData, 0)
        {
        }

        public CASConnectionEventArgs(CASConnectionEvent eEvent, System.Net.HttpStatusCode eCode, System.Net.WebExceptionStatus eStatus, string sData)
            : this(eEvent, eCode, eStatus, null, sData, 0)
        {
        }

        /// <summary>
        /// This overload always records WebExceptionStatus.Success, so a caller with a real web
        /// status needs the five-argument form.
        /// </summary>
        public CASConnectionEventArgs(CASConnectionEvent eEvent, HttpStatusCode eCode, Exception x, string sData) 
            : this(eEvent, eCode, WebExceptionStatus.Success, x, sData, 0)
        {
        }

        public CASConnectionEventArgs(CASConnectionEvent eEvent, HttpStatusCode eCode, System.Net.WebExceptionStatus eStatus, Exception x, string sData)
            : this(eEvent, eCode, eStatus, x, sData,0)
        {
        }

        /// <summary>
        /// The only place the fields are assigned. No argument is checked, so any of the reference
        /// values may be null.
        /// </summary>
        public CASConnectionEventArgs(CASConnectionEvent eEvent, System.Net.HttpStatusCode eCode, System.Net.WebExceptionStatus eStatus, Exception x, string sData,int nRetryMS)
        {
            m_eEvent = eEvent;
            m_eCode = eCode;
            m_sData = sData;
            m_exception = x;
            m_nRetryMS = nRetryMS;
            m_eWebExceptionStatus = eStatus;
        }

        /// <summary>
        /// gets the event type
        /// </summary>
        public CASConnectionEvent Event
        {
            get
            {
                return m_eEvent;
            }
        }
        
        /// <summary>
        /// gets the status code
        /// </summary>
        public System.Net.HttpStatusCode HttpStatusCode
        {
            get
            {
                return m_eCode;
            }
        }

        /// <summary>
        /// gets the web exception status
        /// </summary>
        public System.Net.WebExceptionStatus WebExceptionStatus
        {
            get
            {
                return m_eWebExceptionStatus;
            }
        }

        /// <summary>
        /// gets any exception that may have occurred
        /// </summary>
        public System.Exception Exception
        {
            get
            {
                return m_exception;
            }
        }

        /// <summary>
        /// gets any data that was provided with the event.
        /// </summary>
        public string Data
        {
            get
            {
                return m_sData;
            }
        }

        /// <summary>
        /// Amount of time in milliseconds before a retry of the event should occur.
        /// </summary>
        public int RetryMS
        {
            // Zero unless the six-argument constructor is used, since every shorter overload
            // passes 0.
            get
            {
                return m_nRetryMS;
            }
        }
        
        private CASConnectionEvent m_eEvent;
        private System.Net.HttpStatusCode m_eCode;
        private System.Net.WebExceptionStatus m_eWebExceptionStatus;
        private Exception m_exception;
        private string m_sData;
        private int m_nRetryMS;
    }


    [Serializable]
    public class ExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the exception as given. Nothing rejects null, so Exception may be null.
        /// </summary>
        public ExceptionEventArgs(Exception x)
        {
            m_exception = x;
        }

        public Exception Exception
        {
            get
            {
                return m_exception;
            }
        }

        private Exception m_exception;
    }
}
