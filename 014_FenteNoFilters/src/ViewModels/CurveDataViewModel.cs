/*
 * Edits one colour channel's tone curve. A flat float list held by an OptionalDataModel is turned
 * into knots inside a CurveDataModel, and those knots are shown as draggable points plus a
 * polyline path scaled to the display size. Data comes in through ReadDataFromModel, both at
 * construction and whenever the model reports a new value. Data goes out through GetCurve, either
 * via PreviewUpdate (no history) during drags and slider movement or via Update (saved to history)
 * on release and committed values. The mouse commands share _draggingKnotIndex and
 * _pointBeforeDrag: mouse-down sets them, mouse-move reads them and mouse-up clears them. Black,
 * White and Gray mirror the CurveDataModel's events, and RenderCurve must run after every knot
 * change so VisiblePoints and LineSegments stay in step with the knots.
 */
using Common.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels.Filters.CurvesHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Filters.Helpers;

namespace FenteNo.Filters.ViewModels
{
    public class CurveDataViewModel : ObservableItem
    {
        /// <summary>
        /// Knot coordinates are normalized to the range 0..1 on both axes, and these bounds are
        /// used for clamping and as the default black and white.
        /// </summary>
        private const double _minLimit = 0;
        private const double _maxLimit = 1;
        /// <summary>
        /// FixEqualXPositions uses this offset to separate neighbouring knots that share an X
        /// before they go into the spline.
        /// </summary>
        private const double _minDeltaX = 0.001;

        /// <summary>
        /// Translated once per instance; SetHintDependingOnType picks one of these by histogram
        /// type.
        /// </summary>
        private readonly string _hintAllChannels = "All channels".Translate();
        private readonly string _hintRedChannels = "Edit Red channel".Translate();
        private readonly string _hintGreenChannels = "Edit Green channel".Translate();
        private readonly string _hintBlueChannels = "Edit Blue channel".Translate();

        /// <summary>
        /// Serialized layout: element 0 is the gray/power value, followed by X,Y pairs, one per
        /// knot.
        /// </summary>
        private readonly OptionalDataModel<List<float>> _model;
        private readonly CurveDataModel _data;
        private readonly double _displayWidth;
        private readonly double _displayHeight;
        private double _gray = 0.5;
        private double _black;
        private double _white = 1;
        private Point _startPoint;
        /// <summary>
        /// Position recorded at knot mouse-down; mouse-up commits to history only if the release
        /// point differs from it. It stays null after a click that creates a knot, so that release
        /// always commits.
        /// </summary>
        private Point? _pointBeforeDrag;
        private PathSegmentCollection _lineSegments;
        private ObservableCollection<ObservablePoint> _visiblePoints = new ObservableCollection<ObservablePoint>();
        private bool _isChanged;
        private RectangleGeometry _rect;
        /// <summary>
        /// -1 means no drag is in progress; otherwise it indexes both _data.Knots and
        /// VisiblePoints.
        /// </summary>
        private int _draggingKnotIndex = -1;
        private ObservablePoint _selectedPoint;
        private DelegateCommand<bool?> _whiteValueMouseEnterLeaveCommand;
        private DelegateCommand<bool?> _blackValueMouseEnterLeaveCommand;
        private DelegateCommand<double?> _whiteValuePreviewUpdateCommand;
        private DelegateCommand<double?> _blackValuePreviewUpdateCommand;
        private DelegateCommand<double?> _grayValuePreviewUpdateCommand;
        private DelegateCommand<double?> _whiteValueUpdateCommand;
        private DelegateCommand<double?> _blackValueUpdateCommand;
        private DelegateCommand<double?> _grayValueUpdateCommand;

        public SolidColorBrush Color { get; set; }
        public string Hint { get; private set; }
        public HistogramEnum HistogramType { get; }
        public double LineThickness { get; }

        public ObservableCollection<ObservablePoint> VisiblePoints
        {
            get => _visiblePoints;
            set => SetProperty(ref _visiblePoints, value);
        }

