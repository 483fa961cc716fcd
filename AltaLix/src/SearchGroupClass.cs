using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// Represents the search group object
	/// </summary>
    [DefaultMember("This"), Guid("54082888-5DEC-4C47-A0E5-84A5C51554E9"), ClassInterface(ClassInterfaceType.None)]
    [ComImport]	
    public class SearchGroupClass : SearchGroup, ISearchGroup
    {
        /// <summary>
        /// Adds an archive to the search group.
        /// </summary>
		/// <param name="DatabasePath">Archive to be added to search group</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
        public virtual extern void Add([In, MarshalAs(UnmanagedType.BStr)] string DatabasePath,[In] int Index=0);
        /// <summary>
        /// Removes an archive from the search group.
        /// </summary>
		/// <param name="DatabasePath">Path to the working database to remove</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
        public virtual extern void Remove(													[In, MarshalAs(UnmanagedType.BStr)] string DatabasePath="",[In] int Index=0);
    }
}
