using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.UI.Controls.ScrollViewers
{
    /// <summary>
    /// A scroll viewer that can glide to a vertical offset: each frame it covers a share of the
    /// distance left, until it arrives. IsRunning tells whether such a glide is under way.
    /// </summary>
    public class InertedScrollViewer : ScrollViewer
    {
        private const double StepShare = 0.35;
        private readonly DispatcherTimer _timer;
        private double _targetOffset;

        public InertedScrollViewer()
        {
            _timer = new DispatcherTimer(DispatcherPriority.Render) { Interval = TimeSpan.FromMilliseconds(15) };
            _timer.Tick += OnTick;
        }

        public bool IsRunning => _timer.IsEnabled;

        /// <summary>
        /// Scrolls to the offset, at once or gliding there.
        /// </summary>
        public void FastScrollToVerticalOffset(double offset, bool isAnimated)
        {
            _targetOffset = Math.Max(0, Math.Min(offset, ScrollableHeight));
            if (!isAnimated)
            {
                _timer.Stop();
                ScrollToVerticalOffset(_targetOffset);
                return;
            }

            _timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            double distance = _targetOffset - VerticalOffset;
            if (Math.Abs(distance) < 1)
            {
                _timer.Stop();
                ScrollToVerticalOffset(_targetOffset);
                return;
            }

            ScrollToVerticalOffset(VerticalOffset + distance * StepShare);
        }
    }
}
