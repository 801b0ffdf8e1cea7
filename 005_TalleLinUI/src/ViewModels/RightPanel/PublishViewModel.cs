/*
 * Builds the export menu for the right panel: a header with the count of multiselected photos,
 * then new export, export with previous, four quick JPEG/TIFF presets and email. Each command's
 * action and CanExecute come from one ShareModesModel made in the constructor. Export with
 * Previous is the exception: it picks its action from the export type stored in the common
 * settings. Callers invoke UpdateCommandsCanExecute when the selection or state changes, so the
 * header count is rebuilt and every command re-queries CanExecute. IsCanExportImages lets them
 * read the image-export check directly.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Files.Export;
using Common.Settings;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Storages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using TalleLin.UI.Models;

namespace TalleLin.UI.ViewModels.RightPanel
{
	public class PublishViewModel : Common.MVVM.ObservableItem
	{
		private const string ResourceBasePath = "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/";

		private readonly IDispatcher _dispatcher;
		private readonly DAMStorage _damStorage;
		private readonly IDialogCreator _dialogCreator;
		private readonly ICommonSettings _commonSettings;

		private List<ICommonMenuItem> _staticMenuItems;

		private ShareModesModel _shareModesModel;

		/// <summary>
		/// Loaded once in Init and shared by the Email item across every rebuild of the menu.
		/// </summary>
		private BitmapImage _mailIcon;

		private DelegateCommand _exportImageCommand;
		private DelegateCommand _exportWithPreviousCommand;
		private DelegateCommand _exportJPEG100Command;
		private DelegateCommand _exportJPEG80Command;
		private DelegateCommand _exportTIFF16Command;
		private DelegateCommand _exportTIFF8Command;
		private DelegateCommand _shareMailCommand;

		private ObservableCollection<ICommonMenuItem> _exportMenuList;
		public ObservableCollection<ICommonMenuItem> ExportMenuList
		{
			get => _exportMenuList;
			private set => SetProperty(ref _exportMenuList, value);
		}

		public PublishViewModel(IEventAggregator eventAggregator,
			DAMStorage damStorage,
			IDispatcher dispatcher,
			IDialogCreator dialogCreator,
			ICommonSettings commonSettings)
		{
			_dispatcher = dispatcher;
			_damStorage = damStorage;
			_commonSettings = commonSettings;
			_dialogCreator = dialogCreator;

			_shareModesModel = new ShareModesModel(eventAggregator);

			Init();
		}

		/// <summary>
		/// Rebuilds the menu before raising the notifications; the rebuilt list reuses the same
		/// command objects, so its items receive the refreshed enabled state.
		/// </summary>
		public void UpdateCommandsCanExecute()
		{
			UpdateExportMenu();

			_exportImageCommand?.RaiseCanExecuteChanged();
			_exportWithPreviousCommand?.RaiseCanExecuteChanged();
			_exportJPEG100Command?.RaiseCanExecuteChanged();
			_exportJPEG80Command?.RaiseCanExecuteChanged();
			_exportTIFF16Command?.RaiseCanExecuteChanged();
			_exportTIFF8Command?.RaiseCanExecuteChanged();
			_shareMailCommand?.RaiseCanExecuteChanged();
		}

		public bool IsCanExportImages()
		{
			return _shareModesModel.GetExportImageCanExecute();
		}

		private void Init()
		{
			_exportImageCommand = new DelegateCommand(_shareModesModel.ExportImage, _shareModesModel.GetExportImageCanExecute);
			// Unlike the others, this command routes through local methods, because its action
			// depends on the saved export type rather than a fixed ShareModesModel call.
			_exportWithPreviousCommand = new DelegateCommand(ExportWithPreviousParametersExecute, ExportWithPreviousParametersCanExecute);
			_exportJPEG100Command = new DelegateCommand(_shareModesModel.ExportJPEG100Image, _shareModesModel.GetExportImageCanExecute);
			_exportJPEG80Command = new DelegateCommand(_shareModesModel.ExportJPEG80Image, _shareModesModel.GetExportImageCanExecute);
			_exportTIFF16Command = new DelegateCommand(_shareModesModel.ExportTIFF16Image, _shareModesModel.GetExportImageCanExecute);
			_exportTIFF8Command = new DelegateCommand(_shareModesModel.ExportTIFF8Image, _shareModesModel.GetExportImageCanExecute);
			_shareMailCommand = new DelegateCommand(_shareModesModel.ShareMail, _shareModesModel.GetShareMailImageCanExecute);

			// Loaded before the item list below, which reads _mailIcon when it creates the Email
			// item.
			_mailIcon = LoadResourceImage("mail.png");

			_staticMenuItems =
			[
				new MenuSeparator(),

				new SelectableMenuItem { Name = "New Export...".Translate(), Command = _exportImageCommand, InputGestureText = "Shift+Ctrl+E" },
				new SelectableMenuItem { Name = "Export with Previous".Translate(), Command = _exportWithPreviousCommand },
				new MenuSeparator(),

				new HeaderMenuItem("Quick Export".Translate()),
				new SelectableMenuItem { Name = "JPEG".Translate(), SecondaryText = " • 100% quality".Translate(), Command = _exportJPEG100Command },
				new SelectableMenuItem { Name = "JPEG".Translate(), SecondaryText = " • 80% quality".Translate(), Command = _exportJPEG80Command },
				new SelectableMenuItem { Name = "TIFF".Translate(), SecondaryText = " • 16 bits".Translate(), Command = _exportTIFF16Command },
				new SelectableMenuItem { Name = "TIFF".Translate(), SecondaryText = " • 8 bits".Translate(), Command = _exportTIFF8Command },
				new MenuSeparator(),

				new SelectableMenuItem { Name = "Email".Translate(), Command = _shareMailCommand, ImageWidth = 20, ImageHeight = 20, Image = _mailIcon }
			];

			UpdateExportMenu();
		}

		private static BitmapImage LoadResourceImage(string imageName)
		{
			// A pack URI resolves the file from this assembly's embedded resources, e.g.
			// "mail.png" becomes the 005_TalleLinUI/src/Resources/mail.png entry of Aperty.Parts.
			return new BitmapImage(new Uri(ResourceBasePath + imageName, UriKind.Absolute));
		}

		private void ExportWithPreviousParametersExecute()
		{
			// Dispatches on the export type stored in settings: Image repeats the previous image
			// export and Mail runs mail sharing. Any other value does nothing, since the switch
			// has no default case.
			switch (_commonSettings.ExportType)
			{
				case ExportType.Image:
					_shareModesModel.ExportWithPreviousParameters();
					break;

				case ExportType.Mail:
					_shareModesModel.ShareMail();
					break;
			}
		}

		/// <summary>
		/// The enabled state does not depend on ExportType; the same with-previous check covers
		/// both the image and mail branches.
		/// </summary>
		private bool ExportWithPreviousParametersCanExecute()
		{
			return _shareModesModel.GetExportWithPreviousCanExecute();
		}

		private void UpdateExportMenu()
		{
			var menuItems = new List<ICommonMenuItem>(_staticMenuItems);
			// The header is inserted at index 0, ahead of the leading separator, so it stays the
			// first item after every rebuild.
			menuItems.Insert(0, GetSelectedPhotosHeaderItem());
			ExportMenuList = new ObservableCollection<ICommonMenuItem>(menuItems);
		}

		private ICommonMenuItem GetSelectedPhotosHeaderItem()
		{
			// A null selection yields 0; exactly 1 takes the singular format, and every other
			// count, including 0, takes the plural one.
			int count = _damStorage.MultiselectedModels?.Count ?? 0;
			return new HeaderMenuItem(string.Format(count == 1 ? "{0} Photo Selected".Translate() : "{0} Photos Selected".Translate(), count));
		}
	}
}
