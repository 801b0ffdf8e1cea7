/*
 * Holds one parameterless MediatorCommand per gallery action, each built once when the manager is
 * made and exposed through a get-only property, so whoever invokes a command and whoever attaches
 * its handler reach the same instance.
 */
using Common.Infrastructure.Mediators;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared gallery commands: navigation between the gallery and the single image view, zoom,
    /// and copying, pasting, syncing and resetting adjustments.
    /// </summary>
    public class GalleryCommandManager
    {
        /// <summary>
        /// Like every command here it carries no argument, so the handler works from the gallery's
        /// own state rather than from a passed value.
        /// </summary>
        public MediatorCommand CopyAdjustment { get; } = new MediatorCommand();

        public MediatorCommand NavigateToGalleryModeView { get; } = new MediatorCommand();

        public MediatorCommand NavigateToGalleryView { get; } = new MediatorCommand();

        public MediatorCommand NavigateToSingleImageView { get; } = new MediatorCommand();

        public MediatorCommand PasteAdjustment { get; } = new MediatorCommand();

        public MediatorCommand ResetAdjustment { get; } = new MediatorCommand();

        public MediatorCommand ResetAdjustmentSingleImage { get; } = new MediatorCommand();

        public MediatorCommand SwitchView { get; } = new MediatorCommand();

        public MediatorCommand SyncAdjustment { get; } = new MediatorCommand();

        public MediatorCommand ZoomIn { get; } = new MediatorCommand();

        public MediatorCommand ZoomOut { get; } = new MediatorCommand();
    }
}
