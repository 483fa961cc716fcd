/*
 * Declares the IDispatch-based COM interface that drives the host application. It covers command
 * status and execution, batch commands, reading and writing option values, creating databases,
 * directory calls, enabling functions, and creating new Query, Viewer, TreeView, Builder, Scan and
 * Progress objects. Because the interface is ComImport and dispatch-only, each call goes to the
 * native object behind a runtime callable wrapper and is routed by the member's DispId. Those
 * numbers must stay as they are even if methods are renamed or reordered. Strings cross as BSTRs,
 * and interface arguments and results cross as COM interface pointers.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    /// <summary>
    /// The Guid is the interface identity the runtime asks the native object for when a wrapper is
    /// cast to this type, so changing it makes such casts fail.
    /// </summary>
    [Guid("1B5EF454-EB4E-4406-8E2F-6EE7CAFA3F65")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("This")]
    [ComImport]
    public interface IApplication
    {
        /// <summary>
        /// GetCmdStatus reads one command's status and SetCmdStatus writes it. Both are keyed by
        /// the same AuCmdEnum value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(51)]
        AuCmdStatusEnum GetCmdStatus([In] AuCmdEnum Command);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(52)]
        void SetCmdStatus([In] AuCmdEnum Command, [In] AuCmdStatusEnum Status);

        /// <summary>
        /// Returns the native call's bool result directly, with no managed checking around it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(53)]
        bool ExecCmd([In] AuCmdEnum Command);

        /// <summary>
        /// The Progress argument may be left out. Its default is null, which is marshaled as a null
        /// interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(54)]
        bool ExecBatchCmd([MarshalAs(UnmanagedType.BStr), In] string CommandLine, [In] [MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0053 = default);

        /// <summary>
        /// Path defaults to an empty string here and in SaveOptionsFile, so a call with no argument
        /// still sends an empty BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(55)]
        void LoadOptionsFile([MarshalAs(UnmanagedType.BStr), In] string Path = "");

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(56)]
        void SaveOptionsFile([MarshalAs(UnmanagedType.BStr), In] string Path = "");

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(57)]
        Query NewQuery();

        /// <summary>
        /// hWndOwner is a window handle carried as a 32-bit int that defaults to 0. bViewerPane
        /// defaults to true and bProfilePane to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(58)]
        Viewer NewViewer([In] int hWndOwner = default, [In] bool bViewerPane = true, [In] bool bProfilePane = default);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(59)]
        TreeView NewTreeView([In] int hWndOwner = default);

        /// <summary>
        /// The Database argument has no default, so a builder cannot be requested without naming
        /// the database it works on.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(60)]
        Builder NewBuilder([In] [MarshalAs(UnmanagedType.Interface)] Database __MIDL_0057);

        /// <summary>
        /// Options are addressed by a Section and an Entry string. The string and integer getters
        /// also take an optional Default, which is an empty string or 0 when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(61)]
        string GetOptionsString([MarshalAs(UnmanagedType.BStr), In] string Section, [MarshalAs(UnmanagedType.BStr), In] string Entry, [MarshalAs(UnmanagedType.BStr), In] string Default = "");

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(62)]
        void PutOptionsString([MarshalAs(UnmanagedType.BStr), In] string Section, [MarshalAs(UnmanagedType.BStr), In] string Entry, [MarshalAs(UnmanagedType.BStr), In] string Value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(63)]
        int GetOptionsInteger([MarshalAs(UnmanagedType.BStr), In] string Section, [MarshalAs(UnmanagedType.BStr), In] string Entry, [In] int Default = default);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(64)]
        void PutOptionsInteger([MarshalAs(UnmanagedType.BStr), In] string Section, [MarshalAs(UnmanagedType.BStr), In] string Entry, [In] int Value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65)]
        void SetOwner([In] int hWndOwner = default, [In] bool Border = default);

        /// <summary>
        /// Only Path is required. Encrypt defaults to false, CloneFolderStructure to true, and
        /// every other string argument to an empty BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(66)]
        Database CreateDatabase([MarshalAs(UnmanagedType.BStr), In] string Path, [MarshalAs(UnmanagedType.BStr), In] string Title = "", [MarshalAs(UnmanagedType.BStr), In] string Password = "", [In] bool Encrypt = default, [MarshalAs(UnmanagedType.BStr), In] string ClonePath = "", [MarshalAs(UnmanagedType.BStr), In] string CloneSecurityGroup = "", [MarshalAs(UnmanagedType.BStr), In] string CloneGroupPassword = "", [In] bool CloneFolderStructure = true);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(67)]
        void SelectScanner([In] int hWndOwner = default);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(68)]
        void SetupScanner([In] int hWndOwner = default);

        /// <summary>
        /// The Database argument defaults to null and OCROnly to false, so a scan can be created
        /// with no arguments at all.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(69)]
        Scan NewScan([In] int hWndOwner = default, [In] [MarshalAs(UnmanagedType.Interface)] Database __MIDL_0060 = default, [In] bool OCROnly = default);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(70)]
        Progress NewProgress([In] int hWndOwner = default);

        /// <summary>
        /// The three directory calls each take a single path BSTR. Only IsDirectory returns a
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(71)]
        bool IsDirectory([MarshalAs(UnmanagedType.BStr), In] string Path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(72)]
        void CreateDirectory([MarshalAs(UnmanagedType.BStr), In] string Path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(73)]
        void DeleteDirectory([MarshalAs(UnmanagedType.BStr), In] string Path);

        /// <summary>
        /// EnableFunction and DisableFunction each take a single AuFunctionEnum value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(74)]
        void EnableFunction([In] AuFunctionEnum __MIDL_0063);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(75)]
        void DisableFunction([In] AuFunctionEnum __MIDL_0064);
    }
}
