/*
 * Chooses between the accessible and non-accessible image menus for the current image.
 * SetCurrentImageModel forwards the model to both collections, so each keeps its check marks and
 * commands current whichever one is shown. It must be called before GetMenuItems.
 */
using Common.Infrastructure.Extensions;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Core.Models.Nodes;
using Common.UI.Interfaces.MenuItems;

namespace FenteNo.DAM.Gallery.MenuItems.Providers;

public class ImageMenuItemsProvider : IImageMenuItemsProvider
{
    private readonly IAccessibleImageMenuItems _accessibleImageMenuCollection;
    private readonly INonAccessibleImageMenuItems _nonAccessibleImageMenuCollection;

    IDAMImageModel? _damImageModel;

    public ImageMenuItemsProvider(IAccessibleImageMenuItems accessibleImageMenuItems,
                                  INonAccessibleImageMenuItems nonAccessibleImageMenuItems)
    {
        _accessibleImageMenuCollection = accessibleImageMenuItems.OrThrowIfNull(nameof(accessibleImageMenuItems));
        _nonAccessibleImageMenuCollection = nonAccessibleImageMenuItems.OrThrowIfNull(nameof(nonAccessibleImageMenuItems));
    }

    public List<ICommonMenuItem> GetMenuItems()
    {
        // The model is dereferenced with a null-forgiving operator, so GetMenuItems relies on
        // SetCurrentImageModel having run. The path-accessibility check on the model decides which
        // collection's items are returned.
        if (!_damImageModel!.GetIsPathAccessible())
            return _nonAccessibleImageMenuCollection.GetMenuItems();
        
        return _accessibleImageMenuCollection.GetMenuItems();
    }

    public void SetCurrentImageModel(IDAMImageModel imageModel)
    {
        _accessibleImageMenuCollection.SetCurrentImageModel(imageModel);
        _nonAccessibleImageMenuCollection.SetCurrentImageModel(imageModel);
        _damImageModel = imageModel;
    }
}
