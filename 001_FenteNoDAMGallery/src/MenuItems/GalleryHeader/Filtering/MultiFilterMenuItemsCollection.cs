/*
 * Filter menu allowing several filters at once, with All Photos as the fallback.
 */
using Common.Infrastructure.Extensions;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering
{
    public class MultiFilterMenuItemsCollection : FilterMenuItemsCollection
    {
        public MultiFilterMenuItemsCollection(FilterMenuItemsCreator itemsCreator) 
            : base(itemsCreator)
        {
        }

        protected override void SetFilterSettings(ICommonMenuItem menuItem)
        {
            // Each click toggles the item; checking any other item clears All Photos.
            menuItem.IsChecked = !menuItem.IsChecked;

            if (AllPhotosMenuItem != menuItem && menuItem.IsChecked)
            {
                AllPhotosMenuItem.IsChecked = false;
            }

            var selectedItems = GetSelectedItems();

            // For example, unchecking the only checked Flagged leaves nothing selected, so All
            // Photos is checked again. The list passed below is then unused, since SetHeaderStatus
            // takes its All Photos branch.
            if (IsAllPhotosItemSelected || !selectedItems.HasItems())
            {
                CheckFilterTypeItem(FilterTypeEnum.AllPhotos);
            }

            SetHeaderStatus(selectedItems);
        }
    }
}
