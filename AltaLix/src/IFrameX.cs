/*
 * Declares an IDispatch COM interface that exposes the IApplication object, a read-write border
 * style, a product version string and an UpdateDisplay call. Each property's get and set accessors
 * repeat the property's DispId, so both reach the same dispatch member.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [Guid("1C69D2E4-338F-4892-B9C6-82C7F30A7904")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IFrameX
    {
        /// <summary>
        /// Returns the same IApplication interface that drives commands and options.
        /// </summary>
        [DispId(1)]
        IApplication AlchemyApplication { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Reading and writing both use DispId 2, with the value sent as an AuBorderStyle.
        /// </summary>
        [DispId(2)]
        AuBorderStyle BorderStyle { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] [param: In] set; }

        /// <summary>
        /// The version is read-only and comes back as a BSTR.
        /// </summary>
        [DispId(3)]
        string ProductVersion { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void UpdateDisplay();
    }
}
