/*
 * Drives a menu of camera color profiles (DCP files) for raw images and writes the chosen profile
 * path into the filter's "Texture" optional data model. The menu holds a default entry,
 * camera-specific standard profiles, two import entries and custom profiles copied into a local
 * folder. Menu commands end in LoadProfile, and the model's change events come back through
 * UpdateCurrentProfile, which re-raises ProfileName and re-marks the checked item. Camera name and
 * model are shared state, refreshed from the current composer's base-layer metadata when the
 * composer or filter turns raw, after which the menu is rebuilt. InitMenuItems must run before
 * InitMenu, since InitMenu reads the lists it fills.
 */
using Common.Core.Storages;
using Common.Files.Helpers;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Effects;
using Common.Core.Storages.Files;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    public class ProfileLoaderViewModel : BaseFilterItem
	{
		/// <summary>
		/// Passed as the dialog filter by the Add Custom DCP entry, given to profiles extracted
		/// from DNG files, and used to pick files from the custom folder.
		/// </summary>
		private static string _dcpExtension => ".dcp";
		private static string _dngExtension => ".dng";

		/// <summary>
		/// Value holds the active profile path; OptionalDataInfo holds that profile's file name
		/// without extension.
		/// </summary>
		private OptionalDataModel<string> _model;
		private readonly IDialogCreator _dialogCreator;
		private readonly IImageComposerStorage _composerStorage;
		private bool _isShowed = false;
		/// <summary>
		/// Camera identity from the current image's metadata; it stays null until Reinit, and while
		/// it is empty no standard profiles are built.
		/// </summary>
		private string _cameraName;
		private string _cameraModel;
		private ICommonMenuItem _lumDefaultProfileItem;
		/// <summary>
		/// Separator, header and camera-specific profile items; empty when the camera has none.
		/// </summary>
		private List<ICommonMenuItem> _standardProfilesItems;
        /// <summary>
        /// Separator plus the two import entries.
        /// </summary>
        private List<ICommonMenuItem> _loadProfilesItems;
		private List<ICommonMenuItem> _setDefaultProfileItems;
        private ObservableCollection<ICommonMenuItem> _profileMenuItems;
        private DelegateCommand<ICommonMenuItem> _loadCustomProfileCommand;
        private DelegateCommand<ICommonMenuItem> _loadProfileFromDng;
        private DelegateCommand<ICommonMenuItem> _deleteProfileCommand;
        private DelegateCommand<ICommonMenuItem> _useProfileCommand;
        private DelegateCommand<ICommonMenuItem> _previewProfileCommand;
        private DelegateCommand<ICommonMenuItem> _setDefaultCommand;
        private DelegateCommand _restoreCurrentProfileCommand;
		private readonly FilterModel _filterModel;
		/// <summary>
		/// Deletable items for .dcp files in the custom folder, sorted by name when rebuilt;
		/// AddItemToCustomProfiles appends without re-sorting.
		/// </summary>
		private List<ICommonMenuItem> _customProfilesItems;
		private readonly CameraProfilesResourceProvider _resourceProvider;
		private HeaderMenuItem _profileHeader;
		private ICommonMenuItem _selectedMenuItem;

		/// <summary>
		/// Each command is created on first access and cached, so menu items built at different
		/// times share the same instance.
		/// </summary>
		public DelegateCommand<ICommonMenuItem> LoadCustomProfileCommand =>
			_loadCustomProfileCommand ?? (_loadCustomProfileCommand = new DelegateCommand<ICommonMenuItem>(LoadCustomProfileCommandExecute));

		public DelegateCommand<ICommonMenuItem> LoadProfileFromDngCommand =>
            _loadProfileFromDng ?? (_loadProfileFromDng = new DelegateCommand<ICommonMenuItem>(LoadProfileFromDngCommandExecute));

        public DelegateCommand<ICommonMenuItem> DeleteProfileCommand =>
            _deleteProfileCommand ?? (_deleteProfileCommand = new DelegateCommand<ICommonMenuItem>(DeleteProfileCommandExecute));

        public DelegateCommand<ICommonMenuItem> UseProfileCommand =>
            _useProfileCommand ?? (_useProfileCommand = new DelegateCommand<ICommonMenuItem>(UseProfileCommandExecute));

        public DelegateCommand<ICommonMenuItem> PreviewProfileCommand =>
            _previewProfileCommand ?? (_previewProfileCommand = new DelegateCommand<ICommonMenuItem>(PreviewProfileCommandExecute));

        public DelegateCommand<ICommonMenuItem> SetDefaultCommand  =>
            _setDefaultCommand ?? (_setDefaultCommand = new DelegateCommand<ICommonMenuItem>(SetDefaultCommandExecute));

        public DelegateCommand RestoreCurrentProfileCommand =>
            _restoreCurrentProfileCommand ?? (_restoreCurrentProfileCommand = new DelegateCommand(RestoreCurrentProfileCommandExecute));

        public event EventHandler ItemsAdded;

        public ICommonMenuItem SelectedMenuItem
        {
            get => _selectedMenuItem;
            set => SetProperty(ref _selectedMenuItem, value);
        }

        /// <summary>
        /// Display name of the active profile, resolved from the stored file name and the current
        /// camera; a null model passes null info.
        /// </summary>
        public string ProfileName => DcpFilesCollection.GetProfileName(_model?.OptionalDataInfo, _cameraName, _cameraModel);

		public override bool IsRaw => true;

		public ObservableCollection<ICommonMenuItem> ProfileMenuItems
		{
			get => _profileMenuItems;
			set => SetProperty(ref _profileMenuItems, value);
		}

		public bool IsShowed
		{
			get => _isShowed;
			set => SetProperty(ref _isShowed, value);
		}

        /// <summary>
        /// Event subscriptions are made before the menu is built. Camera name is still null at this
        /// point, so the first menu has only the default, load and custom entries.
        /// </summary>
        public ProfileLoaderViewModel(FilterModel filterModel, IDialogCreator dialogCreator, IImageComposerStorage composerStorage, IPathsProvider pathsProvider)
        {
            var model = filterModel.GetOptionalData<string>("Texture");
			_resourceProvider = new CameraProfilesResourceProvider(pathsProvider);
			composerStorage.ComposerChanged += ComposerChanged;
			_standardProfilesItems = new List<ICommonMenuItem>();
			_loadProfilesItems = new List<ICommonMenuItem>();
			_setDefaultProfileItems = new List<ICommonMenuItem>();
			_model = model;
            _dialogCreator = dialogCreator;
            _composerStorage = composerStorage;
            _model.ValueChanged += NotifyValueChanged;
            _model.ValueRecreated += NotifyValueReset;
			_filterModel = filterModel;
			_filterModel.FilterUpdated += OnFilterUpdated;
			InitMenuItems();
			InitMenu();
		}

		/// <summary>
		/// Rebuilds for the current camera only when the filter is raw; non-raw updates leave the
		/// menu unchanged.
		/// </summary>
		private void OnFilterUpdated()
		{
			if (_filterModel.IsFilterRaw)
			{
				ReinitDcpViewModel();
			}
		}

		/// <summary>
		/// The event argument is ignored and the storage's current composer is read instead; a
		/// missing composer or a non-raw image changes nothing.
		/// </summary>
		private void ComposerChanged(object newComposer)
		{
			if (_composerStorage?.CurrentImageComposer?.IsImageRaw == true)
			{
				ReinitDcpViewModel();
			}
		}

		/// <summary>
		/// Rebuilds every item list, then the menu, which also refreshes the shown name and the
		/// checked item.
		/// </summary>
		public void Reinit(string cameraName, string cameraModel)
		{
			_cameraName = cameraName;
			_cameraModel = cameraModel;
			InitMenuItems();
			InitMenu();
		}

		/// <summary>
		/// ItemData of the clicked entry carries the dialog filter. A single file is copied and
		/// applied at once; several files are only copied and listed, then the menu is rebuilt.
		/// ItemsAdded fires whenever the dialog is confirmed.
		/// </summary>
		private void LoadCustomProfileCommandExecute(ICommonMenuItem item)
        {
            var filter = (string)item.ItemData;
            var dialog = _dialogCreator.CreateMultiFileDialog(filter);
            if (dialog.ShowDialog() == Common.Infrastructure.Enums.Dialogs.DialogResult.Ok)
            {
                if (dialog.FileNames.Length == 1)
                {
                    var path = dialog.FileNames[0];
                    var result = AddCustomProfile(path);
                    LoadProfile(result, "Custom");
                }
                else
                {
	                foreach (var fileName in dialog.FileNames)
	                {
		                AddCustomProfile(fileName);
	                }
	                InitMenu();
                }
				ItemsAdded?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// An empty result means extraction failed, so the user gets a translated message and the
        /// active profile is left as it was.
        /// </summary>
        private void LoadProfileFromDngCommandExecute(ICommonMenuItem item)
        {
            var filter = (string)item.ItemData;
            var dialog = _dialogCreator.CreateOpenFileDialog(filter);
            if (dialog.ShowDialog() == Common.Infrastructure.Enums.Dialogs.DialogResult.Ok)
            {
                var path = dialog.FileName;
                var result = AddDNGProfile(path);
                if (!string.IsNullOrEmpty(result))
                {
                    LoadProfile(result, "Custom");
                    ItemsAdded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    _dialogCreator.MessageBox.Show("Couldn't extract DCP from DNG".Translate());
                }
            }
        }

        /// <summary>
        /// Target is the custom folder plus the DNG's base name with .dcp, e.g. IMG_01.dng becomes
        /// IMG_01.dcp there. The "DCP" fallback applies only to a null path, the sole case where
        /// GetFileNameWithoutExtension returns null. Returns the new path on success, otherwise
        /// String.Empty.
        /// </summary>
        private string AddDNGProfile(string path)
        {
            var result = String.Empty;

            var localCopyDir = _resourceProvider.GetCustomResourcesDirectoryPath();
            var dngFileName = Path.GetFileNameWithoutExtension(path) ?? "DCP";
            dngFileName += _dcpExtension;
            var newPath = Path.Combine(localCopyDir, dngFileName);

            if (DcpFilesCollection.CreateDcpFromDng(path, newPath))
            {
                AddItemToCustomProfiles(newPath);
                result = newPath;
            }

            return result;
        }

        /// <summary>
        /// The returned copy path, not the source path, is listed and later passed to LoadProfile.
        /// </summary>
        private string AddCustomProfile(string path)
        {
            var localCopyDir = _resourceProvider.GetCustomResourcesDirectoryPath();
			var newPath = FileSystemHelper.CopyFile(path, localCopyDir, true);
            AddItemToCustomProfiles(newPath);
            return newPath;
		}

        /// <summary>
        /// Empty paths and paths already listed are skipped, so importing the same file twice adds
        /// one entry; the comparison is an ordinal match on the full path held in ItemData.
        /// </summary>
        private void AddItemToCustomProfiles(string newFile)
        {
            if (!newFile.IsNullOrEmpty() && _customProfilesItems.All(x => (string) x.ItemData != newFile))
            {
                var name = GetProfileName(newFile);
                var item = new DeletableMenuItem(newFile, name, UseProfileCommandExecute, PreviewProfileCommandExecute)
                {
                    DeleteCommand = DeleteProfileCommand
                };
                _customProfilesItems.Add(item);
            }
        }

        /// <summary>
        /// Removes the entry from the custom list and deletes its file if it exists, before
        /// DeleteProfile updates the menu and the model.
        /// </summary>
        private void DeleteProfileCommandExecute(ICommonMenuItem item)
        {
	        if (_customProfilesItems.Contains(item))
	        {
		        _customProfilesItems.Remove(item);
	        }

	        var path = item.ItemData as string;
			if (File.Exists(path))
			{
				FileSystemHelper.DeleteFile(path);
			}
            DeleteProfile(item);
        }

        /// <summary>
        /// The menu changes only when RemoveUserProfile reports success. If the model's value now
        /// points to a missing file, or the removed item was checked, the built-in default profile
        /// is loaded instead.
        /// </summary>
        private void DeleteProfile(ICommonMenuItem item)
        {
            var deleted = DcpFilesCollection.RemoveUserProfile((string)item.ItemData);
            if (deleted)
            {
                var value = _model.Value;
                if (!string.IsNullOrEmpty(value) && !File.Exists(value))
                {
                    LoadProfile(DcpFilesCollection.SWPhotoEditorDefaultProfilePath);
                }
                ProfileMenuItems.Remove(item);

                if (item.IsChecked)
                {
                    LoadProfile(DcpFilesCollection.SWPhotoEditorDefaultProfilePath);
                }
            }
        }

        /// <summary>
        /// Custom items are recognised by having a delete command and reported as "Custom"; other
        /// items report their display name as the analytics category.
        /// </summary>
        private void UseProfileCommandExecute(ICommonMenuItem item)
        {
            var profilePath = (string)item.ItemData;
            string category;
            if(item.DeleteCommand != null)
            {
	            category = "Custom";
            }
            else
            {
	            category = item.Name;
            }
            LoadProfile(profilePath, category);
        }

        /// <summary>
        /// Pushes a temporary value only; the committed Value stays unchanged, which lets
        /// RestoreCurrentProfileCommandExecute undo the preview.
        /// </summary>
        private void PreviewProfileCommandExecute(ICommonMenuItem item)
        {
            var profilePath = (string)item.ItemData;
            _model.PreviewUpdateValue(profilePath);
        }

        /// <summary>
        /// Used as the hover command of headers and load entries, so moving onto them drops any
        /// preview.
        /// </summary>
        private void RestoreCurrentProfileCommandExecute()
        {
            _model.PreviewUpdateValue(_model.Value);
        }

        /// <summary>
        /// The item argument is ignored; the default comes from the active profile name and the
        /// current camera.
        /// </summary>
        private void SetDefaultCommandExecute(ICommonMenuItem item)
        {
            DcpFilesCollection.SetAsDefault(_model.OptionalDataInfo, _cameraName, _cameraModel);
        }

        /// <summary>
        /// An item is checked when the current name is not the built-in default and equals the
        /// item's display name, or when the item's file base name equals the stored info. Example:
        /// stored info "Portrait" checks the entry whose path ends in Portrait.dcp. The first
        /// checked item, or null, becomes SelectedMenuItem.
        /// </summary>
        private void UpdateCheckedItem()
        {
            foreach (var item in ProfileMenuItems.OrEmptyIfNull())
            {
                var profileName = Path.GetFileNameWithoutExtension(item.ItemData as string);
                item.IsChecked = ProfileName != DcpFilesCollection.SWPhotoEditorDefaultProfileName && item.Name == ProfileName 
                                 || !string.IsNullOrEmpty(profileName) && profileName == _model.OptionalDataInfo;
			}

            SelectedMenuItem = ProfileMenuItems.FirstOrDefault(x => x.IsChecked);
        }

        /// <summary>
        /// The default entry is recreated on every call. Standard items are rebuilt only when a
        /// camera name is known, so otherwise the previous standard list is kept.
        /// </summary>
        private void InitMenuItems()
        {
            _lumDefaultProfileItem = new SelectableMenuItem(DcpFilesCollection.SWPhotoEditorDefaultProfilePath, DcpFilesCollection.SWPhotoEditorDefaultProfileName, UseProfileCommand, PreviewProfileCommand);
			InitCustomItems();

            if (!string.IsNullOrEmpty(_cameraName))
            {
                InitCameraRelatedMenuItems();
            }
            InitLoadItems();
        }

        private void InitCameraRelatedMenuItems()
        {
            InitStandardItems();
			InitCustomItems();
		}

        /// <summary>
        /// Menu order is default, standard profiles, load entries, then a custom section only if
        /// custom profiles exist. A new collection replaces the old one, then the checked item is
        /// recomputed.
        /// </summary>
        private void InitMenu()
        {
	        var result = new List<ICommonMenuItem> { _lumDefaultProfileItem };
	        result.AddRange(_standardProfilesItems);
	        result.AddRange(_loadProfilesItems);
	        if (_customProfilesItems.Any())
	        {
		        result.AddRange(GetCustomMenuItem());
	        }
	        ProfileMenuItems = new ObservableCollection<ICommonMenuItem>(result);
            UpdateCurrentProfile();
        }

        /// <summary>
        /// Display names are camera-aware. With canDelete false, as InitStandardItems calls it,
        /// DeleteCommand stays null, which UseProfileCommandExecute reads as a non-custom item.
        /// </summary>
        private ICommonMenuItem GetMenuItem(string file, bool canDelete = false)
        {
            var deleteCommand = canDelete ? DeleteProfileCommand : null;

            var res = new SelectableMenuItem(file, DcpFilesCollection.GetProfileName(file, _cameraName, _cameraModel), UseProfileCommand, PreviewProfileCommand)
            {
                CanDelete = canDelete,
                DeleteCommand = deleteCommand
            };

            return res;
        }

		/// <summary>
		/// Starts from a new empty list, so a camera with no standard profiles shows no section
		/// rather than a bare header.
		/// </summary>
		private void InitStandardItems()
		{
			_standardProfilesItems = new List<ICommonMenuItem>();

			var items = DcpFilesCollection.GetStandardProfiles(_cameraName, _cameraModel);
			if (items.Count == 0)
			{
				return;
			}

			_standardProfilesItems.Add(new MenuSeparator());
			_standardProfilesItems.Add(new HeaderMenuItem("External Profiles".Translate())
			{
				MouseEnterCommand = RestoreCurrentProfileCommand
			});
			foreach (var item in items)
			{
				_standardProfilesItems.Add(GetMenuItem(item));
			}
		}

		/// <summary>
		/// A new header is created and stored in _profileHeader on every call.
		/// </summary>
		private IEnumerable<ICommonMenuItem> GetCustomMenuItem()
		{
			_profileHeader = new HeaderMenuItem("Custom Profiles".Translate())
			{
				MouseEnterCommand = RestoreCurrentProfileCommand
			};
			var result = new List<ICommonMenuItem>
			{
				new MenuSeparator(),
				_profileHeader
			};
			result.AddRange(_customProfilesItems);
			return result;
		}

        /// <summary>
        /// Keeps files whose extension is .dcp in any letter case, e.g. Studio.DCP is listed as
        /// Studio; items are then sorted by that name.
        /// </summary>
        private void InitCustomItems()
        {
            _customProfilesItems = new List<ICommonMenuItem>();
            var files = _resourceProvider.GetCustomResources(null).Where(x =>
	            string.Equals(Path.GetExtension(x.FilePath), _dcpExtension, StringComparison.OrdinalIgnoreCase));

			foreach (var item in files)
            {
                var name = GetProfileName(item.FilePath);
                var deletableItem = new DeletableMenuItem(item.FilePath, name, UseProfileCommandExecute,
                    PreviewProfileCommandExecute) {DeleteCommand = DeleteProfileCommand};
                _customProfilesItems.Add(deletableItem);
            }

            _customProfilesItems = _customProfilesItems.OrderBy(x => x.Name).ToList();
        }

        private static string GetProfileName(string pathToFile)
        {
            return Path.GetFileNameWithoutExtension(pathToFile);
        }

        /// <summary>
        /// ItemData of each load entry is its dialog filter, which the load commands read back;
        /// hovering these entries restores the committed profile.
        /// </summary>
        private void InitLoadItems()
        {
            _loadProfilesItems = new List<ICommonMenuItem>();
            _loadProfilesItems.Add(new MenuSeparator());
            _loadProfilesItems.Add(new SelectableMenuItem(_dcpExtension, "Add Custom DCP…".Translate(),
                LoadCustomProfileCommand, RestoreCurrentProfileCommand));
            _loadProfilesItems.Add(new SelectableMenuItem(_dngExtension, "Add DCP From DNG…".Translate(),
                LoadProfileFromDngCommand, RestoreCurrentProfileCommand));
        }

        private void NotifyValueReset()
        {
            UpdateCurrentProfile();
        }

        private void NotifyValueChanged()
        {
            UpdateCurrentProfile();
        }

        /// <summary>
        /// Called on both value change and value recreation, so the shown name and the checked item
        /// follow the model.
        /// </summary>
        private void UpdateCurrentProfile()
        {
            RaisePropertyChanged(nameof(ProfileName));
            UpdateCheckedItem();
        }

        /// <summary>
        /// Info is set before the value, so handlers triggered by UpdateValue already see the new
        /// name, e.g. a path ending in Neutral.dcp stores "Neutral". Analytics are sent only when a
        /// category is given; the default-profile reloads in DeleteProfile pass none.
        /// </summary>
        private void LoadProfile(string profilePath, string analyticsName = "")
        {
            _model.SetOptionalDataInfo(Path.GetFileNameWithoutExtension(profilePath));
            _model.UpdateValue(profilePath, true, true);
            if (!string.IsNullOrEmpty(analyticsName))
            {
	            Analytics.Send(AnalyticsEventsEnum.ModelProfileRaw, analyticsName);
            }
        }
		
		/// <summary>
		/// Visible only for raw layers.
		/// </summary>
		public override bool GetIsVisible(LayerInfo layerInfo) => layerInfo.IsRaw;

		public override void SetIsVisible(bool isVisible) => IsShowed = isVisible;

		/// <summary>
		/// Nothing happens without a composer or base layer; otherwise camera name and model come
		/// from the base layer's metadata.
		/// </summary>
		private void ReinitDcpViewModel()
		{
			var composer = _composerStorage?.CurrentImageComposer;
			var baseLayer = composer?.BaseLayer;
			if (baseLayer != null)
			{
				var metadata = composer.GetMetadata(baseLayer.Id);
				Reinit(metadata.CameraName, metadata.CameraModel);
			}
		}
    }
}
