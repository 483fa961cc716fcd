using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// TocItemMetadataEventId constants define Item metadata events and are used by the Item object's EventId property.
	/// </summary>
    [GuidAttribute("6BAE22F7-1DBF-4EEB-99AF-AF5A8DB172C2")]
    public enum TocItemMetadataEventId 
    {
        /// <summary>
        /// Metadata events occupy the 3000 to 3999 band, which keeps them apart from the item and
        /// pair ids.
        /// </summary>
        TME_Invalid                = 3000,
        TME_DocumentProfileFieldModified = 3001,
        TME_FolderProfileFieldModified = 3002,
        TME_Maximum                = 3999
    }
}
