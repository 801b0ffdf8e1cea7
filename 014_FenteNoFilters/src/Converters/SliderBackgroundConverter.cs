/*
 * Maps a slider value to a boolean: true for zero or more, false for a negative value or null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FenteNo.Filters.Converters
{
    public class SliderBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            // The value must be a boxed double; any other boxed type throws when unboxed.
            return (double) value >= 0;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
