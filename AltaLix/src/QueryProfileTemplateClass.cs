/*
 * Reads and writes display settings of a COM profile template in Get/Set pairs: background and
 * foreground colours as three ints, a position as four ints and a font as eleven values. Each Get
 * returns its values through out parameters, and each Set takes the same values in the same order,
 * so values read from one call can be handed to its pair unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("AE28C327-F972-4D97-83BB-4051C977D26C")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]	
    public class QueryProfileTemplateClass: QueryProfileTemplate, IProfileTemplate
    {
        /// <summary>
        /// Red, green and blue arrive as separate ints rather than one packed colour value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void GetBackgrouund([Out] out int RedByte,
	        [Out] out int GreenByte,
	        [Out] out int BlueByte);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void SetBackgrouund([In] int RedByte,
	        [In] int GreenByte,
	        [In] int BlueByte);
        [MethodImpl(MethodImplOptions.InternalCall)]
         [DispId(4)]
        public virtual extern void GetForeground(
	        [Out] out int RedByte,
	        [Out] out int GreenByte,
	        [Out] out int BlueByte);
        [MethodImpl(MethodImplOptions.InternalCall)]
         [DispId(5)]
        public virtual extern void SetForeground(
	        [In] int RedByte,
	        [In] int GreenByte,
	        [In] int BlueByte);
        /// <summary>
        /// The order is Left, Right, Top, Bottom rather than left, top, right, bottom, so
        /// positional arguments must follow it; SetPosition uses the same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
         [DispId(6)]
        public virtual extern void GetPosition(
	        [Out] out int Left,
	        [Out] out int Right,
	        [Out] out int Top,
	        [Out] out int Bottom);
        [MethodImpl(MethodImplOptions.InternalCall)]
         [DispId(7)]
        public virtual extern void SetPosition(
	        [In] int Left,
	        [In] int Right,
	        [In] int Top,
	        [In] int Bottom);
        /// <summary>
        /// The first out value is the face name as a BSTR; the rest are a size, four style flags
        /// and five ints, in the order SetFont takes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void GetFont(
	        [Out, MarshalAs(UnmanagedType.BStr)] out string Name,
	        [Out] out int uPoouttSize,
	        [Out] out bool bBold,
	        [Out] out bool bItalic,
	        [Out] out bool bUnderline,
	        [Out] out bool bStrikeout,
	        [Out] out int PitchAndFamilyByte,
	        [Out] out int CharSetByte,
	        [Out] out int OutPrecisionByte,
	        [Out] out int ClipPrecisionByte,
	        [Out] out int QualityByte);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void SetFont(
	        [In, MarshalAs(UnmanagedType.BStr)] string Name,
	        [In] int uPointSize,
	        [In] bool bBold,
	        [In] bool bItalic,
	        [In] bool bUnderline,
	        [In] bool bStrikeout,
	        [In] int PitchAndFamilyByte,
	        [In] int CharSetByte,
	        [In] int OutPrecisionByte,
	        [In] int ClipPrecisionByte,
	        [In] int QualityByte);
    }
}
