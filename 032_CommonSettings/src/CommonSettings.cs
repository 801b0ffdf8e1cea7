using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.Enums;
using System.Reflection;
using Newtonsoft.Json;
using Common.Files.Export;

namespace Common.Settings
{
    /// <summary>
    /// Settings shared by the whole program across sessions.
    /// </summary>
    public class CommonSettings : JsonSettings, ICommonSettings
    {
        private static CommonSettings _instance;
        private int _lastSessionExitCode;
        private string _lastLaunchAppVersion;
        private string _mainWindowPlacement;
        private bool _isRawExifDataUpdated;
        private bool _isCollapseHistogram;
        private int _lastRightPanel;
        private ExportType _exportType;
        private bool _needShowAiBgRemoval = true;
        private const int RecentLutFilesLimit = 5;

        public CommonSettings(string filePath)
            : base(filePath)
        {
        }

        public static CommonSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    var settings = new CommonSettings(Path.Combine(GetDefaultFolder(), "CommonSettings.json"));
                    settings.Load();
                    _instance = settings;
                }

                return _instance;
            }
        }

        /// <summary>
        /// -1 while a session runs, 0 once it closed its main window.
        /// </summary>
        public int LastSessionExitCode
        {
            get => _lastSessionExitCode;
            set => Set(ref _lastSessionExitCode, value);
        }

        public string LastLaunchAppVersion
        {
            get => _lastLaunchAppVersion;
            set => Set(ref _lastLaunchAppVersion, value);
        }

        public string MainWindowPlacement
        {
            get => _mainWindowPlacement;
            set => Set(ref _mainWindowPlacement, value);
        }

        /// <summary>
        /// True once the catalog's raw images have had their EXIF data read, which sorting by it
        /// needs.
        /// </summary>
        public bool IsRawExifDataUpdated
        {
            get => _isRawExifDataUpdated;
            set => Set(ref _isRawExifDataUpdated, value);
        }

        /// <summary>
        /// True until the layer tool has once opened on the original image's tools to show the AI
        /// background removal.
        /// </summary>
        public bool NeedShowAiBgRemoval
        {
            get => _needShowAiBgRemoval;
            set => Set(ref _needShowAiBgRemoval, value);
        }

        public bool IsCollapseHistogram
        {
            get => _isCollapseHistogram;
            set => Set(ref _isCollapseHistogram, value);
        }

        /// <summary>
        /// The right panel's tab shown last, as its number.
        /// </summary>
        public int LastRightPanel
        {
            get => _lastRightPanel;
            set => Set(ref _lastRightPanel, value);
        }

        /// <summary>
        /// The kind of the last export, which "Export with Previous" repeats.
        /// </summary>
        public ExportType ExportType
        {
            get => _exportType;
            set => Set(ref _exportType, value);
        }

        /// <summary>
        /// The filters (with the tab they are on) that the user left open, as "filter:tab".
        /// </summary>
        public List<string> ExpandedFilters { get; set; } = new List<string>();

        public List<string> FavoriteTools { get; set; } = new List<string>();

        /// <summary>
        /// The uuids of the favourite presets.
        /// </summary>
        public List<string> FavoritePresets { get; set; } = new List<string>();

        public string CustomSkyTexture { get; set; }

        public string CustomOverlayTexture { get; set; }

        /// <summary>
        /// The LUT files applied last, the newest first.
        /// </summary>
        public List<string> RecentLutFiles { get; set; } = new List<string>();

        /// <summary>
        /// The parameters of the last export, which the next one starts from.
        /// </summary>
        public ExportParameters ExportParameters { get; set; } = new ExportParameters();

        public void SaveExportParameters(ExportParameters parameters)
        {
            ExportParameters = parameters;
            Save();
        }

        public void AddCollapsedFilters(FilterType filterType, int tabIndex)
        {
            if (ExpandedFilters.Remove(GetFilterKey(filterType, tabIndex)))
            {
                Save();
            }
        }

        public void DeleteCollapsedFilters(FilterType filterType, int tabIndex)
        {
            string key = GetFilterKey(filterType, tabIndex);
            if (!ExpandedFilters.Contains(key))
            {
                ExpandedFilters.Add(key);
                Save();
            }
        }

        public bool IsNeedExpandFilter(FilterType filterType, int tabIndex) => ExpandedFilters.Contains(GetFilterKey(filterType, tabIndex));

        public void AddFavoriteTool(string tool)
        {
            if (!FavoriteTools.Contains(tool))
            {
                FavoriteTools.Add(tool);
                Save();
            }
        }

        public void DeleteFavoriteTool(string tool)
        {
            if (FavoriteTools.Remove(tool))
            {
                Save();
            }
        }

        public bool TryAddFavoritePresets(IEnumerable<string> presetUuids)
        {
            var added = (presetUuids ?? Enumerable.Empty<string>()).Where(uuid => !string.IsNullOrEmpty(uuid) && !FavoritePresets.Contains(uuid, StringComparer.OrdinalIgnoreCase)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (added.Count == 0)
            {
                return false;
            }

            FavoritePresets.AddRange(added);
            Save();
            return true;
        }

        public bool IsFavoritePreset(string presetUuid) => FavoritePresets.Contains(presetUuid, StringComparer.OrdinalIgnoreCase);

        public void DeleteFavoritePreset(string presetUuid)
        {
            if (FavoritePresets.RemoveAll(uuid => string.Equals(uuid, presetUuid, StringComparison.OrdinalIgnoreCase)) > 0)
            {
                Save();
            }
        }

        public void SetCustomSkyTexture(string pathToFile)
        {
            CustomSkyTexture = pathToFile;
            Save();
        }

        public string GetCustomSkyTexture() => CustomSkyTexture;

        public void SetCustomOverlayTexture(string pathToFile)
        {
            CustomOverlayTexture = pathToFile;
            Save();
        }

        public string GetCustomOverlayTexture() => CustomOverlayTexture;

        public OnboardingSettings OnboardingSettings { get; set; } = new OnboardingSettings();

        public void AddChecklistCompletedStep(string stepName)
        {
            if (!OnboardingSettings.ChecklistSettings.CompletedSteps.Contains(stepName))
            {
                OnboardingSettings.ChecklistSettings.CompletedSteps.Add(stepName);
                Save();
            }
        }

        public void SetChecklistCompleted()
        {
            OnboardingSettings.ChecklistSettings.IsChecklistCompleted = true;
            Save();
        }

        /// <summary>
        /// An empty id (no user signed in) is not kept.
        /// </summary>
        public void AddQualificationShownUser(string userId)
        {
            if (!string.IsNullOrEmpty(userId) && !OnboardingSettings.QualificationShownUserIds.Contains(userId))
            {
                OnboardingSettings.QualificationShownUserIds.Add(userId);
                Save();
            }
        }

        public void AddRecentLutFiles(string lutFile)
        {
            if (string.IsNullOrEmpty(lutFile))
            {
                return;
            }

            RecentLutFiles = new[] { lutFile }.Concat(RecentLutFiles.Where(file => file != lutFile)).Take(RecentLutFilesLimit).ToList();
            Save();
        }

        public IReadOnlyList<string> GetRecentLutFiles() => RecentLutFiles;

        private static string GetFilterKey(FilterType filterType, int tabIndex) => $"{filterType}:{tabIndex}";

        /// <summary>
        /// True until this version of the program has once started to the end.
        /// </summary>
        [JsonIgnore]
        public bool IsFirstRunAfterUpdate => LastLaunchAppVersion != (Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "0.0.0.0");
    }
}
