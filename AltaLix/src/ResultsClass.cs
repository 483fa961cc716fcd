/*
 * Exposes a query's results as a COM-imported collection whose member bodies come from the COM
 * runtime. GetEnumerator converts the COM enumerator into an IEnumerator through the custom
 * marshaler, so foreach works over the results.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace AltaLix
{
	/// <summary>
	/// Represents the results of a Query operation
	/// </summary>
    [GuidAttribute("F734D75C-5B51-4767-9810-64553BF81E09"), ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComImport]	
    public class ResultsClass : Results, IResults, IEnumerable
    {
        /// <summary>
        /// 列挙子（Enumerator）を返す
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [DispId(-4)]     
		[return: MarshalAs(UnmanagedType.CustomMarshaler, 
			 MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();

        public virtual extern int Count { get; }
        /// <summary>
        /// The index travels as a VARIANT, so the COM object decides which index types and ranges
        /// it accepts.
        /// </summary>
        public virtual extern Result this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
