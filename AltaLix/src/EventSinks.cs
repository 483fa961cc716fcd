/*
 * Bridges COM connection-point events to .NET delegates for the scan, application and builder
 * event interfaces, and holds a sink for the frame events. Each event provider looks up a
 * connection point on its container object the first time a handler is added. For every added
 * handler it creates a fresh sink helper, advises it to that connection point and keeps it in a
 * list together with its cookie. When the COM source fires an event it calls the helper's method,
 * which forwards to the delegate it holds and passes ref arguments as out so the handler's values
 * flow back. Removing the last handler releases the connection point, so the next add starts over
 * with a new lookup; add and remove lock on the provider instance.
 */
namespace AltaLix
{
	using System;
	using System.Runtime.InteropServices;
	using System.Threading;
	
	
	/// <summary>
	/// Receives COM calls for the scan events and forwards each one to a delegate. The provider
	/// sets one delegate per instance, so each subscribed handler gets its own helper and its own
	/// advise. FHidden keeps the class out of type-library browsing, and ClassInterfaceType.None
	/// exposes only the implemented event interface to COM.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IScanEvents_SinkHelper : _IScanEvents
	{
		
		/// <summary>
		/// Set by the provider's add_BeforeScan. It stays null in helpers created for the other
		/// scan events, so those helpers ignore BeforeScan calls.
		/// </summary>
		public _IScanEvents_BeforeScanEventHandler m_BeforeScanDelegate;
		
		public _IScanEvents_AfterScanEventHandler m_AfterScanDelegate;
		
		public _IScanEvents_BeforeOCREventHandler m_BeforeOCRDelegate;
		
		/// <summary>
		/// Connection cookie returned by IConnectionPoint.Advise and stored so remove can pass it
		/// to Unadvise. It is 0 until the provider assigns it.
		/// </summary>
		public int m_dwCookie;
		
		/// <summary>
		/// COM passes Cancel by reference, but the delegate takes it as out. Any handler must
		/// therefore assign it, and that value is what the event source reads back. With no
		/// delegate set, Cancel keeps the value the source passed in.
		/// </summary>
		public void BeforeScan(string Directory, ref bool Cancel)
		{
			if ((this.m_BeforeScanDelegate != null))
			{
				this.m_BeforeScanDelegate(Directory, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// Forwards the after-scan notification with its directory, item and count. As with
		/// BeforeScan, a Cancel set by the handler flows back to the source, and a helper without
		/// this delegate leaves Cancel untouched.
		/// </summary>
		public void AfterScan(string Directory, Item Item, int Count, ref bool Cancel)
		{
			if ((this.m_AfterScanDelegate != null))
			{
				this.m_AfterScanDelegate(Directory, Item, Count, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// User and Cancel are both ref on the COM side and out on the delegate. A handler must set
		/// both, and the source sees both values after the call.
		/// </summary>
		public void BeforeOCR(string ImageFile, Item Item, ref bool User, ref bool Cancel)
		{
			if ((this.m_BeforeOCRDelegate != null))
			{
				this.m_BeforeOCRDelegate(ImageFile, Item, out User, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// Starts with no delegates and a zero cookie. Because it is internal, instances are
		/// created inside this assembly, here by the provider's add methods.
		/// </summary>
		internal _IScanEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_BeforeScanDelegate = null;
			this.m_AfterScanDelegate = null;
			this.m_BeforeOCRDelegate = null;
		}
	}
	
	internal sealed partial class _IScanEvents_EventProvider : _IScanEvents_Event, IDisposable
	{
		
		/// <summary>
		/// Source object given to the constructor. Init asks it for the scan-events connection
		/// point, and it is kept for the provider's lifetime so a later add can repeat the lookup
		/// after the last remove released the point.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		
		/// <summary>
		/// Holds one sink helper per added handler, in add order. It is null before the first add
		/// and again after the last handler is removed, which is why remove checks it before
		/// scanning.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;
		
		/// <summary>
		/// Null means not connected. An add calls Init when it is null, and removing the last
		/// handler releases it and sets it back to null.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		
		/// <summary>
		/// Looks up the connection point for the scan event interface and starts an empty helper
		/// list. Only the add methods call it, and only while m_ConnectionPoint is null.
		/// </summary>
		private void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = null;
			// The 16 bytes form the ID of the event interface the container is asked for. Changing
			// any byte makes the lookup target a different interface.
			System.Guid interfaceId = new System.Guid(new byte[] {
						22,
						226,
						79,
						110,
						99,
						113,
						237,
						66,
						130,
						33,
						219,
						144,
						94,
						118,
						86,
						18});
			// FindConnectionPoint turns a failing result into an exception, which leaves
			// m_ConnectionPoint null so the next add tries the lookup again.
			this.m_ConnectionPointContainer.FindConnectionPoint(ref interfaceId, out connectionPoint);
			this.m_ConnectionPoint = connectionPoint;
			this.m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		
		/// <summary>
		/// Subscribes a handler by advising a brand-new sink helper. Adding the same delegate twice
		/// therefore creates two connections, and the handler runs twice per event. The body runs
		/// under a lock on this provider, which every add and remove method shares.
		/// </summary>
		public void add_BeforeScan(_IScanEvents_BeforeScanEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				// This is the first subscription, or the first after the last removal, so the
				// provider connects before advising.
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IScanEvents_SinkHelper sinkHelper = new AltaLix._IScanEvents_SinkHelper();
				int cookie = 0;
				// Advise hands the helper to the COM source and returns the cookie needed later to
				// disconnect it. If Advise throws, the helper is never added to the list.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_BeforeScanDelegate = value;
				// The list is what remove searches, so it is the only way this class can later
				// find this helper and unadvise it.
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				// Released in finally so an exception from Init or Advise does not leave the
				// provider locked.
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Removes one subscription: the first helper, in add order, whose BeforeScan delegate
		/// equals value by delegate equality. A handler that was never added, or a call made before
		/// any add, changes nothing.
		/// </summary>
		public void remove_BeforeScan(_IScanEvents_BeforeScanEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					// The count is taken before removal, so it shows whether the matched helper
					// was the last one. Example: with two helpers, the first remove sees count 2,
					// unadvises one and stops; the next remove sees count 1 and also tears the
					// connection down.
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IScanEvents_SinkHelper sinkHelper = ((AltaLix._IScanEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						// The null check skips helpers created for AfterScan or BeforeOCR, which
						// share this list.
						if (((sinkHelper.m_BeforeScanDelegate != null) 
									&& sinkHelper.m_BeforeScanDelegate.Equals(value)))
						{
							// The loop breaks right after RemoveAt, so the shifted indices are
							// never read.
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							// The last helper is gone, so the COM connection point is released and
							// both fields are cleared. This returns the provider to its starting
							// state, and a later add calls Init again.
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Same steps as add_BeforeScan, but the new helper carries only the AfterScan delegate, so
		/// it forwards only that event.
		/// </summary>
		public void add_AfterScan(_IScanEvents_AfterScanEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IScanEvents_SinkHelper sinkHelper = new AltaLix._IScanEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_AfterScanDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Finds the first helper whose AfterScan delegate equals value. The count captured before
		/// RemoveAt decides whether the connection point is released too.
		/// </summary>
		public void remove_AfterScan(_IScanEvents_AfterScanEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IScanEvents_SinkHelper sinkHelper = ((AltaLix._IScanEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						// Helpers for the other two scan events have a null AfterScan delegate and
						// are passed over.
						if (((sinkHelper.m_AfterScanDelegate != null) 
									&& sinkHelper.m_AfterScanDelegate.Equals(value)))
						{
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							// Reached only when count was 1, meaning the removed helper was the
							// only one in the list.
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Subscribes a BeforeOCR handler with its own sink helper and connection cookie, under the
		/// same lock and lazy Init as the other adds.
		/// </summary>
		public void add_BeforeOCR(_IScanEvents_BeforeOCREventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IScanEvents_SinkHelper sinkHelper = new AltaLix._IScanEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_BeforeOCRDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Unsubscribes the first matching BeforeOCR handler. With no match, or no list, nothing
		/// changes.
		/// </summary>
		public void remove_BeforeOCR(_IScanEvents_BeforeOCREventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IScanEvents_SinkHelper sinkHelper = ((AltaLix._IScanEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						if (((sinkHelper.m_BeforeOCRDelegate != null) 
									&& sinkHelper.m_BeforeOCRDelegate.Equals(value)))
						{
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							// Releasing and nulling together keeps the rule that a null
							// m_ConnectionPoint goes with a null or empty helper list.
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Casts the given object to IConnectionPointContainer; for a COM object this is an
		/// interface query that throws InvalidCastException if the interface is unsupported.
		/// Nothing connects until the first add.
		/// </summary>
		public _IScanEvents_EventProvider(object container)
		{
			this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
		}
		
		/// <summary>
		/// Runs the class's Finalize cleanup directly, then tells the GC not to finalize this
		/// instance, so that cleanup does not run a second time.
		/// </summary>
		public void Dispose()
		{
			this.Finalize();
			System.GC.SuppressFinalize(this);
		}
	}
	
	/// <summary>
	/// Receives COM calls for the mount-request event and the OnLsCheckout, OnLsCheckin and
	/// OnLsUndoCheckout events. Each call is forwarded to its delegate, and the provider sets one
	/// delegate per helper.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IAdvApplicationEvents_SinkHelper : _IAdvApplicationEvents
	{
		
		public _IAdvApplicationEvents_BeforeMountRequestEventHandler m_BeforeMountRequestDelegate;
		
		public _IAdvApplicationEvents_OnLsCheckoutEventHandler m_OnLsCheckoutDelegate;
		
		public _IAdvApplicationEvents_OnLsCheckinEventHandler m_OnLsCheckinDelegate;
		
		public _IAdvApplicationEvents_OnLsUndoCheckoutEventHandler m_OnLsUndoCheckoutDelegate;
		
		/// <summary>
		/// Cookie from Advise, which remove passes to Unadvise to disconnect this helper.
		/// </summary>
		public int m_dwCookie;
		
		/// <summary>
		/// Server, Passw, Handled and Cancel all arrive by ref from COM and go out to the delegate.
		/// A handler must assign each one, and the source reads all four back. Without a delegate,
		/// the source's own values are left as they were.
		/// </summary>
		public void BeforeMountRequest(string DBName, string User, ref string Server, ref string Passw, ref bool Handled, ref bool Cancel)
		{
			if ((this.m_BeforeMountRequestDelegate != null))
			{
				this.m_BeforeMountRequestDelegate(DBName, User, out Server, out Passw, out Handled, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// Forwards the root item, user name and comment. The handler's Cancel is returned to the
		/// source.
		/// </summary>
		public void OnLsCheckout(Item ItmRoot, string Username, string Comment, ref bool Cancel)
		{
			if ((this.m_OnLsCheckoutDelegate != null))
			{
				this.m_OnLsCheckoutDelegate(ItmRoot, Username, Comment, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// Same forwarding shape as OnLsCheckout, with the document item in place of the user name.
		/// </summary>
		public void OnLsCheckin(Item ItmRoot, Item ItmDoc, string Comment, ref bool Cancel)
		{
			if ((this.m_OnLsCheckinDelegate != null))
			{
				this.m_OnLsCheckinDelegate(ItmRoot, ItmDoc, Comment, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// Only Cancel flows back. A helper without this delegate ignores the call and leaves
		/// Cancel unchanged.
		/// </summary>
		public void OnLsUndoCheckout(Item ItmRoot, ref bool Cancel)
		{
			if ((this.m_OnLsUndoCheckoutDelegate != null))
			{
				this.m_OnLsUndoCheckoutDelegate(ItmRoot, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// All delegates start null. The provider sets one of them after advising the helper.
		/// </summary>
		internal _IAdvApplicationEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_BeforeMountRequestDelegate = null;
			this.m_OnLsCheckoutDelegate = null;
			this.m_OnLsCheckinDelegate = null;
			this.m_OnLsUndoCheckoutDelegate = null;
		}
	}
	
	internal sealed partial class _IAdvApplicationEvents_EventProvider : _IAdvApplicationEvents_Event, IDisposable
	{
		
		/// <summary>
		/// Container passed to the constructor, kept so Init can look up the application-events
		/// connection point again after a full teardown.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		
		/// <summary>
		/// Helpers for all four application events share this list. It is null until the first add
		/// and again after the last remove.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;
		
		/// <summary>
		/// Live connection point, or null when no handler is subscribed.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		
		/// <summary>
		/// Same lazy setup as the scan provider's Init, for the application event interface ID
		/// below.
		/// </summary>
		private void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = null;
			// ID of the outgoing application-events interface requested from the container.
			System.Guid interfaceId = new System.Guid(new byte[] {
						8,
						130,
						230,
						116,
						4,
						101,
						125,
						67,
						169,
						61,
						128,
						180,
						0,
						150,
						35,
						185});
			this.m_ConnectionPointContainer.FindConnectionPoint(ref interfaceId, out connectionPoint);
			this.m_ConnectionPoint = connectionPoint;
			this.m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		
		/// <summary>
		/// Each call advises a new helper that holds only this handler. Every add therefore costs
		/// one COM connection and is undone by one matching remove.
		/// </summary>
		public void add_BeforeMountRequest(_IAdvApplicationEvents_BeforeMountRequestEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IAdvApplicationEvents_SinkHelper sinkHelper = new AltaLix._IAdvApplicationEvents_SinkHelper();
				int cookie = 0;
				// The cookie is stored on the helper before it is listed, because remove reads it
				// from there to call Unadvise.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_BeforeMountRequestDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Removes only the first helper whose BeforeMountRequest delegate equals value, so
		/// duplicate subscriptions need one remove each.
		/// </summary>
		public void remove_BeforeMountRequest(_IAdvApplicationEvents_BeforeMountRequestEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					// Pre-removal count: a value above 1 means other helpers remain and the
					// connection stays open.
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IAdvApplicationEvents_SinkHelper sinkHelper = ((AltaLix._IAdvApplicationEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						if (((sinkHelper.m_BeforeMountRequestDelegate != null) 
									&& sinkHelper.m_BeforeMountRequestDelegate.Equals(value)))
						{
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							// Count was 1, so the connection point is released and both fields are
							// nulled; the next add then performs a fresh lookup.
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Subscribes an OnLsCheckout handler. The flow is the same as add_BeforeMountRequest apart
		/// from which delegate field is set.
		/// </summary>
		public void add_OnLsCheckout(_IAdvApplicationEvents_OnLsCheckoutEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IAdvApplicationEvents_SinkHelper sinkHelper = new AltaLix._IAdvApplicationEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnLsCheckoutDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Matches on the OnLsCheckout delegate only. The null check skips helpers for the other
		/// events in the list.
		/// </summary>
		public void remove_OnLsCheckout(_IAdvApplicationEvents_OnLsCheckoutEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IAdvApplicationEvents_SinkHelper sinkHelper = ((AltaLix._IAdvApplicationEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						if (((sinkHelper.m_OnLsCheckoutDelegate != null) 
									&& sinkHelper.m_OnLsCheckoutDelegate.Equals(value)))
						{
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Subscribes an OnLsCheckin handler through its own advised helper.
		/// </summary>
		public void add_OnLsCheckin(_IAdvApplicationEvents_OnLsCheckinEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IAdvApplicationEvents_SinkHelper sinkHelper = new AltaLix._IAdvApplicationEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnLsCheckinDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Same removal rules: first match only, Unadvise by its cookie, and a full release when it
		/// was the last helper.
		/// </summary>
		public void remove_OnLsCheckin(_IAdvApplicationEvents_OnLsCheckinEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IAdvApplicationEvents_SinkHelper sinkHelper = ((AltaLix._IAdvApplicationEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						if (((sinkHelper.m_OnLsCheckinDelegate != null) 
									&& sinkHelper.m_OnLsCheckinDelegate.Equals(value)))
						{
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Subscribes an OnLsUndoCheckout handler through its own advised helper, under the
		/// provider lock.
		/// </summary>
		public void add_OnLsUndoCheckout(_IAdvApplicationEvents_OnLsUndoCheckoutEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IAdvApplicationEvents_SinkHelper sinkHelper = new AltaLix._IAdvApplicationEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnLsUndoCheckoutDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Unsubscribes the first matching OnLsUndoCheckout handler and tears the connection down
		/// if no helpers remain.
		/// </summary>
		public void remove_OnLsUndoCheckout(_IAdvApplicationEvents_OnLsUndoCheckoutEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IAdvApplicationEvents_SinkHelper sinkHelper = ((AltaLix._IAdvApplicationEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						if (((sinkHelper.m_OnLsUndoCheckoutDelegate != null) 
									&& sinkHelper.m_OnLsUndoCheckoutDelegate.Equals(value)))
						{
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Only stores the container. The first add performs the connection-point lookup.
		/// </summary>
		public _IAdvApplicationEvents_EventProvider(object container)
		{
			this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
		}
		
		/// <summary>
		/// Runs Finalize cleanup directly, then suppresses finalization so the cleanup happens
		/// once.
		/// </summary>
		public void Dispose()
		{
			this.Finalize();
			System.GC.SuppressFinalize(this);
		}
	}
	
	/// <summary>
	/// Forwards the builder's new-item and new-folder notifications from COM to one delegate each.
	/// The handler's Cancel is returned to the source.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IBuilderEvents_SinkHelper : _IBuilderEvents
	{
		
		public _IBuilderEvents_OnNewItemEventHandler m_OnNewItemDelegate;
		
		public _IBuilderEvents_OnNewFolderEventHandler m_OnNewFolderDelegate;
		
		/// <summary>
		/// Cookie from Advise, used by remove to Unadvise this helper.
		/// </summary>
		public int m_dwCookie;
		
		/// <summary>
		/// A handler must assign Cancel because it is an out parameter, and the source receives
		/// that value.
		/// </summary>
		public void OnNewItem(Item ItmDoc, ref bool Cancel)
		{
			if ((this.m_OnNewItemDelegate != null))
			{
				this.m_OnNewItemDelegate(ItmDoc, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// Passes both the parent folder and the newly created folder. Cancel flows back as in
		/// OnNewItem.
		/// </summary>
		public void OnNewFolder(Item ItmParentFolder, Item ItmNewFolder, ref bool Cancel)
		{
			if ((this.m_OnNewFolderDelegate != null))
			{
				this.m_OnNewFolderDelegate(ItmParentFolder, ItmNewFolder, out Cancel);
				return;
			}
		}
		
		internal _IBuilderEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_OnNewItemDelegate = null;
			this.m_OnNewFolderDelegate = null;
		}
	}
	
	internal sealed partial class _IBuilderEvents_EventProvider : _IBuilderEvents_Event, IDisposable
	{
		
		/// <summary>
		/// Container kept so Init can repeat the builder-events lookup after a full teardown.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		
		/// <summary>
		/// Helpers for both builder events. It is null before the first add and after the last
		/// remove.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;
		
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		
		/// <summary>
		/// Looks up the builder-events connection point and starts an empty helper list. It is
		/// called only while no connection point is held.
		/// </summary>
		private void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = null;
			System.Guid interfaceId = new System.Guid(new byte[] {
						126,
						152,
						77,
						29,
						186,
						94,
						254,
						72,
						155,
						188,
						64,
						97,
						84,
						6,
						182,
						136});
			this.m_ConnectionPointContainer.FindConnectionPoint(ref interfaceId, out connectionPoint);
			this.m_ConnectionPoint = connectionPoint;
			this.m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		
		/// <summary>
		/// Subscribes an OnNewItem handler: connect if needed, advise a new helper, record its
		/// cookie and delegate, then list it.
		/// </summary>
		public void add_OnNewItem(_IBuilderEvents_OnNewItemEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IBuilderEvents_SinkHelper sinkHelper = new AltaLix._IBuilderEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnNewItemDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Removes the first helper whose OnNewItem delegate equals value. The count before removal
		/// decides between just unadvising and releasing the whole connection. Example: with one
		/// handler added, count is 1, so the connection point is released and both fields become
		/// null.
		/// </summary>
		public void remove_OnNewItem(_IBuilderEvents_OnNewItemEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IBuilderEvents_SinkHelper sinkHelper = ((AltaLix._IBuilderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						if (((sinkHelper.m_OnNewItemDelegate != null) 
									&& sinkHelper.m_OnNewItemDelegate.Equals(value)))
						{
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Subscribes an OnNewFolder handler the same way, with its own COM connection.
		/// </summary>
		public void add_OnNewFolder(_IBuilderEvents_OnNewFolderEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_ConnectionPoint == null))
				{
					this.Init();
				}
				AltaLix._IBuilderEvents_SinkHelper sinkHelper = new AltaLix._IBuilderEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnNewFolderDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		
		/// <summary>
		/// Removes the first matching OnNewFolder handler. Calling it when nothing is subscribed
		/// does nothing, because the list is null.
		/// </summary>
		public void remove_OnNewFolder(_IBuilderEvents_OnNewFolderEventHandler value)
		{
			Monitor.Enter(this);
			try
			{
				if ((this.m_aEventSinkHelpers != null))
				{
					int count = this.m_aEventSinkHelpers.Count;
					int index = 0;
					for (; (index < count); index = (index + 1))
					{
						AltaLix._IBuilderEvents_SinkHelper sinkHelper = ((AltaLix._IBuilderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
						if (((sinkHelper.m_OnNewFolderDelegate != null) 
									&& sinkHelper.m_OnNewFolderDelegate.Equals(value)))
						{
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if ((count > 1))
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
							this.m_ConnectionPoint = null;
							this.m_aEventSinkHelpers = null;
							break;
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
		/// Stores the container cast to IConnectionPointContainer. Connecting waits for the first
		/// add.
		/// </summary>
		public _IBuilderEvents_EventProvider(object container)
		{
			this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
		}
		
		/// <summary>
		/// Runs Finalize cleanup directly, then suppresses finalization so the cleanup is not
		/// repeated.
		/// </summary>
		public void Dispose()
		{
			this.Finalize();
			System.GC.SuppressFinalize(this);
		}
	}
	
	/// <summary>
	/// COM sink for the frame events. Each method forwards to its delegate when one is set, and
	/// otherwise returns without touching any ref argument. Because every field is public, one
	/// helper can hold any mix of these delegates.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IFrameXEvents_SinkHelper : _IFrameXEvents
	{
		
		public _IFrameXEvents_BeforeCommandEventHandler m_BeforeCommandDelegate;
		
		public _IFrameXEvents_AfterCommandEventHandler m_AfterCommandDelegate;
		
		public _IFrameXEvents_BeforeLoginEventHandler m_BeforeLoginDelegate;
		
		public _IFrameXEvents_AfterLoginEventHandler m_AfterLoginDelegate;
		
		public _IFrameXEvents_BeforeEventEventHandler m_BeforeEventDelegate;
		
		public _IFrameXEvents_AfterEventEventHandler m_AfterEventDelegate;
		
		public _IFrameXEvents_AfterPrintEventHandler m_AfterPrintDelegate;
		
		public _IFrameXEvents_BeforeErrorEventHandler m_BeforeErrorDelegate;
		
		public _IFrameXEvents_BeforeMessageEventHandler m_BeforeMessageDelegate;
		
		public _IFrameXEvents_BeforeBuildWarningEventHandler m_BeforeBuildWarningDelegate;
		
		public _IFrameXEvents_DatabaseSelectedEventHandler m_DatabaseSelectedDelegate;
		
		public _IFrameXEvents_BeforeContextMenuEventHandler m_BeforeContextMenuDelegate;
		
		public _IFrameXEvents_OnExitEventHandler m_OnExitDelegate;
		
		/// <summary>
		/// Cookie for this helper's connection, 0 until assigned.
		/// </summary>
		public int m_dwCookie;
		
		/// <summary>
		/// The handler's Cancel value is what the source reads back after the call.
		/// </summary>
		public void BeforeCommand(AuCmdEnum Command, ref bool Cancel)
		{
			if ((this.m_BeforeCommandDelegate != null))
			{
				this.m_BeforeCommandDelegate(Command, out Cancel);
				return;
			}
		}
		
		/// <summary>
		/// Notification only: there are no ref arguments, so nothing flows back.
		/// </summary>
		public void AfterCommand(AuCmdEnum Command)
		{
			if ((this.m_AfterCommandDelegate != null))
			{
				this.m_AfterCommandDelegate(Command);
				return;
			}
		}
		
		/// <summary>
		/// User, Passw, SelectedLanguage and Handled are all out on the delegate. The handler must
		/// assign every one, and those values replace what the source passed in.
		/// </summary>
		public void BeforeLogin(Database Database, ref string User, ref string Passw, ref string SelectedLanguage, ref bool Handled)
		{
			if ((this.m_BeforeLoginDelegate != null))
			{
				this.m_BeforeLoginDelegate(Database, out User, out Passw, out SelectedLanguage, out Handled);
				return;
			}
		}
		
		public void AfterLogin(Database Database)
		{
			if ((this.m_AfterLoginDelegate != null))
			{
				this.m_AfterLoginDelegate(Database);
				return;
			}
		}
		
		/// <summary>
		/// Forwards the event kind and the item. The handler's Cancel goes back to the source.
		/// </summary>
		public void BeforeEvent(AuEventEnum Event, Item Item, ref bool Cancel)
		{
			if ((this.m_BeforeEventDelegate != null))
			{
				this.m_BeforeEventDelegate(Event, Item, out Cancel);
				return;
			}
		}
		
		public void AfterEvent(AuEventEnum Event, Item Item)
		{
			if ((this.m_AfterEventDelegate != null))
			{
				this.m_AfterEventDelegate(Event, Item);
				return;
			}
		}
		
		/// <summary>
		/// Scope and Mode are passed through unchanged as plain integers.
		/// </summary>
		public void AfterPrint(int Scope, int Mode)
		{
			if ((this.m_AfterPrintDelegate != null))
			{
				this.m_AfterPrintDelegate(Scope, Mode);
				return;
			}
		}
		
		/// <summary>
		/// Show is out on the delegate, so the handler decides the value the source reads after the
		/// call.
		/// </summary>
		public void BeforeError(string Message, ref bool Show)
		{
			if ((this.m_BeforeErrorDelegate != null))
			{
				this.m_BeforeErrorDelegate(Message, out Show);
				return;
			}
		}
		
		/// <summary>
		/// Result and Show both flow back, while Message, Type and Tag are inputs only.
		/// </summary>
		public void BeforeMessage(string Message, AuMsgStyleEnum Type, string Tag, ref AuMsgResultEnum Result, ref bool Show)
		{
			if ((this.m_BeforeMessageDelegate != null))
			{
				this.m_BeforeMessageDelegate(Message, Type, Tag, out Result, out Show);
				return;
			}
		}
		
		/// <summary>
		/// WrnChoice comes in, and Result and Show are set by the handler and returned.
		/// </summary>
		public void BeforeBuildWarning(string WrnText, AuBuildWrnEnum WrnChoice, ref AuBuildWrnEnum Result, ref bool Show)
		{
			if ((this.m_BeforeBuildWarningDelegate != null))
			{
				this.m_BeforeBuildWarningDelegate(WrnText, WrnChoice, out Result, out Show);
				return;
			}
		}
		
		public void DatabaseSelected(Database Database)
		{
			if ((this.m_DatabaseSelectedDelegate != null))
			{
				this.m_DatabaseSelectedDelegate(Database);
				return;
			}
		}
		
		/// <summary>
		/// Only Handled is passed, and the handler must assign it. With no delegate it stays as
		/// given.
		/// </summary>
		public void BeforeContextMenu(ref bool Handled)
		{
			if ((this.m_BeforeContextMenuDelegate != null))
			{
				this.m_BeforeContextMenuDelegate(out Handled);
				return;
			}
		}
		
		/// <summary>
		/// Takes no arguments, and the delegate is invoked only if one is set.
		/// </summary>
		public void OnExit()
		{
			if ((this.m_OnExitDelegate != null))
			{
				this.m_OnExitDelegate();
				return;
			}
		}
		
		/// <summary>
		/// All thirteen delegates start null and the cookie starts at zero, so an unconfigured
		/// helper ignores every call.
		/// </summary>
		internal _IFrameXEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_BeforeCommandDelegate = null;
			this.m_AfterCommandDelegate = null;
			this.m_BeforeLoginDelegate = null;
			this.m_AfterLoginDelegate = null;
			this.m_BeforeEventDelegate = null;
			this.m_AfterEventDelegate = null;
			this.m_AfterPrintDelegate = null;
			this.m_BeforeErrorDelegate = null;
			this.m_BeforeMessageDelegate = null;
			this.m_BeforeBuildWarningDelegate = null;
			this.m_DatabaseSelectedDelegate = null;
			this.m_BeforeContextMenuDelegate = null;
			this.m_OnExitDelegate = null;
		}
	}
}
