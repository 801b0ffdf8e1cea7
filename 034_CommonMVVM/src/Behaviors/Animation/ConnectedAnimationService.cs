using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Common.MVVM.Behaviors.Animation
{
    /// <summary>
    /// The connected animations of one window: an element that is left creates one, and the
    /// element shown in its place takes it up as the destination.
    /// </summary>
    public class ConnectedAnimationService
    {
        private static readonly ConditionalWeakTable<Window, ConnectedAnimationService> Services = new();
        private ConnectedAnimation _animation;

        /// <summary>
        /// The service of the window that holds the element; null while it is in no window.
        /// </summary>
        public static ConnectedAnimationService GetForCurrentView(FrameworkElement element)
        {
            Window window = element == null ? null : Window.GetWindow(element);
            return window == null ? null : Services.GetValue(window, _ => new ConnectedAnimationService());
        }

        public ConnectedAnimation CreateAnimation(UIElement source, BitmapSource snapshot)
        {
            _animation = new ConnectedAnimation(source, snapshot);
            return _animation;
        }

        /// <summary>
        /// The animation created last; null when there is none.
        /// </summary>
        public ConnectedAnimation GetAnimation() => _animation;
    }
}
