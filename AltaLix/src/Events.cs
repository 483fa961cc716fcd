/*
 * Declares the event side of the COM library in three layers for each source: the dispatch
 * interface the object calls, an event interface that the coclass interfaces inherit, and one
 * delegate for each event method. A call arrives on a sink helper through the dispatch interface,
 * and the helper hands its arguments to the delegates. Whatever the delegates write to their out
 * parameters lands in the ref arguments the object reads back. _IFrameXEvents and
 * _IApplicationEvents declare the same thirteen events, and their delegate sets match one for one.
 */
using System.Runtime.InteropServices;

namespace AltaLix
{
    // Event source interfaces of the coclasses (the sink helpers implement them), the
    // _I*Events_Event interfaces that the coclasses and event providers implement, and the
    // delegates the providers' add_/remove_ accessors take. A delegate takes "out" where the sink
    // helper passes the engine's ref argument on as out.

    [ComImport, Guid("6E4FE216-7163-42ED-8221-DB905E765612"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IScanEvents
    {
        /// <summary>
        /// InterfaceIsIDispatch makes the object call these methods late-bound through IDispatch
        /// rather than through a vtable. A ref parameter is passed by reference, so the object sees
        /// any value the sink writes into it.
        /// </summary>
        void BeforeScan(string Directory, ref bool Cancel);
        void AfterScan(string Directory, Item Item, int Count, ref bool Cancel);
        void BeforeOCR(string ImageFile, Item Item, ref bool User, ref bool Cancel);
    }

    /// <summary>
    /// This interface has no members, so inheriting it adds nothing callable to the Scan interface.
    /// </summary>
    public interface _IScanEvents_Event
    {
    }

    /// <summary>
    /// Because the parameter is out rather than ref, a handler cannot read the Cancel value passed
    /// in and must assign one before returning. With several handlers on one multicast delegate,
    /// each writes the same variable in turn, so the last handler's value is the one that comes
    /// back. For example, true followed by false gives false.
    /// </summary>
    public delegate void _IScanEvents_BeforeScanEventHandler(string Directory, out bool Cancel);
    public delegate void _IScanEvents_AfterScanEventHandler(string Directory, Item Item, int Count, out bool Cancel);
    /// <summary>
    /// Every handler must assign both User and Cancel, even one that only means to change Cancel.
    /// </summary>
    public delegate void _IScanEvents_BeforeOCREventHandler(string ImageFile, Item Item, out bool User, out bool Cancel);

    [ComImport, Guid("74E68208-6504-437D-A93D-80B4009623B9"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IAdvApplicationEvents
    {
        /// <summary>
        /// Server and Passw are ref strings, so a handler can read the values the object sends and
        /// replace them. Handled and Cancel are flags the handler hands back.
        /// </summary>
        void BeforeMountRequest(string DBName, string User, ref string Server, ref string Passw, ref bool Handled, ref bool Cancel);
        void OnLsCheckout(Item ItmRoot, string Username, string Comment, ref bool Cancel);
        void OnLsCheckin(Item ItmRoot, Item ItmDoc, string Comment, ref bool Cancel);
        void OnLsUndoCheckout(Item ItmRoot, ref bool Cancel);
    }

    public interface _IAdvApplicationEvents_Event
    {
    }

    /// <summary>
    /// Because all four parameters are out, a handler never sees the Server and Passw the object
    /// sent, and it must assign all four before returning.
    /// </summary>
    public delegate void _IAdvApplicationEvents_BeforeMountRequestEventHandler(string DBName, string User, out string Server, out string Passw, out bool Handled, out bool Cancel);
    public delegate void _IAdvApplicationEvents_OnLsCheckoutEventHandler(Item ItmRoot, string Username, string Comment, out bool Cancel);
    public delegate void _IAdvApplicationEvents_OnLsCheckinEventHandler(Item ItmRoot, Item ItmDoc, string Comment, out bool Cancel);
    public delegate void _IAdvApplicationEvents_OnLsUndoCheckoutEventHandler(Item ItmRoot, out bool Cancel);

    [ComImport, Guid("1D4D987E-5EBA-48FE-9BBC-40615406B688"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IBuilderEvents
    {
        void OnNewItem(Item ItmDoc, ref bool Cancel);
        void OnNewFolder(Item ItmParentFolder, Item ItmNewFolder, ref bool Cancel);
    }

    public interface _IBuilderEvents_Event
    {
    }

    public delegate void _IBuilderEvents_OnNewItemEventHandler(Item ItmDoc, out bool Cancel);
    public delegate void _IBuilderEvents_OnNewFolderEventHandler(Item ItmParentFolder, Item ItmNewFolder, out bool Cancel);

    [ComImport, Guid("19E92FE7-B0EA-467F-B7B1-BCEF39B797A5"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IFrameXEvents
    {
        void BeforeCommand(AuCmdEnum Command, ref bool Cancel);
        void AfterCommand(AuCmdEnum Command);
        /// <summary>
        /// User, Passw and SelectedLanguage arrive with values that a sink may read and replace;
        /// Database is passed in only.
        /// </summary>
        void BeforeLogin(Database Database, ref string User, ref string Passw, ref string SelectedLanguage, ref bool Handled);
        void AfterLogin(Database Database);
        void BeforeEvent(AuEventEnum Event, Item Item, ref bool Cancel);
        void AfterEvent(AuEventEnum Event, Item Item);
        void AfterPrint(int Scope, int Mode);
        void BeforeError(string Message, ref bool Show);
        void BeforeMessage(string Message, AuMsgStyleEnum Type, string Tag, ref AuMsgResultEnum Result, ref bool Show);
        /// <summary>
        /// WrnChoice comes in by value, while Result, of the same AuBuildWrnEnum type, and Show are
        /// handed back to the object.
        /// </summary>
        void BeforeBuildWarning(string WrnText, AuBuildWrnEnum WrnChoice, ref AuBuildWrnEnum Result, ref bool Show);
        void DatabaseSelected(Database Database);
        void BeforeContextMenu(ref bool Handled);
        void OnExit();
    }

    public interface _IFrameXEvents_Event
    {
    }

    /// <summary>
    /// Each FrameX delegate mirrors its event method, with every ref turned into out. After*
    /// events, which have no ref argument, keep the same parameters.
    /// </summary>
    public delegate void _IFrameXEvents_BeforeCommandEventHandler(AuCmdEnum Command, out bool Cancel);
    public delegate void _IFrameXEvents_AfterCommandEventHandler(AuCmdEnum Command);
    /// <summary>
    /// A BeforeLogin handler must assign User, Passw, SelectedLanguage and Handled even when it
    /// handles nothing, and it cannot read the incoming user name.
    /// </summary>
    public delegate void _IFrameXEvents_BeforeLoginEventHandler(Database Database, out string User, out string Passw, out string SelectedLanguage, out bool Handled);
    public delegate void _IFrameXEvents_AfterLoginEventHandler(Database Database);
    public delegate void _IFrameXEvents_BeforeEventEventHandler(AuEventEnum Event, Item Item, out bool Cancel);
    public delegate void _IFrameXEvents_AfterEventEventHandler(AuEventEnum Event, Item Item);
    public delegate void _IFrameXEvents_AfterPrintEventHandler(int Scope, int Mode);
    public delegate void _IFrameXEvents_BeforeErrorEventHandler(string Message, out bool Show);
    public delegate void _IFrameXEvents_BeforeMessageEventHandler(string Message, AuMsgStyleEnum Type, string Tag, out AuMsgResultEnum Result, out bool Show);
    public delegate void _IFrameXEvents_BeforeBuildWarningEventHandler(string WrnText, AuBuildWrnEnum WrnChoice, out AuBuildWrnEnum Result, out bool Show);
    public delegate void _IFrameXEvents_DatabaseSelectedEventHandler(Database Database);
    /// <summary>
    /// Even a handler with Handled as its only parameter must set it, because leaving an out
    /// parameter unassigned does not compile.
    /// </summary>
    public delegate void _IFrameXEvents_BeforeContextMenuEventHandler(out bool Handled);
    public delegate void _IFrameXEvents_OnExitEventHandler();

    /// <summary>
    /// This interface has the same thirteen members, in the same order, as _IFrameXEvents, but it
    /// is a separate dispatch interface with its own IID. A sink must implement the interface its
    /// source asks for.
    /// </summary>
    [ComImport, Guid("1374A747-E219-4193-9799-DFF9DE080DF1"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IApplicationEvents
    {
        void BeforeCommand(AuCmdEnum Command, ref bool Cancel);
        void AfterCommand(AuCmdEnum Command);
        void BeforeLogin(Database Database, ref string User, ref string Passw, ref string SelectedLanguage, ref bool Handled);
        void AfterLogin(Database Database);
        void BeforeEvent(AuEventEnum Event, Item Item, ref bool Cancel);
        void AfterEvent(AuEventEnum Event, Item Item);
        void AfterPrint(int Scope, int Mode);
        void BeforeError(string Message, ref bool Show);
        void BeforeMessage(string Message, AuMsgStyleEnum Type, string Tag, ref AuMsgResultEnum Result, ref bool Show);
        void BeforeBuildWarning(string WrnText, AuBuildWrnEnum WrnChoice, ref AuBuildWrnEnum Result, ref bool Show);
        void DatabaseSelected(Database Database);
        void BeforeContextMenu(ref bool Handled);
        void OnExit();
    }

    public interface _IApplicationEvents_Event
    {
    }

    /// <summary>
    /// These delegates match the FrameX delegates above parameter for parameter, so one handler
    /// method can be added to both.
    /// </summary>
    public delegate void _IApplicationEvents_BeforeCommandEventHandler(AuCmdEnum Command, out bool Cancel);
    public delegate void _IApplicationEvents_AfterCommandEventHandler(AuCmdEnum Command);
    public delegate void _IApplicationEvents_BeforeLoginEventHandler(Database Database, out string User, out string Passw, out string SelectedLanguage, out bool Handled);
    public delegate void _IApplicationEvents_AfterLoginEventHandler(Database Database);
    public delegate void _IApplicationEvents_BeforeEventEventHandler(AuEventEnum Event, Item Item, out bool Cancel);
    public delegate void _IApplicationEvents_AfterEventEventHandler(AuEventEnum Event, Item Item);
    public delegate void _IApplicationEvents_AfterPrintEventHandler(int Scope, int Mode);
    public delegate void _IApplicationEvents_BeforeErrorEventHandler(string Message, out bool Show);
    public delegate void _IApplicationEvents_BeforeMessageEventHandler(string Message, AuMsgStyleEnum Type, string Tag, out AuMsgResultEnum Result, out bool Show);
    public delegate void _IApplicationEvents_BeforeBuildWarningEventHandler(string WrnText, AuBuildWrnEnum WrnChoice, out AuBuildWrnEnum Result, out bool Show);
    public delegate void _IApplicationEvents_DatabaseSelectedEventHandler(Database Database);
    public delegate void _IApplicationEvents_BeforeContextMenuEventHandler(out bool Handled);
    public delegate void _IApplicationEvents_OnExitEventHandler();

    [ComImport, Guid("E89C90BC-2999-463E-9208-68DEC21AB3EA"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IViewerEvents
    {
        void BeforeView(Item Item, ref bool Cancel);
        void AfterView(Item Item);
        void BeforeContextMenu(ref bool Handled);
        /// <summary>
        /// Viewer commands use AuVwrCmdEnum, not the AuCmdEnum of the application events.
        /// </summary>
        void BeforeCommand(AuVwrCmdEnum Command, ref bool Cancel);
        void AfterCommand(AuVwrCmdEnum Command);
    }

    public interface _IViewerEvents_Event
    {
    }

    public delegate void _IViewerEvents_BeforeViewEventHandler(Item Item, out bool Cancel);
    public delegate void _IViewerEvents_AfterViewEventHandler(Item Item);
    public delegate void _IViewerEvents_BeforeContextMenuEventHandler(out bool Handled);
    public delegate void _IViewerEvents_BeforeCommandEventHandler(AuVwrCmdEnum Command, out bool Cancel);
    public delegate void _IViewerEvents_AfterCommandEventHandler(AuVwrCmdEnum Command);

    [ComImport, Guid("8186D00D-475D-4AB9-B9AD-156454EE0CF8"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ITreeViewEvents
    {
        /// <summary>
        /// ousideRef arrives as a plain int next to the selected item, and nothing is handed back.
        /// </summary>
        void ItemSelected(int ousideRef, Item item);
        /// <summary>
        /// The tree view names its BeforeContextMenu flag Cancel, where the application, frame and
        /// viewer sources name it Handled.
        /// </summary>
        void BeforeContextMenu(ref bool Cancel);
    }

    public interface _ITreeViewEvents_Event
    {
    }

    /// <summary>
    /// ItemSelected has no out parameter, so its handler has nothing to assign.
    /// </summary>
    public delegate void _ITreeViewEvents_ItemSelectedEventHandler(int ousideRef, Item item);
    public delegate void _ITreeViewEvents_BeforeContextMenuEventHandler(out bool Cancel);

}
