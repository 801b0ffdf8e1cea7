namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Whether a brush adds to the mask or takes away from it.
    /// </summary>
    public enum BrushModesEnum
    {
        ADD,
        SUBTRACT,
        Draw,
        Erase
    }
}
