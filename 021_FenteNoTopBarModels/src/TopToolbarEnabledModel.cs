/*
 * Keeps one shared TopBarButtonsState for the top toolbar and turns app-wide Prism events into
 * plain .NET events that the toolbar's view layer listens to. Init subscribes every handler on the
 * UI thread and points the full-screen mediator command's can-execute at this state. It then
 * replays the current module so the state manager can fill the flags. Navigation and the
 * onboarding switch refresh the state and then call RaiseAllButtonsCanExecute, which announces
 * every button flag again in a fixed order. No outside code can attach a handler while the
 * constructor runs, so Initialize must be called afterwards to deliver that first round of
 * notifications.
 */
using System;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Interfaces.Plugin;
using FenteNo.DAM.Core;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using Prism.Events;
using System.Linq;
using System.Threading;

namespace FenteNo.TopBar.Models
{
    /// <summary>
    /// The model is ready once constructed, because the constructor runs Init. Its events carry
    /// either a fresh flag value or a bare notice that tells listeners to query a Get...CanExecute
    /// method again.
    /// </summary>
    public class TopToolbarEnabledModel
    {
        #region Fields

        private readonly INavigationManager _navigationManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly ITopBarButtonsStateManager _topBarButtonsStateManager;
        /// <summary>
        /// Not readonly because it is fetched from the CommandMediatorContainer singleton inside
        /// Init rather than injected.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;
        private readonly IPluginHelper _pluginHelper;
        /// <summary>
        /// The single mutable state that all handlers read and write; it is passed to the state
        /// manager on each navigation, and the Get...CanExecute methods read it at call time.
        /// </summary>
        private TopBarButtonsState _topBarButtonsState;
       
        #endregion

        #region Events

        /// <summary>
        /// Raised with false when the UI is blocked or a web screen is shown, and with true when
        /// the UI is unblocked or the web screen is hidden.
        /// </summary>
        public event Action<bool> UIEnabledChanged;

        public event Action SharePopupCanExecuteAction;
        
        /// <summary>
        /// Carries no value and fires last in every full refresh, so listeners evaluate their own
        /// can-execute again.
        /// </summary>
        public event Action HistoryCanExecuteAction;

        public event Action SelectedImageChanged;
        
        public event Action<bool> CatalogNavigationEnabledChanged;

        public event Action<bool> LeftPanelVisibilityChangedAction;

        public event Action<bool> RightPanelVisibilityChangedAction;

        public event Action<bool> PanelsViewButtonVisibilityChangedAction;

        public event Action<bool> RightPanelModeButtonsEnabledChanged;
        
        public event Action<bool> LibraryButtonEnabledChanged;
        
        public event Action<bool> DevelopButtonEnabledChanged;
        
        public event Action<bool> SearchButtonVisibilityChanged;
        
        public event Action<bool> SearchVisibilityChanged;

        /// <summary>
        /// Raised after the state refresh on every navigation, including during onboarding, when
        /// the refresh itself is skipped.
        /// </summary>
        public event Action<NavigationToViewEnum> ViewModuleChanged;

        /// <summary>
        /// Carries no value and is raised only after the state manager has applied a new module's
        /// state.
        /// </summary>
        public event Action CropIsCheckedChanged;

        #endregion

        #region Constructors

