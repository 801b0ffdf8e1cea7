namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Whether a filter's layer is applied to the image.
    /// </summary>
    public enum LayerEnabledEnum
    {
        LayerOn,
        LayerOff
    }
}
