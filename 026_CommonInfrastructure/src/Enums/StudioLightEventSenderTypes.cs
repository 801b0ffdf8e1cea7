namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Where a studio light change comes from: the light tabs of the right panel, or the spots on
    /// the image.
    /// </summary>
    public enum StudioLightEventSenderTypes
    {
        Panel,
        Canvas
    }
}
