using System;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event arguments for notifying a client that the specified conf or
	/// transfer operation has been completed.
	/// </summary>
	///-------------------------------------------------------------------------
	public class NotifyCompleteConfTransferEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="bConf">Indicates whether the conference or transfer
		/// has completed.</param>
		/// <param name="strCallGuidOriginal">The GUID of the original call on
		/// which the merge/transfer was performed.</param>
		/// <param name="strCallGuidConsult">The GUID of the consult call on
		/// which the merge/transfer was performed.</param>
		/// <param name="strExtension">The extension being conferenced.</param>
		///---------------------------------------------------------------------
		public NotifyCompleteConfTransferEventArgs( Boolean bConf, string strCallGuidOriginal,
			string strCallGuidConsult, string strExtension )
		{
			m_bConf = bConf;
			m_strCallGuidOriginal = strCallGuidOriginal;
			m_strCallGuidConsult = strCallGuidConsult;
			m_strExtension = strExtension;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Indicates whether the conference or transfer has completed.
		/// </summary>
		///---------------------------------------------------------------------
		public Boolean Conf
		{
			get { return m_bConf; }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the extension listed in the conf or transfer operation.
		/// </summary>
		///---------------------------------------------------------------------
		public String Extension
		{
			get { return m_strExtension; }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the GUID of the original call on which the merge/transfer was
		/// performed.
		/// </summary>
		///---------------------------------------------------------------------
		public string CallGuidOriginal
		{
			get { return m_strCallGuidOriginal; }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the GUID of the consult call on which the merge/transfer was
		/// performed.
		/// </summary>
		///---------------------------------------------------------------------
		public string CallGuidConsult
		{
			get { return m_strCallGuidConsult; }
		}

		private Boolean	m_bConf;
		private string	m_strCallGuidOriginal;
		private string	m_strCallGuidConsult;
		private string	m_strExtension;
	}
}
