/*
 * Drives a drop-down button that picks a LUT file for an optional string model. It builds the menu
 * from several lists: recent picks, custom files, custom subfolders, purchased packs, membership
 * packs and bundled resources. Picking an item commits its path to the model and records it as
 * recent. Hovering an item only previews it, and leaving the menu reverts to the committed value.
 * Asset-load and user-change events rebuild the affected list and then the menu. The constructor
 * must build every list before the menu is first assembled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Files.Helpers;
using Prism.Commands;
using Common.Settings;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using FenteNo.Filters.Models.Effects;
using Common.Localizer.Enums;
using Common.Localizer.Helpers;
using Common.Localizer.Interfaces;
using System.IO.Abstractions;
using Newtonsoft.Json;
using Common.Core.Storages.Files;
using Common.Files.FileSystem;
using Common.UI.Colors;
using Common.Web.Enums;
using FenteNo.DAM.Core.Serialization;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
	public partial class LutLoaderViewModel : DropDownButtonViewModel
	{
		private const string MarketplaceCategory = "luts";

		/// <summary>
		/// File name of the JSON config read from each category folder and each LUT folder.
		/// </summary>
		private const string ConfigFileName = "config.json";

		/// <summary>
		/// Translation key for the header of the membership submenu; it is passed to the translator
		/// as written.
		/// </summary>
		private const string HeaderXMembership = "Х Membership";

		private const string HeaderPurchased = "Purchased";

		private const string LocalizationsDirName = "localizations";

		private const string NameLocalizationKey = "Name";

		private const string DefaultCategoryName = "Category";

		private readonly OptionalDataModel<string> _model;

		private readonly IPathsProvider _pathsProvider;

		private readonly IDialogCreator _dialogCreator;

		private readonly IResourcesProvider _resourceProvider;

		private readonly bool _isRecentLutsMenuItemVisible;

		/// <summary>
		/// Absolute folder paths resolved once in the constructor; the membership and purchased
		/// paths are also used to exclude those folders from the custom-folder submenus.
		/// </summary>
		private readonly string _membershipDirectory;

		private readonly string _customDirectory;

		private readonly string _purchasedDirectory;

		private readonly ITranslationData _currentTranslation;

		private readonly IFileSystem _fileSystem;

		private readonly IExtensionsManager _extensionsManager;

		private readonly IApplicationInfo _applicationInfo;

		private readonly IOnlineUrls _onlineUrls;

		private readonly ICacheManager _cacheManager;

		private string _lutFile;

		/// <summary>
		/// Path currently shown as a preview but not committed; it is cleared to empty once the
		/// preview is reverted.
		/// </summary>
		private string _previewLutFile;

		/// <summary>
		/// One list per menu section; GetMenuItems reads all of them, so each must be non-null
		/// before a menu rebuild.
		/// </summary>
		private List<ICommonMenuItem> _allLutFiles;

		private List<ICommonMenuItem> _recentLutFiles;

		private List<ICommonMenuItem> _customLutFiles;

		private List<ICommonMenuItem> _customFoldersLutFiles;

		private List<ICommonMenuItem> _membershipsLutFiles;

		private List<ICommonMenuItem> _purchasedLutFiles;

		private DelegateCommand<ICommonMenuItem> _deleteLutCommand;

		private DelegateCommand _mouseEnterCommand;

		private DelegateCommand _mouseLeaveCommand;

		private DelegateCommand _dropDownMouseEnterCommand;

		private DelegateCommand _dropDownMouseLeaveCommand;

		/// <summary>
		/// Index in the menu where the membership submenu sits, or would sit if it had items;
		/// OnUserChanged uses it to swap that submenu in place.
		/// </summary>
		private int _membershipsItemsPosition;

		public DelegateCommand<ICommonMenuItem> DeleteLutCommand => _deleteLutCommand ?? (_deleteLutCommand = new DelegateCommand<ICommonMenuItem>(DeleteLutCommandExecute));

		/// <summary>
		/// Entering the button changes nothing; only leaving it reverts a preview.
		/// </summary>
		public DelegateCommand MouseEnterCommand => _mouseEnterCommand ?? (_mouseEnterCommand = new DelegateCommand(delegate
		{
			OnIsMouseHoverChanged(value: true);
		}));

		public DelegateCommand MouseLeaveCommand => _mouseLeaveCommand ?? (_mouseLeaveCommand = new DelegateCommand(delegate
		{
			OnIsMouseHoverChanged(value: false);
		}));

		/// <summary>
		/// Opening or leaving a submenu also reverts any preview left from hovering another item.
		/// </summary>
		public DelegateCommand DropDownMouseEnterCommand => _dropDownMouseEnterCommand ?? (_dropDownMouseEnterCommand = new DelegateCommand(HidePreview));

		public DelegateCommand DropDownMouseLeaveCommand => _dropDownMouseLeaveCommand ?? (_dropDownMouseLeaveCommand = new DelegateCommand(HidePreview));

		public string LutFile
		{
			get
			{
				return _lutFile;
			}
			set
			{
				SetProperty(ref _lutFile, value, "LutFile");
			}
		}

		public event EventHandler ItemsAdded;

		public LutLoaderViewModel(OptionalDataModel<string> model, IPathsProvider pathsProvider, IDialogCreator dialogCreator, IFileSystem fileSystem, IAssetsLoader assetsLoader, IExtensionsManager extensionsManager, ILicenseChecker licenseChecker, ICacheManager cacheManager, IOnlineUrls onlineUrls, IApplicationInfo applicationInfo, bool showRecentLuts = true)
		{
			_model = model.OrThrowIfNull("model");
			_pathsProvider = pathsProvider;
			_dialogCreator = dialogCreator;
			_isRecentLutsMenuItemVisible = showRecentLuts;
			_fileSystem = fileSystem;
			_cacheManager = cacheManager;
			_extensionsManager = extensionsManager;
			_applicationInfo = applicationInfo;
			_onlineUrls = onlineUrls;
			_resourceProvider = new LutResourcesProvider(pathsProvider);
			_membershipDirectory = _pathsProvider.GetXMembershipLutsFolderPath();
			_purchasedDirectory = _pathsProvider.GetPurchasedLutsFolderPath();
			_customDirectory = _pathsProvider.GetCustomLutsFolderPath();
			_currentTranslation = Common.Localizer.Translator.Instance.GetCurrentTranslation();
			// Selection state is refreshed here, before any list exists; CleanSelection relies on
			// its null check of the bundled list for this first call.
			LutFile = _model.Value;
			UpdateControls();
			_model.ValueChanged += NotifyValueChanged;
			_model.ValueRecreated += NotifyValueReset;
			assetsLoader.AssetLoaded += OnAssetLoaded;
			assetsLoader.PurchaseAssetLoaded += OnPurchasedAssetLoaded;
			licenseChecker.UserChanged += OnUserChanged;
			// Lists are built before CreateAllLutsList, which ends by marking the selected item
			// and so needs the other lists present.
			CreateCustomList();
			CreateCustomFoldersList();
			CreateXMembershipLutsList();
			CreatePurchasedLutsList();
			CreateAllLutsList();
		}

		public string GetButtonName()
		{
			// Shows the name of the chosen LUT when one is set, otherwise the translated
			// placeholder.
			return GetOptionalDataInfoOrNullIfEmpty() ?? TranslatorExtension.Translate("Choose LUT");
		}

		public void Reset()
		{
			UpdateControls();
		}

		private void AddCustomLutFiles()
		{
			IOpenDialog dialog = _dialogCreator.CreateLutFileDialog();
			if (dialog.ShowDialog() != DialogResult.Ok)
			{
				return;
			}
			// One file is copied and loaded at once; several files are only copied and listed.
			// ItemsAdded is raised in both cases.
			if (dialog.FileNames.Length == 1)
			{
				string path = dialog.FileNames[0];
				string copiedPath = AddCustomLut(path);
				UpdateMenuItems();
				LoadLut(copiedPath);
			}
			else
			{
				for (int i = 0; i < dialog.FileNames.Length; i++)
				{
					AddCustomLut(dialog.FileNames[i]);
				}
				UpdateMenuItems();
			}
			this.ItemsAdded?.Invoke(this, EventArgs.Empty);
		}

		private void DownloadFiles()
		{
			UrlManager.OpenUrl(_onlineUrls.GetLutFiles, false, false);
		}

		private void LoadFile(ICommonMenuItem item)
		{
			// Locked items open the shop instead of loading anything.
			if (item.IsShowLock)
			{
				_extensionsManager.GoToShop();
				return;
			}
			string lutImagePath = (string)item.ItemData;
			LoadLut(lutImagePath);
			SendAnalytics(item.Name);
		}

		private void OnUserChanged(string userName)
		{
			// The old submenu is removed only if one was inserted, meaning the previous list was
			// non-empty and the index lies inside the menu.
			if (_membershipsLutFiles.Any() && _membershipsItemsPosition < MenuItems.Count && _membershipsItemsPosition > 0)
			{
				MenuItems.RemoveAt(_membershipsItemsPosition);
			}
			CreateXMembershipLutsList();
			// The insert allows the index to equal Count, because inserting there appends at the
			// end of the menu.
			if (_membershipsLutFiles.Any() && _membershipsItemsPosition <= MenuItems.Count && _membershipsItemsPosition > 0)
			{
				MenuItems.Insert(_membershipsItemsPosition, GetMembershipLutsMenuItem());
			}
		}

		private void PreviewLut(ICommonMenuItem item)
		{
			string imagePath = (string)item.ItemData;
			PreviewLut(imagePath);
		}

		private void UpdateControls()
		{
			UpdateButtonTitle();
			CleanSelection();
			UpdateSelectItem();
		}

		private void UpdateButtonTitle()
		{
			Title = GetButtonName();
		}

		/// <summary>
		/// Clears checks only when no LUT name is set on the model. Only top-level items and their
		/// direct children are reset.
		/// </summary>
		private void CleanSelection()
		{
			if (GetOptionalDataInfoOrNullIfEmpty() != null)
			{
				return;
			}
			SelectedMenuItem = null;
			if (_allLutFiles == null)
			{
				return;
			}
			foreach (ICommonMenuItem menuItem in MenuItems)
			{
				menuItem.IsChecked = false;
				if (menuItem.Children?.HasItems() != true)
				{
					continue;
				}
				foreach (ICommonMenuItem child in menuItem.Children)
				{
					child.IsChecked = false;
				}
			}
		}

		private void UpdateSelectItem()
		{
			if (!string.IsNullOrEmpty(_model?.Value) && File.Exists(_model?.Value))
			{
				// Only an existing file is marked; the cache key for its file name is compared
				// against item paths.
				string key = _cacheManager.GetKeyByResourceName(Path.GetFileName(_model.Value));
				if (!string.IsNullOrEmpty(key))
				{
					UpdateCheckedInRecentList(key);
				}
			}
		}

		private void UpdateCheckedInRecentList(string selectedLutFile)
		{
			// Paths of the bundled LUTs, used to decide whether a recent entry or the bundled
			// entry shows the check.
			HashSet<string> baseItems = _allLutFiles.Select(x => x.ItemData).OfType<string>().Distinct()
				.ToHashSet();
			foreach (SelectableMenuItem menuItem in MenuItems.OfType<SelectableMenuItem>())
			{
				UpdateCheckedItem(menuItem, selectedLutFile, baseItems);
				ObservableCollection<ICommonMenuItem> children = menuItem.Children;
				if (children != null)
				{
					children.ForEachNullSafe(delegate(ICommonMenuItem item)
					{
						UpdateCheckedItem(item, selectedLutFile, baseItems);
					});
				}
			}
		}

		private void UpdateCheckedItem(ICommonMenuItem lutItem, string selectedLutFile, HashSet<string> baseItems)
		{
			lutItem.IsChecked = false;
			// Every item is first unchecked; only an item whose path equals the selection can be
			// checked again.
			if (!(lutItem.ItemData is string x) || !(x == selectedLutFile))
			{
				return;
			}
			bool isRecent = _recentLutFiles?.Contains(lutItem) ?? false;
			// A recent entry is checked only when the same path is not also a bundled LUT. If the
			// selection is in both lists, only the bundled entry is checked. SelectedMenuItem ends
			// on the last item checked.
			lutItem.IsChecked = !isRecent || !baseItems.Contains(selectedLutFile);
			if (lutItem.IsChecked)
			{
				SelectedMenuItem = lutItem;
			}
		}

		private void SaveSettings(string selectedLutFile)
		{
			// The recent entries themselves are rebuilt only on the next menu build, in
			// GetRecentLutsMenuItem.
			CommonSettings.Instance.AddRecentLutFiles(selectedLutFile);
			UpdateCheckedInRecentList(selectedLutFile);
		}

		private static string GetLutName(string pathToLutFile)
		{
			return Path.GetFileNameWithoutExtension(pathToLutFile);
		}

		protected override ObservableCollection<ICommonMenuItem> GetMenuItems()
		{
			// Menu order: add action, separator, optional "get more" link, recent section, custom,
			// purchased, membership, custom folders, then all bundled LUTs.
			ObservableCollection<ICommonMenuItem> menuItems = new ObservableCollection<ICommonMenuItem>
			{
				new NotSelectableMenuItem(TranslatorExtension.Translate("Add Custom LUT File..."), AddCustomLutFiles),
				MenuSeparator
			};
			if (!_applicationInfo.IsChineseVersion)
			{
				menuItems.Add(new NotSelectableMenuItem(TranslatorExtension.Translate("Get more LUTs..."), DownloadFiles));
				menuItems.Add(MenuSeparator);
			}
			if (_isRecentLutsMenuItemVisible)
			{
				menuItems.AddRange(GetRecentLutsMenuItem());
			}
			if (_customLutFiles.Any())
			{
				menuItems.Add(GetCustomLutsMenuItem());
			}
			if (_purchasedLutFiles.Any())
			{
				menuItems.Add(GetPurchasedLutsMenuItem());
			}
			// Recorded before the membership submenu is added, so it is that submenu's index even
			// when no submenu is added.
			_membershipsItemsPosition = menuItems.Count;
			if (_membershipsLutFiles.Any())
			{
				menuItems.Add(GetMembershipLutsMenuItem());
			}
			if (_customFoldersLutFiles.Any())
			{
				menuItems.AddRange(_customFoldersLutFiles);
			}
			menuItems.AddRange(_allLutFiles);
			return menuItems;
		}

		protected override void OnUpdateItems()
		{
		}

		private void UpdateMenuItems()
		{
			// Sorted again because AddCustomLut appends new files at the end.
			_customLutFiles = _customLutFiles.OrderBy(x => x.Name).ToList();
			ResetMenuItems();
			RaisePropertyChanged("MenuItems");
		}

		private IEnumerable<ICommonMenuItem> GetRecentLutsMenuItem()
		{
			List<ICommonMenuItem> items = new List<ICommonMenuItem>();
			// The recent list is rebuilt from settings on every menu build. The header is always
			// shown; the separator appears only when there are entries.
			CreateRecentList();
			items.Add(new HeaderMenuItem(TranslatorExtension.Translate("RECENT LUTS")));
			items.AddRange(_recentLutFiles);
			if (_recentLutFiles.Count > 0)
			{
				items.Add(MenuSeparator);
			}
			return items;
		}

		private ICommonMenuItem GetMembershipLutsMenuItem()
		{
			SelectableMenuItem submenu = new SelectableMenuItem(TranslatorExtension.Translate(HeaderXMembership))
			{
				SubmenuClosedCommand = DropDownCloseCommand,
				MouseLeaveCommand = DropDownCloseCommand,
				HoverBackgroundColor = (SolidColorBrush)ColorsStorage.CustomElement.MainColor,
				SubmenuOpenedCommand = DropDownMouseEnterCommand,
				SubmenuMouseLeaveCommand = DropDownMouseLeaveCommand,
				Children = _membershipsLutFiles.ToObservableCollection()
			};
			return submenu;
		}

		private ICommonMenuItem GetPurchasedLutsMenuItem()
		{
			SelectableMenuItem submenu = new SelectableMenuItem(TranslatorExtension.Translate(HeaderPurchased))
			{
				SubmenuClosedCommand = DropDownCloseCommand,
				MouseLeaveCommand = DropDownCloseCommand,
				SubmenuOpenedCommand = DropDownMouseEnterCommand,
				SubmenuMouseLeaveCommand = DropDownMouseLeaveCommand,
				Children = _purchasedLutFiles.ToObservableCollection()
			};
			return submenu;
		}

		private ICommonMenuItem GetCustomLutsMenuItem()
		{
			SelectableMenuItem submenu = new SelectableMenuItem(TranslatorExtension.Translate("Custom LUTs"))
			{
				SubmenuClosedCommand = DropDownCloseCommand,
				MouseLeaveCommand = DropDownCloseCommand,
				SubmenuOpenedCommand = DropDownMouseEnterCommand,
				SubmenuMouseLeaveCommand = DropDownMouseLeaveCommand,
				Children = _customLutFiles.ToObservableCollection()
			};
			return submenu;
		}

		private void CreateRecentList()
		{
			_recentLutFiles = new List<ICommonMenuItem>();
			foreach (string recentLutFile in CommonSettings.Instance.GetRecentLutFiles())
			{
				// Item name is the file name without extension, so "C:\luts\warm.cube" shows as
				// "warm".
				_recentLutFiles.Add(new SelectableMenuItem(recentLutFile, GetLutName(recentLutFile), LoadFile, PreviewLut));
			}
		}

		private void CreateAllLutsList()
		{
			_allLutFiles = new List<ICommonMenuItem>();
			List<ResourceInfo> resources = _resourceProvider.GetResources(null);
			foreach (ResourceInfo item in resources)
			{
				string lutName = GetLutName(item.FilePath);
				_allLutFiles.Add(new SelectableMenuItem(item.FilePath, lutName, new DelegateCommand<ICommonMenuItem>(LoadFile), new DelegateCommand<ICommonMenuItem>(PreviewLut)));
			}
			UpdateCheckedInRecentList(LutFile);
		}

		private void CreateCustomList()
		{
			IDirectoryInfo customDirectory = _fileSystem.DirectoryInfo.New(_customDirectory);
			// Only files directly in the custom folder are listed here; its subfolders become
			// separate submenus.
			_customLutFiles = (from x in CreateCustomList(customDirectory, SearchOption.TopDirectoryOnly)
				orderby x.Name
				select x).ToList();
		}

		private void CreateCustomFoldersList()
		{
			IDirectoryInfo customDirectory = _fileSystem.DirectoryInfo.New(_customDirectory);
			IDirectoryInfo[] folders = ((customDirectory != null && customDirectory.Exists) ? customDirectory.GetDirectories() : new IDirectoryInfo[0]);
			_customFoldersLutFiles = new List<ICommonMenuItem>();
			foreach (IDirectoryInfo folder in folders)
			{
				// Exact string comparison of full paths; the membership and purchased folders get
				// their own sections instead.
				if (folder.FullName == _membershipDirectory || folder.FullName == _purchasedDirectory)
				{
					continue;
				}
				// Uses the default recursive search, so files in nested folders are flattened into
				// this folder's submenu. Folders with no supported files are left out.
				ObservableCollection<ICommonMenuItem> menuItemsList = (from x in CreateCustomList(folder)
					orderby x.Name
					select x).ToObservableCollection();
				if (menuItemsList != null && menuItemsList.Count > 0)
				{
					SelectableMenuItem category = new SelectableMenuItem(folder.Name)
					{
						SubmenuClosedCommand = DropDownCloseCommand,
						MouseLeaveCommand = DropDownCloseCommand,
						Children = menuItemsList
					};
					_customFoldersLutFiles.Add(category);
				}
			}
		}

		private void NotifyValueReset()
		{
			// Only clears the local property; the button title and checks are not refreshed here.
			LutFile = null;
		}

		private void NotifyValueChanged()
		{
			// Raises LutFile changed without altering the stored value, then refreshes the title
			// and checks from the model.
			RaisePropertyChanged("LutFile");
			UpdateControls();
		}

		private void LoadLut(string imagePath)
		{
			if (!string.IsNullOrEmpty(imagePath))
			{
				// The name is stored before the value so that UpdateControls below builds the
				// title from the new name.
				_model.SetOptionalDataInfo(GetLutName(imagePath));
				_model.UpdateValue(imagePath, true, false);
				LutFile = imagePath;
				SaveSettings(imagePath);
				UpdateControls();
			}
		}

		private string AddCustomLut(string imagePath)
		{
			string customResourcesDirectoryPath = _resourceProvider.GetCustomResourcesDirectoryPath();
			string copiedPath = FileSystemHelper.CopyFile(imagePath, customResourcesDirectoryPath, true);
			// The item is listed only if the copy produced a path that is not already listed, so
			// adding the same file twice creates one entry. The path is returned either way, so a
			// single repeated file is still loaded.
			if (!string.IsNullOrEmpty(copiedPath) && _customLutFiles.All(x => (string)x.ItemData != copiedPath))
			{
				_customLutFiles.Add(new DeletableMenuItem(copiedPath, GetLutName(copiedPath), LoadFile, PreviewLut)
				{
					DeleteCommand = DeleteLutCommand
				});
			}
			return copiedPath;
		}

		private void DeleteLutCommandExecute(ICommonMenuItem item)
		{
			// Removes the item from the first open submenu that holds it, then from the backing
			// lists that later rebuilds read, then deletes the file if it still exists.
			foreach (ICommonMenuItem menuItem in MenuItems)
			{
				if (menuItem.Children?.Contains(item) == true)
				{
					ObservableCollection<ICommonMenuItem> children = menuItem.Children;
					if (children == null)
					{
						break;
					}
					children.Remove(item);
					break;
				}
			}
			DeleteLutFromCustom(item);
			string path = item.ItemData as string;
			if (File.Exists(path))
			{
				FileSystemHelper.DeleteFile(path);
			}
		}

		private void DeleteLutFromCustom(ICommonMenuItem item)
		{
			if (_customLutFiles.Contains(item))
			{
				_customLutFiles.Remove(item);
				return;
			}
			foreach (ICommonMenuItem customFoldersLutFile in _customFoldersLutFiles)
			{
				if (customFoldersLutFile.Children.Contains(item))
				{
					customFoldersLutFile.Children.Remove(item);
					break;
				}
			}
		}

		private void PreviewLut(string imagePath)
		{
			if (!string.IsNullOrEmpty(imagePath))
			{
				_previewLutFile = imagePath;
				_model.PreviewUpdateValue(imagePath);
			}
		}

		private void HidePreview()
		{
			// Reverts only when a preview differs from the committed value. The preview and the
			// committed value are both set back to the model value. If the preview already equals
			// the model value, the path is kept and nothing happens.
			if (!string.IsNullOrEmpty(_previewLutFile) && _previewLutFile != _model.Value)
			{
				_model.PreviewUpdateValue(_model.Value);
				_model.UpdateValue(_model.Value, false, false);
				_previewLutFile = string.Empty;
			}
		}

		private void SendAnalytics(string lutName)
		{
			Analytics.Send(AnalyticsEventsEnum.PresetSelected, lutName);
		}

		private string GetOptionalDataInfoOrNullIfEmpty()
		{
			return _model.OptionalDataInfo.OrNullIfEmpty();
		}

		private void CreateXMembershipLutsList()
		{
			IDirectoryInfo membershipDirInfo = _fileSystem.DirectoryInfo.New(_membershipDirectory);
			List<ICommonMenuItem> xMemberShipItemsList = new List<ICommonMenuItem>();
			// Without the installed-assets list the section stays empty. Only subfolders named as
			// GUIDs that appear among installed asset values are listed, in enumeration order.
			if (membershipDirInfo.Exists && _extensionsManager.AssetsInstalledList != null)
			{
				List<string> assetsInstalled = _extensionsManager.AssetsInstalledList.Select(x => x.Value).ToList();
				List<IDirectoryInfo> directoriesInfo = (from x in membershipDirInfo.EnumerateDirectories()
					where x.Name.IsGuid() && assetsInstalled.Contains(x.Name)
					select x).ToList();
				xMemberShipItemsList = CreateCategoryMenuItemsList(directoriesInfo, isXMembership: true);
			}
			_membershipsLutFiles = xMemberShipItemsList;
		}

		private void CreatePurchasedLutsList()
		{
			IDirectoryInfo directoryInfo = _fileSystem.DirectoryInfo.New(_purchasedDirectory);
			List<ICommonMenuItem> lutItemsList = new List<ICommonMenuItem>();
			if (directoryInfo.Exists)
			{
				// Purchased packs are the GUID-named subfolders, newest creation time first.
				List<IDirectoryInfo> directoriesList = (from x in directoryInfo.EnumerateDirectories()
					where x.Name.IsGuid()
					orderby x.CreationTime descending
					select x).ToList();
				lutItemsList = CreateCategoryMenuItemsList(directoriesList);
			}
			_purchasedLutFiles = lutItemsList;
		}

		private List<ICommonMenuItem> CreateCategoryMenuItemsList(List<IDirectoryInfo> items, bool isXMembership = false)
		{
			List<ICommonMenuItem> menuItems = new List<ICommonMenuItem>();
			for (int i = 0; i < items.Count; i++)
			{
				List<ICommonMenuItem> subCategoryItems = CreateSubCategory(items[i], isXMembership);
				if (subCategoryItems != null && subCategoryItems.Count > 0)
				{
					menuItems.AddRange(subCategoryItems);
					// Each category adds a header and its items, with a separator between
					// categories. Example with three non-empty folders: header, items, separator,
					// header, items, separator, header, items.
					if (i < items.Count - 1)
					{
						menuItems.Add(MenuSeparator);
					}
				}
			}
			return menuItems;
		}

		private ObservableCollection<ICommonMenuItem> CreateCustomList(IDirectoryInfo directory, SearchOption searchOption = SearchOption.AllDirectories)
		{
			ObservableCollection<ICommonMenuItem> menuItems = new ObservableCollection<ICommonMenuItem>();
			if (directory != null && directory.Exists)
			{
				IFileInfo[] files = directory.GetFiles("", searchOption);
				foreach (IFileInfo file in files)
				{
					DeletableMenuItem deletableMenuItem = CreateCustomMenuItem(file);
					if (deletableMenuItem != null)
					{
						menuItems.Add(deletableMenuItem);
					}
				}
			}
			return menuItems;
		}

		private DeletableMenuItem CreateCustomMenuItem(IFileInfo file)
		{
			if (!IsSupportedExtension(file.FullName))
			{
				return null;
			}
			return new DeletableMenuItem(file.FullName, GetLutName(file.FullName), LoadFile, PreviewLut)
			{
				DeleteCommand = DeleteLutCommand
			};
		}

		/// <summary>
		/// Returns null when the folder yields no LUT items, and the caller skips such folders.
		/// </summary>
		private List<ICommonMenuItem> CreateSubCategory(IDirectoryInfo categoryDir, bool isXMembership = false)
		{
			CategoryConfig categoryConfig = GetCategoryConfig(categoryDir);
			List<ICommonMenuItem> subcategoryLutsList = GetSubcategoryLutsList(categoryDir, categoryConfig, isXMembership);
			return CreateLocalizedSubCategoryWithItems(subcategoryLutsList, categoryDir);
		}

		private List<ICommonMenuItem> CreateLocalizedSubCategoryWithItems(List<ICommonMenuItem> items, IDirectoryInfo categoryDir)
		{
			List<ICommonMenuItem> list = null;
			if (items != null && items.Count > 0)
			{
				Dictionary<string, string> translations = GetTranslations(categoryDir);
				// The header text comes from the "Name" entry of the folder's localization file,
				// or the fixed text "Category" when there is none.
				if (!translations.TryGetValue(NameLocalizationKey, out var value))
				{
					value = DefaultCategoryName;
				}
				list = new List<ICommonMenuItem> { new HeaderMenuItem(value) };
				list.AddRange(items);
			}
			return list;
		}

		private CategoryConfig GetCategoryConfig(IDirectoryInfo categoryDir)
		{
			IFileInfo file = categoryDir.GetFile(ConfigFileName);
			// A missing or empty config gives null. Malformed JSON is not caught here.
			string configJson = ((file != null && File.Exists(file.FullName)) ? file.ReadAllText() : string.Empty);
			if (!string.IsNullOrEmpty(configJson))
			{
				return JsonConvert.DeserializeObject<CategoryConfig>(configJson);
			}
			return null;
		}

		private ICommonMenuItem CreateMenuItemFromConfig(IDirectoryInfo dir, bool isMembership = false)
		{
			IFileInfo configInfo = GetConfigInfo(dir);
			ICommonMenuItem commonMenuItem = null;
			if (configInfo != null)
			{
				string lutName = GetLutName(configInfo.FullName);
				ICommonMenuItem menuItem;
				if (!isMembership)
				{
					menuItem = new SelectableMenuItem(configInfo.FullName, lutName, LoadFile, PreviewLut);
				}
				else
				{
					// Membership LUTs use their own item type; otherwise they behave the same as
					// other selectable items.
					menuItem = new MembershipMenuItem(configInfo.FullName, lutName, LoadFile, PreviewLut);
				}
				commonMenuItem = menuItem;
			}
			return commonMenuItem;
		}

		private IFileInfo GetConfigInfo(IDirectoryInfo dir)
		{
			// The LUT file is the config's Path resolved inside this folder. It is used only when
			// the config's Identifier parses as a GUID; otherwise the result is null.
			LutConfig lutConfig = JsonConvert.DeserializeObject<LutConfig>(dir.GetFile(ConfigFileName).ReadAllText());
			IFileInfo result = null;
			if (IsConfigValid(lutConfig))
			{
				result = dir.GetFile(lutConfig.Path);
			}
			return result;
		}

		private void OnAssetLoaded(AssetWebType type, AssetWebPage webPage)
		{
			if (type != AssetWebType.Lut)
			{
				return;
			}
			// Only the list for the page that loaded is rebuilt; for any other page the menu is
			// just rebuilt from the existing lists.
			switch (webPage)
			{
			case AssetWebPage.Marketplace:
				CreatePurchasedLutsList();
				break;
			case AssetWebPage.Membership:
				CreateXMembershipLutsList();
				break;
			}
			ResetMenuItems();
			RaisePropertyChanged("MenuItems");
		}

		private void OnPurchasedAssetLoaded(AssetType type)
		{
			if (type == AssetType.Lut)
			{
				CreatePurchasedLutsList();
				ResetMenuItems();
				RaisePropertyChanged("MenuItems");
			}
		}

		private void OnIsMouseHoverChanged(bool value)
		{
			if (!value)
			{
				HidePreview();
			}
		}

		private Dictionary<string, string> GetTranslations(IDirectoryInfo directoryInfo)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			TranslationLanguagesEnum language = _currentTranslation.Language;
			string localizationFilePath = GetLocalizationFilePath(directoryInfo, language);
			// Falls back to the English file. If neither exists, the empty dictionary makes the
			// caller use the default category name.
			if (!_fileSystem.File.Exists(localizationFilePath))
			{
				localizationFilePath = GetLocalizationFilePath(directoryInfo, TranslationLanguagesEnum.English);
			}
			if (_fileSystem.File.Exists(localizationFilePath))
			{
				result = TranslationHelper.GetStringsDictionary(File.ReadAllLines(localizationFilePath).ToList());
			}
			return result;
		}

		private static string GetLocalizationFilePath(IDirectoryInfo directoryInfo, TranslationLanguagesEnum currentLanguage)
		{
			var translationData = currentLanguage.GetLanguageData();
			string fileName = translationData.StringsFile;
			// Gives <category folder>\localizations\<strings file of the language>.
			return Path.Combine(directoryInfo.FullName, LocalizationsDirName, fileName);
		}

		private bool IsConfigValid(LutConfig config)
		{
			if (config == null)
			{
				return false;
			}
			return config.Identifier.IsGuid();
		}

		private bool IsSupportedExtension(string file)
		{
			if (File.Exists(file))
			{
				// The file must exist, and its extension is lowercased with the leading dot before
				// lookup, so "a.PNG" is checked as ".png".
				return _resourceProvider.GetSupportedTextureExtensions().Contains(Path.GetExtension(file).ToLower());
			}
			return false;
		}
	}
}
