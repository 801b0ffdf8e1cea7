/*
 * Builds the "SHOW" panel-visibility menu for the top toolbar and keeps its check marks in step
 * with the toolbar model. Clicking an item asks the toolbar model to toggle a panel. The model's
 * visibility callbacks then set IsChecked, so the menu shows the model's state rather than the
 * click itself. On each module change from either toolbar model, the list is rebuilt from the same
 * item instances, so check states carry over when the view switches.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using FenteNo.TopBar.Models;
using FenteNo.UI.Models;

namespace FenteNo.UI.ViewModels.TopToolBar
{
	public class PanelsVisibilityMenuViewModel : ObservableItem
	{
		private readonly TopToolbarEnabledModel _topToolbarEnabledModel;
		private readonly SettingsToolbarEnableModel _settingsToolbarEnableModel;
		private ICommonMenuItem _showMenuItem;
		private ICommonMenuItem _stripePanelMenuItem;
		private ICommonMenuItem _rightPanelMenuItem;

		/// <summary>
		/// Stays null until the first ViewModuleChanged event arrives, because Init does not fill
		/// it.
		/// </summary>
		private ObservableCollection<ICommonMenuItem> _panelsList;

		private DelegateCommand<ICommonMenuItem> _changeStripeVisibilityCommand;
		private DelegateCommand<ICommonMenuItem> _changeRightPanelVisibilityCommand;

		public DelegateCommand<ICommonMenuItem> ChangeStripeVisibilityCommand =>
			_changeStripeVisibilityCommand ?? (_changeStripeVisibilityCommand =
				new DelegateCommand<ICommonMenuItem>(ChangeStripeVisibilityCommandExecute));

		public DelegateCommand<ICommonMenuItem> ChangeRightPanelVisibilityCommand =>
			_changeRightPanelVisibilityCommand ?? (_changeRightPanelVisibilityCommand =
				new DelegateCommand<ICommonMenuItem>(ChangeRightPanelVisibilityCommandExecute));

		public ObservableCollection<ICommonMenuItem> PanelsList
		{
			get { return _panelsList; }
			set { SetProperty(ref _panelsList, value); }
		}

		public PanelsVisibilityMenuViewModel(TopToolbarEnabledModel topToolbarEnableModel, SettingsToolbarEnableModel settingsToolbarEnableModel)
		{
			_topToolbarEnabledModel = topToolbarEnableModel;
			_settingsToolbarEnableModel = settingsToolbarEnableModel;
			Init();
		}

		/// <summary>
		/// Both models feed the same OnModuleChanged handler, so a view change reported by either
		/// one rebuilds the list.
		/// </summary>
		private void Init()
		{
			_topToolbarEnabledModel.LeftPanelVisibilityChangedAction += OnLeftPanelVisibilityChanged;
			_topToolbarEnabledModel.RightPanelVisibilityChangedAction += OnRightPanelVisibilityChanged;
			_topToolbarEnabledModel.ViewModuleChanged += OnModuleChanged;
			_settingsToolbarEnableModel.ViewModuleChanged += OnModuleChanged;
			InitPanelsMenuItemsList();
		}

		private void InitPanelsMenuItemsList()
		{
			// Reading the command properties here creates the commands, which the selectable items
			// keep for their click handling.
			_showMenuItem = new HeaderMenuItem(TranslatorExtension.Translate("SHOW"));
			_stripePanelMenuItem = new SelectableMenuItem(TranslatorExtension.Translate("Filmstrip"), ChangeStripeVisibilityCommand);
			_rightPanelMenuItem = new SelectableMenuItem(TranslatorExtension.Translate("Side Panel"), ChangeRightPanelVisibilityCommand);
		}

		/// <summary>
		/// The menuItem argument is not used. The model performs the toggle and reports the result
		/// through LeftPanelVisibilityChangedAction.
		/// </summary>
		private void ChangeStripeVisibilityCommandExecute(ICommonMenuItem menuItem)
		{
			_topToolbarEnabledModel.StripePanelIsVisibleChanged();
		}

		private void ChangeRightPanelVisibilityCommandExecute(ICommonMenuItem menuItem)
		{
			_topToolbarEnabledModel.RightPanelIsVisibleChanged();
		}


		/// <summary>
		/// The left-panel callback drives the filmstrip item, not a separate left-panel entry.
		/// </summary>
		private void OnLeftPanelVisibilityChanged(bool isVisible)
		{
			_stripePanelMenuItem.IsChecked = isVisible;
		}

		private void OnRightPanelVisibilityChanged(bool isVisible)
		{
			_rightPanelMenuItem.IsChecked = isVisible;
		}

		/// <summary>
		/// DAM gets only the header and side-panel items, while every other view also offers the
		/// filmstrip. For example, switching from DAM to any other view produces a new three-item
		/// list that holds the same item objects.
		/// </summary>
		private void OnModuleChanged(NavigationToViewEnum view)
		{
			if (view == NavigationToViewEnum.DAM)
			{
				PanelsList = GetGalleryPanelsVisibilityMenu();
			}
			else
			{
				PanelsList = GetSingleImagePanelsVisibilityMenu();
			}
		}

		private ObservableCollection<ICommonMenuItem> GetGalleryPanelsVisibilityMenu()
		{
			return new ObservableCollection<ICommonMenuItem>
				{ _showMenuItem, _rightPanelMenuItem };
		}

		private ObservableCollection<ICommonMenuItem> GetSingleImagePanelsVisibilityMenu()
		{
			return new ObservableCollection<ICommonMenuItem>
				{ _showMenuItem, _stripePanelMenuItem, _rightPanelMenuItem };
		}
	}
}
