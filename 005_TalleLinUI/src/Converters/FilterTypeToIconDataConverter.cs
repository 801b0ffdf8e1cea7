/*
 * Maps a FilterType to an icon geometry taken from a dictionary assigned to FilterIcons. It
 * returns null when no dictionary is set, the value isn't a FilterType, or the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Common.Infrastructure.Enums;

namespace TalleLin.UI.Converters
{
    public class FilterTypeToIconDataConverter : IValueConverter
    {
        public FilterIconsDictionary FilterIcons { get; set; } = null;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            GeometryGroup result = null;
            if (value is FilterType filterType)
            {
                if (FilterIcons != null)
                    result = FilterIcons.GetValueOrDefault(filterType);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }

    /// <summary>
    /// A non-generic subclass, so it can be declared and filled in XAML markup, where generic types
    /// can't be named.
    /// </summary>
    public class FilterIconsDictionary : Dictionary<FilterType, GeometryGroup>
    {
    }
}
