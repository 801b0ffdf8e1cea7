using Common.MVVM.Behaviors.Animation;
using Microsoft.Xaml.Behaviors;
using FenteNo.DAM.Gallery.ViewModels;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FenteNo.DAM.Gallery.Behaviors;

/// <summary>
/// Represents a behavior that enables navigation between the gallery and image views with support for connected
/// animations when navigating.
/// </summary>
/// <remarks>Attach this behavior to a FrameworkElement to coordinate transitions between gallery and image
/// views, with optional animated connections between the two. Animation behavior can be controlled via the
/// IsAnimationAllowed property. The behavior expects the associated object to provide navigation actions through its
/// DataContext as IGalleryImageViewModel.</remarks>
public class NavigateGalleryBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// Identifies the NavigateToGalleryAction dependency property, which specifies the action to perform when
    /// navigating to the gallery view.
    /// </summary>
    public static readonly DependencyProperty NavigateToGalleryActionProperty =
        DependencyProperty.Register(nameof(NavigateToGalleryAction), typeof(Action), typeof(NavigateGalleryBehavior));

    /// <summary>
    /// Identifies the NavigateToImageAction dependency property, which specifies the action to perform when
    /// navigating to the single image view.
    /// </summary>
    public static readonly DependencyProperty NavigateToImageActionProperty =
        DependencyProperty.Register(nameof(NavigateToImageAction), typeof(Action), typeof(NavigateGalleryBehavior));

    /// <summary>
    /// Identifies the IsAnimationAllowed dependency property, which determines whether animations are permitted during
    /// navigation.
    /// </summary>
    public static readonly DependencyProperty IsAnimationAllowedProperty =
        DependencyProperty.Register(nameof(IsAnimationAllowed), typeof(bool), typeof(NavigateGalleryBehavior), new PropertyMetadata(true));

    /// <summary>
    /// Gets or sets the action to perform when navigating to a gallery.
    /// </summary>
    public Action NavigateToGalleryAction
    {
        get { return (Action)GetValue(NavigateToGalleryActionProperty); }
        set { SetValue(NavigateToGalleryActionProperty, value); }
    }

    /// <summary>
    /// Gets or sets the action to navigate to the single image view.
    /// </summary>
    public Action NavigateToImageAction
    {
        get { return (Action)GetValue(NavigateToImageActionProperty); }
        set { SetValue(NavigateToImageActionProperty, value); }
    }

    /// <summary>
    /// Gets or sets whether the animation should be triggered.
    /// </summary>
    public bool IsAnimationAllowed
    {
        get { return (bool)GetValue(IsAnimationAllowedProperty); }
        set { SetValue(IsAnimationAllowedProperty, value); }
    }

    /// <summary>
    /// Called when the behavior is attached to an object
    /// </summary>
    protected override void OnAttached()
    {
        AssociatedObject.DataContextChanged += OnDataContextChanged;

        // SetCurrentValue publishes the callbacks without replacing the OneWayToSource bindings
        // set in OnDataContextChanged. Those bindings push the actions into the view model.
        SetCurrentValue(NavigateToImageActionProperty, (Action)NavigateToImage);
        SetCurrentValue(NavigateToGalleryActionProperty, (Action)NavigateToGallery);

        base.OnAttached();
    }

    protected override void OnDetaching()
    {
        AssociatedObject.DataContextChanged -= OnDataContextChanged;

        base.OnDetaching();
    }

    /// <summary>
    /// Called when the data context of the associated object is changed.
    /// Setup the behavior to trigger the connected animation only on current parent gallery image view model instance.
    /// </summary>
    private void OnDataContextChanged(object? sender, DependencyPropertyChangedEventArgs e)
    {
        // Detaching and re-attaching rebinds the actions to the new view model while keeping a
        // single DataContextChanged subscription. OnAttached resubscribes that handler.
        if (AssociatedObject?.DataContext is IGalleryImageViewModel galleryImageViewModel)
        {
            OnDetaching();

            var binding = new Binding(nameof(NavigateToGallery))
            {
                Source = galleryImageViewModel,
                Mode = BindingMode.OneWayToSource
            };
            BindingOperations.SetBinding(this, NavigateToGalleryActionProperty, binding);

            binding = new Binding(nameof(NavigateToImage))
            {
                Source = galleryImageViewModel,
                Mode = BindingMode.OneWayToSource
            };
            BindingOperations.SetBinding(this, NavigateToImageActionProperty, binding);

            OnAttached();
        }
    }

    private void NavigateToGallery()
    {
        // The return animation is deferred until the element is loaded again, because its size and
        // snapshot are only valid after layout.
        AssociatedObject.Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        AssociatedObject.Loaded -= OnLoaded;
        BeginConnectedAnimation(AssociatedObject);
    }

    private void NavigateToImage()
    {
        // The snapshot is captured before navigation, while the gallery item is still shown.
        CreateConnectedAnimation(AssociatedObject);
    }

    /// <summary>
    /// Called before navigating to the single image view to start the animation.
    /// </summary>
    private void CreateConnectedAnimation(FrameworkElement source)
    {
        // Child 0 must be a UIElement, and the element must have at least one visual child,
        // because GetChild throws otherwise.
        var image = VisualTreeHelper.GetChild(source, 0) as UIElement;
        var connectedAnimationService = ConnectedAnimationService.GetForCurrentView(source);
        if (image is not null && connectedAnimationService is not null)
        {
            var bitmapSource = GetBitmapSource(source);
            // IsAnimationAllowed only gates the start of the animation. The destination is still
            // set when returning to the gallery.
            if (bitmapSource is not null && IsAnimationAllowed)
            {
                // Call animation
                var connectedAnimation =
                    connectedAnimationService.CreateAnimation(image, bitmapSource);
                connectedAnimation?.TryStart(source);
            }
        }
    }

    /// <summary>
    /// Called after navigating to the single image view to sets the destination and begin the animation.
    /// </summary>
    private void BeginConnectedAnimation(FrameworkElement destination)
    {
        var image = VisualTreeHelper.GetChild(destination, 0) as UIElement;
        var connectedAnimationService = ConnectedAnimationService.GetForCurrentView(destination);
        if (image is not null && connectedAnimationService is not null)
        {
            var bitmapSource = GetBitmapSource(destination);
            if (bitmapSource is not null)
            {
                connectedAnimationService
                    ?.GetAnimation()
                    ?.SetDestination(destination, bitmapSource);
            }
        }
    }

    private BitmapSource? GetBitmapSource(FrameworkElement? destination)
    {
        RenderTargetBitmap? bitmapSource = null;

        // A zero size would make RenderTargetBitmap throw, so unlaid-out elements yield null.
        // Fractional sizes are truncated, for example 120.7 x 80.4 becomes 120 x 80.
        if (destination is not null && destination.ActualWidth > 0 && destination.ActualHeight > 0)
        {
            bitmapSource = new RenderTargetBitmap((int)destination.ActualWidth,
                (int)destination.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmapSource.Render(destination);
        }

        return bitmapSource;
    }
}
