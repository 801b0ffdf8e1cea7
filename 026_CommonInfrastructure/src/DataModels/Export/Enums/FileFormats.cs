using System.ComponentModel;

namespace Common.Infrastructure.DataModels.Export.Enums
{
    /// <summary>
    /// The formats an image is exported in.
    /// </summary>
    public enum FileFormats
    {
        [Description("JPEG")]
        JPEG,
        [Description("PNG")]
        PNG,
        [Description("TIFF")]
        TIFF,
        [Description("DNG")]
        DNG,
    }
}
