using System;

namespace EvroTro.PCM.Utils
{
	#region CallGenerationErrorEventArgs Class
	///-------------------------------------------------------------------------
	/// <summary>
	/// Defined the event arguments attached to a CallGenerationError message.
	/// </summary>
	///-------------------------------------------------------------------------
	public class CallGenerationErrorEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="nReqUD">The request ID.</param>
		/// <param name="sAction">The name of the TAPI call on which the error
		/// occurred.</param>
		/// <param name="eError">The error code.</param>
		///---------------------------------------------------------------------
		public CallGenerationErrorEventArgs( Int32 nReqUD, String sAction, TapiError eError )
		{
			m_nReqID = nReqUD;
			m_sAction = sAction;
			m_eError = eError;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the request ID for the action.
		/// </summary>
		///---------------------------------------------------------------------
		public Int32 ReqID 
		{ 
			get { return m_nReqID; } 
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the name of the TAPI call on which the error occurred.
		/// </summary>
		///---------------------------------------------------------------------
		public String Action 
		{ 
			get { return m_sAction; } 
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the TAPI error code.
		/// </summary>
		///---------------------------------------------------------------------
		public TapiError Error 
		{ 
			get { return m_eError; } 
		}
		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the Error message string.
		/// </summary>
		///---------------------------------------------------------------------
		public String ErrorMessage 
		{ 
			get { return EnumFormatter.Format( m_eError ); } 
		}

		private Int32		m_nReqID;
		private String		m_sAction;
		private TapiError	m_eError;
	}
	#endregion
}
