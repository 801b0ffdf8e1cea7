using System;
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
        int PreviewQueueThreadsCount { get; }
        bool GalleryPreviewAnimationEnabled { get; set; }
        RawJpgPairDisplayOptions RawJpgPairDisplayOption { get; set; }

        void Load();
    }
}
