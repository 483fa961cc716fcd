/*
 * Connects managed delegates to a COM source's application event interface through a single
 * connection point. Each add_ accessor advises a new _IApplicationEvents_SinkHelper that carries
 * one delegate and records it in a shared list. Each remove_ accessor finds the first matching
 * sink, removes it, unadvises it by its cookie, and releases the connection point once the list
 * has lost its final entry. The connection point is looked up lazily from the container given to
 * the constructor, on the first add and again after such a release. Every accessor holds the
 * monitor of this instance for its whole body, so adds and removes on different threads run one at
 * a time.
 */
namespace AltaLix
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    internal sealed class _IApplicationEvents_EventProvider : _IApplicationEvents_Event, IDisposable
    {
        /// <summary>
        /// Looks up the connection point for the event interface and starts a fresh sink list. It
        /// is called only from the add_ accessors while m_ConnectionPoint is null, which is before
        /// the first add and after a remove has released the connection. Replacing the list there
        /// discards nothing, because the remove that nulled the connection point also nulled the
        /// list.
        /// </summary>
        private void Init()
        {
            // Guid(byte[]) requires exactly 16 bytes. The IID must name the outgoing interface
            // that the sink helper implements, because sinks advised on this point receive calls
            // for that interface.
            Guid iid = new Guid(new byte[] { 71, 167, 116, 19, 25, 226, 147, 65, 151, 153, 223, 249, 222, 8, 13, 241 });
            IConnectionPoint connectionPoint = null;
            // FindConnectionPoint reports failure by throwing. When it throws, both fields keep
            // their old values and the calling add_ fails after its finally has released the lock.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref iid, out connectionPoint);
            this.m_ConnectionPoint = connectionPoint;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Subscribes a BeforeCommand handler by giving it its own sink and advising that sink on
        /// the shared connection point. Each call advises once, whether or not the same delegate
        /// was added before.
        /// </summary>
        public void add_BeforeCommand(_IApplicationEvents_BeforeCommandEventHandler handler)
        {
            // Locks on this instance, the same object every other accessor locks. Init, Advise and
            // the list update therefore happen together, with no interleaving from another thread.
            Monitor.Enter(this);
            try
            {
                // The connection point is null before the first add and again after a remove has
                // released it. In either case the connection is rebuilt from the stored container.
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                // Only m_BeforeCommandDelegate is assigned on this sink. That assignment is what
                // lets remove_BeforeCommand recognise the sink later.
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                // If Advise throws, the exception propagates through the finally. The sink is
                // never added to the list, so no remove or Dispose will later try to unadvise it.
                this.m_ConnectionPoint.Advise(sink, out cookie);
                // The cookie is kept on the sink itself. The remove_ accessors and Dispose read it
                // back from the list entry to call Unadvise.
                sink.m_dwCookie = cookie;
                sink.m_BeforeCommandDelegate = handler;
                // The sink enters the list only after Advise has succeeded. As a result, every
                // entry holds a live cookie.
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes a BeforeCommand handler by removing and unadvising the first sink whose
        /// BeforeCommand delegate equals it. A handler that was never added leaves everything
        /// unchanged and raises no error.
        /// </summary>
        public void remove_BeforeCommand(_IApplicationEvents_BeforeCommandEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // The list is null before any add and after the last sink has been removed. In
                // both cases there is nothing to search.
                if (this.m_aEventSinkHelpers != null)
                {
                    // Count is taken before any removal. count == 1 below therefore means the list
                    // has just become empty. For example, with 3 sinks, removing one leaves 2 and
                    // keeps the connection, but with 1 sink, removal releases it.
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            // The cast cannot fail for entries put in by the add_ accessors,
                            // because they add only _IApplicationEvents_SinkHelper objects.
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            // Delegate.Equals compares target and method. A newly created delegate
                            // over the same method and target therefore matches, while a null
                            // handler never matches.
                            if (((sink.m_BeforeCommandDelegate != null) && sink.m_BeforeCommandDelegate.Equals(handler)))
                            {
                                // The sink is taken out of the list before Unadvise. If Unadvise
                                // throws, the entry is already gone and the finally still releases
                                // the lock.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    // This runs only when the list has just lost its final sink of
                                    // any kind. The count covers every kind, because all kinds
                                    // share the list.
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // The loop stops after the first match. A delegate added twice
                                // therefore needs two removes, and the shifted indexes and stale
                                // count are never used after RemoveAt.
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an AfterCommand handler the same way BeforeCommand is subscribed. Subscribing
        /// to two kinds costs two Advise calls and two list entries on the same connection point.
        /// </summary>
        public void add_AfterCommand(_IApplicationEvents_AfterCommandEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_AfterCommandDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Example: the list holds two sinks and only index 1 has an equal AfterCommand delegate.
        /// Index 0 fails the test, index 1 is removed and unadvised, count is 2 so the connection
        /// point stays, and the loop breaks.
        /// </summary>
        public void remove_AfterCommand(_IApplicationEvents_AfterCommandEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_AfterCommandDelegate != null) && sink.m_AfterCommandDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a BeforeLogin handler. When this is the first add, or the first add after the
        /// last removal, it also triggers Init.
        /// </summary>
        public void add_BeforeLogin(_IApplicationEvents_BeforeLoginEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                // The cookie returned here is the only handle to this advise. Losing the sink
                // entry would leave it advised with no way to unadvise it through this class.
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_BeforeLoginDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Scans sinks from index 0 and compares only the BeforeLogin field. A sink advised for
        /// another kind is never touched, even if it holds an equal delegate.
        /// </summary>
        public void remove_BeforeLogin(_IApplicationEvents_BeforeLoginEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_BeforeLoginDelegate != null) && sink.m_BeforeLoginDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an AfterLogin handler. Adding the same delegate twice advises two sinks with
        /// two cookies, and both stay until two matching removes have run.
        /// </summary>
        public void add_AfterLogin(_IApplicationEvents_AfterLoginEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_AfterLoginDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Because the scan starts at index 0, the earliest-added sink with an equal AfterLogin
        /// delegate is the one removed first.
        /// </summary>
        public void remove_AfterLogin(_IApplicationEvents_AfterLoginEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_AfterLoginDelegate != null) && sink.m_AfterLoginDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a BeforeEvent handler. The container stored by the constructor is reused for
        /// every Init, so the connection point can be looked up again after a release.
        /// </summary>
        public void add_BeforeEvent(_IApplicationEvents_BeforeEventEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_BeforeEventDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first sink whose BeforeEvent delegate equals the handler. The connection
        /// point is released only when that sink was the list's final entry.
        /// </summary>
        public void remove_BeforeEvent(_IApplicationEvents_BeforeEventEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_BeforeEventDelegate != null) && sink.m_BeforeEventDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an AfterEvent handler. Advise, the cookie and the list entry are all written
        /// while the lock is held, so a concurrent remove never sees a half-built sink.
        /// </summary>
        public void add_AfterEvent(_IApplicationEvents_AfterEventEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_AfterEventDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Count is read once before the loop and is never updated. This is safe only because the
        /// loop breaks right after its single RemoveAt.
        /// </summary>
        public void remove_AfterEvent(_IApplicationEvents_AfterEventEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_AfterEventDelegate != null) && sink.m_AfterEventDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an AfterPrint handler on a sink of its own, created and advised while the
        /// instance monitor is held.
        /// </summary>
        public void add_AfterPrint(_IApplicationEvents_AfterPrintEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_AfterPrintDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// When this removal empties the list, both fields return to null. That is the state right
        /// after construction, with only the container set.
        /// </summary>
        public void remove_AfterPrint(_IApplicationEvents_AfterPrintEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_AfterPrintDelegate != null) && sink.m_AfterPrintDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a BeforeError handler. Any outside code that locks this provider instance
        /// also blocks this accessor until it releases the lock.
        /// </summary>
        public void add_BeforeError(_IApplicationEvents_BeforeErrorEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_BeforeErrorDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first matching BeforeError sink. Unadvise is given the cookie that Advise
        /// returned for that same sink.
        /// </summary>
        public void remove_BeforeError(_IApplicationEvents_BeforeErrorEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_BeforeErrorDelegate != null) && sink.m_BeforeErrorDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a BeforeMessage handler. As in every add_ accessor, exactly one delegate
        /// field is set on the new sink.
        /// </summary>
        public void add_BeforeMessage(_IApplicationEvents_BeforeMessageEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_BeforeMessageDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Example: with one BeforeMessage sink in the list, count is 1, the match is removed,
        /// Unadvise runs with its cookie, and the connection point is then released and the list
        /// dropped. A later add_ calls Init again.
        /// </summary>
        public void remove_BeforeMessage(_IApplicationEvents_BeforeMessageEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_BeforeMessageDelegate != null) && sink.m_BeforeMessageDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a BeforeBuildWarning handler. A failure in Init or Advise leaves the list
        /// without a new entry.
        /// </summary>
        public void add_BeforeBuildWarning(_IApplicationEvents_BeforeBuildWarningEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_BeforeBuildWarningDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Returns without effect when the list is null or holds no sink with an equal
        /// BeforeBuildWarning delegate.
        /// </summary>
        public void remove_BeforeBuildWarning(_IApplicationEvents_BeforeBuildWarningEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_BeforeBuildWarningDelegate != null) && sink.m_BeforeBuildWarningDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a DatabaseSelected handler by advising a new sink on the shared connection
        /// point and recording its cookie.
        /// </summary>
        public void add_DatabaseSelected(_IApplicationEvents_DatabaseSelectedEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_DatabaseSelectedDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matching uses Delegate.Equals on the DatabaseSelected field. A multicast handler matches
        /// only a stored delegate with an equal invocation list.
        /// </summary>
        public void remove_DatabaseSelected(_IApplicationEvents_DatabaseSelectedEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_DatabaseSelectedDelegate != null) && sink.m_DatabaseSelectedDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a BeforeContextMenu handler. Init runs first only when no connection point is
        /// currently held.
        /// </summary>
        public void add_BeforeContextMenu(_IApplicationEvents_BeforeContextMenuEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_BeforeContextMenuDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes and unadvises the first sink whose BeforeContextMenu delegate equals the
        /// handler. The connection point is released only when that was the list's final entry.
        /// </summary>
        public void remove_BeforeContextMenu(_IApplicationEvents_BeforeContextMenuEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_BeforeContextMenuDelegate != null) && sink.m_BeforeContextMenuDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an OnExit handler using the same lazy Init, Advise, cookie and list sequence
        /// as the other add_ accessors.
        /// </summary>
        public void add_OnExit(_IApplicationEvents_OnExitEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sink = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_OnExitDelegate = handler;
                this.m_aEventSinkHelpers.Add(sink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first matching OnExit sink. As with the other kinds, the connection point
        /// goes only when the list had a single entry before this removal.
        /// </summary>
        public void remove_OnExit(_IApplicationEvents_OnExitEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IApplicationEvents_SinkHelper sink = (_IApplicationEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (((sink.m_OnExitDelegate != null) && sink.m_OnExitDelegate.Equals(handler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                if (count == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the event source only. No connection point is looked up until the first add_
        /// call.
        /// </summary>
        public _IApplicationEvents_EventProvider(object connectionPointContainerObject)
        {
            // The cast throws if the object does not support IConnectionPointContainer. A null
            // argument passes the cast but makes the first Init fail.
            this.m_ConnectionPointContainer = (IConnectionPointContainer) connectionPointContainerObject;
        }

        /// <summary>
        /// Unadvises every sink still advised and releases the connection point, as the remove_
        /// accessors do for the last sink.
        /// </summary>
        public void Dispose()
        {
            // Both fields are passed by reference, which lets the helper assign them directly. The
            // lambda tells the helper how to read the cookie from each list entry.
            EventProviderCleanup.Release(ref this.m_ConnectionPoint, ref this.m_aEventSinkHelpers, sink => ((_IApplicationEvents_SinkHelper)sink).m_dwCookie);
        }

        /// <summary>
        /// The event source from the constructor. It is kept for the object's lifetime so Init can
        /// look up the connection point again after each release.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Sinks of every kind that are currently advised, each holding its cookie. Null whenever
        /// m_ConnectionPoint is null after a release, and new in each Init.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// The connection point shared by all sinks. Null before the first add and after the final
        /// sink is removed, which is the condition that makes the next add_ call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
    }
}
