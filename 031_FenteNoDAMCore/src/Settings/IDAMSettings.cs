/*
 * Lists the photo manager's settings that other code reads and changes, along with the
 * catalog-history change event and the Load call that fills them.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Settings
{
    /// <summary>
    /// The user's settings of the photo manager.
    /// </summary>
    public interface IDAMSettings
    {
        /// <summary>
        /// Read-only here: the launch count and the first-launch flag are derived by Load, so
        /// callers see them without being able to set them.
        /// </summary>
        bool IsFirstLaunch { get; }
        int LaunchNumber { get; }
        DateTime FirstLaunchDate { get; set; }
        bool IsPrivacyAllowed { get; set; }
        bool StartupSoundEnabled { get; set; }
        bool UseGraphicCard { get; set; }
        bool IsUseLowResolution { get; set; }
        bool ShowWelcomeNotification { get; set; }
        bool ShowSystemNotification { get; set; }
        string SelectedDocumentGuid { get; set; }
        string SelectedNodeId { get; set; }
        ViewModesEnum SelectedViewMode { get; set; }
        string LastCatalogPath { get; set; }
        bool IsNeverCheckDrivers { get; set; }
        PreferredItemHeightEnum SelectedGalleryItemHeight { get; set; }
        /// <summary>
        /// Also read-only through this interface, so the thread count keeps its computed default or
        /// the loaded value.
        /// </summary>
        int PreviewQueueThreadsCount { get; }
        bool GalleryPreviewAnimationEnabled { get; set; }
        RawJpgPairDisplayOptions RawJpgPairDisplayOption { get; set; }
        BackupFrequencyEnum BackupFrequency { get; set; }
        long MaxCacheBackupsSizeInBytes { get; set; }
        int SumPreviewSizeMb { get; set; }
        bool IsHistogramVisible { get; set; }
        bool IsNeedShowOnboardingOnStart { get; set; }
        bool IsProjectsView { get; set; }
        bool IsUpdateAvailable { get; set; }
        int ExportCount { get; set; }
        int LaunchNumberAfterOverdueShowed { get; set; }
        bool IsSurveySkipped { get; set; }
        bool IsSurveyCompleted { get; set; }

        /// <summary>
        /// The catalogs opened last, the latest at the end.
        /// </summary>
        List<string> CatalogsHistory { get; set; }

        /// <summary>
        /// Raised with the catalogs opened last when that list changes.
        /// </summary>
        event Action<List<string>> CatalogsHistoryChanged;

        /// <summary>
        /// Must run before IsFirstLaunch and LaunchNumber reflect this session; before it they hold
        /// their defaults.
        /// </summary>
        void Load();
    }
}
