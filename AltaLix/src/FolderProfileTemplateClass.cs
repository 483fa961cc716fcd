/*
 * A creatable COM object with the same members and dispatch ids, 2 through 9, as
 * DocumentProfileTemplateClass, but with its own CLSID and a folder profile's colours, position
 * and font. Both classes implement IProfileTemplate, so code written against that interface can
 * handle either one.
 */
using AltaLix;
using System;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [ComImport, Guid("59345C4F-EF97-485C-8894-0B3C8C14E0B3"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class FolderProfileTemplateClass : IProfileTemplate, FolderProfileTemplate
    {
        [DispId(2)]
        public virtual extern void GetBackgrouund(out int RedByte, out int GreenByte, out int BlueByte);

        [DispId(3)]
        public virtual extern void SetBackgrouund([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

        [DispId(4)]
        public virtual extern void GetForeground(out int RedByte, out int GreenByte, out int BlueByte);

        [DispId(5)]
        public virtual extern void SetForeground([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

        /// <summary>
        /// The edges again run Left, Right, Top, Bottom.
        /// </summary>
        [DispId(6)]
        public virtual extern void GetPosition(out int Left, out int Right, out int Top, out int Bottom);

        [DispId(7)]
        public virtual extern void SetPosition([In] int Left, [In] int Right, [In] int Top, [In] int Bottom);

        [DispId(8)]
        public virtual extern void GetFont([MarshalAs(UnmanagedType.BStr)] out string Name, out int uPoouttSize, out bool bBold, out bool bItalic, out bool bUnderline, out bool bStrikeout, out int PitchAndFamilyByte, out int CharSetByte, out int OutPrecisionByte, out int ClipPrecisionByte, out int QualityByte);

        /// <summary>
        /// SetFont takes the same eleven values that GetFont returns, in the same order. Its bool
        /// flags marshal as COM VARIANT_BOOL by default.
        /// </summary>
        [DispId(9)]
        public virtual extern void SetFont([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] int uPointSize, [In] bool bBold, [In] bool bItalic, [In] bool bUnderline, [In] bool bStrikeout, [In] int PitchAndFamilyByte, [In] int CharSetByte, [In] int OutPrecisionByte, [In] int ClipPrecisionByte, [In] int QualityByte);

    }
}
