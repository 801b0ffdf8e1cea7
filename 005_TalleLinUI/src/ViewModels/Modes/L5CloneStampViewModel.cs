using System;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Models.Zoom.Points;
using Common.MVVM;
using TalleLin.UI.Models.Modes.CloneStamp;
using TalleLin.UI.ViewModels.RightPanel.Instruments.CloneStamp;

namespace TalleLin.UI.ViewModels.Modes
{
    /// <summary>
    /// The clone and stamp mode's view over the image: a press with the source key held picks
    /// the point copied from; the first press without it sets the point copied to and starts a
    /// stroke, moves stroke while pressed and show the stamp's preview otherwise. The source and
    /// target marks follow the image as it is zoomed or moved.
    /// </summary>
    public class L5CloneStampViewModel : ObservableItem, INavigateAwareAsync
    {
        private readonly L5CloneStampModel _model;
        private bool _isStroking;
        private bool _hasClonePoint;
        private Point _clonePointPosition;
        private Point _stampPointPosition;

        public L5CloneStampViewModel(L5CloneStampModel model, CloneStampControlsViewModel controlsViewModel)
        {
            _model = model ?? throw new ArgumentNullException(nameof(model));
            ControlsViewModel = controlsViewModel;
            _model.ImageDataChanged += UpdatePointPositions;
            _model.EditReseted += OnEditReseted;
        }

        public CloneStampControlsViewModel ControlsViewModel { get; }

        public Point ClonePointPosition
        {
            get => _clonePointPosition;
            private set => SetProperty(ref _clonePointPosition, value);
        }

        public Point StampPointPosition
        {
            get => _stampPointPosition;
            private set => SetProperty(ref _stampPointPosition, value);
        }

        public bool HasClonePoint
        {
            get => _hasClonePoint;
            private set => SetProperty(ref _hasClonePoint, value);
        }

        public async Task OnNavigateToAsync()
        {
            await _model.OnNavigateToAsync();
            ControlsViewModel?.OnNavigateTo();
            UpdatePointPositions();
        }

        public async Task OnNavigateFromAsync()
        {
            StopStroke();
            ControlsViewModel?.OnNavigateFrom();
            _model.CompleteCloneAndStamp();
            // Finishing the mode drops the engine's points, so the next visit asks for a source.
            _model.ResetCloneStampPoints();
            OnEditReseted();
            await _model.OnNavigateFromAsync();
        }

        /// <summary>
        /// A press on the image: with the source key the point copied from, otherwise the start of
        /// a stroke, which needs a source point first.
        /// </summary>
        public void Press(ImagePoint point, bool isSourceKeyPressed)
        {
            _model.InitClone();
            if (isSourceKeyPressed)
            {
                _model.SetClonePoint(point);
                HasClonePoint = true;
            }
            else if (HasClonePoint)
            {
                _model.SetStampPoint(point);
                _isStroking = true;
                _model.StartStroke();
                _model.Stroke(point);
            }

            UpdatePointPositions();
        }

        public void Move(ImagePoint point)
        {
            if (_isStroking)
            {
                _model.Stroke(point);
            }
            else if (HasClonePoint)
            {
                _model.PreviewStamp(point);
            }
        }

        public void Release() => StopStroke();

        /// <summary>
        /// The pointer left the image: the stamp's preview goes.
        /// </summary>
        public void Leave() => _model.CancelPreview();

        private void StopStroke()
        {
            if (_isStroking)
            {
                _isStroking = false;
                _model.StopStroke();
            }
        }

        private void OnEditReseted()
        {
            HasClonePoint = false;
            UpdatePointPositions();
        }

        private void UpdatePointPositions()
        {
            ClonePointPosition = _model.ImagePointToPixelPoint(_model.ClonePoint);
            StampPointPosition = _model.ImagePointToPixelPoint(_model.StampPoint);
        }
    }
}
