using System.ComponentModel;

namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// How an adjustment layer's mask was made; a new layer is named after its description.
    /// </summary>
    public enum LayerMaskingType
    {
        [Description("Mask")]
        None,
        [Description("Background")]
        Background,
        [Description("Color")]
        Color,
        [Description("Luminosity")]
        Luminosity,
        [Description("People")]
        People,
        [Description("Person")]
        Person,
        [Description("Sky")]
        Sky
    }
}
