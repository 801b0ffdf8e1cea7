/*
 * Gives combo box items of type DeletableMenuItem the DeletableStyle and every other item, null
 * included, the NonDeletableStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Common.UI.DataModels;

namespace FenteNo.Filters.Selectors
{
    public class ComboBoxItemContainerStyleSelector : StyleSelector
    {
        public Style DeletableStyle { get; set; }

        public Style NonDeletableStyle { get; set; }
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is DeletableMenuItem deletableItem)
            {
                return DeletableStyle;
            }

            return NonDeletableStyle;
        }
    }
}
