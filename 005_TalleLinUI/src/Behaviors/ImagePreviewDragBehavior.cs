/*
 * Starts a drag-and-drop of an item view from a navigation list and keeps the list's scroll
 * position steady while it runs. Setting AllowDrag to true creates a new behavior instance, stores
 * it in an attached property on the element and hooks MouseDown. A left press looks up that stored
 * instance and calls Drag. Drag finds the item container whose DataContext is an
 * ExtensionItemViewModel, requires an ItemsPresenter above it bound to a BaseNavigationViewModel,
 * and hands the data to DragDropHelper. When a parent ScrollViewer exists, it records the item's
 * offset and subscribes to one scroll change and to drag completion; both handlers shift the
 * vertical offset so an item stays where it was on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common.MVVM.Helper;
using Common.Native.Helpers;
using Common.Native.Helpers.Types;
using Common.UI.DragDrop;
using Microsoft.Xaml.Behaviors;
using FenteNo.UI.Models;
using TalleLin.UI.ViewModels.RightPanel.Library;
using TalleLin.UI.ViewModels.RightPanel.Templates;

namespace TalleLin.UI.Behaviors;

public class ImagePreviewDragBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// Item container of the current drag, overwritten on each drag and read by both scroll
    /// handlers.
    /// </summary>
    private FrameworkElement _draggedElement;
    /// <summary>
    /// Searched for only while still null, so the first ScrollViewer found is reused for later
    /// drags.
    /// </summary>
    private ScrollViewer _parentScrollViewer;
    /// <summary>
    /// Top-left corner of the dragged item in ScrollViewer coordinates at drag start; the first
    /// scroll change compares against it.
    /// </summary>
    private Point _elementPositionOnScrollViewer;

    /// <summary>
    /// Holds the per-element instance, because the static mouse handler has no other way to reach
    /// instance state.
    /// </summary>
    public static readonly DependencyProperty ImageDragBehaviorProperty =
        DependencyProperty.RegisterAttached(
            nameof(ImagePreviewDragBehavior),
            typeof(ImagePreviewDragBehavior),
            typeof(ImagePreviewDragBehavior),
            new PropertyMetadata(null)
        );

    public static ImagePreviewDragBehavior GetImagePreviewDragBehavior(DependencyObject obj)
    {
        return (ImagePreviewDragBehavior)obj.GetValue(ImageDragBehaviorProperty);
    }

    public static void SetImagePreviewDragBehavior(DependencyObject obj, ImagePreviewDragBehavior value)
    {
        obj.SetValue(ImageDragBehaviorProperty, value);
    }

    #region AllowDrag DependencyProperty

    public static readonly DependencyProperty AllowDragProperty =
        DependencyProperty.RegisterAttached(
            "AllowDrag",
            typeof(bool),
            typeof(ImagePreviewDragBehavior),
            new PropertyMetadata(false, AllowDragPropertyChanged)
        );

    public static bool GetAllowDrag(DependencyObject obj)
    {
        return (bool)obj.GetValue(AllowDragProperty);
    }

    public static void SetAllowDrag(DependencyObject obj, bool value)
    {
        obj.SetValue(AllowDragProperty, value);
    }

    /// <summary>
    /// Only a change to true acts, attaching a new instance and the mouse handler; a later change
    /// to false leaves both in place.
    /// </summary>
    private static void AllowDragPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (!(bool)e.NewValue)
        {
            return;
        }

        if (d is not FrameworkElement element)
        {
            return;
        }
        var behavior = new ImagePreviewDragBehavior();
        SetImagePreviewDragBehavior(element, behavior);

        element.MouseDown += OnMouseDown;
    }

    #endregion

    /// <summary>
    /// Ignores presses without the left button and elements that have no stored instance, then
    /// delegates to that instance.
    /// </summary>
    private static void OnMouseDown(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed)
        {
            return;
        }

        if (sender is not UIElement senderElement)
        {
            return;
        }

        var behavior = GetImagePreviewDragBehavior(senderElement);
        if (behavior == null)
        {
            return;
        }

        behavior.Drag(senderElement, e);
    }

    private void Drag(object sender, MouseEventArgs e)
    {
        FrameworkElement draggedFrameworkElement;
        // The press usually lands on a child of the item, so the search climbs from the original
        // source to the first ContentControl, or else ContentPresenter, whose DataContext is an
        // ExtensionItemViewModel.
        draggedFrameworkElement = FindParent<ContentControl, ExtensionItemViewModel>(e.OriginalSource as FrameworkElement);
        draggedFrameworkElement ??= FindParent<ContentPresenter, ExtensionItemViewModel>(e.OriginalSource as FrameworkElement);

        if (draggedFrameworkElement is null)
        {
            return;
        }

        // A drag starts only inside a list whose ItemsPresenter is bound to a
        // BaseNavigationViewModel; anything else returns here.
        var itemsPresenter = FindParent<ItemsPresenter, BaseNavigationViewModel>(draggedFrameworkElement);
        if (itemsPresenter == null)
        {
            return;
        }

        // The data format is the type of the container's Content, a ContentPresenter's being tried
        // first, and the payload is the container's DataContext.
        var data = new DataObject((draggedFrameworkElement as ContentPresenter)?.Content?.GetType() ?? (draggedFrameworkElement as ContentControl)?.Content?.GetType(),
                                  draggedFrameworkElement.DataContext);
        _parentScrollViewer ??= UIHelper.FindParent<ScrollViewer>(draggedFrameworkElement);

        // Without a ScrollViewer the drag still runs but nothing is corrected; the subscriptions
        // come before BeginDragDrop so changes during the drag are caught.
        if (_parentScrollViewer != null)
        {
            _draggedElement = draggedFrameworkElement;
            _elementPositionOnScrollViewer = GetPositionOnScrollViewer(draggedFrameworkElement);

            _parentScrollViewer.ScrollChanged += OnScrollChangedStage1;
            DragDropHelper.DragCompleted += OnDragCompleted;
        }

        DragDropHelper.BeginDragDrop(draggedFrameworkElement, data);
    }

    /// <summary>
    /// Returns (0,0) when the item is null or not inside the ScrollViewer, so such an element
    /// compares as sitting at the origin.
    /// </summary>
    private Point GetPositionOnScrollViewer(FrameworkElement item) => 
        _parentScrollViewer is not null && item is not null && _parentScrollViewer.IsAncestorOf(item) ? item.TransformToVisual(_parentScrollViewer).Transform(new Point(0, 0)) : default;

    /// <summary>
    /// Unsubscribes first, so only the first scroll change after drag start is handled. If the
    /// content height changed and the item drifted, the offset is moved back by the drift: with the
    /// item first at Y=200 and now at Y=150 and offset 400, the offset becomes 400 - (200 - 150) =
    /// 350, which puts the item back at 200.
    /// </summary>
    private void OnScrollChangedStage1(object sender, ScrollChangedEventArgs e)
    {
        _parentScrollViewer.ScrollChanged -= OnScrollChangedStage1;

        if (e.ExtentHeightChange != 0.0)
        {
            var draggedPos = GetPositionOnScrollViewer(_draggedElement);
            if (draggedPos != _elementPositionOnScrollViewer)
            {
                _parentScrollViewer.ScrollToVerticalOffset(_parentScrollViewer.VerticalOffset - (_elementPositionOnScrollViewer.Y - draggedPos.Y));
            }
        }
    }

    private void OnDragCompleted(object sender, EventArgs e)
    {
        // Removing both handlers here means a drag that ended before any scroll change leaves no
        // subscription behind.
        DragDropHelper.DragCompleted -= OnDragCompleted;
        _parentScrollViewer.ScrollChanged -= OnScrollChangedStage1;
        // The pointer position after the drop is read in screen pixels and mapped into
        // ScrollViewer coordinates to find what lies under it.
        POINT cursorPos = new();
        _ = Win32Helper.GetCursorPos(out cursorPos);
        var point = _parentScrollViewer.PointFromScreen(new Point(cursorPos.x, cursorPos.y));

        var hitTestResult = _parentScrollViewer.InputHitTest(point);
        var dropElement = hitTestResult as FrameworkElement;
        if (dropElement != null)
        {
            // A hit on the ScrollViewer itself, such as empty space, falls back to the dragged
            // item as the anchor, if that item is still inside.
            if (dropElement == _parentScrollViewer && _draggedElement.IsDescendantOf(_parentScrollViewer))
            {
                dropElement = _draggedElement;
            }

            // Records the anchor's position now; the first scroll change then moves the offset so
            // the anchor returns there. With the anchor moving from Y=100 to Y=160 and offset 300,
            // the new offset is 300 + (160 - 100) = 360.
            var currentPos = GetPositionOnScrollViewer(dropElement);
            _parentScrollViewer.ScrollChanged += RestoreListBoxScrollPosition;
            // If no scroll change arrives before the dispatcher reaches Loaded priority, this
            // removes the handler so a later unrelated scroll isn't corrected.
            _ = Dispatcher.InvokeAsync(() => _parentScrollViewer.ScrollChanged -= RestoreListBoxScrollPosition, DispatcherPriority.Loaded);

            void RestoreListBoxScrollPosition(object sender, ScrollChangedEventArgs e)
            {
                _parentScrollViewer.ScrollChanged -= RestoreListBoxScrollPosition;
                var newPos = GetPositionOnScrollViewer(dropElement);
                if (currentPos != newPos)
                {
                    _parentScrollViewer.ScrollToVerticalOffset(_parentScrollViewer.VerticalOffset + (newPos.Y - currentPos.Y));
                }
            }
        }
    }

    /// <summary>
    /// Climbs until it meets a T whose DataContext is TDataContext and returns null when the chain
    /// ends; each step casts to FrameworkElement, so a parent of any other kind ends the climb.
    /// </summary>
    private static T FindParent<T, TDataContext>(DependencyObject current)
        where T : FrameworkElement
    {
        do
        {
            var frameworkElement = current as FrameworkElement;
            if (frameworkElement is T && frameworkElement is not null && frameworkElement.DataContext is TDataContext)
            {
                return (T)current;
            }
            current = GetParentObject(frameworkElement) as FrameworkElement;
        }
        while (current != null);
        return null;
    }

    /// <summary>
    /// Prefers the logical parent and falls back to the visual parent, so elements inside templates
    /// are still reached. Content elements use ContentOperations first, then their
    /// FrameworkContentElement parent, and never the visual tree.
    /// </summary>
    private static DependencyObject GetParentObject(DependencyObject child)
    {
        if (child == null)
        {
            return null;
        }
        if (child is ContentElement contentElement)
        {
            var parent = ContentOperations.GetParent(contentElement);
            if (parent != null)
                return parent;
            return contentElement is FrameworkContentElement fce ? fce.Parent : null;
        }
        if (child is FrameworkElement frameworkElement)
        {
            var parent = frameworkElement.Parent;
            if (parent != null)
                return parent;
        }
        return VisualTreeHelper.GetParent(child);
    }
}
