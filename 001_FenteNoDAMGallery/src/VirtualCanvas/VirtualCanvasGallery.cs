/*
 * Lays tiles out at each item's GalleryBounds and keeps the selected tile in view through an
 * InertedScrollViewer found with FindParent during initialization. ScrollIntoView runs when the
 * selection changes, when an arrow key is released and when the scroll viewer reports an
 * extent-height change. It scrolls with FastScrollToVerticalOffset instead of the base offsets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.MVVM.Helper;
using Common.UI.Controls.ScrollViewers;

namespace FenteNo.DAM.Gallery.VirtualCanvas
{
    public class VirtualCanvasGallery : VirtualCanvasBase
    {
        private InertedScrollViewer _scrollViewer;
        /// <summary>
        /// Tiles per row seen at the last scroll, used to tell a reflow from an unchanged layout.
        /// </summary>
        private int _previousTileInRow;

        protected override void OnInitialized(EventArgs e)
        {
            if (_scrollViewer == null)
            {
                _scrollViewer = this.FindParent<InertedScrollViewer>();
            }

            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged += OnScrollChanged;
            }

            Loaded += OnLoaded;
            PreviewKeyUp += OnPreviewKeyUp;

            base.OnInitialized(e);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(this);
        }

        /// <summary>
        /// Arrow keys set _keyPressed around the call, so the row-count check does not skip
        /// scrolling to the new tile.
        /// </summary>
        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    _keyPressed = true;
                    ScrollIntoView(SelectedItem);
                    _keyPressed = false;
                    break;
            }
        }

        protected override Rect GetChildBounds(IVirtualChild child)
        {
            if (child == null)
            {
                return new Rect();
            }

            return child.GalleryBounds;
        }

        public override void ScrollIntoView(object item)
        {
            if (_scrollViewer != null)
            {
                if (item is IVirtualChild selected)
                {
                    var rect = GetChildBounds(selected);

                    if (rect.Width == 0)
                    {
                        return;
                    }

                    // Tiles per row: extent width 1000 and tile width 240 give 4. An unchanged
                    // count, once loaded and with no key pressed, means the layout did not reflow,
                    // so the method does not scroll.
                    int imageInRow = (int)(_scrollViewer.ExtentWidth / rect.Width);

                    if (_previousTileInRow == imageInRow && _scrollViewer.IsLoaded && !_keyPressed)
                    {
                        return;
                    }

                    _previousTileInRow = imageInRow;

                    var top = rect.Top;
                    var bottom = rect.Bottom;

                    var viewportTop = _scrollViewer.VerticalOffset;
                    var viewportBottom = _scrollViewer.VerticalOffset + _scrollViewer.ViewportHeight;

                    // Scrolls only when more than half the tile is outside the viewport. For a
                    // tile spanning 900 to 1100 with the viewport starting at 1000, bottom minus
                    // clearance is 1000, which is not below 1000, so nothing moves.
                    var clearance = rect.Height/2;

                    if (top < _scrollViewer.ExtentHeight || _scrollViewer.ExtentHeight == 0)
                    {
                        if (top < 0)
                            top = 0;

                        if (bottom - clearance < viewportTop || (top + clearance > viewportBottom))
                        {
                            _scrollViewer.FastScrollToVerticalOffset(top, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A change in content height, for example after tiles reflow, re-aims at the selection.
        /// </summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange != 0)
            {
                ScrollIntoView(SelectedItem);
            }
        }
    }
}
