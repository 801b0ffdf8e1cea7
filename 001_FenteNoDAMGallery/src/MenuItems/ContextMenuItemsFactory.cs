/*
 * Builds the image context menu for the gallery. The menu is only built when both a catalog node
 * and a selected image model are current. The selected model is passed to the image menu provider
 * before its items are requested, because the provider needs that model to choose and fill the
 * list. Without a node or a selected image, the result is an empty list.
 */
using Common.Infrastructure.Extensions;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Gallery.Interfaces;

namespace FenteNo.DAM.Gallery.MenuItems;

public class ContextMenuItemsFactory : IContextMenuItemsFactory
{
    private readonly INodeManager _nodeManager;
    private readonly GalleryManager _galleryManager;
    private readonly IImageMenuItemsProvider _menuProvider;

    public ContextMenuItemsFactory(INodeManager nodeManager,
                                   GalleryManager galleryManager,
                                   IImageMenuItemsProvider menuProvider)
    {
        _nodeManager = nodeManager.OrThrowIfNull(nameof(nodeManager));
        _galleryManager = galleryManager.OrThrowIfNull(nameof(galleryManager));
        _menuProvider = menuProvider.OrThrowIfNull(nameof(menuProvider));
    }

    /// <inheritdoc />
    public List<ICommonMenuItem> GetContextMenuItems()
    {
        return GetImageContextMenuItems();
    }

    private List<ICommonMenuItem> GetImageContextMenuItems()
    {
        var currentCatalogNode = _nodeManager.CurrentNode;
        var additionalMenuItems = new List<ICommonMenuItem>();

        var currentSelectedImageModel = _galleryManager.CurrentSelectedModel;

        // The catalog node is used only in this null check. When either value is null, the empty
        // list created above is returned unchanged. SetCurrentImageModel must run before
        // GetImageMenuItemsForNode, because the provider reads the model it was given.
        if (currentSelectedImageModel is not null && currentCatalogNode is not null)
        {
            _menuProvider.SetCurrentImageModel(currentSelectedImageModel);
            additionalMenuItems = GetImageMenuItemsForNode();
        }

        return additionalMenuItems;
    }
    private List<ICommonMenuItem> GetImageMenuItemsForNode() => _menuProvider.GetMenuItems();
}
