namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The crop of an image as the engine keeps it: its angle in degrees and the part of the
    /// image kept, in the image's pixels (empty for the whole image).
    /// </summary>
    public interface ICropAdjustment
    {
        double CropAngle { get; set; }

        IntRect CropRect { get; set; }
    }
}
