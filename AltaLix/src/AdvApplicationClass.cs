/*
 * Exposes a COM application object to managed code. The class is ComImport, so new asks COM for
 * the class registered under its Guid, and the runtime sends each extern member to that native
 * object instead of running a managed body. Callers use it as a hub: it creates Query, Viewer,
 * TreeView, Builder, Scan, Progress and lookup-table objects, reads and writes option entries,
 * runs commands, and handles database creation, login, transactions and files. Most database calls
 * need a Database from CreateDatabase, CreateReflectDatabase, Databases or CurrentDatabase, so get
 * one first. Event handlers attach through the two source interfaces named on the class.
 */
namespace AltaLix
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComSourceInterfaces takes one string of interface names, each ended by a null character,
    /// with an extra null closing the list. Here that names two event interfaces, which match the
    /// two _Event interfaces the class implements. ClassInterfaceType.None means no class interface
    /// is built, so late-bound clients reach members only through the interfaces listed. FCanCreate
    /// marks the type as creatable.
    /// </summary>
    [DefaultMember("This"), ComSourceInterfaces("AltaLix._IApplicationEvents\0AltaLix._IAdvApplicationEvents\0\0"), Guid("38EEDB58-1D06-49F3-8B0F-C347CCA68EF3"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport]
    public class AdvApplicationClass : IAdvApplication, AdvApplication, _IApplicationEvents_Event, IApplication, IPlugIns, IResourceManager, _IAdvApplicationEvents_Event
    {
        /// <summary>
        /// The public methods carry DispIds from 0x33 to 0x5e in declaration order, one per method
        /// with none skipped, which makes 44 methods. Some are written in decimal: 60 here is 0x3c,
        /// between 0x3b and 0x3d. Do not reuse or reorder these IDs, because late-bound callers
        /// look up members by number. MethodImpl has no PreserveSig, so a failing HRESULT from the
        /// native side is thrown as a managed exception instead of being returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x33)]
        public virtual extern AuCmdStatusEnum GetCmdStatus([In] AuCmdEnum Command);
        /// <summary>
        /// Pairs with GetCmdStatus on the same AuCmdEnum key; both take the enum by value across
        /// the COM boundary.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x34)]
        public virtual extern void SetCmdStatus([In] AuCmdEnum Command, [In] AuCmdStatusEnum Status);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x35)]
        public virtual extern bool ExecCmd([In] AuCmdEnum Command);
        /// <summary>
        /// The Progress argument is optional and defaults to null. A caller can pass one from
        /// NewProgress on this same object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x36)]
        public virtual extern bool ExecBatchCmd([In, MarshalAs(UnmanagedType.BStr)] string CommandLine, [In, MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0053 = null);
        /// <summary>
        /// Path is marshaled as a BSTR. Its empty default is passed through unchanged, and the
        /// native object decides what it means.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x37)]
        public virtual extern void LoadOptionsFile([In, MarshalAs(UnmanagedType.BStr)] string Path = "");
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x38)]
        public virtual extern void SaveOptionsFile([In, MarshalAs(UnmanagedType.BStr)] string Path = "");
        /// <summary>
        /// Factory methods like this return an interface pointer that the runtime wraps as a
        /// managed COM object. Each call returns whatever object the native side hands back.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x39)]
        public virtual extern Query NewQuery();
        /// <summary>
        /// Defaults: the int owner argument is 0, bViewerPane is true and bProfilePane is false. A
        /// call with no arguments therefore asks for the viewer pane without the profile pane.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x3a)]
        public virtual extern Viewer NewViewer([In] int hWndOwner = 0, [In] bool bViewerPane = true, [In] bool bProfilePane = false);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x3b)]
        public virtual extern TreeView NewTreeView([In] int hWndOwner = 0);
        /// <summary>
        /// The Database argument is required, so a database must already be open or created before
        /// a Builder can be requested.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(60)]
        public virtual extern Builder NewBuilder([In, MarshalAs(UnmanagedType.Interface)] Database __MIDL_0057);
        /// <summary>
        /// The option accessors key each value by a Section and an Entry string. The string pair
        /// here and the integer pair below take the same two keys.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x3d)]
        public virtual extern string GetOptionsString([In, MarshalAs(UnmanagedType.BStr)] string Section, [In, MarshalAs(UnmanagedType.BStr)] string Entry, [In, MarshalAs(UnmanagedType.BStr)] string Default = "");
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x3e)]
        public virtual extern void PutOptionsString([In, MarshalAs(UnmanagedType.BStr)] string Section, [In, MarshalAs(UnmanagedType.BStr)] string Entry, [In, MarshalAs(UnmanagedType.BStr)] string Value);
        /// <summary>
        /// Default is sent to the native side with the key; the int result comes back directly as
        /// the return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x3f)]
        public virtual extern int GetOptionsInteger([In, MarshalAs(UnmanagedType.BStr)] string Section, [In, MarshalAs(UnmanagedType.BStr)] string Entry, [In] int Default = 0);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x40)]
        public virtual extern void PutOptionsInteger([In, MarshalAs(UnmanagedType.BStr)] string Section, [In, MarshalAs(UnmanagedType.BStr)] string Entry, [In] int Value);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x41)]
        public virtual extern void SetOwner([In] int hWndOwner = 0, [In] bool Border = false);
        /// <summary>
        /// Only Path is required. The seven optional parameters default to: empty title, password
        /// and clone strings, Encrypt false and CloneFolderStructure true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x42)]
        public virtual extern Database CreateDatabase([In, MarshalAs(UnmanagedType.BStr)] string Path, [In, MarshalAs(UnmanagedType.BStr)] string Title = "", [In, MarshalAs(UnmanagedType.BStr)] string Password = "", [In] bool Encrypt = false, [In, MarshalAs(UnmanagedType.BStr)] string ClonePath = "", [In, MarshalAs(UnmanagedType.BStr)] string CloneSecurityGroup = "", [In, MarshalAs(UnmanagedType.BStr)] string CloneGroupPassword = "", [In] bool CloneFolderStructure = true);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x43)]
        public virtual extern void SelectScanner([In] int hWndOwner = 0);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x44)]
        public virtual extern void SetupScanner([In] int hWndOwner = 0);
        /// <summary>
        /// Every argument is optional: owner 0, no Database (null) and OCROnly false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x45)]
        public virtual extern Scan NewScan([In] int hWndOwner = 0, [In, MarshalAs(UnmanagedType.Interface)] Database __MIDL_0060 = null, [In] bool OCROnly = false);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(70)]
        public virtual extern Progress NewProgress([In] int hWndOwner = 0);
        /// <summary>
        /// The three directory methods pass Path as a BSTR. Only IsDirectory returns a value; the
        /// other two report failure only through an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x47)]
        public virtual extern bool IsDirectory([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x48)]
        public virtual extern void CreateDirectory([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x49)]
        public virtual extern void DeleteDirectory([In, MarshalAs(UnmanagedType.BStr)] string Path);
        /// <summary>
        /// EnableFunction and DisableFunction take the same AuFunctionEnum type by value, so they
        /// work as an on and off pair for one value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x4a)]
        public virtual extern void EnableFunction([In] AuFunctionEnum __MIDL_0063);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x4b)]
        public virtual extern void DisableFunction([In] AuFunctionEnum __MIDL_0064);
        /// <summary>
        /// Returns an IItemCopier interface with no arguments; any setup for the copy goes through
        /// that returned object.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x4c)]
        public virtual extern IItemCopier CopyItems();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x4d)]
        public virtual extern void LoginDatabase([In, MarshalAs(UnmanagedType.Interface)] Database pDatabase);
        /// <summary>
        /// Takes the same Database as LoginDatabase plus three optional credential strings, each
        /// defaulting to empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x4e)]
        public virtual extern void ReLoginDatabase([In, MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In, MarshalAs(UnmanagedType.BStr)] string SecurityGroup = "", [In, MarshalAs(UnmanagedType.BStr)] string GroupPassword = "", [In, MarshalAs(UnmanagedType.BStr)] string DatabasePassword = "");
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x4f)]
        public virtual extern int GetPrecision([In, MarshalAs(UnmanagedType.Interface)] Field pField);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(80)]
        public virtual extern bool GetThousandSeparator([In, MarshalAs(UnmanagedType.Interface)] Field pField);
        /// <summary>
        /// The return value is marshaled as a VARIANT, so the managed object's runtime type depends
        /// on what the native side puts in it. Field is a plain int selector, the same kind that
        /// SetSystemFieldValue and GetSystemFieldName take.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x51)]
        public virtual extern object GetSystemFieldValue([In, MarshalAs(UnmanagedType.Interface)] Item pItem, [In] int Field);
        /// <summary>
        /// Val is marshaled as a VARIANT, so the value's managed type decides the variant type the
        /// native side receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x52)]
        public virtual extern void SetSystemFieldValue([In, MarshalAs(UnmanagedType.Interface)] Item pItem, [In] int Field, [In, MarshalAs(UnmanagedType.Struct)] object Val);
        /// <summary>
        /// bRetry defaults to false. The transaction comes back as an ITransaction interface tied
        /// to the given Database.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x53)]
        public virtual extern ITransaction BeginTransaction([In, MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] bool bRetry = false);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x54)]
        public virtual extern void DatabaseReadOnly([In, MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] bool bReadOnly);
        /// <summary>
        /// vSource is marshaled as a VARIANT, so any value that can be marshaled this way can be
        /// passed as the source.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x55)]
        public virtual extern void SaveRelativeFile([In, MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In, MarshalAs(UnmanagedType.BStr)] string RelativePath, [In, MarshalAs(UnmanagedType.Struct)] object vSource);
        /// <summary>
        /// Returns five flags through out parameters instead of a return value. The caller must
        /// supply variables for all five even if it needs only one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x56)]
        public virtual extern void GetSecurityInfo([In, MarshalAs(UnmanagedType.BStr)] string DbPath, out bool pRemote, out bool pRemoteSecurity, out bool pHasGroups, out bool pHasPassword, out bool pEncrypted);
        /// <summary>
        /// Returns a SafeArray of BSTRs, surfaced as a System.Array whose elements are strings.
        /// GetFontFiles below uses the same marshaling.
        /// </summary>
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x57)]
        public virtual extern Array GetXRefFiles([In, MarshalAs(UnmanagedType.Interface)] Item pItem);
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x58)]
        public virtual extern Array GetFontFiles([In, MarshalAs(UnmanagedType.Interface)] Item pItem);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x59)]
        public virtual extern IWordWheel NewWordWheel();
        /// <summary>
        /// bMustExist defaults to false. The table is named by a string within the given database,
        /// and DeleteLookupTable takes the same pair.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(90)]
        public virtual extern LookupTable NewLookupTable([In, MarshalAs(UnmanagedType.Interface)] Database pDb, [In, MarshalAs(UnmanagedType.BStr)] string Name, [In] bool bMustExist = false);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x5b)]
        public virtual extern void DeleteLookupTable([In, MarshalAs(UnmanagedType.Interface)] Database pDb, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// Parameter order differs from CreateDatabase: szMirrorPath comes right after Password,
        /// which moves Encrypt from fourth to fifth place. A positional call copied from
        /// CreateDatabase, such as (path, title, pw, true), will not compile here, because the
        /// fourth argument must be a string.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x5c)]
        public virtual extern Database CreateReflectDatabase([In, MarshalAs(UnmanagedType.BStr)] string Path, [In, MarshalAs(UnmanagedType.BStr)] string Title = "", [In, MarshalAs(UnmanagedType.BStr)] string Password = "", [In, MarshalAs(UnmanagedType.BStr)] string szMirrorPath = "", [In] bool Encrypt = false, [In, MarshalAs(UnmanagedType.BStr)] string ClonePath = "", [In, MarshalAs(UnmanagedType.BStr)] string CloneSecurityGroup = "", [In, MarshalAs(UnmanagedType.BStr)] string CloneGroupPassword = "", [In] bool CloneFolderStructure = true);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x5d)]
        public virtual extern void ReflectCopyFiles([In] bool bMirrorFlag);
        /// <summary>
        /// Takes a Database and the same kind of int selector as GetSystemFieldValue and returns
        /// the name as a BSTR.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x5e)]
        public virtual extern string GetSystemFieldName([In, MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] int Field);
        /// <summary>
        /// The explicit IApplication members here mirror, in the same order and with the same
        /// signatures, the 25 public methods from GetCmdStatus through DisableFunction. A call made
        /// through an IApplication reference lands on these members, and they carry no DispId
        /// attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern AuCmdStatusEnum IApplication.GetCmdStatus([In] AuCmdEnum Command);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.SetCmdStatus([In] AuCmdEnum Command, [In] AuCmdStatusEnum Status);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern bool IApplication.ExecCmd([In] AuCmdEnum Command);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern bool IApplication.ExecBatchCmd([In, MarshalAs(UnmanagedType.BStr)] string CommandLine, [In, MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0053 = null);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.LoadOptionsFile([In, MarshalAs(UnmanagedType.BStr)] string Path = "");
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.SaveOptionsFile([In, MarshalAs(UnmanagedType.BStr)] string Path = "");
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern Query IApplication.NewQuery();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern Viewer IApplication.NewViewer([In] int hWndOwner = 0, [In] bool bViewerPane = true, [In] bool bProfilePane = false);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern TreeView IApplication.NewTreeView([In] int hWndOwner = 0);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern Builder IApplication.NewBuilder([In, MarshalAs(UnmanagedType.Interface)] Database __MIDL_0057);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern string IApplication.GetOptionsString([In, MarshalAs(UnmanagedType.BStr)] string Section, [In, MarshalAs(UnmanagedType.BStr)] string Entry, [In, MarshalAs(UnmanagedType.BStr)] string Default = "");
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.PutOptionsString([In, MarshalAs(UnmanagedType.BStr)] string Section, [In, MarshalAs(UnmanagedType.BStr)] string Entry, [In, MarshalAs(UnmanagedType.BStr)] string Value);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern int IApplication.GetOptionsInteger([In, MarshalAs(UnmanagedType.BStr)] string Section, [In, MarshalAs(UnmanagedType.BStr)] string Entry, [In] int Default = 0);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.PutOptionsInteger([In, MarshalAs(UnmanagedType.BStr)] string Section, [In, MarshalAs(UnmanagedType.BStr)] string Entry, [In] int Value);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.SetOwner([In] int hWndOwner = 0, [In] bool Border = false);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern Database IApplication.CreateDatabase([In, MarshalAs(UnmanagedType.BStr)] string Path, [In, MarshalAs(UnmanagedType.BStr)] string Title = "", [In, MarshalAs(UnmanagedType.BStr)] string Password = "", [In] bool Encrypt = false, [In, MarshalAs(UnmanagedType.BStr)] string ClonePath = "", [In, MarshalAs(UnmanagedType.BStr)] string CloneSecurityGroup = "", [In, MarshalAs(UnmanagedType.BStr)] string CloneGroupPassword = "", [In] bool CloneFolderStructure = true);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.SelectScanner([In] int hWndOwner = 0);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.SetupScanner([In] int hWndOwner = 0);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern Scan IApplication.NewScan([In] int hWndOwner = 0, [In, MarshalAs(UnmanagedType.Interface)] Database __MIDL_0060 = null, [In] bool OCROnly = false);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern Progress IApplication.NewProgress([In] int hWndOwner = 0);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern bool IApplication.IsDirectory([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.CreateDirectory([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.DeleteDirectory([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.EnableFunction([In] AuFunctionEnum __MIDL_0063);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void IApplication.DisableFunction([In] AuFunctionEnum __MIDL_0064);
        /// <summary>
        /// Unlike the DispId block above, this public method carries no DispId and returns an
        /// IPlugInHost interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IPlugInHost GetPlugInHost();
        /// <summary>
        /// Reachable only through an IResourceManager reference. It returns an AdvApplication
        /// interface rather than the class type.
        /// </summary>
        extern AdvApplication IResourceManager.Application
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        /// <summary>
        /// Returns a raw IntPtr, so the runtime builds no managed wrapper for the result. The four
        /// Guids are passed by reference but marked In, which means the native side is not expected
        /// to send them back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IntPtr GetApiObject([In, MarshalAs(UnmanagedType.BStr)] string param, [In] ref Guid clsidIn, [In] ref Guid iidIn, [In] IntPtr pIn, [In] ref Guid clsidOut, [In] ref Guid iidOut);

        /// <summary>
        /// Read-write bool; with no per-accessor attributes it is marshaled with the runtime's
        /// default bool handling for COM.
        /// </summary>
        public virtual extern bool CanWrite { get; set; }
        public virtual extern bool Silent { get; set; }
        /// <summary>
        /// Read-only collection of databases, returned as an interface with no setter.
        /// </summary>
        public virtual extern Databases Databases { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The only read-write interface property. The setter marshals a Database as an interface,
        /// so a value from Databases or CreateDatabase can be assigned.
        /// </summary>
        public virtual extern Database CurrentDatabase { [return: MarshalAs(UnmanagedType.Interface)] get; [param: MarshalAs(UnmanagedType.Interface)] set; }
        /// <summary>
        /// Read-only string, marshaled as a BSTR.
        /// </summary>
        public virtual extern string ProductVersion { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
