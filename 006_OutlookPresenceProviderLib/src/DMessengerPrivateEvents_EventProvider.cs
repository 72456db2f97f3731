/*
 * Turns managed event subscriptions into COM connection-point advisements on a container object
 * supplied at construction. Each add_ call finds the connection point if needed, creates a fresh
 * sink helper, advises it and records it. Each remove_ call finds the first sink holding an equal
 * delegate and unadvises it. When that sink was the last one, it also releases the connection
 * point, so the next add starts over. Every add and remove locks on the instance, and Init sets
 * the connection point and sink list together while the last removal clears them together.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace OutlookPresenceProviderLib
{
	// Handles advising events.
	internal sealed partial class DMessengerPrivateEvents_EventProvider : DMessengerPrivateEvents_Event, IDisposable
	{
		/// <summary>
		/// Held weakly so the provider does not keep the container alive; Init reads Target each
		/// time the connection point has to be looked up again.
		/// </summary>
		private WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// One sink helper per subscription, in the order added; null whenever m_ConnectionPoint is
		/// null.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			IConnectionPoint pConnectionPoint = null;
			// Identifier handed to FindConnectionPoint to select which of the container's
			// connection points the sinks are advised on.
			Guid guid = new Guid(new byte[]{
				                            0xf8,0x54,0x14,0xd2,
											0xe3,0x43,
											0x64,0x4d,
											0xb1,0xe3,
											0x84,0x91,0x1b,0xaf,0x20,0x7d});
			((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out pConnectionPoint);
			m_ConnectionPoint = (IConnectionPoint)pConnectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}
		public void add_OnLockChallenge(DMessengerPrivateEvents_OnLockChallengeEventHandler h)
		{
			lock(this)
			{
				// Only the first subscription, or the first after the list emptied, looks up the
				// connection point; later calls reuse it.
				if (m_ConnectionPoint == null) Init();
				// Each call makes its own sink and its own Advise, so adding the same handler
				// twice gives two sinks and two calls per event.
				DMessengerPrivateEvents_SinkHelper sinkHelper = new DMessengerPrivateEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				// The delegate is stored only after Advise returns; until then the sink's null
				// check makes any incoming callback do nothing.
				sinkHelper.m_OnLockChallengeDelegate = h;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		public void remove_OnLockChallenge(DMessengerPrivateEvents_OnLockChallengeEventHandler h)
		{
			lock(this)
			{
				// Nothing is subscribed since construction or the last full teardown, so there is
				// nothing to unadvise.
				if (m_aEventSinkHelpers == null) return;
				int index;
				int count = m_aEventSinkHelpers.Count;
				for (index = 0; index < count; index++)
				{
					DMessengerPrivateEvents_SinkHelper sinkHelper = (DMessengerPrivateEvents_SinkHelper)m_aEventSinkHelpers[index];
					// Delegate equality compares target and method; only the first matching sink
					// is removed, so a handler added twice needs two removes. If nothing matches,
					// the loop ends with no change.
					if (sinkHelper.m_OnLockChallengeDelegate != null && sinkHelper.m_OnLockChallengeDelegate.Equals(h))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						// count was read before RemoveAt, so 1 means the list is now empty: the
						// connection point is released and both fields nulled, which makes the
						// next add call Init again.
						if (count == 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// Stopping here matters beyond finding one match: the list has shrunk, or
						// is now null, so count no longer bounds it.
						break;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern as add_OnLockChallenge, storing the handler in the sink's lock-result
		/// field.
		/// </summary>
		public void add_OnLockResult(DMessengerPrivateEvents_OnLockResultEventHandler h)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) Init();
				DMessengerPrivateEvents_SinkHelper sinkHelper = new DMessengerPrivateEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnLockResultDelegate = h;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Same search and teardown as remove_OnLockChallenge, matching on the lock-result field.
		/// </summary>
		public void remove_OnLockResult(DMessengerPrivateEvents_OnLockResultEventHandler h)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null) return;
				int index;
				int count = m_aEventSinkHelpers.Count;
				for (index = 0; index < count; index++)
				{
					DMessengerPrivateEvents_SinkHelper sinkHelper = (DMessengerPrivateEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_OnLockResultDelegate != null && sinkHelper.m_OnLockResultDelegate.Equals(h))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count == 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern again; the handler goes into the lock-enable field.
		/// </summary>
		public void add_OnLockEnable(DMessengerPrivateEvents_OnLockEnableEventHandler h)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) Init();
				DMessengerPrivateEvents_SinkHelper sinkHelper = new DMessengerPrivateEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnLockEnableDelegate = h;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		public void remove_OnLockEnable(DMessengerPrivateEvents_OnLockEnableEventHandler h)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null) return;
				int index;
				int count = m_aEventSinkHelpers.Count;
				for (index = 0; index < count; index++)
				{
					DMessengerPrivateEvents_SinkHelper sinkHelper = (DMessengerPrivateEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_OnLockEnableDelegate != null && sinkHelper.m_OnLockEnableDelegate.Equals(h))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count == 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern; the handler stored here can set the alert's cancel flag through the sink.
		/// </summary>
		public void add_OnAlertReceived(DMessengerPrivateEvents_OnAlertReceivedEventHandler h)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) Init();
				DMessengerPrivateEvents_SinkHelper sinkHelper = new DMessengerPrivateEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnAlertReceivedDelegate = h;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		public void remove_OnAlertReceived(DMessengerPrivateEvents_OnAlertReceivedEventHandler h)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null) return;
				int index;
				int count = m_aEventSinkHelpers.Count;
				for (index = 0; index < count; index++)
				{
					DMessengerPrivateEvents_SinkHelper sinkHelper = (DMessengerPrivateEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_OnAlertReceivedDelegate != null && sinkHelper.m_OnAlertReceivedDelegate.Equals(h))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count == 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern; the handler goes into the contact-list-add field.
		/// </summary>
		public void add_OnContactListAdd(DMessengerPrivateEvents_OnContactListAddEventHandler h)
		{
			lock(this)
			{
				if (m_ConnectionPoint == null) Init();
				DMessengerPrivateEvents_SinkHelper sinkHelper = new DMessengerPrivateEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnContactListAddDelegate = h;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Same search and teardown, matching on the contact-list-add field; the shared list means
		/// the last removal of any event type releases the connection point.
		/// </summary>
		public void remove_OnContactListAdd(DMessengerPrivateEvents_OnContactListAddEventHandler h)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null) return;
				int index;
				int count = m_aEventSinkHelpers.Count;
				for (index = 0; index < count; index++)
				{
					DMessengerPrivateEvents_SinkHelper sinkHelper = (DMessengerPrivateEvents_SinkHelper)m_aEventSinkHelpers[index];
					if (sinkHelper.m_OnContactListAddDelegate != null && sinkHelper.m_OnContactListAddDelegate.Equals(h))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count == 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// The cast throws at once if the object is not a connection point container; no connection
		/// point is looked up until the first add.
		/// </summary>
		public DMessengerPrivateEvents_EventProvider(Object container_)
		{
			m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)container_);
		}

		public void Dispose()
		{
			TeardownSinkHelpers();
			System.GC.SuppressFinalize(this);
		}

		private void TeardownSinkHelpers()
		{
			lock (this)
			{
				if (m_ConnectionPoint == null) return;
				foreach (DMessengerPrivateEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
				{
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
				}
				Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}

	}
}
