/*
 * Picks a margin from three boolean flags and one width. values[0] says whether progress is shown,
 * [1] whether all panels are open, [2] whether the search panel is open, and [3] is a width.
 */
namespace FenteNo.DAM.Gallery.Converters;

using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;


public class ProgressViewMarginMultiConverter : IMultiValueConverter
{
    private const int RequiredPanelsSettingsCount = 4;

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // A null array, fewer than four values, or any unset binding gives a zero Thickness.
        if ((values == null) || (values.Length < RequiredPanelsSettingsCount) || values.Any(value => value == DependencyProperty.UnsetValue))
        {
            return new Thickness();
        }

        bool isProgressShown = GetBooleanValue(values[0]);
        bool areAllPanelsOpen = GetBooleanValue(values[1]);
        bool isSearchPanelOpen = GetBooleanValue(values[2]);

        // While progress is shown, only the bottom margin changes, and the all-panels flag wins
        // over the search-panel flag.
        if (isProgressShown)
        {
            if (areAllPanelsOpen)
            {
                return new Thickness(0, 0, 0, 122);
            }
            else
            {
                if (isSearchPanelOpen)
                {
                    return new Thickness(0, 0, 0, 46);
                }
                else
                {
                    return new Thickness(0, 0, 0, 20);
                }
            }
        }

        // With progress hidden, the view is shifted left by values[3]: a width of 300 gives
        // Thickness(-300, 0, 0, 46).
        return new Thickness(-GetDoubleValue(values[3]), 0, 0, 46);
    }

    /// <summary>
    /// Anything that is not a bool counts as false, and in GetDoubleValue anything that is not a
    /// double counts as 0, so the casts here cannot throw.
    /// </summary>
    private static bool GetBooleanValue(object value) => value is bool booleanValue && booleanValue;

    private static double GetDoubleValue(object value) => value is double doubleValue ? doubleValue : 0;

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