        public TopToolbarEnabledModel(IPluginHelper pluginHelper, INavigationManager navigationManager,
                                      IEventAggregator eventAggregator,
            IRightPanelNavigationModel rightPanelNavigationModel, ITopBarButtonsStateManager topBarButtonsStateManager)
        {
            _pluginHelper = pluginHelper;
            _eventAggregator = eventAggregator;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _navigationManager = navigationManager;
            _topBarButtonsStateManager = topBarButtonsStateManager;
            // Init must run last so that every dependency it uses is already assigned.
            Init();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// This call does not touch the stored flag; IsRightPanelVisible changes only when a
        /// RightPanelVisibilityChanged event arrives.
        /// </summary>
        public void RightPanelIsVisibleChanged()
        {
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
        }

        public void StripePanelIsVisibleChanged()
        {
            _mediatorContainer.PanelsVisibilityCommands.FilmStripVisibilityChange.Execute();
        }

        /// <summary>
        /// Reads the share flag at call time; selecting an image sets it and onboarding clears it.
        /// </summary>
        public bool GetIsShareCanExecute()
        {
            return _topBarButtonsState.IsEnabledShare;
        }

        /// <summary>
        /// Search availability is the search button's visibility flag, not a separate can-execute
        /// flag.
        /// </summary>
        public bool GetIsSearchCanExecute()
        {
            return _topBarButtonsState.IsSearchButtonVisible;
        }

        public bool GetIsFullScreenModeCanExecute()
        {
            return _topBarButtonsState.IsFullScreenEnabled;
        }

        /// <summary>
        /// Adjusters are off for the processing, output and preview modules listed here and for
        /// None and StartupView. Any module not listed falls to default and returns true; for
        /// example, ResizeView returns false.
        /// </summary>
        public bool GetAdjustersCommandCanExecute()
        {
            switch (_navigationManager.GetCurrentModule())
            {
                case NavigationToViewEnum.AnimationView:
                case NavigationToViewEnum.ResizeView:
                case NavigationToViewEnum.WatermarkView:
                case NavigationToViewEnum.BurnView:
                case NavigationToViewEnum.QuickReviewView:
                case NavigationToViewEnum.CreateContactSheetView:
                case NavigationToViewEnum.PrintViewModule:
                case NavigationToViewEnum.SlideShowProcessingModule:
                case NavigationToViewEnum.PhotoMosaicView:
                case NavigationToViewEnum.VideoProcessingModule:
                case NavigationToViewEnum.BurstModeView:
                case NavigationToViewEnum.PrintPreviewView:
                case NavigationToViewEnum.ContactSheetModule:
                case NavigationToViewEnum.AccelerateScriptModule:
                case NavigationToViewEnum.None:
                case NavigationToViewEnum.StartupView:
                    return false;
                default:
                    return true;
            }
        }

        #endregion

        #region Private methods

        private void Init()
        {
            _topBarButtonsState = new TopBarButtonsState();
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Every subscription uses ThreadOption.UIThread, so handlers can raise UI-facing
            // events directly; passing false keeps only a weak reference, so these handlers stop
            // firing once nothing else holds this model.
            _eventAggregator.GetEvent<BlockUI>().Subscribe(OnBlockUI, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<UnblockUI>().Subscribe(OnUnblockUI, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<ShowWebScreen>().Subscribe(OnShowWebView, ThreadOption.UIThread, false);
            // Hiding the web screen reuses OnUnblockUI, so it raises UIEnabledChanged(true)
            // whatever BlockUI events came before.
            _eventAggregator.GetEvent<HideWebScreen>().Subscribe(OnUnblockUI, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<FilmStripVisibilityChanged>().Subscribe(OnLeftPanelVisibilityChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibleChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<SearchDialogVisibilityChanged>().Subscribe(OnSearchVisibilityChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
            // These two subscriptions pass true, so Prism holds a strong reference and they keep
            // firing regardless of who else holds this model.
            _eventAggregator.GetEvent<GalleryImagesAdded>().Subscribe(OnGalleryImagesAdded, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<SelectedNodeModelChanged>().Subscribe(OnSelectedNodeModelChanged, ThreadOption.UIThread, true);
            // The full-screen command reads IsFullScreenEnabled from the shared state whenever it
            // evaluates can-execute.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ContentCommands.FullScreen.FunctionCanExecute = GetIsFullScreenModeCanExecute;
            // Applies the current module's state at once. Events raised here reach no listener,
            // because outside code cannot subscribe before the constructor returns, and that is
            // why Initialize replays them.
            OnNavigationToModule(_navigationManager.GetCurrentModule());
        }

        public void Initialize(IDispatcher containerUiDispatcher)
        {
            // Queues the full refresh on the UI dispatcher so that listeners attached after
            // construction receive the current flags; a null dispatcher skips it.
            containerUiDispatcher?.InvokeAsync(RaiseAllButtonsCanExecute, CancellationToken.None);
        }
        
        private void RaiseUIEnabledChanged(bool uiEnabled)
        {
            UIEnabledChanged?.Invoke(uiEnabled);
        }

        /// <summary>
        /// Turning onboarding on clears eight flags and announces them. Turning it off only clears
        /// the mode flag, so the buttons stay off until the next navigation lets the state manager
        /// set them again.
        /// </summary>
        public void SetEnabledForOnboarding(bool isOnboardingMode)
        {
            _topBarButtonsState.IsOnboardingMode = isOnboardingMode;
            if (isOnboardingMode)
            {
                _topBarButtonsState.IsCropButtonVisible = false;
                _topBarButtonsState.IsEnabledCrop = false;
                _topBarButtonsState.IsFullScreenEnabled = false;
                _topBarButtonsState.IsCatalogNavigationEnabled = false;
                _topBarButtonsState.IsRightPanelModuleChangeEnabled = false;
                _topBarButtonsState.IsLibraryPanelChangeEnabled = false;
                _topBarButtonsState.IsPanelsViewButtonVisible = false;
                _topBarButtonsState.IsEnabledShare = false;
                RaiseAllButtonsCanExecute();
            }
        }

        /// <summary>
        /// While onboarding, the whole refresh is skipped, so a navigation cannot re-enable the
        /// buttons that SetEnabledForOnboarding turned off. Otherwise the manager sets the flags
        /// for the view, given the IsPhotoshopPlugin result, and then the crop listeners and all
        /// button listeners are notified.
        /// </summary>
        private void RaiseAllEnabledByModuleChanged(NavigationToViewEnum view,
                                                           TopBarButtonsState topBarEnabled)
        {
            if (!topBarEnabled.IsOnboardingMode)
            {
                _topBarButtonsStateManager.SetState(view, topBarEnabled, _pluginHelper.IsPhotoshopPlugin());
                CropIsCheckedChanged?.Invoke();
                RaiseAllButtonsCanExecute();
            }
        }
        /// <summary>
        /// The screen type is ignored; any web screen disables the UI.
        /// </summary>
        private void OnShowWebView(WebScreenType type)
        {
            RaiseUIEnabledChanged(false);
        }
        
        private void OnBlockUI()
        {
            RaiseUIEnabledChanged(false);
        }

        private void OnUnblockUI()
        {
            RaiseUIEnabledChanged(true);
        }
        
        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            // State is refreshed before ViewModuleChanged, so its listeners already see the new
            // module's flags.
            RaiseAllEnabledByModuleChanged(view, _topBarButtonsState);
            ViewModuleChanged?.Invoke(view);
        }

        private void OnSelectedNodeModelChanged(CatalogNodeModel currentNode)
        {       
            RaiseDevelopButtonEnabledChanged();
        }

        private void OnLeftPanelVisibilityChanged(bool isVisible)
        {
            // The flag is stored before listeners run, so a later full refresh replays the same
            // value.
            _topBarButtonsState.IsLeftPanelVisible = isVisible;
            LeftPanelVisibilityChangedAction?.Invoke(isVisible);
        }

        private void OnRightPanelVisibleChangedEvent(bool isVisible)
        {
            _topBarButtonsState.IsRightPanelVisible = isVisible;
            RightPanelVisibilityChangedAction?.Invoke(isVisible);
        }
        
        private void OnSearchVisibilityChanged(bool isVisible)
        {
            RaiseSearchVisibilityChanged(isVisible);
        }
        
        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            // A null parameter or a null selection disables sharing and leaves the Develop button
            // unannounced. Otherwise Develop is enabled only for a model that is not a video and
            // whose path is accessible, so a selected video reports false even when its file is
            // reachable.
            var isEnabledShare = parameters?.SelectedModel != null;
            _topBarButtonsState.IsEnabledShare = isEnabledShare;
            if (isEnabledShare)
            {
                DevelopButtonEnabledChanged?.Invoke(!parameters.SelectedModel.IsVideo && parameters.SelectedModel.GetIsPathAccessible());
            }

            RaiseSelectedImageChanged();
        }

        private void RaisePanelsViewButtonVisibilityChanged()
        {
            // Plugin mode hides the panels-view button whatever the state says; for example,
            // IsPanelsViewButtonVisible true with IsPluginMode true gives false.
            var isVisible = _topBarButtonsState.IsPanelsViewButtonVisible && !_pluginHelper.IsPluginMode;
            PanelsViewButtonVisibilityChangedAction?.Invoke(isVisible);
        }
        
        private void RaiseCatalogNavigationEnabledChanged()
        {
            CatalogNavigationEnabledChanged?.Invoke(_topBarButtonsState.IsCatalogNavigationEnabled);
        }

        private void RaiseSearchButtonVisibilityChanged()
        {
            SearchButtonVisibilityChanged?.Invoke(GetIsSearchCanExecute());
        }

        private void RaiseLeftPanelVisibilityChanged()
        {
            // Reuses the change handler with the stored value, so the flag is rewritten unchanged
            // and the visibility event fires again.
            OnLeftPanelVisibilityChanged(_topBarButtonsState.IsLeftPanelVisible);
        }

        private void RaiseRightPanelModeButtonsEnabledChanged()
        {
            RightPanelModeButtonsEnabledChanged?.Invoke(_topBarButtonsState.IsRightPanelModuleChangeEnabled);
            LibraryButtonEnabledChanged?.Invoke(_topBarButtonsState.IsLibraryPanelChangeEnabled);
            RaiseDevelopButtonEnabledChanged();
        }

        private void OnGalleryImagesAdded(ImagesUpdatedArgs args)
        {
            // Enabled only when the update carries at least one child image; null args or an empty
            // list disables the right-panel mode buttons.
            _topBarButtonsState.IsRightPanelModuleChangeEnabled = args != null && args.ChildImages.Any();
            RaiseRightPanelModeButtonsEnabledChanged();
        }

        private void RaiseDevelopButtonEnabledChanged()
        {
        }

        private void RaiseSelectedImageChanged()
        {
            SelectedImageChanged?.Invoke();
        }

        private void RaiseSearchVisibilityChanged(bool isVisible)
        {
            SearchVisibilityChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// Fixed order: catalog navigation, search, panels view, left panel, then the right-panel
        /// and library buttons, and history last. Right-panel visibility is not replayed here.
        /// </summary>
        private void RaiseAllButtonsCanExecute()
        {
            RaiseCatalogNavigationEnabledChanged();
            RaiseSearchButtonVisibilityChanged();
            RaisePanelsViewButtonVisibilityChanged();
            RaiseLeftPanelVisibilityChanged();
            RaiseRightPanelModeButtonsEnabledChanged();
            HistoryCanExecuteAction?.Invoke();
        }

        #endregion
    }
}
