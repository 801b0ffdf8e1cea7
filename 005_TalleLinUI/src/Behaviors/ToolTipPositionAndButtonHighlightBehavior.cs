/*
 * Places an onboarding tooltip on a Canvas next to an anchor element and highlights the elements
 * listed in Higlighted. The anchor is the first Border inside the element whose automation ID
 * equals the first entry's Identifier; it is searched from the main window and cached until that
 * identifier changes. Position picks the side of the anchor, and coordinates are computed relative
 * to a main-window descendant named "MainWindow" and then pulled back inside its size. Placement
 * is recomputed when the tooltip becomes visible, when it or the main content resizes, and when
 * Higlighted is replaced. Becoming hidden unsubscribes from the main content and removes all
 * highlights.
 */
using Microsoft.Xaml.Behaviors;
using FenteNo.DAM.Core.Onboarding;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Common.Infrastructure.Extensions;
using System.Linq;
using Common.MVVM.Helper;
using System.Windows.Automation;
using Common.UI.Controls;

namespace TalleLin.UI.Behaviors
{
    public class ToolTipPositionAndButtonHighlightBehavior : Behavior<FrameworkElement>
    {
        private const double Offset = 16;
        private const string MainWindowName = "MainWindow";
        /// <summary>
        /// Values 0–3 select a placement case. Any other value leaves left and top at 0 before the
        /// overflow checks.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
             DependencyProperty.Register(nameof(Position), typeof(int), typeof(ToolTipPositionAndButtonHighlightBehavior), new PropertyMetadata(0));
        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// The default list in the metadata is one instance shared by every behavior that does not
        /// set this property. The callback fires only when a different list is assigned, not when
        /// an existing list is mutated.
        /// </summary>
        public static readonly DependencyProperty HiglightedProperty =
            DependencyProperty.Register(nameof(Higlighted), typeof(List<HiglightedElement>), typeof(ToolTipPositionAndButtonHighlightBehavior),
                new PropertyMetadata(new List<HiglightedElement>(), OnHiglightedChanged));

        public List<HiglightedElement> Higlighted
        {
            get => (List<HiglightedElement>)GetValue(HiglightedProperty);
            set => SetValue(HiglightedProperty, value);
        }
        /// <summary>
        /// Found on the first transition to visible and reused afterwards.
        /// </summary>
        private FrameworkElement _mainContent;

        /// <summary>
        /// Cached anchor element, revalidated in GetAnchorElementBorder by comparing its automation
        /// ID with the current identifier.
        /// </summary>
        private FrameworkElement _lastFoundElemenet;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
            AssociatedObject.SizeChanged += OnSizeChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
            AssociatedObject.SizeChanged -= OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePosition();
        }

