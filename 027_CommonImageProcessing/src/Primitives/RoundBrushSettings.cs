namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A round brush tip: the radius in image pixels, the opacity and the softness of its edge
    /// (both from 0 to 1).
    /// </summary>
    public readonly struct RoundBrushSettings
    {
        public RoundBrushSettings(float radius, float opacity, float softness)
        {
            Radius = radius;
            Opacity = opacity;
            Softness = softness;
        }

        public float Radius { get; }

        public float Opacity { get; }

        public float Softness { get; }
    }
}
