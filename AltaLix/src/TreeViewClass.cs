using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// Represents the ActiveX Control
	/// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("AltaLix._ITreeViewEvents\0\0")]
    [Guid("CE340694-F592-49AC-8D91-C4E1DA628D09")]
    [ComImport]	
    public class TreeViewClass: TreeView, ITreeView, _ITreeViewEvents_Event
    {
        /// <summary>
        /// Sets the owner handle to use.
        /// </summary>
		/// <param name="hWndOwner">New owner handle of the control.</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern void SetOwner(												[In] int hWndOwner=0,[In] bool bBorder=false);
        /// <summary>
        /// Adds a new root item to the control.
        /// </summary>
        /// <param name="Item">Item to add to the control. </param>
		/// <param name="Position">Position to insert control</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        public virtual extern void AddRoot(										[In, MarshalAs(UnmanagedType.Interface)] Item Item,[In] int Position=0,[In] bool Expand=false);
        /// <summary>
        /// Removes a root item
        /// </summary>
		/// <param name="Position">Position of the root item</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        public virtual extern void RemoveRoot([In] int Position=0);
        /// <summary>
        /// Adds all the available root items to the control.
        /// </summary>
		/// <param name="Results">If true, no query is created and results only are shown</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        public virtual extern void AddAllRoots([In] bool Results=false);
        /// <summary>
        /// Removes all root items
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(34)]
        public virtual extern void RemoveAllRoots();
        /// <summary>
        /// Selects item
        /// </summary>
		/// <param name="RootPosition">Position of root item</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(35)]
        public virtual extern void SelectItem(									[In] int RootPosition,[In, MarshalAs(UnmanagedType.Interface)] Item Item=null);
        /// <summary>
        /// Gets selected item
        /// </summary>
		/// <param name="RootPosition">Position of root item</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(36)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Item GetSelectedItem(							[Out] out int RootPosition);
        /// <summary>
        /// Refreshes the root item
        /// </summary>
		/// <param name="RootPosition">Position of root item</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(37)]
        public virtual extern void Refresh([In] int RootPosition=0);
    }
}
