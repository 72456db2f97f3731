/*
 * Mutable settings for one authenticator call, read by ABCUtils to build the URI, headers or body.
 * Derived properties hash or base64-encode the passwords on every read, and IsPost maps the
 * RequestMethod to the HTTP verb. The AuthMode setter also overwrites Https, so AuthMode must be
 * assigned before any explicit Https value that is meant to stick. HttpWebRequest is filled in by
 * ABCUtils.InitiateAuthRequest and the whole object is passed as async state to the request
 * callbacks.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net;

namespace EvroTro.ABCConnect.Utils
{
	public class AuthenticateRequestParams
	{
        // REQUEST PARAMETERS:
        private string m_sHost = "";
        private string m_sTicketString;
        private string m_sTicketStringBase64;
        private string m_sExpiry;
        private AuthMode m_enumAuthMode;
        /// <summary>
        /// True only until AuthMode is set: the setter forces false for SSO, Windows and the
        /// certificate modes and true for Sky, and leaves it as is for Standard and the rest.
        /// </summary>
        private bool m_bHttps = true; // Default Https is true. New follow the ABC/enhanced security rules.
        private bool m_bExtras;
        private string m_sUsername;
        private string m_sPassword;
        private string m_sNewPassword;
        private bool m_bStandardPort = false;       // If true use standard ports and standard paths; otherwise use alternate 547x ports and paths
        /// <summary>
        /// Created by ABCUtils.InitiateAuthRequest; AddRequestHeadersAuth and
        /// AddRequestHeadersAuthRenew dereference it, so they must run after it is set.
        /// </summary>
        HttpWebRequest m_httpWebRequest;
        WebResponse m_httpWebResponse;
        private RequestMethod m_enumRequestMethod;
        private bool m_bTicketValid;

        // INTERNAL USE VARIABLE FOR PROCESSING STEPS:
        private bool m_bFirstRequest;
        private bool m_bFirstResponse;

        private object m_userToken;     // Process specific user-data, such as a process-specific requestID.

        public string Host
        {
            get { return m_sHost;   }
            set { m_sHost = value; }
        }

        public string TicketStringBase64
        {
            get { return m_sTicketStringBase64; }
            set { m_sTicketStringBase64 = value; }
        }

        public string TicketJsonString
        {
            get { return m_sTicketString; }
            set { m_sTicketString = value; }
        }

        public string Expiry
        {
            get { return m_sExpiry; }
            set { m_sExpiry = value; }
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

        public string Username
        {
            get { return m_sUsername; }
            set { m_sUsername = value; }
        }

        public string Password
        {
            get { return m_sPassword; }
            set { m_sPassword = value; }
        }

        public string NewPassword
        {
            get { return m_sNewPassword; }
            set { m_sNewPassword = value; }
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

        // INTERNAL USE PROPERTIES FOR PROCESSING STEPS:
        public bool IsFirstRequest
        {
            get { return m_bFirstRequest; }
        }

        public bool IsFirstResponse
        {
            get { return m_bFirstResponse; }
        }

        public bool IsTicketValid
        {
            get { return m_bTicketValid; }
        }

        // DERIVED PROPERTIES
        public bool IsPost
        {
            // PostQuery, PostJson and PostJsonBase64 send POST; GetQuery and GetHeader send GET,
            // with the data in the URI query or in headers.
            get { return ((RequestMethod.PostJson == m_enumRequestMethod) || (RequestMethod.PostJsonBase64 == m_enumRequestMethod) || (RequestMethod.PostQuery == m_enumRequestMethod)); }
        }

        public string PasswordMD5
        {
            // Recomputed from Password on each read as 32 lowercase hex digits of the MD5 of its
            // Encoding.Default bytes; a null Password throws from GetBytes.
            get { return ABCUtils.GetMd5Hash(Password); }
        }

        public string NewPasswordMD5
        {
            get { return ABCUtils.GetMd5Hash(NewPassword); }
        }

        public string Password64
        {
            // UTF-8 bytes in base64, e.g. "pw" gives "cHc=". For non-ASCII passwords these bytes
            // can differ from the Encoding.Default bytes behind PasswordMD5.
            get { return Convert.ToBase64String(Encoding.UTF8.GetBytes(Password)); }
        }

        public string NewPassword64
        {
            get { return Convert.ToBase64String(Encoding.UTF8.GetBytes(NewPassword)); }
        }

        public string EffectivePassword()
        {
            // GetQuery yields the base64 form, every other method the plain text; e.g. "pw"
            // becomes "cHc=" only for GetQuery.
            return ((RequestMethod.GetQuery == m_enumRequestMethod) ? Password64 : Password);
        }

        public string EffectiveNewPassword()
        {
            return ((RequestMethod.GetQuery == m_enumRequestMethod) ? NewPassword64 : NewPassword);
        }
	}
}
