/*
 * Bridges COM connection-point events from a viewer object and an application object to .NET
 * delegates. Each sink helper implements a COM event interface and forwards each incoming call to
 * the matching delegate field when that field is set. By-reference arguments are passed to the
 * handler as out parameters, so the handler supplies their values. The viewer event provider wraps
 * a connection point container: the first subscription looks up the connection point, and each add
 * creates, advises and records a new sink with its cookie. Removing a handler unadvises its sink,
 * and removing the last one releases the connection point so the next add starts over.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// Receives viewer callbacks from COM. The provider's add accessors set exactly one delegate on
	/// each instance, so the other callbacks on that instance find a null field and do nothing.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IViewerEvents_SinkHelper : _IViewerEvents
	{

		/// <summary>
		/// Cookie returned by IConnectionPoint.Advise for this sink. It is 0 until the provider
		/// stores the real value, and the provider passes it back to Unadvise when the handler is
		/// removed.
		/// </summary>
		public int m_dwCookie;

		public _IViewerEvents_BeforeViewEventHandler m_BeforeViewDelegate;

		public _IViewerEvents_AfterViewEventHandler m_AfterViewDelegate;

		public _IViewerEvents_BeforeContextMenuEventHandler m_BeforeContextMenuDelegate;

		public _IViewerEvents_BeforeCommandEventHandler m_BeforeCommandDelegate;

		public _IViewerEvents_AfterCommandEventHandler m_AfterCommandDelegate;

		/// <summary>
		/// The handler receives Cancel as out, so it cannot read the value COM passed in and must
		/// assign it. Whatever it sets goes back to the caller. With no handler, the incoming value
		/// is returned unchanged.
		/// </summary>
		public void BeforeView(Item Item, ref bool Cancel)
		{
			if (this.m_BeforeViewDelegate != null)
			{
				this.m_BeforeViewDelegate(Item, out Cancel);
			}
		}

		public void AfterView(Item Item)
		{
			if (this.m_AfterViewDelegate != null)
			{
				this.m_AfterViewDelegate(Item);
			}
		}

		/// <summary>
		/// Handled follows the same rule as Cancel: the handler must assign it, and it is left as
		/// passed in when no handler is set.
		/// </summary>
		public void BeforeContextMenu(ref bool Handled)
		{
			if (this.m_BeforeContextMenuDelegate != null)
			{
				this.m_BeforeContextMenuDelegate(out Handled);
			}
		}

		public void BeforeCommand(AuVwrCmdEnum Command, ref bool Cancel)
		{
			if (this.m_BeforeCommandDelegate != null)
			{
				this.m_BeforeCommandDelegate(Command, out Cancel);
			}
		}

		public void AfterCommand(AuVwrCmdEnum Command)
		{
			if (this.m_AfterCommandDelegate != null)
			{
				this.m_AfterCommandDelegate(Command);
			}
		}

		/// <summary>
		/// Every delegate starts null, so a sink that is already advised ignores callbacks until
		/// the provider stores its handler.
		/// </summary>
		internal _IViewerEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_BeforeViewDelegate = null;
			this.m_AfterViewDelegate = null;
			this.m_BeforeContextMenuDelegate = null;
			this.m_BeforeCommandDelegate = null;
			this.m_AfterCommandDelegate = null;
		}
	}

	internal sealed partial class _IViewerEvents_EventProvider : _IViewerEvents_Event, IDisposable
	{
		/// <summary>
		/// Set once in the constructor from the wrapped COM object. Init asks it for the viewer
		/// event connection point.
		/// </summary>
		System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Sink helpers currently advised, one per added handler, in subscription order. It is null
		/// before the first add and again after the last handler is removed.
		/// </summary>
		System.Collections.ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Looks up the viewer event connection point and starts an empty sink list. It is called
		/// only from add accessors, while the lock is held and m_ConnectionPoint is null.
		/// </summary>
		void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = null;
			Guid interfaceId = new Guid(new byte[] { 188, 144, 156, 232, 153, 41, 62, 70, 146, 8, 104, 222, 194, 26, 179, 234 });
			this.m_ConnectionPointContainer.FindConnectionPoint(ref interfaceId, out connectionPoint);
			this.m_ConnectionPoint = connectionPoint;
			this.m_aEventSinkHelpers = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Null means no connection is open. Add accessors treat null as the signal to run Init,
		/// and the last remove sets it back to null.
		/// </summary>
		System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

		public event _IViewerEvents_BeforeViewEventHandler BeforeView
		{
			add
			{
				// Locks on the provider instance, so adds and removes on all five events are
				// serialized and the list and connection point always change together.
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_ConnectionPoint == null)
					{
						this.Init();
					}
					// A new sink per handler means each subscription gets its own Advise call and
					// cookie, even when the same delegate is added twice.
					_IViewerEvents_SinkHelper sinkHelper = new _IViewerEvents_SinkHelper();
					int cookie = 0;
					// Advise runs before the delegate is stored, so a callback that arrives in
					// between reaches a sink with a null delegate and is ignored. If Advise
					// throws, the sink is not added, and the finally block still releases the
					// lock.
					this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_BeforeViewDelegate = value;
					this.m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					System.Threading.Monitor.Exit(this);
				}
			}
			remove
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					// The list is null when nothing was added or after the last remove; in that
					// case remove does nothing.
					if (this.m_aEventSinkHelpers != null)
					{
						int count = this.m_aEventSinkHelpers.Count;
						// Finds the first sink whose BeforeView delegate equals the handler; sinks
						// for other events hold null here and are skipped. Only one match is
						// removed per call, so a handler added twice needs two removes. If no sink
						// matches, nothing changes.
						for (int i = 0; i < count; i++)
						{
							_IViewerEvents_SinkHelper sinkHelper = (_IViewerEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							if (sinkHelper.m_BeforeViewDelegate != null && sinkHelper.m_BeforeViewDelegate.Equals(value))
							{
								// count was taken before RemoveAt, and the break right after this
								// block keeps the loop from reading past the shortened list.
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// count <= 1 means the removed sink was the only one. For example,
								// with one handler count is 1, so the connection point is released
								// and both fields return to null, and the next add calls Init
								// again. With count 2, one sink remains and the connection stays
								// open.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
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
		}

		/// <summary>
		/// Same subscribe and unsubscribe steps as BeforeView, with the handler stored in and
		/// matched against m_AfterViewDelegate.
		/// </summary>
		public event _IViewerEvents_AfterViewEventHandler AfterView
		{
			add
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_ConnectionPoint == null)
					{
						this.Init();
					}
					_IViewerEvents_SinkHelper sinkHelper = new _IViewerEvents_SinkHelper();
					int cookie = 0;
					this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_AfterViewDelegate = value;
					this.m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					System.Threading.Monitor.Exit(this);
				}
			}
			remove
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_aEventSinkHelpers != null)
					{
						int count = this.m_aEventSinkHelpers.Count;
						for (int i = 0; i < count; i++)
						{
							_IViewerEvents_SinkHelper sinkHelper = (_IViewerEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							if (sinkHelper.m_AfterViewDelegate != null && sinkHelper.m_AfterViewDelegate.Equals(value))
							{
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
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
		}

		/// <summary>
		/// Same pattern, keyed on m_BeforeContextMenuDelegate. Any handler still registered for
		/// another event keeps the shared connection point open.
		/// </summary>
		public event _IViewerEvents_BeforeContextMenuEventHandler BeforeContextMenu
		{
			add
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_ConnectionPoint == null)
					{
						this.Init();
					}
					_IViewerEvents_SinkHelper sinkHelper = new _IViewerEvents_SinkHelper();
					int cookie = 0;
					this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_BeforeContextMenuDelegate = value;
					this.m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					System.Threading.Monitor.Exit(this);
				}
			}
			remove
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_aEventSinkHelpers != null)
					{
						int count = this.m_aEventSinkHelpers.Count;
						for (int i = 0; i < count; i++)
						{
							_IViewerEvents_SinkHelper sinkHelper = (_IViewerEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							if (sinkHelper.m_BeforeContextMenuDelegate != null && sinkHelper.m_BeforeContextMenuDelegate.Equals(value))
							{
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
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
		}

		/// <summary>
		/// Same pattern, keyed on m_BeforeCommandDelegate.
		/// </summary>
		public event _IViewerEvents_BeforeCommandEventHandler BeforeCommand
		{
			add
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_ConnectionPoint == null)
					{
						this.Init();
					}
					_IViewerEvents_SinkHelper sinkHelper = new _IViewerEvents_SinkHelper();
					int cookie = 0;
					this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_BeforeCommandDelegate = value;
					this.m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					System.Threading.Monitor.Exit(this);
				}
			}
			remove
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_aEventSinkHelpers != null)
					{
						int count = this.m_aEventSinkHelpers.Count;
						for (int i = 0; i < count; i++)
						{
							_IViewerEvents_SinkHelper sinkHelper = (_IViewerEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							if (sinkHelper.m_BeforeCommandDelegate != null && sinkHelper.m_BeforeCommandDelegate.Equals(value))
							{
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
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
		}

		/// <summary>
		/// Same pattern, keyed on m_AfterCommandDelegate. Its last-sink check counts sinks of all
		/// events, not just AfterCommand.
		/// </summary>
		public event _IViewerEvents_AfterCommandEventHandler AfterCommand
		{
			add
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_ConnectionPoint == null)
					{
						this.Init();
					}
					_IViewerEvents_SinkHelper sinkHelper = new _IViewerEvents_SinkHelper();
					int cookie = 0;
					this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_AfterCommandDelegate = value;
					this.m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					System.Threading.Monitor.Exit(this);
				}
			}
			remove
			{
				System.Threading.Monitor.Enter(this);
				try
				{
					if (this.m_aEventSinkHelpers != null)
					{
						int count = this.m_aEventSinkHelpers.Count;
						for (int i = 0; i < count; i++)
						{
							_IViewerEvents_SinkHelper sinkHelper = (_IViewerEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							if (sinkHelper.m_AfterCommandDelegate != null && sinkHelper.m_AfterCommandDelegate.Equals(value))
							{
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(this.m_ConnectionPoint);
									this.m_ConnectionPoint = null;
									this.m_aEventSinkHelpers = null;
								}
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
		}

		/// <summary>
		/// Casting the wrapper to IConnectionPointContainer throws InvalidCastException if the
		/// object does not implement it. No connection is made until the first handler is added.
		/// </summary>
		public _IViewerEvents_EventProvider(object RCWObject)
		{
			this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWObject;
		}

		/// <summary>
		/// Calls Finalize directly, then GC.SuppressFinalize so the runtime does not run the
		/// finalizer again for this instance.
		/// </summary>
		public void Dispose()
		{
			this.Finalize();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Receives application callbacks from COM and forwards each one to its delegate field only
	/// when that field is set, in the same way as the viewer sink.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IApplicationEvents_SinkHelper : _IApplicationEvents
	{

		/// <summary>
		/// Cookie from Advise for this sink, kept so the subscription can later be passed to
		/// Unadvise.
		/// </summary>
		public int m_dwCookie;

		public _IApplicationEvents_BeforeCommandEventHandler m_BeforeCommandDelegate;

		public _IApplicationEvents_AfterCommandEventHandler m_AfterCommandDelegate;

		public _IApplicationEvents_BeforeLoginEventHandler m_BeforeLoginDelegate;

		public _IApplicationEvents_AfterLoginEventHandler m_AfterLoginDelegate;

		public _IApplicationEvents_BeforeEventEventHandler m_BeforeEventDelegate;

		public _IApplicationEvents_AfterEventEventHandler m_AfterEventDelegate;

		public _IApplicationEvents_AfterPrintEventHandler m_AfterPrintDelegate;

		public _IApplicationEvents_BeforeErrorEventHandler m_BeforeErrorDelegate;

		public _IApplicationEvents_BeforeMessageEventHandler m_BeforeMessageDelegate;

		public _IApplicationEvents_BeforeBuildWarningEventHandler m_BeforeBuildWarningDelegate;

		public _IApplicationEvents_DatabaseSelectedEventHandler m_DatabaseSelectedDelegate;

		public _IApplicationEvents_BeforeContextMenuEventHandler m_BeforeContextMenuDelegate;

		public _IApplicationEvents_OnExitEventHandler m_OnExitDelegate;

		/// <summary>
		/// Cancel reaches the handler as out, so the handler decides it without seeing the incoming
		/// value. Without a handler, it returns unchanged.
		/// </summary>
		public void BeforeCommand(AuCmdEnum Command, ref bool Cancel)
		{
			if (this.m_BeforeCommandDelegate != null)
			{
				this.m_BeforeCommandDelegate(Command, out Cancel);
			}
		}

		public void AfterCommand(AuCmdEnum Command)
		{
			if (this.m_AfterCommandDelegate != null)
			{
				this.m_AfterCommandDelegate(Command);
			}
		}

		/// <summary>
		/// All four by-reference arguments go to the handler as out parameters, so it must assign
		/// User, Passw, SelectedLanguage and Handled and cannot read the values COM passed in.
		/// Without a handler, they go back unchanged.
		/// </summary>
		public void BeforeLogin(Database Database, ref string User, ref string Passw, ref string SelectedLanguage, ref bool Handled)
		{
			if (this.m_BeforeLoginDelegate != null)
			{
				this.m_BeforeLoginDelegate(Database, out User, out Passw, out SelectedLanguage, out Handled);
			}
		}

		public void AfterLogin(Database Database)
		{
			if (this.m_AfterLoginDelegate != null)
			{
				this.m_AfterLoginDelegate(Database);
			}
		}

		/// <summary>
		/// Event and Item are passed through as given, and Cancel becomes an out value the handler
		/// sets.
		/// </summary>
		public void BeforeEvent(AuEventEnum Event, Item Item, ref bool Cancel)
		{
			if (this.m_BeforeEventDelegate != null)
			{
				this.m_BeforeEventDelegate(Event, Item, out Cancel);
			}
		}

		public void AfterEvent(AuEventEnum Event, Item Item)
		{
			if (this.m_AfterEventDelegate != null)
			{
				this.m_AfterEventDelegate(Event, Item);
			}
		}

		/// <summary>
		/// Scope and Mode are forwarded as plain integers without any check or conversion.
		/// </summary>
		public void AfterPrint(int Scope, int Mode)
		{
			if (this.m_AfterPrintDelegate != null)
			{
				this.m_AfterPrintDelegate(Scope, Mode);
			}
		}

		/// <summary>
		/// Show is set by the handler. If no handler is set, the caller's incoming Show value stays
		/// in effect.
		/// </summary>
		public void BeforeError(string Message, ref bool Show)
		{
			if (this.m_BeforeErrorDelegate != null)
			{
				this.m_BeforeErrorDelegate(Message, out Show);
			}
		}

		/// <summary>
		/// Message, Type and Tag are passed by value. Result and Show become out, so the handler
		/// supplies both without seeing what COM passed in.
		/// </summary>
		public void BeforeMessage(string Message, AuMsgStyleEnum Type, string Tag, ref AuMsgResultEnum Result, ref bool Show)
		{
			if (this.m_BeforeMessageDelegate != null)
			{
				this.m_BeforeMessageDelegate(Message, Type, Tag, out Result, out Show);
			}
		}

		/// <summary>
		/// The incoming warning value WrnChoice is read-only. The handler must supply the replacement value
		/// in Result and the flag in Show.
		/// </summary>
		public void BeforeBuildWarning(string WrnText, AuBuildWrnEnum WrnChoice, ref AuBuildWrnEnum Result, ref bool Show)
		{
			if (this.m_BeforeBuildWarningDelegate != null)
			{
				this.m_BeforeBuildWarningDelegate(WrnText, WrnChoice, out Result, out Show);
			}
		}

		public void DatabaseSelected(Database Database)
		{
			if (this.m_DatabaseSelectedDelegate != null)
			{
				this.m_DatabaseSelectedDelegate(Database);
			}
		}

		/// <summary>
		/// Handled works as in the viewer sink: the handler must assign it, or it stays as passed
		/// in when no handler is set.
		/// </summary>
		public void BeforeContextMenu(ref bool Handled)
		{
			if (this.m_BeforeContextMenuDelegate != null)
			{
				this.m_BeforeContextMenuDelegate(out Handled);
			}
		}

		/// <summary>
		/// Takes no arguments and returns nothing, so with no handler the call has no effect.
		/// </summary>
		public void OnExit()
		{
			if (this.m_OnExitDelegate != null)
			{
				this.m_OnExitDelegate();
			}
		}

		/// <summary>
		/// Every delegate starts null, so an advised sink ignores each callback until its matching
		/// handler is stored.
		/// </summary>
		internal _IApplicationEvents_SinkHelper()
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
