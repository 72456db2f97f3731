/*
 * Pairs bootstrap request parameters with a settable flag marking a timeout during certificate
 * validation, and exposes their HttpWebRequest as the request to send.
 */
using System.Net;
using EvroTro.ABCConnect.Utils;

namespace EvroTro.ABCConnect
{
	public class BootstrapRequestContext
	{
		private BootstrapRequestParams m_bParams;
		private bool m_bTimedOutWaitingForCertificateValidation;
 
		public BootstrapRequestContext (BootstrapRequestParams bParams)
		{
			m_bParams = bParams;
		}
 
		public BootstrapRequestParams BootParams
		{
			get { return m_bParams; }
		}
 
		public WebRequest WebRequest
		{
			// Read from the parameters on each call; throws if they were null.
			get { return m_bParams.HttpWebRequest; }
		}
 
		public bool TimedOutWaitingForCertificateValidation
		{
			get { return m_bTimedOutWaitingForCertificateValidation; }
			set { m_bTimedOutWaitingForCertificateValidation = value; }
		}
	}
}
