using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// Represents the ActiveX Control
	/// </summary>
    [Guid("850873FC-C008-49AE-B0E4-43CE427A801F"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]	
    public class TreeViewExClass: TreeViewEx, ITreeViewEx
    {
        /// <summary>
        /// Adds all the available root items to the control.
        /// </summary>
		/// <param name="Results">If true, no query is created and results only are shown</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void AddAllRoots([In] bool Results=false,[In] bool UseContentsRoot=false);
    }
}
