using System;
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.Helpers
{
    public static class SizeHelper
    {
        /// <summary>
        /// The size scaled down, keeping its proportions, so that its longer side is at most
        /// maxSide (and each side at least 1); a smaller size stays as it is.
        /// </summary>
        public static IntSize GetPreviewSize(IntSize size, int maxSide)
        {
            int longer = Math.Max(size.Width, size.Height);
            if (longer <= maxSide || longer == 0)
            {
                return size;
            }

            double scale = (double)maxSide / longer;
            return new IntSize(Math.Max(1, (int)Math.Round(size.Width * scale)), Math.Max(1, (int)Math.Round(size.Height * scale)));
        }
    }
}
