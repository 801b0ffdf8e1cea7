/*
 * View-model for the View menu. Its commands forward to shared command managers for content, panel
 * visibility, tools and RAW/JPG pairs, and it exposes header texts and check states for binding.
 * The constructor creates the ViewMenuModel, fetches the command managers, subscribes to the
 * events and reads the initial right-panel state. Each RaiseCommandsCanExecute call copies the
 * headers from the model and refreshes every command's can-execute state. The RAW/JPG
 * display-option items are built lazily, their check marks follow an event-mediator subscription,
 * and Dispose releases that subscription.
 */
using System;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Mediators.CommandManagers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.TopMenu.Factories;
using FenteNo.DAM.TopMenu.Models;
using System.Windows;
using Unity;
using Common.Infrastructure.Interfaces.Models;
using System.Collections.ObjectModel;
using Common.Infrastructure.Events.Navigation;
using static Common.Localizer.Helpers.TranslatorExtension;
using System.Windows.Controls;



namespace FenteNo.DAM.TopMenu.ViewModels
{
	public class ViewMenuViewModel : MenuViewModelBase, IDisposable
	{
		#region Fields

		/// <summary>
		/// Supplies the header strings. It raises no change events itself, so the headers update
		/// only when RaiseCommandsCanExecute copies them.
		/// </summary>
		private readonly ViewMenuModel _model;

		private ContentCommandManager _contentCommands;
		private PanelsVisibilityCommandManager _panelsVisibilityCommands;
		private ToolsCommandManager _toolsCommandManager;
		private RawJpgPairCommandManager _rawJpgPairCommands;
		private ObservableCollection<MenuItem> _rawJpgPairDisplayOptions;
		private string _layersPanelItemMenuHeader;
		private string _clippingItemMenuHeader;
		private string _libraryHeader;
		private string _editHeader;
		private string _infoHeader;
		private string _allToolbarsHeader;
		private bool _isPresetsPanelMenuItemEnabled;
		private bool _isFilmStripVisible;
		private bool _isHistogramVisible;
		private bool _isCatalogSelected;
        private bool _isEditSelected;
        private bool _isPresetsSelected;
        /// <summary>
        /// Kept so that Dispose can end the display-option subscription.
        /// </summary>
        private IEventSubscription _rawJpgPairDisplayOptionChangedSubscription;
		private DelegateCommand _goToCatalogCommand;
		private DelegateCommand _goToPresetsCommand;
		private DelegateCommand _zoomInCommand;
		private DelegateCommand _zoomOutCommand;
		private bool _disposedValue;
        #endregion

        #region Public properties

        [Dependency]
		public INodeManager NodeManager { get; init; }

		[Dependency]
		public IDAMSettings DAMSettings { get; init; }

		[Dependency]
		public IEventMediatorContainer EventMediatorContainer { get; init; }

		[Dependency]
		public IRawJpgPairManager RawJpgPairManager { get; init; }

		[Dependency]
		public IRightPanelNavigationModel RightPanelNavigationModel { get; init; }

		#endregion

		#region Binding properties

		/// <summary>
		/// Built on first access from the manager's current display option, then reused. Later
		/// changes only toggle IsChecked on these same items.
		/// </summary>
		public ObservableCollection<MenuItem> RawJpgPairDisplayOptions => _rawJpgPairDisplayOptions ??= GetRawJpgPairDisplayOptions();

		public string ClippingItemMenuHeader
		{
			get => _clippingItemMenuHeader;
			set => SetProperty(ref _clippingItemMenuHeader, value);
		}

		public string LayersPanelItemMenuHeader
		{
			get => _layersPanelItemMenuHeader;
			set => SetProperty(ref _layersPanelItemMenuHeader, value);
		}

        public string LibraryHeader
        {
            get => _libraryHeader;
            set => SetProperty(ref _libraryHeader, value);
        }

        public string EditHeader
        {
            get => _editHeader;
            set => SetProperty(ref _editHeader, value);
        }

        public string InfoHeader
        {
            get => _infoHeader;
            set => SetProperty(ref _infoHeader, value);
        }

        public string AllToolbarsHeader
        {
            get => _allToolbarsHeader;
            set => SetProperty(ref _allToolbarsHeader, value);
        }

        public bool IsPresetsPanelMenuItemEnabled
		{
			get => _isPresetsPanelMenuItemEnabled;
			set => SetProperty(ref _isPresetsPanelMenuItemEnabled, value);
		}

		public bool IsFilmStripVisible
		{
			get => _isFilmStripVisible;
			set => SetProperty(ref _isFilmStripVisible, value);
		}

		public bool IsHistogramVisible
		{
			get => _isHistogramVisible;
			set => SetProperty(ref _isHistogramVisible, value);
		}

		public bool IsCatalogSelected
		{
			get => _isCatalogSelected;
			set => SetProperty(ref _isCatalogSelected, value);
		}

