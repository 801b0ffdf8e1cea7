namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared file commands: open, load, export (also to plugins and Lightroom), email, print,
    /// sign out and close.
    /// </summary>
    public class FilesCommandManager
    {
        /// <summary>
        /// Every command here is its own instance, created with the manager and never replaced.
        /// Binding a handler to one export variant does not bind any other, and handlers stay
        /// attached for the manager's lifetime.
        /// </summary>
        public MediatorCommand AccountSignOut { get; } = new MediatorCommand();

        public MediatorCommand Close { get; } = new MediatorCommand();

        public MediatorCommand Email { get; } = new MediatorCommand();

        public MediatorCommand Export { get; } = new MediatorCommand();

        public MediatorCommand ExportAllToPlugin { get; } = new MediatorCommand();

        public MediatorCommand ExportEditedToPlugin { get; } = new MediatorCommand();

        public MediatorCommand ExportJPEG100 { get; } = new MediatorCommand();

        public MediatorCommand ExportJPEG80 { get; } = new MediatorCommand();

        public MediatorCommand ExportSelectedToPlugin { get; } = new MediatorCommand();

        public MediatorCommand ExportTIFF16 { get; } = new MediatorCommand();

        public MediatorCommand ExportTIFF8 { get; } = new MediatorCommand();

        public MediatorCommand ExportToPlugin { get; } = new MediatorCommand();

        public MediatorCommand ExportWithPreviousParameters { get; } = new MediatorCommand();

        public MediatorCommand Load { get; } = new MediatorCommand();

        public MediatorCommand LrExportAll { get; } = new MediatorCommand();

        public MediatorCommand LrExportAllWithPrevious { get; } = new MediatorCommand();

        public MediatorCommand LrExportEdited { get; } = new MediatorCommand();

        public MediatorCommand LrExportEditedWithPrevious { get; } = new MediatorCommand();

        public MediatorCommand LrExportSelected { get; } = new MediatorCommand();

        public MediatorCommand LrExportSelectedWithPrevious { get; } = new MediatorCommand();

        public MediatorCommand Open { get; } = new MediatorCommand();

        public MediatorCommand Print { get; } = new MediatorCommand();
    }
}
