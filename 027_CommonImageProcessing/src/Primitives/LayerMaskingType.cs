namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// How an adjustment layer's mask was made.
    /// </summary>
    public enum LayerMaskingType
    {
        None,
        Background,
        Color,
        Luminosity,
        People,
        Person,
        Sky
    }
}
