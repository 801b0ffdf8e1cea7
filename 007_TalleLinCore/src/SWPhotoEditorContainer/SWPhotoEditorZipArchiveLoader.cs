/*
 * Loads a container archive. It extracts the archive to a temporary directory, reads config.json
 * from it, picks a loader from the config's type and lets that loader read the extracted files.
 * Only the overlays type is handled, through PurchasedOverlaysLoader. The temporary directory
 * exists only while LoadAsync runs and is disposed once loading ends, whether it succeeded or
 * failed.
 */
using System;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Common.Files.FileSystem;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using TalleLin.Core.Overlays.Loaders;
using TalleLin.Core.Overlays.Serialization;
using TalleLin.Core.Overlays.Notifiers;
using TalleLin.Core.SWPhotoEditorContainer.Serialization;
using TalleLin.Core.SWPhotoEditorContainer.Serialization.DataModels;

namespace TalleLin.Core.SWPhotoEditorContainer
{
    internal class SWPhotoEditorZipArchiveLoader : ISWPhotoEditorZipArchiveLoader
    {
        private readonly IFileSystem _fileSystem;
        private readonly IArchiver _archiver;
        private readonly IPathsProvider _pathsProvider;
        private readonly IOverlaysDeserializer _overlaysDeserializer;
        private readonly IOverlaysReporter _overlaysReporter;

        private const string OverlaysTypeName = "overlays";
        /// <summary>
        /// Name of the config file expected at the root of the extracted archive.
        /// </summary>
        public const string ConfigFileName = "config.json";

        public SWPhotoEditorZipArchiveLoader(
            IFileSystem fileSystem,
            IArchiver archiver,
            IPathsProvider pathsProvider,
            IOverlaysDeserializer overlaysDeserializer,
            IOverlaysReporter overlaysReporter)
        {
            _fileSystem = fileSystem;
            _archiver = archiver;
            _pathsProvider = pathsProvider;
            _overlaysDeserializer = overlaysDeserializer;
            _overlaysReporter = overlaysReporter;
        }

        /// <summary>
        /// Every exception, whether from extraction, config reading or the chosen loader, is logged
        /// and not rethrown. Callers therefore cannot tell success from failure by exceptions.
        /// </summary>
        public async Task LoadAsync(string containerPath)
        {
            IDisposableDirectoryInfo disposableDirectory = null;
            try
            {
                disposableDirectory = _archiver.ExtractToTempDirectory(containerPath);
                await LoadFromZipAsync(disposableDirectory.DirectoryInfo).FreeContext();
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            finally
            {
                // This is null when extraction itself failed, hence the null-conditional call.
                disposableDirectory?.Dispose();
            }
        }

        private async Task LoadFromZipAsync(IDirectoryInfo zipDir)
        {
            var configFile = zipDir.GetFile(ConfigFileName);
            await GetLoaderFromConfig(configFile).LoadAsync(zipDir).FreeContext();
        }
        private ISWPhotoEditorContainerLoader GetLoaderFromConfig(
            IFileInfo containerConfigFile)
        {
            var json = containerConfigFile.ReadAllText();
            var config = JsonConvert.DeserializeObject<ContainerConfig>(json);

            // The comparison ignores case, so overlays and Overlays both select the overlays
            // loader. A config with no type throws here, and LoadAsync logs the error.
            if (config.Type.ToLower() == OverlaysTypeName)
            {
                return new PurchasedOverlaysLoader(
                    config,
                    containerConfigFile,
                    _pathsProvider,
                    _fileSystem,
                    _overlaysDeserializer,
                    _overlaysReporter);
            }

            // Any other type is rejected, with the raw JSON in the exception message.
            throw new NotSupportedException("Not supported type exception: " + json);
        }
    }
}
