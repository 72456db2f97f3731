/*
 * Adds the service name and authentication mode to the shared request settings for a bootstrap
 * request. The copy constructor repeats every constructor argument from another instance.
 */
using Jayrock.Json;
namespace EvroTro.ABCConnect.Utils
{
    public class BootstrapRequestParams : ABCRequestParamsBase
    {
        private string m_sSvcName;
        private AuthMode m_eAuthMode;

        /// <summary>
        /// mode of authentication used with the Authenticator
        /// </summary>
        public AuthMode AuthMode { get { return m_eAuthMode; } }

        /// <summary>
        /// The service name used in construction.
        /// </summary>
        public string SvcName { get { return m_sSvcName; } }

        #region Constructors

        public BootstrapRequestParams(AuthMode mode, RequestMethod eRequestMethod, string sHost, JsonObject joTicket, string sSvcName, bool bHttps, bool bStandardPort, bool bExtras)
            : base(eRequestMethod, sHost, bHttps, bStandardPort, bExtras, joTicket)
        {
            m_eAuthMode = mode;
            m_sSvcName = sSvcName;
        }


        /// <summary>
        /// HttpWebRequest is not copied; the base leaves it null on the new object.
        /// </summary>
        public BootstrapRequestParams(BootstrapRequestParams other)
            : this(other.AuthMode, other.RequestMethod, other.Host, other.Ticket, other.SvcName, other.Https, other.StandardPort, other.Extras)
        { }
        #endregion
    }
}
