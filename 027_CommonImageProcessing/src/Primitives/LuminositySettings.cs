namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The luminance brackets of a luminosity mask: pixels whose luminance (0 to 1) lies from Low
    /// to High are masked. The default value brackets nothing and is not valid.
    /// </summary>
    public readonly struct LuminositySettings
    {
        public LuminositySettings(float low, float high)
        {
            Low = low;
            High = high;
        }

        public float Low { get; }

        public float High { get; }

        public bool IsValid => Low < High;
    }
}
