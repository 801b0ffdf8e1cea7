/*
 * Filter menu in which a click clears the entries and checks only the clicked item.
 */
using Common.Infrastructure.Extensions;
using FenteNo.DAM.Infrastructure.Enums;
using Common.UI.Interfaces.MenuItems;
using Unity;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering
{
    public class SingleFilterSettingsMenuItemsCollection : FilterMenuItemsCollection
    {
        [InjectionConstructor]
        public SingleFilterSettingsMenuItemsCollection(FilterMenuItemsCreator itemsCreator) 
            : base(itemsCreator)
        {
        }
        
        protected override void SetFilterSettings(ICommonMenuItem menuItem)
        {
            // Clicking an already checked item leaves it checked, with no toggle; the header is
            // then built from that item alone.
            Items.ForEach(x => x.Uncheck());

            menuItem.IsChecked = true;
            
            SetHeaderStatus(menuItem.ToSingleItemList());
        }
    }
}
