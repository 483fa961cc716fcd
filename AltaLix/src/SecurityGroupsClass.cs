using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace AltaLix
{
	/// <summary>
	/// Represents collection of SecurityGroup objects
	/// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9034A4A0-9A52-49DA-B241-E797355E90BA")]
    [ComImport]	
    public class SecurityGroupsClass : SecurityGroups, ISecurityGroups,IEnumerable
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
        /// Adds a new SecurityGroup object.
        /// </summary>
		/// <param name="Name">SecurityGroup name</param>
		/// <param name="Password">SecurityGroup password</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern SecurityGroup Add(											[In, MarshalAs(UnmanagedType.BStr)] string Name,[In, MarshalAs(UnmanagedType.BStr)] string Password="");
        /// <summary>
        /// Removes a SecurityGroup object.
        /// </summary>
		/// <param name="Name">Name of the SecurityGroup</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
        public virtual extern void Remove([In, MarshalAs(UnmanagedType.BStr)] string Name);

        public virtual extern int Count { get; }
        public virtual extern SecurityGroup this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
