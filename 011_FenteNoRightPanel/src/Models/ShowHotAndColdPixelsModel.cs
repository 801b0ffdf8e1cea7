/*
 * Relays hot and cold pixel toggles to whichever image composer is current, and tracks the active
 * navigation module. ShowHideClippingCanExecute uses that module to allow clipping only in
 * AdjustmentLayers while the right panel is visible. HideClipping is raised whenever the composer
 * storage cleans a composer or any right-panel navigation event arrives. Init runs from the
 * constructor after every field is set, so subscriptions go through the shared event aggregator.
 */
namespace FenteNo.RightPanel.Models
{
    using System;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Events;
    using Common.Infrastructure.Events.Navigation;
    using Common.Infrastructure.ImageProcessing;
    using Common.Infrastructure.ImageProcessing.Composer;
    using Common.Infrastructure.Interfaces.Models;
    using Common.Infrastructure.Logics;
    using Prism.Events;

    public class ShowHotAndColdPixelsModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _composerStorage;
        private readonly IRightPanelStateReporter _rightPanelStateReporter;
        private NavigationToViewEnum _currentModule;

        public ShowHotAndColdPixelsModel(IImageComposerStorage composerStorage, IRightPanelStateReporter rightPanelStateReporter)
        {
            this._composerStorage = composerStorage;
            this._rightPanelStateReporter = rightPanelStateReporter;
            // Must be assigned before Init runs, because Init subscribes through this aggregator.
            this._eventAggregator = EventContainer.EventInstance.EventAggregator;
            this.Init();
        }

        public event Action HideClipping;

        public void SetShowColdPixels(bool showColdPixels)
        {
            // Nothing happens when no composer is current; the setting is not stored for a later
            // composer.
            this._composerStorage.CurrentImageComposer?.SetShowColdPixels(showColdPixels);
        }

        public void SetShowHotPixels(bool showHotPixels)
        {
            this._composerStorage.CurrentImageComposer?.SetShowHotPixels(showHotPixels);
        }

        public void PublishClippingVisibilityChanged(bool state)
        {
            this._eventAggregator.GetEvent<ClippingVisibilityChangedEvent>().Publish(state);
        }

        public bool ShowHideClippingCanExecute()
        {
            return this._currentModule == NavigationToViewEnum.AdjustmentLayers
                && this._rightPanelStateReporter.IsRightPanelVisible();
        }

        private void Init()
        {
            // Seeds the module so ShowHideClippingCanExecute is correct before the first
            // navigation event arrives.
            this._currentModule = NavigationManager.Instance.GetCurrentModule();
            this._composerStorage.ComposerCleaning += this.OnComposerCleaning;
            // Handlers run on the UI thread, so _currentModule is written there even when the
            // event is published from another thread.
            this._eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(this.OnNavigationToModuleChanged, ThreadOption.UIThread);
            this._eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Subscribe(
                this.OnNavigationToModuleRightPanelChanged,
                ThreadOption.UIThread);
        }

        private void OnComposerCleaning(IImageComposer obj)
        {
            this.HideClipping?.Invoke();
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            this._currentModule = view;
        }

        private void OnNavigationToModuleRightPanelChanged(bool isShow)
        {
            // The isShow value is ignored, so both showing and hiding the right panel hide
            // clipping.
            this.HideClipping?.Invoke();
        }
    }
}
