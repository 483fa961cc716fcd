/*
 * Declares the IDispatch-based COM interface used to load data into a database and build it. It
 * offers single calls, Build and DataGrab, alongside a streaming set made of BeginStreamData,
 * BeginRecord, AppendData, EndRecord, UpdateIndex and EndStreamData. Most methods take a Progress
 * interface that defaults to null when omitted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [Guid("40DE0351-53CA-4F4D-9B22-41CE79E1122F")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IBuilder
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        bool Build([In] [MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0122 = default);

        /// <summary>
        /// DatFile and DefFile are required. Folder defaults to an empty BSTR and the Progress
        /// argument to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        bool DataGrab([MarshalAs(UnmanagedType.BStr), In] string DatFile, [MarshalAs(UnmanagedType.BStr), In] string DefFile, [MarshalAs(UnmanagedType.BStr), In] string Folder = "", [In] [MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0123 = default);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void BeginStreamData([In] [MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0124 = default);

        /// <summary>
        /// Returns the Item created for the record. Parent defaults to null, Position to
        /// auPosFirstChild and Path to an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(13)]
        Item BeginRecord([In] [MarshalAs(UnmanagedType.Interface)] Item Parent = default, [In] AuPosEnum Position = AuPosEnum.auPosFirstChild, [MarshalAs(UnmanagedType.BStr), In] string Path = "");

        /// <summary>
        /// Data is sent as a VARIANT, so any value the interop layer can wrap, such as a byte
        /// array, can be passed. Bytes defaults to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void AppendData([MarshalAs(UnmanagedType.Struct), In] object Data, [In] int Bytes = default);

        /// <summary>
        /// Percent is a plain int that defaults to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void EndRecord([In] int Percent = default);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        void UpdateIndex([In] [MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0126 = default);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void EndStreamData();
    }
}
