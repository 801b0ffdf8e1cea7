/*
 * Has one call, UpdateProjectState, which asks for the project state to be refreshed.
 */
namespace FenteNo.DAM.Core.Interfaces.Projects
{
    public interface IProjectStateManager
    {
        void UpdateProjectState();
    }
}
