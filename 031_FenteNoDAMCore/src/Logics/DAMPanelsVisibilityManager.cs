using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.LayersEvents;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Settings;
using Common.Web.Licensing;
using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;
using Prism.Events;

namespace FenteNo.DAM.Core.Logics
{
    /// <summary>
    /// Shows and hides the main screen's panels: the film strip, the right panel, the layers, the
    /// search and the masking panel. The shared panel commands toggle them and each change is
    /// published. In the modes that the settings list, the film strip and the right panel are
    /// hidden, and the user's choice comes back when such a mode is left. It also switches between
    /// the gallery and the editor, which opens the selected image when it is entered.
    /// </summary>
    public class DAMPanelsVisibilityManager
    {
        protected readonly IEventAggregator _eventAggregator;
        protected readonly PanelsVisibilityCommandManager _panelsVisibilityCommands;
        protected NavigationToViewEnum _currentModule;

        private readonly IPanelsVisibilitySettings _panelsVisibilitySettings;
        private bool _isFilmStripVisible = true;
        private bool _isRightPanelVisible = true;
        private bool _isLayersVisible = true;
        private bool _isPanelsHiddenByMode;
        private bool _isMaskingVisible;
        private readonly INavigationManager _navigationManager;
        private readonly DAMLoader _damLoader;
        private readonly DAMStorage _storage;

        public DAMPanelsVisibilityManager(DAMStorage storage,
            ICommonSettings commonSettings,
            IPanelsVisibilitySettings panelsVisibilitySettings,
            INavigationManager navigationManager,
            IEventAggregator eventAggregator,
            IRightPanelNavigationModel rightPanelNavigationModel,
            IPluginHelper pluginHelper,
            IRenderManager renderManager,
            ICompareSettingsViewModel compareSettingsViewModel,
            IImageOperationManager imageOperationManager,
            ILicenseChecker licenseChecker,
            DAMContainer container,
            DAMLoader damLoader)
        {
            _eventAggregator = eventAggregator;
            _panelsVisibilitySettings = panelsVisibilitySettings;
            _panelsVisibilityCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;

            _panelsVisibilityCommands.FilmStripVisibilityChange.ActionExecute = () => SetFilmStripVisible(!_isFilmStripVisible);
            _panelsVisibilityCommands.RightPanelVisibilityChange.ActionExecute = () => SetRightPanelVisible(!_isRightPanelVisible);
            _panelsVisibilityCommands.LayersPanelVisibilityChange.ActionExecute = () => SetLayersVisible(!_isLayersVisible);
            _panelsVisibilityCommands.SearchDialogVisibilityChange.ActionExecute = () => SetSearchVisible(!IsSearchVisible);

            // The main views: the library's gallery, and the editor with the selected image (the
            // gallery's open command too). The masking panel toggles; export opens the export.
            _navigationManager = navigationManager;
            _storage = storage;
            _damLoader = damLoader;
            FilesCommandManager files = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;
            _panelsVisibilityCommands.ShowProjectsView.ActionExecute = ShowGallery;
            _panelsVisibilityCommands.ShowGallery.ActionExecute = ShowGallery;
            _panelsVisibilityCommands.ShowEdit.ActionExecute = ShowEditor;
            _panelsVisibilityCommands.ShowEdit.FunctionCanExecute = () => storage.SelectedModel != null;
            files.Open.ActionExecute = ShowEditor;
            files.Open.FunctionCanExecute = () => storage.SelectedModel != null;
            _panelsVisibilityCommands.ShowExport.ActionExecute = () => files.Export.Execute();
            _panelsVisibilityCommands.ShowMasking.ActionExecute = () => _eventAggregator.GetEvent<MaskingVisibilityChanged>().Publish(!_isMaskingVisible);
            _eventAggregator.GetEvent<MaskingVisibilityChanged>().Subscribe(isVisible => _isMaskingVisible = isVisible, ThreadOption.PublisherThread, true);
        }

        public bool IsSearchVisible { get; private set; }

        /// <summary>
        /// Hides the side panels on entering a mode that the settings list, and else shows them as
        /// the user last set them.
        /// </summary>
        public virtual void OnNavigateToModule(NavigationToViewEnum view)
        {
            _currentModule = view;
            if (view == NavigationToViewEnum.AdjustView)
            {
                _damLoader.OpenCurrentImageAsync().DontAwaitLogError();
            }

            // Told on every navigation, so the main screen places its panels for the module
            // entered (the edit panel outside the library, the catalog panel in it).
            bool isHidden = _panelsVisibilitySettings.ModesToHidePanels.Contains(view);
            _isPanelsHiddenByMode = isHidden;
            _eventAggregator.GetEvent<FilmStripVisibilityChanged>().Publish(_isFilmStripVisible && !isHidden);
            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Publish(_isRightPanelVisible && !isHidden);
        }

        private void ShowGallery() => _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Gallery).DontAwaitLogError();

        /// <summary>
        /// An image whose file cannot be reached shows the unavailable image's screen instead, and
        /// a video plays in the video view.
        /// </summary>
        private void ShowEditor()
        {
            IDAMImageModel image = _storage.SelectedModel;
            NavigationToViewEnum view = image?.GetIsPathAccessible() == false ? NavigationToViewEnum.LostImage
                : image?.IsVideo == true ? NavigationToViewEnum.VideoView : NavigationToViewEnum.AdjustView;
            _navigationManager.NavigateToModuleAsync(view).DontAwaitLogError();
        }

        private void SetFilmStripVisible(bool isVisible)
        {
            _isFilmStripVisible = isVisible;
            _eventAggregator.GetEvent<FilmStripVisibilityChanged>().Publish(isVisible && !_isPanelsHiddenByMode);
        }

        private void SetRightPanelVisible(bool isVisible)
        {
            _isRightPanelVisible = isVisible;
            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Publish(isVisible && !_isPanelsHiddenByMode);
        }

        private void SetLayersVisible(bool isVisible)
        {
            _isLayersVisible = isVisible;
            _eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Publish(isVisible);
        }

        private void SetSearchVisible(bool isVisible)
        {
            IsSearchVisible = isVisible;
            _eventAggregator.GetEvent<SearchDialogVisibilityChanged>().Publish(isVisible);
        }
    }
}
