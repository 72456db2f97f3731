/*
 * Connects .NET event subscriptions to the messenger's COM connection point. Each add_ call
 * creates a new DMessengerEvents_SinkHelper that carries one handler, advises it to the connection
 * point and keeps it in a list along with the cookie that Advise returned. Each remove_ call finds
 * the first helper whose delegate for that event equals the handler, unadvises it by cookie and
 * drops it. The connection point is looked up lazily by Init from the wrapped object, which the
 * constructor holds only through a weak reference. The connection point and the helper list are
 * created together in Init and cleared together when the last helper of any event is removed, all
 * under a monitor lock on the provider instance.
 */
namespace OutlookPresenceProviderLib {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    ///  The DMessengerEvents_EventProvider class implements the DMessengerEvents
    ///  event interface
    /// </summary>
    internal sealed partial class DMessengerEvents_EventProvider : DMessengerEvents_Event, System.IDisposable {
        
        ///  A reference to the server's connection point container object, from which we
        ///  can obtain the connection point object.
        private System.WeakReference m_wkConnectionPointContainer;
        
        ///  The list of event sink helpers advised to the connection point
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        ///  ConnectionPoint object we use to advise event sinks
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Callers run this only while holding the lock and only when m_ConnectionPoint is null, so
        /// the connection point and the helper list always come into being together. It needs the
        /// wrapped object to still be alive, because the weak reference's Target is read and
        /// FindConnectionPoint is called through it.
        /// </summary>
        private void Init() {
            // Get the _DMessengerEvents IConnectionPoint object
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp;
            // These sixteen bytes form the interface ID of the event sink interface.
            // FindConnectionPoint returns the connection point registered for that ID, and under
            // COM rules every helper later passed to Advise must implement that same interface, or
            // the connection point refuses it.
            System.Guid SinkGUID = new System.Guid(new byte[] { 182, 166, 166, 201, 193, 155, 165, 67, 176, 107, 229, 136, 116, 238, 188, 150 });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref SinkGUID, out tmp);
            // Create arraylist to hold delegates
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmp));
            // The list starts empty. Add methods append one helper per subscription, and a remove
            // that takes out the only remaining helper sets the list back to null.
            m_aEventSinkHelpers = new ArrayList();
        }
        
        ///  Adds an event handler for the OnGroupAdded event.
        public void add_OnGroupAdded(DMessengerEvents_OnGroupAddedEventHandler handler) {
            // The flag records whether Monitor.Enter really acquired the lock, so the finally
            // block exits only a lock that is held, even if an exception interrupts Enter.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null connection point means either nothing has been added yet or the last
                // helper was removed, which also nulled the list. Init rebuilds both fields before
                // Advise and Add use them.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Advise registers a fresh helper on every call. Adding the same handler twice
                // therefore produces two helpers with two separate cookies. If Advise throws, the
                // helper is never put in the list and the finally block still releases the lock.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                // The cookie identifies this one registration to the connection point, and the
                // matching remove method hands it back to Unadvise.
                tmpSinkHelper.m_dwCookie = cookie;
                // Each helper carries only this one delegate and its other delegate fields stay
                // null. That is how the remove methods for the other events pass over this helper.
                tmpSinkHelper.m_OnGroupAddedDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                // This runs whether the body finished or threw, so a failing Init or Advise never
                // leaves the provider locked.
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnGroupAdded event.
        public void remove_OnGroupAdded(DMessengerEvents_OnGroupAddedEventHandler handler) {
            // Removal takes the same lock as the add methods, so it never sees a helper that has
            // been advised but not yet put in the list.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list means nothing is registered, either before the first add or after
                // the last removal, and the call then does nothing.
                if ((m_aEventSinkHelpers != null)) {
                    // The count is read once, before any removal. That is sound because the loop
                    // breaks right after RemoveAt, so the shortened list is never indexed with the
                    // old count.
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        // Only add methods append to the list, and each appends a
                        // DMessengerEvents_SinkHelper, so this cast holds for every element.
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Helpers created for other events have this field null and are skipped.
                        // Delegate equality compares target and method, so a new delegate built
                        // from the same instance method matches the one that was added.
                        if (((tmpSinkHelper.m_OnGroupAddedDelegate != null) 
                                    && (tmpSinkHelper.m_OnGroupAddedDelegate.Equals(handler) == true))) {
                            // Only the first matching helper is taken out. A handler that was
                            // added twice must be removed twice to end both registrations.
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise with the stored cookie ends this helper's registration on
                            // the connection point.
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // numEventSinks is the count from before RemoveAt, so a value above 1
                            // means other helpers remain and the connection point must stay open.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // This is reached only when the removed helper was the last of any
                            // event. The runtime wrapper's reference to the connection point is
                            // released, and both fields are nulled so the next add runs Init
                            // again.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnGroupRemoved event.
        public void add_OnGroupRemoved(DMessengerEvents_OnGroupRemovedEventHandler handler) {
            // The lock object is the provider instance itself, so every add and remove on it, for
            // any event, is serialised.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // After a full teardown by some remove method, this check is what reopens the
                // connection point for the new subscription.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // The helper is advised before its delegate is assigned below. The cookie only
                // becomes known once Advise returns, which is why the helper's fields are filled
                // in afterwards.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // A null handler passed here is stored as null. Because of the null check in the
                // remove method, no remove call ever matches that helper.
                tmpSinkHelper.m_OnGroupRemovedDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnGroupRemoved event.
        public void remove_OnGroupRemoved(DMessengerEvents_OnGroupRemovedEventHandler handler) {
            // The same lock-flag pattern as every other method, so a remove and an add on
            // different threads never interleave on the list.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Calling remove before any add, or after everything was removed, is a silent
                // no-op rather than an error.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Example: with one OnGroupRemoved handler registered, numEventSinks is 1.
                        // The helper at index 0 matches and is removed, the list becomes empty,
                        // and the test below fails, so the teardown runs and both fields end up
                        // null.
                        if (((tmpSinkHelper.m_OnGroupRemovedDelegate != null) 
                                    && (tmpSinkHelper.m_OnGroupRemovedDelegate.Equals(handler) == true))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise uses the cookie captured at add time. The cookie, not the
                            // delegate, is what the connection point knows the registration by.
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // ReleaseComObject drops the runtime wrapper's reference right away
                            // instead of waiting for garbage collection, and the field is nulled
                            // at once so no later call reaches the released wrapper.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnGroupNameChanged event.
        public void add_OnGroupNameChanged(DMessengerEvents_OnGroupNameChangedEventHandler handler) {
            // Monitor.Enter with a ref flag lets the finally block tell a lock that was taken from
            // one that was not.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init runs at most once per open period: it runs here only when the field is
                // null, and the field is non-null from Init until the last removal.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Each Advise call opens a separate registration, so every subscription costs one
                // connection-point entry and one list element.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The helper is stored in the list with exactly this event's delegate field set.
                // The remove method relies on that pairing to find it.
                tmpSinkHelper.m_OnGroupNameChangedDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnGroupNameChanged event.
        public void remove_OnGroupNameChanged(DMessengerEvents_OnGroupNameChangedEventHandler handler) {
            // Removal mirrors the add under the same monitor, keeping the list and the connection
            // point consistent with each other.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                if ((m_aEventSinkHelpers != null)) {
                    // The count covers helpers for every event, not just this one. The connection
                    // point survives as long as any handler of any event is registered.
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // If no helper matches, for example a handler that was never added, the
                        // loop simply runs out and nothing changes.
                        if (((tmpSinkHelper.m_OnGroupNameChangedDelegate != null) 
                                    && (tmpSinkHelper.m_OnGroupNameChangedDelegate.Equals(handler) == true))) {
                            // The helper is dropped from the list before Unadvise. If Unadvise
                            // throws, the helper is already gone from the list and the exception
                            // leaves through the finally block, which releases the lock.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // When other helpers remain, the method stops after this single
                            // removal and leaves the connection point open.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // Only the final removal reaches this point, leaving the provider in
                            // the same state as before its first add.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactAddedToGroup event.
        public void add_OnContactAddedToGroup(DMessengerEvents_OnContactAddedToGroupEventHandler handler) {
            // As elsewhere, the lock guards the lazy Init, the Advise and the list update as one
            // unit.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // The list is never checked separately here. Whenever the connection point is
                // non-null the list is non-null too, because Init creates both and teardown clears
                // both.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // The out parameter receives the cookie chosen by the connection point. The value
                // set just above is only an initial value.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Assigning the delegate ties this helper to the OnContactAddedToGroup
                // subscription. The helper's other delegate fields stay null.
                tmpSinkHelper.m_OnContactAddedToGroupDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactAddedToGroup event.
        public void remove_OnContactAddedToGroup(DMessengerEvents_OnContactAddedToGroupEventHandler handler) {
            // The lock flag keeps Monitor.Exit from being called for a lock that was never
            // entered.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Null here means no connection point is open either, so there is nothing to
                // unadvise.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Matching uses delegate Equals, not reference identity. A handler rebuilt
                        // from the same method and target finds the helper created for the
                        // original.
                        if (((tmpSinkHelper.m_OnContactAddedToGroupDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactAddedToGroupDelegate.Equals(handler) == true))) {
                            // Removing by index shifts the later helpers down one place. That is
                            // harmless here because the loop stops right after.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Example: with helpers for OnSignin, OnContactAddedToGroup and
                            // OnSignout, removing the middle one sees numEventSinks 3, breaks
                            // here, and keeps the connection point for the other two.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // With the list now empty, the connection point is released and both
                            // fields are set to null together.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactRemovedFromGroup event.
        public void add_OnContactRemovedFromGroup(DMessengerEvents_OnContactRemovedFromGroupEventHandler handler) {
            // Every subscription, whatever the event, goes through this same lock, lazy Init,
            // Advise and list-append sequence.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // On first use the connection point is looked up here, which is the first time the
                // wrapped object is touched after construction.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // A failing Advise propagates to the caller. Because Init has already run, the
                // connection point and the empty list then stay in place for the next attempt.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The handler is stored only on this helper. Other subscriptions, even to the same
                // event, have their own helpers.
                tmpSinkHelper.m_OnContactRemovedFromGroupDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactRemovedFromGroup event.
        public void remove_OnContactRemovedFromGroup(DMessengerEvents_OnContactRemovedFromGroupEventHandler handler) {
            // Removal runs under the same lock as every add.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list leaves nothing to search, so the method returns without touching the
                // connection point.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // A helper whose delegate field for this event is null belongs to another
                        // event and is skipped by the null check before Equals is called.
                        if (((tmpSinkHelper.m_OnContactRemovedFromGroupDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactRemovedFromGroupDelegate.Equals(handler) == true))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // After Unadvise the connection point no longer holds this helper,
                            // although the provider's list has already released it one line
                            // earlier.
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // Teardown happens only when this removal emptied the list. Otherwise
                            // the break above leaves everything as it was.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnIMWindowCreated event.
        public void add_OnIMWindowCreated(DMessengerEvents_OnIMWindowCreatedEventHandler handler) {
            // Monitor.Enter is given the ref flag so an exception cannot leave the lock taken
            // without the finally block knowing.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Subscribing after a complete teardown is supported: the null field sends control
                // back through Init, which fetches the connection point again from the weakly held
                // container.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Each registration needs its own helper, because the cookie belongs to the helper
                // passed to Advise.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only this delegate field is set, so this helper is found only by
                // remove_OnIMWindowCreated.
                tmpSinkHelper.m_OnIMWindowCreatedDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnIMWindowCreated event.
        public void remove_OnIMWindowCreated(DMessengerEvents_OnIMWindowCreatedEventHandler handler) {
            // The same monitor as all other members, so concurrent removes for different events
            // cannot both decide they emptied the list.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // The guard treats a torn-down provider and a never-used one the same way.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Delegate equality lets a caller unsubscribe with a freshly created
                        // delegate, as long as it wraps the same method on the same target.
                        if (((tmpSinkHelper.m_OnIMWindowCreatedDelegate != null) 
                                    && (tmpSinkHelper.m_OnIMWindowCreatedDelegate.Equals(handler) == true))) {
                            // Just one helper leaves the list per call, even if several helpers
                            // hold equal handlers.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Because the count was captured before the removal, 2 means one
                            // helper is left and the connection point stays open, while 1 means
                            // none are left.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // This path releases the connection point wrapper and resets the state
                            // so that Init runs again on the next add.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnIMWindowDestroyed event.
        public void add_OnIMWindowDestroyed(DMessengerEvents_OnIMWindowDestroyedEventHandler handler) {
            // The lock is entered before the null test on the connection point, so two threads
            // cannot both run Init.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init depends on the wrapped object's weak reference still resolving. That
                // precondition matters here whenever the connection point has to be looked up
                // again.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // The helper is registered with the connection point before it goes into the list.
                // The lock keeps removals from observing that gap.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The stored delegate is what remove_OnIMWindowDestroyed compares against when
                // searching.
                tmpSinkHelper.m_OnIMWindowDestroyedDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnIMWindowDestroyed event.
        public void remove_OnIMWindowDestroyed(DMessengerEvents_OnIMWindowDestroyedEventHandler handler) {
            // Removal for this event uses the same locking and search pattern as the others.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // No list means no registrations and no open connection point.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Example: removing a handler that was never added compares it against
                        // every helper, finds no equal OnIMWindowDestroyed delegate, and leaves
                        // the list and the connection point untouched.
                        if (((tmpSinkHelper.m_OnIMWindowDestroyedDelegate != null) 
                                    && (tmpSinkHelper.m_OnIMWindowDestroyedDelegate.Equals(handler) == true))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise uses the helper's own cookie, so only this registration is
                            // ended and other helpers advised to the same connection point are
                            // unaffected.
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // Reached only after the count showed this was the sole remaining
                            // helper. The connection point is released and both fields go back to
                            // null.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnIMWindowContactAdded event.
        public void add_OnIMWindowContactAdded(DMessengerEvents_OnIMWindowContactAddedEventHandler handler) {
            // The lock serialises this subscription against all other adds and removes on the
            // provider.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // The connection point is rebuilt lazily, so a provider that never gets a
                // subscription never calls into the wrapped object.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Advise hands the helper to the connection point and returns the cookie that
                // identifies the registration.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The handler is stored on the helper so that the removal search can later find it
                // by delegate equality.
                tmpSinkHelper.m_OnIMWindowContactAddedDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnIMWindowContactAdded event.
        public void remove_OnIMWindowContactAdded(DMessengerEvents_OnIMWindowContactAddedEventHandler handler) {
            // Same lock discipline as every member.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // This guard also covers calls that arrive after teardown, when the list has been
                // set to null.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // The null test comes first, so Equals is never called on a missing
                        // delegate.
                        if (((tmpSinkHelper.m_OnIMWindowContactAddedDelegate != null) 
                                    && (tmpSinkHelper.m_OnIMWindowContactAddedDelegate.Equals(handler) == true))) {
                            // The helper leaves the list here, and its registration is ended on
                            // the next line.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Other helpers, for this or any other event, keep the connection
                            // point open.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The last helper is gone, so the connection point wrapper is released
                            // and the shared fields are reset.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnIMWindowContactRemoved event.
        public void add_OnIMWindowContactRemoved(DMessengerEvents_OnIMWindowContactRemovedEventHandler handler) {
            // The lock-taken flag lets the finally block exit safely on every path out of the try.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init sets the connection point and a new empty list. Both are needed by the
                // lines below.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Each call produces a new registration with its own cookie, independent of any
                // other helper.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Storing the handler here is what links this helper to the
                // OnIMWindowContactRemoved subscription.
                tmpSinkHelper.m_OnIMWindowContactRemovedDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnIMWindowContactRemoved event.
        public void remove_OnIMWindowContactRemoved(DMessengerEvents_OnIMWindowContactRemovedEventHandler handler) {
            // Removal takes the same lock as the adds.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Without a list there is nothing registered to remove.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Only helpers whose OnIMWindowContactRemoved delegate equals the handler
                        // qualify. All others are passed over.
                        if (((tmpSinkHelper.m_OnIMWindowContactRemovedDelegate != null) 
                                    && (tmpSinkHelper.m_OnIMWindowContactRemovedDelegate.Equals(handler) == true))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // The stored cookie is what identifies this registration to Unadvise.
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((numEventSinks > 1)) {
                                // A count above 1 before removal means the list still has entries,
                                // so the method stops here.
                                break;
                            }
                            // The list is now empty, so the connection point is released and the
                            // fields are nulled until the next add.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnAppShutdown event.
        public void add_OnAppShutdown(DMessengerEvents_OnAppShutdownEventHandler handler) {
            // This is the same subscription sequence as the other events: lock, lazy Init, Advise,
            // then append.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Any earlier teardown is undone here by calling Init again.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // The connection point records the helper and issues the cookie needed later for
                // Unadvise.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only this one delegate field is set on the new helper.
                tmpSinkHelper.m_OnAppShutdownDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnAppShutdown event.
        public void remove_OnAppShutdown(DMessengerEvents_OnAppShutdownEventHandler handler) {
            // The same monitor protects removals for every event.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Removing when nothing is registered does nothing.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Equality is checked only on this event's field, so helpers for other
                        // events never match.
                        if (((tmpSinkHelper.m_OnAppShutdownDelegate != null) 
                                    && (tmpSinkHelper.m_OnAppShutdownDelegate.Equals(handler) == true))) {
                            // Only the first equal helper is removed, leaving any duplicates in
                            // place.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // When helpers remain, the connection point stays as it is.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The final removal releases the connection point and clears the
                            // shared state.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnSignin event.
        public void add_OnSignin(DMessengerEvents_OnSigninEventHandler handler) {
            // The lock is held across Init, Advise and the list append so that the three stay
            // consistent.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // The first subscription, or the first one after teardown, opens the connection
                // point here.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Every Advise creates its own registration, even when an equal handler was
                // already subscribed.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The OnSignin delegate is the key that remove_OnSignin searches for.
                tmpSinkHelper.m_OnSigninDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnSignin event.
        public void remove_OnSignin(DMessengerEvents_OnSigninEventHandler handler) {
            // Removal takes the same lock as the adds.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list means there are no registrations and no connection point.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Example: with helpers [OnSignin A, OnSignout B, OnSignin C],
                        // remove_OnSignin(C) skips index 0 because A does not equal C and skips
                        // index 1 because its OnSignin field is null. Index 2 matches, so it is
                        // removed and unadvised, and since numEventSinks is 3 the loop breaks and
                        // keeps the connection point.
                        if (((tmpSinkHelper.m_OnSigninDelegate != null) 
                                    && (tmpSinkHelper.m_OnSigninDelegate.Equals(handler) == true))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // The cookie ties Unadvise to exactly the registration made for this
                            // helper.
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((numEventSinks > 1)) {
                                // Other helpers remain, so the method stops here.
                                break;
                            }
                            // This was the last helper of any event, so the connection point is
                            // released and both fields are reset.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnSignout event.
        public void add_OnSignout(DMessengerEvents_OnSignoutEventHandler handler) {
            // The same lock-taken pattern guards this subscription.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // The null test and Init run under the lock, so the connection point is looked up
                // only once per open period.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // The helper is registered here, and the cookie comes back through the out
                // parameter.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The OnSignout delegate is stored on a helper dedicated to this subscription.
                tmpSinkHelper.m_OnSignoutDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnSignout event.
        public void remove_OnSignout(DMessengerEvents_OnSignoutEventHandler handler) {
            // Removal runs under the same monitor as every add.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // No list means nothing to unsubscribe.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // A helper qualifies only if its OnSignout delegate is set and equals the
                        // handler.
                        if (((tmpSinkHelper.m_OnSignoutDelegate != null) 
                                    && (tmpSinkHelper.m_OnSignoutDelegate.Equals(handler) == true))) {
                            // The first match leaves the list and is unadvised next.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // More than one helper before removal means at least one remains.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The connection point wrapper is released only once the list has
                            // become empty.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactListAdd event.
        public void add_OnContactListAdd(DMessengerEvents_OnContactListAddEventHandler handler) {
            // The lock protects the shared connection point and list during this subscription.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null connection point starts the lazy lookup through Init.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Each call adds a separate registration to the connection point.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // This helper answers only to remove_OnContactListAdd, since no other delegate
                // field is set.
                tmpSinkHelper.m_OnContactListAddDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactListAdd event.
        public void remove_OnContactListAdd(DMessengerEvents_OnContactListAddEventHandler handler) {
            // The same lock as everywhere else.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A call made after teardown or before any add finds null and returns.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Helpers for other events have a null field here and are skipped.
                        if (((tmpSinkHelper.m_OnContactListAddDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactListAddDelegate.Equals(handler) == true))) {
                            // Only the first equal helper is removed.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Remaining helpers keep the connection point alive.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The emptied list triggers the release, and the nulled fields make
                            // the next add run Init.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactListRemove event.
        public void add_OnContactListRemove(DMessengerEvents_OnContactListRemoveEventHandler handler) {
            // The subscription runs entirely under the provider's monitor.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init runs here on first use or after a full teardown.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Advise issues a fresh cookie for this helper.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The handler is kept on the helper so removal can match it by equality.
                tmpSinkHelper.m_OnContactListRemoveDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactListRemove event.
        public void remove_OnContactListRemove(DMessengerEvents_OnContactListRemoveEventHandler handler) {
            // Removal is serialised with every add on this provider.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // No list means no registrations exist.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // The match requires a non-null OnContactListRemove delegate that equals
                        // the handler.
                        if (((tmpSinkHelper.m_OnContactListRemoveDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactListRemoveDelegate.Equals(handler) == true))) {
                            // The helper is removed from the list and then unadvised.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // A count above 1 means helpers are still registered, so the
                            // connection point stays.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The last helper is gone, so the connection point is released and the
                            // state is reset.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnMyFriendlyNameChange event.
        public void add_OnMyFriendlyNameChange(DMessengerEvents_OnMyFriendlyNameChangeEventHandler handler) {
            // The lock flag guarantees that Exit matches a successful Enter.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // After a teardown the connection point is null again, and this branch restores
                // it.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // The helper is registered before it is stored, and the lock hides that gap from
                // removals.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The OnMyFriendlyNameChange delegate is the key for the later removal search.
                tmpSinkHelper.m_OnMyFriendlyNameChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnMyFriendlyNameChange event.
        public void remove_OnMyFriendlyNameChange(DMessengerEvents_OnMyFriendlyNameChangeEventHandler handler) {
            // Removal follows the same locking as the other members.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Nothing is done when no helpers exist.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Delegate equality, not identity, decides the match.
                        if (((tmpSinkHelper.m_OnMyFriendlyNameChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnMyFriendlyNameChangeDelegate.Equals(handler) == true))) {
                            // One helper is removed per call.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // The connection point stays open while other subscriptions exist.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // This runs only when no subscriptions remain, and it releases the
                            // connection point and clears both fields.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnMyStatusChange event.
        public void add_OnMyStatusChange(DMessengerEvents_OnMyStatusChangeEventHandler handler) {
            // The provider-wide lock covers this subscription.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A lazy Init here means the connection point is fetched only when a subscription
                // needs it.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Each subscription gets its own registration and cookie.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only the OnMyStatusChange field is populated on this helper.
                tmpSinkHelper.m_OnMyStatusChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnMyStatusChange event.
        public void remove_OnMyStatusChange(DMessengerEvents_OnMyStatusChangeEventHandler handler) {
            // Removal takes the same monitor as the adds.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list short-circuits the whole search.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Helpers for other events are skipped by the null check.
                        if (((tmpSinkHelper.m_OnMyStatusChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnMyStatusChangeDelegate.Equals(handler) == true))) {
                            // Only the first equal helper is taken out.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Other helpers remaining means no teardown.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The list is empty, so the connection point is released and the
                            // fields are nulled.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnMyPhoneChange event.
        public void add_OnMyPhoneChange(DMessengerEvents_OnMyPhoneChangeEventHandler handler) {
            // The lock guards the shared connection point and list.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init runs only when no connection point is currently open.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Advise registers this helper and returns its cookie.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The handler is stored for the later equality match.
                tmpSinkHelper.m_OnMyPhoneChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnMyPhoneChange event.
        public void remove_OnMyPhoneChange(DMessengerEvents_OnMyPhoneChangeEventHandler handler) {
            // Same lock as the other members.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Without a list there are no registrations.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // The match needs this event's delegate to be non-null and equal to the
                        // handler.
                        if (((tmpSinkHelper.m_OnMyPhoneChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnMyPhoneChangeDelegate.Equals(handler) == true))) {
                            // The matched helper is removed and then unadvised.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Helpers still remain, so the method stops here.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // With no helpers left, the connection point is released and the
                            // shared state cleared.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnMyPropertyChange event.
        public void add_OnMyPropertyChange(DMessengerEvents_OnMyPropertyChangeEventHandler handler) {
            // The subscription runs under the provider-wide monitor.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A lazy Init reopens the connection point if needed.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Every call creates a separate registration.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only the OnMyPropertyChange delegate is set on this helper.
                tmpSinkHelper.m_OnMyPropertyChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnMyPropertyChange event.
        public void remove_OnMyPropertyChange(DMessengerEvents_OnMyPropertyChangeEventHandler handler) {
            // Removal shares the lock with every add.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list means no subscriptions, so the call returns.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Only helpers for this event can match.
                        if (((tmpSinkHelper.m_OnMyPropertyChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnMyPropertyChangeDelegate.Equals(handler) == true))) {
                            // One helper is removed per call.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // The connection point is kept while helpers remain.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The emptied list leads to releasing the connection point and
                            // resetting the fields.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactFriendlyNameChange event.
        public void add_OnContactFriendlyNameChange(DMessengerEvents_OnContactFriendlyNameChangeEventHandler handler) {
            // The lock covers Init, Advise and the append together.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init rebuilds the connection point when it is null.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Advise issues the cookie for this registration.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The handler stored here is what the matching remove method compares against.
                tmpSinkHelper.m_OnContactFriendlyNameChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactFriendlyNameChange event.
        public void remove_OnContactFriendlyNameChange(DMessengerEvents_OnContactFriendlyNameChangeEventHandler handler) {
            // Removal takes the same monitor as the adds.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // No list means no work to do.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // The null check skips helpers that belong to other events.
                        if (((tmpSinkHelper.m_OnContactFriendlyNameChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactFriendlyNameChangeDelegate.Equals(handler) == true))) {
                            // The first equal helper leaves the list.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Other helpers remain, so the connection point stays open.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The last removal releases the connection point and nulls both
                            // fields.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactStatusChange event.
        public void add_OnContactStatusChange(DMessengerEvents_OnContactStatusChangeEventHandler handler) {
            // The provider's monitor serialises this subscription.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null connection point is rebuilt through Init.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // A fresh registration is created with its own cookie.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only the OnContactStatusChange field is set.
                tmpSinkHelper.m_OnContactStatusChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactStatusChange event.
        public void remove_OnContactStatusChange(DMessengerEvents_OnContactStatusChangeEventHandler handler) {
            // Same lock as the other members.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list means nothing is subscribed.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Equality on this event's delegate selects the helper.
                        if (((tmpSinkHelper.m_OnContactStatusChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactStatusChangeDelegate.Equals(handler) == true))) {
                            // Only the first equal helper is removed.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Remaining helpers keep the connection point open.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // Teardown happens only when the list is empty.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactPropertyChange event.
        public void add_OnContactPropertyChange(DMessengerEvents_OnContactPropertyChangeEventHandler handler) {
            // The lock guards the shared state during this subscription.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init runs on first use or after teardown.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Advise registers the helper and returns the cookie.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The delegate stored here identifies the helper for removal.
                tmpSinkHelper.m_OnContactPropertyChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactPropertyChange event.
        public void remove_OnContactPropertyChange(DMessengerEvents_OnContactPropertyChangeEventHandler handler) {
            // Removal shares the same monitor.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Nothing is registered when the list is null.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Helpers whose field for this event is null are skipped.
                        if (((tmpSinkHelper.m_OnContactPropertyChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactPropertyChangeDelegate.Equals(handler) == true))) {
                            // One helper is removed per call.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Helpers remain, so the connection point is kept.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // No helpers are left, so the connection point is released and the
                            // fields cleared.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactBlockChange event.
        public void add_OnContactBlockChange(DMessengerEvents_OnContactBlockChangeEventHandler handler) {
            // This subscription runs under the provider-wide lock.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // The connection point is opened lazily when it is null.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Each call creates a new registration and cookie.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only this event's delegate field is populated.
                tmpSinkHelper.m_OnContactBlockChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactBlockChange event.
        public void remove_OnContactBlockChange(DMessengerEvents_OnContactBlockChangeEventHandler handler) {
            // Same monitor as the add methods.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list ends the call immediately.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // The match is by delegate equality on this event's field.
                        if (((tmpSinkHelper.m_OnContactBlockChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactBlockChangeDelegate.Equals(handler) == true))) {
                            // The first equal helper is removed.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Other helpers keep the connection point alive.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The emptied list releases the connection point and resets the state.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactPagerChange event.
        public void add_OnContactPagerChange(DMessengerEvents_OnContactPagerChangeEventHandler handler) {
            // The lock covers the whole subscription sequence.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init restores the connection point when it is null.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Advise issues this helper's cookie.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The handler is stored for later matching.
                tmpSinkHelper.m_OnContactPagerChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactPagerChange event.
        public void remove_OnContactPagerChange(DMessengerEvents_OnContactPagerChangeEventHandler handler) {
            // Removal takes the same lock.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // No list means no subscriptions.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Only helpers for this event are considered.
                        if (((tmpSinkHelper.m_OnContactPagerChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactPagerChangeDelegate.Equals(handler) == true))) {
                            // One helper leaves per call.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Remaining helpers mean no teardown.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The last helper's removal releases the connection point.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactPhoneChange event.
        public void add_OnContactPhoneChange(DMessengerEvents_OnContactPhoneChangeEventHandler handler) {
            // The provider's monitor serialises this call.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init runs lazily when no connection point is open.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // A separate registration is created for this helper.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only the OnContactPhoneChange delegate is set.
                tmpSinkHelper.m_OnContactPhoneChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactPhoneChange event.
        public void remove_OnContactPhoneChange(DMessengerEvents_OnContactPhoneChangeEventHandler handler) {
            // Same lock as all other members.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list means nothing to remove.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // The helper must carry an equal OnContactPhoneChange delegate to match.
                        if (((tmpSinkHelper.m_OnContactPhoneChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactPhoneChangeDelegate.Equals(handler) == true))) {
                            // The first equal helper is removed.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // The connection point is kept while helpers remain.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // No helpers are left, so the connection point is released and the
                            // fields nulled.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnUnreadEmailChange event.
        public void add_OnUnreadEmailChange(DMessengerEvents_OnUnreadEmailChangeEventHandler handler) {
            // The lock protects the shared state here.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // The connection point is reopened through Init if it is null.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Advise returns the cookie for this registration.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // The handler stored here is the key for removal.
                tmpSinkHelper.m_OnUnreadEmailChangeDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnUnreadEmailChange event.
        public void remove_OnUnreadEmailChange(DMessengerEvents_OnUnreadEmailChangeEventHandler handler) {
            // Removal shares the same monitor.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // A null list means nothing is subscribed.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Helpers for other events are skipped.
                        if (((tmpSinkHelper.m_OnUnreadEmailChangeDelegate != null) 
                                    && (tmpSinkHelper.m_OnUnreadEmailChangeDelegate.Equals(handler) == true))) {
                            // Only the first match is removed.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Other helpers keep the connection point open.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // Teardown releases the connection point once the list is empty.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Adds an event handler for the OnContactResolved event.
        public void add_OnContactResolved(DMessengerEvents_OnContactResolvedEventHandler handler) {
            // The same lock, lazy Init, Advise and append sequence as every other event.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Init is called only when no connection point is open.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Create event sink helper
                DMessengerEvents_SinkHelper tmpSinkHelper = new DMessengerEvents_SinkHelper();
                // Set sink cookie
                int cookie = 0;
                // Each call makes a new registration with its own cookie.
                m_ConnectionPoint.Advise(@tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only the OnContactResolved delegate is set on this helper.
                tmpSinkHelper.m_OnContactResolvedDelegate = handler;
                // Add the pair to the list
                m_aEventSinkHelpers.Add(@tmpSinkHelper);
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        ///  Removes an event handler for the OnContactResolved event.
        public void remove_OnContactResolved(DMessengerEvents_OnContactResolvedEventHandler handler) {
            // Removal runs under the provider's monitor.
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                // Without a list there is nothing to unsubscribe.
                if ((m_aEventSinkHelpers != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // The match requires an equal, non-null OnContactResolved delegate.
                        if (((tmpSinkHelper.m_OnContactResolvedDelegate != null) 
                                    && (tmpSinkHelper.m_OnContactResolvedDelegate.Equals(handler) == true))) {
                            // The first equal helper is removed and then unadvised.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Helpers remain, so the connection point stays open.
                            if ((numEventSinks > 1)) {
                                break;
                            }
                            // The last removal releases the connection point and resets both
                            // fields.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                    }
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Only the wrapped object is stored here, as a weak reference. The connection point is not
        /// looked up until the first add. The cast throws at construction if the object does not
        /// implement IConnectionPointContainer.
        /// </summary>
        public DMessengerEvents_EventProvider(object TypedObjectToWrap) : 
                base() {
            // A weak reference does not keep the COM object alive. With trackResurrection false it
            // is cleared as soon as the object becomes unreachable, before any finalization.
            m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(TypedObjectToWrap)), false);
        }
        
        public void Dispose() {
            // Dispose runs the teardown directly, then SuppressFinalize keeps the garbage
            // collector from running the finalizer a second time for this instance.
            this.TeardownSinkHelpers();
            System.GC.SuppressFinalize(this);
        }
        
        private void TeardownSinkHelpers() {
            bool tmpLockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref tmpLockTaken);
                if ((m_ConnectionPoint != null)) {
                    int numEventSinks = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < numEventSinks); i = (i + 1)) {
                        DMessengerEvents_SinkHelper tmpSinkHelper = ((DMessengerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            finally {
                if (tmpLockTaken) System.Threading.Monitor.Exit(this);
            }
        }
    }
}
