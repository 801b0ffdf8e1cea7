/*
 * Stacks its children in a vertical list and lets the user drag one child to a new place in that
 * list. Each child's Order attached value decides its slot; TableLayoutStrategy turns the measured
 * sizes into slot rectangles, which become DesiredPosition. A change to DesiredPosition animates
 * Position, and Position is what ArrangeOverride actually uses. A press starts a drag, moves on
 * the main window move the dragged child and renumber the others, and release or leaving the panel
 * ends it. A move that ends in a different slot raises OrderChanged with the item's data and both
 * indexes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TalleLin.UI.Events.ArrangePanel;
using Common.MVVM.Helper;
using Common.UI.Colors;
using TalleLin.UI.Models;
using ItemMovedEventArgs = TalleLin.UI.Events.ArrangePanel.ItemMovedEventArgs;
using System.Windows.Controls;

namespace TalleLin.UI.Views.LeftPanel.Layers;

public class ArrangePanel : Panel
{
    private double _lineY;

    private bool _showLine;

    private readonly Brush _lineColorBrush = ColorsConverter.FromHex("#A3DBFE");

    /// <summary>
    /// The child being dragged, or null when no drag is running; the mouse handlers do nothing
    /// while it is null.
    /// </summary>
    private UIElement _draggingObject;

    /// <summary>
    /// Offset from the press point to the child's top-left corner, so the child keeps the spot
    /// where it was grabbed.
    /// </summary>
    private Vector _delta;

    private Point _startPosition;

    private int _startIndex;

    /// <summary>
    /// Stays false for a press and release with no move, so a plain click never changes the order.
    /// </summary>
    private bool _objectMoved;

    private double _draggingObjectHeight;

    private double _draggingObjectMargin = 10.0;

    private const int ScrollTolerance = 10;

    private const float DragScrollStep = 0.1f;

    /// <summary>
    /// Sizes in Order sequence, remeasured only when the child count changes.
    /// </summary>
    private Size[] _measures;

    private readonly TableLayoutStrategy _strategy = new TableLayoutStrategy();

    /// <summary>
    /// Default -1 marks a child that has no slot yet; InitializeEmptyOrder puts such children at
    /// the end.
    /// </summary>
    public static readonly DependencyProperty OrderProperty = DependencyProperty.RegisterAttached("Order", typeof(int), typeof(ArrangePanel), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// NaN means not yet placed; AffectsArrange makes every animated step of this value rearrange
    /// the panel.
    /// </summary>
    public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(Rect), typeof(ArrangePanel), new FrameworkPropertyMetadata(new Rect(double.NaN, double.NaN, double.NaN, double.NaN), FrameworkPropertyMetadataOptions.AffectsArrange));

    /// <summary>
    /// Setting a new slot rectangle here starts the animation of Position toward it.
    /// </summary>
    public static readonly DependencyProperty DesiredPositionProperty = DependencyProperty.RegisterAttached("DesiredPosition", typeof(Rect), typeof(ArrangePanel), new FrameworkPropertyMetadata(new Rect(double.NaN, double.NaN, double.NaN, double.NaN), OnDesiredPositionChanged));

    /// <summary>
    /// Direct routing, so only handlers attached to the panel itself receive OrderChanged.
    /// </summary>
    public static readonly RoutedEvent OrderChangedEvent = EventManager.RegisterRoutedEvent("OrderChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ArrangePanel));

    public ArrangePanel()
    {
        // Moves are taken from the main window so the drag keeps following the pointer after it
        // leaves the panel; this only happens when a main window exists at construction.
        if (Application.Current.MainWindow != null)
        {
            Application.Current.MainWindow.MouseMove += OnMouseMove;
        }
    }

    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        StartReordering(e);
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        StopReordering();
    }

    protected void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (_draggingObject != null)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                StopReordering();
            }
            else
            {
                DoReordering(e);
            }
        }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
        // While the button is held the drag goes on through the main window's moves; mouse capture
        // is released only if a drag was running.
        if (e.LeftButton != MouseButtonState.Pressed)
        {
            if (_draggingObject != null)
            {
                e.Handled = true;
                e.MouseDevice.Capture(null);
            }
            StopReordering();
            base.OnMouseLeave(e);
        }
    }

    private void StartReordering(MouseEventArgs e)
    {
        Point position = e.GetPosition(this);
        if (!_strategy.IsBaseElement(position))
        {
            _startPosition = e.GetPosition(this);
            // The hit element may be nested deep inside a child, so the walk climbs up to the
            // panel's direct child.
            _draggingObject = GetMyChildOfUiElement((UIElement)e.OriginalSource);
            _draggingObjectHeight = ((FrameworkElement)_draggingObject).ActualHeight;
            _startIndex = GetOrder(_draggingObject);
            _draggingObject.SetValue(OpacityProperty, 0.5);
            _draggingObject.SetValue(ZIndexProperty, 100);
            Rect currentPosition = GetPosition(_draggingObject);
            _delta = currentPosition.TopLeft - _startPosition;
            // A running animation on Position would hide local values, so it is removed before the
            // drag sets Position directly.
            _draggingObject.BeginAnimation(PositionProperty, null);
            SetPosition(_draggingObject, currentPosition);
        }
    }

    private void DoReordering(MouseEventArgs e)
    {
        e.Handled = true;
        ScrollPanel(e);
        Point point = e.GetPosition(this);
        int index = _strategy.GetIndex(point);
        // Reaching the base element ends the drag at once and releases capture.
        if (_strategy.IsBaseElement(point))
        {
            StopReordering();
            e.Handled = true;
            e.MouseDevice.Capture(null);
            return;
        }
        // The drop line is redrawn only when the slot under the pointer changes.
        if (GetOrder(_draggingObject) != index)
        {
            SetOrder(_draggingObject, index);
            ShowDragLine(index);
        }
        Point draggedTopLeft = point + _delta;
        // The child keeps X at 0 and its size; only Y follows the pointer. With height 40 and
        // margin 10 the half-band is 25: pointer Y under 25 puts the top at 0, pointer Y over
        // ActualHeight minus 25 puts it at ActualHeight minus 50, and any other Y gives pointer Y
        // plus the grab offset.
        Rect clampedPosition = (point.Y > base.ActualHeight - (_draggingObjectHeight + _draggingObjectMargin) / 2.0) ? new Rect(new Point(0.0, base.ActualHeight - (_draggingObjectHeight + _draggingObjectMargin)), GetPosition(_draggingObject).Size) : ((!(point.Y < (_draggingObjectHeight + _draggingObjectMargin) / 2.0)) ? new Rect(new Point(0.0, draggedTopLeft.Y), GetPosition(_draggingObject).Size) : new Rect(new Point(0.0, 0.0), GetPosition(_draggingObject).Size));
        SetPosition(_draggingObject, clampedPosition);
        _objectMoved = true;
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);
        if (_showLine)
        {
            // Flooring and adding 0.5 centres a one-pixel line on a single pixel row, so it is not
            // smeared over two rows.
            double lineY = Math.Floor(_lineY) + 0.5;
            drawingContext.DrawLine(new Pen(_lineColorBrush, 1.0), new Point(1.0, lineY), new Point(base.ActualWidth, lineY));
        }
    }

    private void ScrollPanel(MouseEventArgs e)
    {
        ScrollViewer scrollViewer = UIHelper.FindParent<ScrollViewer>((Visual)this);
        if (scrollViewer != null)
        {
            double y = e.GetPosition(scrollViewer).Y;
            // The scroll viewer moves by DragScrollStep on each mouse move while the pointer is in
            // these bands.
            if (y < ScrollTolerance)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - DragScrollStep);
            }
            if (y > scrollViewer.ActualHeight + ScrollTolerance)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + DragScrollStep);
            }
        }
    }

    private void StopReordering()
    {
        if (_draggingObject != null)
        {
            _draggingObject.ClearValue(ZIndexProperty);
            _draggingObject.ClearValue(OpacityProperty);
            if (_objectMoved)
            {
                Point position = Mouse.GetPosition(this);
                int dropIndex = _strategy.GetIndex(position);
                // A drop on the base element goes one slot up, into the last slot before it.
                if (_strategy.IsBaseElement(position))
                {
                    dropIndex--;
                }
                SetOrder(_draggingObject, dropIndex);
                ReorderOthers();
                // Dropping back on the starting slot restores the order without raising
                // OrderChanged.
                if (dropIndex != _startIndex)
                {
                    ItemMovedEventArgs itemMovedEventArgs = new ItemMovedEventArgs
                    {
                        RoutedEvent = OrderChangedEvent,
                        Parameters = new ItemMoveParameters
                        {
                            Item = ((_draggingObject as FrameworkElement)?.DataContext),
                            FromIndex = _startIndex,
                            ToIndex = dropIndex
                        }
                    };
                    RaiseEvent(itemMovedEventArgs);
                }
            }
            HideDragLine();
            // The next measure pass runs with _draggingObject cleared, so the dropped child gets
            // its DesiredPosition again.
            InvalidateMeasure();
            AnimateToPosition(_draggingObject, GetDesiredPosition(_draggingObject));
            _draggingObject = null;
            _objectMoved = false;
        }
    }

    private void ShowDragLine(int index)
    {
        _lineY = _strategy.GetPosition(index).TopLeft.Y;
        _showLine = true;
        InvalidateVisual();
    }

    private void HideDragLine()
    {
        _showLine = false;
        InvalidateVisual();
    }

    private UIElement GetMyChildOfUiElement(UIElement e)
    {
        UIElement child = e;
        UIElement parent;
        // Climbs until the parent is this panel; if the panel is never reached, the topmost
        // element found is returned.
        for (parent = VisualTreeHelper.GetParent(child) as UIElement; parent != null && parent != this; parent = VisualTreeHelper.GetParent(child) as UIElement)
        {
            child = parent;
        }
        return child;
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        if (base.Children.Count == 0)
        {
            return base.MeasureOverride(availableSize);
        }
        // Children still at -1 get real orders before sorting, so every child gets a slot.
        InitializeEmptyOrder();
        if (_draggingObject != null)
        {
            ReorderOthers();
        }
        _strategy.Calculate(availableSize, MeasureChildren());
        // Slots follow the Order sequence; the dragged child is skipped so its slot stays empty
        // while Position follows the pointer.
        int slot = -1;
        foreach (UIElement item in from ch in base.Children.OfType<UIElement>()
                                    orderby GetOrder(ch)
                                    select ch)
        {
            slot++;
            if (item != _draggingObject)
            {
                SetDesiredPosition(item, _strategy.GetPosition(slot));
            }
        }
        return _strategy.ResultSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        foreach (UIElement item in from ch in base.Children.OfType<UIElement>()
                                   orderby GetOrder(ch)
                                   select ch)
        {
            Rect position = GetPosition(item);
            // A child whose Position is still NaN has not been animated yet, so its slot rectangle
            // is used directly.
            if (double.IsNaN(position.Top))
            {
                position = GetDesiredPosition(item);
            }
            item.Arrange(position);
        }
        return _strategy.ResultSize;
    }

    private Size[] MeasureChildren()
    {
        if (_measures == null || base.Children.Count != _measures.Length)
        {
            _measures = new Size[base.Children.Count];
            // Infinite space gives each child its natural size.
            Size availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in base.Children)
            {
                child.Measure(availableSize);
            }
            int index = 0;
            foreach (Size item in from ch in base.Children.OfType<UIElement>()
                                  orderby GetOrder(ch)
                                  select ch.DesiredSize)
            {
                _measures[index] = item;
                index++;
            }
        }
        return _measures;
    }

    /// <summary>
    /// Renumbers the other children into consecutive orders around the dragged child's order. With
    /// A0, B1, C2 and D being dragged to order 1, the sorted list is A0, B1, D1, C2, and the loop
    /// yields A0, D1, B2, C3.
    /// </summary>
    private void ReorderOthers()
    {
        int draggedOrder = GetOrder(_draggingObject);
        int nextOrder = 0;
        foreach (UIElement item in from ch in base.Children.OfType<UIElement>()
                                   orderby GetOrder(ch)
                                   select ch)
        {
            if (nextOrder == draggedOrder)
            {
                nextOrder++;
            }
            if (item != _draggingObject)
            {
                int order = GetOrder(item);
                if (nextOrder != order)
                {
                    SetOrder(item, nextOrder);
                }
                nextOrder++;
            }
        }
    }

    private void InitializeEmptyOrder()
    {
        // With orders 0, 1, -1, -1 the two unassigned children get 2 and 3; if all are -1,
        // numbering starts at 0.
        int nextOrder = base.Children.OfType<UIElement>().Max((UIElement ch) => GetOrder(ch)) + 1;
        foreach (UIElement item in from child in base.Children.OfType<UIElement>()
                                   where GetOrder(child) == -1
                                   select child)
        {
            SetOrder(item, nextOrder);
            nextOrder++;
        }
    }

    public event RoutedEventHandler OrderChanged
    {
        add
        {
            AddHandler(OrderChangedEvent, value);
        }
        remove
        {
            RemoveHandler(OrderChangedEvent, value);
        }
    }

    private static void OnDesiredPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        Rect desiredPosition = (Rect)e.NewValue;
        AnimateToPosition(d, desiredPosition);
    }

    private static void AnimateToPosition(DependencyObject d, Rect desiredPosition)
    {
        Rect position = GetPosition(d);
        // The first placement snaps into place without animating.
        if (double.IsNaN(position.X))
        {
            SetPosition(d, desiredPosition);
            return;
        }
        // The animation lasts 2 ms per pixel of the larger corner move, so a move of 30 px down
        // takes 60 ms.
        TimeSpan duration = TimeSpan.FromMilliseconds(Math.Max((desiredPosition.TopLeft - position.TopLeft).Length, (desiredPosition.BottomRight - position.BottomRight).Length) * 2.0);
        RectAnimation animation = new RectAnimation(position, desiredPosition, new Duration(duration))
        {
            EasingFunction = new CubicEase
            {
                EasingMode = EasingMode.EaseOut
            },
            DecelerationRatio = 1.0
        };
        ((UIElement)d).BeginAnimation(PositionProperty, animation);
    }

    public static int GetOrder(DependencyObject obj)
    {
        return (int)obj.GetValue(OrderProperty);
    }

    public static void SetOrder(DependencyObject obj, int value)
    {
        obj.SetValue(OrderProperty, value);
    }

    public static Rect GetPosition(DependencyObject obj)
    {
        return (Rect)obj.GetValue(PositionProperty);
    }

    public static void SetPosition(DependencyObject obj, Rect value)
    {
        obj.SetValue(PositionProperty, value);
    }

    public static Rect GetDesiredPosition(DependencyObject obj)
    {
        return (Rect)obj.GetValue(DesiredPositionProperty);
    }

    public static void SetDesiredPosition(DependencyObject obj, Rect value)
    {
        obj.SetValue(DesiredPositionProperty, value);
    }
}
