using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Moves between projects: opens a project's catalog and shows its gallery, or makes a new
    /// catalog and asks for photos to be dropped into it.
    /// </summary>
    public class NavigationProjectsManager
    {
        private readonly DBManager _dbManager;
        private readonly INavigationManager _navigationManager;

        public NavigationProjectsManager(DBManager dbManager, INavigationManager navigationManager)
        {
            _dbManager = dbManager;
            _navigationManager = navigationManager;
        }

        public async Task OpenProjectAsync(string catalogPath)
        {
            if (_dbManager.Catalog?.FilePath != catalogPath)
            {
                await _dbManager.OpenCatalogAsync(catalogPath);
            }

            await _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Gallery);
        }

        /// <summary>
        /// Makes a new catalog, opens it and returns its path.
        /// </summary>
        public async Task<string> CreateNextCatalogAsync()
        {
            var catalog = await _dbManager.OpenCatalogAsync(_dbManager.GetNextCatalogPath());
            return catalog.FilePath;
        }

        public Task NavigateToDragDropPhotosAsync() => _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.NewProject);
    }
}
