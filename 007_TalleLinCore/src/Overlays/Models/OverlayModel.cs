/*
 * Holds one overlay image file together with the opacity, blend mode and scale mode it is added
 * with. The preview texture is fetched from the cache manager on each read. Deletion removes the
 * file, then any preview file, then the cache entry, and finally reports the removal through the
 * reporter; the dialog variant asks the user first and shows file errors instead of throwing. Lock
 * updates from the extensions manager are passed on as UpdateOverlaysLocks.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Windows.Media.Imaging;
using Common.Core.Helpers;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using TalleLin.Core.Overlays.Dialogs;
using TalleLin.Core.Overlays.Notifiers;

namespace TalleLin.Core.Overlays.Models;

/// <summary>
/// One overlay texture file, with the opacity, blend mode and scale mode it is added with.
/// </summary>
internal class OverlayModel : IOverlayModel
{
    private readonly string _name;
    private readonly IFileInfo _previewInfo;
    private readonly IOverlaysCacheManager _cacheManager;
    private readonly IOverlayDialog _dialog;
    private readonly IOverlaysReporter _reporter;

    public OverlayModel(Guid guid, string name, OverlayType type, IFileInfo fileInfo, float opacity, IMiplBlendMode blendMode, ScaleMode scaleMode,
        IFileInfo previewInfo, IOverlaysCacheManager cacheManager, IOverlayDialog dialog, IOverlaysReporter reporter, IExtensionsManager extensionsManager)
    {
        Guid = guid;
        _name = name;
        Type = type;
        FileInfo = fileInfo;
        Opacity = opacity;
        BlendMode = blendMode;
        ScaleMode = scaleMode;
        _previewInfo = previewInfo;
        _cacheManager = cacheManager;
        _dialog = dialog;
        _reporter = reporter;
        // The handler reads this model's event, so the extensions manager keeps a reference to the
        // model for as long as the subscription stays.
        extensionsManager.UpdateAssetsLocks += () => UpdateOverlaysLocks?.Invoke();
    }

    public event Action UpdateOverlaysLocks;

    public Guid Guid { get; }

    public string LocalizedName => _name.Translate();

    public OverlayType Type { get; }

    /// <summary>
    /// The overlay's full path serves as the cache key; the preview path is passed as null when the
    /// overlay has no preview file.
    /// </summary>
    public BitmapSource TexturePreview => _cacheManager.AddOrGetTextureFromCache(FileInfo.FullName, _previewInfo?.FullName);

    public IFileInfo FileInfo { get; }

    public float Opacity { get; }

    public IMiplBlendMode BlendMode { get; }

    public ScaleMode ScaleMode { get; }

    public void ShowInExplorer()
    {
        CommonHelper.ShowInExplorer(FileInfo.DirectoryName);
    }

    /// <summary>
    /// Asks first; a failed removal is told to the user.
    /// </summary>
    public void DeleteWithDialog()
    {
        if (!_dialog.DeleteDialog(LocalizedName))
        {
            return;
        }

        // Only file-system errors are caught here; any other exception from Delete reaches the
        // caller.
        try
        {
            ((IOverlayModel)this).Delete();
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Log.Error(e);
            _dialog.SomethingWentWrongRemoveDialog();
        }
    }

    void IOverlayModel.Delete()
    {
        // The overlay file goes first, so if removing it throws, the preview, the cache entry and
        // the report are all skipped.
        FileInfo.Delete();
        // A null preview and a preview file that no longer exists are both skipped.
        if (_previewInfo?.Exists == true)
        {
            _previewInfo.Delete();
        }

        _cacheManager.RemoveTexureFromCache(FileInfo.FullName);
        // The reporter passes this on as OverlayRemoved, so listeners hear of a removal only after
        // the files and the cache entry are gone.
        _reporter.DeleteOverlay(Guid, FileInfo.FullName);
    }
}
