using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using System.Windows.Media;

namespace TalleLin.UI.RightPanel
{
    /// <summary>
    /// Provides icon colors for filter effects.
    /// </summary>
    public class FilterIconsColorProvider : IFilterIconsColorProvider
    {
        #region Properties

        /// <summary>
        /// Gets the default color for filter icons.
        /// </summary>
        public string DefaultColor { get; } = "#FFFFFF";

        #endregion

        #region Methods

        /// <summary>
        /// Gets the color of the icon based on the specified icon color details.
        /// </summary>
        /// <param name="iconColor">The icon color details.</param>
        /// <returns>The color of the icon.</returns>
        public string GetIconColor(IconColor iconColor)
        {
            string result;

            // A single icon takes the upper colour directly; the gradient formula would divide by
            // zero with one stop.
            if (iconColor.TotalCount == 1)
            {
                result = iconColor.UpperColor;
            }
            else
            {
                result = GetGradientStop(iconColor);
            }

            return result;
        }

        /// <summary>
        /// Calculates the gradient stop color based on the specified icon color settings.
        /// </summary>
        /// <param name="iconColor">The icon color settings.</param>
        /// <returns>The gradient stop color.</returns>
        private static string GetGradientStop(IconColor iconColor)
        {
            // Throws if either colour string cannot be parsed by ColorConverter; the alpha channel
            // is dropped from the result.
            var colorStart = (Color)ColorConverter.ConvertFromString(iconColor.UpperColor);
            var colorEnd = (Color)ColorConverter.ConvertFromString(iconColor.LowerColor);
            var expectedStopsCount = iconColor.TotalCount;
            var expectedStopPosition = iconColor.Index;
            var r = CalcChannel(expectedStopsCount, expectedStopPosition, colorStart.R, colorEnd.R);
            var g = CalcChannel(expectedStopsCount, expectedStopPosition, colorStart.G, colorEnd.G);
            var b = CalcChannel(expectedStopsCount, expectedStopPosition, colorStart.B, colorEnd.B);

            return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
        }

        /// <summary>
        /// Calculates the channel value for the specified parameters.
        /// </summary>
        /// <param name="totalCount">The total count.</param>
        /// <param name="index">The index.</param>
        /// <param name="upperChannel">The upper channel value.</param>
        /// <param name="lowerChannel">The lower channel value.</param>
        /// <returns>The calculated channel value.</returns>
        private static byte CalcChannel(int totalCount, int index, byte upperChannel, byte lowerChannel)
        {
            // Linear interpolation across TotalCount stops: upper 0x00, lower 0xFF, four stops,
            // index 2 gives 0 + 85 * 2 = 170 (0xAA). The cast truncates rather than rounds.
            return (byte)(upperChannel + (((float)lowerChannel - upperChannel) / (totalCount - 1)) * index);
        }

        #endregion
    }
}
