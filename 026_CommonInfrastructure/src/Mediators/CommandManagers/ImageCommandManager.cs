namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared commands that rotate and flip the current image.
    /// </summary>
    public class ImageCommandManager
    {
        public MediatorCommand FlipHorizontal { get; } = new MediatorCommand();

        public MediatorCommand FlipVertical { get; } = new MediatorCommand();

        public MediatorCommand RotateLeft { get; } = new MediatorCommand();

        public MediatorCommand RotateRight { get; } = new MediatorCommand();
    }
}
