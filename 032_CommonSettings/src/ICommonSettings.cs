using Common.Files.Export;
using Common.Infrastructure.Enums;

namespace Common.Settings
{
    public interface ICommonSettings
    {
        bool IsRawExifDataUpdated { get; set; }

        bool IsCollapseHistogram { get; set; }

        int LastRightPanel { get; set; }

        ExportType ExportType { get; set; }

        void AddCollapsedFilters(FilterType filterType, int tabIndex);

        void DeleteCollapsedFilters(FilterType filterType, int tabIndex);

        bool IsNeedExpandFilter(FilterType filterType, int tabIndex);

        void AddFavoriteTool(string tool);

        void DeleteFavoriteTool(string tool);

        /// <summary>
        /// Marks the presets (by uuid) as favourites; true when any was not one already.
        /// </summary>
        bool TryAddFavoritePresets(System.Collections.Generic.IEnumerable<string> presetUuids);

        bool IsFavoritePreset(string presetUuid);

        void DeleteFavoritePreset(string presetUuid);

        /// <summary>
        /// The custom sky (or overlay) texture file that the user added last.
        /// </summary>
        void SetCustomSkyTexture(string pathToFile);

        string GetCustomSkyTexture();

        void SetCustomOverlayTexture(string pathToFile);

        string GetCustomOverlayTexture();

        /// <summary>
        /// The getting-started checklist's progress and the users who saw the questionnaire.
        /// </summary>
        OnboardingSettings OnboardingSettings { get; }

        void AddChecklistCompletedStep(string stepName);

        void SetChecklistCompleted();

        void AddQualificationShownUser(string userId);
    }
}