        private static void OnHiglightedChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            if (dp is ToolTipPositionAndButtonHighlightBehavior tooltipPositionBehavior)
            {
                tooltipPositionBehavior.UpdatePosition();
                tooltipPositionBehavior.HighlightButtons();
            }
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (AssociatedObject.IsVisible)
            {
                // Each transition to visible subscribes to the main content's SizeChanged once,
                // and each transition to hidden unsubscribes, keeping the subscriptions paired.
                _mainContent ??= (FrameworkElement)UIHelper.FindChild(Application.Current.MainWindow, MainWindowName);

                if (_mainContent != null)
                {
                    _mainContent.SizeChanged += OnSizeChanged;
                }

                UpdatePosition();
                HighlightButtons();
            }
            else
            {
                if (_mainContent != null)
                {
                    _mainContent.SizeChanged -= OnSizeChanged;
                }

                RemoveAllHighlights();
            }
        }

        private FrameworkElement GetAnchorElementBorder()
        {
            // Only the first entry anchors the tooltip; the remaining entries are only
            // highlighted.
            string anchorElement = Higlighted != null && Higlighted.Any() ? Higlighted[0].Identifier : null;
            string automationId = _lastFoundElemenet != null ? AutomationProperties.GetAutomationId(_lastFoundElemenet) : null;

            if (_lastFoundElemenet == null || automationId != anchorElement)
            {
                // An empty or missing identifier clears the cache, and positioning is then
                // skipped.
                _lastFoundElemenet = !string.IsNullOrEmpty(anchorElement) ? UIHelper.FindElementByAutomationId(Application.Current.MainWindow, anchorElement) : null;
            }

            return _lastFoundElemenet != null ? UIHelper.FindChild<Border>(_lastFoundElemenet) : null;
        }

        private void UpdatePosition()
        {
            // Placement depends on the tooltip's size, so nothing is done until it has been laid
            // out with a nonzero width and height.
            if (AssociatedObject != null && AssociatedObject.IsVisible &&
                AssociatedObject.ActualWidth != 0 && AssociatedObject.ActualHeight != 0)
            {
                var anchorElement = GetAnchorElementBorder();

                if (anchorElement != null && _mainContent != null)
                {
                    // Converts the anchor's top-left corner into main-content coordinates.
                    var anchorPosition = anchorElement.TranslatePoint(new Point(0, 0), _mainContent);
                    var toolTipSize = new Size(AssociatedObject.ActualWidth, AssociatedObject.ActualHeight);
                    double left = 0;
                    double top = 0;

                    switch (Position)
                    {
                        // Places the tooltip above the anchor. Example: anchor Y 200 and tooltip
                        // height 100 give top 84; when that result would be 0 or less, the
                        // anchor's top is used instead.
                        case 0:
                            left = anchorPosition.X;
                            top = anchorPosition.Y - toolTipSize.Height - Offset > 0 ? anchorPosition.Y - toolTipSize.Height - Offset : anchorPosition.Y;
                            break;
                        // Places the tooltip to the left of the anchor, falling back to the
                        // anchor's X when there is no room. Top equals the anchor's Y in both
                        // branches.
                        case 1:
                            left = anchorPosition.X - toolTipSize.Width - Offset > 0 ? anchorPosition.X - toolTipSize.Width - Offset : anchorPosition.X;
                            top = anchorPosition.Y > 0 ? anchorPosition.Y : anchorPosition.Y;
                            break;
                        // Places the tooltip below the anchor. When the anchor's Y is 0 or less, a
                        // fixed top of 8 is used.
                        case 2:
                            left = anchorPosition.X;
                            top = anchorPosition.Y > 0 ? anchorPosition.Y + anchorElement.ActualHeight + Offset : Offset - 8;
                            break;
                        // Uses the anchor's Width property rather than ActualWidth. An unset Width
                        // is NaN, which makes the comparison false and selects the anchor's X.
                        case 3:
                            left = anchorPosition.X - anchorElement.Width + Offset > 0 ? anchorPosition.X - anchorElement.Width + Offset : anchorPosition.X;
                            top = anchorPosition.Y;
                            break;
                    }

                    // Example: content width 1000, tooltip width 300 and anchor width 50 give left
                    // = 1000 - 300 - 50 - 16 = 634.
                    if (left + toolTipSize.Width > _mainContent.ActualWidth)
                    {
                        left = _mainContent.ActualWidth - toolTipSize.Width - anchorElement.ActualWidth - Offset;
                    }

                    // A bottom overflow pulls the tooltip up by its own height plus the anchor's
                    // height from the content's bottom edge.
                    if (top + toolTipSize.Height > _mainContent.ActualHeight)
                    {
                        top = _mainContent.ActualHeight - toolTipSize.Height - anchorElement.ActualHeight;
                    }

                    Canvas.SetLeft(AssociatedObject, left);
                    Canvas.SetTop(AssociatedObject, top);
                }
            }
        }

        private void HighlightButtons()
        {
            if (AssociatedObject != null && AssociatedObject.IsVisible && Higlighted.HasItems())
            {
                // Passes every entry's Identifier, not just the anchor's, to ButtonHighlighter.
                ButtonHighlighter.HighlightElements(Higlighted.Select(element => element.Identifier));
            }
        }

        private void RemoveAllHighlights()
        {
            ButtonHighlighter.RemoveAllHighlights();
        }
    }
}
