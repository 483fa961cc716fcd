#pragma warning disable 1591

namespace AltaLix
{
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Because of ComImport and the Guid, constructing this class with new asks COM to create the
    /// object with that class id and wraps it. ComSourceInterfaces takes a null-delimited list
    /// ending in a double null, so the string names exactly one event interface, _IFrameXEvents.
    /// </summary>
    [Guid("D7F4085E-9396-4058-BD25-ECD4AAE2E510")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport()]
    [ComSourceInterfaces("AltaLix._IFrameXEvents\x0\x0")]
    public class AdvFrameXClass : IAdvFrameX, AdvFrameX, IFrameX, _IFrameXEvents_Event
    {
        /// <summary>
        /// Dispatch id 10 is the number late-bound IDispatch callers use to reach this method. The
        /// explicit IFrameX.UpdateDisplay below is a separate extern member that the runtime also
        /// forwards to COM.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void UpdateDisplay();

        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through a
        /// reference typed as IFrameX, not through AdvFrameXClass itself. Values come from
        /// AuBorderStyle.
        /// </summary>
        extern AuBorderStyle IFrameX.BorderStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            // The In attribute tells the marshaler the value only travels into the COM object and
            // is not copied back.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The COM interface pointer is wrapped in a runtime callable wrapper and typed as
        /// IApplication, the interface ApplicationClass implements.
        /// </summary>
        extern IApplication IFrameX.AlchemyApplication
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Marshalling as a BStr means the returned string arrives as a COM BSTR and is converted
        /// to a managed string.
        /// </summary>
        extern string IFrameX.ProductVersion
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// This is the IFrameX slot for UpdateDisplay. Calls made through an IFrameX reference land
        /// here rather than on the public virtual method above.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IFrameX.UpdateDisplay();
    }

    /// <summary>
    /// Each member is a distinct power of two, so values can be OR-ed without collision: auWrnStop
    /// | auWrnLog gives 9, which equals no single member.
    /// </summary>
    public enum AuBuildWrnEnum
    {
        auWrnStop        = 1,
        auWrnIgnore      = 2,
        auWrnRetry       = 4,
        auWrnLog         = 8,
        auWrnIgnoreAll   = 16
    }

    /// <summary>
    /// Creating an instance with new produces the COM application object through its class id.
    /// DefaultMember names This as the type's default member for reflection and late-bound access.
    /// Its dispatch ids run from 51 to 75 in declaration order.
    /// </summary>
    [Guid("1D4CB66A-CA45-4180-85CE-011A4AA01035")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport()]
    [ComSourceInterfaces("AltaLix._IApplicationEvents\x0\x0")]
    [DefaultMember("This")]
    public class ApplicationClass : IApplication, Application, _IApplicationEvents_Event
    {
        /// <summary>
        /// GetCmdStatus and SetCmdStatus pair an AuCmdEnum command with an AuCmdStatusEnum state,
        /// so a caller can read a command's state, change it, and read it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(51)]
        public virtual extern AuCmdStatusEnum GetCmdStatus([In] AuCmdEnum Command);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(52)]
        public virtual extern void SetCmdStatus([In] AuCmdEnum Command, [In] AuCmdStatusEnum Status);

        /// <summary>
        /// The bool result is whatever the COM method returns for the command; it is converted from
        /// the COM boolean by the marshaler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(53)]
        public virtual extern bool ExecCmd([In] AuCmdEnum Command);

        /// <summary>
        /// The Progress argument is optional and defaults to null. A Progress created by
        /// NewProgress has the matching type for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(54)]
        public virtual extern bool ExecBatchCmd([In, MarshalAs(UnmanagedType.BStr)] string CommandLine, [In, MarshalAs(UnmanagedType.Interface)]
                                                Progress __MIDL_0053 = null);

