/*
 * Builds every application path from two roots. The first is the settings folder: the user's
 * roaming application data joined with the application name. The second is the Resources folder
 * beside the executable. Content installed with the program, such as shipped presets and profiles,
 * lies under Resources. Per-user data, such as the cache, ML models, LUTs and user presets, lies
 * under the settings folder. Subclasses supply the name and may override the cache folder and the
 * temp-directory listing. These methods only combine strings, except GetTempDirectories, which
 * reads the disk.
 */
using System;
using System.IO;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// Paths derived from the application name: the settings folder under the user's roaming
    /// application data, and the resources beside the executable.
    /// </summary>
    public abstract class PathsProvider : IPathsProvider
    {
        private readonly string _applicationName;

        protected PathsProvider(string applicationName)
        {
            _applicationName = applicationName;
        }

        /// <summary>
        /// Extensions of the image engine's cache files left in the temp folder.
        /// </summary>
        public string[] MiplCacheFileExtensions { get; } = { ".mipl", ".miplcache" };

        public string GetApplicationDataFolderName()
        {
            return _applicationName;
        }

        public string GetSystemAppDataFolderPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        public string GetAppSettingsFolder()
        {
            // For an application name of "App", this gives the roaming AppData folder joined with
            // App. Every per-user path here derives from this folder, so changing the name moves
            // all user data.
            return Path.Combine(GetSystemAppDataFolderPath(), GetApplicationDataFolderName());
        }

        public string GetAppResourcePath()
        {
            // AppContext.BaseDirectory is the folder the program runs from, so resources are found
            // whatever the current working directory is.
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        public virtual string GetCacheFolderPath()
        {
            return Path.Combine(GetAppSettingsFolder(), "Cache");
        }

        public virtual string[] GetTempDirectories()
        {
            string cacheFolder = GetCacheFolderPath();
            // Lists only the immediate subfolders of the cache folder. A missing cache folder
            // gives an empty array, not an exception. Because it calls the virtual
            // GetCacheFolderPath, overriding that also moves this listing.
            return Directory.Exists(cacheFolder) ? Directory.GetDirectories(cacheFolder) : Array.Empty<string>();
        }

        public string GetMLModelsFolderPath()
        {
            return Path.Combine(GetAppSettingsFolder(), "MLModels");
        }

        /// <summary>
        /// The folder of the running program, ending with a separator.
        /// </summary>
        public string GetExecutingFolderPath()
        {
            return AppContext.BaseDirectory;
        }

        /// <summary>
        /// The user's LUTs; the bought packs and the membership packs have folders inside it.
        /// </summary>
        public string GetCustomLutsFolderPath()
        {
            return Path.Combine(GetAppSettingsFolder(), "LUTs");
        }

        public string GetPurchasedLutsFolderPath()
        {
            return Path.Combine(GetCustomLutsFolderPath(), "Purchased");
        }

        public string GetXMembershipLutsFolderPath()
        {
            return Path.Combine(GetCustomLutsFolderPath(), "Membership");
        }

        public string GetTemplatesCollectionsFolderPath() => Path.Combine(GetAppResourcePath(), "Presets");

        public string GetDefaultTemplatesFolderPath() => GetTemplatesCollectionsFolderPath();

        public string GetDefaultCategoriesConfigFilePath() => Path.Combine(GetTemplatesCollectionsFolderPath(), "categories.json");

        public string GetCategoriesConfigFilePath() => Path.Combine(GetUserPresetsRootPath(), "categories.json");

        public string GetUserTemplatesFolderPath() => Path.Combine(GetUserPresetsRootPath(), "User");

        public string GetExternalPresetsFolderPath() => Path.Combine(GetUserPresetsRootPath(), "External");

        public string GetXMembershipTemplatesFolderPath() => Path.Combine(GetUserPresetsRootPath(), "Membership");

        public string GetTemplatesMarketplaceFolderPath() => Path.Combine(GetUserPresetsRootPath(), "Marketplace");

        public string GetLegacyTemplatesFolderPath() => Path.Combine(GetUserPresetsRootPath(), "Legacy");

        public string GetProfilesFolderPath() => Path.Combine(GetAppResourcePath(), "Profiles");

        private string GetUserPresetsRootPath() => Path.Combine(GetAppSettingsFolder(), "Presets");
    }
}
