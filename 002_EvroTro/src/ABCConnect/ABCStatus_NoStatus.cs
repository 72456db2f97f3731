/*
 * An ABCStatus with nothing to report: every body accessor and every literal returns null, and the
 * native code is 0.
 */
using System.Collections.Generic;
using System.Net;
using Jayrock.Json;
using System.Xml;
using EvroTro.ABCConnect.Utils;


namespace EvroTro.ABCConnect
{
    public class ABCStatus_NoStatus : ABCStatus
    {
        // No status codes and no payload (hopefully there's an exception, though)
        public override Dictionary<string, string> CopyOfResponseBody
        {
            get { return null; }
        }

        public override byte[] CopyOfResponseBodyBinary
        {
            get { return null; }
        }

        public override JsonObject CopyOfResponseBodyJson
        {
            get { return null; }
        }

        public override XmlDocument CopyOfResponseBodyXml
        {
            get { return null; }
        }

        public override HttpStatusCode StatusCodeHttp
        {
            // Continue (100) is an informational code, neither success nor error, so a caller
            // testing for 200 or for a 4xx/5xx status matches neither here.
            get { return HttpStatusCode.Continue;  }
        }

        public override int StatusCodeNative
        {
            get { return 0; }
        }

        public override string StatusLiteral
        {
            get { return null; }
        }

        public override string StatusLiteralHttp
        {
            get { return null; }
        }

        public override string StatusLiteralNative
        {
            get { return null; }
        }
    }
}
