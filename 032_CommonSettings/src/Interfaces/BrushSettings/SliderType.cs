namespace Common.Settings.Interfaces.BrushSettings
{
    /// <summary>
    /// Which brush or radial gradient setting a slider edits.
    /// </summary>
    public enum SliderType
    {
        Opacity,
        Flow,
        Diameter,
        Spacing,
        InnerRadius,
        OuterRadius,
        Rotation,
        Offset,
        Gradient
    }
}
