/*
 * Implements a luminance range slider over an inner WPF Slider: a selection (SelectionStart to
 * SelectionEnd) sits inside a wider gradient range, and the gaps between them are drawn as lower
 * and upper falloff bands. OnApplyTemplate finds the named template parts, and until then the
 * drawing callbacks return early; OnLoaded puts the four values in order and draws once. Mouse
 * handlers capture the slider on press, choose a mode from the pressed part, update values on each
 * move and reset on release, firing the begin, progress and end drag commands. Property callbacks
 * keep the inner slider and falloff bands in step.
 */
using Common.Infrastructure.Extensions;
using TalleLin.UI.Views.RightPanel.Library;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TalleLin.UI.Views.Controls.Luminosity
{
    /// <summary>
    /// Interaction logic for LuminanceSlider.xaml
    /// </summary>
    public partial class LuminanceSlider : UserControl
    {
        /// <summary>
        /// Two values within this distance count as equal when deciding, at press time, whether a
        /// selection edge and its gradient edge move together.
        /// </summary>
        const double _tolerance = 0.01;

        public LuminanceSlider()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Left edge of the gradient range; OnLoaded and the drag code keep it at or below
        /// SelectionStart, and each change redraws the gradient bar.
        /// </summary>
        public static readonly DependencyProperty GradientRangeStartProperty =
            DependencyProperty.Register(
                nameof(GradientRangeStart),
                typeof(double),
                typeof(LuminanceSlider),
                new PropertyMetadata(0.0, OnTrackGradientRangeChanged));

        public double GradientRangeStart
        {
            get => (double)GetValue(GradientRangeStartProperty);
            set => SetValue(GradientRangeStartProperty, value);
        }



        public static readonly DependencyProperty GradientRangeEndProperty =
            DependencyProperty.Register(
                nameof(GradientRangeEnd),
                typeof(double),
                typeof(LuminanceSlider),
                new PropertyMetadata(100.0, OnTrackGradientRangeChanged));

        public double GradientRangeEnd
        {
            get => (double)GetValue(GradientRangeEndProperty);
            set => SetValue(GradientRangeEndProperty, value);
        }

        /// <summary>
        /// Each change is copied into the inner slider's SelectionStart, which places its selection
        /// range part, and then the falloff bands are redrawn.
        /// </summary>
        public static readonly DependencyProperty SelectionStartProperty =
            DependencyProperty.Register(
                nameof(SelectionStart),
                typeof(double),
                typeof(LuminanceSlider),
                new PropertyMetadata(0.0, OnSelectionStartChanged));

        public double SelectionStart
        {
            get => (double)GetValue(SelectionStartProperty);
            set => SetValue(SelectionStartProperty, value);
        }



        public static readonly DependencyProperty SelectionEndProperty =
            DependencyProperty.Register(
                nameof(SelectionEnd),
                typeof(double),
                typeof(LuminanceSlider),
                new PropertyMetadata(100.0, OnSelectionEndChanged));

        public double SelectionEnd
        {
            get => (double)GetValue(SelectionEndProperty);
            set => SetValue(SelectionEndProperty, value);
        }

        /// <summary>
        /// Value bounds for clamping and double-click resets; GetMinimumRange and the gradient bar
        /// offset read the inner slider's Minimum and Maximum instead.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(
                nameof(Minimum),
                typeof(double),
                typeof(LuminanceSlider),
                new PropertyMetadata(0.0));

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(
                nameof(Maximum),
                typeof(double),
                typeof(LuminanceSlider),
                new PropertyMetadata(100.0));

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        private static readonly DependencyPropertyKey IsDraggingPropertyKey =
            DependencyProperty.RegisterReadOnly(
                nameof(IsDragging),
                typeof(bool),
                typeof(LuminanceSlider),
                new PropertyMetadata());

        public static readonly DependencyProperty IsDraggingProperty = IsDraggingPropertyKey.DependencyProperty;

        /// <summary>
        /// True from a press on the inner slider until its release; the setter is private, so only
        /// the mouse handlers change it.
        /// </summary>
        public bool IsDragging
        {
            get => (bool)GetValue(IsDraggingProperty);
            private set => SetValue(IsDraggingPropertyKey, value);
        }

        /// <summary>
        /// Optional commands run with a null parameter: begin on every press, progress after each
        /// handled move, and end on release and also right after a double-click reset.
        /// </summary>
        public static readonly DependencyProperty BeginDragCommandProperty =
            DependencyProperty.Register(nameof(BeginDragCommand), typeof(ICommand), typeof(LuminanceSlider));

        public ICommand BeginDragCommand
        {
            get => (ICommand)GetValue(BeginDragCommandProperty);
            set => SetValue(BeginDragCommandProperty, value);
        }

        public static readonly DependencyProperty EndDragCommandProperty =
            DependencyProperty.Register(nameof(EndDragCommand), typeof(ICommand), typeof(LuminanceSlider));

        public ICommand EndDragCommand
        {
            get => (ICommand)GetValue(EndDragCommandProperty);
            set => SetValue(EndDragCommandProperty, value);
        }

        public static readonly DependencyProperty DragProgressCommandProperty =
            DependencyProperty.Register(nameof(DragProgressCommand), typeof(ICommand), typeof(LuminanceSlider));

        public ICommand DragProgressCommand
        {
            get => (ICommand)GetValue(DragProgressCommandProperty);
            set => SetValue(DragProgressCommandProperty, value);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Order matters because each clamp uses the value fixed by the line before it. Example
            // with inner and outer ranges of 0 to 100 (minimal range 5), SelectionStart 98 and
            // SelectionEnd 99: the end stays 99, the start drops to 94, and the gradient edges are
            // held at or below 94 and at or above 99.
            double minimalRange = GetMinimumRange();
            SelectionEnd = Math.Clamp(SelectionEnd, Minimum + minimalRange, Maximum);
            SelectionStart = Math.Clamp(SelectionStart, Minimum, SelectionEnd - minimalRange);
            GradientRangeStart = Math.Clamp(GradientRangeStart, Minimum, SelectionStart);
            GradientRangeEnd = Math.Clamp(GradientRangeEnd, SelectionEnd, Maximum);
            // Needed because gradient changes made before the template was applied were skipped by
            // the callback's early return.
            OnTrackGradientRangeChanged(this, default);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Slider.ApplyTemplate();           // loads the Slider.Template otherwise all is null
            // Parts are looked up by name and cast with as, so a part missing from the template
            // leaves its field null.
            _track = Slider.Template.FindName("PART_Track", Slider) as Track;
            _trackGradient = Slider.Template.FindName("PART_TrackGradient", Slider) as FrameworkElement;
            _selectionRange = Slider.Template.FindName("PART_SelectionRange", Slider) as FrameworkElement;
            _lowerFalloff = Slider.Template.FindName("PART_LowerFalloff", Slider) as FrameworkElement;
            _upperFalloff = Slider.Template.FindName("PART_UpperFalloff", Slider) as FrameworkElement;
            _lowerFalloffThumb = Slider.Template.FindName("PART_TrackGradientStartThumb", Slider) as FrameworkElement;
            _upperFalloffThumb = Slider.Template.FindName("PART_TrackGradientEndThumb", Slider) as FrameworkElement;
        }

        /// <summary>
        /// The pressed element, e.OriginalSource, chooses the mode. A press anywhere else still
        /// captures the mouse and sets IsDragging but leaves the mode at None, so moves do nothing
        /// until release.
        /// </summary>
        private void OnSliderMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Slider slider)
            {
                BeginDragCommand?.Execute(null);
                IsDragging = true;
                slider.CaptureMouse();

                _mouseCaptureMode = TrackMouseCaptureMode.None;
                _moveSelectionAndGradientTogether = false;

                if (e.OriginalSource is FrameworkElement startThumb && startThumb.Name == "PART_SelectionStartThumb")
                {
                    // A double-click resets the lower edge of both ranges to Minimum and reports
                    // the end of the edit at once, without entering a drag mode.
                    if (e.ClickCount == 2)
                    {
                        double min = Minimum;
                        SelectionStart = min;
                        GradientRangeStart = min;
                        EndDragCommand?.Execute(null);
                    }
                    else
                    {
                        slider.Cursor = Cursors.SizeWE;
                        VisualStateManager.GoToElementState(_trackGradient, "StartArrowThumbPressed", false);
                        _mouseCaptureMode = TrackMouseCaptureMode.SelectionStart;
                        // Decided once per press: if the selection start and gradient start
                        // coincide, the gradient start follows the selection start for the whole
                        // drag, keeping the lower falloff band empty.
                        _moveSelectionAndGradientTogether = SelectionStart.IsCloseTo(GradientRangeStart, _tolerance);
                        // Pointer offset inside the thumb, subtracted from every later move
                        // position so the thumb does not jump when the drag starts.
                        _mouseCaptureOffset = new Vector(e.GetPosition(startThumb).X - 4, 0);
                    }
                }
                else if (e.OriginalSource is FrameworkElement endThumb && endThumb.Name == "PART_SelectionEndThumb")
                {
                    if (e.ClickCount == 2)
                    {
                        double max = Maximum;
                        SelectionEnd = max;
                        GradientRangeEnd = max;
                        EndDragCommand?.Execute(null);
                    }
                    else
                    {
                        slider.Cursor = Cursors.SizeWE;
                        VisualStateManager.GoToElementState(_trackGradient, "EndArrowThumbPressed", false);
                        _moveSelectionAndGradientTogether = SelectionEnd.IsCloseTo(GradientRangeEnd, _tolerance);
                        _mouseCaptureMode = TrackMouseCaptureMode.SelectionEnd;
                        // workaround for right hand gradient thumb being a pixel narrower
                        _mouseCaptureOffset = new Vector(e.GetPosition(endThumb).X - 4 - 1, 0);
                    }
                }
                else if (e.OriginalSource is FrameworkElement gradientStartThumb && gradientStartThumb.Name == "PART_TrackGradientStartThumb")
                {
                    // Double-clicking a gradient thumb removes that side's falloff by snapping the
                    // gradient edge onto the selection edge.
                    if (e.ClickCount == 2)
                    {
                        GradientRangeStart = SelectionStart;
                        EndDragCommand?.Execute(null);
                    }
                    else
                    {
                        VisualStateManager.GoToElementState(_trackGradient, "GradientStartThumbPressed", false);
                        slider.Cursor = Cursors.SizeWE;
                        _mouseCaptureMode = TrackMouseCaptureMode.TrackGradientStart;
                        // Offset from the thumb's centre. Example: pressing 3 pixels right of the
                        // centre gives an offset of 3, so a move to x = 103 is read as x = 100 and
                        // the thumb's centre tracks the pointer.
                        _mouseCaptureOffset = new Vector(e.GetPosition(gradientStartThumb).X - gradientStartThumb.ActualWidth / 2.0, 0);
                    }
                }
                else if (e.OriginalSource is FrameworkElement gradientEndThumb && gradientEndThumb.Name == "PART_TrackGradientEndThumb")
                {
                    if (e.ClickCount == 2)
                    {
                        GradientRangeEnd = SelectionEnd;
                        EndDragCommand?.Execute(null);
                    }
                    else
                    {
                        VisualStateManager.GoToElementState(_trackGradient, "GradientEndThumbPressed", false);
                        slider.Cursor = Cursors.SizeWE;
                        _mouseCaptureMode = TrackMouseCaptureMode.TrackGradientEnd;
                        _mouseCaptureOffset = new Vector(e.GetPosition(gradientEndThumb).X - gradientEndThumb.ActualWidth / 2.0, 0);
                    }
                }
                else if (e.OriginalSource is FrameworkElement selectionRange && selectionRange.Name == "PART_SelectionRange")
                {
                    // Double-clicking the selection band resets both ranges to the full Minimum to
                    // Maximum span.
                    if (e.ClickCount == 2)
                    {
                        double min = Minimum;
                        SelectionStart = min;
                        GradientRangeStart = min;
                        double max = Maximum;
                        SelectionEnd = max;
                        GradientRangeEnd = max;
                        EndDragCommand?.Execute(null);
                    }
                    else
                    {
                        slider.Cursor = Cursors.ScrollWE;
                        _mouseCaptureMode = TrackMouseCaptureMode.Move;
                        // Saves the four starting values and the value under the pointer, so each
                        // move is applied from this snapshot rather than from the previous move.
                        _moveCaptureInfo = (slider.SelectionStart, GradientRangeStart, slider.SelectionEnd, GradientRangeEnd,
                            _track.ValueFromPoint(e.GetPosition(_track)));
                    }
                }
            }
        }

        /// <summary>
        /// Which value a captured drag changes; None means moves are ignored.
        /// </summary>
        enum TrackMouseCaptureMode
        {
            None,
            Move,
            SelectionStart,
            SelectionEnd,
            TrackGradientStart,
            TrackGradientEnd
        }

        Track _track;

        TrackMouseCaptureMode _mouseCaptureMode;
        Vector _mouseCaptureOffset;
        FrameworkElement _trackGradient;
        FrameworkElement _upperFalloff;
        FrameworkElement _lowerFalloff;
        FrameworkElement _lowerFalloffThumb;
        FrameworkElement _upperFalloffThumb;
        FrameworkElement _selectionRange;
        bool _moveSelectionAndGradientTogether;
        (double SelectionStart, double GradientRangeStart, double SelectionEnd, double GradientRangeEnd, double Offset) _moveCaptureInfo;

        private void OnSliderMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a release that ends a capture resets the visual state and cursor and fires
            // EndDragCommand; the drag fields below are cleared either way.
            if (sender is Slider slider && slider.IsMouseCaptured)
            {
                VisualStateManager.GoToElementState(_trackGradient, "Normal", false);
                slider.ReleaseMouseCapture();

                IsDragging = false;
                slider.Cursor = Cursors.Arrow;

                EndDragCommand?.Execute(null);
            }

            _mouseCaptureOffset = default;
            _moveCaptureInfo = default;
            _mouseCaptureMode = TrackMouseCaptureMode.None;
            _moveSelectionAndGradientTogether = false;
        }

        /// <summary>
        /// Example: an inner slider range of 0 to 100 gives 5, so dragging the selection start
        /// stops at SelectionEnd minus 5.
        /// </summary>
        double GetMinimumRange()
        {
            return (Slider.Maximum - Slider.Minimum) * 0.05;   // minimum distance between selection start and end.
        }

        private void OnSliderMouseMove(object sender, MouseEventArgs e)
        {
            if (sender is Slider slider && slider.IsMouseCaptured && _mouseCaptureMode is not TrackMouseCaptureMode.None)
            {
                // Track.ValueFromPoint then turns this offset-corrected pixel point into a slider
                // value.
                var mousePosition = e.GetPosition(slider) - _mouseCaptureOffset;
                var minMoveDistance = GetMinimumRange();

                switch (_mouseCaptureMode)
                {
                    case TrackMouseCaptureMode.SelectionStart:
                        // Example, when the edges are not moving together: with SelectionEnd 60,
                        // minimal range 5 and GradientRangeStart 20, dragging to 10 sets the start
                        // to 10 and pulls the gradient start down to 10. Dragging to 70 stops the
                        // start at 55 and leaves the gradient start at 20.
                        var selectionStart = Math.Clamp(_track.ValueFromPoint(mousePosition), Minimum, SelectionEnd - minMoveDistance);
                        if (selectionStart < GradientRangeStart || _moveSelectionAndGradientTogether)
                        {
                            GradientRangeStart = selectionStart;
                        }
                        SelectionStart = selectionStart;
                        break;
                    case TrackMouseCaptureMode.SelectionEnd:
                        var selectionEnd = Math.Clamp(_track.ValueFromPoint(mousePosition), SelectionStart + minMoveDistance, Maximum);
                        if (selectionEnd > GradientRangeEnd || _moveSelectionAndGradientTogether)
                        {
                            GradientRangeEnd = selectionEnd;
                        }
                        SelectionEnd = selectionEnd;
                        break;
                    case TrackMouseCaptureMode.TrackGradientStart:
                        // Gradient edges only move outward from the selection: the start is held
                        // between Minimum and SelectionStart.
                        var gradietStart = _track.ValueFromPoint(mousePosition);
                        GradientRangeStart = Math.Clamp(gradietStart, Minimum, SelectionStart);
                        break;
                    case TrackMouseCaptureMode.TrackGradientEnd:
                        var gradientEnd = _track.ValueFromPoint(mousePosition);
                        GradientRangeEnd = Math.Clamp(gradientEnd, SelectionEnd, Maximum);
                        break;
                    case TrackMouseCaptureMode.Move:

                        // Distance in values from the press point. Example: a selection of 30 to
                        // 60 pressed at 45 and dragged to 55 shifts by 10 to 40 to 70. Each value
                        // is clamped on its own, so a shift of 50 gives 80 to 100, narrower than
                        // before.
                        var distance = _track.ValueFromPoint(mousePosition) - _moveCaptureInfo.Offset;

                        SelectionStart = Math.Clamp(_moveCaptureInfo.SelectionStart + distance, Minimum, Maximum - minMoveDistance);
                        SelectionEnd = Math.Clamp(_moveCaptureInfo.SelectionEnd + distance, Minimum + minMoveDistance, Maximum);
                        GradientRangeStart = Math.Clamp(_moveCaptureInfo.GradientRangeStart + distance, Minimum, Maximum - minMoveDistance);
                        GradientRangeEnd = Math.Clamp(_moveCaptureInfo.GradientRangeEnd + distance, Minimum + minMoveDistance, Maximum);
                        break;
                    default:
                        return;
                }
                // Fired once per handled move, after all values for that move are set.
                DragProgressCommand?.Execute(null);
            }
        }

        /// <summary>
        /// Positions the gradient bar in pixels. Example: a track 210 pixels wide with a 10-pixel
        /// thumb over a 0 to 100 range gives a scale of 2; a gradient range of 20 to 80 becomes a
        /// bar 120 pixels wide placed at 5 + 40 = 45.
        /// </summary>
        private static void OnTrackGradientRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LuminanceSlider slider)
            {
                var track = slider._track;
                var trackGradient = slider._trackGradient;
                // Null until OnApplyTemplate runs, so changes made during initialisation are drawn
                // later by OnLoaded.
                if (track is null)
                {
                    return;
                }

                var originalTrackRange = Math.Max(0, track.Maximum - track.Minimum);
                // The thumb width is taken off because a value maps to the thumb's centre, which
                // travels half a thumb in from each end; that half-thumb is added back in xOffset.
                var unityTrackWidth = track.ActualWidth - track.Thumb.ActualWidth;
                var scale = Math.Max(0, unityTrackWidth / originalTrackRange);

                trackGradient.Width = Math.Max((slider.GradientRangeEnd - slider.GradientRangeStart) * scale, 0); // make sure its positive
                double xOffset = track.Thumb.ActualWidth / 2 + Math.Max(slider.GradientRangeStart - slider.Slider.Minimum, 0) * scale;
                Canvas.SetLeft(trackGradient, xOffset);

                slider.UpdateGradients();
            }
        }

        /// <summary>
        /// Draws the falloff bands from positions already laid out. The lower band runs from the
        /// gradient bar's left edge to the selection range's left edge. The upper band runs from
        /// the selection's right edge to the bar's right edge, and any negative width becomes 0.
        /// </summary>
        void UpdateGradients()
        {
            if (_selectionRange is null)
            {
                return;
            }
            double xSelectionStart = Canvas.GetLeft(_selectionRange);
            double xSelectionEnd = xSelectionStart + _selectionRange.ActualWidth;
            double xGradientStart = Canvas.GetLeft(_trackGradient);

            Canvas.SetLeft(_lowerFalloff, xGradientStart);
            _lowerFalloff.Width = Math.Max(xSelectionStart - xGradientStart, 0);

            Canvas.SetLeft(_upperFalloff, xSelectionEnd);
            _upperFalloff.Width = Math.Max(xGradientStart + _trackGradient.Width - xSelectionEnd, 0);

            // A falloff thumb is hidden when its selection edge sits at the range bound, since the
            // gradient edge is then clamped onto that same bound.
            _lowerFalloffThumb.Visibility = SelectionStart <= Minimum ? Visibility.Collapsed : Visibility.Visible;
            _upperFalloffThumb.Visibility = SelectionEnd >= Maximum ? Visibility.Collapsed : Visibility.Visible;
        }

        private static void OnSelectionStartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LuminanceSlider slider)
            {
                slider.Slider.SelectionStart = slider.SelectionStart;
                // Forces layout so the selection range part is placed for the new value before
                // UpdateGradients reads its left and width.
                slider.Slider.UpdateLayout();
                slider.UpdateGradients();
            }
        }

        private static void OnSelectionEndChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LuminanceSlider slider)
            {
                slider.Slider.SelectionEnd = slider.SelectionEnd;
                slider.Slider.UpdateLayout();
                slider.UpdateGradients();
            }
        }
    }
}
