/*
 * Bundles the shared commands for catalog and file actions; each is a MediatorCommand that runs
 * whatever handler is assigned to its ActionExecute, as RawJpgPairManager does for its own
 * command.
 */
using System.Collections.Generic;
using Common.Infrastructure.Mediators;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared catalog file commands: catalogs, opening images and folders, dropped files, plugin
    /// manager and preferences.
    /// </summary>
    public class DAMFilesCommandManager
    {
        public MediatorCommand ClearCatalogsHistory { get; } = new MediatorCommand();

        public MediatorCommand NewCatalogWithFolderDialog { get; } = new MediatorCommand();

        public MediatorCommand OpenCatalog { get; } = new MediatorCommand();

        /// <summary>
        /// Unlike OpenCatalog, this command passes a string to its handler.
        /// </summary>
        public MediatorCommand<string> OpenCatalogFromHistory { get; } = new MediatorCommand<string>();

        public MediatorCommand<List<string>> OpenDraggedImages { get; } = new MediatorCommand<List<string>>();

        /// <summary>
        /// Takes the same list of paths as OpenDraggedImages but is a separate command, so a
        /// separate handler serves a non-empty project.
        /// </summary>
        public MediatorCommand<List<string>> OpenDraggedImagesToNonEmptyProject { get; } = new MediatorCommand<List<string>>();

        public MediatorCommand OpenImages { get; } = new MediatorCommand();

        public MediatorCommand OpenImagesFromFolder { get; } = new MediatorCommand();

        /// <summary>
        /// The ProjectsView commands stand apart from OpenImages and OpenImagesFromFolder so that
        /// each can carry its own handler.
        /// </summary>
        public MediatorCommand OpenImagesFromFolderInProjectsView { get; } = new MediatorCommand();

        public MediatorCommand OpenImagesInProjectsView { get; } = new MediatorCommand();

        public MediatorCommand ShowCatalogInExplorer { get; } = new MediatorCommand();

        public MediatorCommand ShowPluginManager { get; } = new MediatorCommand();

        public MediatorCommand ShowPreferences { get; } = new MediatorCommand();
    }
}
