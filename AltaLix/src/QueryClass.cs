/*
 * Exposes a COM query object to .NET: each extern InternalCall member has no managed body, and the
 * runtime forwards every call through the COM interface by the DispId shown, converting strings to
 * BSTRs. Criteria are added with the Add*Query methods as string fields and values. The search
 * methods take the Database, Result or SearchGroup interface to run against, and the outcome is
 * read through the Results property. LoadResults, DisplayResults and ClearQuery take no arguments,
 * so what they act on is held inside the COM object and depends on earlier calls on the same
 * instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// Query Object 
	/// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8BF3041E-4391-445D-84A7-F38CACB233A3")]
    [ComImport]	
    public class QueryClass: Query, IQuery
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void AddFullTextQuery([In, MarshalAs(UnmanagedType.BStr)] string bstrValue);
        /// <summary>
        /// bOR is optional and defaults to false, so a call with only a field and a value passes
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void AddProfileQuery(	[In, MarshalAs(UnmanagedType.BStr)] string bstrField, [In, MarshalAs(UnmanagedType.BStr)] string bstrValue, [In] bool bOR=false);
        /// <summary>
        /// Same parameter shape as AddProfileQuery; QueryExClass declares a separate single-string
        /// AddFolderQuery under another interface and DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void AddFolderQuery([In, MarshalAs(UnmanagedType.BStr)] string bstrField, [In, MarshalAs(UnmanagedType.BStr)] string bstrValue, [In] bool bOR=false);
		/// <summary>
		/// クエリーをクリアする
		/// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void ClearQuery();
        /// <summary>
        /// 検索結果の消去
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void ClearResults();
        /// <summary>
        /// 検索を実行
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern void Search([In, MarshalAs(UnmanagedType.Interface)] Database Database);
        /// <summary>
        /// 更に絞込み検索
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern void SearchAgain([In, MarshalAs(UnmanagedType.Interface)] Result Results=null);
        /// <summary>
        /// 複数データベース検索
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void SearchGroup(		[In, MarshalAs(UnmanagedType.Interface)] SearchGroup SearchGroup=null);
        /// <summary>
        /// 簡易全文検索
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern void SimpleSearch(													[In] int hWndOwner,[In, MarshalAs(UnmanagedType.Interface)] Database SearchDatabase);
        /// <summary>
        /// 簡易全文検索の絞込み検索
        /// </summary>
        /// <param name="hWndOwner">ダイアログの親ウイドウハンドル</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern void SimpleSearchAgain(											[In] int hWndOwner,[In, MarshalAs(UnmanagedType.Interface)] Result SearchResults);
        /// <summary>
        /// Takes no arguments, so it can only work on state this instance already holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void LoadResults();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void DisplayResults();

        /// <summary>
        /// Read-only; the interface pointer is wrapped as a Results object, a different type from
        /// the Result that SearchAgain takes.
        /// </summary>
        public virtual extern Results Results { [return: MarshalAs(UnmanagedType.Interface)] get; }
        public virtual extern AuSearchTypeEnum SearchType { get; set; }
    }
}
