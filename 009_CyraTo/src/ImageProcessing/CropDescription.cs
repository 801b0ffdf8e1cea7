using System;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// The crop the composer reports, a copy of the engine's: changing it changes nothing until it
    /// is set on the composer again. Two copies of the same crop are equal.
    /// </summary>
    internal sealed class CropDescription : ICropAdjustment
    {
        public CropDescription(double cropAngle, IntRect cropRect)
        {
            CropAngle = cropAngle;
            CropRect = cropRect;
        }

        public double CropAngle { get; set; }

        public IntRect CropRect { get; set; }

        public override bool Equals(object obj) => obj is ICropAdjustment other && other.CropAngle == CropAngle && other.CropRect == CropRect;

        public override int GetHashCode() => HashCode.Combine(CropAngle, CropRect);
    }
}
