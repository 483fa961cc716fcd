using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace AltaLix
{
	/// <summary>
	/// Represents collection of SearchGroup objects
	/// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("BF4E3D93-9269-4B41-9210-A94110BA88F6")]
    [ComImport]	
    public class SearchGroupsClass : SearchGroups, ISearchGroups,IEnumerable
    {
        /// <summary>
        /// Gets an enumerator of the collection
        /// </summary>
		/// <returns>Enumerator for collection</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
			"System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// Adds a new search group object.
        /// </summary>
		/// <param name="Name">New search group name</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern SearchGroup Add(											[In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// Removes a search group object.
        /// </summary>
		/// <param name="Name">Name of the search group</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
        public virtual extern void Remove([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }
}