        public RectangleGeometry Rect
        {
            get => _rect;
            set => SetProperty(ref _rect, value);
        }

        public ObservablePoint SelectedPoint
        {
            get => _selectedPoint;
            set => SetProperty(ref _selectedPoint, value);
        }

        /// <summary>
        /// Changes within the IsCloseTo tolerance are ignored, so no notification is raised. The
        /// setter is private: only the commit commands use it, while the data-model event handlers
        /// write the field directly.
        /// </summary>
        public double Gray
        {
            get => _gray;
            private set
            {
                if (!_gray.IsCloseTo(value))
                {
                    _gray = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double Black
        {
            get => _black;
            private set
            {
                if (!_black.IsCloseTo(value))
                {
                    _black = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double White
        {
            get => _white;
            private set
            {
                if (!_white.IsCloseTo(value))
                {
                    _white = value;
                    RaisePropertyChanged();
                }
            }
        }

        public Point StartPoint
        {
            get => _startPoint;
            set => SetProperty(ref _startPoint, value);
        }

        public PathSegmentCollection LineSegments
        {
            get => _lineSegments;
            set => SetProperty(ref _lineSegments, value);
        }

        public bool IsChanged
        {
            get => _isChanged;
            set => SetProperty(ref _isChanged, value);
        }

        public DelegateCommand<Point?> ContainerMouseMoveCommand { get; set; }
        public DelegateCommand<Point?> ContainerMouseDownCommand { get; set; }
        public DelegateCommand<Point?> KnotMouseDownCommand { get; set; }
        public DelegateCommand<Point?> KnotMouseUpCommand { get; set; }
        public DelegateCommand<Point?> KnotMouseDoubleClickCommand { get; set; }

        /// <summary>
        /// Each command is created lazily on first access through ??= and reused afterwards.
        /// </summary>
        public DelegateCommand<bool?> WhiteValueMouseEnterLeaveCommand => _whiteValueMouseEnterLeaveCommand ??= new DelegateCommand<bool?>(OnWhiteValueMouseEnterLeaveCommandExecute);
        public DelegateCommand<bool?> BlackValueMouseEnterLeaveCommand => _blackValueMouseEnterLeaveCommand ??= new DelegateCommand<bool?>(OnBlackValueMouseEnterLeaveCommandExecute);
        public DelegateCommand<double?> WhiteValuePreviewUpdateCommand => _whiteValuePreviewUpdateCommand ??= new DelegateCommand<double?>(WhiteValuePreviewUpdateCommandExecute);
        public DelegateCommand<double?> BlackValuePreviewUpdateCommand => _blackValuePreviewUpdateCommand ??= new DelegateCommand<double?>(BlackValuePreviewUpdateCommandExecute);
        public DelegateCommand<double?> GrayValuePreviewUpdateCommand => _grayValuePreviewUpdateCommand ??= new DelegateCommand<double?>(GrayValuePreviewUpdateCommandExecute);
        public DelegateCommand<double?> WhiteValueUpdateCommand => _whiteValueUpdateCommand ??= new DelegateCommand<double?>(WhiteValueUpdateCommandExecute);
        public DelegateCommand<double?> BlackValueUpdateCommand => _blackValueUpdateCommand ??= new DelegateCommand<double?>(BlackValueUpdateCommandExecute);
        public DelegateCommand<double?> GrayValueUpdateCommand => _grayValueUpdateCommand ??= new DelegateCommand<double?>(GrayValueUpdateCommandExecute);

        /// <summary>
        /// The _data event subscriptions come before ReadDataFromModel, so adjuster changes made
        /// while loading already reach Black, White and Gray. The RectangleGeometry uses corner
        /// radii of 6.
        /// </summary>
        public CurveDataViewModel(
            OptionalDataModel<List<float>> model,
            Color color,
            HistogramEnum histogramType,
            double displayWidth,
            double displayHeight,
            double lineThickness)
        {
            _model = model;
            _data = new CurveDataModel();
            _data.MinXChanged += OnMinXChanged;
            _data.MaxXChanged += OnMaxXChanged;
            _data.PowerChanged += OnPowerChanged;
            Color = new SolidColorBrush(color);
            _displayWidth = displayWidth;
            _displayHeight = displayHeight;

            Rect = new RectangleGeometry(new Rect
            {
                X = 0,
                Y = 0,
                Width = _displayWidth,
                Height = _displayHeight
            }, 6, 6);
            RaisePropertyChanged(nameof(Rect));

            HistogramType = histogramType;
            LineThickness = lineThickness;
            ContainerMouseMoveCommand = new DelegateCommand<Point?>(ContainerMouseMoveCommandExecute);
            ContainerMouseDownCommand = new DelegateCommand<Point?>(ContainerMouseDownCommandExecute);
            KnotMouseDownCommand = new DelegateCommand<Point?>(KnotMouseDownCommandExecute);
            KnotMouseUpCommand = new DelegateCommand<Point?>(KnotMouseUpCommandExecute);
            KnotMouseDoubleClickCommand = new DelegateCommand<Point?>(KnotMouseDoubleClickCommandExecute);
            // ValueChanged re-reads the stored curve, while ValueRecreated discards it and
            // restores defaults.
            _model.ValueChanged += OnValueChanged;
            _model.ValueRecreated += OnValueReset;
            ReadDataFromModel();
            SetHintDependingOnType(HistogramType);
        }

        /// <summary>
        /// These handlers write the backing field directly and always notify, skipping the
        /// IsCloseTo check the private setters apply.
        /// </summary>
        private void OnMinXChanged(double newX)
        {
            _black = newX;
            RaisePropertyChanged(nameof(Black));
        }

        private void OnMaxXChanged(double newX)
        {
            _white = newX;
            RaisePropertyChanged(nameof(White));
        }

        private void OnPowerChanged(double power)
        {
            _gray = power;
            RaisePropertyChanged(nameof(Gray));
        }

        /// <summary>
        /// Resets the data model and the three adjuster values, then redraws. IsChanged is forced
        /// to false last, overriding the value that RenderCurve's SetIsChanged computes.
        /// </summary>
        public void SetDefaultValues()
        {
            _data.SetDefault();
            _gray = _data.Power;
            _black = _minLimit;
            _white = _maxLimit;
            RaisePropertyChanged(nameof(Gray));
            RaisePropertyChanged(nameof(Black));
            RaisePropertyChanged(nameof(White));
            RenderCurve();
            IsChanged = false;
        }

        private void SetIsChanged()
        {
            // Compares the data against its defaults, not against what was last saved to the
            // model.
            IsChanged = _data.DiffersFromDefault();
        }

        /// <summary>
        /// Fewer than 5 floats means there is no gray plus two knots, so defaults are used.
        /// Example: [0.5, 0, 0, 1, 1] gives gray 0.5 and knots (0,0) and (1,1).
        /// </summary>
        private void ReadDataFromModel()
        {
            var curveData = _model.Value;

            if (curveData == null || curveData.Count < 5)
            {
                SetDefaultValues();
                return;
            }

            // store the Adjuster value (gamma value)
            float gray = curveData[0];

            // store the knots loaded
            List<Point> newKnots = new List<Point>();

            // Steps over X,Y pairs starting at index 1. With 6 floats, i takes 1 and 3 and then
            // stops at 5, so an unpaired trailing float is ignored.
            for (int i = 1; i < curveData.Count - 1; i += 2)
            {
                Point knot = new Point(curveData[i], curveData[i + 1]);

                // Out-of-range stored coordinates are clamped into 0..1 before they become knots.
                knot.X = Math.Max(_minLimit, Math.Min(knot.X, _maxLimit));
                knot.Y = Math.Max(_minLimit, Math.Min(knot.Y, _maxLimit));

                newKnots.Add(knot);
            }

            // Returns without any work when the incoming gray matches exactly and the knots have
            // the same count and the same point set (AreEqual ignores order).
            if (_data.Knots != null && gray == _gray && _data.Knots.Count == newKnots.Count && AreEqual(_data.Knots, newKnots))
            {
                return;
            }

            _data.Knots = newKnots;
            // Black and white are derived from the first and last knot X before the power is
            // applied.
            SetWhiteBlack();

            // The power adjuster is touched only when the stored gray differs from the current
            // one.
            if (gray != _gray)
            {
                _data.SetPowerAdjuster(gray);
                SetIsChanged();
            }

            RenderCurve();
        }

        /// <summary>
        /// Needs at least two knots, and uses the X of the first and last knot in list order.
        /// </summary>
        private void SetWhiteBlack()
        {
            if (_data.Knots == null)
            {
                return;
            }
            
            if (_data.Knots.Count <= 1)
            {
                return;
            }

            _data.SetBlackAdjuster(_data.Knots[0].X);
            _data.SetWhiteAdjuster(_data.Knots[^1].X);
        }

        /// <summary>
        /// Inverse of the layout read by ReadDataFromModel. The gray value comes from the _gray
        /// mirror, so two knots produce 5 floats.
        /// </summary>
        private List<float> GetCurve()
        {
            var res = new List<float> { (float)_gray };

            foreach (Point point in _data.Knots)
            {
                res.Add((float)point.X);
                res.Add((float)point.Y);
            }

            return res;
        }

        private void OnValueReset()
        {
            SetDefaultValues();
        }

        private void OnValueChanged()
        {
            ReadDataFromModel();
        }

        /// <summary>
        /// Matches the count of visible points to the knots, moves each visible point to its
        /// clamped knot, then builds the spline from the clamped copies using _data.Bend and maps
        /// it to container pixels.
        /// </summary>
        private void RenderCurve()
        {
            AddOrRemovePoints();

            List<Point> modifiedPoints = new List<Point>();

            for (int i = 0; i < _data.Knots.Count; i++)
            {
                Point modifiedPoint = ModifyPoint(_data.Knots[i]);

                VisiblePoints[i].MoveTo(modifiedPoint.X, modifiedPoint.Y);
                modifiedPoints.Add(modifiedPoint);
            }

            FixEqualXPositions(modifiedPoints);

            List<Point> splinePoints = CalculateSpline(modifiedPoints, _data.Bend);

            LineSegments = GetPolyLineSegments(splinePoints);
            // Uses the first spline point as the path start, so the helper must return at least
            // one point.
            StartPoint = MapPointToContainer(splinePoints[0]);
            SetIsChanged();
        }

        /// <summary>
        /// Single pass that shifts the earlier of two equal-X neighbours to the right. Example: X
        /// values 0.3, 0.3 become 0.301, 0.3. Only the spline input changes; the knots and visible
        /// points keep their positions.
        /// </summary>
        private static void FixEqualXPositions(List<Point> modifiedPoints)
        {
            for (int i = 0; i < modifiedPoints.Count - 1; i++)
            {
                if (modifiedPoints[i].X == modifiedPoints[i + 1].X)
                {
                    modifiedPoints[i] = new Point(modifiedPoints[i].X + _minDeltaX, modifiedPoints[i].Y);
                }
            }
        }

        /// <summary>
        /// New visible points are appended at the end and subscribed, and surplus ones are removed
        /// from the front and unsubscribed. RenderCurve then repositions every point by index, so
        /// points map to knots purely by position.
        /// </summary>
        private void AddOrRemovePoints()
        {
            int delta = _data.Knots.Count - VisiblePoints.Count;

            if (delta > 0)
            {
                for (int i = 0; i < delta; i++)
                {
                    var point = new ObservablePoint(0, 0, _displayWidth, _displayHeight);
                    point.SelectedKnotChanged += OnSelectedKnotChanged;

                    VisiblePoints.Add(point);
                }
            }
            else
            {
                for (int i = 0; i < -delta; i++)
                {
                    // Guards RemoveAt(0) in case the collection empties before the loop ends.
                    if (VisiblePoints.Any())
                    {
                        VisiblePoints[0].SelectedKnotChanged -= OnSelectedKnotChanged;
                        VisiblePoints.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Clamps displayed position of points.
        /// </summary>
        /// <param name="point">Point to modify.</param>
        /// <returns>Modified point (clamped).</returns>
        private static Point ModifyPoint(Point point)
        {
            double newPointX = point.X;
            double newPointY = point.Y;

            if (point.X < 0)
            {
                newPointX = 0;
            }

            if (point.Y < 0)
            {
                newPointY = 0;
            }

            if (point.X > 1)
            {
                newPointX = 1;
            }

            if (point.Y > 1)
            {
                newPointY = 1;
            }

            return new Point(newPointX, newPointY);
        }

        private static List<Point> CalculateSpline(List<Point> points, double power)
        {
            return SplineHelper.CreatePreparedSplineCurve(points, 1000, SplineHelper.PowerFunction(power));
        }

        private PathSegmentCollection GetPolyLineSegments(List<Point> splinePoints)
        {
            var lineSegments = new PathSegmentCollection();
            var points = new List<Point>();

            foreach (Point splinePoint in splinePoints)
            {
                points.Add(MapPointToContainer(splinePoint));
            }

            var polyLineSegment = new PolyLineSegment(points, true);
            lineSegments.Add(polyLineSegment);

            return lineSegments;
        }

        /// <summary>
        /// The incoming point is compared in the same normalized units as the knots, and the
        /// difference is scaled to pixels with a 9-pixel tolerance per axis. The first knot in list
        /// order within range wins. Example: with width 300, an X difference below 0.03 matches.
        /// </summary>
        private int GetKnotIndexFromPoint(Point point)
        {
            int i = 0;

            foreach (Point knot in _data.Knots)
            {
                if (Math.Abs(point.X - knot.X) * _displayWidth < 9 && Math.Abs(point.Y - knot.Y) * _displayHeight < 9)
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        /// <summary>
        /// Scales to pixels and flips Y so that 1 is at the top. Example: (0.25, 0.75) with width
        /// 200 and height 100 maps to (50, 25).
        /// </summary>
        private Point MapPointToContainer(Point point)
        {
            return new Point(point.X * _displayWidth, (1 - point.Y) * _displayHeight);
        }

        /// <summary>
        /// Only acts while a drag is in progress. MoveKnotToPoint can return a different index for
        /// the moved knot, so the checked state moves from the old index to the new one.
        /// </summary>
        private void ContainerMouseMoveCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }

            if (_draggingKnotIndex == -1)
            {
                return;
            }
            
            int prevDraggingKnotIndex = _draggingKnotIndex;
            _draggingKnotIndex = _data.MoveKnotToPoint(_draggingKnotIndex, point.Value);

            if (prevDraggingKnotIndex != _draggingKnotIndex)
            {
                SetKnotAsChecked(prevDraggingKnotIndex, false);
                SetKnotAsChecked(_draggingKnotIndex, true);
            }

            PreviewUpdate();
        }

        /// <summary>
        /// A press on an existing knot starts a drag and records the press position. A press
        /// elsewhere adds a knot unless 10 already exist; in that case _draggingKnotIndex stays -1,
        /// so moves do nothing.
        /// </summary>
        private void ContainerMouseDownCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }
            
            _draggingKnotIndex = GetKnotIndexFromPoint(point.Value);
            
            if (_draggingKnotIndex == -1)
            {
                // limit number of points to 10
                if (_data.Knots.Count >= 10)
                {
                    return;
                }

                _draggingKnotIndex = _data.AddKnot(point.Value);
                PreviewUpdate();
                // Clearing the point keeps _pointBeforeDrag unset, so the following mouse-up
                // always commits the new knot to history.
                point = null;
            }

            SetKnotAsChecked(_draggingKnotIndex, true);

            if (point != null)
            {
                _pointBeforeDrag = new Point(point.Value.X, point.Value.Y);
            }
        }

        /// <summary>
        /// If the hit test misses, the index is -1 and SetKnotAsChecked ignores it, but the press
        /// position is still recorded.
        /// </summary>
        private void KnotMouseDownCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }

            _draggingKnotIndex = GetKnotIndexFromPoint(point.Value);
            SetKnotAsChecked(_draggingKnotIndex, true);

            if (point != null)
            {
                _pointBeforeDrag = new Point(point.Value.X, point.Value.Y);
            }
        }

        /// <summary>
        /// Unchecks the dragged point without clearing SelectedPoint, commits only when the point
        /// moved or no press position was recorded, then resets the drag state. The analytics call
        /// runs on every non-null release.
        /// </summary>
        private void KnotMouseUpCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }
            
            if ( _draggingKnotIndex != -1 && _draggingKnotIndex < VisiblePoints.Count)
            {
                VisiblePoints[_draggingKnotIndex].IsChecked = false;
            }

            if (point != null)
            {
                if (!_pointBeforeDrag.HasValue || _pointBeforeDrag.Value != point.Value)
                {
                    Update();
                }
            }

            _pointBeforeDrag = null;
            _draggingKnotIndex = -1;
            _model.SaveAnalyticsData(string.Empty); // add to analytics
        }

        /// <summary>
        /// ResetKnotAt reports whether anything changed, and history is written only in that case.
        /// </summary>
        private void KnotMouseDoubleClickCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }

            int knotIndex = GetKnotIndexFromPoint(point.Value);
            // no point on CurrentPosition
            if (knotIndex == -1)
            {
                return;
            }

            SetKnotAsChecked(knotIndex, false);

            if (_data.ResetKnotAt(knotIndex))
            {
                Update();
            }
        }

        /// <summary>
        /// The white value hovers the last visible point and the black value hovers the first,
        /// matching SetWhiteBlack, which takes white and black from the last and first knots.
        /// </summary>
        private void OnWhiteValueMouseEnterLeaveCommandExecute(bool? value)
        {
            if (value.HasValue)
            {
                OnSelectedKnotHover(VisiblePoints.LastOrDefault(), value.Value);
            }
        }

        private void OnBlackValueMouseEnterLeaveCommandExecute(bool? value)
        {
            if (value.HasValue)
            {
                OnSelectedKnotHover(VisiblePoints.FirstOrDefault(), value.Value);
            }
        }

        private void OnSelectedKnotHover(ObservablePoint knot, bool value)
        {
            if (knot != null)
            {
                knot.IsHover = value;
                SelectedPoint = value ? knot : null;
            }
        }

        /// <summary>
        /// Values close to the current White are skipped. The property itself is not assigned here;
        /// it changes only if _data raises MaxXChanged.
        /// </summary>
        private void WhiteValuePreviewUpdateCommandExecute(double? value)
        {
            if (!value.HasValue
                || value.Value.IsCloseTo(White))
            {
                return;
            }

            _data.SetWhiteAdjuster(value.Value);
            PreviewUpdate();
        }

        /// <summary>
        /// Committing sets the property first, then the adjuster, then saves the curve to history
        /// through Update.
        /// </summary>
        private void WhiteValueUpdateCommandExecute(double? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            White = value.Value;
            _data.SetWhiteAdjuster(value.Value);
            Update();
        }

        /// <summary>
        /// Values close to the current Gray are skipped. The property is only updated through
        /// _data's PowerChanged event.
        /// </summary>
        private void GrayValuePreviewUpdateCommandExecute(double? value)
        {
            if (!value.HasValue
                || value.Value.IsCloseTo(Gray))
            {
                return;
            }

            _data.SetPowerAdjuster(value.Value);
            PreviewUpdate();
        }

        private void GrayValueUpdateCommandExecute(double? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            Gray = value.Value;
            _data.SetPowerAdjuster(value.Value);
            Update();
        }

        /// <summary>
        /// Values close to the current Black are skipped. The property is only updated through
        /// _data's MinXChanged event.
        /// </summary>
        private void BlackValuePreviewUpdateCommandExecute(double? value)
        {
            if (!value.HasValue
                || value.Value.IsCloseTo(Black))
            {
                return;
            }

            _data.SetBlackAdjuster(value.Value);
            PreviewUpdate();
        }

        private void BlackValueUpdateCommandExecute(double? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            Black = value.Value;
            _data.SetBlackAdjuster(value.Value);
            Update();
        }

        /// <summary>
        /// Always redraws and writes the curve to the model with history, even when it is
        /// unchanged.
        /// </summary>
        private void Update()
        {
            RenderCurve();
            var curve = GetCurve();
            _model.UpdateValue(curve, saveToHistory: true);
        }

        /// <summary>
        /// Writes without history, and only when the model's current optional data is a
        /// List&lt;float&gt; that differs element by element. If no list is present yet, nothing is
        /// sent.
        /// </summary>
        private void PreviewUpdate()
        {
            RenderCurve();
            var curve = GetCurve();
            var optionalData = _model?.EffectData?.OptionalData as List<float>;

            if (optionalData != null
                && !curve.SequenceEqual(optionalData)) // no reason to update curve if it's the same
            {
                _model.UpdateValue(curve, saveToHistory: false);
            }
        }

        /// <summary>
        /// Set comparison through Except, which ignores order and how many times a point repeats.
        /// Example: [(0,0),(1,1)] equals [(1,1),(0,0)]. ReadDataFromModel separately checks that
        /// the counts match.
        /// </summary>
        private static bool AreEqual(List<Point> a, List<Point> b)
        {
            var onlyInA = a.Except(b).ToList();
            var onlyInB = b.Except(a).ToList();

            return !onlyInA.Any() && !onlyInB.Any();
        }

        /// <summary>
        /// Histogram types not listed leave Hint null.
        /// </summary>
        private void SetHintDependingOnType(HistogramEnum histogramType)
        {
            switch (histogramType)
            {
                case HistogramEnum.Red:
                    Hint = _hintRedChannels;
                    break;
                case HistogramEnum.Green:
                    Hint = _hintGreenChannels;
                    break;
                case HistogramEnum.Blue:
                    Hint = _hintBlueChannels;
                    break;
                case HistogramEnum.RGB:
                    Hint = _hintAllChannels;
                    break;
                default:
                    Hint = null;
                    break;
            }
        }

        /// <summary>
        /// Indexes outside VisiblePoints, including -1, are ignored. Checking a knot selects it and
        /// unchecking clears the selection.
        /// </summary>
        private void SetKnotAsChecked(int index, bool value)
        {
            if (index == -1 || index >= VisiblePoints.Count)
            {
                return;
            }

            VisiblePoints[index].IsChecked = value;
            ChangeSelectedKnot(value ? index : null);
        }

        /// <summary>
        /// Selects the visible point at the index, or clears the selection when the index is null,
        /// -1 or past the end.
        /// </summary>
        private void ChangeSelectedKnot(int? index)
        {
            SelectedPoint = index.HasValue && index != -1 && index < VisiblePoints.Count
                ? VisiblePoints[index.Value]
                : null;
        }

        /// <summary>
        /// Raised by each visible point added in AddOrRemovePoints; a true value selects that point
        /// and false clears the selection.
        /// </summary>
        private void OnSelectedKnotChanged(ObservablePoint knot, bool value)
        {
            SelectedPoint = value ? knot : null;
        }
    }
}
