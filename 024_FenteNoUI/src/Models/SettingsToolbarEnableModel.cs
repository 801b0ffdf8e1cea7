/*
 * Keeps one SettingsButtonsState holding the enabled state of the compare and zoom buttons, and
 * updates it from event-aggregator events and navigation. Parameterless events tell listeners to
 * query the getters again. Init subscribes the handlers, gives the two compare getters to the
 * command mediator as its can-execute functions, then applies the current module, so construction
 * leaves the state set for the view shown. In onboarding mode, navigation only raises
 * ViewModuleChanged.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Events.ZoomEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Mediators;
using Prism.Events;
using System;
using System.Windows;

namespace FenteNo.UI.Models
{
    public class SettingsToolbarEnableModel
    {
        private readonly IPluginHelper _pluginHelper;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavigationManager _navigationManager;
        /// <summary>
        /// The single state object that every handler writes and every getter reads. It is also
        /// passed to the settings buttons state manager on each module change.
        /// </summary>
        private readonly SettingsButtonsState _settingsBarButtonsState;
        private readonly ICommonCommandMediatorContainer _mediatorContainer;
        private readonly Common.Infrastructure.ApplicationEnvironment.IDispatcher _dispatcher;
        private readonly ISettingsButtonsStateManager _settingsButtonsStateManager;
        /// <summary>
        /// These carry no value: subscribers respond by calling the matching getter again.
        /// </summary>
        public event Action ZoomCanExecuteAction;

        public event Action ZoomInCanExecuteAction;

        public event Action ZoomOutCanExecuteAction;

        public event Action ImageQuickCompareCanExecuteAction;

        public event Action SplitCompareCanExecuteAction;

        public event Action<NavigationToViewEnum> ViewModuleChanged;

        public event Action<bool> QuickPreviewVisibilityChangedAction;

        public SettingsToolbarEnableModel(IEventAggregator eventAggregator, ISettingsButtonsStateManager settingsButtonsStateManager,
                                          INavigationManager navigationManager, IPluginHelper pluginHelper,
                                          ICommonCommandMediatorContainer mediatorContainer,
                                          Common.Infrastructure.ApplicationEnvironment.IDispatcher dispatcher)
        {
            _pluginHelper = pluginHelper;
            _eventAggregator = eventAggregator;
            _navigationManager = navigationManager;
            _mediatorContainer = mediatorContainer;
            _dispatcher = dispatcher;
            _settingsButtonsStateManager = settingsButtonsStateManager;
            _settingsBarButtonsState = new SettingsButtonsState();

            Init();
        }

        /// <summary>
        /// All handlers except the split compare one are subscribed for the UI thread, and with
        /// keepSubscriberReferenceAlive false Prism holds them weakly. From here on, the mediator's
        /// quick and split compare commands ask these getters whether they can execute.
        /// </summary>
        private void Init()
        {
            _eventAggregator.GetEvent<QuickCompareEnabled>().Subscribe(OnQuickCompareEnabledChangedEvent, ThreadOption.UIThread, false);

            // Subscribed without a thread option, so the handler may run on the publisher's thread
            // and marshals its raise through the dispatcher.
            _eventAggregator.GetEvent<SplitCompareEnabled>().Subscribe(OnSplitCompareEnabledChangedEvent);
            
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);

            _eventAggregator.GetEvent<ZoomEnabled>().Subscribe(OnZoomEnabledChangedEvent, ThreadOption.UIThread, false);

            _eventAggregator.GetEvent<IsCanReduceScaleChangedEvent>().Subscribe(OnIsCanReduceScaleChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<IsCanIncreaseScaleChangedEvent>().Subscribe(OnIsCanIncreaseScaleChanged, ThreadOption.UIThread, false);

            _mediatorContainer.ContentCommands.QuickCompare.FunctionCanExecute = GetIsImageQuickCompareCanExecute;
            _mediatorContainer.ContentCommands.SplitCompare.FunctionCanExecute = GetIsSplitCompareCanExecute;

            // Init settings bar state
            OnNavigationToModule(_navigationManager.GetCurrentModule());
        }

        public bool GetIsImageQuickCompareCanExecute()
        {
            return _settingsBarButtonsState.IsEnabledQuickCompare;
        }

        /// <summary>
        /// The stored flag is not enough on its own: in the plugin options or education center view
        /// this returns false even when the flag is set.
        /// </summary>
        public bool GetIsSplitCompareCanExecute()
        {
            return _settingsBarButtonsState.IsEnabledSplitCompare &&
                   !_navigationManager.IsCurrentModule(NavigationToViewEnum.PluginOptionsView) &&
                   !_navigationManager.IsCurrentModule(NavigationToViewEnum.EducationCenterView);
        }

        private void RaiseImageQuickCompareCanExecute()
        {
            ImageQuickCompareCanExecuteAction?.Invoke();
        }

        private void RaiseSplitCompareCanExecute()
        {
            SplitCompareCanExecuteAction?.Invoke();
        }

        private void OnQuickCompareEnabledChangedEvent(bool isEnabled)
        {
            _settingsBarButtonsState.IsEnabledQuickCompare = isEnabled;
            RaiseImageQuickCompareCanExecute();
        }

        private void OnSplitCompareEnabledChangedEvent(bool isEnabled)
        {
            _settingsBarButtonsState.IsEnabledSplitCompare = isEnabled;
            // The state is written on the calling thread; only the event is raised through the
            // dispatcher.
            _dispatcher.Invoke(RaiseSplitCompareCanExecute);
        }

        /// <summary>
        /// Turning onboarding on forces quick compare off and makes both compare commands re-query.
        /// Turning it off raises nothing, so quick compare stays off until something sets it again.
        /// </summary>
        public void SetEnabledForOnboarding(bool isOnboardingMode)
        {
            _settingsBarButtonsState.IsOnboardingMode = isOnboardingMode;
            if (isOnboardingMode)
            {
                _settingsBarButtonsState.IsEnabledQuickCompare = false;
                RaiseAllButtonsCanExecute();
            }
        }

        private void RaiseAllButtonsCanExecute()
        {
            RaiseSplitCompareCanExecute();
            RaiseImageQuickCompareCanExecute();
        }

        /// <summary>
        /// Does nothing in onboarding mode. Otherwise the quick preview is shown for the single
        /// image view, hidden for the plugin options view and left alone for other views. The
        /// manager then sets the button state for the view, using whether the host is a Photoshop
        /// plugin, before both compare commands re-query.
        /// </summary>
        private void RaiseAllEnabledByModuleChanged(NavigationToViewEnum view, SettingsButtonsState topBarEnabled)
        {
            if (!topBarEnabled.IsOnboardingMode)
            {
                switch (view)
                {
                    case NavigationToViewEnum.SingleImageView:
                        QuickPreviewVisibilityChangedAction?.Invoke(true);
                        break;
                    case NavigationToViewEnum.PluginOptionsView:
                        QuickPreviewVisibilityChangedAction?.Invoke(false);
                        break;
                }

                _settingsButtonsStateManager.SetState(view, topBarEnabled, _pluginHelper.IsPhotoshopPlugin());

                RaiseAllButtonsCanExecute();
            }
        }

        /// <summary>
        /// ViewModuleChanged is raised after the state update, and also in onboarding mode, where
        /// the state stays as it was.
        /// </summary>
        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            RaiseAllEnabledByModuleChanged(view, _settingsBarButtonsState);
            ViewModuleChanged?.Invoke(view);
        }

        public bool GetIsZoomCanExecute()
        {
            return _settingsBarButtonsState.IsEnabledZoom;
        }

        /// <summary>
        /// Zoom in and zoom out are reset together with zoom, and the scale events below then
        /// narrow them. For example, ZoomEnabled(true) followed by IsCanIncreaseScaleChanged(false)
        /// leaves zoom and zoom out on and zoom in off, until the next ZoomEnabled turns zoom in
        /// back on.
        /// </summary>
        private void OnZoomEnabledChangedEvent(bool isEnabled)
        {
            _settingsBarButtonsState.IsEnabledZoom = isEnabled;
            _settingsBarButtonsState.IsEnableZoomIn = isEnabled;
            _settingsBarButtonsState.IsEnableZoomOut = isEnabled;
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
            RaiseImageZoomCanExecute();
        }

        private void OnIsCanReduceScaleChanged(bool isCanReduce)
        {
            _settingsBarButtonsState.IsEnableZoomOut = isCanReduce;
            RaiseZoomOutCanExecute();
        }

        private void OnIsCanIncreaseScaleChanged(bool isCanIncrease)
        {
            _settingsBarButtonsState.IsEnableZoomIn = isCanIncrease;
            RaiseZoomInCanExecute();
        }

        private void RaiseImageZoomCanExecute()
        {
            ZoomCanExecuteAction?.Invoke();
        }

        private void RaiseZoomInCanExecute()
        {
            ZoomInCanExecuteAction?.Invoke();
        }

        private void RaiseZoomOutCanExecute()
        {
            ZoomOutCanExecuteAction?.Invoke();
        }
    }
}
