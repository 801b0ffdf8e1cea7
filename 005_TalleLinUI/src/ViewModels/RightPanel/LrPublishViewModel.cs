/*
 * Builds two menus for sending photos back to Lr, a save menu and an export menu, each a fixed
 * list of items headed by a count of the photos currently multiselected in DAMStorage. Every
 * command takes its action and CanExecute check from one ShareModesModel created in the
 * constructor, and the three save commands first ask the user to confirm in a Yes/No dialog.
 * Callers invoke UpdateSaveCommandsCanExecute or UpdateExportCommandsCanExecute when the selection
 * or edit state changes. Each rebuilds its menu with a fresh count header and makes every command
 * in it re-query CanExecute.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Settings;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Storages;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalleLin.UI.Models;

namespace TalleLin.UI.ViewModels.RightPanel
{
	public class LrPublishViewModel : Common.MVVM.ObservableItem
	{
		private readonly DAMStorage _damStorage;
		private readonly IDialogCreator _dialogCreator;

		/// <summary>
		/// Fixed tail of the save menu, built once in InitSaveMenu and copied on each rebuild, so
		/// the same item and command instances are reused and only the header in front of them is
		/// new.
		/// </summary>
		private List<ICommonMenuItem> _staticSaveMenuItems;
		private List<ICommonMenuItem> _staticExportMenuItems;

		private ShareModesModel _shareModesModel;

		private DelegateCommand _saveAllCommand;
		private DelegateCommand _saveSelectedCommand;
		private DelegateCommand _saveEditedCommand;

		private DelegateCommand _exportAllCommand;
		private DelegateCommand _exportSelectedCommand;
		private DelegateCommand _exportEditedCommand;

		private DelegateCommand _exportAllWithPreviousCommand;
		private DelegateCommand _exportSelectedWithPreviousCommand;
		private DelegateCommand _exportEditedWithPreviousCommand;

		private ObservableCollection<ICommonMenuItem> _saveToLrMenuList;
		/// <summary>
		/// The private setter means the menu is replaced as a whole by UpdateSaveMenu rather than
		/// edited in place, and SetProperty notifies the binding of the new collection.
		/// </summary>
		public ObservableCollection<ICommonMenuItem> SaveToLrMenuList
		{
			get => _saveToLrMenuList;
			private set => SetProperty(ref _saveToLrMenuList, value);
		}

		private ObservableCollection<ICommonMenuItem> _lrExportMenuList;
		public ObservableCollection<ICommonMenuItem> LrExportMenuList
		{
			get => _lrExportMenuList;
			private set => SetProperty(ref _lrExportMenuList, value);
		}

		public LrPublishViewModel(IEventAggregator eventAggregator,
			DAMStorage damStorage, IDialogCreator dialogCreator)
		{
			_damStorage = damStorage;
			_dialogCreator = dialogCreator;

			// Created before Init because every command is bound directly to methods of this
			// instance.
			_shareModesModel = new ShareModesModel(eventAggregator);

			Init();
		}

		public void UpdateSaveCommandsCanExecute()
		{
			// The menu is rebuilt first so its header shows the current selection count; the
			// rebuilt list holds the same command objects, so the notifications below reach its
			// items.
			UpdateSaveMenu();

			_saveAllCommand?.RaiseCanExecuteChanged();
			_saveSelectedCommand?.RaiseCanExecuteChanged();
			_saveEditedCommand?.RaiseCanExecuteChanged();
		}

		public void UpdateExportCommandsCanExecute()
		{
			UpdateExportMenu();

			_exportAllCommand?.RaiseCanExecuteChanged();
			_exportSelectedCommand?.RaiseCanExecuteChanged();
			_exportEditedCommand?.RaiseCanExecuteChanged();

			_exportAllWithPreviousCommand?.RaiseCanExecuteChanged();
			_exportSelectedWithPreviousCommand?.RaiseCanExecuteChanged();
			_exportEditedWithPreviousCommand?.RaiseCanExecuteChanged();
		}

		private void Init()
		{
			InitSaveMenu();
			InitExportMenu();
		}

		private void InitSaveMenu()
		{
			// Save All and Save Selected share the image-export check, while Save Edited uses the
			// edited-photos check; all three actions pass through ShowConfirmation before anything
			// is sent.
			_saveAllCommand = new DelegateCommand(ExportAllToPluginExecute, _shareModesModel.GetExportImageCanExecute);
			_saveSelectedCommand = new DelegateCommand(ExportSelectedToPluginExecute, _shareModesModel.GetExportImageCanExecute);
			_saveEditedCommand = new DelegateCommand(ExportEditedToPluginExecute, _shareModesModel.GetExportEditedCanExecute);

			_staticSaveMenuItems =
			[
				new MenuSeparator(),
				new HeaderMenuItem("Save".Translate()),
				new SelectableMenuItem { Name = "Save All".Translate(), Command = _saveAllCommand },
				new SelectableMenuItem { Name = "Save Selected".Translate(), Command = _saveSelectedCommand },
				new SelectableMenuItem { Name = "Save Edited".Translate(), Command = _saveEditedCommand }
			];

			// Must follow the assignment above, because UpdateSaveMenu copies _staticSaveMenuItems
			// and the List constructor throws on null.
			UpdateSaveMenu();
		}

		private void InitExportMenu()
		{
			_exportAllCommand = new DelegateCommand(_shareModesModel.LrExportAll, _shareModesModel.GetExportImageCanExecute);
			_exportSelectedCommand = new DelegateCommand(_shareModesModel.LrExportSelected, _shareModesModel.GetExportImageCanExecute);
			_exportEditedCommand = new DelegateCommand(_shareModesModel.LrExportEdited, _shareModesModel.GetExportEditedCanExecute);

			// The with-previous commands use their own CanExecute checks, so they are enabled or
			// disabled separately from the new-export items.
			_exportAllWithPreviousCommand = new DelegateCommand(_shareModesModel.LrExportAllWithPrevious, _shareModesModel.GetExportWithPreviousCanExecute);
			_exportSelectedWithPreviousCommand = new DelegateCommand(_shareModesModel.LrExportSelectedWithPrevious, _shareModesModel.GetExportWithPreviousCanExecute);
			_exportEditedWithPreviousCommand = new DelegateCommand(_shareModesModel.LrExportEditedWithPrevious, _shareModesModel.GetExportEditedWithPreviousCanExecute);

			_staticExportMenuItems =
			[
				new MenuSeparator(),
				new HeaderMenuItem("New Export".Translate()),
				new SelectableMenuItem { Name = "Export All...".Translate(), Command = _exportAllCommand },
				new SelectableMenuItem { Name = "Export Selected...".Translate(), Command = _exportSelectedCommand },
				new SelectableMenuItem { Name = "Export Edited...".Translate(), Command = _exportEditedCommand },

				new MenuSeparator(),
				new HeaderMenuItem("Export with Previous".Translate()),
				new SelectableMenuItem { Name = "Export All".Translate(), Command = _exportAllWithPreviousCommand },
				new SelectableMenuItem { Name = "Export Selected".Translate(), Command = _exportSelectedWithPreviousCommand },
				new SelectableMenuItem { Name = "Export Edited".Translate(), Command = _exportEditedWithPreviousCommand }
			];

			UpdateExportMenu();
		}

		/// <summary>
		/// Runs the export only when the user picks Proceed; any other answer leaves nothing sent.
		/// </summary>
		private void ExportAllToPluginExecute()
		{
			if (ShowConfirmation())
			{
				_shareModesModel.ExportAllToPlugin();
			}
		}

		private void ExportSelectedToPluginExecute()
		{
			if (ShowConfirmation())
			{
				_shareModesModel.ExportSelectedToPlugin();
			}
		}

		private void ExportEditedToPluginExecute()
		{
			if (ShowConfirmation())
			{
				_shareModesModel.ExportEditedToPlugin();
			}
		}

		private void UpdateSaveMenu()
		{
			// Copies the static items and puts the count header at index 0; with three photos
			// selected, the plural format filled with 3 comes first, then the separator and the
			// Save header.
			var menuItems = new List<ICommonMenuItem>(_staticSaveMenuItems);
			menuItems.Insert(0, GetSelectedPhotosHeaderItem());
			SaveToLrMenuList = new ObservableCollection<ICommonMenuItem>(menuItems);
		}

		private void UpdateExportMenu()
		{
			var menuItems = new List<ICommonMenuItem>(_staticExportMenuItems);
			menuItems.Insert(0, GetSelectedPhotosHeaderItem());
			LrExportMenuList = new ObservableCollection<ICommonMenuItem>(menuItems);
		}

		private ICommonMenuItem GetSelectedPhotosHeaderItem()
		{
			// A null selection counts as zero. Only a count of exactly 1 takes the singular
			// format, so 0 and 3 both take the plural one.
			int count = _damStorage.MultiselectedModels?.Count ?? 0;
			return new HeaderMenuItem(string.Format(count == 1 ? "{0} Photo Selected".Translate() : "{0} Photos Selected".Translate(), count));
		}

		private bool ShowConfirmation()
		{
			string message = "Confirm Saving to LrC".Translate();
			string description = "We will close the plugin window to Apply the changes. Unsaved changes will be lost.".Translate();

			var messageBoxInfo = new MessageBoxInfo(message, description, CustomMessageBoxButton.YesNo)
			{
				YesButtonText = "Proceed".Translate(),
				NoButtonText = "Cancel".Translate()
			};

			// Only DialogResult.Yes confirms; any other result returns false and the caller skips
			// the save.
			var confirmResult = _dialogCreator.TwoButtonsMessageBox.ShowDialog(messageBoxInfo);

			return confirmResult == DialogResult.Yes;
		}
	}
}
