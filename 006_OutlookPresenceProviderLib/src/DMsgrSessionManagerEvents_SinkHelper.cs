/*
 * Forwards session manager callbacks from COM to managed delegates, one field per event:
 * invitations, application registration and unregistration, lock challenge, result and enable, and
 * application shutdown. Each callback runs its delegate only when that field is set and otherwise
 * returns without effect.
 */
using System.Runtime.InteropServices;

namespace OutlookPresenceProviderLib
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DMsgrSessionManagerEvents_SinkHelper : DMsgrSessionManagerEvents
	{
		public DMsgrSessionManagerEvents_OnInvitationEventHandler m_OnInvitationDelegate = null;
		public DMsgrSessionManagerEvents_OnAppRegisteredEventHandler m_OnAppRegisteredDelegate = null;
		public DMsgrSessionManagerEvents_OnAppUnRegisteredEventHandler m_OnAppUnRegisteredDelegate = null;
		public DMsgrSessionManagerEvents_OnLockChallengeEventHandler m_OnLockChallengeDelegate = null;
		public DMsgrSessionManagerEvents_OnLockResultEventHandler m_OnLockResultDelegate = null;
		public DMsgrSessionManagerEvents_OnLockEnableEventHandler m_OnLockEnableDelegate = null;
		public DMsgrSessionManagerEvents_OnAppShutdownEventHandler m_OnAppShutdownDelegate = null;
		/// <summary>
		/// Zero until the code that advises this sink stores its cookie here; nothing in this class
		/// reads it.
		/// </summary>
		public int m_dwCookie = 0;

		internal DMsgrSessionManagerEvents_SinkHelper()
		{
		}

		#region DMsgrSessionManagerEvents Members

		public void OnInvitation(object pMsgrSession, string bstrAppId, ref bool bCancel)
		{
			// bCancel is passed by reference, so a handler can change it and the COM caller sees
			// the new value after the callback returns.
			if (m_OnInvitationDelegate != null) m_OnInvitationDelegate(pMsgrSession, bstrAppId, ref bCancel);
		}

		public void OnAppRegistered(string bstrAppId)
		{
			if (m_OnAppRegisteredDelegate != null) m_OnAppRegisteredDelegate(bstrAppId);
		}

		public void OnAppUnRegistered(string bstrAppId)
		{
			if (m_OnAppUnRegisteredDelegate != null) m_OnAppUnRegisteredDelegate(bstrAppId);
		}

		public void OnLockChallenge(int lCookie, string bstrChallenge)
		{
			if (m_OnLockChallengeDelegate != null) m_OnLockChallengeDelegate(lCookie, bstrChallenge);
		}

		public void OnLockResult(int lCookie, bool bLocked)
		{
			if (m_OnLockResultDelegate != null) m_OnLockResultDelegate(lCookie, bLocked);
		}

		public void OnLockEnable(bool bLockEnable)
		{
			if (m_OnLockEnableDelegate != null) m_OnLockEnableDelegate(bLockEnable);
		}

		public void OnAppShutdown()
		{
			// The shutdown notification carries no data, so the delegate is invoked with no
			// arguments when set.
			if (m_OnAppShutdownDelegate != null) m_OnAppShutdownDelegate();
		}

		#endregion
	}
}
