using System;
using System.Windows.Media;

namespace Common.UI.Extensions
{
    /// <summary>
    /// Hue and saturation of a WPF colour, as System.Drawing.Color gives them (HSL).
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// The hue in degrees, 0 to 360; 0 for a grey.
        /// </summary>
        public static double GetHue(this Color color)
        {
            double r = color.R / 255d, g = color.G / 255d, b = color.B / 255d;
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double delta = max - min;
            if (delta == 0)
                return 0;

            double hue;
            if (max == r)
                hue = (g - b) / delta;
            else if (max == g)
                hue = 2 + (b - r) / delta;
            else
                hue = 4 + (r - g) / delta;

            hue *= 60;
            return hue < 0 ? hue + 360 : hue;
        }

        /// <summary>
        /// The HSL saturation, 0 to 1.
        /// </summary>
        public static double GetSaturation(this Color color)
        {
            double r = color.R / 255d, g = color.G / 255d, b = color.B / 255d;
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            if (max == min)
                return 0;

            double lightness = (max + min) / 2;
            return lightness <= 0.5 ? (max - min) / (max + min) : (max - min) / (2 - max - min);
        }
    }
}
