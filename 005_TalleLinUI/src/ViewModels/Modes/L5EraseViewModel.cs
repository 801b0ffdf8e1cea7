using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Models.Zoom.Points;
using Common.MVVM;
using TalleLin.UI.Models.Modes.Erase;

namespace TalleLin.UI.ViewModels.Modes
{
    /// <summary>
    /// The erase mode's view over the image: it enters and leaves the mode with the view, paints
    /// the mask with the pointer (a press starts a stroke, moves add to it, a release ends it) and
    /// follows the brush size, the mask and whether drawing is allowed.
    /// </summary>
    public class L5EraseViewModel : ObservableItem, INavigateAwareAsync
    {
        private readonly L5EraseModel _model;
        private int _brushSize;
        private bool _isMaskVisible;
        private bool _isDrawingAllowed;
        private bool _isStroking;

        public L5EraseViewModel(L5EraseModel model)
        {
            _model = model ?? throw new ArgumentNullException(nameof(model));
            _model.BrushSizeChanged += size => BrushSize = size;
            _model.MaskVisibilityChanged += isVisible => IsMaskVisible = isVisible;
            _model.IsDrawingAllowedChanged += isAllowed => IsDrawingAllowed = isAllowed;
        }

        public int BrushSize
        {
            get => _brushSize;
            private set => SetProperty(ref _brushSize, value);
        }

        public bool IsMaskVisible
        {
            get => _isMaskVisible;
            private set => SetProperty(ref _isMaskVisible, value);
        }

        public bool IsDrawingAllowed
        {
            get => _isDrawingAllowed;
            private set => SetProperty(ref _isDrawingAllowed, value);
        }

        public async Task OnNavigateToAsync()
        {
            await _model.OnNavigateToAsync();
        }

        public async Task OnNavigateFromAsync()
        {
            // A stroke still open when the mode is left is finished first, so it is recorded.
            StopStroke();
            await _model.OnNavigateFromAsync();
        }

        public void StartStroke(ImagePoint point)
        {
            _isStroking = true;
            _model.StartStroke();
            _model.Stroke(point);
        }

        public void Stroke(ImagePoint point)
        {
            if (_isStroking)
            {
                _model.Stroke(point);
            }
        }

        public void StopStroke()
        {
            if (_isStroking)
            {
                _isStroking = false;
                _model.StopStroke();
            }
        }

        /// <summary>
        /// A wheel step changes the brush size by the delta, within the tool's limits.
        /// </summary>
        public void ChangeBrushSize(int delta)
        {
            _model.SizeChangeWithDelta(delta);
        }
    }
}
