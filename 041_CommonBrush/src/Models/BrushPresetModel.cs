using System;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using CyraTo;

namespace Common.Brush.Models
{
    /// <summary>
    /// The values of one brush preset: size in screen pixels, softness and opacity in percent.
    /// ToMiplType turns them into the image engine's brush settings.
    /// </summary>
    public class BrushPresetModel
    {
        // The radius the stroke models use when no brush is set, for an image not laid out yet.
        private const float FallbackRadius = 0.03f;

        public int Size { get; set; }

        public int Softness { get; set; }

        public int Opacity { get; set; }

        /// <summary>
        /// The engine takes the radius as a share of the image's longest side, and softness and
        /// opacity from 0 to 1. The size is measured on the image as the image grid shows it: its
        /// pixels at the view's scale, as ImageStateInfo.ImagesGridSize gives it.
        /// </summary>
        public BrushSettingWrapper ToMiplType(IRenderManager renderManager)
        {
            var imageStateInfo = renderManager?.ImageState?.ImageStateInfo;
            var longestSide = imageStateInfo != null ? GetLongestSide(imageStateInfo) : 0.0;

            return new BrushSettingWrapper
            {
                Radius = longestSide > 0 ? (float)(Size / 2.0 / longestSide) : FallbackRadius,
                Opacity = Opacity / 100f,
                Softness = Softness / 100f
            };
        }

        // Measured from numbers rather than the WPF size type, so the stroke models run without WPF.
        private static double GetLongestSide(ImageStateInfo imageStateInfo)
        {
            var size = imageStateInfo.ImagePixelSize;
            return Math.Max(size.Width, size.Height) * imageStateInfo.Scale / imageStateInfo.DpiScale;
        }
    }
}
