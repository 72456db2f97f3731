/*
 * Helpers shared by the HTTP request code: read a response body as UTF-8, map a WebException to an
 * HTTP status, and abort a request whose wait timed out. A process-wide flag records whether a
 * certificate validation is pending, so the timeout handler can mark the authentication context
 * when that was the cause.
 */
using System.IO;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace EvroTro.ABCConnect.Utils
{
    public class HttpUtils
    {
        /// <summary>
        /// Static, so one flag serves every request in the process.
        /// </summary>
        private static bool ms_bWaitingForCertificateValidation = false;

        public static string GetResponseData(WebResponse response)
        {
            string strResponse = string.Empty;

            var responseStream = response.GetResponseStream();
            if (responseStream != null)
            {
                StreamReader input = new StreamReader(responseStream, System.Text.Encoding.UTF8);
                strResponse = input.ReadToEnd();
                input.Close();
            }

            return strResponse;
        }
        
        public static HttpStatusCode WebExceptionToHttpStatusCode(WebException x)
        {
            // 503 is the answer whenever there is no HTTP response to read, e.g. a null exception
            // or a connection that failed before any reply.
            HttpStatusCode httpStatusCode = HttpStatusCode.ServiceUnavailable;
            if(x != null)
            {
                HttpWebResponse httpResponse = x.Response as HttpWebResponse;
                if(httpResponse != null)
                {
                    httpStatusCode = httpResponse.StatusCode;
                }
            }
            return httpStatusCode;
        }

        internal static bool WaitingForCertificateValidation
        {
            get { return ms_bWaitingForCertificateValidation; }
            set { ms_bWaitingForCertificateValidation = value; }
        }

        /// <summary>
        /// Shaped as a WaitOrTimerCallback; bTimedOut false means the wait was signalled and
        /// nothing is done.
        /// </summary>
        public static void WebRequestTimeoutAbortCallback(object state, bool bTimedOut)
        {
            if (bTimedOut)
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("Error: Http Request to server timed out");

                AuthenticateRequestContext authParamsContext = state as AuthenticateRequestContext;
                WebRequest webRequest = null;
                if (authParamsContext != null)
                {
                    webRequest = authParamsContext.WebRequest;

                    if (ms_bWaitingForCertificateValidation)
                    {
                        authParamsContext.TimedOutWaitingForCertificateValidation = true;
                        EvroTro.Tracing.ShoreTrace.TraceLn("Timeout was due to a pending certificate validation by the user");
                    }
                }
                else
                {
                    webRequest = state as WebRequest;
                }

                if (webRequest != null)
                {
                    // Abort makes the pending asynchronous call complete with a RequestCanceled
                    // WebException.
                    webRequest.Abort();
                }
            }
        }
    }
}
