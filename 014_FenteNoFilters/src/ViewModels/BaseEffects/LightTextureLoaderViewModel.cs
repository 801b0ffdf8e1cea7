/*
 * Lets the user pick, preview, add and delete the lighting texture of a filter, backed by an
 * OptionalDataModel whose Value holds the texture path and whose OptionalDataInfo holds the
 * texture name. The menu starts with an "Add Custom..." entry. Custom textures follow, wrapped in
 * separators, when there are any. The default textures come last, led by a "None" entry with an
 * empty path. An item's preview action pushes its path to the model as a preview only. Closing the
 * dropdown queues a revert to the committed value, while loading commits the path and name and
 * then refreshes the title and check marks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using Prism.Commands;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels.Base;
using Common.Core.Storages.Files;
using System.Windows.Threading;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
	public class LightTextureLoaderViewModel : BaseFilterItem, Interfaces.IResettableFilterItem
	{
		/// <summary>
		/// Untranslated key: it is translated for display and sent as is to analytics when the
		/// empty texture is loaded.
		/// </summary>
		private const string EmptyTextureName = "None";
		private readonly IDialogCreator _dialogCreator;
		private readonly OptionalDataModel<String> _model;
		private readonly IResourcesProvider _resourceProvider;
		private readonly IDispatcher _dispatcher;
		private String _textureFile;
		private ObservableCollection<ICommonMenuItem> _textureMenuItems;
		private List<ICommonMenuItem> _defaultTexturesItems;
		private List<ICommonMenuItem> _customTexturesItems;
		private DelegateCommand<ICommonMenuItem> _loadCustomTextureCommand;
		private DelegateCommand<ICommonMenuItem> _deleteTextureCommand;
		private DelegateCommand _returnTexturePreviewCommand;
		private DelegateCommand _restoreCurrentTextureCommand;
		private ICommonMenuItem _selectedMenuItem;
		private String _previewTextureFile;
		private String _title;

		public String TextureFile
		{
			get => _textureFile;
			set => SetProperty(ref _textureFile, value);
		}

		public String Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		public ObservableCollection<ICommonMenuItem> TextureMenuItems
		{
			get => _textureMenuItems;
			set => SetProperty(ref _textureMenuItems, value);
		}

		public ICommonMenuItem SelectedMenuItem
		{
			get => _selectedMenuItem;
			set => SetProperty(ref _selectedMenuItem, value);
		}

		public DelegateCommand<ICommonMenuItem> DeleteTextureCommand =>
			_deleteTextureCommand ?? (_deleteTextureCommand = new DelegateCommand<ICommonMenuItem>(DeleteTextureCommandExecute));

		public DelegateCommand<ICommonMenuItem> LoadCustomTextureCommand =>
			_loadCustomTextureCommand ?? (_loadCustomTextureCommand = new DelegateCommand<ICommonMenuItem>(LoadCustomTextureCommandExecute));

		public DelegateCommand DropDownCloseCommand =>
			_returnTexturePreviewCommand ?? (_returnTexturePreviewCommand = new DelegateCommand(ReturnPreviewExecute));

		public DelegateCommand RestoreCurrentTextureCommand =>
			_restoreCurrentTextureCommand ?? (_restoreCurrentTextureCommand = new DelegateCommand(ReturnPreviewExecute));

		public event EventHandler ItemsAdded;

		/// <summary>
		/// Both item lists must be built before InitMenu, because GetMenuItems reads them.
		/// UpdateControls also needs TextureMenuItems in place, and model events are subscribed
		/// only after the controls are set up.
		/// </summary>
		public LightTextureLoaderViewModel(OptionalDataModel<String> model, IPathsProvider pathsProvider, ICacheManager cacheManager, IDispatcher dispatcher, IDialogCreator dialogCreator)
		{
			this._model = model.OrThrowIfNull(nameof(model));
			this._dispatcher = dispatcher;
			this._dialogCreator = dialogCreator;
			this._resourceProvider = new LightResourcesProvider(pathsProvider);
			this.TextureFile = this._model.Value;

			InitDefaultItems();
			InitCustomItems();
			InitMenu();

			UpdateControls();

			this._model.ValueChanged += NotifyValueChanged;
			this._model.ValueRecreated += NotifyValueReset;
		}

		private String GetButtonName()
		{
			// Falls back to the translated "None" label when the model holds no texture name.
			return GetOptionalDataInfoOrNullIfEmpty() ?? EmptyTextureName.Translate();
		}

		/// <summary>
		/// Refreshes the title and check marks after the model reset, since the stored name may
		/// have changed.
		/// </summary>
		public void Reset()
		{
			_model.Reset();
			UpdateControls();
		}

		private void LoadFile(ICommonMenuItem item)
		{
			var path = (String)item.ItemData;
			LoadTexture(path);
		}

		private void UpdateControls()
		{
			UpdateButtonTitle();
			UpdateCheckedItem();
		}

		private void UpdateButtonTitle()
		{
			Title = GetButtonName();
		}

		private void UpdateCheckedItem()
		{
			// Items are matched by file name without extension against the stored name. For
			// example, "C:\tex\Wood.png" gives "Wood". Two files with the same base name are both
			// checked, and SelectedMenuItem takes the first one.
			var optionalDataInfo = GetOptionalDataInfoOrNullIfEmpty();
			if (!String.IsNullOrEmpty(optionalDataInfo))
			{
				foreach (var item in TextureMenuItems.OrEmptyIfNull())
				{
					var fileName = GetTextureName((String)item.ItemData);
					item.IsChecked = fileName == optionalDataInfo;
				}

				SelectedMenuItem = TextureMenuItems.FirstOrDefault(x => x.IsChecked);
			}
			else
			{
				// This branch leaves existing check marks as they are and only selects the None
				// entry.
				SelectNoneTexture();
			}
		}

		private void InitMenu()
		{
			TextureMenuItems = GetMenuItems();
		}

		private static String GetTextureName(String pathToTextureFile)
		{
			// The None entry carries an empty path, so it maps to an empty name here.
			if (String.IsNullOrEmpty(pathToTextureFile))
				return String.Empty;

			return Path.GetFileNameWithoutExtension(pathToTextureFile);
		}

		private ObservableCollection<ICommonMenuItem> GetMenuItems()
		{
			var result = new ObservableCollection<ICommonMenuItem>
			{
				new SelectableMenuItem(CreateFilesFilter(), "Add Custom...".Translate(),LoadCustomTextureCommand, RestoreCurrentTextureCommand)
			};

			// Separators are added only around a non-empty custom list, so the menu has no empty
			// section between them.
			if (_customTexturesItems.Any())
				result.AddRange(GetCustomMenuItem());

			result.AddRange(_defaultTexturesItems);
			return result;
		}


		private void InitDefaultItems()
		{
			// The None entry must stay at index 0, because SelectNoneTexture reads it by position.
			_defaultTexturesItems = new List<ICommonMenuItem>
			{
				new SelectableMenuItem(String.Empty, EmptyTextureName.Translate(), LoadFile, PreviewTexture),
			};

			foreach (var resource in _resourceProvider.GetResources(null))
			{
				var name = GetTextureName(resource.FilePath);

				_defaultTexturesItems.Add(
					new SelectableMenuItem(resource.FilePath, name, LoadFile, PreviewTexture));
			}
		}

		private IEnumerable<ICommonMenuItem> GetCustomMenuItem()
		{
			var result = new List<ICommonMenuItem>
			{
				new MenuSeparator()
			};

			result.AddRange(_customTexturesItems);

			result.Add(new MenuSeparator());

			return result;
		}

		private void InitCustomItems()
		{
			_customTexturesItems = new List<ICommonMenuItem>();

			foreach (var customResource in _resourceProvider.GetCustomResources(null))
			{
				var name = GetTextureName(customResource.FilePath);

				var newTexture = new DeletableMenuItem(customResource.FilePath, name, LoadFile, PreviewTexture)
								 {DeleteCommand = DeleteTextureCommand};

				_customTexturesItems.Add(newTexture);
			}

			// Sorting happens only here. Textures added later are appended at the end and are not
			// re-sorted.
			_customTexturesItems = _customTexturesItems.OrderBy(x => x.Name).ToList();
		}

		private void NotifyValueReset()
		{
			// Only clears the exposed path. The title and check marks are left unchanged.
			this.TextureFile = null;
		}

		private void NotifyValueChanged()
		{
			this.RaisePropertyChanged(nameof(this.TextureFile));
			UpdateControls();
		}

		private void LoadTexture(String imagePath)
		{
			if (String.IsNullOrEmpty(imagePath))
			{
				// The name is set before UpdateValue, so UpdateControls reads the new name. This
				// holds whether UpdateControls is reached through the ValueChanged handler or
				// through the last line below.
				_model.SetOptionalDataInfo(String.Empty);
				Analytics.Send(AnalyticsEventsEnum.TextureUsed, EmptyTextureName);
			}
			else
			{
				var name = GetTextureName(imagePath);
				_model.SetOptionalDataInfo(name);
				Analytics.Send(AnalyticsEventsEnum.TextureUsed, name);
			}

			_model.UpdateValue(imagePath);
			TextureFile = imagePath;
			UpdateControls();
		}



		private String GetOptionalDataInfoOrNullIfEmpty()
		{
			return _model.OptionalDataInfo.OrNullIfEmpty();
		}

		/// <summary>
		/// Shared by DropDownCloseCommand and RestoreCurrentTextureCommand. Background priority
		/// lets higher-priority queued work, such as a click that loads the texture, run before the
		/// revert check.
		/// </summary>
		private void ReturnPreviewExecute()
		{
			_dispatcher.BeginInvoke(ReturnPreview, DispatcherPriority.Background);
		}

		private void ReturnPreview()
		{
			// The revert happens only when a preview is pending and differs from the committed
			// path. For example, previewing Wood.png while Stone.png is committed restores
			// Stone.png. If Wood.png was loaded in the meantime, TextureFile equals the preview
			// and nothing is reverted.
			if (_previewTextureFile != null && _previewTextureFile != TextureFile)
			{
				_model.PreviewUpdateValue(_model.Value);
				_model.UpdateValue(_model.Value, false);
				_previewTextureFile = null;
			}
		}

		private void PreviewTexture(ICommonMenuItem item)
		{
			var path = (String)item.ItemData;
			PreviewTexture(path);
		}

		private void PreviewTexture(String imagePath)
		{
			_previewTextureFile = imagePath;
			_model.PreviewUpdateValue(imagePath);
		}

		private void LoadCustomTextureCommandExecute(ICommonMenuItem item)
		{
			// For the "Add Custom..." item, ItemData is the filter string built by
			// CreateFilesFilter, which is handed to the open-file dialog.
			var path = (String)item.ItemData;

			var dlg = _dialogCreator.CreateMultiOpenFileDialog(path);
			var result = dlg.ShowDialog();

			if (result != DialogResult.Ok) return;

			var addedPath = String.Empty;
			// Every selected file is copied, but addedPath keeps only the result for the last
			// file, so only that texture is loaded.
			foreach (var newFile in dlg.FileNames)
			{
				addedPath = AddCustomTexture(newFile);
			}

			// Rebuilds the whole menu so the new custom items, and their separators if this is the
			// first custom texture, appear.
			InitMenu();

			if (!String.IsNullOrEmpty(addedPath))
				LoadTexture(addedPath);

			ItemsAdded?.Invoke(this, EventArgs.Empty);
		}


		private String AddCustomTexture(String path)
		{
			var destinationFolderPath = _resourceProvider.GetCustomResourcesDirectoryPath();

			// The returned copy path becomes the item's path. An empty result is ignored by
			// AddItemToCustomTexture.
			var newFile = FileSystemHelper.CopyFile(path, destinationFolderPath);
			AddItemToCustomTexture(newFile);

			return newFile;
		}

		private void AddItemToCustomTexture(String newFile)
		{
			if (newFile.IsNullOrEmpty())
				return;

			// A path already in the custom list is not added again, which keeps the menu free of
			// duplicate entries.
			if (_customTexturesItems.All(x => (String)x.ItemData != newFile))
			{
				var name = GetTextureName(newFile);

				var newTexture = new DeletableMenuItem(newFile, name, LoadFile, PreviewTexture)
								 {DeleteCommand = DeleteTextureCommand};

				_customTexturesItems.Add(newTexture);
			}
		}


		private void DeleteTextureCommandExecute(ICommonMenuItem item)
		{
			// The item is removed from the custom list and its file is deleted from disk if
			// present. After that, DeleteTexture handles selection and removes the item from the
			// displayed menu. The separators stay until the menu is rebuilt.
			if (_customTexturesItems.Contains(item))
				_customTexturesItems.Remove(item);

			var filePath = item.ItemData as String;
			if (File.Exists(filePath))
				FileSystemHelper.DeleteFile(filePath);
			DeleteTexture(item);

			UpdateControls();
		}

		private void SelectNoneTexture()
		{
			SelectedMenuItem = _defaultTexturesItems[0];
		}

		private void DeleteTexture(ICommonMenuItem item)
		{
			// Deleting the active texture falls back to None. LoadTexture with an empty path
			// stores an empty name and reports "None" to analytics.
			if (item.IsChecked)
			{
				SelectNoneTexture();
				LoadTexture(String.Empty);
			}

			TextureMenuItems.Remove(item);
		}

	private IEnumerable<String> GetSupportedTextureExtensions()
	{
		return _resourceProvider.GetSupportedTextureExtensions();
	}

		private String CreateFilesFilter()
		{
			// For extensions given as ".png" and ".jpg", this yields "Files|*.png;*.jpg".
			var extensions = GetSupportedTextureExtensions().Select(x => "*" + x);
			return "Files|" + String.Join(";", extensions);
		}
	}
}
