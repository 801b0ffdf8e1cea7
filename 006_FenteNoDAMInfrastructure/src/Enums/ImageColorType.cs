/*
 * Color labels an image can carry. Uncolored is the zero value.
 */
using System.ComponentModel;

namespace FenteNo.DAM.Infrastructure.Enums
{
    public enum ImageColorType
    {
        [Description("None")]
        Uncolored,
        Red,
        Yellow,
        Green,
        Blue,
        Purple
    }
}
