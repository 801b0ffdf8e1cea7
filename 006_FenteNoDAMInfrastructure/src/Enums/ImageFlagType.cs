/*
 * Pick state of an image. Unmarked is the zero value, and Flagged is shown as Favorite.
 */
using System.ComponentModel;

namespace FenteNo.DAM.Infrastructure.Enums
{
    public enum ImageFlagType
    {
        [Description("Unmarked")]
        Unmarked,

        [Description("Favorite")]
        Flagged,

        [Description("Rejected")]
        Rejected
    }
}
