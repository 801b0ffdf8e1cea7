namespace FenteNo.DAM.Core.Enums
{
    /// <summary>
    /// Preview widths in pixels; a larger value is a larger preview.
    /// </summary>
    public enum PreviewSizeEnum
    {
        Width120Px = 120,
        Width150Px = 150,
        Width300Px = 300,
        Width600Px = 600,
    }
}
