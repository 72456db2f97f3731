/*
 * Settings for one bootstrap call, read by ABCUtils to build the URI, headers or body. The ticket
 * is kept both as a JsonObject and as a string, and each ticket setter rebuilds the other form, so
 * the two agree as long as RequestMethod does not change after the ticket is set. Https defaults
 * to false here and the AuthMode setter overrides it as for authentication. UpdateTicket merges a
 * renewed ticket into the held one.
 */
using System;
using System.Text;
using Jayrock.Json;
using System.Net;


namespace EvroTro.ABCConnect.Utils
{
	public class BootstrapRequestParams
	{
        // REQUEST PARAMETERS:
        private string m_sHost;
        private string m_sSvcName;

        private JsonObject m_ticket;
        private string m_sTicketStringBase64;       // Option 1: Ticket provided as a string (base-64 encoded)
        private JsonObject m_jsonTicket;            // Option 2: Ticket parsed into a JsonObject

        private AuthMode m_enumAuthMode;
        private bool m_bHttps = false;               // If true use https; otherwise use http
        private bool m_bExtras;
        private bool m_bStandardPort = false;       // If true use standard ports and standard paths; otherwise use alternate 547x ports and paths

        HttpWebRequest m_httpWebRequest;
        WebResponse m_httpWebResponse;
        private RequestMethod m_enumRequestMethod;
        private bool m_bTicketValid = true;

        private object m_userToken;     // Process specific user-data, such as a process-specific requestID.

        public string Host
        {
            get { return m_sHost; }
            set { m_sHost = value; }
        }

        public string SvcName
        {
            get { return m_sSvcName; }
            set { m_sSvcName = value; }
        }

        public JsonObject Ticket
        {
            get { return m_ticket; }
            set 
            {
                m_bTicketValid = true;
                m_ticket = value;
                m_jsonTicket = m_ticket;
                // For GetQuery the string is the base64 of the JSON text, for every other method
                // the JSON text itself, e.g. {"a":1} stays {"a":1} under PostJsonBase64.
                // RequestMethod must be set first, or the string takes the other form.
                m_sTicketStringBase64 = (RequestMethod.GetQuery == m_enumRequestMethod) ? TicketJsonDocAsStringBase64 : TicketJsonDocAsString;
            }
        }

        public string TicketStringBase64
        {
            get { return m_sTicketStringBase64; }
            set 
            {
                m_bTicketValid = true;
                m_sTicketStringBase64 = value;
                // Parses the string back through TicketJsonDoc, so the value must be in the form
                // the current RequestMethod implies.
                m_ticket = TicketJsonDoc;
                m_jsonTicket = m_ticket;
            }
        }

        public AuthMode AuthMode
        {
            get { return m_enumAuthMode; }
            set
            {
                switch (value)
                {
                    case AuthMode.SSO:
                    case AuthMode.Windows:
                    case AuthMode.PhoneCertificate:
                    case AuthMode.ServerAppCertificate:
                        //SSO, Windows, and 'cert auth' modes must use HTTP
                        m_bHttps = false;
                        break;

                    case AuthMode.Sky:
                        //Sky mode must use HTTPS and a pre-configured URL
                        m_bHttps = true;
                        break;
                }

                m_enumAuthMode = value;
            }
        }

        public bool Https
        {
            get { return m_bHttps; }
            set { m_bHttps = value; }
        }

        // Generally, this is the inverse of Https (https <-> !Extras)
        public bool Extras
        {
            get { return m_bExtras; }
            set { m_bExtras = value; }
        }

        public bool StandardPort
        {
            get { return m_bStandardPort; }
            set { m_bStandardPort = value; }
        }
        public HttpWebRequest HttpWebRequest
        {
            get { return m_httpWebRequest; }
            set { m_httpWebRequest = value; }
        }

        public WebResponse HttpWebResponse
        {
            get { return m_httpWebResponse; }
            set { m_httpWebResponse = value; }
        }

        public RequestMethod RequestMethod
        {
            get { return m_enumRequestMethod; }
            set { m_enumRequestMethod = value; }
        }

        public object UserToken
        {
            get { return m_userToken; }
            set { m_userToken = value; }
        }

        public bool IsTicketValid
        {
            get { return m_bTicketValid; }
        }

        // INTERNAL USE PROPERTIES
        public string TicketJsonDocAsString
        {
            get { return ((null != m_jsonTicket) ? m_jsonTicket.ToString() : null); }
        }
        public string TicketJsonDocAsStringBase64
        {
            get { return ((null != m_jsonTicket) ? Convert.ToBase64String(Encoding.UTF8.GetBytes(m_jsonTicket.ToString())) : null); }
        }
        public string TicketStringBase64AsString
        {
            // Decodes the held base64 string; null or empty gives null.
            get { return (string.IsNullOrEmpty(m_sTicketStringBase64) ? null : Encoding.UTF8.GetString(Convert.FromBase64String(m_sTicketStringBase64))); }
        }

        public JsonObject TicketJsonDoc
        {
            // Parses anew on each read, from the decoded base64 for GetQuery and from the string
            // itself otherwise; the cast throws if the text holds a JSON value that is not an
            // object.
            get { return (JsonObject)Jayrock.Json.Conversion.JsonConvert.Import((RequestMethod.GetQuery == m_enumRequestMethod) ? TicketStringBase64AsString : TicketStringBase64); }
        }

        public void UpdateTicket(JsonObject ticket, bool bStatus )
        {
            m_bTicketValid = bStatus;
            UpdateTicket(ticket);
        }

        public void UpdateTicket(JsonObject ticket)
        {
            if( Ticket != null )
            {
                // Merges rather than replaces: each key of the new ticket overwrites the same key
                // in the held object and other keys stay, e.g. {"payload":A,"sig":S} updated with
                // {"payload":B} becomes {"payload":B,"sig":S}. BootstrapResponseInfo hands out
                // this same object, so its readers see the change.
                foreach (var entry in ticket)
                {
                    Ticket[entry.Key] = entry.Value;
                }
                // m_jsonTicket is the same object as Ticket, so the merged keys appear in the
                // rebuilt string.
                m_sTicketStringBase64 = (RequestMethod.GetQuery == m_enumRequestMethod) ? TicketJsonDocAsStringBase64 : TicketJsonDocAsString;
            }
            else
            {
                // With no ticket held, the new one is adopted through the setter.
                Ticket = ticket;
            }
        }

    }
}
