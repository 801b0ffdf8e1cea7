/*
 * Turns left-button mouse input over the curve's display canvas into commands carrying a
 * normalized point, X from 0 at the left to 1 at the right and Y from 0 at the bottom to 1 at the
 * top. A press raises ContainerMouseDownCommand and starts a drag, moves during the drag raise
 * ContainerMouseMoveCommand, and the release raises KnotMouseUpCommand or
 * KnotMouseDoubleClickCommand. Ellipse_MouseLeftButtonDown shares the drag flag and canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenteNo.Filters.Views.Filters
{
    public partial class CurveKnotsContainer
    {
        /// <summary>
        /// Set by either press handler and cleared on release; moves are forwarded only while it is
        /// set.
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// Last position seen by MouseMove, in the sender's coordinates, used to drop repeated
        /// events at the same point.
        /// </summary>
        private System.Windows.Point _lastMove;
        /// <summary>
        /// Taken from the sender of the first MouseMove; until then it is null, so a press before
        /// any move captures nothing.
        /// </summary>
        private Canvas _displayCanvas;
        /// <summary>
        /// Time of the previous release; it starts at DateTime.MinValue, so the first release never
        /// counts as a double click.
        /// </summary>
        DateTime _lastTimeClick;

        /// <summary>
        /// Clamps the pointer to this control's width and height, then scales to 0..1 and flips Y.
        /// With ActualWidth 200 and ActualHeight 100, a pointer at (50, 25) gives (0.25, 0.75) and
        /// one at (-10, 130) gives (0, 0).
        /// </summary>
        private Point GetMousePosition()
        {
            var pos = Mouse.GetPosition(DisplayContainer);
            pos.X = pos.X < 0 ? 0 : pos.X;
            pos.X = pos.X > ActualWidth ? ActualWidth : pos.X;
            pos.Y = pos.Y < 0 ? 0 : pos.Y;
            pos.Y = pos.Y > ActualHeight ? ActualHeight : pos.Y;

            pos.X /= ActualWidth;
            pos.Y = 1 - pos.Y / ActualHeight;
            return pos;
        }

        private void DisplayCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            _displayCanvas?.CaptureMouse();
            var pos = GetMousePosition();
            _isDragging = true;
            ContainerMouseDownCommand?.Execute(pos);
        }

        private void DisplayCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            _displayCanvas ??= (Canvas)sender;
            var currPoint = e.GetPosition((IInputElement)sender);
            if (_lastMove != currPoint)
            {
                _lastMove = currPoint;
            }
            else
            {
                return;
            }

            if (!_isDragging)
            {
                return;
            }

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point pos = GetMousePosition();
            ContainerMouseMoveCommand?.Execute(pos);
        }

        private void DisplayCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _displayCanvas?.ReleaseMouseCapture();
            _isDragging = false;

            var pos = GetMousePosition();

            DateTime curtime = DateTime.Now;
            // Compares with the previous release, whether it followed a knot or a canvas press:
            // releases at 0, 300 and 600 ms give mouse-up, then double-click, then double-click
            // again, since each gap is 300 ms.
            if ((curtime - this._lastTimeClick).TotalMilliseconds < 500)
            {
                KnotMouseDoubleClickCommand?.Execute(pos);
            }
            else
            {
                KnotMouseUpCommand?.Execute(pos);
            }

            this._lastTimeClick = curtime;
        }
    }

    public partial class CurveKnotsContainer
    {
        public static readonly DependencyProperty ContainerMouseMoveCommandProperty =
              DependencyProperty.Register("ContainerMouseMoveCommand"
                , typeof(ICommand)
                , typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public ICommand ContainerMouseMoveCommand
        {
            get { return (ICommand)GetValue(ContainerMouseMoveCommandProperty); }
            set { SetValue(ContainerMouseMoveCommandProperty, value); }
        }

        public static readonly DependencyProperty ContainerMouseDownCommandProperty =
             DependencyProperty.Register("ContainerMouseDownCommand"
               , typeof(ICommand)
               , typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public ICommand ContainerMouseDownCommand
        {
            get { return (ICommand)GetValue(ContainerMouseDownCommandProperty); }
            set { SetValue(ContainerMouseDownCommandProperty, value); }
        }

        public static readonly DependencyProperty KnotMouseDownCommandProperty =
             DependencyProperty.Register("KnotMouseDownCommand"
               , typeof(ICommand)
               , typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public ICommand KnotMouseDownCommand
        {
            get { return (ICommand)GetValue(KnotMouseDownCommandProperty); }
            set { SetValue(KnotMouseDownCommandProperty, value); }
        }

        public static readonly DependencyProperty KnotMouseUpCommandProperty =
             DependencyProperty.Register("KnotMouseUpCommand"
               , typeof(ICommand)
               , typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public ICommand KnotMouseUpCommand
        {
            get { return (ICommand)GetValue(KnotMouseUpCommandProperty); }
            set { SetValue(KnotMouseUpCommandProperty, value); }
        }

        public static readonly DependencyProperty KnotMouseDoubleClickCommandProperty =
             DependencyProperty.Register("KnotMouseDoubleClickCommand"
               , typeof(ICommand)
               , typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public ICommand KnotMouseDoubleClickCommand
        {
            get { return (ICommand)GetValue(KnotMouseDoubleClickCommandProperty); }
            set { SetValue(KnotMouseDoubleClickCommandProperty, value); }
        }   
    }
}
