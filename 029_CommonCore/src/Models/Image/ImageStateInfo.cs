using System.Windows;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// What the image view reports about the image it shows.
    /// </summary>
    public class ImageStateInfo
    {
        // Kept boxed, so that the type holds no WPF field: code that only passes it along (the
        // brush models' size notices) then runs without WPF, as in the tests.
        private object _imagesGridSize;
        private object _position;

        /// <summary>
        /// The size the image takes in the image grid: until the view sets it, the image's pixels
        /// at the view's scale (0 x 0 before an image is shown).
        /// </summary>
        public Size ImagesGridSize
        {
            get => _imagesGridSize is Size size ? size : new Size(ImagePixelSize.Width * Scale / DpiScale, ImagePixelSize.Height * Scale / DpiScale);
            set => _imagesGridSize = value;
        }

        /// <summary>
        /// The image's zoom: 1 shows it at its size in pixels.
        /// </summary>
        public double Scale { get; set; } = 1;

        /// <summary>
        /// The screen's DPI factor that Scale includes: 1 at 96 DPI.
        /// </summary>
        public double DpiScale { get; set; } = 1;

        /// <summary>
        /// Where the image's top left corner is in the view; 0, 0 until it is set.
        /// </summary>
        public Point Position
        {
            get => _position is Point position ? position : new Point();
            set => _position = value;
        }

        /// <summary>
        /// The size of the image, in its pixels, that the view shows.
        /// </summary>
        public Common.ImageProcessing.Primitives.IntSize ImagePixelSize { get; set; }

        public Common.Infrastructure.Enums.ZoomModeEnum ZoomMode { get; set; }

        /// <summary>
        /// Whether the view shows the original and the edited image side by side.
        /// </summary>
        public bool IsSplitCompareVisible { get; set; }
    }
}
