using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// TocItemPairEventId constants define Item pair events and are used by the Item object's EventId property.
	/// </summary>
    [GuidAttribute("BF979077-558C-4F5B-9220-B01A07524FCB")]
    public enum TocItemPairEventId 
    {
        /// <summary>
        /// Pair events occupy the 4000 to 4999 band; values must not collide with the other event
        /// enums.
        /// </summary>
        TPE_Invalid                = 4000,
        TPE_DocumentCheckedInVersioned = 4001,
        TPE_DocumentCheckedInOverwritten = 4002,
        TPE_DocumentMoved          = 4003,
        TPE_FolderMoved            = 4004,
        TPE_DocumentDeleted        = 4005,
        TPE_FolderDeleted          = 4006,
        TPE_DocumentVersionDeleted = 4007,
        TPE_Maximum                = 4999
    }
}
