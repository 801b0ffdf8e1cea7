using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Logics;
using Common.MVVM.Helper;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FenteNo.DAM.Gallery.Behaviors;

/// <summary>
/// Provides a behavior that dynamically scales and resizes a framework element based on changes in the Develop panel visibility
/// and mouse wheel scrolling.
/// </summary>
/// <remarks>Attach ScaledGalleryBehavior to a FrameworkElement to enable adaptive scaling in response to
/// changes in the Develop panel visibility. This behavior is typically used to keep the gallery content
/// responsive to layout changes, such as when the Develop panel is shown or hidden. The behavior also adjusts the
/// rendering transform origin when the user scrolls, providing smooth vertical scaling along the left edge. It relies
/// on event aggregators and requires that the associated object has a ScaleTransform as its render transform and is
/// contained within a parent FrameworkElement.</remarks>
internal class ScaledGalleryBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// Width of the right panel in device-independent units, added back through scaling while the
    /// Develop panel is hidden.
    /// </summary>
    private const double LibraryRightPanelWidth = 281;
    private const double DefaultDuration = 300;
    private const double DefaultMouseWheelRatio = 0.001;

    private ScaleTransform? _scaleTransform;
    private DoubleAnimation? _doubleAnimation;
    private bool _isPanelVisible;
    private FrameworkElement? _parent;
    private bool _isAnimating;
    private ScrollViewer? _scrollViewer;

    /// <summary>
    /// Called when the behavior is attached to an object
    /// </summary>
    protected override void OnAttached()
    {
        Init();

        base.OnAttached();
    }

    /// <summary>
    /// Init before any interaction
    /// </summary>
    private void Init()
    {
        _scaleTransform = AssociatedObject.RenderTransform as ScaleTransform;

        _doubleAnimation = new DoubleAnimation()
        {
            Duration = TimeSpan.FromMilliseconds(DefaultDuration),
            EasingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseInOut },
        };

        // When the animation finishes, the final scale is reapplied as a local value. updateWidth
        // is false here to avoid resizing mid-transition.
        _doubleAnimation.Completed += (object? s, EventArgs e) => OnAnimationCompleted();

        // Subscribe for PubSub DevelopPanelVisibilityChanged
        EventContainer.EventInstance.EventAggregator.GetEvent<DevelopPanelVisibilityChanged>().Subscribe(OnDevelopPanelVisibilityChanged);

        // The parent must be a FrameworkElement, because a null parent throws on the next line.
        _parent = AssociatedObject.Parent as FrameworkElement;
        _parent.SizeChanged += (object s, SizeChangedEventArgs e) => OnParentSizeChanged();
        AssociatedObject.Loaded += (object s, RoutedEventArgs e) => OnAssociatedObjectLoaded();

        AssociatedObject.PreviewMouseWheel += (object s, MouseWheelEventArgs e) => OnAssociatedObjectPreviewMouseWheel(e.Delta);
    }

    /// <summary>
    /// Called when the animation is completed
    /// </summary>
    private void OnAnimationCompleted()
    {
        _isAnimating = false;
        OnParentSizeChanged(false);
    }

    /// <summary>
    /// Called when the associated object is loaded
    /// </summary>
    private void OnAssociatedObjectLoaded()
    {
        // The ScrollViewer must already exist at Loaded, because a missing one throws here.
        _scrollViewer = AssociatedObject.FindChild<ScrollViewer>();
        _scrollViewer.ScrollChanged += (object s, ScrollChangedEventArgs e) => CalcScaleCenter();
        _scrollViewer.SizeChanged += (object s, SizeChangedEventArgs e) => CalcScaleCenter();
    }

    /// <summary>
    /// Called when the mouse wheel is scrolled
    /// </summary>
    /// <param name="delta">The amount of scroll</param>
    private void OnAssociatedObjectPreviewMouseWheel(int delta)
    {
        // To calculate the center of the scale transform we can't use VerticalOffset because we want the user to move the scale before the scroll bar appears
        // In this case we use the mouse wheel delta to calculate the center of the scale transform to keep the scale transform synchronized with the mouse wheel

        if (_scrollViewer.ScrollableHeight == 0 && _scrollViewer.ExtentHeight * _scaleTransform.ScaleX > _scrollViewer.ViewportHeight)
        {
            AssociatedObject.RenderTransformOrigin = new Point(0, AssociatedObject.RenderTransformOrigin.Y - delta * DefaultMouseWheelRatio);
            if (AssociatedObject.RenderTransformOrigin.Y < 0)
            {
                AssociatedObject.RenderTransformOrigin = new Point(0, 0);
            }
            if (AssociatedObject.RenderTransformOrigin.Y > 1)
            {
                AssociatedObject.RenderTransformOrigin = new Point(0, 1);
            }
        }
        else if (_scaleTransform.ScaleX != 1)
        {
            CalcScaleCenter();
        }
    }

    /// <summary>
    /// Calculate the Scale Transform Center based on the scroll viewer offset 
    /// </summary>
    private void CalcScaleCenter()
    {
        if (_scrollViewer!.ScrollableHeight > 0)
        {
            // The origin follows the scroll position: an offset of 150 out of 300 scrollable gives
            // Y = 0.5.
            AssociatedObject.RenderTransformOrigin = new Point(0, 1 / _scrollViewer.ScrollableHeight * _scrollViewer.VerticalOffset);
        }
        else
        {
            AssociatedObject.RenderTransformOrigin = new Point(0, 0);
        }
    }

    /// <summary>
    /// Called when the Develop Panel visibility is changed
    /// </summary>
    /// <param name="isDevelopPanelVisible">Whether the Develop Panel is visible</param>
    private void OnDevelopPanelVisibilityChanged(bool isDevelopPanelVisible)
    {
        // _isAnimating stops size-change handling from overriding the running animation. It is
        // cleared in OnAnimationCompleted.
        _isAnimating = true;
        _isPanelVisible = isDevelopPanelVisible;

        // The event may arrive on a non-UI thread, so the animation must run on the dispatcher.
        Dispatcher.Invoke(AnimateScale);
    }

    /// <summary>
    /// Animate the Gallery panel size
    /// </summary>
    private void AnimateScale()
    {
        // A gallery no wider than the panel (or not laid out yet, width 0) stays at scale 1, as
        // in OnParentSizeChanged.
        if (ShouldPreserveOriginalScale() || AssociatedObject.ActualWidth <= LibraryRightPanelWidth)
        {
            _doubleAnimation.To = 1;
        }
        else
        {
            // Stretches the content across the freed panel width: an 800-wide element gives (800 +
            // 281) / 800 ≈ 1.351.
            _doubleAnimation.To = ((AssociatedObject.ActualWidth + LibraryRightPanelWidth) / AssociatedObject.ActualWidth);
        }

        _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, _doubleAnimation);
    }

    /// <summary>
    /// Called when the Parent is resized
    /// </summary>
    private void OnParentSizeChanged(bool updateWidth = true)
    {
        if (!_isAnimating)
        {
            // Clearing the animation lets the local ScaleX assignment below take effect, because
            // an active animation value would otherwise override it.
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
            if (ShouldPreserveOriginalScale())
            {
                if (updateWidth)
                {
                    AssociatedObject.Width = _parent.ActualWidth;
                }
                _scaleTransform.ScaleX = 1;
            }
            else
            {
                // The element is narrowed by the panel width and then scaled back out to fill the
                // parent, so items are laid out as if the panel were open. A parent no wider than
                // 281 keeps the full parent width at scale 1.
                if (_parent.ActualWidth <= LibraryRightPanelWidth)
                {
                    AssociatedObject.Width = _parent.ActualWidth;
                    _scaleTransform.ScaleX = 1;
                    return;
                }
                AssociatedObject.Width = _parent.ActualWidth - LibraryRightPanelWidth;
                _scaleTransform.ScaleX = (AssociatedObject.Width + LibraryRightPanelWidth) / AssociatedObject.Width;
            }
        }
    }

    /// <summary>
    /// A visible Develop panel keeps the gallery at scale 1 and full parent width.
    /// </summary>
    private bool ShouldPreserveOriginalScale() => _isPanelVisible is true;
}
