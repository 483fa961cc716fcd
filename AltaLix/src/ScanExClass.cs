/*
 * Scanning extension whose three methods each take a parent window handle as an int and return a
 * BSTR string from the COM object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [Guid("A04F654A-97C5-42FD-A073-1A5B87DBBEC2"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]
    public class ScanExClass: ScanEx, IScanEx
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ScanSingleDocumentType(
            [In] int hwndParent, 
            [In, MarshalAs(UnmanagedType.BStr)] string documentType, 
            [In] int showGui
        );
    
        /// <summary>
        /// showGui and enableScanAhead are ints, not bools, so any int value is passed through
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(2)]
        public virtual extern string ScanMultipleDocumentTypes(
            [In] int hwndParent, 
            [In] int showGui, 
            [In] int enableScanAhead
        );
    
        /// <summary>
        /// Takes a document type string like ScanSingleDocumentType, but has no showGui argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(3)]
        public virtual extern string ShowConfigurationDialog(
            [In] int hwndParent, 
            [In, MarshalAs(UnmanagedType.BStr)] string showDocumentType
        );
    }
}
