/*
 * Makes a COM collection usable with foreach: GetEnumerator carries DispId -4, the standard COM
 * new-enum id, and a custom marshaler turns the returned COM enumerator into an IEnumerator.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace AltaLix
{
    /// <summary>
    /// Only enumeration is declared here, with no Count or indexer of the kind SecurityGroupsClass
    /// has.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D0A1AE4A-4C0D-461C-AC19-31609E4F274B")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]	
    public class VhListClass: VhList, IVhList,IEnumerable
    {
        /// <summary>
        /// Gets an enumerator of the collection
        /// </summary>
		/// <returns>Enumerator for collection</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
			"System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
}
