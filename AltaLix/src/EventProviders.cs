/*
 * Disconnects each event provider's sinks from its COM connection point and then lets go of that
 * point. Every provider's Finalize calls the one shared Release with its own two fields and a
 * converter that reads the cookie from its own sink helper type. The converter is needed because
 * the helper class differs for each event interface.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace AltaLix
{
    // The finalization cleanup that each event provider's Dispose runs: every sink still advised
    // is unadvised with its cookie, and the connection point is released.
    internal static class EventProviderCleanup
    {
        /// <summary>
        /// Both fields are taken by ref, so nulling them here clears the provider's own fields. A
        /// second call then stops at the null check and unadvises nothing twice.
        /// </summary>
        internal static void Release(ref IConnectionPoint connectionPoint, ref ArrayList sinkHelpers, System.Converter<object, int> cookieOf)
        {
            if (connectionPoint == null)
                return;
            if (sinkHelpers != null)
            {
                // Each sink is unadvised before the connection point is released, because Unadvise
                // is a call on that point. A null sink list skips this step, and the point is
                // still released.
                foreach (object sinkHelper in sinkHelpers)
                    connectionPoint.Unadvise(cookieOf(sinkHelper));
            }
            // ReleaseComObject drops the runtime wrapper's reference to the COM object at once,
            // rather than leaving it until garbage collection.
            Marshal.ReleaseComObject(connectionPoint);
            connectionPoint = null;
            sinkHelpers = null;
        }
    }

    internal sealed partial class _IScanEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Release(ref this.m_ConnectionPoint, ref this.m_aEventSinkHelpers, sink => ((_IScanEvents_SinkHelper)sink).m_dwCookie);
        }
    }

    internal sealed partial class _IAdvApplicationEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Release(ref this.m_ConnectionPoint, ref this.m_aEventSinkHelpers, sink => ((_IAdvApplicationEvents_SinkHelper)sink).m_dwCookie);
        }
    }

    internal sealed partial class _IBuilderEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Release(ref this.m_ConnectionPoint, ref this.m_aEventSinkHelpers, sink => ((_IBuilderEvents_SinkHelper)sink).m_dwCookie);
        }
    }

    internal sealed partial class _IViewerEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Release(ref this.m_ConnectionPoint, ref this.m_aEventSinkHelpers, sink => ((_IViewerEvents_SinkHelper)sink).m_dwCookie);
        }
    }

    internal sealed partial class _IFrameXEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Release(ref this.m_ConnectionPoint, ref this.m_aEventSinkHelpers, sink => ((_IFrameXEvents_SinkHelper)sink).m_dwCookie);
        }
    }

    internal sealed partial class _ITreeViewEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Release(ref this.m_ConnectionPoint, ref this.m_aEventSinkHelpers, sink => ((_ITreeViewEvents_SinkHelper)sink).m_dwCookie);
        }
    }

}
