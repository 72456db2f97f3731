/*
 * Builds the requests that go to the authenticator and the bootstrap service. For each, it picks
 * scheme, host, port and path from the params object, then places credentials, ticket and expiry
 * in the carrier the RequestMethod selects: the URI query (GetQuery), X-SHOR-ABC- headers
 * (GetHeader) or a POST body that is JSON or form-encoded. InitiateAuthRequest creates the
 * HttpWebRequest, stores it in the params and starts it asynchronously; OnResponseReady later
 * turns the completed response, or a WebException carrying one, into body text. The remaining
 * helpers hash and encode passwords and inspect ticket payload JSON.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Jayrock.Json;

namespace EvroTro.ABCConnect.Utils
{
    public static class ABCUtils
    {
        /// <summary>
        /// Returns the MD5 of the input's Encoding.Default bytes as 32 lowercase hex digits, two
        /// per byte from the x2 format, so non-ASCII text can hash differently where the default
        /// code page differs. A null input throws from GetBytes.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            var md5 = System.Security.Cryptography.MD5.Create();
            var data = md5.ComputeHash(Encoding.Default.GetBytes(input));
            var sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        public static string PlainToJumble(string password)
        {
            // Input starting with "7f" is taken as already converted and returned as is, since
            // every converted result begins with the hex of char 127; null and empty also pass
            // through.
            if (string.IsNullOrEmpty(password) || (password.Length > 1 && password[0] == '7' && password[1] == 'f'))
            {
                return password;
            }

            char mask = '\0';
            foreach (char c in password)
            {
                // The mask starts as the XOR of all characters; a zero result, as for "aa",
                // becomes 'U', and masking with 127 keeps it within seven bits.
                mask ^= c;
            }
            if (mask == '\0')
            {
                mask = 'U';
            }

            mask &= (char)127;

            // The output holds char 127, the mask, then each character plus the mask. Worked
            // through for "ab": 0x61 XOR 0x62 is 3, giving 127, 3, 0x64, 0x65 and the string
            // "7f036465".
            char[] passwordCharacters = new char[password.Length + 2];
            passwordCharacters[0] = (char)127;
            passwordCharacters[1] = mask;

            int i = 0;
            for (i = 0; i < password.Length; i++)
            {
                passwordCharacters[i + 2] = mask;
                passwordCharacters[i + 2] += password[i];
            }

            string pszPassword = "";
            foreach (int passwordCharacter in passwordCharacters)
            {
                // Each char is formatted as hex with at least two digits, so a sum above 0xFF
                // yields more than two digits for that character.
                pszPassword += string.Format("{0:x2}", System.Convert.ToUInt32(passwordCharacter.ToString()));
            }

            return pszPassword;
        }

        /// <summary>
        /// Fixed hosts that replace aparams.Host in Sky mode, the first for authentication and the
        /// second for bootstrap.
        /// </summary>
        public static string SkyAuthURL = "auth.sky.example";
        public static string SkyBootstrapURL = "start.sky.example";

        /// <summary>
        /// Prefix of every header name in GetHeader mode, e.g. X-SHOR-ABC-username.
        /// </summary>
        public static readonly string ABCHeaderPrefix = "X-SHOR-ABC-";

        #region Common for both Auth and Boot
        /// <summary>
        /// Appends expiry only when asked and non-blank, adding "&amp;" only if the builder already
        /// holds text: "ticket=T" becomes "ticket=T&amp;expiry=1800", an empty builder becomes
        /// "expiry=1800". Callers use the builder afterwards, not the returned copy.
        /// </summary>
        private static string GenerateQueryStringCommon(StringBuilder sb, bool bIncludeExpiry, bool bExtras, string sExpiry)
        {
            // Expiry
            if (bIncludeExpiry && !string.IsNullOrWhiteSpace(sExpiry))
            {
                if (!string.IsNullOrWhiteSpace(sb.ToString()))
                {
                    sb.Append("&");
                }
                sb.Append("expiry=");
                sb.Append(sExpiry);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Header counterpart of GenerateQueryStringCommon: adds X-SHOR-ABC-expiry under the same
        /// condition.
        /// </summary>
        private static void AddRequestHeadersCommon(HttpWebRequest request, bool bIncludeExpiry, bool bExtras, string sExpiry)
        {
            if (bIncludeExpiry && !string.IsNullOrWhiteSpace(sExpiry))
            {
                request.Headers.Add(ABCHeaderPrefix + "expiry", sExpiry);
            }
        }
        #endregion

        #region Generate Auth data append to uri query
        private static string UrlEncode(string value)
        {
            // Percent-encodes a value so that '+', '/' and '=' of base64 survive in a query, e.g.
            // "a+b/=" becomes "a%2Bb%2F%3D"; null and empty come back unchanged and then append
            // nothing.
            return string.IsNullOrEmpty(value) ? value : Uri.EscapeDataString(value);
        }

        private static string GenerateQueryStringAuth(AuthenticateRequestParams aparams)
        {
            StringBuilder sbPostData = new StringBuilder();
            // Standard and Sky send the user name with the password hash and base64, or the
            // old/new pairs when NewPassword is set; SSO and Windows send only a new password;
            // PhoneCertificate sends tn and pin as given, unescaped; every other mode sends just
            // the expiry.
            switch (aparams.AuthMode)
            {
                case AuthMode.Standard:
                case AuthMode.Sky:
                    sbPostData.Append("username=");
                    sbPostData.Append(UrlEncode(aparams.Username));
                    if (string.IsNullOrWhiteSpace(aparams.NewPassword))
                    {
                        // Old password
                        sbPostData.Append("&password=");
                        // MD5 hex needs no escaping, unlike the base64 value after it.
                        sbPostData.Append(aparams.PasswordMD5);
                        sbPostData.Append("&password64=");
                        sbPostData.Append(UrlEncode(aparams.Password64));
                    }
                    else
                    {
                        // Change password
                        sbPostData.Append("&oldPassword=");
                        sbPostData.Append(aparams.PasswordMD5);
                        sbPostData.Append("&newPassword=");
                        sbPostData.Append(aparams.NewPasswordMD5);
                        sbPostData.Append("&oldPassword64=");
                        sbPostData.Append(UrlEncode(aparams.Password64));
                        sbPostData.Append("&newPassword64=");
                        sbPostData.Append(UrlEncode(aparams.NewPassword64));

                    }
                    break;
                case AuthMode.SSO:
                case AuthMode.Windows:
                    if (!string.IsNullOrWhiteSpace(aparams.NewPassword))
                    {
                        sbPostData.Append("&newPassword=");
                        sbPostData.Append(GetMd5Hash(aparams.NewPassword));
                        sbPostData.Append("&newPassword64=");
                        sbPostData.Append(UrlEncode(aparams.NewPassword64));
                    }
                    break;
                case AuthMode.PhoneCertificate:
                    if (!string.IsNullOrWhiteSpace(aparams.Username))
                    {
                        //add tn and pin
                        sbPostData.Append("&tn=");
                        sbPostData.Append(aparams.Username);
                        sbPostData.Append("&pin=");
                        sbPostData.Append(aparams.Password);
                    }
                    break;
            }
            // Common (for both Auth and Renew) parameters
            GenerateQueryStringCommon(sbPostData, true, aparams.Extras, aparams.Expiry);

            // Return the post string
            return sbPostData.ToString();
        }

        private static string GenerateQueryStringAuthRenew(AuthenticateRequestParams aparams)
        {
            StringBuilder sbPostData = new StringBuilder();
            // Ticket
            sbPostData.Append("ticket=");
            // Result for ticket T and expiry 1800: "ticket=T&expiry=1800", with T percent-encoded.
            sbPostData.Append(UrlEncode(aparams.TicketStringBase64));

            // Common (for both Auth and Renew) parameters
            GenerateQueryStringCommon(sbPostData, true, aparams.Extras, aparams.Expiry);

            // Return the post string
            return sbPostData.ToString();
        }
        #endregion

        #region Generate Auth data append to http request header
        /// <summary>
        /// Needs aparams.HttpWebRequest already created; InitiateAuthRequest calls this only for
        /// GetHeader, before starting the request, since headers cannot change once it has begun.
        /// Unlike the query and JSON forms, Standard and Sky send the passwords here as plain text,
        /// neither hashed nor base64.
        /// </summary>
        public static void AddRequestHeadersAuth(AuthenticateRequestParams aparams)
        {
            switch (aparams.AuthMode)
            {
                case AuthMode.Standard:
                case AuthMode.Sky:
                    aparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "username", aparams.Username);
                    if (string.IsNullOrWhiteSpace(aparams.NewPassword))
                    {
                        aparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "password", aparams.Password);
                    }
                    else
                    {
                        aparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "oldPassword", aparams.Password);
                        aparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "newPassword", aparams.NewPassword);
                    }
                    break;
                case AuthMode.SSO:
                case AuthMode.Windows:
                    if (!string.IsNullOrWhiteSpace(aparams.NewPassword))
                    {
                        aparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "newPassword", GetMd5Hash(aparams.NewPassword));
                    }
                    break;
                case AuthMode.PhoneCertificate:
                    if (!string.IsNullOrWhiteSpace(aparams.Username))
                    {
                        //add tn and pin
                        aparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "tn", aparams.Username);
                        aparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "pin", aparams.Password);
                    }
                    break;
            }
            // Common (for both Auth and Renew) parameters
            AddRequestHeadersCommon(aparams.HttpWebRequest, true, aparams.Extras, aparams.Expiry);
        }

        public static void AddRequestHeadersAuthRenew(AuthenticateRequestParams aparams)
        {
            // Ticket
            aparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "ticket", aparams.TicketStringBase64);

            // Common (for both Auth and Renew) parameters
            AddRequestHeadersCommon(aparams.HttpWebRequest, true, aparams.Extras, aparams.Expiry);
        }
        #endregion

        #region Generate final URI
        /// <summary>
        /// Scheme and port are chosen before the path: the certificate modes always use https, on
        /// 5473 unless StandardPort; Sky uses https on its fixed host; otherwise Https picks https
        /// on 5472 or http on 5471, each port only when StandardPort is false. A port left at 0
        /// keeps the scheme's default.
        /// </summary>
        public static Uri GetAuthenticatorUri(AuthenticateRequestParams aparams)
        {
            string scheme = "http";
            int port = 0;

            // SPECIAL CASES:
            if (aparams.AuthMode == AuthMode.PhoneCertificate || aparams.AuthMode == AuthMode.ServerAppCertificate)
            {
                scheme = "https";
                if (aparams.StandardPort == false) port = 5473;
            }
            else if (aparams.AuthMode == AuthMode.Sky)
            {
                scheme = "https";
            }
            //GENERAL CASES:
            else if (aparams.Https)
            {
                scheme = "https";
                if (aparams.StandardPort == false) port = 5472;
            }
            else if (aparams.StandardPort == false)
            {
                port = 5471;
            }

            UriBuilder uribuild = null;
            if (aparams.AuthMode == AuthMode.Sky)
            {
                uribuild = new UriBuilder(scheme, ABCUtils.SkyAuthURL);
            }
            else
            {
                uribuild = new UriBuilder(scheme, aparams.Host);
                // In Apache mode, ABC auth URIs start WITH "shoreauth/" AND there is NO ":XXXX" port!
                // In Native mode Apache NOT used; therefore NO "shoreauth/", BUT there IS the ":XXXX" port.
                if (aparams.StandardPort) uribuild.Path += "shoreauth/";
                if (port != 0) uribuild.Port = port;
            }

            // A NewPassword switches to the ...pwdchange endpoints; Renew, ReuseLastTicket and
            // NoAuthentication get no endpoint name.
            switch (aparams.AuthMode)
            {
                case AuthMode.Standard:
                case AuthMode.Sky:
                    if (string.IsNullOrWhiteSpace(aparams.NewPassword))
                    {
                        uribuild.Path += "userauth";
                    }
                    else
                    {
                        uribuild.Path += "userauthpwdchange";
                    }
                    break;
                case AuthMode.SSO:
                case AuthMode.Windows:
                    if (string.IsNullOrWhiteSpace(aparams.NewPassword))
                    {
                        uribuild.Path += "useradauth";
                    }
                    else
                    {
                        uribuild.Path += "useradauthpwdchange";
                    }
                    break;
                case AuthMode.PhoneCertificate:
                    uribuild.Path += "certauth";
                    break;
                case AuthMode.ServerAppCertificate:
                    uribuild.Path += "svrappauth";
                    break;
                default:
                    break;
            }

            // Only GetQuery puts the data in the URI; GetHeader adds headers later and the POST
            // methods send a body.
            if (aparams.RequestMethod == RequestMethod.GetQuery)
            {
                uribuild.Query = GenerateQueryStringAuth(aparams);
            }

            return uribuild.Uri;
        }

        public static Uri GetAuthenticatorRenewUri(AuthenticateRequestParams aparams)
        {
            UriBuilder uribuild = null;
            if (aparams.AuthMode == AuthMode.Sky)
            {
                uribuild = new UriBuilder("https", ABCUtils.SkyAuthURL);
            }
            else
            {
                uribuild = new UriBuilder(aparams.Https ? "https" : "http", aparams.Host);
                // In Apache mode, ABC auth URIs start WITH "shoreauth/" AND there is NO ":XXXX" port!
                // In Native mode Apache NOT used; therefore NO "shoreauth/", BUT there IS the ":XXXX" port.
                if (aparams.StandardPort)
                {
                    uribuild.Path += "shoreauth/";
                }
                else
                {
                    uribuild.Port = aparams.Https ? 5472 : 5471;
                }
            }
            uribuild.Path += "renew";

            if (aparams.RequestMethod == RequestMethod.GetQuery)
            {
                uribuild.Query = GenerateQueryStringAuthRenew(aparams);
            }

            return uribuild.Uri;
        }
        #endregion

        #region HttpWebRequest Related
        /// <summary>
        /// PostJson and PostJsonBase64 build the same JSON; any other method, the GET ones
        /// included, gets the form text of GenerateQueryStringAuth. For Standard mode without a new
        /// password the JSON is {"username":u,"password":md5,"password64":b64,"expiry":e}, expiry
        /// only when non-blank; the certificate modes put nothing but expiry in it.
        /// </summary>
        public static string GenerateAuthPostData(AuthenticateRequestParams aparams)
        {
            if ((aparams.RequestMethod == RequestMethod.PostJson) || (aparams.RequestMethod == RequestMethod.PostJsonBase64))
            {
                //
                // Authentication HTTP POST application/json
                //
                var jsonObject = new JsonObject();
                switch (aparams.AuthMode)
                {
                    case AuthMode.Standard:
                    case AuthMode.Sky:
                        jsonObject.Put("username", aparams.Username);
                        if (String.IsNullOrWhiteSpace(aparams.NewPassword))
                        {
                            jsonObject.Put("password", aparams.PasswordMD5);
                            jsonObject.Put("password64", aparams.Password64);
                        }
                        else
                        {
                            jsonObject.Put("oldPassword", aparams.PasswordMD5);
                            jsonObject.Put("newPassword", aparams.NewPasswordMD5);
                            jsonObject.Put("oldPassword64", aparams.Password64);
                            jsonObject.Put("newPassword64", aparams.NewPassword64);
                        }
                        break;
                    case AuthMode.SSO:
                    case AuthMode.Windows:
                        if (!String.IsNullOrWhiteSpace(aparams.NewPassword))
                        {
                            jsonObject.Put("newPassword", GetMd5Hash(aparams.NewPassword));
                        }
                        break;
                }
                if (!String.IsNullOrWhiteSpace(aparams.Expiry))
                {
                    jsonObject.Put("expiry", aparams.Expiry);
                }
                return jsonObject.ToString();
            }
            else
            {
                //
                // Authentication HTTP POST application/x-www-form-urlencoded
                //
                return GenerateQueryStringAuth(aparams);
            }
        }

        /// <summary>
        /// JSON form is {"ticket":T,"expiry":e}; any other method gets the form-encoded renew
        /// string.
        /// </summary>
        public static string GenerateAuthRenewPostData(AuthenticateRequestParams aparams)
        {
            if ((aparams.RequestMethod == RequestMethod.PostJson) || (aparams.RequestMethod == RequestMethod.PostJsonBase64))
            {
                //
                // AuthenticationRenewal HTTP POST application/json
                //
                var jsonObject = new JsonObject();
                jsonObject.Put("ticket", aparams.TicketStringBase64);
                if (!String.IsNullOrWhiteSpace(aparams.Expiry))
                {
                    jsonObject.Put("expiry", aparams.Expiry);
                }
                return jsonObject.ToString();
            }
            else
            {
                //
                // AuthenticationRenewal HTTP POST application/x-www-form-urlencoded
                //
                return GenerateQueryStringAuthRenew(aparams);
            }
        }


        /// <summary>
        /// Starts the authentication request and returns the Uri of the HttpWebRequest.
        /// </summary>
        public static Uri InitiateAuthRequest(AuthenticateRequestParams aparams, X509Certificate2 cert, string sUserAgent,
            AsyncCallback callbackGet, AsyncCallback callbackPost)
        {
            // Building the URI first also embeds the query for GetQuery, so the request then needs
            // no body or headers.
            Uri uri = GetAuthenticatorUri(aparams);
            // Stored in the params before starting, because the params object is the async state
            // and the header helpers read the request from it.
            aparams.HttpWebRequest = WebRequest.Create(uri) as HttpWebRequest;

            // SSO sends the process user's credentials; Windows sends the given name and password
            // as network credentials; the certificate modes attach a client certificate when one
            // is given and otherwise go without.
            switch (aparams.AuthMode)
            {
                case AuthMode.SSO:
                    aparams.HttpWebRequest.UseDefaultCredentials = true;
                    break;
                case AuthMode.Windows:
                    aparams.HttpWebRequest.Credentials = new NetworkCredential(aparams.Username, aparams.Password);
                    break;
                case AuthMode.PhoneCertificate:
                case AuthMode.ServerAppCertificate:
                    if (null != cert)
                    {
                        aparams.HttpWebRequest.ClientCertificates.Add(cert);
                    }
                    break;
            }

            aparams.HttpWebRequest.UserAgent = sUserAgent;

            // Initiate request
            if (aparams.IsPost)
            {
                // Post
                aparams.HttpWebRequest.Method = "POST";
                // The body is not written here; callbackPost gets aparams as its state once the
                // request stream is ready.
                aparams.HttpWebRequest.BeginGetRequestStream(callbackPost, aparams);
            }
            else
            {
                // Get
                aparams.HttpWebRequest.Method = "GET";
                if (aparams.RequestMethod == RequestMethod.GetHeader)
                {
                    AddRequestHeadersAuth(aparams);
                }
                // Returns as soon as the request is started; the response reaches callbackGet with
                // aparams as its state.
                aparams.HttpWebRequest.BeginGetResponse(callbackGet, aparams);
            }

            // Return Uri
            return uri;
        }

        /// <summary>
        /// Completes an asynchronous response and returns its body text. A WebException from
        /// EndGetResponse often still carries the server's response, e.g. the body of a 401 or 500,
        /// so that body is read and returned while the exception is passed out too; with no
        /// response at all the result is null and only the exception tells why. Exceptions of other
        /// types propagate to the caller.
        /// </summary>
        public static string OnResponseReady(HttpWebRequest request, IAsyncResult result, out WebException exception)
        {
            string szResponseContent = null;
            HttpWebResponse webResponse = null;
            exception = null;

            try
            {
                webResponse = request.EndGetResponse(result) as HttpWebResponse;
            }
            catch (WebException webx)
            {
                webResponse = webx.Response as HttpWebResponse;
                exception = webx;
            }

            try
            {
                if (webResponse != null)
                {
                    Stream streamResponse = webResponse.GetResponseStream();
                    StreamReader streamReader = new StreamReader(streamResponse);
                    szResponseContent = streamReader.ReadToEnd();
                    streamResponse.Close();
                    streamReader.Close();
                    webResponse.Close();
                }
            }
            catch (WebException webx)
            {
                exception = webx;
            }
            catch (IOException iox)
            {
                // Read failures are wrapped so the caller handles a single exception type.
                exception = new WebException(iox.Message, iox);
            }
            finally
            {
                // Closes the response again for the case where reading threw before the Close
                // calls above.
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }

            return szResponseContent;
        }
        #endregion

        #region Bootstrap related

        /// <summary>
        /// Result e.g. "svc=cas&amp;ticket=T" with T percent-encoded, or just "svc=cas" without a
        /// ticket; the common step is called with expiry off, so bootstrap never sends one.
        /// </summary>
        private static string GenerateQueryStringBootstrap(BootstrapRequestParams bparams)
        {
            StringBuilder sbPostData = new StringBuilder();

            // Service
            sbPostData.Append("svc=");
            sbPostData.Append(bparams.SvcName);

            // Ticket
            if (!String.IsNullOrWhiteSpace(bparams.TicketStringBase64))
            {
                sbPostData.Append("&ticket=");
                sbPostData.Append(UrlEncode(bparams.TicketStringBase64));
            }

            // Common (for both Auth and Renew) parameters
            GenerateQueryStringCommon(sbPostData, false, bparams.Extras, null);

            return sbPostData.ToString();
        }

        /// <summary>
        /// Header counterpart of GenerateQueryStringBootstrap: X-SHOR-ABC-svc always,
        /// X-SHOR-ABC-ticket when present, never an expiry.
        /// </summary>
        public static void AddRequestHeadersBootstrap(BootstrapRequestParams bparams)
        {
            // Service
            bparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "svc", bparams.SvcName);

            // Ticket
            if (!String.IsNullOrWhiteSpace(bparams.TicketStringBase64))
            {
                bparams.HttpWebRequest.Headers.Add(ABCHeaderPrefix + "ticket", bparams.TicketStringBase64);
            }

            // Common (for both Auth and Renew) parameters
            AddRequestHeadersCommon(bparams.HttpWebRequest, false, bparams.Extras, null);
        }

        public static Uri GetBootstrapUri(BootstrapRequestParams bparams)
        {
            var uribuilder = ((AuthMode.Sky == bparams.AuthMode) ?
                new UriBuilder("https", ABCUtils.SkyBootstrapURL) : new UriBuilder(bparams.Https ? "https" : "http", bparams.Host));

            if (AuthMode.Sky != bparams.AuthMode)
            {
                // In Apache mode, ABC bootstrap URIs start WITH "shorestart/" AND there is NO ":XXXX" port!
                // In Native mode Apache NOT used; therefore NO "shorestart/", BUT there IS the ":XXXX" port.
                if (bparams.StandardPort)
                {
                    uribuilder.Path += "shorestart/";
                }
                else
                {
                    uribuilder.Port = bparams.Https ? 5475 : 5474;
                }
                uribuilder.Path += "start";
            }

            if (RequestMethod.GetQuery == bparams.RequestMethod)
            {
                uribuilder.Query = GenerateQueryStringBootstrap(bparams);
            }

            return uribuilder.Uri;
        }

        /// <summary>
        /// Any method other than the two JSON ones gets the form string from
        /// GenerateQueryStringBootstrap.
        /// </summary>
        public static string GenerateBootstrapPostData(BootstrapRequestParams bparams)
        {
            if ((RequestMethod.PostJsonBase64 == bparams.RequestMethod) || (RequestMethod.PostJson == bparams.RequestMethod))
            {
                //
                // Bootstrap HTTP POST application/json
                //
                var jsonObject = new JsonObject();
                // PostJson sends the parsed ticket under ticketJson, PostJsonBase64 sends the
                // string form under ticket; either is left out when missing, and svc is always
                // present.
                if (RequestMethod.PostJson == bparams.RequestMethod)
                {
                    // Ticket - option 1
                    if (null != bparams.Ticket)
                    {
                        jsonObject.Put("ticketJson", bparams.Ticket);
                    }
                }
                else
                {
                    // Ticket - option 2
                    string ticket = bparams.TicketStringBase64;

                    if (!String.IsNullOrWhiteSpace(ticket))
                    {
                        jsonObject.Put("ticket", ticket);
                    }
                }
                jsonObject.Put("svc", bparams.SvcName);
                return jsonObject.ToString();
            }
            else
            {
                //
                // BootstrapRenewal HTTP POST application/x-www-form-urlencoded
                //
                return GenerateQueryStringBootstrap(bparams);
            }
        }
        #endregion

        #region Miscellaneous utility methods

        /// <summary>
        /// returns a ticketpayload that has specifically had the password
        /// value set to an empty string
        /// </summary>
        public static string GetTicketWithoutPassword(string sTicketPayload)
        {
            // Blank input gives an empty string. Otherwise the payload must parse to a JSON
            // object; only custom.password is blanked, e.g. {"custom":{"password":"x"}} becomes
            // {"custom":{"password":""}}, and all other members are kept.
            string ticketWithoutPassword = "";

            if (!string.IsNullOrWhiteSpace(sTicketPayload))
            {
                JsonObject ticketPayloadObject = Jayrock.Json.Conversion.JsonConvert.Import(sTicketPayload) as JsonObject;
                if (ticketPayloadObject.Contains("custom"))
                {
                    var custom = (ticketPayloadObject["custom"] as JsonObject);
                    if (custom.Contains("password"))
                    {
                        custom["password"] = "";
                    }
                }
                ticketWithoutPassword = ticketPayloadObject.ToString();
            }

            return ticketWithoutPassword;
        }

        /// <summary>
        /// returns true if the ticket payload contains the minimal information required to call the authuri and bootstrap
        /// with the specified authmode.
        /// </summary>
        public static bool IsTicketPayloadValid(string sTicketPayload)
        {
            // Valid only when authUri, identity.username, created, expiry and renewBy are all
            // non-empty strings. Values are read with 'as string', so a field holding a JSON
            // number, such as an expiry of 1800 rather than "1800", counts as missing.
            bool valid = false;

            if (!string.IsNullOrWhiteSpace(sTicketPayload))
            {
                JsonObject ticketPayloadObject = Jayrock.Json.Conversion.JsonConvert.Import(sTicketPayload) as JsonObject;

                string ticketAuthUri = null;
                string ticketUserName = null;
                string ticketCreated = null;
                string ticketExpiry = null;
                string ticketRenewBy = null;

                if (ticketPayloadObject.Contains("authUri"))
                {
                    ticketAuthUri = (ticketPayloadObject["authUri"] as string);
                }

                if (ticketPayloadObject.Contains("identity"))
                {
                    ticketUserName = (ticketPayloadObject["identity"] as JsonObject)["username"] as string;
                }

                if (ticketPayloadObject.Contains("created"))
                {
                    ticketCreated = ticketPayloadObject["created"] as string;
                }

                if (ticketPayloadObject.Contains("expiry"))
                {
                    ticketExpiry = ticketPayloadObject["expiry"] as string;
                }

                if (ticketPayloadObject.Contains("renewBy"))
                {
                    ticketRenewBy = (ticketPayloadObject["renewBy"] as string);
                }

                valid = !String.IsNullOrEmpty(ticketAuthUri) &&
                    !String.IsNullOrEmpty(ticketUserName) &&
                    !String.IsNullOrEmpty(ticketCreated) &&
                    !String.IsNullOrEmpty(ticketExpiry) &&
                    !String.IsNullOrEmpty(ticketRenewBy);
            }

            return valid;
        }
        #endregion
    }


}
