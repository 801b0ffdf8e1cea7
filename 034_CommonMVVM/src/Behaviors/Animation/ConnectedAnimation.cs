using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Common.MVVM.Behaviors.Animation
{
    /// <summary>
    /// Carries an element's place on screen over to another element: once started from the
    /// source, the destination is first drawn over the source's bounds and then moves and scales
    /// into its own.
    /// </summary>
    public class ConnectedAnimation
    {
        private static readonly Duration AnimationDuration = new(TimeSpan.FromMilliseconds(250));
        private readonly UIElement _source;
        private Rect? _sourceBounds;

        public ConnectedAnimation(UIElement source, BitmapSource snapshot)
        {
            _source = source;
            Snapshot = snapshot;
        }

        public BitmapSource Snapshot { get; }

        /// <summary>
        /// Takes the source's bounds in its window; false when the source is not shown.
        /// </summary>
        public bool TryStart(FrameworkElement source)
        {
            _sourceBounds = GetBoundsInWindow(source ?? _source as FrameworkElement);
            return _sourceBounds.HasValue;
        }

        /// <summary>
        /// Runs the animation into the destination; nothing when it was never started.
        /// </summary>
        public void SetDestination(FrameworkElement destination, BitmapSource snapshot)
        {
            Rect? destinationBounds = GetBoundsInWindow(destination);
            if (!_sourceBounds.HasValue || !destinationBounds.HasValue || destinationBounds.Value.Width <= 0 || destinationBounds.Value.Height <= 0)
            {
                return;
            }

            Rect from = _sourceBounds.Value;
            Rect to = destinationBounds.Value;
            var scale = new ScaleTransform(from.Width / to.Width, from.Height / to.Height);
            var translate = new TranslateTransform(from.X - to.X, from.Y - to.Y);
            destination.RenderTransformOrigin = new Point(0, 0);
            destination.RenderTransform = new TransformGroup { Children = { scale, translate } };

            scale.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(1, AnimationDuration));
            scale.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(1, AnimationDuration));
            translate.BeginAnimation(TranslateTransform.XProperty, new DoubleAnimation(0, AnimationDuration));
            translate.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(0, AnimationDuration));
            _sourceBounds = null;
        }

        private static Rect? GetBoundsInWindow(FrameworkElement element)
        {
            Window window = element == null ? null : Window.GetWindow(element);
            if (window == null || !element.IsVisible)
            {
                return null;
            }

            return element.TransformToAncestor(window).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
        }
    }
}
