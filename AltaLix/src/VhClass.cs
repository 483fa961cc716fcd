/*
 * COM-creatable class with two methods, each taking an optional owner window handle that defaults
 * to 0.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B64FAB5B-6463-4920-8F9D-10FACBDE509D")]
    [ComImport]	
    public class VhClass: Vh, IVh
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void AddItem([In, MarshalAs(UnmanagedType.Interface)] Item Item,[In] int hWndOwner=0);
        /// <summary>
        /// Returned as a late-bound IDispatch object, so callers cast it or use dynamic.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object NewTreeView([In] int hWndOwner=0);
        }
}
