/*
 * Decides whether to accept a server's TLS certificate for an HttpWebRequest, combining the .NET
 * policy result, certificate hashes accepted earlier in this process, and registry state from
 * CASRegistryData. An error-free certificate is accepted and its host is recorded as having worked
 * over https. A certificate matching the hash accepted before for the same host is accepted again.
 * Otherwise the caller's CertificateIssueHandler is asked, but only when validation is deemed
 * needed, and an accepted hash is remembered. The accepted hashes live in one static dictionary,
 * which also serves as their lock.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using EvroTro.ABCConnect.Utils;
using EvroTro.Tracing;
using System.Net;
using System.Collections.Generic;

namespace EvroTro.CAS.Connection
{
    public static class X509CertUtils
    {
        public static void ForgetAllowedCertificates()
        {
            lock (ms_dictAllowedCertHashesByServerConnectedTo)
            {
                ms_dictAllowedCertHashesByServerConnectedTo.Clear();
            }
        }

        public static bool HasAllowedCertificate(string sServer)
        {
            bool bHasServer = false;
            lock (ms_dictAllowedCertHashesByServerConnectedTo)
            {
                // Keys are stored lowercased, so the lookup lowercases too.
                bHasServer = ms_dictAllowedCertHashesByServerConnectedTo.ContainsKey(sServer.ToLowerInvariant());
            }
            return bHasServer;
        }

        public static bool DoRemoteCertificateValidation(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors,
            CASTransportProtocol eCASTransportProtocol,
            bool bHttpForbiddenByServer,
            CertificateIssueHandler delCertificateIssueHandler)
        {
            string sHostName = null;
            string sRequestHost = null;
            HttpWebRequest webRequest = sender as HttpWebRequest;
            if (null != webRequest)
            {
                // Host is the request's Host header value and can differ from RequestUri.Host; the
                // former keys the accepted-hash cache, the latter the registry record.
                sHostName = webRequest.Host;
                sRequestHost = webRequest.RequestUri.Host;
            }

            // If the connection is valid then return true.
            if ((sslPolicyErrors == SslPolicyErrors.None) && (!String.IsNullOrWhiteSpace(sRequestHost)))
            {
                //Add this host to the list of successful https connections made previously
                CASRegistryData.SetHttpsWorked(sRequestHost);
                return true;
            }

            // if this cert is known and accepted, then just return true
            if (null != certificate && !string.IsNullOrWhiteSpace(sHostName))
            {
                lock (ms_dictAllowedCertHashesByServerConnectedTo)
                {
                    string sHashString = null;
                    // Requires the hash to equal the one accepted for this host; a changed
                    // certificate on the same host fails here and falls through to the checks
                    // below.
                    if (ms_dictAllowedCertHashesByServerConnectedTo.TryGetValue(sHostName.ToLowerInvariant(), out sHashString) &&
                        sHashString.Equals(certificate.GetCertHashString()))
                    {
                        ShoreTrace.TraceLn("[SecurityAlert] previous accepted cert hash for: " + sHostName + ": " + sHashString);
                        return true;
                    }
                }
            }

            CertificateIssue certIssue = new CertificateIssue(sHostName, certificate, chain, sslPolicyErrors);

            // by default we indicate that the certificate validity check fails (it will be overridden in some cases).
            if (!String.IsNullOrEmpty(CASRegistryData.UCBServer))
            {
                ShoreTrace.TraceLn(String.Format("[SecurityAlert] certificate is from: {0} HttpForbidden={1} HttpsWorkedBefore={2} policyerror={3} UCBServer={4}",
                    sHostName, bHttpForbiddenByServer, CASRegistryData.HasHttpsWorkedPrevisouly(sRequestHost), sslPolicyErrors, CASRegistryData.UCBServer));
            }
            else
            {
                ShoreTrace.TraceLn(String.Format("[SecurityAlert] certificate is from: {0} HttpForbidden={1} HttpsWorkedBefore={2} policyerror={3}",
                        sHostName, bHttpForbiddenByServer, CASRegistryData.HasHttpsWorkedPrevisouly(sRequestHost), sslPolicyErrors));
            }
            // A prompt is possible only when the transport is not plain http, the server forbids
            // http, https has worked for this host before, or the host equals the configured UCB
            // server (case-sensitive). For example, over the http transport with http allowed and
            // no earlier https success, the method returns false without asking.
            bool bCASValidationNeeded = eCASTransportProtocol != CASTransportProtocol.CAS_TRANSPORT_http ||
                                        bHttpForbiddenByServer ||
                                        CASRegistryData.HasHttpsWorkedPrevisouly(sRequestHost) ||
                                        sHostName == CASRegistryData.UCBServer;
            if (bCASValidationNeeded)
            {
                bool bAccept = false;

                // With no handler, bAccept stays false and the certificate is rejected.
                if (null != delCertificateIssueHandler)
                {
                    ShoreTrace.TraceLn("[SecurityAlert] Displaying security alert dialog for: " + sHostName);
                    // The flag is true only while the handler runs.
                    HttpUtils.WaitingForCertificateValidation = true;
                    bAccept = delCertificateIssueHandler(certIssue);
                    // Only an accepted certificate is cached, keyed by the lowercased host, so a
                    // later handshake with the same hash skips the prompt; a rejection leaves no
                    // record.
                    if (bAccept && null != certIssue.Certificate)
                    {
                        lock (ms_dictAllowedCertHashesByServerConnectedTo)
                        {
                            ms_dictAllowedCertHashesByServerConnectedTo[certIssue.Host.ToLowerInvariant()] =
                                certIssue.Certificate.GetCertHashString();
                        }
                    }
                    HttpUtils.WaitingForCertificateValidation = false;
                }

                return bAccept;
            }

            return false;
        }


        /// <summary>
        /// Lasts for the process lifetime; nothing here saves it, and ForgetAllowedCertificates
        /// empties it.
        /// </summary>
        private static Dictionary<string, string> ms_dictAllowedCertHashesByServerConnectedTo = new Dictionary<string, string>();
    }

    /// <summary>
    /// Pairs a WebRequest with a flag recording whether waiting for certificate validation timed
    /// out; both are only stored here, and SetWebRequest lets derived classes swap in a new
    /// request.
    /// </summary>
    class CASClientRequestContext
    {
        private WebRequest m_oWebRequest;
        internal CASClientRequestContext(WebRequest request)
        {
            m_oWebRequest = request;
        }

        internal WebRequest WebRequest { get { return m_oWebRequest; } }

        protected void SetWebRequest (WebRequest request)
        {
            m_oWebRequest = request;
        }

        private bool m_bTimedOutWaitingForCertificateValidation;
        internal bool TimedOutWaitingForCertificateValidation
        {
            get { return m_bTimedOutWaitingForCertificateValidation; }
            set { m_bTimedOutWaitingForCertificateValidation = value; }
        }


    }

}