        public bool IsEditSelected
        {
            get => _isEditSelected;
            set => SetProperty(ref _isEditSelected, value);
        }

        public bool IsPresetsSelected
        {
            get => _isPresetsSelected;
            set => SetProperty(ref _isPresetsSelected, value);
        }

        #endregion

        #region Commands

        public DelegateCommand FilmstripCommand => _panelsVisibilityCommands.FilmStripVisibilityChange.ToDelegateCommand();

		public DelegateCommand FitToScreenCommand => _contentCommands.FitToScreen.ToDelegateCommand();

		public DelegateCommand SplitCompareCommand => _contentCommands.SplitCompare.ToDelegateCommand();

		public DelegateCommand Zoom100Command => _contentCommands.Zoom100.ToDelegateCommand();

		/// <summary>
		/// The zoom commands are cached with ??= so that the bound instance is also the one
		/// refreshed in RaiseCommandsCanExecute. Their checks go straight to the content command
		/// manager.
		/// </summary>
		public DelegateCommand ZoomInCommand => _zoomInCommand ??= new DelegateCommand(ZoomInExecute, ZoomInCanExecute);

		public DelegateCommand ZoomOutCommand => _zoomOutCommand ??= new DelegateCommand(ZoomOutExecute, ZoomOutCanExecute);

		public DelegateCommand LayersCommand => _panelsVisibilityCommands.LayersPanelVisibilityChange.ToDelegateCommand();

		public DelegateCommand HistogramCommand => _panelsVisibilityCommands.HistogramPanelVisibilityChange.ToDelegateCommand();

		public DelegateCommand ShowClippingCommand => _toolsCommandManager.ShowHideClipping.ToDelegateCommand();

		public DelegateCommand<RawJpgPairDisplayOptions?> SetRawJpgPairDisplayOptionCommand => _rawJpgPairCommands.SetRawJpgPairDisplayOption.ToDelegateCommand();

		/// <summary>
		/// Cached like the zoom commands; it wraps ShowProjectsView from the panel-visibility
		/// manager.
		/// </summary>
		public DelegateCommand GoToCatalogCommand => _goToCatalogCommand ??= new DelegateCommand(ProjectsViewCommandExecute, CatalogCommandCanExecute);

		public DelegateCommand GoToPresetsCommand => _goToPresetsCommand ??= new DelegateCommand(PresetsCommandExecute, PresetsCommandCanExecute);

		#endregion

		#region Constructors

