using System;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.Core.Models.Zoom.Points;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The view's state of the image (zoom, position, visible part). The view's renderer is not
    /// rebuilt here, so the members that only it can answer are not supported.
    /// </summary>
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

        /// <summary>
        /// The point of the shown image under a point of the view, relative to the image's size.
        /// </summary>
        ImagePoint GetImagePoint(Point point) => throw new NotSupportedException();

        /// <summary>
        /// The reverse of GetImagePoint: where in the view a point relative to the image lies.
        /// </summary>
        Point GetPixelPointFromImagePoint(ImagePoint point) => throw new NotSupportedException();

        /// <summary>
        /// The part of the image that the view shows, in the image's pixels.
        /// </summary>
        IntRect GetVisibleImageRect() => throw new NotSupportedException();

        /// <summary>
        /// The size at the view's zoom of a part of the image of the given size.
        /// </summary>
        IntSize GetZoomImageSize(IntSize size) => throw new NotSupportedException();

        /// <summary>
        /// The image's size when it is fitted whole into the view.
        /// </summary>
        IntSize GetFitToScreenImageSize(IntSize imageSize) => throw new NotSupportedException();

        bool IsPixelPointInImage(Point pixelPoint) => throw new NotSupportedException();

        /// <summary>
        /// The largest and the smallest zoom the view allows.
        /// </summary>
        double MaxZoom => throw new NotSupportedException();

        double MinZoom => throw new NotSupportedException();

        /// <summary>
        /// The zoom that fits the whole image into the view.
        /// </summary>
        double GetFitToScreenScale() => throw new NotSupportedException();

        bool IsScaleBiggerThanFitToScreen() => throw new NotSupportedException();

        /// <summary>
        /// Zooms one step in (true) or out (false).
        /// </summary>
        void ZoomScaleStepChange(bool isZoomIn) => throw new NotSupportedException();

        void ZoomModeChange(ZoomModeEnum zoomMode) => throw new NotSupportedException();

        void SetIsQuickCompareVisible(bool isVisible) => throw new NotSupportedException();

        void SetIsSplitCompareVisible(bool isVisible) => throw new NotSupportedException();

        /// <summary>
        /// Tells that the user, not the program, changed the view.
        /// </summary>
        void RaiseUserMadeAction() => throw new NotSupportedException();

        /// <summary>
        /// Where an element of the size, centred on the image's pixel, stands in the view's grid.
        /// </summary>
        Point GetGridPointFromPixel(Point pixelPoint, double width, double height) => throw new NotSupportedException();
    }
}
