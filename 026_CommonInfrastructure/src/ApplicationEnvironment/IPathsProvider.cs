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
    }
}
