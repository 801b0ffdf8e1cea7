using Common.MVVM.Helper;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace FenteNo.DAM.Gallery.Behaviors;

/// <summary>
/// Provides a behavior for handling drag-and-drop events on a framework element, allowing the display of drag over states and
/// tracking of dragging state.
/// </summary>
/// <remarks>Attach this behavior to a FrameworkElement to enable custom visual feedback and state management
/// during drag-and-drop operations. The behavior automatically listens for drag events, updates visual states, and
/// exposes a read-only property to indicate when a drag is in progress. This class is intended for scenarios where
/// custom drag-and-drop visual cues are required in WPF applications.</remarks>
public class GalleryDragAndDropBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// IsDragging is set to true on every DragOver that passes CanDrag and back to false on
    /// DragLeave or Drop.
    /// </summary>
    private static readonly DependencyProperty IsDraggingProperty =
    DependencyProperty.Register(nameof(IsDragging), typeof(bool), typeof(GalleryDragAndDropBehavior));

    /// <summary>
    /// Gets or sets whether a drag-and-drop operation is currently in progress.
    /// </summary>
    public bool IsDragging
    {
        get { return (bool)GetValue(IsDraggingProperty); }
        set { SetValue(IsDraggingProperty, value); }
    }

    /// <summary>
    /// Called when the behavior is attached to an object
    /// </summary>
    protected override void OnAttached()
    {
        base.OnAttached();

        // Without AllowDrop the element never receives the drag events subscribed below.
        AssociatedObject.AllowDrop = true;
        AssociatedObject.DragOver += OnDragOver;
        AssociatedObject.DragLeave += OnDragLeave;
        AssociatedObject.DragEnter += OnDragEnter;
        AssociatedObject.Drop += OnDrop;
    }

    /// <summary>
    /// Called before the behavior is detached from an object
    /// </summary>
    protected override void OnDetaching()
    {
        // The drag handlers attached in OnAttached stay subscribed after detaching.
        base.OnDetaching();
    }

    /// <summary>
    /// Called to get the common parent of the element that triggered a drag event and the target of the drag event.
    /// This 2 elements will be used to update the visual state of the view to display feedback of the drag event.
    /// </summary>
    public virtual FrameworkElement? GetElement(object sender)
    {
        var parent = sender as FrameworkElement;
        if (parent is null)
        {
            return null;
        }

        // Returns the first Border below the sender, and that Border must define the "DragOver"
        // and "Normal" visual states. When nothing is found, null reaches GoToElementState.
        return parent.FindChild<Border>();
    }

    /// <summary>
    /// Called to determine if the behavior can handle the drag event.
    /// </summary>
    public virtual bool CanDrag(DragEventArgs e)
    {
        return true;
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
        // A rejected drag marks the event handled with no effects, so the cursor shows that
        // dropping is not allowed.
        if (CanDrag(e))
        {
            VisualStateManager.GoToElementState(GetElement(sender), "DragOver", true);
        }
        else
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        // Drop resets the visual state and clears IsDragging, since no DragLeave follows a drop.
        VisualStateManager.GoToElementState(GetElement(sender), "Normal", true);
        IsDragging = false;
    }

    private void OnDragLeave(object sender, DragEventArgs e)
    {
        VisualStateManager.GoToElementState(GetElement(sender), "Normal", true);
        IsDragging = false;
    }

    private void OnDragOver(object sender, DragEventArgs e)
    {
        // DragOver repeats the check from DragEnter because CanDrag may depend on where the
        // pointer is during the drag.
        if (CanDrag(e))
        {
            VisualStateManager.GoToElementState(GetElement(sender), "DragOver", true);
            IsDragging = true;
        }
        else
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }
    }
}
