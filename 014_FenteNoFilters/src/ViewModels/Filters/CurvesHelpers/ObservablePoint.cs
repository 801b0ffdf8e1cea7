using System;
using System.Windows;

using Prism.Commands;

using Common.MVVM;

namespace FenteNo.Filters.ViewModels.Filters.CurvesHelpers
{
    /// <summary>
    /// A draggable curve knot. X and Y are kept normalized; Left and Top convert them to container
    /// pixels for display.
    /// </summary>
    public class ObservablePoint : ObservableItem
    {
        /// <summary>
        /// Display positions are clamped to 2.5%..97.5% of the container so a knot at 0 or 1 stays
        /// fully visible. Example: X = 0 in a 200-wide container gives Left = 5.
        /// </summary>
        private const double _minUILimit = 0.025;
        private const double _maxUILimit = 0.975;

        private int _index = 0;
        /// <summary>
        /// The unique point ID number which also denotes its position in the knots collection
        /// </summary>
        public int Index
        {
            get => _index;
            set
            {
                _index = value;
                RaisePropertyChanged();
            }
        }

        private double _x = 0;
        /// <summary>
        /// The X coordinate of the point, normalized to the value between 0.0 and 1.0
        /// </summary>
        public double X
        {
            get => _x;
            set
            {
                // Equal values raise no notification; Left and Top are not raised here, only by
                // MoveTo.
                if (_x == value)
                {
                    return;
                }
                _x = value;
                RaisePropertyChanged();
            }
        }

        private double _y = 0;
        /// <summary>
        /// The Y coordinate of the point, normalized to the value between 0.0 and 1.0
        /// </summary>
        public double Y
        {
            get => _y;
            set
            {
                if (_y == value)
                {
                    return;
                }
                _y = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The X coordinate of the center of the point inside a container measured in
        /// device-independent pixels
        /// </summary>
        public double Left => Math.Clamp(_x, _minUILimit, _maxUILimit) * _containerWidth;

        /// <summary>
        /// The Y coordinate of the center of the point inside a container measured in
        /// device-independent pixels
        /// </summary>
        public double Top => (1 - Math.Clamp(_y, _minUILimit, _maxUILimit)) * _containerHeight;

        private double _containerWidth = 0;
        private double _containerHeight = 0;

        private bool _isHover = false;
        /// <summary>
        /// <c>true</c> => The control is being hovered by the mouse
        /// </summary>
        public bool IsHover
        {
            get => _isHover;
            set => SetProperty(ref _isHover, value);
        }

        private bool _isChecked = false;
        /// <summary>
        /// <c>true</c> => The control is selected/checked for removal
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value, OnIsCheckedChanged);
        }

        private DelegateCommand? _mouseEnterCommand;
        public DelegateCommand MouseEnterCommand => _mouseEnterCommand ??= new(()
            =>
            {
                OnMouseEnterLeaveCommandExecute(true);
            });

        private DelegateCommand? _mouseLeaveCommand;
        public DelegateCommand MouseLeaveCommand => _mouseLeaveCommand ??= new(()
            =>
            {
                OnMouseEnterLeaveCommandExecute(false);
            });

        /// <summary>
        /// Constructors set fields directly, so no change notifications are raised during creation.
        /// </summary>
        public ObservablePoint(double x, double y, double containerWidth, double containerHeight)
        {
            _containerWidth = containerWidth;
            _containerHeight = containerHeight;

            _x = x;
            _y = y;
        }

        public ObservablePoint(Point donor, double containerWidth, double containerHeight)
        {
            _containerWidth = containerWidth;
            _containerHeight = containerHeight;

            _x = donor.X;
            _y = donor.Y;
        }

        /// <summary>
        /// Raises Left and Top explicitly because they are computed and do not notify on their own.
        /// </summary>
        public void MoveTo(double x, double y)
        {
            X = x;
            Y = y;

            RaisePropertyChanged(nameof(Left));
            RaisePropertyChanged(nameof(Top));
        }

        public void MoveTo(Point point)
        {
            MoveTo(point.X, point.Y);
        }

        /// <summary>
        /// Unchanged, raw coordinate of the point
        /// </summary>
        public Point ToCalibratedPoint() => new(_x, _y);

        /// <summary>
        /// Changes coordinates, so that the point could be applied to Canvas object
        /// </summary>
        public Point ToPoint() => new(_x * _containerWidth, (1 - _y) * _containerHeight);

        /// <summary>
        /// Listeners receive the knot and whether the mouse is over it, on both enter and leave.
        /// </summary>
        private void OnMouseEnterLeaveCommandExecute(bool value)
        {
            IsHover = value;
            SelectedKnotChanged?.Invoke(this, value);
        }

        public event Action<ObservablePoint, bool>? SelectedKnotChanged = null;

        /// <summary>
        /// A check change reuses the hover event with the current hover state so listeners can
        /// re-evaluate the selection.
        /// </summary>
        private void OnIsCheckedChanged()
        {
            SelectedKnotChanged?.Invoke(this, IsHover);
        }
    }
}
