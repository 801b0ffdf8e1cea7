// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace mipl
{
    public enum BrushMode
    {
        Brush,
        ExtendedBrush,
        Erase,
        EraseDodgeNBurn
    }
}
