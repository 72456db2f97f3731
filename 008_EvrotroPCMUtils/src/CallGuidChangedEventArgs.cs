using System;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event arguments that return the old and new call GUID.
	/// </summary>
	///-------------------------------------------------------------------------
	public class CallGuidChangedEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="sExt">The extension of this call-pair.</param>
		/// <param name="sGuidOld">The original GUID</param>
		/// <param name="sGuidNew">The updated call</param>
		///---------------------------------------------------------------------
		public CallGuidChangedEventArgs( String sExt, String sGuidOld, String sGuidNew )
		{
			m_sExt = sExt;
			m_sGuidOld = sGuidOld;
			m_sGuidNew = sGuidNew;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the extensions associated with this call-pair
		/// </summary>
		///---------------------------------------------------------------------
		public String Extension
		{
			get { return m_sExt; }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the original GUID.
		/// </summary>
		///---------------------------------------------------------------------
		public String GuidOld
		{
			get { return m_sGuidOld; }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the updated call GUID.
		/// </summary>
		///---------------------------------------------------------------------
		public String GuidNew
		{
			get { return m_sGuidNew; }
		}

		private String	m_sExt;
		private String	m_sGuidOld;
		private String	m_sGuidNew;
	}
}
