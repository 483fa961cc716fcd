/*
 * Declares the default COM interfaces through which managed code names and creates the library's
 * objects. Each one carries the IID of the interface it stands for and inherits the I-prefixed
 * interface that holds the members. Where it also inherits an _I*Events_Event interface, the same
 * reference serves for calls and for event hookup. The CoClass attribute lets C# compile "new
 * Database()" into creating a DatabaseClass and casting it to Database, so callers never name the
 * class.
 */
using System.Runtime.InteropServices;

namespace AltaLix
{
    // Coclass interfaces: each one is the default interface of its coclass, with the IID of that
    // interface and, where the coclass is declared here, the class that "new" on it creates.

    [ComImport, Guid("70D6BFB0-F6CC-437E-97DA-5DF4E6F16A8D"), CoClass(typeof(DatabaseClass))]
    public interface Database : IDatabase
    {
    }

    [ComImport, Guid("BB173BF1-2AC1-4DD5-979D-07F9DC14B956"), CoClass(typeof(DatabasesClass))]
    public interface Databases : IDatabases
    {
    }

    [ComImport, Guid("723A5AD6-ABFE-4466-B3CC-CC7CED81CDBE"), CoClass(typeof(FieldsClass))]
    public interface Fields : IFields
    {
    }

    [ComImport, Guid("3AA0E204-C89A-46E6-9093-F49400E6D3A6"), CoClass(typeof(QueryClass))]
    public interface Query : IQuery
    {
    }

    [ComImport, Guid("2BE2CD30-30C3-46E2-AB3D-681EEA9E8679"), CoClass(typeof(ResultsClass))]
    public interface Results : IResults
    {
    }

    /// <summary>
    /// Builder inherits _IBuilderEvents_Event as well as IBuilder, so one Builder variable reaches
    /// both the builder's members and its event interface.
    /// </summary>
    [ComImport, Guid("40DE0351-53CA-4F4D-9B22-41CE79E1122F"), CoClass(typeof(BuilderClass))]
    public interface Builder : IBuilder, _IBuilderEvents_Event
    {
    }

    [ComImport, Guid("FFA466CA-F721-4BB3-A3DD-D3B520768485"), CoClass(typeof(ScanClass))]
    public interface Scan : IScan, _IScanEvents_Event
    {
    }

    /// <summary>
    /// Viewer has no CoClass attribute, so "new Viewer()" does not compile; code gets a Viewer as a
    /// return value or by casting a COM object it already holds.
    /// </summary>
    [ComImport, Guid("6E92492B-63E7-48B1-88E6-6859D6AD214A")]
    public interface Viewer : IViewer, _IViewerEvents_Event
    {
    }

    [ComImport, Guid("37CED5AA-F8C9-42FB-AC6A-479D1960C8F7"), CoClass(typeof(TreeViewClass))]
    public interface TreeView : ITreeView, _ITreeViewEvents_Event
    {
    }

    /// <summary>
    /// Progress has no CoClass attribute either, so it cannot be created with new.
    /// </summary>
    [ComImport, Guid("A207EE53-229C-48E5-B241-C7F603A7FA7D")]
    public interface Progress : IProgress
    {
    }

    [ComImport, Guid("EEA0B49A-5CFD-4B21-9DFD-DCAD44306E6E"), CoClass(typeof(SearchGroupClass))]
    public interface SearchGroup : ISearchGroup
    {
    }

    [ComImport, Guid("5C6C5D4D-2B2D-46CA-95B2-089AC616A15D"), CoClass(typeof(SearchGroupsClass))]
    public interface SearchGroups : ISearchGroups
    {
    }

    [ComImport, Guid("B913B388-6BF3-4EF5-A687-C4C5B8EB8ED2"), CoClass(typeof(SecurityGroupsClass))]
    public interface SecurityGroups : ISecurityGroups
    {
    }

    /// <summary>
    /// Like Application, AdvApplication takes its events through _IApplicationEvents_Event.
    /// </summary>
    [ComImport, Guid("B25EC35C-E1A7-4319-92AB-505C9B2BB3F8"), CoClass(typeof(AdvApplicationClass))]
    public interface AdvApplication : IAdvApplication, _IApplicationEvents_Event
    {
    }

    [ComImport, Guid("1B5EF454-EB4E-4406-8E2F-6EE7CAFA3F65"), CoClass(typeof(ApplicationClass))]
    public interface Application : IApplication, _IApplicationEvents_Event
    {
    }

    [ComImport, Guid("52C14428-46E5-4F65-9788-7B082745CDC2"), CoClass(typeof(AdvFrameXClass))]
    public interface AdvFrameX : IAdvFrameX, _IFrameXEvents_Event
    {
    }

    /// <summary>
    /// The three profile template interfaces carry one and the same IID, so a COM cast to any of
    /// them asks for the same interface. Only the class that new creates tells them apart.
    /// </summary>
    [ComImport, Guid("694AE8A1-13F6-4CB1-A2D5-7ABE0830BA56"), CoClass(typeof(DocumentProfileTemplateClass))]
    public interface DocumentProfileTemplate : IProfileTemplate
    {
    }

    [ComImport, Guid("694AE8A1-13F6-4CB1-A2D5-7ABE0830BA56"), CoClass(typeof(FolderProfileTemplateClass))]
    public interface FolderProfileTemplate : IProfileTemplate
    {
    }

    [ComImport, Guid("694AE8A1-13F6-4CB1-A2D5-7ABE0830BA56"), CoClass(typeof(QueryProfileTemplateClass))]
    public interface QueryProfileTemplate : IProfileTemplate
    {
    }

    /// <summary>
    /// The Ex interfaces have IIDs and classes of their own, so QueryEx is a separate interface
    /// from Query and is created as a QueryExClass.
    /// </summary>
    [ComImport, Guid("FDAFF30B-1AD6-46C6-BDC3-CA5476AC38E7"), CoClass(typeof(QueryExClass))]
    public interface QueryEx : IQueryEx
    {
    }

    [ComImport, Guid("CBBC7E2E-12A1-4391-BBF2-3627F6DCAC23"), CoClass(typeof(ScanExClass))]
    public interface ScanEx : IScanEx
    {
    }

    [ComImport, Guid("9945931C-21AE-4A4F-9BAF-3BBFA07A7F64"), CoClass(typeof(TreeViewExClass))]
    public interface TreeViewEx : ITreeViewEx
    {
    }

    [ComImport, Guid("94A1A136-7342-4771-A670-04536406D2D1"), CoClass(typeof(VhClass))]
    public interface Vh : IVh
    {
    }

    [ComImport, Guid("21BF4DFF-7ADD-4620-B69D-43F3ABD565E8"), CoClass(typeof(VhListClass))]
    public interface VhList : IVhList
    {
    }

    [ComImport, Guid("C5F1D53B-E5D9-450A-A210-023E65A7E3D1"), CoClass(typeof(FclClass))]
    public interface Fcl : IFcl
    {
    }

}
