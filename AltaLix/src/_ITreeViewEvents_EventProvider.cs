/*
 * Connects .NET handlers to a COM source's ItemSelected and BeforeContextMenu events through a
 * connection point. _ITreeViewEvents_SinkHelper is the COM-visible object advised to the source:
 * each instance holds a delegate and the cookie of its connection, and passes the matching call on
 * to that delegate. _ITreeViewEvents_EventProvider creates one sink per add_ call, resolves the
 * connection point lazily, and releases it on the last remove_. All add_ and remove_ calls lock on
 * the provider.
 */
#pragma warning disable 1591

namespace AltaLix
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;
    
    
    /// <summary>
    /// ClassInterfaceType.None means COM sees only the implemented _ITreeViewEvents interface,
    /// which the source calls. FHidden marks the type as hidden in the type library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ITreeViewEvents_SinkHelper : _ITreeViewEvents
    {
        /// <summary>
        /// Public so the provider can set it directly. A sink made by add_ItemSelected or
        /// add_BeforeContextMenu has only one of the two delegates set.
        /// </summary>
        public _ITreeViewEvents_ItemSelectedEventHandler m_ItemSelectedDelegate;
        public _ITreeViewEvents_BeforeContextMenuEventHandler m_BeforeContextMenuDelegate;
        /// <summary>
        /// Cookie from Advise, stored by the provider so a remove_ call can Unadvise this sink. It
        /// is 0 until set.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Passes both arguments on unchanged. With no ItemSelected delegate the call is ignored,
        /// as on sinks registered for BeforeContextMenu.
        /// </summary>
        public void ItemSelected(System.Int32 ousideRef, Item item)
        {
            if ((this.m_ItemSelectedDelegate != null))
            {
                this.m_ItemSelectedDelegate(ousideRef, item);
            }
        }
        
        /// <summary>
        /// Cancel is passed as out, so a registered handler must assign it and that value goes back
        /// to the caller. With no delegate, Cancel keeps the value the caller sent.
        /// </summary>
        public void BeforeContextMenu(ref bool Cancel)
        {
            if ((this.m_BeforeContextMenuDelegate != null))
            {
                this.m_BeforeContextMenuDelegate(out Cancel);
            }
        }

        /// <summary>
        /// Internal, so only this assembly creates sinks. Each sink starts with no cookie and no
        /// delegates.
        /// </summary>
        internal _ITreeViewEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ItemSelectedDelegate = null;
            this.m_BeforeContextMenuDelegate = null;
        }
    }

    // Event Source Class
    internal sealed partial class _ITreeViewEvents_EventProvider : _ITreeViewEvents_Event, IDisposable
    {

        // Private Variables
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Sinks for both events, created and cleared together with m_ConnectionPoint.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Resolves the one connection point both events share and starts an empty sink list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            // Event interface ID, built from sixteen raw bytes by the Guid(byte[]) constructor.
            Guid iidConnectionPoint = ((Guid)(new Guid(new byte[] {
                            13,
                            208,
                            134,
                            129,
                            93,
                            71,
                            185,
                            74,
                            185,
                            173,
                            21,
                            100,
                            84,
                            238,
                            12,
                            248}))); // _ITreeViewEvents
            m_ConnectionPointContainer.FindConnectionPoint(ref iidConnectionPoint, out connectionPoint);
            m_ConnectionPoint = connectionPoint;
            // Create Event Sink Helper Collection
            m_aEventSinkHelpers = new ArrayList();
        }

        // Event Handler Registration
        public void add_ItemSelected(_ITreeViewEvents_ItemSelectedEventHandler handler)
        {
            // One lock on the provider serialises all subscription changes.
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                int cookie = 0;
                _ITreeViewEvents_SinkHelper eventSink = new _ITreeViewEvents_SinkHelper();
                // A separate connection per handler. The cookie is what remove_ItemSelected passes
                // to Unadvise.
                m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                eventSink.m_ItemSelectedDelegate = handler;
                m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        // Unregister event handler
        public void remove_ItemSelected(_ITreeViewEvents_ItemSelectedEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    // Counts the sinks of both events before removal.
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; index < numEventSinkHelpers; ++index)
                    {
                        _ITreeViewEvents_SinkHelper eventSink = (_ITreeViewEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        if (eventSink.m_ItemSelectedDelegate != null
                                    && eventSink.m_ItemSelectedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // With 2 sinks, one per event, removing the ItemSelected one leaves
                            // the point open for BeforeContextMenu. With 1 sink, the point is
                            // released.
                            if (numEventSinkHelpers > 1)
                            {
                                break;
                            }
                            else
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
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
        public void add_BeforeContextMenu(_ITreeViewEvents_BeforeContextMenuEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                int cookie = 0;
                _ITreeViewEvents_SinkHelper eventSink = new _ITreeViewEvents_SinkHelper();
                m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                // Only the BeforeContextMenu delegate is set, so this sink ignores ItemSelected.
                eventSink.m_BeforeContextMenuDelegate = handler;
                m_aEventSinkHelpers.Add(eventSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        // Unregister event handler
        public void remove_BeforeContextMenu(_ITreeViewEvents_BeforeContextMenuEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int numEventSinkHelpers = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; index < numEventSinkHelpers; ++index)
                    {
                        _ITreeViewEvents_SinkHelper eventSink = (_ITreeViewEvents_SinkHelper)(m_aEventSinkHelpers[index]);
                        // Removes only the first sink with an equal delegate; a duplicate
                        // registration needs another remove call.
                        if (eventSink.m_BeforeContextMenuDelegate != null
                                    && eventSink.m_BeforeContextMenuDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            if (numEventSinkHelpers > 1)
                            {
                                break;
                            }
                            else
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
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
        /// Stores the container only. The connection point is looked up by the first add_ call.
        /// </summary>
        public _ITreeViewEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Runs Finalize, then stops the collector from finalizing this object later.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
