/*
 * Smart-selection tab. Arriving starts a preview detection on the current composer and waits for
 * its mask-initialized event; IsInProgress stays true until that event reports success. The
 * handler runs once: it stores the result, unsubscribes and navigates to the SmartObject module.
 * Leaving the tab ends the preview mode, clears the flag and hides the mask unless the masking
 * brush settings say it is visible. Resetting the tab navigates to the AI smart object module and
 * starts detection again.
 */
using Common.Core.Interfaces.Instruments;
using Common.SmartObjectBrush.ViewModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Prism.Events;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs
{
    public class AiSmartSelectionTabViewModel : BaseAiTabViewModel
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly INavigationManager _navigationManager;
        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private bool _isSmartObjectMaskInitialized;

        public SmartObjectMaskingSettingsViewModel SettingsViewModel { get; }

        /// <summary>
        /// Reads the flag set by the initialization event, so a false result keeps the tab in
        /// progress.
        /// </summary>
        public override bool IsInProgress => !_isSmartObjectMaskInitialized;
        /// <summary>
        /// Initializes a new instance of the <see cref="AiSmartSelectionTabViewModel"/> class.
        /// </summary>
        /// <param name="composerStorage">The current image composer storage.</param>
        /// <param name="navigationManager">The navigation manager for view controll.</param>
        public AiSmartSelectionTabViewModel(
            SmartObjectMaskingSettingsViewModel brushSettingsViewModel,
            IImageComposerStorage composerStorage,
            INavigationManager navigationManager,
            IEventAggregator eventAggregator,
            ICurrentInstrumentStorage instrumentStorage)
            : base(MaskingType.AISmart, composerStorage, navigationManager, eventAggregator, instrumentStorage)
        {
            SettingsViewModel = brushSettingsViewModel;
            _navigationManager = navigationManager;
            _instrumentStorage = instrumentStorage;
            _composerStorage = composerStorage;
        }

        /// <inheritdoc />
        public override void OnNavigateTo()
        {
            base.OnNavigateTo();
            Init();
        }

        public void Init()
        {
            if (_composerStorage.CurrentImageComposer is not null)
            {
                RaisePropertyChanged(nameof(IsInProgress));
                _composerStorage.CurrentImageComposer.StartDetectSAMPreview();
                // Removing the handler before adding it keeps a single subscription even when Init
                // runs again from ResetTabState or a later arrival.
                _composerStorage.CurrentImageComposer.SmartObjectMaskInitialized -= OnSmartObjectMaskInitialized;
                _composerStorage.CurrentImageComposer.SmartObjectMaskInitialized += OnSmartObjectMaskInitialized;
            }
        }

        /// <inheritdoc />
        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            if (_composerStorage.CurrentImageComposer is not null)
            {
                _composerStorage.CurrentImageComposer.FinishSAMPreviewMode();
                _composerStorage.CurrentImageComposer.SmartObjectMaskInitialized -= OnSmartObjectMaskInitialized;
                CleanPreviousResults();
                UnsubscribeFromEvents();
            }

            // The ! applies to the nullable bool: visible gives false, not visible gives true, and
            // a missing instrument or settings gives null, which becomes true. So the mask is
            // hidden unless the settings say it's visible.
            var shouldHideMask = !_instrumentStorage.CurrentMaskingInstrument?.BrushSettings?.IsMaskVisible ?? true;
            if (shouldHideMask)
                _composerStorage.CurrentImageComposer?.SetShowMask(false);
        }

        public override void Unload()
        {
            base.Unload();
            CleanPreviousResults();
            UnsubscribeFromEvents();
        }

        private void OnSmartObjectMaskInitialized(bool initialized)
        {
            _isSmartObjectMaskInitialized = initialized;
            RaisePropertyChanged(nameof(IsInProgress));

            if (_composerStorage.CurrentImageComposer is not null)
            {
                // The handler is removed first, so a repeated event does nothing until Init
                // subscribes again.
                _composerStorage.CurrentImageComposer.SmartObjectMaskInitialized -= OnSmartObjectMaskInitialized;
                _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.SmartObject);
            }
        }

        protected override void CleanPreviousResults()
        {
            // Clearing the flag makes IsInProgress read true again for the next detection.
            _isSmartObjectMaskInitialized = false;
        }

        protected override void ResetTabState()
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.AISmartObject);
            Init();
        }
    }
}
