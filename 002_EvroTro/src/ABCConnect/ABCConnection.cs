/*
 * Sends asynchronous HTTP requests to an authenticator and a bootstrap service, then hands each
 * parsed JSON reply to a caller-supplied delegate on a pool thread. Authenticate, RenewTicket and
 * Bootstrap each build an HttpWebRequest from the given params object, store it back on that
 * object, and choose POST or GET from its IsPost flag. A POST goes through a request-stream
 * callback that writes the body and then asks for the response; a GET goes straight to the
 * response callback. The params, their request context and the caller's delegate travel together
 * as the AsyncState wrapper, so each callback recovers the request from it. Each response callback
 * parses the body with Jayrock into a JsonObject and finishes, in a finally block, by invoking the
 * delegate with an ABCResponse that carries that object and any WebException.
 */
using Jayrock.Json;
using EvroTro.ABCConnect.Utils;
using EvroTro.Tracing;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace EvroTro.ABCConnect
{


    /// <summary>
    /// The application identifier is the only field, so separate calls share no other state; each
    /// call creates its own request and wrapper.
    /// </summary>
    public class ABCConnection : IABCConnection
    {

        /// <summary>
        /// Sent as the User-Agent of every request built by Authenticate, Bootstrap and
        /// RenewTicket.
        /// </summary>
        private string m_sAppID = null;

        /// <summary>
        /// Bundles a request context with the caller's delegate so that both reach the async
        /// callbacks through IAsyncResult.AsyncState; the same instance is passed on from the
        /// request-stream step to the response step.
        /// </summary>
        private class AuthParamsWithCallback
        {
            public AuthParamsWithCallback(AuthenticateRequestContext context, AuthResponseCallback responseCallback)
            {
                m_context = context;
                m_responseCallback = responseCallback;

            }

            AuthenticateRequestContext m_context = null;

            public AuthenticateRequestContext Context { get { return m_context; } }

            /// <summary>
            /// Shortcut to the params held by the context; they carry the live HttpWebRequest that
            /// each callback must end.
            /// </summary>
            public AuthenticateRequestParams Params { get { return m_context.AuthParams; } }

            AuthResponseCallback m_responseCallback = null;

            public AuthResponseCallback ResponseCallback { get { return m_responseCallback; } }
        }


        /// <summary>
        /// ABCConnection constructor
        /// </summary>
        /// <param name="sAppID"></param>
        public ABCConnection(string sAppID)
        {
            m_sAppID = sAppID;

        }

        /// <summary>
        /// Authenticate with the Authenticator.
        /// Success is indicated when the ABCResponse passed to the response callback has a JSON object in it.
        /// This JSON object will have the following format:
        /// {
        ///     'ticket': {
        ///         'username': '<username>',
        ///         'expiry':  <expiry>,
        ///         'bootstrapSvcVer': { '<service_1>' : [<version1>, <version2>, ...], '<service_2>' : [<version1>, <version2>, ...] },
        ///         'authToken':      '<hex rendering of digest or base64 encoded password>'
        ///         'autoHost:        '<endstation IP of the PUI that host is pointing to>'
        ///     },
        ///     'extras': {
        ///         'serviceUrl':     '<url of bootstrap resource>'
        ///     },
        /// </summary>
        /// <param name="authParams">The request parameters to be used in the authentication request.</param>
        /// <param name="authResponseCallback">The callback that is to be passed the response to the authentication request. It will be called on a separate thread.</param>
        public void Authenticate(AuthenticateRequestParams authParams, AuthResponseCallback authResponseCallback)
        {
            try
            {

                // URI construction sits inside the try, so a failure here or anywhere in the setup
                // is reported through the delegate rather than thrown to the caller.
                Uri oUriAuth = ABCUtils.GetAuthenticatorUri(authParams);

                // The request is stored on the params object because the later callbacks reach it
                // only through the params.
                authParams.HttpWebRequest = WebRequest.Create(oUriAuth) as HttpWebRequest;

                ShoreTrace.TraceLn("ABCConnect.Authenticate authParams.AuthMode:" + authParams.AuthMode + ", authParams.Username:" + authParams.Username + ", authuri:" + oUriAuth.ToString());

                // Only the credential style differs per mode; a mode not listed here adds nothing
                // to the request.
                switch (authParams.AuthMode)
                {
                    case AuthMode.SSO:
                        // Sends the credentials of the account the process runs as.
                        authParams.HttpWebRequest.UseDefaultCredentials = true;
                        break;

                    case AuthMode.PhoneCertificate:
                    case AuthMode.ServerAppCertificate:
                        // A null certificate is skipped, and the request goes out without a client
                        // certificate.
                        if (authParams.Certificate != null)
                        {
                            authParams.HttpWebRequest.ClientCertificates.Add(authParams.Certificate);
                        }
                        break;
                    case AuthMode.Windows:
                        // The username is split into two parts domain and username.
                        string[] winCredentials = authParams.Username.Split('\\');
                        if (winCredentials.Length == 2)
                        {
                            string domain = winCredentials[0];
                            string username = winCredentials[1];

                            ShoreTrace.TraceLn("ABCConnect.Authenticate: Windows case, domain=" + domain + ", username=" + username);
                            authParams.HttpWebRequest.Credentials = new NetworkCredential(username, authParams.Password, domain);
                        }
                        break;
                }

                authParams.HttpWebRequest.UserAgent = m_sAppID;

                // IsPost is true for PostQuery, PostJson and PostJsonBase64, so the body must be
                // written before the response is requested.
                if (authParams.IsPost == true)
                {
                    authParams.HttpWebRequest.Method = "POST";

                    AuthenticateRequestContext context = new AuthenticateRequestContext(authParams);

                    // Only opens the request stream; GetAuthRequestStreamCallback writes the body
                    // and then starts the response request.
                    IAsyncResult asyncAuthenticate = authParams.HttpWebRequest.BeginGetRequestStream(new AsyncCallback(GetAuthRequestStreamCallback), new AuthParamsWithCallback(context, authResponseCallback));

                    // Runs the timeout callback with the context once, either when this first
                    // async step completes or after 5000 ms. It watches the request-stream step,
                    // not the later response step.
                    ThreadPool.RegisterWaitForSingleObject(
                        asyncAuthenticate.AsyncWaitHandle,
                        new WaitOrTimerCallback(HttpUtils.WebRequestTimeoutAbortCallback),
                        context, 5000, true);
                }
                else
                {
                    authParams.HttpWebRequest.Method = "GET";
                    // Only GetHeader adds authentication headers; other GET methods add none here.
                    if (authParams.RequestMethod == RequestMethod.GetHeader)
                    {
                        ABCUtils.AddRequestHeadersAuth(authParams);
                    }

                    AuthenticateRequestContext context = new AuthenticateRequestContext(authParams);

                    IAsyncResult asyncAuthenticate = authParams.HttpWebRequest.BeginGetResponse(
                                                new AsyncCallback(GetAuthResponseCallback),
                                                new AuthParamsWithCallback(context, authResponseCallback));

                    // The same one-shot 5000 ms watch as the POST branch, here placed on the
                    // response step itself.
                    ThreadPool.RegisterWaitForSingleObject(
                       asyncAuthenticate.AsyncWaitHandle,
                       new WaitOrTimerCallback(HttpUtils.WebRequestTimeoutAbortCallback),
                       context, 5000, true);
                }
            }
            catch(Exception ex)
            {
                ShoreTrace.TraceLn("[Authenticate] exception - " + ex.ToString());
                // With no delegate the failure is only traced.
                if (authResponseCallback != null)
                {
                    // A non-web exception is wrapped in a WebException so that the caller sees one
                    // error type. A new context is built because the one inside the try may not
                    // exist yet.
                    authResponseCallback.BeginInvoke(new ABCResponse(null, ex as WebException ?? new WebException(ex.Message, ex)), new AuthenticateRequestContext(authParams), null, null);
                }
            }
        }

        /// <summary>
        /// Shared by Authenticate and RenewTicket for both GET and POST. It ends the request
        /// through ABCUtils.OnResponseReady, which returns the body text and hands back a
        /// WebException through its out parameter, then parses a non-blank body.
        /// </summary>
        private void GetAuthResponseCallback(IAsyncResult result)
        {
            JsonObject joTicket = null;
            WebException oWebException = null;

            AuthParamsWithCallback pcb = result.AsyncState as AuthParamsWithCallback;
            try
            {
                string sResponseText = null;
                if (pcb != null)
                {
                    sResponseText = ABCUtils.OnResponseReady(pcb.Params.HttpWebRequest, result, out oWebException);
                    if (sResponseText == null)
                    {
                        ShoreTrace.TraceLn("[Authenticator] Unexpected callback w/o response context");
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("[Authenticator] Unexpected callback w/o request context");
                }

                if (string.IsNullOrWhiteSpace(sResponseText) == false)
                {
                    // A body that parses to something other than a JSON object, such as an array,
                    // yields null through the as cast. A parse failure is caught below and also
                    // leaves the ticket null.
                    joTicket = Jayrock.Json.Conversion.JsonConvert.Import(sResponseText) as JsonObject;
                }
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn("[Authenticator] Response callback exception: " + e.ToString());
            }
            finally
            {
                // The delegate is started asynchronously in finally so the caller hears back
                // whether parsing succeeded or not. A null ticket with no exception covers an
                // empty, non-object or unparseable body.
                pcb.ResponseCallback.BeginInvoke(new ABCResponse(joTicket, oWebException), pcb.Context, null, null);
            }
        }

        /// <summary>
        /// Second step of a POST authentication: it writes the body and then chains to
        /// GetAuthResponseCallback.
        /// </summary>
        private void GetAuthRequestStreamCallback(IAsyncResult result)
        {
            AuthParamsWithCallback pcb = result.AsyncState as AuthParamsWithCallback;

            try
            {
                OnAuthStreamReady(result, new AsyncCallback(GetAuthResponseCallback), pcb);
            }
            catch (WebException oErr)
            {
                // Only a WebException is turned into a failed response here, and it arrives with
                // no JSON.
                pcb.ResponseCallback.BeginInvoke(new ABCResponse(null, oErr), pcb.Context, null, null);
            }
        }

        /// <summary>
        /// Ends the request-stream operation, writes the UTF-8 body from
        /// ABCUtils.GenerateAuthPostData, closes the stream and then starts the response read with
        /// the same wrapper. It returns the body text, or null when the method is not POST.
        /// </summary>
        private string OnAuthStreamReady(IAsyncResult result, AsyncCallback callbackResponse, AuthParamsWithCallback authParamsWithCallback)
        {
            string sPostData = null;

            AuthenticateRequestParams authParams = authParamsWithCallback.Params;
            if (authParams.HttpWebRequest.Method == "POST")
            {
                Stream oRequestStream = authParams.HttpWebRequest.EndGetRequestStream(result);
                sPostData = ABCUtils.GenerateAuthPostData(authParams);
                ShoreTrace.TraceLn("[Authenticator] AuthPostData: username=" + authParams.Username + " expiry=" + authParams.Expiry);
                byte[] baPostData = Encoding.UTF8.GetBytes(sPostData);
                try
                {
                    oRequestStream.Write(baPostData, 0, baPostData.Length);
                }
                finally
                {
                    // Closing the stream finishes the body before the response is requested, and
                    // it runs even if Write throws.
                    oRequestStream.Close();
                }
            }

            // The wrapper is reused so that the response callback receives the same context and
            // delegate.
            authParams.HttpWebRequest.BeginGetResponse(callbackResponse, authParamsWithCallback);
            return sPostData;
        }

        /// <summary>
        /// Get bootstrap json from bootstrap service. 
        /// At the top level of the json response is a shortDesc object which if it exists is an error
        /// If no shortDesc exists then the bootstrap web service request succeeded
        /// {
        ///     'shortDesc':   '<string>'   ? error
        ///     'longDesc':    '<uri>'      ? error
        ///     'addr':        '<string>'   ? success
        ///     'ttl':         <time>       ? success
        ///     'uriBase':     '<string>'   ? success, (NG1.0 - support is for old format response only)
        ///     'uriOptions': {
        ///                       'security':    '<string>'  optional,
        ///                       'port':        <integer>   optional,
        ///                       'tls':         <boolean>   optional
        ///                   }
        /// </summary>
        /// <param name="bParams">Bootstrap request parameters to be used in the bootstrap service request.</param>
        /// <param name="bootstrapResponseCallback">The callback to be called on a separate thread when the bootstrap response is available.</param>
        public IAsyncResult Bootstrap(BootstrapRequestParams bParams, BootstrapResponseCallback bootstrapResponseCallback)
        {
            // Unlike Authenticate, URI and request creation here are outside any try, so failures
            // throw to the caller.
            Uri bootstrapUri = ABCUtils.GetBootstrapUri(bParams);

            IAsyncResult asyncResult = null;
            bParams.HttpWebRequest = WebRequest.Create(bootstrapUri) as HttpWebRequest;

            bParams.HttpWebRequest.UserAgent = m_sAppID;

            if (bParams.IsPost == true)
            {
                bParams.HttpWebRequest.Method = "POST";

                // The context is both the timeout callback's state and part of the wrapper the
                // response callback reads.
                BootstrapRequestContext context = new BootstrapRequestContext(bParams);

                asyncResult = bParams.HttpWebRequest.BeginGetRequestStream(new AsyncCallback(GetBootstrapRequestStreamCallback), new BootstrapParamsWithCallback(context, bootstrapResponseCallback));

                ThreadPool.RegisterWaitForSingleObject(
                    asyncResult.AsyncWaitHandle,
                    new WaitOrTimerCallback(HttpUtils.WebRequestTimeoutAbortCallback),
                    context, 5000, true);
            }
            else
            {
                bParams.HttpWebRequest.Method = "GET";
                if (bParams.RequestMethod == RequestMethod.GetHeader)
                {
                    ABCUtils.AddRequestHeadersBootstrap(bParams);
                }

                BootstrapRequestContext context = new BootstrapRequestContext(bParams);

                asyncResult = bParams.HttpWebRequest.BeginGetResponse(
                        new AsyncCallback(GetBootstrapResponseCallback),
                        new BootstrapParamsWithCallback(context, bootstrapResponseCallback));

                ThreadPool.RegisterWaitForSingleObject(
                       asyncResult.AsyncWaitHandle,
                       new WaitOrTimerCallback(HttpUtils.WebRequestTimeoutAbortCallback),
                       context, 5000, true);
            }
            // The returned handle belongs to the first async step: the request-stream step for
            // POST, or the response step for GET.
            return asyncResult;
        }

        /// <summary>
        /// Same bundling as AuthParamsWithCallback, for bootstrap contexts and delegates.
        /// </summary>
        private class BootstrapParamsWithCallback
        {
            public BootstrapParamsWithCallback(BootstrapRequestContext context, BootstrapResponseCallback responseCallback)
            {
                m_context = context;
                m_responseCallback = responseCallback;
            }

            BootstrapRequestContext m_context = null;

            public BootstrapRequestContext Context { get { return m_context; } }

            public BootstrapRequestParams Params { get { return m_context.BootParams; } }

            BootstrapResponseCallback m_responseCallback = null;

            public BootstrapResponseCallback ResponseCallback { get { return m_responseCallback; } }
        }



        /// <summary>
        /// Unlike the authenticator path, the response is ended inline here so that the body of an
        /// error reply can still be read.
        /// </summary>
        private void GetBootstrapResponseCallback(IAsyncResult result)
        {
            JsonObject jo = null;

            WebException oWebException = null;

            BootstrapParamsWithCallback pcb = result.AsyncState as BootstrapParamsWithCallback;

            try
            {

                string sResponseText = null;

                if (pcb != null)
                {

                    try
                    {
                        HttpWebResponse response = pcb.Params.HttpWebRequest.EndGetResponse(result) as HttpWebResponse;

                        if (response != null)
                        {
                            try
                            {
                                sResponseText = HttpUtils.GetResponseData(response);
                            }
                            finally
                            {
                                response.Close();
                            }
                        }
                        else
                        {
                            ShoreTrace.TraceLn("[Bootstrapper] response callback - Unexpected callback w/o response context");
                        }
                    }
                    catch (WebException webEx)
                    {
                        // Use the response of the exception to read the error
                        oWebException = webEx;
                        // An HTTP error status surfaces as a WebException whose Response still
                        // carries the service's body, such as an object with shortDesc. That body
                        // is read, parsed the same way, and passed on together with the exception.
                        WebResponse response = webEx.Response;
                        if (response != null)
                        {
                            try
                            {
                                sResponseText = HttpUtils.GetResponseData(response);
                            }
                            finally
                            {
                                response.Close();
                            }
                        }
                        ShoreTrace.TraceLn("[Bootstrapper] BootstrapResponseError: " + sResponseText);
                    }

                    // Blank text, from an empty body or from a WebException with no response,
                    // leaves jo null.
                    if (string.IsNullOrWhiteSpace(sResponseText) == false)
                    {
                        jo = Jayrock.Json.Conversion.JsonConvert.Import(sResponseText) as JsonObject;
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("[Bootstraper] Response callback - unexpected callback w/o request context");
                }
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn("[Bootstraper] Response callback exception: " + e.ToString());
            }
            finally
            {
                // Reports through the delegate after every outcome of the try, passing the parsed
                // object and any WebException.
                pcb.ResponseCallback.BeginInvoke(new ABCResponse(jo, oWebException), pcb.Context, null, null);
            }
        }



        /// <summary>
        /// POST bootstrap step: writes the UTF-8 body from ABCUtils.GenerateBootstrapPostData,
        /// closes the stream, and then requests the response with the same wrapper.
        /// </summary>
        private void GetBootstrapRequestStreamCallback(IAsyncResult result)
        {
            BootstrapParamsWithCallback pcb = result.AsyncState as BootstrapParamsWithCallback;

            try
            {
                BootstrapRequestParams bootParams = pcb.Params;

                if (bootParams.HttpWebRequest.Method == "POST")
                {
                    Stream oRequestStream = bootParams.HttpWebRequest.EndGetRequestStream(result);
                    string sPostData = ABCUtils.GenerateBootstrapPostData(bootParams);
                    byte[] baPostData = Encoding.UTF8.GetBytes(sPostData);
                    try
                    {
                        oRequestStream.Write(baPostData, 0, baPostData.Length);
                    }
                    finally
                    {
                        oRequestStream.Close();
                    }
                }

                bootParams.HttpWebRequest.BeginGetResponse(new AsyncCallback(GetBootstrapResponseCallback), pcb);
            }
            catch (WebException oErr)
            {
                // Only a WebException is reported to the delegate, and that failure carries no
                // JSON.
                pcb.ResponseCallback.BeginInvoke(new ABCResponse(null, oErr), pcb.Context, null, null);
            }
        }

        /// <summary>
        /// Renew ticket
        /// </summary>
        /// <param name="authParams">Authentication paramerers tp be used in the renewal request.</param>
        /// <param name="joTicket">Ticket to be refrehed. This is a JSON object that will have a similar structure as the JSON object returned by a call to the Authenticate API.</param>
        /// <param name="authResponseCallback">Response callback to be called on a separate thread when the renewal response is available.</param>
	public  void RenewTicket(AuthenticateRequestParams authParams, JsonObject joTicket, AuthResponseCallback authResponseCallback)
        {
            // With no ticket nothing is sent and the delegate is never invoked; the only trace of
            // the call is a log line.
            if (joTicket == null)
            {
                ShoreTrace.TraceLn("[RenewTicket] Cannot renew ticket, there is no ticket for renewal");
            }
            else
            {
                // A fresh params object is built, so the caller's object and its request are left
                // untouched. Extras and AuthenticateOnly are forced to false, the ticket is
                // replaced by joTicket, and the certificate of authParams is not carried over.
                AuthenticateRequestParams reqParams = new AuthenticateRequestParams(
                    authParams.AuthMode,
                    authParams.RequestMethod,
                    authParams.Host,
                    authParams.Https,
                    authParams.StandardPort,
                    authParams.Username,
                    authParams.Password,
                    authParams.NewPassword,
                    false,              // never send extra get response
                    authParams.Expiry,
                    joTicket,
                    false);             // not authenticate close

                // The renew URI, headers and post data are all built from reqParams, so they use
                // joTicket rather than authParams.Ticket.
                Uri oUriAuthRenew = ABCUtils.GetAuthenticatorRenewUri(reqParams);

                reqParams.HttpWebRequest = WebRequest.Create(oUriAuthRenew) as HttpWebRequest;

                reqParams.HttpWebRequest.UserAgent = m_sAppID;

                if (reqParams.IsPost == true)
                {
                    reqParams.HttpWebRequest.Method = "POST";

                    AuthenticateRequestContext context = new AuthenticateRequestContext(reqParams);

                    reqParams.HttpWebRequest.BeginGetRequestStream(new AsyncCallback(GetRenewTicketRequestStreamCallback), new AuthParamsWithCallback(context, authResponseCallback));
                }
                else
                {
                    reqParams.HttpWebRequest.Method = "GET";
                    if (reqParams.RequestMethod == RequestMethod.GetHeader)
                    {
                        // Renewal headers come from a different builder than the one Authenticate
                        // uses.
                        ABCUtils.AddRequestHeadersAuthRenew(reqParams);
                    }

                    AuthenticateRequestContext context = new AuthenticateRequestContext(reqParams);

                    // A renewal GET shares the authentication response callback, so the delegate
                    // gets the same ABCResponse shape as with Authenticate.
                    reqParams.HttpWebRequest.BeginGetResponse(
                        new AsyncCallback(GetAuthResponseCallback),
                        new AuthParamsWithCallback(context, authResponseCallback));
                }
            }
        }

        /// <summary>
        /// POST renewal step. Unlike OnAuthStreamReady, it builds the body with
        /// GenerateAuthRenewPostData before ending the request stream, then chains to
        /// GetAuthResponseCallback.
        /// </summary>
        private void GetRenewTicketRequestStreamCallback(IAsyncResult result)
        {
            AuthParamsWithCallback pcb = result.AsyncState as AuthParamsWithCallback;

            AuthenticateRequestParams authReqParams = pcb.Context.AuthParams;

            // Null params are only traced, and the delegate is not invoked.
            if (authReqParams != null)
            {
                try
                {
                    if (authReqParams.HttpWebRequest.Method == "POST")
                    {
                        string sPostData = ABCUtils.GenerateAuthRenewPostData(authReqParams);
                        Stream oRequestStream = authReqParams.HttpWebRequest.EndGetRequestStream(result);
                        byte[] baPostData = Encoding.UTF8.GetBytes(sPostData);
                        try
                        {
                            oRequestStream.Write(baPostData, 0, baPostData.Length);
                        }
                        finally
                        {
                            oRequestStream.Close();
                        }
                    }

                    authReqParams.HttpWebRequest.BeginGetResponse(new AsyncCallback(GetAuthResponseCallback), pcb);
                }
                catch (WebException webException)
                {
                    ShoreTrace.TraceLn("[RenewTicket] Exception occurred in GetRenewTicketRequestStreamCallback - " + webException.ToString());
                    pcb.ResponseCallback.BeginInvoke(new ABCResponse(null, webException), pcb.Context, null, null);
                }
            }
            else
            {
                ShoreTrace.TraceLn("[RenewTicket] GetRenewTicketRequestStreamCallback - Unexpected callback w/o request context");
            }
        }

    }
}
