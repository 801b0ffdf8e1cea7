/*
 * Shows the masking animation until the image composer delivers the result for the current masking
 * instrument's type, and keeps zoom and quick compare disabled meanwhile. On navigate-to it
 * prepares the instrument, starts the brush and attaches to the one composer event that matches
 * the masking type. When that event fires, the type's readiness flag is set, ResultObtained is
 * raised and the toggles are re-enabled. Changing the current layer clears every flag, and
 * navigate-from finishes the brush and detaches all five composer handlers.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.Brush;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Prism.Events;

namespace Common.Animation.Models
{
    public class MaskingAnimationModel : BaseBrushModel, IAnimationModel
    {
        private readonly IBrushManager _brushManager;
        private readonly IImageComposerStorage _composerStorage;
        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Readiness flags, one per masking type; each becomes true on its composer event and is
        /// cleared on a layer change.
        /// </summary>
        private bool _aiMaskingObjectsAreReady;
        private bool _aiSmartMaskingObjectsAreReady;
        private bool _backgroundRemovalIsReady;
        private bool _hasHumanObject;
        /// <summary>
        /// Last state published by UpdateButtonsEnabled, so navigate-from re-enables only if it was
        /// left disabled; the initial false also makes a first navigate-from publish true.
        /// </summary>
        private bool _buttonsEnabled;
        private bool _luminosityIsReady;

        public bool ZoomFitToScreen => true;

        public event Action ResultObtained;

        public MaskingAnimationModel(IRenderManager renderManager, IImageComposerStorage composerStorage,
            ICurrentInstrumentStorage instrumentStorage, IBrushManager brushManager, IEventAggregator eventAggregator)
            : base(renderManager)
        {
            _brushManager = brushManager;
            _composerStorage = composerStorage;
            _instrumentStorage = instrumentStorage;
            _eventAggregator = eventAggregator;
            _composerStorage.CurrentLayerChanged += OnCurrentLayerChanged;
        }

        public override void OnNavigateTo()
        {
            _instrumentStorage.CurrentMaskingInstrument?.PrepareModelForEditMask();
            _brushManager.BeginBrush();
            // With no current instrument nothing is attached and the toggles keep their state; a
            // masking type outside these five cases also attaches nothing.
            if (_instrumentStorage.CurrentMaskingInstrument is not null)
            {
                switch (_instrumentStorage.CurrentMaskingInstrument.BrushSettings.MaskingButtonType)
                {
                    case MaskingType.AI:
                        // The handler is attached even when the result is already ready, so
                        // navigate-from must run before the next navigate-to or the handler would
                        // be attached twice and run twice.
                        _composerStorage.CurrentImageComposer.AiMaskingObtained += OnAiMaskingObtained;
                        // Toggles are disabled only while the result is pending; if it is already
                        // there the animation is hidden and the toolbar stays usable.
                        if (!_aiMaskingObjectsAreReady)
                        {
                            UpdateButtonsEnabled(false);
                        }
                        break;
                    case MaskingType.AISmart:
                        _composerStorage.CurrentImageComposer.SmartObjectMaskInitialized += OnSmartObjectMaskInitialized;
                        if (!_aiSmartMaskingObjectsAreReady)
                        {
                            UpdateButtonsEnabled(false);
                        }
                        break;
                    case MaskingType.Human:
                        _composerStorage.CurrentImageComposer.HasAiObjectObtained += OnHasAiObjectObtained;
                        if (!_hasHumanObject)
                        {
                            UpdateButtonsEnabled(false);
                        }
                        break;
                    case MaskingType.BackgroundRemoval:
                        _composerStorage.CurrentImageComposer.BackgroundRemovalObtained += OnBackgroundRemovalObtained;
                        if (!_backgroundRemovalIsReady)
                        {
                            UpdateButtonsEnabled(false);
                        }
                        break;
                    case MaskingType.Luminosity:
                        _composerStorage.CurrentImageComposer.LuminosityMaskInitialized += OnLuminosityMaskInitialized;
                        if (!_luminosityIsReady)
                        {
                            UpdateButtonsEnabled(false);
                        }
                        break;
                }
            }
        }

        public bool GetIsAnimationVisible()
        {
            // A null instrument or null brush settings yields a null type, which falls to the
            // default arm, so no animation is shown. Example: type AI with
            // _aiMaskingObjectsAreReady false gives true, and the animation is visible.
            bool isAnimationVisible =
                _instrumentStorage.CurrentMaskingInstrument?.BrushSettings?.MaskingButtonType switch
                {
                    MaskingType.AI => !_aiMaskingObjectsAreReady,
                    MaskingType.AISmart => !_aiSmartMaskingObjectsAreReady,
                    MaskingType.Human => !_hasHumanObject,
                    MaskingType.BackgroundRemoval => !_backgroundRemovalIsReady,
                    MaskingType.Luminosity => !_luminosityIsReady,
                    _ => false
                };
            return isAnimationVisible;
        }
        /// <summary>
        /// Readiness belongs to a layer, so any layer switch forces every masking type to wait for
        /// the composer again.
        /// </summary>
        private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs obj)
        {
            _hasHumanObject = false; 
            _aiMaskingObjectsAreReady = false;
            _aiSmartMaskingObjectsAreReady = false;
            _backgroundRemovalIsReady = false; 
            _luminosityIsReady = false;
        }
        /// <summary>
        /// Handler payloads are ignored here and in the handlers below; any firing of the event
        /// counts as ready.
        /// </summary>
        private void OnHasAiObjectObtained(bool obj)
        {
            _hasHumanObject = true;
            RaiseAiObjectsObtained();
        }
        private void OnAiMaskingObtained(IReadOnlyCollection<AIMaskingObject> objects)
        {
            _aiMaskingObjectsAreReady = true;
            RaiseAiObjectsObtained();
        }
        private void OnSmartObjectMaskInitialized(bool obj)
        {
            _aiSmartMaskingObjectsAreReady = true;
            RaiseAiObjectsObtained();
        }
        private void OnLuminosityMaskInitialized(bool isInitialized)
        {
            _luminosityIsReady = true;
            RaiseAiObjectsObtained();
        }        
        private void OnBackgroundRemovalObtained(IReadOnlyCollection<AIMaskingObject> objects)
        {
            _backgroundRemovalIsReady = true;
            RaiseAiObjectsObtained();
        }
        /// <summary>
        /// ResultObtained is raised first so listeners re-read visibility, which is now false for
        /// this type, before the toggles are published as enabled.
        /// </summary>
        private void RaiseAiObjectsObtained()
        {
            ResultObtained?.Invoke();
            UpdateButtonsEnabled(true);
        }

        public override void OnNavigateFrom(NavigationToViewEnum destinationMode)
        {
            _brushManager?.FinishBrush(destinationMode);
            // Only the AISmart and Luminosity flags are cleared on leaving, so they wait again on
            // every entry, while AI, Human and BackgroundRemoval readiness carries over until the
            // layer changes.
            _aiSmartMaskingObjectsAreReady = false;
            _luminosityIsReady = false;
            // The composer is read at leaving time, and all five handlers are detached because
            // which one was attached depends on the masking type at entry.
            var composer = _composerStorage.CurrentImageComposer;
            if (composer is not null)
            {
                composer.AiMaskingObtained -= OnAiMaskingObtained;
                composer.HasAiObjectObtained -= OnHasAiObjectObtained;
                composer.BackgroundRemovalObtained -= OnBackgroundRemovalObtained;
                composer.SmartObjectMaskInitialized -= OnSmartObjectMaskInitialized;
                composer.LuminosityMaskInitialized -= OnLuminosityMaskInitialized;
            }
            if (!_buttonsEnabled)
            {
                UpdateButtonsEnabled(true);
            }
        }
        /// <summary>
        /// Unlike AnimationModel this publishes only zoom and quick compare, leaving split compare
        /// untouched.
        /// </summary>
        private void UpdateButtonsEnabled(bool isEnabled)
        {
            _buttonsEnabled = isEnabled;
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(isEnabled);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(isEnabled);
        }
    }
}
