/*
 * Abstract outcome of a request: HTTP and native status, each as code and literal, an overall
 * literal, and the response body as a string dictionary, raw bytes, a Jayrock JsonObject or an
 * XmlDocument, all supplied by subclasses.
 */
using System.Collections.Generic;
using System.Net;
using Jayrock.Json.Conversion;
using Jayrock.Json;
using System.Xml;
using EvroTro.ABCConnect.Utils;

namespace EvroTro.ABCConnect
{
    public abstract class ABCStatus
    {
        public abstract HttpStatusCode StatusCodeHttp { get; }
        public abstract string StatusLiteralHttp { get; }
        public abstract int StatusCodeNative { get; }
        public abstract string StatusLiteralNative { get; }

        public abstract string StatusLiteral { get; }

        public abstract Dictionary<string, string> CopyOfResponseBody { get; }
        public abstract byte[] CopyOfResponseBodyBinary { get; }
        public abstract JsonObject CopyOfResponseBodyJson { get; }
        public abstract XmlDocument CopyOfResponseBodyXml { get; }
    }
}
