using System;

using EvroTro.CAS.Api;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event arguments for accepting an offered video connection.
	/// </summary>
	///-------------------------------------------------------------------------
	public class AcceptVideoEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="sGuid">The guid of the desired call.</param>
		/// <param name="sExtension">The extension for which to perform the 
		/// operation.</param>
		/// <param name="sVideoSDP">The SDP offer for a video connection.</param>
		///---------------------------------------------------------------------
		public AcceptVideoEventArgs( string  sGuid, string sExtension, string sVideoSDP )
		{
			m_sGuid		= sGuid;
			m_sExtension= sExtension;
			m_packet	= new VideoSDPPacket( sVideoSDP );
		}
		/// <summary>
		/// Gets the GUID of the video session
		/// </summary>
		public string  Guid
		{
			get { return m_sGuid; }
		}
		/// <summary>
		/// Gets the extension associated with the video session
		/// </summary>
		public string  Extension
		{
			get { return m_sExtension; }
		}
		/// <summary>
		/// Gets the video SDP packet
		/// </summary>
		public VideoSDPPacket Packet
		{
			get { return m_packet; }
		}

		private VideoSDPPacket	m_packet;
		private string			m_sGuid			= "";
		private string			m_sExtension	= "";
	}
}
