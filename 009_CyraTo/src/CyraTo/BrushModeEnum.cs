namespace CyraTo
{
    /// <summary>
    /// Brush modes of the engine's brushes and of the effect masks that paint with them.
    /// </summary>
    public enum BrushModeEnum
    {
        Brush,
        ExtendedBrush,
        Erase,
        EraseDodgeNBurn,
        bmLight,
        bmDarken,
        bmErase,
        Mask,
        Unmask,
        Clear,
        DRAW,
        ERASE,
        RESTORE
    }
}
