/*
 * Declares a COM dual interface through which managed code calls an external application object.
 * It extends IApplication with command execution, options storage, factories for queries, viewers,
 * scans and other objects, database creation and login, and item field access. Calls go through
 * the runtime's COM interop. String arguments cross as BSTRs, object-valued arguments as VARIANTs,
 * and interface arguments as COM interface pointers. The attributes fix the GUID and dispatch ids
 * that the component must match.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace AltaLix
{
    /// <summary>
    /// ComImport tells the runtime the interface is defined by the COM component, so the Guid must
    /// equal that component's interface id or casts to it throw. FDual with FDispatchable makes it
    /// reachable both through its vtable and through IDispatch by the DispId values. DefaultMember
    /// names This as the member invoked when the object is used without a member name.
    /// </summary>
    [ComImport(), DefaultMember("This"),
    Guid("B25EC35C-E1A7-4319-92AB-505C9B2BB3F8"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IAdvApplication : IApplication
    {
        /// <summary>
        /// Members are laid out in declaration order for vtable calls, so reordering or inserting
        /// methods here shifts every later slot. The DispIds run 51 to 94 for late-bound callers
        /// and must stay unique.
        /// </summary>
        [DispId(51)]
        AuCmdStatusEnum GetCmdStatus([In] AuCmdEnum Command);
        [DispId(52)]
        void SetCmdStatus([In] AuCmdEnum Command, [In] AuCmdStatusEnum Status);
        [DispId(53)]
        bool ExecCmd([In] AuCmdEnum Command);
        [DispId(54)]
        bool ExecBatchCmd([In] [MarshalAs(UnmanagedType.BStr)] string CommandLine, [In] [MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0053 = null);
        [DispId(55)]
        void LoadOptionsFile([In] [MarshalAs(UnmanagedType.BStr)] string Path = "");
        [DispId(56)]
        void SaveOptionsFile([In] [MarshalAs(UnmanagedType.BStr)] string Path = "");
        [DispId(57)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Query NewQuery();
        [DispId(58)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Viewer NewViewer([In] int hWndOwner = 0, [In] bool bViewerPane = true, [In] bool bProfilePane = false);
        [DispId(59)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TreeView NewTreeView([In] int hWndOwner = 0);
        [DispId(60)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Builder NewBuilder([In] [MarshalAs(UnmanagedType.Interface)] Database __MIDL_0057);
        [DispId(61)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOptionsString([In] [MarshalAs(UnmanagedType.BStr)] string Section, [In] [MarshalAs(UnmanagedType.BStr)] string Entry, [In] [MarshalAs(UnmanagedType.BStr)] string Default = "");
        [DispId(62)]
        void PutOptionsString([In] [MarshalAs(UnmanagedType.BStr)] string Section, [In] [MarshalAs(UnmanagedType.BStr)] string Entry, [In] [MarshalAs(UnmanagedType.BStr)] string Value);
        [DispId(63)]
        int GetOptionsInteger([In] [MarshalAs(UnmanagedType.BStr)] string Section, [In] [MarshalAs(UnmanagedType.BStr)] string Entry, [In] int Default = 0);
        [DispId(64)]
        void PutOptionsInteger([In] [MarshalAs(UnmanagedType.BStr)] string Section, [In] [MarshalAs(UnmanagedType.BStr)] string Entry, [In] int Value);
        [DispId(65)]
        void SetOwner([In] int hWndOwner = 0, [In] bool Border = false);
        [DispId(66)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Database CreateDatabase([In] [MarshalAs(UnmanagedType.BStr)] string Path, [In] [MarshalAs(UnmanagedType.BStr)] string Title = "", [In] [MarshalAs(UnmanagedType.BStr)] string Password = "", [In] bool Encrypt = false, [In] [MarshalAs(UnmanagedType.BStr)] string ClonePath = "", [In] [MarshalAs(UnmanagedType.BStr)] string CloneSecurityGroup = "", [In] [MarshalAs(UnmanagedType.BStr)] string CloneGroupPassword = "", [In] bool CloneFolderStructure = true);
        [DispId(67)]
        void SelectScanner([In] int hWndOwner = 0);
        [DispId(68)]
        void SetupScanner([In] int hWndOwner = 0);
        [DispId(69)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Scan NewScan([In] int hWndOwner = 0, [In] [MarshalAs(UnmanagedType.Interface)] Database __MIDL_0060 = null, [In] bool OCROnly = false);
        [DispId(70)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Progress NewProgress([In] int hWndOwner = 0);
        [DispId(71)]
        bool IsDirectory([In] [MarshalAs(UnmanagedType.BStr)] string Path);
        [DispId(72)]
        void CreateDirectory([In] [MarshalAs(UnmanagedType.BStr)] string Path);
        [DispId(73)]
        void DeleteDirectory([In] [MarshalAs(UnmanagedType.BStr)] string Path);
        [DispId(74)]
        void EnableFunction([In] AuFunctionEnum __MIDL_0063);
        [DispId(75)]
        void DisableFunction([In] AuFunctionEnum __MIDL_0064);
        [DispId(76)] [return: MarshalAs(UnmanagedType.Interface)]
        IItemCopier CopyItems();
        [DispId(77)]
        void LoginDatabase([In] [MarshalAs(UnmanagedType.Interface)] Database pDatabase);
        [DispId(78)]
        void ReLoginDatabase([In] [MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] [MarshalAs(UnmanagedType.BStr)] string SecurityGroup = "", [In] [MarshalAs(UnmanagedType.BStr)] string GroupPassword = "", [In] [MarshalAs(UnmanagedType.BStr)] string DatabasePassword = "");
        [DispId(79)]
        int GetPrecision([In] [MarshalAs(UnmanagedType.Interface)] Field pField);
        [DispId(80)]
        bool GetThousandSeparator([In] [MarshalAs(UnmanagedType.Interface)] Field pField);
        /// <summary>
        /// The result is a VARIANT unmarshaled into object, so its runtime type depends on what the
        /// component returns. Field here is a plain int, unlike the Field interface that
        /// GetPrecision takes.
        /// </summary>
        [DispId(81)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetSystemFieldValue([In] [MarshalAs(UnmanagedType.Interface)] Item pItem, [In] int Field);
        [DispId(82)]
        void SetSystemFieldValue([In] [MarshalAs(UnmanagedType.Interface)] Item pItem, [In] int Field, [In] [MarshalAs(UnmanagedType.Struct)] object Val);
        [DispId(83)] [return: MarshalAs(UnmanagedType.Interface)]
        ITransaction BeginTransaction([In] [MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] bool bRetry = false);
        [DispId(84)]
        void DatabaseReadOnly([In] [MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] bool bReadOnly);
        [DispId(85)]
        void SaveRelativeFile([In] [MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] [MarshalAs(UnmanagedType.BStr)] string RelativePath, [In] [MarshalAs(UnmanagedType.Struct)] object vSource);
        /// <summary>
        /// All five results arrive through out parameters and the method returns nothing, so
        /// callers read the flags after the call.
        /// </summary>
        [DispId(86)]
        void GetSecurityInfo([In] [MarshalAs(UnmanagedType.BStr)] string DbPath, out bool pRemote, out bool pRemoteSecurity, out bool pHasGroups, out bool pHasPassword, out bool pEncrypted);
        /// <summary>
        /// Array without MarshalAs uses the default SAFEARRAY marshaling, and this signature does
        /// not fix the element type.
        /// </summary>
        [DispId(87)]
        Array GetXRefFiles([In] [MarshalAs(UnmanagedType.Interface)] Item pItem);
        [DispId(88)]
        Array GetFontFiles([In] [MarshalAs(UnmanagedType.Interface)] Item pItem);
        [DispId(89)] [return: MarshalAs(UnmanagedType.Interface)]
        IWordWheel NewWordWheel();
        [DispId(90)] [return: MarshalAs(UnmanagedType.Interface)]
        LookupTable NewLookupTable([In] [MarshalAs(UnmanagedType.Interface)] Database pDb, [In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] bool bMustExist = false);
        [DispId(91)]
        void DeleteLookupTable([In] [MarshalAs(UnmanagedType.Interface)] Database pDb, [In] [MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// Same shape as CreateDatabase but with szMirrorPath inserted after Password, so
        /// positional arguments copied from a CreateDatabase call will not line up.
        /// </summary>
        [DispId(92)] [return: MarshalAs(UnmanagedType.Interface)]
        Database CreateReflectDatabase([In] [MarshalAs(UnmanagedType.BStr)] string Path, [In] [MarshalAs(UnmanagedType.BStr)] string Title = "", [In] [MarshalAs(UnmanagedType.BStr)] string Password = "", [In] [MarshalAs(UnmanagedType.BStr)] string szMirrorPath = "", [In] bool Encrypt = false, [In] [MarshalAs(UnmanagedType.BStr)] string ClonePath = "", [In] [MarshalAs(UnmanagedType.BStr)] string CloneSecurityGroup = "", [In] [MarshalAs(UnmanagedType.BStr)] string CloneGroupPassword = "", [In] bool CloneFolderStructure = true);
        [DispId(93)]
        void ReflectCopyFiles([In] bool bMirrorFlag);
        [DispId(94)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetSystemFieldName([In] [MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] int Field);

        /// <summary>
        /// These properties carry no DispId, unlike the methods above. Their interface-typed
        /// getters and setter still marshal as COM interface pointers.
        /// </summary>
        bool CanWrite { get; set; }
        bool Silent { get; set; }
        Databases Databases { [return: MarshalAs(UnmanagedType.Interface)] get; }
        Database CurrentDatabase { [return: MarshalAs(UnmanagedType.Interface)] get; [param: MarshalAs(UnmanagedType.Interface)] set; }
        string ProductVersion { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
