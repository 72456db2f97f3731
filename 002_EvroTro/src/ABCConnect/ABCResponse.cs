/*
 * Bundles the outcome of one request: the parsed JSON reply and any WebException raised while
 * getting it. ExceptionOccurred is true exactly when an exception was stored.
 */
using Jayrock.Json;
using System.Net;

namespace EvroTro.ABCConnect
{
    public partial class ABCResponse
    {
        JsonObject m_jObject;
        WebException m_exception;

        public ABCResponse(JsonObject jo, WebException exception)
        {
            m_jObject = jo;
            m_exception = exception;
        }

        public JsonObject JsonObj
        {
            get { return m_jObject; }
        }

        public WebException Exception
        {
            get { return m_exception; }
        }

        public bool ExceptionOccurred
        {
            get { return m_exception != null; }
        }
    }
}
