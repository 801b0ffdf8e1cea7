using Common.Infrastructure.ApplicationEnvironment;

namespace FenteNo.DAM.Infrastructure.Interfaces
{
    /// <summary>
    /// Path contract that adds catalog-aware and settings locations.
    /// </summary>
    public interface IDAMPathsProvider : IPathsProvider
    {
        IDAMCatalogPathsProvider CatalogPathsProvider { get; }

        string GetStateSettingsDirectoryPath();
        string GetStateSettingsFilePath();
        string GetBlackListFilePath();
        /// <summary>
        /// Re-declared here so callers holding only this interface can reach it.
        /// </summary>
        string GetAppResourcePath();

        string GetAppExeFullPath();

        /// <summary>
        /// The name of the folder that holds a preset bundle's contents.
        /// </summary>
        string GetContentFolderName();

        string GetDataFolderPath();

        string GetUserPresetsPath();

        string GetExternalPresetsPath();

        string GetTextureCacheFolderPath();

        /// <summary>
        /// The extension of a catalog's backup files, with its dot.
        /// </summary>
        string SWPhotoEditorBackupExtension { get; }
    }
}
