/*
 * Scrolls a horizontal ScrollViewer that hosts an ItemsControl one item at a time, using a list of
 * precomputed stop offsets. The stops are rebuilt from the first item's rendered width whenever
 * the content or viewport width changes. The next and previous methods pick the nearest stop
 * beyond the current offset in either direction. After every scroll change the right-scroll button
 * is shown or collapsed. Automatic bring-into-view scrolling from the items is suppressed, so only
 * these stops move the view.
 */
using Common.Infrastructure.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace TalleLin.UI.RightPanel
{
    public class HorizontalItemsViewNavigator
    {
        #region Fields

        /// <summary>
        /// Gap between items, used when computing stops; defaults to 16 in the constructor.
        /// </summary>
        private readonly double _itemMargin;
        private readonly ScrollViewer _scrollViewer;
        private readonly ItemsControl _itemsControl;
        /// <summary>
        /// Scroll stops in ascending item order, one per item; rebuilt only in the scroll-changed
        /// handler.
        /// </summary>
        private readonly List<double> _offsetsList = [];
        private readonly Button _lineRightButton;

        /// <summary>
        /// Rendered width of the first item, assumed to match every item; 0 until measured or when
        /// no container exists.
        /// </summary>
        private double _itemWidth;

        #endregion

        #region Constructors

        public HorizontalItemsViewNavigator(ScrollViewer scrollViewer, ItemsControl itemsControl, Button lineRightButton, double margin = 16)
        {
            _itemMargin = margin;
            _scrollViewer = scrollViewer.OrThrowIfNull(nameof(scrollViewer));
            _itemsControl = itemsControl.OrThrowIfNull(nameof(itemsControl));
            _lineRightButton = lineRightButton.OrThrowIfNull(nameof(lineRightButton));

            // Both handlers stay attached for the navigator's lifetime; no unsubscription is
            // shown.
            SubscribeScrollEvents();
        }

        #endregion

        #region Methods

        public void ScrollToNextItem()
        {
            double offset = GetNextOffset();
            SetHorizontalOffset(offset);
        }

        public void ScrollToPreviousItem()
        {
            double offset = GetPreviousOffset();
            SetHorizontalOffset(offset);
        }

        #endregion

        #region Private Methods

        private void SubscribeScrollEvents()
        {
            _scrollViewer.ScrollChanged += FadedScrollViewerScrollChanged;
            _itemsControl.RequestBringIntoView += OnRequestBringIntoView;
        }

        private void FadedScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Offsets are rebuilt only when the content or viewport width changes, since item width,
            // count and viewport width affect every stop.
            if ((e.ExtentWidthChange != 0 || e.ViewportWidthChange != 0) && _itemsControl.IsInitialized)
            {
                _itemWidth = GetItemWidth();
                GetOffsets();
            }

            // Runs on every scroll change, not only width changes, so the button also updates when
            // the user scrolls by other means.
            SetScrollButtonsVisibility();
        }

        private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the ScrollViewer from jumping to a focused or
            // selected item on its own.
            e.Handled = true;
        }

        private void GetOffsets()
        {
            var itemsCount = _itemsControl.Items.Count;
            _offsetsList.Clear();
            // Shift that moves an item toward the viewport centre; e.g. viewport 400, item 100,
            // margin 16 gives dx = (400 - 100 - 32) / 2 = 134.
            var dx = (_scrollViewer.ViewportWidth - _itemWidth - _itemMargin * 2) / 2;

            for (int index = 0; index < itemsCount; index++)
            {
                double offset;
                if (index == 0)
                {
                    // The first stop is always the start of the content.
                    offset = 0;
                }
                else if (index < itemsCount - 1)
                {
                    var marginsOffset = _itemMargin * index;
                    var itemsOffset = index * _itemWidth;
                    // With the numbers above, index 2 gives 32 + 200 - 134 = 98.
                    offset = marginsOffset + itemsOffset - dx;
                }
                else
                {
                    // The last stop is the maximum scroll position, so the final item ends flush
                    // with the right edge.
                    offset = _scrollViewer.ExtentWidth - _scrollViewer.ViewportWidth;
                }

                _offsetsList.Add(offset);
            }
        }


        private double GetNextOffset()
        {
            double currentOffset = _scrollViewer.HorizontalOffset;
            double nextOffset = _offsetsList.FirstOrDefault(x => x > currentOffset);
            // FirstOrDefault yields 0 when no stop lies ahead; since that is not greater than the
            // current offset, the view stays where it is.
            double result = nextOffset > currentOffset ? nextOffset : currentOffset;

            return result;
        }

        private double GetPreviousOffset()
        {
            double currentOffset = _scrollViewer.HorizontalOffset;
            // When no stop lies behind, the default 0 is returned, which scrolls to the start.
            var result = _offsetsList.LastOrDefault(x => x < currentOffset);

            return result;
        }

        private void SetScrollButtonsVisibility()
        {
            SetScrollButtonsVisibility(_scrollViewer.HorizontalOffset);
        }

        private void SetScrollButtonsVisibility(double horizontalOffset)
        {
            var isItemsFit = _scrollViewer.ExtentWidth < _scrollViewer.ViewportWidth;
            var isEndOfScroll = horizontalOffset >= _scrollViewer.ScrollableWidth;

            // The button is collapsed at the end of the scroll range, or when the content is
            // narrower than the viewport.
            _lineRightButton.Visibility = isEndOfScroll | isItemsFit
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        private double GetItemWidth()
        {
            double result = 0;
            if (_itemsControl.Items.Count > 0)
            {
                object item = _itemsControl.Items[0];
                result = GetItemWidthFromContainer(item);
            }

            return result;
        }

        private double GetItemWidthFromContainer(object element)
        {
            double result = 0;
            var containerElement = _itemsControl.ItemContainerGenerator.ContainerFromItem(element);
            // A container may not be generated yet, for example under virtualization; the width
            // then stays 0.
            if (containerElement is FrameworkElement frameworkElement)
            {
                result = frameworkElement.ActualWidth;
            }

            return result;
        }

        private void SetHorizontalOffset(double horizontalOffset)
        {
            _scrollViewer.ScrollToHorizontalOffset(horizontalOffset);
            // The requested offset is passed on directly, because the ScrollViewer applies the
            // scroll during a later layout pass and HorizontalOffset may still hold the old value.
            SetScrollButtonsVisibility(horizontalOffset);
        }

        #endregion
    }
}
