/*
 * Drives the editor's top toolbar. It builds the export, Lr export, EXIF info and import child
 * view models, and keeps the Erase & Clone and Dodge & Burn modes mutually exclusive and in step
 * with the right panel's tool tabs. Events from the enable model, the right panel navigation
 * model, the tools state reporter, a processing state model and the event aggregator all end in
 * the same few updates: mode flags, the "changed" markers, and a recount of which buttons are
 * enabled. The export button's enabled state is recomputed by UpdateButtonsEnabled after every
 * mode, selection or navigation change.
 */
using System;
using Common.Core.Interfaces.Instruments;
using Common.GLImageView.Models;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Web.Helpers;
using System.Windows;
using Common.Settings.Models;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Prism.Commands;
using Prism.Events;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.TopMenu.ViewModels;
using FenteNo.UI;
using FenteNo.UI.ViewModels.TopToolBar;
using TalleLin.UI.ViewModels.LeftPanel.Import;
using TalleLin.UI.ViewModels.RightPanel.Library;
using TalleLin.UI.ViewModels.RightPanel;

namespace TalleLin.UI.ViewModels.TopToolBar
{
	public class TopToolbarViewModel : TopToolbarViewModelBase
	{
		/// <summary>
		/// Read by CanPerformAnimation to check whether the current module suppresses the
		/// processing animation.
		/// </summary>
		private readonly INavigationManager _navigationManager;
		/// <summary>
		/// Lets the Info command skip navigation when the Info tab is already showing.
		/// </summary>
		private readonly IToolsFiltersTabStateReporter _tabStateReporter;
		private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
		private readonly IDAMSettings _settings;
		/// <summary>
		/// Created here rather than injected, so this view model owns the only subscription to its
		/// ImageProcessingStateChanged event.
		/// </summary>
		private readonly ProcessingStateModel _processingStateModel;
		private PublishViewModel _exportViewModel;
		private LrPublishViewModel _lrExportViewModel;
		private TopMenuViewModel _topMenuViewModel;
		private DelegateCommand _navigateToProjectsCommand;
		private DelegateCommand _navigateToCloneEraseCommand;
		private DelegateCommand _navigateToDodgeBurnCommand;
		private DelegateCommand _navigateToInfoCommand;
		private DelegateCommand _exportPopupCheckedCommand;
		private DelegateCommand _saveToLrPopupCheckedCommand;
		private DelegateCommand _lrExportPopupCheckedCommand;
		private ImportViewModel _importViewModel;
		/// <summary>
		/// Mirrors the editing-enabled flag from the base class so the view can bind the tool
		/// buttons to it.
		/// </summary>
		private bool _isToolsEnabled;
		/// <summary>
		/// Set from tool-state reports to show that the Erase &amp; Clone filter holds edits.
		/// </summary>
		private bool _isCloneEraseChanged;
		private bool _isDodgeBurnChanged;
		private bool _isExportButtonChecked;
		private bool _isLrExportButtonChecked;
		private bool _isChineseVersion;
		private bool _isSaveToLrButtonChecked;
		/// <summary>
		/// Both tooltip strings are translated once when the instance is created, so a later
		/// language change will not alter them.
		/// </summary>
		private readonly string _eraseCloneToolTipText = TranslatorExtension.Translate("Erase & Clone");
		private readonly string _cloneStampToolTipText = TranslatorExtension.Translate("Dodge & Burn");


		public ImportViewModel ImportViewModel
		{
			get => _importViewModel;
			set => this.SetProperty(ref _importViewModel, value, nameof(ImportViewModel));
		}

		public TopMenuViewModel TopMenuViewModel
		{
			get => _topMenuViewModel;
			set => this.SetProperty(ref _topMenuViewModel, value, nameof(TopMenuViewModel));
		}

		public bool IsImageProcessingNow
		{
			get => _isImageProcessingNow;
			set => this.SetProperty(ref _isImageProcessingNow, value, nameof(IsImageProcessingNow));
		}

		public bool IsToolsEnabled
		{
			get => _isToolsEnabled;
			set => this.SetProperty(ref _isToolsEnabled, value, nameof(IsToolsEnabled));
		}

		public PublishViewModel ExportViewModel
		{
			get => _exportViewModel;
			set => this.SetProperty(ref _exportViewModel, value, nameof(ExportViewModel));
		}

		public LrPublishViewModel LrExportViewModel {
			get => _lrExportViewModel;
			set => this.SetProperty(ref _lrExportViewModel, value, nameof(LrExportViewModel));
		}

		public ExifInfoViewModel ExifInfoViewModel { get; }

