/*
 * Drives scanning and OCR through a COM object, writing results either into an Item at an
 * AuPosEnum position or to a file path. ComSourceInterfaces names _IScanEvents as the event
 * source, in the null-separated list form that attribute takes, and _IScanEvents_Event lets .NET
 * code attach handlers to those events.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
/// <summary>
/// Scan オブジェクトを使用することで、プログラムから文書スキャン機能を実行します。
/// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("AltaLix._IScanEvents\0\0")]
    [Guid("175867FA-E776-471B-9477-10BC415AC207")]
    [ComImport]	
    public class ScanClass: Scan,IScan,_IScanEvents_Event
    {
/// <summary>
/// ドキュメントスキャンを実行し、指示したItemに結果を格納します。
/// </summary>
/// <param name="Item">取得結果の格納先</param>
/// <param name="Position">スキャン結果を格納する位置</param>
/// <param name="PageCount">取得するページ数</param>
/// <param name="OCR">「True」を指定すると、OCRを実行</param>
/// <param name="Template">OCR実行用のテンプレート名称</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern void ScanItem([In, MarshalAs(UnmanagedType.Interface)] Item Item,[In] AuPosEnum Position,[In] int PageCount=0,[In] bool OCR=false,[In, MarshalAs(UnmanagedType.BStr)] string Template="");
        /// <summary>
        /// The page variants default PageCount to 1 and Insert to true, whereas ScanItem and
        /// ScanFile default PageCount to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        public virtual extern void ScanItemPage(																				[In, MarshalAs(UnmanagedType.Interface)] Item Item,[In] int Page=0,[In] int PageCount=1,[In] bool Insert=true);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        public virtual extern void ScanFile(												[In, MarshalAs(UnmanagedType.BStr)] string Path,[In] int PageCount=0);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        public virtual extern void ScanFilePage(										[In, MarshalAs(UnmanagedType.BStr)] string Path,[In] int Page=0,[In] int PageCount=1,[In] bool Insert=true);
        /// <summary>
        /// Takes no input and returns a string produced by the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(34)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string AutoName();
        /// <summary>
        /// Every flag defaults to true here, while OCRFile's flags default to false, so relying on
        /// defaults gives different settings for items and files.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(35)]
        public virtual extern void OCRItem([In, MarshalAs(UnmanagedType.Interface)] Item Item,[In, MarshalAs(UnmanagedType.BStr)] string Template="",[In] bool Recursive=true,[In] bool SkipExisting=true,[In] bool SkipBuilt=true,[In] bool IncludeAnnotations=true);
        /// <summary>
        /// The empty-string extension defaults are passed through as empty BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(36)]
        public virtual extern void OCRFile(										[In, MarshalAs(UnmanagedType.BStr)] string Path,[In] bool Recursive=false,[In] bool SkipExisting=false,[In, MarshalAs(UnmanagedType.BStr)] string ImageExtension="",[In, MarshalAs(UnmanagedType.BStr)] string OCRExtension="");
    }
}
