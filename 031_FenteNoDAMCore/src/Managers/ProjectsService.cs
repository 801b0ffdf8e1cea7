using FenteNo.DAM.Core.Interfaces.Projects;
using FenteNo.DAM.Core.Models.Projects;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Answers about the user's projects, from the projects' list.
    /// </summary>
    public class ProjectsService : IProjectsService
    {
        private readonly ProjectsStorage _projectsStorage;

        public ProjectsService(ProjectsStorage projectsStorage)
        {
            _projectsStorage = projectsStorage;
        }

        public bool AnyProjectExists() => _projectsStorage.Projects.Count > 0;
    }
}
