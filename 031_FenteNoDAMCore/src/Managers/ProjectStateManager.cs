using FenteNo.DAM.Core.Interfaces.Projects;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Keeps the current project in step with the editor: on entering a project's document view,
    /// the project of the catalog opened last becomes the current one.
    /// </summary>
    public class ProjectStateManager : IProjectStateManager
    {
        private readonly ProjectsStorage _projectsStorage;

        public ProjectStateManager(ProjectsStorage projectsStorage)
        {
            _projectsStorage = projectsStorage;
        }

        public void UpdateProjectState() => _projectsStorage.SelectProject(SettingsProvider.DAMSettings.LastCatalogPath);
    }
}
