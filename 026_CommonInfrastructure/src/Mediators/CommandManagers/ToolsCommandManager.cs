namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared commands of the image tools.
    /// </summary>
    public class ToolsCommandManager
    {
        public MediatorCommand ShowHideClipping { get; } = new MediatorCommand();
    }
}
