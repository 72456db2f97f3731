/*
 * Holds the details of one TLS certificate validation problem: the host, the presented
 * certificate, its chain and the SslPolicyErrors flags. All four are set once by the constructor
 * and exposed read-only.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace EvroTro.CAS.Connection
{
    public class CertificateIssue
    {
        private String m_sHost;
        private X509Certificate m_oCert;
        private X509Chain m_oChain;
        private SslPolicyErrors m_eErrors;

        /// <summary>
        /// Internal, so only code in this assembly can create an issue record; the values are
        /// stored as given, with no checks.
        /// </summary>
        internal CertificateIssue(String sHost, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            m_sHost = sHost;
            m_oCert = certificate;
            m_oChain = chain;
            m_eErrors = sslPolicyErrors;
        }

        public String Host {get {return m_sHost;}}
        public X509Certificate Certificate { get { return m_oCert; } }
        public X509Chain Chain { get { return m_oChain; } }
        public SslPolicyErrors SslPolicyErrors { get { return m_eErrors; } }
    }
}
