namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// What the editor shows of the image: the part of it in view (ROI, in image pixels) and the
    /// size that part is shown at.
    /// </summary>
    public class ImageContext
    {
        public ImageContext(IntSize size, IntRect roi)
        {
            Size = size;
            ROI = roi;
        }

        public IntSize Size { get; }

        public IntRect ROI { get; }
    }
}
