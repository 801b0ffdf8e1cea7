/*
 * The fields a gallery can sort by. Values follow declaration order, so DeletionDate is zero.
 * Undefined and Distance have no Description attribute.
 */
using System.ComponentModel;

namespace FenteNo.DAM.Infrastructure.Enums
{
    public enum SortTypeEnum
    {
        [Description("Deletion Date")]
        DeletionDate,
        [Description("Capture Time")]
        CaptureTime,
        [Description("Edit Time")]
        EditTime,
        [Description("Pick")]
        Pick,
        [Description("File Name")]
        FileName,
        [Description("File Type")]
        FileType,
        [Description("File Size")]
        FileSize,
        [Description("By Date Added")]
        ByDateAdded,
        [Description("Rating")]
        Rating,
        Undefined,
        Distance
    }
}
