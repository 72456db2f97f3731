using System;
using Jayrock.Json;

namespace EvroTro.ABCConnect.Utils
{
    public class BootstrapSvcURL
    {
        /// <summary>
        /// This is the result.
        /// </summary>
        public Uri Uri { get; set; }

        /// <summary>
        /// This is the result if Uri is relative.
        /// </summary>
        public string LogonServer { get; set;}

        /// <summary>
        /// Schema (http:// or https://)
        /// </summary>
        public string Schema { get { return (null != Uri && true == Uri.IsAbsoluteUri ? Uri.Scheme : null == Uri ? null : ""); }  }

        /// <summary>
        /// The path will be prepended to the host, if the URI is relative (absolute URIs return empty string).
        /// </summary>
        public string Path { get { return (null != Uri && true == Uri.IsAbsoluteUri ? "" : null == Uri ? null : Uri.LocalPath); } }

        /// <summary>
        /// The host will be prepended to the path only if the uri is relative (absolute URIs return <new-HOST> or <null>
        /// </summary>
        public string Host { get { return (null != Uri && true == Uri.IsAbsoluteUri ? Uri.Host : null == Uri ? null : LogonServer); } }

        /// <summary>
        /// The connection string.
        /// </summary>
        public string Connection { get { return (null != Uri && true == Uri.IsAbsoluteUri ? Uri.AbsoluteUri : null == Uri ? null : (LogonServer + Uri.OriginalString)); } }
    }
}
