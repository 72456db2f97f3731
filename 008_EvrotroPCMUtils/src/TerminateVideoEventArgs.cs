using System;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// The event argument definitions for the TerminateVideo message.
	/// </summary>
	///-------------------------------------------------------------------------
	public class TerminateVideoEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="sGuid">The GUID of the video session.</param>
		/// <param name="sExtension">The extension of the video session.</param>
		///---------------------------------------------------------------------
		public TerminateVideoEventArgs( String sGuid, String sExtension )
		{
			m_sGuid = sGuid;
			m_sExtension = sExtension;
		}
		/// <summary>
		/// Gets the GUID of the video session
		/// </summary>
		public String Guid
		{
			get { return m_sGuid; }
		}
		/// <summary>
		/// Gets the extension associated with the video session
		/// </summary>
		public String Extension
		{
			get { return m_sExtension; }
		}

		private String	m_sGuid			= "";
		private String	m_sExtension	= "";
	}
}
