/*
 * Names database event identifiers, from DE_Invalid at 0x3e8 (1000) up to DE_Maximum at 0x7cf
 * (1999), under a GUID for COM.
 */
using AltaLix;
using System;
using System.Runtime.InteropServices;

namespace AltaLix
{
    [Guid("8964548B-F9F3-4F71-B0F5-507F19A28886")]
    public enum DatabaseEventId
    {
        /// <summary>
        /// 0x3e8 is 1000 and the next value, 0x3f2, is 1010. Values 1001 through 1009 have no name,
        /// so casting them to DatabaseEventId compiles but matches no member.
        /// </summary>
        DE_Invalid = 0x3e8,
        /// <summary>
        /// From 0x3f2 (1010) through 0x417 (1047) the values rise by exactly one, giving 38 members
        /// with no gaps.
        /// </summary>
        DE_DatabaseIndexCleared = 0x3f2,
        DE_DatabaseBuildCleared = 0x3f3,
        DE_DatabaseDocumentsCleared = 0x3f4,
        DE_DatabaseFoldersCleared = 0x3f5,
        DE_DatabaseBuiltToHardDisk = 0x3f6,
        DE_DatabaseBuiltToCdRecorder = 0x3f7,
        DE_DatabaseBuiltToDirectCd = 0x3f8,
        DE_DatabaseBuiltToIsoImage = 0x3f9,
        DE_DatabaseBuiltToIsoDuplicator = 0x3fa,
        DE_DatabaseBuiltToMo = 0x3fb,
        DE_DatabaseBuiltToJazz = 0x3fc,
        DE_DatabaseBuiltToLogical = 0x3fd,
        DE_DataGrabberRun = 0x3fe,
        DE_AddFilesRun = 0x3ff,
        DE_DataAdded = 0x400,
        DE_SharedScannedImagesPurged = 0x401,
        DE_BuiltDocumentsPurged = 0x402,
        DE_FilesDropped = 0x403,
        DE_StopListModified = 0x404,
        DE_LookupTableCreated = 0x405,
        DE_LookupTableModified = 0x406,
        DE_LookupTableDeleted = 0x407,
        DE_IndexingMethodCreated = 0x408,
        DE_IndexingMethodModified = 0x409,
        DE_IndexingMethodDeleted = 0x40a,
        DE_CADSettingsModified = 0x40b,
        DE_FieldCreated = 0x40c,
        DE_FieldModified = 0x40d,
        DE_FieldDeleted = 0x40e,
        DE_FolderProfileModified = 0x40f,
        DE_DocumentProfileModified = 0x410,
        DE_QueryProfileModified = 0x411,
        DE_OverlayCreated = 0x412,
        DE_OverlayModified = 0x413,
        DE_OverlayDeleted = 0x414,
        DE_OcrTemplateCreated = 0x415,
        DE_OcrTemplateModified = 0x416,
        DE_OcrTemplateDeleted = 0x417,
        /// <summary>
        /// 0x7cf is 1999, far above the last event at 1047, so 1048 through 1998 are unnamed.
        /// </summary>
        DE_Maximum = 0x7cf
    }
}
