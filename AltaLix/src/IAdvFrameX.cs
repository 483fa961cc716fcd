/*
 * Declares a dual COM interface extending IFrameX with one call, UpdateDisplay, at dispatch id 10.
 */
using System.Runtime.InteropServices;

namespace AltaLix
{
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual), Guid("52C14428-46E5-4F65-9788-7B082745CDC2"), ComImport()]
    public interface IAdvFrameX : IFrameX
    {
        [DispId(10)]
        void UpdateDisplay();
    }
}
