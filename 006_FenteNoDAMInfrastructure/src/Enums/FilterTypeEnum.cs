/*
 * A Flags enum of gallery filter criteria. Each member is a single bit, so several criteria can be
 * combined with bitwise OR and tested with IsSet. The value 1 (bit 0) is not used: AllPhotos
 * starts at 2, and Video is bit 20. Only some members carry a Description attribute with display
 * text.
 */
using System;
using System.ComponentModel;

namespace FenteNo.DAM.Infrastructure.Enums
{
    [Flags]
    public enum FilterTypeEnum
    {
        /// <summary>
        /// None is zero, so IsSet(None) is always false, whatever the source value.
        /// </summary>
        None = 0b_0000_0000_0000_0000_0000,

        [Description("All Photos")]
        AllPhotos = 0b_0000_0000_0000_0000_0010,

        [Description("Favorites")]
        Flagged = 0b_0000_0000_0000_0000_0100,
        Rejected = 0b_0000_0000_0000_0000_1000,
        Unmarked = 0b_0000_0000_0000_0001_0000,
        Unrated = 0b_0000_0000_0000_0010_0000,

        [Description("5 Stars")]
        Stars5 = 0b_0000_0000_0000_0100_0000,

        [Description("4 Stars or More")]
        Stars4 = 0b_0000_0000_0000_1000_0000,

        [Description("3 Stars or More")]
        Stars3 = 0b_0000_0000_0001_0000_0000,

        [Description("2 Stars or More")]
        Stars2 = 0b_0000_0000_0010_0000_0000,

        [Description("1 Stars or More")]
        Stars1 = 0b_0000_0000_0100_0000_0000,
        Red = 0b_0000_0000_1000_0000_0000,
        Yellow = 0b_0000_0001_0000_0000_0000,
        Green = 0b_0000_0010_0000_0000_0000,
        Blue = 0b_0000_0100_0000_0000_0000,
        Purple = 0b_0000_1000_0000_0000_0000,

        [Description("Unlabeled")]
        UnColored = 0b_0001_0000_0000_0000_0000,
        Edited = 0b_0010_0000_0000_0000_0000,
        Unedited = 0b_0100_0000_0000_0000_0000,

        [Description("Raw")]
        Raw = 0b_1000_0000_0000_0000_0000,

        [Description("Video")]
        Video = 0b_1_0000_0000_0000_0000_0000
    }
}
