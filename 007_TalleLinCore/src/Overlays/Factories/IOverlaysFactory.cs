/*
 * Assembly-internal factory that builds overlay models and overlay categories from a Guid, name,
 * type, file info and display settings such as opacity, blend mode and scale mode.
 */
using TalleLin.Core.Overlays.Models;
using System.Collections.Generic;
using System.IO.Abstractions;
using Common.ImageProcessing.Primitives;

namespace TalleLin.Core.Overlays.Factories;

internal interface IOverlaysFactory
{
    /// <summary>
    /// previewInfo defaults to null, so callers with no separate preview file can leave it out.
    /// </summary>
    IOverlayModel CreateOverlay(
        System.Guid guid,
        string name,
        OverlayType overlayType,
        IFileInfo fileInfo,
        float opacity,
        IMiplBlendMode blendMode,
        ScaleMode scaleMode,
        IFileInfo previewInfo = null);

    IOverlayModel CreateUserOverlay(IFileInfo fileInfo);

    IOverlayCategoryModel CreateOverlayCategory(
        System.Guid guid,
        string name,
        OverlayType overlayType,
        string description,
        List<OverlayPack> packs);

    /// <summary>
    /// This getter and the next return a category paired with its Guid as a key-value pair, ready
    /// to add to a Guid-keyed dictionary.
    /// </summary>
    KeyValuePair<System.Guid, IOverlayCategoryModel> GetXMembershipCategory();

    KeyValuePair<System.Guid, IOverlayCategoryModel> GetPurchasedCategory();
}
