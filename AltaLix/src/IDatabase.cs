/*
 * Declares the IDispatch-based COM interface for one database. It covers login and logout, looking
 * up Items by ID, path or title path, creating folders, clearing or deleting content, purging
 * built files, and transactions. Its properties report settings, build counts and sizes, and hand
 * out the Fields, Root and SecurityGroups objects. Methods carry fixed DispIds, while the
 * properties here have no DispId attribute.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [Guid("70D6BFB0-F6CC-437E-97DA-5DF4E6F16A8D")]
    [DefaultMember("This")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IDatabase
    {
        /// <summary>
        /// All three credentials are optional and go as empty BSTRs when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(50)]
        void Login([MarshalAs(UnmanagedType.BStr), In] string SecurityGroup = "", [MarshalAs(UnmanagedType.BStr), In] string GroupPassword = "", [MarshalAs(UnmanagedType.BStr), In] string DatabasePassword = "");

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(51)]
        void Logout();

        /// <summary>
        /// Each of the three lookups returns an Item, found by an int ID, by a Path, or by a
        /// TitlePath whose Parent defaults to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(52)]
        Item GetItemByID([In] int ID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(53)]
        Item GetItemByPath([MarshalAs(UnmanagedType.BStr), In] string Path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(54)]
        Item GetItemByTitlePath([MarshalAs(UnmanagedType.BStr), In] string TitlePath, [In] [MarshalAs(UnmanagedType.Interface)] Item Parent = default);

        /// <summary>
        /// Parent defaults to null and FirstChild to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(55)]
        Item CreateFolder([MarshalAs(UnmanagedType.BStr), In] string TitlePath, [In] [MarshalAs(UnmanagedType.Interface)] Item Parent = default, [In] bool FirstChild = default);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(56)]
        void Refresh();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(57)]
        void ClearIndex();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(58)]
        void ClearBuild();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(59)]
        void ClearDocuments();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(60)]
        void ClearFolders();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(61)]
        void DeleteDatabase();

        /// <summary>
        /// Both purge calls report back only through out parameters: the file count as an int and
        /// the bytes freed as a double, which can hold totals beyond the int range.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(62)]
        void PurgeBuiltImages(out int FilesPurged, out double BytesFreed);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(63)]
        void PurgeBuiltFiles(out int FilesPurged, out double BytesFreed);

        /// <summary>
        /// Retry defaults to true. CommitTransaction and AbortTransaction take no arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(64)]
        void BeginTransaction([In] bool Retry = true);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65)]
        void CommitTransaction();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(66)]
        void AbortTransaction();

        /// <summary>
        /// Title can be read and written, Path is read-only, and Password is write-only. All three
        /// are sent as BSTRs.
        /// </summary>
        string Title { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        string Path { [return: MarshalAs(UnmanagedType.BStr)] get; }
        string Password { [param: MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// These four flags are read-only on this interface.
        /// </summary>
        bool CanWrite { get; }
        bool HasPassword { get; }
        bool HasSecurityGroups { get; }
        bool Encrypted { get; }
        /// <summary>
        /// BufferSize and the following flags can be both read and set.
        /// </summary>
        int BufferSize { get; set; }
        bool CopyToContainers { get; set; }
        bool CompressData { get; set; }
        bool DisableRetrieve { get; set; }
        bool DisablePrint { get; set; }
        bool ForceAnnotation { get; set; }
        /// <summary>
        /// Build statistics are read-only. IDs and counts are ints, while sizes are doubles.
        /// </summary>
        int LastBuiltID { get; }
        int BuiltDocCount { get; }
        double BuiltDocSize { get; }
        int LastUnbuiltID { get; }
        int UnbuiltDocCount { get; }
        double UnbuiltDocSize { get; }
        int TracksWritten { get; }
        /// <summary>
        /// Fields, Root and SecurityGroups are returned as COM interface pointers wrapped as
        /// objects.
        /// </summary>
        Fields Fields { [return: MarshalAs(UnmanagedType.Interface)] get; }
        Item Root { [return: MarshalAs(UnmanagedType.Interface)] get; }
        SecurityGroups SecurityGroups { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>The names of the indexing methods, as an array of strings.</summary>
        object IndexingMethods { [return: MarshalAs(UnmanagedType.Struct)] get; }
        /// <summary>The names of the lookup tables, as an array of strings.</summary>
        object LookupTables { [return: MarshalAs(UnmanagedType.Struct)] get; }
    }
}
