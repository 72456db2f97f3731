/*
 * Pairs the service URL returned by a bootstrap call with the request params that produced it, and
 * answers session questions from them. Ticket reads go straight through to the params, so
 * UpdateTicket is seen by every later read; the user name properties dig into the ticket's
 * payload.identity object. Creation time is recorded for AgeInTicks.
 */
using Jayrock.Json;
using System;

namespace EvroTro.ABCConnect.Utils
{
    [Serializable]
    public class BootstrapResponseInfo
    {
        private BootstrapSvcURL m_serviceUrl;
        private BootstrapRequestParams m_bootParams;
        private DateTime m_dtTimestamp = DateTime.Now;

        public BootstrapResponseInfo(BootstrapSvcURL serviceUrl, BootstrapRequestParams bootParams)
        {
            m_serviceUrl = serviceUrl;
            m_bootParams = bootParams;
        }

        public BootstrapSvcURL BootstrapSvcURL
        {
            get { return m_serviceUrl; }
        }

        public string TicketStringBase64
        {
            get { return m_bootParams.TicketStringBase64; }
        }

        public JsonObject Ticket
        {
            get { return m_bootParams.Ticket; }
        }

        public void UpdateTicket(JsonObject Ticket)
        {
            m_bootParams.UpdateTicket(Ticket);
        }

        public string LogonHost
        {
            get {
                string logonhost = "";
                if (AuthMode.Sky == m_bootParams.AuthMode)
                {
                    // For Sky the path is kept with the host, e.g. host "h" and path "/a/" give
                    // "h/a/"; otherwise only the host, which BootstrapSvcURL takes from
                    // LogonServer when the URI is relative.
                    logonhost = m_serviceUrl.Uri.Host + m_serviceUrl.Uri.AbsolutePath;
                }
                else
                {
                    logonhost = m_serviceUrl.Host;
                }
                return (logonhost);
            }
        }

        public string UserName
        {
            get
            {
                string name = string.Empty;
                // Requires a ticket whose "payload" is a JSON object; without "identity" the name
                // is empty.
                JsonObject jsonPayload = m_bootParams.Ticket["payload"] as JsonObject;
                if (jsonPayload.Contains("identity"))
                {
                    name = (jsonPayload["identity"] as JsonObject)["username"] as string;
                }
                return name;
            }
        }

        public string UserNameNTLogin
        {
            get
            {
                string ntLoginName = string.Empty;
                JsonObject jsonPayload = m_bootParams.Ticket["payload"] as JsonObject;
                if (jsonPayload.Contains("identity"))
                {
                    JsonObject jsonIdentity = (jsonPayload["identity"] as JsonObject);
                    if (jsonIdentity.Contains("ntLoginName"))
                    {
                        ntLoginName = jsonIdentity["ntLoginName"] as string;
                    }
                }
                return ntLoginName;
            }
        }

        public string TicketBase64
        {
            get { return m_bootParams.TicketStringBase64; }
        }

        public string LogonFQDN
        {
            // Unlike LogonHost, gives the service host without its path even in Sky mode.
            get { return m_serviceUrl.Host; }
        }

        public bool IsLoginWorthy
        {
            get{ return ( !String.IsNullOrEmpty(UserName) && !String.IsNullOrEmpty(LogonHost) ); }
        }

        public int AgeInTicks
        {
            get
            {
                DateTime age = DateTime.Now;
                TimeSpan sinceLife = age - m_dtTimestamp;
                // Milliseconds since construction, truncated to int, which holds values up to
                // about 24.8 days.
                return (int)sinceLife.TotalMilliseconds;
            }
        }
    }
}
