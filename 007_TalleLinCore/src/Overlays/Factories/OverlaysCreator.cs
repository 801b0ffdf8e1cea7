/*
 * Acts both as the factory that builds overlay and category models and as the in-memory store that
 * hands them back, keyed by guid in two concurrent maps. Overlays must be created before any
 * category that lists them, because a category only picks up overlays already stored. The three
 * fixed categories are built empty on first request and then reused. When the notifier reports a
 * removal, the overlay is dropped from the store and from each category that holds it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Common.ImageProcessing.Primitives;
using CyraTo;
using Common.Web.Interfaces;
using TalleLin.Core.Overlays.Dialogs;
using TalleLin.Core.Overlays.Models;
using TalleLin.Core.Overlays.Notifiers;

namespace TalleLin.Core.Overlays.Factories;

/// <summary>
/// Builds the overlays and their categories and keeps what it built: a category or overlay made
/// again under the same guid replaces the earlier one, and a removed overlay leaves its category.
/// The user's own overlays and the membership and purchased overlays each have a fixed category.
/// </summary>
internal class OverlaysCreator : IOverlaysFactory, IOverlaysStorage
{
    /// <summary>
    /// Fixed keys of the built-in categories. They share the map with pack categories, so
    /// CreateOverlayCategory called with one of these guids would replace the built-in category.
    /// </summary>
    private static readonly Guid XMembershipCategoryGuid = new("6f0b7a52-3c1e-4b8e-9a57-0c4d1e2a7b01");
    private static readonly Guid PurchasedCategoryGuid = new("6f0b7a52-3c1e-4b8e-9a57-0c4d1e2a7b02");
    private static readonly Guid UserCategoryGuid = new("6f0b7a52-3c1e-4b8e-9a57-0c4d1e2a7b03");

    /// <summary>
    /// These hold the latest model for each guid. A later create with the same guid overwrites the
    /// entry, but categories built earlier keep the old instance among their children.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, IOverlayModel> _overlays = new();
    private readonly ConcurrentDictionary<Guid, IOverlayCategoryModel> _categories = new();
    private readonly IOverlaysCacheManager _cacheManager;
    private readonly IOverlayDialog _dialog;
    private readonly IOverlaysReporter _reporter;
    private readonly IExtensionsManager _extensionsManager;
    private readonly IOverlaysManager _overlaysManager;

    public OverlaysCreator(IOverlaysNotifier notifier, IOverlaysReporter reporter, IOverlaysCacheManager cacheManager, IOverlayDialog dialog,
        IExtensionsManager extensionsManager, IOverlaysManager overlaysManager)
    {
        _reporter = reporter;
        _cacheManager = cacheManager;
        _dialog = dialog;
        _extensionsManager = extensionsManager;
        _overlaysManager = overlaysManager;
        notifier.OverlayRemoved += OnOverlayRemoved;
    }

    public IOverlayModel CreateOverlay(Guid guid, string name, OverlayType overlayType, IFileInfo fileInfo, float opacity, IMiplBlendMode blendMode,
        ScaleMode scaleMode, IFileInfo previewInfo = null)
    {
        var overlay = new OverlayModel(guid, name, overlayType, fileInfo, opacity, blendMode, scaleMode, previewInfo, _cacheManager, _dialog, _reporter, _extensionsManager);
        // The overlay is stored before it is returned, so any category created after this call can
        // include it.
        _overlays[guid] = overlay;
        return overlay;
    }

    /// <summary>
    /// A user overlay is added whole, in its normal blend mode, filling the image.
    /// </summary>
    public IOverlayModel CreateUserOverlay(IFileInfo fileInfo) =>
        CreateOverlay(Guid.NewGuid(), Path.GetFileNameWithoutExtension(fileInfo.Name), OverlayType.User, fileInfo, 1f, MiplBlendMode.Normal, ScaleMode.AspectFill);

    /// <summary>
    /// The category's overlays are those of its packs that were built before it.
    /// </summary>
    public IOverlayCategoryModel CreateOverlayCategory(Guid guid, string name, OverlayType overlayType, string description, List<OverlayPack> packs)
    {
        // A guid repeated across packs is taken once, and a guid with no stored overlay is
        // skipped. For example, packs listing {a,b} and {b,c}, with only a and c stored, give the
        // children a and c. The query is lazy, but the category constructor copies it into a list
        // at once.
        var children = packs.SelectMany(x => x.OverlayGuids).Distinct().Select(x => _overlays.GetValueOrDefault(x)).Where(x => x != null);
        var category = new OverlayCategoryModel(guid, name, overlayType, description, packs, children, _overlaysManager, _extensionsManager);
        // Overwrites any earlier category with the same guid, a fixed one included.
        _categories[guid] = category;
        return category;
    }

    public KeyValuePair<Guid, IOverlayCategoryModel> GetXMembershipCategory() => GetFixedCategory(XMembershipCategoryGuid, "X-Membership", OverlayType.XMembership);

    public KeyValuePair<Guid, IOverlayCategoryModel> GetPurchasedCategory() => GetFixedCategory(PurchasedCategoryGuid, "Purchased", OverlayType.Purchased);

    public IOverlayCategoryModel GetUserCategory() => GetFixedCategory(UserCategoryGuid, "My Overlays", OverlayType.User).Value;

    public IReadOnlyCollection<IOverlayModel> GetAllOverlays() => _overlays.Values.ToArray();

    public IReadOnlyCollection<IOverlayCategoryModel> GetAllOverlayCategories()
    {
        // Called for its side effect: it makes sure the user category exists, so that category is
        // listed even before any user overlay is loaded.
        GetUserCategory();
        return _categories.Values.ToArray();
    }

    /// <summary>
    /// Matches on the full path, ignoring case, and only among the user category's children.
    /// Returns null when nothing matches.
    /// </summary>
    public IOverlayModel GetUserOverlay(FileInfo file) =>
        GetUserCategory().Children.FirstOrDefault(x => string.Equals(x.FileInfo.FullName, file.FullName, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// GetOrAdd builds an empty category, with no packs and no overlays, only when the guid is
    /// absent. If two first calls race, the factory delegate may run twice, but only one instance
    /// is kept.
    /// </summary>
    private KeyValuePair<Guid, IOverlayCategoryModel> GetFixedCategory(Guid guid, string name, OverlayType overlayType) =>
        new(guid, _categories.GetOrAdd(guid, _ => new OverlayCategoryModel(guid, name, overlayType, string.Empty, Array.Empty<OverlayPack>(),
            Array.Empty<IOverlayModel>(), _overlaysManager, _extensionsManager)));

    private void OnOverlayRemoved(Guid guid, string filePath)
    {
        // A guid that is not stored is ignored, so reporting the same removal twice does nothing
        // more.
        if (!_overlays.TryRemove(guid, out var overlay))
        {
            return;
        }

        // Every category is asked, since the same overlay may be listed by more than one. A
        // category that does not hold the overlay returns false and raises no event.
        foreach (var category in _categories.Values)
        {
            category.RemoveChild(overlay);
        }
    }
}
