/*
 * Four consecutive integer identifiers, 100 through 103, grouped under this enum and its own GUID.
 */
using AltaLix;
using System;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [Guid("BE84D253-23A5-4B54-AE0B-81D99C32D46F")]
    public enum DISPID_ADV_APPLICATION_EVENTS
    {
        DISPID_BEFORE_MOUNT_REQUEST = 100,
        DISPID_ON_LS_CHECKOUT = 101,
        DISPID_ON_LS_CHECKIN = 102,
        DISPID_ON_LS_UNDO_CHECKOUT = 103
    }
}
