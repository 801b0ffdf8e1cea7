/*
 * Shows a bound ListBoxItem only when it is the container of the last item in a bound
 * ItemsControl. Any other input gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TalleLin.UI.Converters
{
    public class LastItemVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is ItemsControl itemsControl)
            {
                if (values[1] is ListBoxItem itemContainer)
                {
                    // The container's index comes from the generator and is compared with
                    // Items.Count - 1. For example, with 5 items only the container at index 4 is
                    // Visible.
                    var itemPosition = itemsControl.ItemContainerGenerator.IndexFromContainer(itemContainer);
                    var itemsCount = itemsControl.Items.Count;

                    if (itemPosition == itemsCount - 1)
                        return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
