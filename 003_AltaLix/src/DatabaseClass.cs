using AltaLix;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace AltaLix
{
    /// <summary>
    /// DefaultMember "This" is the default property name exposed to late-bound callers.
    /// </summary>
    [ComImport, Guid("CD558FC3-8613-4715-AE6A-80A56F238732"), ClassInterface(ClassInterfaceType.None), DefaultMember("This")]
    public class DatabaseClass : IDatabase, Database
    {
        /// <summary>
        /// Each argument defaults to an empty string, which is what gets passed when the caller
        /// omits it.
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
        
        /// <summary>
        /// With Parent null, no parent item is passed and the path is resolved without one.
        /// </summary>
        [DispId(0x36)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Item GetItemByTitlePath([In, MarshalAs(UnmanagedType.BStr)] string TitlePath, [In, MarshalAs(UnmanagedType.Interface)] Item Parent = null);
        
        /// <summary>
        /// FirstChild defaults to false when omitted.
        /// </summary>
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
        /// DispId 60 equals 0x3c, which continues the sequence from 0x3b.
        /// </summary>
        [DispId(60)]
        public virtual extern void ClearFolders();
        
        [DispId(0x3d)]
        public virtual extern void DeleteDatabase();
        
        /// <summary>
        /// Both counts come back as out parameters. BytesFreed is a double, so totals past the int
        /// range still fit.
        /// </summary>
        [DispId(0x3e)]
        public virtual extern void PurgeBuiltImages(out int FilesPurged, out double BytesFreed);
        
        [DispId(0x3f)]
        public virtual extern void PurgeBuiltFiles(out int FilesPurged, out double BytesFreed);
        
        /// <summary>
        /// Retry defaults to true. Pair each BeginTransaction with either CommitTransaction or
        /// AbortTransaction.
        /// </summary>
        [DispId(0x40)]
        public virtual extern void BeginTransaction([In] bool Retry = true);
        
        [DispId(0x41)]
        public virtual extern void CommitTransaction();
        
        [DispId(0x42)]
        public virtual extern void AbortTransaction();
    }
}
