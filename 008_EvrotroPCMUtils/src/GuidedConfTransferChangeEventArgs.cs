using System;
using System.Text;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event arguments for a change in guided conf/xfer info for a call.
	/// </summary>
	///-------------------------------------------------------------------------
	public class GuidedConfTransferChangeEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="sCallGuidAnchor">The GUID of the call being conf'd or xfer'd.</param>
		/// <param name="sCallGuidConsult">The GUID of the consult call.</param>
		/// <param name="eActions">The valid actions arishing out of this
		/// state change.</param>
		///---------------------------------------------------------------------
		public GuidedConfTransferChangeEventArgs( String sCallGuidAnchor, String sCallGuidConsult, CAS.Definitions.CallAction eActions )
		{
			m_sCallGuidAnchor = ( sCallGuidAnchor == null ) ? string.Empty : sCallGuidAnchor;
			m_sCallGuidConsult = ( sCallGuidConsult == null ) ? string.Empty : sCallGuidConsult;
			m_eAllowedActions = eActions;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the GUID of the call being conf'd or xfer'd.
		/// </summary>
		///---------------------------------------------------------------------
		public String CallGuidAnchor
		{
			get { return m_sCallGuidAnchor; }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the GUID of the consult call.
		/// </summary>
		///---------------------------------------------------------------------
		public String CallGuidConsult
		{
			get { return m_sCallGuidConsult; }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets whether the transfer action is allowed.
		/// </summary>
		///---------------------------------------------------------------------
		public bool TransferAllowed
		{
			get { return ( CAS.Definitions.CallAction.Transfer == ( m_eAllowedActions & CAS.Definitions.CallAction.Transfer ) ); }
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets whether the join action is allowed.
		/// </summary>
		///---------------------------------------------------------------------
		public bool JoinAllowed
		{
			get { return ( CAS.Definitions.CallAction.Join == ( m_eAllowedActions & CAS.Definitions.CallAction.Join ) ); }
		}

		public override bool Equals( Object obj )
		{
			GuidedConfTransferChangeEventArgs that = obj as GuidedConfTransferChangeEventArgs;
			return that != null &&
				m_eAllowedActions == that.m_eAllowedActions &&
				m_sCallGuidAnchor.Equals( that.m_sCallGuidAnchor ) &&
				m_sCallGuidConsult.Equals( that.m_sCallGuidConsult );
		}

		public override int GetHashCode()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append( m_sCallGuidAnchor );
			sb.Append( m_sCallGuidConsult );
			sb.Append( m_eAllowedActions.ToString() );

			return sb.ToString().GetHashCode();
		}

		private String						m_sCallGuidAnchor;
		private String						m_sCallGuidConsult;
		private CAS.Definitions.CallAction	m_eAllowedActions;
	}
}
