/*
 * Turns a ButtonType value into a GeometryGroup icon looked up in the dictionary assigned to
 * GroupFilterIcons. The converter returns null when the value is not a ButtonType, when no
 * dictionary is set, or when the key is absent, because GetValueOrDefault gives the default for a
 * missing key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Common.Infrastructure.Enums;
using System.Windows.Data;

namespace TalleLin.UI.Converters
{
    public class ButtonTypeToIconDataConverter: IValueConverter
    {
        public GroupFilterIconsDictionary GroupFilterIcons { get; set; }
     
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            GeometryGroup retVal = null;
            if (value is ButtonType)
            {
                var buttonType = (ButtonType)value;
                if (GroupFilterIcons != null)
                {
                    retVal = GroupFilterIcons.GetValueOrDefault(buttonType);
                }
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Adds no members; it only gives the generic dictionary a non-generic name.
    /// </summary>
    public class GroupFilterIconsDictionary: Dictionary<ButtonType, GeometryGroup>
    { }
}
