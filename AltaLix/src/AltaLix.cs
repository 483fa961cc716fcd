/*
 * Declares managed views of COM dual interfaces and one enum of event ids, so .NET code can call a
 * component's objects through early-bound vtable calls or through IDispatch using the dispatch ids
 * pinned here. No interface has a managed body. Each is marked ComImport, so the runtime sends
 * every call to the COM object behind a runtime-callable wrapper. Strings cross as BSTRs and
 * object parameters as COM interface pointers. Collection interfaces expose their DISPID_NEWENUM
 * enumerator as an IEnumerator, so foreach works on them. Member order inside each interface fixes
 * its vtable slots and has to match the component's type library.
 */
namespace AltaLix {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Adds only a collection enumerator. The guid must equal the interface id the component
    /// answers in QueryInterface, or casting a wrapper to this type throws InvalidCastException.
    /// </summary>
    [GuidAttribute("21BF4DFF-7ADD-4620-B69D-43F3ABD565E8")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IVhList : System.Collections.IEnumerable {
        
        /// <summary>
        /// Dispatch id -4 is DISPID_NEWENUM, the id COM collections use for their enumerator. The
        /// custom marshaler wraps the IEnumVARIANT the component returns as an IEnumerator, and new
        /// hides IEnumerable.GetEnumerator so foreach reaches this COM slot. FRestricted keeps the
        /// member out of scripting views of the type library.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAsAttribute(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a" +
            "3a")]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(TypeLibFuncFlags.FRestricted)]
        new System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// Add and Remove name an entry by database path and by index.
    /// </summary>
    [GuidAttribute("EEA0B49A-5CFD-4B21-9DFD-DCAD44306E6E")]
    [DefaultMemberAttribute("This")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ISearchGroup {
        
        /// <summary>
        /// The default on Index is filled in by the C# compiler at each call site, so a caller that
        /// omits it still sends 0 to the component.
        /// </summary>
        [DispId(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Add([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string DatabasePath, [InAttribute()] int Index=0);
        
        /// <summary>
        /// Both arguments are optional, so a bare Remove() sends an empty string and 0. Which entry
        /// that pair selects is decided inside the component.
        /// </summary>
        [DispId(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Remove([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string DatabasePath="", [InAttribute()] int Index=0);
    }
    
    /// <summary>
    /// Follows the same collection pattern as ISecurityGroups: an enumerator at id -4, Add at 10
    /// and Remove at 11, each keyed by name.
    /// </summary>
    [GuidAttribute("5C6C5D4D-2B2D-46CA-95B2-089AC616A15D")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ISearchGroups : System.Collections.IEnumerable {
        
        [DispId(-4)]
        [return: MarshalAsAttribute(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a" +
            "3a")]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(TypeLibFuncFlags.FRestricted)]
        new System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The returned interface pointer comes back wrapped in a runtime-callable wrapper typed as
        /// SearchGroup. Releasing it is left to the wrapper's lifetime or to
        /// Marshal.ReleaseComObject.
        /// </summary>
        [DispId(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        SearchGroup Add([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Name);
        
        [DispId(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Remove([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Name);
    }
    
    /// <summary>
    /// Scan and OCR entry points that work on either an Item or a file path. Every optional
    /// argument here gets its default at compile time, so each call sends all parameters to the
    /// component.
    /// </summary>
    [GuidAttribute("FFA466CA-F721-4BB3-A3DD-D3B520768485")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IScan {
        
        /// <summary>
        /// With every default taken, ScanItem sends PageCount 0, OCR false and an empty Template,
        /// together with the Position the caller supplies.
        /// </summary>
        [DispId(30)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ScanItem([InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] Item Item, [InAttribute()] AuPosEnum Position, [InAttribute()] int PageCount=0, [InAttribute()] bool OCR=false, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Template="");
        
        /// <summary>
        /// The page variant defaults to one page at page 0 with Insert true. ScanFilePage uses the
        /// same three defaults.
        /// </summary>
        [DispId(31)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ScanItemPage([InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] Item Item, [InAttribute()] int Page=0, [InAttribute()] int PageCount=1, [InAttribute()] bool Insert=true);
        
        [DispId(32)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ScanFile([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Path, [InAttribute()] int PageCount=0);
        
        [DispId(33)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ScanFilePage([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Path, [InAttribute()] int Page=0, [InAttribute()] int PageCount=1, [InAttribute()] bool Insert=true);
        
        [DispId(34)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string AutoName();
        
        /// <summary>
        /// Every flag of OCRItem defaults to true, while OCRFile defaults Recursive and
        /// SkipExisting to false. A caller switching between the two must pass the flags explicitly
        /// to keep the same behaviour.
        /// </summary>
        [DispId(35)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void OCRItem([InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] Item Item, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Template="", [InAttribute()] bool Recursive=true, [InAttribute()] bool SkipExisting=true, [InAttribute()] bool SkipBuilt=true, [InAttribute()] bool IncludeAnnotations=true);
        
        [DispId(36)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void OCRFile([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Path, [InAttribute()] bool Recursive=false, [InAttribute()] bool SkipExisting=false, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string ImageExtension="", [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string OCRExtension="");
    }
    
    /// <summary>
    /// Each method takes a parent window handle as a 32-bit int and returns its result as a BSTR
    /// converted to a managed string. showGui and enableScanAhead are plain ints, not bools.
    /// </summary>
    [GuidAttribute("CBBC7E2E-12A1-4391-BBF2-3627F6DCAC23")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IScanEx {
        
        [DispId(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string ScanSingleDocumentType([InAttribute()] int hwndParent, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string documentType, [InAttribute()] int showGui);
        
        [DispId(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string ScanMultipleDocumentTypes([InAttribute()] int hwndParent, [InAttribute()] int showGui, [InAttribute()] int enableScanAhead);
        
        [DispId(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string ShowConfigurationDialog([InAttribute()] int hwndParent, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string showDocumentType);
    }
    
    /// <summary>
    /// The two read-only properties carry their DispId on both the property and its getter, so
    /// late-bound property gets and vtable calls use the same id.
    /// </summary>
    [GuidAttribute("B5B88059-77F4-41EF-A156-CB0EC2D21CD8")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IWordWheel {
        
        [DispId(1)]
        AdvApplication Application {
            [DispId(1)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAsAttribute(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(2)]
        int hWnd {
            [DispId(2)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Takes two window handles and a Field wrapper. bFolder is marshaled as a
        /// VARIANT_BOOL-sized bool according to the dual-interface default.
        /// </summary>
        [DispId(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Open([InAttribute()] int hwndParent, [InAttribute()] int hwndEdit, [InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] Field Field, [InAttribute()] bool bFolder);
        
        [DispId(4)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Close([InAttribute()] bool bSave=false);
        
        /// <summary>
        /// The colour goes over as three separate ints rather than one packed value. Each is meant
        /// to hold a single byte component, per the parameter names.
        /// </summary>
        [DispId(5)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetBackgroundColor([InAttribute()] int RedByte, [InAttribute()] int GreenByte, [InAttribute()] int BlueByte);
    }
    
    /// <summary>
    /// Roots are addressed by integer position. SelectItem, GetSelectedItem and Refresh share that
    /// RootPosition numbering with AddRoot and RemoveRoot.
    /// </summary>
    [GuidAttribute("37CED5AA-F8C9-42FB-AC6A-479D1960C8F7")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ITreeView {
        
        [DispId(30)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetOwner([InAttribute()] int hWndOwner=0, [InAttribute()] bool bBorder=false);
        
        [DispId(31)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AddRoot([InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] Item Item, [InAttribute()] int Position=0, [InAttribute()] bool Expand=false);
        
        [DispId(32)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void RemoveRoot([InAttribute()] int Position=0);
        
        [DispId(33)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AddAllRoots([InAttribute()] bool Results=false);
        
        [DispId(34)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void RemoveAllRoots();
        
        [DispId(35)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SelectItem([InAttribute()] int RootPosition, [InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] Item Item=null);
        
        /// <summary>
        /// The root position comes back through the out parameter. The return value is the selected
        /// Item wrapper.
        /// </summary>
        [DispId(36)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        Item GetSelectedItem([OutAttribute()] out int RootPosition);
        
        [DispId(37)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Refresh([InAttribute()] int RootPosition=0);
    }
    
    /// <summary>
    /// A separate interface holding an AddAllRoots with an extra flag, so ITreeView's slot layout
    /// stays as declared. Reaching it means casting a wrapper to this type, which issues a
    /// QueryInterface for this guid.
    /// </summary>
    [GuidAttribute("9945931C-21AE-4A4F-9BAF-3BBFA07A7F64")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ITreeViewEx {
        
        [DispId(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AddAllRoots([InAttribute()] bool Results=false, [InAttribute()] bool UseContentsRoot=false);
    }
    
    /// <summary>
    /// AddItem and NewTreeView both take an optional owner window handle that defaults to 0.
    /// </summary>
    [GuidAttribute("94A1A136-7342-4771-A670-04536406D2D1")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IVh {
        
        [DispId(7)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AddItem([InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] Item Item, [InAttribute()] int hWndOwner=0);
        
        /// <summary>
        /// The result is a plain object holding an IDispatch pointer. A caller casts it to the
        /// interface it needs, and that cast succeeds only if the object answers QueryInterface for
        /// it.
        /// </summary>
        [DispId(8)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.IDispatch)]
        object NewTreeView([InAttribute()] int hWndOwner=0);
    }
    
    /// <summary>
    /// Shows an Item or a file and exposes a command interface: GetCmdStatus reads a command's
    /// status, SetCmdStatus changes it and ExecCmd runs it, all keyed by AuVwrCmdEnum.
    /// </summary>
    [GuidAttribute("6E92492B-63E7-48B1-88E6-6859D6AD214A")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IViewer {
        
        [DispId(30)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetOwner([InAttribute()] int hWndOwner=0, [InAttribute()] bool Border=false);
        
        [DispId(31)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ViewItem([InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] Item Item);
        
        [DispId(32)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ViewFile([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Path, [InAttribute()] bool DeleteOnClose=false);
        
        /// <summary>
        /// FRestricted hides this member from scripting views. The callback argument can be a
        /// managed object implementing IViewerCallback, which COM then calls back through a
        /// COM-callable wrapper.
        /// </summary>
        [DispId(33)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(TypeLibFuncFlags.FRestricted)]
        void ViewRemoteFile([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Path, [InAttribute()] [MarshalAsAttribute(UnmanagedType.Interface)] IViewerCallback ViewerCallback);
        
        [DispId(34)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        AuCmdStatusEnum GetCmdStatus([InAttribute()] AuVwrCmdEnum Command);
        
        [DispId(35)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetCmdStatus([InAttribute()] AuVwrCmdEnum Command, [InAttribute()] AuCmdStatusEnum Status);
        
        [DispId(36)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool ExecCmd([InAttribute()] AuVwrCmdEnum Command);
        
        /// <summary>
        /// Sixteen positional arguments, mostly shorts, that must be passed in exactly this order.
        /// The two rectangles each run left, top, right, bottom, and color is the only int.
        /// </summary>
        [DispId(50)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(TypeLibFuncFlags.FRestricted)]
        void SetOverlayPage([InAttribute()] short Page, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string szImage, [InAttribute()] short cxChar, [InAttribute()] short cyChar, [InAttribute()] short rcDataLeft, [InAttribute()] short rcDataTop, [InAttribute()] short rcDataRight, [InAttribute()] short rcDataBottom, [InAttribute()] short rcImageLeft, [InAttribute()] short rcImageTop, [InAttribute()] short rcImageRight, [InAttribute()] short rcImageBottom, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string fontFamily, [InAttribute()] short fontPoint, [InAttribute()] short fontAttr, [InAttribute()] int color);
    }
    
    /// <summary>
    /// Unlike the other interfaces, this one is meant to be implemented on the caller's side and
    /// passed to IViewer.ViewRemoteFile. The FRestricted type flag keeps it out of scripting views.
    /// </summary>
    [GuidAttribute("EE9F12B9-653A-4D7F-877D-B1E0FE3429DB")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FRestricted | TypeLibTypeFlags.FDual)]
    [ComImportAttribute()]
    public interface IViewerCallback {
        
        /// <summary>
        /// ppPath is an out BSTR: the implementer assigns a managed string and the marshaler turns
        /// it into a BSTR for the COM caller.
        /// </summary>
        [DispId(1610743808)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void FindEmbeddedFile([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Path, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string File, [InAttribute()] bool bShowMsg, [OutAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] out string ppPath);
    }
    
    /// <summary>
    /// Commit and Rollback take no arguments and carry dispatch ids 1 and 2.
    /// </summary>
    [GuidAttribute("7E7D1D44-339D-4041-94B2-3AB622FF7119")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ITransaction {
        
        [DispId(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Commit();
        
        [DispId(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Rollback();
    }
    
    /// <summary>
    /// A named collection of security groups that can be enumerated, added to, removed from,
    /// counted and indexed.
    /// </summary>
    [GuidAttribute("B913B388-6BF3-4EF5-A687-C4C5B8EB8ED2")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ISecurityGroups : System.Collections.IEnumerable {
        
        [DispId(-4)]
        [return: MarshalAsAttribute(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a" +
            "3a")]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(TypeLibFuncFlags.FRestricted)]
        new System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Password defaults to an empty string at the call site, so Add(name) sends "" as the
        /// second BSTR.
        /// </summary>
        [DispId(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        SecurityGroup Add([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Name, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Password="");
        
        [DispId(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Remove([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Name);

        /// <summary>
        /// Count and the indexer have no DispId attributes and follow Remove in declaration order.
        /// Their vtable slots therefore depend on staying in this position.
        /// </summary>
        int Count { get; }
        /// <summary>By name or by 1-based position.</summary>
        SecurityGroup this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
    
    /// <summary>
    /// Values occupy 5000 to 5999. IDTE_Invalid and IDTE_Maximum bound that range, and the four
    /// copy events sit just above the lower bound.
    /// </summary>
    [GuidAttribute("430B35BD-B22B-4DE9-8EDB-7A3AF019B13B")]
    public enum InterDatabaseTocItemEventId {
        
        /// <summary>
        /// 5000 marks the start of the range rather than a real event. A check such as id &gt;
        /// IDTE_Invalid &amp;&amp; id &lt; IDTE_Maximum accepts 5001 to 5998.
        /// </summary>
        IDTE_Invalid = 5000,
        
        IDTE_DocumentCopiedFromDatabase = 5001,
        
        IDTE_DocumentCopiedToDatabase = 5002,
        
        IDTE_FolderCopiedFromDatabase = 5003,
        
        IDTE_FolderCopiedToDatabase = 5004,
        
        /// <summary>
        /// 5999 is the upper bound of the range. Any new id has to stay below it to pass a range
        /// check like the one above.
        /// </summary>
        IDTE_Maximum = 5999,
    }
}
