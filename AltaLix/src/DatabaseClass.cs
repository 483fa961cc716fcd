/*
 * Wraps a COM database object covering login and logout, item lookup and folder creation, clearing
 * and purging of built data, and transactions, plus settings and statistics properties. The class
 * holds no fields of its own, so every method call and property read crosses into the COM object.
 * ClassInterfaceType.None means callers work through IDatabase or Database rather than a generated
 * class interface.
 */
using AltaLix;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace AltaLix
{
    /// <summary>
    /// DefaultMember("This") makes reflection and late-bound callers treat a member named This as
    /// the default, which Type.GetDefaultMembers reports.
    /// </summary>
    [ComImport, Guid("CD558FC3-8613-4715-AE6A-80A56F238732"), ClassInterface(ClassInterfaceType.None), DefaultMember("This")]
    public class DatabaseClass : IDatabase, Database
    {
        /// <summary>
        /// All three credentials default to empty strings, so a bare Login() passes three empty
        /// BSTRs.
        /// </summary>
        [DispId(0x32)]
        public virtual extern void Login([In, MarshalAs(UnmanagedType.BStr)] string SecurityGroup = "", [In, MarshalAs(UnmanagedType.BStr)] string GroupPassword = "", [In, MarshalAs(UnmanagedType.BStr)] string DatabasePassword = "");
        
        [DispId(0x33)]
        public virtual extern void Logout();
        
        [DispId(0x34)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Item GetItemByID([In] int ID);
        
        [DispId(0x35)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Item GetItemByPath([In, MarshalAs(UnmanagedType.BStr)] string Path);
        
        [DispId(0x36)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Item GetItemByTitlePath([In, MarshalAs(UnmanagedType.BStr)] string TitlePath, [In, MarshalAs(UnmanagedType.Interface)] Item Parent = null);
        
        [DispId(0x37)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Item CreateFolder([In, MarshalAs(UnmanagedType.BStr)] string TitlePath, [In, MarshalAs(UnmanagedType.Interface)] Item Parent = null, [In] bool FirstChild = false);
        
        [DispId(0x38)]
        public virtual extern void Refresh();

        [DispId(0x39)]
        public virtual extern void ClearIndex();
        
        [DispId(0x3a)]
        public virtual extern void ClearBuild();
        
        [DispId(0x3b)]
        public virtual extern void ClearDocuments();
        
        /// <summary>
        /// Written as decimal 60, which equals 0x3c, so the dispatch ids run unbroken from 0x32
        /// (50) to 0x42 (66).
        /// </summary>
        [DispId(60)]
        public virtual extern void ClearFolders();
        
        [DispId(0x3d)]
        public virtual extern void DeleteDatabase();
        
        /// <summary>
        /// Both results come back as out parameters. BytesFreed is a double, so totals above int's
        /// 2,147,483,647 still fit.
        /// </summary>
        [DispId(0x3e)]
        public virtual extern void PurgeBuiltImages(out int FilesPurged, out double BytesFreed);
        
        [DispId(0x3f)]
        public virtual extern void PurgeBuiltFiles(out int FilesPurged, out double BytesFreed);
        
        /// <summary>
        /// Commit and abort are separate dispatch calls, and Retry is true unless the caller passes
        /// false.
        /// </summary>
        [DispId(0x40)]
        public virtual extern void BeginTransaction([In] bool Retry = true);
        
        [DispId(0x41)]
        public virtual extern void CommitTransaction();
        
        [DispId(0x42)]
        public virtual extern void AbortTransaction();

        /// <summary>
        /// String properties marshal as BSTRs in both directions. Title can be read and written,
        /// while Path is read-only.
        /// </summary>
        public virtual extern string Title { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        public virtual extern string Path { [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Password has only a setter, so it can be written but never read back through this class.
        /// </summary>
        public virtual extern string Password { [param: MarshalAs(UnmanagedType.BStr)] set; }
        public virtual extern bool CanWrite { get; }
        public virtual extern bool HasPassword { get; }
        public virtual extern bool HasSecurityGroups { get; }
        public virtual extern bool Encrypted { get; }
        public virtual extern int BufferSize { get; set; }
        public virtual extern bool CopyToContainers { get; set; }
        public virtual extern bool CompressData { get; set; }
        public virtual extern bool DisableRetrieve { get; set; }
        public virtual extern bool DisablePrint { get; set; }
        public virtual extern bool ForceAnnotation { get; set; }
        public virtual extern int LastBuiltID { get; }
        public virtual extern int BuiltDocCount { get; }
        /// <summary>
        /// Size statistics are doubles while counts are ints, matching the purge methods.
        /// </summary>
        public virtual extern double BuiltDocSize { get; }
        public virtual extern int LastUnbuiltID { get; }
        public virtual extern int UnbuiltDocCount { get; }
        public virtual extern double UnbuiltDocSize { get; }
        public virtual extern int TracksWritten { get; }
        public virtual extern Fields Fields { [return: MarshalAs(UnmanagedType.Interface)] get; }
        public virtual extern Item Root { [return: MarshalAs(UnmanagedType.Interface)] get; }
        public virtual extern SecurityGroups SecurityGroups { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// IndexingMethods and LookupTables arrive as VARIANTs typed object, unlike Fields, Root
        /// and SecurityGroups, so callers must cast the result themselves.
        /// </summary>
        public virtual extern object IndexingMethods { [return: MarshalAs(UnmanagedType.Struct)] get; }
        public virtual extern object LookupTables { [return: MarshalAs(UnmanagedType.Struct)] get; }
    }
}
