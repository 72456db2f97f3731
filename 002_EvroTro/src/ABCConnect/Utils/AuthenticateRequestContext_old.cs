/*
 * RequestContext that keeps the web request, its HTTP response and a flag for a timeout that
 * struck during a pending certificate validation, with InvalidateTicket overridden to do nothing.
 */
using Jayrock.Json;
using System.Net;

namespace EvroTro.ABCConnect.Utils
{
    public class AuthenticateRequestContext_old : RequestContext
    {
        // REQUEST VARIABLES:
        protected JsonObject m_InvalidTicket;

        // INTERNAL USE VARIABLE FOR PROCESSING STEPS:
        protected WebRequest m_webRequest;
        protected HttpWebResponse m_httpWebResponse;
        /// <summary>
        /// Read and written through TimedOutWaitingForCertificateValidation, which subclasses may
        /// override.
        /// </summary>
        protected bool m_bTimedOutWaitingForCertificateValidation;

        public override void InvalidateTicket() {}

        // INTERNAL USE PROPERTIES FOR PASSING BETWEEN STEPS:
        public WebRequest WebRequest
        {
            get { return m_webRequest; }
            set { m_webRequest = value; }
        }

        public HttpWebResponse HttpWebResponse
        {
            get { return m_httpWebResponse; }
            set { m_httpWebResponse = value; }
        }

        virtual public bool TimedOutWaitingForCertificateValidation
        {
            get { return m_bTimedOutWaitingForCertificateValidation;  }
            set { m_bTimedOutWaitingForCertificateValidation = value; }
        }
    }
}
