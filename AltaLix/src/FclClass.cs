/*
 * A creatable COM object with one call, HasTag, which takes an unsigned tag and returns a bool.
 */
using AltaLix;
using System;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("01934B13-55D7-4E26-984B-80BE91B12591"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class FclClass : IFcl, Fcl
    {
        [DispId(2)]
        public virtual extern bool HasTag([In] uint tag);
    }
}
