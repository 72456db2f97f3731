/*
 * Bundles an authentication request's parameters with a settable flag that records a timeout while
 * waiting for certificate validation, and exposes the parameters' HttpWebRequest as the request.
 */
using System.Net;
using EvroTro.ABCConnect.Utils;

namespace EvroTro.ABCConnect
{
	public class AuthenticateRequestContext
	{
		private AuthenticateRequestParams m_authParams;
		private bool m_bTimedOutWaitingForCertificateValidation;
 
		public AuthenticateRequestContext (AuthenticateRequestParams authParams)
		{
			m_authParams = authParams;
		}
 
		public AuthenticateRequestParams AuthParams
		{
			get { return m_authParams; }
		}
 
		public WebRequest WebRequest
		{
			// Read from the parameters on each call; throws if they were null.
			get { return m_authParams.HttpWebRequest; }
		}
 
		public bool TimedOutWaitingForCertificateValidation
		{
			get { return m_bTimedOutWaitingForCertificateValidation; }
			set { m_bTimedOutWaitingForCertificateValidation = value; }
		}
	}
}
