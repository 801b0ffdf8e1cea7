using System;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Brush
{
    /// <summary>
    /// Base of the models of the tools drawn over the image (masks, bands, overlays). While its
    /// tool is shown it follows the size the image takes in the image grid and reports each new
    /// size through ImageSizeChanged.
    /// </summary>
    public abstract class BaseBrushModel
    {
        private readonly IRenderManager _renderManager;
        // The last reported size, kept as numbers so that the model holds no WPF value.
        private double _imageWidth = double.NaN;
        private double _imageHeight = double.NaN;

        protected BaseBrushModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }

        public event Action<Size> ImageSizeChanged;

        /// <summary>
        /// The size the image takes in the image grid; 0 x 0 while no image is laid out.
        /// </summary>
        public Size GetImageSize()
        {
            return _renderManager?.ImageState?.ImageStateInfo?.ImagesGridSize ?? new Size();
        }

        /// <summary>
        /// Starts following the image's size; the size at entry is read with GetImageSize.
        /// </summary>
        public virtual void OnNavigateTo()
        {
            _imageWidth = double.NaN;
            _imageHeight = double.NaN;
            if (_renderManager != null)
            {
                _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            }
        }

        public virtual void OnNavigateFrom(NavigationToViewEnum destinationMode)
        {
            if (_renderManager != null)
            {
                _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            }
        }

        /// <summary>
        /// Reports the grid size when it differs from the last one reported; repeated state
        /// notifications with the same size are dropped.
        /// </summary>
        private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            if (imageStateInfo == null)
            {
                return;
            }

            Size size = imageStateInfo.ImagesGridSize;
            if (size.Width.Equals(_imageWidth) && size.Height.Equals(_imageHeight))
            {
                return;
            }

            _imageWidth = size.Width;
            _imageHeight = size.Height;
            ImageSizeChanged?.Invoke(size);
        }
    }
}
