/*
 * Receives the client's private event callbacks from COM and passes each one to a managed
 * delegate. The event provider creates one instance per subscription, advises it, stores the
 * cookie in it and fills in exactly one delegate. Callbacks for the other events find their
 * delegate null and return without effect.
 */
using System.Runtime.InteropServices;

namespace OutlookPresenceProviderLib
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DMessengerPrivateEvents_SinkHelper : DMessengerPrivateEvents
	{
		public DMessengerPrivateEvents_OnLockChallengeEventHandler m_OnLockChallengeDelegate = null;
		public DMessengerPrivateEvents_OnLockResultEventHandler m_OnLockResultDelegate = null;
		public DMessengerPrivateEvents_OnLockEnableEventHandler m_OnLockEnableDelegate = null;
		public DMessengerPrivateEvents_OnAlertReceivedEventHandler m_OnAlertReceivedDelegate = null;
		public DMessengerPrivateEvents_OnContactListAddEventHandler m_OnContactListAddDelegate = null;
		/// <summary>
		/// Cookie returned by Advise; the provider later passes it to Unadvise when this sink's
		/// handler is removed.
		/// </summary>
		public int m_dwCookie = 0;

		internal DMessengerPrivateEvents_SinkHelper()
		{
		}

		#region DMessengerPrivateEvents Members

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

		public void OnAlertReceived(string bstrXml, ref bool bCancel)
		{
			// bCancel is passed by reference, so a value the handler sets is what the COM caller
			// sees after the callback returns.
			if (m_OnAlertReceivedDelegate != null) m_OnAlertReceivedDelegate(bstrXml, ref bCancel);
		}

		public void OnContactListAdd(int lSerial, object pUser)
		{
			if (m_OnContactListAddDelegate != null) m_OnContactListAddDelegate(lSerial, pUser);
		}
		#endregion
	}
}
