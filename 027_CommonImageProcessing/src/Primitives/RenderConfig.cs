namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// How the image engine renders: at full resolution, or at a lower one when the user chose
    /// low resolution.
    /// </summary>
    public class RenderConfig
    {
        public RenderConfig(bool useFullResolution)
        {
            UseFullResolution = useFullResolution;
        }

        public bool UseFullResolution { get; }
    }
}
