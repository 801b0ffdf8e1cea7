namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared commands that show or hide panels and switch between the main views.
    /// </summary>
    public class PanelsVisibilityCommandManager
    {
        /// <summary>
        /// Each visibility command is a separate instance created once with the manager. Handlers
        /// bound to one panel's command are unaffected by the others, and the instances are never
        /// replaced.
        /// </summary>
        public MediatorCommand FilmStripVisibilityChange { get; } = new MediatorCommand();

        public MediatorCommand HistogramPanelVisibilityChange { get; } = new MediatorCommand();

        public MediatorCommand LayersPanelVisibilityChange { get; } = new MediatorCommand();

        public MediatorCommand LibraryRightPanelVisibilityChange { get; } = new MediatorCommand();

        public MediatorCommand RightPanelVisibilityChange { get; } = new MediatorCommand();

        public MediatorCommand SearchDialogVisibilityChange { get; } = new MediatorCommand();

        public MediatorCommand ShowEdit { get; } = new MediatorCommand();

        public MediatorCommand ShowExport { get; } = new MediatorCommand();

        public MediatorCommand ShowGallery { get; } = new MediatorCommand();

        public MediatorCommand ShowMasking { get; } = new MediatorCommand();

        public MediatorCommand ShowPresets { get; } = new MediatorCommand();

        public MediatorCommand ShowProjectsView { get; } = new MediatorCommand();

        public MediatorCommand ShowUserPresets { get; } = new MediatorCommand();
    }
}
