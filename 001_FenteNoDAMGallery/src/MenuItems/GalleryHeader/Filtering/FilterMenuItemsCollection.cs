/*
 * Holds the gallery header's filter menu and keeps check marks, the caption and the
 * selected-filter text in step. The constructor gets the All Photos item and the entry list from a
 * FilterMenuItemsCreator, and every entry it builds shares one command. A click runs
 * SetFilterSettingsExecute, which lets the subclass change check states through SetFilterSettings
 * and then raises FilterSettingsChanged. CheckFilter works the other way: it sets check marks from
 * a filter value supplied from outside, then recomputes the header text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.UI.Interfaces.MenuItems;
using Common.Localizer.Helpers;
using Common.UI.DataModels.Abstract;
using FenteNo.DAM.Infrastructure.Enums;
using Prism.Commands;
using Unity;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering
{
    public abstract class FilterMenuItemsCollection : MenuItemsCollection, IFilterMenuItemsCollection
    {
        /// <summary>
        /// Kept after construction only to turn filter types back into captions for the header
        /// text.
        /// </summary>
        private readonly FilterMenuItemsCreator _itemsCreator;

        private string _currentFilterTypeText;
        private string _captionText;

        public event Action<FilterTypeEnum> FilterSettingsChanged;

        protected readonly FilterMenuItem AllPhotosMenuItem;
        
        public bool IsAllPhotosItemSelected => AllPhotosMenuItem.IsChecked;


        public string CaptionText
        {
            get => _captionText;
            set => SetProperty(ref _captionText, value);
        }

        public string CurrentFilterTypeText
        {
            get => _currentFilterTypeText;
            set => SetProperty(ref _currentFilterTypeText, value);
        }

        [InjectionConstructor]
        protected FilterMenuItemsCollection(FilterMenuItemsCreator itemsCreator)
        {
            _itemsCreator = itemsCreator;
            // One command serves every created entry; the clicked item arrives as the command
            // parameter.
            var command = new DelegateCommand<ICommonMenuItem>(SetFilterSettingsExecute);
            // The shown creators cache this item, so the same object also sits inside Items and
            // its IsChecked reflects the menu.
            AllPhotosMenuItem = itemsCreator.GetAllPhotosMenuItem(command);

            Items.AddRange(itemsCreator.GetItems(command));
        }

        protected abstract void SetFilterSettings(ICommonMenuItem menuItem);

        public void CheckFilter(FilterTypeEnum attributesFilter)
        {
            CheckFilterTypeItem(attributesFilter);
            SetHeaderStatus(GetSelectedItems());
        }

        protected void CheckFilterTypeItem(FilterTypeEnum filterType)
        {
            // Only top-level FilterMenuItem entries in Items are visited, not children of group
            // items.
            var filterItems = Items.OfType<FilterMenuItem>().ToList();
            filterItems.ForEachNullSafe(x => UpdateIsChecked(filterType, x));
        }
        
        private static void UpdateIsChecked(FilterTypeEnum filterType, FilterMenuItem menuItem)
        {
            // HasFlag is true when all bits of the item's filter type are set in the given value,
            // so a combined value checks several items at once.
            menuItem.IsChecked = filterType.HasFlag(menuItem.FilterType);
        }

        protected void SetHeaderStatus(List<ICommonMenuItem> selectedItems)
        {
            // All Photos checked gives its translated description, or empty if that is null. One
            // selection gives its caption, two give both captions, and zero or three or more give
            // "Filtered".
            if (IsAllPhotosItemSelected)
            {
                CurrentFilterTypeText = FilterTypeEnum.AllPhotos.GetDescription().Translate() ?? "";
            }
            else if (selectedItems.Count == 1)
            {
                CurrentFilterTypeText = GetSelectedFilters(selectedItems).First();
            }
            else if (selectedItems.Count == 2)
            {
                // GetSelectedFilters reverses the order, so selections A then B show as "B, A".
                CurrentFilterTypeText = string.Join(", ", GetSelectedFilters(selectedItems));
            }
            else
            {
                CurrentFilterTypeText = "Filtered".Translate();
            }

            var captionText = IsAllPhotosItemSelected ? "Showing:".Translate() : "Showing Only:".Translate();
            CaptionText = captionText;
            
            // IsAllPhotosItemSelected is computed from the item, so bindings learn of a change
            // only through this explicit notification.
            RaisePropertyChanged(nameof(IsAllPhotosItemSelected));
        }

        private IEnumerable<string> GetSelectedFilters(List<ICommonMenuItem> selectedItems)
        {
            return selectedItems.OfType<FilterMenuItem>().Select(x => _itemsCreator.GetCaption(x.FilterType)).Reverse();
        }

        private void SetFilterSettingsExecute(ICommonMenuItem menuItem)
        {
            var menuItemFilterData = menuItem.ItemData;
            // A click whose item data is not a FilterTypeEnum is ignored: no state change and no
            // event.
            if (menuItemFilterData is not FilterTypeEnum filterType) return;

            SetFilterSettings(menuItem);
            // Raised after the subclass has updated check marks and header, carrying the clicked
            // item's filter type rather than the combined selection.
            FilterSettingsChanged?.Invoke(filterType);
        }

        protected List<ICommonMenuItem> GetSelectedItems()
        {
            // Children of group items are merged with the top-level Items before filtering on
            // IsChecked; Union drops any item present in both.
            List<ICommonMenuItem> childrenMenuItems = this.Where(x => x.Children.HasItems())
                .SelectMany(x => x.Children)
                .ToList();

            return childrenMenuItems
                .Union(Items)
                .Where(x => x.IsChecked)
                .ToList();
        }
    }
}