		//For constructor based DI
		public ViewMenuViewModel(ProjectsStorage projectsStorage) : base(projectsStorage)
		{
			// The model is created before Init so that it subscribes to the visibility events
			// alongside this view model.
			_model = new ViewMenuModel(EventAggregator, DAMSettings, PluginHelper);
            Init();
			InitRawJpgOptions();
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// Called through the base class to refresh the menu. The headers are pulled from the model
		/// here because the model's event handlers notify nobody.
		/// </summary>
		protected override void RaiseCommandsCanExecute()
		{
			IsPresetsPanelMenuItemEnabled = ViewMenuEnable;
			ClippingItemMenuHeader = _model.ClippingHeader;
			LayersPanelItemMenuHeader = _model.LayersHeader;
            LibraryHeader = _model.LibraryHeader;
            EditHeader = _model.EditHeader;
            InfoHeader = _model.InfoHeader;
            AllToolbarsHeader = _model.AllToolbarsHeader;
            FilmstripCommand.RaiseCanExecuteChanged();
			FitToScreenCommand.RaiseCanExecuteChanged();
			SplitCompareCommand.RaiseCanExecuteChanged();
			Zoom100Command.RaiseCanExecuteChanged();
			ZoomInCommand.RaiseCanExecuteChanged();
			ZoomOutCommand.RaiseCanExecuteChanged();
			LayersCommand.RaiseCanExecuteChanged();
			HistogramCommand.RaiseCanExecuteChanged();
			ShowClippingCommand.RaiseCanExecuteChanged();
			SetRawJpgPairDisplayOptionCommand.RaiseCanExecuteChanged();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Must run before any command property is read, since those properties dereference these
		/// managers. They are taken from the inherited mediator containers.
		/// </summary>
		private void InitCommands()
		{
			_contentCommands = _commonMediatorContainer.ContentCommands;
			_panelsVisibilityCommands = _commonMediatorContainer.PanelsVisibilityCommands;
			_toolsCommandManager = _commonMediatorContainer.ToolsCommands;
			_rawJpgPairCommands = _damMediatorContainer.RawJpgPairCommands;
		}

		private void Init()
		{
            InitCommands();
			// These two handlers only mirror the event values into bindable properties for the
			// menu's check marks.
			EventAggregator.GetEvent<FilmStripVisibilityChanged>().Subscribe(OnFilmStripVisibilityChanged, ThreadOption.UIThread);
			EventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChanged, ThreadOption.UIThread);
			EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
            // Subscribes first and then calls the handler once, with null, so the check states are
            // correct before any view change. The handler ignores its argument and asks the
            // navigation model directly.
            RightPanelNavigationModel.CurrentViewChanged += OnRightPanelViewChanged;
            OnRightPanelViewChanged(null);
        }

        private void OnRightPanelViewChanged(IView view)
        {
            // Catalog is checked exactly when the right panel is hidden. Edit and Presets are both
            // checked when it is visible.
            IsCatalogSelected = !RightPanelNavigationModel.IsRightPanelVisible();
            IsEditSelected = RightPanelNavigationModel.IsRightPanelVisible();
            IsPresetsSelected = RightPanelNavigationModel.IsRightPanelVisible();
        }

        private void OnHistogramVisibilityChanged(bool isVisible)
		{
			IsHistogramVisible = isVisible;
		}

		private void OnFilmStripVisibilityChanged(bool isVisible)
		{
			IsFilmStripVisible = isVisible;
		}

		private void InitRawJpgOptions()
		{
			// The subscription token is stored so that Dispose can release it.
			var events = EventMediatorContainer.GetEvents<RawJpgPairEventsGroup>();
			_rawJpgPairDisplayOptionChangedSubscription = events.RawJpgPairDisplayOptionChanged.Subscribe(OnRawJpgPairDisplayOptionChanged);
		}

		private ObservableCollection<MenuItem> GetRawJpgPairDisplayOptions()
		{
			var displayOption = RawJpgPairManager.RawJpgPairDisplayOption;
			// The factory receives the shared command and the current option, so the items start
			// with the right check mark.
			return new ObservableCollection<MenuItem>(RawJpgPairDisplayOptionsFactory.GetRawJpgPairDisplayOptions(SetRawJpgPairDisplayOptionCommand, displayOption));
		}

		private void OnRawJpgPairDisplayOptionChanged(RawJpgPairDisplayOptions option)
		{
			// Reading RawJpgPairDisplayOptions here builds the list if it does not exist yet. Each
			// item's CommandParameter is cast to RawJpgPairDisplayOptions, and only the item
			// matching the new option stays checked.
			foreach (var displayOption in RawJpgPairDisplayOptions)
			{
				displayOption.IsChecked = option == (RawJpgPairDisplayOptions) displayOption.CommandParameter;
			}
		}

		private void ProjectsViewCommandExecute()
		{
			_panelsVisibilityCommands.ShowProjectsView.Execute();
		}

		private bool CatalogCommandCanExecute()
		{
			return _panelsVisibilityCommands.ShowProjectsView.CanExecute();
		}

		private void PresetsCommandExecute()
		{
			_panelsVisibilityCommands.ShowPresets.Execute();
		}

		private bool PresetsCommandCanExecute()
		{
			// Presets are unavailable in the lite version, whatever the presets command reports.
			return !IsLiteVersion && _panelsVisibilityCommands.ShowPresets.CanExecute();
		}

		private bool ZoomOutCanExecute()
		{
			return _contentCommands.ZoomOut.CanExecute();
		}

		private void ZoomOutExecute()
		{
			_contentCommands.ZoomOut.Execute();
		}

		private bool ZoomInCanExecute()
		{
			return _contentCommands.ZoomIn.CanExecute();
		}

		private void ZoomInExecute()
		{
			_contentCommands.ZoomIn.Execute();
		}

		private void OnNavigationToModule(NavigationToViewEnum navigationToViewMode)
		{
            base.OnNavigationToModule(navigationToViewMode);
            // The base handler runs first. Project-view items are disabled in both ProjectsView
            // and StartView, while RAW/JPG items are disabled only in ProjectsView. Example: in
            // StartView with the View menu enabled, the RAW/JPG items are enabled and the
            // project-view items are not.
            IsInProjectsViewMenuItemsEnabled = navigationToViewMode != NavigationToViewEnum.ProjectsView && navigationToViewMode != NavigationToViewEnum.StartView && ViewMenuEnable;
			IsRawJpgPairsEnabled = navigationToViewMode != NavigationToViewEnum.ProjectsView && ViewMenuEnable;
		}
		#endregion

		#region IDisposable

		/// <summary>
		/// The finalizer falls back on Dispose, so the subscription is released even if Dispose is
		/// never called explicitly.
		/// </summary>
		~ViewMenuViewModel()
		{
			Dispose();
		}

		public void Dispose()
		{
			// The flag makes repeated calls harmless, and GC.SuppressFinalize keeps the finalizer
			// from running again after an explicit dispose.
			if (!_disposedValue)
			{
				_rawJpgPairDisplayOptionChangedSubscription?.Dispose();
				_disposedValue = true;
				GC.SuppressFinalize(this);
			}
		}
        #endregion
    }
}
