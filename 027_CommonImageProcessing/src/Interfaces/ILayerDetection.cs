namespace Common.ImageProcessing.Interfaces
{
    /// <summary>
    /// What the engine found in a layer's image.
    /// </summary>
    public interface ILayerDetection
    {
        bool HasSky();

        bool HasPortrait();
    }
}
