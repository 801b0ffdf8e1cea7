/*
 * Contract for storing the open catalog's file path and getting its folder, either by throwing or
 * through a Try method.
 */
namespace FenteNo.DAM.Infrastructure.Interfaces
{
    public interface IDAMCatalogPathsProvider
    {
        string CurrentCatalogFilePath { get; }

        string GetCurrentCatalogFolderPath();
        bool TryGetCurrentCatalogFolderPath(out string catalogPath);
        void SetCatalogFilePath(string catalogFilePath);
    }
}
