/*
 * Connects the render manager's zoom state and the current image composer's compare modes to the
 * image toolbar. The constructor subscribes to scale events, installs the SwitchZoomMode command
 * on the shared mediator, and pushes the current fit-to-screen scale, zoom scale and zoom mode
 * through the public Action fields. Those fields are still unset during construction, so handlers
 * attached later receive only subsequent changes. Quick compare toggles the composer's
 * blind-compare mode only when split compare is not showing, because split compare begins and
 * finishes that mode itself.
 */
using Common.Core.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Mediators;
using System;
using FenteNo.DAM.Core.Storages;

namespace FenteNo.UI.Models
{
    public class ImageSettingsModel
    {
        private readonly IImageComposerStorage _imageComposerStorage;
        private readonly IRenderManager _renderManager;
        private readonly DAMStorage _storage;

        public Action<double> ZoomScaleChanged;
        public Action<ZoomModeEnum> ZoomModeChanged;
        public Action<double> FitToScreenScaleChanged;

        /// <summary>
        /// Holds the last requested split-compare state. Repeated calls with the same value do
        /// nothing, and OnImageDataChanged reads it.
        /// </summary>
        private bool _isSplitCompareLastValue;
        private readonly ICommonCommandMediatorContainer _mediatorContainer;

        public ImageSettingsModel(DAMStorage damStorage, IRenderManager renderManager, ICommonCommandMediatorContainer commonCommandMediator, IImageComposerStorage imageComposerStorage)
        {
            _storage = damStorage;
            _mediatorContainer = commonCommandMediator;
            _imageComposerStorage = imageComposerStorage;
            _renderManager = renderManager;

            InitToolbar();
        }

        private void InitToolbar()
        {
            _renderManager.ScaleChanged += OnZoomScaleChanged;
            _renderManager.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
            _mediatorContainer.ContentCommands.SwitchZoomMode.ActionExecute = SwitchZoomMode;
            _mediatorContainer.ContentCommands.SwitchZoomMode.FunctionCanExecute = SwitchZoomModeCanExecute;
            var imageStateInfo = _renderManager.ImageState.ImageStateInfo;
            OnFitToScreenScaleChanged(_renderManager.ImageState.GetFitToScreenScale());
            OnZoomScaleChanged(imageStateInfo.Scale);
            OnZoomModeChanged(imageStateInfo.ZoomMode);
        }

        public void ImageQuickCompareExecute(bool isVisible)
        {
            // While split compare is visible it already holds blind-compare mode, so quick compare
            // leaves the composer alone then.
            if (isVisible)
            {
                _renderManager.ImageState.SetIsQuickCompareVisible(true);
                if (!_renderManager.ImageState.ImageStateInfo.IsSplitCompareVisible)
                {
                    _imageComposerStorage.CurrentImageComposer?.BeginCompareBlindMode();
                }
            }
            else
            {
                _renderManager.ImageState.SetIsQuickCompareVisible(false);
                if (!_renderManager.ImageState.ImageStateInfo.IsSplitCompareVisible)
                {
                    _imageComposerStorage.CurrentImageComposer?.FinishCompareBlindMode();
                }
            }
        }

        public void ImageSplitCompareExecute(bool isVisible)
        {
            // Example: two calls with true in a row subscribe and begin blind mode once; the
            // second call is ignored.
            if (isVisible != _isSplitCompareLastValue)
            {
                _isSplitCompareLastValue = isVisible;
                if (isVisible)
                {
                    // The handlers are subscribed before the state is switched on, so the first
                    // render carrying the compare image is caught.
                    SubscribeUpdateImageData();
                    _renderManager.ImageState.SetIsSplitCompareVisible(true);
                    _imageComposerStorage.CurrentImageComposer?.BeginCompareBlindMode();
                }
                else
                {
                    _imageComposerStorage.CurrentImageComposer?.FinishCompareBlindMode();
                    _renderManager.ImageState.SetIsSplitCompareVisible(false);
                }
            }
        }

        public void StopRender()
        {
            // StopRender maps to the composer's StartSetup and StartRender to FinishSetup, so the
            // two pair like begin and end. Both do nothing when no composer is current.
            _imageComposerStorage.CurrentImageComposer?.StartSetup();
        }

        public void StartRender()
        {
            _imageComposerStorage.CurrentImageComposer?.FinishSetup();
        }

        private void SubscribeUpdateImageData()
        {
            // Unsubscribing first keeps at most one handler per event when the same composer is
            // current.
            UnsubscribeUpdateImageData();
            var imageComposer = _imageComposerStorage.CurrentImageComposer;
            if (imageComposer != null)
            {
                imageComposer.ImageDataChanged += OnImageDataChanged;
                imageComposer.LowImageDataChanged += OnImageDataChanged;
            }
        }

        private void UnsubscribeUpdateImageData()
        {
            var imageComposer = _imageComposerStorage.CurrentImageComposer;
            if (imageComposer != null)
            {
                imageComposer.ImageDataChanged -= OnImageDataChanged;
                imageComposer.LowImageDataChanged -= OnImageDataChanged;
            }
        }

        private void OnImageDataChanged(RenderImageArgs render)
        {
            // Acts once: the first render carrying a compare image while split compare is on
            // removes both handlers.
            if (render?.MiplImageCompare != null && _isSplitCompareLastValue)
            {
                UnsubscribeUpdateImageData();
            }
        }

        public bool IsCanZoomIn()
        {
            return _renderManager.ImageState.ImageStateInfo.Scale < _renderManager.ImageState.MaxZoom;
        }

        public void ZoomIn()
        {
            _renderManager?.ImageState?.ZoomScaleStepChange(true);
        }

        public bool IsCanZoomOut()
        {
            // Zoom out stays available at exactly MinZoom because of the >= comparison; zoom in
            // uses a strict < against MaxZoom.
            return _renderManager.ImageState.ImageStateInfo.Scale >= _renderManager.ImageState.MinZoom;
        }

        public void ZoomOut()
        {
            _renderManager?.ImageState?.ZoomScaleStepChange(false);
        }

        public void ZoomValueChange(double value)
        {
            // Rejects zero, negative and NaN scales; positive infinity passes the check.
            if (value > 0 && !double.IsNaN(value))
            {
                _renderManager?.ImageState?.ZoomScaleChange(value);
            }
        }

        private void OnZoomScaleChanged(double value)
        {
            ZoomScaleChanged?.Invoke(value);
        }

        private void OnFitToScreenScaleChanged(double value)
        {
            FitToScreenScaleChanged?.Invoke(value);
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        /// <summary>
        /// Goes back to the whole image fitted to the view from a closer zoom, else shows the
        /// image's pixels at 100%.
        /// </summary>
        private void SwitchZoomMode()
        {
            _renderManager.ImageState.ZoomModeChange(IsScaleBiggerThanFitToScreen() ? ZoomModeEnum.ToScreen : ZoomModeEnum.Original);
        }

        private bool SwitchZoomModeCanExecute()
        {
            // Returns false when no model is selected, since null == false is false. It also
            // returns false for videos and while brush mode is active.
            return _storage.SelectedModel?.IsVideo == false && !Common.Infrastructure.Logics.NavigationManager.Instance.IsBrushMode();
        }

        public bool IsScaleBiggerThanFitToScreen()
        {
            return _renderManager.ImageState.IsScaleBiggerThanFitToScreen();
        }
    }
}
