/*
 * Wraps a COM collection of Field objects that are added and removed by name, counted, looked up
 * through an object-typed indexer and walked with foreach.
 */
using AltaLix;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("26DE735E-0600-4E88-887C-6DB304F508EF")]
    public class FieldsClass : IFields, Fields, IEnumerable
    {
        /// <summary>
        /// As in DatabasesClass, DispId -4 together with EnumeratorToEnumVariantMarshaler lets
        /// foreach walk the COM enumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();

        /// <summary>
        /// When the data type argument is omitted, Add passes AuDataTypeEnum.auDataText.
        /// </summary>
        [DispId(10)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Field Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] AuDataTypeEnum __MIDL_0143 = AuDataTypeEnum.auDataText);

        [DispId(11)]
        public virtual extern void Remove([In, MarshalAs(UnmanagedType.BStr)] string Name);

        public virtual extern int Count { get; }
        /// <summary>
        /// Index crosses as a VARIANT, so the COM object decides which key types it accepts.
        /// </summary>
        public virtual extern Field this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
