namespace CyraTo
{
    /// <summary>
    /// Reports the progress of an inpainting run.
    /// </summary>
    public delegate void ImageInpaintProgressDelegate(double progress);
}
