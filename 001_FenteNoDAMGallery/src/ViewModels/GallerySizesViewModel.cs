/*
 * Lays out gallery previews in two ways: as rows for the grid, and as one row of square cells for
 * the horizontal stripe. The sizes and offsets are written straight onto each image view model.
 * Changes to width, stripe height or cells per row set dirty flags. The first positive size
 * recalculates at once, and later changes start a dispatcher timer that merges a burst of changes
 * into one pass. Each pass pulls a fresh sorted list through the supplied delegate, asks
 * TilePanelCalculator for the layout, updates ExtentHeight and ImageSize, and publishes images and
 * rows through SizesRecalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Common.Infrastructure.ApplicationEnvironment;
using Common.MVVM;
using FenteNo.DAM.Gallery.Helpers;

namespace FenteNo.DAM.Gallery.ViewModels
{
    public class GallerySizesViewModel:ObservableItem
    {
        private readonly TilePanelCalculator _tileCalculator;
        private readonly Func<List<GalleryImageViewModel>> _getSortedImages;
        /// <summary>
        /// Created disabled, started by ScheduleSizesRecalculation and stopped at the start of
        /// every recalculation, so it fires at most once for each burst of scheduling calls.
        /// </summary>
        private readonly IDispatcherTimer _updateTimer;
        /// <summary>
        /// Subtracted from the gallery width before the grid is laid out, so a width of 820 lays
        /// rows out within 800.
        /// </summary>
        private const double SideMargins = 20;

        private double _galleryWidth;
        private double _galleryHeight;
        private double _previousGalleryWidth;
        private double _extentHeight;
        private double _stripeWidth;
        private double _stripeHeight;
        private double _imageSize;
        private double _previousStripeHeight;
        private int _cellsInRowCount;
        /// <summary>
        /// Dirty flags: the gallery flag gates the ExtentHeight update and the stripe flag gates
        /// the stripe preview sizes. Each is cleared only by a pass that consumes it, which needs
        /// the matching size to be positive.
        /// </summary>
        private bool _needUpdateGallery;
        private bool _needUpdateHorizontalStripe;

        /// <summary>
        /// Raised at the end of every recalculation with the sorted images and the rows just built.
        /// </summary>
        public event Action<List<GalleryImageViewModel>, List<GalleryImagesRowViewModel>> SizesRecalculated; 

        public double ExtentHeight
        {
            get => _extentHeight;
            set => SetProperty(ref _extentHeight, value);
        }
        
        public double GalleryHeight
        {
            get => _galleryHeight;
            set
            {
                SetProperty(ref _galleryHeight, value);
                RaisePropertyChanged(nameof(DragBorderHeight));
            }
        }
        
        /// <summary>
        /// A maximized main window uses the full gallery height; otherwise the border is 4 units
        /// shorter.
        /// </summary>
        public double DragBorderHeight => Application.Current?.MainWindow?.WindowState == WindowState.Maximized ? GalleryHeight : GalleryHeight - 4;

        public double DragBorderWidth => GalleryWidth - 28;

        public double ImageSize
        {
            get => _imageSize;
            set => SetProperty(ref _imageSize, value);
        }

        public double GalleryWidth
        {
            get => _galleryWidth;
            set
            {
                // Zero, negative and unchanged widths are ignored, so the last positive width is
                // kept while the view is collapsed.
                if (!_galleryWidth.Equals(value) && value > double.Epsilon)
                {
                    _previousGalleryWidth = _galleryWidth;
                    _galleryWidth = value;

                    // The first positive width after zero lays out at once, so the grid appears
                    // without waiting for the timer. Later changes, such as 800 to 805 during a
                    // resize, are debounced and leave the stripe flag as it is.
                    if (_previousGalleryWidth <= double.Epsilon && _galleryWidth > double.Epsilon)
                    {
                        _needUpdateGallery = true;
                        RecalculateSizes();
                    }
                    else if (_previousGalleryWidth > double.Epsilon && _galleryWidth > double.Epsilon)
                    {
                        _needUpdateGallery = true;
                        ScheduleSizesRecalculation(isStripeRecalculationNeeded: false);
                    }
                }

                // Raised on every assignment, including ignored ones.
                RaisePropertyChanged(nameof(DragBorderWidth));
            }
        }

        public double StripeWidth
        {
            get => _stripeWidth;
            set => SetProperty(ref _stripeWidth, value);
        }

        public double StripeHeight
        {
            get => _stripeHeight;
            set
            {
                if (!_stripeHeight.Equals(value) && value > double.Epsilon)
                {
                    _previousStripeHeight = _stripeHeight;
                    _stripeHeight = value;

                    // Same pattern as GalleryWidth, except that the debounced call uses the
                    // default argument and so also marks the stripe dirty.
                    if (_previousStripeHeight <= double.Epsilon && _stripeHeight > double.Epsilon)
                    {
                        _needUpdateHorizontalStripe = true;
                        RecalculateSizes();
                    }
                    else if (_previousStripeHeight > double.Epsilon && _stripeHeight > double.Epsilon)
                    {
                        _needUpdateHorizontalStripe = true;
                        ScheduleSizesRecalculation();
                    }
                }
            }
        }

        public int CellsInRowCount
        {
            get => _cellsInRowCount;
            set
            {
                // A new count only marks the grid dirty; the stripe layout depends on the image
                // count alone.
                if (_cellsInRowCount != value)
                {
                    _cellsInRowCount = value;

                    _needUpdateGallery = true;
                    ScheduleSizesRecalculation(isStripeRecalculationNeeded: false);
                }
            }
        }

        public GallerySizesViewModel(TimeSpan tileRecalculationDelay, Func<List<GalleryImageViewModel>> getSortedImages, IDispatcher uiDispatcher)
        {
            _getSortedImages = getSortedImages;
            _tileCalculator = new TilePanelCalculator();

            _updateTimer = uiDispatcher.CreateDispatcherTimer(DispatcherPriority.Send);
            _updateTimer.Interval = tileRecalculationDelay;
            _updateTimer.IsEnabled = false;
            // Ticks go through the adapter overload to the parameterless pass.
            _updateTimer.Tick += RecalculateSizes;
        }

        public void ScheduleSizesRecalculation(bool isStripeRecalculationNeeded = true)
        {
            if (isStripeRecalculationNeeded)
            {
                _needUpdateHorizontalStripe = true;
            }

            // A running timer is not restarted, so later calls join the pending tick instead of
            // pushing it back: with a 0.25 s delay, calls at 0.0 s and 0.2 s give one pass at
            // about 0.25 s.
            if (!_updateTimer.IsEnabled)
            {
                _updateTimer.Start();
            }
        }

        private void RecalculateSizes(object sender, EventArgs e) => RecalculateSizes();

        private void RecalculateSizes()
        {
            // Stopping first cancels a pending tick, so an immediate pass started by a setter is
            // not followed by a duplicate timed pass.
            _updateTimer.Stop();

            var sortedImages = _getSortedImages();
            // While the gallery width is exactly zero, no grid is built and the images are
            // published as the single stripe row instead.
            var panelSize = _galleryWidth != 0
                ? CalculateImageRows(sortedImages, _galleryWidth - SideMargins, _cellsInRowCount)
                : CreateImageHorizontalStripe(sortedImages);

            // Runs only when the stripe was flagged and has been measured; otherwise the flag
            // stays set for a later pass.
            if (_needUpdateHorizontalStripe && _stripeHeight > 0)
            {
                CalculateImageHorizontalStripe(sortedImages);
                _needUpdateHorizontalStripe = false;
            }

            if (_needUpdateGallery && _galleryWidth > 0)
            {
                // The extent is the bottom edge of the last row: offset 600 and height 200 give
                // 800. No rows give 0.
                ExtentHeight = panelSize.LastOrDefault() is { } lastRow
                    ? lastRow.VerticalOffset + lastRow.Height
                    : 0;

                _needUpdateGallery = false;
            }

            SizesRecalculated?.Invoke(sortedImages, panelSize);
        }

        /// <summary>
        /// Создает строки, ячейки которых содержат изображения заданных размеров
        /// </summary>
        /// <param name="sortedImages">Список изображений с заполенными габаритами</param>
        /// <param name="layoutSizes"></param>
        /// <returns>Строки, ячейки которых содержат изображения</returns>
        private static List<GalleryImagesRowViewModel> CreateImagesRows(
            List<GalleryImageViewModel> sortedImages,
            List<DataModels.TiledSizesRow> layoutSizes)
        {
            // One counter is shared by all rows, so images are handed out in the order the rows'
            // sequences are enumerated. With item counts 3 and 4, row 0 takes images 0–2 and row 1
            // takes images 3–6.
            var imageIndex = 0;

            return layoutSizes.Select(rowSize =>
            {
                // Deferred LINQ: the image properties are assigned only when a row's image
                // sequence is enumerated, not when the row is created.
                var images = rowSize.ItemsSizes.Select(itemSize =>
                {
                    var image = sortedImages[imageIndex++];
                    image.PreviewWidth = itemSize.Width;
                    image.PreviewHeight = rowSize.Height;
                    image.HorizontalOffset = itemSize.HorizontalOffset;
                    image.VerticalOffset = rowSize.VerticalOffset;
                    image.GalleryBounds = new Rect(itemSize.HorizontalOffset, rowSize.VerticalOffset,
                        itemSize.Width, rowSize.Height);

                    return image;
                });

                return new GalleryImagesRowViewModel(rowSize.Height, rowSize.VerticalOffset, images);
            }).ToList();
        }

        /// <summary>
        /// Вычисляет размеры и создает строки, ячейки которых содержат изображения заданных размеров (Высота, смещенние по ширине и смещение в рамках строки).
        /// </summary>
        /// <param name="sortedImages">Список изображений для вычисления ячеек и размеров.</param>
        /// <param name="galleryWidth">Ширина галереи</param>
        /// <param name="itemsInRowCount">Количество ячеек в строке</param>
        /// <returns>Список изображений с заполненными ячейками.</returns>
        private List<GalleryImagesRowViewModel> CalculateImageRows(List<GalleryImageViewModel> sortedImages,
            double galleryWidth, int itemsInRowCount)
        {
            // The layout is requested before the empty check. An empty list returns no rows and
            // leaves ImageSize unchanged.
            var layoutSizes = _tileCalculator.GetLayout(galleryWidth, sortedImages.Count, itemsInRowCount);
            if (!sortedImages.Any())
            {
                return new List<GalleryImagesRowViewModel>();
            }

            if (layoutSizes.Count > 0)
            {
                // ImageSize follows the height of the first row.
                ImageSize = layoutSizes[0].Height;
            }

            return CreateImagesRows(sortedImages, layoutSizes);
        }

        private List<GalleryImagesRowViewModel> CreateImageHorizontalStripe(
            List<GalleryImageViewModel> sortedImages)
        {
            // This overload gives a single row with one item size for each image.
            var rowSizes = _tileCalculator.GetLayout(sortedImages.Count); 

            var imageIndex = 0;
            var images = sortedImages.Select(image =>
            {
                var itemSize = rowSizes.ItemsSizes[imageIndex++];

                image.PreviewWidth = itemSize.Width;
                // The cells are square: the height takes the item width.
                image.PreviewHeight = itemSize.Width;
                image.HorizontalOffset = itemSize.HorizontalOffset;
                image.HorizontalStripeBounds = new Rect(itemSize.HorizontalOffset, rowSizes.VerticalOffset,
                    itemSize.Width, itemSize.Width);
                
                return image;
            });

            var row = new GalleryImagesRowViewModel(rowSizes.Height, rowSizes.VerticalOffset, images);

            return new List<GalleryImagesRowViewModel> { row };
        }

        private void CalculateImageHorizontalStripe(List<GalleryImageViewModel> sortedImages)
        {
            var rowSizes = _tileCalculator.GetLayout(sortedImages.Count);

            var imageIndex = 0;
            // Eager, unlike the deferred selects above, and it fills the stripe-specific sizes
            // rather than the grid preview sizes.
            sortedImages.ForEach(image =>
            {
                var itemSize = rowSizes.ItemsSizes[imageIndex++];
                
                image.HorizontalStripePreviewWidth = itemSize.Width;
                image.HorizontalStripePreviewHeight = itemSize.Width;
                image.HorizontalStripeBounds = new Rect(itemSize.HorizontalOffset, rowSizes.VerticalOffset,
                    itemSize.Width, itemSize.Width);
            });
        }
    }
}
