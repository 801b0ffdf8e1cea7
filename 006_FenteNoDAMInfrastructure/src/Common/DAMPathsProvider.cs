/*
 * Adds the DAM application's file and folder locations to the shared PathsProvider. Each instance
 * owns its own catalog paths provider, so the cache folder and the temp directories follow
 * whichever catalog was last set on it. The state-settings and black-list files sit under the
 * system app-data folder, in the subfolder named by GetApplicationDataFolderName. The two
 * state-settings paths are worked out once and then kept.
 */
using System;
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Infrastructure.Interfaces;

namespace FenteNo.DAM.Infrastructure.Common
{
    public abstract class DAMPathsProvider : PathsProvider, IDAMPathsProvider
    {
        protected DAMPathsProvider(string applicationName)
            : base(applicationName)
        {
            CatalogPathsProvider = new DAMCatalogPathsProvider();
        }

        public IDAMCatalogPathsProvider CatalogPathsProvider { get; }

        private string _stateSettingsDirectoryPath;
        private string _stateSettingsFilePath;
        public string GetStateSettingsDirectoryPath()
        {
            string applicationDataFolderName = GetApplicationDataFolderName();
            // The combined path is kept after the first call, so a later change to the app-data
            // folder name is not picked up.
            return _stateSettingsDirectoryPath ??= Path.Combine(GetSystemAppDataFolderPath(), applicationDataFolderName);
        }

        public string GetStateSettingsFilePath()
        {
            // StateSettings.xml inside the directory above; this path is also kept after the first
            // call.
            return _stateSettingsFilePath ??= Path.Combine(GetStateSettingsDirectoryPath(), "StateSettings.xml");
        }

        public string GetBlackListFilePath()
        {
            string applicationDataFolderName = GetApplicationDataFolderName();
            // Not kept: the path is built again on every call, under a Data subfolder.
            return Path.Combine(GetSystemAppDataFolderPath(), applicationDataFolderName, "Data", "black_list.dat");
        }

        public override string GetCacheFolderPath()
        {
            // Throws while no catalog file path has been set, because GetCurrentCatalogFolderPath
            // throws in that case.
            return Path.Combine(CatalogPathsProvider.GetCurrentCatalogFolderPath(), "CacheDocuments");
        }

        public override string[] GetTempDirectories()
        {
            // Lists the subfolders of the catalog's CacheDocuments folder.
            // Directory.GetDirectories throws if that folder does not exist.
            return Directory.GetDirectories(GetCacheFolderPath());
        }

        /// <summary>
        /// This explicit implementation makes the base class's GetAppResourcePath available through
        /// IDAMPathsProvider.
        /// </summary>
        string IDAMPathsProvider.GetAppResourcePath()
        {
            return base.GetAppResourcePath();
        }

        public string GetAppExeFullPath() => Environment.ProcessPath;

        public string GetContentFolderName() => "Contents";

        public string GetDataFolderPath() => Path.Combine(GetAppSettingsFolder(), "Data");

        public string GetUserPresetsPath() => GetUserTemplatesFolderPath();

        public string GetExternalPresetsPath() => GetExternalPresetsFolderPath();

        public string GetTextureCacheFolderPath() => Path.Combine(GetAppSettingsFolder(), "TextureCache");

        public string SWPhotoEditorBackupExtension => ".bak";
    }
}
