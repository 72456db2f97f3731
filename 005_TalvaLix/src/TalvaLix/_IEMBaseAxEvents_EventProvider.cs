/*
 * Subscribes .NET delegates to the outgoing event interface of a COM object through its connection
 * point. The constructor keeps only a weak reference to the object's IConnectionPointContainer,
 * and the first add_ call runs Init, which finds the connection point and creates the helper list.
 * Every add_ call creates a new _IEMBaseAxEvents_SinkHelper, advises it, records its cookie and
 * stores the handler in the one delegate field for that event. Every remove_ call finds the first
 * helper holding an equal delegate and unadvises it; when that was the last helper of any kind, it
 * releases the connection point and resets both fields to null. All add and remove methods lock on
 * the instance, and Dispose runs Finalize at once.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace TalvaLix
{
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed partial class _IEMBaseAxEvents_EventProvider : _IEMBaseAxEvents_Event , IDisposable
    {
        /// <summary>
        /// Weak, so holding the provider does not keep the container alive. Only Init reads it, and
        /// Init uses the cast Target directly, so the container must still be reachable whenever
        /// Init runs.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per successful add call, for any event, in the order added. It is
        /// null before the first add and again after the last helper is removed, and the remove
        /// methods rely on that null to do nothing.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// One connection point serves every helper and every event. It is null until the first add
        /// and after the last removal, and the add methods test it to decide whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Binds lazily to the container's connection point and starts an empty helper list. It is
        /// called only under the instance lock and only when m_ConnectionPoint is null, so after a
        /// full release it runs again and builds a new list.
        /// </summary>
        private void Init()
        {
            // The 16 bytes form the interface identifier requested from the container, and the
            // Guid(byte[]) constructor needs exactly 16 bytes. tmpGuid is a local variable because
            // FindConnectionPoint takes it by ref.
            IConnectionPoint tempConnectionPoint = null; Guid tmpGuid = new Guid(new byte[] { 0xb2, 0xf, 0x62, 0x38, 0x9f, 0x38, 0x16, 0x45, 0x85, 0x85, 0xb, 0x3e, 0xef, 0x41, 0x89, 0x37 });
            ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref tmpGuid, out tempConnectionPoint);
            // Assigned only after the lookup returns, so a failed lookup leaves m_ConnectionPoint
            // null and the next add call retries Init from the start.
            m_ConnectionPoint = (IConnectionPoint)(tempConnectionPoint);
            // Created after the connection point, so both fields go from null to set inside the
            // same locked Init call and the add method that follows can use both.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Subscribes one handler for network-change events. Each call makes its own helper and COM
        /// subscription, even for a handler already added. Adding the same delegate twice therefore
        /// gives two helpers and two cookies, and each needs its own remove call.
        /// </summary>
        public void add_OnNetworkChanged(_IEMBaseAxEvents_OnNetworkChangedEventHandler handler)
        {
            try
            {
                // Locks on the provider itself, and every add and remove method takes this same
                // lock. The list, the connection point and Init are therefore never touched by two
                // threads at once. Exit sits in finally, so an exception from Init or Advise still
                // releases the lock.
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                // True on the very first add and again after a remove released the last helper. In
                // both cases Init rebinds before Advise is called on the field.
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                // A new helper per subscription ties each handler to its own cookie. That is what
                // lets a later remove call unadvise exactly one subscription and leave the rest
                // untouched.
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                // Advise hands the helper to the COM object as an event sink and returns a cookie
                // that identifies this subscription. If it throws, the helper is never stored, the
                // list is unchanged and the exception reaches the caller.
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                // The cookie is kept on the helper because Unadvise needs it later. The remove
                // methods read it back from the list entry they match.
                eventSinkHelper.m_dwCookie = (cookie);
                // Only this delegate field is set, and the helper's fields for other events stay
                // null. That is why each remove method checks its own field for null before
                // comparing. A null handler is stored as null, so no remove call can later match
                // that helper.
                eventSinkHelper.m_OnNetworkChangedDelegate = (handler);
                // Appended last, after Advise succeeded and the cookie was set, so every entry in
                // the list carries a cookie that a remove call can pass to Unadvise.
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one earlier add_OnNetworkChanged subscription whose delegate equals handler. A
        /// handler that was never added, or a call made before any add, finds no match and changes
        /// nothing.
        /// </summary>
        public void remove_OnNetworkChanged(_IEMBaseAxEvents_OnNetworkChangedEventHandler handler)
        {
            try
            {
                // Uses the same lock as the add methods, so the list cannot change between reading
                // Count and calling RemoveAt.
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                // Null means no subscriptions exist, either because nothing was added or because
                // the last one was removed, so there is nothing to unadvise.
                if ((m_aEventSinkHelpers != null))
                {
                    // Count is read once, before the loop. At a match it still holds the size
                    // before removal, so count > 1 below means at least one helper remains.
                    // Example: with three helpers and one removed, count is 3 and two helpers
                    // remain.
                    count = m_aEventSinkHelpers.Count;
                    // Scans from index 0, so when the same delegate was added more than once, the
                    // earliest matching helper is removed first.
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Helpers added for other events have this field null and are skipped.
                        // Delegate Equals compares type, target and method, so a new delegate
                        // built from the same instance method of the same object matches the one
                        // that was added.
                        if (((eventSinkHelper.m_OnNetworkChangedDelegate != null) && eventSinkHelper.m_OnNetworkChangedDelegate.Equals(handler)))
                        {
                            // Removes the list entry and unadvises its cookie together. Every path
                            // then breaks out of the loop, so the index shift caused by RemoveAt
                            // is never seen by a later iteration.
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // Other helpers, for this event or any other, still depend on the
                            // connection point, so it stays bound and the list stays in place.
                            if ((count > 1))
                            {
                                break;
                            }
                            // Reached only when the removed helper was the only one left. It
                            // releases the runtime callable wrapper of the connection point now
                            // rather than waiting for garbage collection.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            // Setting both fields to null returns the provider to its unbound
                            // state. The next add sees the null connection point and runs Init
                            // again.
                            m_ConnectionPoint = null;
                            // With the list null, later remove calls skip the loop and go straight
                            // to the finally block.
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a call-state handler through the same shared connection point that every
        /// other event uses. Whichever add method runs first on an unbound provider is the one that
        /// triggers Init.
        /// </summary>
        public void add_OnCallStateChanged(_IEMBaseAxEvents_OnCallStateChangedEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                // Only m_OnCallStateChangedDelegate is set, so only remove_OnCallStateChanged can
                // match this helper, even if the same object also subscribed to other events with
                // the same method.
                eventSinkHelper.m_OnCallStateChangedDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Works like remove_OnNetworkChanged, for call-state handlers. Example: the list holds A
        /// for OnNetworkChanged and then B for OnCallStateChanged. Removing B reads count 2, skips
        /// index 0 because its call-state field is null, removes index 1 and unadvises B's cookie.
        /// It then breaks because 2 &gt; 1, keeping the connection point for A.
        /// </summary>
        public void remove_OnCallStateChanged(_IEMBaseAxEvents_OnCallStateChangedEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnCallStateChangedDelegate != null) && eventSinkHelper.m_OnCallStateChangedDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // count is compared as it was before removal. A count of 1 means the
                            // list is now empty, so execution falls through to the release below.
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a DTMF handler. The helper gets its own cookie, separate from any other DTMF
        /// helper.
        /// </summary>
        public void add_OnDTMF(_IEMBaseAxEvents_OnDTMFEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                // Advise runs while the lock is held, so a remove on another thread cannot release
                // the connection point between the null check above and this call.
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnDTMFDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Example: a DTMF handler D added twice gives helpers at indexes 0 and 1. The first
        /// remove_OnDTMF(D) removes index 0 while count is 2, so everything stays bound. The second
        /// call finds the other helper now at index 0 with count 1, so it releases the connection
        /// point.
        /// </summary>
        public void remove_OnDTMF(_IEMBaseAxEvents_OnDTMFEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // A delegate of a different type with the same target and method never
                        // matches, because delegate Equals also requires the same type. Each
                        // remove method only inspects its own event's field.
                        if (((eventSinkHelper.m_OnDTMFDelegate != null) && eventSinkHelper.m_OnDTMFDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            // The release comes after Unadvise, so the last subscription is
                            // cancelled while the wrapper is still usable.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a caller-ID handler. If Init or Advise throws, the exception propagates and
        /// no helper is recorded, so a later remove with the same handler finds nothing to undo.
        /// </summary>
        public void add_OnCallerId(_IEMBaseAxEvents_OnCallerIdEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnCallerIdDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes the first caller-ID subscription equal to handler. Other events' subscriptions
        /// are untouched unless the removed helper was the last one overall.
        /// </summary>
        public void remove_OnCallerId(_IEMBaseAxEvents_OnCallerIdEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // For a combined multicast delegate, Equals compares whole invocation
                        // lists. Removing only one part of a combined delegate that was added as a
                        // whole therefore finds no match.
                        if (((eventSinkHelper.m_OnCallerIdDelegate != null) && eventSinkHelper.m_OnCallerIdDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a message handler. Every add method, whatever its event, grows the same
        /// m_aEventSinkHelpers list.
        /// </summary>
        public void add_OnMessage(_IEMBaseAxEvents_OnMessageEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                // m_OnMessageDelegate is the only field written, so remove_OnMessage is the only
                // method that can later find this helper.
                eventSinkHelper.m_OnMessageDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one message subscription. Helpers for all other events share the list and pass
        /// through the field check below with a null field.
        /// </summary>
        public void remove_OnMessage(_IEMBaseAxEvents_OnMessageEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnMessageDelegate != null) && eventSinkHelper.m_OnMessageDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            // After this release the connection point and list stay null until the
                            // next add, so a remove arriving in between returns at the null check.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a presence-state handler with its own cookie, independent of any other
        /// handler for the same event.
        /// </summary>
        public void add_OnPresenceStateChanged(_IEMBaseAxEvents_OnPresenceStateChangedEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnPresenceStateChangedDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Example: the only helper is presence handler P. Removing P reads count 1, removes index
        /// 0 and unadvises P's cookie. Because 1 is not greater than 1, it releases the connection
        /// point and sets both fields to null.
        /// </summary>
        public void remove_OnPresenceStateChanged(_IEMBaseAxEvents_OnPresenceStateChangedEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnPresenceStateChangedDelegate != null) && eventSinkHelper.m_OnPresenceStateChangedDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a messages-waiting handler. Several add calls build up as many helpers as
        /// there were calls, in call order.
        /// </summary>
        public void add_OnMessagesWaiting(_IEMBaseAxEvents_OnMessagesWaitingEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnMessagesWaitingDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes at most one messages-waiting helper per call. A loop that ends without a match
        /// leaves the list and connection point exactly as they were.
        /// </summary>
        public void remove_OnMessagesWaiting(_IEMBaseAxEvents_OnMessagesWaitingEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Matching is by delegate equality, not by reference, so a delegate
                        // recreated from the same method and target removes the subscription added
                        // earlier.
                        if (((eventSinkHelper.m_OnMessagesWaitingDelegate != null) && eventSinkHelper.m_OnMessagesWaitingDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a balance handler. Like every add method, it calls Init only when no
        /// connection point is held.
        /// </summary>
        public void add_OnBalance(_IEMBaseAxEvents_OnBalanceEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnBalanceDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one balance subscription matched by delegate equality, using the cookie recorded
        /// when it was added.
        /// </summary>
        public void remove_OnBalance(_IEMBaseAxEvents_OnBalanceEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Example: balance handlers X and then Y are added. remove_OnBalance(Y)
                        // rejects index 0 because X is not equal and matches index 1. With count
                        // 2, the connection point stays for X.
                        if (((eventSinkHelper.m_OnBalanceDelegate != null) && eventSinkHelper.m_OnBalanceDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a can-call handler. Its helper is appended after any existing helpers,
        /// whatever their events.
        /// </summary>
        public void add_OnCanCall(_IEMBaseAxEvents_OnCanCallEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnCanCallDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one can-call subscription. If other helpers remain, only this cookie is
        /// unadvised.
        /// </summary>
        public void remove_OnCanCall(_IEMBaseAxEvents_OnCanCallEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnCanCallDelegate != null) && eventSinkHelper.m_OnCanCallDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // count > 1 uses the size before RemoveAt, so with count 2 one helper
                            // remains and the break keeps everything bound.
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a phone-key handler. The cookie and delegate are both in place on the helper
        /// before it joins the list.
        /// </summary>
        public void add_OnPhoneKey(_IEMBaseAxEvents_OnPhoneKeyEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnPhoneKeyDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one phone-key subscription. When several are equal, the first one in the list is
        /// the one removed.
        /// </summary>
        public void remove_OnPhoneKey(_IEMBaseAxEvents_OnPhoneKeyEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnPhoneKeyDelegate != null) && eventSinkHelper.m_OnPhoneKeyDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an off-hook handler. Initialization happens here only if no other
        /// subscription currently holds the connection point.
        /// </summary>
        public void add_OnPhoneOffHook(_IEMBaseAxEvents_OnPhoneOffHookEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnPhoneOffHookDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one off-hook subscription.
        /// </summary>
        public void remove_OnPhoneOffHook(_IEMBaseAxEvents_OnPhoneOffHookEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnPhoneOffHookDelegate != null) && eventSinkHelper.m_OnPhoneOffHookDelegate.Equals(handler)))
                        {
                            // Unadvise uses the cookie that add_OnPhoneOffHook stored on this very
                            // helper, so only that subscription is cancelled.
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a function-key handler. The lock covers Init, Advise and the list append as
        /// one step.
        /// </summary>
        public void add_OnPhoneFunctionKey(_IEMBaseAxEvents_OnPhoneFunctionKeyEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnPhoneFunctionKeyDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one function-key subscription. After a match the loop always breaks, so it never
        /// reads past the shortened list.
        /// </summary>
        public void remove_OnPhoneFunctionKey(_IEMBaseAxEvents_OnPhoneFunctionKeyEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Helpers whose function-key field is null, because they were added for
                        // other events, are passed over without calling Equals.
                        if (((eventSinkHelper.m_OnPhoneFunctionKeyDelegate != null) && eventSinkHelper.m_OnPhoneFunctionKeyDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an end-of-play handler, creating a fresh helper and cookie for it.
        /// </summary>
        public void add_OnEndPlay(_IEMBaseAxEvents_OnEndPlayEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnEndPlayDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one end-of-play subscription. With no subscriptions at all, the list is null and
        /// the method only takes and releases the lock.
        /// </summary>
        public void remove_OnEndPlay(_IEMBaseAxEvents_OnEndPlayEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnEndPlayDelegate != null) && eventSinkHelper.m_OnEndPlayDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            // Only the last removal across all events releases the wrapper.
                            // Removing end-of-play handlers while other events are subscribed
                            // never reaches this line.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a microphone-level handler. A failure in Init or Advise leaves no trace in
        /// the list.
        /// </summary>
        public void add_OnLevelMicro(_IEMBaseAxEvents_OnLevelMicroEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnLevelMicroDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one microphone-level subscription matched by delegate equality.
        /// </summary>
        public void remove_OnLevelMicro(_IEMBaseAxEvents_OnLevelMicroEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // The null test comes first, so Equals is called only on helpers created
                        // by add_OnLevelMicro.
                        if (((eventSinkHelper.m_OnLevelMicroDelegate != null) && eventSinkHelper.m_OnLevelMicroDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a speaker-level handler through the shared connection point.
        /// </summary>
        public void add_OnLevelSpeakers(_IEMBaseAxEvents_OnLevelSpeakersEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnLevelSpeakersDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one speaker-level subscription. If it was the only helper, the provider becomes
        /// unbound until the next add.
        /// </summary>
        public void remove_OnLevelSpeakers(_IEMBaseAxEvents_OnLevelSpeakersEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnLevelSpeakersDelegate != null) && eventSinkHelper.m_OnLevelSpeakersDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a visual-message-waiting handler as its own COM subscription.
        /// </summary>
        public void add_OnVisualMessageWaiting(_IEMBaseAxEvents_OnVisualMessageWaitingEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnVisualMessageWaitingDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one visual-message-waiting subscription.
        /// </summary>
        public void remove_OnVisualMessageWaiting(_IEMBaseAxEvents_OnVisualMessageWaitingEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnVisualMessageWaitingDelegate != null) && eventSinkHelper.m_OnVisualMessageWaitingDelegate.Equals(handler)))
                        {
                            // The entry leaves the list before Unadvise runs. Neither step is
                            // repeated for the same helper, because the loop breaks on every path
                            // after a match.
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a silence handler, with the same Init-on-demand rule as the other add
        /// methods.
        /// </summary>
        public void add_OnSilence(_IEMBaseAxEvents_OnSilenceEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnSilenceDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one silence subscription. Handlers registered twice need two calls.
        /// </summary>
        public void remove_OnSilence(_IEMBaseAxEvents_OnSilenceEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnSilenceDelegate != null) && eventSinkHelper.m_OnSilenceDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a microphone-meter handler with its own helper.
        /// </summary>
        public void add_OnMicroMeter(_IEMBaseAxEvents_OnMicroMeterEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnMicroMeterDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one microphone-meter subscription by delegate equality, keeping the connection
        /// point while other helpers exist.
        /// </summary>
        public void remove_OnMicroMeter(_IEMBaseAxEvents_OnMicroMeterEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnMicroMeterDelegate != null) && eventSinkHelper.m_OnMicroMeterDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a speaker-meter handler through the shared connection point.
        /// </summary>
        public void add_OnSpeakersMeter(_IEMBaseAxEvents_OnSpeakersMeterEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnSpeakersMeterDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one speaker-meter subscription. If it was the last helper overall, the provider
        /// releases the connection point and returns to the unbound state.
        /// </summary>
        public void remove_OnSpeakersMeter(_IEMBaseAxEvents_OnSpeakersMeterEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnSpeakersMeterDelegate != null) && eventSinkHelper.m_OnSpeakersMeterDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a video-size handler. Its helper and cookie are added alongside those of
        /// every other event.
        /// </summary>
        public void add_OnVideoSize(_IEMBaseAxEvents_OnVideoSizeEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnVideoSizeDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one video-size subscription matched by delegate equality.
        /// </summary>
        public void remove_OnVideoSize(_IEMBaseAxEvents_OnVideoSizeEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnVideoSizeDelegate != null) && eventSinkHelper.m_OnVideoSizeDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a video-preview-size handler. It is matched separately from video-size
        /// handlers because it uses a different delegate field.
        /// </summary>
        public void add_OnVideoPreviewSize(_IEMBaseAxEvents_OnVideoPreviewSizeEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnVideoPreviewSizeDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one video-preview-size subscription. A video-size helper is never removed here,
        /// since only m_OnVideoPreviewSizeDelegate is checked.
        /// </summary>
        public void remove_OnVideoPreviewSize(_IEMBaseAxEvents_OnVideoPreviewSizeEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnVideoPreviewSizeDelegate != null) && eventSinkHelper.m_OnVideoPreviewSizeDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an upgrade handler as its own COM subscription.
        /// </summary>
        public void add_OnUpgrade(_IEMBaseAxEvents_OnUpgradeEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnUpgradeDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one upgrade subscription, releasing the connection point only when no helper of
        /// any kind remains.
        /// </summary>
        public void remove_OnUpgrade(_IEMBaseAxEvents_OnUpgradeEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnUpgradeDelegate != null) && eventSinkHelper.m_OnUpgradeDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a hook-message handler. Init runs first if the provider is unbound.
        /// </summary>
        public void add_OnHookMessage(_IEMBaseAxEvents_OnHookMessageEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnHookMessageDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one hook-message subscription. Calling it for a handler never added has no
        /// effect.
        /// </summary>
        public void remove_OnHookMessage(_IEMBaseAxEvents_OnHookMessageEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnHookMessageDelegate != null) && eventSinkHelper.m_OnHookMessageDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes a trace-callback handler with its own helper and cookie.
        /// </summary>
        public void add_OnTraceCallback(_IEMBaseAxEvents_OnTraceCallbackEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                int cookie = 0;
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                eventSinkHelper = (new _IEMBaseAxEvents_SinkHelper());
                m_ConnectionPoint.Advise(((object)(eventSinkHelper)), out cookie);
                eventSinkHelper.m_dwCookie = (cookie);
                eventSinkHelper.m_OnTraceCallbackDelegate = (handler);
                m_aEventSinkHelpers.Add(((object)(eventSinkHelper)));
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one trace-callback subscription, unadvising only the matched cookie.
        /// </summary>
        public void remove_OnTraceCallback(_IEMBaseAxEvents_OnTraceCallbackEventHandler handler)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                int count = 0; int index = 0;
                _IEMBaseAxEvents_SinkHelper eventSinkHelper = null;
                if ((m_aEventSinkHelpers != null))
                {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index++)
                    {
                        eventSinkHelper = ((_IEMBaseAxEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((eventSinkHelper.m_OnTraceCallbackDelegate != null) && eventSinkHelper.m_OnTraceCallbackDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            // Reached only when the removed trace helper was the last helper
                            // overall. The release and the two nulls together make the next add
                            // start again with Init.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Stores the container without connecting to it; no COM call happens until the first add
        /// method runs Init. The cast throws InvalidCastException when container does not implement
        /// IConnectionPointContainer, so construction fails on any other object.
        /// </summary>
        public _IEMBaseAxEvents_EventProvider(object container)
        {
            // With trackResurrection false, the reference stops tracking once the container
            // becomes eligible for finalization. The provider therefore never extends the
            // container's lifetime.
            m_wkConnectionPointContainer = (new System.WeakReference(((IConnectionPointContainer)(container)), false));
        }

        /// <summary>
        /// Looks up the non-public instance method named Finalize on the runtime type and invokes
        /// it now. It then suppresses finalization so the garbage collector does not run it a
        /// second time.
        /// </summary>
        public void Dispose()
        {
            // GetMethod searches with Instance | NonPublic, which also finds the protected
            // Finalize inherited from Object when the type declares none. Invoke passes no
            // arguments.
            GetType().GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            // Runs only after the invoke returns. If Finalize throws, this line is skipped and the
            // object stays registered for finalization.
            System.GC.SuppressFinalize(this);
        }
    }
}
