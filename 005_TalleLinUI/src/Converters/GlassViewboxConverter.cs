/*
 * Computes where a bound element sits inside a second element, given as the main window, as a Rect
 * clipped to that window's size. It returns Rect.Empty for missing inputs or unmeasured sizes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalleLin.UI.Converters
{
    public class GlassViewboxConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
                return Rect.Empty;

            var element = values[0] as FrameworkElement;
            if (element == null)
                return Rect.Empty;

            var mainWindow = values[1] as FrameworkElement;
            if (mainWindow == null)
                return Rect.Empty;

            if (element.ActualWidth <= 0 || element.ActualHeight <= 0 || mainWindow.ActualWidth <= 0 || mainWindow.ActualHeight <= 0)
                return Rect.Empty;

            // The element's top-left is translated into window coordinates and negative offsets
            // are clamped to 0.
            var topLeft = element.TranslatePoint(new Point(0, 0), mainWindow);

            // Calculate the viewbox coordinates relative to the main window
            var x = Math.Max(0, topLeft.X);
            var y = Math.Max(0, topLeft.Y);

            // Calculate the visible width and height, ensuring they don't exceed bounds
            var width = Math.Min(element.ActualWidth, mainWindow.ActualWidth - x);
            // The size is capped by the room left in the window. For example, an element 100 × 50
            // at (790, 30) in an 800 × 600 window gives Rect(790, 30, 10, 50).
            var height = Math.Min(element.ActualHeight, mainWindow.ActualHeight - y);

            return new Rect(x, y, Math.Max(0, width), Math.Max(0, height));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
