/*
 * Loads overlays from disk on a worker thread and announces each category through OverlaysChanged,
 * which is therefore raised off the caller's thread. Purchased overlays are read first: every
 * category folder inside each pack folder that holds a config.json is parsed into a category model
 * by the factory. A pack that fails to read is logged and skipped while the other packs continue.
 * User overlays follow: image files in the User folder that the storage does not yet know are
 * added to the storage's user category. That category is announced last, even when the User folder
 * does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Models;
using TalleLin.Core.Overlays.Serialization.DataModels;

namespace TalleLin.Core.Overlays.Serialization;

/// <summary>
/// Reads the overlays from the program's overlays folder: "Purchased" holds a folder for each
/// pack bought, whose category folders each hold a config.json; "User" holds the user's own
/// images.
/// </summary>
internal class OverlaysDeserializer : IOverlaysDeserializer
{
    public const string ConfigFileName = "config.json";
    public const string PurchasedFolderName = "Purchased";
    public const string UserFolderName = "User";
    /// <summary>
    /// Extensions are compared after lowercasing, so these entries are lowercase and include the
    /// leading dot.
    /// </summary>
    public static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff" };

    /// <summary>
    /// Enum properties in config.json, such as BlendMode and ScaleMode, are read by their names.
    /// </summary>
    private static readonly JsonSerializerSettings JsonSettings = new() { Converters = { new StringEnumConverter() } };

    private readonly IPathsProvider _pathsProvider;
    private readonly IFileSystem _fileSystem;
    private readonly IOverlaysFactory _overlaysFactory;
    private readonly IOverlaysStorage _overlaysStorage;

    public OverlaysDeserializer(IPathsProvider pathsProvider, IFileSystem fileSystem, IOverlaysFactory overlaysFactory, IOverlaysStorage overlaysStorage)
    {
        _pathsProvider = pathsProvider;
        _fileSystem = fileSystem;
        _overlaysFactory = overlaysFactory;
        _overlaysStorage = overlaysStorage;
    }

    public event Action<IOverlayCategoryModel, OverlayType> OverlaysChanged;

    /// <summary>
    /// For example, "Purchased" gives the app settings folder, then Overlays, then Purchased.
    /// </summary>
    public static string GetOverlaysFolderPath(IPathsProvider pathsProvider, string folderName) =>
        Path.Combine(pathsProvider.GetAppSettingsFolder(), "Overlays", folderName);

    public Task DeserializeAsync() => Task.Run(() =>
    {
        var purchasedDirectory = _fileSystem.DirectoryInfo.New(GetOverlaysFolderPath(_pathsProvider, PurchasedFolderName));
        if (purchasedDirectory.Exists)
        {
            foreach (var packDirectory in purchasedDirectory.EnumerateDirectories())
            {
                // A failure in any one category makes the whole pack yield no categories at all.
                if (TryDeserializeOverlays(packDirectory, out var categories))
                {
                    foreach (var category in categories)
                    {
                        OverlaysChanged?.Invoke(category, category.OverlayType);
                    }
                }
            }
        }

        var userCategory = _overlaysStorage.GetUserCategory();
        var userDirectory = _fileSystem.DirectoryInfo.New(GetOverlaysFolderPath(_pathsProvider, UserFolderName));
        if (userDirectory.Exists)
        {
            // Since the extension is lowercased, a file such as "Photo.PNG" matches as well.
            foreach (var file in userDirectory.EnumerateFiles().Where(x => ImageExtensions.Contains(x.Extension.ToLowerInvariant())))
            {
                // A file is added only when the storage returns no user overlay for its path.
                if (_overlaysStorage.GetUserOverlay(new FileInfo(file.FullName)) == null)
                {
                    userCategory.AddChild(_overlaysFactory.CreateUserOverlay(file));
                }
            }
        }

        // This is raised after the purchased categories, and also when the User folder is missing.
        OverlaysChanged?.Invoke(userCategory, OverlayType.User);
    });

    /// <summary>
    /// Each folder under the directory that holds a config.json is a category of purchased
    /// overlays.
    /// </summary>
    public bool TryDeserializeOverlays(IDirectoryInfo collectionsDirectory, out IReadOnlyCollection<IOverlayCategoryModel> overlays)
    {
        try
        {
            // ToArray runs the enumeration, the reads and the parsing inside the try, so their
            // exceptions are caught here and not later by the caller.
            overlays = collectionsDirectory.EnumerateDirectories()
                .Where(x => x.GetFiles(ConfigFileName).Any())
                .Select(DeserializeCategory)
                .ToArray();
            return true;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
        {
            Log.Error(e);
            // On failure the out value is an empty array, never null.
            overlays = Array.Empty<IOverlayCategoryModel>();
            return false;
        }
    }

    private IOverlayCategoryModel DeserializeCategory(IDirectoryInfo categoryDirectory)
    {
        var json = _fileSystem.File.ReadAllText(Path.Combine(categoryDirectory.FullName, ConfigFileName));
        var config = JsonConvert.DeserializeObject<OverlayCategoryConfig>(json, JsonSettings);
        // Each pack keeps only the Guids of the overlay models the factory creates; a preview path
        // is resolved only when Preview is non-empty.
        var packs = config.Packs.Select(pack => new Common.ImageProcessing.Primitives.OverlayPack(pack.Name,
            pack.Overlays.Select(overlay => _overlaysFactory.CreateOverlay(overlay.Guid, overlay.Name, OverlayType.Purchased,
                GetFile(categoryDirectory, overlay.File), overlay.Opacity, overlay.BlendMode, overlay.ScaleMode,
                string.IsNullOrEmpty(overlay.Preview) ? null : GetFile(categoryDirectory, overlay.Preview)).Guid).ToArray())).ToList();
        return _overlaysFactory.CreateOverlayCategory(config.Guid, config.Name, OverlayType.Purchased, config.Description, packs);
    }

    /// <summary>
    /// The path is taken relative to the category folder, and whether the file exists is not
    /// checked here.
    /// </summary>
    private IFileInfo GetFile(IDirectoryInfo directory, string fileName) =>
        _fileSystem.FileInfo.New(Path.Combine(directory.FullName, fileName));
}
