namespace CyraTo
{
    /// <summary>
    /// How a layer is blended onto the layers below it.
    /// </summary>
    public enum MiplBlendMode
    {
        Normal,
        Multiply,
        Screen,
        Overlay,
        Darken,
        Lighten,
        ColorBurn,
        HardLight,
        SoftLight,
        Difference,
        Subtract,
        Hue,
        Color,
        Luminosity
    }
}
