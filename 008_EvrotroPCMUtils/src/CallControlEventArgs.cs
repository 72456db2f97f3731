/*
 * Carries the XML text of a call control event to its handlers and exposes it through a read-only
 * property.
 */
using System;

namespace EvroTro.PCM.Utils
{
	public class CallControlEventArgs : EventArgs
	{
		///-------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="sXML">The call control event XML.</param>
		///-------------------------------------------------------------------
		public CallControlEventArgs( String sXML )
		{
			m_strXML = sXML;
		}

		#region Properties
		/// <summary>
		/// Returns the string exactly as given to the constructor, null included.
		/// </summary>
		public String		XML
		{
			get { return m_strXML; }
		}
		#endregion

		private String		m_strXML;
	}
}
