namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared commands that create, select and delete projects.
    /// </summary>
    public class ProjectsCommandManager
    {
        public MediatorCommand CreateProject { get; } = new MediatorCommand();

        public MediatorCommand DeleteProject { get; } = new MediatorCommand();

        public MediatorCommand SelectProject { get; } = new MediatorCommand();
    }
}
