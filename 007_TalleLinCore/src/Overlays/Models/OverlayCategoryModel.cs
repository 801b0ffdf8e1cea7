/*
 * Holds one category's overlays in a mutable list and raises an event as each one is added or
 * removed, so listeners can follow changes. Adding an overlay to the image and opening the shop
 * are forwarded to the injected managers. The name and the description are translated each time
 * they are read.
 */
using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.ImageProcessing.Primitives;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;

namespace TalleLin.Core.Overlays.Models;

/// <summary>
/// A category of overlays, in packs.
/// </summary>
internal class OverlayCategoryModel : IOverlayCategoryModel
{
    private readonly string _name;
    private readonly string _description;
    private readonly List<IOverlayModel> _children;
    private readonly IOverlaysManager _overlaysManager;
    private readonly IExtensionsManager _extensionsManager;

    public OverlayCategoryModel(Guid guid, string name, OverlayType overlayType, string description, IReadOnlyCollection<OverlayPack> packs,
        IEnumerable<IOverlayModel> children, IOverlaysManager overlaysManager, IExtensionsManager extensionsManager)
    {
        Guid = guid;
        _name = name;
        OverlayType = overlayType;
        _description = description;
        Packs = packs;
        // The children are copied here, so a lazy query passed in is evaluated once, and later
        // changes to the source do not reach the category.
        _children = new List<IOverlayModel>(children);
        _overlaysManager = overlaysManager;
        _extensionsManager = extensionsManager;
    }

    public event Action<IOverlayModel> ChildAdded;

    public event Action<IOverlayModel> ChildRemoved;

    public Guid Guid { get; }

    public IReadOnlyCollection<IOverlayModel> Children => _children;

    public IReadOnlyCollection<OverlayPack> Packs { get; }

    public string LocalizedName => _name.Translate();

    public OverlayType OverlayType { get; }

    /// <summary>
    /// A null or empty description is returned unchanged instead of being translated.
    /// </summary>
    public string LocalizedDescription => string.IsNullOrEmpty(_description) ? _description : _description.Translate();

    /// <summary>
    /// Adding and removing are explicit interface members, so they are reachable only through
    /// IOverlayCategoryModel.
    /// </summary>
    bool IOverlayCategoryModel.RemoveChild(IOverlayModel overlayModel)
    {
        // List.Remove drops only the first equal entry. ChildRemoved fires only when an entry was
        // actually found.
        if (!_children.Remove(overlayModel))
        {
            return false;
        }

        ChildRemoved?.Invoke(overlayModel);
        return true;
    }

    void IOverlayCategoryModel.AddChild(IOverlayModel overlay)
    {
        // There is no duplicate check: adding the same overlay twice lists it twice and raises
        // ChildAdded twice.
        _children.Add(overlay);
        ChildAdded?.Invoke(overlay);
    }

    public void AddOverlayToImage(IOverlayModel overlayModel)
    {
        // The resource info carries the overlay's file path, its translated name and this
        // category's translated name. Opacity, blend mode and scale mode come from the overlay
        // itself.
        _overlaysManager.AddOverlayToImage(new ResourceInfo(overlayModel.FileInfo.FullName, overlayModel.LocalizedName, LocalizedName),
            overlayModel.Opacity, overlayModel.BlendMode, overlayModel.ScaleMode);
    }

    public void GoToShop()
    {
        _extensionsManager.GoToShop();
    }
}
