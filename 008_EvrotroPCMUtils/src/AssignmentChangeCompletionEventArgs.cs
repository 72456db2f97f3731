using System;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event arguments for action assignment change operation.
	/// </summary>
	///-------------------------------------------------------------------------
	public class AssignmentChangeCompletionEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="bSuccess">Indicates whether the assignement operation 
		/// was successful.</param>
		/// <param name="assignment">The phone assignement.</param>
		///---------------------------------------------------------------------
		public AssignmentChangeCompletionEventArgs( bool bSuccess,
							CAS.Definitions.PhoneAssignment  assignment )
		{
			m_bSuccess		= bSuccess;
			m_FailedAssingment = assignment;
		}
		/// <summary>
		/// Utility property to determine whether the operation was succesful.
		/// </summary>
		public bool IsSuccess
		{
			get { return m_bSuccess; }
		}

		/// <summary>
		/// Read-only property to determine Assingnement type
		/// </summary>
		public CAS.Definitions.PhoneAssignment AssignementType
		{
			get { return m_FailedAssingment; }
		}

		private bool								m_bSuccess;
		private CAS.Definitions.PhoneAssignment	m_FailedAssingment;
	}
}
