/*
 * Backs a preferences window: the constructor reads the current backup, cache, graphics,
 * resolution, sound, animation and analytics settings into bindable properties, Apply writes them
 * back and closes the window, and Cancel only closes it. Each on/off option keeps the Switcher it
 * started with. Apply writes that setting, updates the render or ML run config and sends analytics
 * only when the current selection is a different object. Backup frequency, size limits and
 * animation are written every time. Analytics consent is stored inverted in installer settings,
 * and a background task records whether the server was told of a change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using FenteNo.DAM.AppBase.Constants;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.Helpers;
using FenteNo.DAM.PreferencesDialog.DataModels;
using AnalyticsHelper = Common.Web.Helpers.Analytics;

namespace FenteNo.DAM.PreferencesDialog.ViewModels
{
	public class PreferencesViewModel : ObservableItem
	{
		private readonly IInstallerSettings _installerSettings;
		private DelegateCommand<Window>? _applyCommand;
		private DelegateCommand<Window>? _cancelCommand;
		private long _maxBackupSizeBytes;
		/// <summary>
		/// Held in bytes, while the settings store preview cache size in megabytes; the value is
		/// converted on load and on Apply.
		/// </summary>
		private long _maxPreviewsCacheSizeBytes;
		private ObservableCollection<BackupFrequencyDataModel>? _backupFrequencyTypes;
        private BackupFrequencyDataModel? _selectedBackupFrequency;
		private bool _isAnalyticsAllowed;
        private readonly IDAMSettings _settings;
        private Switcher _selectedGraphicsOption;
        private Switcher _selectedLowResolutionOption;
        private Switcher _selectedSoundOption;
		private bool _galleryPreviewAnimationEnabled;
		private bool _isChineseVersion;
		/// <summary>
		/// Switchers picked from settings at construction; Apply compares current selections to
		/// these exact references to see which options changed.
		/// </summary>
		private readonly Switcher _selectedGraphicsConfig;
		private readonly Switcher _selectedLowResolutionConfig;
		private readonly Switcher _selectedSoundConfig;

		/// <summary>
		/// Bounds and tick step in bytes, exposed for binding; the L suffix keeps each product in
		/// long, since 10 × 1024³ = 10,737,418,240 does not fit in int.
		/// </summary>
		public long MaxBackupSizeInBytesLimit { get; } = 10L * 1024 * 1024 * 1024; //10GB

		public long MinBackupSizeInBytesLimit { get; } = 100L * 1024 * 1024; //100MB

		public long MaxPreviewsCacheSizeInBytesLimit { get; } = 100L * 1024 * 1024 * 1024; //100Gb

		public long MinPreviewsCacheSizeInBytesLimit { get; } = 1000L * 1024 * 1024; //1000MB

		public long SliderTickFrequencyInBytes { get; } = 100L * 1024 * 1024; //100MB

		public long MaxBackupSizeBytes
		{
			get => _maxBackupSizeBytes;
			set
			{
				// Notifies only when the value differs, unlike GalleryPreviewAnimationEnabled and
				// IsAnalyticsAllowed, which notify on every set.
				if (value != _maxBackupSizeBytes)
				{
					_maxBackupSizeBytes = value;
					RaisePropertyChanged(nameof(MaxBackupSizeBytes));
				}
			}
		}

		public long MaxPreviewsCacheSizeBytes
		{
			get => _maxPreviewsCacheSizeBytes;
			set
			{
				if (value != _maxPreviewsCacheSizeBytes)
				{
					_maxPreviewsCacheSizeBytes = value;
					RaisePropertyChanged(nameof(MaxPreviewsCacheSizeBytes));
				}
			}
		}

		public Switcher SelectedGraphicsOption
		{
			get => _selectedGraphicsOption;
			set => SetProperty(ref _selectedGraphicsOption, value);
		}

		public Switcher SelectedLowResolutionOption
		{
			get => _selectedLowResolutionOption;
			set => SetProperty(ref _selectedLowResolutionOption, value);
		}

		public Switcher SelectedSoundOption
        {
			get => _selectedSoundOption;
            set => SetProperty(ref _selectedSoundOption, value);
		}

		public bool GalleryPreviewAnimationEnabled
		{
			get => _galleryPreviewAnimationEnabled;
			set
			{
				_galleryPreviewAnimationEnabled = value;
				RaisePropertyChanged(nameof(GalleryPreviewAnimationEnabled));
			}
		}

		public ObservableCollection<BackupFrequencyDataModel>? BackupFrequencyTypes
		{
			get => _backupFrequencyTypes;
			set
			{
				_backupFrequencyTypes = value;
				RaisePropertyChanged(nameof(BackupFrequencyTypes));
			}
		}

		public bool IsChineseVersion
		{
			get => _isChineseVersion;
			set => SetProperty(ref _isChineseVersion, value);
		}

		/// <summary>
		/// Each collection holds its own new pair of Switcher instances, so an item from one never
		/// equals an item from another.
		/// </summary>
		public ObservableCollection<Switcher> LowResolutionOnOffCollection { get; set; }

		public ObservableCollection<Switcher> GraphicsOnOffCollection { get; set; }

		public ObservableCollection<Switcher> BackgroundOnOffCollection { get; set; }

        public ObservableCollection<Switcher> SoundOnOffCollection { get; set; }

		public BackupFrequencyDataModel? SelectedBackupFrequency
		{
			get => _selectedBackupFrequency;
			set
			{
				_selectedBackupFrequency = value;
				RaisePropertyChanged(nameof(SelectedBackupFrequency));
			}
		}

		public string AllowAnalyticText => TranslatorExtension.Translate("Help Evderia to improve <AppName> by sharing data about my use of the application.");

		public string EnableAnimationText => TranslatorExtension.Translate("Enable gallery previews animation");

		public bool IsAnalyticsAllowed
		{
			get => _isAnalyticsAllowed;
			set
			{
				_isAnalyticsAllowed = value;
				RaisePropertyChanged(nameof(IsAnalyticsAllowed));
			}
		}

		/// <summary>
		/// Created on first access and then reused; the bound Window is the command parameter that
		/// gets closed.
		/// </summary>
		public DelegateCommand<Window> ApplyCommand => _applyCommand ??= new DelegateCommand<Window>(ApplyCommandExecute);

		public DelegateCommand<Window> CancelCommand => _cancelCommand ??= new DelegateCommand<Window>(CancelCommandExecute);

		/// <summary>
		/// Order matters: each switcher collection must be filled before its FromSettings method
		/// indexes into it, which is why SoundOnOffCollection is built just before the sound option
		/// is read.
		/// </summary>
		public PreferencesViewModel(IInstallerSettings installerSettings, IDAMSettings settings, IApplicationInfo applicationInfo)
		{
			_installerSettings = installerSettings;
			_settings = settings;
			IsChineseVersion = applicationInfo.IsChineseVersion;
			BackupFrequencyTypes = GetBackupFrequencyTypes();
			LowResolutionOnOffCollection = GetSwitcherTypes();
			GraphicsOnOffCollection = GetSwitcherTypes();
			BackgroundOnOffCollection = GetSwitcherTypes();
			_selectedGraphicsConfig = GetSelectedGraphicsOptionFromSettings();
			SelectedGraphicsOption = _selectedGraphicsConfig;
			_selectedLowResolutionConfig = GetLowResolutionOptionFromSettings();
			SelectedLowResolutionOption = _selectedLowResolutionConfig;
			SoundOnOffCollection = GetSwitcherTypes();
			_selectedSoundConfig = GetSoundOptionFromSettings();
			SelectedSoundOption = _selectedSoundConfig;
            // Picks the item whose enum equals the stored frequency; stays null when none matches.
            SelectedBackupFrequency = BackupFrequencyTypes.FirstOrDefault(x =>
                x.BackupFrequencyType == _settings.BackupFrequency);
			MaxBackupSizeBytes = _settings.MaxCacheBackupsSizeInBytes;
			// The cast to long comes before the multiplication, so the megabyte-to-byte product is
			// computed in long.
			MaxPreviewsCacheSizeBytes = (long) _settings.SumPreviewSizeMb * CommonConstants.BytesInMegabyte;
			// The stored flag means disabled, so it is inverted for the allow checkbox.
			IsAnalyticsAllowed = !_installerSettings.IsAnalyticsDisabled;
			GalleryPreviewAnimationEnabled = _settings.GalleryPreviewAnimationEnabled;
		}

		/// <summary>
		/// One data model per enum value, in the order the helper returns them.
		/// </summary>
		private static ObservableCollection<BackupFrequencyDataModel> GetBackupFrequencyTypes()
			=> new(EnumHelper<BackupFrequencyEnum>.GetValues().Select(x => new BackupFrequencyDataModel(x)));

		/// <summary>
		/// Index 0 is On and 1 is Off, the order GetSwitcherTypes builds; returning the
		/// collection's own instance lets the bound selection match an item.
		/// </summary>
		private Switcher GetSelectedGraphicsOptionFromSettings()
		{
			if (!_settings.UseGraphicCard)
			{
                return GraphicsOnOffCollection[1];
            }

			return GraphicsOnOffCollection[0];
		}

		/// <summary>
		/// Same mapping as graphics: a true setting gives On at index 0.
		/// </summary>
		private Switcher GetLowResolutionOptionFromSettings()
		{
			if(!_settings.IsUseLowResolution)
			{
                return LowResolutionOnOffCollection[1];
			}

			return LowResolutionOnOffCollection[0];
		}

		private Switcher GetSoundOptionFromSettings()
		{
			if (!_settings.StartupSoundEnabled)
			{
                return SoundOnOffCollection[1];
			}

			return SoundOnOffCollection[0];
		}

		/// <summary>
		/// Builds a fresh pair on every call, On then Off, each labelled with its translated enum
		/// description.
		/// </summary>
		private static ObservableCollection<Switcher> GetSwitcherTypes()
		{
			return new List<Switcher>
			{
				new Switcher(SwitcherEnum.On, TranslatorExtension.Translate(
					EnumExtensions.GetDescription(SwitcherEnum.On))),
                new Switcher(SwitcherEnum.Off, TranslatorExtension.Translate(
					EnumExtensions.GetDescription(SwitcherEnum.Off)))
			}.ToObservableCollection<Switcher>();
		}

		private void CancelCommandExecute(Window window)
		{
			CloseWindow(window);
		}

		private void ApplyCommandExecute(Window window)
		{
			_settings.BackupFrequency = SelectedBackupFrequency.BackupFrequencyType;
			_settings.MaxCacheBackupsSizeInBytes = MaxBackupSizeBytes;
			// Integer division truncates to whole megabytes before the cast to int, e.g. 1.5 MB of
			// bytes is saved as 1.
			_settings.SumPreviewSizeMb = (int) (MaxPreviewsCacheSizeBytes / CommonConstants.BytesInMegabyte);
			_settings.GalleryPreviewAnimationEnabled = GalleryPreviewAnimationEnabled;

			// Compared by reference to the Switcher picked at construction: choosing the other
			// item writes the setting, and reselecting the original writes nothing.
			if (SelectedSoundOption != _selectedSoundConfig)
			{
				_settings.StartupSoundEnabled = SelectedSoundOption.Key == SwitcherEnum.On;
			}

			if (SelectedGraphicsOption != _selectedGraphicsConfig)
			{
                _settings.UseGraphicCard = SelectedGraphicsOption.Key == SwitcherEnum.On;
				// The ML run config switches to GPU or CPU at once, and the analytics event goes
				// out on a thread-pool task that Apply does not wait for.
				AppInitializerModel.SetMLRunConfig(_settings.UseGraphicCard ? DAMConstants.AIRunConfigOnGPU : DAMConstants.AIRunConfigOnCPU);
				Task.Run(() =>
				{
					AnalyticsHelper.Send(AnalyticsEventsEnum.UseGPU, _settings.UseGraphicCard);
				});
			}

			// Equal values mean a change, because one flag says disabled and the other says
			// allowed: disabled false with allowed false means the user just turned analytics off.
			if (_installerSettings.IsAnalyticsDisabled == IsAnalyticsAllowed)
			{
				_installerSettings.IsAnalyticsDisabled = !IsAnalyticsAllowed;
				// Reset to false first; the background task later sets it to the bool returned by
				// the send, so it reads false until that finishes.
				_installerSettings.IsServerAnalyticsSettingsNotified = false;
				Task.Run(() =>
				{
					// .Result blocks this thread-pool thread, not the UI thread, until the send
					// completes.
					var result = AnalyticsHelper.SendAsync(AnalyticsEventsEnum.AnalyticsDisabled, !_installerSettings.IsAnalyticsDisabled).Result;
					_installerSettings.IsServerAnalyticsSettingsNotified = result;
				});
			}

			if (SelectedLowResolutionOption != _selectedLowResolutionConfig)
			{
                _settings.IsUseLowResolution = SelectedLowResolutionOption.Key == SwitcherEnum.On;
				// RenderConfig receives true when low resolution is off.
				AppInitializerModel.SetRenderConfig(new RenderConfig(!_settings.IsUseLowResolution));
                Task.Run(() =>
                {
                    AnalyticsHelper.Send(AnalyticsEventsEnum.UseHiRes, _settings.IsUseLowResolution);
                });
			}

			// Runs after all settings are assigned; the analytics tasks started above may still be
			// running once the window closes.
			CloseWindow(window);
		}

		private static void CloseWindow(Window window)
		{
			// Null-conditional, so a command run without a window parameter closes nothing.
			window?.Close();
		}
	}
}
