namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// Where the application keeps its settings, caches and resources.
    /// </summary>
    public interface IPathsProvider
    {
        string[] MiplCacheFileExtensions { get; }

        string GetApplicationDataFolderName();
        string GetSystemAppDataFolderPath();
        string GetAppSettingsFolder();
        string GetAppResourcePath();
        string GetCacheFolderPath();
        string[] GetTempDirectories();
        string GetMLModelsFolderPath();
        string GetExecutingFolderPath();
        string GetCustomLutsFolderPath();
        string GetPurchasedLutsFolderPath();
        string GetXMembershipLutsFolderPath();

        /// <summary>
        /// The preset collections installed with the program, with their categories file.
        /// </summary>
        string GetTemplatesCollectionsFolderPath();

        string GetDefaultTemplatesFolderPath();

        string GetDefaultCategoriesConfigFilePath();

        /// <summary>
        /// The categories file that bought and membership collections are merged into.
        /// </summary>
        string GetCategoriesConfigFilePath();

        string GetUserTemplatesFolderPath();

        string GetExternalPresetsFolderPath();

        string GetXMembershipTemplatesFolderPath();

        string GetTemplatesMarketplaceFolderPath();

        /// <summary>
        /// The presets brought over from the program's older version.
        /// </summary>
        string GetLegacyTemplatesFolderPath();

        /// <summary>
        /// The tools' descriptions and other profiles installed with the program.
        /// </summary>
        string GetProfilesFolderPath();
    }
}
