/*
 * Declares an IDispatch-based COM interface with two calls. DoDbLookup takes a database, a field
 * and a value and returns two arrays. Enable takes a database and a bool flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
  [Guid("A294431A-C066-4697-BC41-99F46B109F0E")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport]
  public interface IDbLookup
  {
    /// <summary>
    /// fieldValue is sent as a VARIANT. Both results come back only through the out parameters as
    /// System.Array, so callers receive the two arrays together from one call.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1)]
    void DoDbLookup([In, MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In, MarshalAs(UnmanagedType.Interface)] Field pField, [In, MarshalAs(UnmanagedType.Struct)] object fieldValue, out Array pChangedFields, out Array pChangedFieldValues);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(2)]
    void Enable([In, MarshalAs(UnmanagedType.Interface)] Database pDatabase, [In] bool bEnabled);
  }
}
