/*
 * A creatable COM object holding a document profile's background and foreground colours, position
 * and font. Each setting is read and written through a Get/Set pair. Getters return values through
 * out parameters, and setters take the same values as inputs, in the same order.
 */
using AltaLix;
using System;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [ComImport, Guid("FB51DD38-6876-4AAF-A9C4-A36CC2257401"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class DocumentProfileTemplateClass : IProfileTemplate, DocumentProfileTemplate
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
        /// The edges run Left, Right, Top, Bottom rather than Left, Top, Right, Bottom, in both
        /// GetPosition and SetPosition. Because all four are ints, swapped arguments still compile.
        /// </summary>
        [DispId(6)]
        public virtual extern void GetPosition(out int Left, out int Right, out int Top, out int Bottom);
        
        [DispId(7)]
        public virtual extern void SetPosition([In] int Left, [In] int Right, [In] int Top, [In] int Bottom);
        
        /// <summary>
        /// The font comes back as eleven out values: a BSTR name, a point size, four bool style
        /// flags and five int settings.
        /// </summary>
        [DispId(8)]
        public virtual extern void GetFont([MarshalAs(UnmanagedType.BStr)] out string Name, out int uPoouttSize, out bool bBold, out bool bItalic, out bool bUnderline, out bool bStrikeout, out int PitchAndFamilyByte, out int CharSetByte, out int OutPrecisionByte, out int ClipPrecisionByte, out int QualityByte);
        
        [DispId(9)]
        public virtual extern void SetFont([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] int uPointSize, [In] bool bBold, [In] bool bItalic, [In] bool bUnderline, [In] bool bStrikeout, [In] int PitchAndFamilyByte, [In] int CharSetByte, [In] int OutPrecisionByte, [In] int ClipPrecisionByte, [In] int QualityByte);
    }
}
