namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared commands of the masks.
    /// </summary>
    public class MaskCommandManager
    {
    }
}
