// Stand-in for the image view's state (the view's renderer is not rebuilt): the view draws
// nothing and shows the whole open image at its own size, so it never zooms or moves.
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Core.Models.Zoom.Points;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// The image view's state: the open image's file and sizes, shown whole at its own size. The
    /// render manager holds it from the start; the program hands it the image it opens.
    /// </summary>
    public class ImageViewState : IImageStorage, IImageState
    {
        public ImageInfo ImageInfo { get; private set; }

        public IImageState ImageState => this;

        public ICropAdjustment CropAdjustment { get; set; }

        public ImageStateInfo ImageStateInfo { get; } = new ImageStateInfo();

        /// <summary>
        /// The view has one zoom, the image's own size, which also fits the whole image.
        /// </summary>
        public double MaxZoom => ImageStateInfo.Scale;

        public double MinZoom => ImageStateInfo.Scale;

        public double GetFitToScreenScale() => ImageStateInfo.Scale;

        public bool IsScaleBiggerThanFitToScreen() => false;

        public void SetImageInfo(ImageInfo imageInfo)
        {
            ImageInfo = imageInfo;
            ImageStateInfo.ImagePixelSize = imageInfo?.CurrentImageSize ?? default;
        }

        public void SetImageSize(IntSize imageSize)
        {
            if (ImageInfo != null)
            {
                ImageInfo.CurrentImageSize = imageSize;
                ImageStateInfo.ImagePixelSize = imageSize;
            }
        }

        /// <summary>
        /// The view draws nothing, so how far the image is loaded changes nothing it shows.
        /// </summary>
        public void SetImageLoadState(ImageLoadState state)
        {
        }

        /// <summary>
        /// The view keeps its one zoom.
        /// </summary>
        public void ZoomScaleChange(double scale)
        {
        }

        public void ZoomScaleStepChange(bool isZoomIn)
        {
        }

        public void RaiseUserMadeAction()
        {
        }

        /// <summary>
        /// Both modes show the image at its own size.
        /// </summary>
        public void ZoomModeChange(ZoomModeEnum zoomMode) => ImageStateInfo.ZoomMode = zoomMode;

        public void SetIsSplitCompareVisible(bool isVisible) => ImageStateInfo.IsSplitCompareVisible = isVisible;

        /// <summary>
        /// The original is shown by the composer's compare mode; the view draws nothing of its own.
        /// </summary>
        public void SetIsQuickCompareVisible(bool isVisible)
        {
        }

        public IntPoint GetFlipRotatePixel(IntPoint pixel) => pixel;

        /// <summary>
        /// The image lies at the view's corner at its own size, so a point relative to it lies
        /// at that share of its pixels.
        /// </summary>
        public Point GetPixelPointFromImagePoint(ImagePoint point) =>
            new Point(point.X * ImageStateInfo.ImagePixelSize.Width, point.Y * ImageStateInfo.ImagePixelSize.Height);

        public IntRect GetVisibleImageRect() => new IntRect(0, 0, ImageStateInfo.ImagePixelSize.Width, ImageStateInfo.ImagePixelSize.Height);

        public IntSize GetZoomImageSize(IntSize size) => size;

        public IntSize GetFitToScreenImageSize(IntSize imageSize) => imageSize;
    }
}
