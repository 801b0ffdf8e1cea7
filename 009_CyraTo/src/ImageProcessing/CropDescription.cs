using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// The crop the composer reports, a copy of the engine's: changing it changes nothing until it
    /// is set on the composer again.
    /// </summary>
    internal sealed class CropDescription : ICropAdjustment
    {
        public CropDescription(double cropAngle)
        {
            CropAngle = cropAngle;
        }

        public double CropAngle { get; set; }
    }
}
