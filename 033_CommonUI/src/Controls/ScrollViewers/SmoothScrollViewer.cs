using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.UI.Controls.ScrollViewers
{
    /// <summary>
    /// A scroll viewer that can keep scrolling by itself (while something is dragged near its
    /// edge) until it is stopped or reaches the end.
    /// </summary>
    public class SmoothScrollViewer : ScrollViewer
    {
        private const double StepPixels = 8;
        private readonly DispatcherTimer _timer;
        private int _direction;

        public SmoothScrollViewer()
        {
            _timer = new DispatcherTimer(DispatcherPriority.Render) { Interval = TimeSpan.FromMilliseconds(15) };
            _timer.Tick += OnTick;
        }

        public bool IsInfiniteScrollRunning => _timer.IsEnabled;

        /// <summary>
        /// Scrolls up (a negative direction) or down (a positive one) until stopped.
        /// </summary>
        public void RunInfiniteScroll(int direction)
        {
            _direction = Math.Sign(direction);
            if (_direction == 0)
            {
                StopInfiniteScroll();
                return;
            }
            _timer.Start();
        }

        public void StopInfiniteScroll()
        {
            _timer.Stop();
            _direction = 0;
        }

        private void OnTick(object sender, EventArgs e)
        {
            double offset = VerticalOffset + _direction * StepPixels;
            if (offset <= 0 || offset >= ScrollableHeight)
            {
                ScrollToVerticalOffset(Math.Clamp(offset, 0, ScrollableHeight));
                StopInfiniteScroll();
                return;
            }
            ScrollToVerticalOffset(offset);
        }
    }
}
