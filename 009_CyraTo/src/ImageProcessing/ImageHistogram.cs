using System.Collections.Generic;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// The luminance histogram of a rendered image, copied out of the engine: how many pixels fall
    /// in each of 256 steps from black to white.
    /// </summary>
    internal sealed class ImageHistogram : IImageHistogram
    {
        private ImageHistogram(uint[] counts)
        {
            Counts = counts;
        }

        public IReadOnlyList<uint> Counts { get; }

        internal static unsafe ImageHistogram Copy(NativeHistogramData* histogram)
        {
            uint[] counts = new uint[256];
            for (int i = 0; i < counts.Length; i++)
                counts[i] = histogram->Counts[i];

            return new ImageHistogram(counts);
        }
    }
}
