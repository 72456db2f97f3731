using Jayrock.Json;
using System;

namespace EvroTro.ABCConnect.Utils
{
    public class BootstrapSvcURL
    {
        private JsonObject m_joTicket = null;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="jo"></param>
        public BootstrapSvcURL(JsonObject jo)
        {
            m_joTicket = jo;
        }

        /// <summary>
        /// get the ticket used in construction, if any
        /// </summary>
        public JsonObject RawTicket { get { return m_joTicket; } }

        /// <summary>
        /// get the ticket service URL
        /// </summary>
        public string ServiceUrl
        {
            get
            {
                string serviceUrl = "";
                if (m_joTicket.Contains("svcLocation"))
                {
                    serviceUrl = m_joTicket["svcLocation"] as string;
                }
                return serviceUrl;
            }
        }

        /// <summary>
        /// return service URL as a Url
        /// </summary>
        public Uri Uri { get { return new Uri(ServiceUrl); } }

        /// <summary>
        /// get the host from the Service URL
        /// </summary>
        public string Host
        {
            get
            {
                Uri uri = new Uri(ServiceUrl);
                return uri.Host;
            }
        }

        /// <summary>
        /// returns true for https, false for http
        /// </summary>
        public bool IsHttps
        {
            get
            {
                return ServiceUrl.IndexOf("https") >= 0;
            }
        }

        /// <summary>
        /// returns the port for the service
        /// </summary>
        public int Port
        {
            get
            {
                Uri uri = new Uri(ServiceUrl);
                return uri.Port;
            }
        }
    }
}
