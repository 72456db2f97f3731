using System;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event arguments for requesting user confirmation to proceed with a call
	/// operation (i.e. answer, clear, conf, xfer, etc.).
	/// </summary>
	///-------------------------------------------------------------------------
	public class QueryContinueCallActionEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="bIsBlindXferOrRedirect">Indicates whether the request
		/// is for a blind transfer or redirect operation.</param>
		/// <param name="bIsTargetVM">Indicates whether the call target is a
		/// Voice mail box</param>
		/// <param name="bIsTargetAA">Indicates whether the call target is an
		/// Auto Attendant</param>
		/// <param name="nReqCode">The confirmation request code for the
		/// desired call operation.</param>
		/// <param name="eState">The state of the call at the time of the
		/// request.</param>
		/// <param name="strCallGuid">The guid of the call on which to perform
		/// the requested operation.</param>
		/// <param name="strExtension">The extension of the xMon for which the
		/// operation will be performed.</param>
		/// <param name="strTarget">The target phone number of the operation.</param>
		/// <param name="sConnParty">The party on the [other end of the call that will be acted on</param>
		///---------------------------------------------------------------------
		public QueryContinueCallActionEventArgs(Boolean bIsBlindXferOrRedirect, 
			Boolean bIsTargetVM,
			Boolean bIsTargetAA,
			Int32 nReqCode, 
			CAS.Definitions.CallState eState, 
			String strCallGuid, 
			String strExtension, 
			String strTarget, 
			String sConnParty,
			Boolean  bBCAConfWarnAdmin )
		{
			m_bIsBlindXferOrRedirect	= bIsBlindXferOrRedirect;
			m_bIsTargetVM				= bIsTargetVM;
			m_bIsTargetAA				= bIsTargetAA;
			m_nReqCode					= nReqCode;
			m_eCurrentState				= eState;
			m_strCallGuid				= strCallGuid;
			m_strExtension				= strExtension;
			m_strTarget					= strTarget;
			m_strConn					= sConnParty;
			m_bBCAConfWarnAdmin			= bBCAConfWarnAdmin;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Indicates whether the target of the request is a blind transfer or
		/// a call redirect.
		/// </summary>
		///---------------------------------------------------------------------
		public Boolean IsBlindXferOrRedirect
		{
			get { return m_bIsBlindXferOrRedirect; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the target of the request is a voice mail box.
		/// </summary>
		///---------------------------------------------------------------------
		public Boolean IsTargetVM
		{
			get { return m_bIsTargetVM; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the target of the request is an Auto Attendant.
		/// </summary>
		///---------------------------------------------------------------------
		public Boolean IsTargetAA
		{
			get { return m_bIsTargetAA; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the request ID.
		/// </summary>
		///---------------------------------------------------------------------
		public Int32 ReqCode
		{
			get { return m_nReqCode; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the state of the call at the time of the request.
		/// </summary>
		///---------------------------------------------------------------------
		public	CAS.Definitions.CallState	CurrentState
		{
			get { return m_eCurrentState; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the call aguid on which to perform the requested action.
		/// </summary>
		///---------------------------------------------------------------------
		public	String	CallGuid
		{
			get { return m_strCallGuid; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the user's target number.
		/// </summary>
		///---------------------------------------------------------------------
		public	String	Target
		{
			get { return m_strTarget; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the extension associated with the conversation.
		/// </summary>
		///---------------------------------------------------------------------
		public	String	Extension
		{
			get { return m_strExtension; }
		}
		
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the party at the other end of the call to be acted on
		/// </summary>
		///---------------------------------------------------------------------
		public String ConnParty
		{
			get { return m_strConn; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets whether user is warned on conference count
		/// </summary>
		///---------------------------------------------------------------------
		public Boolean IsBCAConfWarnAdmin
		{
			get { return m_bBCAConfWarnAdmin; }
		}

		private Boolean						m_bIsBlindXferOrRedirect;
		private Boolean						m_bIsTargetVM;
		private Boolean						m_bIsTargetAA;
		private Int32						m_nReqCode;
		private CAS.Definitions.CallState	m_eCurrentState;
		private String						m_strCallGuid;
		private String						m_strExtension;
		private String						m_strTarget;
		private String						m_strConn;
		private Boolean						m_bBCAConfWarnAdmin;
	}
}
