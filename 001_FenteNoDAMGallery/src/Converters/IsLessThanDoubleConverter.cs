/*
 * A one-way converter that returns true when the bound value is below the converter parameter.
 * Both must be boxed doubles, or the casts throw.
 */
namespace FenteNo.DAM.Gallery.Converters;

using System;
using System.Globalization;
using System.Windows.Data;

public class IsLessThanDoubleConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var doubleValue = (double)value;
        var doubleParameter = (double)parameter;
        return doubleValue < doubleParameter;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
