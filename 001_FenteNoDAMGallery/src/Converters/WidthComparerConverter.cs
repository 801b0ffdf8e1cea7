/*
 * A one-way multi-value converter that returns true when the actual width, values[1], exceeds the
 * desired width, values[0].
 */
namespace FenteNo.DAM.Gallery.Converters;

using System;
using System.Globalization;
using System.Windows.Data;

public class WidthComparerConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // A wrong value count gives false; the values themselves must be boxed doubles, or the
        // casts throw.
        if (values.Length != 2)
        {
            return false;
        }

        var desiredWidth = (double)values[0];
        var actualWidth = (double)values[1];

        return actualWidth > desiredWidth;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
