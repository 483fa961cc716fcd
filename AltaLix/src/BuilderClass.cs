/*
 * Wraps a COM builder object so .NET code can call its build, data-grab and streaming methods and
 * subscribe to its events. Each extern member has no body, and the runtime forwards every call to
 * the COM object. Strings cross as BSTRs, and Progress and Item arguments cross as interface
 * pointers. Parameters with defaults can be left out by C# callers.
 */
using AltaLix;
using System;
using System.Runtime.InteropServices;

namespace AltaLix
{
    /// <summary>
    /// ComSourceInterfaces names the event interface as a null-separated list that ends in a double
    /// null. Implementing _IBuilderEvents_Event alongside it lets .NET handlers attach to the COM
    /// object's events.
    /// </summary>
    [ComImport, Guid("20EAB9DB-01E9-4AE3-A086-183D63A66330"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("AltaLix._IBuilderEvents\0\0")]
    public class BuilderClass : IBuilder, Builder, _IBuilderEvents_Event
    {
        [DispId(10)]
        public virtual extern bool Build([In, MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0122 = null);
        
        [DispId(11)]
        public virtual extern bool DataGrab([In, MarshalAs(UnmanagedType.BStr)] string DatFile, [In, MarshalAs(UnmanagedType.BStr)] string DefFile, [In, MarshalAs(UnmanagedType.BStr)] string Folder = "", [In, MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0123 = null);
        
        [DispId(12)]
        public virtual extern void BeginStreamData([In, MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0124 = null);
        
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Item BeginRecord([In, MarshalAs(UnmanagedType.Interface)] Item Parent = null, [In] AuPosEnum Position = AuPosEnum.auPosFirstChild, [In, MarshalAs(UnmanagedType.BStr)] string Path = "");
        
        [DispId(14)]
        public virtual extern void AppendData([In, MarshalAs(UnmanagedType.Struct)] object Data, [In] int Bytes = 0);
        
        [DispId(15)]
        public virtual extern void EndRecord([In] int Percent = 0);
        
        [DispId(16)]
        public virtual extern void UpdateIndex([In, MarshalAs(UnmanagedType.Interface)] Progress __MIDL_0126 = null);
        
        [DispId(17)]
        public virtual extern void EndStreamData();
    }
}
