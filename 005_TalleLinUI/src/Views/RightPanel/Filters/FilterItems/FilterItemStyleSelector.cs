/*
 * Style selector that picks one of four styles for each filter item, using the display attribute
 * on the item's type and whether the item is first in its items control. The attribute's margin
 * value chooses between offset and no-offset styles, and the first item may get a separate
 * variant.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteNo.Filters;
using FenteNo.Filters.ViewModels;

namespace TalleLin.UI.Views.RightPanel.Filters.FilterItems
{
    public class FilterItemStyleSelector : StyleSelector
    {
        public Style OffsetItemStyle { get; set; }
        public Style OffsetItemStyleForFirstNonExpandableItem { get; set; }
        public Style NoOffsetItemStyle { get; set; }
        public Style NoOffsetItemStyleForFirstNonExpandableItem { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item == null)
                return null;

            FilterItemDisplayAttribute attribute =
                item.GetType().GetCustomAttributes(typeof(FilterItemDisplayAttribute), true)?.FirstOrDefault() as FilterItemDisplayAttribute;

            ItemsControl itemsContainer = ItemsControl.ItemsControlFromItemContainer(container);
            if (attribute is null || (int)attribute.Margin < (int)FilterItemMargin.NoMargin)
            {
                // An expandable view model never gets the first-item variant, even at index zero.
                if (itemsContainer.Items[0] != item || item is ExpandableFilterItemViewModel)
                    return OffsetItemStyle;
                return OffsetItemStyleForFirstNonExpandableItem;

            }
            // A FullMargin item at index zero still gets the plain no-offset style.
            if (itemsContainer.Items[0] != item || attribute.Margin == FilterItemMargin.FullMargin)
                return NoOffsetItemStyle;
            return NoOffsetItemStyleForFirstNonExpandableItem;


        }
    }
}
