// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace mipl
{
    /// <summary>
    /// The brush tip: radius in pixels, opacity and softness from 0 to 1.
    /// </summary>
    public struct BrushSetting
    {
        public float Radius;
        public float Opacity;
        public float Softness;
    }
}
