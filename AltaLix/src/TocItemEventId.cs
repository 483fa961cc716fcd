/*
 * Numeric ids for item events, all inside the 2000 to 2999 band bounded by TE_Invalid and
 * TE_Maximum.
 */
using System.Runtime.InteropServices;

namespace AltaLix
{
	/// <summary>
	/// TocItemEventId constants define Item events and are used by the Item object's EventId property.
	/// </summary>
    [GuidAttribute("1F936287-C446-4C0A-8500-BD553DFDFB56")]
    public enum TocItemEventId 
    {
        TE_Invalid              = 2000,
        TE_DocumentCreated      = 2001,
        /// <summary>
        /// The numbering has gaps (2002, 2004, 2016, 2017); casting such a number to this enum
        /// yields an unnamed value.
        /// </summary>
        TE_DocumentModified     = 2003,
        TE_DocumentCopied       = 2005,
        TE_DocumentRetrieved    = 2006,
        TE_DocumentMailed       = 2007,
        TE_DocumentViewed       = 2008,
        TE_DocumentPrinted      = 2009,
        TE_DocumentLaunched     = 2010,
        TE_DocumentOcred        = 2011,
        TE_AnnotationsModified  = 2012,
        TE_DocumentCheckedOut   = 2013,
        TE_DocumentCheckOutUndone=2014,
        TE_DocumentPublished    = 2015,
        TE_RecordDeclared       = 2018,
        /// <summary>
        /// Folder events start at 2501; the metadata and pair event enums use the 3000 and 4000
        /// bands, so the declared ids do not overlap.
        /// </summary>
        TE_FolderCreated        = 2501,
        TE_FolderCopied         = 2502,
        TE_DataGrabberDocumentCreated  = 2503,
        TE_Maximum              = 2999
    }
}
