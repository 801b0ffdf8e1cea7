/*
 * Maps a WhiteBalanceIconTypeEnum value to an icon geometry from the WhiteBalanceIcons dictionary.
 * It returns null when the dictionary is unset, the value has another type, or the key is missing.
 */
using FenteNo.DAM.Core.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TalleLin.UI.Converters
{
    public class WhiteBalanceIconTypeToIconDataConverter : IValueConverter
    {
        public WhiteBalanceIconsDictionary WhiteBalanceIcons { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            GeometryGroup result = null;
            if (value is WhiteBalanceIconTypeEnum filterType)
            {
                if (WhiteBalanceIcons != null)
                    result = WhiteBalanceIcons.GetValueOrDefault(filterType);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }

    /// <summary>
    /// A non-generic subclass, so the icon map can be declared and filled in XAML markup, where
    /// generic types can't be named.
    /// </summary>
    public class WhiteBalanceIconsDictionary : Dictionary<WhiteBalanceIconTypeEnum, GeometryGroup>
    {
    }
}
