namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The crop of an image as the engine keeps it: its angle in degrees.
    /// </summary>
    public interface ICropAdjustment
    {
        double CropAngle { get; set; }
    }
}
