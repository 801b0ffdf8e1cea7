/*
 * Builds a two-stop gradient brush from a bound colour string and a bound bool. When the bool is
 * true it uses a fixed colour pair; otherwise it runs from the parsed colour to a copy whose hue
 * is shifted by HueDelta. That copy is made by going through HSV and back. A string parameter can
 * set the brush opacity.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Common.UI.Extensions;

namespace TalleLin.UI.Converters
{
    [ValueConversion(typeof(string), typeof(LinearGradientBrush))]
    internal class ColorToGradientBrushWithOpacityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Degrees added to the hue; the sum can pass 360, and ConvertHsvToColor wraps it with its
        /// sector modulo.
        /// </summary>
        private const int HueDelta = 70;
        public bool Inverted { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var colorString = values[0] as string;
            // A non-bool second value, or a false tag with no colour string, returns UnsetValue so
            // the binding uses its fallback instead of a brush.
            if (values[1] is not bool tagValue || (!tagValue && colorString == null))
            {
                return DependencyProperty.UnsetValue;
            }

            // A missing colour gives UnsetValue above, but an unparsable colour string still makes
            // ColorConverter throw, so the first binding must hold a valid colour when the tag is false.
            var baseColor = tagValue ? (Color)ColorConverter.ConvertFromString("#FFD242") : (Color)ColorConverter.ConvertFromString(colorString);
            var deltaHueColor = tagValue ?
                (Color)ColorConverter.ConvertFromString("#FF6F41") : GetNewColor(baseColor);

            var brush = new LinearGradientBrush();
            var gradientStop1 = new GradientStop(baseColor, 0);
            var gradientStop2 = new GradientStop(deltaHueColor, 1);

            // Check if a parameter for opacity is provided
            if (parameter is string opacityString && double.TryParse(opacityString, NumberStyles.Any, CultureInfo.InvariantCulture, out var opacity))
            {
                // Parsed with the invariant culture, e.g. "0.5"; a value outside 0–1 is ignored
                // and the brush keeps its default opacity of 1.
                if (opacity is >= 0 and <= 1)
                {
                    brush.Opacity = opacity;
                }
            }

            brush.GradientStops.Add(gradientStop1);
            brush.GradientStops.Add(gradientStop2);

            return brush;
        }

        private static Color GetNewColor(Color originalColor)
        {
            ConvertColorToHsv(originalColor, out var primaryHue, out var primarySaturation, out var primaryValue);
            var deltaHue = primaryHue + HueDelta;
            return ConvertHsvToColor(deltaHue, primarySaturation, primaryValue);
        }

        private static void ConvertColorToHsv(Color color, out double hue, out double saturation, out double value)
        {
            var max = Math.Max(color.R, Math.Max(color.G, color.B));

            hue = color.GetHue();
            saturation = color.GetSaturation();
            // Value is the largest channel over 255, e.g. a maximum of 204 gives 0.8.
            value = max / 255d;
        }

        private static Color ConvertHsvToColor(double hue, double saturation, double value)
        {
            // Picks the sector 0–5 from the hue in degrees. A shifted hue of 330 + 70 = 400 gives
            // floor(6.67) = 6, and 6 % 6 = 0, with f = 0.67 as the fraction inside that sector.
            var H = System.Convert.ToByte(Math.Floor(hue / 60)) % 6;

            var f = hue / 60 - Math.Floor(hue / 60);

            // With saturation 1 and value 1, the example gives v = 255, p = 0, q = 85 and t = 170,
            // so sector 0 returns RGB (255, 170, 0).
            value *= 255;
            var v = System.Convert.ToByte(value);
            var p = System.Convert.ToByte(value * (1 - saturation));
            var q = System.Convert.ToByte(value * (1 - f * saturation));
            var t = System.Convert.ToByte(value * (1 - (1 - f) * saturation));

            return H switch
            {
                0 => Color.FromArgb(255, v, t, p),
                1 => Color.FromArgb(255, q, v, p),
                2 => Color.FromArgb(255, p, v, t),
                3 => Color.FromArgb(255, p, q, v),
                4 => Color.FromArgb(255, t, p, v),
                _ => Color.FromArgb(255, v, p, q),
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
