/*
 * Wraps a COM collection of databases that are added and removed by path, counted, indexed and
 * walked with foreach.
 */
using AltaLix;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [ComImport, Guid("94FDD96D-5407-42BA-97AD-29FEF36C2B8A"), ClassInterface(ClassInterfaceType.None)]
    public class DatabasesClass : IDatabases, Databases, IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enum id. The custom marshaler turns the COM enumerator
        /// into a .NET IEnumerator, and FRestricted hides the method from type-library browsers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FRestricted), DispId(-4)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        
        [DispId(10)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Database Add([In, MarshalAs(UnmanagedType.BStr)] string Path);
        
        [DispId(11)]
        public virtual extern void Remove([In, MarshalAs(UnmanagedType.BStr)] string Path);

        public virtual extern int Count { get; }
        /// <summary>
        /// Index crosses as a VARIANT, so the COM object decides which key types it accepts.
        /// </summary>
        public virtual extern Database this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
