/*
 * A one-way multi-value converter that computes a left margin from a grid width, an indicator
 * width and an offset.
 */
namespace FenteNo.DAM.Gallery.Converters;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

public class MarginConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // With the wrong number of values it returns a bool rather than a Thickness.
        if (values.Length != 3)
        {
            return false;
        }

        var gridWidth = (double)values[0];
        var indicatorWidth = (double)values[1];
        var offset = (double)values[2];
        const double margin = 10;
        // Example: grid 200, indicator 150 and offset 80 give 230 > 200, so the left margin is 200
        // - 80 = 120; with offset 20 it would be 150 + 10 = 160.
        if (indicatorWidth + offset > gridWidth)
        {
            return new Thickness(gridWidth - offset, 0, 0, 0);
        }

        return new Thickness(indicatorWidth + margin, 0, 0, 0);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
