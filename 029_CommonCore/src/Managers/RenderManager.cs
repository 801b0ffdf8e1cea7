// Stand-in for the view's renderer (not rebuilt here), written from the callers in
// 017_FenteNoCore and 007_TalleLinCore: it draws nothing, so the view never zooms, moves or resizes.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Common.ImageProcessing.Primitives;
using Common.Core.Interfaces;
using Common.Core.Models.Image;

namespace Common.Core.Managers
{
    /// <summary>
    /// Keeps the image that is set up for showing, and tells of its state and its scales, where it
    /// has one, when it is set up. It starts with the view's state, before any image is open.
    /// </summary>
    public class RenderManager : IRenderManager
    {
        private IImageStorage _imageStorage;

        public RenderManager(IImageStorage imageStorage = null)
        {
            _imageStorage = imageStorage;
        }

        public IImageState ImageState => _imageStorage?.ImageState;

        public event Action<ImageStateInfo> ImageStateInfoChanged;

        // Held as a plain delegate, so that only a listener's call touches the WPF size type.
        private Delegate _imagesGridSizeChanged;

        public event Action<Size> ImagesGridSizeChanged
        {
            add => _imagesGridSizeChanged = Delegate.Combine(_imagesGridSizeChanged, value);
            remove => _imagesGridSizeChanged = Delegate.Remove(_imagesGridSizeChanged, value);
        }

        public event Action<double> ScaleChanged;

        public event Action<double> FitToScreenScaleChanged;

        public event Action<Point> PositionChanged;

        public event Action<string, string> StartLoadingImage;

        public void StartImageLoading(string imageGuid, string imageFilePath)
        {
            StartLoadingImage?.Invoke(imageGuid, imageFilePath);
        }

        public IImageStorage ImageStorage => _imageStorage;

        public void InitRender(IntSize imageSize)
        {
        }

        public void RenderStarted()
        {
        }

        public void RenderFinished()
        {
        }

        public void SetRenderGLView(bool isGLView)
        {
        }

        public void ClearRender()
        {
            _imageStorage = null;
        }

        public void SetupRender(IImageStorage imageStorage, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            _imageStorage = imageStorage;
            if (ImageState?.ImageStateInfo is { } imageStateInfo)
            {
                ImageStateInfoChanged?.Invoke(imageStateInfo);
                // The view keeps its zoom between renders, so its scales change when an image is
                // set up: the one that fits the image, then the zoom shown, as the toolbar takes them.
                FitToScreenScaleChanged?.Invoke(ImageState.GetFitToScreenScale());
                ScaleChanged?.Invoke(imageStateInfo.Scale);
                if (_imagesGridSizeChanged != null)
                {
                    RaiseImagesGridSizeChanged(imageStateInfo);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseImagesGridSizeChanged(ImageStateInfo imageStateInfo)
        {
            ((Action<Size>)_imagesGridSizeChanged)(imageStateInfo.ImagesGridSize);
        }
    }
}
