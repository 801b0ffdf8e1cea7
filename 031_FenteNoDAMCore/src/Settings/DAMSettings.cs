/*
 * Holds the photo manager's per-user preferences and counters as a JSON settings object: each
 * property wraps a private field that carries its default and is written through the base class's
 * Set. The constructor only records the file path, so Load must run before values from the file
 * are seen; Load also counts the launch once per instance and derives IsFirstLaunch, which is kept
 * out of the JSON. CatalogsHistory differs from the others by turning null into an empty list and
 * raising its own change event on every assignment.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Settings;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Infrastructure.Enums;
using Newtonsoft.Json;

namespace FenteNo.DAM.Core.Settings
{
    /// <summary>
    /// The photo manager's settings file. The first load of a session counts the launch; the
    /// session that finds no launch counted before is the first launch.
    /// </summary>
    public class DAMSettings : JsonSettings, IDAMSettings
    {
        /// <summary>
        /// Set by the first Load and never reset, so later Loads on the same instance leave
        /// LaunchNumber and IsFirstLaunch alone.
        /// </summary>
        private bool _isLaunchCounted;
        private int _launchNumber;
        private DateTime _firstLaunchDate;
        private bool _isPrivacyAllowed;
        private bool _startupSoundEnabled = true;
        private bool _useGraphicCard = true;
        private bool _isUseLowResolution;
        private bool _showWelcomeNotification;
        private bool _showSystemNotification;
        /// <summary>
        /// These two start as empty strings, unlike LastCatalogPath, which starts as null.
        /// </summary>
        private string _selectedDocumentGuid = string.Empty;
        private string _selectedNodeId = string.Empty;
        private ViewModesEnum _selectedViewMode = ViewModesEnum.Grid;
        private string _lastCatalogPath;
        private bool _isNeverCheckDrivers;
        private PreferredItemHeightEnum _selectedGalleryItemHeight = PreferredItemHeightEnum.Medium;
        /// <summary>
        /// Half the processor count, rounded down by integer division, but never below two: 8
        /// processors give 4, while 2 or 3 processors give 1, which is raised to 2.
        /// </summary>
        private int _previewQueueThreadsCount = Math.Max(2, Environment.ProcessorCount / 2);
        private bool _galleryPreviewAnimationEnabled = true;
        /// <summary>
        /// No initialiser, so it starts at the enum's zero value.
        /// </summary>
        private RawJpgPairDisplayOptions _rawJpgPairDisplayOption;
        private BackupFrequencyEnum _backupFrequency = BackupFrequencyEnum.Normal;
        /// <summary>
        /// 1024 × 1024 × 1024 = 1,073,741,824 bytes; the L suffix makes the product long, matching
        /// the property's type.
        /// </summary>
        private long _maxCacheBackupsSizeInBytes = 1024L * 1024 * 1024;
        private int _sumPreviewSizeMb = 2048;
        private int _exportCount;
        private int _launchNumberAfterOverdueShowed;
        private bool _isSurveySkipped;
        private bool _isSurveyCompleted;
        private bool _isHistogramVisible;
        private bool _isNeedShowOnboardingOnStart = true;
        private bool _isProjectsView;
        private bool _isUpdateAvailable;
        /// <summary>
        /// Starts as an empty list, and the CatalogsHistory setter keeps it non-null.
        /// </summary>
        private List<string> _catalogsHistory = new();

        /// <summary>
        /// Only hands the path to the base class; no values are read here, so the field defaults
        /// above hold until Load is called.
        /// </summary>
        public DAMSettings(string filePath)
            : base(filePath)
        {
        }

        /// <summary>
        /// Excluded from the JSON, so it is worked out again each session: false until the first
        /// Load, then true only when that Load found LaunchNumber equal to zero.
        /// </summary>
        [JsonIgnore]
        public bool IsFirstLaunch { get; private set; }

        public int LaunchNumber
        {
            get => _launchNumber;
            set => Set(ref _launchNumber, value);
        }

        public DateTime FirstLaunchDate
        {
            get => _firstLaunchDate;
            set => Set(ref _firstLaunchDate, value);
        }

        public bool IsPrivacyAllowed
        {
            get => _isPrivacyAllowed;
            set => Set(ref _isPrivacyAllowed, value);
        }

        public bool StartupSoundEnabled
        {
            get => _startupSoundEnabled;
            set => Set(ref _startupSoundEnabled, value);
        }

        public bool UseGraphicCard
        {
            get => _useGraphicCard;
            set => Set(ref _useGraphicCard, value);
        }

        public bool IsUseLowResolution
        {
            get => _isUseLowResolution;
            set => Set(ref _isUseLowResolution, value);
        }

        public bool ShowWelcomeNotification
        {
            get => _showWelcomeNotification;
            set => Set(ref _showWelcomeNotification, value);
        }

        public bool ShowSystemNotification
        {
            get => _showSystemNotification;
            set => Set(ref _showSystemNotification, value);
        }

        public string SelectedDocumentGuid
        {
            get => _selectedDocumentGuid;
            set => Set(ref _selectedDocumentGuid, value);
        }

        public string SelectedNodeId
        {
            get => _selectedNodeId;
            set => Set(ref _selectedNodeId, value);
        }

        public ViewModesEnum SelectedViewMode
        {
            get => _selectedViewMode;
            set => Set(ref _selectedViewMode, value);
        }

        public string LastCatalogPath
        {
            get => _lastCatalogPath;
            set => Set(ref _lastCatalogPath, value);
        }

        public bool IsNeverCheckDrivers
        {
            get => _isNeverCheckDrivers;
            set => Set(ref _isNeverCheckDrivers, value);
        }

        public PreferredItemHeightEnum SelectedGalleryItemHeight
        {
            get => _selectedGalleryItemHeight;
            set => Set(ref _selectedGalleryItemHeight, value);
        }

        /// <summary>
        /// How many threads make the gallery's previews; half the processors, at least two.
        /// </summary>
        public int PreviewQueueThreadsCount
        {
            // The setter is public here, but IDAMSettings exposes only the getter, so callers
            // holding the interface cannot change the value.
            get => _previewQueueThreadsCount;
            set => Set(ref _previewQueueThreadsCount, value);
        }

        /// <summary>
        /// How many exports the user has made.
        /// </summary>
        public int ExportCount
        {
            get => _exportCount;
            set => Set(ref _exportCount, value);
        }

        /// <summary>
        /// Launches since the overdue-subscription screen was shown last; 0 when it never was.
        /// </summary>
        public int LaunchNumberAfterOverdueShowed
        {
            get => _launchNumberAfterOverdueShowed;
            set => Set(ref _launchNumberAfterOverdueShowed, value);
        }

        public bool IsSurveySkipped
        {
            get => _isSurveySkipped;
            set => Set(ref _isSurveySkipped, value);
        }

        public bool IsSurveyCompleted
        {
            get => _isSurveyCompleted;
            set => Set(ref _isSurveyCompleted, value);
        }

        public bool GalleryPreviewAnimationEnabled
        {
            get => _galleryPreviewAnimationEnabled;
            set => Set(ref _galleryPreviewAnimationEnabled, value);
        }

        public RawJpgPairDisplayOptions RawJpgPairDisplayOption
        {
            get => _rawJpgPairDisplayOption;
            set => Set(ref _rawJpgPairDisplayOption, value);
        }

        public BackupFrequencyEnum BackupFrequency
        {
            get => _backupFrequency;
            set => Set(ref _backupFrequency, value);
        }

        public long MaxCacheBackupsSizeInBytes
        {
            get => _maxCacheBackupsSizeInBytes;
            set => Set(ref _maxCacheBackupsSizeInBytes, value);
        }

        /// <summary>
        /// How large the previews cache may grow, in megabytes.
        /// </summary>
        public int SumPreviewSizeMb
        {
            get => _sumPreviewSizeMb;
            set => Set(ref _sumPreviewSizeMb, value);
        }

        public bool IsHistogramVisible
        {
            get => _isHistogramVisible;
            set => Set(ref _isHistogramVisible, value);
        }

        /// <summary>
        /// Whether the onboarding tour is still to be offered; true until it was offered once.
        /// </summary>
        public bool IsNeedShowOnboardingOnStart
        {
            get => _isNeedShowOnboardingOnStart;
            set => Set(ref _isNeedShowOnboardingOnStart, value);
        }

        public bool IsProjectsView
        {
            get => _isProjectsView;
            set => Set(ref _isProjectsView, value);
        }

        public bool IsUpdateAvailable
        {
            get => _isUpdateAvailable;
            set => Set(ref _isUpdateAvailable, value);
        }

        public List<string> CatalogsHistory
        {
            get => _catalogsHistory;
            set
            {
                // A null value is stored as a new empty list, so readers of CatalogsHistory after
                // an assignment never get null.
                Set(ref _catalogsHistory, value ?? new List<string>());
                // Raised on every assignment, whether or not Set found a change, and handlers get
                // the stored list itself; adding to or removing from that list in place raises
                // nothing.
                CatalogsHistoryChanged?.Invoke(_catalogsHistory);
            }
        }

        public event Action<List<string>> CatalogsHistoryChanged;

        public override void Load()
        {
            // The base class's loading runs first, so the LaunchNumber checked below is the value
            // it produced.
            base.Load();
            if (!_isLaunchCounted)
            {
                _isLaunchCounted = true;
                // Trace: a LaunchNumber of 0 (read, or the field default when nothing was read)
                // makes IsFirstLaunch true and LaunchNumber 1; if a later session reads 1, it gets
                // false and 2.
                IsFirstLaunch = LaunchNumber == 0;
                // The increment goes through the property's setter rather than the field, so it
                // takes the same path as any other change.
                LaunchNumber++;
            }
        }
    }
}
