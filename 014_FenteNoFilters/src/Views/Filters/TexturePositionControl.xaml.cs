/*
 * Runs a position pad where the user drags a selection thumb over a gridded canvas or types
 * coordinates, mapping between canvas pixels and values from -180 to 180 on each axis. On load it
 * draws the grid, subscribes to the view model's position event and places the selection from
 * CurrentPointX and CurrentPointY. Dragging clamps the thumb inside Container, converts its offset
 * with Rescale, fires the preview command on each step and fires the final command on release.
 * Typed values are clamped, mapped back with RescaleBack and committed through the same final
 * command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using FenteNo.Filters.ViewModels;

namespace FenteNo.Filters.Views.Filters
{
    public partial class TexturePositionControl
    {
        /// <summary>
        /// Bounds of the reported value on both axes. The Y axis maps them reversed, so the top
        /// edge gives MaxScale.
        /// </summary>
        private const int MinScale = -180;
        private const int MaxScale = 180;

        #region Dependency properties methods
        /// <summary>
        /// Starting position, read only in OnLoaded. No change callback is registered, so later
        /// changes to it do not move the thumb.
        /// </summary>
        public static readonly DependencyProperty CurrentPointXProperty =
            DependencyProperty.Register("CurrentPointX", typeof(double), typeof(TexturePositionControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty CurrentPointYProperty =
            DependencyProperty.Register("CurrentPointY", typeof(double), typeof(TexturePositionControl), new PropertyMetadata(0.0));

        /// <summary>
        /// Selected value in the -180..180 range, written by dragging, by typing and by the view
        /// model event, and sent out with the position commands.
        /// </summary>
        public static readonly DependencyProperty SelectedPointXProperty =
            DependencyProperty.Register("SelectedPointX", typeof(double), typeof(TexturePositionControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SelectedPointYProperty =
            DependencyProperty.Register("SelectedPointY", typeof(double), typeof(TexturePositionControl), new PropertyMetadata(0.0));

        /// <summary>
        /// Copies of the selected values, reassigned from SelectedPointX and SelectedPointY after
        /// each update.
        /// </summary>
        public static readonly DependencyProperty SelectedPointTextXProperty =
            DependencyProperty.Register("SelectedPointTextX", typeof(double), typeof(TexturePositionControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SelectedPointTextYProperty =
            DependencyProperty.Register("SelectedPointTextY", typeof(double), typeof(TexturePositionControl), new PropertyMetadata(0.0));

        /// <summary>
        /// Receives a Point of the selected values when a drag completes or a typed value is
        /// accepted. PreviewPositionChangedCommand gets one on each drag step instead.
        /// </summary>
        public static readonly DependencyProperty PositionChangedCommandProperty =
            DependencyProperty.Register("PositionChangedCommand", typeof(ICommand), typeof(TexturePositionControl));

        public static readonly DependencyProperty PreviewPositionChangedCommandProperty =
            DependencyProperty.Register("PreviewPositionChangedCommand", typeof(ICommand), typeof(TexturePositionControl));

        public double CurrentPointX
        {
            get => (double)GetValue(CurrentPointXProperty);
            set => SetValue(CurrentPointXProperty, value);
        }

        public double CurrentPointY
        {
            get => (double)GetValue(CurrentPointYProperty);
            set => SetValue(CurrentPointYProperty, value);
        }

        public double SelectedPointX
        {
            get => (double)GetValue(SelectedPointXProperty);
            set => SetValue(SelectedPointXProperty, value);
        }

        public double SelectedPointY
        {
            get => (double)GetValue(SelectedPointYProperty);
            set => SetValue(SelectedPointYProperty, value);
        }

        public double SelectedPointTextX
        {
            get => (double)GetValue(SelectedPointTextXProperty);
            set => SetValue(SelectedPointTextXProperty, value);
        }

        public double SelectedPointTextY
        {
            get => (double)GetValue(SelectedPointTextYProperty);
            set => SetValue(SelectedPointTextYProperty, value);
        }

        public ICommand PositionChangedCommand
        {
            get => (ICommand)GetValue(PositionChangedCommandProperty);
            set => SetValue(PositionChangedCommandProperty, value);
        }

        public ICommand PreviewPositionChangedCommand
        {
            get => (ICommand)GetValue(PreviewPositionChangedCommandProperty);
            set => SetValue(PreviewPositionChangedCommandProperty, value);
        }
        #endregion

        #region Constructor
        public TexturePositionControl()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }
        #endregion

        #region Drawing position pad
        /// <summary>
        /// Drawing waits for Loaded because the canvas has no ActualWidth or ActualHeight before
        /// layout. SetTexturePosition is hooked only if the DataContext is already a
        /// TexturePositionViewModel at this point.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DrawCoordinateSystem();

            if (DataContext is TexturePositionViewModel vm)
                vm.SetTexturePosition += OnPositionSetted;

            // Places the selection from the bound starting position, so it shows before any user
            // input.
            OnPositionSetted(new Point(CurrentPointX, CurrentPointY));
        }

        /// <summary>
        /// Adds thin grid lines every 29 pixels, then two thicker axis lines through the middle,
        /// added last so they sit above the grid.
        /// </summary>
        private void DrawCoordinateSystem()
        {
            double width = PositionCanvas.ActualWidth;
            double height = PositionCanvas.ActualHeight;
            double middleHeight = width / 2;
            double middleWidth = height / 2;
            const int step = 29;

            var accentBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#242424");
            var simpleBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#121212");

            // A grid line is skipped when it falls exactly on middleHeight. With a width of 290,
            // middleHeight is 145 = 5 × 29, so x = 145 is left to the axis line.
            for (double x = step; x < width; x += step)
            {
                if (x != middleHeight)
                    PositionCanvas.Children.Add(new Line
                    {
                        X1 = x,
                        Y1 = 0,
                        X2 = x,
                        Y2 = height,
                        StrokeEndLineCap = PenLineCap.Round,
                        StrokeStartLineCap = PenLineCap.Round,
                        StrokeThickness = 1,
                        Stroke = simpleBrush
                    });
            }

            for (double y = step; y < height; y += step)
            {
                if (y != middleWidth)
                    PositionCanvas.Children.Add(new Line
                    {
                        X1 = 0,
                        Y1 = y,
                        X2 = width,
                        Y2 = y,
                        StrokeEndLineCap = PenLineCap.Round,
                        StrokeStartLineCap = PenLineCap.Round,
                        StrokeThickness = 1,
                        Stroke = simpleBrush
                    });
            }

            // Vertical axis at middleHeight, which is half the width.
            PositionCanvas.Children.Add(new Line
            {
                X1 = middleHeight,
                Y1 = 0,
                X2 = middleHeight,
                Y2 = height,
                StrokeEndLineCap = PenLineCap.Round,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeThickness = 2,
                Stroke = accentBrush
            });

            // Horizontal axis at middleWidth, which is half the height.
            PositionCanvas.Children.Add(new Line
            {
                X1 = 0,
                Y1 = middleWidth,
                X2 = width,
                Y2 = middleWidth,
                StrokeEndLineCap = PenLineCap.Round,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeThickness = 2,
                Stroke = accentBrush
            });
        }
        #endregion

        #region Logic

        /// <summary>
        /// Each drag step moves the thumb and sends only a preview. The final command waits for the
        /// drag to complete.
        /// </summary>
        private void MoveThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            DragTexture(e.HorizontalChange, e.VerticalChange);
            RaisePreviewPositionChanged();
        }

        private void MoveCompletedDragDelta(object sender, DragCompletedEventArgs e)
        {
            RaisePositionChanged();
        }

        /// <summary>
        /// Starts from the thumb's current offset in the canvas, so deltas accumulate across steps
        /// without any stored state.
        /// </summary>
        private void DragTexture(double horizontalChange, double verticalChange)
        {
            var point = SelectionGrid.TranslatePoint(new Point(0, 0), PositionCanvas);
            var selectionLocationX = point.X;
            var selectionLocationY = point.Y;
            var newLocationX = selectionLocationX + horizontalChange;
            var newLocationY = selectionLocationY + verticalChange;

            // Keeps the thumb fully inside Container. For a container 240 wide and a thumb 40
            // wide, X is held between 0 and 200.
            if (newLocationX < 0)
            {
                newLocationX = 0;
            }
            else if (newLocationX + SelectionGrid.Width > Container.ActualWidth)
            {
                newLocationX = Container.ActualWidth - SelectionGrid.Width;
            }

            if (newLocationY < 0)
            {
                newLocationY = 0;
            }
            else if (newLocationY + SelectionGrid.Height > Container.ActualHeight)
            {
                newLocationY = Container.ActualHeight - SelectionGrid.Height;
            }

            Canvas.SetLeft(SelectionGrid, newLocationX);
            Canvas.SetTop(SelectionGrid, newLocationY);

            // Maps the offset onto -180..180 and truncates toward zero. With the range 0..200 the
            // scale is 360/200 = 1.8, so X 100 gives 0. Y maps reversed with scale -1.8, so Y 0
            // gives 180 and Y 200 gives -180.
            SelectedPointX = (int)Rescale(0, (Container.ActualWidth - SelectionGrid.Width), MinScale, MaxScale,
                newLocationX);
            SelectedPointY = (int)Rescale(0, (Container.ActualHeight - SelectionGrid.Height), MaxScale, MinScale,
                newLocationY);
            SelectedPointTextX = SelectedPointX;
            SelectedPointTextY = SelectedPointY;
        }

        /// <summary>
        /// Handles a position set from outside. The values are taken as given, without clamping,
        /// the thumb is moved to match, and no command is fired.
        /// </summary>
        private void OnPositionSetted(Point point)
        {
            SelectedPointX = point.X;
            SelectedPointY = point.Y;
            SelectedPointTextX = SelectedPointX;
            SelectedPointTextY = SelectedPointY;
            RedrawSelection();
        }

        /// <summary>
        /// Multiplies by the scale without subtracting originalScaleStart, which matches the
        /// callers here, all of which pass 0. If the original range has zero length, the result is
        /// infinite or NaN.
        /// </summary>
        public double Rescale(double originalScaleStart, double originalScaleEnd, double newScaleStart, double newScaleEnd, double value)
        {
            var scale = (newScaleEnd - newScaleStart) / (originalScaleEnd - originalScaleStart);
            return value * scale + newScaleStart;
        }

        /// <summary>
        /// Inverse of Rescale. With scale 1.8 and newScaleStart -180, a value of 0 gives (0 + 180)
        /// / 1.8 = 100 pixels.
        /// </summary>
        public double RescaleBack(double originalScaleStart, double originalScaleEnd, double newScaleStart, double newScaleEnd, double rescaledValue)
        {
            var scale = (newScaleEnd - newScaleStart) / (originalScaleEnd - originalScaleStart);
            return (rescaledValue - newScaleStart) / scale;
        }

        /// <summary>
        /// Text that does not parse as a double leaves the selection unchanged and sends nothing.
        /// </summary>
        private void OnLostFocusX(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse((e.OriginalSource as TextBox)?.Text, out var newTextValue))
            {
                return;
            }

            // Clamped first, so 250 becomes 180 before the thumb is redrawn and the final command
            // runs.
            SelectedPointTextX = GetNewValue(newTextValue);
            SelectedPointX = SelectedPointTextX;
            RedrawSelection();
            RaisePositionChanged();
        }

        private void OnLostFocusY(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse((e.OriginalSource as TextBox)?.Text, out var newTextValue))
            {
                return;
            }

            SelectedPointTextY = GetNewValue(newTextValue);
            SelectedPointY = SelectedPointTextY;
            RedrawSelection();
            RaisePositionChanged();
        }

        /// <summary>
        /// Converts the selected values back to canvas offsets with the same ranges DragTexture
        /// uses, so dragging and typing place the thumb the same way.
        /// </summary>
        private void RedrawSelection()
        {
            var onCanvasX = RescaleBack(0, (Container.ActualWidth - SelectionGrid.Width), MinScale, MaxScale, SelectedPointX);
            var onCanvasY = RescaleBack(0, (Container.ActualHeight - SelectionGrid.Height), MaxScale, MinScale, SelectedPointY);

            Canvas.SetLeft(SelectionGrid, onCanvasX);
            Canvas.SetTop(SelectionGrid, onCanvasY);
        }

        /// <summary>
        /// An unbound command is simply skipped, and CanExecute is not checked before running it.
        /// </summary>
        private void RaisePositionChanged()
        {
            PositionChangedCommand?.Execute(new Point(SelectedPointX, SelectedPointY));
        }

        private void RaisePreviewPositionChanged()
        {
            PreviewPositionChangedCommand?.Execute(new Point(SelectedPointX, SelectedPointY));
        }

        /// <summary>
        /// Clamps a typed value into MinScale..MaxScale. -200 returns -180, and values inside the
        /// range pass through unchanged.
        /// </summary>
        private static double GetNewValue(double newValue)
        {
            double newTextValue = newValue;

            if (newValue > MaxScale)
            {
                newTextValue = MaxScale;
            }
            else if (newValue < MinScale)
            {
                newTextValue = MinScale;
            }

            return newTextValue;
        }
        #endregion
    }
}
