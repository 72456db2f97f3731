/*
 * Turns the callback-based ABC authentication into a Task that callers can await for a token.
 * getToken creates a new completion source and starts Authenticate. The AuthenticateResponse
 * callback then completes that source with the Base64 form of the response JSON, or with null on
 * failure. Each getToken call replaces the shared source, so a callback from an earlier call would
 * complete the newer task.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using EvroTro.ABCConnect;
using EvroTro.ABCConnect.Utils;
using EvroTro.Tracing;
using static EvroTro.ABCConnect.Utils.ABCTicketExpiry;

namespace UCBAddIn
{
    internal class ABCAsync
    {
        private TaskCompletionSource<string> m_task;
        private string m_ServerName = "";
        private string m_userName = "";
        private string m_passWord = "";

        public ABCAsync(string serverName, string userName, string passWord)
        {
            m_ServerName = serverName;
            m_userName = userName;
            m_passWord = passWord;
        }
        public Task<string> getToken()
        {
            m_task = new TaskCompletionSource<string>();
            var abcSession = new ABCConnection("UCB-Outlook-Addin");
            var requestParams = new AuthenticateRequestParams(AuthMode.Standard, RequestMethod.PostJson,
                    m_ServerName, true, false, m_userName,
                    m_passWord, null, false,
                    Max.ToString(), false, null);
            abcSession.Authenticate(requestParams, AuthenticateResponse);
            return m_task.Task;
        }
        private void AuthenticateResponse(ABCResponse response, AuthenticateRequestContext context)
        {
            if (!response.ExceptionOccurred)
            {
                ShoreTrace.TraceLn("Got ABC token on non Cloudlink auth");
                // The JSON text is encoded as UTF-8 bytes, then as Base64. TrySetResult returns
                // false, rather than throwing, if the task is already complete.
                m_task.TrySetResult(Convert.ToBase64String(Encoding.UTF8.GetBytes(((dynamic)response.JsonObj).ToString())));
            }
            else
            {
                // Failure is not raised as an exception, so awaiting callers must check for null.
                ShoreTrace.TraceLn("Fail to get ABC token on non Cloudlink auth");
                // if failed then set Result to null
                m_task.TrySetResult(null);
            }
        }

    }
}
