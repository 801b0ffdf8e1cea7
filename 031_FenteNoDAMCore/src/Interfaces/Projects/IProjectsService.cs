/*
 * Answers whether at least one project exists.
 */
namespace FenteNo.DAM.Core.Interfaces.Projects
{
    public interface IProjectsService
    {
        bool AnyProjectExists();
    }
}
