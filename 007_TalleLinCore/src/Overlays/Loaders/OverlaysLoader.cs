/*
 * Lets the user pick an image through an open-file dialog and copies it into the user overlays
 * folder under a name not yet taken. It then adds a user overlay built from the copy to the user
 * category. Returns false, changing nothing, when the dialog is not confirmed or the chosen file
 * does not exist.
 */
using System.IO;
using System.IO.Abstractions;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Serialization;

namespace TalleLin.Core.Overlays.Loaders;

/// <summary>
/// Adds an image that the user picks to the user's own overlays: a copy of it goes into the
/// user overlays folder.
/// </summary>
internal class OverlaysLoader : IOverlaysLoader
{
    private const string ImagesFilter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff";

    private readonly IDialogCreator _dialogCreator;
    private readonly IPathsProvider _pathsProvider;
    private readonly IFileSystem _fileSystem;
    private readonly IOverlaysFactory _overlaysFactory;
    private readonly IOverlaysStorage _overlaysStorage;

    public OverlaysLoader(IDialogCreator dialogCreator, IPathsProvider pathsProvider, IFileSystem fileSystem, IOverlaysFactory overlaysFactory, IOverlaysStorage overlaysStorage)
    {
        _dialogCreator = dialogCreator;
        _pathsProvider = pathsProvider;
        _fileSystem = fileSystem;
        _overlaysFactory = overlaysFactory;
        _overlaysStorage = overlaysStorage;
    }

    public bool TryLoadCustomOverlay()
    {
        var dialog = _dialogCreator.CreateOpenFileDialog(ImagesFilter);
        if (dialog.ShowDialog() != DialogResult.Ok || !_fileSystem.File.Exists(dialog.FileName))
        {
            return false;
        }

        // CreateDirectory returns the folder whether or not it already existed, so the first load
        // creates it and later loads reuse it.
        var folder = _fileSystem.Directory.CreateDirectory(OverlaysDeserializer.GetOverlaysFolderPath(_pathsProvider, OverlaysDeserializer.UserFolderName));
        var name = Path.GetFileNameWithoutExtension(dialog.FileName);
        var extension = Path.GetExtension(dialog.FileName);
        var target = Path.Combine(folder.FullName, name + extension);
        // Numbering starts at 2 and keeps the extension. If "leaf.png" is taken, it tries "leaf
        // 2.png", then "leaf 3.png", until a free name is found.
        for (var i = 2; _fileSystem.File.Exists(target); i++)
        {
            target = Path.Combine(folder.FullName, $"{name} {i}{extension}");
        }

        _fileSystem.File.Copy(dialog.FileName, target);
        // The overlay points at the copy, not the picked file, so moving or deleting the original
        // later does not affect it.
        _overlaysStorage.GetUserCategory().AddChild(_overlaysFactory.CreateUserOverlay(_fileSystem.FileInfo.New(target)));
        return true;
    }
}
