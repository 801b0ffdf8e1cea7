using System;
using System.Windows.Media;

namespace Common.UI.Colors
{
    public static class ColorsConverter
    {
        /// <summary>
        /// A frozen brush of the colour written as "#RRGGBB" or "#AARRGGBB".
        /// </summary>
        public static SolidColorBrush FromHex(string hex)
        {
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex));
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// The opaque colour of a hue in degrees, a saturation and a value (both 0..1).
        /// </summary>
        public static Color ConvertHSVToColor(double hue, double saturation, double value)
        {
            double chroma = value * saturation;
            double sector = (hue % 360 + 360) % 360 / 60;
            double second = chroma * (1 - Math.Abs(sector % 2 - 1));
            (double red, double green, double blue) = (int)sector switch
            {
                0 => (chroma, second, 0d),
                1 => (second, chroma, 0d),
                2 => (0d, chroma, second),
                3 => (0d, second, chroma),
                4 => (second, 0d, chroma),
                _ => (chroma, 0d, second),
            };
            double lightness = value - chroma;
            return Color.FromRgb(ToByte(red + lightness), ToByte(green + lightness), ToByte(blue + lightness));
        }

        private static byte ToByte(double channel) => (byte)Math.Round(Math.Clamp(channel, 0, 1) * 255);
    }
}
