using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalleLin.UI.Converters
{
    /// <summary>
    /// Shows the tooltip when SelectTool is active and the current face matches the hovered face.
    /// Inputs: [0] IsSelectToolActive (bool), [1] IsOpen (bool), [2] Face (long?), [3] HoveredFaceId (long?)
    /// </summary>
    public class SelectionTooltipVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expected 4 inputs
            if (values.Length < 4)
                return false;

            // Non-bool or null inputs count as false.
            var isSelectToolActive = values[0] is true;
            var isOpen = values[1] is true;
            var entityFaceId = values[2];
            var hoveredFaceId = values[3];

            // Always show while a face is being edited (scaling)
            if (isSelectToolActive)
                return true;

            // Only show while hovering AND matching
            return isOpen && entityFaceId != null && Equals(entityFaceId, hoveredFaceId);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();

    }
}
