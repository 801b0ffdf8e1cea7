/*
 * Overlay category with a Guid, localized texts, type, packs and read-only children. Children
 * change through AddChild and RemoveChild, which are internal interface members callable only
 * inside this assembly, while ChildAdded and ChildRemoved let outside code follow those changes.
 */
using System;
using System.Collections.Generic;
using Common.ImageProcessing.Primitives;

namespace TalleLin.Core.Overlays.Models;

public interface IOverlayCategoryModel
{
    Guid Guid { get; }

    IReadOnlyCollection<IOverlayModel> Children { get; }

    IReadOnlyCollection<OverlayPack> Packs { get; }

    string LocalizedName { get; }

    OverlayType OverlayType { get; }

    event Action<IOverlayModel> ChildAdded;

    event Action<IOverlayModel> ChildRemoved;

    string LocalizedDescription { get; }

    /// <summary>
    /// Returns a bool reporting whether the overlay was removed.
    /// </summary>
    internal bool RemoveChild(IOverlayModel overlayModel);

    internal void AddChild(IOverlayModel overlay);

    void AddOverlayToImage(IOverlayModel overlayModel);

    void GoToShop();
}
