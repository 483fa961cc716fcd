/*
 * Declares an IUnknown-based COM interface whose calls each return their result as a single BSTR.
 * It runs reports for the whole database, for a named user or for a record ID, each shaped by an
 * AuReportKind. It has no DispIds and is called through its vtable, so the declared method order
 * must match the native interface slot for slot.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [Guid("145D171F-2CAC-4E89-8A2A-556593CC5ED1")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAuditLogReports
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string RunDatabaseReport([In] AuReportKind reportKind);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string RunUserReport([MarshalAs(UnmanagedType.BStr), In] string userName, [In] AuReportKind reportKind);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string RunItemReport([In] int idRecord, [In] AuReportKind reportKind);

        /// <summary>
        /// Takes a cookie string and returns the details as another string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetReportItemDetails([MarshalAs(UnmanagedType.BStr), In] string cookie);
    }
}
