using System;
using EvroTro.ABCConnect.Utils;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace EvroTro.ABCConnect
{
    /// <summary>
    /// Encapsulates an ABC response.  Can implements in parent class, to handle exception.
    /// Provides contiguous/loose and native/http return codes.  Receives either JSON or XML.
    /// No concern of Async status.  Async status is resolved internally before ABCResponse is received.
    /// Exception constraints: will not expose exceptions like "XmlException", "JsonException", etc.
    /// </summary>
    public partial class ABCResponse
    {
        // Returns data only, not HTTP headers or HTTP status codes
        // At the end of GenerateResponse method, valid in HTTP responses only.
        private string HttpResponseText { set; get; }

        public Exception RequestException { set; get; }

        public ABCStatus ABCStatusFromResponse { set; get; }

        public ABCResponse(ABCStatus status)
        {
            ABCStatusFromResponse = status;
        }

        public ABCResponse(ABCStatus status, string strResponse) : this(status)
        {
            HttpResponseText = strResponse;
        }

        /// <summary>
        /// Implements in parent class request context to replace some tags inside inValidTicket.
        /// </summary>
        public virtual void InvalidateTicket() {}


    }
}
