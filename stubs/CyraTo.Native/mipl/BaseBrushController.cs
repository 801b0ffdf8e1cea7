// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace mipl
{
    /// <summary>
    /// The part every brush controller starts with.
    /// </summary>
    public struct BaseBrushController
    {
        public BrushMode Mode;
    }
}
