/*
 * Auto-scrolls an ItemsControl's inner ScrollViewer during drag-and-drop when the pointer nears
 * the control's top or bottom edge. PreviewDragOver drives the scrolling. Within 30 px of an edge
 * it starts continuous scrolling on a SmoothScrollViewer or moves a plain ScrollViewer by 20 px
 * per event; in the middle band continuous scrolling stops. Subscriptions to the static
 * DragDropHelper Drag and DragCompleted events are made on Loaded and removed on Unloaded. Leaving
 * the control, a drag tick with the cursor outside, and drag completion each stop continuous
 * scrolling. Whether the pointer is over the control is decided from the real cursor position read
 * through Win32.
 */
using Microsoft.Xaml.Behaviors;
using Common.MVVM.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using Common.Native.Helpers.Types;
using Common.Native.Helpers;
using Common.UI.Controls.ScrollViewers;
using Common.UI.DragDrop;

namespace TalleLin.UI.Behaviors
{
    public class ScrollingOnDragBehavior : Behavior<ItemsControl>
    {
        /// <summary>
        /// Height of the edge band, in pixels, that triggers scrolling.
        /// </summary>
        private const double ScrollingTolerancePixels = 30;
        /// <summary>
        /// Distance a plain ScrollViewer moves on each DragOver event inside an edge band.
        /// </summary>
        private const double ScrollingOffsetPixels = 20;

        /// <summary>
        /// Mirrors DragDropHelper.IsDragging while a drag is over the control, and is reset to
        /// false when the drag completes.
        /// </summary>
        private static readonly DependencyProperty IsDraggingProperty =
           DependencyProperty.Register(nameof(IsDragging), typeof(bool), typeof(ScrollingOnDragBehavior));

        public bool IsDragging
        {
            get
            {
                return (bool)GetValue(IsDraggingProperty);
            }
            set
            {
                SetValue(IsDraggingProperty, value);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewDragOver += ListDragOver;
            AssociatedObject.PreviewDragLeave += ListDragLeave;

            AssociatedObject.Loaded += OnAssociatedObjectLoaded;
            AssociatedObject.Unloaded += OnAssociatedObjectUnloaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewDragOver -= ListDragOver;
            AssociatedObject.PreviewDragLeave -= ListDragLeave;

            DragDropHelper.DragCompleted -= OnDragCompleted;

            base.OnDetaching();
        }

        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            // The static events keep a reference to this behavior, so the handlers are attached
            // only while the control is loaded.
            DragDropHelper.DragCompleted += OnDragCompleted;
            DragDropHelper.Drag += OnDrag;
        }

        private void OnAssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            DragDropHelper.DragCompleted -= OnDragCompleted;
            DragDropHelper.Drag -= OnDrag;
        }

        private void ListDragOver(object sender, DragEventArgs args)
        {
            if (sender is not FrameworkElement element)
            {
                return;
            }

            Point p = args.GetPosition(element);
            double mouseVerticalPosition = p.Y;

            // Scrolling acts on the first ScrollViewer descendant, and only while the cursor is
            // inside the control's bounds.
            if (UIHelper.FindChild<ScrollViewer>(element) is ScrollViewer scroll && IsDragOver())
            {
                IsDragging = DragDropHelper.IsDragging;

                // start scrolling if the mouse goes close the list border
                if (mouseVerticalPosition < ScrollingTolerancePixels)
                {
                    if (scroll is SmoothScrollViewer smoothScrollViewer)
                    {
                        smoothScrollViewer.RunInfiniteScroll(-1);
                    }
                    else
                    {
                        scroll.ScrollToVerticalOffset(scroll.VerticalOffset - ScrollingOffsetPixels);
                    }
                }
                else if (mouseVerticalPosition > (element.ActualHeight - ScrollingTolerancePixels))
                {
                    if (scroll is SmoothScrollViewer smoothScrollViewer)
                    {
                        smoothScrollViewer.RunInfiniteScroll(1);
                    }
                    else
                    {
                        scroll.ScrollToVerticalOffset(scroll.VerticalOffset + ScrollingOffsetPixels);
                    }
                }
                else
                {
                    if (scroll is SmoothScrollViewer smoothScrollViewer)
                    {
                        smoothScrollViewer.StopInfiniteScroll();
                    }
                }
            }
        }

        /// <summary>
        /// DragLeave also arrives when the pointer moves between child elements, so it is ignored
        /// while the cursor is still inside the control.
        /// </summary>
        private void ListDragLeave(object sender, DragEventArgs e)
        {
            if (sender is not FrameworkElement element || IsDragOver())
            {
                return;
            }

            if (UIHelper.FindChild<ScrollViewer>(element) is SmoothScrollViewer smoothScrollViewer)
            {
                smoothScrollViewer.StopInfiniteScroll();
            }
        }

        /// <summary>
        /// Raised by DragDropHelper during a drag. It stops continuous scrolling once the cursor is
        /// outside the control, even when no DragLeave reached this control.
        /// </summary>
        private void OnDrag(object sender, EventArgs e)
        {
            if (!IsDragOver())
            {
                if (UIHelper.FindChild<ScrollViewer>(AssociatedObject) is SmoothScrollViewer smoothScrollViewer)
                {
                    smoothScrollViewer.StopInfiniteScroll();
                }
            }
        }

        private void OnDragCompleted(object sender, EventArgs e)
        {
            if (UIHelper.FindChild<ScrollViewer>(AssociatedObject) is SmoothScrollViewer smoothScrollViewer)
            {
                smoothScrollViewer.StopInfiniteScroll();
            }

            IsDragging = false;
        }

        private bool IsDragOver()
        {
            // NOTE: Such approach happened to be most reliable
            // In Preview*Over -event handlers e.GetPosition and e.GetPosition
            // return wrong approximations of a mouse position.
            POINT position;
            Win32Helper.GetCursorPos(out position);

            Point pointToControl = AssociatedObject.PointFromScreen(new Point(position.x, position.y));
            Size sizeOfControl = AssociatedObject.RenderSize;

            // Rect.Contains includes both edges, so shrinking by 1 excludes the last row and
            // column. Example: a 200x100 control accepts x 0–199 and y 0–99.
            var rect = new Rect(0, 0, sizeOfControl.Width - 1, sizeOfControl.Height - 1);
            return rect.Contains(pointToControl);
        }
    }
}
