using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using TalleLin.Core.Overlays.Notifiers;
using TalleLin.Core.Overlays.Serialization;
using TalleLin.Core.SWPhotoEditorContainer;
using TalleLin.Core.SWPhotoEditorContainer.Serialization.DataModels;

namespace TalleLin.Core.Overlays.Loaders;

/// <summary>
/// Takes the overlay categories of a bought container into the purchased overlays folder, in a
/// folder named after the container's identifier (a pack bought again replaces the earlier one),
/// and tells of the categories loaded from it.
/// </summary>
internal class PurchasedOverlaysLoader : ISWPhotoEditorContainerLoader
{
    private readonly ContainerConfig _config;
    private readonly IFileInfo _configFile;
    private readonly IPathsProvider _pathsProvider;
    private readonly IFileSystem _fileSystem;
    private readonly IOverlaysDeserializer _overlaysDeserializer;
    private readonly IOverlaysReporter _overlaysReporter;

    public PurchasedOverlaysLoader(ContainerConfig config, IFileInfo configFile, IPathsProvider pathsProvider, IFileSystem fileSystem,
        IOverlaysDeserializer overlaysDeserializer, IOverlaysReporter overlaysReporter)
    {
        _config = config;
        _configFile = configFile;
        _pathsProvider = pathsProvider;
        _fileSystem = fileSystem;
        _overlaysDeserializer = overlaysDeserializer;
        _overlaysReporter = overlaysReporter;
    }

    /// <summary>
    /// The items name the container's category folders; with none named, every folder is taken.
    /// </summary>
    public Task LoadAsync(IDirectoryInfo zipFileDirectory)
    {
        var identifier = _config.Identifier;
        if (string.IsNullOrWhiteSpace(identifier) || identifier != Path.GetFileName(identifier) || identifier is "." or "..")
        {
            throw new InvalidDataException("Not a container identifier: " + identifier + " in " + _configFile.FullName);
        }

        var packDirectory = _fileSystem.DirectoryInfo.New(Path.Combine(
            OverlaysDeserializer.GetOverlaysFolderPath(_pathsProvider, OverlaysDeserializer.PurchasedFolderName), identifier));
        if (packDirectory.Exists)
        {
            packDirectory.Delete(true);
        }

        packDirectory.Create();
        var items = zipFileDirectory.EnumerateDirectories().Where(x => _config.Items == null || _config.Items.Count == 0 || _config.Items.Contains(x.Name));
        foreach (var item in items.ToList())
        {
            item.MoveTo(Path.Combine(packDirectory.FullName, item.Name));
        }

        if (_overlaysDeserializer.TryDeserializeOverlays(packDirectory, out var categories))
        {
            _overlaysReporter.RaisePurchasedOverlaysLoaded(categories);
        }

        return Task.CompletedTask;
    }
}