		/// <summary>
		/// True once the stored export count is non-zero; OnExportFinished raises a change for it
		/// because the setting itself sends no notification here.
		/// </summary>
		public bool ExportAlreadyDone => _settings.ExportCount != 0;

		/// <summary>
		/// Driven only by the enable model's UIEnabledChanged event; it starts true in the
		/// constructor.
		/// </summary>
		public bool IsEnabled { get => _isEnabled; private set => this.SetProperty(ref _isEnabled, value, nameof(IsEnabled)); }

		private bool _isImageProcessingNow;

		private bool _isEnabled;

		public string EraseCloneToolTipText => _eraseCloneToolTipText;

		public string CloneStampToolTipText => _cloneStampToolTipText;

		public bool IsCloneEraseChanged { get => _isCloneEraseChanged; private set => this.SetProperty(ref _isCloneEraseChanged, value, nameof(IsCloneEraseChanged)); }

		public bool IsDodgeBurnChanged { get => _isDodgeBurnChanged; private set => this.SetProperty(ref _isDodgeBurnChanged, value, nameof(IsDodgeBurnChanged)); }

		public bool IsChineseVersion { get => _isChineseVersion; set => this.SetProperty(ref _isChineseVersion, value, nameof(IsChineseVersion)); }

		public bool IsExportButtonChecked { get => _isExportButtonChecked; set => this.SetProperty(ref _isExportButtonChecked, value, nameof(IsExportButtonChecked)); }
		
		public bool IsLrExportButtonChecked { get => _isLrExportButtonChecked; set => this.SetProperty(ref _isLrExportButtonChecked, value, nameof(IsLrExportButtonChecked)); }

		public bool IsSaveToLrButtonChecked { get => _isSaveToLrButtonChecked; set => this.SetProperty(ref _isSaveToLrButtonChecked, value, nameof(IsSaveToLrButtonChecked)); }

		public DelegateCommand NavigateToProjectsCommand => _navigateToProjectsCommand ??= new DelegateCommand(NavigateToProjectsCommandExecute);

		public DelegateCommand NavigateToCloneEraseCommand => _navigateToCloneEraseCommand ??= new DelegateCommand(NavigateToCloneEraseCommandExecute);

		public DelegateCommand NavigateToDodgeBurnCommand => _navigateToDodgeBurnCommand ??= new DelegateCommand(NavigateToDodgeBurnCommandExecute);

		public DelegateCommand NavigateToInfoCommand => _navigateToInfoCommand ??= new DelegateCommand(NavigateToInfoCommandExecute);

		public DelegateCommand ExportPopupCheckedCommand => _exportPopupCheckedCommand ??= new DelegateCommand(ExportPopupCheckedExecute);

		public DelegateCommand SaveToLrPopupCheckedCommand =>
			_saveToLrPopupCheckedCommand ??= new DelegateCommand(SaveToLrPopupCheckedExecute);

		public DelegateCommand LrExportPopupCheckedCommand =>
			_lrExportPopupCheckedCommand ??= new DelegateCommand(LrExportPopupCheckedExecute);

