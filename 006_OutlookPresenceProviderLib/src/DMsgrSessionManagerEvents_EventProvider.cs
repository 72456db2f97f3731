/*
 * Adapts a COM connection point so that managed code can subscribe to session manager events with
 * ordinary add and remove calls. The constructor holds only a weak reference to the COM container.
 * The first add looks up the connection point and creates the helper list. Each add gives one
 * handler its own sink helper with its own Advise cookie, and each remove unadvises one matching
 * helper. When the last helper is removed, the connection point is released and both fields return
 * to null, so the next add starts again from Init. Every add and remove runs under a lock on the
 * instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace OutlookPresenceProviderLib
{
	internal sealed partial class DMsgrSessionManagerEvents_EventProvider : DMsgrSessionManagerEvents_Event, IDisposable
	{
		/// <summary>
		/// Init reads Target from this reference, so the container must still be alive when the
		/// first handler is added.
		/// </summary>
		private System.WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// Holds one sink helper per subscribed delegate, across all event kinds. It is null before
		/// the first add and again after the last remove.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// A null value means nothing is connected, and the next add call runs Init.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Callers must hold the lock and call this only while m_ConnectionPoint is null. It finds
		/// the connection point for the event interface IID on the container and starts an empty
		/// helper list.
		/// </summary>
		private void Init() 
		{
			IConnectionPoint tmpConnectionPoint = null;
			Guid tmpIID = new Guid( 0x52ac8b62, 0x8f88, 0x46ca, 0x90, 0x2a, 0x1f, 0x91, 0x06, 0xb0, 0xa9, 0xf4 );
			((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint( ref tmpIID, out tmpConnectionPoint );
			m_ConnectionPoint = (IConnectionPoint)tmpConnectionPoint;
			m_aEventSinkHelpers = new System.Collections.ArrayList( );
		}

		/// <summary>
		/// The same delegate added twice gets two helpers and two cookies, so it needs two remove
		/// calls.
		/// </summary>
		public void add_OnInvitation( DMsgrSessionManagerEvents_OnInvitationEventHandler h )
		{
			lock ( this )
			{
				if ( m_ConnectionPoint == null )
					Init( );
				DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = new DMsgrSessionManagerEvents_SinkHelper( );
				int dwCookie;
				// Advise runs before the helper is stored. If it throws, the list is left
				// unchanged, but a connection point created by Init just before stays in place.
				m_ConnectionPoint.Advise( tmpSinkHelper, out dwCookie );
				// The cookie is kept so that remove can pass it to Unadvise.
				tmpSinkHelper.m_dwCookie = dwCookie;
				tmpSinkHelper.m_OnInvitationDelegate = h;
				m_aEventSinkHelpers.Add( tmpSinkHelper );
			}	
		}

		/// <summary>
		/// Searches in list order for the first helper whose invitation delegate equals h, and
		/// removes only that one. Finding no match, or having a null list, does nothing.
		/// </summary>
		public void remove_OnInvitation( DMsgrSessionManagerEvents_OnInvitationEventHandler h )
		{
			lock ( this )
			{
				if ( m_aEventSinkHelpers != null )
				{
					int iCount = m_aEventSinkHelpers.Count;
					for ( int i = 0 ; i < iCount ; i++ )
					{
						DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = (DMsgrSessionManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Helpers made for other events leave this slot null, so the search skips
						// them.
						if ( null != tmpSinkHelper.m_OnInvitationDelegate && tmpSinkHelper.m_OnInvitationDelegate.Equals( h ) )
						{
							m_aEventSinkHelpers.RemoveAt(i); 
							m_ConnectionPoint.Unadvise( tmpSinkHelper.m_dwCookie );
							// iCount was read before RemoveAt, so a value of 1 means the list is
							// now empty. For example, with one helper, iCount is 1, and after
							// removal the connection point is released and both fields go back to
							// null.
							if ( 1 == iCount ) 
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							// Leaving the loop here matters because RemoveAt shifted the list and
							// iCount is now stale.
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Follows the same pattern as add_OnInvitation, but stores h in the app-registered slot of
		/// a new helper.
		/// </summary>
		public void add_OnAppRegistered( DMsgrSessionManagerEvents_OnAppRegisteredEventHandler h )
		{
			lock ( this )
			{
				if ( m_ConnectionPoint == null )
					Init( );
				DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = new DMsgrSessionManagerEvents_SinkHelper( );
				int dwCookie;
				m_ConnectionPoint.Advise( tmpSinkHelper, out dwCookie );
				tmpSinkHelper.m_dwCookie = dwCookie;
				tmpSinkHelper.m_OnAppRegisteredDelegate = h;
				m_aEventSinkHelpers.Add( tmpSinkHelper );
			}	
		}

		/// <summary>
		/// Follows the same pattern as remove_OnInvitation, but matches on the app-registered
		/// delegate.
		/// </summary>
		public void remove_OnAppRegistered( DMsgrSessionManagerEvents_OnAppRegisteredEventHandler h )
		{
			lock ( this )
			{
				if ( m_aEventSinkHelpers != null )
				{
					int iCount = m_aEventSinkHelpers.Count;
					for ( int i = 0 ; i < iCount ; i++ )
					{
						DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = (DMsgrSessionManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						if ( null != tmpSinkHelper.m_OnAppRegisteredDelegate && tmpSinkHelper.m_OnAppRegisteredDelegate.Equals( h ) )
						{
							m_aEventSinkHelpers.RemoveAt(i); 
							m_ConnectionPoint.Unadvise( tmpSinkHelper.m_dwCookie );
							if ( 1 == iCount ) 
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
		}

		/// <summary>
		/// Follows the same pattern as add_OnInvitation, but stores h in the app-unregistered slot.
		/// </summary>
		public void add_OnAppUnRegistered( DMsgrSessionManagerEvents_OnAppUnRegisteredEventHandler h )
		{
			lock ( this )
			{
				if ( m_ConnectionPoint == null )
					Init( );
				DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = new DMsgrSessionManagerEvents_SinkHelper( );
				int dwCookie;
				m_ConnectionPoint.Advise( tmpSinkHelper, out dwCookie );
				tmpSinkHelper.m_dwCookie = dwCookie;
				tmpSinkHelper.m_OnAppUnRegisteredDelegate = h;
				m_aEventSinkHelpers.Add( tmpSinkHelper );
			}	
		}

		/// <summary>
		/// Follows the same pattern as remove_OnInvitation, but matches on the app-unregistered
		/// delegate.
		/// </summary>
		public void remove_OnAppUnRegistered( DMsgrSessionManagerEvents_OnAppUnRegisteredEventHandler h )
		{
			lock ( this )
			{
				if ( m_aEventSinkHelpers != null )
				{
					int iCount = m_aEventSinkHelpers.Count;
					for ( int i = 0 ; i < iCount ; i++ )
					{
						DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = (DMsgrSessionManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						if ( null != tmpSinkHelper.m_OnAppUnRegisteredDelegate && tmpSinkHelper.m_OnAppUnRegisteredDelegate.Equals( h ) )
						{
							m_aEventSinkHelpers.RemoveAt(i); 
							m_ConnectionPoint.Unadvise( tmpSinkHelper.m_dwCookie );
							if ( 1 == iCount ) 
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
		}

		/// <summary>
		/// Follows the same pattern as add_OnInvitation, but stores h in the lock-challenge slot.
		/// </summary>
		public void add_OnLockChallenge( DMsgrSessionManagerEvents_OnLockChallengeEventHandler h )
		{
			lock ( this )
			{
				if ( m_ConnectionPoint == null )
					Init( );
				DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = new DMsgrSessionManagerEvents_SinkHelper( );
				int dwCookie;
				m_ConnectionPoint.Advise( tmpSinkHelper, out dwCookie );
				tmpSinkHelper.m_dwCookie = dwCookie;
				tmpSinkHelper.m_OnLockChallengeDelegate = h;
				m_aEventSinkHelpers.Add( tmpSinkHelper );
			}	
		}

		/// <summary>
		/// Follows the same pattern as remove_OnInvitation, but matches on the lock-challenge
		/// delegate.
		/// </summary>
		public void remove_OnLockChallenge( DMsgrSessionManagerEvents_OnLockChallengeEventHandler h )
		{
			lock ( this )
			{
				if ( m_aEventSinkHelpers != null )
				{
					int iCount = m_aEventSinkHelpers.Count;
					for ( int i = 0 ; i < iCount ; i++ )
					{
						DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = (DMsgrSessionManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						if ( null != tmpSinkHelper.m_OnLockChallengeDelegate && tmpSinkHelper.m_OnLockChallengeDelegate.Equals( h ) )
						{
							m_aEventSinkHelpers.RemoveAt(i); 
							m_ConnectionPoint.Unadvise( tmpSinkHelper.m_dwCookie );
							if ( 1 == iCount ) 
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
		}

		/// <summary>
		/// Follows the same pattern as add_OnInvitation, but stores h in the lock-result slot.
		/// </summary>
		public void add_OnLockResult( DMsgrSessionManagerEvents_OnLockResultEventHandler h )
		{
			lock ( this )
			{
				if ( m_ConnectionPoint == null )
					Init( );
				DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = new DMsgrSessionManagerEvents_SinkHelper( );
				int dwCookie;
				m_ConnectionPoint.Advise( tmpSinkHelper, out dwCookie );
				tmpSinkHelper.m_dwCookie = dwCookie;
				tmpSinkHelper.m_OnLockResultDelegate = h;
				m_aEventSinkHelpers.Add( tmpSinkHelper );
			}	
		}

		/// <summary>
		/// Follows the same pattern as remove_OnInvitation, but matches on the lock-result
		/// delegate.
		/// </summary>
		public void remove_OnLockResult( DMsgrSessionManagerEvents_OnLockResultEventHandler h )
		{
			lock ( this )
			{
				if ( m_aEventSinkHelpers != null )
				{
					int iCount = m_aEventSinkHelpers.Count;
					for ( int i = 0 ; i < iCount ; i++ )
					{
						DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = (DMsgrSessionManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						if ( null != tmpSinkHelper.m_OnLockResultDelegate && tmpSinkHelper.m_OnLockResultDelegate.Equals( h ) )
						{
							m_aEventSinkHelpers.RemoveAt(i); 
							m_ConnectionPoint.Unadvise( tmpSinkHelper.m_dwCookie );
							if ( 1 == iCount ) 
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
		}

		/// <summary>
		/// Follows the same pattern as add_OnInvitation, but stores h in the lock-enable slot.
		/// </summary>
		public void add_OnLockEnable( DMsgrSessionManagerEvents_OnLockEnableEventHandler h )
		{
			lock ( this )
			{
				if ( m_ConnectionPoint == null )
					Init( );
				DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = new DMsgrSessionManagerEvents_SinkHelper( );
				int dwCookie;
				m_ConnectionPoint.Advise( tmpSinkHelper, out dwCookie );
				tmpSinkHelper.m_dwCookie = dwCookie;
				tmpSinkHelper.m_OnLockEnableDelegate = h;
				m_aEventSinkHelpers.Add( tmpSinkHelper );
			}	
		}

		/// <summary>
		/// Follows the same pattern as remove_OnInvitation, but matches on the lock-enable
		/// delegate.
		/// </summary>
		public void remove_OnLockEnable( DMsgrSessionManagerEvents_OnLockEnableEventHandler h )
		{
			lock ( this )
			{
				if ( m_aEventSinkHelpers != null )
				{
					int iCount = m_aEventSinkHelpers.Count;
					for ( int i = 0 ; i < iCount ; i++ )
					{
						DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = (DMsgrSessionManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						if ( null != tmpSinkHelper.m_OnLockEnableDelegate && tmpSinkHelper.m_OnLockEnableDelegate.Equals( h ) )
						{
							m_aEventSinkHelpers.RemoveAt(i); 
							m_ConnectionPoint.Unadvise( tmpSinkHelper.m_dwCookie );
							if ( 1 == iCount ) 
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
		}

		/// <summary>
		/// Follows the same pattern as add_OnInvitation, but stores h in the app-shutdown slot.
		/// </summary>
		public void add_OnAppShutdown( DMsgrSessionManagerEvents_OnAppShutdownEventHandler h )
		{
			lock ( this )
			{
				if ( m_ConnectionPoint == null )
					Init( );
				DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = new DMsgrSessionManagerEvents_SinkHelper( );
				int dwCookie;
				m_ConnectionPoint.Advise( tmpSinkHelper, out dwCookie );
				tmpSinkHelper.m_dwCookie = dwCookie;
				tmpSinkHelper.m_OnAppShutdownDelegate = h;
				m_aEventSinkHelpers.Add( tmpSinkHelper );
			}	
		}

		/// <summary>
		/// Follows the same pattern as remove_OnInvitation, but matches on the app-shutdown
		/// delegate.
		/// </summary>
		public void remove_OnAppShutdown( DMsgrSessionManagerEvents_OnAppShutdownEventHandler h )
		{
			lock ( this )
			{
				if ( m_aEventSinkHelpers != null )
				{
					int iCount = m_aEventSinkHelpers.Count;
					for ( int i = 0 ; i < iCount ; i++ )
					{
						DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper = (DMsgrSessionManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						if ( null != tmpSinkHelper.m_OnAppShutdownDelegate && tmpSinkHelper.m_OnAppShutdownDelegate.Equals( h ) )
						{
							m_aEventSinkHelpers.RemoveAt(i); 
							m_ConnectionPoint.Unadvise( tmpSinkHelper.m_dwCookie );
							if ( 1 == iCount ) 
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
		}

		/// <summary>
		/// Only the weak reference is stored here, and no connection is made until the first add.
		/// The cast throws InvalidCastException if container is not an IConnectionPointContainer.
		/// </summary>
		public DMsgrSessionManagerEvents_EventProvider(Object container )
		{
			this.m_wkConnectionPointContainer = new System.WeakReference( (IConnectionPointContainer)container, false );
		}
		
		/// <summary>
		/// Unadvises every sink and releases the connection point, then SuppressFinalize stops the
		/// runtime from finalizing the instance.
		/// </summary>
		public void Dispose()
		{
			TeardownSinkHelpers();
			GC.SuppressFinalize(this);
		}

		private void TeardownSinkHelpers()
		{
			lock ( this )
			{
				if ( m_ConnectionPoint == null ) return;
				foreach ( DMsgrSessionManagerEvents_SinkHelper tmpSinkHelper in m_aEventSinkHelpers )
				{
					m_ConnectionPoint.Unadvise( tmpSinkHelper.m_dwCookie );
				}
				Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}	// End of DMsgrSessionManagerEvents_EventProvider.

	
}
