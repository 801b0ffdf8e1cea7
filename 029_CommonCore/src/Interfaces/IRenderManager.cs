using System;
using System.Threading;
using System.Windows;
using Common.ImageProcessing.Primitives;
using Common.Core.Models.Image;

namespace Common.Core.Interfaces
{
    public interface IRenderManager
    {
        void ClearRender();
        void SetupRender(IImageStorage imageStorage, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken);
        IImageState ImageState { get; }
        event Action<ImageStateInfo> ImageStateInfoChanged;

        IImageStorage ImageStorage { get; }

        event Action<Size> ImagesGridSizeChanged;

        event Action<double> ScaleChanged;

        event Action<double> FitToScreenScaleChanged;

        event Action<Point> PositionChanged;

        /// <summary>
        /// Prepares the view for an image of the size.
        /// </summary>
        void InitRender(IntSize imageSize);

        void RenderStarted();

        void RenderFinished();

        void SetRenderGLView(bool isGLView);
        /// <summary>
        /// Raised with the image's guid and file path when an image starts loading.
        /// </summary>
        event Action<string, string> StartLoadingImage;
        void StartImageLoading(string imageGuid, string imageFilePath);
    }
}