		public TopToolbarViewModel(INodeManager nodeManager,
			IOnlineUrls onlineUrls,
			INavigationManager navigationManager,
			IDAMSettings settings,
			IEventAggregator eventAggregator,
			TopMenuViewModel topMenuViewModel,
			IRightPanelNavigationModel rightPanelNavigationModel,
			IToolsStateReporter toolsStateReporter,
			ITopBarButtonsStateManager topBarButtonsStateManager,
			IToolsFiltersTabStateReporter tabStateReporter,
			ISettingsButtonsStateManager settingsButtonsStateManager,
			IPluginHelper pluginHelper,
			IInstrumentCollapser collapser,
			IHintExecutor hintExecutor,
			IDispatcher dispatcher,
			DAMStorage damStorage,
			IDialogCreator dialogCreator,
			ILicenseChecker licenseChecker,
			IUpdateDialog updateDialog,
			IExtensionsManager extensionsManager,
			IPluginManager pluginManager,
			ProjectsStorage projectsStorage,
			ICommonSettings commonSettings,
			IApplicationInfo applicationInfo) : 
			base(nodeManager,
				navigationManager,
				eventAggregator,
				onlineUrls,
				rightPanelNavigationModel,
				topBarButtonsStateManager,
				settingsButtonsStateManager,
				pluginHelper,
				collapser,
				hintExecutor,
				dispatcher,
				damStorage,            
				extensionsManager,
				projectsStorage,
				updateDialog, 
				licenseChecker,
				applicationInfo) 
		{
			// ExportViewModel is assigned first because UpdateButtonsEnabled dereferences it, and
			// the handlers subscribed further down call that method.
			ExportViewModel = new PublishViewModel(eventAggregator, damStorage, dispatcher, dialogCreator, commonSettings);
			LrExportViewModel = new LrPublishViewModel(eventAggregator, damStorage, dialogCreator);
			ExifInfoViewModel = new ExifInfoViewModel(damStorage, eventAggregator, pluginManager);
			ImportViewModel = new ImportViewModel(false);
			TopMenuViewModel = topMenuViewModel;
			IsChineseVersion = applicationInfo.IsChineseVersion;

			_navigationManager = navigationManager;
			_tabStateReporter = tabStateReporter;
			IsEnabled = true;
			// These handlers are attached after IsEnabled is set to true, so the initial value is
			// not overwritten until the enable model actually reports a change.
			_topToolbarEnableModel.UIEnabledChanged += OnUIEnabledChanged;
			_topToolbarEnableModel.SelectedImageChanged += OnSelectedImageChanged;

			_rightPanelNavigationModel = rightPanelNavigationModel;
			// The right panel can request either tool mode on its own. Both requests go through
			// the same toggle logic as the toolbar buttons, so the two stay consistent.
			_rightPanelNavigationModel.DevelopTabChanged += OnDevelopTabChanged;
			_rightPanelNavigationModel.DodgeBurnNavigationRequested += OnDodgeBurnNavigationRequested;
			_rightPanelNavigationModel.EraseCloneNavigationRequested += OnEraseCloneNavigationRequested;

			_settings = settings;

			_processingStateModel = new ProcessingStateModel(eventAggregator);
			_processingStateModel.ImageProcessingStateChanged += OnImageProcessingStateChanged;

			toolsStateReporter.ToolsStateChanged += OnToolsStateChanged;
			// Aggregator handlers are marshalled to the UI thread, so they can set bound
			// properties directly.
			eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
			eventAggregator.GetEvent<ExportFinished>().Subscribe(OnExportFinished, ThreadOption.UIThread);
			eventAggregator.GetEvent<OpenExportMenu>().Subscribe(OnExportMenuOpened, ThreadOption.UIThread);
		}

		/// <summary>
		/// Export is allowed only when the license does not block it, neither tool mode is active,
		/// and the export view model reports exportable images. For example, with Dodge &amp; Burn
		/// active the button is disabled whatever the selection. ApplyCommand is re-queried
		/// afterwards because its CanExecute can depend on the same state.
		/// </summary>
		protected override void UpdateButtonsEnabled()
		{
			IsExportButtonEnabled = !IsBlockedByLicense && !IsEraseCloneActive
			                                            && !IsDodgeBurnActive
			                                            && ExportViewModel.IsCanExportImages();
			ApplyCommand.RaiseCanExecuteChanged();
		}

		private void NavigateToProjectsCommandExecute()
		{
			// Leaves the tool tab first so the right panel is not left inside Erase & Clone or
			// Dodge & Burn when the projects view opens.
			if (IsEraseCloneActive || IsDodgeBurnActive)
			{
				_rightPanelNavigationModel.ExitToolsTab();
			}

			_panelsVisibilityCommands.ShowProjectsView.Execute();
		}

		/// <summary>
		/// Toggles Erase &amp; Clone. Turning it on forces Dodge &amp; Burn off and opens its tab;
		/// turning it off leaves the tools tab. For example, clicking it while Dodge &amp; Burn is
		/// active makes Erase &amp; Clone active, clears Dodge &amp; Burn and navigates to the
		/// EraseClone tab. A second click exits the tools tab.
		/// </summary>
		private void NavigateToCloneEraseCommandExecute()
		{
			IsEraseCloneActive = !IsEraseCloneActive;

			if (IsEraseCloneActive)
			{
				IsDodgeBurnActive = false;
				_rightPanelNavigationModel.NavigateToTab(ButtonType.EraseClone);
			}
			else
			{
				_rightPanelNavigationModel.ExitToolsTab();
			}

			UpdateButtonsEnabled();
		}

		/// <summary>
		/// Mirror of the Erase &amp; Clone toggle, with the two modes swapped.
		/// </summary>
		private void NavigateToDodgeBurnCommandExecute()
		{
			IsDodgeBurnActive = !IsDodgeBurnActive;

			if (IsDodgeBurnActive)
			{
				IsEraseCloneActive = false;
				_rightPanelNavigationModel.NavigateToTab(ButtonType.DodgeBurn);
			}
			else
			{
				_rightPanelNavigationModel.ExitToolsTab();
			}

			UpdateButtonsEnabled();
		}

		private void NavigateToInfoCommandExecute()
		{
			// Navigates only if Info is not both the current tab and visible, so repeated clicks
			// on an already open Info panel do nothing.
			if (_tabStateReporter.CurrentTab != ButtonType.Info ||
				!_tabStateReporter.IsPanelVisible)
			{
				_rightPanelNavigationModel.NavigateToTab(ButtonType.Info);
			}
		}

