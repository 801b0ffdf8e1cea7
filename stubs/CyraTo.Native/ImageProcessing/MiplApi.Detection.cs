// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System;
using System.Collections.Generic;
using System.Linq;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// Detection. The stand-in carries no AI model, so it finds no objects, no subject and no
    /// persons: it reports empty results. Only the horizon, which plain pixel work can find, is
    /// looked for.
    /// </summary>
    internal sealed unsafe partial class MiplApi
    {
        /// <summary>
        /// A horizon is looked for within this many degrees of level.
        /// </summary>
        private const double MaxHorizonTilt = 20;

        private const double HorizonTiltStep = 0.5;

        /// <summary>
        /// Gradients weaker than this (in luminance over the 3x3 Sobel window) are no edge.
        /// </summary>
        private const float MinEdgeStrength = 0.1f;

        /// <summary>
        /// Reports the kinds of object found in the layer's image: none.
        /// </summary>
        public void DetectObjects(string layerId)
        {
            FindLayer(layerId);
            NativeDetectionResult result = new NativeDetectionResult();
            Call(_callbacks.ImageDetection, &result);
        }

        /// <summary>
        /// Reports the crop angle (degrees clockwise) that levels the strongest straight edge of
        /// the layer's image within 20 degrees of level, found in half-degree steps; 0 when the
        /// image has no such edge.
        /// </summary>
        public void DetectHorizon(string layerId)
        {
            EngineImage image = GetPixels(FindLayer(layerId));
            NativeDetectionResult result = new NativeDetectionResult { Angle = (float)-FindHorizonTilt(image) };
            Call(_callbacks.HorizonDetection, &result);
        }

        /// <summary>
        /// Reports where the subject of the layer's image lies, as shares of its width and height:
        /// with no subject found, the centre.
        /// </summary>
        public void DetectSubject(string layerId)
        {
            FindLayer(layerId);
            NativeDetectionResult result = new NativeDetectionResult();
            Call(_callbacks.AutoCrop, &result, 0.5f, 0.5f);
        }

        /// <summary>
        /// People layers are made for the persons found; with none found there are none.
        /// </summary>
        public IReadOnlyCollection<EditGroupWithPersonalLayers> GetPeopleLayers()
        {
            EnsureRunning();
            return Array.Empty<EditGroupWithPersonalLayers>();
        }

        /// <summary>
        /// Reports the persons found, each with a preview of the size: none.
        /// </summary>
        public void FindPersons(IntSize previewSize)
        {
            GetBaseLayer();
            if (previewSize.IsEmpty)
                throw new ArgumentOutOfRangeException(nameof(previewSize), $"A preview of {previewSize.Width}x{previewSize.Height} is empty.");

            NativePersonsList persons = new NativePersonsList();
            Call(_callbacks.PersonsList, &persons);
        }

        /// <summary>
        /// The tilt (degrees, clockwise) of the strongest near-level straight edge. The luminance
        /// is averaged down to at most 256 pixels a side; its edge points (Sobel gradients at
        /// least MinEdgeStrength strong, running within 45 degrees of level) are projected across
        /// each tilt in turn, and the tilt whose projection piles the most strength on one line
        /// wins; on a tie, the one nearer level.
        /// </summary>
        private static double FindHorizonTilt(EngineImage image)
        {
            int scale = Math.Max(1, (int)Math.Ceiling(Math.Max(image.Width, image.Height) / 256.0));
            int width = Math.Max(1, image.Width / scale);
            int height = Math.Max(1, image.Height / scale);
            float[] luminance = new float[width * height];
            for (int y = 0; y < height * scale; y++)
            {
                for (int x = 0; x < width * scale; x++)
                {
                    int pixel = (y * image.Width + x) * 3;
                    luminance[(y / scale) * width + x / scale] += Luminance(image.Pixels[pixel], image.Pixels[pixel + 1], image.Pixels[pixel + 2]) / (scale * scale);
                }
            }

            List<(int X, int Y, float Strength)> points = new List<(int, int, float)>();
            for (int y = 1; y < height - 1; y++)
            {
                for (int x = 1; x < width - 1; x++)
                {
                    float L(int dx, int dy) => luminance[(y + dy) * width + x + dx];
                    float gx = L(1, -1) + 2 * L(1, 0) + L(1, 1) - L(-1, -1) - 2 * L(-1, 0) - L(-1, 1);
                    float gy = L(-1, 1) + 2 * L(0, 1) + L(1, 1) - L(-1, -1) - 2 * L(0, -1) - L(1, -1);
                    float strength = MathF.Sqrt(gx * gx + gy * gy);
                    if (strength >= MinEdgeStrength && Math.Abs(gy) >= Math.Abs(gx))
                        points.Add((x, y, strength));
                }
            }

            int diagonal = (int)Math.Ceiling(Math.Sqrt((double)width * width + (double)height * height));
            double[] lines = new double[2 * diagonal + 1];
            double bestTilt = 0;
            double bestScore = 0;
            for (int step = 0; step <= 2 * (int)(MaxHorizonTilt / HorizonTiltStep); step++)
            {
                double tilt = (step % 2 == 0 ? 1 : -1) * ((step + 1) / 2) * HorizonTiltStep;
                double radians = tilt * Math.PI / 180.0;
                double sin = Math.Sin(radians);
                double cos = Math.Cos(radians);
                Array.Clear(lines);
                foreach ((int x, int y, float strength) in points)
                    lines[(int)Math.Round(y * cos - x * sin) + diagonal] += strength;

                double score = lines.Max();
                if (score > bestScore * (1 + 1e-9))
                {
                    bestScore = score;
                    bestTilt = tilt;
                }
            }

            return bestTilt;
        }
    }
}
