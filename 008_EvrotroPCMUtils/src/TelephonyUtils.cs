namespace EvroTro.PCM.Utils
{
	#region TelephonyUtils Class
	///*******************************************************************
	/// <summary>
	/// Utility methods for interpreting telephony data.
	/// </summary>
	///*******************************************************************
	public static class TelephonyUtils
	{
		///---------------------------------------------------------------
		/// <summary>
		/// Determines whether the given error is a Line or Phone error.
		/// </summary>
		///
		/// <param name="nError">The error code.</param>
		/// <returns>True = line or phone error, false = something else.</returns>
		///---------------------------------------------------------------
		public static bool IsLineOrPhoneError( int nError )
		{
			int nErrorCategory = (int)( (uint)nError >> 8 );
			return ( nErrorCategory == 0x800000 || // Line error category.
					 nErrorCategory == 0x900000 ); // Phone error category.
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Indicates whether one call state has higher display priority than
		/// another.
		/// </summary>
		///
		/// <param name="cs1">Call state of the first call.</param>
		/// <param name="cs2">Call state of the second call.</param>
		///
		/// <returns>True = first call state is higher priority than second;
		/// false = second call state is higher priority than first OR they are
		/// of the same priority.</returns>
		///---------------------------------------------------------------------
		public static bool HasHigherCallStateDisplayPriority( CAS.Definitions.CallState cs1, 
			CAS.Definitions.CallState cs2 )
		{
			return ( GetCallStateDisplayPriority( cs1 ) > GetCallStateDisplayPriority( cs2 ) );
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the UI display priority of the given call state. The priority
		/// is a value between 0 and 10, where 10 should be selected over 0.
		/// </summary>
		///
		/// <param name="eCallState">The call state.</param>
		///
		/// <returns>The call state's priority.</returns>
		///---------------------------------------------------------------------
		private static int GetCallStateDisplayPriority( CAS.Definitions.CallState eCallState )
		{
			switch ( eCallState )
			{
				case CAS.Definitions.CallState.CsAlerting:
				{
					return 10;	// Incoming call
				}
				case CAS.Definitions.CallState.CsVideoOffered:
				{
					return 9;	// Incoming video call
				}
				case CAS.Definitions.CallState.CsDialtone:
				case CAS.Definitions.CallState.CsDialing:
				{
					return 8;	// Outgoing call
				}
				case CAS.Definitions.CallState.CsRemoteAlert:
				case CAS.Definitions.CallState.CsVideoRequested:
				case CAS.Definitions.CallState.CsTargetOfflineEMNow:
				{
					return 7;	// Outgoing call in progress
				}
				case CAS.Definitions.CallState.CsConnectPending:
				case CAS.Definitions.CallState.CsTargetOfflineEM:
				{
					return 6;	// Outgoing call pending
				}
				case CAS.Definitions.CallState.CsConference:
				case CAS.Definitions.CallState.CsTransfer:
				case CAS.Definitions.CallState.CsVideoConnectPending:
				case CAS.Definitions.CallState.CsForwardPending:
				{
					return 5;	// Active call being transferred
				}
				case CAS.Definitions.CallState.CsHold:
				case CAS.Definitions.CallState.CsPrivateHold:
				{
					return 4;	// On hold
				}
				case CAS.Definitions.CallState.CsConnected:
				case CAS.Definitions.CallState.CsVideoConnected:
				{
					return 3;	// Active call
				}
				case CAS.Definitions.CallState.CsTransferConf:
				{
					return 2;	// Active call after conferenced/transferred
				}
				case CAS.Definitions.CallState.CsUnknown:
				case CAS.Definitions.CallState.CsInQueue:
				case CAS.Definitions.CallState.CsInProgress:
				case CAS.Definitions.CallState.CsEndWarmTransferToVM:
				{
					return 1;	// Unknown or background call
				}
				default:
				{
					return 0;	// Other call states
				}
			}
		}
	}
	#endregion
}
