/*
 * Declares a one-method IDispatch COM interface whose HasTag passes an unsigned 32-bit tag to the
 * native object and returns its bool answer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [Guid("C5F1D53B-E5D9-450A-A210-023E65A7E3D1")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IFcl
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        bool HasTag([In] uint tag);
    }
}
