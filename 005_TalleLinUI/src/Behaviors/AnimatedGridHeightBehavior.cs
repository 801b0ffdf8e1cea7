/*
 * Animates a Grid's height so that it matches the measured height of a descendant TextBlock named
 * "ErrorTextBlock", and collapses it to zero when that text is empty or whitespace. The text block
 * lookup and the shared animation object are both set up in the Loaded handler, so size changes
 * are tracked only after the grid has loaded. Each SizeChanged of the text block restarts the same
 * DoubleAnimation with a new target height.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Common.MVVM.Helper;

namespace TalleLin.UI.Behaviors
{
    public class AnimatedGridHeightBehavior : Behavior<Grid>
    {
        private TextBlock _textBlock;
        private DoubleAnimation _heightAnimation;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _textBlock = UIHelper.FindChild(AssociatedObject, "ErrorTextBlock") as TextBlock;
            if (_textBlock != null)
            {
                _textBlock.SizeChanged += OnSizeChanged;
            }
            // One animation instance is reused; only its To value changes per size change. From is
            // never set, so each run starts from the grid's current, possibly mid-animation,
            // height.
            _heightAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromSeconds(0.25),
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseInOut }
            };
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_textBlock != null)
            {
                var newHeight = 0d;
                // Text that is empty or whitespace-only leaves the target at 0, collapsing the
                // grid.
                if (!string.IsNullOrEmpty(_textBlock.Text) && !string.IsNullOrWhiteSpace(_textBlock.Text))
                {
                    // Measuring with the current width and unlimited height makes DesiredSize
                    // report the full wrapped-text height at that width.
                    _textBlock.Measure(new Size(_textBlock.ActualWidth, double.PositiveInfinity));
                    newHeight = _textBlock.DesiredSize.Height;
                }

                _heightAnimation.To = newHeight;

                // Starting a new animation on Height replaces any one still running, so quick
                // successive changes glide toward the latest target.
                AssociatedObject.BeginAnimation(FrameworkElement.HeightProperty, _heightAnimation);
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (_textBlock != null)
            {
                _textBlock.SizeChanged -= OnSizeChanged;
            }
            AssociatedObject.Loaded -= OnLoaded;
        }
    }
}
