namespace CyraTo
{
    /// <summary>
    /// Which pixels an effect preview renders: all of them, only those it darkens or lightens,
    /// the full RGBA image, or a low-resolution pass.
    /// </summary>
    public enum OverlayPixelsTypeEnum
    {
        opFull,
        opDarkenPixels,
        opLighterPixels,
        RGBA,
        LowResol
    }
}
