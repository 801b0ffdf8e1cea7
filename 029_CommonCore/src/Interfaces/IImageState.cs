using System;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Interfaces
{
    public interface IImageState
    {
        void SetImageLoadState(ImageLoadState state);
        ImageStateInfo ImageStateInfo { get; }
        void ZoomScaleChange(double scale);
        IntPoint GetFlipRotatePixel(IntPoint pixel);

        /// <summary>
        /// The image pixel under a point of the shown image. Declared with a body only so that
        /// stand-ins in projects without WPF (the tests) can leave it out; the image state that
        /// lays the image out implements it.
        /// </summary>
        IntPoint GetImagePointInPixel(Point point) => throw new NotSupportedException();
    }
}
