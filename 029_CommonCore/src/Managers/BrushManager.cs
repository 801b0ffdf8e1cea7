using Common.Core.Interfaces.Brush;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;

namespace Common.Core.Managers
{
    /// <summary>
    /// The brush session of the mask tools (luminosity, the masking animation): while it lasts,
    /// the mask shows whenever the pointer is over the brush area, as in the refine-mask brush.
    /// The tool shown next begins its own session, so every finish ends it, whatever the
    /// destination.
    /// </summary>
    public class BrushManager : IBrushManager
    {
        private readonly IBrushStateReporter _brushStateReporter;
        private readonly IMaskManager _maskManager;
        private bool _isStarted;

        public BrushManager(IBrushStateReporter brushStateReporter, IMaskManager maskManager)
        {
            _brushStateReporter = brushStateReporter;
            _maskManager = maskManager;
        }

        public void BeginBrush()
        {
            if (_isStarted)
            {
                return;
            }

            _isStarted = true;
            _brushStateReporter.MouseEnter += OnMouseEnter;
            _brushStateReporter.MouseLeave += OnMouseLeave;
        }

        public void FinishBrush(NavigationToViewEnum destinationMode)
        {
            if (!_isStarted)
            {
                return;
            }

            _isStarted = false;
            _brushStateReporter.MouseEnter -= OnMouseEnter;
            _brushStateReporter.MouseLeave -= OnMouseLeave;
            _maskManager.SetShowMask(false);
        }

        private void OnMouseEnter() => _maskManager.SetShowMask(true);

        private void OnMouseLeave() => _maskManager.SetShowMask(false);
    }
}
