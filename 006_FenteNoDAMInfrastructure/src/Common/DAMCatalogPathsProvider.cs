/*
 * Stores the path of the open catalog file and works out the folder that holds it. Other path
 * lookups, such as the cache folder, are built from that folder. Call SetCatalogFilePath before
 * the folder getters, or they report nothing.
 */
using System.IO;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.DAM.Infrastructure.Interfaces;

namespace FenteNo.DAM.Infrastructure.Common
{
    public class DAMCatalogPathsProvider : IDAMCatalogPathsProvider
    {
        public string CurrentCatalogFilePath { get; private set; }
        public string CurrentCatalogDirectory { get; private set; }

        public void SetCatalogFilePath(string catalogFilePath)
        {
            CurrentCatalogFilePath = catalogFilePath;
            if (!string.IsNullOrEmpty(catalogFilePath))
            {
                CurrentCatalogDirectory = Path.GetDirectoryName(catalogFilePath);
            }
        }

        /// <summary>
        /// Use this when no catalog may be set: it returns false and a null path instead of
        /// throwing.
        /// </summary>
        public bool TryGetCurrentCatalogFolderPath(out string catalogFolderPath)
        {
            if (!string.IsNullOrEmpty(CurrentCatalogDirectory))
            {
                catalogFolderPath = CurrentCatalogDirectory;
                return true;
            }

            catalogFolderPath = null;
            return false;
        }

        /// <summary>
        /// Works the folder out from the file path on every call, rather than reading
        /// CurrentCatalogDirectory. For example, C:\Cat\Main.cat gives C:\Cat.
        /// </summary>
        public string GetCurrentCatalogFolderPath()
        {
            if (string.IsNullOrEmpty(CurrentCatalogFilePath))
            {
                Log.Error("Current catalog filePath is empty");
                // Callers such as DAMPathsProvider.GetCacheFolderPath get this exception while no
                // catalog file path is set.
                throw new System.NullReferenceException("CurrentCatalogFilePath is null");
            }

            return Path.GetDirectoryName(CurrentCatalogFilePath);
        }
    }
}
