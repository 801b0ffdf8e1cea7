/*
 * Lets the user drag an element positioned on a Canvas with the left mouse button, and exposes its
 * location through the bindable Position property and the IsDragging flag. A preview left-button
 * press captures the mouse and records the grab point inside the element. Each preview mouse move
 * then shifts Canvas.Left/Top by the pointer's displacement from that grab point, clamped to the
 * visual parent's size. Releasing the button releases capture, and the resulting LostMouseCapture
 * ends the drag, so capture lost for any other reason ends it too. Writing Position from outside
 * also moves the element and can hide it or fade it back in.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalleLin.UI.Behaviors
{
    public class ElementMouseDragBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Pointer position inside the element when the drag began, in element coordinates, used as
        /// the anchor for every move's displacement.
        /// </summary>
        private Point _relativePosition = new();

        /// <summary>
        /// Looked up on the first position update and then kept. Clamping and visibility checks are
        /// skipped while it is null or has zero size.
        /// </summary>
        private FrameworkElement _visualParent;

        /// <summary>
        /// Its change callback moves the element, so both a binding and HandleDrag reposition it by
        /// writing this value.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register(nameof(Position), typeof(Point), typeof(ElementMouseDragBehavior),
                new PropertyMetadata(default(Point), OnPositionChanged));

        public Point Position
        {
            get => (Point)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// Set only by this behavior: true from StartDrag until EndDrag.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.Register(nameof(IsDragging), typeof(bool), typeof(ElementMouseDragBehavior),
                new PropertyMetadata(false));

        public bool IsDragging
        {
            get => (bool)GetValue(IsDraggingProperty);
            private set => SetValue(IsDraggingProperty, value);
        }

        public event MouseEventHandler DragBegun;
        public event MouseEventHandler Dragging;
        public event MouseEventHandler DragFinished;

        protected override void OnAttached()
        {
            // handledEventsToo is true, so a drag still starts when a child element has already
            // handled the press.
            AssociatedObject.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
        }

        protected override void OnDetaching()
        {
            // A new delegate instance removes the handler because delegates compare equal by
            // target and method.
            AssociatedObject.RemoveHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
        }

        private static void OnPositionChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var behavior = (ElementMouseDragBehavior)sender;
            var position = (Point)args.NewValue;

            behavior.UpdatePosition(position.X, position.Y);
        }

        private void UpdatePosition(double x, double y)
        {
            if (AssociatedObject != null)
            {
                if (_visualParent == null)
                {
                    _visualParent = VisualTreeHelper.GetParent(AssociatedObject) as FrameworkElement;
                }

                Canvas.SetLeft(AssociatedObject, x);
                Canvas.SetTop(AssociatedObject, y);

                CheckObjectVisibilityAtPosition(x, y);
            }
        }

        private void StartDrag(Point positionInElementCoordinates)
        {
            _relativePosition = positionInElementCoordinates;

            // Capture routes later moves and the button release to this element even when the
            // pointer leaves it. The move and release handlers are attached only for the duration
            // of the drag.
            AssociatedObject.CaptureMouse();
            AssociatedObject.PreviewMouseMove += OnMouseMove;
            AssociatedObject.LostMouseCapture += OnLostMouseCapture;
            AssociatedObject.AddHandler(UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);

            IsDragging = true;
        }

        /// <summary>
        /// newPosition is relative to the already-moved element, so subtracting the grab point
        /// gives the displacement since the last move. Example: grab at (10,5), Left 100, Top 50; a
        /// pointer at (14,5) yields (104,50).
        /// </summary>
        private void HandleDrag(Point newPosition)
        {
            double newX = newPosition.X - _relativePosition.X;
            double newY = newPosition.Y - _relativePosition.Y;

            double currentX = Canvas.GetLeft(AssociatedObject);
            double currentY = Canvas.GetTop(AssociatedObject);

            // Unset Canvas.Left/Top read as NaN and are treated as 0.
            currentX = double.IsNaN(currentX) ? 0 : currentX;
            currentY = double.IsNaN(currentY) ? 0 : currentY;

            newX += currentX;
            newY += currentY;

            // Ensure the new position is within the parent's bounds
            if (_visualParent?.ActualWidth > 0 && _visualParent?.ActualHeight > 0)
            {
                // Only the top-left corner is clamped, so the element can still extend past the
                // parent's right and bottom edges.
                newX = Math.Clamp(newX, 0, _visualParent.ActualWidth);
                newY = Math.Clamp(newY, 0, _visualParent.ActualHeight);
            }

            // The Position callback runs only when the value actually changes, so the direct
            // UpdatePosition call also covers an unchanged position.
            Position = new Point(newX, newY);
            UpdatePosition(newX, newY);
        }

        /// <summary>
        /// Capture is not released here, because this runs from LostMouseCapture after capture is
        /// already gone.
        /// </summary>
        private void EndDrag()
        {
            AssociatedObject.PreviewMouseMove -= OnMouseMove;
            AssociatedObject.LostMouseCapture -= OnLostMouseCapture;
            AssociatedObject.RemoveHandler(UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp));

            IsDragging = false;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement container)
            {
                // The pressed element's cursor is used during the drag only when the behavior's
                // element has no cursor of its own. It is cleared after the drag.
                AssociatedObject.Cursor ??= container.Cursor;
            }

            StartDrag(e.GetPosition(AssociatedObject));
            DragBegun?.Invoke(this, e);

            e.Handled = true;
        }

        private void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            EndDrag();
            DragFinished?.Invoke(this, e);

            // The cursor reset is queued on the dispatcher instead of being done inline within the
            // capture-loss handling.
            Dispatcher.BeginInvoke(() => AssociatedObject.Cursor = null);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture raises LostMouseCapture, which performs the actual drag cleanup.
            AssociatedObject.ReleaseMouseCapture();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            HandleDrag(e.GetPosition(AssociatedObject));
            Dragging?.Invoke(this, e);
        }

        /// <summary>
        /// HandleDrag already clamps, so out-of-range coordinates normally arrive only through an
        /// external Position value. Hidden keeps the element's layout space. Coming back in bounds
        /// fades opacity from 0 to 1 over 250 ms.
        /// </summary>
        private void CheckObjectVisibilityAtPosition(double x, double y)
        {
            // Forces a layout pass so the parent's ActualWidth and ActualHeight are current before
            // comparing.
            _visualParent?.UpdateLayout();

            if (_visualParent?.ActualWidth > 0 && _visualParent?.ActualHeight > 0)
            {
                bool isOutOfBounds = x != Math.Clamp(x, 0, _visualParent.ActualWidth) ||
                                     y != Math.Clamp(y, 0, _visualParent.ActualHeight);

                if (isOutOfBounds)
                {
                    AssociatedObject.Visibility = Visibility.Hidden;
                }
                else if (AssociatedObject.Visibility == Visibility.Hidden)
                {
                    AssociatedObject.BeginAnimation(UIElement.OpacityProperty, new System.Windows.Media.Animation.DoubleAnimation
                    {
                        Duration = TimeSpan.FromMilliseconds(250),
                        To = 1,
                        From = 0,
                        DecelerationRatio = 0.25f
                    });
                    AssociatedObject.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
