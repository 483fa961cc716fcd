/*
 * Lets .NET code subscribe to a COM source's events through the COM connection-point protocol. The
 * provider wraps the connection-point container given to its constructor. The first add_ call
 * looks up one connection point for a fixed interface ID. Every add_ call then advises a fresh
 * sink that carries a single delegate and the cookie Advise returned. The matching remove_ call
 * unadvises the first sink holding an equal delegate, and when that was the last sink of any kind
 * it releases the connection point so the next add_ starts over. All add_ and remove_ calls lock
 * on the provider itself, so the sink list and the connection point change under one monitor.
 */
#pragma warning disable 1591

namespace AltaLix
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;
    
    
    // Event Source Class
    internal sealed partial class _IFrameXEvents_EventProvider : _IFrameXEvents_Event, IDisposable
    {
        
        // Private Variables
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink per successful add_ call, whatever event it serves. It is created in Init and
        /// cleared together with m_ConnectionPoint, so it is null before the first subscription and
        /// again after the last removal.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// One connection point shared by every event of this provider, so sinks for different
        /// events are all advised and unadvised here. Null means Init must run before the next
        /// Advise.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Resolves the connection point and starts an empty sink list. The add_ methods call it
        /// under the provider lock whenever m_ConnectionPoint is null, so a provider that lost its
        /// last sink looks the point up again on its next subscription.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            // Interface ID of the outgoing event interface requested from the container, built
            // from sixteen raw bytes in the layout the Guid(byte[]) constructor expects.
            Guid iidConnectionPoint = ((Guid)(new Guid(new byte[] {
                            231,
                            47,
                            233,
                            25,
                            234,
                            176,
                            127,
                            70,
                            183,
                            177,
                            188,
                            239,
                            57,
                            183,
                            151,
                            165}))); // _IFrameXEvents
            // The container supplied through the constructor is asked for the connection point of
            // that interface.
            m_ConnectionPointContainer.FindConnectionPoint(ref iidConnectionPoint, out connectionPoint);
            // The connection point is stored before the list is created, and add_ tests only this
            // field to decide whether Init is needed.
            m_ConnectionPoint = connectionPoint;
            // Create Event Sink Helper Collection
            m_aEventSinkHelpers = new ArrayList();
        }
        
        // Event Handler Registration
        public void add_BeforeCommand(_IFrameXEvents_BeforeCommandEventHandler handler)
        {
            // Locks on the provider itself, the same monitor every add_ and remove_ method uses,
            // so the lazy Init, the Advise and the list insert are not interleaved with another
            // subscription change.
            Monitor.Enter(this);
            try
            {
                // A null connection point means nothing has been subscribed since construction, or
                // the last sink was removed. Either way the point and the sink list must be
                // rebuilt before use.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                // Each registration gets its own sink. Subscribing the same handler twice
                // therefore makes two sinks and two connections, and one remove call drops only
                // one of them.
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // Advise connects the sink to the source and returns a cookie naming this one
                // connection. If Advise throws, the sink never reaches the list and the finally
                // block still releases the lock.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                // The cookie is kept on the sink because Unadvise in remove_BeforeCommand needs
                // exactly this value to disconnect it.
                eventSink.m_dwCookie = cookie;
                // Only the BeforeCommand field is set on this sink. The remove_ methods tell sinks
                // apart by which delegate field is non-null.
                eventSink.m_BeforeCommandDelegate = handler;
                // The sink is added only after Advise has returned, so a failed Advise leaves no
                // entry in the list.
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                // Released in finally, so an exception from Init or Advise cannot leave the
                // provider locked.
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_BeforeCommand(_IFrameXEvents_BeforeCommandEventHandler handler)
        {
            // Takes the same lock as the add_ methods, so a sink cannot be added and removed at
            // the same moment.
            Monitor.Enter(this);
            try
            {
                // A null list means no sink exists, either before the first add_ or after the last
                // sink was removed. Removing anything then does nothing.
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The count is read before any removal and covers sinks for all events, not
                    // just BeforeCommand. It decides below whether the shared connection point is
                    // still needed.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Delegate.Equals matches a delegate with the same target and method, so a
                        // new delegate for the same method on the same object removes the earlier
                        // one. A handler that was never added, or null, matches nothing and the
                        // loop ends with no change.
                        if (((eventSink.m_BeforeCommandDelegate != null) 
                                    && eventSink.m_BeforeCommandDelegate.Equals(handler)))
                        {
                            // The sink leaves the list before its cookie is unadvised. Either
                            // branch breaks right after, so no index shifted by RemoveAt is read.
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Disconnects only this sink, using the cookie stored by
                            // add_BeforeCommand.
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // Compared with the count taken before RemoveAt. With 3 sinks, 3 > 1
                            // and the other 2 stay connected. With 1 sink the list is now empty,
                            // and the else branch tears the connection down.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // Releases this runtime wrapper's reference to the connection
                                // point once no sink of any event uses it.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // Both fields return to null together, so the next add_ finds a
                                // null connection point and calls Init for a fresh point and list.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Always runs, even if Unadvise or ReleaseComObject throws.
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_AfterCommand(_IFrameXEvents_AfterCommandEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Rebuilds the shared connection point and list when no sink is active.
                // AfterCommand handlers share them with every other event of this provider.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // A fresh sink and a fresh cookie on every call, even when the same AfterCommand
                // handler is already registered.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // The sink carries only the AfterCommand delegate, which is how
                // remove_AfterCommand later recognises it.
                eventSink.m_AfterCommandDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_AfterCommand(_IFrameXEvents_AfterCommandEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Total sinks of all kinds before removal, used to tell whether this removal
                    // takes the last one.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Sinks for other events fail the null test and are skipped. Only the
                        // first equal AfterCommand delegate is removed.
                        if (((eventSink.m_AfterCommandDelegate != null) 
                                    && eventSink.m_AfterCommandDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // Example: one AfterCommand sink and one BeforeLogin sink give a count
                            // of 2. Removing the AfterCommand one keeps the connection point for
                            // BeforeLogin.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // Last sink gone: the runtime wrapper's reference is dropped and
                                // both fields are nulled.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_BeforeLogin(_IFrameXEvents_BeforeLoginEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Lazy setup under the lock, on the first subscription after construction or after
                // the last removal.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // The cookie returned here is the only handle Unadvise accepts later for this
                // connection.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                eventSink.m_BeforeLoginDelegate = handler;
                // Added after Advise succeeded, so a failed Advise leaves no entry behind.
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_BeforeLogin(_IFrameXEvents_BeforeLoginEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Nothing to do when no sink has been registered since construction or the last
                // full teardown.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Compares only the BeforeLogin field. A delegate registered twice comes
                        // off one sink per call.
                        if (((eventSink.m_BeforeLoginDelegate != null) 
                                    && eventSink.m_BeforeLoginDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Disconnects this sink alone, by the cookie saved in add_BeforeLogin.
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // Reached only when the sink just removed was the only entry in
                                // the list.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_AfterLogin(_IFrameXEvents_AfterLoginEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Init runs only when the provider currently has no connection point.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // Each call opens a separate connection, so one AfterLogin handler added twice is
                // held by two sinks.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // AfterLogin is the only delegate given to this sink.
                eventSink.m_AfterLoginDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_AfterLogin(_IFrameXEvents_AfterLoginEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // A provider that was never subscribed, or was torn down, has a null list, and the
                // call returns without change.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // The null test comes first, so delegates belonging to other events are
                        // never compared.
                        if (((eventSink.m_AfterLoginDelegate != null) 
                                    && eventSink.m_AfterLoginDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise runs with the cookie this sink received from Advise in
                            // add_AfterLogin.
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // The list is left null rather than empty, which later remove_
                                // calls test for, while the nulled connection point makes the next
                                // add_ run Init.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_BeforeEvent(_IFrameXEvents_BeforeEventEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // The point and list are created here if no sink is currently advised.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // The connection is opened before the sink is stored, and its cookie is recorded
                // on the next line.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // This sink serves BeforeEvent only.
                eventSink.m_BeforeEventDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_BeforeEvent(_IFrameXEvents_BeforeEventEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Counts sinks for every event before anything is removed.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // An equal BeforeEvent delegate on a sink is the only match. Sinks whose
                        // BeforeEvent field is null are passed over.
                        if (((eventSink.m_BeforeEventDelegate != null) 
                                    && eventSink.m_BeforeEventDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Cancels exactly the connection made in add_BeforeEvent for this
                            // sink.
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            if ((numEventSinkHelpers > 1))
                            {
                                // Other sinks still rely on the shared connection point, so it is
                                // kept.
                                break;
                            }
                            else
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_AfterEvent(_IFrameXEvents_AfterEventEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // First subscription, or first after full teardown, resolves the shared connection
                // point.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // Advise returns the cookie that remove_AfterEvent will need.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // The AfterEvent delegate goes on its own sink, apart from any other handler.
                eventSink.m_AfterEventDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_AfterEvent(_IFrameXEvents_AfterEventEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // A count above 1 here means other sinks remain after this removal.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Finds the first sink whose AfterEvent delegate equals the handler, by
                        // target and method.
                        if (((eventSink.m_AfterEventDelegate != null) 
                                    && eventSink.m_AfterEventDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // With 5 sinks before removal, 4 remain and the connection point stays
                            // open.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // No sink of any event is left, so the connection point reference
                                // is released.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_AfterPrint(_IFrameXEvents_AfterPrintEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Lazy creation of the connection point and the sink list.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // One Advise per call. Duplicate handlers are not merged.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                eventSink.m_AfterPrintDelegate = handler;
                // Stored with its cookie so the matching remove_ call can find and disconnect it.
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_AfterPrint(_IFrameXEvents_AfterPrintEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The loop bound is fixed at the count before removal, and the loop breaks
                    // right after removing.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Only sinks created by add_AfterPrint have this field set, so only they
                        // can match.
                        if (((eventSink.m_AfterPrintDelegate != null) 
                                    && eventSink.m_AfterPrintDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // The sink is out of the list first, then disconnected by its cookie.
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // The removed sink was the last one, so nothing else needs the
                                // connection point.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_BeforeError(_IFrameXEvents_BeforeErrorEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // No active connection point means the point and the list are rebuilt here.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // The source is connected to this new sink, and the cookie comes back.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // Sets the BeforeError delegate; the sink's other delegate fields are not touched
                // here.
                eventSink.m_BeforeErrorDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_BeforeError(_IFrameXEvents_BeforeErrorEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Sinks of all kinds are counted, because they share one connection point.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Matches on the BeforeError field only. A handler never added leaves the
                        // list untouched.
                        if (((eventSink.m_BeforeErrorDelegate != null) 
                                    && eventSink.m_BeforeErrorDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // Example: 2 sinks before removal means 1 remains, so the connection
                            // point is kept.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // The count was 1, so the list is empty and the connection point
                                // is released.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_BeforeMessage(_IFrameXEvents_BeforeMessageEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Init runs under the lock, so two concurrent first subscriptions cannot both
                // create the connection point.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // The new sink gets its own connection and cookie.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // This sink carries only the BeforeMessage delegate.
                eventSink.m_BeforeMessageDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_BeforeMessage(_IFrameXEvents_BeforeMessageEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The count before removal decides whether the connection point outlives this
                    // call.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Removes the first sink with an equal BeforeMessage delegate and no
                        // other.
                        if (((eventSink.m_BeforeMessageDelegate != null) 
                                    && eventSink.m_BeforeMessageDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // More sinks exist, so the shared connection point stays in use.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // Last sink removed; the connection point is released and both
                                // fields are reset to null.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_BeforeBuildWarning(_IFrameXEvents_BeforeBuildWarningEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Creates the connection point on demand when it is null.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // Advise must succeed before the sink is recorded.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // The BeforeBuildWarning delegate is this sink's only handler.
                eventSink.m_BeforeBuildWarningDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_BeforeBuildWarning(_IFrameXEvents_BeforeBuildWarningEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Counted across every event type, because teardown depends on the overall
                    // total.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Only a non-null, equal BeforeBuildWarning delegate matches.
                        if (((eventSink.m_BeforeBuildWarningDelegate != null) 
                                    && eventSink.m_BeforeBuildWarningDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // Remaining sinks keep the connection point alive.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // No sinks remain, so the reference to the connection point is
                                // released.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_DatabaseSelected(_IFrameXEvents_DatabaseSelectedEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Lazy initialisation for the DatabaseSelected subscription as well.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // Connects a new sink and receives its cookie.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // The DatabaseSelected delegate is assigned after Advise has returned.
                eventSink.m_DatabaseSelectedDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_DatabaseSelected(_IFrameXEvents_DatabaseSelectedEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Number of sinks before removal, across all events.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // The first sink holding an equal DatabaseSelected delegate is the only
                        // one removed.
                        if (((eventSink.m_DatabaseSelectedDelegate != null) 
                                    && eventSink.m_DatabaseSelectedDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // Other subscriptions remain, so the connection point is kept.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // This was the last sink, so the provider drops the connection
                                // point.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_BeforeContextMenu(_IFrameXEvents_BeforeContextMenuEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // Init is called when no connection point is held.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // Opens a separate connection for this BeforeContextMenu handler.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // This sink is marked for BeforeContextMenu by this field alone.
                eventSink.m_BeforeContextMenuDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_BeforeContextMenu(_IFrameXEvents_BeforeContextMenuEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The total count before removal is compared with 1 below.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Only the BeforeContextMenu field is compared, by delegate equality.
                        if (((eventSink.m_BeforeContextMenuDelegate != null) 
                                    && eventSink.m_BeforeContextMenuDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // More than one sink existed, so others still use the connection
                            // point.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // The sole sink was removed, so the connection point is released.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Event Handler Registration
        public void add_OnExit(_IFrameXEvents_OnExitEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // The connection point is resolved on demand for OnExit subscribers too.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                int cookie = 0;
                _IFrameXEvents_SinkHelper eventSink = new _IFrameXEvents_SinkHelper();
                // A new connection and cookie for this OnExit handler.
                this.m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // The sink stores only the OnExit delegate.
                eventSink.m_OnExitDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        // Unregister event handler
        public void remove_OnExit(_IFrameXEvents_OnExitEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Counts every sink before removing one.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < numEventSinkHelpers); index = (index + 1))
                    {
                        _IFrameXEvents_SinkHelper eventSink = ((_IFrameXEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // The first equal OnExit delegate is removed; later duplicates stay.
                        if (((eventSink.m_OnExitDelegate != null) 
                                    && eventSink.m_OnExitDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // Remaining sinks keep the shared connection point.
                            if ((numEventSinkHelpers > 1))
                            {
                                break;
                            }
                            else
                            {
                                // No subscribers of any event remain, so the connection point is
                                // released.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Casts the container at once, so an object without IConnectionPointContainer fails here
        /// with InvalidCastException. No connection point is looked up until the first add_ call.
        /// </summary>
        public _IFrameXEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Runs Finalize directly, then GC.SuppressFinalize stops the collector from also
        /// finalizing this object later.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
