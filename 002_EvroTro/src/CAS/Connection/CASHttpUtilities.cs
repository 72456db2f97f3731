/*
 * Holds the settings for reaching one CAS server (service URI, server, port, session ID and
 * optional primary and backup HQ servers), plus the data a login returns. CASConnectionParams
 * takes its identity from the server string alone: ToString, GetHashCode and Equals all use it.
 * JsonStr writes every field out as a JSON object.
 */
using System;
using System.Text;
using Jayrock.Json;
using EvroTro.Tracing.CASIntfCSharp;

namespace EvroTro.CAS.Connection
{
    [Serializable]
    public class CASConnectionParams
    {
        /// <summary>
        /// The identity string is the server name only. A null server appends nothing and leaves an
        /// empty string, so ToString and GetHashCode still work.
        /// </summary>
        public CASConnectionParams(string ServiceUri, string sServer, int nPort, string sCASSessionID)
        {
            m_sServer = sServer;
            m_sCASSessionID = sCASSessionID;
            m_nPort = nPort;
            m_ServiceUri = ServiceUri;
            StringBuilder sb = new StringBuilder();
            sb.Append(m_sServer);
            m_sHashString = sb.ToString();
        }

        /// <summary>
        /// Sets the HQ servers after the chained constructor runs. The other constructors leave
        /// both as empty strings.
        /// </summary>
        public CASConnectionParams(string ServiceUri, string sServer, string sPrimaryHQ, string sBackupHQ, int nPort, string sCASSessionID) : this(ServiceUri, sServer, nPort, sCASSessionID)
        {
            m_sPrimaryHQ = sPrimaryHQ;
            m_sBackupHQ = sBackupHQ;
        }

        /// <summary>
        /// The session ID becomes an empty string.
        /// </summary>
        public CASConnectionParams(string ServiceUri, string sServer, int nPort)
            : this(ServiceUri, sServer, nPort, string.Empty)
        {
        }

        public string Server
        {
            get
            {
                return m_sServer;
            }
        }

        public string CASSessionID
        {
            get
            {
                return m_sCASSessionID;
            }
        }

        public int Port
        {
            get
            {
                return m_nPort;
            }
        }

        public string PrimaryHQServer
        {
            get
            {
                return m_sPrimaryHQ;
            }
        }

        public string BackupHQServer
        {
            get
            {
                return m_sBackupHQ;
            }
        }

        public string ServiceUri
        {
            get
            {
                return m_ServiceUri;
            }
        }

        /// <summary>
        /// Returns the same value as Server; no port is appended.
        /// </summary>
        public string ServerAndPort
        {
            get
            {
                return m_sServer;
            }
        }

        public override string ToString()
        {
            return m_sHashString;
        }

        public override int GetHashCode()
        {
            return m_sHashString.GetHashCode();
        }

        /// <summary>
        /// Port, session ID, service URI and HQ servers play no part. So ("u", "host", 80, "a")
        /// equals ("v", "host", 443, "b"), and the two collide as dictionary keys.
        /// </summary>
        public override bool Equals(object other)
        {
            CASConnectionParams right = other as CASConnectionParams;
            return (right != null && string.Equals(m_sHashString, right.m_sHashString));
        }

        public string JsonStr
        {
            get
            {
                // Built anew on each read. "hash-string" repeats the server name, since that is
                // all the identity string holds.
                JsonObject ccpJ = new JsonObject();
                ccpJ.Put("server", m_sServer);
                ccpJ.Put("port", m_nPort );
                ccpJ.Put("session-id", m_sCASSessionID);
                ccpJ.Put("hash-string", m_sHashString);
                ccpJ.Put("primary-hq", m_sPrimaryHQ);
                ccpJ.Put("backup-hq", m_sBackupHQ);
                return ccpJ.ToString();
            }
        }

        private string m_sServer;
        private string m_sCASSessionID;
        private int m_nPort;
        private string m_sHashString;

        private string m_sPrimaryHQ = "";
        private string m_sBackupHQ = "";

        private string m_ServiceUri = "";
    }

    // holds the data returned by a login
    [Serializable]
    public class CASLoginResponseData
    {
        /// <summary>
        /// Stores the three values as given, without checks.
        /// </summary>
        public CASLoginResponseData(string sResponseData, string sCASSessionID, string sHomeServer)
        {
            this.m_sResponseData = sResponseData;
            this.m_sCASSessionID = sCASSessionID;
            this.m_sHomeServer = sHomeServer;
        }

        // gets the session id for futher use after login
        public string CASSessionID
        {
            get
            {
                return m_sCASSessionID;
            }
        }

        // gets the http response data
        public string ResponseData
        {
            get
            {
                return m_sResponseData;
            }
        }

        // gets the home server for the center from which responses can be obtained.
        public string HomeServer
        {
            get
            {
                return m_sHomeServer;
            }
        }

        private string m_sCASSessionID;
        private string m_sResponseData;
        private string m_sHomeServer;
    }
}
