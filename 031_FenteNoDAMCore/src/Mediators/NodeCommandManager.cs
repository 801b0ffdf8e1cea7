using Common.Infrastructure.Mediators;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared commands on catalog nodes: go to an image's folder or day, remove an image from the
    /// current node.
    /// </summary>
    public class NodeCommandManager
    {
        public MediatorCommand GoToDayNode { get; } = new MediatorCommand();

        public MediatorCommand GoToFolder { get; } = new MediatorCommand();

        public MediatorCommand RemoveImage { get; } = new MediatorCommand();
    }
}