		/// <summary>
		/// Reuses the toggle, so a request that arrives while Dodge &amp; Burn is already active
		/// turns it off.
		/// </summary>
		private void OnDodgeBurnNavigationRequested()
		{
			NavigateToDodgeBurnCommandExecute();
		}

		private void OnEraseCloneNavigationRequested()
		{
			NavigateToCloneEraseCommandExecute();
		}

		/// <summary>
		/// The two checks are independent; any other filter type leaves both markers unchanged.
		/// </summary>
		private void OnToolsStateChanged(FilterType type, bool isChanged)
		{
			if (type == FilterType.DodgeBurn)
			{
				IsDodgeBurnChanged = isChanged;
			}
			if (type == FilterType.EraseClone)
			{
				IsCloneEraseChanged = isChanged;
			}
		}

		protected override void OnEditingEnabledChanged(bool isEnabled)
		{
			// The base handling runs first, then the tool buttons follow the same enabled flag.
			base.OnEditingEnabledChanged(isEnabled);
			IsToolsEnabled = isEnabled;
		}

		/// <summary>
		/// Only reacts while a tool mode is active. The new tab decides which flag stays set, so
		/// switching to any other tab (for example Info) clears both. Tab changes never switch a
		/// mode on while neither was active; that happens only through the toggles.
		/// </summary>
		private void OnDevelopTabChanged(ButtonType buttonType)
		{
			if (IsEraseCloneActive || IsDodgeBurnActive)
			{
				IsEraseCloneActive = buttonType == ButtonType.EraseClone;
				IsDodgeBurnActive = buttonType == ButtonType.DodgeBurn;

				UpdateButtonsEnabled();
			}
		}

		private void OnUIEnabledChanged(bool isEnabled)
		{
			IsEnabled = isEnabled;
		}

		private void OnImageProcessingStateChanged(bool isProcessing)
		{
			// The animation flag is evaluated only when the processing state changes, so
			// navigating into or out of the suppressed module does not update it until the next
			// change.
			IsImageProcessingNow = isProcessing && CanPerformAnimation();
		}

		private bool CanPerformAnimation()
		{
			return !_navigationManager.IsCurrentModule(NavigationToViewEnum.STF);
		}

		private void OnSelectedImageChanged()
		{
			// A new selection can change both the tab commands' availability and whether images
			// can be exported.
			RaiseTabButtonsCanExecute();
			UpdateButtonsEnabled();
		}

		private void OnExportFinished(ExportResultEnum exportResult)
		{
			// Only a normal completion refreshes ExportAlreadyDone; any other result leaves it as
			// it was.
			if (exportResult == ExportResultEnum.Normal) // End of export process
			{
				RaisePropertyChanged(nameof(ExportAlreadyDone));
			}
		}

		private void OnExportMenuOpened()
		{
			// Plugin mode decides which export popup is opened: the regular one or the Lr one.
			if (!IsPluginMode)
			{
				IsExportButtonChecked = true;   
			}
			else
			{
				IsLrExportButtonChecked = true;
			}
		}

		private void OnNavigationToModule(NavigationToViewEnum navigationToViewMode)
		{
			RaiseTabButtonsCanExecute();
			UpdateButtonsEnabled();
		}

		protected override void OnRightPanelVisibilityChanged(bool isVisible)
		{
			// Projects and develop mode are always the inverse of each other, following panel
			// visibility. Project command mode needs the panel visible outside plugin mode. For
			// example, not in plugin mode with the panel visible gives true, while plugin mode
			// always gives false.
			IsProjectsModeChecked = !isVisible;
			IsDevelopModeChecked = isVisible;

			IsProjectCommandMode = !IsPluginMode & isVisible;
		}

		/// <summary>
		/// Called after image selection and module navigation, because both can change whether
		/// these tab commands may run.
		/// </summary>
		private void RaiseTabButtonsCanExecute()
		{
			ProjectsViewCommand.RaiseCanExecuteChanged();
			PresetsCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Null-conditional calls make the popup commands no-ops if the child view model has been
		/// cleared through its public setter.
		/// </summary>
		private void ExportPopupCheckedExecute()
		{
			ExportViewModel?.UpdateCommandsCanExecute();
		}

		private void SaveToLrPopupCheckedExecute()
		{
			LrExportViewModel?.UpdateSaveCommandsCanExecute();
		}

		private void LrExportPopupCheckedExecute()
		{
			LrExportViewModel?.UpdateExportCommandsCanExecute();
		}
	}
}
