/*
 * COM-creatable query extension whose two extern methods each take one BSTR query string,
 * dispatched by DispId 3 and 4.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("46864798-AEFE-46F6-8B76-F3A4CE7B5DC0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]	
    public class QueryExClass: QueryEx, IQueryEx
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void AddDocumentQuery([In, MarshalAs(UnmanagedType.BStr)] string bstrQuery);
        /// <summary>
        /// Unlike QueryClass.AddFolderQuery, takes no field name or OR flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void AddFolderQuery([In, MarshalAs(UnmanagedType.BStr)] string bstrQuery);
    }
}
