using System;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event arguments for requesting video (e.g. an offered video call).
	/// </summary>
	///-------------------------------------------------------------------------
	public class RequestVideoEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="sGuid">The GUID of the call for which video is being
		/// requested.</param>
		/// <param name="sExtension">The extension for which video is being
		/// requested.</param>
		/// <param name="sVideoSDP">The caller's video SDP, if any</param>
		/// <param name="bIsIncomingCall">Indicates whether the request is for
		/// an incoming call.</param>
		///---------------------------------------------------------------------
		public RequestVideoEventArgs( String sGuid, String sExtension, String sVideoSDP,
			Boolean bIsIncomingCall )
		{
			m_sGuid				= sGuid;
			m_sExtension		= sExtension;
			m_sVideoSDP			= sVideoSDP;
			m_bIsIncomingCall	= bIsIncomingCall;
		}
		/// <summary>
		/// Gets the call GUID.
		/// </summary>
		public String Guid
		{
			get { return m_sGuid; }
		}
		/// <summary>
		/// Gets the extension.
		/// </summary>
		public String Extension
		{
			get { return m_sExtension; }
		}
		/// <summary>
		/// Gets the video SDP packet.
		/// </summary>
		public String SDP
		{
			get { return m_sVideoSDP; }
		}
		/// <summary>
		/// Gets whether the call is an incoming call.
		/// </summary>
		public Boolean IsIncomingCall
		{
			get { return m_bIsIncomingCall; }
		}

		private Boolean	m_bIsIncomingCall;
		private String	m_sGuid			= "";
		private String	m_sExtension	= "";
		private String	m_sVideoSDP		= "";
	}
}
