/*
 * Declares the COM interfaces that managed code uses to call a native host and its objects:
 * plug-in registration and command state, profile template colours, positions and fonts, a
 * progress window, search queries with their result sets, and a resource lookup. Every interface
 * is a ComImport declaration with no managed body, so the runtime forwards each call to the COM
 * object behind a runtime callable wrapper. The wrapper marshals strings as BSTRs and turns a
 * failing HRESULT into an exception. The plug-in interfaces are IUnknown-only and are called
 * purely by vtable slot, while the rest are dual and can also be reached late-bound through
 * IDispatch by DispId. Vtable calls bind by position, so the member order in each interface must
 * match the native layout; inserting, removing or reordering a member sends every later call to a
 * different native method.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// IUnknown-based, so calls bind only by vtable slot and the DispId below plays no part in
	/// binding. Casting the wrapper between this interface and IPlugInHost goes through
	/// QueryInterface on the same COM object.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("6B2F6211-F769-45DC-84E3-9E9721841B3A")]
	[ComImport]
	public interface IPlugInHostX : IPlugInHost
	{
		[DispId(1610678272)]
		IApplication Application { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// The int result is the native method's [out, retval] value, and the HRESULT itself stays
		/// hidden. The strings are converted to BSTRs for the call and freed by the marshaler, and
		/// the bools travel as VARIANT_BOOL, the COM interop default.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		int AddMenu([In] int hInstance, [In] [MarshalAs(UnmanagedType.BStr)] string MenuPath, [In] [MarshalAs(UnmanagedType.BStr)] string InsertAfter, [In] int idMenuPrompt, [In] bool bSepBefore, [In] bool bSepAfter);

		[MethodImpl(MethodImplOptions.InternalCall)]
		int AddButton([In] int hInstance, [In] int nButtonPos, [In] int idToolBitmap, [In] int nToolImage, [In] int idToolTip, [In] int idPrompt, [In] bool bSepBefore, [In] bool bSepAfter);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IPlugIn GetPlugIn([In] [MarshalAs(UnmanagedType.BStr)] string ProgId);

		/// <summary>
		/// pPlugIn is optional: a C# caller that omits it passes null, which reaches native code as
		/// a null interface pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Enable([In] int idCommand, [In] [MarshalAs(UnmanagedType.Interface)] IPlugIn pPlugIn = null);

		/// <summary>
		/// Follows the same optional-argument rule as Enable above.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Disable([In] int idCommand, [In] [MarshalAs(UnmanagedType.Interface)] IPlugIn pPlugIn = null);

		/// <summary>
		/// The command structure is passed by address, and [In] limits marshaling to the inbound
		/// direction.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddCommand([In] [MarshalAs(UnmanagedType.Interface)] IPlugInX pPlugIn, [In] ref AuPlugInCommand pCommand);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetCommandState([In] int idCommand, [In] uint fState, [In] [MarshalAs(UnmanagedType.Interface)] IPlugIn pPlugIn);

		[MethodImpl(MethodImplOptions.InternalCall)]
		uint GetCommandState([In] int idCommand, [In] [MarshalAs(UnmanagedType.Interface)] IPlugIn pPlugIn);

		/// <summary>
		/// The CLSID is passed by address, as a REFCLSID. The plug-in comes back through the out
		/// parameter as a wrapped object; a failing HRESULT throws before the caller sees a value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetPlugInByCLSID([In] ref Guid rClsid, [MarshalAs(UnmanagedType.Interface)] out IPlugIn ppPlugIn);
	}

	/// <summary>
	/// Plug-in side counterpart, also IUnknown-only. Its Enable and Disable take a menu path,
	/// whereas the host's versions take a command id and plug-in.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0579AE83-A568-42A6-9C1E-2B5ADE3DD763")]
	[ComImport]
	public interface IPlugInX : IPlugIn
	{
		/// <summary>
		/// The host's version arrives as four separate ints, together with the host interface the
		/// plug-in is being attached to.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Init([In] int nVerMajor, [In] int nVerMinor, [In] int nVerBuild, [In] int nVerPatch, [In] [MarshalAs(UnmanagedType.Interface)] IPlugInHost pHost);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Uninit();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Call([In] [MarshalAs(UnmanagedType.BStr)] string MenuPath);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Enable([In] [MarshalAs(UnmanagedType.BStr)] string MenuPath);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Disable([In] [MarshalAs(UnmanagedType.BStr)] string MenuPath);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Command([In] uint idCommand, [In] [MarshalAs(UnmanagedType.Interface)] IApplication pApp);
	}

	/// <summary>
	/// IUnknown-only accessor that returns a host interface as a wrapped object.
	/// </summary>
	[Guid("C5541F37-339E-4CB0-AB81-95213E90A8F1")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IPlugIns
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IPlugInHost GetPlugInHost();
	}


	/// <summary>
	/// DispIds run from 2 to 9. The colour and position members use the same DispIds as
	/// IProfileTemplateItem, although this interface does not derive from it; the font pair takes 8
	/// and 9.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("694AE8A1-13F6-4CB1-A2D5-7ABE0830BA56")]
	[ComImport]
	public interface IProfileTemplate
	{
		/// <summary>
		/// Each colour comes back as three separate int channels through out parameters rather than
		/// as one packed value.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetBackgrouund(out int RedByte, out int GreenByte, out int BlueByte);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetBackgrouund([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetForeground(out int RedByte, out int GreenByte, out int BlueByte);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetForeground([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

		/// <summary>
		/// The argument order is Left, Right, Top, Bottom. Values given in Win32 RECT order (left,
		/// top, right, bottom) would swap Right and Top.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetPosition(out int Left, out int Right, out int Top, out int Bottom);

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPosition([In] int Left, [In] int Right, [In] int Top, [In] int Bottom);

		/// <summary>
		/// Eleven out values come back in one call. The name arrives as a BSTR that the marshaler
		/// converts to a string and frees.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetFont([MarshalAs(UnmanagedType.BStr)] out string Name, out int uPoouttSize, out bool bBold, out bool bItalic, out bool bUnderline, out bool bStrikeout, out int PitchAndFamilyByte, out int CharSetByte, out int OutPrecisionByte, out int ClipPrecisionByte, out int QualityByte);

		/// <summary>
		/// Takes the font values in the same order GetFont returns them, so a read-modify-write
		/// round trip can pass them straight back.
		/// </summary>
		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFont([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] int uPointSize, [In] bool bBold, [In] bool bItalic, [In] bool bUnderline, [In] bool bStrikeout, [In] int PitchAndFamilyByte, [In] int CharSetByte, [In] int OutPrecisionByte, [In] int ClipPrecisionByte, [In] int QualityByte);
	}

	/// <summary>
	/// A ComImport interface's vtable holds only the members it declares itself, placed after the
	/// IDispatch slots. The redeclared members therefore fill this interface's slots in this order,
	/// with the same DispIds as the base.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("4BF1E33B-D3E8-4F52-9217-404433EEA66C")]
	[ComImport]
	public interface IProfileTemplateField : IProfileTemplateItem
	{
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetBackground(out int RedByte, out int GreenByte, out int BlueByte);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetBackground([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetForeground(out int RedByte, out int GreenByte, out int BlueByte);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetForeground([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetPosition(out int Left, out int Right, out int Top, out int Bottom);

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPosition([In] int Left, [In] int Right, [In] int Top, [In] int Bottom);
	}

	/// <summary>
	/// Collection interface whose indexer, enumerator, Add and Remove give access to template
	/// items.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("0C596019-634A-4986-B3F1-102E388C82E3")]
	[ComImport]
	public interface IProfileTemplateItems : IEnumerable
	{
		[DispId(1)]
		AdvApplication Application { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(2)]
		int Count { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] get; }

		/// <summary>
		/// DispId 0 is DISPID_VALUE, making this the default member for late-bound callers.
		/// IndexerName gives it the CLR name Item, and the index travels as a VARIANT.
		/// </summary>
		[DispId(0)]
		[IndexerName("Item")]
		IProfileTemplateItem this[[In] [MarshalAs(UnmanagedType.Struct)] object Index]
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// DispId -4 is DISPID_NEWENUM. The custom marshaler wraps the native IEnumVARIANT as an
		/// IEnumerator, so foreach works over the collection. FRestricted hides the member from
		/// script type browsers.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();

		/// <summary>
		/// Unlike the VARIANT-typed indexer, Add and Remove take a plain int index.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IProfileTemplateItem Add([In] int Index);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
		void Remove([In] int Index);
	}

	/// <summary>
	/// Base item interface holding the colour and position members, with DispIds 2 to 7.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("85164F1D-B3E6-4E67-B80F-F8764CF5C9FF")]
	[ComImport]
	public interface IProfileTemplateItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		void GetBackground(out int RedByte, out int GreenByte, out int BlueByte);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		void SetBackground([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void GetForeground(out int RedByte, out int GreenByte, out int BlueByte);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void SetForeground([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetPosition(out int Left, out int Right, out int Top, out int Bottom);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		void SetPosition([In] int Left, [In] int Right, [In] int Top, [In] int Bottom);
	}

	/// <summary>
	/// The font members use DispIds 9 and 10 here, not the 8 and 9 used in IProfileTemplate.
	/// Late-bound callers must use the values of the interface they actually hold.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("B5EB9360-BD0F-4F32-81C7-E7CCA1CFFF9A")]
	[ComImport]
	public interface IProfileTemplateLabel : IProfileTemplateItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		void GetBackground(out int RedByte, out int GreenByte, out int BlueByte);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetBackground([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetForeground(out int RedByte, out int GreenByte, out int BlueByte);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void SetForeground([In] int RedByte, [In] int GreenByte, [In] int BlueByte);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		void GetPosition(out int Left, out int Right, out int Top, out int Bottom);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		void SetPosition([In] int Left, [In] int Right, [In] int Top, [In] int Bottom);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		void GetFont([MarshalAs(UnmanagedType.BStr)] out string Name, out int uPointSize, out bool bBold, out bool bItalic, out bool bUnderloute, out bool bStrikeout, out int PitchAndFamilyByte, out int CharSetByte, out int OutPrecisionByte, out int ClipPrecisionByte, out int QualityByte);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		void SetFont([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] int uPointSize, [In] bool bBold, [In] bool bItalic, [In] bool bUnderline, [In] bool bStrikeout, [In] int PitchAndFamilyByte, [In] int CharSetByte, [In] int OutPrecisionByte, [In] int ClipPrecisionByte, [In] int QualityByte);
	}

	/// <summary>
	/// Dual interface with DispIds 30 to 32. SetPosition takes only Left and Top, so the window is
	/// placed without being sized.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[DefaultMember("This")]
	[Guid("A207EE53-229C-48E5-B241-C7F603A7FA7D")]
	[ComImport]
	public interface IProgress
	{
		[DispId(30)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Open();

		[DispId(31)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Close();

		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetPosition([In] int Left, [In] int Top);
	}

	/// <summary>
	/// Dual query interface whose members run from DispId 10 to 21.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("3AA0E204-C89A-46E6-9093-F49400E6D3A6")]
	[ComImport]
	public interface IQuery
	{
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddFullTextQuery([In] [MarshalAs(UnmanagedType.BStr)] string bstrValue);

		/// <summary>
		/// When bOR is omitted, C# passes false.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddProfileQuery([In] [MarshalAs(UnmanagedType.BStr)] string bstrField, [In] [MarshalAs(UnmanagedType.BStr)] string bstrValue, [In] bool bOR = false);

		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddFolderQuery([In] [MarshalAs(UnmanagedType.BStr)] string bstrField, [In] [MarshalAs(UnmanagedType.BStr)] string bstrValue, [In] bool bOR = false);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(13)]
		void ClearQuery();

		[DispId(14)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ClearResults();

		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Search([In] [MarshalAs(UnmanagedType.Interface)] Database database);

		/// <summary>
		/// Result is optional; omitting it passes a null interface pointer.
		/// </summary>
		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SearchAgain([In] [MarshalAs(UnmanagedType.Interface)] Result result = null);

		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SearchGroup([In] [MarshalAs(UnmanagedType.Interface)] SearchGroup group = null);

		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SimpleSearch([In] int hWndOwner, [In] [MarshalAs(UnmanagedType.Interface)] Database database);

		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SimpleSearchAgain([In] int hWndOwner, [In] [MarshalAs(UnmanagedType.Interface)] Result result);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(20)]
		void LoadResults();

		[DispId(21)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DisplayResults();

		/// <summary>
		/// In vtable order these properties follow DisplayResults: Results' getter first, then
		/// SearchType's getter and setter.
		/// </summary>
		Results Results { [return: MarshalAs(UnmanagedType.Interface)] get; }
		AuSearchTypeEnum SearchType { get; set; }
	}

	/// <summary>
	/// Takes a whole query string in each call, where IQuery's profile and folder methods take a
	/// field and value pair.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("FDAFF30B-1AD6-46C6-BDC3-CA5476AC38E7")]
	[ComImport]
	public interface IQueryEx
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		void AddDocumentQuery([In] [MarshalAs(UnmanagedType.BStr)] string bstrQuery);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void AddFolderQuery([In] [MarshalAs(UnmanagedType.BStr)] string bstrQuery);
	}

	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("CABF1B38-AD0D-4F64-9DE3-58F152F4D083")]
	[ComImport]
	public interface IResourceManager
	{
		/// <summary>
		/// Returns the application object as a wrapped interface.
		/// </summary>
		[DispId(1)]
		AdvApplication Application { [DispId(1)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Returns a raw pointer rather than a wrapped object. The runtime creates no wrapper for
		/// it and does no reference counting on it. The four GUIDs are passed by address.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		IntPtr GetApiObject([In] [MarshalAs(UnmanagedType.BStr)] string param, [In] ref Guid clsidIn, [In] ref Guid iidIn, [In] IntPtr pIn, [In] ref Guid clsidOut, [In] ref Guid iidOut);
	}

	/// <summary>
	/// Result-set collection. Its enumerator is marshaled from IEnumVARIANT in the same way as in
	/// IProfileTemplateItems.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[Guid("2BE2CD30-30C3-46E2-AB3D-681EEA9E8679")]
	[ComImport]
	public interface IResults : IEnumerable
	{
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();

		/// <summary>
		/// Given the 1-based numbering, a loop over the result sets runs from 1 through Count.
		/// </summary>
		int Count { get; }
		/// <summary>The result sets are numbered from 1.</summary>
		Result this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
}
