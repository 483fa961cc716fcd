/*
 * Declares the IDispatch-based COM collection of Database objects. Add takes a path and returns a
 * Database, and Remove takes a path. Count and the indexer read the set, and GetEnumerator lets
 * foreach walk it.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace AltaLix
{
    [Guid("BB173BF1-2AC1-4DD5-979D-07F9DC14B956")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IDatabases : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enumerator ID. The custom marshaler wraps the native
        /// IEnumVARIANT as an IEnumerator, which is what makes IEnumerable and foreach work.
        /// FRestricted hides the member from scripting clients.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(10)]
        Database Add([MarshalAs(UnmanagedType.BStr), In] string Path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void Remove([MarshalAs(UnmanagedType.BStr), In] string Path);

        /// <summary>
        /// Count is read-only. The indexer below accepts either kind of key as one VARIANT.
        /// </summary>
        int Count { get; }
        /// <summary>By path or by 1-based position.</summary>
        Database this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