        /// <summary>
        /// When Path is omitted, the C# compiler inserts the empty-string default at the call site
        /// and that value is what reaches COM. SaveOptionsFile below handles its argument the same
        /// way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(55)]
        public virtual extern void LoadOptionsFile([In, MarshalAs(UnmanagedType.BStr)]
                                                   string Path = "");

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(56)]
        public virtual extern void SaveOptionsFile([In, MarshalAs(UnmanagedType.BStr)]
                                                   string Path = "");

        /// <summary>
        /// Each New* factory returns a COM interface pointer wrapped for managed use. The caller
        /// receives a fresh wrapper per call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(57)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Query NewQuery();

        /// <summary>
        /// hWndOwner is a window handle passed as a 32-bit int. The two bool flags default to
        /// showing the viewer pane without the profile pane.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(58)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Viewer NewViewer([In]int hWndOwner = 0, [In]bool bViewerPane = true, [In]bool bProfilePane = false);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(59)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TreeView NewTreeView([In]int hWndOwner = 0);

        /// <summary>
        /// The Database parameter is required here, unlike in NewScan. It is typed the same as the
        /// result of CreateDatabase.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(60)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Builder NewBuilder([In, MarshalAs(UnmanagedType.Interface)]
                                                 Database __MIDL_0057);

        /// <summary>
        /// Options are addressed by a Section and Entry pair. The Default argument is sent along
        /// with them, and its own default is the empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(61)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetOptionsString([In, MarshalAs(UnmanagedType.BStr)]
                                                      string Section, [In, MarshalAs(UnmanagedType.BStr)]
                                                      string Entry, [In, MarshalAs(UnmanagedType.BStr)]
                                                      string Default = "");

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(62)]
        public virtual extern void PutOptionsString([In, MarshalAs(UnmanagedType.BStr)]
                                                    string Section, [In, MarshalAs(UnmanagedType.BStr)]
                                                    string Entry, [In, MarshalAs(UnmanagedType.BStr)]
                                                    string Value);

        /// <summary>
        /// This is the integer counterpart of GetOptionsString, with the same Section and Entry
        /// addressing and an int Default that is 0 when omitted. PutOptionsInteger writes the same
        /// pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(63)]
        public virtual extern int GetOptionsInteger([In, MarshalAs(UnmanagedType.BStr)]
                                                    string Section, [In, MarshalAs(UnmanagedType.BStr)]
                                                    string Entry, [In]int Default = 0);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(64)]
        public virtual extern void PutOptionsInteger([In, MarshalAs(UnmanagedType.BStr)]
                                                     string Section, [In, MarshalAs(UnmanagedType.BStr)]
                                                     string Entry, [In]int Value);

        /// <summary>
        /// Both arguments are optional, defaulting to handle 0 and no border.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65)]
        public virtual extern void SetOwner([In]int hWndOwner = 0, [In]bool Border = false);

        /// <summary>
        /// Only Path is required. Every other argument has a compile-time default that is inserted
        /// at the call site, including CloneFolderStructure set to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(66)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Database CreateDatabase([In, MarshalAs(UnmanagedType.BStr)]
                                                      string Path, [In, MarshalAs(UnmanagedType.BStr)]
                                                      string Title = "", [In, MarshalAs(UnmanagedType.BStr)]
                                                      string Password = "", [In]bool Encrypt = false, [In, MarshalAs(UnmanagedType.BStr)]
                                                      string ClonePath = "", [In, MarshalAs(UnmanagedType.BStr)]
                                                      string CloneSecurityGroup = "", [In, MarshalAs(UnmanagedType.BStr)]
                                                      string CloneGroupPassword = "", [In]bool CloneFolderStructure = true);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(67)]
        public virtual extern void SelectScanner([In]int hWndOwner = 0);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(68)]
        public virtual extern void SetupScanner([In]int hWndOwner = 0);

        /// <summary>
        /// The Database argument defaults to null and OCROnly defaults to false, so a caller can
        /// scan with only an owner handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(69)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Scan NewScan([In]int hWndOwner = 0, [In, MarshalAs(UnmanagedType.Interface)]
                                           Database __MIDL_0060 = null, [In]bool OCROnly = false);

        /// <summary>
        /// The returned Progress has the type that ExecBatchCmd accepts as its optional second
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(70)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Progress NewProgress([In]
                                                   int hWndOwner = 0);

        /// <summary>
        /// IsDirectory, CreateDirectory and DeleteDirectory each take a single BSTR path, and only
        /// IsDirectory returns a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(71)]
        public virtual extern bool IsDirectory([In, MarshalAs(UnmanagedType.BStr)]
                                               string Path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(72)]
        public virtual extern void CreateDirectory([In, MarshalAs(UnmanagedType.BStr)]
                                                   string Path);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(73)]
        public virtual extern void DeleteDirectory([In, MarshalAs(UnmanagedType.BStr)]
                                                   string Path);

        /// <summary>
        /// EnableFunction and DisableFunction each take one AuFunctionEnum value, one of 0 to 27.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(74)]
        public virtual extern void EnableFunction([In]AuFunctionEnum __MIDL_0063);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(75)]
        public virtual extern void DisableFunction([In]AuFunctionEnum __MIDL_0064);
    }

    /// <summary>
    /// This is the value type read and written through IFrameX.BorderStyle.
    /// </summary>
    public enum AuBorderStyle
    {
        auBorderNone   = 0,
        auBorderSingle = 1,
        auBorderDialog = 2,
        auBorderThick  = 3
    }

    /// <summary>
    /// Top-level groups are 10 to 16, and their commands sit in hundred blocks whose hundreds digit
    /// plus nine gives the group. For example, auCmdScanOCR is 505, and 5 + 9 = 14, which is
    /// auCmdScan.
    /// </summary>
    public enum AuCmdEnum
    {
        auCmdUnknown                = 0,
        auCmdFile                   = 10,
        auCmdEdit                   = 11,
        auCmdView                   = 12,
        auCmdDesign                 = 13,
        auCmdScan                   = 14,
        auCmdTools                  = 15,
        auCmdHelp                   = 16,
        auCmdFileNew                = 100,
        auCmdFileOpen               = 101,
        auCmdFileClose              = 102,
        auCmdFileClear              = 103,
        auCmdFileDelete             = 104,
        auCmdFileAddFiles           = 105,
        auCmdFilePurge              = 106,
        auCmdFileRetrieveFiles      = 107,
        auCmdFileLaunch             = 108,
        auCmdFilePrint              = 109,
        auCmdFilePrintPreview       = 110,
        auCmdFileSetupPrinter       = 111,
        auCmdFileSendToMail         = 112,
        auCmdFileExplorer           = 113,
        auCmdFileExit               = 114,
        auCmdEditCopy               = 200,
        auCmdEditGather             = 201,
        auCmdEditSelectAll          = 202,
        auCmdEditNewFolder          = 203,
        auCmdEditDelete             = 204,
        auCmdEditUndelete           = 205,
        auCmdEditCheckOut           = 206,
        auCmdEditCheckIn            = 207,
        auCmdEditUndoCheckOut       = 208,
        auCmdEditDeleteVersion      = 209,
        auCmdEditDropVersions       = 210,
        auCmdEditRollbackVersions   = 211,
        auCmdEditPublishVersion     = 212,
        auCmdViewNext               = 300,
        auCmdViewPrev               = 301,
        auCmdViewTree               = 302,
        auCmdViewViewer             = 303,
        auCmdViewProfile            = 304,
        auCmdViewRefresh            = 305,
        auCmdViewDisableOverlays    = 306,
        auCmdViewDisableAnnotations = 307,
        auCmdDesignStopList         = 400,
        auCmdDesignLookupTables     = 401,
        auCmdDesignIndexingMethods  = 402,
        auCmdDesignCadIndexing      = 403,
        auCmdDesignFields           = 404,
        auCmdDesignDocumentProfile  = 405,
        auCmdDesignFolderProfile    = 406,
        auCmdDesignQueryProfile     = 407,
        auCmdDesignOverlays         = 408,
        auCmdDesignOCRTemplates     = 409,
        auCmdDesignDbLookup         = 410,
        auCmdScanScan               = 500,
        auCmdScanScanToToc          = 501,
        auCmdScanScanToDocument     = 502,
        auCmdScanRescan             = 503,
        auCmdScanRescanToDocument   = 504,
        auCmdScanOCR                = 505,
        auCmdScanSelectScanner      = 506,
        auCmdScanSettings           = 507,
        auCmdToolsBuild             = 600,
        auCmdToolsSearch            = 601,
        auCmdToolsDataGrabber       = 602,
        auCmdToolsCdCopier          = 603,
        auCmdToolsSettings          = 604,
        auCmdHelpContents           = 700,
        auCmdHelpDataGrabber        = 701,
        auCmdHelpScan2Cd            = 702,
        auCmdHelpCad2Cd             = 703,
        auCmdHelpTechSupport        = 704,
        auCmdHelpAbout              = 705,
        /// <summary>
        /// This value lies in the 800 block rather than the 3xx block of the other View commands,
        /// so grouping by hundreds digit does not place it under auCmdView.
        /// </summary>
        auCmdViewResetPanes         = 800
    }

    /// <summary>
    /// This is the type returned by GetCmdStatus and accepted by SetCmdStatus. The checked states 3
    /// and 4 pair with enabled and grayed respectively.
    /// </summary>
    public enum AuCmdStatusEnum
    {
        auCmdNotAvailable  = 0,
        auCmdEnabled       = 1,
        auCmdGrayed        = 2,
        auCmdEnabledChecked = 3,
        auCmdGrayedChecked = 4
    }

    public enum AuDataTypeEnum
    {
        auDataText      = 0,
        auDataInteger   = 1,
        auDataFloat     = 2,
        auDataDate      = 3,
        auDataTimestamp = 4
    }

    public enum AuDeviceEnum
    {
        auDeviceHardDisk    = 0,
        auDeviceCDR         = 1,
        auDeviceDirectCD    = 2,
        auDeviceISOImage    = 3,
        auDeviceISODuplicator = 4,
        auDeviceMO          = 5,
        auDeviceJazz        = 6,
        auDeviceLogical     = 7
    }

    /// <summary>
    /// The values run without gaps from 0 to 10.
    /// </summary>
    public enum AuEventEnum
    {
        auEventView                = 0,
        auEventPrint               = 1,
        auEventRetrieve            = 2,
        auEventCopy                = 3,
        auEventGather              = 4,
        auEventSend                = 5,
        auEventLaunch              = 6,
        auEventDragDrop            = 7,
        auEventPrintPreview        = 8,
        auEventOCR                 = 9,
        auEventModifyAnnotations   = 10
    }

    /// <summary>
    /// The members fall into three bands: 2000 to 2003, the single value 3000, and 4000 to 4029.
    /// </summary>
    public enum AuFclEnum
    {
        auCanWrite                         = 2000,
        auCmdToolsReplace                  = 2001,
        auCmdToolsCopyMove                 = 2002,
        auInitPlugIns                      = 2003,
        /// <summary>
        /// AuFunctionEnum spans 0 to 27, so 3000 plus any of its values lands between 3000 and
        /// 3027, a range no other member of this enum occupies.
        /// </summary>
        AuFunctionEnumOffset               = 3000,
        auWebAdd                           = 4000,
        auWebCheckoutInfo                  = 4001,
        auWebVersionInfo                   = 4002,
        auWebLsSearch                      = 4003,
        auSearchOnCd                       = 4004,
        auLookupFieldDesign                = 4005,
        auForceAnnotation                  = 4006,
        auLibServerAdmin                   = 4007,
        auAuditLoggingModify               = 4008,
        auOverWriteOnCheckin               = 4009,
        auViewDocVersions                  = 4010,
        auRmEditRecord                     = 4011,
        auRmEditRecordStatus               = 4012,
        auRmExecuteDisposition             = 4013,
        auRmEditFilePlan                   = 4014,
        auRmEditPlanComponents             = 4015,
        auRmDeclareRecords                 = 4016,
        auRmViewRecords                    = 4017,
        auAdmcAdd                          = 4018,
        auAdmcRetrieve                     = 4019,
        auAdmcCheckInOut                   = 4020,
        auDeleteDocVersions                = 4021,
        auDatabaseHistory                  = 4022,
        auDatabaseRetrieve                 = 4023,
        auDatabasePrint                    = 4024,
        auDatabaseEdit                     = 4025,
        auDatabaseAnnotate                 = 4026,
        auDatabaseScan                     = 4027,
        auDatabaseOCR                      = 4028,
        auDatabaseLookup                   = 4029
    }

    /// <summary>
    /// The values run from 0 to 11. The pseudo field types in AuPseudoFieldTypeEnum start at 109,
    /// so the two sets of numbers never overlap.
    /// </summary>
    public enum AuFieldTypeEnum
    {
        auFieldUserDefined   = 0,
        auFieldFullText      = 1,
        auFieldTitle         = 2,
        auFieldFileName      = 3,
        auFieldDirectory     = 4,
        auFieldFileSize      = 5,
        auFieldFileDate      = 6,
        auFieldFolder        = 7,
        auFieldFormat        = 8,
        auFieldID            = 9,
        auFieldFiled         = 10,
        auFieldFileTitle     = 11
    }

    /// <summary>
    /// The values are numbered without gaps from 0 to 48.
    /// </summary>
    public enum AuFormatEnum
    {
        auFmtUnknown       = 0,
        auFmtASCII         = 1,
        auFmtHTML          = 2,
        auFmtWordPad       = 3,
        auFmtWord          = 4,
        auFmtRTF           = 5,
        auFmtWordPerfect   = 6,
        auFmtAmiPro        = 7,
        auFmtEnable        = 8,
        auFmtExcel         = 9,
        auFmtLotus123      = 10,
        auFmtQuattro       = 11,
        auFmtSymphony      = 12,
        auFmtPDF           = 13,
        auFmtTIFF          = 14,
        auFmtJPEG          = 15,
        auFmtPCX           = 16,
        auFmtDCX           = 17,
        auFmtGIF           = 18,
        auFmtBitmap        = 19,
        auFmtIcon          = 20,
        auFmtTarga         = 21,
        auFmtPCD           = 22,
        auFmtWMF           = 23,
        auFmtPICT          = 24,
        auFmtAutoCad       = 25,
        auFmtEXE           = 26,
        auFmtBinary        = 27,
        auFmtArchive       = 28,
        auFmtPostscript    = 29,
        auFmtJapanese      = 30,
        auFmtPowerPoint    = 31,
        auFmtZyImage       = 32,
        auFmtOCR           = 33,
        auFmtAudio         = 34,
        auFmtVideo         = 35,
        auFmtDatabase      = 36,
        auFmtWordProcessor = 37,
        auFmtSpreadSheet   = 38,
        auFmtImage         = 39,
        auFmtMessage       = 40,
        auFmtAppointment   = 41,
        auFmtContact       = 42,
        auFmtTask          = 43,
        auFmtNote          = 44,
        auFmtDicom         = 45,
        auFmtNER           = 46,
        auFmtSTEP          = 47,
        auFmtEML           = 48
    }

    public enum AuFunctionEnum
    {
        auFnDesktopTab           = 0,
        auFnSecurityTab           = 1,
        auFnOverlayTab           = 2,
        auFnDatabaseLogTab       = 3,
        auFnDataGrabberLogTab    = 4,
        auFnDatabaseProperties   = 5,
        auFnSearchFoldersTab     = 6,
        auFnSearchProfilesTab    = 7,
        auFnSearchOptionsTab     = 8,
        auFnComplexSearch        = 9,
        auFnSimpleSearch         = 10,
        auFnTearOffViewer        = 11,
        auFnMoveItems            = 12,
        auFnDragFromDatabase     = 13,
        auFnDropIntoDatabase     = 14,
        auFnOCRTab               = 15,
        auFnEditDocumentProfiles = 16,
        auFnEditFolderProfiles   = 17,
        auFnEditBuiltDocumentProfiles
                                 = 18,
        auFnEditBuiltFolderProfiles
                                 = 19,
        auFnRearrangePanes       = 20,
        auFnSaveSearchTab        = 21,
        auFnSearchSettingsTab    = 22,
        auFnSettingsThumbnailTab = 23,
        auFnSettingsCADTab       = 24,
        auFnCheckoutTab          = 25,
        auFnVersionTab           = 26,
        auFnLsSearchTab          = 27
    }

    /// <summary>
    /// The values run from 1 to 7, and none of them is 0.
    /// </summary>
    public enum AuMsgResultEnum
    {
        auOK                = 1,
        auCancel            = 2,
        auAbort             = 3,
        auRetry             = 4,
        auIgnore            = 5,
        auYes               = 6,
        auNo                = 7
    }

    /// <summary>
    /// The low values 0 to 5 choose the button set, 16 to 64 the icon, 256 to 768 the default
    /// button, and 4096 is a separate bit. For example, auYesNo | auQuestion | auDefaultButton2
    /// gives 4 + 32 + 256 = 292.
    /// </summary>
    public enum AuMsgStyleEnum
    {
        auOKOnly           = 0,
        auOKCancel         = 1,
        auAbortRetryIgnore = 2,
        auYesNoCancel      = 3,
        auYesNo            = 4,
        auRetryCancel      = 5,
        auCritical         = 16,
        auQuestion         = 32,
        /// <summary>
        /// The value 48 equals 16 | 32, so OR-ing auCritical with auQuestion yields auExclamation.
        /// The icon values are therefore not independent bits.
        /// </summary>
        auExclamation      = 48,
        auInformation      = 64,
        auDefaultButton2   = 256,
        auDefaultButton3   = 512,
        auDefaultButton4   = 768,
        auSystemModal      = 4096
    }

    /// <summary>
    /// The values run from 0 to 2.
    /// </summary>
    public enum AuOverlayStateEnum
    {
        auOverlayDefined        = 0,
        auOverlayInherited      = 1,
        auOverlayDisabled       = 2
    }

    /// <summary>
    /// The anchor value 10000 is above every value in AuCmdEnum, which tops out at 800, and in
    /// AuVwrCmdEnum, which tops out at 1323.
    /// </summary>
    [Guid("9B050B59-3227-40EC-B2BC-98B58BFF9512")]
    public enum AuPlugInCmdEnum
    {
        auPlugInCommandAnchor = 10000
    }

    /// <summary>
    /// Sequential layout keeps the fields in declared order, and Pack=4 caps alignment at 4 bytes.
    /// Menu and ToolBar are embedded inline as value-type fields, not as pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    [Guid("DA37477C-10B3-46CB-8354-6032952E6950")]
    public struct AuPlugInCommand
    {
        /// <summary>
        /// The handle is held as a 32-bit uint.
        /// </summary>
        public uint hInstance;

        public AuPlugInMenu Menu;

        public AuPlugInToolBar ToolBar;
    }

    /// <summary>
    /// The two strings marshal as BSTR pointers. On a 32-bit process the offsets are MenuPath 0,
    /// InsertAfter 4, idMenu 8, bSepBefore 12 and bSepAfter 13, and the struct is padded to 16
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    [Guid("3E73FFCE-F472-47E2-94BD-B5DB4EB7CC12")]
    public struct AuPlugInMenu
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string MenuPath;

        [MarshalAs(UnmanagedType.BStr)]
        public string InsertAfter;

        public int idMenu;

        /// <summary>
        /// A byte is used here because a bool field marshals by default as a 4-byte BOOL, which
        /// would change the layout.
        /// </summary>
        public byte bSepBefore;

        public byte bSepAfter;
    }

    /// <summary>
    /// ComConversionLoss marks that the IntPtr fields carry raw unmanaged addresses. Only the
    /// address values are copied by the marshaler, never the data they point to.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    [ComConversionLoss()]
    [Guid("A8E2A436-536D-4622-AB54-042C9E3A6105")]
    public struct AuPlugInToolBar
    {
        public uint nButtons;

        public int nButtonPos;

        /// <summary>
        /// With Pack=4 the offsets are nButtons 0, nButtonPos 4, bSepBefore 8 and bSepAfter 9, then
        /// two padding bytes so that idBitmap sits at 12 and pnImage at 16.
        /// </summary>
        public byte bSepBefore;

        public byte bSepAfter;

        public uint idBitmap;

        /// <summary>
        /// The memory behind each of these pointers is not managed by this struct; it must be
        /// allocated and kept alive by whoever fills it in, and read with the Marshal methods.
        /// </summary>
        [ComConversionLoss()]
        public System.IntPtr pnImage;

        [ComConversionLoss()]
        public System.IntPtr pidTip;

        [ComConversionLoss()]
        public System.IntPtr pidCommand;

        [ComConversionLoss()]
        public System.IntPtr pfStyle;

        [ComConversionLoss()]
        public System.IntPtr pfState;
    }

    /// <summary>
    /// Positions are relative to a node: the root, its parent, its first or last child, its
    /// previous or next sibling, or the node itself.
    /// </summary>
    public enum AuPosEnum
    {
        auPosRoot          = 0,
        auPosParent        = 1,
        auPosFirstChild    = 2,
        auPosLastChild     = 3,
        auPosPrevSibling   = 4,
        auPosNextSibling   = 5,
        auPosSelf          = 6
    }

    [Guid("90412D0A-C94D-4286-B589-574498DE82A7")]
    public enum AuPseudoFieldTypeEnum
    {
        auFieldQuality               = 109,
        auFieldOverlay               = 110,
        auFieldPath                  = 111,
        auFieldOcr                   = 112,
        auFieldPagecount             = 113,
        auFieldAnnotation            = 114,
        auFieldAnnotationContent     = 115,
        auFieldVersion               = 116
    }

    public enum AuReportKind
    {
        auSummaryReport         = 0,
        auDetailedReport        = 1
    }

    /// <summary>
    /// Contents, profiles and annotations are single bits, so auSearchBoolean can be combined with
    /// any of them.
    /// </summary>
    public enum AuSearchTypeEnum
    {
        auSearchContents        = 0x01,
        auSearchProfiles        = 0x02,
        auSearchAnnotations     = 0x04,
        /// <summary>
        /// 0x07 is 0x01 | 0x02 | 0x04, and adding the Boolean bit gives 0x0F.
        /// </summary>
        auSearchAll             = 0x07,
        auSearchBoolean         = 0x08
    }

    /// <summary>
    /// Each descending value is its ascending counterpart plus three, for example date 2 to 5. Zero
    /// means no sort order.
    /// </summary>
    public enum AuSortEnum
    {
        auSortNone              = 0,
        auSortNameAscending     = 1,
        auSortDateAscending     = 2,
        auSortSizeAscending     = 3,
        auSortNameDescending    = 4,
        auSortDateDescending    = 5,
        auSortSizeDescending    = 6
    }

    /// <summary>
    /// Command Id for Viewer's menu/toolbar.
    /// </summary>
    public enum AuVwrCmdEnum
    {
        /// <summary>
        /// Blocks by hundreds: 1000 is paging, zoom and rotate; 1100 is image editing; 1200 is
        /// panes and views; 1300 is profile and document actions. Zero is the only value outside
        /// them.
        /// </summary>
        auVwrUnknown               =   0,

        auVwrFirstPage             =  1000,
        auVwrNextPage              =  1001,
        auVwrPrevPage              =  1002,
        auVwrLastPage              =  1003,
        auVwrGoToPage              =  1004,
        auVwrZoomIn                =  1005,
        auVwrZoomOut               =  1006,
        auVwrActualSize            =  1007,
        auVwrBestFit               =  1008,
        auVwrFitToHeight           =  1009,
        auVwrFitToWidth            =  1010,
        auVwrRotateLeft            =  1011,
        auVwrRotateRight           =  1012,
        auVwrEditImage             =  1100,
        auVwrEditRotateLeft        =  1101,
        auVwrEditRotateRight       =  1102,
        auVwrFlipHorizontal        =  1103,
        auVwrFlipVertical          =  1104,
        auVwrDeskew                =  1105,
        auVwrDespeckle             =  1106,
        auVwrInvert                =  1107,
        auVwrSmooth                =  1108,
        auVwrCrop                  =  1109,
        auVwrRemoveBorders         =  1110,
        auVwrRemoveLines           =  1111,
        auVwrRemoveHoles           =  1112,
        auVwrRepairLines           =  1113,
        auVwrThumbnails            =  1200,
        auVwrPanningWindow         =  1201,
        auVwrSearch                =  1202,
        auVwrNextHit               =  1203,
        auVwrPrevHit               =  1204,
        auVwrSynchImage            =  1205,
        auVwrListView              =  1206,
        auVwrDetailView            =  1207,
        auVwrThumbnailView         =  1208,
        auVwrProfileTemplate       =  1300,
        auVwrProfileCustom         =  1301,
        auVwrProfileAll            =  1302,
        auVwrSave                  =  1303,
        auVwrUndo                  =  1304,
        auVwrLaunch                =  1305,
        auVwrPrint                 =  1306,
        auVwrSendToMail            =  1307,
        auVwrAnnotate              =  1308,
        auVwrSettings              =  1309,
        auVwrCopy                  =  1310,
        auVwrGather                =  1311,
        auVwrSelectAll             =  1312,
        auVwrDraft                 =  1313,
        auVwrNormal                =  1314,
        auVwrPreview               =  1315,
        auVwrWrapText              =  1316,
        auVwrGridLines             =  1317,
        auVwrSynchContents         =  1318,
        auVwrUpOneLevel            =  1319,
        auVwrOpenCompound          =  1320,
        auVwrCloseCompound         =  1321,
        auVwrScanToDocument        =  1322,
        auVwrRescanSelectedPages   =  1323
    }
}
