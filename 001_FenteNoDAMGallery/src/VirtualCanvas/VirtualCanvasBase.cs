/*
 * Defines a virtualizing panel that does its own scrolling over items laid out on a free canvas.
 * Subclasses supply each item's bounds, and CalculateExtent indexes those bounds in a quadtree and
 * sums them into the scrollable extent. MeasureOverride rebuilds the index when needed, then
 * EnsureVisibleItems realizes containers for items near the viewport and recycles the rest.
 * ArrangeOverride places each child at its own bounds. Scrolling only moves a shared
 * TranslateTransform and invalidates measure, so the realized range follows the offset.
 * InvalidateScrollInfo resets the cached first and last visible indices.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FenteNo.DAM.Gallery.VirtualCanvas
{
    public abstract class VirtualCanvasBase : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// A new SelectedItem scrolls the panel through SelectedItemPropertyChanged. Values that
        /// are not IVirtualChild leave the offsets unchanged, because ScrollIntoView ignores them.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem",
                                        typeof(object),
                                        typeof(VirtualCanvasBase),
                                        new PropertyMetadata(null, SelectedItemPropertyChanged));

        /// <summary>
        /// Holds a delegate that scrolls back to the current SelectedItem. The constructor fills it
        /// with SetCurrentValue, so a binding on this property is not replaced.
        /// </summary>
        public static readonly DependencyProperty ScrollIntoViewSelectItemProperty =
            DependencyProperty.Register("ScrollIntoViewSelectItem",
                                        typeof(Action),
                                        typeof(VirtualCanvasBase));

        /// <summary>
        /// Pixels moved by one line step or one wheel notch, on either axis.
        /// </summary>
        private const int SmallScrollIncrement = 48;

        /// <summary>
        /// Current scroll position. The offset setters keep each axis between 0 and extent minus
        /// viewport, and _translate holds the negated value.
        /// </summary>
        private Point _offset;
        private Size _extent = new Size(0, 0);
        private Size _viewport = new Size(0, 0);
        /// <summary>
        /// Spatial index of item bounds, rebuilt by CalculateExtent and queried by
        /// GetVisibleIndices.
        /// </summary>
        private QuadTree<IVirtualChild> _index;
        /// <summary>
        /// Last size passed to MeasureOverride. A different size forces the extent and index to be
        /// rebuilt.
        /// </summary>
        private Size _measuredSize = new Size(0, 0);
        /// <summary>
        /// Items positions realized by the last EnsureVisibleItems run. The value -1 means unknown;
        /// InvalidateScrollInfo sets it so that even an unchanged range is realized again.
        /// </summary>
        private int _firstVisibleItemIndex = -1;
        private int _lastVisibleItemIndex = -1;
        /// <summary>
        /// Set by OnItemsChanged and cleared in MeasureOverride once CalculateExtent has run.
        /// </summary>
        private volatile bool _needToCalculateExtent = true;

        /// <summary>
        /// Used as the RenderTransform, so scrolling shifts every child together without
        /// re-arranging them.
        /// </summary>
        private readonly TranslateTransform _translate = new TranslateTransform();
        private DoubleAnimation _animation;
        /// <summary>
        /// True while a key is down. Derived classes read it to change how ScrollIntoView reacts to
        /// key-driven selection.
        /// </summary>
        protected bool _keyPressed;

        /// <summary>
        /// Zero-width or zero-height bounds exclude an item from the quadtree and from the extent,
        /// so such an item never widens the visible band.
        /// </summary>
        protected abstract Rect GetChildBounds(IVirtualChild child);

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public Action ScrollIntoViewSelectItem
        {
            get { return (Action)GetValue(ScrollIntoViewSelectItemProperty); }
            set { SetValue(ScrollIntoViewSelectItemProperty, value); }
        }

        /// <summary>
        /// Starts with an empty quadtree, so queries have an index before the first measure. It
        /// also scrolls to any preset SelectedItem once the panel is loaded.
        /// </summary>
        public VirtualCanvasBase()
        {
            _index = new QuadTree<IVirtualChild>();
            RenderTransform = _translate;

            Loaded += OnLoaded;

            SetCurrentValue(ScrollIntoViewSelectItemProperty, new Action(OnScrollIntoViewSelectItem));
        }

        private static void SelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is VirtualCanvasBase virtualCanvasBase)
                virtualCanvasBase.ScrollIntoView(e.NewValue);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnScrollIntoViewSelectItem();
        }

        private void OnScrollIntoViewSelectItem()
        {
            if (SelectedItem != null)
            {
                ScrollIntoView(SelectedItem);
            }
        }

        /// <summary>
        /// Items whose indexed bounds meet the rectangle. Items with zero-size bounds are never
        /// inserted, so they are never returned.
        /// </summary>
        private IEnumerable<IVirtualChild> GetChildrenIntersecting(Rect bounds)
        {
            return _index?.GetNodesInside(bounds);
        }

        /// <summary>
        /// Numbers every item by its position in Items, and rebuilds the quadtree to cover the
        /// union of the bounds of the items with a positive size.
        /// </summary>
        private Size CalculateExtent(ItemsControl itemsControl)
        {
            // Starts as a zero-size rect at the origin, so the union always includes (0,0). For
            // example, a single item at (100,100) sized 200x200 gives an extent of 300x300.
            var extent = new Rect();

            int index = 0;

            foreach (IVirtualChild virtualChild in itemsControl.Items)
            {
                var bounds = GetChildBounds(virtualChild);
                // Index is set before the size test, so even unindexed items keep a number equal
                // to their Items position.
                virtualChild.Index = index++;

                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    extent = Rect.Union(extent, bounds);
                }
            }

            // The tree is sized from the origin to the far corner, matching how the extent was
            // built.
            _index = new QuadTree<IVirtualChild> { Bounds = new Rect(0, 0, extent.Width, extent.Height) };

            // A second pass is needed because the tree bounds are known only after the first pass
            // finishes the union.
            foreach (IVirtualChild virtualChild in itemsControl.Items)
            {
                var bounds = GetChildBounds(virtualChild);

                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    // add object to quadtree
                    _index.Insert(virtualChild, bounds);
                }
            }

            return extent.Size;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var itemsControl = ItemsControl.GetItemsOwner(this);

            if (_needToCalculateExtent || _measuredSize != availableSize)
            {
                var newExtent = CalculateExtent(itemsControl);
                _needToCalculateExtent = false;

                if (_extent != newExtent)
                {
                    // Update the y offset so that the view doesn't scroll as much
                    if (_extent.Height != 0 && _extent.Height != newExtent.Height && _extent.Width != newExtent.Width)
                    {
                        // Keeps the same relative position: offset 1000 with old height 4000 and
                        // new height 2000 gives 500. This branch runs only when both height and
                        // width changed. SetVerticalOffset clamps against the old extent here,
                        // because _extent is assigned after this call.
                        var desiredOffset = VerticalOffset*newExtent.Height/_extent.Height;
                        SetVerticalOffset(desiredOffset);
                    }

                    _extent = newExtent;
                    // Also clears the cached visible range, so EnsureVisibleItems below recomputes
                    // the containers.
                    InvalidateScrollInfo();
                }
            }

            _measuredSize = availableSize;

            EnsureVisibleItems();

            // When either dimension of the constraint is unbounded, the panel asks for its full
            // extent instead.
            return (!double.IsInfinity(availableSize.Width) && !double.IsInfinity(availableSize.Height))
                ? availableSize
                : _extent;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            _keyPressed = true;
            base.OnKeyDown(e);
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            _keyPressed = false;
            base.OnPreviewKeyUp(e);
        }

        /// <summary>
        /// Realizes containers for the items in the band from GetVisibleIndices, inserts them among
        /// InternalChildren by position, and recycles those outside the band.
        /// </summary>
        private void EnsureVisibleItems()
        {
            var itemsControl = ItemsControl.GetItemsOwner(this);

            // With no items this is -1, which clamps the last index below zero and ends the method
            // early.
            int maxItemIndex = (itemsControl.HasItems ? itemsControl.Items.Count : 0) - 1;

            //  Get visible indices
            GetVisibleIndices(maxItemIndex, out var firstVisibleItemIndex, out var lastVisibleItemIndex);

            // If no item meets the band, first stays int.MaxValue and last stays -1. An unchanged
            // range since the last run also skips the work.
            if (firstVisibleItemIndex < 0 || lastVisibleItemIndex < 0 ||
                (firstVisibleItemIndex == _firstVisibleItemIndex && lastVisibleItemIndex == _lastVisibleItemIndex))
            {
                return;
            }

            _firstVisibleItemIndex = firstVisibleItemIndex;
            _lastVisibleItemIndex = lastVisibleItemIndex;

            //  Get visible elements
            int childrenCount = InternalChildren.Count;
            var generator = ItemContainerGenerator;

            // Cleanup runs first, so only children inside the new range remain before new
            // containers are generated.
            CleanUpItems(firstVisibleItemIndex, lastVisibleItemIndex, childrenCount, generator);

            var itemPosition = generator.GeneratorPositionFromIndex(firstVisibleItemIndex);
            // Offset 0 means the item is already realized at child Index. Otherwise the item is
            // unrealized and follows child Index, so its slot is Index + 1.
            int itemIndex = itemPosition.Offset == 0 ? itemPosition.Index : itemPosition.Index + 1;

            // Passing true lets the generator return already realized items inside the range
            // instead of skipping them.
            using (generator.StartAt(itemPosition, GeneratorDirection.Forward, true))
            {
                for (int itemNumber = firstVisibleItemIndex; itemNumber <= lastVisibleItemIndex; ++itemNumber, ++itemIndex)
                {
                    bool newlyRealized;

                    if (generator.GenerateNext(out newlyRealized) is FrameworkElement child)
                    {
                        if (newlyRealized || !InternalChildren.Contains(child))
                        {
                            // itemIndex is this item's child slot. At or past the child count
                            // taken before cleanup, the child is appended.
                            if (itemIndex >= childrenCount)
                            {
                                AddInternalChild(child);
                            }
                            else
                            {
                                // insert child at correct position
                                InsertInternalChild(itemIndex, child);
                            }

                            generator.PrepareItemContainer(child);
                        }

                        // Each item in range is measured at its own bounds size and told it is
                        // visible, on every pass where the range changed.
                        if (child.DataContext is IVirtualChild vm)
                        {
                            var horizontalStripeItem = GetChildBounds(vm);
                            child.Measure(horizontalStripeItem.Size);
                            vm.AppearInVisibleRange();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks children from last to first, so each removal does not shift positions still to be
        /// visited. Returns the number of children removed. When the generator does not recycle, it
        /// returns 0 and removes nothing.
        /// </summary>
        private int CleanUpItems(int minDesiredGenerated, int maxDesiredGenerated, int childrenCount,
                                 IItemContainerGenerator itemContainerGenerator)
        {
            int removeIndex = 0;
            if (!(itemContainerGenerator is IRecyclingItemContainerGenerator generator))
            {
                return removeIndex;
            }

            var itemsControl = ItemsControl.GetItemsOwner(this);

            for (int i = childrenCount - 1; i >= 0; i--)
            {
                var childGeneratorPos = new GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(childGeneratorPos);

                // A negative index means the child maps to no item, so it is left in place.
                if (itemIndex < 0)
                {
                    continue;
                }

                if (itemIndex < minDesiredGenerated || itemIndex > maxDesiredGenerated)
                {
                    // Only children whose item is an IVirtualChild are told they left the range,
                    // recycled and removed.
                    if (itemsControl.Items[itemIndex] is IVirtualChild vm)
                    {
                        vm.DisappearFromVisibleRange();
                        generator.Recycle(childGeneratorPos, 1);
                        RemoveInternalChildRange(i, 1);
                        removeIndex++;
                    }
                }
            }

            return removeIndex;
        }

        /// <summary>
        /// Takes the lowest and highest Index among indexed items that meet the band. For example,
        /// items 12, 5 and 9 give first 5 and last 9.
        /// </summary>
        private void GetVisibleIndices(int maxItemIndex, out int firstVisibleItemIndex, out int lastVisibleItemIndex)
        {
            firstVisibleItemIndex = int.MaxValue;
            lastVisibleItemIndex = -1;

            var bounds = GetVisibleRect();

            foreach (var virtualChild in GetChildrenIntersecting(bounds))
            {
                if (virtualChild.Index < firstVisibleItemIndex)
                {
                    firstVisibleItemIndex = virtualChild.Index;
                }

                if (virtualChild.Index > lastVisibleItemIndex)
                {
                    lastVisibleItemIndex = virtualChild.Index;
                }
            }

            // Index follows positions in Items, so this clamp keeps last within the count of Items.
            if (lastVisibleItemIndex >= maxItemIndex)
            {
                lastVisibleItemIndex = maxItemIndex;
            }
        }

        /// <summary>
        /// Records the viewport first, then arranges each realized child at its unscrolled bounds.
        /// The offset comes from the translate transform, not from arrange.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            UpdateViewportSize(finalSize);

            foreach (FrameworkElement child in Children)
            {
                if (child?.DataContext is IVirtualChild vm)
                {
                    var bounds = GetChildBounds(vm);
                    child.Arrange(bounds);
                }
            }

            return finalSize;
        }

        /// <summary>
        /// Only a changed, finite size counts. It triggers OnScrollChanged, which re-measures so
        /// the band follows the new viewport.
        /// </summary>
        private void UpdateViewportSize(Size availableSize)
        {
            if (availableSize != _viewport &&
                !double.IsInfinity(availableSize.Height) && !double.IsInfinity(availableSize.Width))
            {
                _viewport = availableSize;
                OnScrollChanged();
            }
        }

        /// <summary>
        /// Flags the extent for rebuild. For Remove and Replace it drops the child elements at the
        /// generator position, and for Move at the old position, keeping InternalChildren in step
        /// with the generator. The next measure realizes whatever is then in range.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            _needToCalculateExtent = true;

            base.OnItemsChanged(sender, args);

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;

                case NotifyCollectionChangedAction.Move:
                    RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                    break;
            }

            InvalidateScrollInfo();
        }

        /// <summary>
        /// Moves an axis only when the item's bounds cross that axis's viewport edge. Past the near
        /// edge, its top-left goes to the near edge; past the far edge, its bottom-right goes to
        /// the far edge.
        /// </summary>
        public virtual void ScrollIntoView(object item)
        {
            var selected = item as IVirtualChild;

            if (selected != null)
            {
                var rect = GetChildBounds(selected);
                var topLeft = rect.TopLeft;
                var bottomRight = rect.BottomRight;

                var scrollHorizontally = false;
                var scrollVertically = false;

                var offset = new Point(HorizontalOffset, VerticalOffset);

                if (topLeft.X < HorizontalOffset)
                {
                    offset.X = FitInOffsetTop(topLeft.X, ViewportWidth, ExtentWidth);
                    scrollHorizontally = true;
                }
                else if (bottomRight.X > HorizontalOffset + ViewportWidth)
                {
                    offset.X = FitInOffsetBottom(bottomRight.X, ViewportWidth, ExtentWidth);
                    scrollHorizontally = true;
                }

                if (topLeft.Y < VerticalOffset)
                {
                    offset.Y = FitInOffsetTop(topLeft.Y, ViewportHeight, ExtentHeight);
                    scrollVertically = true;
                }
                else if (bottomRight.Y > VerticalOffset + ViewportHeight)
                {
                    offset.Y = FitInOffsetBottom(bottomRight.Y, ViewportHeight, ExtentHeight);
                    scrollVertically = true;
                }

                if (scrollVertically)
                {
                    SetVerticalOffset(offset.Y);
                }

                if (scrollHorizontally)
                {
                    SetHorizontalOffset(offset.X);
                }
            }
        }

        /// <summary>
        /// Offset that puts top at the near edge, limited by extent minus viewport. Top 1000 with
        /// viewport 600 and extent 5000 gives 1000; top -20 gives 0.
        /// </summary>
        protected static double FitInOffsetTop(double top, double viewport, double extent)
        {
            return Math.Min(extent - viewport, Math.Max(0, top));
        }

        /// <summary>
        /// Offset that puts bottom at the far edge: bottom 1000 with viewport 600 gives 400. When
        /// extent is below viewport the result is negative, and the setters raise it to 0.
        /// </summary>
        protected static double FitInOffsetBottom(double bottom, double viewport, double extent)
        {
            return Math.Min(extent - viewport, Math.Max(0, bottom - viewport));
        }

        #region IScrollInfo

        /// <summary>
        /// Set by the hosting ScrollViewer. The two Can flags gate the setters below, so an axis
        /// whose flag is false never moves.
        /// </summary>
        public ScrollViewer ScrollOwner { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }

        public double ExtentHeight
        {
            get { return _extent.Height; }
        }

        public double ExtentWidth
        {
            get { return _extent.Width; }
        }

        public double ViewportHeight
        {
            get { return _viewport.Height; }
        }

        public double ViewportWidth
        {
            get { return _viewport.Width; }
        }

        public double HorizontalOffset
        {
            get { return _offset.X; }
        }

        public double VerticalOffset
        {
            get { return _offset.Y; }
        }

        /// <summary>
        /// Forgets the cached visible range and asks the owning ScrollViewer to read extent,
        /// viewport and offsets again.
        /// </summary>
        private void InvalidateScrollInfo()
        {
            _firstVisibleItemIndex = -1;
            _lastVisibleItemIndex = -1;
            ScrollOwner?.InvalidateScrollInfo();
        }

        /// <summary>
        /// Hands the visual to ScrollIntoView, which acts only on an IVirtualChild, then returns
        /// the band from GetVisibleRect rather than the passed rectangle.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            ScrollIntoView(visual);

            return GetVisibleRect();
        }

        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - SmallScrollIncrement);
        }

        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + SmallScrollIncrement);
        }

        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - SmallScrollIncrement);
        }

        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + SmallScrollIncrement);
        }

        /// <summary>
        /// Scrolls vertically when content is taller than the viewport; otherwise the wheel moves
        /// the panel sideways.
        /// </summary>
        public void MouseWheelUp()
        {
            if (ExtentHeight > ViewportHeight)
            {
                SetVerticalOffset(VerticalOffset - SmallScrollIncrement);
            }
            else
            {
                SetHorizontalOffset(HorizontalOffset - SmallScrollIncrement);
            }
        }

        public void MouseWheelDown()
        {
            if (ExtentHeight > ViewportHeight)
            {
                SetVerticalOffset(VerticalOffset + SmallScrollIncrement);
            }
            else
            {
                SetHorizontalOffset(HorizontalOffset + SmallScrollIncrement);
            }
        }

        public void MouseWheelLeft()
        {
            SetHorizontalOffset(HorizontalOffset + SmallScrollIncrement);
        }

        public void MouseWheelRight()
        {
            SetHorizontalOffset(HorizontalOffset - SmallScrollIncrement);
        }

        /// <summary>
        /// A page step is one viewport height; the setter clamps the result.
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - _viewport.Height);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + _viewport.Height);
        }

        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - _viewport.Width);
        }

        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + _viewport.Width);
        }

        /// <summary>
        /// Clamps between 0 and extent minus viewport. With extent 2000 and viewport 800, 1500
        /// becomes 1200 and -50 becomes 0. Only a real change moves the transform and re-measures.
        /// </summary>
        public void SetHorizontalOffset(double newOffset)
        {
            if (CanHorizontallyScroll)
            {
                var offset = Math.Max(Math.Min(newOffset, ExtentWidth - ViewportWidth), 0);

                if (_offset.X != offset)
                {
                    _offset.X = offset;
                    _translate.X = -offset;
                    OnScrollChanged();
                }
            }
        }

        /// <summary>
        /// Animates the transform to the clamped offset over 400 ms, while _offset keeps its old
        /// value until Completed. FillBehavior.Stop releases the animated value at the end, and the
        /// handler sets the same value as the base value, so the position holds.
        /// </summary>
        public void SetHorizontalOffsetWithAnimation(double newOffset)
        {
            if (CanHorizontallyScroll)
            {
                var offset = Math.Max(Math.Min(newOffset, ExtentWidth - ViewportWidth), 0);

                if (_offset.X != offset)
                {
                    var animation = GetAnimation();
                    animation.To = -offset;

                    var storyboard = new Storyboard();
                    storyboard.Children.Add(animation);
                    storyboard.FillBehavior = FillBehavior.Stop;
                    storyboard.Completed += (s, e) =>
                        {
                            _offset.X = offset;
                            _translate.X = -offset;
                            OnScrollChanged();
                        };

                    Storyboard.SetTarget(animation, this);
                    Storyboard.SetTargetProperty(animation, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));

                    storyboard.Begin();
                }
            }
        }

        /// <summary>
        /// One animation is shared by all calls and only To changes. With no From set, each run
        /// starts from the transform's current value.
        /// </summary>
        private DoubleAnimation GetAnimation()
        {
            return _animation ?? (_animation = new DoubleAnimation
                {
                    Duration = TimeSpan.FromMilliseconds(400),
                    EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut }
                });
        }

        public void SetVerticalOffset(double newOffset)
        {
            if (CanVerticallyScroll)
            {
                var offset = Math.Max(Math.Min(newOffset, ExtentHeight - ViewportHeight), 0);

                if (_offset.Y != offset)
                {
                    _offset.Y = offset;
                    _translate.Y = -offset;
                    OnScrollChanged();
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns a band three viewports wide and tall, starting one viewport before the offset,
        /// so nearby items are realized ahead of scrolling. Viewport 800x600 at offset (0,1200)
        /// with extent 800x5000 gives x 0, y 600, width 800, height 1800.
        /// </summary>
        private Rect GetVisibleRect()
        {
            var x = Math.Max(HorizontalOffset - _viewport.Width, 0);
            var y = Math.Max(VerticalOffset - _viewport.Height, 0);
            var width = Math.Min(_viewport.Width + _viewport.Width * 2, ExtentWidth);
            var height = Math.Min(_viewport.Height + _viewport.Height * 2, ExtentHeight);

            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// Resets the cached range and re-measures, so EnsureVisibleItems reruns for the new band.
        /// </summary>
        private void OnScrollChanged()
        {
            InvalidateScrollInfo();
            InvalidateMeasure();
        }
    }
}
