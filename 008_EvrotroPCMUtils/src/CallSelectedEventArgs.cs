using System;

namespace EvroTro.PCM.Utils
{
	///-----------------------------------------------------------------------
	/// <summary>
	/// Event arguments for selection of a call
	/// </summary>
	///-----------------------------------------------------------------------
	public class CallSelectedEventArgs : EventArgs
	{
        ///-------------------------------------------------------------------
		/// <summary>
		/// Class constructor
		/// </summary>
		///
		/// <param name="sGuid">The Guid of the selected call.</param>
        /// <param name="eState">The call state of the selected call.</param>
        /// <param name="eActions">Action bits for the selected call.</param>
		///-------------------------------------------------------------------
		public CallSelectedEventArgs( string sGuid, CAS.Definitions.CallState eState, CAS.Definitions.CallAction eActions )
		{
			m_strGuid = sGuid;
            m_eState = eState;
            m_eValidActions = eActions;
        }

		#region Properties
		///-------------------------------------------------------------------
		/// <summary>
		/// Gets the Guid of the selected call.
		/// </summary>
		///-------------------------------------------------------------------
		public string GUID
		{
			get { return m_strGuid; }
		}
		#endregion

		private string						m_strGuid;
		private CAS.Definitions.CallState	m_eState;
		private CAS.Definitions.CallAction	m_eValidActions;
	}
}
