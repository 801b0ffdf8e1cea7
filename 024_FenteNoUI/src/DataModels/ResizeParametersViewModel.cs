using System;
using Common.ImageProcessing.Primitives;
using Common.MVVM;

namespace FenteNo.UI.DataModels
{
    /// <summary>
    /// The size an export is rendered at: the image's own, or, when resizing, one that fits in the
    /// width and height chosen (which keep the shown image's proportions).
    /// </summary>
    public class ResizeParametersViewModel : ObservableItem
    {
        private readonly int _originalWidth;
        private readonly int _originalHeight;
        private bool _isResize;
        private int _width;
        private int _height;

        /// <summary>
        /// Called when the size or the choice to resize changes.
        /// </summary>
        public Action SizeChanged;

        public ResizeParametersViewModel(int originalWidth, int originalHeight)
        {
            _originalWidth = originalWidth;
            _originalHeight = originalHeight;
            _width = originalWidth;
            _height = originalHeight;
        }

        public bool IsResize
        {
            get => _isResize;
            set => SetProperty(ref _isResize, value, () => SizeChanged?.Invoke());
        }

        public int Width
        {
            get => _width;
            set
            {
                if (SetProperty(ref _width, value))
                {
                    if (_originalWidth > 0)
                    {
                        _height = (int)Math.Round((double)value * _originalHeight / _originalWidth);
                        RaisePropertyChanged(nameof(Height));
                    }

                    SizeChanged?.Invoke();
                }
            }
        }

        public int Height
        {
            get => _height;
            set
            {
                if (SetProperty(ref _height, value))
                {
                    if (_originalHeight > 0)
                    {
                        _width = (int)Math.Round((double)value * _originalWidth / _originalHeight);
                        RaisePropertyChanged(nameof(Width));
                    }

                    SizeChanged?.Invoke();
                }
            }
        }

        public bool CanExport() => !IsResize || (Width > 0 && Height > 0);

        /// <summary>
        /// The size an image of the size is exported at.
        /// </summary>
        public IntSize GetSize(int imageWidth, int imageHeight)
        {
            if (!IsResize || imageWidth <= 0 || imageHeight <= 0)
            {
                return new IntSize(imageWidth, imageHeight);
            }

            double scale = Math.Min((double)Width / imageWidth, (double)Height / imageHeight);
            return new IntSize(Math.Max(1, (int)Math.Round(imageWidth * scale)), Math.Max(1, (int)Math.Round(imageHeight * scale)));
        }
    }
}
