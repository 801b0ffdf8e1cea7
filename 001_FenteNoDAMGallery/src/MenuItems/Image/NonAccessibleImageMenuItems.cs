/*
 * Menu used for an image whose path cannot be reached. It offers only the remove-from-project
 * entry, while still taking its model and flag updates from the shared base.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Gallery.Interfaces;

namespace FenteNo.DAM.Gallery.MenuItems.Image;

public class NonAccessibleImageMenuItems : ImageMenuItemsBase, INonAccessibleImageMenuItems
{
    public NonAccessibleImageMenuItems(IEventMediatorContainer events, IDispatcher dispatcher) : base(events, dispatcher){}

    /// <inheritdoc />
    public override List<ICommonMenuItem> InitMenuItems()
    {
        return [GetRemoveFromProjectMenuItem()]; //Only this menu item should be visible
    }
}
