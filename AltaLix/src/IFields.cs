/*
 * Declares the IDispatch-based COM collection of Field objects. Add takes a name and an optional
 * data type and returns the new Field, and Remove takes a name. Count and the indexer read the
 * set, and the custom-marshaled GetEnumerator lets foreach walk it.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace AltaLix
{
    [Guid("723A5AD6-ABFE-4466-B3CC-CC7CED81CDBE")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IFields : IEnumerable
    {
        /// <summary>
        /// Uses the same DISPID_NEWENUM and enumerator-wrapping marshaler as the Databases
        /// collection, turning the native IEnumVARIANT into an IEnumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();

        /// <summary>
        /// The data type argument defaults to auDataText when a caller passes only the name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(10)]
        Field Add([MarshalAs(UnmanagedType.BStr), In] string Name, [In] AuDataTypeEnum __MIDL_0143 = AuDataTypeEnum.auDataText);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void Remove([MarshalAs(UnmanagedType.BStr), In] string Name);

        /// <summary>
        /// Count is read-only and gives the size of the collection.
        /// </summary>
        int Count { get; }
        /// <summary>By name or by 1-based position.</summary>
        Field this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
