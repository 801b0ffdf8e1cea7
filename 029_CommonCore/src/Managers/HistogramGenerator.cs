/*
 * Counts a float RGBA render into four 256-level histograms once, at construction, and later draws
 * any of them as bars into a frozen BGRA bitmap. CreateHistogram, CreateCurvesHistogram and
 * UpdateHistogram all go through CreateBitmap, which picks the pixel size and alpha and calls
 * Draw. Draw scales every bar to the peak found by GetPeak. The counts never change after the
 * constructor, so each call redraws the same data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Images.Bitmap;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Managers;

namespace Common.Core.Managers
{
    /// <summary>
    /// The histograms of one rendered image: it counts the image's pixels by red, green, blue and
    /// brightness in 256 levels each, and draws them as bars (the histogram panel's picture, or a
    /// faint backdrop of the curves panel's size) scaled to the highest level between pure black
    /// and pure white.
    /// </summary>
    public class HistogramGenerator : IHistogramGenerator
    {
        /// <summary>
        /// LevelsCount sets the length of each count array and the level range that ToLevel maps
        /// into.
        /// </summary>
        internal const int LevelsCount = 256;
        internal const int HistogramWidth = 256;
        internal const int HistogramHeight = 100;
        internal const int CurvesHistogramWidth = 232;
        internal const int CurvesHistogramHeight = 212;

        private const byte HistogramAlpha = 0xE0;
        private const byte CurvesHistogramAlpha = 0x50;

        private static readonly (byte R, byte G, byte B) RedColor = (0xF0, 0x19, 0x33);
        private static readonly (byte R, byte G, byte B) GreenColor = (0x65, 0xF9, 0x62);
        private static readonly (byte R, byte G, byte B) BlueColor = (0x12, 0x42, 0xEC);
        private static readonly (byte R, byte G, byte B) WhiteColor = (0xC2, 0xC2, 0xC2);

        /// <summary>
        /// Filled only by the constructor; GetCounts hands these arrays out directly as read-only
        /// lists.
        /// </summary>
        private readonly int[] _red = new int[LevelsCount];
        private readonly int[] _green = new int[LevelsCount];
        private readonly int[] _blue = new int[LevelsCount];
        private readonly int[] _white = new int[LevelsCount];

        public HistogramGenerator(float[] pixels)
        {
            ArgumentNullException.ThrowIfNull(pixels);
            // The render holds four floats per pixel, red, green, blue, alpha, so any other length
            // cannot be split into pixels.
            if (pixels.Length % 4 != 0)
                throw new ArgumentException($"{pixels.Length} values are not four a pixel.", nameof(pixels));

            for (int i = 0; i < pixels.Length; i += 4)
            {
                // Written negated so that a NaN alpha is skipped too, along with zero or negative
                // alpha.
                if (!(pixels[i + 3] > 0f))
                    continue;

                float red = pixels[i];
                float green = pixels[i + 1];
                float blue = pixels[i + 2];
                _red[ToLevel(red)]++;
                _green[ToLevel(green)]++;
                _blue[ToLevel(blue)]++;
                // Brightness is the Rec. 709 luma sum; pure red (1, 0, 0) gives 0.2126, which is
                // level round(54.2) = 54.
                _white[ToLevel(0.2126f * red + 0.7152f * green + 0.0722f * blue)]++;
            }
        }

        public IImageControl CreateHistogram(HistogramEnum histogramType)
        {
            return new BitmapImageControl(CreateBitmap(histogramType, isCurves: false), Stretch.Fill);
        }

        public IImageControl CreateCurvesHistogram(HistogramEnum histogramType)
        {
            return new BitmapImageControl(CreateBitmap(histogramType, isCurves: true), Stretch.Fill);
        }

        public void UpdateHistogram(IImageControl histogramImage, HistogramEnum histogramType)
        {
            ArgumentNullException.ThrowIfNull(histogramImage);
            if (histogramImage is not BitmapImageControl imageControl)
                throw new ArgumentException($"A {histogramImage.GetType().Name} is not a histogram image.", nameof(histogramImage));

            // Only a bitmap of exactly 256x100 counts as the panel histogram; a null source or any
            // other size is redrawn as the curves backdrop.
            bool isCurves = imageControl.Source is not BitmapSource { PixelWidth: HistogramWidth, PixelHeight: HistogramHeight };
            imageControl.Source = CreateBitmap(histogramType, isCurves);
        }

        internal IReadOnlyList<int> GetCounts(HistogramEnum channel)
        {
            return channel switch
            {
                HistogramEnum.Red => _red,
                HistogramEnum.Green => _green,
                HistogramEnum.Blue => _blue,
                HistogramEnum.White => _white,
                _ => throw new ArgumentOutOfRangeException(nameof(channel), channel, "RGB is three channels, not one.")
            };
        }

        internal byte[] Draw(HistogramEnum histogramType, int width, int height, bool isCurves)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentOutOfRangeException(nameof(width), $"A histogram of {width}x{height} pixels is empty.");

            var channels = new List<(int[] Counts, (byte R, byte G, byte B) Color)>();
            switch (histogramType)
            {
                // RGB on the curves backdrop, and any type not listed, falls to the default and
                // draws brightness.
                case HistogramEnum.RGB when !isCurves:
                    channels.Add((_red, RedColor));
                    channels.Add((_green, GreenColor));
                    channels.Add((_blue, BlueColor));
                    break;
                case HistogramEnum.Red:
                    channels.Add((_red, RedColor));
                    break;
                case HistogramEnum.Green:
                    channels.Add((_green, GreenColor));
                    break;
                case HistogramEnum.Blue:
                    channels.Add((_blue, BlueColor));
                    break;
                default:
                    channels.Add((_white, WhiteColor));
                    break;
            }

            int peak = GetPeak(channels);
            byte alpha = isCurves ? CurvesHistogramAlpha : HistogramAlpha;
            byte[] pixels = new byte[width * height * 4];
            // A zero peak means every pixel was skipped, so the fully transparent buffer is
            // returned.
            if (peak == 0)
                return pixels;

            var heights = new int[channels.Count];
            for (int x = 0; x < width; x++)
            {
                // Each column covers a range of levels. At width 256 that is one level per column;
                // at width 232, column 9 covers levels 9 to 10, because 10*256/232 = 11.
                int firstLevel = x * LevelsCount / width;
                int lastLevel = Math.Max(firstLevel, (x + 1) * LevelsCount / width - 1);
                for (int c = 0; c < channels.Count; c++)
                {
                    int count = 0;
                    for (int level = firstLevel; level <= lastLevel; level++)
                        count = Math.Max(count, channels[c].Counts[level]);

                    // Counts at levels 0 or 255 can exceed the inner peak, so bars are capped at
                    // full height. A count of 50 against a peak of 200 at height 100 gives 25.
                    heights[c] = (int)Math.Min(height, Math.Round((double)count / peak * height));
                }

                for (int y = 0; y < height; y++)
                {
                    // Rows run top-down, so the bottom row y = height-1 needs a bar at least 1
                    // high.
                    int barHeight = height - y;
                    int red = 0, green = 0, blue = 0;
                    bool isCovered = false;
                    for (int c = 0; c < channels.Count; c++)
                    {
                        if (heights[c] < barHeight)
                            continue;

                        isCovered = true;
                        // Overlapping channels add their colors. Red over green gives 240+101 →
                        // 255 red, 25+249 → 255 green and 51+98 = 149 blue, after the clamps
                        // below.
                        red += channels[c].Color.R;
                        green += channels[c].Color.G;
                        blue += channels[c].Color.B;
                    }

                    if (!isCovered)
                        continue;

                    int index = (y * width + x) * 4;
                    // Bgra32 stores blue first and alpha last.
                    pixels[index] = (byte)Math.Min(255, blue);
                    pixels[index + 1] = (byte)Math.Min(255, green);
                    pixels[index + 2] = (byte)Math.Min(255, red);
                    pixels[index + 3] = alpha;
                }
            }

            return pixels;
        }

        private BitmapSource CreateBitmap(HistogramEnum histogramType, bool isCurves)
        {
            int width = isCurves ? CurvesHistogramWidth : HistogramWidth;
            int height = isCurves ? CurvesHistogramHeight : HistogramHeight;
            byte[] pixels = Draw(histogramType, width, height, isCurves);
            // The stride is four bytes per pixel; freezing lets the bitmap be used from threads
            // other than the one that made it.
            BitmapSource bitmap = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, pixels, width * 4);
            bitmap.Freeze();
            return bitmap;
        }

        private static int GetPeak(List<(int[] Counts, (byte R, byte G, byte B) Color)> channels)
        {
            int innerPeak = 0;
            int peak = 0;
            foreach (var channel in channels)
            {
                for (int level = 0; level < LevelsCount; level++)
                {
                    peak = Math.Max(peak, channel.Counts[level]);
                    // Levels 0 and 255 are left out of the inner peak, so clipped black or white
                    // spikes do not flatten the other bars.
                    if (level > 0 && level < LevelsCount - 1)
                        innerPeak = Math.Max(innerPeak, channel.Counts[level]);
                }
            }

            // Falls back to the full peak only when every inner level is empty, for example an
            // all-black image.
            return innerPeak > 0 ? innerPeak : peak;
        }

        private static int ToLevel(float value)
        {
            // NaN counts as black, and values are clamped to 0..1 before rounding. 0.5 gives
            // 127.5, which Math.Round's default to-even rule makes 128.
            return (int)Math.Round(Math.Clamp(float.IsNaN(value) ? 0f : value, 0f, 1f) * (LevelsCount - 1));
        }
    }
}
