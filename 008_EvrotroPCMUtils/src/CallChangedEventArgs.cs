using System;

namespace EvroTro.PCM.Utils
{
	#region CallChangedEventArgs Class
	///-------------------------------------------------------------------------
	/// <summary>
	/// Encapsulates the information needed to handle a call XMon change event.
	/// </summary>
	///-------------------------------------------------------------------------
	public class CallChangedEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="nReqUD">The request ID.</param>
		/// <param name="cd">The call's data.</param>
		///---------------------------------------------------------------------
		public CallChangedEventArgs( Int32 nReqUD, CallData cd )
		{
			m_nReqID = nReqUD;
			m_callData = cd;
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
		/// Gets the call source.
		/// </summary>
		///---------------------------------------------------------------------
		public CallData CallData 
		{ 
			get { return m_callData; } 
		}

		private Int32		m_nReqID;
		private CallData	m_callData;
	}
	#endregion
}
