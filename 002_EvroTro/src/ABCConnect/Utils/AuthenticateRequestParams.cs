/*
 * Carries what one authenticator request needs beyond the base class's method, host, port, extras
 * and ticket: the authentication mode, user credentials, expiry text, an authenticate-only flag
 * and an optional client certificate. Every constructor chains into the twelve-argument one that
 * takes a ticket. Overloads without credentials pass string.Empty for user, password and new
 * password, and only the certificate overload and the copy constructor set the certificate. The
 * MD5 and Base64 forms of both passwords are recomputed from the stored plaintext on each read.
 */
using Jayrock.Json;
using System.Security.Cryptography.X509Certificates;


namespace EvroTro.ABCConnect.Utils
{
    public class AuthenticateRequestParams : ABCRequestParamsBase
    {
        AuthMode m_eAuthMode;
        bool m_bAuthenticateOnly;
        X509Certificate2 m_certificate;
        /// <summary>
        /// Authentication mode that is to be used with the Authenticator.
        /// </summary>
        public AuthMode AuthMode
        {
            get
            {
                return m_eAuthMode;
            }
            set
            {
                // The only setting in this class that is writable after construction; the
                // credentials, expiry and certificate are read-only.
                m_eAuthMode = value;
            }
        }

        string m_sUsername;
        /// <summary>
        /// user name
        /// </summary>
        public string Username { get { return m_sUsername; } }
        /// <summary>
        /// Stored as supplied; Authenticate reads it directly when it builds Windows credentials.
        /// </summary>
        string m_sPassword;
        /// <summary>
        /// password as plaintext
        /// </summary>
        public string Password { get { return m_sPassword; } }
        /// <summary>
        /// password encoded as MD5
        /// </summary>
        public string PasswordMD5 { get { return ABCUtils.GetMd5Hash(m_sPassword); } }
        /// <summary>
        /// password encoded as Base64
        /// </summary>
        public string Password64 { get { return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(m_sPassword)); } }

        /// <summary>
        /// Base64 of a null password throws inside Encoding.GetBytes. The overloads without
        /// credentials store string.Empty, whose Base64 form is an empty string.
        /// </summary>
        string m_sNewPassword;
        /// <summary>
        /// new password as plaintext
        /// </summary>
        public string NewPassword { get { return m_sNewPassword; } }
        /// <summary>
        /// new password encoded as MD5
        /// </summary>
        public string NewPasswordMD5 { get { return ABCUtils.GetMd5Hash(m_sNewPassword); } }
        /// <summary>
        /// new password encoded as Base64
        /// </summary>
        public string NewPassword64 { get { return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(m_sNewPassword)); } }

        /// <summary>
        /// Ticket expiration time. This is specified in seconds since 1970.
        /// </summary>
        string m_sExpiry;
        public string Expiry { get { return m_sExpiry; } }

        public bool AuthenticateOnly
        {
            get { return m_bAuthenticateOnly; }
        }


        #region Constructors

        /// <summary>
        /// Null unless set by the certificate overload or copied; Authenticate adds it to the
        /// request only in the two certificate modes.
        /// </summary>
        public X509Certificate2 Certificate
        {
            get { return m_certificate; }
        }

        public AuthenticateRequestParams(AuthMode eAuthMode, RequestMethod eRequestMethod, string sHost, bool bHttps, bool bStandardPort, string sUserName, string sPassword, string sNewPassword, bool bExtras, string sExpiry, JsonObject joTicket, bool bAuthenticateOnly)
            : base(eRequestMethod, sHost, bHttps, bStandardPort, bExtras, joTicket)
        {
            m_eAuthMode = eAuthMode;
            m_sExpiry = sExpiry;
            m_sUsername = sUserName;
            m_sPassword = sPassword;
            m_sNewPassword = sNewPassword;
            m_bAuthenticateOnly = bAuthenticateOnly;
        }

        /// <summary>
        /// The only overload that takes a certificate; the ticket starts null.
        /// </summary>
        public AuthenticateRequestParams(AuthMode eAuthMode, RequestMethod eRequestMethod, string sHost, bool bHttps, bool bStandardPort, string sUserName, string sPassword, string sNewPassword, bool bExtras, string sExpiry, bool bAuthenticateOnly, X509Certificate2 cert)
            : this(eAuthMode, eRequestMethod, sHost, bHttps, bStandardPort, sUserName, sPassword, sNewPassword, bExtras, sExpiry, null, bAuthenticateOnly)
        {
            m_certificate = cert;
        }
        public AuthenticateRequestParams(AuthMode eAuthMode, RequestMethod eRequestMethod, string sHost, bool bHttps, bool bStandardPort, string sUserName, string sPassword, string sNewPassword, bool bExtras, string sExpiry, bool bAuthenticateOnly)
            : this(eAuthMode, eRequestMethod, sHost, bHttps, bStandardPort, sUserName, sPassword, sNewPassword, bExtras, sExpiry, null, bAuthenticateOnly)
        { }


        /// <summary>
        /// Credential-free form: user, password and new password become string.Empty, and there is
        /// no ticket.
        /// </summary>
        public AuthenticateRequestParams(AuthMode eAuthMode, RequestMethod eRequestMethod, string sHost, bool bHttps, bool bStandardPort, bool bExtras, string sExpiry, bool bAuthenticateOnly)
            : this(eAuthMode, eRequestMethod, sHost, bHttps, bStandardPort, string.Empty, string.Empty, string.Empty, bExtras, sExpiry, null, bAuthenticateOnly)
        { }

        /// <summary>
        /// Same credential-free form, but it keeps the given ticket.
        /// </summary>
        public AuthenticateRequestParams(AuthMode eAuthMode, RequestMethod eRequestMethod, string sHost, bool bHttps, bool bStandardPort, bool bExtras, string sExpiry, JsonObject joTicket, bool bAuthenticateOnly)
            : this(eAuthMode, eRequestMethod, sHost, bHttps, bStandardPort, string.Empty, string.Empty, string.Empty, bExtras, sExpiry, joTicket, bAuthenticateOnly)
        { 
        }

        /// <summary>
        /// Copies every setting, including the certificate, but not HttpWebRequest, which stays
        /// null on the copy.
        /// </summary>
        public AuthenticateRequestParams(AuthenticateRequestParams other)
            : this(other.AuthMode, other.RequestMethod, other.Host, other.Https, other.StandardPort, other.Username, other.Password, other.NewPassword, other.Extras, other.Expiry, other.Ticket, other.AuthenticateOnly)
        {
            // Set after chaining because the chained constructor has no certificate parameter.
            m_certificate = other.m_certificate;
        }
        #endregion
    }
}
