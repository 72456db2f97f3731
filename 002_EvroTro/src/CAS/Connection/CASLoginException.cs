namespace EvroTro.CAS.Connection
{
    using System;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    public class CASLoginException : Exception
    {
        /// <summary>
        /// Contructs the exception message based on result codes.
        /// </summary>
        /// <param name="eResult">login result</param>
        /// <param name="eStatusCode">http status code</param>
        /// <param name="eWebExceptionStatus">web exception status code</param>
        /// <param name="sResponse">Web Exception Response</param>
        public CASLoginException(CASLoginResult eResult, System.Net.HttpStatusCode eStatusCode, System.Net.WebExceptionStatus eWebExceptionStatus, string sResponse)
        {
            m_eResult = eResult;
            m_eStatusCode = eStatusCode;
            m_sResponse = sResponse;
            m_eWebExceptionStatus = eWebExceptionStatus;
        }

        /// <summary>
        /// Contructs the exception message based on result codes.
        /// </summary>
        /// <param name="eResult">login result</param>
        /// <param name="eStatusCode">http status code</param>
        /// <param name="sResponse">Web Exception Response</param>
        public CASLoginException(CASLoginResult eResult, System.Net.HttpStatusCode eStatusCode, string sResponse)
            : this(eResult, eStatusCode, WebExceptionStatus.Success, sResponse)
        {
        }


        /// <summary>
        /// Contructs the exception message based on result codes.
        /// </summary>
        /// <param name="eResult">login result</param>
        public CASLoginException(CASLoginResult eResult)
            : this(eResult, System.Net.HttpStatusCode.OK, WebExceptionStatus.Success, string.Empty)
        {
        }

        /// <summary>
        /// Contructs the exception message based on result codes.
        /// </summary>
        /// <param name="eResult">login result</param>
        /// <param name="eStatusCode">http status code</param>
        public CASLoginException(CASLoginResult eResult, System.Net.HttpStatusCode eStatusCode)
            : this(eResult, eStatusCode, WebExceptionStatus.Success, string.Empty)
        {
        }

        /// <summary>
        /// Contructs the exception message based on result codes.
        /// </summary>
        /// <param name="eResult">login result</param>
        /// <param name="eStatusCode">http status code</param>
        /// <param name="eWebExceptionStatus">web exception status code</param>
        public CASLoginException(CASLoginResult eResult, HttpStatusCode eStatusCode, WebExceptionStatus eWebExceptionStatus)
            : this(eResult, eStatusCode, eWebExceptionStatus, string.Empty)
        {
        }


        /// <summary>
        /// Contructs the exception message based on result codes.
        /// </summary>
        /// <param name="eResult">login result</param>
        /// <param name="sResponse">Web Exception Response</param>
        public CASLoginException(CASLoginResult eResult, string sResponse)
            : this(eResult, HttpStatusCode.OK, WebExceptionStatus.Success, sResponse)
        {
        }
        protected CASLoginException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.m_eResult = (CASLoginResult)info.GetUInt32("m_eResult");
            this.m_eStatusCode = (System.Net.HttpStatusCode)info.GetInt32("m_eStatusCode");
            this.m_sResponse = info.GetString("m_sResponse");
            this.m_eWebExceptionStatus = (WebExceptionStatus)info.GetInt32("m_eWebExceptionStatus");
        }

        [SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_eResult", this.m_eResult);
            info.AddValue("m_eStatusCode", this.m_eStatusCode);
            info.AddValue("m_sResponse", this.m_sResponse);
            info.AddValue("m_eWebExceptionStatus", this.m_eWebExceptionStatus);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// get the login result associated with the exception
        /// </summary>
        public CASLoginResult CASLoginResult
        {
            get
            {
                return m_eResult;
            }
        }

        /// <summary>
        /// get the HTTP status code associated with the login failure exception
        /// </summary>
        public System.Net.HttpStatusCode HttpStatusCode
        {
            get
            {
                return m_eStatusCode;
            }
        }

        /// <summary>
        /// get the http response associated with the login failure exception
        /// </summary>
        public string ResponseData
        {
            get
            {
                return m_sResponse;
            }
        }

        /// <summary>
        /// get the web exception status
        /// </summary>
        public WebExceptionStatus WebExceptionStatus
        {
            get
            {
                return m_eWebExceptionStatus;
            }
        }


        public override string Message
        {
            get
            {
                string msg = "";

                switch (m_eResult)
                {
                    case CASLoginResult.CAS_LOGIN_SUCCESS:
                        msg = "CAS login successfuly completed";
                        break;
                    default:
                        msg = "Unable to logon to CAS: " + m_eResult.ToString();
                        break;
                }
                return msg;
            }
        }	

        private CASLoginResult m_eResult;
        private System.Net.HttpStatusCode m_eStatusCode;
        private string m_sResponse;
        private System.Net.WebExceptionStatus m_eWebExceptionStatus;
    }
}
