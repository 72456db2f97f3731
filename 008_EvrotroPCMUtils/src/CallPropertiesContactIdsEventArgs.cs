using System;
using EvroTro.CAS.Api.Telephony;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event argument definitions for the call contacts message.
	/// </summary>
	///-------------------------------------------------------------------------
	public class CallPropertiesContactIdsEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="cc">The call contacts description.</param>
		/// <param name="bAddAsNew">Indicates whether the user wants to add the
		/// contact as new.</param>
		///---------------------------------------------------------------------
		public CallPropertiesContactIdsEventArgs( CASTelephony.CallContacts cc, Boolean bAddAsNew )
		{
			m_bAddAsNew			= bAddAsNew;
			m_callContacts		= cc;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the call contacts.
		/// </summary>
		///---------------------------------------------------------------------
		public CASTelephony.CallContacts CallContacts
		{
			get { return m_callContacts; }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets whether to add as a new user.
		/// </summary>
		///---------------------------------------------------------------------
		public Boolean AddAsNew
		{
			get { return m_bAddAsNew; }
		}

		private CASTelephony.CallContacts	m_callContacts;
		private Boolean						m_bAddAsNew;
	}
}
