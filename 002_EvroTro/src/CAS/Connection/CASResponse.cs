/*
 * Holds the outcome of one CAS request: the HTTP status, the WebExceptionStatus, the
 * CASRequestStatus and, when a JSON reply is given, its topic, message, timestamp, sequence and
 * request IDs and response value. A JSON object reply fills these fields directly, while a JSON
 * array reply becomes child responses in MultipleResponses. Success combines all four status
 * checks, so a response is successful only when the transport, the request, the HTTP code and the
 * CAS response value all agree.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Jayrock.Json;
using EvroTro.CAS.Api;

namespace EvroTro.CAS.Connection
{
    [Serializable]
    class CASResponse : ICASResponse
    {
	    private string m_topic = "";
	    private string m_message = "";
        private long m_timeStamp;
        private int m_sequenceID;
        private int m_requestID;
	    /// <summary>
	    /// -1 means no response value; Success stays false until a constructor or a "response"
	    /// member sets this to 0 or more.
	    /// </summary>
	    private int m_response = -1;
        /// <summary>
        /// Constructors that take no HTTP code keep ServiceUnavailable, so those responses are
        /// never successful.
        /// </summary>
        private HttpStatusCode m_code = HttpStatusCode.ServiceUnavailable;
        private string m_jsonStr = "";
        public WebExceptionStatus m_webExceptionStatus = System.Net.WebExceptionStatus.Success;
        public CASRequestStatus m_casRequestStatus = CASRequestStatus.Success ;
        private ICASResponse[] m_multipleResponses = null;

        public CASResponse(HttpStatusCode code, String jsonStr)
            : this(code, WebExceptionStatus.Success, -1, jsonStr)
        {}

        /// <summary>
        /// Used for the child entries of an array reply; the caller fills in the remaining fields.
        /// </summary>
        public CASResponse(HttpStatusCode code)
        {
            m_code = code;
        }

        /// <summary>
        /// Request-level failure: the web status becomes UnknownError and the HTTP code stays
        /// ServiceUnavailable.
        /// </summary>
        public CASResponse(CASRequestStatus eCAStatus)
        {
            m_casRequestStatus = eCAStatus;
            m_webExceptionStatus = System.Net.WebExceptionStatus.UnknownError;
        }

        /// <summary>
        /// The request was sent but the transport failed with eStatus.
        /// </summary>
        public CASResponse(WebExceptionStatus eStatus)
        {
            m_casRequestStatus = CASRequestStatus.RequestSent;
            m_webExceptionStatus = eStatus;
        }

        public CASResponse(HttpStatusCode code, WebExceptionStatus eStatus)
        {
            m_code = code;
            m_webExceptionStatus = eStatus;
        }

        public CASResponse(HttpStatusCode code, int response)
        {
            m_code = code;
            m_response = response;
        }

        public CASResponse(HttpStatusCode code, int nResponse, String jsonStr)
            : this(code, WebExceptionStatus.Success, nResponse, jsonStr)
        {}

        /// <summary>
        /// Unlike the (code, jsonStr) overload, which starts from -1, this one starts the response
        /// at 0, so an object reply without a "response" member can still be successful.
        /// </summary>
        public CASResponse(HttpStatusCode code, WebExceptionStatus eWebExceptionStatus, String jsonStr)
            : this(code, eWebExceptionStatus, 0, jsonStr)
        {}

        public CASResponse(HttpStatusCode code, WebExceptionStatus eWebExceptionStatus, int nResponse, String jsonStr)
        {
            m_code = code;
            m_webExceptionStatus = eWebExceptionStatus;
            m_response = nResponse;

            if (!string.IsNullOrEmpty(jsonStr))
            {
                m_jsonStr = jsonStr;
                // ParseObject may return an object or an array; for any other result only the raw
                // text is stored.
                object oResponse = JsonUtilities.ParseObject(m_jsonStr);
                JsonObject jo = oResponse as JsonObject;
                if (jo != null)
                {
                    m_topic = jo.JString("topic");
                    m_message = jo.JString("message");
                    m_timeStamp = jo.JLong("timestamp");
                    m_sequenceID = jo.JInt("sequence-id");
                    m_requestID = jo.JInt("request-id");

                    if (jo.Contains("response"))
                    {
                        m_response = jo.JInt("response");
                    }
                }
                else
                {
                    // Each object element becomes a child with the parent's HTTP code, and
                    // non-object elements are skipped. If no element is an object,
                    // MultipleResponses stays null and the response value passed in is kept.
                    List<ICASResponse> casResponseList = new List<ICASResponse>();

                    JsonArray ja = oResponse as JsonArray;
                    if (ja != null)
                    {
                        foreach (object joara in ja.ToArray())
                        {
                            JsonObject joitem = joara as JsonObject;
                            if (joitem != null)
                            {
                                CASResponse casResponse = new CASResponse(m_code);
                                casResponse.m_topic = joitem.JString("topic");
                                casResponse.m_message = joitem.JString("message");
                                casResponse.m_timeStamp = joitem.JLong("timestamp");
                                casResponse.m_sequenceID = joitem.JInt("sequence-id");
                                casResponse.m_requestID = joitem.JInt("request-id");
                                casResponse.m_jsonStr = joitem.ToString();

                                if (joitem.Contains("response"))
                                {
                                    casResponse.m_response = joitem.JInt("response");
                                }

                                casResponseList.Add(casResponse);
                            }
                        }

                        if (casResponseList.Count > 0)
                        {
                            m_multipleResponses = casResponseList.ToArray();
                            // The parent reports 0 whatever the children hold: children with -1
                            // and 5 still give a parent Response of 0, so callers must inspect
                            // MultipleResponses for per-item results.
                            m_response = 0;
                        }
                    }
                }
            }
        }

        #region ICASResponse Members

        public string Topic
        {
            get { return m_topic; }
        }

        public string Message
        {
            get { return m_message; }
        }

        public long TimeStamp
        {
            get { return m_timeStamp; }
        }

        public int SequenceID
        {
            get { return m_sequenceID; }
        } 
        
        public HttpStatusCode StatusCode
        {
            get { return m_code; }
        }

        public int RequestID
        {
            get { return m_requestID; }
        }

        public int Response
        {
            get { return m_response; }
        }

        public ICASResponse[] MultipleResponses
        {
            get { return m_multipleResponses; }
        }

        public WebExceptionStatus WebExceptionStatus
        {
            get { return m_webExceptionStatus; }
        }

        public CASRequestStatus CASRequestStatus
        {
            get { return m_casRequestStatus; }
        }

        /// <summary>
        /// Example: code OK, both statuses Success and response 0 gives true; the same with
        /// response -1 or with code 404 gives false.
        /// </summary>
        public bool Success
        {
            get { return ( m_webExceptionStatus == WebExceptionStatus.Success )
                            && ( m_casRequestStatus == CASRequestStatus.Success )
                            && ( m_code == HttpStatusCode.OK )                            
                            && ( this.m_response >= 0  ); }
        }

        public string JsonStr
        {
            get { return m_jsonStr;}
        }

        #endregion
    }
}
