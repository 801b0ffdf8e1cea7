/*
 * Multi-value converter that tells whether a container's item is the last item of an ItemsControl,
 * skipping trailing expandable items. It expects exactly three values: the ItemsControl, a
 * ContentPresenter whose DataContext is the item, and a count. Any other shape, a count of zero or
 * less, or a first value that is not an ItemsControl gives UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenteNo.Filters.ViewModels;

namespace FenteNo.Filters.Converters
{
    public class LastItemConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 3)
            {
                return DependencyProperty.UnsetValue;
            }

            // A count of 0 gives -1, so the check below fails and UnsetValue is returned.
            int lastIndex = GetCount(values[2]) - 1;

            if (values.Length == 3 && lastIndex >= 0)
            {
                object valueContent = (values[1] as ContentPresenter)?.DataContext;

                if (values[0] is ItemsControl items)
                {
                    return Equals(GetLastItem(items, lastIndex), valueContent);
                }
            }

            return DependencyProperty.UnsetValue;
        }

        private static int GetCount(object value)
        {
            int result = 0;

            // A value that cannot be converted is logged and counted as 0.
            try
            {
                // Путь может равняться не только collection.Count
                result = System.Convert.ToInt32(value);
            }
            catch (InvalidCastException exception)
            {
                Common.Infrastructure.Logics.Loggers.Log.Info(exception.Message);
            }

            return result;
        }

        /// <summary>
        /// Steps back from the given index past expandable items. For items [A, Expandable,
        /// Wrapper] with index 2, it checks 2, then 1, then 0, and returns A. If index 0 is also
        /// expandable, it returns null.
        /// </summary>
        private static object GetLastItem(ItemsControl itemsControl, int count)
        {
            // expandable and all its derivatives don't participate in LastVisible calculation
            object item = itemsControl.Items[count];

            if (item is ExpandableFilterItemViewModel || item is ConditionalEnabledExpandableItemWrapper)
            {
                return count <= 0
                    ? null
                    : GetLastItem(itemsControl, --count);
            }

            return item;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
