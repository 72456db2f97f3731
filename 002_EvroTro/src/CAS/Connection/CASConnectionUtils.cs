/*
 * Static helpers for the HTTP side of a CAS connection. They build the login JSON body, compose
 * service URLs with session, timeout and extra query parameters, and create GET or POST
 * WebRequests for those URLs. They also parse the login reply into session data, join request
 * strings into one JSON batch array, and check replies for errors. The request creators validate
 * their parameters and then take the address from FormatURL, so every request URL gets the same
 * query layout. MakeResponseArray runs CheckForResponseError on each element of a batch reply and
 * wraps each element in a CASResponse, so callers get responses and error positions in reply
 * order.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using EvroTro.Tracing.CASIntfCSharp;
using Jayrock.Json;
using EvroTro.CAS.Api;

namespace EvroTro.CAS.Connection
{
    public static class CASConnectionUtils
    {
        /// <summary>
        /// Writes a flat JSON object with four members in the order shown; client-type is written
        /// as the enum's integer value rather than its name, while the other three members are JSON
        /// strings.
        /// </summary>
        public static string GetCASLoginJSON(string sTicket, string sAppID, CASClientType eType, string sAccessLevel)
        {
            JsonTextWriter jsonLogin = new JsonTextWriter();
            jsonLogin.WriteStartObject();
            jsonLogin.WriteMember("ticket");
            jsonLogin.WriteString(sTicket);
            jsonLogin.WriteMember("app-id");
            jsonLogin.WriteString(sAppID);
            jsonLogin.WriteMember("client-type");
            jsonLogin.WriteNumber((int)eType);
            jsonLogin.WriteMember("access-level");
            jsonLogin.WriteString(sAccessLevel);
            jsonLogin.WriteEndObject();

            return jsonLogin.ToString();
        }

        #region URL
        /// <summary>
        /// Same as the five-argument overload with no extra query parameters; the POST request
        /// creator uses this form.
        /// </summary>
        public static string FormatURL(CASConnectionParams casParams, CASRequestType eRequestType, int nTimeoutSecs, bool bHttps)
        {
            return FormatURL(casParams, eRequestType, nTimeoutSecs, bHttps, null);
        }

        /// <summary>
        /// Builds ServiceUri + "/" + the request type's enum name, then a query of SessionId (when
        /// a session is set), timeout (when non-zero) and each dictionary pair, joined by '&amp;'
        /// in that order. Example: session "abc", timeout 30 and {"x":"1"} give the query
        /// "SessionId=abc&amp;timeout=30&amp;x=1"; with no session, a zero timeout and no
        /// dictionary the URL has no query at all. Keys and values are appended as given, without
        /// escaping. Null params or an empty Server raise ArgumentException.
        /// </summary>
        public static string FormatURL(CASConnectionParams casParams, CASRequestType eRequestType, int nTimeoutSecs, bool bHttps, Dictionary<string, string> dictQueryParams)
        {
            if (casParams == null)
            {
                throw new ArgumentException("casParams: null");
            }

            if (string.IsNullOrEmpty(casParams.Server))
            {
                throw new ArgumentException("casParams.Server: " + casParams.Server);
            }

            UriBuilder builder = null;
            builder = new UriBuilder(casParams.ServiceUri + "/" + eRequestType);
            StringBuilder sbParam = new StringBuilder();

            if (!string.IsNullOrEmpty(casParams.CASSessionID))
            {
                sbParam.Append("SessionId=");
                sbParam.Append(casParams.CASSessionID);
            }

            // A zero timeout means no timeout parameter is sent.
            if (nTimeoutSecs != 0)
            {
                // The separator is added only after an earlier parameter, so the query never
                // starts with '&'; the same check guards each dictionary pair below.
                if (sbParam.Length > 0)
                {
                    sbParam.Append("&");
                }

                sbParam.Append("timeout=");
                sbParam.Append(nTimeoutSecs);
            }

            if (dictQueryParams != null)
            {
                foreach (string key in dictQueryParams.Keys)
                {
                    if (sbParam.Length > 0)
                    {
                        sbParam.Append("&");
                    }

                    sbParam.Append(key);
                    sbParam.Append("=");
                    sbParam.Append(dictQueryParams[key]);
                }
            }

            // UriBuilder adds the leading '?' itself; leaving Query unset keeps the URL without
            // one.
            if (sbParam.Length > 0)
            {
                builder.Query = sbParam.ToString();
            }

            return builder.Uri.ToString();
        }

        /// <summary>
        /// Creates, but does not send, a GET request for the FormatURL address; the checks are
        /// repeated here so bad parameters fail before WebRequest.Create is called.
        /// </summary>
        public static WebRequest CreateWebGetRequest(CASConnectionParams casParams, CASRequestType eRequestType,  
            int nTimeout, bool bHttps, Dictionary<string, string> dictQueryParams)
        {
            if (casParams == null)
            {
                throw new ArgumentException("casParams: null");
            }

            if (string.IsNullOrEmpty(casParams.Server) == true)
            {
                throw new ArgumentException("casParams.Server: " + casParams.Server);
            }

            WebRequest wr = WebRequest.Create(FormatURL(casParams, eRequestType, nTimeout, bHttps, dictQueryParams));
            wr.Method = "GET";
            // A null Proxy makes the request go directly to the server instead of through the
            // system proxy settings.
            wr.Proxy = null;
            return wr;
        }

        /// <summary>
        /// POST counterpart for use inside the assembly; the body is written by the caller, so only
        /// the URL (without extra query parameters), method and proxy are set here.
        /// </summary>
        internal static WebRequest CreateWebPostRequest(CASConnectionParams casParams, CASRequestType eRequestType, 
            int nTimeoutSecs, bool bHttps)
        {
            if (casParams == null)
            {
                throw new ArgumentException("casParams: null");
            }

            if (string.IsNullOrEmpty(casParams.Server) == true)
            {
                throw new ArgumentException("casParams.Server: " + casParams.Server);
            }

            // create the web request
            WebRequest wr = WebRequest.Create(FormatURL(casParams, eRequestType, nTimeoutSecs, bHttps));
            wr.Method = "POST";
            wr.Proxy = null;

            return wr;
        }

        #endregion URL

        #region Login
        /// <summary>
        /// Turns a login reply into session data or throws CASLoginException. The numeric "error"
        /// member is cast to CASLoginResult, and only Success yields data built from the raw reply,
        /// SessionId and home-cas. A reply that does not parse to an object leaves the result at
        /// InvalidResponse, so it also throws; exceptions raised by ParseJsonObject itself are not
        /// caught here.
        /// </summary>
        public static CASLoginResponseData ParseLoginResponse(string sResponse)
        {
            // get the session ID
            CASLoginResponseData data = null;
            CASLoginResult result = CASLoginResult.InvalidResponse;

            JsonObject jo = JsonUtilities.ParseJsonObject(sResponse);
            if (jo != null)
            {
                result = (CASLoginResult)jo.JInt("error");
                if (result == CASLoginResult.Success)
                {
                    data = new CASLoginResponseData(sResponse, jo.JString("SessionId"), jo.JString("home-cas"));
                }
            }

            if (result != CASLoginResult.Success)
            {
                throw new CASLoginException(result, sResponse);
            }

            if (data == null)
            {
                throw new CASLoginException(result, sResponse);
            }

            return data;
        }

        #endregion Login

        #region Batching
        /// <summary>
        /// Concatenates already-serialized requests into JSON array text: for example, the inputs
        /// "{a}" and "{b}" become "[{a},{b}]", and a null or empty sequence gives "[]". The
        /// elements are not checked.
        /// </summary>
        public static string MakeBatchRequestString(IEnumerable<String> requests)
        {
            bool bFirst = true;
            StringBuilder sb = new StringBuilder();
            sb.Append("[");

            if (requests != null)
            {
                foreach (string sRequest in requests)
                {
                    if (bFirst)
                    {
                        bFirst = false;
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    sb.Append(sRequest);
                }
            }

            sb.Append("]");
            return sb.ToString();
        }
        #endregion Batching

        #region Response Helpers
        /// <summary>
        /// Returns true when a single reply object signals failure, tracing each failure it finds;
        /// a null object returns false. For topic "system", a system.config.response.bad member is
        /// an error. When a system.config.response object exists, the top-level "error" must be 0
        /// and every entry in its results array must have error 0; a missing results array also
        /// counts as an error. For any other topic, only a negative "response" value is an error.
        /// </summary>
        public static bool CheckForResponseError(JsonObject jo)
        {
            bool bError = false;

            if (jo != null)
            {
                string sTopic = jo.JString("topic");
                string sMessage = jo.JString("message");

                if (sTopic == "system")
                {
                    if (jo.Contains("system.config.response.bad"))
                    {
                        bError = true;
                        ShoreTrace.TraceLn("Error: Bad formated DataAPI response:" + jo.ToString());
                    }

                    JsonObject joResponse = jo.JObject("system.config.response");
                    if (joResponse != null)
                    {

                        if (jo.JInt("error") != 0)
                        {
                            bError = true;
                            ShoreTrace.TraceLn("Error in DataAPI response:" + jo.ToString());
                        }
                        else
                        {

                            JsonArray ja = joResponse.JArray("results");
                            if (ja != null)
                            {
                                foreach (JsonObject joResult in ja)
                                {
                                    if (joResult.JInt("error") != 0)
                                    {
                                        bError = true;
                                        ShoreTrace.TraceLn("Error in DataAPI response:" + joResult.ToString());
                                    }
                                }
                            }
                            else
                            {
                                bError = true;
                                ShoreTrace.TraceLn("Error in DataAPI response:" + jo.ToString());
                            }
                        }
                    }
                }
                else
                {
                    int resp = jo.JInt("response");
                    if (resp < 0)
                    {
                        bError = true;
                        ShoreTrace.TraceLn("Error in CAS command response:" + jo.ToString());
                    }
                }
            }
            return bError;
        }

        /// <summary>
        /// For text input, text that makes the parser throw JsonException counts as an error, while
        /// text that parses to no object counts as no error.
        /// </summary>
        public static bool CheckForResponseError(string jStr)
        {
            bool bError = false;

            try
            {
                JsonObject jo = JsonUtilities.ParseJsonObject(jStr);
                if (jo != null)
                {
                    bError = CheckForResponseError(jo);
                }
            }
            catch (JsonException)
            {
                ShoreTrace.TraceLn("Error in CAS command response:" + jStr);
                bError = true;
            }

            return bError;
        }

        /// <summary>
        /// Parses a batch reply array and returns one CASResponse per element in array order, all
        /// carrying the same HTTP and web exception status. errorCmdIndex receives the positions of
        /// elements that are not objects or that fail CheckForResponseError. Example: [{ok},
        /// {"response":-1}, 5] gives three responses and indices [1, 2]. Empty text, or text that
        /// is not an array, gives an empty array and an empty index list.
        /// </summary>
        public static ICASResponse[] MakeResponseArray(HttpStatusCode code, WebExceptionStatus eWebExceptionStatus, string jsonStr, out List<int> errorCmdIndex)
        {
            List<ICASResponse> casResponseList = new List<ICASResponse>();
            errorCmdIndex = new List<int>();

            if (!string.IsNullOrEmpty(jsonStr))
            {
                JsonArray ja = JsonUtilities.ParseJsonArray(jsonStr);
                if (ja != null)
                {
                    int index = 0;
                    foreach (var jaitem in ja)
                    {
                        if (jaitem is JsonObject)
                        {
                            var jo = (JsonObject)jaitem;
                            if (CheckForResponseError(jo) == true)
                            {
                                errorCmdIndex.Add(index);
                            }
                        }
                        else
                        {
                            ShoreTrace.TraceLn("Error in CAS command response:" + jaitem.ToString());
                            errorCmdIndex.Add(index);                            
                        }
                        // The index advances for every element, object or not, so the indices
                        // match positions both in the reply and in the returned array.
                        index++;

                        CASResponse casResponse = new CASResponse(code, eWebExceptionStatus, jaitem.ToString());
                        casResponseList.Add(casResponse);
                    }
                }
            }

            return casResponseList.ToArray();
        }
        #endregion Response Helpers
    }
}
