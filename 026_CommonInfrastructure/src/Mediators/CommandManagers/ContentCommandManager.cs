namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared commands for the image view: zoom, fit, compare and full screen.
    /// </summary>
    public class ContentCommandManager
    {
        /// <summary>
        /// Each command is created once with the manager and exposed get-only, so every holder of
        /// this manager shares the same instances.
        /// </summary>
        public MediatorCommand FitToScreen { get; } = new MediatorCommand();

        public MediatorCommand FullScreen { get; } = new MediatorCommand();

        public MediatorCommand QuickCompare { get; } = new MediatorCommand();

        public MediatorCommand SplitCompare { get; } = new MediatorCommand();

        public MediatorCommand SwitchZoomMode { get; } = new MediatorCommand();

        public MediatorCommand Zoom100 { get; } = new MediatorCommand();

        public MediatorCommand ZoomIn { get; } = new MediatorCommand();

        public MediatorCommand ZoomOut { get; } = new MediatorCommand();
    }
}
