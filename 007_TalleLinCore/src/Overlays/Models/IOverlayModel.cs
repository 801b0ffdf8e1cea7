/*
 * One overlay: identity, localized name, type, preview bitmap, source file and default opacity,
 * blend mode and scale mode.
 */
using System;
using System.Windows.Media.Imaging;
using Common.ImageProcessing.Primitives;
using System.IO.Abstractions;

namespace TalleLin.Core.Overlays.Models;

public interface IOverlayModel
{
    Guid Guid { get; }

    string LocalizedName { get; }

    OverlayType Type { get; }

    BitmapSource TexturePreview { get; }

    IFileInfo FileInfo { get; }

    float Opacity { get; }

    IMiplBlendMode BlendMode { get; }

    ScaleMode ScaleMode { get; }

    void ShowInExplorer();

    void DeleteWithDialog();

    event Action UpdateOverlaysLocks;

    /// <summary>
    /// Unlike the public DeleteWithDialog, this delete is internal and callable only within this
    /// assembly.
    /// </summary>
    internal void Delete();
}
