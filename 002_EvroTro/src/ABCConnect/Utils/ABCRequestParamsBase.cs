using Jayrock.Json;
using System.Net;

namespace EvroTro.ABCConnect.Utils
{
    /// <summary>
    /// Authentication request parameters base class.
    /// </summary>
    public class ABCRequestParamsBase
    {
        private RequestMethod m_eRequestMethod;

        private string m_sHost;

        private bool m_bHttps;

        private bool m_bStandardPort;

        private bool m_bExtras;

        private JsonObject m_joTicket;

        private HttpWebRequest m_oHttpWebRequest = null;

        /// <summary>
        /// The request method selected.
        /// </summary>
        public RequestMethod RequestMethod { get { return m_eRequestMethod; } }

        /// <summary>
        /// whether method is post or not
        /// </summary>
        public bool IsPost
        {
            get
            {
                switch(m_eRequestMethod)
                {
                    case RequestMethod.PostQuery:
                    case RequestMethod.PostJson:
                    case RequestMethod.PostJsonBase64:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The host to be used.
        /// </summary>
        public string Host { get { return m_sHost; } }

        /// <summary>
        /// Whether is a HTTPS request or not.
        /// </summary>
        public bool Https { 
            get
            {
                return m_bHttps;
            }
            set 
            {
                m_bHttps = value;
            }
        }

        /// <summary>
        /// Whether it is standard port 80.
        /// </summary>
        public bool StandardPort { get { return m_bStandardPort; } }

        /// <summary>
        /// No Message Body for GET or Response Headers. Use this only for diagnostic purposes.
        /// </summary>
        public bool Extras { get { return m_bExtras; } }

        /// <summary>
        /// A JSON object.
        /// </summary>
        public JsonObject Ticket { get { return m_joTicket; } }

        public void UpdateTicket(JsonObject Ticket)
        {
            m_joTicket = Ticket;
        }
        /// <summary>
        /// The ticket in the underlying JSON object in string format.
        /// </summary>
        public string TicketString { get { if (m_joTicket != null) { return m_joTicket.ToString(); } return string.Empty; } }

        /// <summary>
        /// The ticket in the underlying JSON object in base64 encoded format.
        /// </summary>
        public string TicketStringBase64 { 
            get 
            { 
                if (m_joTicket != null)
                {
                    string strTicket = m_joTicket.ToString();
                    if (string.IsNullOrWhiteSpace(strTicket) == false)
                    {
                        return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strTicket));
                    }
                }
                return string.Empty; 
            } 
        }

        public HttpWebRequest HttpWebRequest
        {
            get
            {
                return m_oHttpWebRequest;
            }
            set
            { 
                m_oHttpWebRequest = value; 
            }
        }

        #region Constructors

        private ABCRequestParamsBase() { }


        protected ABCRequestParamsBase(RequestMethod eRequestMethod, string sHost, bool bHttps, bool bStandardPort, bool bExtras, JsonObject joTicket)
        {
            m_eRequestMethod = eRequestMethod;
            m_sHost = sHost;
            m_bHttps = bHttps;
            m_bStandardPort = bStandardPort;
            m_bExtras = bExtras;
            m_joTicket = joTicket;
        }
        #endregion
    }
}
